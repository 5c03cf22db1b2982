/*
 * A placeholder for a traffic car. It records the car's pose relative to its module and takes its
 * prefab from the pool manager's car list by name.
 */
using UnityEngine;
using Crossing.Levels.Traffic;

namespace Crossing.Levels.Generators.Placeholders
{
    [System.Serializable]
    public class CarPlaceholder : InModulePlaceholder
    {
        public CarPlaceholder(Car car, InfiniteLevelModule module)
            : base(car.Name, module, car.transform)
        {
            // Without a pool manager the base has already disabled it.
            if (!Enabled)
                return;

            // Matches by Name string, and the first car with that name wins. A missing name
            // disables the placeholder instead of throwing.
            Car prefab = poolManager.CarPrefabs.Find(c => c.Name == Name);

            if (!prefab)
            {
                Debug.LogError("Can't find car with name " + Name + " in pool.");
                Enabled = false;
                return;
            }

            Prefab = prefab.gameObject;
        }
    }
}
