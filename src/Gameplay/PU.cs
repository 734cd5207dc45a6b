using System;

namespace Gameplay
{
    /// <summary>
    /// The hero's stored token, saved with it inside HeroData.
    /// </summary>
    [Serializable]
    public class PU
    {
        public int t;

        public PU(int t)
        {
            this.t = t;
        }
    }
}
