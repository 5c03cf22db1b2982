/*
 * Creates a copy of the powerup prefab whose Name matches, places it under this placeholder's
 * parent and gives it the placeholder's position, rotation and scale. A SpawnChance of 0.25 spawns
 * on roughly a quarter of calls.
 */
using Crossing.Levels.Powerups;
using System;
using UnityEngine;

namespace Crossing.Utility.Pools
{
	public class PowerupPlaceholder : PooledObjectPlaceholder
	{
		protected override void Spawn()
		{
			// A placeholder destroyed while its queued call was waiting compares equal to null
			// here.
			if(this == null)
				return;

			var powerup = PoolManager.Instance.PowerupPrefabs.Find(c => c.Name == Name);

			if(!powerup)
			{
				Debug.LogError("Can't find powerup with name " + Name + " in pool.", PoolManager.Instance);
				Destroy(gameObject);
				return;
			}

			// Find out if we should spawn a power up.
			if(UnityEngine.Random.value > powerup.SpawnChance)
				return;

			instance = GameObject.Instantiate(powerup.gameObject);
			instance.name = powerup.name;

			instance.transform.position = transform.position;
			instance.transform.rotation = transform.rotation;
			instance.transform.localScale = transform.localScale;

			instance.transform.parent = transform.parent;
		}
		
		protected override void Despawn()
		{
			if(this == null || instance == null)
				return;

			Destroy(instance);
		}
	}
}
