/*
 * Steps the camera through the waypoints found among this object's children, in child order,
 * holding each one for its Time in seconds before moving to the next. Start registers the intro
 * with CrossingCamera and snaps the camera to the first waypoint. From then on CrossingCamera
 * reads CurrentWaypoint and the two interpolation values each frame. After the last waypoint the
 * intro stays on it, and it only ends the intro itself when AutoFinish is set.
 */
using Crossing.Interface;

using System.Collections;
using System.Collections.Generic;

using UnityEngine;

namespace Crossing.Cameras
{
    // Controls a linear path that moves and changes the camera
    public class CameraIntro : MonoBehaviour
    {
        [Header("Setup")]
        public bool AutoFinish;

        [Header("Debug")]
        public float MoveInterpolation;
        public float LookInterpolation;

        public float DefaultFov = 60;

        public CameraIntroWaypoint CurrentWaypoint;
        public List<CameraIntroWaypoint> Waypoints = new List<CameraIntroWaypoint>();

        void Start()
        {
            GetComponentsInChildren(Waypoints);

            NextWaypoint();

            CrossingCamera.Instance.Intro = this;
            CrossingCamera.Instance.TeleportToIntro();
        }

        private IEnumerator Waypoint()
        {
            if (!CurrentWaypoint) { yield break; }

            yield return new WaitForSeconds(CurrentWaypoint.Time);
            NextWaypoint();
        }

        private void NextWaypoint()
        {
            int waypointIndex = -1;
            // With no current waypoint the index stays -1, so the increment below selects waypoint
            // 0.
            if (CurrentWaypoint) { waypointIndex = Waypoints.IndexOf(CurrentWaypoint); }
            // With 3 waypoints, index 2 satisfies 2 >= 2 and stops here. An empty list gives -1 >=
            // -1, so no waypoint is ever set.
            if (waypointIndex >= Waypoints.Count - 1)
            {
                if (AutoFinish) { CrossingCamera.Instance.FinishIntro(); }
                return;
            }

            waypointIndex++;
            CurrentWaypoint = Waypoints[waypointIndex];

            MoveInterpolation = CurrentWaypoint.MoveInterpolation;
            LookInterpolation = CurrentWaypoint.LookInterpolation;

            StartCoroutine(Waypoint());
        }

        private void OnDestroy()
        {
            if (CrossingCamera.Instance.Intro == this) { CrossingCamera.Instance.Intro = null; }
        }
    }
}
