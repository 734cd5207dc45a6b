using UnityEngine;

namespace Gameplay
{
    public class Pooling : MonoBehaviour
    {
        public bool AddObjectToPool(GameObject o)
        {
            throw new System.NotImplementedException("issue #3 Start");
        }

        public GameObject jx(string path)
        {
            throw new System.NotImplementedException("issue #3 Start");
        }

        public void jz(GameObject o)
        {
            throw new System.NotImplementedException("issue #3 Start");
        }
    }
}
