/*
 * Fetches the newest index of three storages (normal, auction and master) and passes them to the
 * inventory, then runs the same new-storage check as WWWGetStorage. Req fills in the user id and
 * binds Ack before the base request. A failed result is logged and returned before anything is
 * stored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetStorageCountParamInput : WWWParamInput
{
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetStorageCountParamOutput : WWWParamOutput
{
	/// <summary>
	/// There are three separate long counters, one per storage kind. They are copied into the
	/// inventory unchanged.
	/// </summary>
	public long _normalLastIdx;
	public long _auctionLastIdx;
	public long _masterLastIdx;
}

/// <summary>
/// Loads the newest index of each storage, which the menus compare with the last one viewed.
/// </summary>
public class WWWGetStorageCount : WWWData
{
	#region [Field]
	private string _baseURL = "content/storage/getStorageCount/";

	public GetStorageCountParamInput _inputParam = new GetStorageCountParamInput();
	public GetStorageCountParamOutput _outputParam = new GetStorageCountParamOutput();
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
		_outputParam = JsonUtility.FromJson<GetStorageCountParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The argument order is normal, auction, master. Swapping two arguments would give one
		// storage another's index.
		Global.Instance._GameData._inventory.setStorageLastIdx(_outputParam._normalLastIdx, _outputParam._auctionLastIdx, _outputParam._masterLastIdx);
		Global.Instance._GameData._inventory.CheckNewStorage();

		return _outputParam;
	}
	#endregion
}
