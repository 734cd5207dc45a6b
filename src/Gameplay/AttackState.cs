namespace Gameplay
{
    /// <summary>
    /// One entry of CombatTables.AttackStates: a move played frame by frame. sktype is the
    /// move's animation group, flags its letters, speed its frame rate factor, sklife the
    /// events fired on its frames, combos the moves it can chain into, motion how it moves the
    /// unit. The long constructor lets the unit keep moving (allowMove, at moveMulti).
    /// </summary>
    public class AttackState
    {
        public string sktype;
        public string flags;
        public float speed;
        public string next;
        public bool allowMove;
        public float moveMulti;
        public bool flagA;
        public bool isGrounded;
        public bool flagC;
        public bool flagD;
        public FrameEvent[] sklife;
        public Combo[] combos;
        public MotionData motion;

        public AttackState(string sktype, string flags, float speed, string next, bool allowMove, bool flagA,
            bool isGrounded, bool flagC, bool flagD, FrameEvent[] sklife, Combo[] combos, MotionData motion)
            : this(sktype, flags, speed, next, allowMove, 0f, flagA, isGrounded, flagC, flagD, sklife, combos, motion)
        {
        }

        public AttackState(string sktype, string flags, float speed, string next, bool allowMove, float moveMulti,
            bool flagA, bool isGrounded, bool flagC, bool flagD, FrameEvent[] sklife, Combo[] combos, MotionData motion)
        {
            this.sktype = sktype;
            this.flags = flags;
            this.speed = speed;
            this.next = next;
            this.allowMove = allowMove;
            this.moveMulti = moveMulti;
            this.flagA = flagA;
            this.isGrounded = isGrounded;
            this.flagC = flagC;
            this.flagD = flagD;
            this.sklife = sklife;
            this.combos = combos;
            this.motion = motion;
        }
    }
}
