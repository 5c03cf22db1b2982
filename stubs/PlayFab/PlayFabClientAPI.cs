// Stand-in for the PlayFab game server: a plain in-process server. Accounts, title data, statistics
// and leaderboards, virtual currency, a catalog, inventories and purchases live in PlayFab.json in the
// data folder, as a server keeps its data. Each call answers on a later frame, through its success or
// its error callback; a call for data the server doesn't hold (friends, characters, shared groups,
// cloud script) answers with an error. The host sets the title data, the catalog and how each
// statistic takes a new value (PlayFabServer).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using PlayFab.ClientModels;
using UnityEngine;

namespace PlayFab
{
    /// <summary>
    /// Only nine codes are here; the SDK's enum holds many more, each with the number the service
    /// sends.
    /// </summary>
    public enum PlayFabErrorCode
    {
        NotAuthenticated, AccountNotFound, InvalidUsernameOrPassword, UsernameNotAvailable,
        InvalidParams, ItemNotFound, WrongPrice, InsufficientFunds, ServiceUnavailable
    }

    /// <summary>How a statistic takes a new value: replaces it, keeps the higher, or adds to it.</summary>
    public enum StatisticAggregationMethod { Last, Max, Sum }

    /// <summary>
    /// The SDK's error also carries the HTTP status and per-field error details; this one has only
    /// the code and the message.
    /// </summary>
    public class PlayFabError
    {
        public PlayFabErrorCode Error;
        public string ErrorMessage;
        public override string ToString() { return Error + ": " + ErrorMessage; }
    }

    /// <summary>Host-facing: the title's own data, which a real title sets on the server.</summary>
    public static class PlayFabServer
    {
        internal class Account
        {
            public string PlayFabId, Username, Password, DisplayName;
            public List<string> LinkedIds = new List<string>();
            public Dictionary<string, int> Currency = new Dictionary<string, int>();
            public List<ItemInstance> Inventory = new List<ItemInstance>();
            public Dictionary<string, int> Statistics = new Dictionary<string, int>();
            public Dictionary<string, string> Data = new Dictionary<string, string>();
        }

        internal class Store
        {
            public List<Account> Accounts = new List<Account>();
            public Dictionary<string, string> TitleData = new Dictionary<string, string>();
            public List<CatalogItem> Catalog = new List<CatalogItem>();
            public Dictionary<string, StatisticAggregationMethod> Aggregation = new Dictionary<string, StatisticAggregationMethod>();
        }

        class Http : MonoBehaviour
        {
            void Update()
            {
                var due = calls.ToArray();
                calls.Clear();
                foreach (var call in due) call();
            }
        }

        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        static readonly List<Action> calls = new List<Action>();
        static Store store;
        static Http http;
        internal static Account player;

        static PlayFabServer()
        {
            Engine.Resetting += () => { store = null; player = null; calls.Clear(); };
        }

        /// <summary>
        /// Accounts and their data live in this one file on the device, where the service keeps
        /// them on its own servers.
        /// </summary>
        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayFab.json"); } }

        internal static Store Data
        {
            get
            {
                if (store == null)
                    store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath), options) : new Store();
                return store;
            }
        }

        internal static void Save() { File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, options)); }

        public static void SetTitleData(string key, string value) { Data.TitleData[key] = value; Save(); }

        public static void SetCatalog(IEnumerable<CatalogItem> items) { Data.Catalog = items.ToList(); Save(); }

        public static void SetStatisticAggregation(string statistic, StatisticAggregationMethod method) { Data.Aggregation[statistic] = method; Save(); }

        /// <summary>Stores a new value of the player's statistic as the title sets it to combine.</summary>
        internal static void UpdateStatistic(Account a, string statistic, int value)
        {
            StatisticAggregationMethod method;
            int stored;
            if (Data.Aggregation.TryGetValue(statistic, out method) && a.Statistics.TryGetValue(statistic, out stored))
                value = method == StatisticAggregationMethod.Max ? Math.Max(stored, value) : method == StatisticAggregationMethod.Sum ? stored + value : value;
            a.Statistics[statistic] = value;
        }

        /// <summary>Runs the call on the next frame: its result goes to ok, or its failure to error.</summary>
        internal static void Queue<TResult>(Action<TResult> ok, Action<PlayFabError> error, Func<TResult> work)
        {
            // The SDK sends each request over the network and answers when the reply arrives; here
            // the work runs in-process on the next Update of this hidden object, and the file is
            // rewritten after each call that succeeds.
            if (http == null)
            {
                var go = new GameObject("PlayFabHttp") { hideFlags = HideFlags.HideAndDontSave };
                UnityEngine.Object.DontDestroyOnLoad(go);
                http = go.AddComponent<Http>();
            }
            calls.Add(() =>
            {
                TResult result;
                try { result = work(); }
                catch (Failure f)
                {
                    if (error != null) error(f.Error);
                    return;
                }
                Save();
                if (ok != null) ok(result);
            });
        }

        internal class Failure : Exception
        {
            public readonly PlayFabError Error;
            public Failure(PlayFabErrorCode code, string message) : base(message) { Error = new PlayFabError { Error = code, ErrorMessage = message }; }
        }

        internal static Account Player
        {
            get
            {
                if (player == null) throw new Failure(PlayFabErrorCode.NotAuthenticated, "Must be logged in to call this method");
                return player;
            }
        }

        internal static Account Find(string playFabId)
        {
            if (playFabId == null) return Player;
            var account = Data.Accounts.Find(a => a.PlayFabId == playFabId);
            if (account == null) throw new Failure(PlayFabErrorCode.AccountNotFound, "Account not found");
            return account;
        }

        internal static Account Create(string username, string password, string displayName)
        {
            var account = new Account { PlayFabId = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant(), Username = username, Password = password, DisplayName = displayName };
            Data.Accounts.Add(account);
            return account;
        }

        internal static string Session(Account account)
        {
            player = account;
            return account.PlayFabId + "-" + Guid.NewGuid().ToString("N");
        }

        internal static UserAccountInfo Info(Account a)
        {
            return new UserAccountInfo { PlayFabId = a.PlayFabId, Username = a.Username, TitleInfo = new UserTitleInfo { DisplayName = a.DisplayName } };
        }

        internal static GetPlayerCombinedInfoResultPayload Payload(Account a, GetPlayerCombinedInfoRequestParams p)
        {
            if (p == null) return null;
            return new GetPlayerCombinedInfoResultPayload
            {
                AccountInfo = p.GetUserAccountInfo ? Info(a) : null,
                TitleData = p.GetTitleData ? new Dictionary<string, string>(Data.TitleData) : null,
                UserVirtualCurrency = p.GetUserVirtualCurrency ? new Dictionary<string, int>(a.Currency) : null,
                UserInventory = p.GetUserInventory ? a.Inventory.ToList() : null,
                PlayerStatistics = p.GetPlayerStatistics ? a.Statistics.Select(s => new StatisticValue { StatisticName = s.Key, Value = s.Value }).ToList() : null
            };
        }

        /// <summary>Players with the statistic, highest value first, positions from 0.</summary>
        internal static List<PlayerLeaderboardEntry> Board(string statistic)
        {
            return Data.Accounts.Where(a => a.Statistics.ContainsKey(statistic))
                .OrderByDescending(a => a.Statistics[statistic])
                .Select((a, i) => new PlayerLeaderboardEntry { PlayFabId = a.PlayFabId, DisplayName = a.DisplayName, StatValue = a.Statistics[statistic], Position = i })
                .ToList();
        }

        internal static LoginResult LinkedLogin(string id, bool? create, GetPlayerCombinedInfoRequestParams info)
        {
            if (string.IsNullOrEmpty(id)) throw new Failure(PlayFabErrorCode.InvalidParams, "The id is required");
            var account = Data.Accounts.Find(a => a.LinkedIds.Contains(id));
            bool created = false;
            if (account == null)
            {
                if (create != true) throw new Failure(PlayFabErrorCode.AccountNotFound, "User not found");
                account = Create(null, null, null);
                account.LinkedIds.Add(id);
                created = true;
            }
            return new LoginResult { PlayFabId = account.PlayFabId, SessionTicket = Session(account), NewlyCreated = created, InfoResultPayload = Payload(account, info) };
        }

        internal static T NoData<T>(string what)
        {
            throw new Failure(PlayFabErrorCode.ServiceUnavailable, "This server holds no " + what);
        }
    }

    public static class PlayFabClientAPI
    {
        static PlayFabServer.Failure Fail(PlayFabErrorCode code, string message) { return new PlayFabServer.Failure(code, message); }

        public static void GetAccountInfo(GetAccountInfoRequest request, Action<GetAccountInfoResult> ok, Action<PlayFabError> error)
        {
            PlayFabServer.Queue(ok, error, () => new GetAccountInfoResult { AccountInfo = PlayFabServer.Info(PlayFabServer.Find(request.PlayFabId)) });
        }

        public static void LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request, Action<LoginResult> ok, Action<PlayFabError> error)
        {
            PlayFabServer.Queue(ok, error, () => PlayFabServer.LinkedLogin("android:" + request.AndroidDeviceId, request.CreateAccount, null));
        }

        public static void LoginWithIOSDeviceID(LoginWithIOSDeviceIDRequest request, Action<LoginResult> ok, Action<PlayFabError> error)
        {
            PlayFabServer.Queue(ok, error, () => PlayFabServer.LinkedLogin("ios:" + request.DeviceId, request.CreateAccount, null));
        }

        public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> ok, Action<PlayFabError> error)
        {
            PlayFabServer.Queue(ok, error, () => PlayFabServer.LinkedLogin("custom:" + request.CustomId, request.CreateAccount, request.InfoRequestParameters));
        }

        /// <summary>Usernames are unique, 3 to 20 letters or digits; passwords 6 to 100 characters.</summary>
        public static void RegisterPlayFabUser(RegisterPlayFabUserRequest request, Action<RegisterPlayFabUserResult> ok, Action<PlayFabError> error)
        {
            PlayFabServer.Queue(ok, error, () =>
            {
                var name = request.Username ?? string.Empty;
                if (name.Length < 3 || name.Length > 20 || !name.All(char.IsLetterOrDigit))
                    throw Fail(PlayFabErrorCode.InvalidParams, "Invalid username");
                if (request.Password == null || request.Password.Length < 6 || request.Password.Length > 100)
                    throw Fail(PlayFabErrorCode.InvalidParams, "Invalid password");
                if (PlayFabServer.Data.Accounts.Exists(a => string.Equals(a.Username, name, StringComparison.OrdinalIgnoreCase)))
                    throw Fail(PlayFabErrorCode.UsernameNotAvailable, "Username not available");
                var account = PlayFabServer.Create(name, request.Password, request.DisplayName);
                return new RegisterPlayFabUserResult { PlayFabId = account.PlayFabId, SessionTicket = PlayFabServer.Session(account), Username = name };
            });
        }

        public static void LoginWithPlayFab(LoginWithPlayFabRequest request, Action<LoginResult> ok, Action<PlayFabError> error)
        {
            PlayFabServer.Queue(ok, error, () =>
            {
                var account = PlayFabServer.Data.Accounts.Find(a => a.Username != null && string.Equals(a.Username, request.Username, StringComparison.OrdinalIgnoreCase));
                if (account == null) throw Fail(PlayFabErrorCode.AccountNotFound, "User not found");
                if (account.Password != request.Password) throw Fail(PlayFabErrorCode.InvalidUsernameOrPassword, "Invalid username or password");
                return new LoginResult { PlayFabId = account.PlayFabId, SessionTicket = PlayFabServer.Session(account), InfoResultPayload = PlayFabServer.Payload(account, request.InfoRequestParameters) };
            });
        }

        public static void GetPlayerCombinedInfo(GetPlayerCombinedInfoRequest request, Action<GetPlayerCombinedInfoResult> ok, Action<PlayFabError> error)
        {
            PlayFabServer.Queue(ok, error, () =>
            {
                var account = PlayFabServer.Find(request.PlayFabId);
                return new GetPlayerCombinedInfoResult { PlayFabId = account.PlayFabId, InfoResultPayload = PlayFabServer.Payload(account, request.InfoRequestParameters ?? new GetPlayerCombinedInfoRequestParams()) };
            });
        }

        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> ok, Action<PlayFabError> error)
        {
            // Every key of any player comes back here, with no permission set; the service shows
            // another player's private keys only to their owner.
            PlayFabServer.Queue(ok, error, () => new GetUserDataResult
            {
                Data = PlayFabServer.Find(request.PlayFabId).Data.Where(d => request.Keys == null || request.Keys.Contains(d.Key))
                    .ToDictionary(d => d.Key, d => new UserDataRecord { Value = d.Value })
            });
        }

        public static void GetUserReadOnlyData(GetUserDataRequest request, Action<GetUserDataResult> ok, Action<PlayFabError> error)
        {
            // The service returns the keys the title's server has set; here this always fails with
            // ServiceUnavailable.
            PlayFabServer.Queue(ok, error, () => PlayFabServer.NoData<GetUserDataResult>("read-only user data"));
        }

        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> ok, Action<PlayFabError> error)
        {
            // request.Permission is ignored here; the service stores each key with its permission.
            PlayFabServer.Queue(ok, error, () =>
            {
                var data = PlayFabServer.Player.Data;
                foreach (var pair in request.Data ?? new Dictionary<string, string>())
                {
                    if (pair.Value == null) data.Remove(pair.Key);
                    else data[pair.Key] = pair.Value;
                }
                return new UpdateUserDataResult();
            });
        }

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> ok, Action<PlayFabError> error)
        {
            PlayFabServer.Queue(ok, error, () =>
            {
                var name = request.DisplayName ?? string.Empty;
                if (name.Length < 3 || name.Length > 25) throw Fail(PlayFabErrorCode.InvalidParams, "Display names are 3 to 25 characters");
                PlayFabServer.Player.DisplayName = name;
                return new UpdateUserTitleDisplayNameResult { DisplayName = name };
            });
        }

        public static void GetUserInventory(GetUserInventoryRequest request, Action<GetUserInventoryResult> ok, Action<PlayFabError> error)
        {
            PlayFabServer.Queue(ok, error, () => new GetUserInventoryResult { Inventory = PlayFabServer.Player.Inventory.ToList(), VirtualCurrency = new Dictionary<string, int>(PlayFabServer.Player.Currency) });
        }

        public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> ok, Action<PlayFabError> error)
        {
            PlayFabServer.Queue(ok, error, () =>
            {
                var player = PlayFabServer.Player;
                return new GetLeaderboardResult { Leaderboard = PlayFabServer.Board(request.StatisticName).Skip(request.StartPosition).Take(request.MaxResultsCount ?? 10).ToList() };
            });
        }

        /// <summary>The window of entries around the player, the player as near its middle as the board allows.</summary>
        public static void GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest request, Action<GetLeaderboardAroundPlayerResult> ok, Action<PlayFabError> error)
        {
            PlayFabServer.Queue(ok, error, () =>
            {
                var player = PlayFabServer.Player;
                var board = PlayFabServer.Board(request.StatisticName);
                int count = request.MaxResultsCount ?? 10;
                int index = Math.Max(0, board.FindIndex(e => e.PlayFabId == player.PlayFabId));
                int start = Math.Max(0, Math.Min(index - count / 2, board.Count - count));
                return new GetLeaderboardAroundPlayerResult { Leaderboard = board.Skip(start).Take(count).ToList() };
            });
        }

        public static void GetPlayerStatistics(GetPlayerStatisticsRequest request, Action<GetPlayerStatisticsResult> ok, Action<PlayFabError> error)
        {
            PlayFabServer.Queue(ok, error, () => new GetPlayerStatisticsResult
            {
                Statistics = PlayFabServer.Player.Statistics.Where(s => request.StatisticNames == null || request.StatisticNames.Contains(s.Key))
                    .Select(s => new StatisticValue { StatisticName = s.Key, Value = s.Value }).ToList()
            });
        }

        public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> ok, Action<PlayFabError> error)
        {
            PlayFabServer.Queue(ok, error, () =>
            {
                if (request.Statistics == null || request.Statistics.Count == 0) throw Fail(PlayFabErrorCode.InvalidParams, "No statistics");
                foreach (var update in request.Statistics) PlayFabServer.UpdateStatistic(PlayFabServer.Player, update.StatisticName, update.Value);
                return new UpdatePlayerStatisticsResult();
            });
        }

        public static void GetTitleData(GetTitleDataRequest request, Action<GetTitleDataResult> ok, Action<PlayFabError> error)
        {
            PlayFabServer.Queue(ok, error, () => new GetTitleDataResult
            {
                Data = PlayFabServer.Data.TitleData.Where(d => request.Keys == null || request.Keys.Contains(d.Key)).ToDictionary(d => d.Key, d => d.Value)
            });
        }

        public static void GetCatalogItems(GetCatalogItemsRequest request, Action<GetCatalogItemsResult> ok, Action<PlayFabError> error)
        {
            PlayFabServer.Queue(ok, error, () =>
            {
                var player = PlayFabServer.Player;
                return new GetCatalogItemsResult { Catalog = PlayFabServer.Data.Catalog.ToList() };
            });
        }

        public static void AddUserVirtualCurrency(AddUserVirtualCurrencyRequest request, Action<ModifyUserVirtualCurrencyResult> ok, Action<PlayFabError> error)
        {
            PlayFabServer.Queue(ok, error, () =>
            {
                var player = PlayFabServer.Player;
                if (string.IsNullOrEmpty(request.VirtualCurrency) || request.Amount < 0) throw Fail(PlayFabErrorCode.InvalidParams, "Invalid currency or amount");
                int balance;
                player.Currency.TryGetValue(request.VirtualCurrency, out balance);
                player.Currency[request.VirtualCurrency] = balance + request.Amount;
                return new ModifyUserVirtualCurrencyResult { PlayFabId = player.PlayFabId, VirtualCurrency = request.VirtualCurrency, BalanceChange = request.Amount, Balance = balance + request.Amount };
            });
        }

        /// <summary>The price must be the catalog's price in that currency, and the player must have it.</summary>
        public static void PurchaseItem(PurchaseItemRequest request, Action<PurchaseItemResult> ok, Action<PlayFabError> error)
        {
            // CatalogVersion, StoreId and CharacterId are ignored here; the service looks the item
            // up in the given catalog version and takes the named store's own price.
            PlayFabServer.Queue(ok, error, () =>
            {
                var player = PlayFabServer.Player;
                var item = PlayFabServer.Data.Catalog.Find(c => c.ItemId == request.ItemId);
                if (item == null) throw Fail(PlayFabErrorCode.ItemNotFound, "Item not found");
                uint price;
                if (request.VirtualCurrency == null || !item.VirtualCurrencyPrices.TryGetValue(request.VirtualCurrency, out price) || price != request.Price)
                    throw Fail(PlayFabErrorCode.WrongPrice, "The price does not match the catalog");
                int balance;
                player.Currency.TryGetValue(request.VirtualCurrency, out balance);
                if (balance < price) throw Fail(PlayFabErrorCode.InsufficientFunds, "Insufficient funds");
                player.Currency[request.VirtualCurrency] = balance - (int)price;
                var instance = new ItemInstance { ItemId = item.ItemId, ItemInstanceId = Guid.NewGuid().ToString("N"), ItemClass = item.ItemClass, DisplayName = item.DisplayName };
                player.Inventory.Add(instance);
                return new PurchaseItemResult { Items = new List<ItemInstance> { instance } };
            });
        }

        /// <summary>
        /// Unlike the service, each call from here to the end never reaches its success callback:
        /// it fails with ServiceUnavailable on the next frame.
        /// </summary>
        public static void GetFriendsList(GetFriendsListRequest request, Action<GetFriendsListResult> ok, Action<PlayFabError> error) { PlayFabServer.Queue(ok, error, () => PlayFabServer.NoData<GetFriendsListResult>("friends")); }
        public static void AddFriend(AddFriendRequest request, Action<AddFriendResult> ok, Action<PlayFabError> error) { PlayFabServer.Queue(ok, error, () => PlayFabServer.NoData<AddFriendResult>("friends")); }
        public static void RemoveFriend(RemoveFriendRequest request, Action<RemoveFriendResult> ok, Action<PlayFabError> error) { PlayFabServer.Queue(ok, error, () => PlayFabServer.NoData<RemoveFriendResult>("friends")); }
        public static void GetAllUsersCharacters(ListUsersCharactersRequest request, Action<ListUsersCharactersResult> ok, Action<PlayFabError> error) { PlayFabServer.Queue(ok, error, () => PlayFabServer.NoData<ListUsersCharactersResult>("characters")); }
        public static void GetCharacterData(GetCharacterDataRequest request, Action<GetCharacterDataResult> ok, Action<PlayFabError> error) { PlayFabServer.Queue(ok, error, () => PlayFabServer.NoData<GetCharacterDataResult>("characters")); }
        public static void GetCharacterReadOnlyData(GetCharacterDataRequest request, Action<GetCharacterDataResult> ok, Action<PlayFabError> error) { PlayFabServer.Queue(ok, error, () => PlayFabServer.NoData<GetCharacterDataResult>("characters")); }
        public static void UpdateCharacterData(UpdateCharacterDataRequest request, Action<UpdateCharacterDataResult> ok, Action<PlayFabError> error) { PlayFabServer.Queue(ok, error, () => PlayFabServer.NoData<UpdateCharacterDataResult>("characters")); }
        public static void GetCharacterInventory(GetCharacterInventoryRequest request, Action<GetCharacterInventoryResult> ok, Action<PlayFabError> error) { PlayFabServer.Queue(ok, error, () => PlayFabServer.NoData<GetCharacterInventoryResult>("characters")); }
        public static void GetCharacterLeaderboard(GetCharacterLeaderboardRequest request, Action<GetCharacterLeaderboardResult> ok, Action<PlayFabError> error) { PlayFabServer.Queue(ok, error, () => PlayFabServer.NoData<GetCharacterLeaderboardResult>("characters")); }
        public static void GetLeaderboardAroundCharacter(GetLeaderboardAroundCharacterRequest request, Action<GetLeaderboardAroundCharacterResult> ok, Action<PlayFabError> error) { PlayFabServer.Queue(ok, error, () => PlayFabServer.NoData<GetLeaderboardAroundCharacterResult>("characters")); }
        public static void CreateSharedGroup(CreateSharedGroupRequest request, Action<CreateSharedGroupResult> ok, Action<PlayFabError> error) { PlayFabServer.Queue(ok, error, () => PlayFabServer.NoData<CreateSharedGroupResult>("shared groups")); }
        public static void GetSharedGroupData(GetSharedGroupDataRequest request, Action<GetSharedGroupDataResult> ok, Action<PlayFabError> error) { PlayFabServer.Queue(ok, error, () => PlayFabServer.NoData<GetSharedGroupDataResult>("shared groups")); }
        public static void GetCloudScriptUrl(GetCloudScriptUrlRequest request, Action<GetCloudScriptUrlResult> ok, Action<PlayFabError> error) { PlayFabServer.Queue(ok, error, () => PlayFabServer.NoData<GetCloudScriptUrlResult>("cloud script")); }
        public static void RunCloudScript(RunCloudScriptRequest request, Action<RunCloudScriptResult> ok, Action<PlayFabError> error) { PlayFabServer.Queue(ok, error, () => PlayFabServer.NoData<RunCloudScriptResult>("cloud script")); }
    }
}
