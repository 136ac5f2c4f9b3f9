/*
 * Sends the free industry points and a list of industries switched on or off. On success, the
 * point count and industry list the server returns replace GameData's values. Req stamps the user
 * id and registers Ack before the base request. A non-success result is logged and returned, so
 * the local points and list keep their earlier values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class IndustryChangeParamInput : WWWParamInput
{
	/// <summary>
	/// The request list uses the small on/off record, but the reply list uses
	/// GetIndustryPramOutPutData, which is what the inventory receives.
	/// </summary>
	public int _industryPoint; // points left free
	public List<IndustryChangePramOutPutData> _listData = new List<IndustryChangePramOutPutData>();
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class IndustryChangeParamOutput : WWWParamOutput
{
	public int _industryPoint;
	public List<GetIndustryPramOutPutData> _listData = new List<GetIndustryPramOutPutData>();
}

/// <summary>
/// An industry switched on or off.
/// </summary>
[System.Serializable]
public class IndustryChangePramOutPutData
{
	public int _industryIdx;
	/// <summary>
	/// The flag is sent as a byte rather than a bool.
	/// </summary>
	public byte _isEnable;
}

/// <summary>
/// Saves which industries are switched on.
/// </summary>
public class WWWIndustryChange : WWWData
{
	#region [Field]
	private string _baseURL = "content/industry/industryChange/";

	public IndustryChangeParamInput _inputParam = new IndustryChangeParamInput();
	public IndustryChangeParamOutput _outputParam = new IndustryChangeParamOutput();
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
		_outputParam = JsonUtility.FromJson<IndustryChangeParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The server's point count replaces the local one, even where it differs from what was
		// sent.
		Global.Instance._GameData._industryPoint = _outputParam._industryPoint;
		Global.Instance._GameData._inventory.setIndustryListData(_outputParam._listData);

		return _outputParam;
	}
	#endregion
}
