/*
 * Keeps one FastPool per city module prefab, so the level generator can reuse module instances
 * instead of creating and destroying them. Awake publishes the static Instance. Start reads the
 * generator's module list and builds one pool for each module under its ModuleParent. Spawn and
 * Despawn send each request to the pool keyed by the prefab's GameObject, and fall back to plain
 * Instantiate and Destroy for prefabs that have no pool. OnDestroy clears every pool's cache
 * before dropping the dictionary.
 */
using System.Collections.Generic;
using Crossing.Levels.Generators;
using FullInspector;
using cydarel;
using UnityEngine;

namespace Crossing.Levels.Pools
{
    public class CityModulePoolManager : BaseBehavior
    {
        /// <summary>
        /// Keyed by prefab GameObject and null until Start runs, so Spawn and Despawn need Start to
        /// have run first.
        /// </summary>
        public Dictionary<GameObject, FastPool> ModulePools;

        private CityLevelGenerator generator;

        public static CityModulePoolManager Instance;

        protected override void Awake()
        {
            base.Awake();
            Instance = this;
        }

        private void Start()
        {
            generator = CityLevelGenerator.CityInstance;

            ModulePools = new Dictionary<GameObject, FastPool>();
            foreach (var moduleType in generator.Modules)
            {
                FastPool modulePool = new FastPool(moduleType.gameObject, generator.ModuleParent, false, 3, 5);
                modulePool.Init(generator.ModuleParent);
                // Dictionary.Add throws on a repeated key, so each prefab may appear only once in
                // generator.Modules.
                ModulePools.Add(moduleType.gameObject, modulePool);
            }
        }

        public GameObject Spawn(CityLevelModule modulePrefab, Vector3 position, Quaternion rotation)
        {
            if (ModulePools.ContainsKey(modulePrefab.gameObject))
            {
                return ModulePools[modulePrefab.gameObject].FastInstantiate(position, rotation, null);
            }

            return GameObject.Instantiate(modulePrefab.gameObject);
        }

        public void Despawn(CityLevelModule moduleInstance)
        {
            if (ModulePools.ContainsKey(moduleInstance.Prefab))
            {
                ModulePools[moduleInstance.Prefab.gameObject].FastDestroy(moduleInstance);
            }
            else
            {
                GameObject.Destroy(moduleInstance.gameObject);
            }
        }

        public void OnDestroy()
        {
            if (ModulePools != null)
            {
                foreach (var pool in ModulePools)
                {
                    pool.Value.ClearCache();
                }
                ModulePools.Clear();
            }

            // The static reference is cleared only if it still points here, so a newer manager's
            // registration is not wiped.
            if (Instance == this)
            {
                Instance = null;
            }
        }
    }
}
