using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// Marks a destructible prop.
    /// </summary>
    public class obj_destr : MonoBehaviour
    {
    }
}
