/*
 * Collects the items a sanctum has made for the user, with the sanctum identified by world, city,
 * sanctum index and id, and slot. Req sets the user id and builds _webFormat with Ack as the
 * callback before the base Req. On success, Ack passes the returned items to changeItemListData
 * and stores the updated sanctum with SetNewEssence. If the current scene is an OtherWorldScene
 * with a manager, Ack also reports the tile, item id and count to AddNewEssenceProduction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetNewEssenceProductionParamInput : WWWParamInput
{
	public int _worldId;
	public int _cityId;
	public long _newEssenceIdx;
	public int _newEssenceId;
	public byte _slot;
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetNewEssenceProductionParamOutput : WWWParamOutput
{
	public int _tileId;
	public int _itemId; // design id of the item made
	/// <summary>
	/// The amount collected, passed with _tileId and _itemId to the other-world manager.
	/// </summary>
	public long _count;
	public NewEssenceData _essenceData = new NewEssenceData();
	public List<Item> _itemList = new List<Item>();
}

/// <summary>
/// Collects the user's share of what a sanctum has made.
/// </summary>
public class WWWGetNewEssenceProduction : WWWData
{
	#region [Field]
	private string _baseURL = "content/newEssence/getNewEssenceProduction/";

	public GetNewEssenceProductionParamInput _inputParam = new GetNewEssenceProductionParamInput();
	public GetNewEssenceProductionParamOutput _outputParam = new GetNewEssenceProductionParamOutput();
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
		_outputParam = JsonUtility.FromJson<GetNewEssenceProductionParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The inventory is updated before the scene is told, so both updates happen even when no
		// OtherWorldScene is showing.
		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
		Global.Instance._GameData._inventory.SetNewEssence(_outputParam._essenceData);

		OtherWorldScene otherWorldScene = SceneDirector.GetCurScene() as OtherWorldScene;
		if (otherWorldScene != null && otherWorldScene.GetOtherWorldManager() != null)
		{
			otherWorldScene.GetOtherWorldManager().AddNewEssenceProduction(_outputParam._tileId, _outputParam._itemId, _outputParam._count);
		}

		return _outputParam;
	}
	#endregion
}
