/*
 * A placeholder for a powerup. Its prefab comes from the pool manager's powerup list, matched by
 * name.
 */
using UnityEngine;
using Crossing.Utility.Pools;
using Crossing.Levels.Powerups;

namespace Crossing.Levels.Generators.Placeholders
{
    [System.Serializable]
    public class PowerupPlaceholder : InModulePlaceholder
    {
        public PowerupPlaceholder(Powerup powerup, InfiniteLevelModule module)
            : base(powerup.Name, module, powerup.transform)
        {
            // Without a pool manager the base has already disabled it.
            if (!Enabled)
                return;

            // The first powerup with a matching Name is used. If none is found, the placeholder is
            // disabled and will never spawn.
            Powerup prefab = poolManager.PowerupPrefabs.Find(c => c.Name == Name);

            if (!prefab)
            {
                Debug.LogError("Can't find powerup with name " + Name + " in pool.");
                Enabled = false;
                return;
            }

            Prefab = prefab.gameObject;
        }
    }
}
