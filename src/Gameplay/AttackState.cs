namespace Gameplay
{
    /// <summary>
    /// One entry of CombatTables.AttackStates: a move played frame by frame. ani is the Ani of the
    /// unit that it shows, sktype the move's group letters (o offence, d defence, r ranged), speed
    /// the factor on the Ani's frame rate, nextAni the state that follows it ("" goes back to the
    /// Ani's own nextAni), sklife the events fired on its frames, combos the moves it can chain
    /// into, motion how it pushes the unit. While it plays the unit may move (at moveMulti) or
    /// start other moves only if allowMove or allowSkills is set; isGrounded marks a unit lying
    /// on the ground, isEndu one that takes hits without flinching and isInvi one that shots
    /// pass through. The short constructor keeps moveMulti at 1.
    /// </summary>
    public class AttackState
    {
        public string ani;
        public string sktype;
        public float speed;
        public string nextAni;
        public bool allowMove;
        public float moveMulti;
        public bool allowSkills;
        public bool isGrounded;
        public bool isEndu;
        public bool isInvi;
        public FrameEvent[] sklife;
        public Combo[] combos;
        public MotionData motion;

        public AttackState(string ani, string sktype, float speed, string nextAni, bool allowMove, bool allowSkills,
            bool isGrounded, bool isEndu, bool isInvi, FrameEvent[] sklife, Combo[] combos, MotionData motion)
            : this(ani, sktype, speed, nextAni, allowMove, 1f, allowSkills, isGrounded, isEndu, isInvi, sklife, combos, motion)
        {
        }

        public AttackState(string ani, string sktype, float speed, string nextAni, bool allowMove, float moveMulti,
            bool allowSkills, bool isGrounded, bool isEndu, bool isInvi, FrameEvent[] sklife, Combo[] combos, MotionData motion)
        {
            this.ani = ani;
            this.sktype = sktype;
            this.speed = speed;
            this.nextAni = nextAni;
            this.allowMove = allowMove;
            this.moveMulti = moveMulti;
            this.allowSkills = allowSkills;
            this.isGrounded = isGrounded;
            this.isEndu = isEndu;
            this.isInvi = isInvi;
            this.sklife = sklife;
            this.combos = combos;
            this.motion = motion;
        }
    }
}
