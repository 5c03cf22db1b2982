/*
 * Plays configured tweens on this button's transform when the pointer enters, leaves, presses or
 * releases it. Awake reuses or adds an EventTrigger and registers four entries. Enter and exit get
 * their listeners at once, but the down and up listeners are attached only in OnEnter and detached
 * in OnExit, so press and release tweens fire only while the pointer is over the object. Each
 * handler sets the static duplicate-property rule before queuing its tweens, so a new tween on a
 * property replaces one already running on it. Clicks do nothing here.
 */
using FullInspector;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Tween = cydarel.Tweening;

namespace cydarel.Interface.Buttons
{
	public class TweenButton : ButtonAction
	{
		private EventTrigger.Entry enterEntry;
		private EventTrigger.Entry exitEntry;
		private EventTrigger.Entry downEntry;
		private EventTrigger.Entry upEntry;
		private EventTrigger trigger;

		[InspectorCategory("Tween")]
		public List<SharedInstance<Tween.GoTweenSetup>> EnterTweens = new List<SharedInstance<Tween.GoTweenSetup>>();
		[InspectorCategory("Tween")]
		public List<SharedInstance<Tween.GoTweenSetup>> ExitTweens = new List<SharedInstance<Tween.GoTweenSetup>>();
		[InspectorCategory("Tween")]
		public List<SharedInstance<Tween.GoTweenSetup>> DownTweens = new List<SharedInstance<Tween.GoTweenSetup>>();
		[InspectorCategory("Tween")]
		public List<SharedInstance<Tween.GoTweenSetup>> UpTweens = new List<SharedInstance<Tween.GoTweenSetup>>();

		protected override void Awake()
		{
			base.Awake();

			// An existing EventTrigger is reused, so these entries are added to its list and
			// earlier entries stay in place.
			trigger = GetComponent<EventTrigger>();
			if (trigger == null)
			{
				trigger = gameObject.AddComponent<EventTrigger>();
			}

			enterEntry = new EventTrigger.Entry();
			enterEntry.eventID = EventTriggerType.PointerEnter;
			enterEntry.callback.AddListener(OnEnter);
			trigger.triggers.Add(enterEntry);

			exitEntry = new EventTrigger.Entry();
			exitEntry.eventID = EventTriggerType.PointerExit;
			exitEntry.callback.AddListener(OnExit);
			trigger.triggers.Add(exitEntry);

			// No listener is set here; OnDown is attached on pointer enter.
			downEntry = new EventTrigger.Entry();
			downEntry.eventID = EventTriggerType.PointerDown;
			trigger.triggers.Add(downEntry);

			upEntry = new EventTrigger.Entry();
			upEntry.eventID = EventTriggerType.PointerUp;
			trigger.triggers.Add(upEntry);
		}

		protected override void OnClick()
		{
			return;
		}

		/// <summary>
		/// Hooks up press and release, then queues every enter tween built against this transform.
		/// </summary>
		private void OnEnter(BaseEventData data)
		{
			downEntry.callback.AddListener(OnDown);
			upEntry.callback.AddListener(OnUp);

			if (EnterTweens != null)
			{
				foreach (var tween in EnterTweens)
				{
					// The rule is a static setting on Go, so it is set before each addTween to be
					// sure it is in force for this button's tweens.
					Tween.Go.duplicatePropertyRule = Tween.GoDuplicatePropertyRuleType.RemoveRunningProperty;
					tween.Instance.CreateTweens(transform).ForEach(Tween.Go.addTween);
				}
			}
		}

		/// <summary>
		/// Removing the press listeners means a release after the pointer has left plays no
		/// UpTweens.
		/// </summary>
		private void OnExit(BaseEventData data)
		{
			downEntry.callback.RemoveListener(OnDown);
			upEntry.callback.RemoveListener(OnUp);

			if (ExitTweens != null)
			{
				foreach (var tween in ExitTweens)
				{
					Tween.Go.duplicatePropertyRule = Tween.GoDuplicatePropertyRuleType.RemoveRunningProperty;
					tween.Instance.CreateTweens(transform).ForEach(Tween.Go.addTween);
				}
			}
		}

		private void OnDown(BaseEventData data)
		{
			// Press and release tweens are skipped while the base Button is not interactable;
			// enter and exit tweens have no such check.
			if (!Button.interactable)
			{
				return;
			}
			if (DownTweens != null)
			{
				foreach (var tween in DownTweens)
				{
					Tween.Go.duplicatePropertyRule = Tween.GoDuplicatePropertyRuleType.RemoveRunningProperty;
					tween.Instance.CreateTweens(transform).ForEach(Tween.Go.addTween);
				}
			}
		}

		private void OnUp(BaseEventData data)
		{
			if (!Button.interactable)
			{
				return;
			}
			if (UpTweens != null)
			{
				foreach (var tween in UpTweens)
				{
					Tween.Go.duplicatePropertyRule = Tween.GoDuplicatePropertyRuleType.RemoveRunningProperty;
					tween.Instance.CreateTweens(transform).ForEach(Tween.Go.addTween);
				}
			}
		}
	}
}
