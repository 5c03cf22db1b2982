/*
 * Stands in for a pedestrian. Spawn instantiates the PoolManager pedestrian prefab whose Name
 * matches at the placeholder's position, rotation, scale and parent. Despawn destroys that copy.
 * An unknown name logs an error and destroys the placeholder.
 */
using Crossing.Levels.Pedestrians;
using UnityEngine;

namespace Crossing.Utility.Pools
{
    public class PedestrianPlaceholder : PooledObjectPlaceholder
    {
        protected override void Spawn()
        {
            // A destroyed placeholder compares equal to null in Unity, so it spawns nothing.
            if (this == null)
            {
                return;
            }

            Pedestrian p = PoolManager.Instance.PedestrianPrefabs.Find((c) => { return c.Name == Name; });
            if (p == null)
            {
                Debug.LogError("Can't find pedestrian with name " + Name + " in pool.", PoolManager.Instance);
                Destroy(gameObject);
                return;
            }

            instance = Instantiate(p.gameObject);
            instance.name = p.name;
            instance.transform.position = transform.position;
            instance.transform.rotation = transform.rotation;
            instance.transform.localScale = transform.localScale;
            // The parent is set after the pose; reparenting keeps the world position and rotation,
            // which already match the placeholder's.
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
