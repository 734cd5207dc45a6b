using UnityEngine;

namespace Gameplay
{
    public class PVP : MonoBehaviour
    {
        public static int tileset;
        public static int tilesetFloor;
        public static string[] forceTag;
        public int[] forceControl;
        public int lastWinner;
        public int pvpMode;

        public void AssignPlayerColors(ref int[] colors)
        {
            throw new System.NotImplementedException("issue #9 Versus");
        }

        public void aa()
        {
            throw new System.NotImplementedException("issue #9 Versus");
        }

        public void jk(int link, int b)
        {
            throw new System.NotImplementedException("issue #9 Versus");
        }

        public bool jl(int[] players)
        {
            throw new System.NotImplementedException("issue #9 Versus");
        }

        public void jp(int playerIndex, int slot)
        {
            throw new System.NotImplementedException("issue #9 Versus");
        }
    }
}
