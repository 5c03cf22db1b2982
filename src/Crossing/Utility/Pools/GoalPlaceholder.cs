/*
 * Stands in for a goal: Spawn instantiates the goal prefab whose Name matches at the placeholder's
 * transform, and Despawn destroys that copy. It spawns only while Enabled and sets Despawns to
 * false in Awake. ResetState turns Enabled off, so the placeholder must be enabled again after
 * each reset before another goal appears.
 */
using Crossing.Levels.Goals;
using UnityEngine;

namespace Crossing.Utility.Pools
{
    public class GoalPlaceholder : PooledObjectPlaceholder
    {
        public bool Enabled;

        protected override void Awake()
        {
            base.Awake();
            Despawns = false;
        }

        protected override void Spawn()
        {
            if (this == null || !Enabled)
            {
                return;
            }

            // A missing name logs an error and destroys the placeholder itself, so the lookup is
            // not retried.
            Goal p = PoolManager.Instance.GoalPrefabs.Find((c) => { return c.Name == Name; });
            if (p == null)
            {
                Debug.LogError("Can't find goal with name " + Name + " in pool.", PoolManager.Instance);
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

        public override void ResetState()
        {
            base.ResetState();
            Enabled = false;
        }
    }
}
