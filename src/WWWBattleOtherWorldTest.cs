using UnityEngine;

/// <summary>
/// Other-world test battle: like WWWBattleTest, with the lord given in the input. The battle is
/// worked out on the client and its result sent to the server.
/// </summary>
public class WWWBattleOtherWorldTest : WWWData
{
	string _baseURL = "content/battle/battleOtherWorldTest/";

	public BattleOtherWorldTestParamInput _inputParam = new BattleOtherWorldTestParamInput();
	public BattleSimulationParamOutput _outputParam = new BattleSimulationParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_inputParam._battleType = Battle.BattleType.Battle_Other_TEST;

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

		_outputParam._battleType = Battle.BattleType.Battle_Other_TEST;
		Global.Instance._battleData = null;
		Global.Instance._battleData = _outputParam;

		return _outputParam;
	}
}
