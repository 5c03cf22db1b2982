/*
 * Checks sign-in, renaming and leaderboards through ServiceManager's services and the account kept
 * in LocalStore, across restarts. After each restart the tests step 120 frames before asserting,
 * and Await steps frames until a promise leaves Pending. Several leaderboard players come from
 * clearing LocalStore between restarts, so that each start registers a fresh account.
 */
using System.Linq;
using Crossing.Interface;
using Crossing.Interface.Social;
using Crossing.Services;
using cydarel.Promises;
using UnityEngine.UI;
using Xunit;

namespace Crossing.Tests
{
    public class ServiceTests : GameTest
    {
        static ServiceManager Services { get { return ServiceManager.Instance; } }

        /// <summary>
        /// Waits for the promise to resolve or reject without checking which.
        /// </summary>
        static void Await(Promise promise)
        {
            FramesUntil(() => promise.State != PromiseState.Pending);
        }

        [Fact]
        public void AFirstStartRegistersANewPlayerAndKeepsTheAccount()
        {
            ToMainMenu();
            Assert.True(Services.MainService.IsActive());
            Assert.NotEmpty(LocalStore.Username);
            // A new player gets a generated non-empty name and a six-digit password, both kept in
            // LocalStore.
            Assert.Matches("^[0-9]{6}$", LocalStore.Password);
            Assert.Equal(LocalStore.Username, Services.MainService.Username);
            var social = Assert.IsType<SocialMainScreen>(SocialMenu.Instance.CurrentScreen);
            Assert.Equal(LocalStore.Username, social.Username.text);
            Assert.Equal("Welcome to the city. Drive safe, or don't.", social.MessageOfTheDay.text);
            Assert.Equal("0", social.Currency.text);
        }

        [Fact]
        public void TheStoredAccountLogsInAndAWrongPasswordRegistersAnother()
        {
            ToMainMenu();
            var first = LocalStore.Username;
            Restart();
            Frames(120);
            Assert.Equal(first, Services.MainService.Username);
            Assert.True(Services.MainService.IsActive());

            // A stored password that no longer matches the account makes the next start register
            // another account and store its name.
            LocalStore.Password = "999999x";
            LocalStore.Save();
            Restart();
            Frames(120);
            Assert.True(Services.MainService.IsActive());
            Assert.NotEqual(first, Services.MainService.Username);
            Assert.Equal(Services.MainService.Username, LocalStore.Username);
        }

        [Fact]
        public void TheProfileScreenRenamesThePlayer()
        {
            ToMainMenu();
            Click("ProfileButton");
            Frames(10);
            var profile = Assert.IsType<ProfileScreen>(Screen);
            Assert.Equal(LocalStore.Username, profile.UsernameText.text);
            Assert.Equal(LocalStore.Username, profile.DisplayNameInput.text);
            // Typing a new name and leaving the profile renames the player in the service,
            // LocalStore and the social header, and the service still has it after a restart.
            Example.Ui.Type("DisplayNameInput", "Speedy");
            Click("BackButton");
            FramesUntil(() => Screen is MainScreen);
            Frames(2);
            Assert.Equal("Speedy", Services.MainService.DisplayName);
            Assert.Equal("Speedy", LocalStore.DisplayName);
            Assert.Equal("Speedy", ((SocialMainScreen)SocialMenu.Instance.CurrentScreen).Username.text);

            Restart();
            Frames(120);
            Assert.Equal("Speedy", Services.MainService.DisplayName);
        }

        [Fact]
        public void LeaderboardsComeBackSortedWithTheLocalPlayerMarked()
        {
            // Each pass clears the stored account so the restart registers a new player, giving
            // three players scoring 100, 300 and 200; the last stays signed in.
            foreach (var score in new[] { 100, 300, 200 })
            {
                LocalStore.Clear();
                UnityEngine.PlayerPrefs.Save();
                Restart();
                Frames(120);
                Await(Services.LeaderboardService.SubmitScore(LeaderboardName.Score, score));
            }
            // The title keeps each player's best score.
            Await(Services.LeaderboardService.SubmitScore(LeaderboardName.Score, 50));
            Await(Services.LeaderboardService.RefreshLeaderboards());

            var top = Services.LeaderboardService.GetTopLeaderboard(LeaderboardName.Score);
            // The last player's 50 is below its 200, so the board reads 300, 200, 100 with
            // zero-based positions, and only the signed-in player, second at position 1, is marked
            // local.
            Assert.Equal(new[] { 300, 200, 100 }, top.Select(e => e.Score));
            Assert.Equal(new[] { 0, 1, 2 }, top.Select(e => e.Position));
            Assert.Equal(new[] { false, true, false }, top.Select(e => e.IsLocalPlayer));
            Assert.Equal(1, Services.LeaderboardService.GetPlayerPosition(LeaderboardName.Score).Position);
            Assert.Equal(3, Services.LeaderboardService.GetLeaderboardAroundPlayer(LeaderboardName.Score).Count);
        }
    }
}
