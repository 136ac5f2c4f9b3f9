/*
 * Sends the request to close an occupied dungeon and applies the reply. On success Ack merges the
 * returned items, removes the dungeon by the index from the request, and converts and stores the
 * returned world. It then closes the dungeon popup and refreshes the world in the world scene. A
 * failed result logs and changes nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CloseDungeonParamInput : WWWParamInput
{
	public long _dungeonIdx;
	public int _dungeonId;
	public long _worldIdx;
	public int _worldId;
}

public class CloseDungeonParamOutput : WWWParamOutput
{
	public List<Item> _itemList = new List<Item>();
	public GetWorldPramOutPutData _data = new GetWorldPramOutPutData();
}

/// <summary>
/// Closes (deletes) an occupied dungeon for its reward items; the dungeon is removed and the world
/// comes back.
/// </summary>
public class WWWCloseDungeon : WWWData
{
	private string _baseURL = "content/world/closeDungeon/";

	public CloseDungeonParamInput _inputParam = new CloseDungeonParamInput();
	public CloseDungeonParamOutput _outputParam = new CloseDungeonParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<CloseDungeonParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance.GetInventory().changeItemListData(_outputParam._itemList);
		// Removal uses the request's _dungeonIdx, as the reply carries no dungeon index.
		Global.Instance.GetInventory().RemoveDungeon(_inputParam._dungeonIdx);
		// Timestamps below 1 become default(DateTime); others are milliseconds after the Unix
		// epoch, so 86,400,000 is one day after it.
		_outputParam._data._findDungeonLimit = (1d > _outputParam._data._findDungeonLimitDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findDungeonLimitDouble);
		_outputParam._data._findMonsterLimit = (1d > _outputParam._data._findMonsterLimitDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findMonsterLimitDouble);
		_outputParam._data._findEssenceUpdate = (1d > _outputParam._data._findEssenceUpdateDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findEssenceUpdateDouble);
		Global.Instance.GetInventory().SetWorld(_outputParam._data);

		PopupManager.Instance.Close(PopupManager.PopupType.Dungeon, Define.PopupAnimation.Close);

		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		if (null != worldScene)
		{
			// The scene is refreshed with the request's _worldId, not the id in the returned world
			// data.
			worldScene.GetWorldManager().UpdateWorldState(_inputParam._worldId);
		}

		return _outputParam;
	}
}
