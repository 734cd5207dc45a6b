namespace Gameplay
{
    /// <summary>
    /// How an attack moves its unit: from frame startFrame to endFrame the unit is pushed forward
    /// at speedX. speedY and lift come with the table but do not move the unit, which stays on
    /// its line. The parameterless form does not move.
    /// </summary>
    public class MotionData
    {
        public int startFrame;
        public int endFrame;
        public float speedX;
        public float speedY;
        public float lift;

        public MotionData()
        {
            this.startFrame = -1;
            this.endFrame = -1;
        }

        public MotionData(int startFrame, int endFrame, float speedX, float speedY, float lift)
        {
            this.startFrame = startFrame;
            this.endFrame = endFrame;
            this.speedX = speedX;
            this.speedY = speedY;
            this.lift = lift;
        }
    }
}
