using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// Marks a visual effect object.
    /// </summary>
    public class effects : MonoBehaviour
    {
    }
}
