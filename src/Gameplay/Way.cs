namespace Gameplay
{
    /// <summary>
    /// A path-finding step: the tile it was reached from and the distance walked so far.
    /// </summary>
    public struct Way
    {
        public ScreenResolution from;
        public float dist;

        public Way(ScreenResolution from, float dist)
        {
            this.from = from;
            this.dist = dist;
        }
    }
}
