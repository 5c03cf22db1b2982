/*
 * addTween creates the runner on first use. Each frame the runner advances Update tweens by scaled
 * time, then TimeScaleIndependentUpdate tweens by unscaled time. A tween leaves the list when its
 * update reports it done and it either auto-removes or was destroyed, so a completed tween with
 * autoRemoveOnComplete off stays listed. Under RemoveRunningProperty, adding a GoTween first
 * strips the same property names from running GoTweens on its target.
 */
using System.Collections.Generic;
using UnityEngine;

namespace cydarel.Tweening
{
	/// <summary>
	/// Runs the tweens added to it, each in its update type, on a hidden object that survives scene
	/// loads.
	/// </summary>
	public static class Go
	{
		private class GoRunner : MonoBehaviour
		{
			private void Update()
			{
				Advance(GoUpdateType.Update, Time.deltaTime);
				Advance(GoUpdateType.TimeScaleIndependentUpdate, Time.unscaledDeltaTime);
			}
		}

		public static GoDuplicatePropertyRuleType duplicatePropertyRule = GoDuplicatePropertyRuleType.None;

		private static readonly List<AbstractGoTween> tweens = new List<AbstractGoTween>();
		private static GoRunner runner;

		public static void addTween(AbstractGoTween tween)
		{
			if (runner == null)
			{
				// A new runner means a new engine run: tweens of the old one are dropped.
				tweens.Clear();
				var go = new GameObject("Go");
				go.hideFlags = HideFlags.HideAndDontSave;
				GameObject.DontDestroyOnLoad(go);
				runner = go.AddComponent<GoRunner>();
			}
			// Adding a listed tween again, or adding a destroyed one, does nothing, so repeated
			// play calls are harmless.
			if (tweens.Contains(tween) || tween.state == GoTweenState.Destroyed)
			{
				return;
			}
			var goTween = tween as GoTween;
			if (goTween != null && duplicatePropertyRule == GoDuplicatePropertyRuleType.RemoveRunningProperty)
			{
				RemoveRunningProperties(goTween);
			}
			tweens.Add(tween);
		}

		public static bool removeTween(AbstractGoTween tween)
		{
			return tweens.Remove(tween);
		}

		private static void RemoveRunningProperties(GoTween added)
		{
			foreach (var running in tweens.ToArray())
			{
				var other = running as GoTween;
				if (other == null || !Equals(other.target, added.target))
				{
					continue;
				}
				other.properties.RemoveAll(p => added.properties.Exists(a => a.propertyName == p.propertyName));
				// A running tween left with no properties is destroyed, which also removes it from
				// the list.
				if (other.properties.Count == 0)
				{
					other.destroy();
				}
			}
		}

		private static void Advance(GoUpdateType type, float deltaTime)
		{
			// This loops over a copy because updates can destroy tweens, which removes them from
			// the list.
			foreach (var tween in tweens.ToArray())
			{
				if (tween.updateType != type)
				{
					continue;
				}
				if (tween.update(deltaTime) && (tween.autoRemoveOnComplete || tween.state == GoTweenState.Destroyed))
				{
					tweens.Remove(tween);
				}
			}
		}
	}
}
