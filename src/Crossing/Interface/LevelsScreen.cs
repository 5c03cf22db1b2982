/*
 * Lists every level from LevelParent as photo buttons and returns to the main screen on the back
 * button or back input. Directional and forward input are handled only while no transition is
 * running.
 */
using Crossing.Levels;
using FullInspector;
using cydarel.Interface;
using UnityEngine;
using UnityEngine.UI;

namespace Crossing.Interface
{
    public class LevelsScreen : BaseMenuScreen
    {
        [InspectorCategory("Hierarchy")]
        public MenuList<SharedInstance<LevelInfo>> LevelsList = new MenuList<SharedInstance<LevelInfo>>();
        [InspectorCategory("Hierarchy")]
        public Button BackButton;

        public override void StateEnter()
        {
            base.StateEnter();

            // track the sent screenview
            SA.Analytics.Google.Manager.Client.SendScreenHit("choose level");

            // The list is cleared first so each entry builds it afresh and does not add to the
            // previous entry's buttons.
            LevelsList.Clear();
            // The callback gives each spawned instance its LevelInfo, which sets the button's
            // image and text and makes its click select that level.
            LevelsList.Instantiate(LevelParent.Instance.Levels, delegate(SharedInstance<LevelInfo> levelInfo, GameObject instance)
            {
                var button = instance.GetComponent<LevelPhotoButton>();

                button.Initialize(levelInfo.Instance);
            });

            // Added on every entry and removed again on exit, so one click runs Back once.
            BackButton.onClick.AddListener(Back);
        }

        public override void StateReady()
        {
            base.StateReady();
        }

        public override void StateUpdate()
        {
            base.StateUpdate();

            // Only one input is handled per frame, checked in the order forward, back, left,
            // right.
            if (!InTransition)
            {
                if (InputWrapper.Instance.Forward)
                {
                    Next();
                }
                else if (InputWrapper.Instance.Back)
                {
                    Back();
                }
                else if (InputWrapper.Instance.Left)
                {
                    Left();
                }
                else if (InputWrapper.Instance.Right)
                {
                    Right();
                }
            }
        }

        public override void StateExit()
        {
            base.StateExit();

            // Removing the listener here pairs with the add in StateEnter.
            BackButton.onClick.RemoveListener(Back);
        }

        private void Next()
        {

        }

        private void Back()
        {
            Menu.ChangeScreen<MainScreen>(true);
        }

        private void Left()
        {

        }

        private void Right()
        {

        }
    }
}
