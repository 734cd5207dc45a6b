using UnityEngine;

namespace Gameplay
{
    public class DeathSpawn : MonoBehaviour
    {
        public Vector3 scale;

        public void Instantiate()
        {
            throw new System.NotImplementedException("issue #7 Combat");
        }
    }
}
