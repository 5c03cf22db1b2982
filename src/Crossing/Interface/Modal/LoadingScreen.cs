/*
 * A modal loading screen whose title and spinner visibility are public fields. StateEnter resets
 * both to the inspector defaults, so callers overwrite them after entering. StateUpdate copies
 * them to the UI every frame, so a change shows on the next update.
 */
using FullInspector;
using cydarel.Interface;
using UnityEngine;
using UnityEngine.UI;

namespace Crossing.Interface.Modal
{
    public class LoadingScreen : MenuScreen
    {
        #region Public Fields

        [InspectorCategory("Debug")]
        public string Title;
        [InspectorCategory("Debug")]
        public bool Spinner;
        [InspectorCategory("Hierarchy")]
        public Text TitleText;
        [InspectorCategory("Hierarchy")]
        public Image SpinnerImage;

        [InspectorCategory("Setup")]
        public string DefaultTitle = "Loading...";
        [InspectorCategory("Setup")]
        public bool DefaultSpinner = true;

        #endregion

        #region Methods
        #region Public Methods

        public override void StateEnter()
        {
            base.StateEnter();

            // The reset on entry keeps a title or spinner setting from a previous use from
            // carrying over.
            Title = DefaultTitle;
            Spinner = DefaultSpinner;
        }

        public override void StateUpdate()
        {
            base.StateUpdate();

            if (TitleText)
            {
                TitleText.text = Title;
            }
            if (SpinnerImage)
            {
                SpinnerImage.enabled = Spinner;
            }
        }

        #endregion
        #endregion
    }
}
