/*
 * A placeholder for a pedestrian. Its prefab comes from the pool manager's pedestrian list,
 * matched by name.
 */
using UnityEngine;
using Crossing.Levels.Pedestrians;

namespace Crossing.Levels.Generators.Placeholders
{
    [System.Serializable]
    public class PedestrianPlaceholder : InModulePlaceholder
    {
        public PedestrianPlaceholder(Pedestrian pedestrian, InfiniteLevelModule module)
            : base(pedestrian.Name, module, pedestrian.transform)
        {
            // Without a pool manager the base has already disabled it.
            if (!Enabled)
                return;

            // The first pedestrian prefab whose Name matches is used. If none matches, the error
            // is logged and the placeholder is disabled.
            Pedestrian prefab = poolManager.PedestrianPrefabs.Find(c => c.Name == Name);

            if (!prefab)
            {
                Debug.LogError("Can't find pedestrian with name " + Name + " in pool.");
                Enabled = false;
                return;
            }

            Prefab = prefab.gameObject;
        }
    }
}
