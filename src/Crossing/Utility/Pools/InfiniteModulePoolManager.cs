/*
 * Pools the modules used by the infinite level generator and raises spawn and despawn events
 * around them. Start gathers the distinct modules from every generator part and builds one
 * FastPool per module under the generator's ModuleParent. Spawn takes an instance from the
 * matching pool or creates a fresh one, then raises the module's OnSpawn at the end of the frame.
 * Despawn raises OnDespawn first, then returns the instance to its pool or destroys it. OnDestroy
 * clears every pool.
 */
using System.Collections;
using System.Collections.Generic;
using Crossing.Levels.Generators;
using FullInspector;
using cydarel;
using UnityEngine;

namespace Crossing.Utility.Pools
{
    public class InfiniteModulePoolManager : BaseBehavior
    {
        public Dictionary<GameObject, FastPool> ModulePools;

        private InfiniteLevelGenerator generator;

        public static InfiniteModulePoolManager Instance;

        protected override void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
            generator = InfiniteLevelGenerator.InfiniteInstance;

            List<InfiniteLevelModule> modules = new List<InfiniteLevelModule>();
            foreach (InfiniteLevelPart part in generator.Parts)
            {
                foreach (InfiniteLevelModule module in part.Modules())
                {
                    // Parts can share a module, so duplicates are skipped; Dictionary.Add below
                    // would throw on a repeated key.
                    if (!modules.Contains(module))
                    {
                        modules.Add(module);
                    }
                }
            }

            ModulePools = new Dictionary<GameObject, FastPool>();
            foreach (var moduleType in modules)
            {
                FastPool modulePool = new FastPool(moduleType.gameObject, generator.ModuleParent, false, 1, 2);
                modulePool.NotificationType = PoolItemNotificationType.Interface;
                modulePool.Init(generator.ModuleParent);
                ModulePools.Add(moduleType.gameObject, modulePool);
            }
        }
        public GameObject Spawn(InfiniteLevelModule modulePrefab, Vector3 position, Quaternion rotation)
        {
            GameObject instance = null;

            // ModulePools is built in Start, so Spawn needs Start to have run first.
            if (ModulePools.ContainsKey(modulePrefab.gameObject))
            {
                instance = ModulePools[modulePrefab.gameObject].FastInstantiate(position, rotation, null);
            }
            else
            {
                // Modules without a pool are created directly at the requested position and
                // rotation.
                instance = GameObject.Instantiate(modulePrefab.gameObject, position, rotation);
            }

            InfiniteLevelModule module = instance.GetComponent<InfiniteLevelModule>();
            StartCoroutine(DelayedOnSpawn(module));

            return instance;
        }

        /// <summary>
        /// OnSpawn fires at the end of the frame rather than inside Spawn; a module destroyed in
        /// between is skipped by Unity's null check.
        /// </summary>
        private IEnumerator DelayedOnSpawn(InfiniteLevelModule module)
        {
            yield return new WaitForEndOfFrame();
            if (module)
            {
                module.OnSpawn.Invoke(module);
            }
        }

        public void Despawn(InfiniteLevelModule moduleInstance)
        {
            // Raised before the instance is pooled or destroyed, so listeners still see it in
            // place.
            moduleInstance.OnDespawn.Invoke(moduleInstance);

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

            // The static reference is cleared only while it still points here, so a newer
            // manager's registration survives.
            if (Instance == this)
            {
                Instance = null;
            }
        }
    }
}
