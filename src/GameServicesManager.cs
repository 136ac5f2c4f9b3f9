using UnityEngine;
using VoxelBusters.NativePlugins;

/// <summary>
/// Google Play Games (Game Center on iOS) through the native plugin: sign-in, sign-out and achievements.
/// </summary>
public class GameServicesManager
{
	private static GameServicesManager _instance = null;

	public static GameServicesManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameServicesManager();
			}

			return _instance;
		}
	}

	// The platform id the game account is linked with (kept between runs); empty when not linked.
	public static string LoginID
	{
		get { return PlayerPrefs.GetString("GameServicesLoginID", string.Empty); }
		set
		{
			PlayerPrefs.SetString("GameServicesLoginID", value);
			PlayerPrefs.Save();
		}
	}

	public static string UserId
	{
		get
		{
			if (!Instance.IsAuthenticated())
			{
				return string.Empty;
			}

			return NPBinding.GameServices.LocalUser.Identifier;
		}
	}

	private static ConnectParamInput.LoginType PlatformLoginType
	{
		get { return (Application.platform == RuntimePlatform.IPhonePlayer) ? ConnectParamInput.LoginType.GameCenter : ConnectParamInput.LoginType.GooglePlay; }
	}

	public bool IsAuthenticated()
	{
		return NPBinding.GameServices.LocalUser.IsAuthenticated;
	}

	public void Login(LoginManager.LoginDelegate callback)
	{
		NPBinding.GameServices.LocalUser.Authenticate((bool success, string error) =>
		{
			if (!success)
			{
				Log.Warning("game services: not signed in " + error);
			}

			if (callback != null)
			{
				callback(PlatformLoginType, success ? LoginManager.LOGIN_STATE.LOGIN_SUCCESS : LoginManager.LOGIN_STATE.LOGIN_FAIL);
			}
		});
	}

	public void Logout()
	{
		NPBinding.GameServices.LocalUser.SignOut(null);
	}

	public void ShowAchievementsUI()
	{
		if (!IsAuthenticated())
		{
			return;
		}

		NPBinding.GameServices.ShowAchievementsUI(null);
	}

	// Adds count to the kind's progress (kept between runs) and reports every level of the kind by how far it is.
	public void ReportAchievement(DesignAchievement.eAchievementType type, int count)
	{
		string key = "Achievement_" + type.ToString();
		int progress = PlayerPrefs.GetInt(key, 0) + count;
		PlayerPrefs.SetInt(key, progress);
		PlayerPrefs.Save();

		if (!IsAuthenticated())
		{
			return;
		}

		for (short level = 1; ; level++)
		{
			DesignAchievement achievement = TableManager.Instance.getAchievement(type, level);
			if (achievement == null)
			{
				break;
			}

			double percent = (achievement._goal > 0) ? Mathf.Min(100f, progress * 100f / achievement._goal) : 100f;
			NPBinding.GameServices.ReportProgressWithGlobalID(achievement._globalID, percent, null);
		}
	}
}
