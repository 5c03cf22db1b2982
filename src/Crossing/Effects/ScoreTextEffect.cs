/*
 * Builds a score label from a ScoreEvent. Format receives the score as {0} and its text as {1}. An
 * assist part from AssistFormat is appended after a space, but only when AssistScore is above
 * zero.
 */
using UnityEngine.UI;
using Crossing.Levels;
using FullInspector;

namespace Crossing.Effects {
	#pragma warning disable 1591

	public class ScoreTextEffect : BaseBehavior {
		[InspectorCategory("Setup")]
		public string Format;
		[InspectorCategory("Setup")]
		public string AssistFormat;

		private Text text;

		protected override void Awake() {
			base.Awake();

			text = GetComponentInChildren<Text>();
		}

		public void Initialize(ScoreEvent scoreEvent) {
			text.text = string.Format(Format, scoreEvent.Score, scoreEvent.Text);
			if (scoreEvent.AssistScore > 0) {
				text.text += " " + string.Format(AssistFormat, scoreEvent.AssistScore, scoreEvent.AssistText);
			}
		}
	}
	#pragma warning restore 1591
}
