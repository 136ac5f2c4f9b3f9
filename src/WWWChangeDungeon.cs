/*
 * Sends the remodel request for a dungeon and applies its cost and result. On success Ack stores
 * the returned gold, item list and dungeon data, tells the remodel popup it succeeded and
 * refreshes dungeon state in the world scene. On a failed result it logs and leaves all state as
 * it was.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChangeDungeonParamInput : WWWParamInput
{
	public long _dungeonIdx;
	public int _dungeonId;
	public int _changeDungeonId;
}

public class ChangeDungeonParamOutput : WWWParamOutput
{
	public long _gold;
	public List<Item> _itemList = new List<Item>();
	public GetDungeonPramOutPutData _dungeonData = new GetDungeonPramOutPutData();
}

/// <summary>
/// Remodels a dungeon into another dungeon; the dungeon comes back and the remodel popup is told.
/// </summary>
public class WWWChangeDungeon : WWWData
{
	private string _baseURL = "content/world/changeDungeon/";

	public ChangeDungeonParamInput _inputParam = new ChangeDungeonParamInput();
	public ChangeDungeonParamOutput _outputParam = new ChangeDungeonParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<ChangeDungeonParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Gold and items are replaced from the reply rather than adjusted locally, so the client
		// takes the server's totals as they are instead of subtracting a cost itself.
		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance.GetInventory().changeItemListData(_outputParam._itemList);
		Global.Instance.GetInventory().SetDungeonData(_outputParam._dungeonData);

		PopupDungeonRemodel popup = PopupManager.Instance.GetPopupScript<PopupDungeonRemodel>(PopupManager.PopupType.DungeonRemodel);
		if (null != popup)
		{
			popup.RemodelSuccess();
		}

		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		if (null != worldScene)
		{
			worldScene.GetWorldManager().UpdateWorldDungeonState();
		}

		return _outputParam;
	}
}
