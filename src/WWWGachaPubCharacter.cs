/*
 * Sends a pub recruitment request for the current user and, on a successful reply, applies the
 * result to the local game state. Req puts the user id into _inputParam, registers Ack as the
 * reply handler and passes control to the base request. Ack parses the JSON reply, empties the pub
 * slot, adds each returned character to the inventory, replaces item data and currency totals, and
 * refreshes the pub popup and money display. When at least one character arrived, it also reports
 * mission, union and achievement progress and shows the recruited characters.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WWWGachaPubCharacter : WWWData
{
	#region [Field]
	private string _baseURL = "content/character/gachaPubCharacter/";
	
	public GachaPubCharacterParamInput _inputParam = new GachaPubCharacterParamInput();
	public GachaPubCharacterParamOutput _outputParam = new GachaPubCharacterParamOutput();
	#endregion

	#region [Constructor/Destructor]
	// 생성자 
	public WWWGachaPubCharacter()
	{
	}
	#endregion

	#region [Method]
	public override void Req()
	{
		// Only the user id is filled in here; _slot keeps whatever the caller assigned, or 0 by
		// default.
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(
			_baseURL
			, _inputParam
			, new WebConnector.WebResult(Ack)
			);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<GachaPubCharacterParamOutput>(response);

		// On any non-success result the game state is left untouched and the parsed output is
		// returned as is.
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

        // The honor entry found from the current honor point only supplies the name and sub-name
        // text sent with the retention event.
        DesignHonor idx = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
        AnalyticsIntegration.Instance.LogRetention("pub_gacha", string.Format("{0} {1}", TableManager.String(idx._name), TableManager.String(idx._subName)));
		// The slot to empty is read from the reply, not from _inputParam.
		Global.Instance._GameData._inventory.RemovePub(_outputParam._slot);

		List<BaseObject> GachaPubCharacterResultList = new List<BaseObject>();
		foreach(GachaCharacterParamOutputData iter in _outputParam._listData)
		{
			// Each entry becomes a new Character flagged _isNew. It is added to the inventory and
			// also collected for the result popup.
			Character character = new Character();
			character._idx = iter._idx;
			character._designId = iter._characterId;
			character._grade = iter._grade;
			character._level = iter._level;
			character._enchantLevel = iter._enchantLevel;
			character._isNew = true;

			Global.Instance.GetInventory().AddCharacter(character);
			GachaPubCharacterResultList.Add(character);
		}

		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);

		// These totals are overwritten with the reply's values rather than adjusted by a
		// difference.
		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance._GameData._cash = _outputParam._cash;
		Global.Instance._GameData._eventCash = _outputParam._eventCash;
		Global.Instance._GameData._actionPoint = _outputParam._actionPoint;

		GameObject pubUI = PopupManager.Instance.GetPopup(PopupManager.PopupType.Pub);
		if (null != pubUI)
		{
			PopupPub popupPub = pubUI.GetComponent<PopupPub>();
			popupPub.PubUpdate(true);
		}
		SceneDirector.Instance.UpdateMoneyInfo();

		// With an empty list the reports and popup are skipped. Mission and union progress count
		// every character, but the achievement adds 1 per request; for 3 characters that is 3 and
		// 1.
		if (_outputParam._listData.Count > 0)
		{
			WWWMissionProgress.SendProgress(global::DesignMission.Condition.Character_Get, _outputParam._listData.Count);
			UnionManager.Instance.SendProgress(DesignUnion.Condition.Character_Get, idx: 0, cnt:_outputParam._listData.Count);

			GameServicesManager.Instance.ReportAchievement(DesignAchievement.eAchievementType.pub, 1);

			PopupCharacterGet popup = PopupManager.Instance.Show<PopupCharacterGet>(PopupManager.PopupType.CharacterGet, Define.PopupAnimation.None, false);
			popup.InitPopup(GachaPubCharacterResultList, isEffectShow: false);
		}

		return _outputParam;
	}
	#endregion
}

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GachaPubCharacterParamInput : WWWParamInput
{
	public byte _slot; // the pub slot recruited
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GachaPubCharacterParamOutput : WWWParamOutput
{
	public byte _slot;
	public long _gold;
	public int _cash;
	public int _eventCash;
	public short _actionPoint;
	public List<GachaCharacterParamOutputData> _listData = new List<GachaCharacterParamOutputData>();
	public List<Item> _itemList = new List<Item>();
}

/// <summary>
/// A character gained by a summon or in the pub.
/// </summary>
[System.Serializable]
public class GachaCharacterParamOutputData
{
	public long _idx;
	public int _characterId;
	public int _grade;
	public int _level;
	public byte _enchantLevel;
}

