/*
 * Requests a city in an other world and, on success, passes the returned city list to the
 * inventory's SetCityInfo. It then looks up the requested city there to record its world index in
 * GameData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CreateCityParamInput : WWWParamInput
{
	public int _cityId;
	public int _worldId;
}

public class CreateCityParamOutput : WWWParamOutput
{
	public List<CityInfoData> _cityInfoList = new List<CityInfoData>();
}

/// <summary>
/// Opens (creates) the user's city in an other world; the city info comes back.
/// </summary>
public class WWWCreateCity : WWWData
{
	private string _baseURL = "content/otherworld/createCity/";

	public CreateCityParamInput _inputParam = new CreateCityParamInput();
	public CreateCityParamOutput _outputParam = new CreateCityParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<CreateCityParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance.GetInventory().SetCityInfo(_outputParam._cityInfoList);

		// Looked up after SetCityInfo so the new data is searched; if the requested id is not
		// found, GameData keeps its old indices.
		CityInfoData cityInfo = Global.Instance.GetInventory().GetCityInfo(_inputParam._cityId);
		if (null != cityInfo)
		{
			Global.Instance._GameData._otherWorldIdx = cityInfo._worldIdx;
			Global.Instance._GameData._otherWorldCityIdx = cityInfo._worldIdx;
		}

		return _outputParam;
	}
}
