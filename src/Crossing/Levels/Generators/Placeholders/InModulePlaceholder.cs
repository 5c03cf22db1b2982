/*
 * Records an object's pose relative to its module so that a copy can be created later wherever the
 * module was spawned. The constructor stores the position and rotation in the module's local
 * space, along with scale and parent. Setup converts them back to world space through the module's
 * current transform. Spawn applies Enabled and a random SpawnChance before calling Setup. Despawn
 * and Reset destroy the created instance.
 */
using UnityEngine;
using Crossing.Utility.Pools;

namespace Crossing.Levels.Generators.Placeholders
{
    [System.Serializable]
    public abstract class InModulePlaceholder
    {
        [Header("Setup")]
        public string Name;
        public bool Spawned = false;
        public GameObject Prefab;

        [Header("Transform")]
        public Vector3 Position;
        public Quaternion Rotation;
        public Vector3 LocalScale;
        public Transform Parent;

        [HideInInspector]
        public InfiniteLevelModule module;

        public bool Enabled = true;
        public bool Despawns = true;
        public float SpawnChance = 1f;

        protected GameObject instance;
        protected PoolManager poolManager;

        public InModulePlaceholder(string name, InfiniteLevelModule module, Transform transform)
        {
            this.module = module;
            Name = name;
            // Storing the pose in module-local space lets a pooled module moved to a new end
            // marker still place the copy correctly.
            Position = module.transform.InverseTransformPoint(transform.position);
            Rotation = Quaternion.Inverse(module.transform.rotation) * transform.rotation;
            LocalScale = transform.localScale;
            // This keeps the source's original parent transform, which Setup gives to the
            // instance.
            Parent = transform.parent;

            poolManager = PoolManager.Instance;
            if (!poolManager)
            {
                Debug.LogError("Can't find pool manager.");
                Enabled = false;
                return;
            }
        }

        public virtual void Reset()
        {
            Spawned = false;
            Object.Destroy(instance);
        }

        public virtual void Spawn()
        {
            if (!Enabled)
                return;

            // Random.value lies between 0 and 1, both included, so a SpawnChance of 1 always
            // spawns. A chance of 0.25 skips about three calls in four.
            if (Random.value > SpawnChance)
                return;

            Setup();
        }

        public virtual void Setup()
        {
            // This creates a new object from Prefab each time rather than taking one from a pool.
            instance = Object.Instantiate(Prefab);

            // Setup instance.
            instance.name = Prefab.name;
            instance.transform.position = module.transform.TransformPoint(Position);
            instance.transform.rotation = module.transform.rotation * Rotation;
            instance.transform.localScale = LocalScale;
            instance.transform.parent = Parent;
        }

        public virtual void Despawn()
        {
            // The null check covers placeholders that were skipped by SpawnChance or never
            // spawned.
            if (!Enabled || instance == null)
                return;

            Object.Destroy(instance);
        }
    }
}
