/*
 * Moves a projectile by setting its Rigidbody2D velocity each frame from an angle and speed plus
 * accumulated gravity offsets, and removes it through the camera component's KillUnit when its
 * duration runs out. Reset restores the starting values and marks the shot uninitialized;
 * Initialize then captures the scale, rebuilds the base velocity and zeroes the gravity offsets.
 * Update and LateUpdate do nothing before Initialize has run, while paused, or while input is
 * locked. SetAngle fills the base velocity, DoGravity fills the offsets, and ApplyVelocity sums
 * the two.
 */
using UnityEngine;

namespace Gameplay
{
    public class obj_shot : MonoBehaviour
    {
        public float speed = 3f;
        public float damage = 100f;
        public float maxDmgMulti = 1f;
        public bool isSkill = true;
        public float push_dist = 3f;
        public float liftUp;
        public float liftCont = 0.7f;
        public int FlinchDur = 2;
        public Color hitColor = new Color(1f, 1f, 1f, 1f);
        public float nextHitDelay;
        public bool keepSpriteColor;
        public bool keepHitColor;
        public bool rotateToAngle;
        /// <summary>
        /// Counts down by 100 per second, so 100 lasts one second; values of 90000 or more never
        /// count down.
        /// </summary>
        public float SHOT_duration = 100f;
        public GameObject Target;
        public GameObject caster;
        public float SHOT_Angle;
        [HideInInspector] public float basicAngle;
        public float randomAngle;
        public float SHOT_Gravity;
        public float SHOT_GravityHori;
        float SHOT_duration_max;
        public bool HitNormal = true;
        public bool HitAir = true;
        public bool SHOT_PierceUnit;
        public bool SHOT_PierceDestr;
        public bool SHOT_PierceWall;
        public bool HitGrounded;
        public int shot_level = 1;
        public int PLAYER_number = -1;
        public bool isBreakable = true;
        [HideInInspector] public int skillIndex = -1;
        [HideInInspector] public float outDamage = 20f;
        public float critChance;
        public float critDamage;
        public bool doRebound;
        float reboundCool;
        [HideInInspector] public bool onDamageEffectReady;
        /// <summary>
        /// Starts true, so Initialize has no effect until Reset has cleared it.
        /// </summary>
        [HideInInspector] public bool ini_done = true;
        float basic_SHOT_vx;
        float basic_SHOT_vy;
        float basic_SHOT_gx;
        float basic_SHOT_gy;
        float lastAngle;
        Vector3 basic_scale;
        ActorBase objScript;
        s2df_main_cam Cam;
        Rigidbody2D sp;
        Transform myform;
        Transform caster_form;
        public float rotatorValue;
        [HideInInspector] public float basicRotatorValue;
        void Awake()
        {
            objScript = GetComponent<ActorBase>();
            Cam = Camera.main.GetComponent<s2df_main_cam>();
            sp = GetComponent<Rigidbody2D>();
            myform = transform;
            // These inspector values are captured here so Reset can restore them when the shot is
            // reused.
            SHOT_duration_max = SHOT_duration;
            basicAngle = SHOT_Angle;
            basicRotatorValue = rotatorValue;
            if (sp)
            {
                // Physics gravity is turned off because DoGravity applies gravity by hand.
                sp.gravityScale = 0;
            }
        }
        public void Initialize()
        {
            if (ini_done) { return; }
            // The scale must be captured before SetAngle, which mirrors the horizontal velocity
            // when x scale is negative.
            basic_scale = myform.localScale;
            SetAngle();
            basic_SHOT_gx = 0;
            basic_SHOT_gy = 0;
            ApplyVelocity();
            ini_done = true;
        }
        public void Reset()
        {
            if (!ini_done) { return; }
            SHOT_duration = SHOT_duration_max;
            SHOT_Angle = basicAngle;
            Target = null;
            caster = null;
            caster_form = null;
            rotatorValue = basicRotatorValue;
            critChance = 0;
            critDamage = 0;
            reboundCool = 0;
            ini_done = false;
        }
        void Update()
        {
            if (!ini_done) { return; }
            if (objScript.is_pause) { return; }
            if (Cam.IsInputLocked())
            {
                // The velocity is zeroed and the rest of the frame is skipped, so the shot freezes
                // and its duration stops counting down.
                Vector2 temp_v2 = new Vector2(0, 0);
                if (sp) { sp.velocity = temp_v2; }
                return;
            }
            if (reboundCool > 0)
            {
                reboundCool -= Time.deltaTime;
            }
            DoGravity();
            // The velocity is recomputed only when the angle changes, for example after Rebound.
            if (lastAngle != SHOT_Angle)
            {
                SetAngle();
            }
            if (SHOT_duration < 90000)
            {
                SHOT_duration -= Time.deltaTime * 100;
            }
            if (SHOT_duration <= 0)
            {
                Cam.KillUnit(gameObject);
                return;
            }
            ApplyVelocity();
        }
        void LateUpdate()
        {
            if (!ini_done) { return; }
            if (objScript.is_pause) { return; }
            if (Cam.IsInputLocked()) { return; }
            // Orbits the caster at 1.4 units, advancing 100 degrees per second and wrapping to
            // 0–360; at 0 the offset is (0, 1.4), directly above, and at 90 it is (1.4, 0). The
            // shot keeps its own z.
            if (tag == "rotate" && caster)
            {
                if (!caster_form)
                {
                    caster_form = caster.transform;
                }
                rotatorValue += 100 * Time.deltaTime;
                rotatorValue %= 360;
                float distance = 1.4f;
                float y_ = Mathf.Cos(rotatorValue / 180 * Mathf.PI) * distance;
                float x_ = Mathf.Sin(rotatorValue / 180 * Mathf.PI) * distance;
                Vector3 temp_V3_1;
                temp_V3_1 = caster_form.position;
                Vector3 temp_V3_2;
                temp_V3_2 = new Vector3(temp_V3_1.x + x_, temp_V3_1.y + y_, myform.position.z);
                myform.position = temp_V3_2;
            }
        }
        void SetAngle()
        {
            // Converts degrees to radians; with speed 3 and angle 90, vx is about 0 and vy is 3. A
            // negative x scale negates vx, so angle 0 then moves left.
            float angle = SHOT_Angle * Mathf.PI / 180;
            basic_SHOT_vx = Mathf.Cos(angle) * speed;
            if (basic_scale.x < 0) { basic_SHOT_vx = -basic_SHOT_vx; }
            basic_SHOT_vy = Mathf.Sin(angle) * speed;
            lastAngle = SHOT_Angle;
            if (rotateToAngle)
            {
                float rotateAngle = SHOT_Angle;
                // Mirrors the sprite rotation for a flipped scale: angle 30 gives 180-30=150, then
                // 150-180=-30, which wraps to 330.
                if (basic_scale.x < 0)
                {
                    rotateAngle = 180 - rotateAngle;
                    if (rotateAngle >= 360) { rotateAngle -= 360; }
                    if (rotateAngle < 0) { rotateAngle += 360; }
                    rotateAngle -= 180;
                    if (rotateAngle < 0) { rotateAngle += 360; }
                }
                myform.localEulerAngles = new Vector3(0, 0, rotateAngle);
            }
        }
        void ApplyVelocity()
        {
            if (!sp) { return; }
            // The base velocity and the gravity offsets are kept apart so SetAngle can change
            // direction without losing the accumulated gravity.
            Vector2 temp_v2 = new Vector2(basic_SHOT_vx + basic_SHOT_gx, basic_SHOT_vy + basic_SHOT_gy);
            sp.velocity = temp_v2;
        }
        const float reboundCoolMax = 0.3f;
        /// <summary>
        /// Reverses direction with a random spread of ±30 degrees; 45 becomes 225, and with +20 it
        /// becomes 245. A 0.3 second cooldown, counted down in Update, blocks repeated rebounds.
        /// </summary>
        public void Rebound()
        {
            if (reboundCool > 0) { return; }
            float angleOp = SHOT_Angle + 180;
            float ranAngle = Random.Range(-30f, 30f);
            angleOp += ranAngle;
            if (angleOp < 0) { angleOp += 360; }
            if (angleOp > 360) { angleOp -= 360; }
            if (angleOp > 360) { angleOp -= 360; }
            SHOT_Angle = angleOp;
            reboundCool = reboundCoolMax;
        }
        void DoGravity()
        {
            if (SHOT_Gravity != 0)
            {
                // Each frame the vertical offset drops by SHOT_Gravity times deltaTime over
                // ArmorConstant, and the combined vertical speed is clamped to ±2×speed; with
                // speed 3 and vy 0, gy stops at -6. A negative SHOT_Gravity pushes upward.
                float basic_grav_fall_y_max = (-speed * 2f);
                float basic_grav_climb_y_max = (speed * 2f);
                basic_SHOT_gy -= SHOT_Gravity * Time.deltaTime / GameHelpers.ArmorConstant;
                if (basic_SHOT_gy + basic_SHOT_vy < basic_grav_fall_y_max) { basic_SHOT_gy = basic_grav_fall_y_max - basic_SHOT_vy; }
                else if (basic_SHOT_gy + basic_SHOT_vy > basic_grav_climb_y_max) { basic_SHOT_gy = basic_grav_climb_y_max - basic_SHOT_vy; }
            }
            if (SHOT_GravityHori != 0)
            {
                // A positive SHOT_GravityHori pushes against the facing direction, because adj is
                // -1 for a positive x scale. The combined horizontal speed is clamped to ±2×speed.
                float adj = basic_scale.x < 0 ? 1 : -1;
                basic_SHOT_gx += adj * (SHOT_GravityHori * Time.deltaTime / GameHelpers.ArmorConstant);
                float basic_grav_hori_max = (speed * 2f);
                float basic_grav_fall_x_max = (-speed * 2f);

                if (basic_SHOT_gx + basic_SHOT_vx < basic_grav_fall_x_max) { basic_SHOT_gx = basic_grav_fall_x_max - basic_SHOT_vx; }
                else if (basic_SHOT_gx + basic_SHOT_vx > basic_grav_hori_max) { basic_SHOT_gx = basic_grav_hori_max - basic_SHOT_vx; }
            }
        }
    }
}
