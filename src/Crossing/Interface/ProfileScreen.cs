/*
 * The profile screen. On entry it shows the username and current display name from the main
 * service. The back button saves the typed display name, refreshes the service and then returns to
 * the main screen. While that chain runs, the button is disabled and a saving label is shown.
 */
using Crossing.Services;
using FullInspector;
using cydarel.Interface;
using UnityEngine;
using UnityEngine.UI;

namespace Crossing.Interface
{
    public class ProfileScreen : BaseMenuScreen
    {
        #region Public Properties

        [InspectorCategory("Hierarchy")]
        public Button BackButton;
        [InspectorCategory("Hierarchy")]
        public Text UsernameText;
        [InspectorCategory("Hierarchy")]
        public InputField DisplayNameInput;
        [InspectorCategory("Hierarchy")]
        public Text SavingText;

        #endregion

        #region Public Methods

        public override void Initialize(Menu menu)
        {
            base.Initialize(menu);

            BackButton.onClick.AddListener(() =>
            {
                // Disabling the button stops a second save from starting while one is running.
                BackButton.interactable = false;
                SavingText.enabled = true;
                // Finally callbacks run on success or failure, so the refresh and return to the
                // main screen happen even when the name change fails.
                ServiceManager.Instance.MainService.ChangeDisplayName(DisplayNameInput.text).Finally(() =>
                {
                    ServiceManager.Instance.MainService.RefreshService().Finally(() =>
                    {
                        SavingText.enabled = false;
                        BackButton.interactable = true;
                        Menu.ChangeScreen<MainScreen>(true);
                    });
                });
            });
        }

        public override void StateEnter()
        {
            base.StateEnter();

            SA.Analytics.Google.Manager.Client.SendScreenHit("profile");

            SavingText.enabled = false;
            // Fields are reloaded on every entry, replacing any unsaved edit; MainService must be
            // non-null here.
            UsernameText.text = ServiceManager.Instance.MainService.Username;
            DisplayNameInput.text = ServiceManager.Instance.MainService.DisplayName;
        }

        #endregion
    }
}
