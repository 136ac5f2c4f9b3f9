/*
 * Fetches the storage entries waiting for the user and, on success, stores the list in the
 * inventory and then runs its new-storage check. Req sets the user id and registers Ack before the
 * base request. A non-success result is logged and leaves the inventory as it was.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetStorageParamInput : WWWParamInput
{
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetStorageParamOutput : WWWParamOutput
{
	public List<Storage> _listData = new List<Storage>();
}

/// <summary>
/// Loads the storage (mail box) entries waiting to be received.
/// </summary>
public class WWWGetStorage : WWWData
{
	#region [Field]
	private string _baseURL = "content/storage/getStorage/";

	public GetStorageParamInput _inputParam = new GetStorageParamInput();
	public GetStorageParamOutput _outputParam = new GetStorageParamOutput();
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
		_outputParam = JsonUtility.FromJson<GetStorageParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._inventory.setStorageListData(_outputParam._listData);
		// The check comes after the store, so it runs once this reply's entries are in the
		// inventory. WWWGetStorageCount makes the same call after it updates the last indexes.
		Global.Instance._GameData._inventory.CheckNewStorage();

		return _outputParam;
	}
	#endregion
}
