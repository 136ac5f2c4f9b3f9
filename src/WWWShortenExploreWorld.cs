/*
 * Spends speed-up items to shorten a character's exploration of a world and applies the new world
 * state. Req puts the user id on the input and queues the request with Ack as callback. On success
 * Ack turns the three raw world times into DateTimes, passes the changed items to the inventory
 * and stores the world data. It then updates the world map when the current scene is a WorldScene
 * and refreshes the speed-up popup if it is open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class ShortenExploreWorldParamInput : WWWParamInput
{
	public long _worldIdx;
	public int _worldId;
	public long _charIdx;
	public int _charId;
	public int _itemId; // the speed-up item
	/// <summary>
	/// How many of _itemId to spend.
	/// </summary>
	public int _itemCount;
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class ShortenExploreWorldParamOutput : WWWParamOutput
{
	/// <summary>
	/// World data as sent; its DateTime fields are filled in Ack from their double counterparts.
	/// </summary>
	public GetWorldPramOutPutData _data = new GetWorldPramOutPutData();
	public List<Item> _itemList = new List<Item>();
}

/// <summary>
/// Shortens an exploration with speed-up items.
/// </summary>
public class WWWShortenExploreWorld : WWWData
{
	#region [Field]
	private string _baseURL = "content/world/shortenExploreWorld/";

	public ShortenExploreWorldParamInput _inputParam = new ShortenExploreWorldParamInput();
	public ShortenExploreWorldParamOutput _outputParam = new ShortenExploreWorldParamOutput();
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
		_outputParam = JsonUtility.FromJson<ShortenExploreWorldParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Each raw time counts milliseconds from the Unix epoch; a value below 1 gives the default
		// DateTime instead. For example 86400000 becomes one day after the epoch, while 0 gives
		// year 1.
		_outputParam._data._findMonsterLimit = _outputParam._data._findMonsterLimitDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findMonsterLimitDouble);
		_outputParam._data._findDungeonLimit = _outputParam._data._findDungeonLimitDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findDungeonLimitDouble);
		_outputParam._data._findEssenceUpdate = _outputParam._data._findEssenceUpdateDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findEssenceUpdateDouble);

		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
		Global.Instance._GameData._inventory.SetWorld(_outputParam._data);

		// The as cast yields null in any other scene, and the map update is then skipped.
		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		WorldManager worldManager = (worldScene != null) ? worldScene.GetWorldManager() : null;

		if (worldManager != null)
		{
			worldManager.UpdateWorldState(_inputParam._worldId);
		}

		PopupSearchSpeedUp popup = PopupManager.Instance.GetPopupScript<PopupSearchSpeedUp>(PopupManager.PopupType.SearchSpeedUp);
		if (popup != null)
		{
			popup.UpdateInformation();
		}

		return _outputParam;
	}
	#endregion
}
