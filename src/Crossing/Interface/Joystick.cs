/*
 * Turns a touch or a left mouse press inside this object's rectangle into a virtual stick reading.
 * Each frame Update takes the first touch inside the rectangle, falling back to the mouse. When
 * CanMove is set and the press has just begun, it moves Background under the press. It then maps
 * the press offset from Background's centre, through the inner and outer dead zones, into
 * NormalizedPosition and eases Thumb toward the press. Instance points to the stick most recently
 * started or enabled, and only that stick's OnDestroy clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using FullInspector;
using Crossing.Cameras;

namespace Crossing.Interface
{
    public class Joystick : MonoBehaviour
    {
        public static Joystick Instance;

        public Image Background;
        public Image Center;
        public Image Thumb;
        public float InnerCutoff;
        public float OuterCutoff;

        private RectTransform rectTransform;
        public bool CanMove;

        /// <summary>
        /// Direction of the press. Its length lies between 0 and 1 because the magnitude is clamped
        /// before the cos and sin split.
        /// </summary>
        public Vector2 NormalizedPosition;

        void Awake()
        {
            rectTransform = GetComponent<RectTransform>();
        }

        void Start()
        {
            Instance = this;

            NormalizedPosition = Vector2.zero;

            Thumb.rectTransform.anchoredPosition = Vector2.zero;
        }

        void OnEnable()
        {
            Instance = this;

            NormalizedPosition = Vector2.zero;

            Thumb.rectTransform.anchoredPosition = Vector2.zero;
        }

        void Update()
        {
            bool pressed = false;

            Vector3? pos = null;

            foreach (var touch in Input.touches)
            {
                var contained = RectTransformUtility.RectangleContainsScreenPoint(rectTransform, touch.position, CrossingCamera.Instance.Camera);

                if (contained)
                {
                    if (touch.phase == TouchPhase.Began)
                    {
                        pressed = true;
                    }

                    pos = touch.position;
                    // Only the first touch inside the rectangle counts; later touches are not
                    // examined.
                    break;
                }
            }

            // The mouse is read only when no touch landed inside the rectangle, so a touch wins
            // over the mouse.
            if (!pos.HasValue && Input.GetMouseButton(0))
            {
                var contained = RectTransformUtility.RectangleContainsScreenPoint(rectTransform, Input.mousePosition, CrossingCamera.Instance.Camera);

                if (contained)
                {
                    if (Input.GetMouseButtonDown(0))
                    {
                        pressed = true;
                    }

                    pos = Input.mousePosition;
                }
            }
            
            if (CanMove)
            {
                if (pressed)
                {
                    Vector2 side = pos.HasValue ? (Vector2)pos.Value : Vector2.zero;
                    RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, side, CrossingCamera.Instance.Camera, out side);

                    // Clamping by half the background's size keeps the whole background inside
                    // this rectangle. For example, a 400-wide rectangle centred on its pivot with
                    // a 100-wide background limits x to -150..150.
                    side.x = Mathf.Clamp(
                        side.x,
                        rectTransform.rect.xMin + Background.rectTransform.rect.width / 2f,
                        rectTransform.rect.xMax - Background.rectTransform.rect.width / 2f);

                    side.y = Mathf.Clamp(
                        side.y,
                        rectTransform.rect.yMin + Background.rectTransform.rect.height / 2f,
                        rectTransform.rect.yMax - Background.rectTransform.rect.height / 2f);

                    Background.rectTransform.anchoredPosition = side;
                }
            }

            // With no touch the stick rests at the background's centre, with no deflection.
            Vector2 center = pos.HasValue ? (Vector2)pos.Value : Vector2.zero;
            if (pos.HasValue)
                RectTransformUtility.ScreenPointToLocalPointInRectangle(Background.rectTransform, center, CrossingCamera.Instance.Camera, out center);
            float dist = center.magnitude;
            // Distances up to InnerCutoff give 0, and full deflection is reached OuterCutoff short
            // of the background's edge. For example, with width 200, Inner 10 and Outer 20 the
            // range is 100 - 20 - 10 = 70, so a press 45 units out gives (45 - 10) / 70 = 0.5.
            float mag = (dist - InnerCutoff) / (Background.rectTransform.rect.width / 2f - OuterCutoff - InnerCutoff);
            float ang = Mathf.Atan2(center.y, center.x);
            mag = Mathf.Clamp01(mag);

            NormalizedPosition.x = Mathf.Cos(ang) * mag;
            NormalizedPosition.y = Mathf.Sin(ang) * mag;
            
            // Each frame the thumb covers 10 × deltaTime of the remaining gap, about a sixth at 60
            // fps, so it trails the press smoothly instead of jumping.
            Thumb.rectTransform.anchoredPosition = Vector2.Lerp(Thumb.rectTransform.anchoredPosition, 
                Background.rectTransform.anchoredPosition + center, 
                10f * Time.deltaTime);
        }

        void OnDestroy()
        {
            if (Instance == this)
            {
                Instance = null;
            }
        }
    }
}
