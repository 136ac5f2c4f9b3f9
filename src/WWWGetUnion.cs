/*
 * Fetches the list of unions and, on success, passes it to UnionManager. Req stamps the user id
 * and binds Ack as the callback before the base request runs. A non-success result is logged and
 * returned without touching UnionManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetUnionParamInput : WWWParamInput
{
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetUnionParamOutput : WWWParamOutput
{
	public List<UnionDataParam> _listData = new List<UnionDataParam>();
}

/// <summary>
/// Loads the state of the unions.
/// </summary>
public class WWWGetUnion : WWWData
{
	#region [Field]
	private string _baseURL = "content/union/getUnion/";

	public GetUnionParamInput _inputParam = new GetUnionParamInput();
	public GetUnionParamOutput _outputParam = new GetUnionParamOutput();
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
		_outputParam = JsonUtility.FromJson<GetUnionParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Unlike most of these requests, the result goes to the UnionManager singleton and not to
		// GameData's inventory.
		UnionManager.Instance.SetUnionList(_outputParam._listData);

		return _outputParam;
	}
	#endregion
}
