using System.Collections.Generic;
using UnityEngine;

namespace Gameplay
{
    /// <summary>
    /// What every fighting object shares: its force (team) and whether it is paused. On a shot it
    /// also lands the hits: a shot that overlaps a unit of another force deals its damage to it
    /// once, or again every nextHitDelay seconds while they overlap. A shot tagged "powerup" is
    /// picked up by the hero that touches it instead.
    /// </summary>
    public class ActorBase : MonoBehaviour
    {
        public int force;
        public bool is_pause;

        // The units a shot has hit, with the time from which it may hit each again.
        private Dictionary<GameObject, float> hitAgainAt = new Dictionary<GameObject, float>();
        private s2df_main_cam cam_main;

        void Awake()
        {
            cam_main = Camera.main.GetComponent<s2df_main_cam>();
        }

        void OnEnable()
        {
            // Pooled shots start with nothing hit.
            hitAgainAt.Clear();
        }

        void OnTriggerEnter2D(Collider2D other)
        {
            HitUnit(other);
        }

        void OnTriggerStay2D(Collider2D other)
        {
            HitUnit(other);
        }

        private void HitUnit(Collider2D other)
        {
            obj_shot shot = GetComponent<obj_shot>();
            if (!shot || !shot.ini_done || is_pause) { return; }
            GameObject targetObj = other.gameObject;
            obj_unit unit = targetObj.GetComponent<obj_unit>();
            ActorBase target = targetObj.GetComponent<ActorBase>();
            if (!unit || !target || target.force == force || !unit.IsAlive()) { return; }
            if (cam_main.IsInputLocked()) { return; }

            if (tag == "powerup")
            {
                PickUp(shot, targetObj);
                return;
            }

            float hitAt;
            if (hitAgainAt.TryGetValue(targetObj, out hitAt) && (shot.nextHitDelay <= 0 || Time.time < hitAt)) { return; }
            // A shot hits units standing, flying or lying on the ground only if it is made to.
            AnimationController anim = targetObj.GetComponent<AnimationController>();
            if (anim)
            {
                if (anim.isAir && !shot.HitAir) { return; }
                if (anim.isGrounded && !shot.HitGrounded) { return; }
                if (!anim.isAir && !anim.isGrounded && !shot.HitNormal) { return; }
            }
            if (GameHelpers.IsInvisible(targetObj)) { return; }
            hitAgainAt[targetObj] = Time.time + shot.nextHitDelay;

            // A shot-breaking dummy takes no damage; it ends the shots that can be broken.
            if (unit.ep_DummyBreakShots)
            {
                if (shot.isBreakable) { cam_main.KillUnit(gameObject); }
                return;
            }

            // A shield holds until the move of its key hits it: the basic attack (-1) is A, skill
            // slots 0, 1 and 2 are X, B and Y (the key table). A hit of another key takes no HP.
            string[] shields = { "protect_a", "protect_x", "protect_b", "protect_y" };
            string shield = shot.skillIndex >= -1 && shot.skillIndex < shields.Length - 1 ? shields[shot.skillIndex + 1] : "";
            if (unit.HasBuff(shield)) { unit.RemoveBuff(shield); }
            else if (System.Array.Exists(shields, unit.HasBuff)) { return; }

            // hitCounter[0] ends at 0 for a guarded hit and at 2 for a critical one.
            int[] hitCounter = new int[] { 1 };
            float damage = GameHelpers.CalculateIncomingDamage(gameObject, targetObj, hitCounter);
            bool isEnemy = targetObj.tag == "enemy";
            unit.ChangeHp(-damage, shot.PLAYER_number, damage);
            if (hitCounter[0] > 0)
            {
                // Counts a hit taken by a hero.
                unit.ReleasePlayerSlot();
            }
            if (!unit.IsAlive())
            {
                if (isEnemy) { cam_main.RewardKill(targetObj); }
            }
            else if (hitCounter[0] > 0 && !GameHelpers.IsEndured(targetObj))
            {
                unit.ApplyHitKnockback(gameObject, shot.push_dist, shot.FlinchDur);
            }

            if (shot.doRebound)
            {
                shot.Rebound();
            }
            else if (targetObj.GetComponent<obj_destr>() ? !shot.SHOT_PierceDestr : !shot.SHOT_PierceUnit)
            {
                cam_main.KillUnit(gameObject);
            }
        }

        /// <summary>
        /// A powerup's damage is what it gives: gold for "pu_money", percent of the HP healed for
        /// "pu_hp". "pu_angel" and "pu_demon" give every hero the angel's or demon's reward.
        /// </summary>
        private void PickUp(obj_shot powerup, GameObject hero)
        {
            obj_player player = hero.GetComponent<obj_player>();
            if (!player) { return; }
            if (name.StartsWith("Powerup/pu_money"))
            {
                player.gold += (int)powerup.damage;
                Camera.main.GetComponent<GUI>().SetGold(player.PLAYER_number, player.gold);
            }
            else if (name.StartsWith("Powerup/pu_hp"))
            {
                hero.GetComponent<obj_unit>().HealPercent(powerup.damage);
            }
            else if (name.StartsWith("Powerup/pu_angel") || name.StartsWith("Powerup/pu_demon"))
            {
                // A freed angel or demon rewards every hero: the game pauses while they choose
                // (GUI states 29 and 30).
                int state = name.StartsWith("Powerup/pu_angel") ? 29 : 30;
                cam_main.UI_pause = true;
                for (int i = 0; i < cam_main.player_active.Length; i++)
                {
                    if (cam_main.bds(i)) { Camera.main.GetComponent<GUI>().ChangeState(i, state); }
                }
            }
            cam_main.KillUnit(gameObject);
        }
    }
}
