/*
 * Serializable item record holding a type, quality, level and upgrade data plus parallel lists of
 * integer values and float multipliers. The parameterless and two-argument constructors fill
 * placeholder lists of a single -1, and GetRealQuality scales the stored quality by the mean of
 * the multipliers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Item
{
    public string name;

    public int type;
    public int quality;


    public int durability;
    public int reqLevel;
    public int upgradeCount;

    public List<int> values;
    public List<float> valueMulti;

    public bool isEpic;

    /// <summary>
    /// Stays -1 unless a constructor or caller assigns it; the long constructor sets prefixID but
    /// never epicBonus.
    /// </summary>
    public int prefixID = -1;
    public int epicBonus = -1;


    public Item(int _type, string _name, int _q, int _d, int _rL, int _uC, List<int> _v, List<float> _vM, int _pID)
    {
        type = _type;
        name = _name;
        quality = _q;
        durability = _d;
        reqLevel = _rL;
        upgradeCount = _uC;
        values = _v;
        valueMulti = _vM;
        prefixID = _pID;
    }

    public Item(int _type, int _q)
    {
        type = _type;
        name = "Gold";
        quality = _q;
        durability = 0;
        reqLevel = 0;
        upgradeCount = 0;
        prefixID = -1;
        // Placeholder one-entry lists, so Count is never zero on items built this way.
        values = new List<int>() { -1 };
        valueMulti = new List<float>() { -1f };
    }

    public Item()
    {
        type = -1;
        name = "[empty]";
        quality = 0;
        durability = 0;
        reqLevel = 0;
        upgradeCount = 0;
        prefixID = -1;
        values = new List<int>() { -1 };
        valueMulti = new List<float>() { -1f };
    }

    public int GetRealQuality()
    {
        // An empty multiplier list leaves quality unscaled.
        if (valueMulti.Count > 0)
        {
            var averageMulti = 0f;

            for (var i = 0; i < valueMulti.Count; i++)
                averageMulti += valueMulti[i];

            averageMulti /= valueMulti.Count;

            // Mean multiplier times quality, truncated toward zero: quality 100 with multipliers
            // [1.2, 0.8] gives 100, and quality 10 with [0.55] gives 5.
            return (int)(quality * averageMulti);
        }

        return quality;
    }
}
