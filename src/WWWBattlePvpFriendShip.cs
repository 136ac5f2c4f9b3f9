/*
 * Sends a friendly PVP battle against the user in _enemyUserId. Ack changes no money or items. On
 * STATE_SUCCESS it only keeps the reply as the current battle data, and on any other result it
 * logs and returns the reply.
 */
using UnityEngine;

/// <summary>
/// Friendly PVP battle against a friend or guild member; nothing is gained or lost.
/// </summary>
public class BattlePvpFriendShipParamInput : BattleSimulationParamInput
{
	public int _enemyUserId;
}

public class WWWBattlePvpFriendShip : WWWData
{
	string _baseURL = "content/battle/battlePvpFriendShip/";

	public BattlePvpFriendShipParamInput _inputParam = new BattlePvpFriendShipParamInput();
	public BattleSimulationParamOutput _outputParam = new BattleSimulationParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_inputParam._battleType = Battle.BattleType.Battle_PVP_FriendShip;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack, true);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<BattleSimulationParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Unlike ranked PVP, no union checks or mission progress follow this battle.
		Global.Instance._battleData = null;
		Global.Instance._battleData = _outputParam;

		return _outputParam;
	}
}
