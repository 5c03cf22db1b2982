/*
 * Stands in for a car. Spawn finds the car in PoolManager.Instance.CarPrefabs whose Name matches
 * and instantiates a new copy with the placeholder's position, rotation, scale and parent. Despawn
 * destroys that copy. An unknown name logs an error and removes the placeholder's GameObject.
 */
using Crossing.Levels.Traffic;
using UnityEngine;

namespace Crossing.Utility.Pools
{
    public class CarPlaceholder : PooledObjectPlaceholder
    {
        protected override void Spawn()
        {
            // Unity's == reports a destroyed object as null, so an already destroyed placeholder
            // does nothing.
            if (this == null)
            {
                return;
            }

            Car p = PoolManager.Instance.CarPrefabs.Find((c) => { return c.Name == Name; });
            if (p == null)
            {
                Debug.LogError("Can't find car with name " + Name + " in pool.", PoolManager.Instance);
                Destroy(gameObject);
                return;
            }

            instance = Instantiate(p.gameObject);
            instance.name = p.name;
            instance.transform.position = transform.position;
            instance.transform.rotation = transform.rotation;
            instance.transform.localScale = transform.localScale;
            instance.transform.parent = transform.parent;
        }

        protected override void Despawn()
        {
            if (this == null || instance == null)
            {
                return;
            }

            Destroy(instance);
        }
    }
}
