using UnityEngine;

namespace Gameplay
{
    public class input : MonoBehaviour
    {
        public string[] jNames = new string[0];

        public bool GetPlayerBack(int p)
        {
            throw new System.NotImplementedException("issue #3 Start");
        }

        public bool GetPlayerC1(int p)
        {
            throw new System.NotImplementedException("issue #3 Start");
        }

        public bool GetPlayerC2(int p)
        {
            throw new System.NotImplementedException("issue #3 Start");
        }

        public bool GetPlayerC3(int p)
        {
            throw new System.NotImplementedException("issue #3 Start");
        }

        public bool GetPlayerC4(int p)
        {
            throw new System.NotImplementedException("issue #3 Start");
        }

        public bool GetPlayerC5(int p)
        {
            throw new System.NotImplementedException("issue #3 Start");
        }

        public bool GetPlayerCharge1IsHold(int p)
        {
            throw new System.NotImplementedException("issue #3 Start");
        }

        public bool GetPlayerDash(int p)
        {
            throw new System.NotImplementedException("issue #3 Start");
        }

        public bool GetPlayerDown(int p)
        {
            throw new System.NotImplementedException("issue #3 Start");
        }

        public bool GetPlayerForward(int p)
        {
            throw new System.NotImplementedException("issue #3 Start");
        }

        public bool GetPlayerLeft(int p)
        {
            throw new System.NotImplementedException("issue #3 Start");
        }

        public bool GetPlayerRight(int p)
        {
            throw new System.NotImplementedException("issue #3 Start");
        }

        public bool GetPlayerSelect(int p)
        {
            throw new System.NotImplementedException("issue #3 Start");
        }

        public bool GetPlayerTime(int p)
        {
            throw new System.NotImplementedException("issue #3 Start");
        }

        public bool GetPlayerUp(int p)
        {
            throw new System.NotImplementedException("issue #3 Start");
        }

        public bool sj()
        {
            throw new System.NotImplementedException("issue #3 Start");
        }

        public void sl(System.Collections.Generic.List<string> gamepadFiles)
        {
            throw new System.NotImplementedException("issue #3 Start");
        }

        public void sm(int keyboardType)
        {
            throw new System.NotImplementedException("issue #3 Start");
        }

        public bool sn()
        {
            throw new System.NotImplementedException("issue #3 Start");
        }

        public void so(int index, ref int button, ref int axis, ref float value)
        {
            throw new System.NotImplementedException("issue #3 Start");
        }
    }
}
