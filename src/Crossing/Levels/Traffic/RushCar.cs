namespace Crossing.Levels.Traffic
{
    /// <summary>
    /// Traffic car that always drives at full gas and ignores its desired speed.
    /// </summary>
    public class RushCar : TrafficCar
    {
        protected override void Control()
        {
            base.Control();

            GasInput = 1f;
        }
    }
}
