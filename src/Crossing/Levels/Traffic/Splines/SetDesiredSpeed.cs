/*
 * Control point action that sets the passing car's DesiredSpeed to a fixed value.
 */
namespace Crossing.Levels.Traffic.Splines
{
    public class SetDesiredSpeed : ControlPointEvent
    {
        public float DesiredSpeed;

        public override void Invoke(TrafficCar car)
        {
            car.DesiredSpeed = DesiredSpeed;
        }
    }
}
