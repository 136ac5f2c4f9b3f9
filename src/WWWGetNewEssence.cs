/*
 * Fetches the sanctums the user takes part in and stores them in the inventory one by one. Req
 * sets the user id and builds _webFormat with Ack as the callback before calling the base Req. Ack
 * parses the reply and, on success, calls SetNewEssence for each element in reply order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetNewEssenceParamInput : WWWParamInput
{
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetNewEssenceParamOutput : WWWParamOutput
{
	public List<NewEssenceData> _listData = new List<NewEssenceData>();
}

/// <summary>
/// Loads the sanctums the user takes part in.
/// </summary>
public class WWWGetNewEssence : WWWData
{
	#region [Field]
	private string _baseURL = "content/newEssence/getNewEssence/";

	public GetNewEssenceParamInput _inputParam = new GetNewEssenceParamInput();
	public GetNewEssenceParamOutput _outputParam = new GetNewEssenceParamOutput();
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
		_outputParam = JsonUtility.FromJson<GetNewEssenceParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Elements go through SetNewEssence singly, the same setter WWWGetNewEssenceProduction
		// uses for one updated sanctum. An empty list changes nothing.
		foreach (NewEssenceData data in _outputParam._listData)
		{
			Global.Instance._GameData._inventory.SetNewEssence(data);
		}

		return _outputParam;
	}
	#endregion
}
