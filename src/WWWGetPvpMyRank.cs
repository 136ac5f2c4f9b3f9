/*
 * Fetches the user's PvP rank and rank points and records them in the game data, keeping the
 * earlier record as the previous one. Req sets the user id and builds _webFormat with Ack as the
 * callback before the base Req. Ack parses the reply and, on success, moves _curPvpInfo into
 * _prevPvpInfo, stores a new PvpInfo, and stamps the fetch time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetPvpMyRankParamInput : WWWParamInput
{
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetPvpMyRankParamOutput : WWWParamOutput
{
	public int _rank;
	public int _rankPoint;
}

/// <summary>
/// Loads the user's PvP rank; the one held before is kept as the previous.
/// </summary>
public class WWWGetPvpMyRank : WWWData
{
	#region [Field]
	private string _baseURL = "content/pvp/getPvpMyRank/";

	public GetPvpMyRankParamInput _inputParam = new GetPvpMyRankParamInput();
	public GetPvpMyRankParamOutput _outputParam = new GetPvpMyRankParamOutput();
	#endregion

	#region [Method]
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(Ack));

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<GetPvpMyRankParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._prevPvpInfo = Global.Instance._GameData._curPvpInfo;
		// The previous record is moved out on the line above before this replacement; swapping the
		// two lines would lose it.
		Global.Instance._GameData._curPvpInfo = new PvpInfo();
		Global.Instance._GameData._curPvpInfo._rank = _outputParam._rank;
		Global.Instance._GameData._curPvpInfo._rankPoint = _outputParam._rankPoint;
		// The current UTC time plus nine hours, taken when the reply is handled.
		Global.Instance._GameData._getPvpRankTime = DateTime.UtcNow.AddHours(9);

		return _outputParam;
	}
	#endregion
}
