/*
 * The modal overlay menu, reachable through a static Instance. It offers helpers that show the
 * loading screen or hide the overlay by switching to an empty screen.
 */
using FullInspector;
using cydarel.Interface;
using UnityEngine;

namespace Crossing.Interface.Modal
{
    public class ModalMenu : Menu
    {
        #region Public Fields

        [InspectorCategory("Screens")]
        public MenuScreen EmptyScreenPrefab;
        [InspectorCategory("Screens")]
        public LoadingScreen LoadingScreenPrefab;

        #endregion

        #region Methods
        #region Protected Methods

        protected override void Awake()
        {
            base.Awake();

            // Instance is null until this Awake runs; if several ModalMenus exist, the last one to
            // wake wins.
            Instance = this;
        }

        #endregion
        #region Public Methods

        public LoadingScreen Loading()
        {
            // Returns the screen so callers can set Title and Spinner; the cast yields null if
            // ChangeScreen returns another type.
            return ChangeScreen<LoadingScreen>(true) as LoadingScreen;
        }

        public void Hide()
        {
            // Hiding means switching to the screen named after EmptyScreenPrefab; the modal menu
            // itself stays active.
            ChangeScreen(EmptyScreenPrefab.name, true);
        }

        #endregion
        #endregion

        public static ModalMenu Instance;
    }
}
