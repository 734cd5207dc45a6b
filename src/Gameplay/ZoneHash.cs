using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// The hand-made zones (Resources/Zones/...) that the AI uses for some skills instead of the
    /// zone built from their frame events: skills[i] uses zones[i].
    /// </summary>
    public class ZoneHash : MonoBehaviour
    {
        public string[] skills = new string[0];
        public string[] zones = new string[0];

        public string GetZone(string skillName)
        {
            for (int i = 0; i < skills.Length && i < zones.Length; i++)
            {
                if (skills[i] == skillName) { return zones[i]; }
            }
            return "";
        }
    }
}
