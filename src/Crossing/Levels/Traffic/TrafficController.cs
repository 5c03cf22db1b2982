/*
 * Scene-wide registry of traffic spawners and splines, reached through the static Instance. Update
 * totals the spawns of active spawners into SpawnCount, and NearestSpline lets a car without a
 * spline find one to join, as SplineCar does.
 */
using FullInspector;
using FluffyUnderware.Curvy;
using cydarel.Utilities;
using System.Collections.Generic;
using UnityEngine;

namespace Crossing.Levels.Traffic
{
    public class TrafficController : MonoBehaviour
    {
        public static TrafficController Instance;

        public int SpawnLimit;
        public int SpawnCount;

        public List<TrafficSpawner> Spawners = new List<TrafficSpawner>();
        public List<TrafficSpline> Splines = new List<TrafficSpline>();

        private List<TrafficSpline> temp = new List<TrafficSpline>();
        protected virtual void Awake()
        {
            Instance = this;
        }

        void Update()
        {
            // Recounted from scratch each frame; spawners in inactive objects are left out.
            SpawnCount = 0;

            Spawners.ForEach(s => {
                if (s.gameObject.activeInHierarchy)
                    SpawnCount += s.Spawns.Count;
            });
        }

        public void AddSpline(TrafficSpline spline)
        {
            // Ignores duplicates, so a spline registered twice is listed once.
            if (!Splines.Contains(spline))
                Splines.Add(spline);
        }

        public void RemoveSpline(TrafficSpline spline)
        {
            Splines.Remove(spline);
        }

        /// <summary>
        /// Follows registration order: returns null for the last spline or for one that is not
        /// registered.
        /// </summary>
        public TrafficSpline NextSpline(TrafficSpline current)
        {
            var index = Splines.IndexOf(current);

            if (index < 0 || index >= Splines.Count - 1)
                return null;

            return Splines[index + 1];
        }

        /// <summary>
        /// Approximates distance by the nearest control point rather than the curve between them; a
        /// spline without control points gives float.MaxValue.
        /// </summary>
        public float SquareDistanceFromSpline(Vector3 position, TrafficSpline spline)
        {
            float min = float.MaxValue;

            foreach (var cp in spline.Spline.ControlPoints)
            {
                var distance = (cp.transform.position - position).sqrMagnitude;

                if (distance < min)
                    min = distance;
            }

            return min;
        }

        public TrafficSpline NearestSpline(Vector3 position, float maxDistance, out Vector3 splinePoint, out Vector3 splineDirection)
        {
            splinePoint = position;
            splineDirection = Vector3.zero;

            // With no splines the out values keep position and Vector3.zero.
            if (Splines.Count == 0)
                return null;

            TrafficSpline nearestSpline = Splines[0];

            float nearestSquareDistance = float.MaxValue;

            foreach (var spline in Splines)
            {
                var dist = SquareDistanceFromSpline(position, spline);

                if (dist < nearestSquareDistance)
                {
                    nearestSpline = spline;
                    nearestSquareDistance = dist;
                }
            }

            // Compared squared, so maxDistance 10 accepts up to 100; a rejected search also leaves
            // the out values at their defaults.
            if (nearestSquareDistance > maxDistance * maxDistance)
                return null;

            // Only the chosen spline gets the precise nearest-point search, converted between
            // world and spline-local space.
            var localPosition = nearestSpline.Spline.transform.InverseTransformPoint(position);

            var splineTF = nearestSpline.Spline.GetNearestPointTF(localPosition);
            var splinePos = nearestSpline.Spline.InterpolateFast(splineTF);

            splinePoint = nearestSpline.Spline.transform.TransformPoint(splinePos);

            var splineDir = nearestSpline.Spline.GetTangentFast(splineTF);
            splineDirection = nearestSpline.Spline.transform.TransformDirection(splineDir);

            return nearestSpline;
        }

        protected virtual void OnDestroy()
        {
            // Clears the static only if it still points here, so a newer controller stays
            // registered.
            if (Instance == this)
                Instance = null;
        }
    }
}
