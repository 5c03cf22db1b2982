/*
 * Spawn point for police cars, registered with PoliceController, which reads CanSpawn and calls
 * Spawn. Every Update it recomputes CanSpawn from level zones, a minimum delay since its last
 * spawn, and, in an infinite level, whether its module lies ahead of (Front) or behind (Back) the
 * player's module. Spawn places a random prefab at its transform with a random forward speed.
 */
using FullInspector;
using System.Collections.Generic;
using UnityEngine;

namespace Crossing.Levels.Traffic
{
    public class PoliceSpawner : BaseBehavior
    {
        public enum PoliceSpawnerType
        {
            Front,
            Back
        }

        [InspectorCategory("Setup")]
        public GameObject[] Prefabs;

        [InspectorCategory("Setup")]
        public Transform Parent;

        [InspectorCategory("Setup")]
        public float MinStartingSpeed;

        [InspectorCategory("Setup")]
        public float MaxStartingSpeed;

        [InspectorCategory("Setup")]
        public float MinDelay;

        [InspectorCategory("Setup")]
        public PoliceSpawnerType Type;

        [InspectorCategory("Setup")]
        public LayerMask BlockLayers;

        [InspectorCategory("Debug")]
        public bool CanSpawn;

        [InspectorCategory("Debug")]
        public int ModuleIndex;

        private LevelZoneRegisty Zones;

        /// <summary>
        /// Starts at 0, so no spawn is allowed until Time.time reaches MinDelay.
        /// </summary>
        private float lastSpawnTime;

        protected override void Awake()
        {
            base.Awake();

            Zones = GetComponent<LevelZoneRegisty>();
        }

        private void Start()
        {
            // Relies on the controller's Instance set in Awake; without a controller the spawner
            // is never registered.
            if (PoliceController.Instance)
                PoliceController.Instance.PoliceSpawners.Add(this);

            var module = GetComponentInParent<Levels.Generators.InfiniteLevelModule>();

            // Stays 0 when the spawner is not inside a level module.
            if (module)
                ModuleIndex = module.Index;
        }

        void Update()
        {
            CanSpawn = true;

            if (Zones)
            {
                // Spawning is refused while this spawner is in the Near or Front zone.
                if (Zones.InZone(LevelZone.ZoneType.Near) || Zones.InZone(LevelZone.ZoneType.Front))
                    CanSpawn = false;
            }

            if (Time.time - lastSpawnTime < MinDelay)
                CanSpawn = false;

            if (Levels.Generators.InfiniteLevelGenerator.InfiniteInstance)
            {
                // Front spawners must be in the player's module or later, Back spawners in it or
                // earlier: with player module 5, a Front spawner in module 4 or a Back spawner in
                // module 6 stays off.
                if (Type == PoliceSpawnerType.Front)
                {
                    if (ModuleIndex < Levels.Generators.InfiniteLevelGenerator.InfiniteInstance.PlayerModuleIndex)
                        CanSpawn = false;
                }
                else if (Type == PoliceSpawnerType.Back)
                {
                    if (ModuleIndex > Levels.Generators.InfiniteLevelGenerator.InfiniteInstance.PlayerModuleIndex)
                        CanSpawn = false;
                }
            }
        }

        public GameObject Spawn()
        {
            // Anything on BlockLayers within 5 units blocks the spawn; lastSpawnTime is left
            // unchanged so the spawner may try again next frame.
            if (Physics.CheckSphere(transform.position, 5f, BlockLayers))
                return null;

            lastSpawnTime = Time.time;

            // The integer overload excludes the upper bound, so every prefab index can be chosen.
            var prefab = Prefabs[Random.Range(0, Prefabs.Length)];

            var clone = Instantiate(prefab);
            clone.name = prefab.name;

            // The local pose is overwritten right after by the world position and rotation.
            clone.transform.SetParent(Parent, false);

            clone.transform.position = transform.position;
            clone.transform.rotation = transform.rotation;

            // The prefab root must carry a Car; its rigidbody is pushed along the clone's forward.
            var car = clone.GetComponent<Car>();

            car.Rigidbody.velocity = clone.transform.forward * Random.Range(MinStartingSpeed, MaxStartingSpeed);

            return clone;
        }

        void OnDestroy()
        {
            // Unregisters so the controller stops offering this spawner a turn.
            if (PoliceController.Instance)
                PoliceController.Instance.PoliceSpawners.Remove(this);
        }
    }
}
