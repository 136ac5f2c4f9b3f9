/*
 * Fetches the design ids of the monsters in fashion and stores them in the inventory. Req sets the
 * user id and builds _webFormat with Ack as the callback before the base Req. Ack parses the reply
 * and passes the id list to setPopularMonsterListData only on STATE_SUCCESS; otherwise it logs and
 * returns.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetPopularMonsterParamInput : WWWParamInput
{
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetPopularMonsterParamOutput : WWWParamOutput
{
	public List<int> _listData = new List<int>(); // design ids of the monsters in fashion
}

/// <summary>
/// Loads the design ids of the monsters currently in fashion.
/// </summary>
public class WWWGetPopularMonster : WWWData
{
	#region [Field]
	private string _baseURL = "content/monster/getPopularMonster/";

	public GetPopularMonsterParamInput _inputParam = new GetPopularMonsterParamInput();
	public GetPopularMonsterParamOutput _outputParam = new GetPopularMonsterParamOutput();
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
		_outputParam = JsonUtility.FromJson<GetPopularMonsterParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The list holds plain int ids with no other fields; an empty list is passed on as is.
		Global.Instance._GameData._inventory.setPopularMonsterListData(_outputParam._listData);

		return _outputParam;
	}
	#endregion
}
