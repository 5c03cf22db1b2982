// Stand-in for the PlayFab game server: the request and result models that the game's PlayFab code uses.
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    /// <summary>
    /// The SDK's model classes carry more fields than these; only the fields named here are kept.
    /// </summary>
    public enum UserDataPermission { Private, Public }

    /// <summary>
    /// The SDK's parameter set has more flags and key lists, such as for user data and the
    /// character list; only these five flags are here.
    /// </summary>
    public class GetPlayerCombinedInfoRequestParams
    {
        public bool GetUserAccountInfo, GetTitleData, GetUserVirtualCurrency, GetUserInventory, GetPlayerStatistics;
    }

    public class UserTitleInfo { public string DisplayName; }

    public class UserAccountInfo
    {
        public string PlayFabId, Username;
        public UserTitleInfo TitleInfo;
    }

    /// <summary>
    /// The SDK's item instance carries more, such as its purchase date, remaining uses and custom
    /// data; only these four strings are kept here.
    /// </summary>
    public class ItemInstance { public string ItemId, ItemInstanceId, ItemClass, DisplayName; }

    public class CatalogItem
    {
        public string ItemId, ItemClass, DisplayName, Description;
        public Dictionary<string, uint> VirtualCurrencyPrices = new Dictionary<string, uint>();
    }

    /// <summary>
    /// Unlike the SDK's statistic value, this one has no version.
    /// </summary>
    public class StatisticValue { public string StatisticName; public int Value; }
    public class StatisticUpdate { public string StatisticName; public int Value; }
    public class StatisticNameVersion { public string StatisticName; public uint Version; }
    /// <summary>
    /// The SDK's record also holds the time of its last update; this one has none.
    /// </summary>
    public class UserDataRecord { public string Value; public UserDataPermission? Permission; }

    public class PlayerLeaderboardEntry
    {
        public string PlayFabId, DisplayName;
        public int StatValue, Position;
    }

    public class GetPlayerCombinedInfoResultPayload
    {
        public UserAccountInfo AccountInfo;
        public Dictionary<string, string> TitleData;
        public Dictionary<string, int> UserVirtualCurrency;
        public List<ItemInstance> UserInventory;
        public List<StatisticValue> PlayerStatistics;
    }

    public class GetAccountInfoRequest { public string PlayFabId; }
    public class GetAccountInfoResult { public UserAccountInfo AccountInfo; }

    /// <summary>
    /// The SDK's login result carries more, such as the last login time and the player's settings.
    /// </summary>
    public class LoginResult
    {
        public string PlayFabId, SessionTicket;
        public bool NewlyCreated;
        public GetPlayerCombinedInfoResultPayload InfoResultPayload;
    }

    public class LoginWithAndroidDeviceIDRequest { public string AndroidDevice, AndroidDeviceId, OS; public bool? CreateAccount; }
    public class LoginWithIOSDeviceIDRequest { public string DeviceModel, DeviceId, OS; public bool? CreateAccount; }
    public class LoginWithCustomIDRequest { public string CustomId; public bool? CreateAccount; public GetPlayerCombinedInfoRequestParams InfoRequestParameters; }
    public class LoginWithPlayFabRequest { public string Username, Password; public GetPlayerCombinedInfoRequestParams InfoRequestParameters; }

    public class RegisterPlayFabUserRequest { public string Username, Password, DisplayName, Email; public bool? RequireBothUsernameAndEmail; }
    public class RegisterPlayFabUserResult { public string PlayFabId, SessionTicket, Username; }

    public class GetPlayerCombinedInfoRequest { public string PlayFabId; public GetPlayerCombinedInfoRequestParams InfoRequestParameters; }
    public class GetPlayerCombinedInfoResult { public string PlayFabId; public GetPlayerCombinedInfoResultPayload InfoResultPayload; }

    public class GetUserDataRequest { public List<string> Keys; public string PlayFabId; }
    public class GetUserDataResult { public Dictionary<string, UserDataRecord> Data; }
    public class UpdateUserDataRequest { public Dictionary<string, string> Data; public UserDataPermission? Permission; }
    public class UpdateUserDataResult { }

    public class UpdateUserTitleDisplayNameRequest { public string DisplayName; }
    public class UpdateUserTitleDisplayNameResult { public string DisplayName; }

    public class GetUserInventoryRequest { }
    public class GetUserInventoryResult { public List<ItemInstance> Inventory; public Dictionary<string, int> VirtualCurrency; }

    public class GetLeaderboardRequest { public string StatisticName; public int StartPosition; public int? MaxResultsCount; }
    public class GetLeaderboardResult { public List<PlayerLeaderboardEntry> Leaderboard; }
    public class GetLeaderboardAroundPlayerRequest { public string StatisticName; public int? MaxResultsCount; }
    public class GetLeaderboardAroundPlayerResult { public List<PlayerLeaderboardEntry> Leaderboard; }

    public class GetPlayerStatisticsRequest { public List<string> StatisticNames; public List<StatisticNameVersion> StatisticNameVersions; }
    public class GetPlayerStatisticsResult { public List<StatisticValue> Statistics; }
    public class UpdatePlayerStatisticsRequest { public List<StatisticUpdate> Statistics; }
    public class UpdatePlayerStatisticsResult { }

    public class GetFriendsListRequest { public bool? IncludeFacebookFriends, IncludeSteamFriends; }
    public class GetFriendsListResult { }
    public class AddFriendRequest { public string FriendPlayFabId; }
    public class AddFriendResult { }
    public class RemoveFriendRequest { public string FriendPlayFabId; }
    public class RemoveFriendResult { }

    public class ListUsersCharactersRequest { public string PlayFabId; }
    public class ListUsersCharactersResult { }
    public class GetCharacterDataRequest { public string PlayFabId, CharacterId; }
    public class GetCharacterDataResult { }
    public class UpdateCharacterDataRequest { public string CharacterId; }
    public class UpdateCharacterDataResult { }
    public class GetCharacterInventoryRequest { public string CharacterId, CatalogVersion; }
    public class GetCharacterInventoryResult { }
    public class GetCharacterLeaderboardRequest { public string StatisticName, CharacterType; public int StartPosition; public int? MaxResultsCount; }
    public class GetCharacterLeaderboardResult { }
    public class GetLeaderboardAroundCharacterRequest { public string StatisticName, CharacterId, CharacterType; public int? MaxResultsCount; }
    public class GetLeaderboardAroundCharacterResult { }

    public class GetTitleDataRequest { public List<string> Keys; }
    public class GetTitleDataResult { public Dictionary<string, string> Data; }

    public class GetCatalogItemsRequest { public string CatalogVersion; }
    public class GetCatalogItemsResult { public List<CatalogItem> Catalog; }

    public class CreateSharedGroupRequest { public string SharedGroupId; }
    public class CreateSharedGroupResult { }
    public class GetSharedGroupDataRequest { public string SharedGroupId; public bool? GetMembers; public List<string> Keys; }
    public class GetSharedGroupDataResult { }

    public class AddUserVirtualCurrencyRequest { public string VirtualCurrency; public int Amount; }
    public class ModifyUserVirtualCurrencyResult { public string PlayFabId, VirtualCurrency; public int BalanceChange, Balance; }

    public class PurchaseItemRequest { public string ItemId, VirtualCurrency, CatalogVersion, StoreId, CharacterId; public int Price; }
    public class PurchaseItemResult { public List<ItemInstance> Items; }

    public class GetCloudScriptUrlRequest { public int? Version; public bool? Testing; }
    public class GetCloudScriptUrlResult { }
    public class RunCloudScriptRequest { public string ActionId, ParamsEncoded; public object Params; }
    public class RunCloudScriptResult { }
}
