/*
 * A placeholder for a prop. Its prefab comes from the pool manager's prop list by name. It
 * overrides Setup so the copy is created already at its final pose.
 */
using UnityEngine;
using Crossing.Levels.Props;

namespace Crossing.Levels.Generators.Placeholders
{
    [System.Serializable]
    public class PropPlaceholder : InModulePlaceholder
    {
        public PropPlaceholder(Prop prop, InfiniteLevelModule module)
            : base(prop.Name, module, prop.transform)
        {
            // Without a pool manager the base has already disabled it.
            if (!Enabled)
                return;

            Prop prefab = poolManager.PropPrefabs.Find(c => c.Name == Name);

            if (!prefab)
            {
                Debug.LogError("Can't find prop with name " + Name + " in pool.");
                Enabled = false;
                return;
            }

            Prefab = prefab.gameObject;
        }

        /// <summary>
        /// Instantiate copies the source's transform, so the source is first moved to the target
        /// world pose. The copy then starts there instead of being moved after it is created.
        /// </summary>
        public override void Setup()
        {
            // Move the source object into place, copy it, then restore its transform.
            Vector3 oldPosition = Prefab.transform.position;
            Quaternion oldRotation = Prefab.transform.rotation;
            Vector3 oldScale = Prefab.transform.localScale;

            Prefab.transform.position = module.transform.TransformPoint(Position);
            Prefab.transform.rotation = module.transform.rotation * Rotation;
            Prefab.transform.localScale = LocalScale;

            // Prefab is already a GameObject, so .gameObject here returns the same object.
            instance = Object.Instantiate(Prefab.gameObject);

            // Setup instance.
            instance.name = Prefab.name;
            // Setting transform.parent keeps the world pose, so the instance stays where it was
            // created.
            instance.transform.parent = Parent;

            // Restoring the source's transform keeps later copies and any other user of the prefab
            // unaffected.
            Prefab.transform.position = oldPosition;
            Prefab.transform.rotation = oldRotation;
            Prefab.transform.localScale = oldScale;
        }
    }
}
