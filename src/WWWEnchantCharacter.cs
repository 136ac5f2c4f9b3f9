using System;
using System.Collections.Generic;
using UnityEngine;

public class EnchantCharacterParamInput : WWWParamInput
{
	public long _baseIdx;
	public long _materialIdx;
}

public class EnchantCharacterParamOutput : WWWParamOutput
{
	public long _gold;
	public int _cash;
	public int _eventCash;
	public List<Item> _itemList = new List<Item>();
	public GetCharacterPramOutPutData _data = new GetCharacterPramOutPutData();
}

/// <summary>
/// Enchants a character with another as material; the material is removed, the enchanted character
/// comes back and the enchant popup shows it, or closes at the last enchant level.
/// </summary>
public class WWWEnchantCharacter : WWWData
{
	private string _baseURL = "content/character/enchantCharacter/";

	public EnchantCharacterParamInput _inputParam = new EnchantCharacterParamInput();
	public EnchantCharacterParamOutput _outputParam = new EnchantCharacterParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<EnchantCharacterParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance._GameData._cash = _outputParam._cash;
		Global.Instance._GameData._eventCash = _outputParam._eventCash;
		Global.Instance.GetInventory().changeItemListData(_outputParam._itemList);
		Global.Instance.GetInventory().RemoveCharacter(_inputParam._materialIdx);
		Global.Instance.GetInventory().SetCharacter(_outputParam._data);
		SceneDirector.Instance.UpdateMoneyInfo();

		PopupEnchant popup = PopupManager.Instance.GetPopupScript<PopupEnchant>(PopupManager.PopupType.Enchant);
		if (null != popup)
		{
			Character character = Global.Instance.GetInventory().GetCharacterData(_inputParam._baseIdx);
			if (character.isNextEnchant())
			{
				popup.InitPopup(character);
			}
			else
			{
				PopupManager.Instance.Close(popup.gameObject, Define.PopupAnimation.Close);
			}
		}

		// The inventory holds the replied copy now: the list reads it again and the detail shows it.
		PopupCharacterInfo info = PopupManager.Instance.GetPopupScript<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo);
		if (info != null)
		{
			info.getCharacterList().initList(false, false);
			info.SelectCharacter(null, Global.Instance.GetInventory().GetCharacterData(_inputParam._baseIdx));
		}

		return _outputParam;
	}
}
