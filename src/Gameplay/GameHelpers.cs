/*
 * Holds static helpers for spawning shots, summons, effects, buffs and collision zones, for
 * damage, level, cost and colour maths, and a set of tuning tables. Spawning goes through
 * SpawnPooled, which asks the Pooling component on the main camera for an object and falls back to
 * SpawnResource, which loads a prefab from Resources. The shot, summon and buff spawners then copy
 * force, caster, player number, level, damage and tint from the source object. Damage is computed
 * in two stages: CalculateBaseDamage sets a shot's outDamage when it spawns, and
 * CalculateIncomingDamage turns that value into what a target takes. Several helpers read
 * components from Camera.main, so they need a main camera carrying Pooling or s2df_main_cam.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Gameplay
{
	/// <summary>
	/// All members are static, and the public fields are mutable state shared by every caller.
	/// </summary>
	public class GameHelpers
	{
		/// <summary>
		/// Instantiates the Resources prefab at path, moves it to (x, y) while keeping its own z,
		/// parents it under parent when one is given and names it after path. An exception derived
		/// from SystemException during load or instantiation prints an error and returns null.
		/// </summary>
		public static GameObject SpawnResource(GameObject parent, string path, float x, float y)
		{
			GameObject gameObject = null;
			try
			{
				gameObject = global::UnityEngine.Object.Instantiate<GameObject>((GameObject)Resources.Load(path, typeof(GameObject)));
			}
			catch (SystemException)
			{
				MonoBehaviour.print("[ERROR] Can't instantiate '" + path + "'.");
				return null;
			}
			Vector3 position = new Vector3(x, y, gameObject.transform.position.z);
			gameObject.transform.position = position;
			if (parent != null)
			{
				gameObject.transform.parent = parent.transform;
			}
			gameObject.name = path;
			return gameObject;
		}

		/// <summary>
		/// A non-null object from the camera's Pooling.jx(path) is reactivated, passed to jz, moved
		/// to (x, y) with its own z and reparented when parent is given. If the camera has no
		/// Pooling or jx returns null, it falls back to SpawnResource. Only that fallback renames
		/// the object.
		/// </summary>
		public static GameObject SpawnPooled(GameObject parent, string path, float x, float y)
		{
			Pooling pooling = Camera.main.GetComponent<Pooling>();
			if (pooling)
			{
				GameObject gameObject = pooling.jx(path);
				if (gameObject != null)
				{
					gameObject.SetActive(true);
					pooling.jz(gameObject);
					Vector3 position = new Vector3(x, y, gameObject.transform.position.z);
					gameObject.transform.position = position;
					if (parent != null)
					{
						gameObject.transform.parent = parent.transform;
					}
					return gameObject;
				}
			}
			return GameHelpers.SpawnResource(parent, path, x, y);
		}

		/// <summary>
		/// Formats with the shared en-US NumberCulture, so the decimal separator is '.' whatever
		/// the device locale: 1.5f with "F2" gives "1.50".
		/// </summary>
		public static string FormatFloat(float value, string format)
		{
			return value.ToString(format, GameHelpers.NumberCulture);
		}

		/// <summary>
		/// Spawns "Shots/" + shotName parented under the caster, applies scale to both the
		/// transform and any DeathSpawn, and copies force, level, player number and damage from the
		/// caster. The caster may be a unit or another shot; in the shot case, level, player number
		/// and tint come from that shot, and damage comes from that shot's own caster. Initialize
		/// runs only after every field is set.
		/// </summary>
		public static GameObject SpawnCasterShot(GameObject caster, string shotName, float x, float y, float duration, Vector3 scale, float hitDelayScale, int skillIndex)
		{
			GameObject gameObject = GameHelpers.SpawnPooled(caster, "Shots/" + shotName, x, y);
			gameObject.tag = "magnet";
			DeathSpawn deathSpawn = gameObject.GetComponent<DeathSpawn>();
			if (deathSpawn)
			{
				deathSpawn.scale = scale;
			}
			gameObject.transform.localScale = scale;
			ActorBase shotActor = gameObject.GetComponent<ActorBase>();
			ActorBase casterActor = caster.GetComponent<ActorBase>();
			obj_player casterPlayer = caster.GetComponent<obj_player>();
			obj_unit casterUnit = caster.GetComponent<obj_unit>();
			obj_shot casterShot = caster.GetComponent<obj_shot>();
			obj_shot shot = gameObject.GetComponent<obj_shot>();
			if (shotActor && casterActor)
			{
				shotActor.force = casterActor.force;
			}
			if (shot)
			{
				// Overrides the prefab's speed with a near-zero value.
				shot.speed = 0.0001f;
				shot.caster = caster;
				shot.SHOT_duration = duration;
				// A shot as the caster passes on the damage of the unit that cast it.
				shot.outDamage = GameHelpers.CalculateBaseDamage(gameObject, casterShot ? casterShot.caster : caster, skillIndex);
				shot.skillIndex = skillIndex;
				shot.onDamageEffectReady = true;
				if (casterUnit)
				{
					shot.shot_level = casterUnit.unit_level;
				}
				else if (casterShot)
				{
					shot.shot_level = casterShot.shot_level;
				}
				if (casterPlayer)
				{
					shot.PLAYER_number = casterPlayer.PLAYER_number;
				}
				else if (casterShot)
				{
					shot.PLAYER_number = casterShot.PLAYER_number;
				}
				else
				{
					// -1 marks a shot whose caster is neither a player nor a shot.
					shot.PLAYER_number = -1;
				}
				if (gameObject.GetComponent<Rigidbody2D>())
				{
					// Destroy is deferred to the end of the frame, so the Rigidbody2D still exists
					// while Initialize runs below.
					global::UnityEngine.Object.Destroy(gameObject.GetComponent<Rigidbody2D>());
				}
				if (shot.nextHitDelay > 0f)
				{
					// Scales the prefab delay relative to 0.1: a hitDelayScale of 0.05 halves it
					// and 0.2 doubles it. A prefab delay of zero or less is left unchanged.
					shot.nextHitDelay *= hitDelayScale / 0.1f;
				}
				shot.Initialize();
			}
			// ApplyCasterColor does nothing unless the caster has obj_unit. A caster that is a
			// shot has its hitColor applied second, so that colour wins.
			GameHelpers.ApplyCasterColor(gameObject, caster);
			if (casterShot)
			{
				GameHelpers.ApplyTint(gameObject, casterShot.hitColor);
			}
			return gameObject;
		}

		/// <summary>
		/// Spawns "Shots/" + shotName under the camera's parent_shots at an angle, and registers it
		/// with the camera. It returns null when spawning fails. A unit source supplies caster,
		/// damage, level, player number and colour. A shot source passes on its own caster and
		/// scales its damage ratio. A source that is neither leaves those fields at their prefab
		/// values.
		/// </summary>
		public static GameObject SpawnAngledShot(GameObject source, string shotName, float x, float y, float angle, Vector3 scale, int skillIndex, bool mirrorWithSource)
		{
			s2df_main_cam mainCam = Camera.main.GetComponent<s2df_main_cam>();
			GameObject gameObject = GameHelpers.SpawnPooled(mainCam.parent_shots, "Shots/" + shotName, x, y);
			if (gameObject == null)
			{
				return null;
			}
			gameObject.transform.localScale = scale;
			DeathSpawn deathSpawn = gameObject.GetComponent<DeathSpawn>();
			if (deathSpawn)
			{
				deathSpawn.scale = scale;
			}
			// Mirrors only when asked and the source's x scale is negative; the flip is applied to
			// the scale already set from the argument.
			if (source.transform.localScale.x < 0f && mirrorWithSource)
			{
				Vector3 localScale = gameObject.transform.localScale;
				localScale.x *= -1f;
				gameObject.transform.localScale = localScale;
			}
			ActorBase shotActor = gameObject.GetComponent<ActorBase>();
			ActorBase sourceActor = source.GetComponent<ActorBase>();
			obj_player sourcePlayer = source.GetComponent<obj_player>();
			obj_unit sourceUnit = source.GetComponent<obj_unit>();
			obj_shot sourceShot = source.GetComponent<obj_shot>();
			obj_shot shot = gameObject.GetComponent<obj_shot>();
			float shotAngle = angle;
			if (shotActor && sourceActor)
			{
				shotActor.force = sourceActor.force;
			}
			if (shot)
			{
				shot.onDamageEffectReady = true;
				// A negative angle means "use the prefab's basicAngle".
				if (angle < 0f)
				{
					shotAngle = shot.basicAngle;
				}
				if (shot.randomAngle != 0f)
				{
					// Adds a uniform spread: with basicAngle 45 and randomAngle 10, the final
					// angle falls between 35 and 55.
					shotAngle += UnityEngine.Random.Range(-shot.randomAngle, shot.randomAngle);
				}
				shot.SHOT_Angle = shotAngle;
				shot.skillIndex = skillIndex;
				// A unit source counts as its own caster, and PLAYER_number is -1 unless it also
				// has obj_player.
				if (sourceUnit)
				{
					shot.caster = source;
					shot.outDamage = GameHelpers.CalculateBaseDamage(gameObject, source, skillIndex);
					shot.shot_level = sourceUnit.unit_level;
					if (sourcePlayer)
					{
						shot.PLAYER_number = sourcePlayer.PLAYER_number;
					}
					else
					{
						shot.PLAYER_number = -1;
					}
					GameHelpers.ApplyCasterColor(gameObject, source);
				}
				else if (sourceShot)
				{
					shot.caster = sourceShot.caster;
					shot.shot_level = sourceShot.shot_level;
					// Keeps the source shot's boost over its base damage: source damage 100 and
					// outDamage 300 give a ratio of 3, so a child shot with damage 50 gets
					// outDamage 150. A zero source damage falls back to recomputing from the
					// original caster.
					if (sourceShot.damage > 0f)
					{
						shot.outDamage = shot.damage * (sourceShot.outDamage / sourceShot.damage);
					}
					else
					{
						shot.outDamage = GameHelpers.CalculateBaseDamage(gameObject, sourceShot.caster, skillIndex);
					}
					shot.PLAYER_number = sourceShot.PLAYER_number;
					GameHelpers.ApplyTint(gameObject, sourceShot.hitColor);
				}
				shot.Initialize();
			}
			mainCam.RegisterUnit(gameObject);
			return gameObject;
		}

		/// <summary>
		/// Spawns a pooled summon at path under parent_shots, marks its obj_unit as a summon with
		/// the given duration and the "summon" tag, tints it from the source, then activates it.
		/// Here scale reaches only the DeathSpawn component. The AI is reset and the object is
		/// registered with the camera whether or not it has obj_unit.
		/// </summary>
		public static GameObject SpawnSummon(GameObject source, string path, float x, float y, Vector3 scale, int skillIndex, bool mirrorWithSource, float duration)
		{
			s2df_main_cam mainCam = Camera.main.GetComponent<s2df_main_cam>();
			GameObject gameObject = GameHelpers.SpawnPooled(mainCam.parent_shots, path, x, y);
			DeathSpawn deathSpawn = gameObject.GetComponent<DeathSpawn>();
			if (deathSpawn)
			{
				deathSpawn.scale = scale;
			}
			ActorBase summonActor = gameObject.GetComponent<ActorBase>();
			ActorBase sourceActor = source.GetComponent<ActorBase>();
			obj_unit sourceUnit = source.GetComponent<obj_unit>();
			obj_shot sourceShot = source.GetComponent<obj_shot>();
			obj_unit summonUnit = gameObject.GetComponent<obj_unit>();
			AI_unit summonAi = gameObject.GetComponent<AI_unit>();
			if (summonActor && sourceActor)
			{
				summonActor.force = sourceActor.force;
			}
			if (summonUnit)
			{
				summonUnit.isSummon = true;
				summonUnit.summonDuration = duration;
				gameObject.tag = "summon";
				if (sourceUnit)
				{
					GameHelpers.ApplyCasterColor(gameObject, source);
				}
				else if (sourceShot)
				{
					GameHelpers.ApplyTint(gameObject, sourceShot.hitColor);
				}
				// ActivateUnit runs before Flip and the HP change, so those act on the activated
				// unit.
				summonUnit.ActivateUnit();
				if (source.transform.localScale.x < 0f && mirrorWithSource)
				{
					summonUnit.Flip();
				}
				if (sourceUnit && summonUnit.ep_IsClone)
				{
					// Passes the source's current HP minus its max HP, which is zero or negative.
					// A source at 700 of 1000 HP gives -300.
					summonUnit.ChangeHpSimple(sourceUnit.UNIT_HP - sourceUnit.max_HP, -1);
				}
			}
			if (summonAi)
			{
				summonAi.ResetAI();
			}
			mainCam.RegisterUnit(gameObject);
			return gameObject;
		}

		/// <summary>
		/// Tints target with the caster's death_color. It returns silently for a null caster or one
		/// without obj_unit.
		/// </summary>
		private static void ApplyCasterColor(GameObject target, GameObject caster)
		{
			if (caster == null)
			{
				return;
			}
			obj_unit casterUnit = caster.GetComponent<obj_unit>();
			if (!casterUnit)
			{
				return;
			}
			GameHelpers.ApplyTint(target, casterUnit.death_color);
		}

		/// <summary>
		/// On a shot, hitColor is replaced unless keepHitColor is set, and keepSpriteColor stops
		/// all further recolouring. A unit's death_color is then set. The root SpriteRenderer is
		/// recoloured if it exists; otherwise each direct child tagged "sprite" is recoloured
		/// instead, never both.
		/// </summary>
		private static void ApplyTint(GameObject target, Color color)
		{
			obj_shot shot = target.GetComponent<obj_shot>();
			obj_unit unit = target.GetComponent<obj_unit>();
			if (shot)
			{
				if (!shot.keepHitColor)
				{
					shot.hitColor = color;
				}
				if (shot.keepSpriteColor)
				{
					return;
				}
			}
			if (unit)
			{
				unit.death_color = color;
			}
			SpriteRenderer spriteRenderer = target.GetComponent<SpriteRenderer>();
			if (spriteRenderer)
			{
				GameHelpers.SetRgbKeepAlpha(spriteRenderer, color);
				return;
			}
			// Enumerating a Transform visits only its direct children, not deeper descendants.
			foreach (Transform child in target.transform)
			{
				if (!(child.tag != "sprite"))
				{
					SpriteRenderer childRenderer = child.GetComponent<SpriteRenderer>();
					if (childRenderer)
					{
						GameHelpers.SetRgbKeepAlpha(childRenderer, color);
					}
				}
			}
		}

		/// <summary>
		/// Recolours a buff's sprite unless its buff_vars asks to keep the sprite colour.
		/// </summary>
		private static void ApplyBuffTint(GameObject buff, Color color, SpriteRenderer spriteRenderer)
		{
			buff_vars buffVars = buff.GetComponent<buff_vars>();
			if (buffVars && buffVars.keepSpriteColor)
			{
				return;
			}
			GameHelpers.SetRgbKeepAlpha(spriteRenderer, color);
		}

		/// <summary>
		/// Copies RGB from color but keeps the renderer's current alpha, so a sprite at alpha 0.5
		/// stays at 0.5 after tinting.
		/// </summary>
		public static void SetRgbKeepAlpha(SpriteRenderer spriteRenderer, Color color)
		{
			float alpha = spriteRenderer.color.a;
			Color newColor = color;
			newColor.a = alpha;
			spriteRenderer.color = newColor;
		}

		/// <summary>
		/// Builds an empty "zone" object at (x, y), scaled 4 by 4, that holds a Zone component plus
		/// the colliders of every "magnet" or "shot" event. Each matching event spawns a temporary
		/// shot through BuildZoneShape, copies its box and circle colliders here, then destroys it.
		/// An empty events array returns null without creating anything.
		/// </summary>
		public static GameObject CreateZone(GameObject parent, float x, float y, FrameEvent[] events)
		{
			if (events.Length == 0)
			{
				return null;
			}
			GameObject gameObject = new GameObject();
			Transform transform = gameObject.transform;
			Vector3 position = new Vector3(x, y, transform.position.z);
			transform.position = position;
			transform.localScale = new Vector3(4f, 4f, 1f);
			if (parent != null)
			{
				transform.parent = parent.transform;
			}
			gameObject.tag = "zone";
			Zone zone = gameObject.AddComponent<Zone>();
			bool hasShape = false;
			for (int i = 0; i < events.Length; i++)
			{
				FrameEvent frameEvent = events[i];
				// Equivalent to brk being "magnet" or "shot"; events of any other kind are
				// skipped. brm and brn are divided by 4 before they become collider offsets.
				if (!(frameEvent.brk != "magnet") || !(frameEvent.brk != "shot"))
				{
					GameObject shapeSource = GameHelpers.BuildZoneShape(parent, gameObject, zone, frameEvent.brl, x, y, frameEvent.brk, frameEvent.brp, frameEvent.brm / 4f, frameEvent.brn / 4f);
					GameHelpers.CopyColliders(shapeSource, gameObject);
					global::UnityEngine.Object.Destroy(shapeSource);
					hasShape = true;
				}
			}
			// Each built shape renames the zone to "[ZONE]" + its shot name, so the last matching
			// event decides the name; with none it stays "[ZONE]-".
			if (!hasShape)
			{
				gameObject.name = "[ZONE]-";
			}
			return gameObject;
		}

		/// <summary>
		/// Creates a fresh, non-pooled instance of the shot prefab, reads its speed, angle,
		/// duration, gravity and HitGrounded, keeps only trigger colliders and shifts them by the
		/// offsets. For a moving "shot" it lays extra colliders along its path. It also writes the
		/// zone's name and HitGrounded, then returns the temporary object for the caller to copy
		/// and destroy.
		/// </summary>
		private static GameObject BuildZoneShape(GameObject parent, GameObject zoneObject, Zone zone, string shotName, float x, float y, string kind, float angle, float offsetX, float offsetY)
		{
			GameObject gameObject = GameHelpers.SpawnResource(parent, "Shots/" + shotName, x, y);
			bool isShot = kind == "shot";
			bool hitGrounded = false;
			float speed = -1f;
			float shotAngle = angle;
			float duration = -1f;
			float gravity = 0f;
			obj_shot shot = gameObject.GetComponent<obj_shot>();
			if (shot)
			{
				speed = shot.speed;
				if (shotAngle < 0f)
				{
					// A negative angle takes the shot's own SHOT_Angle instead.
					shotAngle = shot.SHOT_Angle;
				}
				duration = shot.SHOT_duration;
				gravity = shot.SHOT_Gravity;
				if (shot.HitGrounded)
				{
					hitGrounded = true;
				}
			}
			Collider2D[] colliders = gameObject.GetComponents<Collider2D>();
			for (int i = 0; i < colliders.Length; i++)
			{
				Collider2D collider = colliders[i];
				// DestroyImmediate removes the collider at once, so the GetComponent calls below
				// find only the remaining trigger colliders; a deferred Destroy would still return
				// them this frame.
				if (!collider.isTrigger)
				{
					global::UnityEngine.Object.DestroyImmediate(collider);
				}
			}
			// Only the first box and the first circle collider serve as templates for offsets and
			// the path sweep.
			BoxCollider2D box = gameObject.GetComponent<BoxCollider2D>();
			CircleCollider2D circle = gameObject.GetComponent<CircleCollider2D>();
			if (box)
			{
				box.offset = new Vector2(box.offset.x + offsetX, box.offset.y + offsetY);
			}
			if (circle)
			{
				circle.offset = new Vector2(circle.offset.x + offsetX, circle.offset.y + offsetY);
			}
			// The sweep runs only for "shot" events with a non-negative angle, speed above 0.1 and
			// positive duration; otherwise the shape keeps just its shifted colliders.
			if (isShot && shotAngle >= 0f && speed > 0.1f && duration > 0f)
			{
				float radians = shotAngle * 3.1415927f / 180f;
				// With speed 600 and duration 2 the distance is 1, which gives ceil(1 / 0.2) = 5
				// steps at 0.2, 0.4, ..., 1.0. A distance below 0.2 still gets one step, placed at
				// 0.2.
				float distance = speed * duration / 1200f;
				float stepX;
				float stepY;
				float stepSize = 0.2f;
				int stepCount;
				if (distance < stepSize)
				{
					stepCount = 1;
				}
				else
				{
					stepCount = (int)Mathf.Ceil(distance / stepSize);
				}
				for (int k = 1; k <= stepCount; k++)
				{
					float stepDistance = (float)k * stepSize;
					stepX = Mathf.Cos(radians) * stepDistance;
					stepY = Mathf.Sin(radians) * stepDistance;
					if (gravity != 0f)
					{
						// Drops step k by k * k * 0.5 * gravity / 5000, since ArmorConstant * 200
						// is 5000, so the path bends more with each step.
						stepY -= (float)k * (float)k * 0.5f * gravity / (GameHelpers.ArmorConstant * 200f);
					}
					if (box)
					{
						BoxCollider2D boxCollider2D = gameObject.AddComponent<BoxCollider2D>();
						boxCollider2D.size = box.size;
						boxCollider2D.offset = new Vector2(box.offset.x + stepX, box.offset.y + stepY);
						boxCollider2D.isTrigger = box.isTrigger;
					}
					if (circle)
					{
						CircleCollider2D circleCollider2D = gameObject.AddComponent<CircleCollider2D>();
						circleCollider2D.radius = circle.radius;
						circleCollider2D.offset = new Vector2(circle.offset.x + stepX, circle.offset.y + stepY);
						circleCollider2D.isTrigger = circle.isTrigger;
					}
				}
			}
			zoneObject.name = "[ZONE]" + shotName;
			zone.HitGrounded = hitGrounded;
			return gameObject;
		}

		/// <summary>
		/// Spawns the "Zones/dangerZone" prefab and gives it a fixed zone-style name.
		/// </summary>
		public static GameObject CreateDangerZone(GameObject parent, float x, float y)
		{
			GameObject gameObject = GameHelpers.SpawnResource(parent, "Zones/dangerZone", x, y);
			gameObject.name = "[ZONE]dangerZone";
			return gameObject;
		}

		/// <summary>
		/// Unlike SpawnResource, the name is the bare zoneName without the "Zones/" prefix.
		/// </summary>
		public static GameObject CreateNamedZone(GameObject parent, string zoneName, float x, float y)
		{
			GameObject gameObject = GameHelpers.SpawnResource(parent, "Zones/" + zoneName, x, y);
			gameObject.name = zoneName;
			return gameObject;
		}

		/// <summary>
		/// Recreates each box and circle collider of source on target, copying only size or radius,
		/// offset and the trigger flag; other collider types and settings are not carried over.
		/// </summary>
		private static void CopyColliders(GameObject source, GameObject target)
		{
			BoxCollider2D[] boxes = source.GetComponents<BoxCollider2D>();
			for (int i = 0; i < boxes.Length; i++)
			{
				BoxCollider2D sourceBox = boxes[i];
				BoxCollider2D targetBox = target.AddComponent<BoxCollider2D>();
				targetBox.size = sourceBox.size;
				Vector2 offset = sourceBox.offset;
				targetBox.offset = new Vector2(offset.x, offset.y);
				targetBox.isTrigger = sourceBox.isTrigger;
			}
			CircleCollider2D[] circles = source.GetComponents<CircleCollider2D>();
			for (int i = 0; i < circles.Length; i++)
			{
				CircleCollider2D sourceCircle = circles[i];
				CircleCollider2D targetCircle = target.AddComponent<CircleCollider2D>();
				targetCircle.radius = sourceCircle.radius;
				Vector2 offset = sourceCircle.offset;
				targetCircle.offset = new Vector2(offset.x, offset.y);
				targetCircle.isTrigger = sourceCircle.isTrigger;
			}
		}

		/// <summary>
		/// Effects are pooled under the camera's parent_effects and registered through
		/// RegisterProjectile, not RegisterUnit.
		/// </summary>
		public static GameObject SpawnEffect(string effectName, float x, float y)
		{
			s2df_main_cam mainCam = Camera.main.GetComponent<s2df_main_cam>();
			GameObject gameObject = GameHelpers.SpawnPooled(mainCam.parent_effects, "Effects/" + effectName, x, y);
			mainCam.RegisterProjectile(gameObject);
			return gameObject;
		}

		/// <summary>
		/// Either an invisibility flag on AnimationController or an isAtk buff bonus on obj_unit
		/// counts.
		/// </summary>
		public static bool IsInvisible(GameObject target)
		{
			AnimationController animationController = target.GetComponent<AnimationController>();
			obj_unit unit = target.GetComponent<obj_unit>();
			return (animationController && animationController.isInvi) || (unit && unit.buffBonus.isAtk);
		}

		/// <summary>
		/// True if any of four sources holds: the animation endure flag, an isDef buff bonus, the
		/// unit's ep_tutorial_qm flag, or the player's statEnduFromBonusEffect.
		/// </summary>
		public static bool IsEndured(GameObject target)
		{
			AnimationController animationController = target.GetComponent<AnimationController>();
			obj_unit unit = target.GetComponent<obj_unit>();
			obj_player player = target.GetComponent<obj_player>();
			return (animationController && animationController.isEndu) || (unit && unit.buffBonus.isDef) || (unit && unit.ep_tutorial_qm) || (player && player.statEnduFromBonusEffect);
		}

		/// <summary>
		/// Uses activeSelf, so an object whose own flag is on counts as active even under an
		/// inactive parent.
		/// </summary>
		public static bool IsActiveObject(GameObject target)
		{
			return !(target == null) && target.activeSelf;
		}

		/// <summary>
		/// Requires an active object that has obj_player and an AI_unit whose AI_activated is set.
		/// </summary>
		public static bool IsActivePlayerAi(GameObject target)
		{
			if (!GameHelpers.IsActiveObject(target))
			{
				return false;
			}
			if (!target.GetComponent<obj_player>())
			{
				return false;
			}
			AI_unit ai = target.GetComponent<AI_unit>();
			return ai && ai.AI_activated;
		}

		/// <summary>
		/// Takes the lower of the two levels, clamps it to the ItemFactory level range and applies
		/// the attack formula. The result is two-thirds of that, truncated by integer division: an
		/// inner value of 100 gives 66.
		/// </summary>
		public static int CalculateLevelCost(int levelA, int levelB)
		{
			int level = Mathf.Min(levelB, levelA);
			if (level < ItemFactory.MinLevel)
			{
				level = ItemFactory.MinLevel;
			}
			else if (level > ItemFactory.MaxLevel)
			{
				level = ItemFactory.MaxLevel;
			}
			return (ItemFactory.BaseAttack + (level - 1) * ItemFactory.AttackPerLevel) * 2 / 3;
		}

		/// <summary>
		/// Fixed tiers for counts up to 17. Above that the cost is UpgradeCosts[11] (777) plus 1000
		/// for each full 5 in the count: 18 gives 777 + 3 * 1000 = 3777, and 20 gives 4777.
		/// </summary>
		public static int GetUpgradeCost(obj_player player)
		{
			int count = player.vf();
			if (count <= 10)
			{
				return 777;
			}
			if (count <= 14)
			{
				return 1777;
			}
			if (count <= 17)
			{
				return 2777;
			}
			return GameHelpers.UpgradeCosts[11] + count / GameHelpers.UpgradeStep * GameHelpers.UpgradeBaseCost;
		}

		/// <summary>
		/// Unknown buff names are logged and ignored, and targets without obj_unit are skipped
		/// before anything spawns. The buff object is pooled under the target at its position,
		/// takes the target's force and the unit's death_color tint, and is then handed to AddBuff.
		/// </summary>
		public static void ApplyBuffEffect(GameObject target, string buffName, Vector3 scale)
		{
			if (!CombatTables.BuffStates.ContainsKey(buffName))
			{
				MonoBehaviour.print("Buff '" + buffName + "' not found.");
				return;
			}
			obj_unit unit = target.GetComponent<obj_unit>();
			if (!unit)
			{
				return;
			}
			GameObject gameObject = GameHelpers.SpawnPooled(target, "Buffs/" + CombatTables.BuffStates[buffName].name, target.transform.position.x, target.transform.position.y);
			gameObject.transform.localScale = scale;
			SpriteRenderer spriteRenderer = gameObject.GetComponent<SpriteRenderer>();
			ActorBase buffActor = gameObject.GetComponent<ActorBase>();
			ActorBase targetActor = target.GetComponent<ActorBase>();
			if (buffActor && targetActor)
			{
				buffActor.force = targetActor.force;
			}
			if (spriteRenderer)
			{
				GameHelpers.ApplyBuffTint(gameObject, unit.death_color, spriteRenderer);
			}
			unit.AddBuff(buffName, gameObject);
		}

		/// <summary>
		/// Builds a new BuffData from name, dur, isDef, isAtk and perAtk.
		/// </summary>
		public static BuffData CloneBuff(BuffData buff)
		{
			return new BuffData(buff.name, buff.dur, buff.isDef, buff.isAtk, buff.perAtk);
		}

		/// <summary>
		/// Subtracts DefenseFactorA * DefenseFactorB * amount, that is 12 * amount with the current
		/// fields: 100 with amount 2 gives 76.
		/// </summary>
		public static float ApplyDecay(float value, float amount)
		{
			return value - GameHelpers.DefenseFactorA * GameHelpers.DefenseFactorB * amount;
		}

		/// <summary>
		/// Returns 0 when the caster is null or lacks obj_unit, or the shot lacks obj_shot. A
		/// non-player adds statSD to statAD only for skill shots and multiplies by level_dmg_multi.
		/// A player's value instead comes from wm(skillIndex), which also copies crit stats onto
		/// the shot and calls ut. Both paths are then scaled by shot.damage as a percentage: 40 AD
		/// + 10 SD at multiplier 1.5 gives 75, and damage 200 makes it 150.
		/// </summary>
		public static float CalculateBaseDamage(GameObject shotObject, GameObject caster, int skillIndex)
		{
			if (caster == null)
			{
				return 0f;
			}
			obj_unit unit = caster.GetComponent<obj_unit>();
			if (!unit)
			{
				return 0f;
			}
			obj_shot shot = shotObject.GetComponent<obj_shot>();
			if (!shot)
			{
				return 0f;
			}
			float attackDamage = unit.statAD;
			float skillDamage = (shot.isSkill ? unit.statSD : 0f);
			float damage = attackDamage + skillDamage;
			obj_player player = caster.GetComponent<obj_player>();
			if (player)
			{
				damage = player.wm(skillIndex);
				shot.critChance = player.statCC;
				shot.critDamage = player.statCDamage;
				player.ut(skillIndex, shot);
			}
			else
			{
				damage *= unit.level_dmg_multi;
			}
			damage *= shot.damage / 100f;
			return damage;
		}

		/// <summary>
		/// Turns a shot's outDamage into the damage its target takes, in this order: defence, or
		/// the level_dmg_taken multiplier; the buff multiplier; player-only rolls and reductions or
		/// non-player caps; crit; then the level-gap table. hitCounter[0] goes down on a statGC
		/// roll and up on a crit, so callers need an array with at least one element.
		/// </summary>
		public static float CalculateIncomingDamage(GameObject shotObject, GameObject target, int[] hitCounter)
		{
			obj_unit unit = target.GetComponent<obj_unit>();
			if (!unit)
			{
				return 0f;
			}
			obj_shot shot = shotObject.GetComponent<obj_shot>();
			if (!shot)
			{
				return 0f;
			}
			float damage = shot.outDamage;
			// Positive when the shot's level is above the target's.
			int levelDifference = shot.shot_level - unit.unit_level;
			obj_player player = target.GetComponent<obj_player>();
			if (player)
			{
				// CalculateDefenseReduction returns a fraction, so 0.3 keeps 70% of the damage.
				float defenseReduction = GameHelpers.CalculateDefenseReduction(target, player);
				damage *= 1f - defenseReduction;
				float takenMultiplier = player.uq();
				damage *= takenMultiplier;
			}
			else
			{
				damage *= unit.level_dmg_taken;
			}
			damage *= unit.buffBonus.perAtk;
			// Non-player targets get one cap chosen by type, as a fraction of max_HP times
			// maxDmgMulti: 0.05 for bosses, 0.15 for boss adds and 0.35 otherwise. A 1000 HP boss
			// hit with maxDmgMulti 1 takes at most 50 here. The crit roll comes after the cap, so
			// a crit can exceed it.
			if (player)
			{
				if (player.statGC > 0f && UnityEngine.Random.Range(0f, 100f) <= player.statGC)
				{
					damage *= ItemFactory.EpicRateFactor;
					hitCounter[0]--;
				}
				if (player.statBonusDamageReduction > 0f)
				{
					float reduction = 1f - player.statBonusDamageReduction / 100f;
					damage *= reduction;
				}
			}
			else if ((unit.is_boss || unit.ep_CalcBossMaxDamage) && damage > GameHelpers.BossDamageCapRatio * (float)unit.max_HP * shot.maxDmgMulti)
			{
				damage = GameHelpers.BossDamageCapRatio * (float)unit.max_HP * shot.maxDmgMulti;
			}
			else if (unit.is_bossAd && damage > GameHelpers.BossAdDamageCapRatio * (float)unit.max_HP * shot.maxDmgMulti)
			{
				damage = GameHelpers.BossAdDamageCapRatio * (float)unit.max_HP * shot.maxDmgMulti;
			}
			else if (damage > GameHelpers.NormalDamageCapRatio * (float)unit.max_HP * shot.maxDmgMulti)
			{
				damage = GameHelpers.NormalDamageCapRatio * (float)unit.max_HP * shot.maxDmgMulti;
			}
			// Both crit values must be positive; a critDamage of 50 multiplies the damage by 1.5.
			if (shot.critChance > 0f && shot.critDamage > 0f && UnityEngine.Random.Range(0f, 100f) <= shot.critChance)
			{
				float critMultiplier = 1f + shot.critDamage / 100f;
				damage *= critMultiplier;
				hitCounter[0]++;
			}
			// A player hit by a higher-level shot takes more damage: a gap of 2 gives 1.1, and
			// gaps of 8 or more clamp to the last entry, 1.95. A non-player hit by a lower-level
			// shot takes less, down to 0.49. Other cases are unchanged.
			if (player && levelDifference > 0)
			{
				if (levelDifference >= GameHelpers.DamageBonusByLevel.Length)
				{
					levelDifference = GameHelpers.DamageBonusByLevel.Length - 1;
				}
				damage *= GameHelpers.DamageBonusByLevel[levelDifference];
			}
			else if (!player && levelDifference < 0)
			{
				levelDifference = Mathf.Abs(levelDifference);
				if (levelDifference >= GameHelpers.DamageReductionByLevel.Length)
				{
					levelDifference = GameHelpers.DamageReductionByLevel.Length - 1;
				}
				damage *= GameHelpers.DamageReductionByLevel[levelDifference];
			}
			return damage;
		}

		/// <summary>
		/// A negative dungeon_level returns -0.001, so the caller's multiplier becomes 1.001.
		/// Otherwise the effective defence is divided by dungeon_level * 100: statDEF 200 with
		/// statDEF_perc 50 at level 10 gives 200 * 150 / 100 / 1000 = 0.3. The part above
		/// CritChanceLow is scaled by DropRateFactor, the result is capped at CritChanceHigh and
		/// floored at 0.
		/// </summary>
		public static float CalculateDefenseReduction(GameObject target, obj_player player)
		{
			s2df_main_cam mainCam = Camera.main.GetComponent<s2df_main_cam>();
			if (mainCam.dungeon_level < 0)
			{
				return -0.001f;
			}
			float reduction = player.statDEF * (100f + player.statDEF_perc) / 100f / ((float)mainCam.dungeon_level * 100f);
			if (reduction > ItemFactory.CritChanceLow)
			{
				float excess = reduction - ItemFactory.CritChanceLow;
				reduction = ItemFactory.CritChanceLow + excess * ItemFactory.DropRateFactor;
			}
			if (reduction > ItemFactory.CritChanceHigh)
			{
				reduction = ItemFactory.CritChanceHigh;
			}
			if (reduction < 0f)
			{
				reduction = 0f;
			}
			return reduction;
		}

		/// <summary>
		/// Linear growth of 0.45 per level, with penalties at levels 1 and 2 and compounding
		/// bonuses from 48 up. Level 1 gives 0.6 and level 2 gives 1.45 * 0.8 = 1.16. Level 60
		/// gives 27.55 * 1.05 * 1.01^4, about 30.10.
		/// </summary>
		public static float GetLevelMultiplier(int level)
		{
			float multiplier = 1f + (float)(level - 1) * GameHelpers.LevelGrowthRate;
			if (level <= 1)
			{
				multiplier *= 0.6f;
			}
			else if (level == 2)
			{
				multiplier *= 0.8f;
			}
			if (level >= 48)
			{
				multiplier *= 1.05f;
			}
			// Each loop multiplies once for every threshold the level has reached and stops at the
			// first one it has not: level 60 passes 57 to 60, so it gets four factors.
			for (int i = 57; i <= 74; i++)
			{
				if (level < i)
				{
					break;
				}
				multiplier *= 1.01f;
			}
			for (int j = 75; j <= 92; j++)
			{
				if (level < j)
				{
					break;
				}
				multiplier *= 1.012f;
			}
			for (int k = 93; k <= 98; k++)
			{
				if (level < k)
				{
					break;
				}
				multiplier *= 1.02f;
			}
			if (level >= 99)
			{
				multiplier *= 1.03f;
			}
			if (level >= 100)
			{
				multiplier *= 1.04f;
			}
			return multiplier;
		}

		/// <summary>
		/// Builds a growth factor from BaseLevelFactor, raised at levels 14, 40, 51 and by the same
		/// compounding loops, and returns 1 / (1 + (level - 1) * factor). Level 1 gives 1. Level 14
		/// uses 0.605, so 1 / 8.865 is about 0.113.
		/// </summary>
		public static float GetLevelDivisor(int level)
		{
			float factor = GameHelpers.BaseLevelFactor;
			if (level >= 14)
			{
				factor *= 1.1f;
			}
			if (level >= 40)
			{
				factor *= 1.1f;
			}
			if (level >= 51)
			{
				factor *= 1.1f;
			}
			for (int i = 57; i <= 74; i++)
			{
				if (level < i)
				{
					break;
				}
				factor *= 1.016f;
			}
			for (int j = 75; j <= 92; j++)
			{
				if (level < j)
				{
					break;
				}
				factor *= 1.02f;
			}
			for (int k = 93; k <= 98; k++)
			{
				if (level < k)
				{
					break;
				}
				factor *= 1.03f;
			}
			if (level >= 99)
			{
				factor *= 1.05f;
			}
			if (level >= 100)
			{
				factor *= 1.15f;
			}
			return 1f / (1f + (float)(level - 1) * factor);
		}

		/// <summary>
		/// Returns a new array one longer, with item last; the input array is not modified.
		/// </summary>
		public static T[] AppendItem<T>(T[] items, T item)
		{
			if (items.Length == 0)
			{
				return new T[]
				{
					item
				};
			}
			T[] array = new T[items.Length + 1];
			for (int i = 0; i < items.Length; i++)
			{
				array[i] = items[i];
			}
			array[items.Length] = item;
			return array;
		}

		/// <summary>
		/// Shallow copy: reference-type elements are shared with the source array.
		/// </summary>
		public static T[] CloneArray<T>(T[] items)
		{
			T[] array = new T[items.Length];
			for (int i = 0; i < items.Length; i++)
			{
				array[i] = items[i];
			}
			return array;
		}

		/// <summary>
		/// Fisher-Yates shuffle in place, using a new System.Random on every call; each position i
		/// from the end swaps with a random index in 0..i.
		/// </summary>
		public static void ShuffleArray<T>(T[] items)
		{
			if (items.Length <= 1)
			{
				return;
			}
			System.Random random = new System.Random();
			for (int i = items.Length - 1; i > 0; i--)
			{
				// NextDouble is below 1, so swapIndex stays within 0..i.
				int swapIndex = (int)(random.NextDouble() * (double)(i + 1));
				T temp = items[i];
				items[i] = items[swapIndex];
				items[swapIndex] = temp;
			}
		}

		/// <summary>
		/// Converts 0-255 channels to 0-1, clamping out-of-range inputs: 510 gives 1 and -20 gives
		/// 0. Alpha is always 1.
		/// </summary>
		public static Color ColorFromRgb(int red, int green, int blue)
		{
			float r = (float)red / 255f;
			if (r < 0f)
			{
				r = 0f;
			}
			if (r > 1f)
			{
				r = 1f;
			}
			float g = (float)green / 255f;
			if (g < 0f)
			{
				g = 0f;
			}
			if (g > 1f)
			{
				g = 1f;
			}
			float b = (float)blue / 255f;
			if (b < 0f)
			{
				b = 0f;
			}
			if (b > 1f)
			{
				b = 1f;
			}
			return new Color(r, g, b, 1f);
		}

		/// <summary>
		/// Hue wraps at 360 and a negative remainder clamps to 0; saturation and brightness are
		/// percentages clamped to 0-1. The result comes from HSBColor.ToColor with alpha 1.
		/// </summary>
		public static Color ColorFromHsb(int hue, int saturation, int brightness)
		{
			float h = (float)(hue % 360) / 360f;
			if (h < 0f)
			{
				h = 0f;
			}
			if (h > 1f)
			{
				h = 1f;
			}
			float s = (float)saturation / 100f;
			if (s < 0f)
			{
				s = 0f;
			}
			if (s > 1f)
			{
				s = 1f;
			}
			float b = (float)brightness / 100f;
			if (b < 0f)
			{
				b = 0f;
			}
			if (b > 1f)
			{
				b = 1f;
			}
			return HSBColor.ToColor(new HSBColor(h, s, b, 1f));
		}

		/// <summary>
		/// Removes colour tags of the exact shape "&lt;color=#" followed by eight characters and
		/// "&gt;", together with the "&lt;/color&gt;" closers, and leaves all other text.
		/// "&lt;color=#009900ff&gt;Casual&lt;/color&gt;" becomes "Casual".
		/// </summary>
		public static string StripColorTags(string text)
		{
			int hashIndex = text.IndexOf('#');
			if (hashIndex < 0)
			{
				return text;
			}
			List<char> list = new List<char>(text.ToCharArray());
			// An opening tag spans 7 characters before '#' and 9 after it, 17 in all. After a
			// removal the search restarts from the beginning; otherwise it moves past this '#'. A
			// '#' at index 0 ends the loop, and 100 attempts bound it.
			for (int attempts = 100; hashIndex > 0 && attempts > 0; attempts--)
			{
				int start = hashIndex - 7;
				int end = hashIndex + 9;
				bool removed = false;
				if (start >= 0 && end < list.Count && list[start] == '<' && list[start + 1] == 'c' && list[end] == '>' && list[hashIndex - 1] == '=')
				{
					removed = true;
					for (int k = end; k >= start; k--)
					{
						list.RemoveAt(k);
					}
				}
				if (removed)
				{
					hashIndex = list.IndexOf('#');
				}
				else
				{
					hashIndex = list.IndexOf('#', hashIndex + 1);
				}
			}
			int slashIndex = list.IndexOf('/');
			// A closer spans one character before '/' and six after it. It is matched by '<', 'c'
			// after the slash, 'r' and '>' at the end, and removed the same way, with the same
			// 100-attempt bound.
			for (int attempts = 100; slashIndex > 0 && attempts > 0; attempts--)
			{
				int start = slashIndex - 1;
				int end = slashIndex + 6;
				bool removed = false;
				if (start >= 0 && end < list.Count && list[start] == '<' && list[slashIndex + 1] == 'c' && list[end] == '>' && list[end - 1] == 'r')
				{
					removed = true;
					for (int k = end; k >= start; k--)
					{
						list.RemoveAt(k);
					}
				}
				if (removed)
				{
					slashIndex = list.IndexOf('/');
				}
				else
				{
					slashIndex = list.IndexOf('/', slashIndex + 1);
				}
			}
			return new string(list.ToArray());
		}

		public static float MaxSpawnDistance = 21f;

		public static float MinSpawnDistance = 2f;

		public static float CameraLimitX = 300f;

		public static float CameraLimitY = 30f;

		public static float DefaultCooldown = 15f;

		public static float DamageMultiplierStep = 0.5f;

		public static float SpeedScale = 3f;

		/// <summary>
		/// 47 ascending entries from 1 to 100; ExperienceTable has the same length.
		/// </summary>
		public static int[] LevelRequirements = new int[]
		{
			1,
			2,
			3,
			5,
			7,
			9,
			12,
			15,
			20,
			25,
			30,
			35,
			40,
			42,
			44,
			46,
			48,
			50,
			55,
			60,
			65,
			70,
			72,
			74,
			76,
			78,
			80,
			81,
			82,
			83,
			84,
			85,
			86,
			87,
			88,
			89,
			90,
			91,
			92,
			93,
			94,
			95,
			96,
			97,
			98,
			99,
			100
		};

		public static int[] ExperienceTable = new int[]
		{
			50,
			100,
			150,
			200,
			250,
			300,
			350,
			400,
			500,
			600,
			700,
			800,
			900,
			1000,
			1120,
			1250,
			1400,
			1600,
			1800,
			2100,
			2400,
			2700,
			2900,
			3200,
			3500,
			3900,
			4500,
			4600,
			4700,
			4800,
			4900,
			5000,
			5350,
			5700,
			6050,
			6400,
			6750,
			8200,
			9700,
			11200,
			12700,
			14200,
			18000,
			19250,
			20500,
			21750,
			23000
		};

		public static int MaxLevelCap = 100;

		public static int MaxCharacterLevel = 96;

		public static int SkillSlotCount = 25;

		public static int PlayerSpawnCount = 2;

		public static int DefaultPlayerIndex = 1;

		public static int EnemyTierCount = 2;

		public static int BossTierCount = 3;

		public static int StartingLevel = 1;

		/// <summary>
		/// Ten entries falling from 1 to 0.
		/// </summary>
		public static float[] DamageFalloffTable = new float[]
		{
			1f,
			0.95f,
			0.9f,
			0.8f,
			0.75f,
			0.4f,
			0.2f,
			0.1f,
			0.05f,
			0f
		};

		public static int MinComboCount = 5;

		public static int MaxComboCount = 15;

		public static int ComboStepSize = 2;

		public static int ComboStartValue = 1;

		/// <summary>
		/// Per-level slope used by GetLevelMultiplier.
		/// </summary>
		public static float LevelGrowthRate = 0.45f;

		/// <summary>
		/// Starting factor that GetLevelDivisor compounds.
		/// </summary>
		public static float BaseLevelFactor = 0.55f;

		public static float CritScaleFactor = 0.15f;

		public static float GravityScale = 2.5f;

		/// <summary>
		/// Indexed by how far a shot's level exceeds a player target's level; the index is clamped
		/// to 8.
		/// </summary>
		public static float[] DamageBonusByLevel = new float[]
		{
			1f,
			1.05f,
			1.1f,
			1.21f,
			1.33f,
			1.46f,
			1.61f,
			1.77f,
			1.95f
		};

		/// <summary>
		/// Indexed by how far a shot's level falls below a non-player target's level; the index is
		/// clamped to 8.
		/// </summary>
		public static float[] DamageReductionByLevel = new float[]
		{
			1f,
			0.95f,
			0.9f,
			0.81f,
			0.73f,
			0.66f,
			0.6f,
			0.54f,
			0.49f
		};

		public static float BossDamageCap = 0.4f;

		/// <summary>
		/// Ten entries: four at 1, then falling by 0.15 down to 0.1.
		/// </summary>
		public static float[] ShieldFalloffTable = new float[]
		{
			1f,
			1f,
			1f,
			1f,
			0.85f,
			0.7f,
			0.55f,
			0.4f,
			0.25f,
			0.1f
		};

		/// <summary>
		/// Cap on a single hit against a non-boss, as a fraction of max_HP times maxDmgMulti.
		/// </summary>
		public static float NormalDamageCapRatio = 0.35f;

		/// <summary>
		/// Tighter cap on a single hit for targets flagged is_boss or ep_CalcBossMaxDamage.
		/// </summary>
		public static float BossDamageCapRatio = 0.05f;

		/// <summary>
		/// Cap on a single hit for targets flagged is_bossAd.
		/// </summary>
		public static float BossAdDamageCapRatio = 0.15f;

		public static float HitStunDuration = 0.5f;

		public static float KnockbackForce = 1.5f;

		public static float DefenseScale = 0.6f;

		public static float MinDefense = 0f;

		/// <summary>
		/// UnitTierLevels, UnitTierCosts and UnitTierBonuses each have 14 entries.
		/// </summary>
		public static int[] UnitTierLevels = new int[]
		{
			1,
			1,
			2,
			2,
			3,
			4,
			5,
			6,
			7,
			9,
			11,
			14,
			17,
			20
		};

		public static int[] UnitTierCosts = new int[]
		{
			5,
			10,
			20,
			30,
			45,
			65,
			90,
			126,
			175,
			247,
			346,
			486,
			673,
			913
		};

		public static int[] UnitTierBonuses = new int[]
		{
			0,
			4,
			8,
			14,
			21,
			30,
			39,
			48,
			55,
			65,
			70,
			80,
			85,
			90
		};

		public static int DifficultyCount = 4;

		/// <summary>
		/// Each difficulty multiplier and timer array has DifficultyCount (4) entries, in the same
		/// order as the label arrays.
		/// </summary>
		public static float[] CasualMultipliers = new float[]
		{
			0.5f,
			0.7f,
			1f,
			1.5f
		};

		public static float[] EasyMultipliers = new float[]
		{
			0.5f,
			0.7f,
			1f,
			1.5f
		};

		public static float[] HardMultipliers = new float[]
		{
			0.6f,
			0.8f,
			1f,
			1.2f
		};

		public static int[] DifficultyTimers = new int[]
		{
			60,
			45,
			30,
			20
		};

		/// <summary>
		/// Each label fits the tag shape that StripColorTags removes, so stripping one yields the
		/// matching plain entry of DifficultyLabels.
		/// </summary>
		public static string[] DifficultyLabelsColored = new string[]
		{
			"<color=#009900ff>Casual</color>",
			"<color=#888800ff>Easy</color>",
			"<color=#884400ff>Original</color>",
			"<color=#990000ff>Hard</color>"
		};

		public static string[] DifficultyLabels = new string[]
		{
			"Casual",
			"Easy",
			"Original",
			"Hard"
		};

		public static int DifficultyStartLevel = 40;

		/// <summary>
		/// Five rows of three; the row written new int[3] holds three zeros. Every value is between
		/// 0 and 6, within the index range of the seven-entry ElementRange, ElementCooldown and
		/// ElementDuration arrays.
		/// </summary>
		public static int[][] ElementMatrix = new int[][]
		{
			new int[]
			{
				1,
				4,
				4
			},
			new int[]
			{
				2,
				0,
				6
			},
			new int[]
			{
				3,
				0,
				5
			},
			new int[3],
			new int[]
			{
				4,
				5,
				6
			}
		};

		public static float[] ElementRange = new float[]
		{
			2f,
			8f,
			8f,
			8f,
			28f,
			14f,
			7f
		};

		public static float[] ElementCooldown = new float[]
		{
			0.3f,
			1.2f,
			1.2f,
			1.2f,
			4.5f,
			2.1f,
			1.2f
		};

		public static float[] ElementDuration = new float[]
		{
			1f,
			4f,
			4f,
			4f,
			15f,
			7f,
			4f
		};

		public static int ElementSlotLimit = 5;

		/// <summary>
		/// Five rows of eight entries, with values from 0 to 27.
		/// </summary>
		public static int[][] SkillTreeLinks = new int[][]
		{
			new int[]
			{
				13,
				2,
				16,
				22,
				17,
				5,
				20,
				8
			},
			new int[]
			{
				21,
				3,
				18,
				23,
				0,
				6,
				19,
				9
			},
			new int[]
			{
				14,
				4,
				11,
				24,
				15,
				7,
				12,
				10
			},
			new int[]
			{
				3,
				2,
				4,
				1,
				0,
				13,
				11,
				25
			},
			new int[]
			{
				16,
				14,
				18,
				26,
				21,
				20,
				19,
				27
			}
		};

		/// <summary>
		/// Twelve entries; GetUpgradeCost reads only index 11 (777) directly, as the base above its
		/// fixed tiers.
		/// </summary>
		public static int[] UpgradeCosts = new int[]
		{
			1777,
			5777,
			9777,
			13777,
			5777,
			11777,
			2777,
			14777,
			19777,
			777,
			777,
			777
		};

		/// <summary>
		/// GetUpgradeCost adds UpgradeBaseCost once for each full UpgradeStep in the count.
		/// </summary>
		public static int UpgradeStep = 5;

		public static int UpgradeBaseCost = 1000;

		public static int[] BonusThresholds = new int[]
		{
			6,
			13,
			21,
			30
		};

		public static int BonusLimit = 15;

		/// <summary>
		/// Shared culture for FormatFloat; replacing it changes every formatted number.
		/// </summary>
		public static CultureInfo NumberCulture = new CultureInfo("en-US");

		/// <summary>
		/// DefenseFactorA and DefenseFactorB multiply together in ApplyDecay, giving 12 with these
		/// values.
		/// </summary>
		public static float DefenseFactorA = 4f;

		public static float DefenseFactorB = 3f;

		public static float DefaultScale = 1f;

		public static float HalfFactor = 0.5f;

		/// <summary>
		/// BuildZoneShape multiplies this by 200 as the gravity divisor, so changing it reshapes
		/// every curved zone path.
		/// </summary>
		public static float ArmorConstant = 25f;
	}
}
