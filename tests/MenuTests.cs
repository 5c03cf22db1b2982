/*
 * Drives the game's menus through clicks and frame steps from GameTest, checking which screen is
 * current after each step. Most tests first reach the main menu, then assert on Screen, on
 * singletons such as GameMenu, LevelConfigurator and Settings, and on Unity objects found in the
 * scene. Frames(n) sits between a click and the next assertion wherever a screen's tweens must run
 * before the next screen shows, and Restart() checks what survives into the next start.
 */
using System.Linq;
using Crossing.Interface;
using Crossing.Interface.Modal;
using Crossing.Levels;
using Crossing.Levels.Setup;
using cydarel.Interface.Toggles;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CinematicEffects;
using Xunit;

namespace Crossing.Tests
{
    public class MenuTests : GameTest
    {
        [Fact]
        public void PlayGoesToTheLevelListWithTwoLevelsAndStraightToTheCarChoiceWithOne()
        {
            ToMainMenu();
            Click("PlayButton");
            Frames(30);
            Assert.IsType<LevelsScreen>(Screen);
            // Labels are read in child order, so the expected array also fixes the order of the
            // level buttons.
            var labels = Screen.GetComponentsInChildren<LevelPhotoButton>().Select(b => b.Text.text);
            Assert.Equal(new[] { "Downtown", "Docks" }, labels);

            Click("Docks");
            Frames(30);
            Assert.IsType<ChooseCarScreen>(Screen);
            Assert.Equal("Docks", LevelConfigurator.Instance.Level.LevelName);
            Click("BackButton");
            Frames(30);
            Assert.IsType<LevelsScreen>(Screen);
            Click("BackButton");
            Assert.IsType<MainScreen>(Screen);

            // Removing the second level leaves one, and after sixty frames Play skips the level
            // list, going straight to the car choice with the remaining level selected and no
            // frames needed in between.
            LevelParent.Instance.Levels.RemoveAt(1);
            Frames(60);
            Click("PlayButton");
            Assert.IsType<ChooseCarScreen>(Screen);
            Assert.Equal("Downtown", LevelConfigurator.Instance.Level.LevelName);
        }

        [Fact]
        public void MainScreenLocksItsButtonsWhileItsTweensPlayAndShowsTheTitleDataLink()
        {
            Start();
            // At 62 frames the enter tweens are still running and Play is locked; 40 frames later
            // they are done and the buttons accept clicks.
            Frames(62);
            var main = Assert.IsType<MainScreen>(Screen);
            Assert.True(main.InTransition);
            Assert.False(main.PlayButton.interactable);
            Frames(40);
            Assert.False(main.InTransition);
            Assert.True(main.PlayButton.interactable);
            Assert.True(main.ProfileButton.interactable);
            Assert.Equal("More games", main.LinkButton.GetComponentInChildren<Text>().text);

            // Leaving, the screen stays while its exit tweens play, then hides.
            Click("PlayButton");
            Assert.True(main.gameObject.activeSelf);
            Assert.True(main.InTransition);
            Frames(20);
            Assert.False(main.gameObject.activeSelf);

            // Entered again while its exit still plays, the exit neither hides it nor keeps it
            // locked, with its enter tweens or without.
            Click("BackButton");
            Frames(40);
            // Play and Back in the same frame re-enter the screen while its exit tweens are still
            // running.
            Click("PlayButton");
            Click("BackButton");
            Frames(40);
            Assert.True(main.gameObject.activeSelf);
            Assert.True(main.PlayButton.interactable);
            main.EnterTweens.Clear();
            Click("PlayButton");
            Click("BackButton");
            Frames(20);
            Assert.True(main.gameObject.activeSelf);
            Assert.True(main.PlayButton.interactable);
        }

        [Fact]
        public void BackReturnsThroughTheScreensInReverseAndAddsNoHistory()
        {
            ToMainMenu();
            var menu = GameMenu.Instance;
            menu.ChangeScreen<ProfileScreen>();
            menu.ChangeScreen<SettingsScreen>();
            // The depth is taken after two forward changes; each Back returns the previous screen
            // and removes an entry, so two Backs leave two fewer.
            int depth = menu.History.Count;

            Assert.IsType<ProfileScreen>(menu.Back());
            Assert.IsType<MainScreen>(menu.Back());
            Assert.Equal(depth - 2, menu.History.Count);
        }

        [Fact]
        public void SettingsBackSavesThemAndTheNextStartReadsThemBack()
        {
            ToMainMenu();
            Click("SettingsButton");
            Frames(10);
            Assert.True(Settings.Values.MotionBlur);
            // The input type goes round every value.
            var seen = Enumerable.Range(0, 4).Select(_ => { Click("InputTypeButton"); return Settings.Values.InputType; }).ToArray();
            // Touch comes back on the fourth click, so the cycle has three values, and the last
            // click leaves Touch selected.
            Assert.Equal(new[] { InputType.Touch, InputType.Gyro, InputType.Keys, InputType.Touch }, seen);
            Click("MotionBlurButton");
            Click("ShadowQualityButton");
            Frames(1);
            // One frame later the button label shows the value name upper-cased, and the
            // MotionBlur effect in the scene follows the setting.
            Assert.Equal("InputType: TOUCH", Screen.GetComponent<SettingsScreen>().InputTypeButton.GetComponentInChildren<Text>().text);
            Assert.False(Object.FindObjectOfType<MotionBlur>().enabled);
            Click("BackButton");
            Assert.IsType<MainScreen>(Screen);

            // After the restart the changed values are read back: Touch, motion blur off and
            // applied to the effect, and quality level 4 following the shadow quality click.
            Restart();
            Frames(5);
            Assert.Equal(InputType.Touch, Settings.Values.InputType);
            Assert.False(Settings.Values.MotionBlur);
            Assert.Equal(4, QualitySettings.GetQualityLevel());
            Assert.False(Object.FindObjectOfType<MotionBlur>().enabled);
        }

        [Fact]
        public void AMixerToggleSetsItsParameterPlaysItsClickAndKeepsItsStateAcrossARestart()
        {
            ToMainMenu();
            Click("SettingsButton");
            Frames(10);
            Click("Music");
            float volume;
            // Switching Music off sets the mixer's MusicVolume parameter to -80 and plays the clip
            // named Off.
            Assert.True(Example.Boot.Mixer.GetFloat("MusicVolume", out volume));
            Assert.Equal(-80f, volume);
            Assert.Contains(Object.FindObjectsOfType<AudioSource>(), s => s.clip.name == "Off" && s.isPlaying);
            Click("BackButton");

            Restart();
            Frames(120);
            Click("SettingsButton");
            Frames(10);
            // The toggle is found by its child name under the settings screen; after the restart
            // it starts off and the mixer parameter is already back at -80.
            var toggle = Screen.transform.Find("Music").GetComponent<Toggle>();
            Assert.False(toggle.isOn);
            Assert.True(Example.Boot.Mixer.GetFloat("MusicVolume", out volume));
            Assert.Equal(-80f, volume);
        }

        [Fact]
        public void MusicPlaysThePlaylistSongAfterSong()
        {
            Start();
            var source = MusicPlayer.Instance.GetComponent<AudioSource>();
            Assert.Equal("Theme", source.clip.name);
            // After 310 frames the player has moved from the first clip to the next and keeps
            // playing.
            Frames(5 * 60 + 10);
            Assert.Equal("Chase", source.clip.name);
            Assert.True(source.isPlaying);
        }

        [Fact]
        public void TheModalMenuShowsItsLoadingScreenAndHidesAgain()
        {
            ToMainMenu();
            // Loading() returns the loading screen, whose title and spinner are set a frame later;
            // Hide() switches the modal menu to its screen named Empty and deactivates the loading
            // screen.
            var loading = ModalMenu.Instance.Loading();
            Frames(1);
            Assert.Equal("Loading...", loading.TitleText.text);
            Assert.True(loading.SpinnerImage.enabled);
            ModalMenu.Instance.Hide();
            Frames(1);
            Assert.Equal("Empty", ModalMenu.Instance.CurrentScreen.name);
            Assert.False(loading.gameObject.activeSelf);
        }
    }
}
