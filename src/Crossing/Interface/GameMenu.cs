/*
 * Top-level game menu exposed through a static Instance, with helpers for switching to the loading
 * and game over screens and handing them their data.
 */
namespace Crossing.Interface
{
    using FullInspector;

    using UnityEngine;
    using cydarel.Interface;
    using cydarel.Tweening;
    using cydarel.Promises;
    using Crossing.Levels;
    using Crossing.Services;

    public class GameMenu : Menu
    {
        public static GameMenu Instance;

        protected override void Awake()
        {
            base.Awake();
            Instance = this;
        }

        public override void Start()
        {
            base.Start();
        }

        public void Loading(string level = "", string screen = "")
        {
            LoadingScreen loading = (ChangeScreen<LoadingScreen>(true) as LoadingScreen);
            loading.NextLevel = level;
            loading.NextScreen = screen;
        }

        public void Loading<S>(string level = "") where S : MenuScreen
        {
            // Passes the name of the first screen of type S, or an empty name when Screens holds
            // no such screen.
            MenuScreen screen = Screens.Find(s => s is S);
            string screenName = string.Empty;
            if (screen) { screenName = screen.name; }

            Loading(level, screenName);
        }

        public GameOverScreen GameOver(string reason)
        {
            StateManager.Instance.Change(State.LevelOver);
            // The state is switched to LevelOver before the screen changes. The reason is written
            // only after ChangeScreen returns, and is skipped when the result isn't a
            // GameOverScreen.
            GameOverScreen gameOverScreen = ChangeScreen<GameOverScreen>(true) as GameOverScreen;
            if (gameOverScreen) { gameOverScreen.Reason = reason; }

            return gameOverScreen;
        }
    }
}
