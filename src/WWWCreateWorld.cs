/*
 * Requests the user's other-world data for the world ids in _worldList; on success the returned
 * city info is passed to the inventory's SetCityInfo and nothing else changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CreateWorldParamInput : WWWParamInput
{
	public List<int> _worldList = new List<int>();
}

public class CreateWorldParamOutput : WWWParamOutput
{
	public List<CityInfoData> _cityInfoList = new List<CityInfoData>();
}

/// <summary>
/// Creates the user's data for the listed other worlds that it lacks; their city info comes back.
/// </summary>
public class WWWCreateWorld : WWWData
{
	private string _baseURL = "content/otherworld/createWorld/";

	public CreateWorldParamInput _inputParam = new CreateWorldParamInput();
	public CreateWorldParamOutput _outputParam = new CreateWorldParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<CreateWorldParamOutput>(response);

		// On failure the inventory is left as it was, and WWWData ends the request as failed from
		// the returned result.
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance.GetInventory().SetCityInfo(_outputParam._cityInfoList);

		return _outputParam;
	}
}
