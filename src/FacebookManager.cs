/*
 * Wraps the Facebook SDK behind a lazily created singleton. Login asks for the public_profile and
 * user_friends permissions and reports the result through the login delegate. RefreshFriendList
 * reads friends from the Graph API and merges them into one list that lasts across calls. Friends
 * are matched by Facebook id, so a refresh updates names and pictures in place and keeps the game
 * data that SetFriendServerData filled in. A refresh only adds or updates entries, and Logout
 * empties the list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Facebook.Unity;

/// <summary>
/// Facebook through its SDK: sign-in for linking the game account, and the friends who play the game.
/// </summary>
public class FacebookManager
{
	// A friend who plays the game; the server fills in the game data (_isLoadServerData) later.
	public class Friend
	{
		public string _userKey;			// Facebook id
		public string _nickname;		// Facebook name
		public string _imageUrl;		// picture url, encrypted (Crypto.AES)

		public bool _isLoadServerData;
		public int _userID = -1;		// -1: no game account
		public string _userName;
		public int _honorPoint;
		public DateTime _lastLogoutTime;
		public int _ranking;
	}

	// Seconds before the friend list may be asked for again.
	private const float RefreshInterval = 60f;

	private static FacebookManager _instance = null;

	public static FacebookManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new FacebookManager();
			}

			return _instance;
		}
	}

	private List<Friend> _appFriendList = new List<Friend>();
	/// <summary>
	/// Starts one interval in the past so a refresh is allowed at once: at Time.time 0,
	/// _refreshFriendsInfoTime is max(0, -60 + 60 - 0) = 0.
	/// </summary>
	private float _lastRefreshTime = -RefreshInterval;

	public static bool IsLogin
	{
		get { return FB.IsLoggedIn; }
	}

	public static string UserId
	{
		get { return (IsLogin && AccessToken.CurrentAccessToken != null) ? AccessToken.CurrentAccessToken.UserId : string.Empty; }
	}

	// Seconds left before RefreshFriendList asks again; 0 when it may.
	public float _refreshFriendsInfoTime
	{
		// For example, after a refresh at 100 s, reading at 130 s gives 100 + 60 - 130 = 30.
		get { return Mathf.Max(0f, _lastRefreshTime + RefreshInterval - Time.time); }
	}

	public void Login(LoginManager.LoginDelegate callback)
	{
		FB.LogInWithReadPermissions(new List<string>() { "public_profile", "user_friends" }, (ILoginResult result) =>
		{
			// A cancelled or failed sign-in both reach the callback as LOGIN_FAIL.
			bool isSuccess = FB.IsLoggedIn && string.IsNullOrEmpty(result.Error) && !result.Cancelled;
			if (!isSuccess)
			{
				Log.Warning("facebook: not signed in " + result.Error);
			}

			if (callback != null)
			{
				callback(ConnectParamInput.LoginType.Facebook, isSuccess ? LoginManager.LOGIN_STATE.LOGIN_SUCCESS : LoginManager.LOGIN_STATE.LOGIN_FAIL);
			}
		});
	}

	// isSessionOnly: only the Facebook session ends; otherwise the player signs out and the device forgets the link.
	public void Logout(bool isSessionOnly)
	{
		if (FB.IsLoggedIn)
		{
			FB.LogOut();
		}

		// The list is emptied even when only the session ends, and it stays empty until the next
		// refresh.
		_appFriendList.Clear();

		if (!isSessionOnly && Global.LastLoginType == ConnectParamInput.LoginType.Facebook)
		{
			Global.LastLoginType = ConnectParamInput.LoginType.Guest;
		}
	}

	#region Friend
	public void RefreshFriendList(Action<bool> callback)
	{
		if (!IsLogin)
		{
			if (callback != null)
			{
				callback(false);
			}
			return;
		}

		// The time is stamped before the request, so a failed call also starts the wait. This
		// method does not check the interval itself; callers read _refreshFriendsInfoTime.
		_lastRefreshTime = Time.time;
		FB.API("/me/friends?fields=id,name,picture", HttpMethod.GET, (IGraphResult result) =>
		{
			bool isSuccess = string.IsNullOrEmpty(result.Error) && result.ResultDictionary != null;
			if (isSuccess)
			{
				SetFriendList(result.ResultDictionary);
			}

			if (callback != null)
			{
				callback(isSuccess);
			}
		});
	}

	// {"data":[{"id":..,"name":..,"picture":{"data":{"url":..}}}, ...]}
	private void SetFriendList(IDictionary<string, object> resultDictionary)
	{
		object data = null;
		if (!resultDictionary.TryGetValue("data", out data))
		{
			return;
		}

		// Any other response shape makes the method return without changing the list.
		List<object> friendList = data as List<object>;
		if (friendList == null)
		{
			return;
		}

		foreach (object item in friendList)
		{
			Dictionary<string, object> friendData = item as Dictionary<string, object>;
			if (friendData == null || !friendData.ContainsKey("id"))
			{
				continue;
			}

			string id = friendData["id"].ToString();
			Friend friend = GetAppFriend(id);
			if (friend == null)
			{
				friend = new Friend();
				friend._userKey = id;
				_appFriendList.Add(friend);
			}

			// Name and picture are overwritten on each refresh; a friend without a picture url is
			// left with an empty _imageUrl.
			friend._nickname = friendData.ContainsKey("name") ? friendData["name"].ToString() : string.Empty;
			friend._imageUrl = string.Empty;

			Dictionary<string, object> picture = friendData.ContainsKey("picture") ? friendData["picture"] as Dictionary<string, object> : null;
			Dictionary<string, object> pictureData = (picture != null && picture.ContainsKey("data")) ? picture["data"] as Dictionary<string, object> : null;
			if (pictureData != null && pictureData.ContainsKey("url"))
			{
				friend._imageUrl = Crypto.AES.Encrypt(pictureData["url"].ToString());
			}
		}
	}

	public List<Friend> GetAppFriendList()
	{
		// Returns the live list rather than a copy, so it changes on refresh and on logout.
		return _appFriendList;
	}

	public int GetAppFriendCount()
	{
		return _appFriendList.Count;
	}

	public Friend GetAppFriendFromIndex(int index)
	{
		if (index < 0 || index >= _appFriendList.Count)
		{
			return null;
		}

		return _appFriendList[index];
	}

	public Friend GetAppFriend(string userKey)
	{
		// Linear search, so merging n friends in SetFriendList costs on the order of n squared
		// comparisons.
		foreach (Friend friend in _appFriendList)
		{
			if (friend._userKey == userKey)
			{
				return friend;
			}
		}

		return null;
	}

	// The friend's game data from the server (WWWGetFriendsInfo); once loaded it is not asked for again.
	public void SetFriendServerData(GetFriendsInfoData data)
	{
		// Data for an id that no refresh has added is dropped.
		Friend friend = GetAppFriend(data._id);
		if (friend == null)
		{
			return;
		}

		friend._isLoadServerData = true;
		friend._userID = data._userId;
		friend._userName = data._userName;
		friend._honorPoint = data._honorPoint;
		// A value under 1 means no logout time and leaves the default DateTime; otherwise it
		// counts milliseconds from the Unix epoch, so 86,400,000 gives one day after it.
		friend._lastLogoutTime = (data._lastLogoutTimeDouble < 1) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(data._lastLogoutTimeDouble);
		friend._ranking = data._ranking;
	}

	public void RequestFriendInvite()
	{
		if (!IsLogin)
		{
			return;
		}

		// The invite message is read from the string table.
		FB.AppRequest(TableManager.String(63005), null, null, null, null, string.Empty, string.Empty, null);
	}
	#endregion
}
