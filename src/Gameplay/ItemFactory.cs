/*
 * Builds randomized equipment items and works out their gold, names and stat values. CreateItem
 * forwards to RollItem. RollItem clamps the level and rolls how many prefix ids the item gets and
 * how a stat share is split among them. It draws those ids from the drop tables, or from a Catalog
 * entry for an epic, then gets gold, quality and a display name through Gold, name and baseName
 * before it builds the Item. Every table here is a public static, non-readonly field, so a change
 * made at runtime affects all later rolls. GetItemValue, the two Get*Stat helpers and
 * ComputeStatValue turn levels and stored item data into numbers.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Gameplay
{
    public class ItemFactory
    {
        public static int StartIndex = 0;
        public static int TotalItemTypes = 23;
        /// <summary>
        /// ComputeStatValue multiplies by this and divides by its last argument, so an argument
        /// equal to 3 leaves the weighted value unscaled.
        /// </summary>
        public static int BaseMultiplier = 3;
        /// <summary>
        /// RollItem skips non-positive entries and takes the first threshold at or above its roll,
        /// so index n gives n+1 prefixes; the final 2 catches every roll in [0,1].
        /// </summary>
        public static float[] TierChances = new float[] { -1, -1, 0.45f, 0.8f, 2 };
        public static int DefaultTier = 1;
        /// <summary>
        /// Range for each non-dominant prefix share in RollItem; the dominant share gets what is
        /// left of the total.
        /// </summary>
        public static float MinRandomShare = 0.8f;
        public static float MaxRandomShare = 1.0f;

        /// <summary>
        /// RollItem clamps the rolled item level into this range after capping it by dungeon level.
        /// </summary>
        public static int MinLevel = 1;
        public static int MaxLevel = 100;
        public static float MinorStatLow = 45;
        public static float MinorStatHigh = 60;
        public static float MajorStatLow = 100;
        public static float MajorStatHigh = 100;
        public static float MaxStatLimit = 200;
        public static float BonusBase = 100;
        public static float BonusStep = 50;
        public static float SpecialStatLow = 45;
        public static float SpecialStatHigh = 60;
        public static float DefenseLow = 35;
        public static float DefenseHigh = 50;
        public static float DefenseBonus = 50;
        public static float CritChanceLow = 0.5f;
        public static float CritChanceHigh = 0.75f;
        public static float DropRateFactor = 0.5f;
        public static float EpicRateFactor = 0.5f;
        public static int BaseAttack = 50;
        public static int AttackPerLevel = 5;
        public static int BaseDefense = 20;
        public static int DefensePerLevel = 2;

        /// <summary>
        /// Factor applied to both Get*Stat results when the item is epic.
        /// </summary>
        public static int EpicMultiplier = 7;
        public static int BaseValue = 44;
        public static int ValuePerQuality = 6;
        public static int EpicValue = 1577;
        /// <summary>
        /// Value ceilings for GetItemValue: index 0 caps the base value, and index k caps an item
        /// upgraded k times; counts past the end use the last entry.
        /// </summary>
        public static int[] QualityCaps = new int[]
        {
        657,
        707,
        757,
        827,
        897,
        967,
        1037,
        1107,
        1177,
        1277,
        1377,
        1477,
        1577,
        1677,
        1777
        };

        public static int SellPriceBase = 250;
        public static int SellPriceStep = 25;
        public static int MaxGold = 99999;
        public static int MaxStackSize = 99;

        /// <summary>
        /// Upgrade bonus in GetItemValue is UpgradeScale * count^UpgradeExponent, rounded.
        /// </summary>
        public static float UpgradeExponent = 1.5f;
        public static float UpgradeScale = 50;
        /// <summary>
        /// For epics, each point of quality moved into gold adds EpicLevelStep gold and
        /// EpicStatStep to every share; EpicScaleFactor first scales every share.
        /// </summary>
        public static int EpicLevelStep = 1;
        public static float EpicStatStep = 0.02f;
        public static float EpicScaleFactor = 1.2f;

        public static string[] SlotNames = new string[] { "Weapon", "Armor", "Helm", "Gloves", "Boots" };
        public static string[] PrefixNames = new string[] { "War", "Azure", "Ruby", "Topaz", "Battle", "Combo", "Iron", "Blood", "Rune", "Reflex", "Wind" };

        /// <summary>
        /// Sixteen colours, the same count as the names in Col.
        /// </summary>
        public static Color[] RarityColors = new Color[] { new Color(115.0f / 255.0f, 116.0f / 255.0f, 140.0f / 255.0f), new Color(38.0f / 255.0f, 89.0f / 255.0f, 217.0f / 255.0f), new Color(184.0f / 255.0f, 56.0f / 255.0f, 20.0f / 255.0f), new Color(208.0f / 255.0f, 174.0f / 255.0f, 37.0f / 255.0f), new Color(100.0f / 255.0f, 64.0f / 255.0f, 191.0f / 255.0f), new Color(192.0f / 255.0f, 148.0f / 255.0f, 209.0f / 255.0f), new Color(1, 1, 1), new Color(173.0f / 255.0f, 31.0f / 255.0f, 31.0f / 255.0f), new Color(41.0f / 255.0f, 120.0f / 255.0f, 163.0f / 255.0f), new Color(120.0f / 255.0f, 60.0f / 255.0f, 25.0f / 255.0f), new Color(102.0f / 255.0f, 1, 222.0f / 255.0f), new Color(31.0f / 255.0f, 153.0f / 255.0f, 31.0f / 255.0f), new Color(50.0f / 255.0f, 60.0f / 255.0f, 50.0f / 255.0f), new Color(40.0f / 255.0f, 40.0f / 255.0f, 160.0f / 255.0f), new Color(1, 140.0f / 255.0f, 0), new Color(248.0f / 255.0f, 1, 56.0f / 255.0f) };

        private enum Col
        {
            GREY, BLUE_X, ORANGE_B, YELLOW_Y, PURPLE, ROSE, NORMAL, RED, OCEAN, BROWN, CYAN, GREEN_A, DARK_GREY, DARK_BLUE, NEON_ORANGE, PALE_YELLOW
        };

        private enum Dungeon
        {
            Dungeon1,Dungeon2,Dungeon3,Dungeon4,Dungeon5,Dungeon6,Dungeon7,Dungeon8,Dungeon9,Dungeon10,Dungeon11
        };

        /// <summary>
        /// One row of eleven weapon names per class id; baseName returns 0 to 10, which indexes
        /// these rows as well as PrefixNames.
        /// </summary>
        public static string[][] BaseNamesByClass = new string[][] {
        new string[] { "War Blade", "Gladius", "Flamberge" , "Sabre", "Battle Sword", "Cutlass", "Iron Sword", "Blood Sword", "Rune Blade", "Reflex Blade", "Wind Sword" },
        new string[] { "War Axe", "Earth Axe", "Throwing Axe", "Storm Axe", "Battle Axe", "Feral Axe", "Iron Axe", "Blood Axe", "Rune Axe", "Block Axe", "Wind Axe" },
        new string[] { "War Club", "Mace", "Spirit Rod", "Holy Rod", "Maul", "Flail", "Iron Hammer", "Blood Hammer", "Rune Scepter", "Reflex Club", "Wind Rod" },
        new string[] { "Lance", "Spetum", "Javelin", "Glaive", "Pike", "Brandistock", "Iron Spear", "Blood Spear", "Rune Spear", "Reflex Spear", "Wind Spear" },
        new string[] { "War Bow", "Piercer", "Great Bow", "Spreader", "Razor Bow", "Double Bow", "Iron Bow", "Blood Bow", "Rune Bow", "Reflex Bow", "Wind Bow" },
        new string[] { "War Lash", "Flame Lash", "Ruby Lash", "Cross Whip", "Battle Whip", "Combo Whip", "Iron Lash", "Blood Whip", "Rune Whip", "Reflex Whip", "Wind Lash" },
        new string[] { "War Candle", "Snake Torch", "Hellfire", "Comet Candle", "Battle Torch", "Combo Torch", "Iron Candle", "Blood Candle", "Rune Torch", "Reflex Candle", "Wind Torch" }
    };

        /// <summary>
        /// One row per item type 0 to 4 of the prefix ids that type can roll; -1 marks an empty
        /// cell and is skipped.
        /// </summary>
        public static int[,] PrimaryDropTable = new int[,] {
        { 0, 14, 15, 11, 12, 13, 20, 18 },
        { 16, 0, 18, 22, 23, 11, 20, -1 },
        { 18, 15, 16, 22, 23, 13, 20, -1 },
        { 0, 14, 15, 16, 18, 12, 11, 22 },
        { 14, 16, 18, 22, 23, 12, 13, 20 }
        };
        /// <summary>
        /// Per item type, the pool the first prefix of a random item is drawn from; -1 cells are
        /// skipped.
        /// </summary>
        public static int[,] SecondaryDropTable = new int[,] {
        { 0, 11, 12, 13, -1 },
        { 16, 18, -1, -1, -1 },
        { 16, 18, -1, -1, -1 },
        { 0, 16, 18, 12, 11 },
        { 16, 18, 12, 13, -1 },
        };

        /// <summary>
        /// Per item type, the fallback pool for any Catalog list that is null or empty.
        /// </summary>
        public static int[,] EpicDropTable = new int[,] {
        { 0, 4, 5, 6, 24 },
        { 0, 4, 16, 18, 20 },
        { 0, 6, 16, 18, 20 },
        { 0, 5, 16, 18, 4 },
        { 5, 6, 16, 18, 20 }
        };

        /// <summary>
        /// Per-stat weight for ComputeStatValue, 25 entries (indices 0 to 24), the same range as
        /// the ids in the drop tables.
        /// </summary>
        public static float[] StatWeights = new float[] {
        1.15f,
        
        10, 1.46f, 13.34f,
        4, 4, 4,
        1.7f, 5, 5, 5,
        4, 4, 4,
        10, 10, 8.4f,
        10, 16, 10,
        4.2f, 10, 13, 9,
        4
        };
        /// <summary>
        /// Stat indices whose ComputeStatValue result ignores the multiplier argument d.
        /// </summary>
        public static int[] FixedStatIndices = new int[] {
        1,
        3,7,8,9,10,
        14,15,
        17,19,21,22,23
        };

        /// <summary>
        /// Fixed items chosen by index in RollItem. RollItem reads Label, Limit, Items, Tags, Links
        /// and Offset from the entry, and treats a null Items, Tags or Links list as the type's
        /// EpicDropTable row.
        /// </summary>
        public static List<ItemRecord> Catalog = new List<ItemRecord>() {
        //weapon
        new ItemRecord("Malice", 0, 0, 3, new List<int>() { 4,5,6,24 }, new List<int>() { 4,5,6,24 }, new List<int>() { 4,5,6,24 }, 1000, 0),
        new ItemRecord("Ace", 0, 0, 2, new List<int>() { 24 }, new List<int>() { 0 }, new List<int>() { 15 }, 1001, 11),
        new ItemRecord("Dreifarb", 0, 0, 3, new List<int>() { 4,11 }, new List<int>() { 5,12 }, new List<int>() { 6,13}, 1002, 5),
        new ItemRecord("Ninja's Ambush", 0, 2, 2, new List<int>() { 24 }, new List<int>() { 11,12,13}, new List<int>() { 0 }, 1003, 12),
        new ItemRecord("Storm's Fury", 0, 2, 3, new List<int>() { 0 }, new List<int>() { 6 }, null, 1004, 7),
        new ItemRecord("Bull's Eye", 0, 4, 2, new List<int>() { 5 }, null, null, 1006, 9),
        new ItemRecord("Guardian's Revenge", 0, 6, 2, new List<int>() { 18 }, new List<int>() { 20 }, new List<int>() { 22 }, 1007, 4),
        new ItemRecord("Cruelty", 0, 8, 1, new List<int>() { 11,12,13 }, new List<int>() { 4,5,6,24 }, new List<int>() { 14 }, 1009, 13),

        //armor
        new ItemRecord("Vampire's Cloak", 1, 0, 3, new List<int>() { 4 }, new List<int>() { 0,16,18 }, new List<int>() { 0,16,18 }, 2000, 8),
        new ItemRecord("Storm's Guard", 1, 0, 2, new List<int>() { 6 }, null, null, 2001, 7),
        new ItemRecord("Bull's Leather", 1, 0, 3, new List<int>() { 5 }, new List<int>() { 16,18,20 },null, 2002, 9),
        new ItemRecord("Guardian's Skin", 1, 0, 2, new List<int>() { 18 }, new List<int>() { 16 }, new List<int>() { 20 }, 2003, 4),
        new ItemRecord("Holy Maiden", 1, 2, 3, new List<int>() { 18 }, new List<int>() { 0 }, new List<int>() { 4,5,6 }, 2004, 5),
        new ItemRecord("Life Bringer", 1, 2, 2, new List<int>() { 20 }, new List<int>() { 0,4,5,6 }, new List<int>() { 16 }, 2005, 11),
        new ItemRecord("Reflective Vest", 1, 4, 2, new List<int>() { 5 }, new List<int>() { 6 }, new List<int>() { 16,18,20 }, 2007, 14),
        new ItemRecord("Ninja's Gear", 1, 6, 2, new List<int>() { 11,12,13 }, new List<int>() { 16,18,20 }, new List<int>() { 15 }, 2008, 12),
        new ItemRecord("Withstand", 1, 8, 1, new List<int>() { 16,18,20 }, new List<int>() { 16,18,20 }, null, 2009, 13),

        //helm
        new ItemRecord("Scholar's Hat", 2, 0, 3, null, null, null, 3000, 5),
        new ItemRecord("Ninja's Hood", 2, 0, 3, new List<int>() { 0,24 }, new List<int>() { 11,12,13 }, new List<int>() { 16,18,20 }, 3001, 12),
        new ItemRecord("Vampire's Spell", 2, 2, 2, new List<int>() { 4 }, new List<int>() { 6 }, null, 3002, 8),
        new ItemRecord("Golem", 2, 2, 3, new List<int>() { 18 }, null, null, 3009, 11),
        new ItemRecord("Rouge", 2, 4, 2, null, null, null, 3005, 7),
        new ItemRecord("Bee", 2, 4, 1, new List<int>() { 6 }, null, null, 3006, 2),
        new ItemRecord("Storm's Crown", 2, 4, 2, new List<int>() { 6 }, new List<int>() { 16,18,20 }, null, 3004, 7),
        new ItemRecord("Guardian's Face", 2, 6, 3, new List<int>() { 16 }, new List<int>() { 20 }, new List<int>() { 22 }, 3010, 4),
        

        //glove
        new ItemRecord("Guardian's Wrist", 3, 0, 3, new List<int>() { 16 }, new List<int>() { 20 }, new List<int>() { 22 }, 4000, 4),
        new ItemRecord("Bull's Heart", 3, 0, 3, new List<int>() { 5 }, new List<int>() { 20 }, null, 4001, 9),
        new ItemRecord("Storm's Punch", 3, 0, 2, new List<int>() { 6 }, new List<int>() { 4 }, null, 4002, 7),
        new ItemRecord("Vampire's Claw", 3, 2, 2, new List<int>() { 4 }, new List<int>() { 18 }, null, 4003, 8),
        new ItemRecord("Titan Fist", 3, 2, 3, new List<int>() { 16 }, new List<int>() { 0,4,5,6 }, new List<int>() { 18,20,23 }, 4011, 13),
        new ItemRecord("Ex", 3, 4, 1, new List<int>() { 4 }, null, null, 4004, 1),
        new ItemRecord("Hellish Claw", 3, 4, 2, new List<int>() { 11 }, new List<int>() { 16,18,20 }, null, 4006, 14),
        new ItemRecord("Ocean", 3, 6, 2, null, null, null, 4007, 10),
        new ItemRecord("Viper", 3, 8, 2, new List<int>() { 18 }, new List<int>() { 0,4,5,6,24 }, null, 4010, 11),
        
        //boots
        new ItemRecord("Bull's Hooves", 4, 0, 3, new List<int>() { 5 }, null, null, 5000, 9),
        new ItemRecord("Storm's Force", 4, 0, 3, new List<int>() { 6 }, new List<int>() { 0 }, new List<int>() {5,18 }, 5001, 7),
        new ItemRecord("Vampire's Rush", 4, 0, 3, new List<int>() { 4 }, null, null, 5002, 8),
        new ItemRecord("Amber", 4, 2, 2, null, null, null, 5003, 15),
        new ItemRecord("Cuatro", 4, 2, 2, new List<int>() { 16,18,20 }, null, null, 5006, 10),
        new ItemRecord("Why", 4, 4, 1, new List<int>() { 5 }, null, null, 5004, 3),
        new ItemRecord("Guardian's Ankle", 4, 4, 2, new List<int>() { 18 }, new List<int>() { 16 }, new List<int>() { 22 }, 5005, 4),
        new ItemRecord("Ninja's Boots", 4, 6, 1, new List<int>() { 11,12,13 }, new List<int>() { 16,18,20 }, new List<int>() { 15 }, 5007, 12),
        new ItemRecord("Maelstrom", 4, 8, 1, null, null, null, 5008, 14)
    };

        /// <summary>
        /// Passes -1 as the catalog index, so RollItem always takes its random-prefix path.
        /// </summary>
        public static Item CreateItem(int a, int b, int c, obj_player d) // item type, enemy level, dungeon level, player
        {
            return RollItem(a, b, c, d, -1);
        }

        /// <summary>
        /// Rolls one item. Steps in order: clamp level, roll prefix count and shares, pick prefix
        /// ids, sort them, add gold and quality, then name the item from the id at the dominant
        /// share's position. Any e outside Catalog, including -1, gives a random item.
        /// </summary>
        public static Item RollItem(int a, int b, int c, obj_player d, int e) // e = catalog index of an epic item, or -1
        {
            bool customItem = (e >= 0 && e < Catalog.Count);

            int origType = a;
            int currLevel = b;
            // Example: level 30 in dungeon 20 becomes 25; the MinLevel clamp that follows raises
            // it again when c+5 is below 1.
            if (currLevel > c + 5) currLevel = c + 5;
            if (currLevel < MinLevel) currLevel = MinLevel;
            else if (currLevel > MaxLevel) currLevel = MaxLevel;


            int currClass = -1;
            int[] trickster = new int[] { 0, 0, 0 };
            // Integer Random.Range excludes its upper bound, so this is 1 to 100; it picks which
            // trickster band may set the second prefix.
            int whichType = Random.Range(1, 101);

            // Without a player, class stays -1 (weapons fall back to name row 0) and all trickster
            // levels stay 0, so no band applies.
            if (d)
            {
                currClass = d.classID;
                trickster[0] = d.tricksterBonus[3];
                trickster[1] = d.tricksterBonus[4];
                trickster[2] = d.tricksterBonus[5];
            }

            if (origType < 0) return new Item();
            // Handled before the clamp below; with only rows 0 to 4 in the drop tables, type 5
            // would otherwise be rolled as type 4.
            if (origType == 5)
            {
                return new Item(origType, GetPrimaryStat(currLevel, customItem));
            }
            // Any type above 5 is rolled with the last row, type 4.
            if (origType >= PrimaryDropTable.GetLength(0))
            {
                origType = PrimaryDropTable.GetLength(0) - 1;
            }



            int amt = 0;
            // With the current TierChances a roll up to 0.45 gives 3 prefixes, up to 0.8 gives 4,
            // and anything higher gives 5.
            float chanceAmt = Random.Range(0.0f, 1.0f);
            for (int n = 0; n < TierChances.Length; n++)
            {
                if (TierChances[n] > 0)
                {
                    if (chanceAmt <= TierChances[n])
                    {
                        amt = n + 1;
                        break;
                    }
                }
            }

            // custom item forces 3 suffixes...
            if (customItem)
            {
                // Epics always take three, one from each of the entry's three lists read below.
                amt = 3;
            }


            // Shares sum to amt. Example with amt 3 and chosen 1: the other rolls 0.9 and 0.85
            // leave 3 - 1.75 = 1.25 for the chosen slot. The chosen slot always gets at least 1.0,
            // and each other slot at most 1.0.
            List<float> ratio = new List<float>();
            int chosen = Random.Range(0, amt);
            float total = 0;
            for (int n = 0; n < amt; n++)
            {
                if (n == chosen) ratio.Add(0);
                else
                {
                    float c2 = Random.Range(MinRandomShare, MaxRandomShare);
                    ratio.Add(c2);
                    total += c2;
                }
            }
            ratio[chosen] = (float)amt - total;

            List<int> chosenPrefix = new List<int>();

            // custom item has a fixed set of prefix and suffixes
            if (customItem)
            {
                // Copies, so the removals below never shrink the lists stored in Catalog.
                List<int> p1 = (Catalog[e].Items == null ? new List<int>() : new List<int>(Catalog[e].Items));
                List<int> p2 = (Catalog[e].Tags == null ? new List<int>() : new List<int>(Catalog[e].Tags));
                List<int> p3 = (Catalog[e].Links == null ? new List<int>() : new List<int>(Catalog[e].Links));

                // An empty or null list falls back to the EpicDropTable row for this type; the
                // same holds for p2 and p3 below.
                if (p1.Count <= 0)
                {
                    p1.Clear();
                    for (int n = 0; n < EpicDropTable.GetLength(1); n++)
                    {
                        if (EpicDropTable[origType, n] >= 0)
                        {
                            p1.Add(EpicDropTable[origType, n]);
                        }
                    }
                }
                if (p2.Count <= 0)
                {
                    p2.Clear();
                    for (int n = 0; n < EpicDropTable.GetLength(1); n++)
                    {
                        if (EpicDropTable[origType, n] >= 0)
                        {
                            p2.Add(EpicDropTable[origType, n]);
                        }
                    }
                }
                if (p3.Count <= 0)
                {
                    p3.Clear();
                    for (int n = 0; n < EpicDropTable.GetLength(1); n++)
                    {
                        if (EpicDropTable[origType, n] >= 0)
                        {
                            p3.Add(EpicDropTable[origType, n]);
                        }
                    }
                }

                // Position n draws from list n+1. The drawn id is then removed from all three
                // lists, so a later position cannot repeat it.
                for (int n = 0; n < amt; n++)
                {
                    int randomIndex = -1;
                    if (n == 0)
                    {
                        randomIndex = p1[Random.Range(0, p1.Count)];
                    }
                    if (n == 1)
                    {
                        randomIndex = p2[Random.Range(0, p2.Count)];
                    }
                    if (n == 2)
                    {
                        randomIndex = p3[Random.Range(0, p3.Count)];
                    }
                    if (p1.Contains(randomIndex)) p1.Remove(randomIndex);
                    if (p2.Contains(randomIndex)) p2.Remove(randomIndex);
                    if (p3.Contains(randomIndex)) p3.Remove(randomIndex);
                    chosenPrefix.Add(randomIndex);
                }
            }
            // non-unique random item
            else
            {
                List<int> drops = new List<int>();
                // for the item type, find out what prefixes can be generated
                for (int n = 0; n < PrimaryDropTable.GetLength(1); n++)
                {
                    if (PrimaryDropTable[origType, n] >= 0)
                    {
                        drops.Add(PrimaryDropTable[origType, n]);
                    }
                }

                List<int> drops2 = new List<int>();
                for (int n = 0; n < SecondaryDropTable.GetLength(1); n++)
                {
                    if (SecondaryDropTable[origType, n] >= 0)
                    {
                        drops2.Add(SecondaryDropTable[origType, n]);
                    }
                }

                // Union of every type's primary ids without duplicates; a forced trickster id must
                // still be in here to be accepted.
                List<int> allDrops = new List<int>();
                for (int n = 0; n < PrimaryDropTable.GetLength(0); n++)
                {
                    for (int n2 = 0; n2 < PrimaryDropTable.GetLength(1); n2++)
                    {
                        if (PrimaryDropTable[n, n2] >= 0 && !allDrops.Contains(PrimaryDropTable[n, n2]))
                        {
                            allDrops.Add(PrimaryDropTable[n, n2]);
                        }
                    }
                }

                for (int n = 0; n < amt; n++)
                {
                    int randomIndex = -1;
                    if (n <= 0)
                    {
                        // The first prefix always comes from the secondary pool.
                        randomIndex = drops2[Random.Range(0, drops2.Count)];
                    }
                    else if (n == 1 && trickster[0] >= 2 && whichType <= Gameplay.GameHelpers.BonusLimit && !customItem)
                    {
                        // Bands of width BonusLimit on whichType choose which trickster level may
                        // force the second prefix, and only when that level is 2 or more.
                        randomIndex = lowBowLevel(0, trickster[0]);
                    }
                    else if (n == 1 && trickster[1] >= 2 && whichType > Gameplay.GameHelpers.BonusLimit && whichType <= Gameplay.GameHelpers.BonusLimit * 2 && !customItem)
                    {
                        randomIndex = lowBowLevel(1, trickster[1]);
                    }
                    else if (n == 1 && trickster[2] >= 2 && whichType > Gameplay.GameHelpers.BonusLimit * 2 && whichType <= Gameplay.GameHelpers.BonusLimit * 3 && !customItem)
                    {
                        randomIndex = lowBowLevel(2, trickster[2]);
                    }

                    // else use the random method
                    if (randomIndex < 0 || !allDrops.Contains(randomIndex))
                    {
                        // Random fallback when lowBowLevel gave -1 or the id was already used. A
                        // forced id need not be in this type's row: type 0 with trickster[0] = 3
                        // in the first band gets 23, which row 0 lacks.
                        randomIndex = drops[Random.Range(0, drops.Count)];
                    }

                    // Removing the id from every pool keeps the prefixes of one item distinct.
                    if (drops2.Contains(randomIndex)) drops2.Remove(randomIndex);
                    if (drops.Contains(randomIndex)) drops.Remove(randomIndex);
                    if (allDrops.Contains(randomIndex)) allDrops.Remove(randomIndex);

                    chosenPrefix.Add(randomIndex);
                }
            }
            // Only the ids are sorted; ratio keeps its roll order, so each share pairs with the id
            // at that sorted position, and the dominant share may land on a different id than the
            // one drawn for it.
            chosenPrefix.Sort();

            // Gold starts from the item level, scaled by the lower of item and dungeon level.
            int gl = Gold(currLevel, c); // gold
            int ex = currLevel;

            // Example at level 50: 50 * 0.12 = 6, plus an integer from 2 to 4 (say 3), gives 9. At
            // level 1 the result is 2 to 4; at level 100 it can reach 18 before the cap.
            int qua = (int)Mathf.Round ((float)currLevel * Random.Range(0.11f, 0.14f)) + Random.Range(2,5);
            if (qua > 15) qua = 15;
            int any = 0;


            // set custom ratios according to amount and set quality
            if (customItem)
            {
                // Example with qua 9: qualGain 4 and qualGold 5, so gold +5 and every share +0.10;
                // a 1.25 share becomes 1.25 * 1.2 + 0.1 = 1.6, and quality ends at 4.
                for (int n = 0; n < amt; n++)
                {
                    ratio[n] *= Gameplay.ItemFactory.EpicScaleFactor;
                }
                int qualGain = (int)(qua / 2);
                if (qualGain < 2) qualGain = 2;
                int qualGold = qua - qualGain;
                if (qualGold < 5) qualGold = 5;

                for (int j = 0; j < qualGold; j++)
                {
                    gl += EpicLevelStep;
                    for (int n = 0; n < amt; n++)
                    {
                        ratio[n] += EpicStatStep;
                    }
                }
                qua = qualGain;
            }

            // The id at the dominant position decides the name and the base-name index.
            int suffId = chosenPrefix[chosen];
            int which = -1;
            // which receives the base-name index (or the Catalog entry's Limit) through ref, and
            // is stored on the Item.
            string typeN = name(suffId,origType, currClass, ref which, e); // get the typename
            Item newWeap = new Item(origType, typeN, gl, qua, currLevel, any, chosenPrefix, ratio, which); // store it
            if (customItem)
            {
                newWeap.isEpic = true;
                newWeap.epicBonus = Catalog[e].Offset;
            }
            return newWeap;


        }

        /// <summary>
        /// Scales the first argument by a percentage picked from the lower of the two arguments;
        /// integer division truncates. Example: item level 60 in dungeon 70 uses 60, which reaches
        /// the 57 tier, so 60 * 110 / 100 = 66. Below 48 the value is unchanged.
        /// </summary>
        private static int Gold(int a, int b)
        {
            int c = a;
            int min = Mathf.Min(a, b);
            if (min >= 100)
            {
                c = c * 210 / 100;
            }
            else if (min >= 99)
            {
                c = c * 202 / 100;
            }
            else if (min >= 98)
            {
                c = c * 196 / 100;
            }
            else if (min >= 97)
            {
                c = c * 190 / 100;
            }
            else if (min >= 96)
            {
                c = c * 184 / 100;
            }
            else if (min >= 95)
            {
                c = c * 179 / 100;
            }
            else if (min >= 94)
            {
                c = c * 174 / 100;
            }
            else if (min >= 93)
            {
                c = c * 169  / 100;
            }
            else if (min >= 92)
            {
                c = c * 164 / 100;
            }
            else if (min >= 91)
            {
                c = c * 159 / 100;
            }
            else if (min >= 90)
            {
                c = c * 154 / 100;
            }
            else if (min >= 87)
            {
                c = c * 147 / 100;
            }
            else if (min >= 84)
            {
                c = c * 140 / 100;
            }
            else if (min >= 81)
            {
                c = c * 134 / 100;
            }
            else if (min >= 78)
            {
                c = c * 128 / 100;
            }
            else if (min >= 75)
            {
                c = c * 122 / 100;
            }
            else if (min >= 66)
            {
                c = c * 116 / 100;
            }
            else if (min >= 57)
            {
                c = c * 110 / 100;
            }
            else if (min >= 48)
            {
                c = c * 105 / 100;
            }
            return c;
        }

        /// <summary>
        /// Maps a trickster band (0 to 2) and its level to a fixed prefix id. Example: band 1 at
        /// level 3 gives 15. Band 0 has no entry for level 5, and unlisted pairs give -1, which
        /// RollItem replaces with a random pick.
        /// </summary>
        private static int lowBowLevel(int whichBow, int level)
        {
            if (whichBow == 0)
            {
                if (level == 2) return 11;
                if (level == 3) return 23;
                if (level == 4) return 20;
            }
            if (whichBow == 1)
            {
                if (level == 2) return 12;
                if (level == 3) return 15;
                if (level == 4) return 18;
                if (level == 5) return 14;
            }



            if (whichBow == 2)
            {
                if (level == 2) return 13;
                if (level == 3) return 0;
                if (level == 4) return 16;
                if (level == 5) return 22;
            }
            return -1;
        }

        /// <summary>
        /// Sets d through baseName before any early return, so the caller's index is filled in even
        /// for "Gold" or "&lt;Item&gt;".
        /// </summary>
        private static string name(int a, int b, int c, ref int d, int e)
        {
            d = baseName(a, e);
            if (b == 5) return "Gold";

            // if is a custom item base name on the custom name
            if (e >= 0 && e < Catalog.Count)
            {
                return Catalog[e].Label;
            }

            // An unmapped id (baseName -1, such as 24) or an unknown slot gives "<Item>".
            if (b < 0 || b >= SlotNames.Length || d < 0 || d >= PrefixNames.Length) return "<Item>";
            if (b == 0)
            {
                // Class ids outside the seven rows use row 0.
                if (c < 0 || c >= BaseNamesByClass.Length) return BaseNamesByClass[0][d];
                return BaseNamesByClass[c][d];
            }
            // Example: id 14 maps to 4, so on slot 2 this gives "Battle Helm"; on a weapon with
            // class 1 it would instead be "Battle Axe".
            return PrefixNames[d] + " " + SlotNames[b];
        }

        /// <summary>
        /// Groups prefix ids into the eleven name indices; ids 0 to 3 all give 0, and any id not
        /// listed gives -1.
        /// </summary>
        private static int baseName(int a, int b)
        {
            // custom item has a fixed base name index
            if (b >= 0 && b < Catalog.Count) return Catalog[b].Limit;

            if (a <= 3) return 0;
            if (a == 4 || a == 8 || a == 11) return 1;
            if (a == 6 || a == 10 || a == 13) return 2;
            if (a == 5 || a == 9 || a == 12) return 3;
            if (a == 14) return 4;
            if (a == 15 || a == 7) return 5;
            if (a == 16 || a == 17) return 6;
            if (a == 18 || a == 19) return 7;
            if (a == 20 || a == 21) return 8;
            if (a == 22) return 9;
            if (a == 23) return 10;
            return -1;
        }

        /// <summary>
        /// Example: level 10 gives 50 + 9 * 5 = 95, or 665 when epic.
        /// </summary>
        public static int GetPrimaryStat(int a, bool c) // gold
        {
            int b = BaseAttack + (a-1) * AttackPerLevel;
            if (c) b *= EpicMultiplier;
            return b;
        }

        /// <summary>
        /// Example: level 10 gives 20 + 9 * 2 = 38, or 266 when epic.
        /// </summary>
        public static int GetSecondaryStat(int a, bool c)
        {
            int b = BaseDefense + (a-1) * DefensePerLevel;
            if (c) b *= EpicMultiplier;
            return b;
        }

        /// <summary>
        /// Epics have a flat value. Otherwise the base is 44 + 6 per quality point, so quality 15
        /// gives 134.
        /// </summary>
        public static int GetItemValue(Item a) // value
        {
            if (a.isEpic) return EpicValue;

            int w = BaseValue + a.quality * ValuePerQuality;

            if (w > QualityCaps[0]) w = QualityCaps[0];
            
            if (a.upgradeCount > 0)
            {
                // Example: 4 upgrades add round(50 * 4^1.5) = 400, so base 134 becomes 534, under
                // the cap QualityCaps[4] = 897.
                float up = UpgradeScale * Mathf.Pow((float)a.upgradeCount, UpgradeExponent);
                int roundUp = (int)Mathf.Round(up);
                int addValue = w + roundUp;


                int maxValue = QualityCaps[QualityCaps.Length - 1];
                // More upgrades than caps use the last cap; 16 upgrades would add 3200 but stop at
                // 1777.
                if (a.upgradeCount < QualityCaps.Length)
                {
                    maxValue = QualityCaps[a.upgradeCount];
                }

                if (addValue > maxValue) addValue = maxValue;

                return addValue;
            }
            
            return w;
        }

        

        /// <summary>
        /// Example: 12.34 becomes 123.4, rounds to 123, giving 12.3. Mathf.Round sends exact halves
        /// to the even integer.
        /// </summary>
        public static float RoundToTenth(float c)
        {
            return Mathf.Round(c * 10) / 10; // round to 1 decimal point
    }

        /// <summary>
        /// An index outside StatWeights gives 0. Stats in FixedStatIndices ignore d; all others are
        /// also multiplied by it. The result is rounded to one decimal.
        /// </summary>
        public static float ComputeStatValue(int a, float c, int d, int e)
        {
            if (a < 0 || a >= StatWeights.Length) return 0; // error handling
            bool special = false;
            for (int n = 0; n < FixedStatIndices.Length; n++)
            {
                if (FixedStatIndices[n] == a)
                {
                    special = true;
                    break;
                }
            }
            
            float total;
            if (special)
            {
                // Example: stat 1 (weight 10) with share 1.25 and e = 3 gives 10 * 1.25 * 1 =
                // 12.5.
                total = StatWeights[a] * c * ((float)BaseMultiplier / (float)e);
            }
            else
            {
                // Example: stat 0 (weight 1.15) with share 1.0, d = 10 and e = 3 gives 11.5.
                total = StatWeights[a] * c * d * ((float)BaseMultiplier / (float)e);
            }
            
            return RoundToTenth(total);
    }
	}
}
