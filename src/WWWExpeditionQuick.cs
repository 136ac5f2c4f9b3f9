/*
 * Runs a quick expedition. Req sends only the user id. Ack stores gold, action points and items,
 * and keeps the visited user's name, the dungeon, the honor points and the rewards in game data.
 * It then reports mission progress and, in the world scene, starts the menu effect with the gained
 * turns. The interaction wait popup is closed on every path except the world scene effect.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ExpeditionQuickParamInput : WWWParamInput
{
}

public class ExpeditionQuickParamOutput : WWWParamOutput
{
	public int _addTurn;
	/// <summary>
	/// Starts as an empty string rather than null.
	/// </summary>
	public string _userName = string.Empty;
	public int _dungeonId;
	public int _honorPoint;
	public long _gold;
	public short _actionPoint;
	public List<Item> _itemList = new List<Item>();
	public List<ExpeditionReward> _rewardList = new List<ExpeditionReward>();
}

/// <summary>
/// Runs a quick expedition without visiting; the reward, the user visited and the turns gained are
/// kept for the report that the effect of the menu opens.
/// </summary>
public class WWWExpeditionQuick : WWWData
{
	private string _baseURL = "content/expedition/expeditionQuick/";

	public ExpeditionQuickParamInput _inputParam = new ExpeditionQuickParamInput();
	public ExpeditionQuickParamOutput _outputParam = new ExpeditionQuickParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<ExpeditionQuickParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			PopupManager.Instance.Close(PopupManager.PopupType.InteractionWait, Define.PopupAnimation.Close);
			return _outputParam;
		}

		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance._GameData._actionPoint = _outputParam._actionPoint;
		Global.Instance.GetInventory().changeItemListData(_outputParam._itemList);

		Global.Instance._GameData._expeditionQuick_userName = _outputParam._userName;
		Global.Instance._GameData._expeditionQuick_dungeonId = _outputParam._dungeonId;
		Global.Instance._GameData._expeditionQuick_honorPoint = _outputParam._honorPoint;
		// Cleared and refilled rather than appended, so only this run's rewards remain.
		Global.Instance._GameData._rewardList.Clear();
		Global.Instance._GameData._rewardList.AddRange(_outputParam._rewardList);

		// Counted as an expedition win for missions on every successful quick run.
		WWWMissionProgress.SendProgress(DesignMission.Condition.Expedition_Win);

		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		if (null != worldScene)
		{
			worldScene._globalMenu.ShowFxExpedition(_outputParam._addTurn);
		}
		else
		{
			// Without the world scene no effect runs, so the wait popup is closed here instead.
			PopupManager.Instance.Close(PopupManager.PopupType.InteractionWait, Define.PopupAnimation.Close);
		}

		return _outputParam;
	}
}
