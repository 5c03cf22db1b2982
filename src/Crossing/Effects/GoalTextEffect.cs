/*
 * Shows a goal label over a tracked Transform. It grows in when the camera has a clear view within
 * range and shrinks when it does not. Initialize starts it at scale zero, and Update then
 * re-projects the target through EffectInterface each frame, scaling and moving the label. Destroy
 * drops the target and waits for the shrink to finish before removing the object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Crossing.Cameras;

namespace Crossing.Effects {
	#pragma warning disable 1591

	public class GoalTextEffect : MonoBehaviour {
    public float Interpolation;
    
    public Transform TargetTransform;
    public Vector3 TargetPosition;

		public Vector3 TargetPositionOffset;
    public Vector2 Offset;

		public float MaxDistance = 70;
		public LayerMask BlockLayers;

		[Header("Tweens")]
		public float ScaleInterpolation;

		private Vector2 desiredPosition;
    private RectTransform rectTransform;
    private Text text;
		private float time;

		protected virtual void Awake() {
			rectTransform = GetComponent<RectTransform>();
			text = GetComponentInChildren<Text>();
		}

		void Start() {
			
		}

		public void Initialize(Transform target, string line) {
      TargetTransform = target;

      desiredPosition = rectTransform.localPosition;
      text.text = line;
			time = 0;

			rectTransform.localScale = Vector3.zero;
    }

		void Update() {
			time += Time.deltaTime;

			var d = (TargetPosition - CrossingCamera.Instance.transform.position);
			float distance = d.magnitude;
			d.Normalize();

			bool canSee = false;
			// The test uses TargetPosition from the previous frame, since it is refreshed below. A
			// BlockLayers collider between camera and target, or a distance over MaxDistance (70
			// by default), hides the label.
			if (TargetTransform && distance <= MaxDistance) {
				canSee = !Physics.Raycast(CrossingCamera.Instance.transform.position, d, distance, BlockLayers);
			}

			float scale = canSee ? 1 : 0;
			rectTransform.localScale = Vector3.Lerp(rectTransform.localScale, Vector3.one * scale, ScaleInterpolation * Time.unscaledDeltaTime);

			if (TargetTransform) {
			  TargetPosition = TargetTransform.position + TargetPositionOffset;
			}

      var v = EffectInterface.Instance.WorldToInterfacePosition(TargetPosition);
      if(v.HasValue) {
        desiredPosition = v.Value + Offset;
      }

			// A limit of 0.01 on the squared scale means a uniform scale above about 0.058. Below
			// that the label jumps straight to its mark, so it grows in place.
			if (rectTransform.localScale.sqrMagnitude > 0.01f) {
				rectTransform.localPosition = Vector3.Lerp(rectTransform.localPosition, desiredPosition, Interpolation * Time.deltaTime);
			} else {
				rectTransform.localPosition = desiredPosition;
			}
		}

		public void SetLine(string line) {
			if (line.Length > 0) {
				text.text = line;
			}
		}

		public void Destroy() {
			// Without a target the label can't be seen, so Update shrinks it where it is.
			TargetTransform = null;
			StartCoroutine(DestroyCoroutine());
		}

		IEnumerator DestroyCoroutine() {
			while(rectTransform.localScale.sqrMagnitude > 0.01f) {
				yield return new WaitForEndOfFrame();
			}

			Destroy(gameObject);
		}
	}
	#pragma warning restore 1591
}
