/*
 * Turns on-screen buttons into held driving inputs stored in static flags that every ControlButton
 * shares, so other code can read whether gas, brake or steering is held without a reference to any
 * button. On Awake each button adds pointer enter, exit, down and up entries to an EventTrigger.
 * The down and up entries get their handlers only while the pointer is over the button, and
 * leaving the button releases its control. GameScreen calls Reset when play begins, clearing every
 * flag.
 */
namespace Crossing.Interface
{
    using UnityEngine;
    using UnityEngine.EventSystems;

    using cydarel.Interface.Buttons;

    public class ControlButton : ButtonAction
    {
        public enum ControlType
        {
            Gas,
            Brake,
            Handbrake,
            SteeringLeft,
            SteeringRight,
            Fire
        }

        /// <summary>
        /// Chooses which one of the static flags this button sets on press and clears on release.
        /// </summary>
        public ControlType Control;

        /// <summary>
        /// Static, so one value is shared by all buttons of the same type: releasing either of two
        /// Gas buttons clears Gas.
        /// </summary>
        public static bool Gas;
        public static bool Brake;
        public static bool Handbrake;
        public static bool SteeringLeft;
        public static bool SteeringRight;
        public static bool Fire;

        EventTrigger.Entry enterEntry;
        EventTrigger.Entry exitEntry;
        EventTrigger.Entry downEntry;
        EventTrigger.Entry upEntry;

        EventTrigger trigger;

        public static void Reset()
        {
            Gas = false;
            Brake = false;
            Handbrake = false;
            SteeringLeft = false;
            SteeringRight = false;
            Fire = false;
        }

        public void Initialize()
        {
            // Reuses an EventTrigger already on the object and adds one only if none exists; the
            // entries below are appended to its list.
            trigger = GetComponent<EventTrigger>();
            if (trigger == null) { trigger = gameObject.AddComponent<EventTrigger>(); }

            enterEntry = new EventTrigger.Entry();
            enterEntry.callback.RemoveAllListeners();
            enterEntry.eventID = EventTriggerType.PointerEnter;
            enterEntry.callback.AddListener(OnEnter);
            trigger.triggers.Add(enterEntry);

            exitEntry = new EventTrigger.Entry();
            exitEntry.callback.RemoveAllListeners();
            exitEntry.eventID = EventTriggerType.PointerExit;
            exitEntry.callback.AddListener(OnExit);
            trigger.triggers.Add(exitEntry);

            downEntry = new EventTrigger.Entry();
            downEntry.callback.RemoveAllListeners();
            downEntry.eventID = EventTriggerType.PointerDown;
            // The down and up entries start with no listeners; OnEnter and OnExit attach and
            // detach OnDown and OnUp.
            trigger.triggers.Add(downEntry);

            upEntry = new EventTrigger.Entry();
            upEntry.callback.RemoveAllListeners();
            upEntry.eventID = EventTriggerType.PointerUp;
            trigger.triggers.Add(upEntry);
        }

        protected override void Awake()
        {
            base.Awake();

            Initialize();
        }

        protected override void OnClick()
        {
        }

        void OnEnter(BaseEventData data)
        {
            downEntry.callback.AddListener(OnDown);
            upEntry.callback.AddListener(OnUp);
        }

        void OnExit(BaseEventData data)
        {
            downEntry.callback.RemoveListener(OnDown);
            upEntry.callback.RemoveListener(OnUp);

            // Releasing on exit keeps a control from staying held when the finger slides off the
            // button before lifting.
            OnUp(null);
        }

        void OnDown(BaseEventData data)
        {
            // A non-interactable button neither sets nor clears its flag.
            if (!Button.interactable) { return; }

            if (Control == ControlType.Gas) { Gas = true; }
            if (Control == ControlType.Brake) { Brake = true; }
            if (Control == ControlType.Handbrake) { Handbrake = true; }
            if (Control == ControlType.SteeringLeft) { SteeringLeft = true; }
            if (Control == ControlType.SteeringRight) { SteeringRight = true; }
            if (Control == ControlType.Fire) { Fire = true; }
        }

        void OnUp(BaseEventData data)
        {
            if (!Button.interactable) { return; }

            if (Control == ControlType.Gas) { Gas = false; }
            if (Control == ControlType.Brake) { Brake = false; }
            if (Control == ControlType.Handbrake) { Handbrake = false; }
            if (Control == ControlType.SteeringLeft) { SteeringLeft = false; }
            if (Control == ControlType.SteeringRight) { SteeringRight = false; }
            if (Control == ControlType.Fire) { Fire = false; }
        }
    }
}
