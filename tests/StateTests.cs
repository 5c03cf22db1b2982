/*
 * Checks the event order of StateManager on a change from Level to LevelOver: OnChange gets both
 * states, then OnExit the old one and OnEnter the new one, and every listener still reads Level
 * from manager.State, so the new state is set only after all three have fired.
 */
using System.Collections.Generic;
using Xunit;

namespace Crossing.Tests
{
    public class StateTests : GameTest
    {
        [Fact]
        public void ChangeTellsListenersTheOldAndNewStateBeforeTheStateChanges()
        {
            Start();
            var manager = StateManager.Instance;
            manager.Change(State.Level);
            var seen = new List<string>();
            manager.OnChange.AddListener((from, to) => seen.Add("change " + from + " " + to + " " + manager.State));
            manager.OnExit.AddListener(s => seen.Add("exit " + s + " " + manager.State));
            manager.OnEnter.AddListener(s => seen.Add("enter " + s + " " + manager.State));

            manager.Change(State.LevelOver);

            Assert.Equal(new[] { "change Level LevelOver Level", "exit Level Level", "enter LevelOver Level" }, seen);
            Assert.Equal(State.LevelOver, manager.State);
        }
    }
}
