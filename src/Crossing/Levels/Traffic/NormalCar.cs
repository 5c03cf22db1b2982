/*
 * Drives a traffic car that brakes for whatever lies ahead. On each Control call, after the base
 * logic runs and unless the car has crashed, it sweeps a box forward to find the nearest obstacle
 * and that obstacle's speed along this car's heading. It turns these into the time left before the
 * car closes to its safe distance. It compares that time with a brake window that grows with
 * current speed, and eases gas, brake and handbrake toward full or none. Every sweep rewrites the
 * Debug fields, and the gizmos draw them.
 */
using UnityEngine;

using FullInspector;

namespace Crossing.Levels.Traffic {
    public class NormalCar : TrafficCar {
        [InspectorCategory("Vision")] public LayerMask VisionLayers;
        [InspectorCategory("Vision")] public float VisionDistance;
        [InspectorCategory("Vision")] public Vector3 VisionBoxSize;
        [InspectorCategory("Vision")] public Vector3 VisionBoxCenter;

        [InspectorCategory("Driving")] public float MaxBrakeTime;
        [InspectorCategory("Driving")] public float MinSafeDistance;
        [InspectorCategory("Driving")] public float MaxSafeDistance;

        [InspectorCategory("Debug")] public GameObject Obstacle;
        [InspectorCategory("Debug")] public float ObstacleDistance;
        [InspectorCategory("Debug")] public float ObstacleRelativeSpeed;

        /// <summary>
        /// Smoothed pedal values carried from frame to frame, so the inputs ease toward their
        /// targets instead of switching at once.
        /// </summary>
        private float gas;
        private float brake;
        private float handbrake;

        /// <summary>
        /// Gap kept to the obstacle, drawn once per car in Awake between MinSafeDistance and
        /// MaxSafeDistance, so cars differ in how far back they stop.
        /// </summary>
        private float safeDistance;

        protected override void Awake() {
            base.Awake();

            safeDistance = Random.Range(MinSafeDistance, MaxSafeDistance);
        }

        private void Vision() {
            Vector3 boxCenter = CarController.chassis.transform.TransformPoint(VisionBoxCenter);
            RaycastHit hit;

            // Reset to "nothing ahead" on each sweep; the MaxValue distance makes the time in
            // Control huge, so with no hit the car keeps accelerating.
            ObstacleDistance = float.MaxValue;
            Obstacle = null;
            ObstacleRelativeSpeed = 0f;

            if (Physics.BoxCast(boxCenter, VisionBoxSize / 2f, transform.forward, out hit, transform.rotation, VisionDistance, VisionLayers)) {
                Obstacle = hit.collider.gameObject;
                ObstacleDistance = hit.distance;

                if (Obstacle) {
                    Car otherCar = Obstacle.GetComponentInParent<Car>();

                    if (otherCar) {
                        // Projection of the other car's velocity onto this car's direction of
                        // travel, positive when both move the same way; it stays 0 for obstacles
                        // with no Car in their parents.
                        ObstacleRelativeSpeed = Vector3.Dot(Rigidbody.velocity.normalized, otherCar.Rigidbody.velocity);
                    }
                }
            }
        }

        protected override void Control() {
            base.Control();

            if (Crashed) {
                return;
            }

            Vision();

            // Closing speed is this car's own speed minus how fast the obstacle moves away along
            // this heading, never below 0; for example, 10 own and 4 for the obstacle gives 6.
            float obstacleSpeed = Mathf.Max(0f, Rigidbody.velocity.magnitude - ObstacleRelativeSpeed);
            // Seconds until the gap shrinks to safeDistance; for example, an obstacle at 20,
            // safeDistance 5 and closing speed 6 give 2.5 s. A zero closing speed with a gap
            // beyond safeDistance divides to +infinity, which means gas.
            float obstacleTime = (ObstacleDistance - safeDistance) / obstacleSpeed;
            // The stopping window scales with speed: at 50 of maxspeed 100 with MaxBrakeTime 4 it
            // is 2 s, so the 2.5 s above still gives gas, while 1.5 s would brake.
            float maxBrakeTime = CarController.speed / CarController.maxspeed * MaxBrakeTime;

            // Each target is 1 or 0, and Lerp by rate times deltaTime moves the value part of the
            // way per frame; brake and handbrake use twice the rate of gas.
            gas = Mathf.Lerp(gas, (obstacleTime > maxBrakeTime) ? 1f : 0f, 10f * Time.deltaTime);
            brake = Mathf.Lerp(brake, (obstacleTime < maxBrakeTime) ? 1f : 0f, 20f * Time.deltaTime);
            // The handbrake comes on only when the time left is under a quarter of the window, for
            // example below 0.5 s for a 2 s window.
            handbrake = Mathf.Lerp(handbrake, (obstacleTime < maxBrakeTime / 4f) ? 1f : 0f, 20f * Time.deltaTime);

            GasInput = gas;
            BrakeInput = brake;
            HandbrakeInput = handbrake;
        }

        /// <summary>
        /// In play mode, draws the four back-corner edges of the vision box stretched over the full
        /// sweep length, plus a red line to the obstacle found.
        /// </summary>
        private void OnDrawGizmos() {
            if (!Application.isPlaying) {
                return;
            }

            Vector3 boxCenter = VisionBoxCenter;
            Vector3 halfSize = VisionBoxSize / 2f;
            Vector3 center;
            Vector3 dest;

            center = transform.TransformPoint(boxCenter + new Vector3(halfSize.x, halfSize.y, -halfSize.z));
            dest = center + transform.forward * (VisionDistance + VisionBoxSize.z);
            Gizmos.DrawLine(center, dest);

            center = transform.TransformPoint(boxCenter + new Vector3(-halfSize.x, halfSize.y, -halfSize.z));
            dest = center + transform.forward * (VisionDistance + VisionBoxSize.z);
            Gizmos.DrawLine(center, dest);

            center = transform.TransformPoint(boxCenter + new Vector3(halfSize.x, -halfSize.y, -halfSize.z));
            dest = center + transform.forward * (VisionDistance + VisionBoxSize.z);
            Gizmos.DrawLine(center, dest);

            center = transform.TransformPoint(boxCenter + new Vector3(-halfSize.x, -halfSize.y, -halfSize.z));
            dest = center + transform.forward * (VisionDistance + VisionBoxSize.z);
            Gizmos.DrawLine(center, dest);

            if (Obstacle) {
                Gizmos.color = Color.red;
                Gizmos.DrawLine(transform.position, Obstacle.transform.position);
            }
        }
    }
}
