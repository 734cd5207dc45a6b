namespace Gameplay
{
    /// <summary>
    /// A pair of ints: a tile coordinate for the AI's path finding, or a screen size in the
    /// options (x is the width, y the height).
    /// </summary>
    public struct ScreenResolution
    {
        public int x;
        public int y;

        public ScreenResolution(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public static bool IsEqual(ScreenResolution a, ScreenResolution b)
        {
            return a.x == b.x && a.y == b.y;
        }

        /// <summary>
        /// The horizontal direction of the step from a to b: 1 right, -1 left, 0 straight up or
        /// down.
        /// </summary>
        public static int GetDirX(ScreenResolution a, ScreenResolution b)
        {
            if (b.x > a.x)
            {
                return 1;
            }
            if (b.x < a.x)
            {
                return -1;
            }
            return 0;
        }

        public bool IsOutside(int minX, int minY, int maxX, int maxY)
        {
            return x < minX || y < minY || x > maxX || y > maxY;
        }
    }
}
