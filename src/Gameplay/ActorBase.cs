using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// What every fighting object shares: its force (team) and whether it is paused.
    /// </summary>
    public class ActorBase : MonoBehaviour
    {
        public int force;
        public bool is_pause;
    }
}
