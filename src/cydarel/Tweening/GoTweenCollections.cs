using System.Collections.Generic;

namespace cydarel.Tweening
{
	/// <summary>
	/// Tweens on one timeline, each from its start time; the collection's time drives them and
	/// their own delays are not waited again.
	/// </summary>
	public abstract class AbstractGoTweenCollection : AbstractGoTween
	{
		private readonly List<KeyValuePair<float, AbstractGoTween>> items = new List<KeyValuePair<float, AbstractGoTween>>();

		protected AbstractGoTweenCollection(GoTweenCollectionConfig config)
		{
			updateType = (config ?? new GoTweenCollectionConfig()).updateType;
		}

		protected void add(float startTime, AbstractGoTween tween)
		{
			Go.removeTween(tween);
			tween.parent = this;
			items.Add(new KeyValuePair<float, AbstractGoTween>(startTime, tween));
			duration = System.Math.Max(duration, startTime + tween.duration);
		}

		internal override void goTo(float time)
		{
			foreach (var item in items.ToArray())
			{
				var tween = item.Value;
				if (time < item.Key || tween.state != GoTweenState.Running)
				{
					continue;
				}
				tween.goTo(System.Math.Min(time - item.Key, tween.duration));
				if (time - item.Key >= tween.duration)
				{
					tween.complete();
				}
			}
		}

		public override void destroy()
		{
			items.ForEach(i => i.Value.destroy());
			base.destroy();
		}
	}

	/// <summary>
	/// Plays its tweens one after another.
	/// </summary>
	public class GoTweenChain : AbstractGoTweenCollection
	{
		public GoTweenChain(GoTweenCollectionConfig config = null) : base(config)
		{
		}

		public GoTweenChain append(AbstractGoTween tween)
		{
			add(duration, tween);
			return this;
		}

		public GoTweenChain appendDelay(float delay)
		{
			duration += delay;
			return this;
		}
	}

	/// <summary>
	/// Plays its tweens each at its own time.
	/// </summary>
	public class GoTweenFlow : AbstractGoTweenCollection
	{
		public GoTweenFlow(GoTweenCollectionConfig config = null) : base(config)
		{
		}

		public GoTweenFlow insert(float startTime, AbstractGoTween tween)
		{
			add(startTime, tween);
			return this;
		}
	}
}
