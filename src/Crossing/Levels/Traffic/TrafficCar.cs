/*
 * Base for AI traffic cars: it puts the CarController into AI mode without auto reverse and marks
 * the car Crashed once collision damage exceeds CrashDamage. A crashed car is then braked to a
 * stop when StopOnCrash is set. Subclasses call base.Control first and may override its inputs
 * afterwards.
 */
using UnityEngine;
using FullInspector;

namespace Crossing.Levels.Traffic
{
    public abstract class TrafficCar : Car
    {
        [HeaderAttribute("Traffic Car")]
        public float CrashDamage;
        public bool StopOnCrash;
        public float DesiredSpeed;
        public float DesiredSpeedTolerance = 5f;

        public float AlertScore;

        [HeaderAttribute("Traffic Car Debug")]
        public bool Crashed;

        protected override void Awake()
        {
            base.Awake();

            if (CarController)
            {
                CarController.AIController = true;

                CarController.autoReverse = false;
            }
        }

        protected override void Start()
        {
            base.Start();
        }

        protected override void Update()
        {
            base.Update();

            // Crashed cars are removed only after they have left both the Near and Front zones.
            if (Crashed && Registry && !Registry.InZone(LevelZone.ZoneType.Near) && !Registry.InZone(LevelZone.ZoneType.Front))
                Despawn();
        }

        protected override void Control()
        {
            base.Control();

            if (Crashed && StopOnCrash)
            {
                if (CarController && CarController.engineRunning)
                {
                    // Brake eases to full above speed 1 and releases below it, so a stopped car
                    // does not keep braking.
                    BrakeInput = Mathf.Lerp(BrakeInput, CarController.speed > 1f ? 1f : 0f, 10f * Time.deltaTime);
                    HandbrakeInput = 0f;
                    GasInput = 0f;
                }
            }
        }

        public override void Despawn()
        {
            base.Despawn();

            Destroy(gameObject);
        }

        protected override void OnCollisionEnter(Collision collision)
        {
            base.OnCollisionEnter(collision);

            // Damage is checked after the base handling of the collision; Crashed is not reset
            // here.
            if (Damage > CrashDamage)
               Crashed = true;
        }
    }
}
