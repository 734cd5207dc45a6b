namespace Gameplay
{
    /// <summary>
    /// Something an attack does on one of its frames: brk is the kind ("sound", "shot",
    /// "g_shot", "magnet", "summon", "buff"...), brl the name of what it spawns, brm and brn the
    /// offset, bro a further value and brp the angle. value is the number of the short form,
    /// e.g. the sound id.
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
        }

        public FrameEvent(int frame, string kind, string name, float offsetX, float offsetY, float extra, float angle)
            : this(frame, kind, name, offsetX, offsetY, extra)
        {
            this.brp = angle;
        }
    }
}
