/*
 * Base for actions a SplineCar runs once when passing the control point holding them.
 */
using FullInspector;

namespace Crossing.Levels.Traffic.Splines
{
    public abstract class ControlPointEvent : BaseBehavior
    {
        public abstract void Invoke(TrafficCar car);

        protected override void Awake()
        {
            base.Awake();
        }
    }
}
