/*
 * Shows the end-of-level results. On entry it closes the level score, sums the score events,
 * copies the level stats lists and writes the score and the list counts through the format
 * strings. It submits the level score and, when stats exist, the distance. After all submissions
 * it refreshes the boards, hides the loading text and spawns a Leaderboard for the level's score
 * board. Earned coins go to the store service in a similar chain. Forward input or the share
 * button opens the share screen, and exit destroys the spawned boards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using FullInspector;
using cydarel.Interface;
using cydarel.Promises;
using Crossing.Levels;
using Crossing.Services;
using Crossing.Utility;

namespace Crossing.Interface
{
    public class LeaderboardScreen : MenuScreen
    {
        /// <summary>
        /// Format string whose {0} receives the summed score.
        /// </summary>
        [InspectorCategory("Setup")]
        public string ScoreFormat;
        [InspectorCategory("Hierarchy")]
        public Text ScoreText;
        [InspectorCategory("Hierarchy")]
        public Button ShareButton;
        [InspectorCategory("Hierarchy")]
        public RectTransform LeaderboardParent;
        [InspectorCategory("Hierarchy")]
        public Leaderboard LeaderboardPrefab;
        [InspectorCategory("Hierarchy")]
        public Text LoadingText;
        
        [InspectorCategory("Hierarchy")]
        public string DistanceFormat;
        [InspectorCategory("Hierarchy")]
        public Text DistanceText;
        [InspectorCategory("Hierarchy")]
        public string TotalDistanceFormat;
        [InspectorCategory("Hierarchy")]
        public Text TotalDistanceText;
        [InspectorCategory("Hierarchy")]
        public string PedestriansKilledFormat;
        [InspectorCategory("Hierarchy")]
        public Text PedestriansKilledText;
        [InspectorCategory("Hierarchy")]
        public string CarsDamagedFormat;
        [InspectorCategory("Hierarchy")]
        public Text CarsDamagedText;
        [InspectorCategory("Hierarchy")]
        public string CarsExplodedFormat;
        [InspectorCategory("Hierarchy")]
        public Text CarsExplodedText;
        [InspectorCategory("Hierarchy")]
        public string GoalsCompletedFormat;
        [InspectorCategory("Hierarchy")]
        public Text GoalsCompletedText;
        [InspectorCategory("Hierarchy")]
        public string PropsDamagedFormat;
        [InspectorCategory("Hierarchy")]
        public Text PropsDamagedText;
        [InspectorCategory("Hierarchy")]
        public string PropsBrokenFormat;
        [InspectorCategory("Hierarchy")]
        public Text PropsBrokenText;
        [InspectorCategory("Hierarchy")]
        public string CoinsFormat;
        [InspectorCategory("Hierarchy")]
        public Text CoinsText;

        /// <summary>
        /// Set on each entry and cleared in the Finally callback once submission and refresh are
        /// done.
        /// </summary>
        bool refreshingLeaderboards = false;
        /// <summary>
        /// Set on each entry and cleared only when a coin add completes.
        /// </summary>
        bool addingCoins = false;
        /// <summary>
        /// Total distance score read from the player's TotalDistance leaderboard position on entry.
        /// When no position is found, it keeps the previous value, which starts at 0.
        /// </summary>
        float totalDistance = 0.0f;
        int totalScore = 0;

        /// <summary>
        /// Per-entry copies of the level's lists. AddRange copies the elements, so later changes to
        /// the source lists do not change the counts shown.
        /// </summary>
        private List<ScoreEvent> scoreEvents = new List<ScoreEvent>();
        private List<int> pedestriansKilled = new List<int>();
        private List<int> carsDamaged = new List<int>();
        private List<int> carsExploded = new List<int>();
        private List<int> goalsCompleted = new List<int>();
        private List<int> propsDamaged = new List<int>();
        private List<int> propsBroken = new List<int>();
        private bool scoring;

        public override void Initialize(Menu menu)
        {
            base.Initialize(menu);

            if (ShareButton)
            {
                ShareButton.onClick.AddListener(delegate
                {
                    Menu.ChangeScreen<ShareScreen>(true);
                });
            }
        }

        public override void StateUpdate()
        {
            base.StateUpdate();

            if (ShareButton)
            {
                // The button is disabled under the same condition that guards forward input below,
                // so both routes to the share screen behave alike.
                ShareButton.interactable = !InTransition && !PhotoAlbum.Instance.Saving;
            }

            if (!InTransition && !PhotoAlbum.Instance.Saving)
            {
                if (InputWrapper.Instance.Forward)
                {
                    Menu.ChangeScreen<ShareScreen>(true);
                }
            }
        }

        public override void StateEnter()
        {
            base.StateEnter();

            // track the sent screenview
            SA.Analytics.Google.Manager.Client.SendScreenHit("leaderboard");

            LevelScore.Instance.CloseTemp();

            // The total is reset before summing so repeated entries don't add to the last total.
            // Each event adds its own score and its assist score; for example, events 100 + 20 and
            // 50 + 0 give 170.
            totalScore = 0;
            scoreEvents.Clear();
            scoreEvents.AddRange(LevelScore.Instance.Events);
            foreach (var item in scoreEvents)
            {
                totalScore += item.Score + item.AssistScore;
            }

            // This shown total includes assist scores. The value submitted below is
            // LevelScore.Instance.Score instead.
            ScoreText.text = string.Format(ScoreFormat, totalScore);

            if (LoadingText)
            {
                LoadingText.enabled = true;
            }

            // Without a LevelStats instance the lists are not cleared, so they keep what the
            // previous entry copied.
            if (LevelStats.Instance)
            {
                pedestriansKilled.Clear();
                pedestriansKilled.AddRange(LevelStats.Instance.PedestriansKilled);

                carsDamaged.Clear();
                carsDamaged.AddRange(LevelStats.Instance.CarsDamaged);

                carsExploded.Clear();
                carsExploded.AddRange(LevelStats.Instance.CarsExploded);

                goalsCompleted.Clear();
                goalsCompleted.AddRange(LevelStats.Instance.GoalsCompleted);

                propsDamaged.Clear();
                propsDamaged.AddRange(LevelStats.Instance.PropsDamaged);

                propsBroken.Clear();
                propsBroken.AddRange(LevelStats.Instance.PropsBroken);
            }
            
            refreshingLeaderboards = true;

            // Submit and retrieve leaderboard information
            if (ServiceManager.Instance.LeaderboardService != null)
            {
                var levelInfo = LevelParent.Instance.LoadedLevel.Info.Instance;
                var name = levelInfo.ScoreLeaderboard;
                var score = LevelScore.Instance.Score;

                var promises = new List<Promise>();
                promises.Add(ServiceManager.Instance.LeaderboardService.SubmitScore(name, score));

                if (LevelStats.Instance)
                {
                    // The distance is floored for submission, so 123.9 is sent as 123.
                    promises.Add(ServiceManager.Instance.LeaderboardService.SubmitScore(LeaderboardName.TotalDistance, Mathf.FloorToInt(LevelStats.Instance.Distance)));
                }

                var sequence = Promise.All(promises.ToArray());
                // The refresh runs only after every submission in Promise.All. The board is
                // spawned afterwards, so its Start reads the refreshed lists.
                sequence = sequence.Then(r => ServiceManager.Instance.LeaderboardService.RefreshLeaderboards()).Finally(r =>
                {
                    refreshingLeaderboards = false;
                    if (LoadingText)
                    {
                        LoadingText.enabled = false;
                    }

                    if (LeaderboardParent != null && LeaderboardPrefab != null)
                    {
                        var item = Instantiate(LeaderboardPrefab.gameObject);
                        item.transform.SetParent(LeaderboardParent, false);

                        var leaderboard = item.GetComponent<Leaderboard>();

                        // The name is set right after Instantiate, before the board's Start runs
                        // on a later frame, so Start reads this name and not the prefab's.
                        leaderboard.Name = LevelParent.Instance.LoadedLevel.Info.Instance.ScoreLeaderboard;
                    }
                });
            }

            if (ServiceManager.Instance.LeaderboardService != null)
            {
                var position = ServiceManager.Instance.LeaderboardService.GetPlayerPosition(LeaderboardName.TotalDistance);

                if (position != null)
                {
                    totalDistance = position.Score;
                }
            }

            addingCoins = true;

            // Submit and retrieve new coins
            if (ServiceManager.Instance.StoreService != null && LevelScore.Instance.Coins > 0)
            {
                var coins = LevelScore.Instance.Coins;
                ServiceManager.Instance.StoreService.AddCoins(coins).Then(r => ServiceManager.Instance.StoreService.RefreshStores()).Finally(() =>
                {
                    addingCoins = false;
                });
            }
            
            if (DistanceText && LevelStats.Instance)
            {
                DistanceText.text = string.Format(DistanceFormat, LevelStats.Instance.Distance);
            }

            if (TotalDistanceText)
            {
                TotalDistanceText.text = string.Format(TotalDistanceFormat, totalDistance);
            }

            // Each stat line shows how many entries its copied list holds, not a sum of their
            // values.
            if (PedestriansKilledText)
            {
                PedestriansKilledText.text = string.Format(PedestriansKilledFormat, pedestriansKilled.Count);
            }

            if (CarsDamagedText)
            {
                CarsDamagedText.text = string.Format(CarsDamagedFormat, carsDamaged.Count);
            }

            if (CarsExplodedText)
            {
                CarsExplodedText.text = string.Format(CarsExplodedFormat, carsExploded.Count);
            }

            if (GoalsCompletedText)
            {
                GoalsCompletedText.text = string.Format(GoalsCompletedFormat, goalsCompleted.Count);
            }

            if (PropsDamagedText)
            {
                PropsDamagedText.text = string.Format(PropsDamagedFormat, propsDamaged.Count);
            }

            if (PropsBrokenText)
            {
                PropsBrokenText.text = string.Format(PropsBrokenFormat, propsBroken.Count);
            }

            if (CoinsText)
            {
                CoinsText.text = string.Format(CoinsFormat, LevelScore.Instance.Coins);
            }
        }

        public override void StateExit()
        {
            base.StateExit();

            if (LeaderboardParent != null)
            {
                // Destroy takes effect at the end of the frame, so the children keep their indices
                // and the loop reaches every one.
                for (int i = 0; i < LeaderboardParent.childCount; i++)
                {
                    Destroy(LeaderboardParent.GetChild(i).gameObject);
                }
            }
        }
    }
}
