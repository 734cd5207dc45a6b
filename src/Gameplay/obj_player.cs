using System.Collections.Generic;
using UnityEngine;

namespace Gameplay
{
    public class obj_player : MonoBehaviour
    {
        public int PLAYER_number;
        public List<int> bestDungeonHit;
        public List<float> bestDungeonTime;
        public int[] blessingAngel;
        public int[] blessingDevil;
        public int classID;
        public Sprite classIcon;
        public int curEXP;
        public Item[] eq_items;
        public int gold;
        public int guiSlotPVP;
        public string heroName;
        public int invSlots;
        public List<List<Item>> inventory;
        public bool isHardcore;
        public int lastAdventureDungeon;
        public int[] levelUpgrades;
        public int numDeaths;
        public PU pu;
        public float statAS;
        public float statBonusDamageReduction;
        public float statCC;
        public float statCDamage;
        public float statCR3;
        public float statCR4;
        public float statCRO;
        public float statDEF;
        public float statDEF_perc;
        public bool statEnduFromBonusEffect;
        public float statGC;
        public float statLAK;
        public float statLAK_perc;
        public float statMS;
        public string systemDevice;
        public string systemOS;
        public int systemToken;
        public int uniqueToken;
        public List<int> tricksterBonus;
        public Sprite weaponIcon;

        public void ClassAttack()
        {
            throw new System.NotImplementedException("issue #7 Combat");
        }

        public void ClassSpecial1()
        {
            throw new System.NotImplementedException("issue #7 Combat");
        }

        public void ClassSpecial2()
        {
            throw new System.NotImplementedException("issue #7 Combat");
        }

        public void ClassSpecial3()
        {
            throw new System.NotImplementedException("issue #7 Combat");
        }

        public void ClassSpecial4()
        {
            throw new System.NotImplementedException("issue #7 Combat");
        }

        public void OnBossRoomEntered()
        {
            throw new System.NotImplementedException("issue #6 Adventure");
        }

        public void OnRoomEntered()
        {
            throw new System.NotImplementedException("issue #6 Adventure");
        }

        public void tickAIPlayer_min(float dt)
        {
            throw new System.NotImplementedException("issue #7 Combat");
        }

        public void updateHealthRegen(float value)
        {
            throw new System.NotImplementedException("issue #7 Combat");
        }

        public float uq()
        {
            throw new System.NotImplementedException("issue #7 Combat");
        }

        public void ut(int skillIndex, obj_shot shot)
        {
            throw new System.NotImplementedException("issue #7 Combat");
        }

        public int va()
        {
            throw new System.NotImplementedException("issue #8 Between fights");
        }

        public int vb()
        {
            throw new System.NotImplementedException("issue #8 Between fights");
        }

        public bool vc()
        {
            throw new System.NotImplementedException("issue #5 Heroes");
        }

        public int vd()
        {
            throw new System.NotImplementedException("issue #8 Between fights");
        }

        public int vf()
        {
            throw new System.NotImplementedException("issue #8 Between fights");
        }

        public bool vg(int link)
        {
            throw new System.NotImplementedException("issue #8 Between fights");
        }

        public int vk()
        {
            throw new System.NotImplementedException("issue #8 Between fights");
        }

        public bool vl()
        {
            throw new System.NotImplementedException("issue #8 Between fights");
        }

        public bool vm(int slot)
        {
            throw new System.NotImplementedException("issue #8 Between fights");
        }

        public bool vn(int a, int b)
        {
            throw new System.NotImplementedException("issue #8 Between fights");
        }

        public float vz(int i)
        {
            throw new System.NotImplementedException("issue #8 Between fights");
        }

        public float wa()
        {
            throw new System.NotImplementedException("issue #8 Between fights");
        }

        public float wb()
        {
            throw new System.NotImplementedException("issue #8 Between fights");
        }

        public float wm(int skillIndex)
        {
            throw new System.NotImplementedException("issue #7 Combat");
        }

        public float wn()
        {
            throw new System.NotImplementedException("issue #5 Heroes");
        }

        public float wo()
        {
            throw new System.NotImplementedException("issue #5 Heroes");
        }

        public Vector2 wp(Item item)
        {
            throw new System.NotImplementedException("issue #8 Between fights");
        }

        public int wr(bool angel)
        {
            throw new System.NotImplementedException("issue #8 Between fights");
        }

        public void ws(bool takeStat, bool angel)
        {
            throw new System.NotImplementedException("issue #8 Between fights");
        }

        public void xa()
        {
            throw new System.NotImplementedException("issue #5 Heroes");
        }

        public void xb()
        {
            throw new System.NotImplementedException("issue #5 Heroes");
        }
    }
}
