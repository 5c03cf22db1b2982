using System;
using System.Collections;
using UnityEngine;

namespace cydarel.Promises
{
	/// <summary>
	/// Starts work after a delay in game time, on a hidden object that survives scene loads.
	/// </summary>
	public static class PromiseFactory
	{
		class Runner : MonoBehaviour
		{
		}

		static Runner runner;

		static Runner Instance
		{
			get
			{
				if (runner == null)
				{
					var go = new GameObject("PromiseFactory");
					go.hideFlags = HideFlags.HideAndDontSave;
					GameObject.DontDestroyOnLoad(go);
					runner = go.AddComponent<Runner>();
				}
				return runner;
			}
		}

		/// <summary>
		/// Runs action, if any, after delay seconds, then resolves.
		/// </summary>
		public static Promise StartNewDelayed(float delay, Action action)
		{
			return StartNewDeferred(d =>
			{
				if (action != null)
				{
					action();
				}
				d.Resolve();
			}, delay);
		}

		/// <summary>
		/// Hands action the deferred after delay seconds; the action settles it.
		/// </summary>
		public static Promise StartNewDeferred(Action<Deferred> action, float delay)
		{
			var deferred = new Deferred();
			Instance.StartCoroutine(Delay(delay, () => action(deferred)));
			return deferred.Promise;
		}

		static IEnumerator Delay(float delay, Action action)
		{
			yield return new WaitForSeconds(delay);
			action();
		}
	}
}
