/*
 * Eases Unity's time scale toward a requested value each frame and keeps the physics step in
 * proportion to it. Set requests a scale, optionally for a limited time counted in unscaled
 * seconds, and moves the camera to slow-motion framing when the scale is below 1. When that time
 * runs out, the scale returns to 1 and the in-game camera is restored. Pause and Resume override
 * Set, and an optional lock object blocks other callers.
 */
using Crossing.Cameras;
using UnityEngine;

namespace Crossing
{
    public class TimeManager : MonoBehaviour
    {
        public static TimeManager Instance;

        public float ChangeSpeed;
        public float PhysicsFactor;
        public float MinimumTimeScale;

        private float desiredTimeScale = 1f;

        /// <summary>
        /// Real seconds left before the scale returns to 1; null means the current target has no
        /// time limit.
        /// </summary>
        float? remainingDuration;
        /// <summary>
        /// While this is non-null, Set is ignored; only Resume with the same object, or a new
        /// Pause, releases it.
        /// </summary>
        Object pauseLock;

        void Awake()
        {
            Instance = this;
        }

        void Update()
        {
            if(remainingDuration != null)
            {
                remainingDuration -= Time.unscaledDeltaTime;
                if (remainingDuration < 0f)
                {
                    desiredTimeScale = 1f;
                    remainingDuration = null;

                    if (CrossingCamera.Instance && CrossingCamera.Instance.Position && CrossingCamera.Instance.Position.Group == CameraPosition.CameraPositionGroup.CarSlomo)
                    {
                        CrossingCamera.Instance.ChangePosition(CameraPosition.CameraPositionGroup.CarIngame, false, 0);
                    }
                }
            }

            // The scale moves by a fixed fraction ChangeSpeed each frame: going from 1 toward 0.2
            // with ChangeSpeed 0.1 gives 0.92 on the next frame. fixedDeltaTime follows the scale,
            // so a scale of 0.5 with PhysicsFactor 0.02 gives 0.01.
            Time.timeScale = Mathf.Lerp(Time.timeScale, desiredTimeScale, ChangeSpeed);
            Time.fixedDeltaTime = Time.timeScale * PhysicsFactor;

            if (Input.GetKeyDown(KeyCode.T))
            {
                Set(0.2f, 5f);
            }
        }

        public void Set(float timeScale, float? duration = null)
        {
            if (pauseLock != null)
            {
                return;
            }

            if (timeScale < 1)
            {
                CrossingCamera.Instance.ChangePosition(CameraPosition.CameraPositionGroup.CarSlomo, true, -1);
            }

            desiredTimeScale = timeScale;
            remainingDuration = duration;
        }

        public void Pause(Object pauseLock = null)
        {
            // Eases toward MinimumTimeScale rather than 0 and cancels any timed scale; a null lock
            // leaves Set unblocked.
            desiredTimeScale = MinimumTimeScale;
            remainingDuration = null;
            this.pauseLock = pauseLock;
        }

        public void Resume(Object pauseLock = null)
        {
            // A held lock can be released only by passing the same object; Resume(null) does
            // nothing while a lock is held.
            if (this.pauseLock != null && this.pauseLock != pauseLock)
            {
                return;
            }

            this.pauseLock = null;
            desiredTimeScale = 1f;
            remainingDuration = null;
        }
    }
}
