namespace Crossing.Levels.Traffic
{
    /// <summary>
    /// Traffic car that always drives at full gas and ignores its desired speed, until a crash
    /// stops it.
    /// </summary>
    public class RushCar : TrafficCar
    {
        protected override void Control()
        {
            base.Control();

            if (!Crashed || !StopOnCrash)
                GasInput = 1f;
        }
    }
}
