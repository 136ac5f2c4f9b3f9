using UnityEngine;

/// <summary>
/// Logs the player in: a platform login (Google Play, Game Center, Facebook) first signs in through the platform,
/// then the game's server is asked (WWWConnect) with the platform id; a guest goes straight to the server with its
/// guest id. The callback hears the outcome.
/// </summary>
public class LoginManager
{
	public enum LOGIN_STATE
	{
		LOGIN_SUCCESS = 0,
		LOGIN_FAIL,
	}

	public delegate void LoginDelegate(ConnectParamInput.LoginType loginType, LOGIN_STATE state);

	private static LoginManager _instance = null;

	public static LoginManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new LoginManager();
			}

			return _instance;
		}
	}

	private LoginDelegate _callback;
	private ConnectParamInput.LoginType _loginType = ConnectParamInput.LoginType.Guest;

	// Without a callback the last one given is told (the login scene's).
	public void Login(ConnectParamInput.LoginType loginType, LoginDelegate callback = null)
	{
		if (callback != null)
		{
			_callback = callback;
		}

		_loginType = loginType;

		if (loginType == ConnectParamInput.LoginType.GooglePlay || loginType == ConnectParamInput.LoginType.GameCenter)
		{
			GameServicesManager.Instance.Login(PlatformLoginAck);
		}
		else if (loginType == ConnectParamInput.LoginType.Facebook)
		{
			FacebookManager.Instance.Login(PlatformLoginAck);
		}
		else
		{
			Connect(ConnectParamInput.LoginType.Guest, string.Empty);
		}
	}

	private void PlatformLoginAck(ConnectParamInput.LoginType loginType, LOGIN_STATE state)
	{
		if (state == LOGIN_STATE.LOGIN_SUCCESS)
		{
			string platformId = (loginType == ConnectParamInput.LoginType.Facebook) ? FacebookManager.UserId : GameServicesManager.UserId;
			Connect(loginType, platformId);
			return;
		}

		// The platform is not signed in: the player goes on as the guest it was.
		Log.Warning("login: " + loginType + " not signed in, guest login");
		Global.LastLoginType = ConnectParamInput.LoginType.Guest;
		Connect(ConnectParamInput.LoginType.Guest, string.Empty);
	}

	private void Connect(ConnectParamInput.LoginType loginType, string platformId)
	{
		_loginType = loginType;

		WWWConnect www = WebConnector.Instance.Add<WWWConnect>();
		www._inputParam._loginType = loginType;
		www._inputParam._guestId = Global.GuestID;
		www._inputParam._platformId = platformId;
		www.Req();
	}

	public void ConnectAck(WWWConnect www, bool isSuccess)
	{
		if (isSuccess)
		{
			Global.LastLoginType = _loginType;
			if (_loginType != ConnectParamInput.LoginType.Guest)
			{
				Global.LastLoginID = www._inputParam._platformId;
			}
		}

		Log.Normal("login " + _loginType + " " + (isSuccess ? "user " + Global.Instance._GameData._userId : "failed"));

		if (_callback != null)
		{
			_callback(_loginType, isSuccess ? LOGIN_STATE.LOGIN_SUCCESS : LOGIN_STATE.LOGIN_FAIL);
		}
	}
}
