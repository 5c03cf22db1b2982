/*
 * The pause menu. Entering it sends an analytics screen hit, moves the camera to the paused
 * position, pauses time keyed by this screen and restores normal screen dimming. Exiting resumes
 * time with the same key and returns the camera to the in-game position. Buttons and input resume
 * play by leaving for the game screen. They can also go back to the main menu through GameMenu's
 * loading flow and show the social menu again, or retry by reloading the current level's scene
 * into the intro screen.
 */
using Crossing.Cameras;
using Crossing.Interface.Social;
using FullInspector;
using cydarel.Interface;
using UnityEngine;
using UnityEngine.UI;

namespace Crossing.Interface
{
    public class PauseScreen : MenuScreen
    {
        #region Public Properties

        [InspectorCategory("Hierarchy")]
        public Button ResumeButton;
        [InspectorCategory("Hierarchy")]
        public Button MenuButton;
        [InspectorCategory("Hierarchy")]
        public Button RetryButton;

        #endregion

        #region Methods
        #region Public Methods

        public override void Initialize(Menu menu)
        {
            base.Initialize(menu);

            if (ResumeButton)
            {
                // Resuming is simply leaving this screen; StateExit then resumes time and restores
                // the camera.
                ResumeButton.onClick.AddListener(() => { Menu.ChangeScreen<GameScreen>(true); });
            }

            if (MenuButton)
            {
                MenuButton.onClick.AddListener(() =>
                {
                    GameMenu.Instance.Loading<MainScreen>(string.Empty);

                    // The social menu is shown again whenever play returns to the main menu, on
                    // this path and on the Back input below.
                    SocialMenu.Instance.Show();
                });
            }

            if (RetryButton)
            {
                RetryButton.onClick.AddListener(delegate ()
                {
                    // The scene name is read from the loaded level at click time, so the retry
                    // always reloads whatever level is currently loaded.
                    GameMenu.Instance.Loading<IntroScreen>(Levels.LevelParent.Instance.LoadedLevel.Info.Instance.SceneName);
                });
            }
        }

        public override void StateEnter()
        {
            base.StateEnter();

            SA.Analytics.Google.Manager.Client.SendScreenHit("pause");

            CrossingCamera.Instance.ChangePosition(Cameras.CameraPosition.CameraPositionGroup.CarPaused, true, -1);

            // This screen is the pause key; the Resume(this) in StateExit must pass the same
            // object.
            TimeManager.Instance.Pause(this);

            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }

        public override void StateUpdate()
        {
            base.StateUpdate();

            if (!InTransition)
            {
                // Quit and Forward resume play, and Back leaves for the main menu, mirroring the
                // resume and menu buttons; all input is ignored during transitions.
                if (InputWrapper.Instance.Quit || InputWrapper.Instance.Forward)
                {
                    Menu.ChangeScreen<GameScreen>(true);
                }
                else if (InputWrapper.Instance.Back)
                {
                    GameMenu.Instance.Loading<MainScreen>(string.Empty);

                    SocialMenu.Instance.Show();
                }
            }
        }

        public override void StateExit()
        {
            base.StateExit();

            TimeManager.Instance.Resume(this);

            CrossingCamera.Instance.ChangePosition(Cameras.CameraPosition.CameraPositionGroup.CarIngame, false, 0);
        }

        #endregion
        #endregion
    }
}
