using System;

namespace cydarel.Tweening
{
	/// <summary>
	/// A timed animation: it waits its delay, runs for its duration, then completes once. Go
	/// advances it each frame in its update type; a collection drives the tweens inside it.
	/// </summary>
	public abstract class AbstractGoTween
	{
		private Action<AbstractGoTween> onComplete;
		private float elapsed;

		public float delay;
		public bool autoRemoveOnComplete = true;
		public float duration { get; protected set; }
		public GoUpdateType updateType { get; set; }
		public GoTweenState state { get; private set; }
		internal AbstractGoTween parent;

		public void setOnCompleteHandler(Action<AbstractGoTween> handler)
		{
			onComplete = handler;
		}

		/// <summary>
		/// Runs the tween, adding it to Go when no collection drives it.
		/// </summary>
		public void play()
		{
			if (state == GoTweenState.Running && parent == null)
			{
				Go.addTween(this);
			}
		}

		public virtual void destroy()
		{
			state = GoTweenState.Destroyed;
			Go.removeTween(this);
		}

		/// <summary>
		/// Advances by deltaTime; true once the tween is done.
		/// </summary>
		internal bool update(float deltaTime)
		{
			if (state != GoTweenState.Running)
			{
				return state == GoTweenState.Complete || state == GoTweenState.Destroyed;
			}
			elapsed += deltaTime;
			if (elapsed < delay)
			{
				return false;
			}
			goTo(Math.Min(elapsed - delay, duration));
			if (state == GoTweenState.Running && elapsed - delay >= duration)
			{
				complete();
			}
			return state != GoTweenState.Running;
		}

		/// <summary>
		/// Shows the tween at the given time after its start.
		/// </summary>
		internal abstract void goTo(float time);

		internal void complete()
		{
			if (state != GoTweenState.Running)
			{
				return;
			}
			state = GoTweenState.Complete;
			if (onComplete != null)
			{
				onComplete(this);
			}
		}
	}
}
