/*
 * Fetches the user's suppressors and, on success, sets each entry into the inventory. Req stamps
 * the user id and registers Ack as the reply handler before the base request runs. Ack parses the
 * JSON and logs and returns any non-success result without touching the inventory.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetSuppressorParamInput : WWWParamInput
{
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetSuppressorParamOutput : WWWParamOutput
{
	public List<SuppressorData> _listData = new List<SuppressorData>();
}

/// <summary>
/// Loads the user's suppressors.
/// </summary>
public class WWWGetSuppressor : WWWData
{
	#region [Field]
	private string _baseURL = "content/suppressor/getSuppressor/";

	public GetSuppressorParamInput _inputParam = new GetSuppressorParamInput();
	public GetSuppressorParamOutput _outputParam = new GetSuppressorParamOutput();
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
		_outputParam = JsonUtility.FromJson<GetSuppressorParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Each entry is set on its own. An empty list sets nothing, and suppressors already held
		// but absent from the reply are not removed here.
		foreach (SuppressorData data in _outputParam._listData)
		{
			Global.Instance._GameData._inventory.SetSuppressorData(data);
		}

		return _outputParam;
	}
	#endregion
}
