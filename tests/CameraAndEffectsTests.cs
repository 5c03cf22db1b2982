/*
 * Drives the game frame by frame through the GameTest helpers to check the camera's positions,
 * slow motion and pause easing, the screen fade, pooled effects, explosions and recorded clips.
 * Each test starts from a fresh data folder and a reset engine, and reaches the main menu or play
 * through the real menus. It then sets input axes, advances frames and asserts on singletons such
 * as CrossingCamera.Instance, PlayerCar.Instance and LevelScore.Instance. Waits are counted in
 * frames, so each assert's window depends on how much time those frames advance.
 */
using System.IO;
using System.Linq;
using Crossing.Cameras;
using Crossing.Effects;
using Crossing.Interface;
using Crossing.Levels;
using Crossing.Levels.Traffic;
using Crossing.Utility;
using cydarel;
using cydarel.Promises;


using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Crossing.Tests
{
    public class CameraAndEffectsTests : GameTest
    {
        /// <summary>
        /// Read on every use rather than stored, so it still finds the current instance after
        /// Engine.Reset.
        /// </summary>
        static CrossingCamera Camera { get { return CrossingCamera.Instance; } }

        [Fact]
        public void TheCameraTakesEachScreensPositionAndFollowsTheCarInPlay()
        {
            ToMainMenu();
            Assert.Equal("MainScreen", Camera.Position.Name);
            Click("SettingsButton");
            Assert.Equal("SettingsScreen", Camera.Position.Name);

            // Resets the engine over the same data folder, so IntoLevel starts the game again from
            // the top, as Restart would.
            Engine.Reset();
            IntoLevel();
            Assert.Equal(CameraPosition.CameraPositionGroup.CarIngame, Camera.Position.Group);
            Input.SetAxis("forward", 1f);
            Frames(600);
            var car = PlayerCar.Instance.transform.position;
            // A gap of 2 to 30 along z means the camera trails the moving car, and a wider field
            // of view than the minimum shows it reacts to speed.
            Assert.InRange(car.z - Camera.transform.position.z, 2f, 30f);
            Assert.True(Camera.Position.DesiredFov > Camera.Position.MinFov);
            Input.SetAxis("forward", 0f);

            // RestartButton brings the paused group, so in play it pauses; ResumeButton returns to
            // the in-game group and GameOver switches to the dead one.
            Click("RestartButton");
            Assert.Equal(CameraPosition.CameraPositionGroup.CarPaused, Camera.Position.Group);
            Click("ResumeButton");
            Assert.Equal(CameraPosition.CameraPositionGroup.CarIngame, Camera.Position.Group);
            GameMenu.Instance.GameOver("Test");
            Assert.Equal(CameraPosition.CameraPositionGroup.CarDead, Camera.Position.Group);
        }

        [Fact]
        public void TheIntroVisitsItsWaypointsAndEndsInTheGame()
        {
            ToHatChoice("Downtown");
            Click("PlayButton");
            FramesUntil(() => Screen is IntroScreen);
            var intro = Camera.Intro;
            Assert.Same(intro.Waypoints[0], intro.CurrentWaypoint);
            FramesUntil(() => intro.CurrentWaypoint == intro.Waypoints[1], 120);
            // Twenty frames after the switch, the camera must already be closer to the second
            // waypoint than to the first.
            Frames(20);
            Assert.True(Vector3.Distance(Camera.transform.position, intro.Waypoints[1].transform.position) < Vector3.Distance(Camera.transform.position, intro.Waypoints[0].transform.position));
            FramesUntil(() => Screen is GameScreen, 120);
        }

        [Fact]
        public void SlowMotionLastsItsRealTimeAndPauseEasesTimeDownAndBack()
        {
            IntoLevel();
            // At 0.2 the camera enters its slow-motion group at once. After 50 frames time scale
            // sits near 0.2, after 80 the camera is back in play, and by 140 time has eased back
            // to almost 1.
            TimeManager.Instance.Set(0.2f, 1f);
            Assert.Equal(CameraPosition.CameraPositionGroup.CarSlomo, Camera.Position.Group);
            Frames(50);
            Assert.InRange(Time.timeScale, 0.19f, 0.3f);
            Frames(30);
            Assert.Equal(CameraPosition.CameraPositionGroup.CarIngame, Camera.Position.Group);
            Frames(60);
            Assert.InRange(Time.timeScale, 0.95f, 1f);

            // Pausing eases time scale below 0.01 within 120 frames, and resuming brings it back
            // within another 120.
            Click("RestartButton");
            Frames(120);
            Assert.True(Time.timeScale < 0.01f);
            Click("ResumeButton");
            Frames(120);
            Assert.InRange(Time.timeScale, 0.95f, 1f);
        }

        [Fact]
        public void FadeResolvesAfterItsDurationInRealTimeWhileTheGameIsPaused()
        {
            ToMainMenu();
            // Game time is all but stopped, so a fade that still ends in about 22 frames must run
            // on real time.
            Time.timeScale = 0.0001f;
            var image = Fade.Instance.GetComponent<Image>();
            var fade = Fade.Instance.FadeOut();
            // At 10 frames the fade is midway, pending with alpha between 0.1 and 0.9; by 22 it
            // has resolved fully opaque.
            Frames(10);
            Assert.Equal(PromiseState.Pending, fade.State);
            Assert.InRange(image.color.a, 0.1f, 0.9f);
            Frames(12);
            Assert.Equal(PromiseState.Resolved, fade.State);
            Assert.Equal(1f, image.color.a);

            // A FadeIn cut off after 5 frames by a new FadeOut never resolves, while the newer
            // fade resolves and leaves the image opaque.
            var replaced = Fade.Instance.FadeIn();
            Frames(5);
            var again = Fade.Instance.FadeOut();
            Frames(30);
            Assert.Equal(PromiseState.Pending, replaced.State);
            Assert.Equal(PromiseState.Resolved, again.State);
            Assert.Equal(1f, image.color.a);
        }

        /// <summary>
        /// Counts the pool's instantiate and destroy callbacks on the object it is added to.
        /// </summary>
        class Recorder : MonoBehaviour, IFastPoolItem
        {
            public int Instantiated, Destroyed;
            public void OnFastInstantiate() { Instantiated++; }
            public void OnFastDestroy() { Destroyed++; }
        }

        [Fact]
        public void ASpeechBubbleShowsTheLineThenFadesAway()
        {
            IntoLevel();
            EffectInterface.Instance.ChatDialog(PlayerCar.Instance.transform, "Hi there", Color.white, 0.2f);
            // Found by its text, since other bubbles may be on screen.
            var bubble = Object.FindObjectsOfType<DialogEffect>().Single(d => d.GetComponentInChildren<Text>().text == "Hi there");
            Frames(20);
            Assert.True(bubble.GetComponent<CanvasRenderer>().GetColor().a > 0.9f);
            Frames(25);
            // Gone or inactive by 45 frames; Unity's bool conversion is false for a destroyed
            // object.
            Assert.True(!bubble || !bubble.gameObject.activeSelf);

            // Faded, it is back in the chat pool and shows again the next time.
            EffectInterface.Instance.ChatDialog(PlayerCar.Instance.transform, "Hi again", Color.white, 0.2f);
            // The same object now shows the new line and is visible again, so the faded bubble was
            // reused.
            Assert.Equal("Hi again", bubble.GetComponentInChildren<Text>().text);
            Assert.True(bubble.GetComponent<CanvasRenderer>().GetColor().a > 0.9f);
        }

        [Fact]
        public void APoolHandsBackTheSameObjectAfterFastDestroyAndTellsItsItems()
        {
            IntoLevel();
            var pool = EffectsFactory.Instance.SparksFastPool;
            var sparks = EffectsFactory.SpawnSparks(Vector3.zero);
            // Added after the first spawn, the recorder sees only the release and the respawn,
            // hence one of each.
            var recorder = sparks.AddComponent<Recorder>();
            pool.FastDestroy(sparks);
            Assert.False(sparks.activeSelf);
            Assert.Equal(1, recorder.Destroyed);
            // The pool hands back the very object just released, reactivated and moved to the new
            // position.
            Assert.Same(sparks, EffectsFactory.SpawnSparks(Vector3.one));
            Assert.True(sparks.activeSelf);
            Assert.Equal(Vector3.one, sparks.transform.position);
            Assert.Equal(1, recorder.Instantiated);
        }

        [Fact]
        public void AScorePopUpGoesAfterItsTime()
        {
            IntoLevel();
            var car = PlayerCar.Instance.transform.position;
            EffectInterface.Instance.Score(car + Vector3.forward * 10f, "+100");
            var popUp = Object.FindObjectsOfType<ScoreEffect>().Single();
            Assert.Equal("+100", popUp.GetComponentInChildren<Text>().text);
            // Still alive at 290 frames and destroyed by 310.
            Frames(290);
            Assert.True(popUp);
            Frames(20);
            Assert.False(popUp);
        }

        [Fact]
        public void AnExplosionDamagesCarsLessFartherAwayAndKillsPedestrians()
        {
            IntoLevel();
            var cars = new[] { 2f, 5f }.Select(d =>
            {
                var car = Object.Instantiate(Example.Parts.TrafficCar, new Vector3(-100f, 0f, d), Quaternion.identity);
                return car;
            }).ToArray();
            var walker = Object.Instantiate(Example.Parts.Pedestrian, new Vector3(-97f, 0f, 0f), Quaternion.identity);
            Frames(2);
            EffectsFactory.Explosion(new Vector3(-100f, 0f, 0f), 10f, 1000f, 50f);
            // Damage falls off linearly from 50 over the radius of 10: 50 × (1 − 2/10) = 40 for
            // the car at 2, and 50 × (1 − 5/10) = 25 for the one at 5.
            Assert.Equal(40f, cars[0].Damage, 3);
            Assert.Equal(25f, cars[1].Damage, 3);
            Assert.True(walker.Dead);
            Frames(2);
            Assert.True(cars[0].Rigidbody.velocity.magnitude > cars[1].Rigidbody.velocity.magnitude);
        }

        [Fact]
        public void AClipSavedAtGameOverIsSharedAsAPhotoAndSavedAsAGif()
        {
            IntoLevel();
            Input.SetAxis("forward", 1f);
            Frames(120);
            Input.SetAxis("forward", 0f);
            GameMenu.Instance.GameOver("Test");
            Frames(330);
            var clip = LevelScore.Instance.Events.Single(e => e.RawAnimation != null).RawAnimation;
            // The middle of the three values is 32 scaled by the UI camera's aspect and rounded;
            // at 16:9 that is round(56.9) = 57.
            Assert.Equal("15;" + Mathf.RoundToInt(32 * CrossingCamera.Instance.UICamera.aspect) + ";32", File.ReadAllText(Path.Combine(clip, "info.txt")));
            int frames = Directory.GetFiles(clip, "*.raw").Length;
            // The clip holds 45 raw frames, and the saved gif must have one frame per raw file.
            Assert.Equal(45, frames);

            Click("ScoreButton");
            Frames(60);
            Click("ShareButton");
            Frames(60);
            var photo = Assert.Single(Object.FindObjectsOfType<ScorePhoto>());
            Assert.False(photo.Loading);
            Click("SaveButton");
            FramesUntil(() => photo.Saved && !photo.Saving, 600);
            Frames(1);
            var gif = Directory.GetFiles(DataPath, "*.gif").Single();
            using (var image = SixLabors.ImageSharp.Image.Load<SixLabors.ImageSharp.PixelFormats.Rgba32>(gif))
                Assert.Equal(frames, image.Frames.Count);

            Click("MenuButton");
            FramesUntil(() => Screen is MainScreen, 300);
            // Leaving for the main menu deletes the clip's folder.
            Assert.False(Directory.Exists(clip));
        }

        [Fact]
        public void APhotoWhoseClipWasNeverSavedLeavesTheShareScreenUsable()
        {
            IntoLevel();
            Frames(60);
            GameMenu.Instance.GameOver("Test");
            Frames(330);
            // Points a score event at a clip folder that was never written.
            LevelScore.Instance.Events.Add(new ScoreEvent(Vector3.zero, 10, "Lost") { RawAnimation = Path.Combine(DataPath, "gifs", "none") });

            Click("ScoreButton");
            Frames(60);
            Click("ShareButton");
            Frames(60);
            var share = (ShareScreen)Screen;
            Assert.False(Assert.Single(Object.FindObjectsOfType<ScorePhoto>()).Loading);
            // The photo for the missing clip does not stay loading, and every navigation button
            // stays usable.
            Assert.All(new[] { share.MenuButton, share.RetryButton, share.PhotoLeftButton, share.PhotoRightButton }, b => Assert.True(b.interactable));
        }
    }
}
