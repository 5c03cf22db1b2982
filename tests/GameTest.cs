using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Crossing.Tests
{
    /// <summary>
    /// Each test gets its own data folder and a reset engine; Restart is the player quitting and
    /// starting again over the same folder.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "crossing-tests", Guid.NewGuid().ToString("N"));

        protected GameTest()
        {
            Environment.SetEnvironmentVariable("CROSSING_DATA", DataPath);
            Engine.Reset();
        }

        protected void Start()
        {
            Example.Game.Start();
            Example.Game.Frames(1);
        }

        protected void Restart()
        {
            Engine.Reset();
            Start();
        }

        public void Dispose()
        {
            Engine.Reset();
            if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
        }
    }
}
