namespace Gameplay
{
    /// <summary>
    /// The bindings of one gamepad, for its 14 inputs: right, down, left, up, A, X, B, Y, Start,
    /// Back, LB, RB, LT and RT. Each input holds its bindings, "button N" or "axis N+" / "axis N-",
    /// separated by commas. The 22 slots of the gamepad config fill them: slots 0-13 in that
    /// order, then the left stick (14-17) and the right stick (18-21) add to the directions.
    /// </summary>
    public class GamepadMapper
    {
        // Unity's number of the joystick (from 1) that the bindings were loaded for, -1 for none
        public int id;

        // the bindings of the 14 inputs
        public string[] bindings;

        // the field of every input in the saved config
        private static string[] fields = new string[] { "right", "down", "left", "up", "A", "X", "B", "Y", "Start", "Back", "LB", "RB", "LT", "RT" };

        public GamepadMapper(int id, params string[] bindings)
        {
            this.id = id;
            this.bindings = bindings;
        }

        // bind a button or an axis to a slot of the config
        public void to(int slot, string binding)
        {
            int input = slot < 14 ? slot : (slot - 14) % 4;

            if (this.bindings[input].Length > 0) this.bindings[input] += ",";
            this.bindings[input] += binding;
        }

        // bind an axis to a slot of the config, for the direction the axis was moved in
        public void tp(int slot, string binding, float value)
        {
            this.to(slot, binding + (value < 0f ? "-" : "+"));
        }

        // write the bindings into the config
        public void tq(ref JSONObject json)
        {
            for (int i = 0; i < fields.Length; i++)
            {
                json.SetField(fields[i], this.bindings[i]);
            }
        }

        // read the bindings from a saved config, for the joystick sysIndex
        public void tr(ref JSONObject json, int sysIndex)
        {
            this.id = sysIndex;

            for (int i = 0; i < fields.Length; i++)
            {
                json.GetField(ref this.bindings[i], fields[i], "");
            }
        }
    }
}
