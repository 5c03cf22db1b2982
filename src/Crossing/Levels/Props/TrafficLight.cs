/*
 * Cycles three lamp renderers through red, red plus yellow, green, and yellow, then back to red,
 * after showing red for an initial Delay. Working is checked after each wait, so a joint break,
 * which clears Working and switches every lamp off, ends the cycle without relighting anything. A
 * light set up with Working false stays red.
 */
using System.Collections;
using FullInspector;
using UnityEngine;

namespace Crossing.Levels.Props
{
	public class TrafficLight : MonoBehaviour
	{
		[InspectorCategory("Hierarchy")]
		public MeshRenderer RedLight;
		[InspectorCategory("Hierarchy")]
		public MeshRenderer YellowLight;
		[InspectorCategory("Hierarchy")]
		public MeshRenderer GreenLight;

		[InspectorCategory("Setup")]
		public Color RedColor;
		[InspectorCategory("Setup")]
		public Color YellowColor;
		[InspectorCategory("Setup")]
		public Color GreenColor;
		[InspectorCategory("Setup")]
		public bool Working = true;

		/// <summary>
		/// Seconds red stays on before the first cycle; that cycle's red phase then adds
		/// RedDuration.
		/// </summary>
		[InspectorCategory("Timing")]
		public float Delay;
		[InspectorCategory("Timing")]
		public float RedDuration;
		[InspectorCategory("Timing")]
		public float YellowDownDuration;
		[InspectorCategory("Timing")]
		public float GreenDuration;
		[InspectorCategory("Timing")]
		public float YellowUpDuration;

		private ConfigurableJoint joint;

		#region Unity Messages

		/// <summary>
		/// Each lamp's material instance gets its colour once here, and the cycle afterwards only
		/// toggles whether each renderer is enabled.
		/// </summary>
		protected virtual void Awake()
		{
			RedLight.material.color = RedColor;
			YellowLight.material.color = YellowColor;
			GreenLight.material.color = GreenColor;

			joint = GetComponent<ConfigurableJoint>();
		}

		private void Start()
		{
			StartCoroutine(StartSequence());
		}

		#endregion

		#region Sequences

		private IEnumerator StartSequence()
		{
			RedLight.enabled = true;
			YellowLight.enabled = false;
			GreenLight.enabled = false;

			yield return new WaitForSeconds(Delay);

			if (Working)
			{
				StartCoroutine(Sequence());
			}
		}

		private IEnumerator Sequence()
		{
			RedLight.enabled = true;
			YellowLight.enabled = false;
			GreenLight.enabled = false;

			yield return new WaitForSeconds(RedDuration);

			if (!Working)
			{
				yield break;
			}

			RedLight.enabled = true;
			YellowLight.enabled = true;
			GreenLight.enabled = false;

			yield return new WaitForSeconds(YellowDownDuration);

			if (!Working)
			{
				yield break;
			}

			RedLight.enabled = false;
			YellowLight.enabled = false;
			GreenLight.enabled = true;

			yield return new WaitForSeconds(GreenDuration);

			if (!Working)
			{
				yield break;
			}

			RedLight.enabled = false;
			YellowLight.enabled = true;
			GreenLight.enabled = false;

			yield return new WaitForSeconds(YellowUpDuration);

			if (Working)
			{
				// The cycle repeats by starting a new coroutine. Example: durations 5, 1, 4 and 2
				// give a 12-second period.
				StartCoroutine(Sequence());
			}
		}

		#endregion

		#region Unity Callbacks

		private void OnJointBreak(float force)
		{
			joint = null;
			Working = false;
			RedLight.enabled = false;
			YellowLight.enabled = false;
			GreenLight.enabled = false;
		}

		#endregion
	}
}
