using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// Plays a unit's moves: an entry of CombatTables.AttackStates runs frame by frame through
    /// the unit's Ani that it names (anis, set in the inspector), fires its FrameEvents on
    /// their frames, pushes the unit by its MotionData and hands allowMove/allowSkills and the
    /// flags to obj_unit and the AI. Between moves the unit idles in idleAni.
    /// </summary>
    public class AnimationController : MonoBehaviour
    {
        public Ani[] anis = new Ani[0];
        public string idleAni = "stand";
        // Scale of what the unit's moves spawn: shots, summons and buff effects.
        public Vector3 hitOffset = new Vector3(4f, 4f, 1f);

        public float air_z;
        public bool allowMove;
        public bool allowSkills;
        public string atAni;
        public int atFrame;
        public Combo[] combos = new Combo[0];
        public bool isAir;
        public bool isEndu;
        public bool isFlinch;
        public bool isGrounded;
        public bool isInvi;
        public float moveMulti = 1f;
        public SpriteRenderer mySprite;

        private AttackState state;
        private Ani ani;
        private int skillIndex = -1;
        private float frameTimer;
        private int timesLeft;
        private float airTimer;
        private float airTime;
        private bool inMotion;

        private ActorBase loc_ob;
        private obj_unit unit;
        private s2df_main_cam cam_main;

        void Awake()
        {
            loc_ob = GetComponent<ActorBase>();
            unit = GetComponent<obj_unit>();
            cam_main = Camera.main.GetComponent<s2df_main_cam>();
        }

        void OnEnable()
        {
            // Pooled units come back standing, and every unit spawns with the Options' in-game look.
            isAir = false;
            air_z = 0;
            playIdle();
            cam_main.ApplyCharacterMaterial(mySprite);
        }

        void Update()
        {
            if (loc_ob && loc_ob.is_pause) { return; }
            if (cam_main.IsInputLocked()) { return; }

            // A unit knocked into the air falls back after airTime and lies on the ground.
            if (isAir)
            {
                airTimer -= Time.deltaTime;
                // air_z follows a parabola that peaks at DefaultScale halfway through.
                float t = 1f - airTimer / airTime;
                air_z = 4f * GameHelpers.DefaultScale * t * (1f - t);
                if (airTimer <= 0)
                {
                    isAir = false;
                    air_z = 0;
                    stopMotion();
                    if (!playAnim("grounded")) { playIdle(); }
                    return;
                }
            }

            if (ani == null) { return; }
            // Frames last frameDuration divided by the move's speed. Every frame passed fires its
            // events, so a long step skips none.
            frameTimer += Time.deltaTime * (state != null ? state.speed : 1f);
            while (ani != null && frameTimer >= frameDuration(ani))
            {
                frameTimer -= frameDuration(ani);
                nextFrame();
            }
        }

        private void nextFrame()
        {
            atFrame++;
            if (atFrame >= frameCount(ani))
            {
                if (timesLeft > 1)
                {
                    // playOverride repeats the Ani from its first frame.
                    timesLeft--;
                    atFrame = 0;
                }
                else if (state != null && isAir)
                {
                    // An air flinch holds its last frame until the unit lands.
                    atFrame = frameCount(ani) - 1;
                    return;
                }
                else
                {
                    finishState();
                    return;
                }
            }
            showFrame();
            fireEvents();
        }

        private void finishState()
        {
            string next = "";
            if (state != null && state.nextAni.Length > 0) { next = state.nextAni; }
            else if (state != null && ani.nextAni != null && ani.nextAni.Length > 0) { next = ani.nextAni; }
            stopMotion();
            isFlinch = false;
            if (next.Length == 0 || next == idleAni || !playAnim(next))
            {
                playIdle();
            }
        }

        /// <summary>
        /// Starts the AttackStates entry called name, or a plain Ani of that name. It fails when
        /// the unit has no Ani for it.
        /// </summary>
        public bool playAnim(string name)
        {
            if (CombatTables.AttackStates.ContainsKey(name))
            {
                AttackState newState = CombatTables.AttackStates[name];
                Ani newAni = findAni(newState.ani);
                if (newAni == null) { return false; }
                stopMotion();
                state = newState;
                ani = newAni;
                atAni = name;
                // Moves in the unit's skill list count as that skill; the basic attack, its chain
                // and the reactions as -1.
                skillIndex = -1;
                if (unit)
                {
                    for (int i = 0; i < unit.skillName.Length; i++)
                    {
                        if (unit.skillName[i] == name) { skillIndex = i; }
                    }
                }
                combos = state.combos;
                allowMove = state.allowMove;
                allowSkills = state.allowSkills;
                moveMulti = state.moveMulti;
                isGrounded = state.isGrounded;
                isEndu = state.isEndu;
                isInvi = state.isInvi;
                // A hit reaction is flagged again by enableFlinchFlip.
                isFlinch = false;
                startFrames();
                return true;
            }
            Ani plainAni = findAni(name);
            if (plainAni == null) { return false; }
            playIdle();
            ani = plainAni;
            atAni = name;
            startFrames();
            return true;
        }

        public void playOverride(string name, int times)
        {
            // Restarts the move even when it is already playing, and plays it times times.
            if (playAnim(name))
            {
                timesLeft = times;
            }
        }

        /// <summary>
        /// Breaks off the running move at once, before a hit reaction is played.
        /// </summary>
        public void insta_flinch()
        {
            stopMotion();
            state = null;
            combos = new Combo[0];
            allowMove = false;
            allowSkills = false;
            isEndu = false;
            isInvi = false;
            isGrounded = false;
            isFlinch = true;
        }

        /// <summary>
        /// The knockback of a hit, which obj_unit has just set and which ends with the
        /// reaction: the unit turns towards where the hit came from and, for timer above 0,
        /// flies for timer tenths of a second.
        /// </summary>
        public void enableFlinchFlip(float velX, float velY, float timer)
        {
            isFlinch = true;
            inMotion = true;
            if (unit)
            {
                if (velX > 0 && unit.IsFacingRight()) { unit.Flip(); }
                else if (velX < 0 && !unit.IsFacingRight()) { unit.Flip(); }
            }
            if (timer > 0)
            {
                isAir = true;
                airTime = timer / 10f;
                airTimer = airTime;
            }
        }

        public Vector3 getHitOffset()
        {
            return hitOffset;
        }

        public void du()
        {
            // The unit made a boss starts its idle again.
            playIdle();
        }

        private void playIdle()
        {
            stopMotion();
            state = null;
            ani = findAni(idleAni);
            atAni = idleAni;
            skillIndex = -1;
            combos = new Combo[0];
            allowMove = true;
            allowSkills = true;
            moveMulti = 1f;
            isGrounded = false;
            isEndu = false;
            isInvi = false;
            isFlinch = false;
            timesLeft = 0;
            atFrame = 0;
            frameTimer = 0;
            showFrame();
        }

        private void startFrames()
        {
            atFrame = 0;
            frameTimer = 0;
            timesLeft = 0;
            showFrame();
            fireEvents();
        }

        private Ani findAni(string name)
        {
            for (int i = 0; i < anis.Length; i++)
            {
                if (anis[i].name == name) { return anis[i]; }
            }
            return null;
        }

        // As the Ani constructor has it, a duration of 0 or less is 0.1.
        private float frameDuration(Ani a)
        {
            return a.frameDuration > 0 ? a.frameDuration : 0.1f;
        }

        private int frameCount(Ani a)
        {
            if (a.frames == null || a.frames.Length == 0) { return 1; }
            return a.frames.Length;
        }

        private void showFrame()
        {
            if (mySprite && ani != null && ani.frames != null && atFrame < ani.frames.Length)
            {
                mySprite.sprite = ani.frames[atFrame];
            }
        }

        private void fireEvents()
        {
            if (state == null) { return; }
            MotionData motion = state.motion;
            if (unit && motion.startFrame >= 0)
            {
                if (atFrame == motion.startFrame)
                {
                    // A forward push, stored for a right-facing unit; obj_unit mirrors it. It stays
                    // on the unit's line: speedY and lift do not move it on the ground plane.
                    unit.SetKnockback(motion.speedX, 0);
                    inMotion = true;
                }
                else if (atFrame > motion.endFrame)
                {
                    stopMotion();
                }
            }
            for (int i = 0; i < state.sklife.Length; i++)
            {
                if (state.sklife[i].frame == atFrame)
                {
                    fireEvent(state.sklife[i]);
                }
            }
        }

        private void fireEvent(FrameEvent ev)
        {
            Vector3 pos = transform.position;
            float dir = transform.localScale.x < 0 ? -1f : 1f;
            // Seconds per frame of this move, which GameHelpers compares with the 0.1 of an Ani.
            float frameTime = frameDuration(ani) / state.speed;
            if (ev.brk == "sound")
            {
                cam_main.bcp(ev.value);
            }
            else if (ev.brk == "magnet")
            {
                // bro frames long, in the shot's duration units of 100 per second.
                GameHelpers.SpawnCasterShot(gameObject, ev.brl, pos.x + ev.brm * dir, pos.y + ev.brn, ev.bro * frameTime * 100f, hitOffset, frameTime, skillIndex);
            }
            else if (ev.brk == "shot")
            {
                GameHelpers.SpawnAngledShot(gameObject, ev.brl, pos.x + ev.brm * dir, pos.y + ev.brn, ev.brp, hitOffset, skillIndex, true);
            }
            else if (ev.brk == "g_shot")
            {
                // Placed in the room and aimed as given, whichever way the unit faces.
                Vector2 origin = cam_main.GetRoomOrigin();
                GameHelpers.SpawnAngledShot(gameObject, ev.brl, origin.x + ev.brm, origin.y + ev.brn, ev.brp, hitOffset, skillIndex, false);
            }
            else if (ev.brk == "summon")
            {
                GameHelpers.SpawnSummon(gameObject, ev.brl, pos.x + ev.brm * dir, pos.y + ev.brn, hitOffset, skillIndex, true, ev.bro);
            }
            else if (ev.brk == "buff")
            {
                GameHelpers.ApplyBuffEffect(gameObject, ev.brl, hitOffset);
            }
        }

        private void stopMotion()
        {
            if (inMotion && unit)
            {
                unit.SetKnockback(0, 0);
            }
            inMotion = false;
        }
    }
}
