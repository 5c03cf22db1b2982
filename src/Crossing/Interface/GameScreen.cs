/*
 * In-game HUD screen. Entering it resets the control flags, fades in, subscribes to score, coin,
 * chaos and police star events, clears the score and shows the control layout for the chosen input
 * type after a short delay. Exiting unsubscribes and switches the controls to an empty screen.
 * Each frame StateUpdate reads the player car, police, score and timer singletons to set text and
 * bar scales. The event handlers only set targets and pop scales, which StateUpdate then eases
 * toward.
 */
namespace Crossing.Interface
{
    using System.Collections;
    using System.Collections.Generic;

    using FullInspector;

    using UnityEngine;
    using UnityEngine.UI;

    using cydarel.Interface;
    using Crossing.Cameras;
    using Crossing.Effects;
    using Crossing.Levels;
    using Crossing.Levels.Traffic;
    using Crossing.Services;
    using Crossing.Interface.Navigation;
    using cydarel.Tweening;

    public class GameScreen : MenuScreen
    {
        [InspectorCategory("Hierarchy")]
        public Button RestartButton;

        [InspectorCategory("Hierarchy")]
        public Button ChangeCameraButton;

        [InspectorCategory("Hierarchy")]
        public Text ScoreText;

        [InspectorCategory("Hierarchy")]
        public Text CurrencyText;

        [InspectorCategory("Hierarchy")]
        public Text TimerText;

        [InspectorCategory("Hierarchy")]
        public NavigationArrow[] NavigationArrows;

        [InspectorCategory("Hierarchy")]
        public RectTransform DamageFill;

        [InspectorCategory("Hierarchy")]
        public RectTransform FuelFill;

        [InspectorCategory("Hierarchy")]
        public RectTransform BustedParent;

        [InspectorCategory("Hierarchy")]
        public RectTransform BustedFill;

        [InspectorCategory("Hierarchy")]
        public RectTransform StarsParent;

        [InspectorCategory("Hierarchy")]
        public RectTransform ChaosParent;

        [InspectorCategory("Hierarchy")]
        public RectTransform ChaosFill;

        [InspectorCategory("Hierarchy")]
        public Image ChaosImage;

        [InspectorCategory("Hierarchy")]
        public Menu ControlsMenu;

        [InspectorCategory("Setup")]
        public Color StarInactiveColor;

        [InspectorCategory("Setup")]
        public Color StarActiveColor;

        [InspectorCategory("Setup")]
        public string TotalScoreFormat;

        [InspectorCategory("Setup")]
        public string CurrencyFormat;

        [InspectorCategory("Setup")]
        public float TotalScoreCountSpeed;

        [InspectorCategory("Setup")]
        public string TimerFormat;

        [InspectorCategory("Setup")]
        public float ControlsDelay;

        [InspectorCategory("Setup")]
        public Color ChaosMeterColor;

        [InspectorCategory("Setup")]
        public Color ChaosMeterActiveColor;

        [InspectorCategory("Game Tweens")]
        public GoTweenSetup StarActiveTween;

        [InspectorCategory("Game Tweens")]
        public float ScoreAddOffset;
        /// <summary>
        /// Current scale of the score text: set to ScoreAddOffset when score is added, then eased
        /// back to 1 each frame.
        /// </summary>
        float currentScoreAddScale;

        [InspectorCategory("Game Tweens")]
        public float CoinAddOffset;
        float currentCoinAddScale;

        /// <summary>
        /// Displayed score, which counts toward desiredTotalScore instead of jumping to it.
        /// </summary>
        float currentTotalScore;
        float desiredTotalScore;

        /// <summary>
        /// Store currency read on entry; the currency text shows this plus the coins gained in this
        /// level.
        /// </summary>
        int startingCurrency;

        public override void Initialize(Menu menu)
        {
            base.Initialize(menu);

            if (RestartButton)
            {
                RestartButton.onClick.AddListener(() =>
                {
                    Menu.ChangeScreen<PauseScreen>(true);
                });
            }

            if (ChangeCameraButton)
            {
                ChangeCameraButton.onClick.AddListener(() =>
                {
                    CrossingCamera.Instance.ChangePosition();
                });
            }
        }

        public override void StateReady()
        {
            base.StateReady();

            foreach (NavigationArrow arrow in NavigationArrows)
            {
                arrow.Initialize();
            }
        }

        public override void StateEnter()
        {
            base.StateEnter();

            SA.Analytics.Google.Manager.Client.SendScreenHit("game");

            Crossing.Interface.Social.SocialMenu.Instance.Hide();

            // Clears any control held from an earlier session, so the car doesn't begin play with
            // an input still on.
            ControlButton.Reset();

            Fade.Instance.FadeIn();

            LevelScore.Instance.OnScoreAdd.AddListener(OnScoreAdd, true);
            LevelScore.Instance.OnTempScoreAdd.AddListener(OnTempScoreAdd, true);
            LevelScore.Instance.OnCoinAdd.AddListener(OnCoinAdd, true);
            LevelScore.Instance.OnChaosAdd.AddListener(OnChaosAdd, true);

            if (PoliceController.Instance)
            {
                PoliceController.Instance.OnStarActive.AddListener(OnStarActive, true);
            }

            ClearScore();

            // Started as a coroutine so the control layout appears after a 0.1 second wait rather
            // than on the same frame.
            StartCoroutine(ShowControls());

            if (ServiceManager.Instance.StoreService != null)
            {
                startingCurrency = ServiceManager.Instance.StoreService.GetCurrency();
            }

            // The screen stays awake during play.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }

        IEnumerator ShowControls()
        {
            yield return new WaitForSeconds(0.1f);

            if (ControlsMenu)
            {
                // The controls screen is chosen by name, using the text of the configured input
                // type.
                ControlsMenu.ChangeScreen(Settings.Values.InputType.ToString(), true);
            }
        }

        public override void StateUpdate()
        {
            base.StateUpdate();

            // Each frame this covers a fraction TotalScoreCountSpeed * deltaTime of the gap,
            // snapping once within 1. With speed 5 and deltaTime 0.02, counting from 0 to 1000
            // shows 100, then 190, then 271.
            currentTotalScore = Mathf.Lerp(currentTotalScore, desiredTotalScore, TotalScoreCountSpeed * Time.deltaTime);
            if (Mathf.Abs(currentTotalScore - desiredTotalScore) < 1f) { currentTotalScore = desiredTotalScore; }
            // The text is left unchanged while the shown score is 0; ClearScore writes the zero
            // text itself.
            if (currentTotalScore > 0f) { ScoreText.text = string.Format(TotalScoreFormat, currentTotalScore); }

            if (CurrencyText) { CurrencyText.text = string.Format(CurrencyFormat, startingCurrency + LevelScore.Instance.Coins); }

            float width;
            if (FuelFill && PlayerCar.Instance)
            {
                width = 1f;
                // A MaxFuel of 0 shows a full bar instead of dividing by zero.
                if (PlayerCar.Instance.MaxFuel > 0f)
                {
                    width = PlayerCar.Instance.Fuel / PlayerCar.Instance.MaxFuel;
                }
                FuelFill.transform.localScale = new Vector3(width, 1f, 1f);
            }

            if (DamageFill && PlayerCar.Instance)
            {
                // The damage bar fills as damage nears the explode limit; for example, 30 of 120
                // gives a quarter-width bar.
                width = PlayerCar.Instance.Damage / PlayerCar.Instance.ExplodeDamageLimit;
                DamageFill.transform.localScale = new Vector3(width, 1f, 1f);
            }

            bool hasBusted = false;
            if (BustedFill && PlayerCar.Instance && PoliceController.Instance)
            {
                float bustedWidth = PoliceController.Instance.Busted;
                // The busted meter is shown only once its value passes 0.1, so smaller values hide
                // it.
                if (bustedWidth > 0.1f) { hasBusted = true; }
                BustedFill.transform.localScale = new Vector3(bustedWidth, 1f, 1f);
            }

            if (BustedParent)
            {
                BustedParent.gameObject.SetActive(hasBusted);
            }

            if (ChaosFill)
            {
                var chaos = LevelScore.Instance.InterpolatedChaos;
                ChaosFill.transform.localScale = new Vector3(chaos, 1f, 1f);
            }

            if (ChaosImage)
            {
                Color desColor = LevelScore.Instance.ChaosActive ? ChaosMeterActiveColor : ChaosMeterColor;
                // Eases the meter color toward the active or normal color, covering about a tenth
                // of the gap per frame at 100 fps.
                ChaosImage.color = Color.Lerp(ChaosImage.color, desColor, 10f * Time.deltaTime);
            }

            if (StarsParent && PoliceController.Instance)
            {
                for (int i = 0; i < StarsParent.childCount; i++)
                {
                    Transform child = StarsParent.GetChild(i);
                    if (!child.gameObject.activeInHierarchy) { continue; }

                    Image image = child.GetComponentInChildren<Image>();
                    if (!image) { continue; }

                    // Children are matched to stars in reverse order: with 5 children, child 0
                    // shows WantedStars[4] and child 4 shows WantedStars[0].
                    int index = StarsParent.childCount - i - 1;
                    var wantedStar = PoliceController.Instance.WantedStars[index];

                    image.color = wantedStar.Active ? StarActiveColor : StarInactiveColor;
                }
            }

            if (TimerText)
            {
                if (LevelTimer.Instance && LevelTimer.Instance.Enabled)
                {
                    TimerText.text = string.Format(TimerFormat, LevelTimer.Instance.CurrentTime);
                }
                else
                {
                    TimerText.text = string.Empty;
                }
            }

            // Uses unscaled time, so the pop on the score and coin text settles back to 1 even
            // when the time scale is changed.
            currentScoreAddScale = Mathf.Lerp(currentScoreAddScale, 1f, 3f * Time.unscaledDeltaTime);
            if (ScoreText) { ScoreText.rectTransform.localScale = Vector3.one * currentScoreAddScale; }

            currentCoinAddScale = Mathf.Lerp(currentCoinAddScale, 1f, 3f * Time.unscaledDeltaTime);
            if (CurrencyText) { CurrencyText.rectTransform.localScale = Vector3.one * currentCoinAddScale; }
        }

        public override void StateExit()
        {
            base.StateExit();

            // Unsubscribes every handler added in StateEnter, so none of them runs while this
            // screen is inactive.
            LevelScore.Instance.OnScoreAdd.RemoveListener(OnScoreAdd);
            LevelScore.Instance.OnTempScoreAdd.RemoveListener(OnTempScoreAdd);
            LevelScore.Instance.OnCoinAdd.RemoveListener(OnCoinAdd);
            LevelScore.Instance.OnChaosAdd.RemoveListener(OnChaosAdd);

            if (PoliceController.Instance)
            {
                PoliceController.Instance.OnStarActive.RemoveListener(OnStarActive);
            }

            if (ControlsMenu)
            {
                // Switches the controls to the screen named Empty, which removes the layout while
                // other screens are shown.
                ControlsMenu.ChangeScreen("Empty", true);
            }
        }
        private void OnScoreAdd(int score)
        {
            if (ScoreText)
            {
                // The value is taken as the new total to count toward, not added to the current
                // one; the scale pop plays only when ScoreText exists.
                desiredTotalScore = score;
                currentScoreAddScale = ScoreAddOffset;
            }
        }

        private void OnCoinAdd(int coin)
        {
            if (CurrencyText)
            {
                currentCoinAddScale = CoinAddOffset;
            }
        }

        void OnTempScoreAdd(ScoreEvent scoreEvent)
        {
            if (ScoreText)
            {
                float distance = Vector3.Distance(scoreEvent.Position, PlayerCar.Instance.transform.position);
                // Score popups appear only for events within 50 units of the car and in front of
                // the camera. The camera's forward vector must have a positive dot product with
                // the direction from the car to the event.
                if (distance > 50f) { return; }

                Vector3 direction = ((scoreEvent.Position - PlayerCar.Instance.transform.position)).normalized;
                if (Vector3.Dot(CrossingCamera.Instance.transform.forward, direction) <= 0f) { return; }

                // The popup shows the event's score plus its assist score, such as +150 for 100
                // and 50.
                EffectInterface.Instance.Score(scoreEvent.Position, "+" + (scoreEvent.Score + scoreEvent.AssistScore));
            }
        }

        void ClearScore()
        {
            currentTotalScore = 0;
            desiredTotalScore = 0;

            ScoreText.text = string.Format(TotalScoreFormat, currentTotalScore);
        }
        void OnStarActive(int i)
        {
            // Uses the same reversed mapping as the star colors, so star i animates child
            // childCount - i - 1.
            int index = StarsParent.childCount - i - 1;
            Transform child = StarsParent.GetChild(index);

            List<GoTween> tweens = StarActiveTween.CreateTweens(child);
            tweens.ForEach(t =>
            {
                t.play();
                Go.addTween(t);
            });
        }

        void OnChaosAdd(float chaos)
        {
        }

        void OnUnloadLevel()
        {
            ClearScore();
        }
    }
}
