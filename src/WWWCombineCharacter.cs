/*
 * Sends the characters chosen as combine materials and applies the result. On success Ack stores
 * the returned gold and removes every input character by index. It builds a Character for each
 * returned entry, adds it to the inventory, and refreshes money and the combine popup. When at
 * least one character came back, it reports mission progress and shows the new characters. A
 * failed result only logs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CombineCharacterParamInput : WWWParamInput
{
	public List<CombineCharacterParamInputData> _listData = new List<CombineCharacterParamInputData>();
}

public class CombineCharacterParamOutput : WWWParamOutput
{
	public long _gold;
	public List<GachaCharacterParamOutputData> _listData = new List<GachaCharacterParamOutputData>();
}

[Serializable]
public class CombineCharacterParamInputData
{
	public long _idx;
	public int _characterId;
	public int _grade;
	public int _level;
	public byte _enchantLevel;
}

/// <summary>
/// Combines the listed characters into a new one; the materials are removed and the new character
/// is added and shown.
/// </summary>
public class WWWCombineCharacter : WWWData
{
	private string _baseURL = "content/character/combineCharacter/";

	public CombineCharacterParamInput _inputParam = new CombineCharacterParamInput();
	public CombineCharacterParamOutput _outputParam = new CombineCharacterParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<CombineCharacterParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._gold = _outputParam._gold;

		// Materials are removed by the indices the request sent; the reply does not list them.
		foreach (CombineCharacterParamInputData data in _inputParam._listData)
		{
			Global.Instance.GetInventory().RemoveCharacter(data._idx);
		}

		List<BaseObject> resultList = new List<BaseObject>();
		foreach (GachaCharacterParamOutputData data in _outputParam._listData)
		{
			// Each returned entry becomes a new Character marked _isNew. Only index, design id,
			// grade, level and enchant level are filled from the reply.
			Character character = new Character();
			character._idx = data._idx;
			character._designId = data._characterId;
			character._grade = data._grade;
			character._level = data._level;
			character._enchantLevel = data._enchantLevel;
			character._isNew = true;

			Global.Instance.GetInventory().AddCharacter(character);
			resultList.Add(character);
		}
		SceneDirector.Instance.UpdateMoneyInfo();

		PopupCharacterCombine popup = PopupManager.Instance.GetPopupScript<PopupCharacterCombine>(PopupManager.PopupType.CharacterCombine);
		if (null != popup)
		{
			popup.ClearMaterialList();
			popup.UpdateMaterialInfo();
		}

		// With an empty result list no mission progress is sent and no popup is shown. Otherwise
		// the count is the progress, so two returned characters pass 2.
		if (0 < resultList.Count)
		{
			WWWMissionProgress.SendProgress(DesignMission.Condition.Character_Get, resultList.Count);

			PopupCharacterGet popupGet = PopupManager.Instance.Show<PopupCharacterGet>(PopupManager.PopupType.CharacterGet, Define.PopupAnimation.None, false);
			popupGet.InitPopup(resultList);
		}

		return _outputParam;
	}
}
