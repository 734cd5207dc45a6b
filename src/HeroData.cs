/*
 * Serializable snapshot of a hero's state, copied out of the player and unit components on a game
 * object plus the game version held by the main camera's component. Both constructors perform the
 * same field-by-field copy; one looks the components up itself, the other receives them already
 * fetched. When either component is missing, classID is set to -1 and every other field keeps its
 * default. Arrays and lists are stored by reference, so later in-place changes to the player's
 * collections also show up in the snapshot.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class HeroData
{
    public int classID;
    public int gold;
    public int invSlots;
    public int unit_level;
    public int curEXP;

    public Item[] eq_items;
    public List<List<Item>> inventory;

    public int[] levelUpgrades;

    public int[] blessingAngel;
    public int[] blessingDevil;

    public List<int> tricksterBonus;

    public float offR;
    public float defR;

    public string heroName;

    public int lastAdventureDungeon;
    public int gameVersion;

    public bool isHardcore;
    public int numDeaths;

    public int uniqueToken;

    public Gameplay.PU pu;

    public int systemToken;
    public string systemDevice;
    public string systemOS;

    public List<float> bestDungeonTime;
    public List<int> bestDungeonHit;

    public HeroData(GameObject obj)
    {
        // GetComponent lookups run on every construction; the other constructor accepts the
        // components directly.
        var objUnitCompo = obj.GetComponent<Gameplay.obj_unit>();
        var objPlayerCompo = obj.GetComponent<Gameplay.obj_player>();

        if (objUnitCompo == null || objPlayerCompo == null)
        {
            // -1 signals that the snapshot could not be filled; other fields stay 0, false or
            // null.
            classID = -1;
            return;
        }

        classID = objPlayerCompo.classID;
        gold = objPlayerCompo.gold;
        invSlots = objPlayerCompo.invSlots;
        unit_level = objUnitCompo.unit_level;
        curEXP = objPlayerCompo.curEXP;

        // These assignments share the player's Item array and inventory lists rather than copying
        // them.
        eq_items = objPlayerCompo.eq_items;
        inventory = objPlayerCompo.inventory;

        levelUpgrades = objPlayerCompo.levelUpgrades;

        blessingAngel = objPlayerCompo.blessingAngel;
        blessingDevil = objPlayerCompo.blessingDevil;

        tricksterBonus = objPlayerCompo.tricksterBonus;

        offR = objPlayerCompo.wn();
        defR = objPlayerCompo.wo();
        heroName = objPlayerCompo.heroName;
        lastAdventureDungeon = objPlayerCompo.lastAdventureDungeon;

        // Requires a main camera carrying s2df_main_cam; without one this line throws.
        gameVersion = Camera.main.GetComponent<Gameplay.s2df_main_cam>().gameVersion;

        isHardcore = objPlayerCompo.isHardcore;
        numDeaths = objPlayerCompo.numDeaths;

        uniqueToken = objPlayerCompo.uniqueToken;
        systemToken = objPlayerCompo.systemToken;

        pu = objPlayerCompo.pu;

        systemDevice = objPlayerCompo.systemDevice;
        systemOS = objPlayerCompo.systemOS;
        bestDungeonTime = objPlayerCompo.bestDungeonTime;
        bestDungeonHit = objPlayerCompo.bestDungeonHit;
    }

    public HeroData(GameObject obj, Gameplay.obj_unit objUnitCompo, Gameplay.obj_player objPlayerCompo)
    {
        // Same -1 signal as the first constructor when either component passed in is null.
        if (objUnitCompo == null || objPlayerCompo == null)
        {
            classID = -1;
            return;
        }

        classID = objPlayerCompo.classID;
        gold = objPlayerCompo.gold;
        invSlots = objPlayerCompo.invSlots;
        unit_level = objUnitCompo.unit_level;
        curEXP = objPlayerCompo.curEXP;

        eq_items = objPlayerCompo.eq_items;
        inventory = objPlayerCompo.inventory;

        levelUpgrades = objPlayerCompo.levelUpgrades;

        blessingAngel = objPlayerCompo.blessingAngel;
        blessingDevil = objPlayerCompo.blessingDevil;

        tricksterBonus = objPlayerCompo.tricksterBonus;

        offR = objPlayerCompo.wn();
        defR = objPlayerCompo.wo();
        heroName = objPlayerCompo.heroName;
        lastAdventureDungeon = objPlayerCompo.lastAdventureDungeon;

        gameVersion = Camera.main.GetComponent<Gameplay.s2df_main_cam>().gameVersion;

        isHardcore = objPlayerCompo.isHardcore;
        numDeaths = objPlayerCompo.numDeaths;

        uniqueToken = objPlayerCompo.uniqueToken;
        systemToken = objPlayerCompo.systemToken;

        pu = objPlayerCompo.pu;

        systemDevice = objPlayerCompo.systemDevice;
        systemOS = objPlayerCompo.systemOS;
        bestDungeonTime = objPlayerCompo.bestDungeonTime;
        bestDungeonHit = objPlayerCompo.bestDungeonHit;
    }
}
