/*
 * Routes 2D trigger contacts on this collider to the AI_unit on its parent object. Start caches
 * the parent, its ActorBase and its AI_unit, and each handler ignores contacts that have no
 * ActorBase or share the parent's force. A danger zone only turns enemy shots into RequestDefend
 * calls. Other zones queue attacks on obj_destr objects, and add or remove obj_unit trigger
 * colliders as zone targets tagged with index.
 */
using UnityEngine;

namespace Gameplay
{
	public class Zone : MonoBehaviour
	{
		/// <summary>
		/// Passed with every target call so the AI can tell its zones apart; stays -1 unless set.
		/// </summary>
		public int index = -1;
		public bool dangerZone;
		public bool HitGrounded;
		GameObject _towerObj;
		ActorBase _towerMono;
		AI_unit _towerAi;

		void Start()
		{
			// Assumes the zone has a parent; contacts before Start see null fields and are
			// ignored.
			_towerObj = transform.parent.gameObject;
			_towerMono = _towerObj.GetComponent<ActorBase>();
			_towerAi = _towerObj.GetComponent<AI_unit>();
		}

		void ZenterEn(GameObject targ)
		{
			if (_towerObj == null)
				return;
			if (!_towerMono || !_towerAi)
				return;
			var enemy = targ.GetComponent<ActorBase>();
			if (!enemy)
				return;
			if (enemy.force == _towerMono.force)
				return;
			_towerAi.AddZoneTarget(targ, index);
		}

		void ZexitEn(GameObject targ)
		{
			if (_towerObj == null)
				return;
			if (!_towerMono || !_towerAi)
				return;
			var enemy = targ.GetComponent<ActorBase>();
			if (!enemy)
				return;
			if (enemy.force == _towerMono.force)
				return;
			_towerAi.RemoveZoneTarget(targ, index);
		}

		void ZdestrEn(GameObject targ)
		{
			if (_towerObj == null)
				return;
			if (!_towerMono || !_towerAi)
				return;

			var enemy = targ.GetComponent<ActorBase>();
			if (!enemy)
				return;
			if (enemy.force == _towerMono.force)
				return;

			_towerAi.QueueBasicAttack(targ, index);
		}

		void zshotEn(GameObject targ)
		{
			if (_towerObj == null)
				return;
			if (!_towerMono || !_towerAi)
				return;

			var shot = targ.GetComponent<ActorBase>();
			if (!shot)
				return;
			if (shot.force == _towerMono.force)
				return;

			_towerAi.RequestDefend();
		}

		void OnTriggerEnter2D(Collider2D other)
		{
			if (_towerObj == null)
				return;
			if (!_towerAi)
				return;

			if (dangerZone)
			{
				if (other.GetComponent<obj_shot>())
					zshotEn(other.gameObject);
			}
			else
			{
				if (other.GetComponent<obj_destr>())
					ZdestrEn(other.gameObject);
				else if (other.isTrigger && other.GetComponent<obj_unit>())
					ZenterEn(other.gameObject);
			}
		}

		void OnTriggerExit2D(Collider2D other)
		{
			// Danger zones never add targets, so their exits need no removal.
			if (dangerZone)
				return;

			if (_towerObj == null)
				return;
			if (!_towerAi)
				return;
			if (other.isTrigger && other.GetComponent<obj_unit>())
				ZexitEn(other.gameObject);
		}
	}
}
