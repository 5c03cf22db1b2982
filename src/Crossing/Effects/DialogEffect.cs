using UnityEngine;
using cydarel;
using UnityEngine.UI;
using cydarel.Tweening;

namespace Crossing.Effects {
	#pragma warning disable 1591

	public class DialogEffect : MonoBehaviour {
		public float Interpolation;
		public float Duration = 1.5f;

		public Transform TargetTransform;
		public Vector3 TargetPosition;

		public Vector3 TargetPositionOffset;
		public Vector2 Offset;

		/// <summary>The pool a bubble that follows a target goes back to after its fade.</summary>
		[HideInInspector]
		public FastPool Pool;

		[Header("Tweens")]
		public Color StartingImageColor;
		public Color StartingTextColor;
		public float FadeOutDuration = 0.3f;

		private Vector2 desiredPosition;
		private RectTransform rectTransform;
		private CanvasRenderer canvasRenderer;
		private Image image;
		private Text text;
		private float time;

		protected virtual void Awake() {
		rectTransform = GetComponent<RectTransform>();
			text = GetComponentInChildren<Text>();
			image = GetComponentInChildren<Image>();
		canvasRenderer = GetComponentInChildren<CanvasRenderer>();
		}

		public void Initialize(Transform target, string line, Color color, float duration = 0) {
			TargetTransform = target;

			// Starting from the current position means that if the first projection fails, the
			// bubble stays where it was spawned instead of moving to the origin.
			desiredPosition = rectTransform.localPosition;
			text.text = line;
			time = 0;

			text.color = StartingTextColor;
			image.color = color;
			// A pooled bubble comes back with the alpha its last fade left on the renderer.
			canvasRenderer.SetAlpha(1);

			var timeToFade = duration;
			// A duration of zero or less falls back to the inspector Duration. The text stays
			// fully visible for that long before the fade starts.
			if (timeToFade <= 0)
				timeToFade = Duration;

			var c = new cydarel.Tweening.GoTweenConfig();
			// The fade keeps the bubble's colour and only drives alpha to 0. When it finishes, the
			// object goes back to the pool it was taken from rather than being destroyed.
			c.addTweenProperty(new CanvasRendererColorProperty(new Color(color.r, color.g, color.b, 0), false));
			c.delay = timeToFade;
			c.easeType = cydarel.Tweening.GoEaseType.CubicIn;

			var tween = new GoTween(canvasRenderer, FadeOutDuration, c, (t) => {
				Pool.FastDestroy(gameObject);
			});
			tween.autoRemoveOnComplete = true;
			Go.addTween(tween);
		}

		public void Initialize(Vector3 position, string line, Color color, float duration = 0) {
			TargetPosition = position;

			desiredPosition = rectTransform.localPosition;
			text.text = line;
			time = 0;

			text.color = StartingTextColor;
			image.color = color;

			var timeToFade = duration;
			if (timeToFade <= 0)
				timeToFade = Duration;

			var c = new cydarel.Tweening.GoTweenConfig();
			c.addTweenProperty(new CanvasRendererColorProperty(new Color(color.r, color.g, color.b, 0), false));
			c.delay = timeToFade;
			c.easeType = cydarel.Tweening.GoEaseType.CubicIn;

			// A bubble at a world position was instantiated, not pooled, so it is destroyed.
			var tween = new GoTween(canvasRenderer, FadeOutDuration, c, (t) => {
				Destroy(gameObject);
			});
			tween.autoRemoveOnComplete = true;
			Go.addTween(tween);
		}

		void Update() {
			time += Time.deltaTime;

			if(TargetTransform) {
				TargetPosition = TargetTransform.position + TargetPositionOffset;
			}

			var v = EffectInterface.Instance.WorldToInterfacePosition(TargetPosition);
			if(v.HasValue) {
				desiredPosition = v.Value + Offset;
			}

			// Unscaled time keeps bubbles following their targets while the game is paused. Once
			// Interpolation times the frame time reaches 1, Lerp snaps straight to the target.
			rectTransform.localPosition = Vector3.Lerp(rectTransform.localPosition, desiredPosition, Interpolation * Time.unscaledDeltaTime);
		}
	}
	#pragma warning restore 1591
}
