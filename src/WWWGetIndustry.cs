/*
 * Fetches the industries the user has raised and stores them in the inventory. Req sets the user
 * id and builds _webFormat with Ack as the callback before the base Req. Ack parses the JSON reply
 * and passes the list to setIndustryListData only on success. On failure it logs and returns the
 * parsed reply, leaving the inventory as it was.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetIndustryParamInput : WWWParamInput
{
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetIndustryParamOutput : WWWParamOutput
{
	public List<GetIndustryPramOutPutData> _listData = new List<GetIndustryPramOutPutData>();
}

[System.Serializable]
public class GetIndustryPramOutPutData
{
	public int _industryIdx;
	public byte _isEnable; // 0: the effect is off
	/// <summary>
	/// Kept as a byte, so a level lies in 0 to 255.
	/// </summary>
	public byte _level;
}

/// <summary>
/// Loads the industries the user has raised.
/// </summary>
public class WWWGetIndustry : WWWData
{
	#region [Field]
	private string _baseURL = "content/industry/getIndustry/";

	public GetIndustryParamInput _inputParam = new GetIndustryParamInput();
	public GetIndustryParamOutput _outputParam = new GetIndustryParamOutput();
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
		_outputParam = JsonUtility.FromJson<GetIndustryParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._inventory.setIndustryListData(_outputParam._listData);

		return _outputParam;
	}
	#endregion
}
