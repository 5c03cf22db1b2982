/*
 * A navigation arrow that points from the player's car toward the nearest police car. It picks the
 * closest non-destroyed car in PoliceController's list by squared distance, and returns no target
 * when the list is empty or the controller is missing.
 */
using Crossing.Levels.Goals;
using Crossing.Levels.Traffic;
using UnityEngine;

namespace Crossing.Interface.Navigation
{
    public class PoliceArrow : NavigationArrow
    {
        #region Methods
        #region Public Methods

        public override void Initialize()
        {
            base.Initialize();

            Origin = PlayerCar.Instance.transform;
        }

        #endregion
        #region Protected Methods

        protected override Vector3? FindTarget()
        {
            if (PoliceController.Instance && PoliceController.Instance.PoliceCars.Count > 0 && Origin)
            {
                // Squared distances rank cars in the same order as real distances without a square
                // root.
                var closest = float.PositiveInfinity;
                // Seeded with the first entry. If every entry is destroyed, the seed stays and is
                // rejected by the check below.
                var policeCar = PoliceController.Instance.PoliceCars[0];
                foreach (var car in PoliceController.Instance.PoliceCars)
                {
                    // Skips destroyed or null entries in the list.
                    if (!car)
                    {
                        continue;
                    }
                    var sqrDistance = (car.transform.position - Origin.position).sqrMagnitude;
                    if (sqrDistance < closest)
                    {
                        closest = sqrDistance;
                        policeCar = car;
                    }
                }

                // Needed because the seed can be a destroyed car when no live car replaced it.
                if (policeCar)
                {
                    return policeCar.transform.position;
                }
            }

            return null;
        }

        #endregion
        #endregion
    }
}
