/*
 * Fetches the characters offered in the pub by slot, with their grade, and the time the pub next
 * changes them, and stores both in the inventory. Req sets the user id and builds _webFormat with
 * Ack as the callback before the base Req. Ack parses the reply and, on success, converts the
 * next-change time and calls setPubListData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetPubParamInput : WWWParamInput
{
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetPubParamOutput : WWWParamOutput
{
	public List<GetPubPramOutPutData> _listData = new List<GetPubPramOutPutData>();
	public double _nextUpdateDouble; // when the pub changes its characters, JST
}

/// <summary>
/// Serializable so JsonUtility can fill the list elements; each element is one slot.
/// </summary>
[System.Serializable]
public class GetPubPramOutPutData
{
	public byte _slot;
	public int _id; // character design id
	public int _grade;
}

/// <summary>
/// Loads the characters on offer in the pub and the time of its next change.
/// </summary>
public class WWWGetPub : WWWData
{
	#region [Field]
	private string _baseURL = "content/character/getPub/";

	public GetPubParamInput _inputParam = new GetPubParamInput();
	public GetPubParamOutput _outputParam = new GetPubParamOutput();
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
		_outputParam = JsonUtility.FromJson<GetPubParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Epoch milliseconds become a DateTime with no zone shift applied here. A value under 1
		// gives the default DateTime.
		DateTime nextUpdate = _outputParam._nextUpdateDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._nextUpdateDouble);
		Global.Instance._GameData._inventory.setPubListData(_outputParam._listData, nextUpdate);

		return _outputParam;
	}
	#endregion
}
