/*
 * A spline-following traffic car that chases the player whenever it can see them. Control casts a
 * ray from its centre of mass to the player's. If the player is within MaxPlayerVisionDistance,
 * nothing on the blocking layers lies in between, and the car has not crashed, it steers toward
 * the player at full gas. Otherwise it falls back to the base class's spline driving. Despawning
 * destroys the object.
 */
using FullInspector;

using UnityEngine;

namespace Crossing.Levels.Traffic {
    public class PoliceCar : SplineCar {
        [Header("Police")]
        public LayerMask PlayerVisionBlockLayers;
        public float MaxPlayerVisionDistance;

        public override void Despawn() {
            base.Despawn();

            Destroy(gameObject);
        }

        protected override void Control() {
            bool canSeePlayer = false;
            Vector3 dir = Vector3.zero;

            if (PlayerCar.Instance) {
                Vector3 toPlayer = PlayerCar.Instance.CarController.COM.position - CarController.COM.position;
                float distance = toPlayer.magnitude;

                dir = toPlayer.normalized;

                if (distance < MaxPlayerVisionDistance) {
                    Ray ray = new Ray(CarController.COM.position, dir);

                    if (!Physics.Raycast(ray, distance, PlayerVisionBlockLayers)) {
                        canSeePlayer = true;
                    }
                }
            }

            if (canSeePlayer && !Crashed) {
                // Both headings are measured in the ground plane with Atan2(z, x), so DeltaAngle
                // gives the signed turn needed in degrees.
                float carAngle = Mathf.Atan2(transform.forward.z, transform.forward.x) * Mathf.Rad2Deg;
                float playerAngle = Mathf.Atan2(dir.z, dir.x) * Mathf.Rad2Deg;
                float deltaAngle = Mathf.DeltaAngle(carAngle, playerAngle);
                float maxSteerAngle = CarController.steerAngle;

                // Steering is proportional to the angle error and saturates at the steer angle; a
                // 15 degree error with steerAngle 30 gives -0.5.
                SteeringInput = Mathf.Clamp01(Mathf.Abs(deltaAngle) / maxSteerAngle) * -Mathf.Sign(deltaAngle);

                GasInput = 1f;
                BrakeInput = 0f;
                HandbrakeInput = 0f;
            } else {
                base.Control();
            }
        }
    }
}
