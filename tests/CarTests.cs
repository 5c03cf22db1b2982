/*
 * Plays the game through the GameTest helpers to check the player car and what acts on it: the car
 * and hat choice screens, touch and tilt controls, each hat's ability, fuel, reset, damage,
 * idling, police and traffic. Most tests enter play through IntoLevel, or IntoLevelWearing when a
 * hat is needed. They then set input axes, touches or component fields and advance frames before
 * asserting. The static helpers Wear, Said and Fire act on the current PlayerCar.Instance, so they
 * only work once a level is in play.
 */
using System.Linq;
using Crossing.Interface;
using Crossing.Levels;
using Crossing.Levels.Traffic;
using Crossing.Levels.Traffic.Attachments;
using Crossing.Services;
using cydarel.Promises;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Crossing.Tests
{
    public class CarTests : GameTest
    {
        static PlayerCar Car { get { return PlayerCar.Instance; } }

        /// <summary>
        /// Reads a button's caption from its child Text; the hat screen checks use it for the buy
        /// button's state.
        /// </summary>
        static string Label(Button button) { return button.GetComponentInChildren<Text>().text; }

        [Fact]
        public void TheCarChoiceCyclesTheCarsAndSpawnsEachInTheShowroom()
        {
            ToCarChoice();
            var screen = Assert.IsType<ChooseCarScreen>(Screen);
            Assert.Equal("Hatchback", screen.CarNameText.text);
            // RightButton moves to the van and also makes it the configured player car and the
            // showroom car; a second press wraps back to the hatchback.
            Click("RightButton");
            Frames(20);
            Assert.Equal("Van", screen.CarNameText.text);
            Assert.Equal("Slow, but it fits a band.", screen.CarDescriptionText.text);
            Assert.Equal("Van", Crossing.Levels.Setup.LevelConfigurator.Instance.PlayerCar.Name);
            Assert.Equal("Van", PlayerMenuSpawn.Instance.Car.Name);
            Click("RightButton");
            Frames(20);
            Assert.Equal("Hatchback", screen.CarNameText.text);
        }

        [Fact]
        public void TheControlsFollowTheInputTypeSetting()
        {
            // The setting is saved to this test's data folder, then Engine.Reset and IntoLevel
            // start the game again so it is read at start-up.
            Start();
            Settings.Values.InputType = InputType.Touch;
            Settings.Save();
            Engine.Reset();
            IntoLevel();
            Input.SetAxis("forward", 1f);
            Frames(60);
            // With touch controls the keyboard forward axis must not drive the car, so speed stays
            // under 1.
            Assert.True(Car.CarController.speed < 1f);
            Input.SetAxis("forward", 0f);
            Example.Ui.Press("Gas", true);
            Frames(60);
            Assert.True(ControlButton.Gas);
            Assert.True(Car.CarController.speed > 10f);
            // A touch near the screen's lower-left corner counts as a left press on the joystick
            // and steers below -0.5.
            Input.SetTouches(new Touch { position = new Vector2(50f, 50f) });
            Frames(20);
            Assert.True(HorizontalJoystick.Instance.Left);
            Assert.True(Car.SteeringInput < -0.5f);
            Example.Ui.Press("Gas", false);
            Frames(1);
            Assert.False(ControlButton.Gas);
        }

        [Fact]
        public void TheTiltControlsSteerByTheDevicesTilt()
        {
            Start();
            Settings.Values.InputType = InputType.Gyro;
            Settings.Save();
            Engine.Reset();
            IntoLevel();
            Example.Ui.Press("Gas", true);
            // A sideways tilt of 0.4 on x steers right past 0.5 while the gas button is held.
            Input.SetAcceleration(new Vector3(0.4f, 0f, 0f));
            Frames(60);
            Assert.True(Car.CarController.speed > 10f);
            Assert.True(Car.SteeringInput > 0.5f);
        }

        /// <summary>Into play on the docks with a hat, as the hat screen leaves the choice.</summary>
        void IntoLevelWearing(int hat)
        {
            ToMainMenu();
            var setup = Crossing.Levels.Setup.LevelConfigurator.Instance;
            // Sets level, car and hat straight on the configurator and loads through the intro,
            // skipping the menu screens; waits up to 900 frames for play, then 150 more.
            setup.Level = Example.Scenes.Levels[1];
            setup.PlayerCar = Example.Parts.PlayerCars[0];
            setup.Attachments[AttachmentSlot.Hat] = Example.Parts.Hats[hat];
            GameMenu.Instance.Loading<IntroScreen>(setup.Level.SceneName);
            FramesUntil(() => Screen is GameScreen, 900);
            Frames(150);
        }

        [Fact]
        public void TheRocketHatFiresARocketThatExplodesWhereItHits()
        {
            IntoLevelWearing(1);
            // A traffic car 20 units straight ahead, in the rocket's path.
            var target = Object.Instantiate(Example.Parts.TrafficCar, Car.transform.position + Car.transform.forward * 20f, Car.transform.rotation);
            Frames(2);
            Input.SetAxis("fire", 1f);
            Frames(2);
            Input.SetAxis("fire", 0f);
            // The projectile exists just after firing and is gone within 60 frames, having damaged
            // the target.
            Assert.NotNull(Object.FindObjectOfType<Projectile>());
            Frames(60);
            Assert.Null(Object.FindObjectOfType<Projectile>());
            Assert.True(target.Damage > 0f);
        }

        [Fact]
        public void TheCrownsShockwaveKillsAndPushesWhatIsAroundTheCar()
        {
            IntoLevelWearing(2);
            // One pedestrian 4 units beside the car and one 30 away; only the near one is inside
            // the shockwave's reach.
            var near = Object.Instantiate(Example.Parts.Pedestrian, Car.transform.position + new Vector3(4f, 0f, 0f), Quaternion.identity);
            var far = Object.Instantiate(Example.Parts.Pedestrian, Car.transform.position + new Vector3(30f, 0f, 0f), Quaternion.identity);
            Frames(2);
            Input.SetAxis("fire", 1f);
            Frames(2);
            Assert.True(near.Dead);
            Assert.False(far.Dead);

            // Set to push traffic only, it leaves the next pedestrian be.
            Car.Attachments[AttachmentSlot.Hat].GetComponent<Crossing.Levels.Traffic.Abilities.Shockwave>().ForceLayers = Example.Layers.Mask(Example.Layers.Traffic);
            var spared = Object.Instantiate(Example.Parts.Pedestrian, Car.transform.position + new Vector3(-4f, 0f, 0f), Quaternion.identity);
            Input.SetAxis("fire", 0f);
            // Releasing fire and waiting 130 frames lets the cooldown end before Fire triggers the
            // ability again.
            Frames(130);
            Fire();
            Assert.False(spared.Dead);
        }

        [Fact]
        public void TheConeBouncesTheBurpHatSpeaksThePartyHatThrowsConfettiAndTheFriendFallsWithHisHat()
        {
            IntoLevelWearing(0);
            Frames(120);
            // Forward speed is taken before firing; the cone must add more than 2 to it and show
            // its line.
            float speed = Car.Rigidbody.velocity.z;
            Fire();
            Assert.True(Car.Rigidbody.velocity.z > speed + 2f);
            Assert.True(Said("Boing!"));

            Wear(3);
            Fire();
            // The burp hat says one of two lines, so either is accepted.
            Assert.True(Said("*BURP*") || Said("Pardon me."));

            var party = Wear(4);
            Fire();
            // The confetti appears as the first child of the hat's Top transform.
            Assert.Equal("Confetti", party.transform.Find("Top").GetChild(0).name);

            var friend = (FriendHat)Wear(5);
            var rider = friend.GetComponentInChildren<Crossing.Levels.Pedestrians.Pedestrian>();
            // The rider is held by a joint connected to the hat's own rigidbody; detaching the hat
            // must remove that joint within a frame.
            Assert.Same(friend.Rigidbody, friend.PedestrianJoint.connectedBody);
            Car.DetachAttachment(AttachmentSlot.Hat);
            Frames(1);
            Assert.Null(rider.GetComponentInChildren<Joint>());
        }

        /// <summary>Swaps the hat on the car, and waits out its ability's first cooldown.</summary>
        static Attachment Wear(int hat)
        {
            Car.DetachAttachment(AttachmentSlot.Hat);
            Car.CreateAttachment(AttachmentSlot.Hat, Example.Parts.Hats[hat]);
            // The same 130-frame wait used before each firing lets the new hat's ability become
            // ready.
            Frames(130);
            return Car.Attachments[AttachmentSlot.Hat];
        }

        static bool Said(string line)
        {
            // True when any speech bubble in the scene shows exactly this line.
            return Object.FindObjectsOfType<Crossing.Effects.DialogEffect>().Any(d => d.GetComponentInChildren<Text>().text == line);
        }

        static void Fire()
        {
            // Holds fire for two frames, then releases and lets one more frame pass.
            Input.SetAxis("fire", 1f);
            Frames(2);
            Input.SetAxis("fire", 0f);
            Frames(1);
        }

        [Fact]
        public void FuelBurnsOnlyUnderGasOrBrakeAndRunningOutEndsTheRun()
        {
            IntoLevel();
            float fuel = Car.Fuel;
            Frames(60);
            // Idling 60 frames burns no fuel to two decimals; 90 frames of gas burns more than 0.1
            // and moves the car over 2 units.
            Assert.Equal(fuel, Car.Fuel, 2);
            float z = Car.transform.position.z;
            Input.SetAxis("forward", 1f);
            Frames(90);
            Assert.True(Car.Fuel < fuel - 0.1f);
            Assert.True(Car.transform.position.z > z + 2f);

            Car.Fuel = 0f;
            Frames(2);
            // Empty fuel ends the run within two frames with this reason.
            Assert.Equal("Out of fuel", Assert.IsType<GameOverScreen>(Screen).Reason);
        }

        [Fact]
        public void ResetPutsTheCarBackAboveItsLane()
        {
            IntoLevel();
            Car.transform.position = new Vector3(-5f, 0.05f, 30f);
            Frames(2);
            Input.SetAxis("reset", 1f);
            Frames(5);
            // From x = -5 near the ground, reset puts the car back at x ≈ 3 to one decimal and
            // lifts it above 2.
            Assert.Equal(3f, Car.transform.position.x, 1);
            Assert.True(Car.transform.position.y > 2f);
        }

        [Fact]
        public void DamagePastTheLimitExplodesTheCarWasted()
        {
            IntoLevel();
            // 60 damage alone does not explode the car but 120 does, so the limit lies above 60
            // and at most at 120; the run ends as Wasted and the explosion finishes within 90
            // frames.
            Car.AddDamage(60f);
            Frames(2);
            Assert.False(Car.Exploding);
            Car.AddDamage(60f);
            Frames(2);
            Assert.True(Car.Exploding);
            Assert.Equal("Wasted", Assert.IsType<GameOverScreen>(Screen).Reason);
            Frames(90);
            Assert.True(Car.Exploded);
        }

        [Fact]
        public void StandingStillTooLongEndsTheRunCoward()
        {
            IntoLevel();
            // Cutting the idle time to one second makes 90 still frames enough to end the run.
            Car.IdleDespawnTime = 1f;
            Frames(90);
            Assert.Equal("Coward", Assert.IsType<GameOverScreen>(Screen).Reason);
        }

        [Fact]
        public void PoliceCloseToASlowPlayerFillBusted()
        {
            IntoLevel("Docks");
            Car.transform.position = new Vector3(0f, 0.05f, 50f);
            Frames(5);
            // The car stands still 50 units in; adding 2 to the wanted level brings a police car
            // and lights the first star.
            PoliceController.Instance.Add(2f);
            FramesUntil(() => PoliceController.Instance.PoliceCars.Count > 0, 120);
            Assert.True(PoliceController.Instance.WantedStars[0].Active);
            FramesUntil(() => Screen is GameOverScreen, 1500);
            // Busted fills to exactly 1 before the game over, which may take up to 1500 frames.
            Assert.Equal(1f, PoliceController.Instance.Busted);
            Assert.Equal("Busted", ((GameOverScreen)Screen).Reason);
        }

        [Fact]
        public void TrafficFollowsTheSplineOfItsLane()
        {
            IntoLevel();
            // Waits for any spline car that is not police, then checks it stays between x 2 and 4
            // while moving over 5 units forward in 120 frames.
            FramesUntil(() => Object.FindObjectsOfType<SplineCar>().Any(c => !(c is PoliceCar)), 600);
            var car = Object.FindObjectsOfType<SplineCar>().First(c => !(c is PoliceCar));
            float z = car.transform.position.z;
            Frames(120);
            Assert.InRange(car.transform.position.x, 2f, 4f);
            Assert.True(car.transform.position.z > z + 5f);
        }

        [Fact]
        public void TheHatScreenLetsPlayOnlyWithNoHatOrAnOwnedOne()
        {
            ToMainMenu();
            var store = ServiceManager.Instance.StoreService;
            // Adds 20 coins and refreshes the stores, waiting for both, then resets so the hat
            // screen opens fresh over the same saved data.
            var coins = store.AddCoins(20).Then(r => store.RefreshStores());
            FramesUntil(() => coins.State == PromiseState.Resolved);
            Engine.Reset();
            ToHatChoice();
            // Fetched again after the reset instead of keeping the reference from before it.
            store = ServiceManager.Instance.StoreService;
            var screen = Assert.IsType<ChooseAttachmentScreen>(Screen);
            Assert.Equal("No hat", screen.AttachmentNameText.text);
            Assert.True(screen.PlayButton.interactable);

            Click("NextButton");
            Frames(30);
            Assert.Equal("Traffic Cone", screen.AttachmentNameText.text);
            // The cone costs 10; unowned, it shows Buy and blocks Play, yet the showroom car
            // already wears it.
            Assert.Equal("10", screen.PriceText.text);
            Assert.Equal("Buy", Label(screen.BuyButton));
            Assert.False(screen.PlayButton.interactable);
            Assert.NotNull(PlayerMenuSpawn.Instance.Car.Attachments[AttachmentSlot.Hat]);

            Click("BuyButton");
            FramesUntil(() => Label(screen.BuyButton) == "Owned");
            Assert.True(screen.PlayButton.interactable);
            // Buying the cone leaves 20 − 10 = 10 coins, too few for the crown two places on.
            Assert.Equal(10, store.GetCurrency());

            Click("NextButton");
            Frames(30);
            Click("NextButton");
            Frames(30);
            Assert.Equal("Crown", screen.AttachmentNameText.text);
            Assert.Equal("Not enough coins", Label(screen.BuyButton));
            Assert.False(screen.PlayButton.interactable);

            Click("PreviousButton");
            Frames(30);
            Click("PreviousButton");
            Frames(30);
            // Two places back is the owned cone; playing then puts it on the car in the level.
            Click("PlayButton");
            FramesUntil(() => Screen is GameScreen, 900);
            Frames(10);
            Assert.Equal("Traffic Cone", Car.Attachments[AttachmentSlot.Hat].Name);
        }
    }
}
