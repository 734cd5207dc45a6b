using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// What a destroyed object or unit may drop: up to five powerups with their chances.
    /// </summary>
    public class destr_drop : MonoBehaviour
    {
        public int chance_A;
        public int chance_B;
        public int chance_C;
        public int chance_D;
        public int chance_E;
        public string pu_A = "";
        public string pu_B = "";
        public string pu_C = "";
        public string pu_D = "";
        public string pu_E = "";
    }
}
