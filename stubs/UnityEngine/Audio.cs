// Stand-in for the Unity engine: audio sources and clips; they keep what is set, nothing is played.

namespace UnityEngine
{
    /// <summary>A blank placeholder for a sound.</summary>
    public class AudioClip : Object
    {
        internal AudioClip()
        {
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;

        public void Play()
        {
        }

        public void Stop()
        {
        }
    }
}
