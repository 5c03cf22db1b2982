/*
 * Each level module turns its placeholder lists into queued spawn and despawn work. Awake merges
 * the powerup, pedestrian, prop and car placeholders into one list, which two listeners capture.
 * When the module's OnSpawn event fires, every placeholder not yet spawned is added to the pool
 * manager's frame queue. When OnDespawn fires, every spawned placeholder is queued for despawn.
 * Each placeholder's Spawned flag is flipped as it is queued, so a repeated event does not queue
 * the same placeholder twice.
 */
using System.Collections.Generic;
using UnityEngine;
using cydarel.Utilities;
using Crossing.Levels.Generators.Placeholders;
using Crossing.Utility.Pools;

namespace Crossing.Levels.Generators
{
    public class InfiniteLevelModule : MonoBehaviour
    {
        /// <summary>
        /// InfiniteLevelGenerator.Spawn sets this to the prefab the instance came from, so the pool
        /// can despawn it later.
        /// </summary>
        [Header("Setup")]
        public GameObject Prefab;
        /// <summary>
        /// The generator places the next module at this marker's world position and rotation.
        /// </summary>
        public Transform EndMarker;

        [Header("Build")]
        public Material[] StaticBatchingMaterials;

        [Header("Debug")]
        public int Index;

        public SafeEvent<InfiniteLevelModule> OnDespawn = new SafeEvent<InfiniteLevelModule>();
        public SafeEvent<InfiniteLevelModule> OnSpawn = new SafeEvent<InfiniteLevelModule>();

        public List<Placeholders.PowerupPlaceholder> PowerupPlaceholders = new List<Placeholders.PowerupPlaceholder>();
        public List<Placeholders.PedestrianPlaceholder> PedestrianPlaceholders = new List<Placeholders.PedestrianPlaceholder>();
        public List<Placeholders.PropPlaceholder> PropPlaceholders = new List<Placeholders.PropPlaceholder>();
        public List<Placeholders.CarPlaceholder> CarPlaceholders = new List<Placeholders.CarPlaceholder>();
        public List<GoalPlaceholder> GoalPlaceholders = new List<GoalPlaceholder>();

        private void Awake()
        {
            // The list is built once here. Changes made to the four placeholder lists after Awake
            // are not seen by the listeners.
            List<InModulePlaceholder> placeholders = new List<InModulePlaceholder>();
            placeholders.AddRange(PowerupPlaceholders.ConvertAll(pp => (InModulePlaceholder)pp));
            placeholders.AddRange(PedestrianPlaceholders.ConvertAll(pp => (InModulePlaceholder)pp));
            placeholders.AddRange(PropPlaceholders.ConvertAll(pp => (InModulePlaceholder)pp));
            placeholders.AddRange(CarPlaceholders.ConvertAll(cp => (InModulePlaceholder)cp));

            OnSpawn.AddListener(m =>
            {
                // Queue all placeholders for spawning next frame.
                foreach (InModulePlaceholder placeholder in placeholders)
                {
                    // Skipping placeholders that are already spawned keeps a second OnSpawn from
                    // queueing duplicate Spawn calls.
                    if (placeholder.Spawned)
                        continue;

                    // Spawn is queued rather than called here. Spawned is set right away, before
                    // the queued call runs.
                    PoolManager.Instance.FrameQueue.Add(placeholder.Spawn);
                    placeholder.Spawned = true;
                }
            }, true);

            OnDespawn.AddListener(m =>
            {
                // Queue all placeholders for despawning next frame.
                foreach (InModulePlaceholder placeholder in placeholders)
                {
                    // Only placeholders marked as spawned are queued, so a despawn with no spawn
                    // before it does nothing.
                    if (!placeholder.Spawned)
                        continue;

                    placeholder.Spawned = false;
                    PoolManager.Instance.FrameQueue.Add(placeholder.Despawn);
                }
            }, true);
        }
    }
}
