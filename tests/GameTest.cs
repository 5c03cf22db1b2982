using System;
using System.IO;
using Crossing.Interface;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Crossing.Tests
{
    /// <summary>
    /// Each test gets its own data folder and a reset engine; Restart is the player quitting and
    /// starting again over the same folder. The helpers do what the example's commands do.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        /// <summary>The same draws each run, so a failure can be run again.</summary>
        protected static int Seed = 1;

        protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "crossing-tests", Guid.NewGuid().ToString("N"));

        protected GameTest()
        {
            Environment.SetEnvironmentVariable("CROSSING_DATA", DataPath);
            Engine.Reset();
            UnityEngine.Random.InitState(Seed);
        }

        protected void Start()
        {
            Example.Game.Start();
            Frames(1);
        }

        protected void Restart()
        {
            Engine.Reset();
            Start();
        }

        protected static void Frames(int count) { Example.Game.Frames(count); }

        /// <summary>Runs frames until the condition holds, at most a given number.</summary>
        protected static void FramesUntil(System.Func<bool> condition, int most = 600)
        {
            for (int i = 0; i < most && !condition(); i++) Frames(1);
            Assert.True(condition(), "condition not reached in " + most + " frames");
        }

        protected static void Click(string name)
        {
            Example.Ui.Click(name);
            Frames(1);
        }

        protected static MonoBehaviour Screen { get { return GameMenu.Instance.CurrentScreen; } }

        /// <summary>From the start to the main screen, logged in.</summary>
        protected void ToMainMenu()
        {
            Start();
            Frames(120);
            Assert.IsType<MainScreen>(Screen);
        }

        /// <summary>From the start to the car choice for a level.</summary>
        protected void ToCarChoice(string level = "Downtown")
        {
            ToMainMenu();
            Click("PlayButton");
            Frames(30);
            Click(level);
            Frames(30);
        }

        /// <summary>From the start to the hat choice, with the first car.</summary>
        protected void ToHatChoice(string level = "Downtown")
        {
            ToCarChoice(level);
            Click("NextButton");
            Frames(40);
        }

        /// <summary>From the start into play on a level, with the first car and no hat.</summary>
        protected void IntoLevel(string level = "Downtown")
        {
            ToHatChoice(level);
            Click("PlayButton");
            Frames(450);
            Assert.IsType<GameScreen>(Screen);
            Assert.Equal(State.Level, StateManager.Instance.State);
        }

        public void Dispose()
        {
            Engine.Reset();
            if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
        }
    }
}
