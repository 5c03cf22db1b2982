/*
 * Keeps the run's score, coins and chaos meter. Points from AddTemp gather in TempScore, and
 * CloseTemp banks them into Score once IdleTime passes with no new event. Chaos builds through
 * AddChaos within 0 to 1. Reaching 1 sets ChaosActive, which doubles incoming scores and drains
 * the meter linearly until it empties. Otherwise, after ChaosCooldownDelay without new chaos, the
 * meter decays in proportion to itself. InterpolatedChaos follows Chaos smoothly for display.
 */
using System.Collections.Generic;
using Crossing.Levels;
using Crossing.Levels.Traffic;
using UnityEngine;
using cydarel.Utilities;

namespace Crossing.Levels
{
    public class LevelScore : MonoBehaviour
    {
        public static LevelScore Instance;
        public float ChaosInterpolation = 5f;
        public float ChaosCooldownRate = 0.1f;
        public float ChaosCooldownDelay = 2.0f;
        public float ChaosActiveRate = 0.1f;
        [Header("Setup")]
        public float IdleTime;
        [Header("Debug")]
        public float InterpolatedChaos;
        public float Chaos;
        public bool ChaosActive;
        public int Score;
        public int TempScore;
        public int Coins;

        private float lastChaosTime;
        private float lastScoreTime;

        public List<ScoreEvent> Events = new List<ScoreEvent>();

        [HideInInspector]
        public SafeEvent<ScoreEvent> OnTempScoreAdd = new SafeEvent<ScoreEvent>();
        [HideInInspector]
        public SafeEvent<int> OnScoreAdd = new SafeEvent<int>();
        [HideInInspector]
        public SafeEvent<int> OnCoinAdd = new SafeEvent<int>();
        [HideInInspector]
        public SafeEvent<float> OnChaosAdd = new SafeEvent<float>();

        private void Awake()
        {
            Instance = this;
        }

        private void Update()
        {
            if (Time.time - lastScoreTime > IdleTime && TempScore > 0)
            {
                CloseTemp();
            }

            if (!ChaosActive)
            {
                if (Time.time - lastChaosTime > ChaosCooldownDelay && Chaos < 1.0f)
                {
                    // Proportional decay: at rate 0.1 and Chaos 0.5, a 0.02 s frame removes 0.001,
                    // so the meter approaches zero ever more slowly.
                    Chaos -= ChaosCooldownRate * Chaos * Time.deltaTime;
                }
            }
            else
            {
                // Linear drain: at 0.1 per second, a full meter empties in 10 seconds.
                Chaos -= ChaosActiveRate * Time.deltaTime;

                if (Chaos <= 0)
                {
                    ChaosActive = false;
                }
            }

            Chaos = Mathf.Clamp(Chaos, 0, 1);
            // Mathf.Lerp clamps its factor to 1, so on a long frame InterpolatedChaos jumps
            // straight to Chaos.
            InterpolatedChaos = Mathf.Lerp(InterpolatedChaos, Chaos, ChaosInterpolation * Time.deltaTime);

        }

        public void AddTemp(ScoreEvent scoreEvent, bool forceAfterGameOver = false)
        {
            if (scoreEvent == null || scoreEvent.Score < 0)
            {
                return;
            }

            if (!PlayerCar.Instance)
            {
                return;
            }

            if (StateManager.Instance.State != State.Level && forceAfterGameOver == false)
            {
                return;
            }

            if (ChaosActive)
            {
                // Doubles the event's own Score field, so the caller's object changes; AssistScore
                // is not doubled. With Score 50 and AssistScore 10, TempScore grows by 110.
                scoreEvent.Score *= 2;
            }

            TempScore += scoreEvent.Score + scoreEvent.AssistScore;
            Events.Add(scoreEvent);

            OnTempScoreAdd.Invoke(scoreEvent);
            // Each accepted event pushes back the idle close.
            lastScoreTime = Time.time;
        }

        public void AddCoin(int coins)
        {
            if (coins <= 0)
            {
                return;
            }

            Coins += coins;
            OnCoinAdd.Invoke(coins);
        }

        public void AddChaos(float chaos)
        {
            if (ChaosActive)
            {
                return;
            }

            lastChaosTime = Time.time;
            Chaos += chaos;
            Chaos = Mathf.Clamp(Chaos, 0, 1);
            // Listeners get the requested amount, not the clamped change.
            OnChaosAdd.Invoke(chaos);

            if (Chaos >= 1.0f)
            {
                ChaosActive = true;
            }
        }

        public void CloseTemp()
        {
            Score += TempScore;
            TempScore = 0;

            // Listeners get the new total Score, not the amount just added.
            OnScoreAdd.Invoke(Score);
        }

        public void Reset()
        {
            Score = 0;
            TempScore = 0;
            Coins = 0;
            Chaos = 0;
            InterpolatedChaos = 0;
            ChaosActive = false;
            // Both timers restart from now, so the idle and cooldown delays count from the reset.
            lastChaosTime = Time.time;
            lastScoreTime = Time.time;
            Events.Clear();
        }

        private void OnDestroy()
        {
            // Clears Instance only if it still points here, so a newer LevelScore's registration
            // survives.
            if (Instance == this)
            {
                Instance = null;
            }
        }

    }
}
