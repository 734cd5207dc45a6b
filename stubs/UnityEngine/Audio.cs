// Stand-in for the Unity engine: audio sources and clips; they keep what is set, nothing is played.
using System;

namespace UnityEngine
{
    /// <summary>A blank placeholder for a sound.</summary>
    public class AudioClip : Object
    {
        internal AudioClip()
        {
        }

        public float length { get; private set; }
        public int samples { get; private set; }
        public int channels { get; private set; } = 1;
        public int frequency { get; private set; } = 44100;

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip
            {
                name = name,
                samples = lengthSamples,
                channels = channels,
                frequency = frequency,
                length = frequency > 0 ? (float)lengthSamples / frequency : 0f
            };
        }
    }

    public class AudioSource : Behaviour
    {
        [NonSerialized]
        private bool playing;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float spatialBlend { get; set; }
        public float panStereo { get; set; }
        public int priority { get; set; } = 128;
        public float time { get; set; }

        /// <summary>True from Play until Stop or Pause (clips have no length here).</summary>
        public bool isPlaying => playing;

        public void Play()
        {
            playing = true;
        }

        public void Play(ulong delay)
        {
            playing = true;
        }

        public void PlayDelayed(float delay)
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }

        public void Pause()
        {
            playing = false;
        }

        public void UnPause()
        {
            playing = true;
        }

        public void PlayOneShot(AudioClip clip)
        {
        }

        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume)
        {
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
        public static bool pause { get; set; }
    }
}
