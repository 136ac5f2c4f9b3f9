using System;
using System.Collections.Generic;
using UnityEngine;

public class EnchantMonsterParamInput : WWWParamInput
{
	public long _baseIdx;
	public long _materialIdx;
}

public class EnchantMonsterParamOutput : WWWParamOutput
{
	public long _gold;
	public int _cash;
	public int _eventCash;
	public List<Item> _itemList = new List<Item>();
	public GetMonsterPramOutPutData _data = new GetMonsterPramOutPutData();
}

/// <summary>
/// Enchants a monster with another as material; the material is removed, the enchanted monster
/// comes back and the enchant popup shows it, or closes at the last enchant level.
/// </summary>
public class WWWEnchantMonster : WWWData
{
	private string _baseURL = "content/monster/enchantMonster/";

	public EnchantMonsterParamInput _inputParam = new EnchantMonsterParamInput();
	public EnchantMonsterParamOutput _outputParam = new EnchantMonsterParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<EnchantMonsterParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance._GameData._cash = _outputParam._cash;
		Global.Instance._GameData._eventCash = _outputParam._eventCash;
		Global.Instance.GetInventory().changeItemListData(_outputParam._itemList);
		Global.Instance.GetInventory().RemoveMonster(_inputParam._materialIdx);
		Global.Instance.GetInventory().SetMonster(_outputParam._data);
		SceneDirector.Instance.UpdateMoneyInfo();

		Monster monster = Global.Instance.GetInventory().GetMonsterData(_inputParam._baseIdx);
		PopupEnchant popup = PopupManager.Instance.GetPopupScript<PopupEnchant>(PopupManager.PopupType.Enchant);
		if (null != popup)
		{
			if (monster.isNextEnchant())
			{
				popup.InitPopup(monster);
			}
			else
			{
				PopupManager.Instance.Close(popup.gameObject, Define.PopupAnimation.Close);
			}
		}

		// The inventory holds the replied copy now: the list reads it again and the detail shows it.
		PopupMonster info = PopupManager.Instance.GetPopupScript<PopupMonster>(PopupManager.PopupType.Monster);
		if (info != null)
		{
			info.getMonsterList().initList(false, false);
			info.SelectMonster(null, monster);
		}

		return _outputParam;
	}
}
