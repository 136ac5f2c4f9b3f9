/*
 * Raises one skill of a city's lord and applies the reply. Req fills the user id and registers
 * Ack. On success, Ack sets gold and items, refreshes the money display and replaces the lord data
 * of the other-town record. It then reselects the upgraded slot in an open skill enchant popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class UpgradeLordSkillParamInput : WWWParamInput
{
	public int _worldId;
	public int _cityId;
	public int _lordId;
	public long _lordIdx;
	public int _skillSlot;
	public int _skillLevel; // the level before
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class UpgradeLordSkillParamOutput : WWWParamOutput
{
	public long _gold;
	public LordData _lordData = new LordData();
	public List<Item> _itemList = new List<Item>();
}

/// <summary>
/// Raises a skill of the lord of a city.
/// </summary>
public class WWWUpgradeLordSkill : WWWData
{
	#region [Field]
	private string _baseURL = "content/otherworld/upgradeLordSkill/";

	public UpgradeLordSkillParamInput _inputParam = new UpgradeLordSkillParamInput();
	public UpgradeLordSkillParamOutput _outputParam = new UpgradeLordSkillParamOutput();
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
		_outputParam = JsonUtility.FromJson<UpgradeLordSkillParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
		SceneDirector.Instance.UpdateMoneyInfo();

		// Replaced whole with the reply's LordData, as WWWUpgradeLord also does.
		Global.Instance._GameData._inventory.GetOtherTownParam()._lordData = _outputParam._lordData;

		PopupLoadSkillEnchant popup = PopupManager.Instance.GetPopupScript<PopupLoadSkillEnchant>(PopupManager.PopupType.LordSkillEnchant);
		if (popup != null)
		{
			// The slot comes from _inputParam, which still holds the value sent with Req.
			// Reselecting it after the lord data is replaced means the selection is made with the
			// stored data already updated.
			popup.selectSkill(_inputParam._skillSlot);
		}

		return _outputParam;
	}
	#endregion
}
