/*
 * Base for a menu screen whose entry and exit are animated. The owning Menu calls Initialize once,
 * then StateEnter and StateExit as screens change and StateUpdate each frame while current. During
 * a transition InTransition is true and the screen's own Selectables are non-interactable;
 * StateReady runs once entry finishes. currentTweens holds the running transition's tweens so the
 * next transition can destroy them first.
 */
using FullInspector;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Tween = cydarel.Tweening;

namespace cydarel.Interface
{
	public class MenuScreen : BaseBehavior
	{
		protected Menu Menu;

		[InspectorCategory("Tweens")]
		public float StartingDelay;
		[InspectorCategory("Tweens")]
		public Tween.GoUpdateType UpdateType;
		[InspectorCategory("Tweens")]
		public List<Tween.GoTweenSetup> EnterTweens = new List<cydarel.Tweening.GoTweenSetup>();
		[InspectorCategory("Tweens")]
		public List<Tween.GoTweenSetup> ExitTweens = new List<cydarel.Tweening.GoTweenSetup>();

		[InspectorCategory("Debug")]
		public bool InTransition;
		[InspectorCategory("Debug")]
		private List<Tween.AbstractGoTween> currentTweens = new List<cydarel.Tweening.AbstractGoTween>();

		protected override void Awake()
		{
			base.Awake();
		}

		public virtual void Initialize(Menu menu)
		{
			Menu = menu;
		}

		public virtual void StateEnter()
		{
			if (Menu.Logging)
			{
				Debug.Log("State enter: " + name);
			}

			gameObject.SetActive(true);

			// A null enter list makes the screen ready at once without touching its selectables.
			if (EnterTweens == null)
			{
				InTransition = false;
				StateReady();
				return;
			}

			InTransition = true;

			var selectables = new List<Selectable>(GetComponentsInChildren<Selectable>());
			// Keeps only selectables whose nearest MenuScreen is this one, so nested screens
			// manage their own.
			selectables.RemoveAll(s => s.GetComponentInParent<MenuScreen>() != this);
			foreach (var selectable in selectables)
			{
				selectable.interactable = false;
			}

			// An exit that is still running is destroyed, its flow and its tweens, so it neither
			// keeps animating over the enter nor hides the screen when it would have ended.
			currentTweens.ForEach(t => t.destroy());
			currentTweens.Clear();

			if (EnterTweens.Count == 0)
			{
				foreach (var selectable in selectables)
				{
					selectable.interactable = true;
				}
				InTransition = false;
				StateReady();
				return;
			}

			// The chain waits StartingDelay, then runs the flow, where each tween starts at its
			// own delay: with StartingDelay 0.5 a tween delayed 0.2 starts at 0.7 seconds.
			var chain = new Tween.GoTweenChain(new Tween.GoTweenCollectionConfig().setUpdateType(UpdateType));
			chain.appendDelay(StartingDelay);

			var flow = new Tween.GoTweenFlow(new Tween.GoTweenCollectionConfig().setUpdateType(UpdateType));
			foreach (var setup in EnterTweens)
			{
				var tweens = setup.CreateTweens();
				tweens.ForEach(t => flow.insert(t.delay, t));
				currentTweens.AddRange(tweens);
			}
			chain.append(flow);
			currentTweens.Add(chain);

			Tween.Go.addTween(chain);
			chain.play();
			// On completion the chain is destroyed and the list cleared, so a later transition
			// finds nothing to stop.
			chain.setOnCompleteHandler(t =>
			{
				InTransition = false;
				chain.destroy();
				currentTweens.Clear();

				// Unity's == reports a destroyed screen as null; nothing is re-enabled or readied
				// then.
				if (this == null)
				{
					return;
				}

				foreach (var selectable in selectables)
				{
					// Selectables destroyed during the transition are skipped.
					if (selectable)
					{
						selectable.interactable = true;
					}
				}
				StateReady();
			});
		}

		/// <summary>
		/// Hook for subclasses, called after entry with interaction restored.
		/// </summary>
		public virtual void StateReady()
		{

		}

		/// <summary>
		/// Hook for subclasses, called by Menu.Update each frame while this screen is current.
		/// </summary>
		public virtual void StateUpdate()
		{

		}

		public virtual void StateExit()
		{
			if (Menu.Logging)
			{
				Debug.Log("State exit: " + name);
			}

			// With no exit tweens the screen is hidden at once.
			if (ExitTweens == null || ExitTweens.Count <= 0)
			{
				InTransition = false;
				gameObject.SetActive(false);
				return;
			}

			// Selectables disabled here stay disabled while hidden; the next StateEnter turns them
			// back on when its entry ends.
			var selectables = new List<Selectable>(GetComponentsInChildren<Selectable>());
			selectables.RemoveAll(s => s.GetComponentInParent<MenuScreen>() != this);
			foreach (var selectable in selectables)
			{
				selectable.interactable = false;
			}

			InTransition = true;
			currentTweens.ForEach(t => t.destroy());
			currentTweens.Clear();

			// Unlike entry, exit has no starting delay; tweens start at their own delay.
			var flow = new Tween.GoTweenFlow(new Tween.GoTweenCollectionConfig().setUpdateType(UpdateType));
			foreach (var setup in ExitTweens)
			{
				var tweens = setup.CreateTweens();
				tweens.ForEach(t => flow.insert(t.delay, t));
				currentTweens.AddRange(tweens);
			}
			currentTweens.Add(flow);

			Tween.Go.addTween(flow);
			flow.play();
			flow.setOnCompleteHandler(t =>
			{
				InTransition = false;
				flow.destroy();
				currentTweens.Clear();

				// As on enter, a screen destroyed before the flow ends is left alone.
				if (this == null)
				{
					return;
				}
				gameObject.SetActive(false);
			});
		}
	}
}
