namespace Gameplay
{
    /// <summary>
    /// A buff on a unit: its name, how long it lasts, whether it guards (isDef, read as the
    /// endure flag bsp) or hides (isAtk, read as the invisible flag bsq), and the factor on the
    /// damage taken (perAtk, also bsr). bsn/bso/bsp/bsq/bsr name the same values as
    /// name/dur/isDef/isAtk/perAtk.
    /// </summary>
    public class BuffData
    {
        public string name;
        public float dur;
        public bool isDef;
        public bool isAtk;
        public float perAtk;

        public BuffData()
        {
            this.name = "";
            this.perAtk = 1f;
        }

        public BuffData(string name, float dur, bool isDef, bool isAtk, float perAtk)
        {
            this.name = name;
            this.dur = dur;
            this.isDef = isDef;
            this.isAtk = isAtk;
            this.perAtk = perAtk;
        }

        public string bsn
        {
            get { return name; }
            set { name = value; }
        }

        public float bso
        {
            get { return dur; }
            set { dur = value; }
        }

        public bool bsp
        {
            get { return isDef; }
            set { isDef = value; }
        }

        public bool bsq
        {
            get { return isAtk; }
            set { isAtk = value; }
        }

        public float bsr
        {
            get { return perAtk; }
            set { perAtk = value; }
        }
    }
}
