/*
 * Plays levels through the GameTest helpers to check loading, the endless spawning of road
 * modules, score banking and chaos, pickups, goals, kill-cam clips, the hitchhiker, the timer and
 * run-ending areas. Most tests place the player car directly with MoveCar instead of driving, so
 * triggers fire at chosen points. GoalAhead steps the car forward a module at a time until a goal
 * of the wanted type has spawned. Checks read singletons such as LevelScore, LevelStats,
 * PoliceController and InfiniteLevelGenerator.
 */
using System.Linq;
using Crossing.Interface;
using Crossing.Levels;
using Crossing.Levels.Generators;
using Crossing.Levels.Goals;
using Crossing.Levels.Pedestrians;
using Crossing.Levels.Powerups;
using Crossing.Levels.Traffic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Crossing.Tests
{
    public class LevelTests : GameTest
    {
        static PlayerCar Car { get { return PlayerCar.Instance; } }

        /// <summary>Puts the player car at a point, as driving there would.</summary>
        static void MoveCar(Vector3 position)
        {
            Car.transform.position = position;
            // Three frames let triggers and the level generator react to the new position before
            // the caller asserts.
            Frames(3);
        }

        [Fact]
        public void PlayLoadsTheLevelThroughItsIntoAndPauseMenuGoesBackToTheMenuScene()
        {
            ToHatChoice("Docks");
            Click("PlayButton");
            // Play goes through the intro screen, showing the level's name and description, while
            // the menu scene is unloaded.
            FramesUntil(() => Screen is IntroScreen);
            var intro = (IntroScreen)Screen;
            Assert.Equal("Docks", intro.LevelName.text);
            Assert.Equal("Cranes, crates and nowhere to park.", intro.LevelDescription.text);
            Assert.Equal(State.LevelIntro, StateManager.Instance.State);
            Assert.Equal("Docks", LevelParent.Instance.LoadedLevel.Info.Instance.SceneName);
            Assert.False(SceneManager.GetSceneByName("Menu").isLoaded);
            FramesUntil(() => Screen is GameScreen);
            Assert.Equal(State.Level, StateManager.Instance.State);

            // RestartButton brings up the pause menu; MenuButton from there unloads the level and
            // loads the menu scene again.
            Click("RestartButton");
            Frames(10);
            Click("MenuButton");
            FramesUntil(() => Screen is MainScreen);
            Assert.False(SceneManager.GetSceneByName("Docks").isLoaded);
            Assert.True(SceneManager.GetSceneByName("Menu").isLoaded);

            // A second intro counts down its whole time again.
            Frames(60);
            Click("PlayButton");
            Frames(30);
            Click("Downtown");
            Frames(30);
            Click("NextButton");
            Frames(40);
            Click("PlayButton");
            FramesUntil(() => Screen is IntroScreen);
            // The second run's intro timer starts again near 6, not where the first left off.
            Assert.InRange(Assert.IsType<IntroScreen>(Screen).Timer.Value, 5.9f, 6f);
        }

        [Fact]
        public void ModulesSpawnAheadOfTheCarAndDespawnBehindWithTheirContents()
        {
            IntoLevel();
            var generator = InfiniteLevelGenerator.InfiniteInstance;
            // Play starts with three modules 40 apart.
            Assert.Equal(new[] { 0f, 40f, 80f }, generator.SpawnedModules.Select(m => m.transform.position.z));
            Assert.NotEmpty(Object.FindObjectsOfType<Pedestrian>());

            // Steps the car to z 45, 85, 125, 165 and 205, one module per move; 205 lies in module
            // 5, which spans 200 to 240.
            for (int z = 45; z <= 205; z += 40) MoveCar(new Vector3(0f, 0.05f, z));
            Frames(5);
            // With the player in module 5, modules 3 to 7 are kept, two behind and two ahead; what
            // lay further back is gone with its coins, so none remains at z 100 or below.
            Assert.Equal(5, generator.PlayerModuleIndex);
            Assert.Equal(3, generator.SpawnedModules.First().Index);
            Assert.Equal(7, generator.SpawnedModules.Last().Index);
            Assert.All(Object.FindObjectsOfType<Coin>(), c => Assert.True(c.transform.position.z > 100f));
        }

        [Fact]
        public void ATemporaryScoreIsBankedAfterItsIdleTimeAndDoubledWhileChaosIsActive()
        {
            IntoLevel();
            var score = LevelScore.Instance;
            // Total so far, so the later check holds whatever the run had already scored.
            int banked = score.Score + score.TempScore;
            score.AddTemp(new ScoreEvent(Vector3.zero, 100, "Hit"));
            Assert.Equal(100, score.TempScore);
            Frames(60);
            // Still pending after 60 frames and banked after 100, so the idle time falls between
            // them.
            Assert.Equal(100, score.TempScore);
            Frames(40);
            Assert.Equal(0, score.TempScore);
            Assert.Equal(banked + 100, score.Score);

            // Chaos of 0.6 stays below the threshold and 1.2 reaches it; while active the same
            // 100-point event counts 200.
            score.AddChaos(0.6f);
            Assert.False(score.ChaosActive);
            score.AddChaos(0.6f);
            Assert.True(score.ChaosActive);
            score.AddTemp(new ScoreEvent(Vector3.zero, 100, "Hit"));
            Assert.Equal(200, score.TempScore);
        }

        [Fact]
        public void DrivingIntoACoinFuelOrRepairPicksItUp()
        {
            IntoLevel("Docks");
            var coin = Object.FindObjectsOfType<Coin>().OrderBy(c => c.transform.position.z).Last();
            int coins = LevelScore.Instance.Coins;
            // Each item is reached by placing the car 0.7 below it; the pickup destroys the item.
            MoveCar(coin.transform.position - Vector3.up * 0.7f);
            Assert.False(coin);
            Assert.Equal(coins + 1, LevelScore.Instance.Coins);

            Car.Fuel = 10f;
            var fuel = Object.FindObjectsOfType<Fuel>().OrderBy(f => f.transform.position.z).Last();
            MoveCar(fuel.transform.position - Vector3.up * 0.7f);
            Assert.False(fuel);
            // From 10 fuel the can leaves 59 to 60; from 40 damage the wrench leaves 10.
            Assert.InRange(Car.Fuel, 59f, 60f);

            Car.AddDamage(40f);
            var wrench = Object.FindObjectsOfType<Repair>().OrderBy(r => r.transform.position.z).Last();
            MoveCar(wrench.transform.position - Vector3.up * 0.7f);
            Assert.False(wrench);
            Assert.Equal(10f, Car.Damage, 3);
        }

        [Fact]
        public void AGoalEitherCompletesOrFailsNeverBoth()
        {
            IntoLevel();
            var goals = Object.FindObjectsOfType<PassGoal>().OrderBy(g => g.transform.position.z).ToArray();
            Assert.True(goals.Length >= 2);
            // The two pass goals farthest along z.
            var passed = goals[goals.Length - 2];
            var skipped = goals[goals.Length - 1];
            int coins = LevelScore.Instance.Coins;
            Goal failed = null;
            LevelGoals.Instance.OnGoalFail.AddListener(g => failed = g);

            MoveCar(passed.transform.position);
            Assert.True(passed.Completed);
            Assert.False(passed.Failed);
            // Completing a goal adds 5 coins and turns the level timer on.
            Assert.Equal(coins + 5, LevelScore.Instance.Coins);
            Assert.True(LevelTimer.Instance.Enabled);

            // Past the next checkpoint's module without touching it.
            MoveCar(skipped.transform.position + new Vector3(4f, 0f, 10f));
            // The skipped goal fails, does not complete, and is the one passed to OnGoalFail.
            Assert.True(skipped.Failed);
            Assert.False(skipped.Completed);
            Assert.Same(skipped, failed);
        }

        /// <summary>Drives on, section by section, until a goal of the kind is in play.</summary>
        static T GoalAhead<T>() where T : Goal
        {
            // At most 8 steps of 40, one module each; if no goal of the kind appears, Last throws
            // on the empty result.
            for (int i = 0; i < 8 && Object.FindObjectOfType<T>() == null; i++)
                MoveCar(Car.transform.position + new Vector3(0f, 0f, 40f));
            Frames(10);
            return Object.FindObjectsOfType<T>().OrderBy(g => g.transform.position.z).Last();
        }

        [Fact]
        public void ParkingAtABusStopPicksUpItsPassengers()
        {
            IntoLevel("Docks");
            var stop = GoalAhead<ParkGoal>();
            int coins = LevelScore.Instance.Coins;
            Car.Rigidbody.velocity = Vector3.zero;
            MoveCar(stop.transform.position);
            Assert.True(stop.PlayerIsParking);
            // With velocity cleared, the stop reports parking and completes within 300 frames,
            // paying more than the 5 coins of a pass goal.
            FramesUntil(() => stop.Completed, 300);
            Assert.True(LevelScore.Instance.Coins > coins + 5);
        }

        [Fact]
        public void KillingTheTargetCompletesItsGoal()
        {
            IntoLevel("Docks");
            var goal = GoalAhead<PedestrianGoal>();
            // The target may sit under the goal itself or under its payload.
            var mime = goal.GetComponentInChildren<Pedestrian>() ?? goal.Payload.GetComponentInChildren<Pedestrian>();
            Car.Rigidbody.velocity = Vector3.forward * 15f;
            // Moving at 15 from 2.5 behind the target makes a hit that kills within 5 frames.
            MoveCar(mime.transform.position - new Vector3(0f, 0f, 2.5f));
            Frames(5);
            Assert.True(mime.Dead);
            Assert.True(goal.Completed);
            Assert.False(goal.Failed);
        }

        [Fact]
        public void AnUpCloseKillIsSlowedForTheKillCamAndSharedAsASecondClip()
        {
            IntoLevel("Docks");
            var goal = GoalAhead<PedestrianGoal>();
            // A chance of 1 makes this kill always trigger slow motion.
            goal.SlomoChance = 1f;
            var mime = goal.Payload.GetComponentInChildren<Pedestrian>();
            Car.Rigidbody.velocity = Vector3.forward * 15f;
            MoveCar(mime.transform.position - new Vector3(0f, 0f, 2.5f));
            Assert.True(Time.timeScale < 1f);
            var killCam = Object.FindObjectsOfType<Crossing.Cameras.PedestrianCameraPosition>().Single(p => p.Group == Crossing.Cameras.CameraPosition.CameraPositionGroup.CarSlomo);
            Crossing.Cameras.CrossingCamera.Instance.ChangePosition(killCam);
            // The kill cam is the pedestrian camera position in the slow-motion group, focused on
            // the target's head.
            Assert.Same(mime.Head, killCam.DesiredFocus);

            Frames(300);
            GameMenu.Instance.GameOver("Test");
            Frames(330);
            Click("ScoreButton");
            Frames(60);
            Click("ShareButton");
            Frames(60);
            var photos = ((ShareScreen)Screen).PhotoParent;
            // The share screen holds two photos, one per clip; PhotoRightButton puts a different
            // one at child index 1.
            Assert.Equal(2, photos.childCount);
            var front = photos.GetChild(1);
            Click("PhotoRightButton");
            Assert.NotSame(front, photos.GetChild(1));
        }

        [Fact]
        public void TheHitchhikerRidesInThePlayersCar()
        {
            IntoLevel();
            var bing = Object.FindObjectsOfType<Pedestrian>().Single(p => p.name == "Bing");
            // The hitchhiker starts inside the player's car, listed as a passenger and parented to
            // it, with no scripted dialog, yet still says its line within 600 frames.
            Assert.Same(Car, bing.CurrentCar);
            Assert.Contains(bing, Car.Passangers);
            Assert.Same(Car.transform, bing.transform.parent);
            Assert.Null(bing.GetComponent<Crossing.Levels.Dialogs.ScriptedDialog>());
            FramesUntil(() => Object.FindObjectsOfType<Crossing.Effects.DialogEffect>()
                .Any(d => d.GetComponentInChildren<UnityEngine.UI.Text>().text == "Are we there yet?"), 600);
        }

        [Fact]
        public void TheTimerRunningOutEndsTheRunOutOfTime()
        {
            IntoLevel();
            LevelTimer.Instance.Enabled = true;
            // Half a second left with the timer on ends the run within 40 frames.
            LevelTimer.Instance.SetTime(0.5f);
            Frames(40);
            var over = Assert.IsType<GameOverScreen>(Screen);
            Assert.Equal("Out of time", over.Reason);
            Assert.Equal(State.LevelOver, StateManager.Instance.State);

            // The results of a level with no stats still show the coins.
            Object.Destroy(LevelStats.Instance);
            Frames(330);
            Click("ScoreButton");
            // The leaderboard still shows the coin count after LevelStats is destroyed.
            Assert.Equal("Coins: " + LevelScore.Instance.Coins, Assert.IsType<LeaderboardScreen>(Screen).CoinsText.text);
        }

        [Fact]
        public void AGameOverAreaEndsTheRunWithItsReasonAndASlowmoZoneSlowsTimeOnce()
        {
            IntoLevel();
            MoveCar(new Vector3(0f, 0.05f, 100f));
            Frames(10);
            // Entering the zone at z 100 slows time and removes the zone, so it acts only once.
            Assert.True(Time.timeScale < 0.9f);
            Assert.Empty(Object.FindObjectsOfType<SlowmoZone>());

            MoveCar(new Vector3(12f, 0.05f, 130f));
            // x 12, z 130 lies in a game-over area whose reason is Swimming.
            Assert.Equal("Swimming", Assert.IsType<GameOverScreen>(Screen).Reason);
        }

        [Fact]
        public void ATrafficCarWreckedAfterThePlayersHitScoresTheWreckEvenWithNoSmoke()
        {
            IntoLevel();
            var traffic = Object.Instantiate(Example.Parts.TrafficCar, Car.transform.position + new Vector3(0f, 0f, 8f), Car.transform.rotation);
            // No smoke prefabs, so the wreck must score without any smoke effect.
            traffic.SmokePrefabs = new GameObject[0];
            Car.Rigidbody.velocity = Vector3.forward * 15f;
            // Moving at 15, the player reaches the traffic car 8 ahead and scores a Fender bender
            // within 60 frames; damage past its limit then wrecks it.
            FramesUntil(() => LevelScore.Instance.Events.Any(e => e.Text == "Fender bender"), 60);
            Frames(30);
            traffic.AddDamage(traffic.ExplodeDamageLimit + 1f);
            Frames(90);
            Assert.True(traffic.Exploded);
            Assert.Contains(LevelScore.Instance.Events, e => e.Text == "Wreck");
        }

        [Fact]
        public void AHardHitKillsAPedestrianForScoreAndWantedLevel()
        {
            IntoLevel();
            // The farthest pedestrian; the kill adds one to the kill list and exactly 1 to the
            // wanted level, and scores a Jaywalker event.
            var walker = Object.FindObjectsOfType<Pedestrian>().OrderBy(p => p.transform.position.z).Last();
            int killed = LevelStats.Instance.PedestriansKilled.Count;
            float wanted = PoliceController.Instance.WantedLevel;
            Car.Rigidbody.velocity = Vector3.forward * 15f;
            MoveCar(walker.transform.position - new Vector3(0f, 0f, 2.5f));
            Frames(10);
            Assert.True(walker.Dead);
            Assert.Equal(killed + 1, LevelStats.Instance.PedestriansKilled.Count);
            Assert.Equal(wanted + 1f, PoliceController.Instance.WantedLevel);
            Assert.Contains(LevelScore.Instance.Events, e => e.Text == "Jaywalker");
        }
    }
}
