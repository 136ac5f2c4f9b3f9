using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A server battle and the client's replay of it, side by side.
/// </summary>
public class CheckBattleParamInput : WWWParamInput
{
	public Battle.BattleType _battleTypeServer;
	public int _player1Server;
	public int _player2Server;
	public byte _winServer;
	public decimal _timeServer;
	public int _startFightRandomSeedServer;
	public List<BattleObject> _initPlayer1ObjectListServer = new List<BattleObject>();
	public List<BattleObject> _initPlayer2ObjectListServer = new List<BattleObject>();
	public int _listDataCountServer;

	public Battle.BattleType _battleTypeClient;
	public int _player1Client;
	public int _player2Client;
	public byte _winClient;
	public decimal _timeClient;
	public int _startFightRandomSeedClient;
	public List<BattleObject> _initPlayer1ObjectListClient = new List<BattleObject>();
	public List<BattleObject> _initPlayer2ObjectListClient = new List<BattleObject>();
	public int _listDataCountClient;
}

public class CheckBattleParamOutput : WWWParamOutput
{
}

/// <summary>
/// Reports a replay that came out differently from the server's battle. The battle loader fills the
/// pending report (www) and the Battle scene sends it.
/// </summary>
public class WWWCheckBattle : WWWData
{
	string _baseURL = "content/battle/checkBattle/";

	public static WWWCheckBattle www = null;

	public CheckBattleParamInput _inputParam = new CheckBattleParamInput();
	public CheckBattleParamOutput _outputParam = new CheckBattleParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public override bool isIndicator()
	{
		return false;
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<CheckBattleParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The report is sent once.
		if (this == www)
		{
			www = null;
		}

		return _outputParam;
	}
}
