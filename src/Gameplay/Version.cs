/*
 * Holds the roster, text and dungeon data that a Unity scene reads at run time, along with the
 * menu handlers that act on it. It covers the hero classes and champions with their unlock scores
 * and resource paths, the main-menu and game-cleared texts, the version string, and a fixed table
 * of dungeons. Each dungeon has three stages, except the closing entry, which has none. Awake
 * fills the rosters and texts from the GUI and s2df_main_cam components on the main camera, and
 * Start can then let the GUI replace the color tags. The dungeon helpers resolve the current
 * dungeon and stage from s2df_main_cam's atDungeon and atDungeonStage, falling back to index 0.
 * From that stage they derive enemy pools, enemy levels, loot values and reward thresholds.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Gameplay
{
	public partial class Version : MonoBehaviour
	{
		/// <summary>
		/// Link index of the versus entry on the main menu, checked by HandleMenuSelection. Awake
		/// always overwrites this and the next two fields (1, 2, 3), so any serialized value is
		/// replaced at startup.
		/// </summary>
		[HideInInspector] public int indexPVP;
		[HideInInspector] public int indexOptions;
		[HideInInspector] public int indexCredits;

		/// <summary>
		/// Menu and state controller; every menu handler here works through it.
		/// </summary>
		private GUI sci;
		/// <summary>
		/// Source of systemID, the version fields, gameValues and the current dungeon and stage
		/// indices.
		/// </summary>
		private s2df_main_cam sop;


		private void Awake()
		{
			// Awake needs Camera.main to carry both components; every later method that touches
			// sci or sop depends on these lookups.
			sci = Camera.main.GetComponent<GUI>();
			sop = Camera.main.GetComponent<s2df_main_cam>();

			indexPVP = 1;
			indexOptions = 2;
			indexCredits = 3;

			// A later assignment in GetVersionText may replace this label.
			versionMain = "Full Game (PC)";


			// Game-cleared screen text handed out unchanged by GetGameClearedText. Its color tags
			// are literals, so the tag swap in Start does not alter it. The final line carries a
			// Credits link in the same double-bracket form the main menu uses.
			versionText = "<-  Game Cleared  ->";
			versionText += "\n\n<color=#009900ff>Congratulations,";
			versionText += "\nyou beat";
			versionText += "\nLegends of Pixelia";
			versionText += "\nin</color> <color=#884400ff>Game+ Mode</color>";
			versionText += "\n\nWhat's Next?";
			versionText += "\nYou could train PvP,";
			versionText += "\nplay one of the other";
			versionText += "\nhero classes or check";
			versionText += "\nout the credits.";
			versionText += "\n\n[ [[Credits]] ]\n";


			// The position in this list is the class index shared by sciScore, sciRes and the
			// branches of GetClassDescription, so all four must stay in the same order. Clearing
			// first keeps a single copy if Awake runs again.
			sciHeroes.Clear();
			sciHeroes.Add("Knight");
			sciHeroes.Add("Barbarian");
			sciHeroes.Add("Paladin");
			sciHeroes.Add("Sentinel");

			sciHeroes.Add("Archer");
			sciHeroes.Add("Vamp Hunter");
			sciHeroes.Add("Mage");


			// Unlock score per class, parallel to sciHeroes. PurchaseStoreItem blocks a class
			// whose score is greater than gameValues[0]. The -1 entries pass whenever that value
			// is zero or more; Archer (index 4) needs at least 4.
			sciScore.Clear();
			sciScore.Add(-1);
			sciScore.Add(-1);
			sciScore.Add(-1);
			sciScore.Add(3);

			sciScore.Add(4);
			sciScore.Add(5);
			sciScore.Add(6);


			// Dictionary.Add throws on a key that is already present, so this Clear is what lets
			// Awake refill the table safely. The keys match sciHeroes positions 0–6.
			sciRes.Clear();
			sciRes.Add(0, "Heroes/Knight");
			sciRes.Add(1, "Heroes/Barbarian");
			sciRes.Add(2, "Heroes/Paladin");
			sciRes.Add(3, "Heroes/Sentinel");

			sciRes.Add(4, "Heroes/Archer");
			sciRes.Add(5, "Heroes/Vamp_Hunter");
			sciRes.Add(6, "Heroes/Mage");


			// Fourteen champion names; the index into this list is the key used by sciScoreC and
			// sciResC.
			sciChampion.Clear();
			sciChampion.Add("Artus");
			sciChampion.Add("Skelord");
			sciChampion.Add("Thora");
			sciChampion.Add("Da'Babo");

			sciChampion.Add("Darius");
			sciChampion.Add("Avelane");
			sciChampion.Add("Keira");
			sciChampion.Add("Gernot");

			sciChampion.Add("Ervynn");
			sciChampion.Add("Talos");
			sciChampion.Add("Somin");
			sciChampion.Add("Ramia");

			sciChampion.Add("Orco");
			sciChampion.Add("Xivi");


			// Unlock score per champion, parallel to sciChampion. From index 6 onward, consecutive
			// pairs share a score (3, 3, 4, 4, 5, 5, 6, 6).
			sciScoreC.Clear();
			sciScoreC.Add(-1);
			sciScoreC.Add(-1);
			sciScoreC.Add(-1);
			sciScoreC.Add(-1);

			sciScoreC.Add(-1);
			sciScoreC.Add(-1);
			sciScoreC.Add(3);
			sciScoreC.Add(3);

			sciScoreC.Add(4);
			sciScoreC.Add(4);
			sciScoreC.Add(5);
			sciScoreC.Add(5);

			sciScoreC.Add(6);
			sciScoreC.Add(6);


			// Keys 0–13 line up with sciChampion positions. Each path embeds its own index as a
			// prefix.
			sciResC.Clear();
			sciResC.Add(0, "Champions/0_Artus");
			sciResC.Add(1, "Champions/1_Skelord");
			sciResC.Add(2, "Champions/2_Thora");
			sciResC.Add(3, "Champions/3_Da'Babo");

			sciResC.Add(4, "Champions/4_Darius");
			sciResC.Add(5, "Champions/5_Avelane");
			sciResC.Add(6, "Champions/6_Keira");
			sciResC.Add(7, "Champions/7_Gernot");

			sciResC.Add(8, "Champions/8_Ervynn");
			sciResC.Add(9, "Champions/9_Talos");
			sciResC.Add(10, "Champions/10_Somin");
			sciResC.Add(11, "Champions/11_Ramia");

			sciResC.Add(12, "Champions/12_Orco");
			sciResC.Add(13, "Champions/13_Xixi");
		}


		/// <summary>
		/// Runs after Awake, so sop and sci are already set here.
		/// </summary>
		private void Start()
		{
			// The color fields are passed by ref so the GUI can overwrite them. Every string built
			// from them afterwards, such as the version label and class descriptions, uses the
			// replaced tags.
			if (sop.systemID == 1)
				sci.SetColorTags(ref color9, ref color10, ref color2, ref color1, ref color4, ref color5, ref color6, ref color7, ref color8);
		}


		/// <summary>
		/// Builds the colored version label. For example, gameVersion 123 with no suffix gives
		/// color9 + "Version 1.23&lt;/color&gt;".
		/// </summary>
		public string GetVersionText()
		{
			string versionStr = GetVersionNumber();

			if (sop.systemID == 1)
				versionMain = "Full Game (XPlay)";

			return color9+"Version " + versionStr + "</color>";
		}


		/// <summary>
		/// Turns the integer gameVersion into a two-decimal string: 123 becomes 1.23, formatted
		/// with the pattern "0.00". A non-empty versionSuffix is appended after one space.
		/// </summary>
		public string GetVersionNumber()
		{
			// Re-fetches the camera component when sop is still unset, so this method also works
			// if it is called before Awake has assigned sop.
			if (sop == null)
				sop = Camera.main.GetComponent<s2df_main_cam>();

			string versionStr = GameHelpers.FormatFloat(sop.gameVersion / 100.0f, "0.00");

			// An empty or null suffix returns the bare number, with no trailing space.
			if (string.IsNullOrEmpty(sop.versionSuffix))
				return versionStr;

			return versionStr + " " + sop.versionSuffix;
		}


		/// <summary>
		/// Returns the stored list itself, not a copy, so any change a caller makes alters the
		/// roster for every later reader; the same holds for the other list getters.
		/// </summary>
		public List<string> GetClassNames()
		{
			return sciHeroes;
		}

		public List<int> GetClassUnlocks()
		{
			return sciScore;
		}

		/// <summary>
		/// An index with no entry, such as -1 or 7, falls back to the first hero's path instead of
		/// throwing.
		/// </summary>
		public string GetClassSpritePath(int i)
		{
			if (!sciRes.ContainsKey(i))
				return "Heroes/Knight";

			return sciRes[i];
		}

		/// <summary>
		/// Builds the tooltip for class atInx. HS[subInx] supplies the labels shown before each of
		/// the three skills, so it must have at least three entries. color7 opens the headline and
		/// skTXT closes it.
		/// </summary>
		public string GetClassDescription(int atInx, int subInx, string[][] HS)
		{
			string textStr = "";

			// Branches 1–6 follow the order of sciHeroes. Any other value, including 0 and
			// out-of-range indices, reaches the final else block.
			if (atInx == 1)
			{
				textStr += color7 + "Powerful fighter" + skTXT + "\nStrong skills ";
				textStr += "\nSlow attacks";
				textStr += "\n\n" + HS[subInx][0] + ": Shockwave";
				textStr += "\nhit ground, high air";
				textStr += "\n\n" + HS[subInx][1] + ": Throw Axe";
				textStr += "\nrange, single hit";
				textStr += "\n\n" + HS[subInx][2] + ": Whirlwind";
				textStr += "\ncontrol, aoe, endu";
			}
			else if (atInx == 2)
			{
				textStr += color7 + "Blessed fighter" + skTXT + "\nRanged magic ";
				textStr += "\nCrowd control";
				textStr += "\n\n" + HS[subInx][0] + ": Force Nova";
				textStr += "\nmelee, aoe, endu";
				textStr += "\n\n" + HS[subInx][1] + ": Spirit";
				textStr += "\nhigh range, air";
				textStr += "\n\n" + HS[subInx][2] + ": Holy Cross";
				textStr += "\nslow, aoe, push";
			}
			else if (atInx == 3)
			{
				textStr += color7 + "Spear fighter" + skTXT + "\nBreak enemy shots ";
				textStr += "\nJump around";
				textStr += "\n\n" + HS[subInx][0] + ": Breaker";
				textStr += "\nmelee, break shots";
				textStr += "\n\n" + HS[subInx][1] + ": Throw Spear";
				textStr += "\nmed. range, gravity";
				textStr += "\n\n" + HS[subInx][2] + ": Dragon Jump";
				textStr += "\nmove, endu, hit ground";
			}
			else if (atInx == 4)
			{
				textStr += color7 + "Ranged fighter" + skTXT + "\nHigh range ";
				textStr += "\nLots of shots";
				textStr += "\n\n" + HS[subInx][0] + ": Piercing Blow";
				textStr += "\nfast, medium range, air";
				textStr += "\n\n" + HS[subInx][1] + ": Mighty Arrow";
				textStr += "\nrange, single hit, push";
				textStr += "\n\n" + HS[subInx][2] + ": Multishot";
				textStr += "\nrange, five shots";
			}
			else if (atInx == 5)
			{
				textStr += color7 + "Classic fighter" + skTXT + "\nFlinch combos";
				textStr += "\nMultihit skills";
				textStr += "\n\n" + HS[subInx][0] + ": Napalm";
				textStr += "\nmedium range, push";
				textStr += "\n\n" + HS[subInx][1] + ": Boomerang";
				textStr += "\nmedium range, returns";
				textStr += "\n\n" + HS[subInx][2] + ": Orbit Shield";
				textStr += "\n3 orbiting shots, block";
			}
			else if (atInx == 6)
			{
				textStr += color7 + "Magic fighter" + skTXT + "\nHigh damage";
				textStr += "\nArea spells";
				textStr += "\n\n" + HS[subInx][0] + ": Snake Bolt";
				textStr += "\nmedium range, splits";
				textStr += "\n\n" + HS[subInx][1] + ": Fire Ball";
				textStr += "\nhigh range, explodes";
				textStr += "\n\n" + HS[subInx][2] + ": Comet Rain";
				textStr += "\nlots of small meteors";
			}
			else
			{
				// Default block, reached for index 0 and for every unmatched index.
				textStr += color7 + "Noble fighter" + skTXT + "\nFast attacks ";
				textStr += "\nEasy combos";
				textStr += "\n\n" + HS[subInx][0] + ": Sky Slash";
				textStr += "\nmelee, high air";
				textStr += "\n\n" + HS[subInx][1] + ": Sword Blast";
				textStr += "\nshort range, push";
				textStr += "\n\n" + HS[subInx][2] + ": Shield Dash";
				textStr += "\nfast move, invi";
			}

			return textStr;
		}

		/// <summary>
		/// Valid indices run from 0 to sciHeroes.Count - 1, which is 0–6 with the roster from
		/// Awake.
		/// </summary>
		public bool IsClassIndexValid(int inx)
		{
			if (inx < 0 || inx >= sciHeroes.Count)
				return false;

			return true;
		}

		public List<string> GetChampionNames()
		{
			return sciChampion;
		}

		public List<int> GetChampionUnlocks()
		{
			return sciScoreC;
		}

		/// <summary>
		/// An unknown key falls back to the first champion's path.
		/// </summary>
		public string GetChampionSpritePath(int i)
		{
			if (!sciResC.ContainsKey(i))
				return "Champions/0_Artus";

			return sciResC[i];
		}

		/// <summary>
		/// Returns a single page holding a single string, wrapped in the list-of-lists shape the
		/// caller expects.
		/// </summary>
		public List<List<string>> GetMenuPages(int n)
		{
			List<List<string>> texts = new List<List<string>>();
			List<string> prs = new List<string>();


			// The leading newlines push the menu title down the screen before the first entry.
			string titleStr = "\n\n\n\n\n\n\n\n\n\n\n\n\n\n\n";
			titleStr += "- Main Menu -\n\n";
			// The bracketed entries are ordered adventure, versus, options, credits, quit. This
			// lines up with HandleMenuSelection treating link 0 as adventure, indexPVP,
			// indexOptions and indexCredits as 1–3, and any other index as quit.
			titleStr += "[ [[Play Adventure]] ]\n";
			titleStr += "[ [[Play Versus]] ]";
			titleStr += "\n\n[ [[Options]] ]\n";
			titleStr += "[ [[Credits]] ]\n";
			titleStr += "\n[ [[Quit Game]] ]\n";
			prs.Add(titleStr);


			texts.Add(prs);
			return texts;
		}

		/// <summary>
		/// Handles a confirm on the purchase screen of slot x. Link 0 opens the chosen class, and
		/// any other link goes back.
		/// </summary>
		public void PurchaseStoreItem(int x)
		{
			if (sci.GetSelectedLinkIndex(x) == 0)
			{
				// ct is the class index stored in the slot's content and is used as a position in
				// sciScore.
				int ct = sci.atContent[x].cev;

				// Indices beyond sciScore skip the unlock check. For example, ct 4 needs a score
				// of 4: with gameValues[0] at 3 the error is shown, and at 4 it proceeds.
				if (ct < sciScore.Count && sciScore[ct] > sop.gameValues[0])
				{
					sci.ShowError(x, "Unlock first!");
					return;
				}

				// The slot's store numbers are reset to exactly [class index, 0] before the state
				// change, so state 10 starts from a known pair.
				sci.storeNumbers[x].Clear();
				sci.storeNumbers[x].Add(ct);
				sci.storeNumbers[x].Add(0);
				sci.ChangeState(x, 10);

				return;
			}

			sci.GoBack(x);
		}

		/// <summary>
		/// Dispatches a main-menu choice made in slot x. Only the adventure entry acts from any
		/// slot. Versus, options, credits and every unmatched index (quit) act only when x is the
		/// active player.
		/// </summary>
		public void HandleMenuSelection(int x)
		{
			int hS = sci.GetSelectedLinkIndex(x);

			if (hS == 0)
			{
				// Adventure switches all four slots at once: the active player's slot goes to
				// state 9 and every other slot goes to state 0.
				for (int i = 0; i < 4; i++)
				{
					if (i == sci.acPlayer)
						sci.ChangeState(i, 9);
					else
						sci.ChangeState(i, 0);
				}
			}
			else if (hS == indexPVP)
			{
				if (x == sci.acPlayer)
					sci.ChangeState(x, 15);
			}
			else if (hS == indexOptions)
			{
				if (x == sci.acPlayer)
					sci.ChangeState(x, 19);
			}
			else if (hS == indexCredits)
			{
				if (x == sci.acPlayer)
					sci.ChangeState(x, 35);
			}
			else if (x == sci.acPlayer)
				sci.QuitGame(x);
		}


		/// <summary>
		/// Returns the text assembled in Awake.
		/// </summary>
		public string GetGameClearedText()
		{
			return versionText;
		}

		/// <summary>
		/// Moves all four slots into state 35, the same state the credits entry leads to.
		/// </summary>
		public void ResetAllSlots()
		{
			for (int i = 0; i < 4; i++)
				sci.ChangeState(i, 35);
		}

		/// <summary>
		/// atInx 1 and 2 return the stage's subTypesA and subTypesB arrays directly. Any other
		/// value picks from subTypes.
		/// </summary>
		public string[] GetEnemyPool(int atInx)
		{
			int baboI = GetCurrentDungeonIndex();
			int stageI = GetCurrentStageIndex(baboI);

			if (atInx == 1)
				return dungeons[baboI].Level[stageI].subTypesA;
			if (atInx == 2)
				return dungeons[baboI].Level[stageI].subTypesB;

			string[] typesA = dungeons[baboI].Level[stageI].subTypes;

			// At most two regular enemy types are drawn.
			int amnt = 2;

			// With two or fewer types, the stage's own array is returned, not a copy.
			if (typesA.Length <= amnt)
				return typesA;

			string[] typesB = new string[amnt];

			// The integer Random.Range excludes its upper bound, so ra falls in 0..Length-1.
			int ra = Random.Range(0, typesA.Length);

			typesB[0] = typesA[ra];
			// Adding an offset from 1 to Length-1 and wrapping means the second pick never equals
			// the first. For example, with Length 4, ra 3 and offset 2, the result is (3 + 2) % 4
			// = 1.
			typesB[1] = typesA[(ra + Random.Range(1, typesA.Length)) % typesA.Length];

			return typesB;
		}

		/// <summary>
		/// Returns the current dungeon's three colors in the order colorA, colorB, colorC.
		/// </summary>
		public Color[] GetDungeonColors()
		{
			int baboI = GetCurrentDungeonIndex();

			return new Color[] { dungeons[baboI].colorA, dungeons[baboI].colorB, dungeons[baboI].colorC };
		}

		/// <summary>
		/// Rolls an enemy level around the stage's energyAmount. The lower bound is 90–100% of the
		/// base, rounded, minus 0 or 1. The upper bound is 100–110% of the base, rounded, plus 0 or
		/// 1. Both bounds are held at 9 or higher.
		/// </summary>
		public int RollEnemyLevel()
		{
			int baboI = GetCurrentDungeonIndex();
			int stageI = GetCurrentStageIndex(baboI);
			int baseA = dungeons[baboI].Level[stageI].energyAmount;

			// The float overload of Random.Range includes both ends. With a base of 10, ranF falls
			// in 9..10 and ranG in 10..11.
			float ranF = baseA * Random.Range(0.9f, 1.0f);
			float ranG = baseA * Random.Range(1.0f, 1.1f);

			// Continuing that example, ranX ends in 8..10 and ranY in 10..12. Mathf.Round sends
			// exact halves to the even number.
			int ranX = (int)Mathf.Round(ranF) - Random.Range(0, 2);
			int ranY = (int)Mathf.Round(ranG) + Random.Range(0, 2);

			// A floor of 9 on both bounds keeps the lowest possible level at 9, even for small
			// bases. With a base of 10, a ranX of 8 becomes 9.
			if (ranX < 9)
				ranX = 9;
			if (ranY < 9)
				ranY = 9;

			// The + 1 makes ranY itself a possible result, because the integer Random.Range
			// excludes its upper bound.
			return Random.Range(ranX, ranY + 1);
		}

		/// <summary>
		/// True on the final stage of the current dungeon. With three stages, only stage index 2
		/// qualifies. A clamped index of 0 counts as the first stage.
		/// </summary>
		public bool IsLastStage()
		{
			int baboI = GetCurrentDungeonIndex();
			int stageI = GetCurrentStageIndex(baboI);
			int maxS = dungeons[baboI].Level.Length;

			if (stageI >= maxS - 1)
				return true;

			return false;
		}

		/// <summary>
		/// Returns {hpInt, hpBonus, pw}, chosen by the stage's ratio from 1 to 10. Any other ratio
		/// returns {0, 0, 0}.
		/// </summary>
		public int[] RollLootRange()
		{
			int baboI = GetCurrentDungeonIndex();
			int stageI = GetCurrentStageIndex(baboI);
			int ratio = dungeons[baboI].Level[stageI].ratio;
			int hpInt = 0;
			int hpBonus = 0;
			int pw = 0;

			if (ratio == 1)
			{
				// Integer ranges exclude the upper bound. Ratio 1 gives 0 or 1, and ratio 6 gives
				// 1 to 5.
				hpInt = Random.Range(0, 2);
				hpBonus = 3;
				pw = 5;
			}
			else if (ratio == 2)
			{
				hpInt = Random.Range(0, 3);
				hpBonus = 3;
				pw = 6;
			}
			else if (ratio == 3)
			{
				hpInt = Random.Range(0, 4);
				hpBonus = 4;
				pw = 7;
			}
			else if (ratio == 4)
			{
				hpInt = Random.Range(0, 5);
				hpBonus = 4;
				pw = 8;
			}
			else if (ratio == 5)
			{
				hpInt = Random.Range(0, 6);
				hpBonus = 5;
				pw = 9;
			}
			else if (ratio == 6)
			{
				hpInt = Random.Range(1, 6);
				hpBonus = 6;
				pw = 9;
			}
			else if (ratio == 7)
			{
				hpInt = Random.Range(2, 6);
				hpBonus = 7;
				pw = 9;
			}
			else if (ratio == 8)
			{
				hpInt = Random.Range(3, 7);
				hpBonus = 7;
				pw = 9;
			}
			else if (ratio == 9)
			{
				hpInt = Random.Range(4, 7);
				hpBonus = 7;
				pw = 9;
			}
			else if (ratio == 10)
			{
				hpInt = Random.Range(5, 8);
				hpBonus = 7;
				pw = 9;
			}

			return new int[] { hpInt, hpBonus, pw };
		}

		/// <summary>
		/// Returns {runes, basic, basic+common, basic+common+rares}, a rune count followed by
		/// rising cutoffs on a 0–100 scale. Without the floor on basic, the gap from the last
		/// cutoff up to 100 equals crits.
		/// </summary>
		public int[] GetStageRewardRanges()
		{
			int baboI = GetCurrentDungeonIndex();
			int stageI = GetCurrentStageIndex(baboI);
			// An extraRatio of 0 or below keeps the defaults: common 10, rares 0, crits 0. That
			// gives basic 90 and returns {0, 90, 100, 100}.
			int sRatio = dungeons[baboI].Level[stageI].extraRatio;
			int runes = 0;
			int common = 10;
			int rares = 0;
			int crits = 0;

			// For example, ratio 3 gives common 40, rares 12 and crits 3, so basic is 45 and the
			// result is {0, 45, 85, 97}.
			if (sRatio == 1)
			{
				common = 20;
				rares = 5;
				crits = 0;
			}
			else if (sRatio == 2)
			{
				common = 30;
				rares = 8;
				crits = 2;
			}
			else if (sRatio == 3)
			{
				common = 40;
				rares = 12;
				crits = 3;
			}
			else if (sRatio == 4)
			{
				common = 50;
				rares = 16;
				crits = 4;
			}
			else if (sRatio >= 5)
			{
				common = 60;
				rares = 20;
				crits = 5;
			}

			// Ratios 6–10 keep the ratio-5 shares from the >= 5 branch and only add runes. For
			// example, ratio 8 returns {6, 15, 75, 95}.
			if (sRatio == 6) // more runes
				runes = 2;
			else if (sRatio == 7)
				runes = 4;
			else if (sRatio == 8)
				runes = 6;
			else if (sRatio == 9)
				runes = 8;
			else if (sRatio == 10)
				runes = 10;


			// The remainder after the other three shares becomes the basic share.
			int basic = 100 - crits - rares - common;

			// Keeps basic at 5 or more, so the first cutoff never falls below 5.
			if (basic < 5) // cap
				basic = 5;

			return new int[] { runes, basic, basic + common, basic + common + rares };
		}

		/// <summary>
		/// Any out-of-range atDungeon resets to 0, not to the nearest valid index. For example, 20
		/// with 15 dungeons becomes 0.
		/// </summary>
		public int GetCurrentDungeonIndex()
		{
			int baboI = sop.atDungeon;

			if (baboI < 0 || baboI >= dungeons.Length)
				baboI = 0;

			return baboI;
		}

		/// <summary>
		/// Same rule for the stage: an index outside the dungeon's Level array becomes 0.
		/// </summary>
		public int GetCurrentStageIndex(int baboI)
		{
			int stageI = sop.atDungeonStage;

			if (stageI < 0 || stageI >= dungeons[baboI].Level.Length)
				stageI = 0;

			return stageI;
		}


		/// <summary>
		/// Color tag strings that prefix text in this class. Start may replace them through the
		/// GUI's SetColorTags.
		/// </summary>
		private string color1 = "<color=#888800ff>";
		private string color2 = "<color=#091020ff>";
		private string color3 = "</color>";
		private string color4 = "<color=#884400ff>";
		private string color5 = "<color=#009900ff>";
		private string color6 = "<color=#990000ff>";
		private string color7 = "<color=#b3881bff>";
		private string color8 = "<color=#1a4d80ff>";
		private string color9 = "<color=#151515ff>";
		private string color10 = "<color=#080808ff>";
		/// <summary>
		/// Closing tag that ends the color7 headline in GetClassDescription.
		/// </summary>
		private string skTXT = "</color>";
		/// <summary>
		/// Placeholder labels that Awake replaces.
		/// </summary>
		private string versionMain = "(Version)";
		private string versionText = "(Text)";


		/// <summary>
		/// Hero roster, unlock scores and sprite paths, kept parallel by index.
		/// </summary>
		private List<string> sciHeroes = new List<string>();
		private List<int> sciScore = new List<int>();
		private Dictionary<int, string> sciRes = new Dictionary<int, string>();


		/// <summary>
		/// Champion roster, unlock scores and sprite paths, kept parallel by index.
		/// </summary>
		private List<string> sciChampion = new List<string>();
		private List<int> sciScoreC = new List<int>();
		private Dictionary<int, string> sciResC = new Dictionary<int, string>();


		/// <summary>
		/// Fifteen entries. Each of the first fourteen has a name, a description, three stages,
		/// three colors, four integers, two floats and a final integer. Each stage has three
		/// enemy-name arrays and three integers, which feed subTypes, subTypesA, subTypesB,
		/// energyAmount, ratio and extraRatio. The last entry has an empty name and no stages. The
		/// helpers above reach this table only through GetCurrentDungeonIndex and
		/// GetCurrentStageIndex.
		/// </summary>
		public Dungeon[] dungeons = new Dungeon[]
		{
			new Dungeon
			(
				"The Crypt",
				"A forgotten crypt\nfull of undeads.",
				new Stage[]
				{
					new Stage
					(
						new string[] {"Headless0", "Ghost0", "Spider1", "SkeleArcher0"},
						new string[] { "_Boss_Headless1" },
						new string[] { "Headless0", "Headless0" },
						9,
						3,
						3
					),

					new Stage
					(
						new string[] {"Skeleton0", "Headless0", "Headless1", "Ghost0", "SkeleArcher0"},
						new string[] { "_Boss_Ghost1" },
						new string[] { "Ghost0", "Ghost0" },
						10,
						5,
						5
					),

					new Stage
					(
						new string[] {"Skeleton0", "Skeleton1", "Headless1", "Ghost0", "Ghost1", "Spider1", "SkeleArcher1"},
						new string[] { "_Boss_Codon0" },
						new string[] { "Skeleton0", "Skeleton0" },
						16,
						8,
						3
					)
				},
				new Color(155/255.0f, 156/255.0f, 204/255.0f, 1.0f),
				new Color(1.0f, 235/255.0f, 102/255.0f, 1.0f),
				new Color(218/255.0f, 218/255.0f, 1.0f, 1.0f),
				1, 1, 0, 0,
				47.0f, 1.0f, 3
			),

			new Dungeon
			(
				"Winged Cave",
				"Lots of flying\nenemies here.",
				new Stage[]
				{
					new Stage
					(
						new string[] {"Bat0", "Wyrm0", "Spider0"},
						new string[] { "_Boss_Bat1" },
						new string[] { "Bat0", "Bat0", "Bat0" },
						12,
						5,
						3
					),

					new Stage
					(
						new string[] {"Bat0", "Bat1", "Wyrm0", "SpearWyrm0"},
						new string[] { "_Boss_Wyrm1", "_Boss_SpearWyrm1" },
						new string[0],
						13,
						7,
						5
					),

					new Stage
					(
						new string[] {"Bat0", "Bat1", "Wyrm0", "SpearWyrm0", "Wyrm1", "SpearWyrm1", "Spider0"},
						new string[] { "_Boss_WindEle0" },
						new string[] { "Spider0", "Spider0" },
						17,
						10,
						1
					)
				},
				new Color(128/255.0f, 143/255.0f, 122/255.0f, 1.0f),
				new Color(1.0f, 182/255.0f, 102/255.0f, 1.0f),
				new Color(1.0f, 246/255.0f, 184/255.0f, 1.0f),
				4, 1, 2, 1,
				50.0f, 1.0f, 4
			),

			new Dungeon
			(
				"Frozen Temple",
				"It's cold here,\nbring a sweater!",
				new Stage[]
				{
					new Stage
					(
						new string[] {"Blob0", "SkeleMage0", "Turtle0", "Yeti0", "SkeleArcher1"},
						new string[] { "_Boss_Pengu0" },
						new string[] { "Yeti0", "Yeti0" },
						13,
						3,
						3
					),

					new Stage
					(
						new string[] {"Pengu0", "Blob0", "SkeleMage1", "Turtle0", "Turtle1", "Yeti0", "Yeti1"},
						new string[] { "_Boss_Blob0", "_Boss_Blob1" },
						new string[0],
						14,
						5,
						4
					),

					new Stage
					(
						new string[] {"Pengu0", "Pengu1", "Blob1", "SkeleMage0", "SkeleMage1", "Turtle1", "Yeti1", "Skeleton1", "SpearWyrm0"},
						new string[0],
						new string[] { "_Boss_Altar" },
						18,
						2,
						7
					)
				},
				new Color(185/255.0f, 1.0f, 1.0f, 1.0f),
				new Color(48/255.0f, 174/255.0f, 1.0f, 1.0f),
				new Color(218/255.0f, 218/255.0f, 1.0f, 1.0f),
				8, 2, 1, 3,
				38.0f, 1.0f, 5
			),

			new Dungeon
			(
				"Gaia Tree",
				"A tree as a dungeon?\nI hope the torches\ninside don't burn\nthat thing down.",
				new Stage[]
				{
					new Stage
					(
						new string[] {"PlantFighter0", "OrcWarrior0", "OrcMage0", "Spider1p"},
						new string[] { "_Boss_PlantMage0" },
						new string[] { "PlantFighter0", "PlantFighter0" },
						14,
						3,
						2
					),

					new Stage
					(
						new string[] {"PlantMage0", "PlantFighter0", "PlantMage1", "PlantFighter1", "Wolf0", "OrcWarrior1", "OrcMage1", "Ghost1p"},
						new string[] { "_Boss_Wolf0" },
						new string[] { "_Ads_Wolf1", "_Ads_Wolf1", "_Ads_Wolf1", "_Ads_Wolf1", "_Ads_Wolf1" },
						15,
						4,
						5
					),

					new Stage
					(
						new string[] {"PlantMage0", "PlantFighter0", "PlantMage1", "PlantFighter1", "Wolf0", "Wolf1", "OrcWarrior0", "OrcMage0", "OrcWarrior1", "OrcMage1"},
						new string[] { "_Boss_Ostrich0" },
						new string[0],
						19,
						6,
						4
					)
				},
				new Color(238/255.0f, 119/255.0f, 0.0f, 1.0f),
				new Color(213/255.0f, 1.0f, 54/255.0f, 1.0f),
				new Color(233/255.0f, 1.0f, 175/255.0f, 1.0f),
				14, 2, 2, 4,
				45.0f, 0.9f, 6
			),

			new Dungeon
			(
				"Flying Castle",
				"Fly, Robin, Fly...",
				new Stage[]
				{
					new Stage
					(
						new string[] {"SkyfolkPaladin0", "SkyfolkSentinel0", "Turtle0p", "Eye0"},
						new string[] { "_Boss_SkyfolkSummoner0" },
						new string[] { "Avatar0", "Avatar0", "Avatar0" },
						15,
						8,
						2
					),

					new Stage
					(
						new string[] {"Cloud0", "SkyfolkPaladin0", "SkyfolkPaladin1", "SkyfolkSentinel0", "SkyfolkSentinel1", "SkyfolkSummoner0"},
						new string[] { "_Boss_SkyfolkSentinel0" },
						new string[] { "Cloud1", "Cloud1" },
						16,
						9,
						1
					),

					new Stage
					(
						new string[] {"Cloud0", "Cloud1", "SkyfolkPaladin1", "SkyfolkSentinel1", "SkyfolkSummoner0", "SkyfolkSummoner1", "Eye0", "Eye1"},
						new string[] { "_Boss_SkyfolkWatcher0" },
						new string[] { "Eye0", "Eye0" },
						20,
						10,
						1
					)
				},
				new Color(1.0f, 225/255.0f, 105/255.0f, 1.0f),
				new Color(241/255.0f, 223/255.0f, 1.0f, 1.0f),
				new Color(1.0f, 1.0f, 1.0f, 1.0f),
				21, 3, 3, 5,
				45.0f, 1.0f, 7
			),

			new Dungeon
			(
				"Hell",
				"Finally a warm place.",
				new Stage[]
				{
					new Stage
					(
						new string[] {"SpearWyrm1p", "DemonSpear0", "Flame0", "PlantFighter1", "DemonRanger0"},
						new string[] { "_Boss_DemonSword0" },
						new string[] { "SpearWyrm1p", "Wyrm1p" },
						16,
						5,
						3
					),

					new Stage
					(
						new string[] {"SpearWyrm1p", "DemonSpear1", "Bat0p", "Flame1", "DemonSword0", "Wyrm1p", "Wolf1", "DemonRanger1"},
						new string[] { "_Boss_OrcWarrior" },
						new string[] { "Flame0", "Flame1" },
						17,
						4,
						5
					),

					new Stage
					(
						new string[] {"DemonSpear1", "Flame1", "DemonSword0", "DemonSword1", "PlantMage1", "OrcMage1", "DemonSpear0", "Flame0", "DemonRanger0", "DemonRanger1"},
						new string[] { "_Boss_Devil0" },
						new string[0],
						21,
						6,
						4
					)
				},
				new Color(1.0f, 150/255.0f, 100/255.0f, 1.0f),
				new Color(1.0f, 0.0f, 0.0f, 1.0f),
				new Color(1.0f, 180/255.0f, 145/255.0f, 1.0f),
				30, 3, 4, 6,
				45.0f, 1.0f, 8
			),

			new Dungeon
			(
				"The Void",
				"Spacy!",
				new Stage[]
				{
					new Stage
					(
						new string[] {"Codon0", "WindEle0", "Pengu0p", "Cloud0"},
						new string[] { "_Boss_Spider" },
						new string[0],
						17,
						0,
						1
					),

					new Stage
					(
						new string[] {"Wyrm0p", "Spider0p", "Frolic0", "Garlic0", "Ostrich0"},
						new string[] { "_Boss_Eye" },
						new string[0],
						18,
						0,
						1
					),

					new Stage
					(
						new string[] {"Motown0", "SkyfolkWatcher0", "Devil0", "OrcWarrior1", "Yeti0p"},
						new string[0],
						new string[] { "_Rune_Air", "_Rune_Earth", "_Rune_Fire", "_Rune_Water" },
						22,
						0,
						1
					)
				},
				new Color(0.0f, 70/255.0f, 70/255.0f, 1.0f),
				new Color(0.0f, 1.0f, 1.0f, 1.0f),
				new Color(1.0f, 1.0f, 1.0f, 1.0f),
				39, 3, 5, 7,
				60.0f, 1.0f, 9
			),

			new Dungeon
			(
				"Mausoleum",
				"<color=#009900ff>Congratulations,\nyou beat\nLegends of Pixelia!</color>\n\nThe <color=#884400ff>Game+ Mode</color>\nstarts here.\nGood luck!",
				new Stage[]
				{
					new Stage
					(
						new string[] {"Headless0p", "Ghost0p", "Spider1p", "SkeleMage0", "SkeleMage1", "SkeleArcher0p", "SkeleArcher1"},
						new string[] { "_Boss_Headless1p" },
						new string[0],
						18,
						3,
						3
					),

					new Stage
					(
						new string[] {"Skeleton0p", "Skeleton1", "Headless0p", "Headless1p", "Ghost0p", "SkeleMage0", "SkeleArcher0p", "SkeleArcher1"},
						new string[] { "_Boss_Ghost_A", "_Boss_Ghost_B", "_Boss_Ghost_C" },
						new string[0],
						19,
						5,
						5
					),

					new Stage
					(
						new string[] {"Skeleton0p", "Headless1p", "Ghost0p", "Ghost1p", "Spider1p", "SkeleMage1", "SkeleArcher0p", "SkeleArcher1"},
						new string[] { "_Boss_Codon0p" },
						new string[0],
						23,
						8,
						3
					)
				},
				new Color(179/255.0f, 204/255.0f, 196/255.0f, 1.0f),
				new Color(1.0f, 102/255.0f, 253/255.0f, 1.0f),
				new Color(218/255.0f, 218/255.0f, 1.0f, 1.0f),
				48, 3, 0, 0,
				45.0f, 1.0f, 3
			),

			new Dungeon
			(
				"Storm Cave",
				"Lots of flying\nenemies here...\nOh, ostriches\ncan't fly?",
				new Stage[]
				{
					new Stage
					(
						new string[] {"Bat0p", "Wyrm0p", "Spider0p", "Ostrich0", "SkyfolkSentinel0", "Cloud1"},
						new string[] { "_Boss_Bat2p" },
						new string[0],
						19,
						5,
						3
					),

					new Stage
					(
						new string[] {"Bat0p", "Bat1p", "Wyrm0p", "SpearWyrm0p", "Ostrich0", "SkyfolkSummoner1"},
						new string[] { "_Boss_Wyrm_A", "_Boss_Wyrm_B" },
						new string[0],
						20,
						7,
						5
					),

					new Stage
					(
						new string[] {"Bat0p", "Bat1p", "Cloud0", "SpearWyrm0p", "Wyrm1p", "SpearWyrm1p", "Spider0p", "Ostrich0", "SkyfolkPaladin0"},
						new string[] { "_Boss_WindEle0p" },
						new string[0],
						24,
						10,
						1
					)
				},
				new Color(118/255.0f, 136/255.0f, 194/255.0f, 1.0f),
				new Color(102/255.0f, 1.0f, 173/255.0f, 1.0f),
				new Color(225/255.0f, 1.0f, 1.0f, 1.0f),
				57, 3, 2, 1,
				50.0f, 1.0f, 4
			),

			new Dungeon
			(
				"Cold Nightmare",
				"It's cold here,\nbring a sweater.\nOr two!",
				new Stage[]
				{
					new Stage
					(
						new string[] {"Blob0p", "SkeleMage0", "Turtle0p", "Yeti0p", "Wolf0", "SkeleArcher1"},
						new string[] { "_Boss_Pengu2p" },
						new string[] { "Pengu0p", "Pengu0p", "Pengu0p", "Pengu0p" },
						20,
						3,
						3
					),

					new Stage
					(
						new string[] {"Pengu0p", "Blob0p", "SkeleMage1", "Turtle0p", "Turtle1p", "Yeti0p", "Yeti1p"},
						new string[] { "_Boss_Blob1p" },
						new string[] { "Blob1p", "Blob1p", "Blob1p", "Blob1p", "Blob1p" },
						21,
						5,
						4
					),

					new Stage
					(
						new string[] {"Pengu0p", "Pengu1p", "Blob1p", "SkeleMage0", "SkeleMage1", "Turtle1p", "Yeti1p", "Skeleton1", "SpearWyrm0p"},
						new string[] { "_Boss_Motown0p", "_Boss_Garlic0p", "_Boss_Frolic0p" },
						new string[0],
						25,
						2,
						7
					)
				},
				new Color(1.0f, 1.0f, 1.0f, 1.0f),
				new Color(174/255.0f, 104/255.0f, 1.0f, 1.0f),
				new Color(165/255.0f, 1.0f, 1.0f, 1.0f),
				66, 3, 1, 3,
				40.0f, 1.0f, 5
			),

			new Dungeon
			(
				"Mana Tree",
				"Another tree dungeon?\nWell, the last\none didn't burn...",
				new Stage[]
				{
					new Stage
					(
						new string[] {"PlantFighter0", "OrcWarrior0", "OrcMage0", "Spider1p", "Ghost1p", "SkeleArcher0p"},
						new string[] { "_Boss_PlantMage1" },
						new string[0],
						21,
						3,
						2
					),

					new Stage
					(
						new string[] {"PlantMage0", "PlantFighter0", "PlantMage1", "PlantFighter1", "Wolf0", "OrcWarrior1", "OrcMage1", "Wyrm0p"},
						new string[] { "_Boss_Wolf0p" },
						new string[] { "_Ads_Wolf1p", "_Ads_Wolf1p", "_Ads_Wolf1p", "_Ads_Wolf1p", "_Ads_Wolf1p" },
						22,
						4,
						5
					),

					new Stage
					(
						new string[] {"PlantMage0", "PlantFighter0", "PlantMage1", "PlantFighter1", "Wolf0", "Wolf1", "OrcWarrior0", "OrcMage0", "OrcWarrior1", "OrcMage1"},
						new string[] { "_Boss_Ostrich0p" },
						new string[0],
						26,
						6,
						4
					)
				},
				new Color(1.0f, 0.0f, 150/255.0f, 1.0f),
				new Color(63/255.0f, 1.0f, 231/255.0f, 1.0f),
				new Color(1.0f, 1.0f, 160/255.0f, 1.0f),
				75, 3, 2, 4,
				45.0f, 0.9f, 6
			),

			new Dungeon
			(
				"Sky Palace",
				"Up, up to the sky!",
				new Stage[]
				{
					new Stage
					(
						new string[] {"SkyfolkPaladin0", "SkyfolkSentinel0", "Ghost0p", "Eye0", "WindEle0"},
						new string[] { "_Boss_SkyfolkSummoner0p" },
						new string[] { "Avatar0", "Avatar0", "Avatar0" },
						22,
						8,
						2
					),

					new Stage
					(
						new string[] {"Cloud0", "SkyfolkPaladin0", "SkyfolkPaladin1", "SkyfolkSentinel0", "SkyfolkSentinel1", "SkyfolkSummoner0"},
						new string[] { "_Boss_SkyfolkSentinel0p", "_Boss_SkyfolkPaladin0" },
						new string[0],
						23,
						9,
						1
					),

					new Stage
					(
						new string[] {"Cloud0", "Cloud1", "SkyfolkPaladin1", "SkyfolkSentinel1", "SkyfolkSummoner0", "SkyfolkSummoner1", "Eye0", "Eye1"},
						new string[] { "_Boss_SkyfolkWatcher0p" },
						new string[0],
						27,
						10,
						1
					)
				},
				new Color(1.0f, 100/255.0f, 80/255.0f, 1.0f),
				new Color(1/255.0f, 192/255.0f, 1.0f, 1.0f),
				new Color(1.0f, 205/255.0f, 205/255.0f, 1.0f),
				84, 3, 3, 5,
				45.0f, 1.0f, 7
			),

			new Dungeon
			(
				"Green Hell",
				"Again, a warm place.",
				new Stage[]
				{
					new Stage
					(
						new string[] {"SpearWyrm1p", "DemonSpear0", "Flame0", "PlantFighter1", "Blob1p", "DemonRanger0"},
						new string[] { "_Boss_DemonSword0p", "_Boss_DemonSpear1" },
						new string[0],
						23,
						5,
						3
					),

					new Stage
					(
						new string[] {"SpearWyrm1p", "DemonSpear1", "Bat0p", "Flame1", "DemonSword0", "Wyrm1p", "Wolf1", "DemonRanger1"},
						new string[] { "_Boss_OrcMage1" },
						new string[] { "Flame0", "Flame0", "Flame0" },
						24,
						4,
						5
					),

					new Stage
					(
						new string[] {"DemonSpear1", "Flame1", "DemonSword0", "DemonSword1", "PlantMage1", "OrcMage1", "DemonSpear0", "Flame0", "DemonRanger0", "DemonRanger1"},
						new string[] { "_Boss_Devil0p" },
						new string[0],
						28,
						6,
						4
					)
				},
				new Color(119/255.0f, 170/255.0f, 107/255.0f, 1.0f),
				new Color(1.0f, 144/255.0f, 1.0f, 1.0f),
				new Color(209/255.0f, 1.0f, 145/255.0f, 1.0f),
				92, 2, 4, 6,
				50.0f, 1.0f, 8
			),

			new Dungeon
			(
				"Nether Zone",
				"Is it possible\nto beat this\ndungeon?",
				new Stage[]
				{
					new Stage
					(
						new string[] {"Codon0", "WindEle0", "PlantFighter1", "SkyfolkSummoner1", "Turtle1p"},
						new string[] { "_Boss_Spider_p" },
						new string[0],
						24,
						0,
						1
					),

					new Stage
					(
						new string[] {"Wyrm0p", "Bat1p", "Frolic0", "Garlic0", "Ostrich0"},
						new string[] { "_Boss_Eye_p" },
						new string[0],
						25,
						0,
						1
					),

					new Stage
					(
						new string[] {"Motown0", "SkyfolkWatcher0", "Devil0", "OrcWarrior1", "Yeti0p"},
						new string[0],
						new string[] { "_Rune_Air", "_Rune_Earth", "_Rune_Fire", "_Rune_Water" },
						29,
						0,
						1
					)
				},
				new Color(75/255.0f, 0.0f, 0.0f, 1.0f),
				new Color(1.0f, 0.0f, 0.0f, 1.0f),
				new Color(1.0f, 1.0f, 1.0f, 1.0f),
				98, 1, 5, 7,
				60.0f, 1.1f, 9
			),


			new Dungeon
			(
				"",
				"Thank you for playing LoP!",
				new Stage[0],
				new Color(155/255.0f, 156/255.0f, 204/255.0f, 1.0f),
				new Color(1.0f, 235/255.0f, 102/255.0f, 1.0f),
				new Color(218/255.0f, 218/255.0f, 1.0f, 1.0f),
				1, 1, 0, 0,
				40.0f, 1.0f, 3
			)
		};
	}
}
