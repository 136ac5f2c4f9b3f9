/*
 * Fetches the seconds left on the extra camp ticket and, on success, stores that value in the
 * inventory. Req fills in the user id and binds Ack as the reply handler before the base request
 * runs. A failed result is logged and leaves the stored value unchanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetTicketWorldCampParamInput : WWWParamInput
{
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetTicketWorldCampParamOutput : WWWParamOutput
{
	/// <summary>
	/// This is a double, so parts of a second are kept: 90.5 means one and a half minutes and half
	/// a second.
	/// </summary>
	public double _remainSec; // seconds left on the extra camp ticket
}

/// <summary>
/// Loads the time left on the extra camp ticket.
/// </summary>
public class WWWGetTicketWorldCamp : WWWData
{
	#region [Field]
	private string _baseURL = "content/world/getTicketWorldCamp/";

	public GetTicketWorldCampParamInput _inputParam = new GetTicketWorldCampParamInput();
	public GetTicketWorldCampParamOutput _outputParam = new GetTicketWorldCampParamOutput();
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
		_outputParam = JsonUtility.FromJson<GetTicketWorldCampParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The value is copied as received; nothing here counts it down.
		Global.Instance._GameData._inventory._campTicketRemainSec = _outputParam._remainSec;

		return _outputParam;
	}
	#endregion
}
