/*
 * Shows one line of a fixed tutorial text on a TextMesh and steps to the next line each time
 * AdvanceHint or NextLine is called, wrapping back to the first. The row is chosen by type, and
 * before display the button tokens in the line are replaced with labels from the GUI component on
 * the main camera.
 */
using UnityEngine;

namespace Gameplay
{
    public class TutorialHint : MonoBehaviour
    {
        public int type = 0;
        public bool openDoorOnHit = false;

        public GameObject textMeshObj;

        /// <summary>
        /// One row of lines per type. Rows 1 to 6 begin with a single space, so those hints start
        /// out blank and show text only once they are advanced.
        /// </summary>
        string[][] tMes = new string[][]
        {
            new string[] { "Hit me!\nAttack: [[A]]", "Ouch...", "Go up into\nthe next room!", "Stop hitting me\nplease, it hurts...", "Go up into\nthe next room!", "Will you please\nstop that?", "Go up into\nthe next room!", "There are real enemies\nin the next room.", "Don't you want to\nhit them instead?", "Go up into\nthe next room!", "Okay...", "That's it...", "I give up..." },
            new string[] { " ", "Combo: [[A]] [[A]] [[A]]\n(or press and hold [[A]])", "You can also do\nair combos." , "Normal attacks don't hit\nenemies on the ground.", "You also can't hit enemies\ntoo high in the air." },
            new string[] { " ", "Melee Skill: [[X]]\nRemoves blue shields.", "Every skill has\na cooldown time.", "A lamp below your\nHP bar shows if\nthe skill is ready.", "Basic attacks ([[A]])\nremove green shields." },
            new string[] { " ", "Ranged Skill: [[B]]\nRemoves red shields.", "Special Skill: [[Y]]\nRemoves yellow shields.", "Block: [[RB]]\nBlock enemy attacks." },
            new string[] { " ", "Vases contain Potions.", "Chests contain Coins.", "Crates and Barrels\ndon't contain things." },
            new string[] { " ", "There is a minimap in\nthe upper left corner.", "Want a new item?\nGo up.", "Want to beat the boss?\nGo down." },
            new string[] { " ", "How to compare items?", "<color=#884400ff>Att. Rating</color>\nestimates offensive stats.", "<color=#884400ff>Def. Rating</color>\nestimates defensive stats.", "You can access your\ninventory after a stage." }
        };

        int tMesI = 0;
        TextMesh myTM;

        GUI cam_gui;

        void Awake()
        {
            myTM = textMeshObj.GetComponent<TextMesh>();
            cam_gui = Camera.main.GetComponent<GUI>();

            // Clamps type to the seven rows, so 9 becomes 6 and -2 becomes 0, and later indexing
            // stays in range.
            if (type < 0) { type = 0; }
            if (type >= tMes.Length) { type = tMes.Length - 1; }
        }

        // Use this for initialization
        void Start()
        {
            ShowLine();
        }

        public void AdvanceHint()
        {
            NextLine();
        }
        public void NextLine()
        {
            tMesI++;
            if (tMesI >= tMes[type].Length) { tMesI = 0; }
            ShowLine();
        }

        public void ShowLine()
        {
            string finalBla = tMes[type][tMesI];
            // Each token maps to a fixed label index from 0 to 4. A line with no tokens passes
            // through unchanged.
            finalBla = finalBla.Replace("[[X]]", cam_gui.GetButtonLabel(0));
            finalBla = finalBla.Replace("[[B]]", cam_gui.GetButtonLabel(1));
            finalBla = finalBla.Replace("[[Y]]", cam_gui.GetButtonLabel(2));
            finalBla = finalBla.Replace("[[A]]", cam_gui.GetButtonLabel(3));
            finalBla = finalBla.Replace("[[RB]]", cam_gui.GetButtonLabel(4));
            myTM.text = "<quad material=1 size=15 x=0 y=0 width=0 height=1/>" + finalBla;
        }
    }
}
