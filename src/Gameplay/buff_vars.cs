using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// Settings of a buff's effect object.
    /// </summary>
    public class buff_vars : MonoBehaviour
    {
        // When set, the buffed unit's sprite keeps its colour.
        public bool keepSpriteColor;
    }
}
