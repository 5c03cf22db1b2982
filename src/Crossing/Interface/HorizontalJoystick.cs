/*
 * Reads a touch, or else a mouse press, inside its rect as left or right steering. The result is
 * published through the Left and Right fields of a static Instance, and both are cleared at the
 * start of every frame. The two sides are split by Bounds, which each press moves SafeBounds past
 * the finger and which drifts back toward 0.5.
 */
namespace Crossing.Interface
{
    using UnityEngine;

    using Crossing.Cameras;

    public class HorizontalJoystick : MonoBehaviour
    {
        public static HorizontalJoystick Instance;

        public float SafeBounds;

        public float SafePadding;

        public float UpdateSpeed;

        float Bounds;

        RectTransform  rectTransform;

        public bool Left;

        public bool Right;

        void Awake()
        {
            rectTransform = GetComponent<RectTransform>();

            Instance = this;

            Left = false;
            Right = false;
        }

        void OnEnable()
        {
            Instance = this;

            Left = false;
            Right = false;
        }

        void Start()
        {
            Bounds = 0.5f;
        }

        void Update()
        {
            Bounds = Mathf.MoveTowards(Bounds, 0.5f, UpdateSpeed * Time.deltaTime);
            Left = false;
            Right = false;

            Vector3? position = null;
            foreach (Touch touch in Input.touches)
            {
                bool inBounds = RectTransformUtility.RectangleContainsScreenPoint(rectTransform, touch.position, CrossingCamera.Instance.Camera);
                if (inBounds)
                {
                    position = touch.position;
                    break;
                }
            }

            if (position == null && Input.GetMouseButton(0))
            {
                bool inBounds = RectTransformUtility.RectangleContainsScreenPoint(rectTransform, Input.mousePosition, CrossingCamera.Instance.Camera);
                if (inBounds)
                {
                    position = Input.mousePosition;
                }
            }

            if (position == null) { return; }

            Vector2 localPoint;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, position.Value, CrossingCamera.Instance.Camera, out localPoint);

            // Example with SafeBounds 0.2 and a small SafePadding: a press at 0.4 (Bounds 0.5) is
            // Left and sets Bounds to 0.6. While the finger stays, each frame sets Bounds about
            // 0.2 beyond it again, so Right needs a jump of about 0.2 in one frame or a press in
            // the right padding zone.
            float x = (localPoint.x / rectTransform.rect.width);
            // Presses within SafePadding of either edge choose that side, whatever Bounds is.
            if (x < SafePadding)
            {
                Left = true;
                Bounds = x + SafeBounds;
            }
            else if (x > (1f - SafePadding))
            {
                Right = true;
                Bounds = x - SafeBounds;
            }
            else if (x < Bounds)
            {
                Left = true;
                Bounds = x + SafeBounds;
            }
            else if (x >= Bounds)
            {
                Right = true;
                Bounds = x - SafeBounds;
            }
        }

        void OnDestroy()
        {
            if (Instance == this) { Instance = null; }
        }
    }
}
