using UnityEngine;

namespace Gameplay
{
    public class RoomDoor : MonoBehaviour
    {
        // 0 east, 1 south, 2 west, any other value north.
        public int move_to;

        public void Activate()
        {
            throw new System.NotImplementedException("issue #6 Adventure");
        }
    }
}
