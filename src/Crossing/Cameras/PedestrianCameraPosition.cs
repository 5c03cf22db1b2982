/*
 * On activation, picks a random dead pedestrian within MaxRadius of the player car (or of the
 * camera when there is no car) and aims at its head, optionally following it too. If none is
 * found, or the resulting view is occluded, it hands over to the next position of its own group.
 * UpdateTarget then limits how far the focus point may be from the target.
 */
using Crossing.Levels.Pedestrians;
using Crossing.Levels.Traffic;

using System.Collections.Generic;

using UnityEngine;

namespace Crossing.Cameras
{
    // Focuses the camera on a dead pedestrian near the car
    public class PedestrianCameraPosition : CameraPosition
    {
        [Header("Pedestrian Camera")]
        public bool UseAsPositionTarget;
        public float MaxRadius;
        public float MaxDistanceFromTarget = float.MaxValue;
        public LayerMask PedestrianMask;

        public override void OnActivate()
        {
            base.OnActivate();

            Transform overlapTransform = CrossingCamera.Instance.transform;
            if (PlayerCar.Instance) { overlapTransform = PlayerCar.Instance.transform; }

            Collider[] overlaps = Physics.OverlapSphere(overlapTransform.position, MaxRadius, PedestrianMask);
            List<Pedestrian> options = new List<Pedestrian>();

            foreach (Collider c in overlaps)
            {
                Pedestrian p = c.GetComponentInParent<Pedestrian>();
                if (p && p.Dead) { options.Add(p); }
            }

            // Because this is already the active position, ChangePosition(Group) cycles to the
            // next position in the same group and pushes this one onto the history.
            if (options.Count <= 0)
            {
                // If no dead pedestrian found, cancel
                CrossingCamera.Instance.ChangePosition(Group);
                return;
            }

            // Select on at random
            Pedestrian target = options[Random.Range(0, options.Count)];

            // The Desired fields persist between activations. Without UseAsPositionTarget, the
            // previous target, or the player car fallback, remains.
            DesiredFocus = target.Head;

            if (UseAsPositionTarget)
            {
                DesiredTarget = target.Head;
                DesiredTargetRegistry = target.Registry;
            }

            // The first rigidbody's velocity drives the look-ahead lead.
            if (target.Rigidbodies.Length > 0) { DesiredFocusRigidbody = target.Rigidbodies[0]; }

            // Stores the pose first, because IsOccluded casts toward the stored DesiredPosition.
            UpdateDesired();

            RaycastHit hit;
            if (IsOccluded(out hit))
            {
                // If our camera is behind things, cancel
                CrossingCamera.Instance.ChangePosition(Group);
                return;
            }
        }

        public override void UpdateTarget()
        {
            base.UpdateTarget();

            // Requires both Focus and Target to resolve. Example: a focus 10 units away with a max
            // of 4 puts the point 4 units from the target toward the focus. The float.MaxValue
            // default leaves the point unchanged.
            float dist = (Focus.position - Target.position).magnitude;

            Vector3 dir = (Focus.position - Target.position).normalized;
            lastFocusPosition = Target.position + dir * Mathf.Min(dist, MaxDistanceFromTarget);
        }
    }
}
