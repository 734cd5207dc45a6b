using UnityEngine;

namespace Gameplay
{
    public class ZoneHash : MonoBehaviour
    {
        public string GetZone(string skillName)
        {
            throw new System.NotImplementedException("issue #7 Combat");
        }
    }
}
