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

        // the loaded gamepad configs by player: the pad jNames[i], Unity's joystick i + 1, plays
        // player i + 1
        private GamepadMapper[] gamepads = new GamepadMapper[4];

        // the input of the gamepad config (GamepadMapper) for each key above
        private int[] gamepadKeys = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 11, 8 };

        // the gamepad players' keys held in the last frame, so that a moved axis is pressed once
        private bool[,] gamepadHeldBefore = new bool[4, 10];

        // buttons and axes read from every joystick; an axis counts beyond the threshold
        private int joystickButtons = 20;
        private int joystickAxes = 10;
        private float axisThreshold = 0.5f;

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
            if (p != this.keyboardPlayer) return this.GamepadHeld(p, key) && !this.gamepadHeldBefore[p, key];

            return Input.GetKeyDown(this.keyboardKeys[this.keyboardType][key]);
        }

        private bool KeyHeld(int p, int key)
        {
            if (p != this.keyboardPlayer) return this.GamepadHeld(p, key);

            return Input.GetKey(this.keyboardKeys[this.keyboardType][key]);
        }

        private bool GamepadHeld(int p, int key)
        {
            GamepadMapper gamepad = this.gamepads[p];
            if (gamepad == null) return false;

            // "button 0,axis 1-": any one of the bindings
            foreach (string binding in gamepad.bindings[this.gamepadKeys[key]].Split(','))
            {
                string[] parts = binding.Split(' ');
                if (parts.Length != 2) continue;

                int number;
                if (!int.TryParse(parts[1].TrimEnd('+', '-'), out number)) continue;

                if (parts[0] == "button" && Input.GetKey(this.JoystickButton(gamepad.id, number))) return true;
                if (parts[0] != "axis") continue;

                float value = Input.GetAxisRaw(this.JoystickAxis(gamepad.id, number));
                if (parts[1].EndsWith("-") ? value < -this.axisThreshold : value > this.axisThreshold) return true;
            }
            return false;
        }

        private void LateUpdate()
        {
            for (int p = 0; p < this.gamepads.Length; p++)
            {
                for (int key = 0; key < this.gamepadKeys.Length; key++)
                {
                    this.gamepadHeldBefore[p, key] = this.GamepadHeld(p, key);
                }
            }
        }

        // button of Unity's joystick (from 1)
        private KeyCode JoystickButton(int joystick, int button)
        {
            return KeyCode.Joystick1Button0 + (joystick - 1) * 20 + button;
        }

        // axis of Unity's joystick (from 1), by its name in the input settings
        private string JoystickAxis(int joystick, int axis)
        {
            return "joystick " + joystick + " axis " + axis;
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

        // load the saved configs (by file name) of the connected gamepads
        public void sl(System.Collections.Generic.List<string> gamepadFiles)
        {
            this.gamepads = new GamepadMapper[4];
            this.sj();

            s2df_main_cam cam = Camera.main.GetComponent<s2df_main_cam>();
            for (int i = 0; i < this.jNames.Length && i + 1 < this.gamepads.Length; i++)
            {
                // the file that CommitBindings saved for this name
                string file = cam.SanitizeBindingName(this.jNames[i]) + ".json";
                if (this.jNames[i].Length <= 0 || !gamepadFiles.Contains(file)) continue;

                GamepadMapper gamepad = new GamepadMapper(-1, "", "", "", "", "", "", "", "", "", "", "", "", "", "");
                SaveStorage.LoadGamepadConfig(file, ref gamepad, i + 1);
                this.gamepads[i + 1] = gamepad;
            }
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

        // the first button held on the joystick index (Unity's, from 1), else the first axis moved
        // beyond the threshold, with its value
        public void so(int index, ref int button, ref int axis, ref float value)
        {
            for (int i = 0; i < this.joystickButtons; i++)
            {
                if (Input.GetKey(this.JoystickButton(index, i)))
                {
                    button = i;
                    return;
                }
            }

            for (int i = 0; i < this.joystickAxes; i++)
            {
                float moved = Input.GetAxisRaw(this.JoystickAxis(index, i));
                if (Mathf.Abs(moved) > this.axisThreshold)
                {
                    axis = i;
                    value = moved;
                    return;
                }
            }
        }
    }
}
