/*
 * Requests a dungeon level-up and applies the reply. The gold balance, the changed items and the
 * new dungeon data go into the global state, and the money display is refreshed. The level-up
 * popup is then closed, and an open dungeon popup is rebuilt for the same dungeon.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ExtendDungeonParamInput : WWWParamInput
{
	public long _dungeonIdx;
	public int _dungeonId;
}

public class ExtendDungeonParamOutput : WWWParamOutput
{
	public long _gold;
	public List<Item> _itemList = new List<Item>();
	public GetDungeonPramOutPutData _dungeonData = new GetDungeonPramOutPutData();
}

/// <summary>
/// Extends (levels up) a dungeon; the dungeon comes back.
/// </summary>
public class WWWExtendDungeon : WWWData
{
	private string _baseURL = "content/world/extendDungeon/";

	public ExtendDungeonParamInput _inputParam = new ExtendDungeonParamInput();
	public ExtendDungeonParamOutput _outputParam = new ExtendDungeonParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<ExtendDungeonParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._gold = _outputParam._gold;
		// The reply lists only the items the server changed, and that list is passed to
		// changeItemListData.
		Global.Instance.GetInventory().changeItemListData(_outputParam._itemList);
		Global.Instance.GetInventory().SetDungeonData(_outputParam._dungeonData);
		// Runs after gold is written, so the display shows the server's balance.
		SceneDirector.Instance.UpdateMoneyInfo();

		// Closed before the dungeon popup is rebuilt, so the popup shows its state tab once the
		// level-up dialog has gone.
		PopupManager.Instance.Close(PopupManager.PopupType.DungeonLevelUp, Define.PopupAnimation.Close);

		PopupDungeon popupDungeon = PopupManager.Instance.GetPopupScript<PopupDungeon>(PopupManager.PopupType.Dungeon);
		if (null != popupDungeon)
		{
			// The popup is rebuilt for the dungeon index sent in the request, on the state tab,
			// keeping its current dungeon-list open flag.
			popupDungeon.InitPopup(_inputParam._dungeonIdx, popupDungeon._isOpenDungeonList, PopupDungeon.Tab.State);
		}

		return _outputParam;
	}
}
