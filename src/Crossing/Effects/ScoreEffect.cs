/*
 * Floats a score label toward the canvas point over a fixed world position given at Initialize.
 * Each frame it re-projects that point through EffectInterface. When the point is behind the
 * camera or can't be mapped, it keeps heading for the last good point.
 */
using UnityEngine;
using UnityEngine.UI;
using FullInspector;

namespace Crossing.Effects {
	#pragma warning disable 1591

	public class ScoreEffect : MonoBehaviour {
		[InspectorCategory("Setup")]
		public Vector2 Offset;

		[InspectorCategory("Setup")]
		public float Interpolation;
    
    private Vector3 targetPosition;
    private Text text;
    private Vector2 desiredPosition;
    private RectTransform rectTransform;

		protected virtual void Awake() {
			rectTransform = GetComponent<RectTransform>();
			text = GetComponentInChildren<Text>();
		}

		public void Initialize(Vector3 targetPosition, string line) {
			this.targetPosition = targetPosition;

      desiredPosition = rectTransform.localPosition;
      text.text = line;
    }
    
    void Start()
    {
		}

    void Update()
    {
      var v = EffectInterface.Instance.WorldToInterfacePosition(targetPosition);
      if(v.HasValue) {
        desiredPosition = v.Value + Offset;
      }
      
      // With Interpolation 10 at 60 fps, it covers about a sixth of the remaining gap each frame.
      rectTransform.localPosition = Vector3.Lerp(rectTransform.localPosition, desiredPosition, Interpolation * Time.deltaTime);
		}
	}
	#pragma warning restore 1591
}
