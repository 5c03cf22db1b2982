/*
 * Computes a desired camera pose and field of view from a focus, which the rotation looks at, and
 * a target, which the position follows. Either one falls back to the player car when no desired
 * transform is set. Each instance registers itself with CrossingCamera on Start and unregisters on
 * destroy. The active instance has UpdateDesired called on it each LateUpdate. GetDesired
 * refreshes the cached transforms through UpdateTarget, then derives field of view from car speed,
 * position from offsets in the target's frame, and rotation toward the focus, pulling the camera
 * in front of occluders. Subclasses override UpdateTarget and OnActivate.
 */
using Crossing.Levels;
using Crossing.Levels.Pedestrians;
using Crossing.Levels.Traffic;
using UnityEngine;
using UnityEngine.Serialization;

namespace Crossing.Cameras
{
    // Positions and controls the camera
    public class CameraPosition : MonoBehaviour
    {
        public enum CameraPositionGroup
        {
            Default,
            CarIngame,
            CarDead,
            CarPaused,
            CarGoal,
            CarSlomo
        }

        private void Awake()
        {
            // Strips any Camera on the marker object. Its transform is still read by FixedPosition
            // and FixedRotation.
            Camera cm = GetComponent<Camera>();
            if (cm) { Destroy(cm); }
        }

        protected virtual void Start()
        {
            if (Default) { CrossingCamera.Instance.Position = this; }

            CrossingCamera.Instance.Positions.Add(this);
            // Re-sorting after every add keeps Positions in Index order, which is the order
            // ChangePosition() cycles through. Equal indices have no guaranteed order because
            // List.Sort is unstable.
            CrossingCamera.Instance.Positions.Sort(((a, b) => a.Index.CompareTo(b.Index)));
        }

        public virtual void OnActivate() { }

        [Header("Setup")]
        public string Name;
        public CameraPositionGroup Group;

        public float DefaultFov = 60;
        public float MinFov = 60;
        public float MaxFov = 70;
        public bool UseWorldUp = true;

        public Vector3 AbsoluteOffset;
        public Vector3 RelativeOffset;
        public Vector3 RelativeLookAtOffset;

        public float VelocityLookAtOffsetStrength = 0;
        public float VelocityMaxLookAtOffset = 0;

        public float LookInterpolation = 0;
        public float MoveInterpolation = 0;

        public bool FixedPosition;
        public bool FixedRotation;
        public bool Default;
        public bool FixOcclusionPosition = true;

        public int Index;

        public LayerMask OcculdingLayers;

        #region Debug

        /// <summary>
        /// These caches are refreshed by UpdateTarget. PedestrianCameraPosition overwrites
        /// lastFocusPosition after the base call.
        /// </summary>
        [Header("Debug")]
        protected Vector3 lastFocusPosition;
        protected Vector3 lastFocusForward;
        protected Vector3 lastFocusRight;
        protected Vector3 lastFocusUp;
        protected Vector3 lastTargetPosition;
        protected Vector3 lastTargetForward;
        protected Vector3 lastTargetRight;
        protected Vector3 lastTargetUp;
        protected Vector3 lastFocusTargetVelocity;
        /// <summary>
        /// Result of the last UpdateDesired. IsOccluded and the occlusion pull-in aim along this
        /// stored value, not along the pose being computed.
        /// </summary>
        public Vector3 DesiredPosition;
        public Quaternion DesiredRotation;
        public float DesiredFov;
        #endregion

        #region Targets

        [Header("Targets")]
        public Transform DesiredFocus;
        public Rigidbody DesiredFocusRigidbody;
        public Transform DesiredTarget;
        public LevelZoneRegisty DesiredTargetRegistry;
        public Transform Focus;
        public Rigidbody FocusRigidbody;
        public Transform Target;
        public LevelZoneRegisty TargetRegistry;
        #endregion

        /// <summary>
        /// A Focus that is set without a rigidbody leaves lastFocusTargetVelocity at its previous
        /// value. When nothing resolves, all caches keep their last values.
        /// </summary>
        public virtual void UpdateTarget()
        {
            Focus = DesiredFocus;
            FocusRigidbody = DesiredFocusRigidbody;
            if (Focus == null && PlayerCar.Instance)
            {
                Focus = PlayerCar.Instance.transform;
                FocusRigidbody = PlayerCar.Instance.Rigidbody;
            }

            if (Focus)
            {
                lastFocusPosition = Focus.position;
                lastFocusRight = Focus.right;
                lastFocusUp = Focus.up;
                lastFocusForward = Focus.forward;
            }

            if (FocusRigidbody)
            {
                lastFocusTargetVelocity = FocusRigidbody.velocity;
            }

            Target = DesiredTarget;
            TargetRegistry = DesiredTargetRegistry;
            if (!Target && PlayerCar.Instance)
            {
                Target = PlayerCar.Instance.transform;
                TargetRegistry = PlayerCar.Instance.Registry;
            }

            if (Target)
            {
                lastTargetPosition = Target.position;
                lastTargetRight = Target.right;
                lastTargetUp = Target.up;
                lastTargetForward = Target.forward;
            }
        }

        public virtual bool IsOccluded(out RaycastHit hit)
        {
            UpdateTarget();

            // The ray runs from the focus toward the stored DesiredPosition and is exactly as long
            // as that gap, so only hits between the two count.
            Vector3 occludingDirection = (DesiredPosition - lastFocusPosition).normalized;
            float occludingMagnitude = Vector3.Distance(DesiredPosition, lastFocusPosition);

            return Physics.Raycast(new Ray(lastFocusPosition, occludingDirection), out hit, occludingMagnitude, OcculdingLayers);
        }

        public virtual void UpdateDesired()
        {
            GetDesired(out DesiredPosition, out DesiredRotation, out DesiredFov);
        }

        public virtual void GetDesired(out Vector3 desiredPosition, out Quaternion desiredRotation, out float desiredFov)
        {
            // Out parameters must be assigned, so the method seeds them with the stored pose.
            // Branches that skip position or rotation then keep the previous values.
            desiredPosition = DesiredPosition;
            desiredRotation = DesiredRotation;
            desiredFov = DesiredFov;

            UpdateTarget();
            desiredFov = DefaultFov;

            if (PlayerCar.Instance && !PlayerCar.Instance.Exploding && !PlayerCar.Instance.Exploded)
            {
                float fullSpeed = PlayerCar.Instance.CarController.maxspeed;
                float speed = PlayerCar.Instance.CarController.speed;

                // Example: maxspeed 100 and speed 90 give t = (90-80)/20 = 0.5, so with the
                // defaults the fov is 65. At or below 80% of top speed t clamps to 0 (MinFov).
                // While the car is exploding or has exploded, DefaultFov is used.
                float t = (speed - fullSpeed*0.8f) / (fullSpeed * 0.2f);
                t = Mathf.Clamp01(t);

                desiredFov = Mathf.Lerp(MinFov, MaxFov, t);
            }

            if (FixedPosition)
            {
                desiredPosition = transform.position;
            }
            else if (Target && TargetRegistry && TargetRegistry.InZone(LevelZone.ZoneType.Camera))
            {
                desiredPosition = lastTargetPosition + AbsoluteOffset;
                desiredPosition += lastTargetRight * RelativeOffset.x;
                desiredPosition += lastTargetUp * RelativeOffset.y;
                desiredPosition += lastTargetForward * RelativeOffset.z;
            }

            if (FixedRotation)
            {
                desiredRotation = transform.rotation;
            }
            else if (Target && TargetRegistry && TargetRegistry.InZone(LevelZone.ZoneType.Camera))
            {
                RaycastHit hit;
                if (FixOcclusionPosition && IsOccluded(out hit))
                {
                    // Places the camera 1 unit short of the hit along the focus-to-camera line.
                    // This only runs on the non-fixed-rotation branch.
                    desiredPosition = lastFocusPosition + ((DesiredPosition - lastFocusPosition).normalized) * (hit.distance - 1);
                }

                // The look point leads the focus along its velocity by min(speed * strength, max).
                // For example, speed 20, strength 0.5 and max 5 give 5 units ahead. With the
                // default zeros there is no lead.
                Vector3 desiredLookTarget = lastFocusPosition + lastFocusTargetVelocity.normalized * Mathf.Min(lastFocusTargetVelocity.magnitude * VelocityLookAtOffsetStrength, VelocityMaxLookAtOffset);
                if (TargetRegistry && TargetRegistry.InZone(LevelZone.ZoneType.Camera))
                {
                    desiredLookTarget += (lastFocusRight * RelativeLookAtOffset.x);
                    desiredLookTarget += (lastFocusUp * RelativeLookAtOffset.y);
                    desiredLookTarget += (lastFocusForward * RelativeLookAtOffset.z);
                }

                Vector3 lookDirection = desiredLookTarget - desiredPosition;
                // A zero look vector would give LookRotation no direction, so the marker's own
                // forward is used instead.
                if (Mathf.Approximately(lookDirection.sqrMagnitude, 0)) { lookDirection = transform.forward; }

                // World up keeps the horizon level. Otherwise the camera rolls with the target.
                Vector3 upDirection = UseWorldUp ? Vector3.up : lastTargetUp;

                desiredRotation = Quaternion.LookRotation(lookDirection, upDirection);
            }
        }

        void OnDestroy()
        {
            if (CrossingCamera.Instance.Position == this) { CrossingCamera.Instance.Position = null; }
            CrossingCamera.Instance.Positions.Remove(this);
        }
    }
}
