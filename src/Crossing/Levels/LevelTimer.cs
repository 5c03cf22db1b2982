/*
 * Counts CurrentTime down while enabled and while the game screen is shown. When it goes below
 * zero it raises OnExpired, which ends the level with an out-of-time game over.
 */
using FullInspector;
using Crossing.Interface;
using cydarel.Utilities;
using UnityEngine;

namespace Crossing.Levels
{
    public class LevelTimer : BaseBehavior
    {
        public static LevelTimer Instance;

        public float StartingTime;
        public float CurrentTime;
        public bool Enabled;

        public SafeEvent OnExpired = new SafeEvent();

        protected override void Awake()
        {
            base.Awake();
            // Destroy takes effect at the end of the frame, so the rest of Awake still runs on a
            // component with no starting time.
            if (StartingTime <= 0)
            {
                Destroy(this);
            }

            Instance = this;

            OnExpired.AddListener(() =>
            {
                StateManager.Instance.Change(State.LevelOver);

                if (GameMenu.Instance.CurrentScreen is GameScreen)
                {
                    GameMenu.Instance.GameOver("Out of time");
                }
            });
        }

        private void Start()
        {
        }

        private void Update()
        {
            // Ticking stops once CurrentTime is negative, so OnExpired fires once: 0.01 left and a
            // 0.02 s frame give -0.01, fire the event, then halt. AddTime or SetTime to a
            // non-negative value restarts the count.
            if (Enabled && CurrentTime >= 0 && GameMenu.Instance.CurrentScreen is GameScreen)
            {
                CurrentTime -= Time.deltaTime;
                if (CurrentTime < 0)
                {
                    OnExpired.Invoke();
                }
            }
        }

        private void OnDestroy()
        {
            Instance = null;
        }

        public void AddTime(float time)
        {
            CurrentTime += time;
        }

        public void SetTime(float time)
        {
            CurrentTime = time;
        }
    }
}
