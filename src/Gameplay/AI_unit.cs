/*
 * Drives a computer-controlled fighter from a coroutine that ticks every 0.05 s. Each tick serves
 * pending attack requests, but a full decision runs only when a randomized countdown expires. A
 * decision prunes the enemy list, keeps or picks a target (random, closest or a sensed enemy) and
 * lets SetAnswer roll an answer code. That code selects standing still, random wandering, or
 * chasing and fleeing through a tile pathfinder. Skill zones built around the unit report enemies
 * through AddZoneTarget, and HandleAttackMovement fires the first skill whose zone holds a
 * hittable enemy. Movement leaves the class only as four key flags passed to obj_unit.SetInput.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Gameplay {
public class AI_unit : MonoBehaviour {
	public bool AI_activated = true;
	public float behAnger = 50f;		// Probabilidad de que el próximo ataque sea un ataque.
	/// <summary>
	/// Inspector value captured in Awake; ScaleAngerByHealth always scales from it, so repeated
	/// calls do not compound.
	/// </summary>
	private float behAngerOriginal = 50f;
	/// <summary>
	/// Chance in percent that a decision commits to attacking or fleeing (codes 3 and 4); otherwise
	/// it falls back to the laziness roll.
	/// </summary>
	public float behCertainty = 50f;
	/// <summary>
	/// Chance in percent that an uncommitted decision stands still (code 1) instead of wandering
	/// randomly (code 2).
	/// </summary>
	public float behLaziness = 50f;
	/// <summary>
	/// Chance in percent that TargetAssignment picks a random fighter instead of the closest; above
	/// 50 the unit also retargets whenever the danger cooldown runs out and ignores OnTargetSeen
	/// and OnTargetHeard.
	/// </summary>
	public float behCraziness = 50f;
	[HideInInspector]
	public bool allowSkills = true;		// Usar habilidades o no?

	[HideInInspector]
	public bool AI_key_right;
	[HideInInspector]
	public bool AI_key_down;
	[HideInInspector]
	public bool AI_key_left;
	[HideInInspector]
	public bool AI_key_up;

	/// <summary>
	/// Enemies of other forces, filled by ResetAI and pruned of inactive objects before each
	/// decision.
	/// </summary>
	private List<GameObject> fighters = new List<GameObject>();

	/// <summary>
	/// Answer code: 1 stand, 2 random wander, 3 chase, 4 flee, 5 stand with fast rechecks, 6 random
	/// move after a failed attack, 7 no enemies.
	/// </summary>
	private int computerAnswer;
	/// <summary>
	/// Time accumulated since the last decision; handed to AnswerTimer and then zeroed.
	/// </summary>
	private float computerAnswerTimer;
	/// <summary>
	/// Countdown to the next decision; UpdateAI skips the decision step while it is positive.
	/// </summary>
	private float computerAnswerTimer2;
	/// <summary>
	/// Lifetime of the current answer code; when it reaches zero AnswerTimer rolls a new one.
	/// </summary>
	private float attackAnswerTimer;
	/// <summary>
	/// Cooldown after any target change; while positive, sensed enemies cannot replace the target.
	/// </summary>
	private float danger_timer;
	/// <summary>
	/// Countdown until UpdateStrategy next recomputes a chase or flee path.
	/// </summary>
	private float strategyTimer;
	/// <summary>
	/// Decision spacing: answer 5 uses the fixed fast value, answer 2 a random value between the
	/// two slow values, every other answer a random value between updateTime and randUpdateTime.
	/// </summary>
	private float fastUpdateTime = 0.07f;
	private float updateTime = 0.08f;
	private float randUpdateTime = 0.16f;	// Tiempos entre funciones main y UpdateTime para responder.
	private float slowUpdateTime = 0.2f;
	private float slowRandUpdateTime = 0.4f;
	/// <summary>
	/// Coroutine period, and also the time passed to UpdateAI on each tick.
	/// </summary>
	private float aiTickTime = 0.05f;
	/// <summary>
	/// Lifetime range in seconds for answers 3, 4 and 7.
	/// </summary>
	private float randUnderAttackMin = 2.5f;
	private float randUnderAttackMax = 5.0f;
	/// <summary>
	/// Lifetime range in seconds for answers 1 and 2.
	/// </summary>
	private float randAnimationsMin = 1f;
	private float randAnimationsMax = 2f;
	/// <summary>
	/// Fixed lifetime for answers 5 and 6.
	/// </summary>
	private float danger_attackAnswerTimer = 0.4f;
	/// <summary>
	/// Range for danger_timer after any target change.
	/// </summary>
	private float randDangerMin = 2.5f;
	private float randDangerMax = 5f;
	/// <summary>
	/// Range in seconds between strategy recalculations.
	/// </summary>
	private float randFleeOnAttackMin = 1f;
	private float randFleeOnAttackMax = 2f;
	/// <summary>
	/// Arrival tolerances: the follow values apply when approaching the target, xFleeDist on both
	/// axes when approaching a path waypoint.
	/// </summary>
	private float xFollowDist = 0.9f;
	private float yFollowDist = 0.2f;
	private float xFleeDist = 0.2f;

	/// <summary>
	/// One entry per skill slot (null when the skill has no zone), then the danger zone as one
	/// extra entry at the end; each zone's index field equals its position here.
	/// </summary>
	private List<GameObject> zones2 = new List<GameObject>();
	/// <summary>
	/// Enemies currently inside each skill zone, one list per skill slot. There is no list for the
	/// danger zone, so its index is one past the end and reports made with it are ignored.
	/// </summary>
	[HideInInspector]
	public List<List<GameObject>> zoneTargets = new List<List<GameObject>>();

	/// <summary>
	/// Keeps Start from rebuilding twice; Reset clears it so that ResetAI runs Start again.
	/// </summary>
	private bool hasBeenInitialized;
	private s2df_main_cam s2df_main_cam;
	private ZoneHash zoneHash;
	private int tiles_width;
	private int tiles_height;
	/// <summary>
	/// When set, the unit starts as if it had just come from the air and may queue basic attacks
	/// through QueueBasicAttack.
	/// </summary>
	public bool killDestr;
	/// <summary>
	/// Enables ScaleAngerByHealth.
	/// </summary>
	public bool angerOnLife;
	private obj_unit obj_unit;
	private AnimationController anim;
	private Transform myTransform;

	/// <summary>
	/// Camera.main must exist here, or the first two lookups throw.
	/// </summary>
	private void Awake () {
		s2df_main_cam = Camera.main.GetComponent<s2df_main_cam>();
		zoneHash = Camera.main.GetComponent<ZoneHash>();
		obj_unit = GetComponent<obj_unit>();
		anim = GetComponent<AnimationController>();
		myTransform = transform;
		behAngerOriginal = behAnger;
	}
	/// <summary>
	/// ResetAI also calls this after Reset has cleared the flag. Each run replaces the zones
	/// and sets the air flags.
	/// </summary>
	void Start () {
		if (hasBeenInitialized) {
			return;
		}
		// Tile counts are copied once; GetQuarter, AddNode and the flee scan read these copies.
		tiles_width = s2df_main_cam.tiles_width;
		tiles_height = s2df_main_cam.tiles_height;
		RebuildZones();
		// Floating units start with all three air flags set; the flags go into every IsThereATile
		// query, so they change which tiles count as walkable.
		if (obj_unit && obj_unit.UNIT_floating) {
			computerComesFromAir = true;
			justComeFromAir = true;
			lastIsComesFromAir = true;
		}
		if (killDestr) {
			justComeFromAir = true;
			lastIsComesFromAir = true;
		}
		// Skills HandleDefense tries, in this order, while grounded: two block buffs and then the
		// unit's basic attack.
		skillsNotToUse = new string[]{"buff_boss_block", "buff_block", obj_unit.attackName};
		hasBeenInitialized = true;
	}
	/// <summary>
	/// Only clears the flag; the rebuild happens on the next ResetAI.
	/// </summary>
	public void Reset () {
		if (!hasBeenInitialized) {
			return;
		}
		hasBeenInitialized = false;
	}
	/// <summary>
	/// Starts the tick loop; each OnEnable call starts another instance of the coroutine.
	/// </summary>
	private void OnEnable() {
		StartCoroutine(UpdateAll());
	}
	IEnumerator UpdateAll () {
		// Loops forever; AI_activated is checked again on every tick, so the AI can be paused
		// without stopping the coroutine.
		for (;;) {
			if (AI_activated) {
				UpdateAI(aiTickTime);
			}
			yield return new WaitForSeconds(aiTickTime);
		}
	}

	/// <summary>
	/// Returns the AI to a fresh state: it drops the path, releases the keys, collects enemies
	/// again from the camera and zeroes every timer, so the next tick decides at once. SetAnswer(0)
	/// gives the new answer its own lifetime.
	/// </summary>
	public void ResetAI () {
		if (!hasBeenInitialized) {
			Start();
		}
		if (!AI_activated) {
			return;
		}
		pathFindingList.Clear();
		StopMove();
		fighters.Clear();
		s2df_main_cam.CollectEnemiesOfOtherForce(gameObject, fighters);
		computerAnswerTimer = 0f;
		computerAnswerTimer2 = 0f;
		attackAnswerTimer = 0f;
		danger_timer = 0f;
		strategyTimer = 0f;
		nextDefend = false;
		nextBasicAttack = false;
		nextAttack = false;
		SetAnswer(0);
	}
	private void UpdateFighters () {		// Actualizar la lista de peleadores.
		if (fighters.Count <= 0) {
			return;
		}
		// Iterates backwards so removals do not shift entries not yet visited.
		for (int i = fighters.Count - 1; i >= 0; i--) {
			GameObject o = fighters[i];
			if (!GameHelpers.IsActiveObject(o)) {
				fighters.Remove(o);
			}
		}
	}
	/// <summary>
	/// Every target change made here restarts the danger cooldown, so sensed enemies are ignored
	/// for 2.5 to 5 seconds afterwards.
	/// </summary>
	private void TargetAssignment () {
		if (fighters.Count <= 0) {
			return;
		}
		danger_timer = Random.Range(randDangerMin, randDangerMax);
		// Example: with behCraziness 30, a roll from 0 to 30 picks randomly and a roll above 30
		// picks the closest.
		if (Random.Range(0f, 100f) <= behCraziness) {
			TargetAssignment_Random();
		} else {
			TargetAssignment_Closest();
		}
	}
	private void TargetAssignment_Closest () {	// Ataca al que esté más cerca al llamarla.
		if (fighters.Count <= 0) {
			return;
		}
		// Distance uses x and y only; scanning backwards with a strict comparison keeps the
		// higher-index fighter on a tie.
		float closest = 999999f;
		Vector2 myPos = new Vector2(myTransform.position.x, myTransform.position.y);
		for (int i = fighters.Count - 1; i >= 0; i--) {
			GameObject fighter = fighters[i];
			Vector2 fighterPos = new Vector2(fighter.transform.position.x, fighter.transform.position.y);
			float dist = Vector2.Distance(myPos, fighterPos);
			if (dist < closest) {
				closest = dist;
				target = fighter;
			}
		}
	}
	private void TargetAssignment_Random () {	// Ataca a alguien random en cada llamada.
		if (fighters.Count <= 0) {
			return;
		}
		int rand = Random.Range(0, fighters.Count);
		target = fighters[rand];
	}
	/// <summary>
	/// A sensed enemy replaces the target only after danger_timer has run out, and the replacement
	/// restarts the cooldown.
	/// </summary>
	private void TargetAssignment_Danger (GameObject danger) {	// Se llama por peligro!
		if (danger_timer > 0f) {
			return;
		}
		danger_timer = Random.Range(randDangerMin, randDangerMax);
		target = danger;
	}
	/// <summary>
	/// Codes below zero roll lazy (1) or random (2), zero rolls the full tree, and any other value
	/// is stored as given. With every trait at 50, a zero roll gives 3, 4, 1 and 2 a quarter of the
	/// time each.
	/// </summary>
	private void SetAnswer (int newAnswer) {
		if (newAnswer < 0) {	// Aleatorio entre lazy o no.
			float rand = Random.Range(0f, 100f);
			if (rand <= behLaziness) {
				computerAnswer = 1;		// Se vuelve lento en el contador attackAnswerTimer.
			} else {
				computerAnswer = 2;
			}
		} else if (newAnswer == 0) {
			float rand = Random.Range(0f, 100f);
			if (rand <= behCertainty) {	// Se vuelve necio en el contador attackAnswerTimer.
				rand = Random.Range(0f, 100f);
				if (rand <= behAnger) {	// Ataque
					computerAnswer = 3;
				} else {
					computerAnswer = 4;
				}
			} else {	// Aleatorio entre lazy o no.
				rand = Random.Range(0f, 100f);
				if (rand <= behLaziness) {
					computerAnswer = 1;		// Se vuelve lento en el contador attackAnswerTimer.
				} else {
					computerAnswer = 2;
				}
			}
		} else {
			computerAnswer = newAnswer;
		}

		// Each answer gets a lifetime: 1 to 2 s for codes up to 2, 0.4 s for 5 and 6, and 2.5 to 5
		// s for 3, 4 and 7.
		if (computerAnswer <= 2) {	// Random attack/dodge timer.
			attackAnswerTimer = Random.Range(randAnimationsMin, randAnimationsMax);
		} else if (computerAnswer == 5 || computerAnswer == 6) {	// Reaction timer
			attackAnswerTimer = danger_attackAnswerTimer;
		} else {
			attackAnswerTimer = Random.Range(randUnderAttackMin, randUnderAttackMax);
		}

		// Code 5 also forces the next decision 0.07 s away.
		if (computerAnswer == 5) {
			computerAnswerTimer2 = fastUpdateTime;
		}
	}
	/// <summary>
	/// time is the span accumulated since the last decision, not the length of one tick.
	/// </summary>
	private void AnswerTimer (float time) {
		attackAnswerTimer -= time;
		if (attackAnswerTimer <= 0f) {
			SetAnswer(0);
		}

		// A unit with behCraziness above 50 retargets whenever the cooldown is spent;
		// TargetAssignment restarts the cooldown, so this repeats every 2.5 to 5 s.
		if (danger_timer > 0f) {
			danger_timer -= time;
		} else if (behCraziness > 50f) {
			TargetAssignment();
		}

		// Codes 0, 1 and 5 stand still; only 5 counts as attacking, so only it can fire a skill
		// before the keys are released.
		if (computerAnswer <= 1 || computerAnswer == 5) {
			HandleAttackMovement(false);
			StopMove();
			return;
		}
		if (computerAnswer == 2 || computerAnswer == 6) {
			HandleRandom();
			return;
		}
		// Codes 3, 4 and 7 move by strategy: the path is refreshed first, then the keys are
		// steered toward the waypoint or the target.
		UpdateStrategy(time);
		HandleNormal();
	}
	/// <summary>
	/// Codes 3 to 6 count as attacking; HandleAttackMovement and DefendFromDanger do nothing for
	/// any other code.
	/// </summary>
	private bool IsAttacking () {
		if (computerAnswer == 3 || computerAnswer == 4 || computerAnswer == 5 || computerAnswer == 6) {
			return true;
		}
		return false;
	}
	/// <summary>
	/// percent is the remaining health in percent. Example: 60 with an original anger of 50 gives
	/// modifier 0.7 and anger 35; below 10 anger drops to 5% of the original.
	/// </summary>
	public void ScaleAngerByHealth (float percent) {
		if (!angerOnLife) {
			return;
		}
		float modifier = 1f;
		if (percent >= 75f) {
			modifier = 1f;
		} else if (percent >= 50f) {
			modifier = 0.7f;
		} else if (percent >= 25f) {
			modifier = 0.45f;
		} else if (percent >= 10f) {
			modifier = 0.2f;
		} else {
			modifier = 0.05f;
		}
		behAnger = behAngerOriginal * modifier;
	}

	/// <summary>
	/// Copied in order from obj_unit with the basic attack appended, so slot i matches obj_unit's
	/// skill i and the last slot is the basic attack.
	/// </summary>
	[HideInInspector]
	public string[] skillName;
	/// <summary>
	/// Skill group type per slot, read from CombatTables; DefendFromDanger uses only groups
	/// containing 'd'.
	/// </summary>
	[HideInInspector]
	public string[] skillGroupName;
	/// <summary>
	/// Skill zones are built first and the danger zone last, which keeps zone indices aligned with
	/// skill slots.
	/// </summary>
	private void CreateDefaultSkills () {
		if (!obj_unit) {
			return;
		}
		InitializeSkillsArray();
		CreateDefaultZones();
	}
	private void InitializeSkillsArray () {
		skillName = new string[obj_unit.skillName.Length + 1];	// Habilidades y skillAttack.
		skillGroupName = new string[obj_unit.skillName.Length + 1];
		for (int i = 0; i < skillName.Length; i++) {
			if (i == skillName.Length - 1) {
				skillName[i] = obj_unit.attackName;
			} else {
				skillName[i] = obj_unit.skillName[i];
			}
		}
		for (int i = 0; i < skillName.Length; i++) {	// Assign skill group name.
			string skillN = skillName[i];
			GameObject zone = null;
			// An unknown name gets an empty group name and no zone.
			if (!CombatTables.AttackStates.ContainsKey(skillN)) {
				print ("Skill '" + skillN + "' not found.");
				skillGroupName[i] = "";
			} else {
				skillGroupName[i] = CombatTables.AttackStates[skillN].sktype;
				// A zone is made only when sklife is non-empty.
				if (CombatTables.AttackStates[skillN].sklife.Length > 0) {
					// A named zone from ZoneHash comes first; an empty name falls back to a
					// generic zone built from sklife.
					string zoneName = zoneHash.GetZone(skillN);
					if (zoneName.Length > 0) {
						zone = GameHelpers.CreateNamedZone (gameObject, zoneName, myTransform.position.x, myTransform.position.y);
					} else {
						zone = GameHelpers.CreateZone (gameObject, myTransform.position.x, myTransform.position.y, CombatTables.AttackStates[skillN].sklife);
					}
					// The stored index is zones2.Count before the Add, which is this slot's
					// position.
					if (zone.GetComponent<Zone>()) {
						zone.GetComponent<Zone>().index = zones2.Count;
					}
				}
			}
			// Every skill takes a place, with no zone if it has none, so zone i matches skill i.
			zones2.Add(zone);
			zoneTargets.Add(new List<GameObject>());
		}
	}
	/// <summary>
	/// Appended after every skill slot, so its index equals zoneTargets.Count.
	/// </summary>
	private void CreateDefaultZones () {
		GameObject zone = GameHelpers.CreateDangerZone(gameObject, myTransform.position.x, myTransform.position.y);
		if (zone.GetComponent<Zone>()) {
			zone.GetComponent<Zone>().index = zones2.Count;
		}
		zones2.Add(zone);
	}
	/// <summary>
	/// Destroys the current zone objects before building new ones, so repeated calls do not leave
	/// old zones in the scene.
	/// </summary>
	public void RebuildZones () {
		foreach (GameObject z in zones2) {
			Destroy(z);
		}
		zones2.Clear();
		zoneTargets.Clear();
		CreateDefaultSkills();
	}
	/// <summary>
	/// Duplicates are ignored. A hit on the current active target queues a zone attack for the next
	/// tick through nextAttack.
	/// </summary>
	public void AddZoneTarget (GameObject hit, int index) {
		if (index < 0 || index >= zoneTargets.Count) {
			return;
		}
		if (!zoneTargets[index].Contains(hit)) {
			zoneTargets[index].Add(hit);
		}
		if (GameHelpers.IsActiveObject(target) && hit == target) {
			nextAttack = true;
		}
	}
	public void RemoveZoneTarget (GameObject hit, int index) {
		if (index < 0 || index >= zoneTargets.Count) {
			return;
		}
		if (zoneTargets[index].Contains(hit)) {
			zoneTargets[index].Remove(hit);
		}
	}
	[HideInInspector]
	public bool nextAttack;
	/// <summary>
	/// Queues a basic attack only for killDestr units, only from the basic-attack slot, and never
	/// while fleeing (code 4).
	/// </summary>
	public void QueueBasicAttack (GameObject zone, int index) {
		if (!AI_activated) {
			return;
		}
		if (!killDestr) {
			return;
		}
		if (index != skillName.Length - 1) {
			return;
		}
		if (computerAnswer == 4) {
			return;
		}
		nextBasicAttack = true;
	}
	[HideInInspector]
	public bool nextDefend;
	[HideInInspector]
	public bool nextBasicAttack;
	private void HandleAttackMovement (bool atkWhenReady) {
		if (!AI_activated) {
			return;
		}
		if (zoneTargets.Count <= 0) {
			return;
		}
		if (!obj_unit) {
			return;
		}
		if (!anim) {
			return;
		}
		if (!IsAttacking ()) {
			return;
		}
		if (!allowSkills) {
			HandleDefense (false);
			return;
		}

		// _hit counts targets that are active, animated, not grounded and at an air_z no higher
		// than 1.1 times DefaultScale; _hit3 also counts grounded ones. Inactive entries are
		// pruned here. Example: a zone holding one grounded target, one above the height limit and
		// one other gives hits 1 and hitsOnGrounded 2.
		int zonesHit = 0;
		int[] hits = new int[zoneTargets.Count];
		for (int i = 0; i < zoneTargets.Count; i++) {
			hits[i] = 0;
		}
		int zonesHitOnGrounded = 0;
		int[] hitsOnGrounded = new int[zoneTargets.Count];
		for (int i = 0; i < zoneTargets.Count; i++) {
			hitsOnGrounded[i] = 0;
		}
		for (int i = 0; i < zoneTargets.Count; i++) {
			if (zoneTargets[i].Count > 0) {
				int _hit = zoneTargets[i].Count;
				int _hit3 = zoneTargets[i].Count;
				for (int e = zoneTargets[i].Count - 1; e >= 0; e--) {
					if (!GameHelpers.IsActiveObject(zoneTargets[i][e])) {
						zoneTargets[i].Remove(zoneTargets[i][e]);
						_hit--;
						_hit3--;
					} else {
						AnimationController ac = zoneTargets[i][e].GetComponent<AnimationController>();
						if (!ac) {
							_hit--;
							_hit3--;
						} else if (ac.isGrounded) {
							_hit--;
						} else if (ac.air_z > GameHelpers.DefaultScale * 1.1f) {
							_hit--;
							_hit3--;
						}
					}
				}
				hits[i] = _hit;
				zonesHit += _hit;
				hitsOnGrounded[i] = _hit3;
				zonesHitOnGrounded += _hit3;
			}
		}

		// Zones holding non-grounded targets come first, tried in slot order, and the first skill
		// that fires ends the search. Only when no zone holds such a target are grounded targets
		// attacked, and then only with zones whose HitGrounded is set.
		if (zonesHit > 0) {
			for (int i = 0; i < zoneTargets.Count; i++) {	// Zones available.
				if (hits[i] > 0) {	// Available zone to attack
					if (ExecuteZoneAttack(i)) {
						return;
					}
				}
			}
		} else if (zonesHitOnGrounded > 0) {
			for (int i = 0; i < zoneTargets.Count; i++) {	// Zones available.
				if (hitsOnGrounded[i] > 0 && zones2[i].GetComponent<Zone> ().HitGrounded) {	// Available zone to attack and grounded target on a hit zone.
					if (ExecuteZoneAttack(i)) {
						return;
					}
				}
			}
		}
		// Nothing fired: the unit switches to random movement for 0.4 s.
		SetAnswer(6);
	}
	/// <summary>
	/// The last slot is the basic attack; every other slot maps directly onto obj_unit's skill
	/// index.
	/// </summary>
	private bool ExecuteZoneAttack (int zonIndex) {
		if (zonIndex == zoneTargets.Count - 1) {	// Base Attack
			return obj_unit.IsAttackPressed();
		}
		return obj_unit.TryUseSkill (zonIndex);
	}
	private bool SpecialSpamSkill () {	// Returns wether or not executed a repeating skill
		if (!AI_activated) {
			return false;
		}
		if (!obj_unit) {
			return false;
		}
		if (obj_unit.spamIniTimer > 0f) {
			return false;
		}
		if (!anim) {
			return false;
		}
		if (!allowSkills) {
			return false;
		}
		if (obj_unit.spamSkill.Length == 0) {
			return false;
		}
		if (obj_unit.baseCD.Length == 0) {
			return false;
		}
		// Only indices present in both spamSkill and baseCD are considered; the first flagged
		// skill that fires wins.
		int max = Mathf.Min(obj_unit.spamSkill.Length, obj_unit.baseCD.Length);
		for (int i = 0; i < max; i++) {
			if (obj_unit.spamSkill[i] && obj_unit.TryUseSkill (i)) {
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Served on the next tick by HandleTryToAttack.
	/// </summary>
	public void RequestDefend () {
		nextDefend = true;
	}
	/// <summary>
	/// Tries the skills whose group contains 'd' in slot order, the last slot being the basic
	/// attack; unknown skills have an empty group and are skipped.
	/// </summary>
	private void DefendFromDanger () {
		if (!AI_activated) {
			return;
		}
		if (!obj_unit) {
			return;
		}
		if (!anim) {
			return;
		}
		if (!IsAttacking ()) {
			return;
		}
		if (!allowSkills) {
			HandleDefense (true);
			return;
		}
		if (skillName.Length != skillGroupName.Length) {
			print ("Danger(): Different skillName lengths...");
		}
		int length = Mathf.Min(skillName.Length, skillGroupName.Length);
		if (length > 0) {
			for (int i = 0; i < length; i++) {
				if (skillGroupName[i].IndexOf("d") >= 0) {	// Group contains 'd'
					if (i == length - 1) {	// Base Attack
						if (obj_unit.IsAttackPressed()) {	// Attack or defend by danger.
							return;
						}
					} else {
						if (obj_unit.TryUseSkill (i)) {	// Attack or defend by danger.
							return;
						}
					}
				}
			}
		}
	}
	private string[] skillsNotToUse;
	/// <summary>
	/// Acts only while the animation state is grounded; tries the listed skills in order and stops
	/// at the first success.
	/// </summary>
	private void HandleDefense (bool dng) {
		if (!anim) {
			return;
		}
		if (anim.atAni == "grounded") {
			for (int i = 0; i < skillsNotToUse.Length; i++) {
				if (obj_unit.TryUseSkillByName(skillsNotToUse[i])) {
					break;
				}
			}
		}
	}

	/// <summary>
	/// Passed to every IsThereATile query, so they change which tiles count as walkable.
	/// FleeToSafestQuarter clears justComeFromAir, and UpdateStrategy restores it from
	/// lastIsComesFromAir.
	/// </summary>
	private bool computerComesFromAir;
	private bool justComeFromAir;
	private bool lastIsComesFromAir;
	/// <summary>
	/// Remaining tile waypoints; the one currently being walked to has already been removed and
	/// stored in pathFindingGoal.
	/// </summary>
	private List<ScreenResolution> pathFindingList = new List<ScreenResolution>();
	/// <summary>
	/// (-1,-1) means no waypoint, and HandleNormal then follows the target.
	/// </summary>
	private Vector2 pathFindingGoal = new Vector2(-1f,-1f);
	/// <summary>
	/// Units with behCraziness above 50 ignore sensed enemies.
	/// </summary>
	public void OnTargetSeen (GameObject enemy) {
		if (!AI_activated) {
			return;
		}
		if (behCraziness > 50f) {
			return;
		}
		TargetAssignment_Danger (enemy);
	}
	public void OnTargetHeard (GameObject enemy) {
		if (!AI_activated) {
			return;
		}
		if (behCraziness > 50f) {
			return;
		}
		TargetAssignment_Danger (enemy);
	}
	[HideInInspector]
	public GameObject target;
	/// <summary>
	/// Example: a decision sets the countdown to 0.12; ticks of 0.05 leave 0.07, 0.02 and then
	/// -0.03, so the third tick decides and AnswerTimer receives the 0.15 s accumulated.
	/// </summary>
	private void UpdateAI (float timePassed) {
		if (!AI_activated) {
			return;
		}
		computerAnswerTimer += timePassed;
		computerAnswerTimer2 -= timePassed;
		// Runs on every tick, before the countdown check, so queued attacks are not delayed by the
		// decision spacing.
		HandleTryToAttack();
		if (computerAnswerTimer2 > 0f) {
			return;
		}
		UpdateFighters();
		// With no enemies the unit switches to code 7 once and stops. The countdown is not reset,
		// so this check repeats every tick until enemies appear.
		if (fighters.Count <= 0) {
			if (computerAnswer != 7) {
				HandleLonely();
			}
			return;
		}
		if (!GameHelpers.IsActiveObject(target)) {
			TargetAssignment();
		}
		AnswerTimer(computerAnswerTimer);
		if (computerAnswer == 2) {
			computerAnswerTimer2 = Random.Range(slowUpdateTime, slowRandUpdateTime);
		} else if (computerAnswer == 5) {
			computerAnswerTimer2 = fastUpdateTime;
		} else {
			computerAnswerTimer2 = Random.Range(updateTime, randUpdateTime);
		}
		computerAnswerTimer = 0f;
	}

	private void HandleTryToAttack () {
		// Order of priority: defend, spam skill, basic attack, zone attack, and at most one of
		// them runs. All flags are cleared afterwards, so a request not served this tick is
		// dropped.
		if (nextDefend) {
			DefendFromDanger();
		} else if (SpecialSpamSkill()) {
			;
		} else if (nextBasicAttack) {
			obj_unit.IsAttackPressed();
		} else if (nextAttack) {
			HandleAttackMovement(true);
		}
		nextDefend = false;
		nextBasicAttack = false;
		nextAttack = false;
	}
	/// <summary>
	/// Steers toward the current waypoint, or else toward the target. Once inside the tolerance on
	/// both axes it either moves on to the next waypoint or, at the target, tries to attack.
	/// </summary>
	private void HandleNormal () {
		Vector2 gPos;		// Moving towards position
		int gSta;			// Goal status: 0 -> None;	1 -> PathFinding;	2 -> Target;
		float gDist_x;		// Maximum distance (x)
		float gDist_y;		// Maximum distance (y)

		if (pathFindingGoal != new Vector2(-1f, -1f)) {		// Has a path finding goal.
			gPos = pathFindingGoal;
			gSta = 1;	// pathFinding
			gDist_x = xFleeDist;
			gDist_y = xFleeDist;
		} else if (GameHelpers.IsActiveObject(target)) {				// Doesn't have any goal but still has a target.
			gPos = new Vector2(target.transform.position.x, target.transform.position.y);
			gSta = 2;	// target
			gDist_x = xFollowDist;
			gDist_y = yFollowDist;
		} else {											// It does not have any goal.
			return;
		}

		if (s2df_main_cam.IsWithin (myTransform.position.x, gPos.x, gDist_x)) {	// Checks if the game object is near the goal on the x axis.
			AI_key_right = false;
			AI_key_left = false;
		} else {
			// Outside the tolerance, the key for this axis points to the goal's side.
			if ((myTransform.position.x - gDist_x) < gPos.x) {
				AI_key_right = true;
				AI_key_left = false;
			} else {
				AI_key_right = false;
				AI_key_left = true;
			}
		}
		if (s2df_main_cam.IsWithin (myTransform.position.y, gPos.y, gDist_y)) {	// Checks if the game object is near the goal on the y axis.
			AI_key_up = false;
			AI_key_down = false;
		} else {
			if ((myTransform.position.y - gDist_y) < gPos.y) {
				AI_key_up = true;
				AI_key_down = false;
			} else {
				AI_key_up = false;
				AI_key_down = true;
			}
		}

		if (!AI_key_right && !AI_key_down && !AI_key_left && !AI_key_up) {
			if (gSta == 1) {
				GetNextPath ();
				// Zeroing the countdown makes the next tick decide again, so the next waypoint is
				// steered to without delay.
				computerAnswerTimer2 = 0f;
			} else if (gSta == 2) {
				HandleAttackMovement (true);
			}
		}

		obj_unit.SetInput (AI_key_right, AI_key_down, AI_key_left, AI_key_up);
	}
	/// <summary>
	/// Sets code 7, drops the path and releases all keys.
	/// </summary>
	private void HandleLonely () {
		SetAnswer(7);
		pathFindingList.Clear();
		StopMove();
	}
	private void StopMove () {
		AI_key_right = false;
		AI_key_left = false;
		AI_key_up = false;
		AI_key_down = false;
		obj_unit.SetInput (AI_key_right, AI_key_down, AI_key_left, AI_key_up);
	}
	/// <summary>
	/// Makes up to 10 rolls for a key set that presses at least one key, never presses both left
	/// and right or both up and down, and differs from the current keys; if no roll qualifies, the
	/// last one is used.
	/// </summary>
	private void HandleRandom () {
		bool right = true;
		bool down = false;
		bool left = false;
		bool up = false;

		for (int i = 0; i < 10; i++) {
			right = (Random.Range (0, 2) == 0 ? false : true);
			down = (Random.Range (0, 2) == 0 ? false : true);
			left = (Random.Range (0, 2) != 0 && !right);
			up = (Random.Range (0, 2) != 0 && !down);
			if (right || down || left || up) {
				if (right != AI_key_right || down != AI_key_down || left != AI_key_left || up != AI_key_up) {
					break;
				}
			}
		}
		AI_key_right = right;
		AI_key_left = left;
		AI_key_up = up;
		AI_key_down = down;
		obj_unit.SetInput (AI_key_right, AI_key_down, AI_key_left, AI_key_up);
	}
	/// <summary>
	/// Takes the first tile off the list and converts it to a world position; an empty list sets
	/// the no-goal value.
	/// </summary>
	private void GetNextPath () {
		if (pathFindingList.Count > 0) {
			pathFindingGoal = s2df_main_cam.GetPosToTileCoord(pathFindingList[0]);
			pathFindingList.RemoveAt(0);
		} else {
			pathFindingGoal = new Vector2(-1f, -1f);
		}
	}
	private void UpdateStrategy (float time) {	// Decide periodically whether to chase the target or flee.
		strategyTimer -= time;
		if (strategyTimer > 0f) {
			return;
		}
		// A path with more than one pending waypoint is left to finish.
		if (pathFindingList.Count > 1) {
			return;
		}
		// Restores the flag that FleeToSafestQuarter clears.
		justComeFromAir = lastIsComesFromAir;
		if (computerAnswer == 3) {
			ChaseTarget(target);
		} else if (computerAnswer == 4) {
			FleeToSafestQuarter();
		}
		strategyTimer = Random.Range(randFleeOnAttackMin, randFleeOnAttackMax);
	}
	private void ChaseTarget (GameObject chased) {
		if (!GameHelpers.IsActiveObject(chased)) {
			return;
		}
		Vector2 myPos = new Vector2(myTransform.position.x, myTransform.position.y);
		Vector2 chasedPos = new Vector2(chased.transform.position.x, chased.transform.position.y);
		HandlePathFinding(s2df_main_cam.GetPosToFloorCoord(myPos), s2df_main_cam.GetPosToFloorCoord(chasedPos), false);
	}
	private void GoToTile (ScreenResolution tile) {
		Vector2 myPos = new Vector2(myTransform.position.x, myTransform.position.y);
		HandlePathFinding(s2df_main_cam.GetPosToFloorCoord(myPos), tile, true);
	}
	private int GetQuarter (ScreenResolution tile) {	// 0: low x, low y;	1: high x;	2: high y;	3: high x, high y.
		int quarter = 0;
		// Integer halves with a strict comparison: with a width of 10, x from 0 to 5 is low and x
		// from 6 to 9 is high.
		if (tile.x > tiles_width / 2) {
			quarter++;
		}
		if (tile.y > tiles_height / 2) {
			quarter += 2;
		}
		return quarter;
	}
	private void FleeToSafestQuarter () {	// Moves towards the quarter with the fewest enemies and hazards.
		int zIndex = s2df_main_cam.GetFloorIndex ();
		if (zIndex < 0) {
			return;
		}
		justComeFromAir = false;

		int[] enemies = new int[4];
		int[] abysses = new int[4];
		int[] destructibles = new int[4];
		int[] scores = new int[4];

		if (fighters.Count > 0) {
			foreach (GameObject fighter in fighters) {
				ScreenResolution fighterTile = s2df_main_cam.GetPosToFloorCoord(new Vector2(fighter.transform.position.x, fighter.transform.position.y));
				enemies[GetQuarter(fighterTile)]++;
			}
		}
		GameObject floor = s2df_main_cam.GetFloorObject();
		if (floor != null) {
			foreach (Transform child in floor.transform) {
				GameObject obj = child.gameObject;
				if (obj.tag == "abyss") {
					abysses[GetQuarter(s2df_main_cam.GetPosToFloorCoord(new Vector2(obj.transform.position.x, obj.transform.position.y)))]++;
				} else if (obj.tag == "destr") {
					destructibles[GetQuarter(s2df_main_cam.GetPosToFloorCoord(new Vector2(obj.transform.position.x, obj.transform.position.y)))]++;
				}
			}
		}

		// Own quarter: 100 per enemy, 2 per abyss, 1 per destructible. Side-adjacent quarters add
		// 20 per enemy, and quarters 0 and 3 each border 1 and 2. Example: one enemy in quarter 0
		// gives scores 100, 20, 20 and 0, so quarter 3 is chosen.
		for (int q = 0; q < scores.Length; q++) {
			scores[q] += enemies[q] * 100 + abysses[q] * 2 + destructibles[q];
			if (q == 0 || q == 3) {		// Neighbouring quarters weigh less.
				scores[q] += enemies[2] * 20 + enemies[1] * 20;
			} else {
				scores[q] += enemies[0] * 20 + enemies[3] * 20;
			}
		}

		// Starts from the unit's own quarter and switches only on a strictly lower score, so a tie
		// keeps the current quarter or else the lowest index.
		int best = GetQuarter(s2df_main_cam.GetPosToFloorCoord(new Vector2(myTransform.position.x, myTransform.position.y)));
		for (int q = 0; q < scores.Length; q++) {
			if (scores[q] < scores[best]) {
				best = q;
			}
		}

		int stepX;
		int stepY;
		int startX;
		int startY;
		int endX;
		int endY;
		// The scan starts at the corner of the chosen quarter: quarter 0 starts at (0,0), quarter
		// 3 at the opposite corner.
		if (best == 0) {
			stepX = 1;
			stepY = 1;
			startX = 0;
			startY = 0;
			endX = tiles_width - 1;
			endY = tiles_height - 1;
		} else if (best == 1) {
			stepX = -1;
			stepY = 1;
			startX = tiles_width - 1;
			startY = 0;
			endX = 0;
			endY = tiles_height - 1;
		} else if (best == 2) {
			stepX = 1;
			stepY = -1;
			startX = 0;
			startY = tiles_height - 1;
			endX = tiles_width - 1;
			endY = 0;
		} else {
			stepX = -1;
			stepY = -1;
			startX = tiles_width - 1;
			startY = tiles_height - 1;
			endX = 0;
			endY = 0;
		}

		// If no walkable tile is found, the goal stays at (1,1).
		ScreenResolution goal = new ScreenResolution(1, 1);
		bool found = false;
		for (int y = startY; y != endY && !found; y += stepY) {		// First walkable tile from the quarter's corner.
			for (int x = startX; x != endX; x += stepX) {
				if (s2df_main_cam.IsThereATile (zIndex, x, y, computerComesFromAir, justComeFromAir)) {
					goal.x = x;
					goal.y = y;
					found = true;
					break;
				}
			}
		}
		GoToTile(goal);
	}
	private bool CheckStraightPath (int z, ScreenResolution from, ScreenResolution to) {	// Walks x first, then y, at most 30 tiles.
		ScreenResolution current = new ScreenResolution(from.x, from.y);
		// Moves one tile per iteration and returns true on an iteration with no move left, so
		// goals up to 29 steps away can pass. Example: (2,3) to (4,1) steps through (3,3), (4,3),
		// (4,2) and (4,1), each of which must exist.
		for (int i = 0; i < 30; i++) {
			int nextX = current.x;
			int nextY = current.y;
			if (nextX > to.x) {
				nextX--;
			} else if (nextX < to.x) {
				nextX++;
			} else if (nextY > to.y) {
				nextY--;
			} else if (nextY < to.y) {
				nextY++;
			} else {
				return true;
			}
			if (!s2df_main_cam.IsThereATile (z, nextX, nextY, computerComesFromAir, justComeFromAir)) {
				return false;
			}
			current.x = nextX;
			current.y = nextY;
		}
		return false;
	}
	/// <summary>
	/// A clear straight route skips the search. When chasing (execute false) no waypoint is stored,
	/// so HandleNormal steers straight at the target; when fleeing, the goal becomes the single
	/// waypoint. If the search finds nothing, SetAnswer(-1) makes the unit lazy or random.
	/// </summary>
	private void HandlePathFinding (ScreenResolution pos, ScreenResolution goal, bool execute) {
		int zIndex = s2df_main_cam.GetFloorIndex ();
		if (zIndex < 0) {
			return;
		}

		pathFindingList.Clear();
		if (CheckStraightPath(zIndex, pos, goal)) {
			if (execute) {
				pathFindingList.Add(goal);
			}
			GetNextPath ();
			return;
		}
		pathFindingList = PathFinder (pos, goal, zIndex);
		if (pathFindingList.Count <= 0) {
			SetAnswer(-1);
			return;
		}
		GetNextPath ();
	}
	/// <summary>
	/// Breadth-first search: points maps each reached tile to its parent and step count, with the
	/// start given parent (-1,-1) and 0. The tile path is then cut by up to 5 diagonal shortcuts
	/// and reduced to turning points.
	/// </summary>
	private List<ScreenResolution> PathFinder (ScreenResolution sta, ScreenResolution end, int z) {
		List<ScreenResolution> trajectory = new List<ScreenResolution>();
		List<ScreenResolution> comp_trajectory = new List<ScreenResolution>();
		Queue<ScreenResolution> pQueue = new Queue<ScreenResolution>();
		Dictionary<ScreenResolution, Way> points = new Dictionary<ScreenResolution, Way>();
		ScreenResolution nothing = new ScreenResolution(-1, -1);
		pQueue.Enqueue(sta);
		points.Add(sta, new Way(nothing, 0f));
		GetPaths(ref pQueue, ref points, sta, end, z);
		trajectory = GetTrajectory(ref points, sta, end);
		if (trajectory.Count <= 0) {
			return trajectory;
		}
		comp_trajectory = ShortenTrajectory(trajectory, z, 5);
		return ChangeTrajectory(comp_trajectory);
	}
	/// <summary>
	/// Takes one tile off the queue, stops at the goal or on an empty queue, enqueues the tile's
	/// neighbours and recurses, one call per dequeued tile.
	/// </summary>
	private void GetPaths (ref Queue<ScreenResolution> pQueue, ref Dictionary<ScreenResolution, Way> pClasif, ScreenResolution sta, ScreenResolution end, int z) {
		if (pQueue.Count <= 0) {
			return;
		}
		ScreenResolution current = pQueue.Dequeue();
		if (ScreenResolution.IsEqual(current, end)) {
			return;
		}
		float currentDist = pClasif.ContainsKey(current) ? pClasif[current].dist : 9999f;
		ScreenResolution right = new ScreenResolution(current.x + 1, current.y);
		ScreenResolution left = new ScreenResolution(current.x - 1, current.y);
		ScreenResolution up = new ScreenResolution(current.x, current.y + 1);
		ScreenResolution down = new ScreenResolution(current.x, current.y - 1);
		AddNode(current, new ScreenResolution[]{right, left, down, up}, currentDist + 1f, ref pQueue, ref pClasif, z);
		GetPaths(ref pQueue, ref pClasif, sta, end, z);
	}
	/// <summary>
	/// A neighbour is accepted when it lies inside the grid, is walkable and is reached in fewer
	/// steps than before; every step costs 1, so in breadth-first order the first arrival keeps the
	/// shortest count.
	/// </summary>
	private void AddNode (ScreenResolution current, ScreenResolution[] pts, float dist, ref Queue<ScreenResolution> pQueue, ref Dictionary<ScreenResolution, Way> pClasif, int z) {
		if (pts.Length == 0) {
			return;
		}
		for (int i = 0; i < pts.Length; i++) {
			if (!pts[i].IsOutside(0, 0, tiles_width - 1, tiles_height - 1)) {
				float pDist = pClasif.ContainsKey(pts[i]) ? pClasif[pts[i]].dist : 9999f;
				if (dist < pDist && s2df_main_cam.IsThereATile (z, pts[i].x, pts[i].y, computerComesFromAir, justComeFromAir)) {
					pQueue.Enqueue(pts[i]);
					if (pClasif.ContainsKey(pts[i])) {
						pClasif[pts[i]] = new Way(current, dist);
					} else {
						pClasif.Add(pts[i], new Way(current, dist));
					}
				}
			}
		}
	}
	/// <summary>
	/// Follows parents from the goal back to the start, for at most 1000 steps; a goal never
	/// reached gives an empty list. Example: parents (2,0)→(1,0)→(0,0) give (0,0), (1,0), (2,0).
	/// </summary>
	private List<ScreenResolution> GetTrajectory (ref Dictionary<ScreenResolution, Way> pClasif, ScreenResolution sta, ScreenResolution end) {
		List<ScreenResolution> reverseTrajectory = new List<ScreenResolution>();
		ScreenResolution localEnd = end;
		for (int i = 0; i < 1000; i++) {
			reverseTrajectory.Add(localEnd);
			if (pClasif.ContainsKey(localEnd)) {
				localEnd = pClasif[localEnd].from;
			} else {
				return new List<ScreenResolution>();
			}
			if (ScreenResolution.IsEqual(localEnd, sta) || ScreenResolution.IsEqual(localEnd, end)) {
				break;
			}
		}
		List<ScreenResolution> trajectory = new List<ScreenResolution>();
		trajectory.Add(sta);
		for (int i = reverseTrajectory.Count - 1; i >= 0; i--) {	// From inicial tile to ending tile
			trajectory.Add(reverseTrajectory[i]);
		}
		return trajectory;
	}
	private List<ScreenResolution> ChangeTrajectory (List<ScreenResolution> trajectory) {
		List<ScreenResolution> myTrajectory = new List<ScreenResolution>();
		if (trajectory.Count < 3) {
			return trajectory;
		}
		ScreenResolution p = trajectory[1];
		int dir = ScreenResolution.GetDirX(trajectory[0], p);
		// Returns the tiles where GetDirX changes between consecutive steps, then the last tile.
		// Lists shorter than 3 tiles come back unchanged.
		for (int i = 2; i < trajectory.Count; i++) {
			int n_dir = ScreenResolution.GetDirX(p, trajectory[i]);
			if (n_dir != dir) {
				myTrajectory.Add(p);
				dir = n_dir;
			}
			p = trajectory[i];
		}
		myTrajectory.Add(p);
		return myTrajectory;
	}
	/// <summary>
	/// Looks for tiles i and j at least two apart on an exact 45-degree line with a clear diagonal
	/// and drops the tiles between them; j never reaches the last tile. Example: (0,0), (1,0),
	/// (1,1), (2,1) becomes (0,0), (1,1), (2,1) if the diagonal is clear.
	/// </summary>
	private List<ScreenResolution> ShortenTrajectory (List<ScreenResolution> trajectory, int z, int shorteningsAvailable) {
		if (trajectory.Count < 3 || shorteningsAvailable <= 0) {
			return trajectory;
		}
		for (int i = 0; i < trajectory.Count - 1; i++) {
			ScreenResolution p = trajectory[i];
			if (i + 2 >= trajectory.Count) {
				break;
			}
			for (int j = i + 2; j < trajectory.Count - 1; j++) {
				ScreenResolution l = trajectory[j];
				if (Mathf.Abs (p.x - l.x) == Mathf.Abs (p.y - l.y) && DiagonalPath (p, l, z)) {
					List<ScreenResolution> nTraj = new List<ScreenResolution>();
					for (int k = 0; k < trajectory.Count; k++) {
						if (k <= i || k >= j) {
							nTraj.Add(trajectory[k]);
						}
					}
					return ShortenTrajectory(nTraj, z, shorteningsAvailable - 1);
				}
			}
		}
		return trajectory;
	}
	/// <summary>
	/// Steps along the diagonal: each tile on it must exist, and so must at least one of the two
	/// tiles beside the corner each step cuts. Only the x distance is used, so the caller checks
	/// that the line is exactly diagonal.
	/// </summary>
	private bool DiagonalPath (ScreenResolution pos, ScreenResolution goal, int z) {
		int x_dir = 1;
		if (goal.x < pos.x) {
			x_dir = -1;
		}
		int y_dir = 1;
		if (goal.y < pos.y) {
			y_dir = -1;
		}
		int C = Mathf.Abs(pos.x - goal.x);
		if (C < 1) {
			return false;
		}
		for (int i = 1; i <= C; i++) {
			ScreenResolution ipos = new ScreenResolution(pos.x + (i * x_dir), pos.y + (i * y_dir));
			if (!s2df_main_cam.IsThereATile (z, ipos.x, ipos.y, computerComesFromAir, justComeFromAir)) {
				return false;
			}
			if (!s2df_main_cam.IsThereATile (z, ipos.x, pos.y + ((i - 1) * y_dir), computerComesFromAir, justComeFromAir) && !s2df_main_cam.IsThereATile (z, pos.x + ((i - 1) * x_dir), ipos.y, computerComesFromAir, justComeFromAir)) {
				return false;
			}
		}
		return true;
	}
}
}
