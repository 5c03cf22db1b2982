/*
 * Loads a level behind a fade. On entry it sets the loading state, fades out and loads NextLevel,
 * or the default level when NextLevel is empty. It then changes to NextScreen if one is set and
 * fades back in. The time from entry to exit is sent as a timing hit in milliseconds.
 */
using UnityEngine;
using cydarel.Interface;
using cydarel.Promises;
using Crossing.Levels;
using Crossing.Cameras;
using Crossing.Services;
using FullInspector;

namespace Crossing.Interface
{
    public class LoadingScreen : MenuScreen
    {

        [InspectorCategory("Setup")]
        public string NextScreen;
        [InspectorCategory("Setup")]
        public string NextLevel;

        private float startLoadingTime;

        public override void StateEnter()
        {
            base.StateEnter();

            // Real time is used, which keeps running even when Time.timeScale changes.
            startLoadingTime = Time.realtimeSinceStartup;

            // track the sent screenview
            SA.Analytics.Google.Manager.Client.SendScreenHit("loading");

            StateManager.Instance.Change(State.Loading);

            Fade.Instance.FadeOut().Then(delegate
            {
                var load = string.IsNullOrEmpty(NextLevel)
                    ? LevelParent.Instance.LoadDefault()
                    : LevelParent.Instance.Load(NextLevel);
                
                load.Then(delegate
                {
                    if (!string.IsNullOrEmpty(NextScreen))
                    {
                        Menu.ChangeScreen(NextScreen, true);
                    }

                    Fade.Instance.FadeIn();
                });
            });
        }

        public override void StateUpdate()
        {
            base.StateUpdate();
        }

        public override void StateExit()
        {
            base.StateExit();

            var timeInSeconds = Time.realtimeSinceStartup - startLoadingTime;
            // For example, 2.4567 s becomes 2457 ms. NextLevel is sent as the label even when it
            // is empty.
            SA.Analytics.Google.Manager.Client.SendUserTimingHit("loading", "level", Mathf.RoundToInt(timeInSeconds * 1000), NextLevel);
        }
    }
}
