/*
 * The main menu screen. Initialize wires the play, profile, settings and link buttons. After that,
 * every StateUpdate polls the service manager: it enables the profile button and refreshes the
 * link button's label and URL from the data service, falling back to the inspector defaults. Play
 * picks the next screen from how many levels are loaded. A single level is preselected and goes
 * straight to car selection, while several levels open the level list. Initialize must run before
 * StateUpdate, because it caches the link label and seeds the title and URL fields.
 */
using Crossing.Cameras;
using Crossing.Levels.Setup;
using FullInspector;
using cydarel.Interface;
using SA.Analytics.Google;
using UnityEngine;
using UnityEngine.UI;

namespace Crossing.Interface
{
    public class MainScreen : BaseMenuScreen
    {
        #region Public Properties

        [InspectorCategory("Hierarchy")]
        public Text DebugText;
        [InspectorCategory("Hierarchy")]
        public Button PlayButton;
        [InspectorCategory("Hierarchy")]
        public Button ProfileButton;
        [InspectorCategory("Hierarchy")]
        public Button SettingsButton;
        [InspectorCategory("Hierarchy")]
        public Button LinkButton;

        /// <summary>
        /// The loading title is shown while no data service exists. The default title and URL
        /// replace empty values that come from the service.
        /// </summary>
        [InspectorCategory("Setup")]
        public string LinkButtonLoadingTitle = "Loading...";
        [InspectorCategory("Setup")]
        public string LinkButtonDefaultTitle = "game.example";
        [InspectorCategory("Setup")]
        public string LinkButtonDefaultUrl = "http://game.example";

        #endregion

        #region Private Fields

        /// <summary>
        /// The Text found under LinkButton in Initialize; StateUpdate rewrites it every frame.
        /// </summary>
        private Text linkButtonText;
        private string linkButtonTitle;
        /// <summary>
        /// Read by the click listener at click time, so the listener always opens the URL set by
        /// the latest StateUpdate.
        /// </summary>
        private string linkButtonUrl;

        #endregion

        #region Public Methods

        public override void Initialize(Menu menu)
        {
            base.Initialize(menu);

            if (PlayButton)
            {
                PlayButton.onClick.AddListener(() => { Play(); });
            }

            if (ProfileButton)
            {
                ProfileButton.onClick.AddListener(() => { Menu.ChangeScreen<ProfileScreen>(true); });
            }

            if (SettingsButton)
            {
                SettingsButton.onClick.AddListener(() => { Menu.ChangeScreen<SettingsScreen>(true); });
            }

            // Seeded with the defaults so that a click before the data service appears still opens
            // the default URL.
            linkButtonTitle = LinkButtonDefaultTitle;
            linkButtonUrl = LinkButtonDefaultUrl;
            if (LinkButton)
            {
                linkButtonText = LinkButton.GetComponentInChildren<Text>();
                // The lambda reads the field, not a copied value, so it needs no re-registration
                // when the URL changes.
                LinkButton.onClick.AddListener(() => { Application.OpenURL(linkButtonUrl); });
            }
        }

        public override void StateReady()
        {
            base.StateReady();
        }

        public override void StateEnter()
        {
            base.StateEnter();

            SA.Analytics.Google.Manager.Client.SendScreenHit("main");
            // Returns screen dimming to the operating system's setting while the menu is shown.
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }

        public override void StateUpdate()
        {
            base.StateUpdate();

            // Profile is usable only while a main service exists and reports itself active; this
            // is rechecked every frame.
            if (ProfileButton)
                ProfileButton.interactable = (Services.ServiceManager.Instance.MainService != null &&
                    Services.ServiceManager.Instance.MainService.IsActive());

            if (Services.ServiceManager.Instance.DataService != null)
            {
                linkButtonTitle = Services.ServiceManager.Instance.DataService.LinkButtonTitle;
                linkButtonUrl = Services.ServiceManager.Instance.DataService.LinkButtonUrl;
                // Empty service values fall back independently. For example, an empty title with a
                // non-empty URL shows the default title but opens the service's URL.
                if (linkButtonTitle.Length <= 0)
                {
                    linkButtonTitle = LinkButtonDefaultTitle;
                }
                if (linkButtonUrl.Length <= 0)
                {
                    linkButtonUrl = LinkButtonDefaultUrl;
                }
            }
            else
            {
                // Without a data service only the title changes; the URL keeps its last value, and
                // the button is made non-interactive below.
                linkButtonTitle = LinkButtonLoadingTitle;
            }
            if (LinkButton)
            {
                LinkButton.interactable = (Services.ServiceManager.Instance.DataService != null);
                linkButtonText.text = linkButtonTitle;
            }

            // Forward input acts as a Play shortcut and is ignored while a screen transition is
            // running.
            if (!InTransition && InputWrapper.Instance.Forward)
            {
                Play();
            }
        }

        public override void StateExit()
        {
            base.StateExit();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// With exactly one level, it is assigned to LevelConfigurator and level selection is
        /// skipped. With more than one, the level list opens. With zero levels nothing happens.
        /// </summary>
        private void Play()
        {
            if (Levels.LevelParent.Instance.Levels.Count == 1)
            {
                LevelConfigurator.Instance.Level = Levels.LevelParent.Instance.Levels[0].Instance;

                Menu.ChangeScreen<ChooseCarScreen>(true);
            }
            else if (Levels.LevelParent.Instance.Levels.Count > 1)
            {
                Menu.ChangeScreen<LevelsScreen>(true);
            }
        }

        #endregion
    }
}
