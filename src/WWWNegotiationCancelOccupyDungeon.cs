/*
 * Gives up an occupied dungeon by negotiation and applies the reward. Req stamps the user id and
 * builds the web format with Ack as its callback. On failure Ack logs and returns. Otherwise it
 * converts the world's time fields, reads the found dungeon id from the current world, and stores
 * the gold, items and new world. It then drops the world's ad entry, updates the map if the world
 * scene is current, closes the destroy popup and shows the reward popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class NegotiationCancelOccupyDungeonParamInput : WWWParamInput
{
	public long _worldIdx;
	public int _worldId;
	public long _closeAds; // the ad entry of the world (GameData._dungeonAdsList), 0 if none
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class NegotiationCancelOccupyDungeonParamOutput : WWWParamOutput
{
	public long _gold;
	public bool _isAds; // the ad bonus was given
	public GetWorldPramOutPutData _data = new GetWorldPramOutPutData();
	public List<Item> _itemList = new List<Item>();
}

/// <summary>
/// A dungeon to give up, as the search report sends a list of them.
/// </summary>
[System.Serializable]
public class CancelOccupyDataInput
{
	public long _worldIdx;
	public int _worldId;
	public long _closeAds;
}

/// <summary>
/// Gives up a dungeon by negotiation, for a reward.
/// </summary>
public class WWWNegotiationCancelOccupyDungeon : WWWData
{
	#region [Field]
	private string _baseURL = "content/world/negotiationCancelOccupyDungeon/";

	public NegotiationCancelOccupyDungeonParamInput _inputParam = new NegotiationCancelOccupyDungeonParamInput();
	public NegotiationCancelOccupyDungeonParamOutput _outputParam = new NegotiationCancelOccupyDungeonParamOutput();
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
		_outputParam = JsonUtility.FromJson<NegotiationCancelOccupyDungeonParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Times arrive as milliseconds since 1970-01-01 in the Double fields. A value below 1
		// becomes the default DateTime instead of the epoch; for example, 86400000 gives one day
		// after the epoch.
		_outputParam._data._findMonsterLimit = _outputParam._data._findMonsterLimitDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findMonsterLimitDouble);
		_outputParam._data._findDungeonLimit = _outputParam._data._findDungeonLimitDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findDungeonLimitDouble);
		_outputParam._data._findEssenceUpdate = _outputParam._data._findEssenceUpdateDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findEssenceUpdateDouble);

		// The found dungeon given up, read before the world is overwritten.
		int dungeonId = Global.Instance._GameData._inventory.GetWorld(_inputParam._worldId)._findDungeonId;

		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
		Global.Instance._GameData._inventory.SetWorld(_outputParam._data);
		// The ad entry for this world is removed by world id once the negotiation has succeeded.
		Global.Instance._GameData._dungeonAdsList.Remove(_inputParam._worldId);
		SceneDirector.Instance.UpdateMoneyInfo();

		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		// The map is updated only when the current scene is a WorldScene with a manager; in any
		// other scene only the stored world data changes.
		WorldManager worldManager = (worldScene != null) ? worldScene.GetWorldManager() : null;

		if (worldManager != null)
		{
			worldManager.UpdateWorldDungeonState(_inputParam._worldId);
		}

		PopupManager.Instance.Close(PopupManager.PopupType.DungeonDestroy);
		PopupDungeonDestroyReward popup = PopupManager.Instance.Show<PopupDungeonDestroyReward>(PopupManager.PopupType.DungeonDestroyReward);
		// The dungeon id read before SetWorld is passed here, together with whether the ad bonus
		// was given.
		popup.InitPopup(true, dungeonId, _outputParam._isAds);

		return _outputParam;
	}
	#endregion
}
