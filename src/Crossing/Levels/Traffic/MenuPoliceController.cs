using System.Collections.Generic;
using UnityEngine;

using FullInspector;

namespace Crossing.Levels.Traffic
{
    /// <summary>
    /// Spawns police from every spawner in the scene when a car is damaged, up to Limit.
    /// </summary>
    public class MenuPoliceController : BaseBehavior
    {
        public static MenuPoliceController Instance;

        public int Limit;

        List<PoliceSpawner> policeSpawners = new List<PoliceSpawner>();
        List<GameObject> spawns = new List<GameObject>();

        protected override void Awake()
        {
            base.Awake();

            Instance = this;
        }

        void Start()
        {
            policeSpawners.AddRange(FindObjectsOfType<PoliceSpawner>());
        }

        public void Spawn()
        {
            // Destroyed police no longer count. The limit is checked only once per call, so one
            // call can go over Limit by up to the spawner count.
            spawns.RemoveAll(s => !s);
            if (spawns.Count >= Limit)
                return;
            
            foreach (PoliceSpawner spawner in policeSpawners)
            {
                GameObject spawn = spawner.Spawn();
                spawns.Add(spawn);
            }
        }

        void OnDestroy()
        {
            // Only clear the static when it still points to this instance.
            if (Instance == this)
                Instance = null;
        }
    }
}
