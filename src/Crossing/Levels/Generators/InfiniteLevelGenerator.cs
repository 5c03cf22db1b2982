using System.Collections.Generic;
using UnityEngine;
using FullInspector;
using cydarel.Utilities;
using Crossing.Levels.Generators.Placeholders;
using Crossing.Utility.Pools;

namespace Crossing.Levels.Generators
{
    /// <summary>
    /// Places modules end to end and recycles them through the module pool; Awake registers this as
    /// both the base and the infinite singleton.
    /// </summary>
    public class InfiniteLevelGenerator : LevelGenerator
    {
        public static InfiniteLevelGenerator InfiniteInstance = null;

        [InspectorCategory("Setup")]
        public List<InfiniteLevelPart> Parts = new List<InfiniteLevelPart>();
        [InspectorCategory("Setup")]
        public int SpawnAhead = 0;
        [InspectorCategory("Setup")]
        public int DespawnModulesBehind = 0;
        [InspectorCategory("Setup")]
        public int DespawnZonesBehind = 0;

        [InspectorCategory("Debug")]
        public List<InfiniteLevelModule> SpawnedModules = new List<InfiniteLevelModule>();

        public SafeEvent<InfiniteLevelModule> OnSpawn = new SafeEvent<InfiniteLevelModule>();
        public SafeEvent<InfiniteLevelModule> OnDespawn = new SafeEvent<InfiniteLevelModule>();

        private int currentPartIndex = 0;

        /// <summary>
        /// Only ever rises, because zone listeners take the maximum with the entered module's
        /// index.
        /// </summary>
        public int PlayerModuleIndex = 0;
        public InfiniteLevelModule PlayerModule;

        // How many modules have been spawned, or how many are in front of the car.
        private int spawnedModuleHead = 0;
        // The current starting index in the list of spawned modules.
        private int spawnedModulesTail = 0;

        protected override void Awake()
        {
            base.Awake();

            LevelGenerator.Instance = this;
            InfiniteInstance = this;

            // If theres no parent set for the modules, use self.
            if (!ModuleParent)
                ModuleParent = transform;

            // Destroy everything in the module parent.
            for (int i = 0; i < ModuleParent.childCount; i++)
                Destroy(ModuleParent.GetChild(i).gameObject);
        }

        private void Start()
        {
            currentPartIndex = 0;

            // Setup all parts.
            foreach (InfiniteLevelPart part in Parts)
                part.Initialize();
        }

        /// <summary>
        /// At most one spawn and one despawn run per frame, so a large gap in either direction
        /// closes over several frames.
        /// </summary>
        private void LateUpdate()
        {
            // If we don't have enough modules spawned ahead of the player, spawn some.
            if (spawnedModuleHead < PlayerModuleIndex + SpawnAhead)
            {
                // Spawn a module.
                Spawn();

                // Automate spawn and despawn of zones.
                DespawnZone();
            }

            // If we have enough modules behind, despawn some.
            if (spawnedModulesTail < PlayerModuleIndex - DespawnModulesBehind)
            {
                Despawn();
            }

            // Requires at least one part; an empty Parts list throws here.
            InfiniteLevelPart part = Parts[currentPartIndex];
            if (part.Finished)
            {
                part.Reset();
                currentPartIndex++;

                // If we're out of parts, go back to the last repeat anchor.
                if (currentPartIndex >= Parts.Count)
                {
                    // Returns -1 when no part is a repeat anchor, which the check below turns into
                    // 0.
                    currentPartIndex = Parts.FindLastIndex(p => p.RepeatAnchor);
                }

                // In case we don't have any repeat anchors, start from the beginning.
                if (currentPartIndex < 0)
                    currentPartIndex = 0;
            }
        }

        // Spawns a module from the active part.
        private void Spawn()
        {
            // The last module, if it doesn't exist, spawn the first module at the origin.
            InfiniteLevelModule last = null;
            // With no modules yet, the first one is placed at the origin facing forward.
            if (SpawnedModules.Count > 0)
                last = SpawnedModules[SpawnedModules.Count - 1];

            // Calculate the new position and rotation.
            Vector3 position = Vector3.zero;
            Quaternion rotation = Quaternion.LookRotation(Vector3.forward);
            if (SpawnedModules.Count > 0)
            {
                // Determine the position and rotation from the end of the last module.
                position = last.EndMarker.position;
                // The next module starts exactly at the previous module's end marker, which keeps
                // the road continuous.
                rotation = last.EndMarker.rotation;
            }

            // Choose a level from the part.
            InfiniteLevelPart part = Parts[currentPartIndex];
            InfiniteLevelModule prefab = part.Choose();

            // Save the current position and rotation of the module before instantiating.
            Vector3 prevPosition = prefab.transform.position;
            Quaternion prevRotation = prefab.transform.rotation;

            // Calculate the offset from the modules start marker.
            Vector3 zero = Vector3.zero;
            Quaternion identity = Quaternion.identity;
            // Because zero and identity are used, the offset is the end marker position itself and
            // the rotation target is the end marker rotation unchanged.
            Vector3 positionOffset = position - zero;
            Quaternion rotationOffset = Quaternion.Inverse(identity);
            Quaternion rotationTarget = rotation * rotationOffset;

            // Spawn the module from the pool.
            GameObject instance = InfiniteModulePoolManager.Instance.Spawn(prefab, positionOffset, rotationTarget);
            // The pool returns its own instance name, so the prefab name is copied back.
            instance.name = prefab.name;

            // World position stays true so the placement computed above survives reparenting.
            instance.transform.SetParent(ModuleParent, true);

            // Restore position.
            prefab.transform.position = prevPosition;
            prefab.transform.rotation = prevRotation;

            // Set all the LevelMarkers.
            InfiniteLevelModule spawnedModule = instance.GetComponentInChildren<InfiniteLevelModule>();

            // We need to know its prefab so we can properly despawn it, too.
            spawnedModule.Prefab = prefab.gameObject;

            SpawnedModules.Add(spawnedModule);
            // Index counts every module ever spawned, not its position in SpawnedModules; the
            // first module gets 0.
            spawnedModule.Index = spawnedModuleHead;

            // Set the zone index changes.
            LevelZone[] zones = spawnedModule.GetComponentsInChildren<LevelZone>();
            foreach (LevelZone zone in zones)
            {
                // Reenables zones that DespawnZone switched off while this pooled instance was
                // last in use.
                zone.enabled = true;
                // Registered on every spawn of a pooled instance, so listeners from earlier uses
                // stay attached unless LevelZone clears them.
                zone.OnPlayerEnter.AddListener(() =>
                {
                    PlayerModuleIndex = Mathf.Max(PlayerModuleIndex, spawnedModule.Index);
                    PlayerModule = spawnedModule;
                });
            }

            // Reset all pooled object placeholders.
            PooledObjectPlaceholder[] placeholders = spawnedModule.GetComponentsInChildren<PooledObjectPlaceholder>();
            foreach (PooledObjectPlaceholder placeholder in placeholders)
                placeholder.ResetState();

            // We need to change the parent of traffic cars that don't belong to the module anymore.
            if (TrafficParent)
            {
                // Moving cars out of the module means returning the module to the pool does not
                // take them with it.
                Traffic.TrafficCar[] cars = spawnedModule.GetComponentsInChildren<Traffic.TrafficCar>();
                foreach (Traffic.TrafficCar car in cars)
                    // Parked cars are probably spawned from placeholders, they don't need to be moved.
                    if (!(car is Traffic.ParkedCar))
                        car.transform.SetParent(TrafficParent, true);

                // Change parent of all traffic spawners in this module to that means they can spawn cars
                // into the parent and it's not despawned when the module is despawned.
                Traffic.TrafficSpawner[] trafficSpawners = spawnedModule.GetComponentsInChildren<Traffic.TrafficSpawner>();
                foreach (Traffic.TrafficSpawner trafficSpawner in trafficSpawners)
                    trafficSpawner.Parent = TrafficParent;
            }

            // We need to change the parent of police cars that don't belong to the module anymore.
            if (PoliceParent)
            {
                Traffic.PoliceCar[] cars = spawnedModule.GetComponentsInChildren<Traffic.PoliceCar>();
                foreach (Traffic.PoliceCar car in cars)
                    car.transform.SetParent(PoliceParent, true);

                // Change parent of all traffic spawners in this module to that means they can spawn cars
                // into the parent and it's not despawned when the module is despawned.
                Traffic.PoliceSpawner[] policeSpawners = spawnedModule.GetComponentsInChildren<Traffic.PoliceSpawner>();
                foreach (Traffic.PoliceSpawner policeSpawner in policeSpawners)
                    policeSpawner.Parent = PoliceParent;
            }

            // Incremented after Index is assigned, so the next module gets the following index.
            spawnedModuleHead++;

            // Notify anyone interested in module spawn events.
            OnSpawn.Invoke(spawnedModule);
        }

        /// <summary>
        /// Always removes the oldest module, since SpawnedModules is kept in spawn order.
        /// </summary>
        private void Despawn()
        {
            if (SpawnedModules.Count <= 0)
                return;

            // Get the oldest module from the spawned modules.
            InfiniteLevelModule toDespawn = SpawnedModules[0];
            SpawnedModules.RemoveAt(0);

            // Notify anyone interested in module despawn events.
            OnDespawn.Invoke(toDespawn);

            // Despawn
            InfiniteModulePoolManager.Instance.Despawn(toDespawn);

            // The index goes behind as modules are despawned.
            spawnedModulesTail++;
        }

        private void DespawnZone()
        {
            // Find the spawned module the player is in.
            int index = SpawnedModules.FindIndex(m =>
            {
                return m.Index == PlayerModuleIndex;
            });

            if (index <= DespawnZonesBehind)
                return;

            // The index of the module we want to disable.
            int disableModuleIndex = index - DespawnZonesBehind - 1;
            InfiniteLevelModule disableModule = SpawnedModules[disableModuleIndex];

            // Disable all zones in that module.
            LevelZone[] zones = disableModule.GetComponentsInChildren<LevelZone>();
            foreach (LevelZone zone in zones)
                zone.enabled = false;
        }

        private void OnDestroy()
        {
            if (InfiniteInstance == this)
                InfiniteInstance = null;
        }
    }
}
