/*
 * Levels up a city's lord and pushes the reply into the inventory and any open battle popup. Req
 * fills the user id and registers Ack. On success, Ack applies the items, replaces the lord data
 * of the other-town record and closes the level-up popup. It then refreshes the lord card of the
 * normal and boss battle popups where they are returned.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class UpgradeLordParamInput : WWWParamInput
{
	public int _worldId;
	public int _cityId;
	public int _lordId;
	public long _lordIdx;
	public int _level; // the level before
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class UpgradeLordParamOutput : WWWParamOutput
{
	public LordData _lordData = new LordData();
	public List<Item> _itemList = new List<Item>();
}

/// <summary>
/// Raises the level of the lord of a city with the items of its next level.
/// </summary>
public class WWWUpgradeLord : WWWData
{
	#region [Field]
	private string _baseURL = "content/otherworld/upgradeLord/";

	public UpgradeLordParamInput _inputParam = new UpgradeLordParamInput();
	public UpgradeLordParamOutput _outputParam = new UpgradeLordParamOutput();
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
		_outputParam = JsonUtility.FromJson<UpgradeLordParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
		// The whole LordData object is replaced with the reply's, so no field of the old one
		// survives. No gold is sent back, so the balance is untouched.
		Global.Instance._GameData._inventory.GetOtherTownParam()._lordData = _outputParam._lordData;

		// The level-up popup is closed before the battle popups are refreshed.
		PopupManager.Instance.Close(PopupManager.PopupType.LordLVUP, Define.PopupAnimation.Close);

		// The lord card of an open battle, whose tool tip led here, shows the new level.
		PopupOtherWorldBattle battle = PopupManager.Instance.GetPopupScript<PopupOtherWorldBattle>(PopupManager.PopupType.OtherWorldBattle);
		if (battle != null)
		{
			battle.UpdateLordCard();
		}
		// The boss battle popup is checked separately, so either, both or neither popup may be
		// refreshed.
		PopupOtherWorldBattleBoss boss = PopupManager.Instance.GetPopupScript<PopupOtherWorldBattleBoss>(PopupManager.PopupType.OtherWorldBattle_Boss);
		if (boss != null)
		{
			boss.UpdateLordCard();
		}

		return _outputParam;
	}
	#endregion
}
