/*
 * Raises a character's skill level. Req stamps the user id and sends the character index, slot and
 * level through WebConnector with Ack as callback. Ack takes the new gold and item list, then
 * passes the slot and level from the reply to the skill popup if it is open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EnchantCharacterSkillParamInput : WWWParamInput
{
	/// <summary>
	/// Character index; Ack tells the popup this request value, not the echoed reply field.
	/// </summary>
	public long _index;
	public int _skillSlot;
	public int _skillLevel;
}

public class EnchantCharacterSkillParamOutput : WWWParamOutput
{
	public long _index;
	public int _skillSlot;
	public int _skillLevel;
	public long _gold;
	public List<Item> _itemList = new List<Item>();
}

/// <summary>
/// Raises one skill level of a character; the skill popup is given the new level.
/// </summary>
public class WWWEnchantCharacterSkill : WWWData
{
	private string _baseURL = "content/character/enchantCharacterSkill/";

	public EnchantCharacterSkillParamInput _inputParam = new EnchantCharacterSkillParamInput();
	public EnchantCharacterSkillParamOutput _outputParam = new EnchantCharacterSkillParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<EnchantCharacterSkillParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The cost is applied by taking the server's gold total, which replaces the local value
		// rather than being subtracted from it.
		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance.GetInventory().changeItemListData(_outputParam._itemList);

		PopupEnchantSkill popup = PopupManager.Instance.GetPopupScript<PopupEnchantSkill>(PopupManager.PopupType.EnchantSkill);
		if (null != popup)
		{
			popup.resultCharacter(_inputParam._index, _outputParam._skillSlot, _outputParam._skillLevel);
		}

		return _outputParam;
	}
}
