/*
 * Implements the game's service interfaces on PlayFab: account login, title data, leaderboards and
 * a virtual-currency store. Login must succeed first, since it fills ID and Session and sets
 * Active. The refresh methods then pull server data into local dictionaries and lists, which the
 * getters return without further network calls. Credentials and inventory are mirrored into
 * LocalStore, and most successful calls send an analytics event.
 */
using FullInspector;
using FullSerializer;
using cydarel.Promises;
using PlayFab;
using PlayFab.ClientModels;
using System.Collections.Generic;
using UnityEngine;

namespace Crossing.Services
{
	public class PlayFabService : BaseBehavior, IService, IDataService, ILeaderboardService, IStoreService
	{
		[InspectorCategory("Service")]
		public bool Initialized;
		[InspectorCategory("Service")]
		public bool Active;

		[InspectorCategory("Debug")]
		[ShowInInspector]
		public string ID { get; private set; }
		[InspectorCategory("Debug")]
		[ShowInInspector]
		public string Username { get; private set; }
		[InspectorCategory("Debug")]
		[ShowInInspector]
		public string DisplayName { get; private set; }
		[InspectorCategory("Debug")]
		[ShowInInspector]
		public string Session { get; private set; }
		/// <summary>
		/// Each title-data getter returns an empty string until RefreshData has filled titleData
		/// with its key.
		/// </summary>
		[InspectorCategory("Debug")]
		[ShowInInspector]
		public string MessageOfTheDay
		{
			get
			{
				if(titleData != null && titleData.ContainsKey("motd"))
					return titleData["motd"];

				return string.Empty;
			}
		}
		[InspectorCategory("Debug")]
		[ShowInInspector]
		public string LinkButtonTitle
		{
			get
			{
				if(titleData != null && titleData.ContainsKey("linkButtonTitle"))
					return titleData["linkButtonTitle"];

				return string.Empty;
			}
		}
		[InspectorCategory("Debug")]
		[ShowInInspector]
		public string LinkButtonUrl
		{
			get
			{
				if(titleData != null && titleData.ContainsKey("linkButtonUrl"))
					return titleData["linkButtonUrl"];

				return string.Empty;
			}
		}
		[InspectorCategory("Debug")]
		public Dictionary<string, string> titleData = new Dictionary<string, string>();

		[InspectorCategory("Leaderboards")]
		[ShowInInspector]
		public Dictionary<LeaderboardName, string> LeaderboardMapping { get; private set; }
		[InspectorCategory("Leaderboards")]
		public Dictionary<LeaderboardName, List<LeaderboardEntry>> topLeaderboards = new Dictionary<LeaderboardName, List<LeaderboardEntry>>();
		[InspectorCategory("Leaderboards")]
		public Dictionary<LeaderboardName, List<LeaderboardEntry>> centeredLeaderboards = new Dictionary<LeaderboardName, List<LeaderboardEntry>>();

		[InspectorCategory("Stores")]
		[ShowInInspector]
		public string DefaultCurrencyName;
		[InspectorCategory("Stores")]
		public Dictionary<string, StoreItemClass> ItemClassMapping { get; private set; }
		[InspectorCategory("Stores")]
		public int currency;
		[InspectorCategory("Stores")]
		public List<StoreItem> storeItems = new List<StoreItem>();
		[InspectorCategory("Stores")]
		public List<string> inventory = new List<string>();

		protected override void Awake()
		{
			base.Awake();
		}

		public bool IsActive()
		{
			return this.Active;
		}

		public Promise Initialize()
		{
			// Only sets the flag; the returned promise comes from PromiseFactory with a 0.5 delay
			// and no further work.
			this.Initialized = true;

			return PromiseFactory.StartNewDelayed(0.5f, null);
		}
		public Promise Login()
		{
			// One deferred carries the outcome of every path below (login, login then register, or
			// register alone), so callers get a single promise.
			var d = new Deferred();
			var promise = d.Promise;

			// Credentials count as stored only when both are non-empty; the LocalStore defaults
			// are empty strings.
			if(LocalStore.Username.Length > 0 && LocalStore.Password.Length > 0)
			{
				PlayFabWrapper.LoginWithPlayFab(LocalStore.Username, LocalStore.Password, null)
					// Login success.
					.Then(r =>
				{
					this.Active = true;
					this.Username = LocalStore.Username;
					this.DisplayName = LocalStore.DisplayName;
					this.ID = r.PlayFabId;
					this.Session = r.SessionTicket;

					SA.Analytics.Google.Manager.Client.SendEventHit("service", "login", "playfab");

					d.Resolve(r);
				})
					// Login fail: an unknown account or a wrong password registers a new one; any other
					// failure, such as a lost connection, keeps the stored account for the next login.
					.Fail(loginError =>
				{
					var error = loginError as PlayFabError;
					if (error == null || (error.Error != PlayFabErrorCode.AccountNotFound && error.Error != PlayFabErrorCode.InvalidUsernameOrPassword))
					{
						this.Active = false;
						d.Reject(loginError);
						return;
					}

					// Fresh random credentials: word, word and five digits for the name, and a
					// six-digit password.
					var username = NameGenerator.Name();
					var password = NameGenerator.Password();
					PlayFabWrapper.RegisterPlayFabUser(username, password, username, null)
						// Register success.
						.Then(r =>
					{
						this.Active = true;
						this.Username = r.Username;
						this.DisplayName = r.Username;
						this.ID = r.PlayFabId;
						this.Session = r.SessionTicket;

						// Credentials reach LocalStore only after registration succeeds, so a
						// failed attempt leaves the previous ones in place.
						LocalStore.Username = username;
						LocalStore.Password = password;
						LocalStore.DisplayName = username;
						LocalStore.Save();

						SA.Analytics.Google.Manager.Client.SendEventHit("service", "register", "playfab");
						SA.Analytics.Google.Manager.Client.SendEventHit("service", "login", "playfab");

						d.Resolve(r);
					})
						// Register fail.
						.Fail(registerError =>
					{
						this.Active = false;
						SA.Analytics.Google.Manager.Client.SendEventHit("service", "register fail", "playfab");

						d.Reject(registerError);
					});
				});
			}
			else
			{
				// No stored credentials: register directly, with the new name also used as the
				// display name.
				var username = NameGenerator.Name();
				var password = NameGenerator.Password();
				PlayFabWrapper.RegisterPlayFabUser(username, password, username, null)
					// Register success.
					.Then(r =>
				{
					this.Active = true;
					this.Username = r.Username;
					this.DisplayName = r.Username;
					this.ID = r.PlayFabId;
					this.Session = r.SessionTicket;

					LocalStore.Username = username;
					LocalStore.Password = password;
					LocalStore.DisplayName = username;
					LocalStore.Save();

					SA.Analytics.Google.Manager.Client.SendEventHit("service", "register", "playfab");
					SA.Analytics.Google.Manager.Client.SendEventHit("service", "login", "playfab");

					d.Resolve(r);
				})
					// Register fail.
					.Fail(registerError =>
				{
					SA.Analytics.Google.Manager.Client.SendEventHit("service", "register fail", "playfab");
					this.Active = false;

					d.Reject(registerError);
				});
			}

			return promise;
		}
		public Promise ChangeDisplayName(string name)
		{
			// Only the analytics event runs after success; DisplayName and LocalStore keep the old
			// name until RefreshData runs.
			return PlayFabWrapper.UpdateUserTitleDisplayName(name).Then(() =>
			SA.Analytics.Google.Manager.Client.SendEventHit("service", "change display name", "playfab"));
		}

		public Promise RefreshService()
		{
			return RefreshData();
		}
		public Promise RefreshData()
		{
			var options = new GetPlayerCombinedInfoRequestParams()
			{
				GetTitleData = true,
				GetUserAccountInfo = true
			};
			return PlayFabWrapper.GetPlayerCombinedInfo(options, null)
				.Then(info =>
			{
				// Cleared before copying, so keys removed on the server disappear here too.
				this.titleData.Clear();
				foreach(var kvp in info.InfoResultPayload.TitleData)
					this.titleData.Add(kvp.Key, kvp.Value);
				this.Username = info.InfoResultPayload.AccountInfo.Username;
				this.DisplayName = info.InfoResultPayload.AccountInfo.TitleInfo.DisplayName;
				// Server account info overwrites the locally stored username and display name.
				LocalStore.Username = this.Username;
				LocalStore.DisplayName = this.DisplayName;
				LocalStore.Save();
			});
		}

		public LeaderboardEntry GetPlayerPosition(LeaderboardName name)
		{
			if(!centeredLeaderboards.ContainsKey(name))
				return null;

			// Null when the centered board is not loaded or holds no row for the local player.
			return centeredLeaderboards[name].Find(l => l.IsLocalPlayer);
		}
		public List<LeaderboardEntry> GetTopLeaderboard(LeaderboardName name)
		{
			if(!topLeaderboards.ContainsKey(name))
				return new List<LeaderboardEntry>();

			// Returns the live list, which later refreshes clear and refill in place.
			return topLeaderboards[name];
		}
		public List<LeaderboardEntry> GetLeaderboardAroundPlayer(LeaderboardName name)
		{
			if(!centeredLeaderboards.ContainsKey(name))
				return new List<LeaderboardEntry>();

			return centeredLeaderboards[name];
		}
		public Promise SubmitScore(LeaderboardName name, int score)
		{
			if(LeaderboardMapping == null || !LeaderboardMapping.ContainsKey(name))
				return Promise.Reject(string.Empty);

			var lbName = LeaderboardMapping[name];
			var request = new List<StatisticUpdate>()
			{
				new StatisticUpdate()
				{
					StatisticName = lbName,
					Value = score,
				}
			};
			return PlayFabWrapper.UpdatePlayerStatistics(request).Then(() =>
			SA.Analytics.Google.Manager.Client.SendEventHit("service", "submit score", lbName));
		}
		public Promise RefreshLeaderboards()
		{
			var promises = new List<Promise>();
			foreach(var pair in this.LeaderboardMapping)
			{
				var key = pair.Key;
				// Two requests per mapped leaderboard, the top ten from position 0 and ten rows
				// around the player, are all awaited together by Promise.All.
				var topPromise = PlayFabWrapper.GetLeaderboard(pair.Value, 0, 10)
					.Then(r =>
				{
					// Lists are created on first use and then cleared and refilled, so references
					// handed out earlier see the new rows.
					if(!this.topLeaderboards.ContainsKey(key))
						this.topLeaderboards.Add(key, new List<LeaderboardEntry>());
					this.topLeaderboards[key].Clear();

					foreach(var entry in r.Leaderboard)
					{
						// The local player is recognized by comparing PlayFabId with the ID saved
						// at login.
						var l = new LeaderboardEntry(entry.Position, entry.DisplayName, entry.StatValue, entry.PlayFabId == this.ID);
						this.topLeaderboards[key].Add(l);
					}
				});
				promises.Add(topPromise);

				var playerPromise = PlayFabWrapper.GetLeaderboardAroundPlayer(pair.Value, 10)
					.Then(r =>
				{
					if(!this.centeredLeaderboards.ContainsKey(key))
						this.centeredLeaderboards.Add(key, new List<LeaderboardEntry>());
					this.centeredLeaderboards[key].Clear();

					foreach(var entry in r.Leaderboard)
					{
						var l = new LeaderboardEntry(entry.Position, entry.DisplayName, entry.StatValue, entry.PlayFabId == this.ID);
						this.centeredLeaderboards[key].Add(l);
					}
				});
				promises.Add(playerPromise);
			}

			return Promise.All(promises.ToArray());
		}

		public Promise RefreshStores()
		{
			var promises = new List<Promise>();

			var options = new GetPlayerCombinedInfoRequestParams()
			{
				GetUserVirtualCurrency = true,
				GetUserInventory = true,
			};
			// Wallet and inventory come from one combined request while the catalog loads in
			// parallel.
			var inventoryPromise = PlayFabWrapper.GetPlayerCombinedInfo(options, null)
				.Then(info =>
			{
				// Reset first, so a missing DefaultCurrencyName entry leaves zero rather than a
				// stale balance.
				this.currency = 0;
				if(info.InfoResultPayload.UserVirtualCurrency.ContainsKey(DefaultCurrencyName))
				{
					this.currency = info.InfoResultPayload.UserVirtualCurrency[DefaultCurrencyName];
				}

				this.inventory.Clear();
				foreach(var item in info.InfoResultPayload.UserInventory)
				{
					// Each owned instance adds its item ID, so an item held twice appears twice.
					this.inventory.Add(item.ItemId);
				}

				LocalStore.Inventory = this.inventory;
				LocalStore.Save();
			});

			promises.Add(inventoryPromise);

			var storePromise = PlayFabWrapper.GetCatalogItems()
				.Then(catalog =>
			{
				this.storeItems.Clear();
				foreach(var item in catalog.Catalog)
				{
					var storeItem = new StoreItem();
					storeItem.ID = item.ItemId;
					storeItem.Class = StoreItemClass.None;
					// A null or unmapped item class stays StoreItemClass.None.
					if(item.ItemClass != null && ItemClassMapping.ContainsKey(item.ItemClass))
						storeItem.Class = ItemClassMapping[item.ItemClass];

					storeItem.Name = item.DisplayName;
					storeItem.Description = item.Description;

					storeItem.VirtualCurrencyPrice = 0;
					if(item.VirtualCurrencyPrices.ContainsKey(DefaultCurrencyName))
						storeItem.VirtualCurrencyPrice = (int)item.VirtualCurrencyPrices[DefaultCurrencyName];

					storeItem.RealCurrencyPrice = 0;
					// RealCurrencyPrice is read from the same VirtualCurrencyPrices table under
					// the RM key, and stays zero if that key is absent.
					if(item.VirtualCurrencyPrices.ContainsKey("RM"))
						storeItem.RealCurrencyPrice = (int)item.VirtualCurrencyPrices["RM"];

					this.storeItems.Add(storeItem);
				}
			});
			promises.Add(storePromise);

			return Promise.All(promises.ToArray());
		}

		public int GetCurrency()
		{
			return this.currency;
		}

		public List<StoreItem> GetStoreItems()
		{
			return this.storeItems;
		}

		public List<string> GetInventory()
		{
			return this.inventory;
		}

		public Promise AddCoins(int amount)
		{
			// Unlike PurchaseItem, this does not refresh, so GetCurrency shows the old balance
			// until RefreshStores runs.
			return PlayFabWrapper.AddUserVirtualCurrency(DefaultCurrencyName, amount);
		}
		public Promise PurchaseItem(StoreItem item)
		{
			// Once the purchase resolves, RefreshStores reloads the balance, inventory and
			// catalog.
			return PlayFabWrapper.PurchaseItem(item.ID, DefaultCurrencyName, item.VirtualCurrencyPrice, null, null, null)
				.Then(r => this.RefreshStores());
		}
	}
}
