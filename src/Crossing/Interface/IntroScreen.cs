/*
 * Runs the level intro screen. On entry it sets the level intro state, shows the loaded level's
 * name and description, may start Everyplay recording and keeps the device awake. Each frame it
 * counts the optional timer down and moves to the game screen when the timer runs out or forward
 * input arrives. Initialize must run before the first entry, because it saves the inspector Timer
 * that each entry restores. Exit switches the state to Level.
 */
using UnityEngine;
using UnityEngine.UI;
using FullInspector;
using cydarel.Interface;
using cydarel.Promises;
using Crossing.Cameras;
using Crossing.Levels.Props;
using Crossing.Utility;
using Crossing.Levels;

namespace Crossing.Interface
{
    public class IntroScreen : MenuScreen
    {
        /// <summary>
        /// Null turns off the countdown, so StateUpdate leaves only on forward input. The value is
        /// counted down in place, so while the screen runs it holds the seconds left.
        /// </summary>
        [InspectorCategory("Setup")]
        public float? Timer;
        [InspectorCategory("Hierarchy")]
        public Button ForwardButton;
        [InspectorCategory("Hierarchy")]
        public Text LevelName;
        [InspectorCategory("Hierarchy")]
        public Text LevelDescription;

        /// <summary>
        /// Copy of the inspector Timer, taken once in Initialize because StateUpdate overwrites
        /// Timer while counting.
        /// </summary>
        private float? duration;

        public override void Initialize(Menu menu)
        {
            base.Initialize(menu);

            duration = Timer;

            if (ForwardButton)
            {
                // The button does not change screens itself; it only asks the camera to finish its
                // intro.
                ForwardButton.onClick.AddListener(delegate
                {
                    CrossingCamera.Instance.FinishIntro();
                });
            }
        }

        public override void StateEnter()
        {
            base.StateEnter();

            // track the sent screenview
            SA.Analytics.Google.Manager.Client.SendScreenHit("intro");

            StateManager.Instance.Change(State.LevelIntro);

            // Each intro counts down the whole time again.
            Timer = duration;

            if (Settings.Values.Everyplay)
            {
                Everyplay.StartRecording();
            }

            if (LevelName && LevelParent.Instance && LevelParent.Instance.LoadedLevel)
            {
                LevelName.text = LevelParent.Instance.LoadedLevel.Info.Instance.LevelName;
            }
            
            if (LevelDescription && LevelParent.Instance && LevelParent.Instance.LoadedLevel)
            {
                LevelDescription.text = LevelParent.Instance.LoadedLevel.Info.Instance.LevelDescription;
            }

            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }

        public override void StateUpdate()
        {
            base.StateUpdate();

            // Once the timer goes below zero, ChangeScreen is called again on each frame until the
            // screen actually exits.
            if (Timer.HasValue)
            {
                Timer -= Time.deltaTime;

                // For example, Timer 3 at 60 fps loses about 0.0167 s per frame and drops below
                // zero after about 180 frames.
                if (Timer < 0f)
                {
                    Menu.ChangeScreen<GameScreen>(true);
                }
            }

            if (InputWrapper.Instance.Forward)
            {
                Menu.ChangeScreen<GameScreen>(true);
            }
        }

        public override void StateExit()
        {
            base.StateExit();

            StateManager.Instance.Change(State.Level);
        }
    }
}
