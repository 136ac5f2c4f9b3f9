using UnityEngine;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// Holds what the whole game shares: the player's game data, the battle being loaded or shown, the search reports,
/// the login ids and the environment settings (Resources/EnvironmentConfig.xml).
/// </summary>
public class Global
{
	private static Global _instance = null;

	public static Global Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new Global();
				// Made once the instance exists, since the game data's parts reach Global as they are made.
				_instance._GameData = new GameData();
				_instance._searchReportDataManager = new SearchReportDataManager();
			}

			return _instance;
		}
	}

	private const string EnvironmentConfigName = "EnvironmentConfig";

	public GameData _GameData;

	// Battle
	public BattleSimulationParamOutput _battleData;		// the battle result the Battle scene plays
	public WWWData _battleWWWData;						// the battle request that WWWBattleLoader sends
	public bool _isBossBattle;
	public long _battleBossIdx;
	public int _battleBossId;
	public long _bossIdx;								// the boss killed in the last boss battle
	public int _finderUserId;							// who found that boss

	public SearchReportDataManager _searchReportDataManager;

	public bool _isBackToLogin;

	// Platform integration in progress
	public string _intergrationID = string.Empty;
	public ConnectParamInput.LoginType _intergrationType = ConnectParamInput.LoginType.Guest;
	public string _intergrationChangeGuestID = string.Empty;

	private Dictionary<string, string> _environmentConfig = null;

	#region Login ids (kept between runs)
	public static string GuestID
	{
		get { return PlayerPrefs.GetString("GuestID", string.Empty); }
		set
		{
			PlayerPrefs.SetString("GuestID", value);
			PlayerPrefs.Save();
		}
	}

	public static string LastLoginID
	{
		get { return PlayerPrefs.GetString("LastLoginID", string.Empty); }
		set
		{
			PlayerPrefs.SetString("LastLoginID", value);
			PlayerPrefs.Save();
		}
	}

	public static ConnectParamInput.LoginType LastLoginType
	{
		get { return (ConnectParamInput.LoginType)PlayerPrefs.GetInt("LastLoginType", (int)ConnectParamInput.LoginType.Guest); }
		set
		{
			PlayerPrefs.SetInt("LastLoginType", (int)value);
			PlayerPrefs.Save();
		}
	}
	#endregion

	// A new session from the title: everything of the last player is dropped.
	public void Init()
	{
		_GameData.Init();

		_battleData = null;
		_battleWWWData = null;
		_isBossBattle = false;
		_battleBossIdx = 0;
		_battleBossId = 0;
		_bossIdx = 0;
		_finderUserId = 0;

		_searchReportDataManager = new SearchReportDataManager();

		_intergrationID = string.Empty;
		_intergrationType = ConnectParamInput.LoginType.Guest;
		_intergrationChangeGuestID = string.Empty;
	}

	public Inventory GetInventory()
	{
		return _GameData._inventory;
	}

	public string GetUserCode()
	{
		return TableManager.GetUserCode(_GameData._userId, _GameData._createTime);
	}

	public void PrintLogConsole(string msg)
	{
		Log.Normal(msg);
	}

	#region Environment
	// <Root><Config key="SERVER_ADDRESS" value="localhost:47598"/>...</Root>; string.Empty for a missing key.
	public string GetEnvironmentConfig(string key)
	{
		LoadEnvironmentConfig();

		string value = null;
		if (_environmentConfig.TryGetValue(key, out value))
		{
			return value;
		}

		return string.Empty;
	}

	// A value given at start (the host's command line) in place of the file's.
	public void SetEnvironmentConfig(string key, string value)
	{
		LoadEnvironmentConfig();
		_environmentConfig[key] = value;
	}

	private void LoadEnvironmentConfig()
	{
		if (_environmentConfig != null)
		{
			return;
		}

		_environmentConfig = new Dictionary<string, string>();

		TextAsset text = Resources.Load<TextAsset>(EnvironmentConfigName);
		if (text == null)
		{
			Log.Warning("no " + EnvironmentConfigName + " in Resources");
			return;
		}

		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		doc.LoadXml(text.text);

		XmlNode rootNode = doc.SelectSingleNode("/Root");
		if (rootNode == null)
		{
			return;
		}

		foreach (XmlNode node in rootNode.ChildNodes)
		{
			if (node.Attributes == null || node.Attributes["key"] == null)
			{
				continue;
			}

			string value = (node.Attributes["value"] != null) ? node.Attributes["value"].Value : string.Empty;
			_environmentConfig[node.Attributes["key"].Value] = value;
		}
	}
	#endregion
}
