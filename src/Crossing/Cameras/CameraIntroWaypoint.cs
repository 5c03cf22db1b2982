/*
 * Stores one intro stop's hold time and smoothing factors, and strips any child Camera on Awake so
 * only the transform's pose is used.
 */
using Crossing.Levels.Traffic;


using UnityEngine;

namespace Crossing.Cameras
{
    // Controls a camera position in a waypoint
    public class CameraIntroWaypoint : MonoBehaviour
    {
        public float Time;
        public float MoveInterpolation = 0.05f;
        public float LookInterpolation = 0.05f;

        private void Awake()
        {
            Camera cm = GetComponentInChildren<Camera>();
            if (cm) { Destroy(cm); }
        }
    }
}
