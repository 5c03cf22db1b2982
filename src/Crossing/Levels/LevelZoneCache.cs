/*
 * Caches the LevelZone found on each collider, keyed by instance ID, so repeated trigger lookups
 * skip GetComponent.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Crossing.Levels
{
	public class LevelZoneCache : MonoBehaviour
	{
		public static LevelZoneCache Instance;
		private Dictionary<int, LevelZone> cache = new Dictionary<int, LevelZone>();

		private void Awake()
		{
			Instance = this;
			Clear();
		}

		public LevelZone Get(Collider collider)
		{
			var id = collider.GetInstanceID();
			if (cache.ContainsKey(id))
			{
				return cache[id];
			}

			var zone = collider.GetComponent<LevelZone>();
			// A collider without a LevelZone is cached as null too, so it isn't searched again
			// until Clear.
			cache.Add(id, zone);
			return zone;
		}

		public void Clear()
		{
			cache.Clear();
		}

		private void OnDestroy()
		{
			Clear();
			Instance = null;
		}
	}
}
