/*
 * The base class for on-screen UI arrows. Each Update asks the subclass's FindTarget for a world
 * target. It places the arrow at a point up to OriginDistance along the line from origin to
 * target, converted into Parent's local space, and rotates it to match that direction on screen.
 * It fades every collected CanvasRenderer in when both points convert and out otherwise.
 * Initialize must be called before Update, because it caches the RectTransform and Canvas.
 * Position and alpha are both eased with Lerp.
 */
using FullInspector;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Crossing.Interface.Navigation
{
    public abstract class NavigationArrow : BaseBehavior
    {
        #region InspectorCategory("Debug")

        /// <summary>
        /// Rect into which screen points are converted; Initialize fills it with the arrow's parent
        /// when it is left unset.
        /// </summary>
        [InspectorCategory("Debug")]
        public RectTransform Parent;

        #endregion

        #region InspectorCategory("Setup")

        /// <summary>
        /// Overwritten by FindTarget every Update; null means there is nothing to point at.
        /// </summary>
        [InspectorCategory("Setup")]
        public Vector3? Target;
        [InspectorCategory("Setup")]
        public Transform Origin;
        /// <summary>
        /// Maximum world distance from the origin to the point the arrow marks; nearer targets are
        /// marked exactly.
        /// </summary>
        [InspectorCategory("Setup")]
        public float OriginDistance;

        #endregion

        #region Private Fields

        /// <summary>
        /// Last successfully converted local point; it is kept when a conversion fails, so the
        /// arrow holds its place while fading.
        /// </summary>
        private Vector3 desiredPosition;

        /// <summary>
        /// Current fade level from 0 to 1, shared by all renderers.
        /// </summary>
        private float alpha;

        private RectTransform rectTransform;
        private Canvas canvas;

        #endregion

        #region Methods
        #region Abstract Methods

        protected abstract Vector3? FindTarget();

        #endregion
        #region MonoBehaviour Methods

        protected override void Awake()
        {
            base.Awake();

            // Renderers are collected once in Awake; children added later are not faded.
            renderers.AddRange(GetComponentsInChildren<CanvasRenderer>());
        }

        private void OnEnable()
        {
            // Reapplies the stored alpha when enabled, so the arrow resumes at its current fade
            // level.
            renderers.ForEach(r => r.SetAlpha(alpha));
        }

        private void OnDisable()
        {
            renderers.ForEach(r => r.SetAlpha(alpha));
        }

        #endregion
        #region Protected Methods

        public virtual void Initialize()
        {
            rectTransform = GetComponent<RectTransform>();
            canvas = GetComponentInParent<Canvas>();

            renderers.ForEach(r => r.SetAlpha(alpha));

            if (!Parent)
            {
                Parent = rectTransform.parent.GetComponent<RectTransform>();
            }
        }

        protected virtual void Update()
        {
            Target = FindTarget();

            var onCanvas = false;
            var onScreen = false;

            if (Origin && Target != null)
            {
                var distance = Vector3.Distance(Target.Value, Origin.position);

                // Clamps the marked point along the direction to the target. With OriginDistance
                // 5, a target 20 units away gives a point 5 units toward it, and a target 3 units
                // away gives the target itself.
                var target = Origin.position + ((Target.Value - Origin.position).normalized * Mathf.Min(OriginDistance,
                    distance));
                var screenPoint = RectTransformUtility.WorldToScreenPoint(canvas.worldCamera, target);
                Vector2 localPoint;
                // onCanvas becomes true only when the screen point converts into Parent's plane;
                // otherwise desiredPosition keeps its old value.
                if (RectTransformUtility.ScreenPointToLocalPointInRectangle(Parent,
                    screenPoint, canvas.worldCamera, out localPoint))
                {
                    onCanvas = true;

                    desiredPosition = localPoint;
                }

                var originScreenPoint = RectTransformUtility.WorldToScreenPoint(canvas.worldCamera, Origin.position);
                Vector2 originLocalPoint;
                if (RectTransformUtility.ScreenPointToLocalPointInRectangle(Parent,
                    originScreenPoint, canvas.worldCamera, out originLocalPoint))
                {
                    onScreen = true;

                    // The angle comes from the screen-space difference, so the rotation matches
                    // what is seen. Atan2(y, x) is converted to degrees around Z; a point straight
                    // above the origin gives 90.
                    var angle = Mathf.Atan2(screenPoint.y - originScreenPoint.y,
                        screenPoint.x - originScreenPoint.x);
                    rectTransform.localRotation = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, Vector3.forward);
                }
            }

            if (rectTransform)
            {
                // Eases toward the desired point. At 60 fps a factor of 10 × deltaTime covers
                // about a sixth of the remaining distance each frame.
                rectTransform.localPosition = Vector3.Lerp(rectTransform.localPosition, desiredPosition, 10f * Time.deltaTime);
            }
            // Parsed as (onCanvas && Origin) ? onScreen : false, so the arrow is visible only when
            // both points converted and an origin exists.
            var visible = onCanvas && Origin ? onScreen : false;
            // Fades toward 1 or 0; at 60 fps each frame covers about a twelfth of the remaining
            // difference.
            alpha = Mathf.Lerp(alpha, visible ? 1f : 0f, 5f * Time.deltaTime);
            renderers.ForEach(r => r.SetAlpha(alpha));
        }

        #endregion
        #endregion

        List<CanvasRenderer> renderers = new List<CanvasRenderer>();
    }
}
