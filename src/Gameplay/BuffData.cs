namespace Gameplay
{
    /// <summary>
    /// A buff on a unit: its name, how long it lasts, whether it guards (isDef, read as the
    /// endure flag) or hides (isAtk, read as the invisible flag), and the factor on the damage
    /// taken (perAtk).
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
    }
}
