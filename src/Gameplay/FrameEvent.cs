namespace Gameplay
{
    /// <summary>
    /// Something an attack does on one of its frames: brk is the kind ("sound", "shot",
    /// "g_shot", "magnet", "summon", "buff"), brl the name of what it spawns, brm and brn its
    /// offset in world units (forward and up from the unit; for "g_shot" from the room's
    /// corner), bro how long it lasts ("magnet": in frames of the move, "summon": in
    /// hundredths of a second) and brp its angle in degrees, -1 when the short form leaves the
    /// shot its own angle. value is the number of the shortest form, the sound id.
    /// </summary>
    public class FrameEvent
    {
        public int frame;
        public string brk;
        public string brl;
        public float brm;
        public float brn;
        public float bro;
        public float brp;
        public int value;

        public FrameEvent(int frame, string kind, int value)
        {
            this.frame = frame;
            this.brk = kind;
            this.brl = "";
            this.value = value;
        }

        public FrameEvent(int frame, string kind, string name, float offsetX, float offsetY, float extra)
        {
            this.frame = frame;
            this.brk = kind;
            this.brl = name;
            this.brm = offsetX;
            this.brn = offsetY;
            this.bro = extra;
            this.brp = -1f;
        }

        public FrameEvent(int frame, string kind, string name, float offsetX, float offsetY, float extra, float angle)
            : this(frame, kind, name, offsetX, offsetY, extra)
        {
            this.brp = angle;
        }
    }
}
