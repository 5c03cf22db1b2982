/*
 * A navigation arrow that points from the player's car toward the currently active level goal. It
 * returns no target when there is no goal, so the base class fades the arrow out.
 */
using Crossing.Levels.Goals;
using Crossing.Levels.Traffic;
using UnityEngine;

namespace Crossing.Interface.Navigation
{
    public class GoalArrow : NavigationArrow
    {
        #region Public Methods

        public override void Initialize()
        {
            base.Initialize();

            // Origin is read from the PlayerCar singleton at Initialize time, so the player car
            // must exist by then.
            Origin = PlayerCar.Instance.transform;
        }

        #endregion

        #region Protected Methods

        protected override Vector3? FindTarget()
        {
            if (LevelGoals.Instance && LevelGoals.Instance.ActiveGoal)
            {
                return LevelGoals.Instance.ActiveGoal.transform.position;
            }

            return null;
        }

        #endregion
    }
}
