/*
 * Creates a copy of the prop prefab whose Name matches under this placeholder's parent, and
 * destroys that copy on despawn.
 */
using Crossing.Levels.Props;
using Crossing.Levels.Powerups;
using UnityEngine;

namespace Crossing.Utility.Pools
{
	public class PropPlaceholder : PooledObjectPlaceholder
	{
		protected override void Spawn()
		{
			if(this == null)
				return;

			// Null entries in the prefab list are skipped.
			var prop = PoolManager.Instance.PropPrefabs.Find(p => p && p.Name == Name);

			if(!prop)
			{
				Debug.LogError("Can't find prop with name " + Name + " in pool.", PoolManager.Instance);
				Destroy(gameObject);
				return;
			}

			// The prefab itself is moved to the placeholder's pose before copying and put back
			// afterwards, so the copy has that pose from the moment it is created.
			var oldPos = prop.transform.position;
			var oldRot = prop.transform.rotation;
			var oldScale = prop.transform.localScale;

			prop.transform.position = transform.position;
			prop.transform.rotation = transform.rotation;
			prop.transform.localScale = transform.localScale;

			instance = GameObject.Instantiate(prop.gameObject);
			instance.name = prop.name;

			instance.transform.parent = transform.parent;

			// Reset the local prop
			prop.transform.position = oldPos;
			prop.transform.rotation = oldRot;
			prop.transform.localScale = oldScale;
		}
		
		protected override void Despawn()
		{
			if(this == null || instance == null)
				return;

			Destroy(instance);
		}
	}
}
