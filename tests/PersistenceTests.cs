/*
 * Checks the PlayerPrefs-backed store: values are written under the configured prefix, read back
 * as the requested type with a default when the key is absent, deleted per key, and after Save and
 * a restart read again through Store.PlayerPrefs.
 */
using System;
using cydarel.Persistance;
using UnityEngine;
using Xunit;

namespace Crossing.Tests
{
    public class PersistenceTests : GameTest
    {
        [Fact]
        public void PlayerPrefsStoreKeepsTypedValuesUnderItsPrefix()
        {
            Start();
            var store = (PlayerPrefsStore)Store.Current;
            store.Prefix = "game.";
            // With nothing stored under the key, Get returns the default passed in.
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
