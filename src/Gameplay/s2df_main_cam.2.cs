using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using UnityEngine.Events;


namespace Gameplay
{	
	public partial class s2df_main_cam : MonoBehaviour
	{
		public int MaxPlayerDeaths () {
			int deaths = 0;

			for (int i=0; i<player_active.Length; i++) {
				if ( GetPlayerIsActive(i) && (player_heroes[i] != null) ) {
					obj_player obj_p = player_heroes[i].GetComponent<obj_player> ();
					if (obj_p && (obj_p.numDeaths > deaths)) {
						deaths = obj_p.numDeaths;
					}
				}
			}

			return deaths;
		}

		public void AssignHeroToSlot (int pl) {
			SaveStorage.SaveHero (player_heroes [pl], heroNames [pl]);
		}


		public int CountActivePlayers () {
			int p_num = 0;
			for (int i=0; i<player_active.Length; i++) {
				if (player_active [i]) {
					p_num++;
				}
			}
			return p_num;
		}

		public void IncrementDungeonHits (int d) {
			if (d < 0 || d >= dungeonHits.Length) {
				return;
			}

			// Hit counts are capped at 50000 per dungeon.
			if (dungeonHits[d] >= 50000) {
				return;
			}

			dungeonHits[d]++;
		}

		public void AddDungeonDamage (int d, double dmg) {
			if (d < 0 || d >= dungeonDamage.Length) {
				return;
			}

			// Once the total is saturated, further damage is ignored. A negative dmg would still
			// lower it.
			if (dungeonDamage[d] >= double.MaxValue) {
				return;
			}

			dungeonDamage[d] += dmg;
		}

		public int GetLastAdventureDungeon (int pl) {
			if ((pl < 0) || (pl >= player_heroes.Length)) {
				return 0;
			}

			int ad_d = 0;

			if (player_heroes [pl] != null) {

				obj_player obj_p = player_heroes[pl].GetComponent<obj_player>();

				// Negative stored dungeons are treated as 0, and the result is clamped to the last
				// dungeons entry.
				if ((obj_p) && (obj_p.lastAdventureDungeon > ad_d)) {
					ad_d = obj_p.lastAdventureDungeon;
				}

				if (ad_d > (progress.dungeons.Length-1)) {
					ad_d = progress.dungeons.Length-1;
				}
			}

			return ad_d;
		}

		public void InitPlayerSlot (int pl) {
			// The default name is 1-based, e.g. slot 0 is "player_1".
			string defaultName = "player_"+(pl+1);
			int p_color = 0;
			// Slots 0 and 1 share colour 0, slot 2 gets colour 1 and slot 3 gets colour 2.
			if (pl == 2) { p_color = 1; }
			else if (pl == 3) { p_color = 2; }
			// While paused, the slot is reset in the GUI store only, and no hero is spawned.
			if (UI_pause) {
				guiController.storeNumbers [pl].Clear ();
				guiController.storeNumbers [pl].Add( p_color );
				guiController.storeNumbers [pl].Add( 0 );
				guiController.ResetPlayerNameTo (pl, defaultName);
				return;
			}
			heroNames [pl] = defaultName;
			List<int> nums = new List<int> ();
			nums.Add (p_color);
			nums.Add (0);
			SpawnPlayer (nums, pl);
		}

		public void ApplyLakHeal (int pl) {
			obj_unit obj_u = player_heroes[pl].GetComponent<obj_unit> ();
			if (!obj_u) {
				return;
			}
			obj_player obj_p = player_heroes[pl].GetComponent<obj_player> ();
			if (!obj_p) {
				return;
			}
			if (obj_p.statLAK <= 0) {
				return;
			}

			// Example: LAK 40 with 25% gives 40*125/100 = 50. The heal is capped at max_HP scaled
			// by CritScaleFactor.
			float hlak = obj_p.statLAK * (100 + obj_p.statLAK_perc) / 100;
			if (hlak > ((float)obj_u.max_HP*GameHelpers.CritScaleFactor)) {
				hlak = ((float)obj_u.max_HP*GameHelpers.CritScaleFactor);
			}
			obj_u.HealAmount (hlak);
		}



		private bool HasTricksterBonusOne () {
			return HasTricksterBonus (1, 1);
		}
		private bool HasTricksterBonusTwo () {
			return HasTricksterBonus (2, 1);
		}
		private bool HasTricksterBonus (int t_type, int t_id) {
			for (int i=0; i<player_active.Length; i++) {
				if (player_active [i]) {
					// Assumes every active slot has a hero object; a null here would throw.
					obj_player obj_p = player_heroes [i].GetComponent<obj_player> ();
					// tricksterBonus is indexed by type and holds the id that is active for that
					// type; an out-of-range type counts as absent.
					if ( obj_p && (t_type >= 0) && (t_type < obj_p.tricksterBonus.Count) && (obj_p.tricksterBonus[t_type] == t_id) ) {
						return true;
					}
				}
			}
			return false;
		}


		public bool LoadSaveFile (int i, int s_id) {
			if (s_id < 0 || s_id >= saveFiles.Count) {
				return false;
			}
			
			// This deletes the selected save file. The changed flag is set only on success, and
			// the list is refreshed either way.
			bool success = SaveStorage.DeleteSave (saveFiles [s_id]);
			if (success) { savaDataChanged = true; }
			RefreshSaveData ();
 			return success;
		}


		public int GetDungeonScale (int dg_type) {
			int off_set = FindDungeonIndex(dg_type, -1);
			// Out-of-range tiers fall back to scale 1 rather than throwing.
			if (off_set < 0 || off_set >= GameHelpers.UnitTierLevels.Length) {
				return 1;
			}
			return GameHelpers.UnitTierLevels [off_set];
		}

		public float GetUnitStatValue (int l_type, bool is_night, int dg_type) {
			float dg_int = GetDungeonScale (dg_type);
			if (is_night) {
				if (l_type < 0 || l_type >= GameHelpers.ElementCooldown.Length) {
					// An invalid element type falls back to entry 1, so the arrays must have at
					// least two entries.
					return GameHelpers.ElementCooldown [1] * dg_int;
				}
				return GameHelpers.ElementCooldown [l_type] * dg_int;
			}
			if (l_type < 0 || l_type >= GameHelpers.ElementDuration.Length) {
				return GameHelpers.ElementDuration [1] * dg_int;
			}
			return GameHelpers.ElementDuration [l_type] * dg_int;
		}

		public int GetDungeonBaseValue (int l_type) {
			int off_set = FindDungeonIndex(l_type, -1);
			if (off_set < 0 || off_set >= GameHelpers.UnitTierCosts.Length) {
				// The fallback uses tier 0, which still applies the difficulty multiplier.
				return GameHelpers.UnitTierCosts [0] * GameHelpers.DifficultyCount;
			}
			return GameHelpers.UnitTierCosts [off_set] * GameHelpers.DifficultyCount;
		}

		public int GetDungeonValueAt (int l_type, int d_lvl) {
			int off_set = FindDungeonIndex(l_type, d_lvl);
			if (off_set < 0 || off_set >= GameHelpers.UnitTierCosts.Length) {
				return GameHelpers.UnitTierCosts [0];
			}
			return GameHelpers.UnitTierCosts [off_set];
		}

		/// <summary>
		/// Walks down from the dungeon tier until dg_type reaches that tier's threshold in
		/// UnitTierBonuses. A negative d_lvl means "use the current dungeon". Tiers 0 and below
		/// always return 0, and the start is clamped to the last bonus entry. Example: atDungeon 5
		/// and dg_type below bonus[5] but not below bonus[4] gives 4.
		/// </summary>
		private int FindDungeonIndex (int dg_type, int d_lvl) {
			// d_lvl is 1-based, so level 1 maps to offset 0.
			int off_set = d_lvl - 1;
			if (off_set < 0) {
				off_set = atDungeon;
			}

			if (off_set <= 0) {
				return 0;
			}

			if (off_set >= GameHelpers.UnitTierBonuses.Length) {
				off_set = GameHelpers.UnitTierBonuses.Length - 1;
			}

			while (off_set > 0) {
				if (dg_type < GameHelpers.UnitTierBonuses [off_set]) {
					off_set--;
					if (off_set <= 0) {
						break;
					}
				} else {
					break;
				}
			}

			return off_set;
		}

		private void UpdatePlayerInput(int pl_id)
		{
			
			// While paused, input drives the menu cursor instead of the heroes. Down/Up map to
			// horizontal and Back/Forward map to vertical.
			if (UI_pause) {
				int pl_hor = 0;
				int pl_vert = 0;
				int pl_charge = 0;
				if (inputHandler.GetPlayerDown (pl_id)) {
					pl_hor = 1;
				} else if (inputHandler.GetPlayerUp (pl_id)) {
					pl_hor = -1;
				}
				if (inputHandler.GetPlayerBack (pl_id)) {
					pl_vert = 1;
				} else if (inputHandler.GetPlayerForward (pl_id)) {
					pl_vert = -1;
				}
				if (inputHandler.GetPlayerCharge1IsHold (pl_id)) {
					pl_charge = 1;
				} else if (inputHandler.GetPlayerC3 (pl_id)) {
					pl_charge = 2;
				} else if (inputHandler.GetPlayerSelect (pl_id)) {
					pl_charge = 3;
				}
				guiController.OnInput (pl_id, pl_hor, pl_vert, pl_charge);
				return;
			}

			// The PVP slot's select starts a PVP level, unless the wait condition holds.
			if ((pl_id == guiController.acPlayer) && inputHandler.GetPlayerSelect (pl_id)) {
				if (PrevShiftY > 0) { //pvp wait condition
					return;
				}
				StartPVPLevelSlot (true);
				return;
			}

			if (presentationMode) {
				// In presentation mode, select toggles a player in or out. Joining also re-applies
				// view, shake and dungeon lighting.
				if ( (pl_id != guiController.acPlayer) && inputHandler.GetPlayerSelect (pl_id) ) {
					if ( GetPlayerIsActive (pl_id) && GameHelpers.IsActiveObject (player_heroes [pl_id]) ) {
						player_heroes [pl_id].SetActive (false);
						player_active [pl_id] = false;
						guiController.SetIngameVisible (pl_id, false);
					} else if (!GetPlayerIsActive (pl_id)) {
						player_active [pl_id] = true;
						InitPlayerSlot (pl_id);
						SwitchViewPlayer ();
						Screenshake (false);
						ApplyDungeonLighting ();
					}
					return;
				}
			}

			// handle player movement
			if ( GetPlayerIsActive (pl_id) && GameHelpers.IsActiveObject (player_heroes [pl_id]) ) {
				AI_unit ai_u = player_heroes[pl_id].GetComponent<AI_unit>();
				// Heroes under AI control ignore pad input.
				if(ai_u && ai_u.AI_activated) {
					return;
				}
				obj_unit obj_u = player_heroes[pl_id].GetComponent<obj_unit>();
				obj_player obj_p = player_heroes[pl_id].GetComponent<obj_player>();
				if (!obj_u || !obj_p) {
					return;
				}
				obj_u.SetInput( inputHandler.GetPlayerDash(pl_id), inputHandler.GetPlayerLeft(pl_id), inputHandler.GetPlayerRight(pl_id), inputHandler.GetPlayerTime(pl_id) );
				
				// Only one class action fires per frame, and lower buttons take priority.
				if (inputHandler.GetPlayerC1 (pl_id)) {
					obj_p.ClassAttack ();
				} else if (inputHandler.GetPlayerC2 (pl_id)) {
					obj_p.ClassSpecial1 ();
				} else if (inputHandler.GetPlayerC3 (pl_id)) {
					obj_p.ClassSpecial2 ();
				} else if (inputHandler.GetPlayerC4 (pl_id)) {
					obj_p.ClassSpecial3 ();
				} else if (inputHandler.GetPlayerC5 (pl_id)) {
					obj_p.ClassSpecial4 ();
				}
			}
		}


		/*
		 * STUFF RELATED TO THE DUNGEON GENERATION
		 */

		public void CollectEnemiesOfOtherForce (GameObject parent, List<GameObject> enemies) {
			ActorBase caster_obj = parent.GetComponent<ActorBase> ();
			foreach (Transform child in CurrentRoomObject.transform) {
				GameObject gobj = child.gameObject;
				// A parent without ActorBase collects nothing. Room units and player units are
				// both scanned, and only active units of a different force are added.
				if (gobj.activeSelf && caster_obj != null) {
					ActorBase obja = gobj.GetComponent<ActorBase> ();
					if (gobj.GetComponent<obj_unit> () && obja && caster_obj.force != obja.force) {
						enemies.Add (gobj);
					}
				}
			}

			foreach (Transform child in parent_players.transform) {
				GameObject gobj = child.gameObject;
				if (gobj.activeSelf && caster_obj != null) {
					ActorBase obja = gobj.GetComponent<ActorBase> ();
					if (gobj.GetComponent<obj_unit> () && obja && caster_obj.force != obja.force) {
						enemies.Add (gobj);
					}
				}
			}
		}

		private void TickAllAi()
		{
			foreach(Transform child in CurrentRoomObject.transform)
			{
				GameObject gobj = child.gameObject;
				AI_unit ai_u = gobj.GetComponent<AI_unit>();
				if(ai_u != null) {
					ai_u.ResetAI ();
				}
			}

			foreach(Transform child in parent_players.transform)
			{
				GameObject gobj = child.gameObject;
				AI_unit ai_u = gobj.GetComponent<AI_unit>();
				if(ai_u != null) {
					ai_u.ResetAI ();
				}
			}
		}

		public int GetDungeonLevel () {
			return dungeon_level;
		}

		public void SetParentObject (GameObject gobj, GameObject parent) {
			gobj.transform.parent = parent.transform;
		}

		public void KillUnit (GameObject dun_obj) {
			HandleUnitDeath (dun_obj, true);
		}
		public void HandleUnitDeath (GameObject dun_obj, bool spawn) {
			if (dun_obj == null) {
				return;
			}
			obj_unit obj_u = dun_obj.GetComponent<obj_unit> ();
			obj_player obj_p = dun_obj.GetComponent<obj_player> ();
			obj_shot obj_s = dun_obj.GetComponent<obj_shot> ();
			obj_destr obj_d = dun_obj.GetComponent<obj_destr> ();
			effects fx = dun_obj.GetComponent<effects> ();
			DeathSpawn ds = dun_obj.GetComponent<DeathSpawn> ();

			// The death spawn runs before the object is pooled, and only when spawn is requested
			// (KillUnit).
			if (ds && spawn) {
				ds.Instantiate ();
			}

			if (obj_u) {
				obj_u.RemoveAllBuffs ();
				// An altar death converts every boss statue in BuffedObjects into its boss.
				if (obj_u.ep_IsAncientsAltar) { // ancients altar death
					SpawnBossFromStatues ();
				}
				if (obj_u.ep_IsRune) { // boss rune
					SpawnEndBossFromCrystal (dun_obj, obj_u);
				}
				if (obj_u.ep_OnDeathHealPlayers) { //heal players
					HealPlayers ();
				}
			}

			// move to dead object pool
			if (dun_obj.tag == "enemy") {
				audioManager.PlaySound (4);
				checkRoomClear = true;
				SpawnDeathEffect (dun_obj);
				TileOccupancyRevert ();
				ChestObjects.Remove (dun_obj);
			} else if (dun_obj.tag == "summon") {
				audioManager.PlaySound (24);
				GameObject explo = GameHelpers.SpawnEffect ("summon_death", dun_obj.transform.position.x, dun_obj.transform.position.y);
				ApplyDeathScale (dun_obj, explo);
				Summons.Remove (dun_obj);
			} else if (obj_s) {
				Summons.Remove (dun_obj);
				ShopObjects.Remove (dun_obj);
			} else if (obj_d) {
				if (dun_obj.GetComponent<destr_drop> ()) {
					RollPowerupDrop (dun_obj);
				}
				audioManager.PlaySound (3);
				ClearTileBlock (dun_obj);
				string designName = "0_destr_death";
				// A giant destructible plays an opening effect instead of the generic break.
				if (dun_obj.name == "Destrs/0_giant") {
					designName = "0_giant_open";
				}
				// Torches drop a heart only outside PVP, and only if some active hero has class 5.
				if ( (!modePVP) && (dun_obj.name == "Destrs/0_torch_0") ) {
					SpawnHeartPowerup (dun_obj);
				}
				GameObject explo = GameHelpers.SpawnEffect (designName, dun_obj.transform.position.x, dun_obj.transform.position.y);
				explo.transform.localScale = dun_obj.transform.localScale;
				GameHelpers.SetRgbKeepAlpha (explo.GetComponent<SpriteRenderer> (), dun_obj.GetComponent<SpriteRenderer> ().color);
				BuffedObjects.Remove (dun_obj);
			} else {
				// Players are not pooled. They are hidden and flagged for respawn, so the return
				// skips DestroyObject.
				if (obj_p) {
					audioManager.PlaySound (4);
					DestroyPlayer (dun_obj);
					dun_obj.SetActive (false);
					shouldRespawn = true;
					return;
				} else if (fx) {
					PropObjects.Remove (dun_obj);
				}
			}

			DestroyObject (dun_obj);
		}

		private void SpawnHeartPowerup (GameObject destr_obj) {
			for (int j = 0; j < player_heroes.Length; j++) {
				if ( player_active [j] && (player_heroes[j] != null) ) {
					obj_player obj_p = player_heroes[j].GetComponent<obj_player> ();
					if (obj_p && obj_p.classID == 5) {
						GameObject heart = GameHelpers.SpawnPooled (CurrentRoomObject, "Powerup/pu_hp_heart", destr_obj.transform.position.x, destr_obj.transform.position.y);
						ShopObjects.Add (heart);
						return;
					}
				}
			}
		}

		public void DestroyObject (GameObject dun_obj) {
			// Prefers returning the object to the pool; Destroy is used only when there is no pool
			// or the pool rejects it.
			if ( (objectPool != null) && objectPool.AddObjectToPool (dun_obj) ) {
				return;
			}
			Destroy (dun_obj);
		}

		private void RollPowerupDrop (GameObject obj) {
			// PVP never rolls powerup drops.
			if (modePVP) {
				return;
			}
			destr_drop obj_d = obj.GetComponent<destr_drop> ();
			// The "new_item" marker bypasses the dice entirely and drops an item instead.
			if (obj_d.pu_A == "new_item") {
				DropItem ();
				return;
			}
			int pu_a_chance = obj_d.chance_A;
			int pu_b_chance = obj_d.chance_B;
			int pu_c_chance = obj_d.chance_C;
			int pu_d_chance = obj_d.chance_D;
			int pu_e_chance = obj_d.chance_E;
			// Money drops use a fixed table per dungeon that replaces the prefab chances. Deeper
			// dungeons shift weight from A/B towards D/E. The rows sum to 100 except for dungeons
			// 1 and 2 (104 and 100), where a dice of 101+ cannot happen, so the tail of E is never
			// reached.
			if (obj_d.pu_A == "pu_money_5" && atDungeon > 0) {
				if (atDungeon == 13) {
					pu_a_chance = 0;
					pu_b_chance = 0;
					pu_c_chance = 0;
					pu_d_chance = 45;
					pu_e_chance = 55;
				} else if (atDungeon == 12) {
					pu_a_chance = 0;
					pu_b_chance = 0;
					pu_c_chance = 0;
					pu_d_chance = 65;
					pu_e_chance = 35;
				} else if (atDungeon == 11) {
					pu_a_chance = 0;
					pu_b_chance = 0;
					pu_c_chance = 0;
					pu_d_chance = 90;
					pu_e_chance = 10;
				} else if (atDungeon == 10) {
					pu_a_chance = 0;
					pu_b_chance = 0;
					pu_c_chance = 15;
					pu_d_chance = 75;
					pu_e_chance = 10;
				} else if (atDungeon == 9) {
					pu_a_chance = 0;
					pu_b_chance = 0;
					pu_c_chance = 30;
					pu_d_chance = 60;
					pu_e_chance = 10;
				} else if (atDungeon == 8) {
					pu_a_chance = 0;
					pu_b_chance = 0;
					pu_c_chance = 45;
					pu_d_chance = 45;
					pu_e_chance = 10;
				} else if (atDungeon == 7) {
					pu_a_chance = 0;
					pu_b_chance = 0;
					pu_c_chance = 60;
					pu_d_chance = 30;
					pu_e_chance = 10;
				} else if (atDungeon == 6) {
					pu_a_chance = 0;
					pu_b_chance = 0;
					pu_c_chance = 73;
					pu_d_chance = 17;
					pu_e_chance = 10;
				} else if (atDungeon == 5) {
					pu_a_chance = 0;
					pu_b_chance = 10;
					pu_c_chance = 70;
					pu_d_chance = 15;
					pu_e_chance = 5;
				} else if (atDungeon == 4) {
					pu_a_chance = 0;
					pu_b_chance = 25;
					pu_c_chance = 60;
					pu_d_chance = 10;
					pu_e_chance = 5;
				} else if (atDungeon == 3) {
					pu_a_chance = 0;
					pu_b_chance = 40;
					pu_c_chance = 50;
					pu_d_chance = 9;
					pu_e_chance = 1;
				} else if (atDungeon == 2) {
					pu_a_chance = 15;
					pu_b_chance = 33;
					pu_c_chance = 50;
					pu_d_chance = 1;
					pu_e_chance = 1;
				} else if (atDungeon == 1) {
					pu_a_chance = 30;
					pu_b_chance = 52;
					pu_c_chance = 20;
					pu_d_chance = 1;
					pu_e_chance = 1;
				} else {
					pu_a_chance = 45;
					pu_b_chance = 45;
					pu_c_chance = 8;
					pu_d_chance = 1;
					pu_e_chance = 1;
				}

				// Converts the per-item percentages into cumulative thresholds. The order matters:
				// E is summed first, while A..D still hold raw values, then D, C and B. Example
				// for dungeon 3: A=0, B=40, C=90, D=99, E=100.
				if (pu_e_chance > 0) {
					// A zero chance stays zero, so that item never drops even though the earlier
					// thresholds cover part of the range.
					pu_e_chance += pu_a_chance + pu_b_chance + pu_c_chance + pu_d_chance;
				}
				if (pu_d_chance > 0) {
					pu_d_chance += pu_a_chance + pu_b_chance + pu_c_chance;
				}
				if (pu_c_chance > 0) {
					pu_c_chance += pu_a_chance + pu_b_chance;
				}
				if (pu_b_chance > 0) {
					pu_b_chance += pu_a_chance;
				}
			} else if (obj_d.pu_A == "pu_angel") {
				// A queued skill suppresses the angel drop completely.
				if (isSkillQueued) {
					pu_a_chance = 0;
				} else {
					int dg_hits = MaxPlayerDeaths ();
					if (dg_hits > 0) {
						// The angel chance grows with the worst death count among active players.
						// Example: 20 deaths gives 50 + 5 = 55; 100 or more deaths are capped at
						// 75. With zero deaths the prefab chance_A is kept.
						pu_a_chance = 50 + dg_hits/4;
						if (pu_a_chance > 75) {
							pu_a_chance = 75;
						}
					}
				}
			}
			// Dice is 1..100 inclusive; chances above were made cumulative, so each branch tests a
			// running threshold and the first one reached wins. A zero chance is skipped even when
			// the dice is at or below the threshold.
			int dice = UnityEngine.Random.Range (1,101);
			if (dice <= pu_a_chance && pu_a_chance > 0) {
				GameObject powerup = GameHelpers.SpawnPooled (CurrentRoomObject, ("Powerup/"+obj_d.pu_A), obj.transform.position.x, obj.transform.position.y);
				ShopObjects.Add (powerup);
			} else if (dice <= pu_b_chance && pu_b_chance > 0) {
				GameObject powerup = GameHelpers.SpawnPooled (CurrentRoomObject, ("Powerup/"+obj_d.pu_B), obj.transform.position.x, obj.transform.position.y);
				ShopObjects.Add (powerup);
			} else if (dice <= pu_c_chance && pu_c_chance > 0) {
				GameObject powerup = GameHelpers.SpawnPooled (CurrentRoomObject, ("Powerup/"+obj_d.pu_C), obj.transform.position.x, obj.transform.position.y);
				ShopObjects.Add (powerup);
			} else if (dice <= pu_d_chance && pu_d_chance > 0) {
				GameObject powerup = GameHelpers.SpawnPooled (CurrentRoomObject, ("Powerup/"+obj_d.pu_D), obj.transform.position.x, obj.transform.position.y);
				ShopObjects.Add (powerup);
			} else if (dice <= pu_e_chance && pu_e_chance > 0) {
				GameObject powerup = GameHelpers.SpawnPooled (CurrentRoomObject, ("Powerup/"+obj_d.pu_E), obj.transform.position.x, obj.transform.position.y);
				ShopObjects.Add (powerup);
			}
		}

		public void RegisterUnit (GameObject gobj) {
			Summons.Add (gobj);
		}

		private void SpawnDeathEffect (GameObject explode_main)
		{
			GameObject explo;
			if (explode_main.GetComponent<obj_player>()) {
				explo = GameHelpers.SpawnEffect ("hero_death", explode_main.transform.position.x, explode_main.transform.position.y);
			} else {
				explo = GameHelpers.SpawnEffect ("unit_death", explode_main.transform.position.x, explode_main.transform.position.y);
			}
			ApplyDeathScale (explode_main, explo);
		}

		private void ApplyDeathScale (GameObject explode_main, GameObject explo) {
			if (explode_main == null || explo == null) {
				return;
			}
			Vector3 exp_scale = explode_main.transform.localScale;
			AnimationController animcont = explode_main.GetComponent<AnimationController> ();
			if (animcont && animcont.mySprite != null) {
				Vector3 anim_scale = animcont.mySprite.transform.localScale;
				// The death effect matches the visible size, i.e. the root scale times the sprite
				// child's scale.
				exp_scale = new Vector3 (exp_scale.x * anim_scale.x, exp_scale.y * anim_scale.y, exp_scale.z * anim_scale.z);
			}
			explo.transform.localScale = exp_scale;
			// color explosion pieces
			ApplyDeathColor (explode_main, explo);
		}

		private void ApplyDeathColor (GameObject explode_main, GameObject explo) {
			obj_unit obju = explode_main.GetComponent<obj_unit> ();
			if (obju) {
				GameHelpers.SetRgbKeepAlpha (explo.GetComponent<SpriteRenderer> (), obju.death_color);
			}
		}

		/// <summary>
		/// An enemy killed by a hit: outside PVP every living hero gains ten experience per level
		/// of the enemy, and the enemy may drop what its destr_drop offers.
		/// </summary>
		public void RewardKill (GameObject enemy) {
			if (modePVP) {
				return;
			}
			int exp = enemy.GetComponent<obj_unit> ().unit_level * 10;
			for (int i=0; i<player_heroes.Length; i++) {
				if (player_active [i] && GameHelpers.IsActiveObject (player_heroes [i])) {
					GiveExperience (i, exp);
				}
			}
			if (enemy.GetComponent<destr_drop> ()) {
				RollPowerupDrop (enemy);
			}
		}

		/// <summary>
		/// Each level needs the ExperienceTable entry of the last LevelRequirements step it has
		/// reached; what is left over carries into the next level, up to MaxCharacterLevel.
		/// </summary>
		private void GiveExperience (int pl, int exp) {
			obj_unit obj_u = player_heroes [pl].GetComponent<obj_unit> ();
			obj_player obj_p = player_heroes [pl].GetComponent<obj_player> ();
			if (obj_u.unit_level >= GameHelpers.MaxCharacterLevel) {
				return;
			}
			// A scoundrel's ring (tricksterBonus[0], tiers 1-4) adds its EXP bonus.
			if (obj_p.tricksterBonus [0] > 0) {
				exp = exp * (100 + GameHelpers.BonusThresholds [obj_p.tricksterBonus [0] - 1]) / 100;
			}
			obj_p.curEXP += exp;
			int needed = GetLevelExperience (obj_u.unit_level);
			while (obj_p.curEXP >= needed && obj_u.unit_level < GameHelpers.MaxCharacterLevel) {
				obj_p.curEXP -= needed;
				obj_u.unit_level++;
				obj_p.xb ();
				PlayLevelUpEffect (player_heroes [pl]);
				ReportHeroAchievement (obj_p.classID, obj_u.unit_level);
				needed = GetLevelExperience (obj_u.unit_level);
			}
			guiController.SetExp (pl, obj_u.unit_level, obj_p.curEXP, needed);
		}

		public int GetLevelExperience (int level) {
			int step = 0;
			for (int i=0; i<GameHelpers.LevelRequirements.Length; i++) {
				if (level >= GameHelpers.LevelRequirements [i]) {
					step = i;
				}
			}
			return GameHelpers.ExperienceTable [step];
		}

		public void PlayLevelUpEffect (GameObject player) {
			audioManager.PlaySound (22);
			GameObject explo = GameHelpers.SpawnEffect ("level_up", player.transform.position.x, player.transform.position.y);
			ApplyDeathColor (player, explo);
		}

		private void ClearTileBlock(GameObject obj)
        {
			ScreenResolution pa = GetPosToFloorCoord (new Vector2 (obj.transform.position.x, obj.transform.position.y));
			int pl_id = GetCurrentPlayerForDungeon ();
			if (pl_id < 0) {
				return;
			}
			// Positions outside the tile grid are walls and are left unchanged.
			if (pa.y < 0 || pa.y >= tiles_height) {
                return; // wall tiles
            }
			if (pa.x < 0 || pa.x >= tiles_width) {
                return; // wall tiles
            }
            int mapIndex = tiles_width * pa.y + pa.x;
			if (mapIndex < 0 || mapIndex >= map_tiles[pl_id].Length) {
				return; // size error
			}
			
			// Tile values 20..29 mark a destructible blocking the base tile. Subtracting 20 frees
			// it, e.g. 23 becomes 3.
			if (map_tiles [pl_id] [mapIndex] >= 20 && map_tiles [pl_id] [mapIndex] < 30) {
				map_tiles [pl_id] [mapIndex] -= 20;
			}
        }

		public void RegisterProjectile (GameObject gobj) {
			PropObjects.Add (gobj);
		}


		private void UpdateAbyssTiles(GameObject obj, int atForPlayer)
		{
			if(Abysses.Count <= 0) {
				return;
			}
			foreach (Transform child in obj.transform)
			{
				GameObject gobij = child.gameObject;
				if(!Abysses.Contains(gobij)) {
					continue;
				}
				bool abyssAbove = false;
				bool abyssBelow = false;
				foreach (Transform child2 in obj.transform)
				{
					GameObject gobij2 = child2.gameObject;
					if(!Abysses.Contains(gobij2)) {
						continue;
					}

					// Only same-column abyss tiles exactly one unit above or below count as
					// neighbours. Edge type 3 means both, 2 above only, 1 below only and 0 none.
					if ( IsNear(gobij.transform.position.x, gobij2.transform.position.x)) {
						if (IsNear(gobij.transform.position.y - 1f, gobij2.transform.position.y)) {
							abyssBelow = true;
						} else if (IsNear(gobij.transform.position.y + 1f, gobij2.transform.position.y)) {
							abyssAbove = true;
						}
						if (abyssAbove && abyssBelow) {
							break;
						}
					}
				}

				if (abyssAbove && abyssBelow) {
					gobij.GetComponent<tiles_abyss>().SetEdgeType(3);
				} else if (abyssAbove) {
					gobij.GetComponent<tiles_abyss>().SetEdgeType(2);
				} else if (abyssBelow) {
					gobij.GetComponent<tiles_abyss>().SetEdgeType(1);
				} else {
					gobij.GetComponent<tiles_abyss>().SetEdgeType(0);
				}
				// Room states 3 and 13 use the accent tint, matching the red rooms in
				// ColorAbyssWalls.
				if (RoomStates[atForPlayer] == 3 || RoomStates[atForPlayer] == 13) {
					gobij.GetComponent<SpriteRenderer>().color = accentTint;
				} else {	
					gobij.GetComponent<SpriteRenderer>().color = shadowTint;
				}
			}
		}

		public void SetPlayerColorPve (int pl, int col_id) {
			// The colour id must be valid; invalid requests leave the previous colour unchanged.
			if (pl < 0 || pl >= playerColorPVE.Length || pl >= player_heroes.Length) {
				return;
			}
			if (col_id < 0 || col_id >= playerColors.Length) {
				return;
			}
			playerColorPVE [pl] = col_id;
			ApplyPlayerColor (player_heroes [pl], pl);
		}

		public Color GetPlayerColorPve (int pl) {
			Color pl_color = Color.white;
			if (pl < 0 || pl >= playerColorPVE.Length) {
				return pl_color;
			}
			int cl_id = playerColorPVE [pl];
			if (cl_id < 0 || cl_id >= playerColors.Length) {
				return pl_color;
			}
			pl_color = playerColors [cl_id];
			return pl_color;
		}

		public Color GetPlayerColorPvp (int pl) {
			Color pl_color = Color.white;
			if (pl < 0 || pl >= playerColorPVP.Length) {
				return pl_color;
			}
			int cl_id = playerColorPVP [pl];
			if (cl_id < 0 || cl_id >= playerColors.Length) {
				return pl_color;
			}
			pl_color = playerColors [cl_id];
			return pl_color;
		}

		public void ApplyPveColors () {
			for (int i = 0; i < player_active.Length; i++) {
				Color pl_color = GetPlayerColorPve (i);
				guiController.SetFrameColor (i, pl_color, false);
			}
		}

		public void ApplyPvpColors () {
			ResetPlayerColors ();
			pvpController.AssignPlayerColors (ref playerColorPVP);
			// PVP colours are indexed by force, and the GUI slot is the player controlling that
			// force. Forces without a valid player are skipped.
			for (int i = 0; i < pvpController.forceControl.Length; i++) {
				int pl_id = pvpController.forceControl [i];
				if (pl_id >= 0 && pl_id < player_active.Length) {
					Color pl_color = GetPlayerColorPvp (i);
					guiController.SetFrameColor (pl_id, pl_color, false);
				}
			}
		}

		public void ResetPlayerColors () {
			for (int i = 0; i < player_active.Length; i++) {
				Color pl_color = Color.white;
				guiController.SetFrameColor (i, pl_color, false);
			}
		}

		private void ApplyPlayerColor (GameObject player, int col_id) {
			Color pl_color = GetPlayerColorPve (col_id);
			ApplyColorToHero (player, pl_color, col_id, false);
		}

		private void ApplyColorToHero (GameObject player, Color pl_color, int col_id, bool reset_col) {
			// A null hero still gets its GUI colour set below.
			if (player != null) {
				foreach (Transform child in player.transform) {
					// Only children tagged "sprite" take the player colour, so other child
					// renderers keep their own.
					if (child.tag != "sprite") { 
						continue;
					}
					SpriteRenderer sr = child.GetComponent<SpriteRenderer>();
					if (sr) {
						sr.color = pl_color;
					}
				}
				obj_unit player_script = player.GetComponent<obj_unit>();
				obj_player player_script2 = player.GetComponent<obj_player>();
				if (player_script) {
					player_script.death_color = pl_color;
				}
				if (player_script2) {
					player_script2.guiSlotPVP = col_id;
					if (player_script2.classIcon != null) {
						guiController.SetClassIcon (col_id, player_script2.classIcon);
					}
				}
			}
			guiController.SetFrameColor (col_id, pl_color, reset_col);
		}


		private void AdvanceColorCycle() {
			spawnCooldown++;
			UpdateBackgroundColors (spawnCooldown);
		}

		private void UpdateBackgroundColors(float cc) {
			// The base hue advances 81.5 degrees per step from 120. Example: cc=2 gives
			// (120+163)%360 = 283.
			float hue = (float) (120f + (cc * 81.5f)) % 360f;
			float sat = 0.6f;
			float bright = 1f;
			HSBColor hsbcolor = new HSBColor(hue / 360f, sat, bright, 1f);
			baseTint = HSBColor.ToColor(hsbcolor);

			// The shadow offset pattern repeats every 12 steps. The second half (6..11) repeats
			// the first with +7 hue and 80% saturation and brightness.
			int mod6 = (int) cc % 12;
			if (mod6 == 0 || mod6 == 6) {
				hue = (hue + 260f) % 360f;
				sat = 0.42f;
				bright = 1f;
			} else if (mod6 == 1 || mod6 == 7) {
				hue = (hue + 20f) % 360f;
				sat = 0.3f;
				bright = 0.8f;
			} else if (mod6 == 2 || mod6 == 8) {
				hue = (hue + 180f) % 360f;
				sat = 0.3f;
				bright = 1f;
			} else if (mod6 == 3 || mod6 == 9) {
				hue = (hue + 340f) % 360f;
				sat = 0.18f;
				bright = 0.7f;
			} else if (mod6 == 4 || mod6 == 10) {
				hue = (hue + 90f) % 360f;
				sat = 0.36f;
				bright = 1f;
			} else  {
				hue = (hue + 40f) % 360f;
				sat = 0.24f;
				bright = 0.6f;
			}

			if (mod6 >= 6) {
				hue = (hue + 7f) % 360f;
				sat *= 0.8f;
				bright *= 0.8f;
			}

			HSBColor hsbcolor2 = new HSBColor(hue / 360f, sat, bright, 1f);
			shadowTint = HSBColor.ToColor(hsbcolor2);

			// Cycle colours always use the directional default light.
			ApplyDefaultLighting ();

			// update tiles
			RefreshTilesetColors();
		}

		private void ApplyDungeonLighting() {
			Color[] cols = progress.GetDungeonColors ();
			// The colour set needs shadow, base and highlight; otherwise the current lighting is
			// kept.
			if (cols.Length < 3) {
				return;
			}
			shadowTint = cols [0];
			baseTint = cols [1];
			highlightTint = cols [2];
			lightRange = progress.dungeons [atDungeon].lightRange;
			lightIntensity = progress.dungeons [atDungeon].lightIntensity * brightnessMultiplier;
			lightKind = LightType.Point;
			// Look option 2 overrides the per-dungeon light with the default directional light,
			// but keeps the dungeon tints.
			if (optionsIngameLook == 2) {
				ApplyDefaultLighting ();
			}

			// update tiles
			RefreshTilesetColors();
		}

		private void ApplyDefaultLighting () {
			highlightTint = new Color (1f, 1f, 1f, 1f);
			lightRange = 50f;
			lightIntensity = 0.8f * brightnessMultiplier;
			lightKind = LightType.Directional;
		}

		private void RefreshTilesetColors()
		{
			// set tileset sprites
			GetComponent<Tileset>().ApplyTilesetSprites();

			foreach (GameObject map_obj in PickupObjects)
			{
				if (map_obj.tag != "floor") {
					AssignTileSprite (map_obj);
					map_obj.GetComponent<SpriteRenderer> ().color = baseTint;
				}
			}

			AssignFloorSprites ();

			floor_last.GetComponent<SpriteRenderer> ().color = shadowTint;
			floor_current.GetComponent<SpriteRenderer> ().color = shadowTint;

			foreach (GameObject prep_obj in Abysses) {
				prep_obj.GetComponent<SpriteRenderer> ().color = shadowTint;
			}

			// set light components
			cameraLight.type = lightKind;
			cameraLight.range = lightRange;
			cameraLight.color = highlightTint;
			cameraLight.intensity = lightIntensity;

			ColorAbyssWalls ();
		}

		private void AssignTileSprite (GameObject map_tile) {
			if (tilesetSprites == null) {
				return;
			}
			// Wall sprites need indices 0..3, and the floor needs index 4.
			if (tilesetSprites.Length < 4) {
				return;
			}

			if (map_tile.name == "walls_bottom" || map_tile.name == "walls_top") {
				map_tile.GetComponent<SpriteRenderer> ().sprite = tilesetSprites [0];
			} else if (map_tile.name == "walls_bottom_door" || map_tile.name == "walls_top_door") {
				map_tile.GetComponent<SpriteRenderer> ().sprite = tilesetSprites [1];
			} else if (map_tile.name == "walls_left" || map_tile.name == "walls_right") {
				map_tile.GetComponent<SpriteRenderer> ().sprite = tilesetSprites [2];
			} else {
				map_tile.GetComponent<SpriteRenderer> ().sprite = tilesetSprites [3];
			}
		}

		private void AssignFloorSprites () {
			if (tilesetSprites == null) {
				return;
			}
			if (tilesetSprites.Length < 5) {
				return;
			}

			floor_last.GetComponent<SpriteRenderer> ().sprite = tilesetSprites [4];
			floor_current.GetComponent<SpriteRenderer> ().sprite = tilesetSprites [4];
		}

		private void ColorAbyssWalls()
		{
			for (int j = MapHeight - 1; j >= 0; j--) {
				for (int i = 0; i < MapWidth; i++) {
					int dun_offset = GetRoomIndex (i, j);
					if (dun_offset >= 0 && dun_offset < RoomStates.Length) {
						// States 4/14 paint room walls yellow and 3/13 paint them red. Tutorial
						// walls keep their colour.
						if (RoomStates [dun_offset] == 4 || RoomStates [dun_offset] == 14) { //yellow
							Color col = new Color (1.0f, 1.0f, 0.0f, 1f);
							foreach (Transform child in EnemyObjects [dun_offset].transform) {
								GameObject gobj = child.gameObject;
								if (gobj.tag == "wall" && ! gobj.name.Contains ("Tutorial/")) {
									gobj.GetComponent<SpriteRenderer> ().color = col;
								}
							}
						}

						if (RoomStates [dun_offset] == 3 || RoomStates [dun_offset] == 13) { //red
							Color col = new Color (0.5f, 0.0f, 0.0f, 1f);
							foreach (Transform child in EnemyObjects [dun_offset].transform) {
								GameObject gobj = child.gameObject;
								if (gobj.tag == "wall" && ! gobj.name.Contains ("Tutorial/")) {
									gobj.GetComponent<SpriteRenderer> ().color = col;
								}
								if (gobj.tag == "abyss") {
									gobj.GetComponent<SpriteRenderer> ().color = accentTint;
								}
							}
						}
					}
				}
			}
		}

		private void SpawnBossFromStatues()
		{
			int pl_id = GetCurrentPlayerForDungeon ();
			// Boss spawns need a current player dungeon and at least one buffed object.
			if (pl_id < 0 || BuffedObjects.Count <= 0) {
				return;
			}
			int pl_count = CountActivePlayers ();
			// Iterates backwards because KillUnit removes the statue from BuffedObjects.
			for (int j = (BuffedObjects.Count - 1); j >= 0; j--) {
				
				GameObject ancientsAltar = BuffedObjects [j];
				if (ancientsAltar.name != "Destrs/statue_motown" && ancientsAltar.name != "Destrs/statue_frolic" && ancientsAltar.name != "Destrs/statue_garlic") {
					continue;
				}

				Vector2 pos = new Vector2 (ancientsAltar.transform.position.x, ancientsAltar.transform.position.y);
				// The position is read before KillUnit pools the statue.
				KillUnit (ancientsAltar);
				// Frolic is the default, used for the frolic statue.
				string boss_type = "Enemies/_Boss_Frolic0";
				if (ancientsAltar.name == "Destrs/statue_motown") {
					boss_type = "Enemies/_Boss_Motown0";
				} else if (ancientsAltar.name == "Destrs/statue_garlic") {
					boss_type = "Enemies/_Boss_Garlic0";
				}

				GameObject boss = GameHelpers.SpawnPooled(EnemyObjects[pl_id], boss_type, pos.x, pos.y);
				ChestObjects.Add(boss);
				obj_unit boss_obj_u = boss.GetComponent<obj_unit>();
				boss_obj_u.is_bossAd = true; 
				boss_obj_u.custom_late_ini = true;
				// Only co-op sets playerCount, so solo keeps the prefab value.
				if (pl_count > 1) {
					boss_obj_u.playerCount = pl_count;
				}
				AI_unit boss_ai_u = boss.GetComponent<AI_unit> ();
				if (boss_ai_u) {
					// The new boss's AI is reset right away, not ticked: an active AI gathers the
					// enemies it fights and its timers start from zero.
					boss_ai_u.ResetAI ();
				}
			}
		}

		private void SpawnEndBossFromCrystal(GameObject rune, obj_unit rune_obj_u)
		{
			int pl_id = GetCurrentPlayerForDungeon ();
			if (pl_id < 0 || BuffedObjects.Count <= 0) {
				return;
			}
			int pl_count = CountActivePlayers ();
			string rune_type = "";
			string endboss_type = "";
			if (rune.name.Contains ("_Air")) {
				rune_type = "Destrs/crystal_air";
				endboss_type = "Enemies/_Endboss_Air";
			} else if (rune.name.Contains ("_Water")) {
				rune_type = "Destrs/crystal_water";
				endboss_type = "Enemies/_Endboss_Water";
			} else if (rune.name.Contains ("_Fire")) {
				rune_type = "Destrs/crystal_fire";
				endboss_type = "Enemies/_Endboss_Fire";
			} else if (rune.name.Contains ("_Earth")) {
				rune_type = "Destrs/crystal_earth";
				endboss_type = "Enemies/_Endboss_Earth";
			}
			// A rune name matching no element spawns nothing.
			if (rune_type.Length <= 0 || endboss_type.Length <= 0) {
				return;
			}
			// Dungeons 13 and above use the "_p" end boss variant.
			if (atDungeon >= 13) {
				endboss_type += "_p";
			}

			for (int j = (BuffedObjects.Count - 1); j >= 0; j--) {
				GameObject ancientsAltar = BuffedObjects [j];
				// Every crystal of the rune's element is turned into an end boss, not only the
				// first.
				if ( (ancientsAltar.name == rune_type) ) {
					Vector2 pos = new Vector2 (ancientsAltar.transform.position.x, ancientsAltar.transform.position.y);
					KillUnit (ancientsAltar);
					GameObject endboss = GameHelpers.SpawnPooled(EnemyObjects[pl_id], endboss_type, pos.x, pos.y);
					ChestObjects.Add(endboss);
					obj_unit endboss_obj_u = endboss.GetComponent<obj_unit>();
					endboss_obj_u.is_boss = true; 
					endboss_obj_u.custom_late_ini = true;
					if (pl_count > 1) {
						endboss_obj_u.playerCount = pl_count;
					}
					AI_unit endboss_ai_u = endboss.GetComponent<AI_unit> ();
					if (endboss_ai_u) {
						endboss_ai_u.ResetAI ();
					}
				}
			}
		}

		/// <summary>
		/// A hero has died: it counts the death, shows the dead HUD (with the revive hint for
		/// softcore heroes) and, once no active hero of an adventure is left alive, the game over.
		/// In versus the match goes on.
		/// </summary>
		private void DestroyPlayer(GameObject obj) {
			obj_player obj_p = obj.GetComponent<obj_player> ();
			int pl = obj_p.PLAYER_number;
			SpawnDeathEffect (obj);
			playerAlive [pl] = false;
			if (modePVP) {
				guiController.ShowDeadHud (pl, false);
				return;
			}
			obj_p.numDeaths++;
			// A softcore hero loses the experience of its level ("Lose EXP on death") and its demon
			// blessings ("Removed on Death!").
			if (!obj_p.isHardcore) {
				obj_p.curEXP = 0;
				System.Array.Clear (obj_p.blessingDevil, 0, obj_p.blessingDevil.Length);
				obj_p.xb ();
			}
			guiController.ShowDeadHud (pl, !obj_p.isHardcore);
			// The dying hero is hidden only after this call.
			for (int i=0; i<player_active.Length; i++) {
				if (i != pl && player_active [i] && GameHelpers.IsActiveObject (player_heroes [i])) {
					return;
				}
			}
			guiController.ShowGameOver ();
		}

		/// <summary>
		/// A big treasure: every active hero is offered two items and gold (the third entry),
		/// rolled at the dungeon level, in the paused treasure menu.
		/// </summary>
		private void DropItem() {
			newItemSelection = new List<List<Item>> ();
			for (int i=0; i<player_heroes.Length; i++) {
				List<Item> items = new List<Item> ();
				if (player_active [i] && player_heroes [i] != null) {
					obj_player obj_p = player_heroes [i].GetComponent<obj_player> ();
					items.Add (ItemFactory.CreateItem (UnityEngine.Random.Range (0, ItemFactory.SlotNames.Length), dungeon_level, dungeon_level, obj_p));
					items.Add (ItemFactory.CreateItem (UnityEngine.Random.Range (0, ItemFactory.SlotNames.Length), dungeon_level, dungeon_level, obj_p));
					items.Add (ItemFactory.CreateItem (5, dungeon_level, dungeon_level, obj_p));
				}
				newItemSelection.Add (items);
			}
			UI_pause = true;
			for (int i=0; i<player_active.Length; i++) {
				if (player_active [i]) {
					guiController.ChangeState (i, 4);
				}
			}
		}

		/// <summary>
		/// Fully heals every living hero.
		/// </summary>
		private void HealPlayers() {
			for (int i=0; i<player_heroes.Length; i++) {
				if (player_active [i] && GameHelpers.IsActiveObject (player_heroes [i])) {
					player_heroes [i].GetComponent<obj_unit> ().HealPercent (100f);
				}
			}
		}

		/// <summary>
		/// An enemy of the current room has died: the room's enemy starts (8, see SpawnRoomTiles)
		/// are plain floor again.
		/// </summary>
		private void TileOccupancyRevert() {
			int pl_id = GetCurrentPlayerForDungeon ();
			if (pl_id < 0) {
				return;
			}
			for (int i=0; i<map_tiles [pl_id].Length; i++) {
				if (map_tiles [pl_id] [i] == 8) {
					map_tiles [pl_id] [i] = 0;
				}
			}
		}

		private int GetCurrentPlayerForDungeon() {
			// The current room, whose index is also its row of map_tiles; -1 before any dungeon
			// has been built.
			return GetRoomIndex ((int)CurrentRoom.x, (int)CurrentRoom.y);
		}

		private void Screenshake(bool b) {
			// A shake throws the camera off its target for a moment, and Update eases it back;
			// false ends a shake by putting the camera on its target.
			if (b) {
				selfTransform.position = CameraTarget + new Vector3 (UnityEngine.Random.Range (-0.2f, 0.2f), UnityEngine.Random.Range (-0.2f, 0.2f), 0f);
			} else {
				selfTransform.position = CameraTarget;
			}
		}

		private void SwitchViewPlayer() {
			// The active heroes are shown and take part (their HP bar comes with the first time),
			// and those outside the current room are brought into its centre, side by side, so a
			// new stage or a joining hero starts in view.
			Vector2 center = GetRoomCenterOffset ();
			for (int i = 0; i < player_active.Length; i++) {
				if (!GetPlayerIsActive (i)) {
					continue;
				}
				player_heroes [i].SetActive (true);
				player_heroes [i].GetComponent<obj_unit> ().ActivateWithHealthBar ();
				Vector3 pos = player_heroes [i].transform.position;
				if (IsWithin (center.x, pos.x, RoomStepX / 2f) && IsWithin (center.y, pos.y, RoomStepY / 2f)) {
					continue;
				}
				player_heroes [i].transform.position = new Vector3 (center.x + (i - 1.5f) * 0.5f, center.y, -1f);
			}
		}

		/// <summary>
		/// The main player's select during a fight pauses the game (b) and opens the pause menu:
		/// the versus one (21) in a match, else the dungeon one (14). bck(false) resumes.
		/// </summary>
		private void StartPVPLevelSlot(bool b) {
			UI_pause = b;
			if (modePVP) {
				guiController.ChangeState (guiController.acPlayer, 21);
			} else {
				guiController.ChangeState (guiController.acPlayer, 14);
			}
		}

		private bool GetPlayerIsActive(int playerID) {
			return player_active [playerID];
		}

		public int GetFloorIndex() {
			return GetCurrentPlayerForDungeon ();
		}

		public GameObject GetFloorObject() {
			return CurrentRoomObject;
		}

		public ScreenResolution GetPosToFloorCoord(Vector2 worldPos) {
			// Tiles are one unit wide and centred on whole steps from the current room's first
			// tile, so a position rounds to the nearest tile.
			Vector2 origin = GetRoomOrigin ();
			return new ScreenResolution ((int)Mathf.Floor (worldPos.x - origin.x + 0.5f), (int)Mathf.Floor (worldPos.y - origin.y + 0.5f));
		}

		public Vector2 GetPosToTileCoord(ScreenResolution tile) {
			Vector2 origin = GetRoomOrigin ();
			return new Vector2 (origin.x + tile.x, origin.y + tile.y);
		}

		public bool IsThereATile(int z, int x, int y, bool comesFromAir, bool justComeFromAir) {
			// Off the room's tiles there is no floor. A pit (9) holds only units that come from
			// the air, and a destructible (20 and up, see SpawnRoomTiles) only units that go
			// through it (justComeFromAir); all other codes are floor.
			if (x < 0 || y < 0 || x >= tiles_width || y >= tiles_height) {
				return false;
			}
			int tile = map_tiles [z] [y * tiles_width + x];
			if (tile == 9) {
				return comesFromAir;
			}
			if (tile >= 20) {
				return justComeFromAir;
			}
			return true;
		}

		public void bbg(int dungeon) {
			// The chosen dungeon starts an adventure at its first stage and its first enemy
			// level, with the time and every player's hits and damage counted from zero.
			modePVP = false;
			atDungeon = dungeon;
			atDungeonStage = 0;
			dungeon_level = progress.dungeons [dungeon].bxu;
			dungeon_level_step = progress.dungeons [dungeon].bxv;
			dungeonTime = 0f;
			for (int i = 0; i < dungeonHits.Length; i++) {
				dungeonHits [i] = 0;
			}
			for (int i = 0; i < dungeonDamage.Length; i++) {
				dungeonDamage [i] = 0;
			}
		}

		public void bbi() {
			// All heroes are ready for the next stage (atDungeonStage, whose enemy level bch has
			// set): it is built as the first one is.
			bbh ();
		}

		public string bbl(int hits) {
			// The evasion shown for the hits a hero took in a dungeon: 100% without a hit, then
			// 100 / (1 + hits / 100)%, so 100 hits give 50% and 200 hits 33.3%.
			float evasion = 100f * 100f / (100f + hits);
			return GameHelpers.FormatFloat (evasion, "0.0");
		}

		public void bbo() {
			// Every player has picked a champion: the versus match is a stage of one room with a
			// random tileset and colours, and the champions and bots fight in it.
			modePVP = true;
			Tileset tiles = GetComponent<Tileset> ();
			PVP.tileset = UnityEngine.Random.Range (0, tiles.wallLong.Length);
			PVP.tilesetFloor = UnityEngine.Random.Range (0, tiles.floor.Length);
			bbh ();
			// The arena has no room phases, so nothing of the dungeon runs (or saves the heroes).
			roomPhase = 0;
			shouldRespawn = false;
			AdvanceColorCycle ();
			for (int i = 0; i < player_active.Length; i++) {
				if (GetPlayerIsActive (i) && player_heroes [i] != null) {
					playerAlive [i] = true;
					guiController.ShowIngameHud (i);
				}
			}
			pvpBG.SetActive (true);
			pvpText.SetActive (true);
			pvpController.StartMatch (CurrentRoomObject, GetRoomOrigin ());
			// The bots look for their enemies once all champions stand in the arena.
			TickAllAi ();
			UI_pause = false;
		}

		public void bbv() {
			// The stage is given up to be played again from its prepare screen: the fight ends as
			// when the dungeon is left, and the stage is built anew when the heroes start it.
			bbw ();
		}

		public void bbw() {
			// The fight ends: the dungeon is left, lost or won, or the versus match is left. The game
			// stays paused for the menus that follow, the fallen heroes get up with full health for
			// the next fight, and the heroes are saved.
			UI_pause = true;
			for (int i=0; i<player_active.Length; i++) {
				if (!player_active [i] || player_heroes [i] == null) {
					continue;
				}
				playerAlive [i] = true;
				player_heroes [i].GetComponent<obj_unit> ().HealPercent (100f);
				if (bds (i)) {
					AssignHeroToSlot (i);
				}
			}
			// The versus background and scores go with the match, and so do the champions: the
			// next match has them picked again. Until it starts the game is out of versus mode, so
			// a hero that spawns meanwhile shows its own panel.
			pvpBG.SetActive (false);
			pvpText.SetActive (false);
			if (modePVP) {
				for (int i=0; i<player_heroes.Length; i++) {
					if (player_heroes [i] != null) {
						players.Remove (player_heroes [i]);
						DestroyObject (player_heroes [i]);
						player_heroes [i] = null;
					}
				}
			}
			modePVP = false;
		}

		public void bci() {
			// Every hero has taken the reward of the angel or demon: the heroes are saved and the
			// game goes on.
			for (int i=0; i<player_active.Length; i++) {
				if (bds (i)) {
					AssignHeroToSlot (i);
				}
			}
			StartCoroutine (ResumeAfterMenus ());
		}

		public void bck(bool b) {
			// Leaves the pause menu: every menu closes (the idle players' first, as the GUI does) and
			// the game goes on, unless b keeps it paused.
			for (int i=0; i<player_active.Length; i++) {
				if (!player_active [i]) {
					guiController.ChangeState (i, 3);
				}
			}
			for (int i=0; i<player_active.Length; i++) {
				if (player_active [i]) {
					guiController.ChangeState (i, -1);
				}
			}
			UI_pause = b;
		}

		public void bcl(int playerID, int slot, int inventoryIndex, int action) {
			// An item stored in the inventory: action 0 equips it (the item it replaces takes its
			// place), action 2 sells it for the price the inventory shows.
			obj_player obj_p = player_heroes [playerID].GetComponent<obj_player> ();
			List<Item> stored = obj_p.inventory [slot];
			Item item = stored [inventoryIndex];
			if (action == 0) {
				Item replaced = EquipItem (obj_p, item);
				if (replaced != null) {
					stored [inventoryIndex] = replaced;
				} else {
					stored.RemoveAt (inventoryIndex);
				}
			} else if (action == 2) {
				stored.RemoveAt (inventoryIndex);
				obj_p.gold = Mathf.Min (obj_p.gold + ItemFactory.GetSecondaryStat (item.quality, item.isEpic), ItemFactory.MaxGold);
			}
			AssignHeroToSlot (playerID);
		}

		public void bcw(List<List<int>> storeNumbers) {
			// Every hero gets the big treasure it chose (page, link): an item equipped (link 0) or
			// stored, or the gold of the third offer. Without items or free inventory space only the
			// gold was offered: the third offer's gold, or 1 when there were no offers at all.
			for (int i=0; i<player_active.Length; i++) {
				if (!bds (i)) {
					continue;
				}
				obj_player obj_p = player_heroes [i].GetComponent<obj_player> ();
				List<Item> items = newItemSelection [i];
				int page = storeNumbers [i] [0];
				int link = storeNumbers [i] [1];
				if (items.Count <= 0) {
					obj_p.gold = Mathf.Min (obj_p.gold + 1, ItemFactory.MaxGold);
				} else if (obj_p.va () <= 0 || page == 2) {
					obj_p.gold = Mathf.Min (obj_p.gold + items [2].quality, ItemFactory.MaxGold);
				} else if (link == 0) {
					Item replaced = EquipItem (obj_p, items [page]);
					if (replaced != null) {
						obj_p.inventory [replaced.type].Add (replaced);
					}
				} else {
					obj_p.inventory [items [page].type].Add (items [page]);
				}
				AssignHeroToSlot (i);
			}
			StartCoroutine (ResumeAfterMenus ());
		}

		// The GUI closes the heroes' menus right after bcw and bci, and each state it sets pauses
		// the game (bcn), so the game goes on from the next frame.
		System.Collections.IEnumerator ResumeAfterMenus () {
			yield return null;
			UI_pause = false;
		}

		// The dungeon is cleared: its score (lastScore) and, for every hero, its best time and
		// fewest hits in it and the next dungeon opened. The score grows with the enemy level the
		// dungeon ended at and with the difficulty, and shrinks with the party's hits as its evasion
		// does (bbl).
		private void RecordDungeonResult () {
			int heroes = 0;
			int hits = 0;
			for (int i=0; i<player_active.Length; i++) {
				if (bds (i)) {
					heroes++;
					hits += dungeonHits [i];
				}
			}
			if (heroes > 0) {
				hits /= heroes;
			}
			int score = (int)(dungeon_level * 100f * GameHelpers.CasualMultipliers [optionsDifficulty] * 100f / (100f + hits));
			guiController.lastScore = score;
			UnlockScoreAchievements (score);
			// Clearing dungeon n (counted from 1) unlocks the classes and champions whose text asks
			// to clear dungeon n in adventure mode; the start loads it back.
			if (gameValues [0] <= atDungeon) {
				gameValues [0] = atDungeon + 1;
				SaveStorage.SaveGameData (ref gameValues);
			}
			for (int i=0; i<player_active.Length; i++) {
				if (!bds (i)) {
					continue;
				}
				obj_player obj_p = player_heroes [i].GetComponent<obj_player> ();
				while (obj_p.bestDungeonTime.Count <= atDungeon) {
					obj_p.bestDungeonTime.Add (0f);
				}
				while (obj_p.bestDungeonHit.Count <= atDungeon) {
					obj_p.bestDungeonHit.Add (-1);
				}
				if (obj_p.bestDungeonTime [atDungeon] <= 0f || dungeonTime < obj_p.bestDungeonTime [atDungeon]) {
					obj_p.bestDungeonTime [atDungeon] = dungeonTime;
				}
				if (obj_p.bestDungeonHit [atDungeon] < 0 || dungeonHits [i] < obj_p.bestDungeonHit [atDungeon]) {
					obj_p.bestDungeonHit [atDungeon] = dungeonHits [i];
				}
				if (obj_p.lastAdventureDungeon <= atDungeon) {
					obj_p.lastAdventureDungeon = atDungeon + 1;
				}
				// Dungeon n (counted from 1) unlocks ACH_Dn, for a hardcore hero also ACH_HCn, which
				// follows the fourteen ACH_D in SteamScript's list.
				achievementScript.UnlockAchievementByIndex (atDungeon);
				if (obj_p.isHardcore) {
					achievementScript.UnlockAchievementByIndex (14 + atDungeon);
				}
				// A hardcore hero that clears the last dungeon has completed its run.
				if (obj_p.isHardcore && atDungeon >= progress.dungeons.Length - 2) {
					UnlockHardcoreAchievement (true);
				}
			}
		}

		// Equips item in the slot of its type and returns the item it replaces, null for an empty
		// slot. The stats follow, and the epic items worn count for the epic achievements.
		private Item EquipItem (obj_player obj_p, Item item) {
			Item replaced = obj_p.eq_items [item.type];
			obj_p.eq_items [item.type] = item;
			obj_p.xb ();
			int epics = 0;
			for (int i=0; i<obj_p.eq_items.Length; i++) {
				if (obj_p.eq_items [i] != null && obj_p.eq_items [i].isEpic) {
					epics++;
				}
			}
			UnlockEpicAchievements (epics);
			if (replaced == null || replaced.type < 0) {
				return null;
			}
			return replaced;
		}
	}
}
