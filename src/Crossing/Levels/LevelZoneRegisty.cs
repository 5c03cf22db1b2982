/*
 * Keeps flags telling which zone types this object overlaps. FixedUpdate clears all flags, and the
 * trigger messages Unity sends after that step's physics set them again, so after each physics
 * step the flags reflect the current overlaps. Entering a zone also raises its OnPlayerEnter when
 * this object belongs to the player's car.
 */
using FullInspector;
using Crossing.Levels.Traffic;
using UnityEngine;

namespace Crossing.Levels
{
	public class LevelZoneRegisty : BaseBehavior
	{
		public bool[] Zones;
		public bool Logging;

		private bool isPlayer;
		private Rigidbody rigidbody;

		protected override void Awake()
		{
			base.Awake();

			var values = System.Enum.GetValues(typeof(LevelZone.ZoneType));
			// One flag per ZoneType, indexed by the enum's value, which relies on the values
			// running 0 to 4 as declared.
			Zones = new bool[values.Length];

			isPlayer = GetComponentInParent<PlayerCar>();

			rigidbody = GetComponentInChildren<Rigidbody>();
		}

		private void FixedUpdate()
		{
			ClearZones();
		}

		public void OnTriggerEnter(Collider collider)
		{
			LevelZone zone;

			if (LevelZoneCache.Instance)
			{
				zone = LevelZoneCache.Instance.Get(collider);
			}
			else
			{
				zone = collider.GetComponent<LevelZone>();
			}

			if (zone && zone.enabled)
			{
				if (Logging)
				{
					Debug.Log(gameObject + " entered " + zone.Type);
				}

				Zones[(int)zone.Type] = true;

				if (isPlayer)
				{
					// Fires only on entry, not on each stay.
					zone.OnPlayerEnter.Invoke();
				}
			}
		}

		public void OnTriggerExit(Collider collider)
		{
		}

		public void OnTriggerStay(Collider collider)
		{
			LevelZone zone;

			if (LevelZoneCache.Instance)
			{
				zone = LevelZoneCache.Instance.Get(collider);
			}
			else
			{
				zone = collider.GetComponent<LevelZone>();
			}

			if (zone && zone.enabled)
			{
				if (Logging)
				{
					Debug.Log(gameObject + " stayed in " + zone.Type);
				}
				Zones[(int)zone.Type] = true;
			}
		}

		public bool InZone(LevelZone.ZoneType zone)
		{
			if (!rigidbody)
			{
				// Without a rigidbody of its own, this falls back to testing the position against
				// every registered zone of the type. It throws if no zone of that type was ever
				// registered.
				var zones = LevelZone.Zones[zone];
				return zones.Exists(z => z.InZone(transform.position));
			}

			return Zones[(int)zone];
		}

		private void ClearZones()
		{
			for (var i = 0; i < Zones.Length; i++)
			{
				Zones[i] = false;
			}
		}
	}
}
