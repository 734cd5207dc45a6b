using UnityEngine;

namespace Gameplay
{
    public class AnimationSimple : MonoBehaviour
    {
        public void ec()
        {
            throw new System.NotImplementedException("issue #7 Combat");
        }
    }
}
