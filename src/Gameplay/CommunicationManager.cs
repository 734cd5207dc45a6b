using UnityEngine;

namespace Gameplay
{
    public class CommunicationManager : MonoBehaviour
    {
        public static CommunicationManager blk;

        public void fd()
        {
            throw new System.NotImplementedException("issue #3 Start");
        }

        public void fj()
        {
            throw new System.NotImplementedException("issue #3 Start");
        }

        public string fh()
        {
            throw new System.NotImplementedException("issue #3 Start");
        }

        public string fi()
        {
            throw new System.NotImplementedException("issue #3 Start");
        }
    }
}
