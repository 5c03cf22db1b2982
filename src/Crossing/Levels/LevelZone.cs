/*
 * Marks a collider's volume as a zone of one type. Each zone registers in a static per-type list
 * on Awake and is removed on OnDestroy, so other code can find all zones of a type and test points
 * against them.
 */
using System.Collections.Generic;
using FullInspector;
using cydarel.Utilities;
using UnityEngine;

namespace Crossing.Levels
{
    public class LevelZone : BaseBehavior
    {
        public enum ZoneType
        {
            Bounds,
            Camera,
            Near,
            Far,
            Front
        }

        /// <summary>
        /// Static, so entries outlive scene loads until each zone is destroyed.
        /// </summary>
        public static Dictionary<ZoneType, List<LevelZone>> Zones = new Dictionary<ZoneType, List<LevelZone>>();

        [InspectorCategory("Setup")]
        public ZoneType Type;

        public Collider Collider;
        public SafeEvent OnPlayerEnter = new SafeEvent();

        protected override void Awake()
        {
            base.Awake();

            Collider = GetComponent<Collider>();
            if (!Zones.ContainsKey(Type))
            {
                Zones.Add(Type, new List<LevelZone>());
            }
            Zones[Type].Add(this);
        }

        private void Start()
        {
            transform.position += Vector3.zero;
        }

        public bool InZone(Vector3 point)
        {
            // Tests the collider's world axis-aligned bounding box, so for a rotated or round
            // collider, corner points outside its shape count as inside.
            return Collider.bounds.Contains(point);
        }

        private void OnDestroy()
        {
            Zones[Type].Remove(this);
        }
    }
}
