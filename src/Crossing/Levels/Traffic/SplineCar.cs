/*
 * AI traffic car that steers along a Curvy spline and drives its own gas and brake. Each Control
 * call fires events for control points it has passed and may branch onto a connected spline. It
 * then finds its nearest point on the spline and steers toward the tangent a short distance ahead;
 * past MaxDistanceFromSpline it drops the spline and asks TrafficController for a nearby one. A
 * fan of forward raycasts, reaching farther at higher speed, spots obstacles, and gas and brake
 * are eased toward DesiredSpeed within DesiredSpeedTolerance.
 */
using FluffyUnderware.Curvy;
using System.Collections.Generic;
using UnityEngine;
using FullInspector;
using cydarel.Utilities;
using Crossing.Levels.Traffic.Splines;

namespace Crossing.Levels.Traffic
{
    public class SplineCar : TrafficCar
    {
        [HeaderAttribute("Spline")]
        public float MaxDistanceFromSpline;
        public bool FollowReverseSpline;
        public CurvySpline Spline;

        public LayerMask VisionLayers;
        public float VisionRayOffset;
        public int ExtraVisionRays;
        public float ExtraVisionDistance;

        public float MaxBrakeTime;
        public float VisionRayHeightOffset;

        /// <summary>
        /// How far ahead along the spline, in spline distance, the steering target is taken.
        /// </summary>
        public float SplineLookAheadDistance = 2f;
        /// <summary>
        /// Distance along the current spline at the nearest point; when control points are checked
        /// it still holds the previous call's value.
        /// </summary>
        private float splineDistance;
        private Vector3 nextWorldPosition;
        private Vector3 nearestSplineWorldPosition;

        /// <summary>
        /// Control points whose events already ran for this car, so each fires once.
        /// </summary>
        private List<CurvySplineSegment> pastControlPoints = new List<CurvySplineSegment>();

        public SafeEvent<CurvySplineSegment> OnControlPointPassed = new SafeEvent<CurvySplineSegment>();

        /// <summary>
        /// Forward ray fan: the centre ray sits at index ExtraVisionRays, the others are paired
        /// outward on both sides.
        /// </summary>
        private Ray[] visionRays;

        protected override void Start()
        {
            base.Start();

            // Snaps the car to the spline start and faces it along the start tangent, converting
            // from spline-local to world space.
            if (Spline)
            {
                var pos = Spline.InterpolateFast(0);

                transform.position = Spline.ToWorldPosition(pos);

                var direction = Spline.GetTangentFast(0f);
                var worldDirection = Spline.transform.TransformDirection(direction);

                transform.rotation = Quaternion.LookRotation(worldDirection);
            }

            visionRays = new Ray[1 + ExtraVisionRays * 2];
        }

        protected override void Control()
        {
            base.Control();

            // Default look direction, replaced by the tangent ahead while on a spline; the vision
            // rays use it too.
            var forward = CarController.chassis.transform.forward;

            if (Spline)
            {
                foreach (var cp in Spline.ControlPoints)
                {
                    // Because splineDistance is from the previous call, a point counts as passed
                    // once the car got beyond it.
                    if (cp.Distance < splineDistance && !pastControlPoints.Contains(cp))
                    {
                        pastControlPoints.Add(cp);

                        OnControlPointPassed.Invoke(cp);

                        var events = cp.GetComponentsInChildren<ControlPointEvent>();

                        foreach (var evt in events)
                            evt.Invoke(this);

                        // Branching is skipped at a spline's first control point.
                        if (cp.ConnectedControlPoints.Count > 0 && !cp.IsFirstControlPoint)
                        {
                            // Range -1..Count-1, where -1 keeps the current spline, so with one
                            // connection the car branches half the time.
                            var newIndex = UnityEngine.Random.Range(-1, cp.ConnectedControlPoints.Count);

                            if (newIndex < 0)
                                continue;

                            var newCp = cp.ConnectedControlPoints[newIndex];

                            Spline = newCp.Spline;
                            // Restarts progress for the new spline; the next call measures along
                            // it.
                            splineDistance = 0f;
                        }
                    }
                }

                Vector3 forwardDirection = transform.forward;
                // Heading in the x-z plane; Atan2(z, x) increases counterclockwise seen from
                // above.
                float carRotation = Mathf.Atan2(forwardDirection.z, forwardDirection.x) * Mathf.Rad2Deg;

                var localPosition = Spline.transform.InverseTransformPoint(transform.position);

                // The nearest-point lookup works in the spline's local space, hence the inverse
                // transform.
                var splineTF = Spline.GetNearestPointTF(localPosition);

                splineDistance = Spline.TFToDistance(splineTF);

                var currentSplinePos = Spline.InterpolateFast(splineTF);
                nearestSplineWorldPosition = Spline.ToWorldPosition(currentSplinePos);

                // Too far from the spline: the car gives it up and, on the next call, looks for
                // another through TrafficController.
                if ((nearestSplineWorldPosition - transform.position).sqrMagnitude > MaxDistanceFromSpline * MaxDistanceFromSpline)
                {
                    Spline = null;
                }
                else
                {
                    var nextSplineDistance = splineDistance + SplineLookAheadDistance;

                    var nextSplineDir = Spline.GetTangentByDistanceFast(nextSplineDistance);
                    var nextSplineWorldDir = Spline.transform.TransformDirection(nextSplineDir);
                    forward = nextSplineWorldDir;

                    var nextTargetRotation = Mathf.Atan2(nextSplineWorldDir.z, nextSplineWorldDir.x) * Mathf.Rad2Deg;

                    var nextSplinePos = Spline.InterpolateByDistanceFast(nextSplineDistance);
                    nextWorldPosition = Spline.ToWorldPosition(nextSplinePos);

                    var angleDif = Mathf.DeltaAngle(carRotation, nextTargetRotation);
                    // Angle to the reversed tangent, for following the spline in the opposite
                    // direction.
                    var angle2Dif = Mathf.DeltaAngle(carRotation, nextTargetRotation - 180);

                    // Without FollowReverseSpline the forward tangent is always used; with it the
                    // smaller turn wins.
                    var toTurn = (Mathf.Abs(angleDif) < Mathf.Abs(angle2Dif)) || !FollowReverseSpline ? angleDif : angle2Dif;

                    var maxAngle = CarController.steerAngle;
                    // Turn is scaled by the steer angle and clamped, so steerAngle 30 and a 15
                    // degree difference give 0.5. The sign is flipped because Unity's yaw grows
                    // clockwise, opposite to the Atan2 angle.
                    SteeringInput = Mathf.Clamp01(Mathf.Abs(toTurn) / maxAngle) * -Mathf.Sign(toTurn);
                }
            }
            else
            {
                // Steering stays straight until a spline is found; a new spline is only followed
                // from the next call.
                SteeringInput = 0f;

                if (TrafficController.Instance)
                {
                    Vector3 splinePoint, splineDir;

                    var spline = TrafficController.Instance.NearestSpline(transform.position, MaxDistanceFromSpline, out splinePoint, out splineDir);

                    if (spline)
                        Spline = spline.Spline;
                }
            }

            var visionRayBounds = CarController.chassis.GetComponentInChildren<MeshRenderer>().bounds;

            // Rays start at the centre of the chassis mesh bounds, lowered by
            // VisionRayHeightOffset.
            visionRays[ExtraVisionRays] = new Ray(visionRayBounds.center + Vector3.down * VisionRayHeightOffset, 
                                                    forward);

            // With ExtraVisionRays 2, indices 1 and 0 sit left at one and two offsets, and 3 and 4
            // sit right.
            for (int i = 0; i < ExtraVisionRays; i++)
            {
                var point = CarController.chassis.GetComponentInChildren<MeshRenderer>().bounds.center;

                var rayOffset = transform.right * VisionRayOffset * (i + 1);

                visionRays[ExtraVisionRays - i - 1] = new Ray(point - rayOffset + Vector3.down * VisionRayHeightOffset, forward);
                visionRays[ExtraVisionRays + i + 1] = new Ray(point + rayOffset + Vector3.down * VisionRayHeightOffset, forward);
            }

            // Look distance grows with the square of speed: MaxBrakeTime 2, speed 10 and maxspeed
            // 20 give 1 second and 10 units, plus ExtraVisionDistance.
            float maxBrakeTime = MaxBrakeTime * CarController.speed / CarController.maxspeed;
            float brakeDistance = CarController.speed * maxBrakeTime;

            bool forwardObstacle = false;

            for (int i = 0; i < visionRays.Length; i++)
            {
                RaycastHit hitInfo;

                if (Physics.Raycast(visionRays[i], out hitInfo,
                                    brakeDistance + ExtraVisionDistance,
                                    VisionLayers))
                {
                    var otherCar = hitInfo.collider.GetComponentInParent<Car>();

                    // Hits on this car's own colliders are ignored; any other car or collider on
                    // VisionLayers counts as an obstacle.
                    if (otherCar)
                    {
                        if (otherCar != this)
                            forwardObstacle = true;
                    }
                    else
                    {
                        forwardObstacle = true;
                    }
                }

                // One blocked ray is enough, so the rest are not cast.
                if (forwardObstacle)
                    break;
            }

            // Both inputs ease with factor 5 * deltaTime. Inside the tolerance band, for example
            // 45 to 55 with DesiredSpeed 50 and tolerance 5, both ease to 0 and the car coasts.
            if (!forwardObstacle && CarController.speed < DesiredSpeed - DesiredSpeedTolerance)
            {
                GasInput = Mathf.Lerp(GasInput, 1f, 5f * Time.deltaTime);
            }
            else
            {
                GasInput = Mathf.Lerp(GasInput, 0f, 5f * Time.deltaTime);
            }

            if (forwardObstacle || CarController.speed > DesiredSpeed + DesiredSpeedTolerance)
            {
                BrakeInput = Mathf.Lerp(BrakeInput, 1f, 5f * Time.deltaTime);
            }
            else
            {
                BrakeInput = Mathf.Lerp(BrakeInput, 0f, 5f * Time.deltaTime);
            }
        }

        private void OnDrawGizmos()
        {
            if (!Application.isPlaying)
                return;

            Gizmos.color = Color.red;
            Gizmos.DrawSphere(nextWorldPosition, 0.1f);

            Gizmos.color = Color.green;
            Gizmos.DrawSphere(nearestSplineWorldPosition, 0.1f);

            Gizmos.color = Color.white;
            for (int i = 0; i < visionRays.Length; i++)
            {               
                // Lines show only ExtraVisionDistance, not the speed-based brake distance added in
                // Control.
                Gizmos.DrawLine(visionRays[i].origin, visionRays[i].origin + visionRays[i].direction * ExtraVisionDistance);
            }
        }
    }
}
