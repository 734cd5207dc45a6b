/*
 * Runs the combat side of one unit: hit points, skill cooldowns, timed buffs, shields and the
 * velocity of its Rigidbody2D. It stays idle until ActivateUnit or ActivateWithHealthBar has run
 * once. After that, Update ticks the name popup, buffs and cooldowns, then sets velocity from
 * stored input, from a pending flinch velocity, or to zero, depending on what the
 * AnimationController allows. ChangeHp carries damage and healing and passes dead units to
 * cam_main.KillUnit. The skill arrays are parallel and indexed by slot, and the buff data and buff
 * effect lists are kept in matching order.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Gameplay
{


    public class obj_unit : MonoBehaviour
    {
        public float speed = 3.0f;
        public float statAD = 20.0f;
        public float statSD = -5.0f;
        public float UNIT_HP = 200.0f;
        public bool UNIT_move_flip = true; // true for AI
        public bool UNIT_floating = false; // true for AI in air
        public bool UNIT_ColWithPlayer = false; // true for on-site units, like barrels, boxes, rocks
        public string ingameName = "";

        /// <summary>
        /// Seconds left before the name label is blanked. A value of 0 means no countdown is
        /// running.
        /// </summary>
        private float namePopTimer = 0;

        // MONSTER OPTIONS
        public Color death_color = new Color(1.0f, 1.0f, 1.0f, 1.0f);

        // MONSTER MOVES
        public string attackName = "knight_a";
        /// <summary>
        /// skillName, baseCD and the private skillCD, chargeMax and skillCharge are read with the
        /// same slot index, so any change to one must keep the others in step.
        /// </summary>
        public string[] skillName = new string[] { "sky_slash", "sword_blast", "shield_dash", "buff_block" };
        public float[] baseCD = new float[] { 4.0f, 6.0f, 8.0f, 6.0f };
        /// <summary>
        /// Optional fixed starting cooldowns per slot, read by randomizeCooldowns. Slots beyond its
        /// length get a random start instead.
        /// </summary>
        public float[] startCD = new float[0];
        public bool[] spamSkill = new bool[0];
        public float spamIniTimer;
        /// <summary>
        /// A value below -90000 means not yet captured. Awake copies the inspector spamIniTimer
        /// here once, and OnEnable restores spamIniTimer from it on every enable.
        /// </summary>
        private float spamIniTimerStart = -99999;
        private float[] skillCD = new float[0];
        public int[] chargeMax = new int[0]; // A charge move has its cooldown cut short by the time charged. 0 is off, 1 is on.
        /// <summary>
        /// Seconds charged per slot while the slot is ready, growing up to baseCD. It is subtracted
        /// from the next cooldown when charge is on.
        /// </summary>
        private float[] skillCharge = new float[0];
        [HideInInspector]
        public float max_HP;
        /// <summary>
        /// Current scale factor behind UNIT_HP and max_HP. RescaleHp divides by it and multiplies
        /// by the new value, so it starts at 1 for unscaled health.
        /// </summary>
        private float healthMax = 1f;

        // STATS
        [HideInInspector]
        public int playerCount = 1;
        /// <summary>
        /// Overwritten by SetLevel with the dungeon floor plus any boss bonus.
        /// </summary>
        public int unit_level = 1;
        [HideInInspector]
        public bool custom_late_ini = false;
        /// <summary>
        /// One-shot flag consumed by the next LateUpdate, which applies the enemy tier for bosses
        /// and boss adds.
        /// </summary>
        [HideInInspector]
        public bool is_boss = false;
        [HideInInspector]
        public bool is_bossAd = false;
        /// <summary>
        /// Both values are set by SetLevel from the unit level and the difficulty option.
        /// </summary>
        public float level_dmg_multi = 1f;
        public float level_dmg_taken = 1f;

        // CONTROL
        private bool dir_right = true; // r = true, l = false
        /// <summary>
        /// Direction flags written by SetInput. controlMove turns them into velocity on each frame
        /// where control is allowed.
        /// </summary>
        private bool inputRight = false;
        private bool inputDown = false;
        private bool inputLeft = false;
        private bool inputUp = false;

        // SPECIAL EFFECTS
        public bool ep_CalcBossMaxDamage = false;
        public bool ep_IsAncientsAltar = false;
        public bool ep_IsRune = false;
        public bool ep_OneHitKO = false;
        public bool ep_protect_a = false;
        public bool ep_protect_b = false;
        public bool ep_protect_x = false;
        public bool ep_protect_y = false;
        public bool ep_protect_random = false;
        public bool ep_DummyBreakShots = false;
        public bool ep_IsClone = false;
        public bool ep_OnDeathHealPlayers = false;
        public bool ep_protect_roulette = false;
        public bool ep_protect_perma = false;
        public bool ep_tutorial_qm = false;
        
        // SUMMONS
        [HideInInspector]
        public bool isSummon = false;
        /// <summary>
        /// Counts down by 100 per second in LateUpdate, and the unit is killed at 0.
        /// </summary>
        [HideInInspector]
        public float summonDuration = 0;

        // PRIVATE VARIABLES
        private bool is_initiated = false;

        /// <summary>
        /// Refreshed in every Update from the AnimationController. allow_skills also gates turning
        /// in standStill and is copied to the AI.
        /// </summary>
        private bool allow_control = true;
        private bool allow_skills = true;
        private ActorBase loc_ob;
        private AI_unit ai_script;
        private AnimationController anim_script;
        private obj_player pl_script;
        private s2df_main_cam cam_main;

        private GameObject HP_bar;
        private GameObject name_text;

        private Transform loc_tr;
        private Transform hp_bar_tr;
        private Transform name_text_tr;
        private Rigidbody2D loc_rb;
        private hp_bar hb_script;

        /// <summary>
        /// Knockback velocity set by ApplyHitKnockback or SetKnockback. While it is non-zero and
        /// movement is blocked, applyFlinch applies it every frame.
        /// </summary>
        private float flinchVelX = 0;
        private float flinchVelY = 0;

        /// <summary>
        /// Parallel lists: entry b of activeBuffData belongs to the effect object at entry b of
        /// activeBuffObj, so both must always be added to and removed from together.
        /// </summary>
        private List<BuffData> activeBuffData = new List<BuffData>();
        private List<GameObject> activeBuffObj = new List<GameObject>();
        /// <summary>
        /// Rebuilt from scratch by TickBuffs whenever needUpdateBuff is set.
        /// </summary>
        [HideInInspector]
        public BuffData buffBonus = new BuffData(); // usually comes from percentage changes in other buff data
        /// <summary>
        /// Defers the buffBonus rebuild to the next TickBuffs, so several adds or removes in one
        /// frame cost a single rebuild.
        /// </summary>
        private bool needUpdateBuff = false;
        /// <summary>
        /// isActiveEndBuff and isActiveShow come from SetBlockState. isEndurance records the last
        /// endurance state that was requested, so RefreshEnduranceEffect acts only when the state
        /// changes.
        /// </summary>
        private bool isActiveEndBuff = false;
        private bool isActiveShow = false;
        private bool isEndurance = false;

        void Awake()
        {
            // max_HP starts as the inspector HP, and UNIT_HP counts down from it.
            max_HP = UNIT_HP;

            loc_ob = GetComponent<ActorBase>();
            ai_script = GetComponent<AI_unit>();
            anim_script = GetComponent<AnimationController>();
            pl_script = GetComponent<obj_player>();
            cam_main = Camera.main.GetComponent<s2df_main_cam>();
            loc_tr = transform;
            loc_rb = GetComponent<Rigidbody2D>();

            // The runtime arrays are sized to baseCD. skillName and startCD can differ in length,
            // which is why later methods check several lengths.
            skillCD = new float[baseCD.Length];
            // Any inspector values in chargeMax are replaced here with zeros, so charging stays
            // off for every slot until EnableCharge is called.
            chargeMax = new int[baseCD.Length];
            skillCharge = new float[baseCD.Length];
            // Only the first Awake captures the inspector value. The sentinel check keeps later
            // calls from overwriting it.
            if (spamIniTimerStart < -90000) { spamIniTimerStart = spamIniTimer; }

            for (int i = 0; i < baseCD.Length; i++)
            {
                skillCD[i] = 0;
                chargeMax[i] = 0;
                skillCharge[i] = 0;
            }
        }

        /// <summary>
        /// Runs once because of is_initiated. It picks a physics layer from the floating and
        /// player-collision flags, applies the dungeon level, then spawns the HP bar and name label
        /// and rolls cooldowns.
        /// </summary>
        public void ActivateUnit()
        {
            if (is_initiated) { return; }
            // UNIT_floating takes priority over UNIT_ColWithPlayer when both flags are set.
            if (UNIT_floating) { gameObject.layer = 15; }
            else if (!UNIT_ColWithPlayer) { gameObject.layer = 9; }
            else { gameObject.layer = 10; }

            SetLevel(cam_main.GetDungeonLevel());

            initial_actions();
            is_initiated = true;
        }
        /// <summary>
        /// Another one-time activation, which skips the layer and level setup. setEQ is called on
        /// whichever bar is present, whether initial_actions spawned it or it was assigned
        /// beforehand.
        /// </summary>
        public void ActivateWithHealthBar()
        {
            if (is_initiated) { return; }
            initial_actions();

            if (HP_bar)
            {
                hp_bar_tr = HP_bar.transform;
                hb_script = HP_bar.GetComponent<hp_bar>();
                hb_script.setEQ();
            }

            is_initiated = true;
        }

        /// <summary>
        /// Order matters here: timers, buffs and cooldowns tick before allow_control and
        /// allow_skills are sampled, and movement then uses those fresh flags.
        /// </summary>
        void Update()
        {
            if (!is_initiated) { return; }
            if (loc_ob.is_pause) { return; }
            // While input is locked, the unit is held still and nothing else ticks, including
            // buffs and cooldowns.
            if (cam_main.IsInputLocked())
            {
                Vector2 velo = new Vector2(0, 0);
                loc_rb.velocity = velo;
                return;
            }

            #region UpdateNamePop
            // Blanks the name label once the 5 seconds set in initial_actions run out.
            if (namePopTimer > 0 && name_text)
            {
                namePopTimer -= Time.deltaTime;
                if (namePopTimer <= 0)
                {
                    name_text.GetComponent<TextMesh>().text = "";
                    namePopTimer = 0;
                }
            }
            #endregion

            if (spamIniTimer > 0) { spamIniTimer -= Time.deltaTime; }

            TickBuffs();
            coolingSkills();

            allow_control = CanMove();
            allow_skills = CanUseSkills();

            if (pl_script) { pl_script.tickAIPlayer_min(Time.deltaTime); }

            if (ai_script && ai_script.AI_activated)
            {
                ai_script.allowSkills = allow_skills;
            }

            // Movement priority: input when the animation allows it, otherwise a pending flinch
            // velocity, otherwise a full stop.
            if (allow_control)
            {
                controlMove();
            }
            else if (flinchMove())
            {
                applyFlinch();
            }
            else
            {
                standStill(false, false, false, false);
            }
        }
        private void LateUpdate()
        {
            if (loc_ob.is_pause) { return; }
            if (cam_main.IsInputLocked()) { return; }

            if (custom_late_ini)
            {
                // The flag is cleared before the tier is applied, so scaling happens at most once
                // each time the flag is set.
                custom_late_ini = false;
                if (is_boss || is_bossAd)
                {
                    EnemySpawner.ApplyEnemyTier(gameObject, is_boss);
                }
            }

            // update summon cannot exceed time limit
            if (isSummon)
            {
                // Drops by 100 per second, so a duration of 500 lasts five seconds before the unit
                // is killed.
                summonDuration -= Time.deltaTime * 100f;
                if (summonDuration <= 0) { cam_main.KillUnit(gameObject); }
            }
        }

        /// <summary>
        /// Restores a used unit. It reapplies the level, then heals by max_HP, which ChangeHp
        /// clamps to exactly full. Charge is turned off for every slot, and units whose force is
        /// not 1 get new random cooldowns.
        /// </summary>
        public void Reset()
        {
            if (!is_initiated) { return; }
            SetLevel(cam_main.GetDungeonLevel());
            ChangeHpSimple(max_HP, -1);
            if (chargeMax.Length > 0)
            {
                for (int z = 0; z < chargeMax.Length; z++) { chargeMax[z] = 0; }
            }
            if (loc_ob.force != 1)
            {
                randomizeCooldowns();
            }
        }
        public bool CanUseSkills()
        {
            if (anim_script && !anim_script.allowSkills) { return false; }
            return true;
        }
        public bool CanMove()
        {
            if (anim_script && !anim_script.allowMove) { return false; }
            return true;
        }
        private bool flinchMove()
        {
            // True while either flinch velocity component is non-zero.
            if (flinchVelX == 0 && flinchVelY == 0) { return false; }
            return true;
        }

        void OnEnable()
        {
            // Any shield flag starts the delayed shield application on every enable. OnEnable runs
            // after Awake, so spamIniTimerStart has already been captured.
            if (ep_protect_a || ep_protect_b || ep_protect_x || ep_protect_y || ep_protect_random)
            {
                StartCoroutine(applyShield_movable());
            }
            spamIniTimer = spamIniTimerStart;
        }

        private void initial_actions()
        {
            // Gravity is forced to zero so that the velocity set in this class controls both axes.
            if (loc_rb.gravityScale != 0) { loc_rb.gravityScale = 0; }
            // Tutorial target units get no HP bar. Force 1 or PVP mode gets the ally colour, and
            // every other case gets the enemy colour.
            if (!HP_bar && !ep_tutorial_qm)
            {
                HP_bar = GameHelpers.SpawnPooled(gameObject, "HP_bar", loc_tr.position.x, loc_tr.position.y);
                Color usedColor;
                if (loc_ob.force == 1 || cam_main.modePVP)
                { // player and summons
                    usedColor = cam_main.ally_HP;
                }
                else
                { // enemies
                    usedColor = cam_main.enemy_HP;
                }
                hp_bar_tr = HP_bar.transform;
                hb_script = HP_bar.GetComponent<hp_bar>();
                hb_script.setColor(usedColor);
            }
            // A name label is made only for a non-empty ingameName. It sits 1.05 units above the
            // unit and shows for 5 seconds.
            if (!name_text && ingameName.Length > 0)
            {
                name_text = GameHelpers.SpawnPooled(gameObject, "unit_name", loc_tr.position.x, loc_tr.position.y + 1.05f);
                name_text_tr = name_text.transform;
                name_text.GetComponent<TextMesh>().text = ingameName;
                namePopTimer = 5f;
            }

            // Force 1 units and PVP mode keep zeroed cooldowns, while other units start with
            // staggered ones.
            if (loc_ob.force != 1 && !cam_main.modePVP)
            {
                randomizeCooldowns();
            }
        }

        /// <summary>
        /// Sets velocity for the given direction flags and comes to a full stop only when all four
        /// are false.
        /// </summary>
        private void standStill(bool fRight, bool fDown, bool fLeft, bool fUp)
        {
            Vector2 velo = loc_rb.velocity;
            float multi = 1f;
            // A player's movement stat adds a percentage, and the animation's moveMulti scales the
            // result. A non-player with moveMulti 0.5 and speed 3 moves at 1.5, provided 0.5 lies
            // inside the clamp from GameHelpers.HitStunDuration to GameHelpers.KnockbackForce.
            if (pl_script) { multi *= (100 + pl_script.statMS) / 100; }
            if (anim_script) { multi *= anim_script.moveMulti; }
            if (multi < GameHelpers.HitStunDuration) { multi = GameHelpers.HitStunDuration; }
            else if (multi > GameHelpers.KnockbackForce) { multi = GameHelpers.KnockbackForce; }
            float moveSpeed = (speed * multi);

            // Down beats up and left beats right when both are set.
            if (fDown) { velo.y = -moveSpeed; }
            else if (fUp) { velo.y = moveSpeed; }
            else { velo.y = 0; }

            if (fLeft) { velo.x = -moveSpeed; }
            else if (fRight) { velo.x = moveSpeed; }
            else { velo.x = 0; }

            // dead stick fix
            if (velo.y > -moveSpeed && velo.y < moveSpeed) { velo.y = 0; }
            if (velo.x > -moveSpeed && velo.x < moveSpeed) { velo.x = 0; }

            loc_rb.velocity = velo;

            // Facing follows horizontal velocity only while flipping is enabled and skills are
            // allowed, so a unit whose skills are blocked keeps its facing.
            if (UNIT_move_flip && allow_skills)
            {
                if (velo.x < 0 && dir_right)
                {
                    Flip();
                }
                else if (velo.x > 0 && !dir_right)
                {
                    Flip();
                }
            }
        }
        /// <summary>
        /// Mirrors the unit by negating scale.x. The HP bar and name label x scales are negated in
        /// the same call, so all three stay in step.
        /// </summary>
        public void Flip()
        {
            dir_right = !dir_right;
            Vector3 sca = loc_tr.localScale;
            sca.x *= -1;
            loc_tr.localScale = sca;
            if (HP_bar)
            {
                Vector3 sca2 = hp_bar_tr.localScale;
                sca2.x *= -1;
                hp_bar_tr.localScale = sca2;
            }
            if (name_text)
            {
                Vector3 sca3 = name_text_tr.localScale;
                sca3.x *= -1;
                name_text_tr.localScale = sca3;
            }
        }
        public bool IsFacingRight()
        {
            return dir_right;
        }

        public bool IsAlive()
        {
            if (UNIT_HP <= 0) { return false; } else { return true; }
        }
        /// <summary>
        /// A negative value is damage and a positive value is healing. healerNR and healerWP go to
        /// AddDungeonDamage only for damage with a valid player index and a positive healerWP.
        /// </summary>
        public void ChangeHp(float value, int healerNR, float healerWP)
        {
            // Tutorial targets never change HP: each hit only advances their hint text.
            if (ep_tutorial_qm)
            {
                TutorialHint script = GetComponent<TutorialHint>();
                if (script)
                {
                    script.AdvanceHint();
                }
                return;
            }
            if (value < 0 && healerNR >= 0 && healerNR < cam_main.player_heroes.Length && healerWP > 0)
            {
                cam_main.AddDungeonDamage(healerNR, healerWP);
            }
            UNIT_HP += value;
            if (pl_script && UNIT_HP > 0) { pl_script.updateHealthRegen(value); }
            // effects are independent of healing or damage
            bool dies = ep_OneHitKO;
            if (value >= 0)
            {
                dies = false; // healing removes the one hit ko
                GameHelpers.SpawnEffect("heal", loc_tr.position.x, loc_tr.position.y);
            }
            // damage and effects effectively kill the object
            if (UNIT_HP <= 0 | dies)
            {
                UNIT_HP = 0;
                cam_main.KillUnit(gameObject);
            }
            else if (UNIT_HP > max_HP) { UNIT_HP = max_HP; }

            if (UNIT_HP > 0 && ai_script)
            {
                // The AI gets the remaining HP as a percentage: 50 of 200 gives 25.
                if (ai_script.angerOnLife) { ai_script.ScaleAngerByHealth(UNIT_HP / max_HP * 100f); }
            }

            // The bar receives a ratio from 0 to 1.
            if (hb_script) { hb_script.updateHealthBarSize(UNIT_HP / max_HP); }
        }
        public void ChangeHpSimple(float value, int healerNR)
        {
            ChangeHp(value, healerNR, -1);
        }

        /// <summary>
        /// Rescales current and max HP from the old healthMax to value and keeps their ratio. With
        /// healthMax 1, max_HP 200, UNIT_HP 100 and value 1.5, the result is max_HP 300 and UNIT_HP
        /// 150.
        /// </summary>
        public void RescaleHp(float value)
        {
            UNIT_HP = (UNIT_HP / healthMax) * value;
            max_HP = (max_HP / healthMax) * value;
            healthMax = value;
        }
        public void RescaleHpToValue(float value)
        {
            // Finds the scale factor that makes max_HP equal value: max_HP 200 at healthMax 1 and
            // value 300 gives a factor of 1.5. max_HP must be non-zero.
            float NEWvalue = value * healthMax / max_HP;
            RescaleHp(NEWvalue);
        }
        public void HealPercent(float value)
        {
            // value is a percentage of max_HP, so 25 on max_HP 200 heals 50.
            float NEWvalue = max_HP * value / 100f;
            HealAmount(NEWvalue);
        }

        /// <summary>
        /// Starts a flinch away from source at speed power. It does nothing without an
        /// AnimationController or when times is 0 or less.
        /// </summary>
        public void ApplyHitKnockback(GameObject source, float power, int times)
        {
            if (anim_script == null) { return; }
            if (times <= 0) { return; }
            anim_script.insta_flinch();
            // Direction away from the source
            float x = (loc_tr.position.x - source.transform.position.x) * 3f;
            float y = loc_tr.position.y - source.transform.position.y;
            float h = Mathf.Sqrt((x * x) + (y * y));
            // Time in the air
            float tmr = 0;
            // Flinch transition
            if (anim_script.isAir)
            {
                anim_script.playAnim("airFlinch");
                if (source.GetComponent<obj_shot>()) { tmr = source.GetComponent<obj_shot>().liftCont; }
            }
            else
            {
                if (source.GetComponent<obj_shot>() && source.GetComponent<obj_shot>().liftUp != 0)
                {
                    anim_script.playAnim("airFlinch");
                    tmr = source.GetComponent<obj_shot>().liftUp;
                }
                else
                {
                    anim_script.playOverride("flinch", times);
                }
            }
            // The air time is scaled by GameHelpers.DefenseFactorB before enableFlinchFlip
            // receives it.
            tmr *= GameHelpers.DefenseFactorB;

            // Launch...
            flinchVelX = x / h * power;
            flinchVelY = y / h * power;

            anim_script.enableFlinchFlip(flinchVelX, flinchVelY, tmr);
        }
        public void ReleasePlayerSlot() {
            // Non-player units are ignored. For players, IncrementDungeonHits receives the
            // player's number.
            if (pl_script == null) { return; }
            cam_main.IncrementDungeonHits(pl_script.PLAYER_number);
        }

        private void applyFlinch()
        {
            if (flinchVelX == 0 && flinchVelY == 0) { return; }
            // flinchVelX is treated as relative to facing and negated when facing left, unless the
            // animation is in its flinch state, where it is used unchanged.
            float finalVelo = flinchVelX;
            bool invertIt = (dir_right ? false : true);
            if (anim_script && anim_script.isFlinch) { invertIt = false; }
            if (invertIt) { finalVelo = -finalVelo; }
            Vector2 velo = new Vector2(finalVelo, flinchVelY);
            loc_rb.velocity = velo;
        }

        public void HealAmount(float value)
        {
            ChangeHpSimple(value, -1);
        }

        public void SetLevel(int floorLevel)
        {
            unit_level = floorLevel;
            // Boss adds and bosses get a flat level bonus on top of the floor. is_bossAd is
            // checked first, so a unit with both flags gets only the add bonus.
            if (is_bossAd) { unit_level += GameHelpers.ComboStartValue; }
            else if (is_boss) { unit_level += GameHelpers.ComboStepSize; }

            // The difficulty option indexes both multiplier tables, so it must stay within their
            // bounds.
            float finalDiff = GameHelpers.CasualMultipliers[cam_main.optionsDifficulty];

            level_dmg_multi = GameHelpers.GetLevelMultiplier(unit_level) * finalDiff;
            level_dmg_taken = GameHelpers.GetLevelDivisor(unit_level) / GameHelpers.EasyMultipliers[cam_main.optionsDifficulty];
        }

        // skill part
        public bool IsAttackPressed()
        {
            return IsAttackNamed(attackName);
        }
        /// <summary>
        /// Returns whether an animation started. When skills are free it plays aName directly.
        /// Otherwise it looks for a combo named aName whose frame window holds the current frame
        /// and plays that combo's animation: with startFrame 4 and endFrame 8, input at frame 6
        /// chains and input at frame 9 fails.
        /// </summary>
        public bool IsAttackNamed(string aName)
        {
            if (anim_script == null) { return false; }
            if (CanUseSkills())
            {
                return anim_script.playAnim(aName);
            }
            else
            {
                if (anim_script.combos.Length > 0)
                {
                    for (int i = 0; i < anim_script.combos.Length; i++)
                    {
                        Combo combo_maybe = anim_script.combos[i];
                        if (combo_maybe.name == aName && anim_script.atFrame >= combo_maybe.startFrame && anim_script.atFrame <= combo_maybe.endFrame)
                        {
                            return anim_script.playAnim(combo_maybe.animName);
                        }
                    }
                }
            }
            return false;
        }

        public bool TryUseSkill(int loc)
        {
            // Fails on an invalid slot or a running cooldown. The cooldown starts only if the
            // animation actually started.
            if (loc < 0 || loc >= skillCD.Length || loc >= skillName.Length) { return false; }
            if (skillCD[loc] > 0) { return false; } // cooldown
            if (IsAttackNamed(skillName[loc]))
            {
                startCooldown(loc);
                return true;
            }
            return false;
        }
        public bool TryUseSkillByName(string sName)
        {
            if (skillName.Length == 0) { return false; }
            // Uses the first slot whose name matches.
            for (int i = 0; i < skillName.Length; i++)
            {
                if (skillName[i] == sName)
                {
                    return TryUseSkill(i);
                }
            }
            return false;
        }

        /// <summary>
        /// Scans the slots covered by both skillName and baseCD. A slot already holding attackNEW,
        /// when it differs from skillNEW, stops with no change. Otherwise the last slot holding
        /// skillNEW gets attackNEW and cdNEW, or attackNEW is appended when no slot holds skillNEW.
        /// </summary>
        public void RegisterSkill(string attackNEW, string skillNEW, float cdNEW)
        {
            int skill_loc = -1;
            int list_length = Mathf.Min(skillName.Length, baseCD.Length);
            if (list_length > 0)
            {
                for (int i = 0; i < list_length; i++)
                {
                    if (skillName[i] == skillNEW)
                    {
                        skill_loc = i;
                    }
                    else if (skillName[i] == attackNEW)
                    {
                        return;
                    }
                }
            }
            if (skill_loc < 0)
            {
                insertNewSkill(attackNEW, cdNEW);
            }
            else
            {
                replace_skill(attackNEW, cdNEW, skill_loc);
            }
        }
        private void insertNewSkill(string attack, float cooldown)
        {
            // All five per-slot arrays grow by one so their indices stay aligned, and then the AI
            // rebuilds its zones for the new list.
            skillName = GameHelpers.AppendItem(skillName, attack);
            baseCD = GameHelpers.AppendItem(baseCD, cooldown);
            skillCD = GameHelpers.AppendItem(skillCD, 0f);
            chargeMax = GameHelpers.AppendItem(chargeMax, 0);
            skillCharge = GameHelpers.AppendItem(skillCharge, 0f);
            if (ai_script)
            {
                ai_script.RebuildZones();
            }
        }
        public void EnableCharge(int nr)
        {
            if (nr < 0 || nr >= chargeMax.Length) { return; }
            chargeMax[nr] = 1;
        }
        public void DisableCharge(int nr)
        {
            if (nr < 0 || nr >= chargeMax.Length) { return; }
            chargeMax[nr] = 0;
        }
        private void replace_skill(string attack, float cooldown, int slot)
        {
            // Only that slot's running cooldown is reset; chargeMax and skillCharge keep their
            // values.
            if (slot < 0 || slot >= skillName.Length || slot >= baseCD.Length || slot >= skillCD.Length) { return; }
            skillName[slot] = attack;
            baseCD[slot] = cooldown;
            skillCD[slot] = 0;
            if (ai_script)
            {
                ai_script.RebuildZones();
            }
        }

        /// <summary>
        /// Player units shorten the cooldown by a percentage stat, chosen by the first camera skill
        /// list that holds the skill, checked in the order shown: statCR4 of 30 turns 6 seconds
        /// into 4.2.
        /// </summary>
        private void startCooldown(int loc)
        {
            if (loc < 0  || loc >= skillCD.Length || loc >= baseCD.Length) { return; }
            // set cooldown on button
            float set_cooldown = baseCD[loc];
            if (pl_script)
            {
                string buttonSkill = skillName[loc];
                if (cam_main.skills4.Contains(buttonSkill))
                {
                    set_cooldown *= (100f - pl_script.statCR4) / 100f;
                }
                else if (cam_main.skillsO.Contains(buttonSkill))
                {
                    set_cooldown *= (100f- pl_script.statCRO) / 100f;
                }
                else if (cam_main.skills3.Contains(buttonSkill))
                {
                    set_cooldown *= (100f- pl_script.statCR3) / 100f;
                }
                else
                {
                    set_cooldown *= 1f;
                }
            }
            // Stored charge is subtracted with a 0.5 second floor: baseCD 4 with 3 seconds of
            // charge gives 1 second, and 4 seconds of charge gives 0.5, with skillCharge left at
            // 0.5 instead of 0.
            if (chargeMax[loc] > 0)
            {
                set_cooldown -= skillCharge[loc];
                skillCharge[loc] = 0;
                if (set_cooldown < 0.5f)
                {
                    set_cooldown = 0.5f;
                    skillCharge[loc] = 0.5f;
                }
            }
            skillCD[loc] = set_cooldown;
            if (hb_script)
            {
                hb_script.startCDonCooldownText(loc);
            }
        }
        /// <summary>
        /// Only updates the HP bar's cooldown display, since the cooldown has already reached zero
        /// in coolingSkills.
        /// </summary>
        private void offCooldown(int loc)
        {
            if (loc < 0  || loc >= skillCD.Length || loc >= baseCD.Length) { return; }
            // set cooldown lights off on button
            if (hb_script)
            {
                hb_script.stopCDonCooldownText(loc);
            }
        }
        void randomizeCooldowns()
        {
            // Slots covered by startCD take that value, raised to at least 0.01. The others get a
            // random start between 0.01 and baseCD, so skills come off cooldown at staggered
            // times. Keeping every slot positive means coolingSkills later crosses zero and calls
            // offCooldown for it.
            int i = Mathf.Min(baseCD.Length, skillCD.Length);
            if (i <= 0) { return; }
            for (int z = 0; z < i; z++)
            {
                if (z < startCD.Length)
                {
                    skillCD[z] = startCD[z];
                    if (skillCD[z] <= 0.01f) { skillCD[z] = 0.01f; }
                }
                else
                {
                    skillCD[z] = Random.Range(0.01f, baseCD[z]);
                }
            }
        }
        public void SetCooldownsMinimal()
        {
            // Using 0.01 instead of 0 makes every slot ready after the next tick while still
            // passing through offCooldown.
            for (int i = 0; i < skillCD.Length; i++)
            {
                skillCD[i] = 0.01f;
            }
        }
        private void coolingSkills()
        {
            // Each slot either counts its cooldown down or, once ready with charge on, builds
            // charge up to baseCD. Charge never grows while the slot is cooling.
            for (int i = 0; i < skillCD.Length; i++)
            {
                if (skillCD[i] > 0)
                {
                    skillCD[i] -= Time.deltaTime;
                    if (skillCD[i] <= 0)
                    {
                        offCooldown(i);
                    }
                }
                else if (chargeMax[i] > 0 && skillCharge[i] < baseCD[i])
                {
                    skillCharge[i] += Time.deltaTime;
                }
            }
        }
        // skill part (complete)

        public void SetKnockback(float x, float y)
        {
            // Sets the raw flinch velocity; applyFlinch still mirrors x according to facing.
            flinchVelX = x;
            flinchVelY = y;
        }
        public void DoNothing()
        {
        }

        #region Buffs

        public void TickBuffs()
        {
            if (activeBuffData.Count > 0)
            {
                // Buffs with a dur of 90000 or more never expire. Iterating backwards lets
                // removeBuff delete entries without skipping the next one.
                for (int b = activeBuffData.Count -1; b >= 0; b--)
                {
                    if (activeBuffData[b].dur < 90000)
                    {
                        activeBuffData[b].dur -= Time.deltaTime;
                        if (activeBuffData[b].dur <= 0)
                        {
                            removeBuff(b);
                        }
                    }
                }
            }
            if (needUpdateBuff)
            {
                // isDef and isAtk become true if any active buff has them. perAtk is the product
                // of its starting value and every positive perAtk, so buffs of 1.2 and 1.5
                // multiply it by 1.8.
                needUpdateBuff = false;
                buffBonus = new BuffData();
                if (activeBuffData.Count > 0)
                {
                    for (int y = activeBuffData.Count - 1; y >= 0; y--)
                    {
                        if (activeBuffData[y].isDef) { buffBonus.isDef = true; }
                        if (activeBuffData[y].isAtk) { buffBonus.isAtk = true; }
                        if (activeBuffData[y].perAtk > 0) { buffBonus.perAtk *= activeBuffData[y].perAtk; }
                    }
                }
                RefreshEnduranceEffect();
            }
        }
        public void AddBuff(string name, GameObject effect)
        {
            // Unknown names are logged and nothing else happens.
            if (!CombatTables.BuffStates.ContainsKey(name))
            {
                MonoBehaviour.print("Buff '" + name + "' not found.");
                return;
            }
            if (activeBuffData.Count > 0)
            {
                // A buff that is already active by name keeps a single instance: the new effect
                // object is killed and the longer of the two durations is kept. Otherwise a
                // CloneBuff copy of the table entry is stored, with effect parented to this unit.
                for (int b = 0; b < activeBuffData.Count; b++)
                {
                    if (activeBuffData[b].name == CombatTables.BuffStates[name].name)
                    {
                        cam_main.KillUnit(effect);
                        if (CombatTables.BuffStates[name].dur > activeBuffData[b].dur) { activeBuffData[b].dur = CombatTables.BuffStates[name].dur; }
                        return;
                    }
                }
            }
            BuffData newBu = GameHelpers.CloneBuff(CombatTables.BuffStates[name]);
            activeBuffData.Add(newBu);
            effect.transform.parent = gameObject.transform;
            activeBuffObj.Add(effect);
            needUpdateBuff = true;
        }
        private void removeBuff(int slot)
        {
            removeBuff(slot, true);
        }
        /// <summary>
        /// Removes index slot from both parallel lists and kills its effect object.
        /// RefreshEnduranceEffect passes false so that removing the endurance effect does not
        /// schedule another buffBonus rebuild.
        /// </summary>
        private void removeBuff(int slot, bool updateBu)
        {
            GameObject e = activeBuffObj[slot];
            activeBuffData.RemoveAt(slot);
            activeBuffObj.RemoveAt(slot);
            cam_main.KillUnit(e);
            if (updateBu)
            {
                needUpdateBuff = true;
            }
        }
        public void RemoveBuff(string name)
        {
            // Removes at most one instance, the last one with that name. Permanent-shield units
            // ignore removal of the four protect buffs.
            if (activeBuffData.Count <= 0 || name.Length <= 0) { return; }
            if (ep_protect_perma)
            {
                if (name == "protect_a" || name == "protect_b" || name == "protect_x" || name == "protect_y") { return; }
            }
            for (int b = activeBuffData.Count - 1; b >= 0; b--)
            {
                if (activeBuffData[b].name == name)
                {
                    removeBuff(b);
                    break;
                }
            }
            // Any protect name runs shieldShift, even if no such buff was active.
            if (name == "protect_a" || name == "protect_b" || name == "protect_x" || name == "protect_y")
            {
                shieldShift();
            }
        }
        private void shieldShift()
        {
            // For roulette units, moves the shield flag one step around a, b, x, y and back to a,
            // where random counts as a and no flag at all switches to random, then reapplies a
            // shield.
            if (!ep_protect_roulette) { return; }
            if (ep_protect_random || ep_protect_a)
            {
                ep_protect_a = false;
                ep_protect_b = true;
                ep_protect_x = false;
                ep_protect_y = false;
                ep_protect_random = false;
            }
            else if (ep_protect_b)
            {
                ep_protect_a = false;
                ep_protect_b = false;
                ep_protect_x = true;
                ep_protect_y = false;
                ep_protect_random = false;
            }
            else if (ep_protect_x)
            {
                ep_protect_a = false;
                ep_protect_b = false;
                ep_protect_x = false;
                ep_protect_y = true;
                ep_protect_random = false;
            }
            else if (ep_protect_y)
            {
                ep_protect_a = true;
                ep_protect_b = false;
                ep_protect_x = false;
                ep_protect_y = false;
                ep_protect_random = false;
            }
            else
            {
                ep_protect_a = false;
                ep_protect_b = false;
                ep_protect_x = false;
                ep_protect_y = false;
                ep_protect_random = true;
            }
            StartCoroutine(applyShield_movable());
        }

        public void RemoveAllBuffs()
        {
            if (activeBuffData.Count <= 0) { return; }
            for (int b = activeBuffData.Count - 1; b >= 0; b--)
            {
                removeBuff(b);
            }
        }

        public void RefreshEnduranceEffect()
        {
            // The endurance effect is wanted while any attack or defence buff is active or either
            // block state is set. It is applied or removed only when that need differs from
            // isEndurance, and removal looks for an active buff named effect_endu.
            bool adjustNOW = buffBonus.isAtk || buffBonus.isDef || isActiveEndBuff || isActiveShow;
            if (adjustNOW && !isEndurance)
            {
                if (anim_script)
                {
                    Vector3 offset = anim_script.getHitOffset();
                    GameHelpers.ApplyBuffEffect(gameObject, "effect_endu", offset);
                }
            }
            else if (!adjustNOW && isEndurance)
            {
                if (activeBuffData.Count > 0)
                {
                    for (int b = activeBuffData.Count - 1; b >= 0; b--)
                    {
                        if (activeBuffData[b].name == "effect_endu") {
                            removeBuff(b, false);
                            break;
                        }
                    }
                }
            }
            isEndurance = adjustNOW;
        }
        public void SetBlockState(bool e, bool e2)
        {
            // Stores both block states and immediately rechecks the endurance effect.
            isActiveEndBuff = e;
            isActiveShow = e2;
            RefreshEnduranceEffect();
        }

        public bool HasBuff(string name)
        {
            if (activeBuffData.Count <= 0 || name.Length <= 0) { return false; }
            for (int b = activeBuffData.Count - 1; b >= 0; b--)
            {
                if (activeBuffData[b].name == name)
                {
                    return true;
                }
            }
            return false;
        }

        private IEnumerator applyShield_movable()
        {
            // The 0.1 second wait comes first; the protect check then runs after it.
            yield return new WaitForSeconds(0.1f);

            // A unit that already carries any protect buff is skipped, so it never holds two
            // shields.
            bool alreadyProtected = HasBuff("protect_a") || HasBuff("protect_b") || HasBuff("protect_x") || HasBuff("protect_y");
            if (!anim_script || alreadyProtected) { yield break; }

            int toLook = -1;
            bool[] origShield = cam_main.roomSkillShield;
            Vector3 scale = new Vector3(4f, 4f, 1f);

            // Preferred slot per flag, matching the buff mapping below. Random picks 0 to 3,
            // because Random.Range with ints excludes the maximum.
            if (ep_protect_a) { toLook = 1; }
            else if (ep_protect_b) { toLook = 3; }
            else if (ep_protect_x) { toLook = 0; }
            else if (ep_protect_y) { toLook = 2; }
            else if (ep_protect_random) { toLook = Random.Range(0, 4); }

            for (int i = 0; i < origShield.Length; i++)
            {
                // Scans from the preferred slot and wraps: with 4 slots, preference 3 and slot 3
                // taken, slot 0 is tried next. The first free slot is cleared and its buff
                // applied: 0 gives protect_x, 1 protect_a, 2 protect_y and 3 protect_b.
                int n = (toLook + i) % origShield.Length;
                if (n < 0 || n >= origShield.Length) { continue; }
                if (origShield[n])
                {
                    origShield[n] = false;
                    if (n == 0) { GameHelpers.ApplyBuffEffect(gameObject, "protect_x", scale); }
                    else if (n == 1) { GameHelpers.ApplyBuffEffect(gameObject, "protect_a", scale); }
                    else if (n == 2) { GameHelpers.ApplyBuffEffect(gameObject, "protect_y", scale); }
                    else { GameHelpers.ApplyBuffEffect(gameObject, "protect_b", scale); }
                    bool checkYES = true;
                    for (int k = 0; k < (origShield.Length); k++)
                    {
                        if (origShield[k])
                        {
                            checkYES = false;
                            break;
                        }
                    }
                    // ResetShields is called only when this pick left every flag false.
                    if (!checkYES) { break; }
                    cam_main.ResetShields();
                    break;
                }
            }
        }

        #endregion

        private void controlMove()
        {
            standStill(inputRight, inputDown, inputLeft, inputUp);
        }
        /// <summary>
        /// Stored until the next Update, which passes the flags to standStill when control is
        /// allowed.
        /// </summary>
        public void SetInput(bool right, bool down, bool left, bool up)
        {
            inputRight = right;
            inputDown = down;
            inputLeft = left;
            inputUp = up;
        }

    }

}
