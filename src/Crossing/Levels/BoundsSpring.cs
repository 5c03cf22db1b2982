/*
 * Keeps a body from drifting far outside the level bounds. Each frame it compares the current
 * bounds state with the previous frame's. On leaving, it adds a SpringJoint anchored where the
 * object crossed out; on re-entering, it removes that joint.
 */
using FullInspector;

using UnityEngine;

namespace Crossing.Levels
{
    public class BoundsSpring : BaseBehavior
    {
        public float SpringForce;

        public float DamperForce;

        public float MaxDistance;
        
        LevelZoneRegisty zones;

        SpringJoint spring;

        /// <summary>
        /// Both flags start false, so an object that begins inside triggers OnBoundsEnter on its
        /// first frame, which has no effect while there is no spring.
        /// </summary>
        bool lastInBounds;

        bool inBounds;

        protected override void Awake()
        {
            base.Awake();

            this.zones = GetComponentInChildren<LevelZoneRegisty>();

            // Without a zone registry the component destroys itself, so Update never runs with a
            // null registry.
            if (!this.zones)
            {
                Destroy(this);
            }
        }

        void Update()
        {
            this.lastInBounds = this.inBounds;

            this.inBounds = this.zones.InZone(LevelZone.ZoneType.Bounds);

            if (this.lastInBounds && !this.inBounds)
            {
                this.OnBoundsLeave();
            }

            if (!this.lastInBounds && this.inBounds)
            {
                this.OnBoundsEnter();
            }
        }

        void OnBoundsEnter()
        {
            if (this.spring)
            {
                Destroy(this.spring);
            }
        }

        void OnBoundsLeave()
        {
            // This check keeps a single joint per exit even if OnBoundsLeave runs again before the
            // object re-enters.
            if (!this.spring)
            {
                this.spring = gameObject.AddComponent<SpringJoint>();

                // With no connected body, connectedAnchor is a world-space point, so the spring
                // pulls back toward the exit position.
                this.spring.connectedAnchor = transform.position;

                this.spring.spring = this.SpringForce;

                this.spring.damper = this.DamperForce;

                this.spring.maxDistance = this.MaxDistance;
            }
        }
    }
}
