/*
 * Fetches the monthly passes the user holds, converts each pass's end time, and stores them in the
 * inventory together with the current time. Req sets the user id and builds _webFormat with Ack as
 * the callback before the base Req. Ack parses the reply and, on success, fills every _endTime. It
 * then calls setMonthlyListData with the list and the current UTC time plus nine hours.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetMonthlyParamInput : WWWParamInput
{
	/// <summary>
	/// Set by the caller; Req adds only the user id.
	/// </summary>
	public bool _isReqChangeScene; // asked again on a scene change (the day may have turned)
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetMonthlyParamOutput : WWWParamOutput
{
	public List<GetMonthlyOutputData> _listData = new List<GetMonthlyOutputData>();
}

/// <summary>
/// A monthly pass the user holds.
/// </summary>
[System.Serializable]
public class GetMonthlyOutputData
{
	public int _shopId;
	public int _todayCount; // uses taken today
	public DateTime _endTime; // made from _endTimeDouble
	public double _endTimeDouble;
}

/// <summary>
/// Loads the monthly passes the user holds.
/// </summary>
public class WWWGetMonthly : WWWData
{
	#region [Field]
	private string _baseURL = "content/shop/getMonthly/";

	public GetMonthlyParamInput _inputParam = new GetMonthlyParamInput();
	public GetMonthlyParamOutput _outputParam = new GetMonthlyParamOutput();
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
		_outputParam = JsonUtility.FromJson<GetMonthlyParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		foreach (GetMonthlyOutputData data in _outputParam._listData)
		{
			// Epoch milliseconds become a DateTime; a value under 1 gives the default DateTime.
			data._endTime = data._endTimeDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(data._endTimeDouble);
		}

		// The second argument is taken now, when the reply is handled, not when the request was
		// built.
		Global.Instance._GameData._inventory.setMonthlyListData(_outputParam._listData, DateTime.UtcNow.AddHours(9));

		return _outputParam;
	}
	#endregion
}
