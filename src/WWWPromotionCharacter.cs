/*
 * Requests a character's promotion with its idx, id, level, current grade and target grade, then
 * applies the reply. Gold, item changes and the character's new data go into the global inventory,
 * and any open popups are refreshed. A failed result is logged and returns before anything
 * changes. Order matters for the info popup: SetCharacter runs first, so the character list and
 * the selection read back from the inventory hold the promoted data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class PromotionCharacterParamInput : WWWParamInput
{
	public long _idx;
	public int _characterId;
	public int _level;
	public int _grade;
	public int _targetGrade;
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class PromotionCharacterParamOutput : WWWParamOutput
{
	public long _gold;
	public GetCharacterPramOutPutData _data = new GetCharacterPramOutPutData();
	public List<Item> _itemList = new List<Item>();
}

/// <summary>
/// Raises a character to the next grade.
/// </summary>
public class WWWPromotionCharacter : WWWData
{
	#region [Field]
	private string _baseURL = "content/character/promotionCharacter/";

	public PromotionCharacterParamInput _inputParam = new PromotionCharacterParamInput();
	public PromotionCharacterParamOutput _outputParam = new PromotionCharacterParamOutput();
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
		_outputParam = JsonUtility.FromJson<PromotionCharacterParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
		Global.Instance._GameData._inventory.SetCharacter(_outputParam._data);
		SceneDirector.Instance.UpdateMoneyInfo();

		// A null result means the promotion popup is not open, and the grade refresh is skipped.
		PopupCharacterPromotion popup = PopupManager.Instance.GetPopupScript<PopupCharacterPromotion>(PopupManager.PopupType.CharacterPromotion);
		if (popup != null)
		{
			popup.UpdateGrade();
		}

		// The inventory holds the replied copy now: the list reads it again and the detail shows it.
		PopupCharacterInfo info = PopupManager.Instance.GetPopupScript<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo);
		if (info != null)
		{
			info.getCharacterList().initList(false, false);
			// The character is looked up by the idx in the reply, not the input, so the selection
			// points at the entry SetCharacter just stored.
			info.SelectCharacter(null, Global.Instance.GetInventory().GetCharacterData(_outputParam._data._idx));
		}

		return _outputParam;
	}
	#endregion
}
