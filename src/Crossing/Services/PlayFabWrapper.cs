/*
 * Wraps the callback-based PlayFabClientAPI calls so that callers get a Promise from the
 * cydarel.Promises library instead of passing success and error handlers. Most methods come in
 * pairs: a convenience overload builds a request object from plain arguments and hands it to the
 * overload that takes a request, and that overload does the actual wrapping. The wrapping creates
 * a Deferred, passes the request to the matching PlayFabClientAPI method with one lambda that
 * resolves the Deferred and one that rejects it, and returns the Deferred's promise at once,
 * before the service has answered. The class keeps no state of its own, so calls are independent,
 * and any session or login state lives inside the PlayFab SDK.
 */
using System;
using System.Collections.Generic;
using cydarel.Promises;
using PlayFab;
using PlayFab.ClientModels;

namespace Crossing.Services
{
	/// <summary>
	/// Holds only static methods and is never instantiated by its own code. Each service call
	/// either resolves its promise with the SDK result object or rejects it with the SDK error
	/// object, both unchanged.
	/// </summary>
	public class PlayFabWrapper
	{
		#region AccountInfo

		/// <summary>
		/// Shows the pattern used by every request-taking overload below: the promise comes back
		/// pending, and it settles only when the SDK calls one of the two lambdas.
		/// </summary>
		public static Promise<GetAccountInfoResult> GetAccountInfo(GetAccountInfoRequest request)
		{
			// The Deferred is created before the SDK call so that both lambdas can capture it; the
			// success lambda settles it with the result and the error lambda with the error.
			var deferred = new Deferred<GetAccountInfoResult>();
			
			PlayFabClientAPI.GetAccountInfo(
				request,
				r => deferred.Resolve (r),
				e => deferred.Reject (e)
			);

			// At this point the request has only been handed to the SDK, so callers must chain on
			// the promise rather than expect a result here.
			return deferred.Promise;
		}

		/// <summary>
		/// Sends a request with no fields set, so it names no player; compare the overload below
		/// that fills PlayFabId.
		/// </summary>
		public static Promise<GetAccountInfoResult> GetAccountInfo()
		{
			return GetAccountInfo (
				new GetAccountInfoRequest 
				{
				}
			);
		}

		/// <summary>
		/// A null playFabId builds the same request as the parameterless overload, because the
		/// field is simply left null.
		/// </summary>
		public static Promise<GetAccountInfoResult> GetAccountInfo(string playFabId)
		{
			return GetAccountInfo (
				new GetAccountInfoRequest 
				{
					PlayFabId = playFabId
				}
			);
		}

		#endregion

		#region Login

		/// <summary>
		/// Returns a LoginResult promise for an Android device login; the request is forwarded
		/// unchanged.
		/// </summary>
		public static Promise<LoginResult> LoginWithAndroidDeviceID(LoginWithAndroidDeviceIDRequest request)
		{
			var deferred = new Deferred<LoginResult>();

			PlayFabClientAPI.LoginWithAndroidDeviceID(
				request,
				r => deferred.Resolve (r),
				e => deferred.Reject (e)
			);

			return deferred.Promise;
		}

		/// <summary>
		/// Fills the device fields from UnityEngine.SystemInfo. CreateAccount defaults to true,
		/// which asks the service to create an account when none is linked to this device
		/// identifier; pass false to only log in to an existing one.
		/// </summary>
		public static Promise<LoginResult> LoginWithAndroidDeviceID(bool create = true)
		{
			return LoginWithAndroidDeviceID (
				new LoginWithAndroidDeviceIDRequest 
				{
					AndroidDevice = UnityEngine.SystemInfo.deviceModel,
					AndroidDeviceId = UnityEngine.SystemInfo.deviceUniqueIdentifier,
					CreateAccount = create,
					OS = UnityEngine.SystemInfo.operatingSystem
				}
			);
		}

		/// <summary>
		/// Same wrapping as the Android login, but with the iOS request type and SDK method.
		/// </summary>
		public static Promise<LoginResult> LoginWithIOSDeviceID(LoginWithIOSDeviceIDRequest request)
		{
			var deferred = new Deferred<LoginResult>();

			PlayFabClientAPI.LoginWithIOSDeviceID(
				request,
				r => deferred.Resolve (r),
				e => deferred.Reject (e)
			);

			return deferred.Promise;
		}

		/// <summary>
		/// Same as the Android overload, but the iOS request names its fields DeviceModel and
		/// DeviceId instead of AndroidDevice and AndroidDeviceId.
		/// </summary>
		public static Promise<LoginResult> LoginWithIOSDeviceID(bool create = true)
		{
			return LoginWithIOSDeviceID (
				new LoginWithIOSDeviceIDRequest 
				{
					DeviceModel = UnityEngine.SystemInfo.deviceModel,
					DeviceId = UnityEngine.SystemInfo.deviceUniqueIdentifier,
					CreateAccount = create,
					OS = UnityEngine.SystemInfo.operatingSystem
				}
			);
		}

		/// <summary>
		/// Unlike the device logins, create is nullable and defaults to null, so by default
		/// CreateAccount is left unset rather than sent as true. A null getInfo leaves
		/// InfoRequestParameters unset, so no combined player info is requested with the login.
		/// </summary>
		public static Promise<LoginResult> LoginWithCustomId(string customId, bool? create = null, GetPlayerCombinedInfoRequestParams getInfo = null)
		{
			return LoginWithCustomId (
				new LoginWithCustomIDRequest {
					CustomId = customId,
					CreateAccount = create,
					InfoRequestParameters = getInfo
				}
			);
		}

		/// <summary>
		/// This request-taking overload comes after its convenience overload, but it wraps the call
		/// in the same way as the others.
		/// </summary>
		public static Promise<LoginResult> LoginWithCustomId(LoginWithCustomIDRequest request)
		{
			var deferred = new Deferred<LoginResult>();

			PlayFabClientAPI.LoginWithCustomID(
				request,
				r => deferred.Resolve (r),
				e => deferred.Reject (e)
			);

			return deferred.Promise;
		}

		#endregion

		#region PlayFab Auth

		/// <summary>
		/// RequireBothUsernameAndEmail is fixed to false, which lets email stay at its null
		/// default. For example, RegisterPlayFabUser("ann", "secret", "Ann") sends a request with
		/// no email address.
		/// </summary>
		public static Promise<RegisterPlayFabUserResult> RegisterPlayFabUser(string username, string password, string displayName, string email = null)
		{
			return RegisterPlayFabUser (
				new RegisterPlayFabUserRequest {
					Username = username,
					Password = password,
					DisplayName = displayName,
					Email = email,
					RequireBothUsernameAndEmail = false
				}
			);
		}

		/// <summary>
		/// Registration result is passed through as is; to log in with the new account afterwards,
		/// use LoginWithPlayFab.
		/// </summary>
		public static Promise<RegisterPlayFabUserResult> RegisterPlayFabUser(RegisterPlayFabUserRequest request)
		{
			var deferred = new Deferred<RegisterPlayFabUserResult>();

			PlayFabClientAPI.RegisterPlayFabUser(
				request,
				r => deferred.Resolve (r),
				e => deferred.Reject (e)
			);

			return deferred.Promise;
		}

		/// <summary>
		/// Wraps the username and password login; the request is forwarded unchanged.
		/// </summary>
		public static Promise<LoginResult> LoginWithPlayFab(LoginWithPlayFabRequest request)
		{
			var deferred = new Deferred<LoginResult>();

			PlayFabClientAPI.LoginWithPlayFab(
				request,
				r => deferred.Resolve (r),
				e => deferred.Reject (e)
			);

			return deferred.Promise;
		}

		/// <summary>
		/// getInfo works as in LoginWithCustomId: when it is null, no combined player info is
		/// requested along with the login.
		/// </summary>
		public static Promise<LoginResult> LoginWithPlayFab(string username, string password, GetPlayerCombinedInfoRequestParams getInfo = null)
		{
			return LoginWithPlayFab (
				new LoginWithPlayFabRequest {
					Username = username,
					Password = password,
					InfoRequestParameters = getInfo,
				}
			); 
		}

		#endregion

		#region PlayerData

		/// <summary>
		/// The parameter order is reversed from most other helpers: the info parameters come first
		/// and are required, and playFabId is optional. A null playFabId leaves the request without
		/// a player id.
		/// </summary>
		public static Promise<GetPlayerCombinedInfoResult> GetPlayerCombinedInfo(GetPlayerCombinedInfoRequestParams getInfo, string playFabId = null)
		{
			return GetPlayerCombinedInfo (
				new GetPlayerCombinedInfoRequest {
					PlayFabId = playFabId,
					InfoRequestParameters = getInfo
				}
			);
		}

		/// <summary>
		/// Forwards the combined-info request unchanged.
		/// </summary>
		public static Promise<GetPlayerCombinedInfoResult> GetPlayerCombinedInfo(GetPlayerCombinedInfoRequest request)
		{
			var deferred = new Deferred<GetPlayerCombinedInfoResult>();

			PlayFabClientAPI.GetPlayerCombinedInfo(
				request,
				r => deferred.Resolve(r),
				e => deferred.Reject(e)
			);

			return deferred.Promise;
		}

		/// <summary>
		/// Wraps the read of user data.
		/// </summary>
		public static Promise<GetUserDataResult> GetUserData(GetUserDataRequest request)
		{
			var deferred = new Deferred<GetUserDataResult>();

			PlayFabClientAPI.GetUserData(
				request,
				r => deferred.Resolve(r),
				e => deferred.Reject(e)
			);

			return deferred.Promise;
		}

		/// <summary>
		/// Both arguments default to null and are copied as they are. With no arguments, the
		/// request has neither Keys nor PlayFabId set, so it is not filtered by key.
		/// </summary>
		public static Promise<GetUserDataResult> GetUserData(string playFabId = null, List<string> keys = null)
		{
			return GetUserData (
				new GetUserDataRequest {
					Keys = keys,
					PlayFabId = playFabId
				}
			);
		}



		/// <summary>
		/// Uses the same GetUserDataRequest and GetUserDataResult types as GetUserData; only the
		/// SDK method called differs, so the two can be swapped by changing the method name alone.
		/// </summary>
		public static Promise<GetUserDataResult> GetUserReadOnlyData(GetUserDataRequest request)
		{
			var deferred = new Deferred<GetUserDataResult>();

			PlayFabClientAPI.GetUserReadOnlyData(
				request,
				r => deferred.Resolve(r),
				e => deferred.Reject(e)
			);

			return deferred.Promise;
		}

		/// <summary>
		/// Builds its request exactly as the GetUserData helper does, so null arguments have the
		/// same effect.
		/// </summary>
		public static Promise<GetUserDataResult> GetUserReadOnlyData(string playFabId = null, List<string> keys = null)
		{
			return GetUserReadOnlyData (
				new GetUserDataRequest {
					Keys = keys,
					PlayFabId = playFabId
				}
			);
		}

		/// <summary>
		/// Wraps the user data update.
		/// </summary>
		public static Promise<UpdateUserDataResult> UpdateUserData(UpdateUserDataRequest request)
		{
			var deferred = new Deferred<UpdateUserDataResult>();

			PlayFabClientAPI.UpdateUserData(
				request,
				r => deferred.Resolve(r),
				e => deferred.Reject(e)
			);

			return deferred.Promise;
		}

		/// <summary>
		/// A null permission leaves Permission unset on the request, instead of choosing a value
		/// here.
		/// </summary>
		public static Promise<UpdateUserDataResult> UpdateUserData(Dictionary<string, string> data, UserDataPermission? permission = null)
		{
			return UpdateUserData (
				new UpdateUserDataRequest {
					Data = data,
					Permission = permission,
				}
			);
		}

		/// <summary>
		/// Has no request-taking overload, so the request is built inline and only DisplayName can
		/// be set through this wrapper.
		/// </summary>
		public static Promise<UpdateUserTitleDisplayNameResult> UpdateUserTitleDisplayName(string displayName)
		{
			var deferred = new Deferred<UpdateUserTitleDisplayNameResult>();

			var request = new UpdateUserTitleDisplayNameRequest {
				DisplayName = displayName
			};

			PlayFabClientAPI.UpdateUserTitleDisplayName(
				request,
				r => deferred.Resolve (r),
				e => deferred.Reject (e)
			);

			return deferred.Promise;
		}

		#endregion

		#region Inventory

		/// <summary>
		/// Takes no arguments and sends a fresh empty GetUserInventoryRequest; there is no overload
		/// for passing a prepared request.
		/// </summary>
		public static Promise<GetUserInventoryResult> GetUserInventory()
		{
			var deferred = new Deferred<GetUserInventoryResult>();

			PlayFabClientAPI.GetUserInventory(
				new GetUserInventoryRequest(),
				r => deferred.Resolve (r),
				e => deferred.Reject (e)
			);

			return deferred.Promise;
		}

		#endregion

		#region Statistics

		/// <summary>
		/// The defaults ask for ten entries from position 0. For example, GetLeaderboard("score",
		/// 20) asks for the ten entries that start at position 20.
		/// </summary>
		public static Promise<GetLeaderboardResult> GetLeaderboard(string statisticName, int startPosition = 0, int maxResults = 10)
		{
			return GetLeaderboard (
				new GetLeaderboardRequest 
				{
					StatisticName = statisticName,
					StartPosition = startPosition,
					MaxResultsCount = maxResults
				}
			);
		}

		/// <summary>
		/// Wraps the leaderboard read; the request is forwarded unchanged.
		/// </summary>
		public static Promise<GetLeaderboardResult> GetLeaderboard(GetLeaderboardRequest request)
		{
			var deferred = new Deferred<GetLeaderboardResult>();

			PlayFabClientAPI.GetLeaderboard(
				request,
				r => deferred.Resolve(r),
				e => deferred.Reject(e)
			);

			return deferred.Promise;
		}

		/// <summary>
		/// Takes no start position, because this request is centred on the current player. Only the
		/// name and the count, ten by default, are set.
		/// </summary>
		public static Promise<GetLeaderboardAroundPlayerResult> GetLeaderboardAroundPlayer(string statisticName, int maxResults = 10)
		{
			return GetLeaderboardAroundPlayer (
				new GetLeaderboardAroundPlayerRequest 
				{
					StatisticName = statisticName,
					MaxResultsCount = maxResults
				}
			);
		}

		/// <summary>
		/// Forwards the request around the player unchanged.
		/// </summary>
		public static Promise<GetLeaderboardAroundPlayerResult> GetLeaderboardAroundPlayer(GetLeaderboardAroundPlayerRequest request)
		{
			var deferred = new Deferred<GetLeaderboardAroundPlayerResult>();

			PlayFabClientAPI.GetLeaderboardAroundPlayer(
				request,
				r => deferred.Resolve(r),
				e => deferred.Reject(e)
			);

			return deferred.Promise;
		}

		/// <summary>
		/// Each list is assigned only when it is non-null, so a null argument leaves that field at
		/// its default. An empty list, however, is still assigned. With both arguments null, the
		/// request has neither field set.
		/// </summary>
		public static Promise<GetPlayerStatisticsResult> GetPlayerStatistics(List<string> statisticNames = null, List<StatisticNameVersion> statisticNameVersions = null)
		{
			var request = new GetPlayerStatisticsRequest ();

			if (statisticNames != null)
				request.StatisticNames = statisticNames;

			if (statisticNameVersions != null)
				request.StatisticNameVersions = statisticNameVersions;

			return GetPlayerStatistics (request);
		}
		
		/// <summary>
		/// Wraps the statistics read; the request is forwarded unchanged.
		/// </summary>
		public static Promise<GetPlayerStatisticsResult> GetPlayerStatistics(GetPlayerStatisticsRequest request)
		{
			var deferred = new Deferred<GetPlayerStatisticsResult>();

			PlayFabClientAPI.GetPlayerStatistics(
				request,
				r => deferred.Resolve(r),
				e => deferred.Reject(e)
			);

			return deferred.Promise;
		}

		/// <summary>
		/// The caller's list is placed in the request as is, and it is not checked for null or
		/// empty.
		/// </summary>
		public static Promise<UpdatePlayerStatisticsResult> UpdatePlayerStatistics(List<StatisticUpdate> statisticUpdate)
		{
			return UpdatePlayerStatistics (
				new UpdatePlayerStatisticsRequest {
					Statistics = statisticUpdate
				}
			);
		}

		/// <summary>
		/// Wraps the statistics update.
		/// </summary>
		public static Promise<UpdatePlayerStatisticsResult> UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request)
		{
			var deferred = new Deferred<UpdatePlayerStatisticsResult>();

			PlayFabClientAPI.UpdatePlayerStatistics(
				request,
				r => deferred.Resolve(r),
				e => deferred.Reject(e)
			);

			return deferred.Promise;
		}

		#endregion

		#region Friends

		/// <summary>
		/// Wraps the friends list read.
		/// </summary>
		public static Promise<GetFriendsListResult> GetFriendsList(GetFriendsListRequest request)
		{
			var deferred = new Deferred<GetFriendsListResult>();

			PlayFabClientAPI.GetFriendsList(
				request,
				r => deferred.Resolve(r),
				e => deferred.Reject(e)
			);

			return deferred.Promise;
		}

		/// <summary>
		/// Both flags default to false, so the plain call requests the friends list with the
		/// Facebook and Steam options turned off.
		/// </summary>
		public static Promise<GetFriendsListResult> GetFriendsList(bool includeFacebook = false, bool includeSteam = false)
		{
			return GetFriendsList (
				new GetFriendsListRequest 
				{
					IncludeFacebookFriends = includeFacebook,
					IncludeSteamFriends = includeSteam
				}
			);
		}

		/// <summary>
		/// Wraps adding a friend.
		/// </summary>
		public static Promise<AddFriendResult> AddFriend(AddFriendRequest request)
		{
			var deferred = new Deferred<AddFriendResult>();

			PlayFabClientAPI.AddFriend(
				request,
				r => deferred.Resolve(r),
				e => deferred.Reject(e)
			);

			return deferred.Promise;
		}

		/// <summary>
		/// Sets only FriendPlayFabId; any other way of naming the friend needs the request
		/// overload.
		/// </summary>
		public static Promise<AddFriendResult> AddFriend(string playfabId)
		{
			return AddFriend (
				new AddFriendRequest {
					FriendPlayFabId = playfabId
				}
			);
		}

		/// <summary>
		/// Wraps removing a friend.
		/// </summary>
		public static Promise<RemoveFriendResult> RemoveFriend(RemoveFriendRequest request)
		{
			var deferred = new Deferred<RemoveFriendResult>();

			PlayFabClientAPI.RemoveFriend(
				request,
				r => deferred.Resolve(r),
				e => deferred.Reject(e)
			);

			return deferred.Promise;
		}

		/// <summary>
		/// Mirrors the AddFriend helper, filling the same FriendPlayFabId field on the remove
		/// request.
		/// </summary>
		public static Promise<RemoveFriendResult> RemoveFriend(string playfabId)
		{
			return RemoveFriend (
				new RemoveFriendRequest {
					FriendPlayFabId = playfabId
				}
			);
		}

		#endregion

		#region Characters

		/// <summary>
		/// The wrapper's name matches the SDK method, but its request and result types are
		/// ListUsersCharactersRequest and ListUsersCharactersResult.
		/// </summary>
		public static Promise<ListUsersCharactersResult> GetAllUsersCharacters(ListUsersCharactersRequest request)
		{
			var deferred = new Deferred<ListUsersCharactersResult>();

			PlayFabClientAPI.GetAllUsersCharacters(
				request,
				r => deferred.Resolve(r),
				e => deferred.Reject(e)
			);

			return deferred.Promise;
		}

		/// <summary>
		/// Sends an empty request with no player id, matching the parameterless GetAccountInfo
		/// overload.
		/// </summary>
		public static Promise<ListUsersCharactersResult> GetAllUsersCharacters()
		{
			return GetAllUsersCharacters (
				new ListUsersCharactersRequest 
				{
				}
			);
		}

		/// <summary>
		/// A null playFabId gives the same request as the parameterless overload.
		/// </summary>
		public static Promise<ListUsersCharactersResult> GetAllUsersCharacters(string playFabId)
		{
			return GetAllUsersCharacters (
				new ListUsersCharactersRequest 
				{
					PlayFabId = playFabId
				}
			);
		}

		#endregion

		#region Character Data

		/// <summary>
		/// Only a request-taking overload exists here, whereas the read-only variant below also has
		/// a convenience overload.
		/// </summary>
		public static Promise<GetCharacterDataResult> GetCharacterData(GetCharacterDataRequest request)
		{
			var deferred = new Deferred<GetCharacterDataResult>();

			PlayFabClientAPI.GetCharacterData(
				request,
				r => deferred.Resolve(r),
				e => deferred.Reject(e)
			);

			return deferred.Promise;
		}

		/// <summary>
		/// Shares its request and result types with GetCharacterData; only the SDK method differs.
		/// </summary>
		public static Promise<GetCharacterDataResult> GetCharacterReadOnlyData(GetCharacterDataRequest request)
		{
			var deferred = new Deferred<GetCharacterDataResult>();

			PlayFabClientAPI.GetCharacterReadOnlyData(
				request,
				r => deferred.Resolve(r),
				e => deferred.Reject(e)
			);

			return deferred.Promise;
		}

		/// <summary>
		/// Both ids are copied into the request as they are, with no defaults.
		/// </summary>
		public static Promise<GetCharacterDataResult> GetCharacterReadOnlyData(string playFabId, string characterId)
		{
			return GetCharacterReadOnlyData (
				new GetCharacterDataRequest {
					PlayFabId = playFabId,
					CharacterId = characterId
				}
			);
		}

		/// <summary>
		/// Has no convenience overload, so callers build the UpdateCharacterDataRequest themselves.
		/// </summary>
		public static Promise<UpdateCharacterDataResult> UpdateCharacterData(UpdateCharacterDataRequest request)
		{
			var deferred = new Deferred<UpdateCharacterDataResult>();

			PlayFabClientAPI.UpdateCharacterData(
				request,
				r => deferred.Resolve(r),
				e => deferred.Reject(e)
			);

			return deferred.Promise;
		}
		#endregion

		#region Character Inventory

		/// <summary>
		/// Wraps the character inventory read.
		/// </summary>
		public static Promise<GetCharacterInventoryResult> GetCharacterInventory(GetCharacterInventoryRequest request)
		{
			var deferred = new Deferred<GetCharacterInventoryResult>();

			PlayFabClientAPI.GetCharacterInventory(
				request,
				r => deferred.Resolve(r),
				e => deferred.Reject(e)
			);

			return deferred.Promise;
		}

		/// <summary>
		/// A null catalogVersion leaves CatalogVersion unset on the request.
		/// </summary>
		public static Promise<GetCharacterInventoryResult> GetCharacterInventory(string characterId, string catalogVersion = null)
		{
			return GetCharacterInventory (
				new GetCharacterInventoryRequest {
					CharacterId = characterId,
					CatalogVersion = catalogVersion
				}
			);
		}

		#endregion

		#region Character Statistics

		/// <summary>
		/// Wraps the character leaderboard read.
		/// </summary>
		public static Promise<GetCharacterLeaderboardResult> GetCharacterLeaderboard(GetCharacterLeaderboardRequest request)
		{
			var deferred = new Deferred<GetCharacterLeaderboardResult>();

			PlayFabClientAPI.GetCharacterLeaderboard(
				request,
				r => deferred.Resolve(r),
				e => deferred.Reject(e)
			);

			return deferred.Promise;
		}

		/// <summary>
		/// start and count work as in GetLeaderboard: the defaults give ten entries from position
		/// 0. A null characterType leaves that field unset.
		/// </summary>
		public static Promise<GetCharacterLeaderboardResult> GetCharacterLeaderboard(string statisticName, string characterType = null, int start = 0, int count = 10)
		{
			return GetCharacterLeaderboard (
				new GetCharacterLeaderboardRequest {
					StatisticName = statisticName,
					CharacterType = characterType,
					StartPosition = start,
					MaxResultsCount = count
				}
			);
		}

		/// <summary>
		/// Wraps the character-centred leaderboard read.
		/// </summary>
		public static Promise<GetLeaderboardAroundCharacterResult> GetLeaderboardAroundCharacter(GetLeaderboardAroundCharacterRequest request)
		{
			var deferred = new Deferred<GetLeaderboardAroundCharacterResult>();

			PlayFabClientAPI.GetLeaderboardAroundCharacter(
				request,
				r => deferred.Resolve(r),
				e => deferred.Reject(e)
			);

			return deferred.Promise;
		}

		/// <summary>
		/// Like GetLeaderboardAroundPlayer, there is no start position; the character id takes the
		/// player's place as the centre, and ten entries are requested by default.
		/// </summary>
		public static Promise<GetLeaderboardAroundCharacterResult> GetLeaderboardAroundCharacter(string statisticName, string characterId, string characterType = null, int count = 10)
		{
			return GetLeaderboardAroundCharacter (
				new GetLeaderboardAroundCharacterRequest {
					StatisticName = statisticName,
					CharacterId = characterId,
					CharacterType = characterType,
					MaxResultsCount = count
				}
			);
		}

		#endregion

		#region Title Data

		/// <summary>
		/// Wraps the title data read.
		/// </summary>
		public static Promise<GetTitleDataResult> GetTitleData(GetTitleDataRequest request)
		{
			var deferred = new Deferred<GetTitleDataResult>();

			PlayFabClientAPI.GetTitleData(
				request,
				r => deferred.Resolve(r),
				e => deferred.Reject(e)
			);

			return deferred.Promise;
		}

		/// <summary>
		/// A null keys list, the default, leaves Keys unset, so the request carries no key filter.
		/// </summary>
		public static Promise<GetTitleDataResult> GetTitleData(List<string> keys = null)
		{
			return GetTitleData (
				new GetTitleDataRequest 
				{
					Keys	= keys
				}
			);
		}

		#endregion

		#region Catalog

		/// <summary>
		/// Wraps the catalog read.
		/// </summary>
		public static Promise<GetCatalogItemsResult> GetCatalogItems(GetCatalogItemsRequest request)
		{
			var deferred = new Deferred<GetCatalogItemsResult>();

			PlayFabClientAPI.GetCatalogItems(
				request,
				r => deferred.Resolve(r),
				e => deferred.Reject(e)
			);

			return deferred.Promise;
		}

		/// <summary>
		/// A null version, the default, leaves CatalogVersion unset on the request.
		/// </summary>
		public static Promise<GetCatalogItemsResult> GetCatalogItems(string version = null)
		{
			return GetCatalogItems (
				new GetCatalogItemsRequest 
				{
					CatalogVersion	= version
				}
			);
		}

		#endregion

		#region Shared Group

		/// <summary>
		/// Wraps creating a shared group.
		/// </summary>
		public static Promise<CreateSharedGroupResult> CreateSharedGroup(CreateSharedGroupRequest request)
		{
			var deferred = new Deferred<CreateSharedGroupResult>();

			PlayFabClientAPI.CreateSharedGroup(
				request,
				r => deferred.Resolve(r),
				e => deferred.Reject(e)
			);

			return deferred.Promise;
		}

		/// <summary>
		/// The id is copied into the request as it is, and null is not checked here.
		/// </summary>
		public static Promise<CreateSharedGroupResult> CreateSharedGroup(string sharedGroupId)
		{
			return CreateSharedGroup (
				new CreateSharedGroupRequest {
					SharedGroupId = sharedGroupId
				}
			);
		}

		/// <summary>
		/// Wraps the shared group data read.
		/// </summary>
		public static Promise<GetSharedGroupDataResult> GetSharedGroupData(GetSharedGroupDataRequest request)
		{
			var deferred = new Deferred<GetSharedGroupDataResult>();

			PlayFabClientAPI.GetSharedGroupData(
				request,
				r => deferred.Resolve (r),
				e => deferred.Reject (e)
			);

			return deferred.Promise;
		}

		/// <summary>
		/// The parameter is named sharedGroupDataId but fills SharedGroupId. getMembers is
		/// nullable, so the default null leaves it unset instead of sending false.
		/// </summary>
		public static Promise<GetSharedGroupDataResult> GetSharedGroupData(string sharedGroupDataId, bool? getMembers = null, List<string> keys = null)
		{
			return GetSharedGroupData (
				new GetSharedGroupDataRequest {
					SharedGroupId = sharedGroupDataId,
					GetMembers = getMembers,
					Keys = keys
				}
			);
		}

		#endregion

		#region Virtual Currency

		/// <summary>
		/// The SDK result type is ModifyUserVirtualCurrencyResult, not a type named after the add
		/// call.
		/// </summary>
		public static Promise<ModifyUserVirtualCurrencyResult> AddUserVirtualCurrency(AddUserVirtualCurrencyRequest request)
		{
			var deferred = new Deferred<ModifyUserVirtualCurrencyResult>();

			PlayFabClientAPI.AddUserVirtualCurrency(
				request,
				r => deferred.Resolve(r),
				e => deferred.Reject(e)
			);

			return deferred.Promise;
		}

		/// <summary>
		/// amount is passed through with no sign or range check in this wrapper.
		/// </summary>
		public static Promise<ModifyUserVirtualCurrencyResult> AddUserVirtualCurrency(string virtualCurrency, int amount)
		{
			return AddUserVirtualCurrency (
				new AddUserVirtualCurrencyRequest 
				{
					VirtualCurrency = virtualCurrency,
					Amount = amount
				}
			);
		}

		#endregion

		#region Store

		/// <summary>
		/// Wraps the item purchase.
		/// </summary>
		public static Promise<PurchaseItemResult> PurchaseItem(PurchaseItemRequest request)
		{
			var deferred = new Deferred<PurchaseItemResult>();

			PlayFabClientAPI.PurchaseItem(
				request,
				r => deferred.Resolve(r),
				e => deferred.Reject(e)
			);

			return deferred.Promise;
		}

		/// <summary>
		/// Only itemId, virtualCurrency and price are required. The optional ids default to null
		/// and are copied as they are, so a purchase that names no character leaves CharacterId
		/// unset.
		/// </summary>
		public static Promise<PurchaseItemResult> PurchaseItem(string itemId, string virtualCurrency, int price, string catalogVersion = null, string storeId = null, string characterId = null)
		{
			return PurchaseItem (
				new PurchaseItemRequest {
					ItemId = itemId,
					VirtualCurrency = virtualCurrency,
					Price = price,
					CatalogVersion = catalogVersion,
					StoreId = storeId,
					CharacterId = characterId
				}
			);
		}

		#endregion

		#region CloudScript

		/// <summary>
		/// Wraps the CloudScript URL read.
		/// </summary>
		public static Promise<GetCloudScriptUrlResult> GetCloudScriptUrl(GetCloudScriptUrlRequest request)
		{
			var deferred = new Deferred<GetCloudScriptUrlResult>();

			PlayFabClientAPI.GetCloudScriptUrl(
				request,
				r => deferred.Resolve(r),
				e => deferred.Reject(e)
			);

			return deferred.Promise;
		}

		/// <summary>
		/// The defaults send Version = 1 and Testing = false when no arguments are given.
		/// </summary>
		public static Promise<GetCloudScriptUrlResult> GetCloudScriptUrl(int version = 1, bool testing = false)
		{
			return GetCloudScriptUrl (
				new GetCloudScriptUrlRequest
				{
					Version = version,
					Testing = testing
				}
			);
		}

		/// <summary>
		/// Wraps running a CloudScript action; the request is forwarded unchanged.
		/// </summary>
		public static Promise<RunCloudScriptResult> RunCloudScript(RunCloudScriptRequest request)
		{
			var deferred = new Deferred<RunCloudScriptResult>();

			PlayFabClientAPI.RunCloudScript(
				request,
				r => deferred.Resolve(r),
				e => deferred.Reject(e)
			);

			return deferred.Promise;
		}

		/// <summary>
		/// parameters and encoded are both copied into the request without any conversion, and
		/// either or both may be left null.
		/// </summary>
		public static Promise<RunCloudScriptResult> RunCloudScript(string actionId, object parameters = null, string encoded = null)
		{
			return RunCloudScript (
				new RunCloudScriptRequest {
					ActionId = actionId,
					Params = parameters,
					ParamsEncoded = encoded
				}
			);
		}

		#endregion
	}
}
