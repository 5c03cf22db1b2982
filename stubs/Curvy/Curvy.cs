// Replacement for the Curvy spline library: a Catmull-Rom spline through its child control points.
// TF runs from 0 to 1 over the whole spline, each segment taking an equal share; distances are
// measured along the curve. Positions and tangents are in the spline's local space.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace FluffyUnderware.Curvy
{
    public class CurvySplineSegment : MonoBehaviour
    {
        /// <summary>Control points of other splines that a follower may switch to here.</summary>
        public List<CurvySplineSegment> ConnectedControlPoints = new List<CurvySplineSegment>();

        public CurvySpline Spline { get { return GetComponentInParent<CurvySpline>(); } }
        public bool IsFirstControlPoint { get { return Spline != null && Spline.ControlPoints.IndexOf(this) == 0; } }

        /// <summary>The distance along the spline at this control point.</summary>
        public float Distance
        {
            get
            {
                var spline = Spline;
                int index = spline.ControlPoints.IndexOf(this);
                return spline.TFToDistance(spline.ControlPoints.Count < 2 ? 0f : index / (float)(spline.ControlPoints.Count - 1));
            }
        }
    }

    public class CurvySpline : MonoBehaviour
    {
        const int Samples = 16;

        /// <summary>
        /// This rebuilds the list from the child transforms on every call, whereas Curvy returns a
        /// list it keeps between refreshes.
        /// </summary>
        public List<CurvySplineSegment> ControlPoints
        {
            get
            {
                var list = new List<CurvySplineSegment>();
                foreach (Transform child in transform)
                {
                    var cp = child.GetComponent<CurvySplineSegment>();
                    if (cp != null) list.Add(cp);
                }
                return list;
            }
        }

        Vector3[] Points()
        {
            return ControlPoints.Select(cp => transform.InverseTransformPoint(cp.transform.position)).ToArray();
        }

        /// <summary>
        /// The stub always uses Catmull-Rom, whereas Curvy also offers linear, Bezier and TCB
        /// interpolation.
        /// </summary>
        static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t)
        {
            float t2 = t * t, t3 = t2 * t;
            return 0.5f * (2f * p1 + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
        }

        static Vector3 Interpolate(Vector3[] p, float tf)
        {
            if (p.Length == 0) return Vector3.zero;
            if (p.Length == 1) return p[0];
            int segments = p.Length - 1;
            float f = Mathf.Clamp01(tf) * segments;
            int i = Mathf.Min(Mathf.FloorToInt(f), segments - 1);
            var p0 = i > 0 ? p[i - 1] : p[i] * 2f - p[i + 1];
            var p3 = i + 2 < p.Length ? p[i + 2] : p[i + 1] * 2f - p[i];
            return CatmullRom(p0, p[i], p[i + 1], p3, f - i);
        }

        /// <summary>Cumulative distance at each of the evenly spaced TF samples.</summary>
        static float[] DistanceTable(Vector3[] p)
        {
            int n = Mathf.Max(1, p.Length - 1) * Samples;
            var table = new float[n + 1];
            var last = Interpolate(p, 0f);
            for (int i = 1; i <= n; i++)
            {
                var point = Interpolate(p, i / (float)n);
                table[i] = table[i - 1] + (point - last).magnitude;
                last = point;
            }
            return table;
        }

        /// <summary>
        /// This evaluates the curve afresh on each call, and the distance methods rebuild their
        /// table each time, whereas Curvy's fast methods read approximations cached on refresh.
        /// </summary>
        public Vector3 InterpolateFast(float tf) { return Interpolate(Points(), tf); }

        public Vector3 GetTangentFast(float tf)
        {
            var p = Points();
            const float h = 0.001f;
            var d = Interpolate(p, Mathf.Min(1f, tf + h)) - Interpolate(p, Mathf.Max(0f, tf - h));
            return d.normalized;
        }

        public float TFToDistance(float tf)
        {
            var table = DistanceTable(Points());
            float f = Mathf.Clamp01(tf) * (table.Length - 1);
            int i = Mathf.Min(Mathf.FloorToInt(f), table.Length - 2);
            return Mathf.Lerp(table[i], table[i + 1], f - i);
        }

        public float DistanceToTF(float distance)
        {
            var table = DistanceTable(Points());
            int n = table.Length - 1;
            if (distance <= 0f) return 0f;
            if (distance >= table[n]) return 1f;
            int i = 0;
            while (table[i + 1] < distance) i++;
            float span = table[i + 1] - table[i];
            return (i + (span > 0f ? (distance - table[i]) / span : 0f)) / n;
        }

        public Vector3 InterpolateByDistanceFast(float distance) { return InterpolateFast(DistanceToTF(distance)); }
        public Vector3 GetTangentByDistanceFast(float distance) { return GetTangentFast(DistanceToTF(distance)); }

        public Vector3 ToWorldPosition(Vector3 localPosition) { return transform.TransformPoint(localPosition); }

        /// <summary>The TF of the point of the curve nearest to a local position.</summary>
        public float GetNearestPointTF(Vector3 localPosition)
        {
            var p = Points();
            int n = Mathf.Max(1, p.Length - 1) * Samples;
            float best = 0f, bestDistance = float.MaxValue;
            for (int i = 0; i <= n; i++)
            {
                float tf = i / (float)n;
                float d = (Interpolate(p, tf) - localPosition).sqrMagnitude;
                if (d < bestDistance) { bestDistance = d; best = tf; }
            }
            float step = 1f / n;
            for (int k = 0; k < 12; k++)
            {
                step *= 0.5f;
                foreach (var tf in new[] { best - step, best + step })
                {
                    if (tf < 0f || tf > 1f) continue;
                    float d = (Interpolate(p, tf) - localPosition).sqrMagnitude;
                    if (d < bestDistance) { bestDistance = d; best = tf; }
                }
            }
            return best;
        }
    }
}
