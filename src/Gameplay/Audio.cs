using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// Plays the sounds by id and the music tracks by number, each on its own audio source, at
    /// the volumes set by the options.
    /// </summary>
    public class Audio : MonoBehaviour
    {
        public float volumeSound;
        public float volumeMusic;

        // sound clips by id and music tracks by number: 0 versus, 1 menu, 2 boss, 3-9 dungeons,
        // 10 final boss
        public AudioClip[] sounds;
        public AudioClip[] music;

        private AudioSource[] soundSources;
        private AudioSource musicSource;
        private int musicTrack = -1;

        private void Awake()
        {
            this.soundSources = new AudioSource[this.sounds.Length];
            for (int i = 0; i < this.sounds.Length; i++)
            {
                this.soundSources[i] = this.gameObject.AddComponent<AudioSource>();
                this.soundSources[i].clip = this.sounds[i];
                this.soundSources[i].playOnAwake = false;
            }
            this.musicSource = this.gameObject.AddComponent<AudioSource>();
            this.musicSource.playOnAwake = false;
            this.musicSource.loop = true;
        }

        // apply the volumes
        public void ei()
        {
            for (int i = 0; i < this.soundSources.Length; i++)
            {
                this.soundSources[i].volume = this.volumeSound;
            }
            this.musicSource.volume = this.volumeMusic;
        }

        public void PlaySound(int id)
        {
            if (id < 0 || id >= this.soundSources.Length) return;

            this.soundSources[id].Play();
        }

        public void StopSound(int id)
        {
            if (id < 0 || id >= this.soundSources.Length) return;

            this.soundSources[id].Stop();
        }

        // a track that is already playing goes on
        public void PlayMusic(int track)
        {
            if (track < 0 || track >= this.music.Length) return;
            if (track == this.musicTrack) return;

            this.musicTrack = track;
            this.musicSource.clip = this.music[track];
            this.musicSource.Play();
        }

        public void StopMusic()
        {
            this.musicTrack = -1;
            this.musicSource.Stop();
        }

        public void PlayBossMusic(bool isFinalDungeon)
        {
            this.PlayMusic(isFinalDungeon ? 10 : 2);
        }
    }
}
