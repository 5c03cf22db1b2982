/*
 * Stands in for a goal spawn point: Spawn instantiates the GoalSpawn prefab whose Name matches at
 * the placeholder's transform and parent, and Despawn destroys that copy.
 */
using Crossing.Levels.Goals;
using UnityEngine;

namespace Crossing.Utility.Pools
{
    public class GoalSpawnPlaceholder : PooledObjectPlaceholder
    {
        void Start()
        {
            // Set in Start rather than Awake, so until Start runs Despawns keeps the value the
            // base class gives it.
            Despawns = false;
        }

        protected override void Spawn()
        {
            if (this == null)
            {
                return;
            }

            GoalSpawn p = PoolManager.Instance.GoalSpawnPrefabs.Find((c) => { return c.Name == Name; });
            if (p == null)
            {
                Debug.LogError("Can't find goal spawn with name " + Name + " in pool.", PoolManager.Instance);
                // An unknown name logs an error and removes the placeholder.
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
