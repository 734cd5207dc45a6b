namespace Gameplay
{
    /// <summary>
    /// A link from a running attack to the next: pressing the move called name between
    /// startFrame and endFrame plays animName instead.
    /// </summary>
    public class Combo
    {
        public string name;
        public string animName;
        public int startFrame;
        public int endFrame;

        public Combo(string name, string animName, int startFrame, int endFrame)
        {
            this.name = name;
            this.animName = animName;
            this.startFrame = startFrame;
            this.endFrame = endFrame;
        }
    }
}
