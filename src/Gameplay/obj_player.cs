using System.Collections.Generic;
using UnityEngine;

namespace Gameplay
{
    public class obj_player : MonoBehaviour
    {
        // Data of the hero. The defaults are those of a new hero; HeroData saves these fields
        // and s2df_main_cam.bdk copies them back when a hero is loaded.
        public int PLAYER_number;
        public List<int> bestDungeonHit = new List<int>(); // per dungeon, -1 = none yet
        public List<float> bestDungeonTime = new List<float>(); // per dungeon, 0 = none yet
        // Blessings per stat (0 all dmg, 1-3 the three skills, 4 HP, 5 defense, 6 heal per
        // room), each summing the scales of the rewards taken.
        public int[] blessingAngel = new int[7];
        public int[] blessingDevil = new int[7];
        public int classID;
        public Sprite classIcon;
        public int curEXP;
        // One per ItemFactory.SlotNames; type -1 is an empty slot.
        public Item[] eq_items = new Item[] { new Item(), new Item(), new Item(), new Item(), new Item() };
        public int gold;
        public int guiSlotPVP;
        public string heroName = "";
        public int invSlots = 10;
        // The stored items, one list per equipment slot.
        public List<List<Item>> inventory = new List<List<Item>>() { new List<Item>(), new List<Item>(), new List<Item>(), new List<Item>(), new List<Item>() };
        public bool isHardcore;
        public int lastAdventureDungeon;
        // Stat points spent per tree: melee, ranged, special, offensive, defensive.
        public int[] levelUpgrades = new int[5];
        public int numDeaths;
        public PU pu = new PU(0);
        public string systemDevice = "";
        public string systemOS = "";
        public int systemToken;
        public int uniqueToken;
        // Scoundrel items: 0 ring level (0-4), 1 compass, 2 halo, 3-5 the three dice (0 not
        // bought, 1 bought, 2+ the chosen stat + 2).
        public List<int> tricksterBonus = new List<int>() { 0, 0, 0, 0, 0, 0 };
        public Sprite weaponIcon;

        // STATS
        // Never saved: xb() recomputes all of them from the class (the unit's statAD, statSD
        // and UNIT_HP), the hero level, the equipped items, the passives of levelUpgrades and
        // the blessings. Call xb() after any of these changes (equip, level up, stat point,
        // blessing, load). Percent stats are plain percents (statAS 20 = +20%); caps are
        // applied where the stats are shown or used, not here.
        // Damage of each move: [0] the basic attack, [1..3] the skills 0..2 (skillIndex + 1).
        public float[] statDMG = new float[4];
        public float statHP;
        public float statAS;
        public float statMS;
        public float statCC;
        public float statCDamage;
        public float statGC;
        public float statEVA; // chance to evade a hit
        public float statDEF;
        public float statDEF_perc;
        public float statLAK; // heal per room
        public float statLAK_perc;
        public float statCR4; // cooldown reduction of skill 0
        public float statCRO; // of skill 1
        public float statCR3; // of skill 2
        public float statBonusDamageReduction;
        public bool statEnduFromBonusEffect;
        // Cap raises from epic items: [0..2] cooldown reduction of skills 0..2, [3] attack
        // speed, [4] move speed.
        public float[] statCap = new float[5];

        private obj_unit unit;
        private float baseHP;
        private float[] dmgPerc = new float[4];
        private float hpPerc;
        // the blessing stat offered by the angel [0] and the demon [1], -1 = none drawn yet
        private int[] blessingOffer = new int[] { -1, -1 };
        private float blockBuffTimer;

        void Awake()
        {
            unit = GetComponent<obj_unit>();
            baseHP = unit.UNIT_HP;
        }

        // The attack key plays the class's attackName (or its next combo step), the four
        // special keys its skills 0..3.
        public void ClassAttack()
        {
            unit.IsAttackPressed();
        }

        public void ClassSpecial1()
        {
            // Epic 4003: the first skill also heals 3% of the max HP.
            if (unit.TryUseSkill(0) && hasEpic(4003)) { unit.HealPercent(3f); }
        }

        public void ClassSpecial2()
        {
            unit.TryUseSkill(1);
        }

        public void ClassSpecial3()
        {
            unit.TryUseSkill(2);
        }

        public void ClassSpecial4()
        {
            unit.TryUseSkill(3);
        }

        public void OnBossRoomEntered()
        {
            // The boss room is cleared as any room is; the dungeon's records are kept when the
            // stage ends (s2df_main_cam.RecordDungeonResult).
            OnRoomEntered();
        }

        public void OnRoomEntered()
        {
            // A cleared room readies the hero's skills for the next one.
            unit.SetCooldownsMinimal();
        }

        public void tickAIPlayer_min(float dt)
        {
            if (blockBuffTimer > 0) { blockBuffTimer -= dt; }
        }

        /// <summary>
        /// value is the HP change just made. Epic 2001: a hit that takes more than 7% of the max
        /// HP gives the long block buff, at most once per GameHelpers.DefaultCooldown seconds.
        /// </summary>
        public void updateHealthRegen(float value)
        {
            if (value >= 0 || blockBuffTimer > 0 || !hasEpic(2001)) { return; }
            if (-value > unit.max_HP * 0.07f)
            {
                blockBuffTimer = GameHelpers.DefaultCooldown;
                GameHelpers.ApplyBuffEffect(gameObject, "long_block", GetComponent<AnimationController>().getHitOffset());
            }
        }

        // Factor on the damage taken: 0 when the hit is evaded (statEVA percent).
        public float uq()
        {
            if (Random.Range(0f, 100f) < statEVA) { return 0f; }
            return 1f;
        }

        // The epics that make one move always critical: 1001 the attack, 4004, 3006 and 5004
        // the skills 0..2.
        public void ut(int skillIndex, obj_shot shot)
        {
            int[] critEpics = new int[] { 1001, 4004, 3006, 5004 };
            if (skillIndex + 1 < critEpics.Length && hasEpic(critEpics[skillIndex + 1]))
            {
                shot.critChance = 100f;
            }
        }

        private bool hasEpic(int epic)
        {
            for (int e = 0; e < eq_items.Length; e++)
            {
                if (eq_items[e] != null && eq_items[e].isEpic && eq_items[e].epicBonus == epic) { return true; }
            }
            return false;
        }

        public int va()
        {
            // Free inventory places.
            return invSlots - vb();
        }

        public int vb()
        {
            // Used inventory places: the stored items of all slots.
            int used = 0;
            for (int i = 0; i < inventory.Count; i++) { used += inventory[i].Count; }
            return used;
        }

        public bool vc()
        {
            // Inventory and blacksmith open once the first dungeon (the tutorial) is cleared.
            return lastAdventureDungeon > 0;
        }

        public int vd()
        {
            // Stat points left to spend.
            int spent = 0;
            for (int i = 0; i < levelUpgrades.Length; i++) { spent += levelUpgrades[i]; }
            return vf() - spent;
        }

        public int vf()
        {
            // All stat points of the hero: one per level above the starting level.
            return unit.unit_level - GameHelpers.StartingLevel;
        }

        public bool vg(int link)
        {
            // Spends a stat point on tree link (see levelUpgrades).
            if (vd() <= 0 || levelUpgrades[link] >= GameHelpers.DifficultyStartLevel) { return false; }
            levelUpgrades[link]++;
            xb();
            s2df_main_cam cam = Camera.main.GetComponent<s2df_main_cam>();
            cam.UnlockSkillAchievements(levelUpgrades);
            cam.AssignHeroToSlot(PLAYER_number);
            return true;
        }

        public int vk()
        {
            // Price of one more inventory place; it rises with the places the hero has.
            return ItemFactory.SellPriceBase + invSlots * ItemFactory.SellPriceStep;
        }

        public bool vl()
        {
            // Buys one more inventory place.
            int cost = vk();
            if (gold < cost) { return false; }
            gold -= cost;
            invSlots++;
            Camera.main.GetComponent<s2df_main_cam>().AssignHeroToSlot(PLAYER_number);
            return true;
        }

        public bool vm(int slot)
        {
            // Forges the item equipped in slot for its value: it loses one durability and gains one
            // step of quality and of each bonus, the step a quality point gives an epic item.
            Item item = eq_items[slot];
            int cost = ItemFactory.GetItemValue(item);
            if (gold < cost) { return false; }
            gold -= cost;
            item.durability--;
            item.upgradeCount++;
            item.quality += ItemFactory.EpicLevelStep;
            for (int i = 0; i < item.valueMulti.Count; i++) { item.valueMulti[i] += ItemFactory.EpicStatStep; }
            xb();
            s2df_main_cam cam = Camera.main.GetComponent<s2df_main_cam>();
            cam.UnlockForgeAchievements(item.durability, ItemFactory.GetItemValue(item));
            cam.AssignHeroToSlot(PLAYER_number);
            return true;
        }

        public bool vn(int a, int b)
        {
            // Scoundrel purchase a: 0-3 the ring tiers, 4 the compass, 5 the halo, 6-8 the three
            // dice, 9 and 10 the potions that remove angel or demon blessing b, 11 the stat reset.
            // Each costs its GameHelpers.UpgradeCosts entry, the stat reset GetUpgradeCost.
            int cost = a < 11 ? GameHelpers.UpgradeCosts[a] : GameHelpers.GetUpgradeCost(this);
            if (gold < cost) { return false; }
            gold -= cost;
            if (a <= 3) { tricksterBonus[0] = a + 1; }
            else if (a <= 8) { tricksterBonus[a - 3] = 1; }
            else if (a == 9) { blessingAngel[b] = 0; }
            else if (a == 10) { blessingDevil[b] = 0; }
            else { for (int i = 0; i < levelUpgrades.Length; i++) { levelUpgrades[i] = 0; } }
            xb();
            Camera.main.GetComponent<s2df_main_cam>().AssignHeroToSlot(PLAYER_number);
            return true;
        }

        public float vz(int i)
        {
            // Cap of the cooldown reduction of skill i; epic items raise it up to its limit.
            return Mathf.Min(ItemFactory.MinorStatLow + statCap[i], ItemFactory.MinorStatHigh);
        }

        public float wa()
        {
            // Cap of the attack speed bonus.
            return Mathf.Min(ItemFactory.SpecialStatLow + statCap[3], ItemFactory.SpecialStatHigh);
        }

        public float wb()
        {
            // Cap of the move speed bonus.
            return Mathf.Min(ItemFactory.DefenseLow + statCap[4], ItemFactory.DefenseHigh);
        }

        // Damage of the attack (-1) or skill 0..2.
        public float wm(int skillIndex)
        {
            return statDMG[skillIndex + 1];
        }

        public float wn()
        {
            // Offence rating: the mean damage of the four moves with crits and attack speed.
            float damage = (statDMG[0] + statDMG[1] + statDMG[2] + statDMG[3]) / 4f;
            float crit = Mathf.Min(statCC, ItemFactory.MajorStatLow) / 100f * statCDamage / 100f;
            return damage * (1f + crit) * (100f + statAS) / 100f;
        }

        public float wo()
        {
            // Defence rating: HP raised by the defense against a dungeon of the hero's level (see
            // GameHelpers.CalculateDefenseReduction), by guarded hits, which take half damage, and
            // by the damage reduction.
            float defense = statDEF * (100f + statDEF_perc) / 100f / ((float)unit.unit_level * 100f);
            float guard = Mathf.Min(statGC, ItemFactory.BonusBase) / 100f * ItemFactory.EpicRateFactor;
            return statHP * (1f + defense) * (1f + guard) * (100f + statBonusDamageReduction) / 100f;
        }

        public Vector2 wp(Item item)
        {
            // Change of the defence (x) and offence (y) ratings if item replaced the equipped one.
            Item equipped = eq_items[item.type];
            float def = wo();
            float att = wn();
            eq_items[item.type] = item;
            xb();
            Vector2 difference = new Vector2(wo() - def, wn() - att);
            eq_items[item.type] = equipped;
            xb();
            return difference;
        }

        public int wr(bool angel)
        {
            // The blessing stat the angel or demon offers this hero, drawn once and kept until ws
            // takes the reward.
            int k = angel ? 0 : 1;
            if (blessingOffer[k] < 0) { blessingOffer[k] = Random.Range(0, blessingAngel.Length); }
            return blessingOffer[k];
        }

        public void ws(bool takeStat, bool angel)
        {
            // Takes the reward of the angel or demon: the offered stat bonus or the gold. The
            // blessing counts the scale of the hero's level in the dungeon (GetDungeonScale).
            // Only a softcore hero gets an angel blessing; a hardcore hero's angel gives the
            // demon's, which a hardcore hero keeps like any other.
            s2df_main_cam cam = Camera.main.GetComponent<s2df_main_cam>();
            int stat = wr(angel);
            if (takeStat && stat >= 0)
            {
                int scale = cam.GetDungeonScale(unit.unit_level);
                if (angel && !isHardcore) { blessingAngel[stat] += scale; }
                else { blessingDevil[stat] += scale; }
                xb();
            }
            else
            {
                gold = Mathf.Min(gold + GameHelpers.CalculateLevelCost(unit.unit_level, cam.dungeon_level), ItemFactory.MaxGold);
            }
            blessingOffer[angel ? 0 : 1] = -1;
        }

        public void xa()
        {
            // A new hero keeps the defaults of its fields and gets its own token and the marks of
            // the installation that made it.
            uniqueToken = Random.Range(1, int.MaxValue);
            systemToken = Camera.main.GetComponent<s2df_main_cam>().systemToken;
            systemDevice = SystemInfo.deviceModel;
            systemOS = SystemInfo.operatingSystem;
        }

        /// <summary>
        /// Recomputes every stat (see STATS above) and gives the unit its new max HP, keeping
        /// the share of HP it has.
        /// </summary>
        public void xb()
        {
            int level = unit.unit_level;
            float levelMulti = GameHelpers.GetLevelMultiplier(level);

            // The class base grows with the level multiplier that enemies use too.
            statDMG[0] = unit.statAD * levelMulti;
            for (int m = 1; m < statDMG.Length; m++) { statDMG[m] = (unit.statAD + unit.statSD) * levelMulti; }
            statHP = baseHP * levelMulti;
            statAS = 0;
            statMS = 0;
            statCC = 0;
            statCDamage = 50f;
            statGC = 0;
            statEVA = 0;
            statDEF = 0;
            statDEF_perc = 0;
            statLAK = 0;
            statLAK_perc = 0;
            statCR4 = 0;
            statCRO = 0;
            statCR3 = 0;
            statBonusDamageReduction = 0;
            statEnduFromBonusEffect = false;
            for (int i = 0; i < statCap.Length; i++) { statCap[i] = 0; }
            for (int m = 0; m < dmgPerc.Length; m++) { dmgPerc[m] = 0; }
            hpPerc = 0;
            bool guardToCrit = false;
            bool speedToMove = false;

            // items: their bonuses as ItemStatsText shows them, then their epic bonus
            for (int e = 0; e < eq_items.Length; e++)
            {
                Item item = eq_items[e];
                if (item == null || item.type < 0) { continue; }
                int count = Mathf.Min(item.values.Count, item.valueMulti.Count);
                for (int i = 0; i < count; i++)
                {
                    int stat = item.values[i];
                    addStat(stat, ItemFactory.ComputeStatValue(stat, item.valueMulti[i], item.quality, count));
                    // "Dmg & CDR" also gives the cooldown reduction of the same skill.
                    if (stat >= 11 && stat <= 13)
                    {
                        addStat(stat - 3, ItemFactory.ComputeStatValue(stat - 3, item.valueMulti[i], item.quality, count));
                    }
                }
                if (!item.isEpic) { continue; }
                if (item.epicBonus == 1007) { guardToCrit = true; }
                else if (item.epicBonus == 5007) { speedToMove = true; }
                else { addEpic(item.epicBonus, level); }
            }

            // passives: every five points in a tree light its next passive
            for (int c = 0; c < 3; c++) { unit.DisableCharge(c); }
            for (int t = 0; t < levelUpgrades.Length && t < GameHelpers.SkillTreeLinks.Length; t++)
            {
                int lit = levelUpgrades[t] / GameHelpers.ElementSlotLimit;
                for (int i = 0; i < lit && i < GameHelpers.SkillTreeLinks[t].Length; i++)
                {
                    addPassive(GameHelpers.SkillTreeLinks[t][i], level);
                }
            }

            // blessings, valued as GUI.AppendBlessings shows them
            int[] blessingStats = new int[] { 0, 4, 6, 5, 18, 16, 20 };
            for (int b = 0; b < blessingStats.Length; b++)
            {
                addStat(blessingStats[b], blessingAngel[b] * GameHelpers.ElementCooldown[b] + blessingDevil[b] * GameHelpers.ElementDuration[b]);
            }

            if (guardToCrit) { statCC += statGC; }
            if (speedToMove) { statMS += statAS; }
            for (int m = 0; m < statDMG.Length; m++) { statDMG[m] *= (100f + dmgPerc[m]) / 100f; }
            statHP *= (100f + hpPerc) / 100f;
            unit.RescaleHpToValue(statHP);

            // The in-game panel shows the ratings of the character screen, the level and the exp.
            GUI gui = Camera.main.GetComponent<GUI>();
            gui.SetRatings(PLAYER_number, wo(), wn());
            gui.SetExp(PLAYER_number, level, curEXP, Camera.main.GetComponent<s2df_main_cam>().GetLevelExperience(level));
        }

        // stat numbers as in GUI.ItemStatsText
        private void addStat(int stat, float value)
        {
            switch (stat)
            {
                case 0: for (int m = 0; m < statDMG.Length; m++) { statDMG[m] += value; } break;
                case 1: for (int m = 0; m < dmgPerc.Length; m++) { dmgPerc[m] += value; } break;
                case 2: for (int m = 1; m < statDMG.Length; m++) { statDMG[m] += value; } break;
                case 3: for (int m = 1; m < dmgPerc.Length; m++) { dmgPerc[m] += value; } break;
                case 4: case 11: statDMG[1] += value; break;
                case 5: case 12: statDMG[3] += value; break;
                case 6: case 13: statDMG[2] += value; break;
                case 7: statCR4 += value; statCRO += value; statCR3 += value; break;
                case 8: statCR4 += value; break;
                case 9: statCR3 += value; break;
                case 10: statCRO += value; break;
                case 14: statCC += value; break;
                case 15: statAS += value; break;
                case 16: statDEF += value; break;
                case 17: statDEF_perc += value; break;
                case 18: statHP += value; break;
                case 19: hpPerc += value; break;
                case 20: statLAK += value; break;
                case 21: statLAK_perc += value; break;
                case 22: statGC += value; break;
                case 23: statMS += value; break;
                case 24: statDMG[0] += value; break;
            }
        }

        // passive numbers as in GUI.PassiveName
        private void addPassive(int passive, int level)
        {
            switch (passive)
            {
                case 0: addStat(0, 0.55f * level); break;
                case 1: addStat(1, 10f); break;
                case 2: addStat(4, 2.2f * level); break;
                case 3: addStat(6, 2.2f * level); break;
                case 4: addStat(5, 2.2f * level); break;
                case 5: dmgPerc[1] += 12f; break;
                case 6: dmgPerc[2] += 12f; break;
                case 7: dmgPerc[3] += 12f; break;
                case 8: unit.EnableCharge(0); break;
                case 9: unit.EnableCharge(1); break;
                case 10: unit.EnableCharge(2); break;
                case 11: addStat(7, 5f); break;
                case 12: addStat(14, 5f); break;
                case 13: addStat(15, 7f); break;
                case 14: addStat(16, 4f * level); break;
                case 15: addStat(17, 5f); break;
                case 16: addStat(18, 8f * level); break;
                case 17: addStat(19, 5f); break;
                case 18: addStat(20, 2f * level); break;
                case 19: addStat(21, 6f); break;
                case 20: addStat(22, 7f); break;
                case 21: addStat(23, 7f); break;
                case 22: addStat(8, 15f); break;
                case 23: addStat(10, 15f); break;
                case 24: addStat(9, 15f); break;
                case 25: addStat(14, 15f); statCDamage += 40f; break;
                case 26: addStat(19, 5f); addStat(17, 5f); break;
                case 27: statEVA += 25f; break;
            }
        }

        // epic numbers as in GUI.EpicDescription; the ones that act in combat (auto casts, sure
        // crits, heals, block buff) are not stats
        private void addEpic(int epic, int level)
        {
            switch (epic)
            {
                case 1000: addStat(0, 1.5f * level); break;
                case 1002: addStat(7, 10f); statCap[0] += 5f; statCap[1] += 5f; statCap[2] += 5f; break;
                case 1003: addStat(15, 27f); statCap[3] += 10f; break;
                case 1004: addStat(1, 15f); break;
                case 1006: addStat(14, 25f); break;
                case 1009: statCDamage += 60f; break;
                case 2000: addStat(20, 6f * level); break;
                case 2002: statBonusDamageReduction += 12f; break;
                case 2003: addStat(22, 35f); break;
                case 2004: addStat(19, 20f); break;
                case 2005: addStat(21, 30f); break;
                case 2007: dmgPerc[2] += 8f; dmgPerc[3] += 8f; addStat(10, 8f); addStat(9, 8f); break;
                case 2008: addStat(22, 11f); statEVA += 11f; break;
                case 2009: statEnduFromBonusEffect = true; break;
                case 3000: addStat(6, 6f * level); break;
                case 3001: addStat(23, 15f); addStat(15, 15f); statCap[3] += 5f; statCap[4] += 5f; break;
                case 3005: addStat(10, 30f); statCap[1] += 10f; break;
                case 3009: addStat(19, 9f); statBonusDamageReduction += 9f; break;
                case 3010: addStat(17, 7f); addStat(21, 7f); statEVA += 7f; break;
                case 4000: addStat(18, 25f * level); break;
                case 4001: addStat(4, 6f * level); break;
                case 4007: addStat(8, 30f); statCap[0] += 10f; break;
                case 4011: addStat(17, 20f); break;
                case 5000: addStat(16, 12f * level); break;
                case 5001: addStat(5, 6f * level); break;
                case 5002: addStat(23, 25f); break;
                case 5003: addStat(9, 30f); statCap[2] += 10f; break;
                case 5005: statEVA += 15f; break;
            }
        }
    }
}
