/*
 * The constructor takes delay, ease and update type from the config, or from a default config when
 * it is null. It keeps only the properties that validate on the target and logs a warning for each
 * one it drops. Start values are read from the target on the first goTo, not at construction. Each
 * goTo eases the elapsed fraction of duration and has every property write its blend.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace cydarel.Tweening
{
	/// <summary>
	/// Moves the properties of its config on one target from their values at the tween's start to
	/// their end values, along the config's ease.
	/// </summary>
	public class GoTween : AbstractGoTween
	{
		private readonly GoEaseType easeType;
		private Dictionary<AbstractTweenProperty, object> startValues;
		internal readonly List<AbstractTweenProperty> properties;

		public object target { get; private set; }

		public GoTween(object target, float duration, GoTweenConfig config, Action<AbstractGoTween> onComplete = null)
		{
			config = config ?? new GoTweenConfig();
			this.target = target;
			this.duration = duration;
			delay = config.delay;
			easeType = config.easeType;
			updateType = config.propertyUpdateType;
			properties = new List<AbstractTweenProperty>();
			foreach (var property in config.tweenProperties)
			{
				if (target != null && property.validate(target))
				{
					properties.Add(property);
				}
				else
				{
					Debug.LogWarning("The target " + target + " has no " + property.propertyName + " to tween");
				}
			}
			setOnCompleteHandler(onComplete);
		}

		internal override void goTo(float time)
		{
			var unityObject = target as UnityEngine.Object;
			// A plain null target, or a destroyed Unity object that compares equal to null,
			// destroys the tween instead of being written to.
			if (target == null || (!ReferenceEquals(unityObject, null) && unityObject == null))
			{
				destroy();
				return;
			}
			if (startValues == null)
			{
				startValues = new Dictionary<AbstractTweenProperty, object>();
				properties.ForEach(p => startValues[p] = p.read(target));
			}
			// A duration of zero or less jumps to the end value. For example, time 0.5 of duration
			// 2 gives 0.25, which CubicIn turns into 0.015625.
			var eased = Ease(easeType, duration <= 0 ? 1f : Mathf.Clamp01(time / duration));
			foreach (var property in properties.ToArray())
			{
				property.tick(target, startValues[property], eased);
			}
		}

		internal static float Ease(GoEaseType type, float t)
		{
			switch (type)
			{
				case GoEaseType.CubicIn: return t * t * t;
				default: return t;
			}
		}
	}
}
