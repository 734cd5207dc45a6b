using UnityEngine;

namespace Gameplay
{
    public class tiles_abyss : MonoBehaviour
    {
        public void SetEdgeType(int type)
        {
            throw new System.NotImplementedException("issue #6 Adventure");
        }
    }
}
