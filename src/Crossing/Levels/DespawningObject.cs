/*
 * Removes this component once its position has been outside the main camera's view for longer than
 * Delay seconds, invoking OnDespawn first. Visibility is a viewport test on the transform's
 * position, widened by the margins, not a renderer check.
 */
using FullInspector;

using cydarel.Utilities;


using UnityEngine;

namespace Crossing.Levels
{
    public class DespawningObject : BaseBehavior
    {
        [InspectorCategory("Setup")]
        public float Delay = 10f;

        [InspectorCategory("Setup")]
        public float VerticalMargin = 0.01f;

        [InspectorCategory("Setup")]
        public float HorizontalMargin = 0.02f;

        [InspectorCategory("Debug")]
        public bool Visible;

        /// <summary>
        /// Listeners run just before this component destroys itself; they are the place to react to
        /// the despawn.
        /// </summary>
        public SafeEvent OnDespawn = new SafeEvent();

        private float lastVisibleTime;

        private MeshRenderer[] meshRenderers;

        private SkinnedMeshRenderer[] skinnedMeshRenderers;

        protected override void Awake()
        {
            base.Awake();

            this.meshRenderers = GetComponentsInChildren<MeshRenderer>();

            this.skinnedMeshRenderers = GetComponentsInChildren<SkinnedMeshRenderer>();

            this.lastVisibleTime = -1f;

            this.Visible = false;
        }

        private void Update()
        {
            var screenPosition = Camera.main.WorldToViewportPoint(transform.position);

            // Viewport coordinates run from 0 to 1; with HorizontalMargin 0.02, x counts as
            // visible between -0.02 and 1.02.
            this.Visible = screenPosition.x > -HorizontalMargin && screenPosition.x < 1f+HorizontalMargin && screenPosition.y > -VerticalMargin && screenPosition.y < 1f+VerticalMargin;
                
            if (this.Visible)
            {
                this.lastVisibleTime = Time.time;
            }

            // The timer starts only after the object has been seen once, because lastVisibleTime
            // starts at -1. With Delay 10 and the object last seen at 5 s, it despawns on the
            // first frame after 15 s.
            if (lastVisibleTime > 0 && Time.time - this.lastVisibleTime > this.Delay)
            {
                this.OnDespawn.Invoke();

                // Only this component is destroyed, not its GameObject.
                Destroy(this);
            }
        }
    }
}
