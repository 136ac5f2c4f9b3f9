/*
 * Raises a character's level on the server and brings the inventory and two popups in line with
 * the reply. Req fills the user id and registers Ack. On success, Ack sets gold, the item list and
 * the character, and refreshes the money display. It then refreshes the upgrade popup and the
 * character info popup if either is returned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class UpgradeCharacterParamInput : WWWParamInput
{
	public long _idx;
	public int _characterId;
	public int _level;
	public int _grade;
	public int _upgradeCount; // levels raised at once
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class UpgradeCharacterParamOutput : WWWParamOutput
{
	public long _gold;
	public GetCharacterPramOutPutData _data = new GetCharacterPramOutPutData();
	public List<Item> _itemList = new List<Item>();
}

/// <summary>
/// Raises the level of a character.
/// </summary>
public class WWWUpgradeCharacter : WWWData
{
	#region [Field]
	private string _baseURL = "content/character/upgradeCharacter/";

	public UpgradeCharacterParamInput _inputParam = new UpgradeCharacterParamInput();
	public UpgradeCharacterParamOutput _outputParam = new UpgradeCharacterParamOutput();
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
		_outputParam = JsonUtility.FromJson<UpgradeCharacterParamOutput>(response);

		// On failure nothing is written and no popup is touched.
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
		// This must come before the popup refreshes below, because both read the character back
		// from the inventory by _data._idx.
		Global.Instance._GameData._inventory.SetCharacter(_outputParam._data);
		SceneDirector.Instance.UpdateMoneyInfo();

		// Null means no upgrade popup was returned; the inventory is updated regardless.
		PopupCharacterUpgrade popup = PopupManager.Instance.GetPopupScript<PopupCharacterUpgrade>(PopupManager.PopupType.CharacterUpgrade);
		if (popup != null)
		{
			// The popup shows the character it was opened with; the inventory now holds the replied one.
			popup._beforeCard._data = Global.Instance._GameData._inventory.GetCharacterData(_outputParam._data._idx);
			// UpdateLevel is called only after _beforeCard._data has been replaced.
			popup.UpdateLevel();
		}

		// The inventory holds the replied copy now: the list reads it again and the detail shows it.
		PopupCharacterInfo info = PopupManager.Instance.GetPopupScript<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo);
		if (info != null)
		{
			// The list is rebuilt before SelectCharacter is called with the inventory's copy of
			// the character.
			info.getCharacterList().initList(false, false);
			info.SelectCharacter(null, Global.Instance.GetInventory().GetCharacterData(_outputParam._data._idx));
		}

		return _outputParam;
	}
	#endregion
}
