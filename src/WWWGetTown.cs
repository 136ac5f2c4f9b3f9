/*
 * Fetches the town's built facilities and its overall state, and on success loads both into the
 * inventory. Req stamps the user id and registers Ack as the callback before the base request. Ack
 * parses the JSON, which fills the list of facility records and the single state record. A
 * non-success result is logged and neither part is stored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetTownParamInput : WWWParamInput
{
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetTownParamOutput : WWWParamOutput
{
	/// <summary>
	/// Both element types are marked Serializable, which JsonUtility needs in order to fill them
	/// from the reply.
	/// </summary>
	public List<GetTownPramOutPutData> _listData = new List<GetTownPramOutPutData>();
	public TownStatePramOutPutData _townState = new TownStatePramOutPutData();
}

/// <summary>
/// A facility built in the town.
/// </summary>
[System.Serializable]
public class GetTownPramOutPutData
{
	/// <summary>
	/// Each facility record carries its own index, table id, slot, level and reward period.
	/// </summary>
	public long _idx;
	public int _facilityId;
	public short _slot;
	public byte _level;
	public int _period; // turns since the last reward
}

/// <summary>
/// Holds the town id, name, total turns and ten character slot fields, one long per slot, that
/// arrive with the reply.
/// </summary>
[System.Serializable]
public class TownStatePramOutPutData
{
	public int _townId;
	public string _townName;
	public long _totalTurn;
	public long _charSlot1;
	public long _charSlot2;
	public long _charSlot3;
	public long _charSlot4;
	public long _charSlot5;
	public long _charSlot6;
	public long _charSlot7;
	public long _charSlot8;
	public long _charSlot9;
	public long _charSlot10;
}

/// <summary>
/// Loads the town facilities and the town state into the inventory.
/// </summary>
public class WWWGetTown : WWWData
{
	#region [Field]
	private string _baseURL = "content/town/getTown/";

	public GetTownParamInput _inputParam = new GetTownParamInput();
	public GetTownParamOutput _outputParam = new GetTownParamOutput();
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
		_outputParam = JsonUtility.FromJson<GetTownParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._inventory.setTownListData(_outputParam._listData);
		// The facility list is stored first and the state record is then handed whole to
		// SetTownState on the inventory's town state.
		Global.Instance._GameData._inventory._townState.SetTownState(_outputParam._townState);

		return _outputParam;
	}
	#endregion
}
