using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// A door of a room. It stays shut until its room is cleared; once open, a hero walking into it
    /// takes the party into the room behind it.
    /// </summary>
    public class RoomDoor : MonoBehaviour
    {
        // 0 east, 1 south, 2 west, any other value north.
        public int move_to;
        // The bars that show while the door is shut.
        public GameObject bars;

        private bool isOpen;
        private s2df_main_cam _script;

        private void Awake()
        {
            _script = Camera.main.GetComponent<s2df_main_cam>();
        }

        public void Activate()
        {
            isOpen = true;
            bars.SetActive(false);
        }

        // Stay rather than enter, so a hero already standing in the door when it opens goes
        // through as well. While the party is moving between rooms no door takes it further, and
        // only the current room's doors lead on: the room just left stays shown for a moment and
        // its doors would move the party from the wrong room.
        private void OnTriggerStay2D(Collider2D other)
        {
            if (isOpen && !_script.IsInputLocked() && transform.parent.gameObject == _script.GetFloorObject() && other.GetComponent<obj_player>())
            {
                _script.MoveThroughDoor(gameObject);
            }
        }
    }
}
