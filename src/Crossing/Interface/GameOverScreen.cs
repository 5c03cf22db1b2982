/*
 * Game over screen. On entry it records the game over reason as a temporary score event, moves the
 * camera to the dead-car view and saves a recording. It then waits until any screen transition and
 * the recording have finished before letting the score button or forward input open the
 * leaderboard.
 */
namespace Crossing.Interface
{
    using UnityEngine;
    using UnityEngine.UI;

    using FullInspector;
    using cydarel.Interface;
    using Crossing.Cameras;
    using Crossing.Levels;
    using Crossing.Levels.Traffic;
    using Crossing.Utility;

    public class GameOverScreen : MenuScreen
    {
        [InspectorCategory("Debug")]
        public string Reason;

        [InspectorCategory("Hierarchy")]
        public Text ReasonText;

        [InspectorCategory("Hierarchy")]
        public Button ScoreButton;

        ScoreEvent scoreEvent;

        bool canTransition;

        public override void Initialize(Menu menu)
        {
            base.Initialize(menu);

            if (ScoreButton)
            {
                // When a gameplay video is being recorded, it is stopped with the level name and
                // final score attached as metadata before moving on.
                ScoreButton.onClick.AddListener(() =>
                {
                    if (Everyplay.IsRecording())
                    {
                        var dict = new System.Collections.Generic.Dictionary<string, object>();
                        dict.Add("level", LevelParent.Instance.LoadedLevel.Info.Instance.LevelName);
                        dict.Add("score", LevelScore.Instance.Score);
                        Everyplay.SetMetadata(dict);
                        Everyplay.StopRecording();
                    }
                    Menu.ChangeScreen<LeaderboardScreen>(true);
                });
            }
        }

        public override void StateEnter()
        {
            base.StateEnter();

            SA.Analytics.Google.Manager.Client.SendScreenHit("game over");

            CrossingCamera.Instance.ChangePosition(CameraPosition.CameraPositionGroup.CarDead, true, -1);

            // A zero-score event at the origin carries only the reason text.
            scoreEvent = new ScoreEvent(Vector3.zero, 0, Reason);
            LevelScore.Instance.AddTemp(scoreEvent, true);

            PhotoAlbum.Instance.SaveRecording(scoreEvent, 5f);
        }

        public override void StateUpdate()
        {
            base.StateUpdate();

            if (ReasonText) { ReasonText.text = Reason; }

            // Recomputed each frame, so the button becomes clickable as soon as both the
            // transition and the recording have ended.
            canTransition = !InTransition && !PhotoAlbum.Instance.Recording;
            if (ScoreButton) { ScoreButton.interactable = canTransition; }

            if (canTransition && InputWrapper.Instance.Forward)
            {
                Menu.ChangeScreen<LeaderboardScreen>(true);
            }
        }

        public override void StateExit()
        {
            base.StateExit();

            // Reason can be assigned after the screen was entered, as GameMenu.GameOver does after
            // ChangeScreen, so the event's text is refreshed with its final value.
            if (scoreEvent != null)
            {
                scoreEvent.Text = Reason;
            }
        }
    }
}
