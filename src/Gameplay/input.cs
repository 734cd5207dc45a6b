using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// The buttons of the players. Player 0 plays on the keyboard with one of two keyboard types;
    /// the other players play on gamepads.
    /// </summary>
    public class input : MonoBehaviour
    {
        public string[] jNames = new string[0];

        // the keyboard player
        private int keyboardPlayer = 0;

        // the keyboard type: 0 type A, 1 type B
        private int keyboardType = 0;

        // toggles the keyboard type while playing
        private KeyCode keyboardTypeKey = KeyCode.Tab;

        // keys per keyboard type: right, down, left, up, then the buttons A, X, B, Y, RB, Start
        private KeyCode[][] keyboardKeys = new KeyCode[][]
        {
            new KeyCode[] { KeyCode.RightArrow, KeyCode.DownArrow, KeyCode.LeftArrow, KeyCode.UpArrow, KeyCode.X, KeyCode.Z, KeyCode.C, KeyCode.V, KeyCode.Space, KeyCode.Return },
            new KeyCode[] { KeyCode.D, KeyCode.S, KeyCode.A, KeyCode.W, KeyCode.J, KeyCode.U, KeyCode.K, KeyCode.I, KeyCode.L, KeyCode.Return }
        };

        // menu: right pressed
        public bool GetPlayerDown(int p)
        {
            return this.KeyDown(p, 0);
        }

        // menu: left pressed
        public bool GetPlayerUp(int p)
        {
            return this.KeyDown(p, 2);
        }

        // menu: down pressed
        public bool GetPlayerBack(int p)
        {
            return this.KeyDown(p, 1);
        }

        // menu: up pressed
        public bool GetPlayerForward(int p)
        {
            return this.KeyDown(p, 3);
        }

        // moving: right held
        public bool GetPlayerDash(int p)
        {
            return this.KeyHeld(p, 0);
        }

        // moving: down held
        public bool GetPlayerLeft(int p)
        {
            return this.KeyHeld(p, 1);
        }

        // moving: left held
        public bool GetPlayerRight(int p)
        {
            return this.KeyHeld(p, 2);
        }

        // moving: up held
        public bool GetPlayerTime(int p)
        {
            return this.KeyHeld(p, 3);
        }

        // attack (A) held, so holding it goes on with the combo
        public bool GetPlayerC1(int p)
        {
            return this.KeyHeld(p, 4);
        }

        // menu: confirm, the attack button (A) pressed
        public bool GetPlayerCharge1IsHold(int p)
        {
            return this.KeyDown(p, 4);
        }

        // melee skill (X)
        public bool GetPlayerC2(int p)
        {
            return this.KeyDown(p, 5);
        }

        // ranged skill (B), in menus back
        public bool GetPlayerC3(int p)
        {
            return this.KeyDown(p, 6);
        }

        // special skill (Y)
        public bool GetPlayerC4(int p)
        {
            return this.KeyDown(p, 7);
        }

        // block (RB)
        public bool GetPlayerC5(int p)
        {
            return this.KeyDown(p, 8);
        }

        // Start
        public bool GetPlayerSelect(int p)
        {
            return this.KeyDown(p, 9);
        }

        private bool KeyDown(int p, int key)
        {
            if (p != this.keyboardPlayer) return false;

            return Input.GetKeyDown(this.keyboardKeys[this.keyboardType][key]);
        }

        private bool KeyHeld(int p, int key)
        {
            if (p != this.keyboardPlayer) return false;

            return Input.GetKey(this.keyboardKeys[this.keyboardType][key]);
        }

        // true when a gamepad is connected; the names of the gamepads are kept in jNames
        public bool sj()
        {
            this.jNames = Input.GetJoystickNames();
            for (int i = 0; i < this.jNames.Length; i++)
            {
                if (!string.IsNullOrEmpty(this.jNames[i])) return true;
            }
            return false;
        }

        // the saved gamepad configs, by file name
        private System.Collections.Generic.List<string> gamepadFiles = new System.Collections.Generic.List<string>();

        public void sl(System.Collections.Generic.List<string> gamepadFiles)
        {
            this.gamepadFiles = gamepadFiles;
        }

        // set the keyboard type, 0 or 1
        public void sm(int keyboardType)
        {
            this.keyboardType = keyboardType == 1 ? 1 : 0;
        }

        // the keyboard type toggle pressed
        public bool sn()
        {
            return Input.GetKeyDown(this.keyboardTypeKey);
        }

        public void so(int index, ref int button, ref int axis, ref float value)
        {
            throw new System.NotImplementedException("issue #10 Gamepads");
        }
    }
}
