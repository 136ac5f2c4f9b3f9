/*
 * Claims the reward of a completed mission or mission group and updates money, items, missions and
 * the open mission popups. Req stamps the user id and builds the web format with Ack as its
 * callback. Ack parses the reply and stops after logging on failure. Otherwise it assigns the
 * server's gold, cash, event cash and action point totals, merges items, updates each returned
 * mission, marks a group reward as taken, refreshes any open mission popups and then shows the
 * reward popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class MissionRewardParamInput : WWWParamInput
{
	public bool _isGroup;
	public int _missionID; // the mission, or the group with _isGroup
	public int _completedDailyMissionCount;
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class MissionRewardParamOutput : WWWParamOutput
{
	public long _gold;
	public int _cash;
	public int _eventCash;
	public short _actionPoint;
	public List<Item> _itemList = new List<Item>();
	public List<GetMissionPramOutPutData> _listData = new List<GetMissionPramOutPutData>();
}

/// <summary>
/// Takes the reward of a completed mission or mission group.
/// </summary>
public class WWWMissionReward : WWWData
{
	#region [Field]
	private string _baseURL = "content/mission/missionReward/";

	public MissionRewardParamInput _inputParam = new MissionRewardParamInput();
	public MissionRewardParamOutput _outputParam = new MissionRewardParamOutput();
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
		_outputParam = JsonUtility.FromJson<MissionRewardParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance._GameData._cash = _outputParam._cash;
		Global.Instance._GameData._eventCash = _outputParam._eventCash;
		Global.Instance._GameData._actionPoint = _outputParam._actionPoint;
		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
		SceneDirector.Instance.UpdateMoneyInfo();

		foreach (GetMissionPramOutPutData data in _outputParam._listData)
		{
			Global.Instance._GameData._inventory.SetMission(data);
		}
		// The group flag and id come from the input, because the reply does not echo which mission
		// was claimed.
		if (_inputParam._isGroup)
		{
			Global.Instance._GameData._inventory.SetMissionGroupReward(_inputParam._missionID);
		}

		// The group's popup is open under its own type (GlobalMenu.MissionMessage).
		PopupManager.PopupType[] popupTypes = { PopupManager.PopupType.Mission, PopupManager.PopupType.MissionBeginner, PopupManager.PopupType.MissionDaily };
		// Each of the three mission popup types is checked on its own, so every open one refreshes
		// the claimed entry.
		foreach (PopupManager.PopupType popupType in popupTypes)
		{
			PopupMission popup = PopupManager.Instance.GetPopupScript<PopupMission>(popupType);
			if (popup != null)
			{
				popup.RefreshMission(_inputParam._missionID, _inputParam._isGroup);
			}
		}

		// The reward popup is shown whether or not any mission popup was open.
		PopupMissionRewardGet rewardPopup = PopupManager.Instance.Show<PopupMissionRewardGet>(PopupManager.PopupType.MissionRewardGet);
		rewardPopup.InitPopup(_inputParam._missionID, _inputParam._isGroup);

		return _outputParam;
	}
	#endregion
}
