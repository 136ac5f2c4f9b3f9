/*
 * Collects the expedition earnings at one dungeon. Req sends the dungeon index and expedition
 * count. Ack stores gold, items and the returned dungeon record, then redraws the money display.
 * In the world scene, it also has the world manager show the count and money gained in the reply's
 * world.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ExpeditionRewardParamInput : WWWParamInput
{
	public long _dungeonIdx;
	/// <summary>
	/// Sent as is; the count shown afterwards comes from the reply's _count.
	/// </summary>
	public short _expeditionCount;
}

public class ExpeditionRewardParamOutput : WWWParamOutput
{
	public int _worldId;
	public int _count;
	public int _getMoney;
	public long _gold;
	public List<Item> _itemList = new List<Item>();
	public GetDungeonPramOutPutData _dungeonData = new GetDungeonPramOutPutData();
}

/// <summary>
/// Collects what visitors (expeditions of other users) left at a dungeon; the dungeon comes back
/// and the world shows the gain.
/// </summary>
public class WWWExpeditionReward : WWWData
{
	private string _baseURL = "content/expedition/expeditionReward/";

	public ExpeditionRewardParamInput _inputParam = new ExpeditionRewardParamInput();
	public ExpeditionRewardParamOutput _outputParam = new ExpeditionRewardParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<ExpeditionRewardParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance.GetInventory().changeItemListData(_outputParam._itemList);
		// The dungeon record comes from the reply, so its state after collecting is the server's.
		Global.Instance.GetInventory().SetDungeonData(_outputParam._dungeonData);
		SceneDirector.Instance.UpdateMoneyInfo();

		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		// Outside the world scene the data still updates; only the world display step is skipped.
		if (null != worldScene)
		{
			worldScene.GetWorldManager().UpdateDungeonExpedition(_outputParam._worldId, _outputParam._count, _outputParam._getMoney);
		}

		return _outputParam;
	}
}
