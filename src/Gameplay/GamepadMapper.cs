namespace Gameplay
{
    public class GamepadMapper
    {
        public int id;
        public string[] names;

        public GamepadMapper(int id, params string[] names)
        {
            this.id = id;
            this.names = names;
        }

        public void to(int slot, string binding)
        {
            throw new System.NotImplementedException("issue #10 Gamepads");
        }

        public void tp(int slot, string binding, float value)
        {
            throw new System.NotImplementedException("issue #10 Gamepads");
        }

        public void tq(ref JSONObject json)
        {
            throw new System.NotImplementedException("issue #10 Gamepads");
        }

        public void tr(ref JSONObject json, int sysIndex)
        {
            throw new System.NotImplementedException("issue #10 Gamepads");
        }
    }
}
