using UnityEngine;

namespace Gameplay
{
    public class NewsBox : MonoBehaviour
    {
        public static NewsBox bsw;

        public void iy(bool visible)
        {
            throw new System.NotImplementedException("issue #3 Start");
        }
    }
}
