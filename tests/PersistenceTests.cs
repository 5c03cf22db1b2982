using System;
using System.Collections.Generic;
using Crossing.Services;
using cydarel.Persistance;
using UnityEngine;
using Xunit;

namespace Crossing.Tests
{
    public class PersistenceTests : GameTest
    {
        [Fact]
        public void SettingsAreBuiltWithDefaultsThenSavedAndReadBackOnTheNextStart()
        {
            Start();
            Assert.Equal(InputType.Keys, Settings.Values.InputType);
            Assert.True(Settings.Values.Everyplay);
            Assert.True(Settings.Values.MotionBlur);

            Settings.Values.InputType = InputType.Touch;
            Settings.Values.MotionBlur = false;
            Settings.Values.ShadowQuality = 1;
            Settings.Save();
            Restart();

            Assert.Equal(InputType.Touch, Settings.Values.InputType);
            Assert.False(Settings.Values.MotionBlur);
            Assert.Equal(1, QualitySettings.GetQualityLevel());
        }

        [Fact]
        public void LocalStoreKeepsTheAccountAcrossARestart()
        {
            Start();
            Assert.Equal(string.Empty, LocalStore.Username);
            Assert.Empty(LocalStore.Inventory);

            LocalStore.Username = "driver";
            LocalStore.Password = "secret";
            LocalStore.DisplayName = "Driver One";
            LocalStore.Inventory = new List<string> { "hat-1", "hat-2" };
            LocalStore.Save();
            Restart();

            Assert.Equal("driver", LocalStore.Username);
            Assert.Equal("secret", LocalStore.Password);
            Assert.Equal("Driver One", LocalStore.DisplayName);
            Assert.Equal(new[] { "hat-1", "hat-2" }, LocalStore.Inventory);
        }

        [Fact]
        public void PlayerPrefsStoreKeepsTypedValuesUnderItsPrefix()
        {
            Start();
            var store = (PlayerPrefsStore)Store.Current;
            store.Prefix = "game.";
            Assert.Equal(7, store.Get("coins", 7));

            Assert.True(store.Set("coins", 12));
            store.Set("name", "driver");
            Assert.True(PlayerPrefs.HasKey("game.coins"));
            Assert.Equal(12, store.Get("coins", 0));
            Assert.Equal("driver", store.Get<string>("name", null));

            // Read back with the wrong type, the stored text does not parse.
            Assert.ThrowsAny<Exception>(() => store.Get("name", 0));

            store.Delete("coins");
            Assert.False(store.Contains("coins"));
            Assert.True(store.Contains("name"));
            store.Save();
            Restart();
            Assert.Equal("driver", Store.PlayerPrefs.Get<string>("name", null));
        }
    }
}
