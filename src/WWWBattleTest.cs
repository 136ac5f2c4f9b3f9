using UnityEngine;

/// <summary>
/// Test PVP battle between two parties of the user's own units. The battle is worked out on the
/// client (WWWBattleLoader.CalcBattle) and its result is sent to the server. The statics are the
/// test tool's switches and the tally of the 100-run mode.
/// </summary>
public class WWWBattleTest : WWWData
{
	string _baseURL = "content/battle/battleTest/";

	public static bool _isLoop = false;
	public static bool _isOnlyServerData = false;
	public static bool _isBattle100 = false;
	public static int _isBattle100WinCount = 0;
	public static int _isBattle100LoseCount = 0;
	public static int _isBattle100DrawCount = 0;

	// The input of the last test battle sent, which the loop mode fights again.
	private static BattleTestParamInput _loopInputParam = null;

	public BattleTestParamInput _inputParam = new BattleTestParamInput();
	public BattleSimulationParamOutput _outputParam = new BattleSimulationParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_inputParam._battleType = Battle.BattleType.Battle_PVP_TEST;
		_loopInputParam = _inputParam;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack, true);

		base.Req();
	}

	/// <summary>
	/// Takes the parties of the last test battle for the next run; the battle loader sends it.
	/// </summary>
	public void LoopReq()
	{
		if (null == _loopInputParam)
		{
			return;
		}

		_inputParam._charIdxList.AddRange(_loopInputParam._charIdxList);
		_inputParam._monIdxList.AddRange(_loopInputParam._monIdxList);
		_inputParam._charIdxList2.AddRange(_loopInputParam._charIdxList2);
		_inputParam._monIdxList2.AddRange(_loopInputParam._monIdxList2);
		_inputParam._lordIdx = _loopInputParam._lordIdx;
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<BattleSimulationParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The loader copies the client's run into this unless only the server's data is wanted.
		_outputParam._battleType = Battle.BattleType.Battle_PVP_TEST;
		Global.Instance._battleData = null;
		Global.Instance._battleData = _outputParam;

		return _outputParam;
	}
}
