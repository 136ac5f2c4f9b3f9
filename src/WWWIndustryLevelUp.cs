/*
 * Sends one industry index to raise its level. On success, the gold, the changed items and the
 * industry list from the reply replace GameData's values, and the money display is refreshed. The
 * detail popup is then closed and the industry popup, if open, is told which industry rose. Req
 * sets the user id and binds Ack before the base request. A failed result is logged and nothing
 * changes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class IndustryLevelUpParamInput : WWWParamInput
{
	public int _industryIdx;
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class IndustryLevelUpParamOutput : WWWParamOutput
{
	public int _industryIdx;
	public long _gold;
	public List<Item> _itemList = new List<Item>();
	public List<GetIndustryPramOutPutData> _listData = new List<GetIndustryPramOutPutData>();
}

/// <summary>
/// Raises an industry a level.
/// </summary>
public class WWWIndustryLevelUp : WWWData
{
	#region [Field]
	private string _baseURL = "content/industry/industryLevelUp/";

	public IndustryLevelUpParamInput _inputParam = new IndustryLevelUpParamInput();
	public IndustryLevelUpParamOutput _outputParam = new IndustryLevelUpParamOutput();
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
		_outputParam = JsonUtility.FromJson<IndustryLevelUpParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._gold = _outputParam._gold;
		// changeItemListData receives only the items in this reply, while gold is overwritten
		// outright.
		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
		Global.Instance._GameData._inventory.setIndustryListData(_outputParam._listData);
		// This runs after the gold is set, so the display shows the new amount.
		SceneDirector.Instance.UpdateMoneyInfo();

		// The detail popup is closed before the industry popup is notified; the two calls are
		// independent of each other.
		PopupManager.Instance.Close(PopupManager.PopupType.IndustryDetail);

		PopupIndustry popup = PopupManager.Instance.GetPopupScript<PopupIndustry>(PopupManager.PopupType.Industry);
		if (popup != null)
		{
			popup.SuccessIndustryLevelUp(_outputParam._industryIdx);
		}

		return _outputParam;
	}
	#endregion
}
