using UnityEngine;

namespace Gameplay
{
    public class Audio : MonoBehaviour
    {
        public float volumeSound;
        public float volumeMusic;

        public void ei()
        {
            throw new System.NotImplementedException("issue #3 Start");
        }

        public void PlaySound(int id)
        {
            throw new System.NotImplementedException("issue #3 Start");
        }

        public void PlayBossMusic(bool isFinalDungeon)
        {
            throw new System.NotImplementedException("issue #3 Start");
        }
    }
}
