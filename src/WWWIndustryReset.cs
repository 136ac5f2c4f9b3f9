/*
 * Sends a town id to switch every industry off. On success, cash, event cash, the reset count, the
 * free points and the industry list from the reply replace GameData's values, and the money
 * display is refreshed. The industry popup, if open, is then told to reset. Req stamps the user id
 * and registers Ack before the base request. A non-success result is logged and returned with no
 * change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class IndustryResetParamInput : WWWParamInput
{
	public int _townId;
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class IndustryResetParamOutput : WWWParamOutput
{
	public int _cash;
	public int _eventCash;
	public short _industryActionPoint; // resets done
	public int _industryPoint;
	public List<GetIndustryPramOutPutData> _listData = new List<GetIndustryPramOutPutData>();
}

/// <summary>
/// Switches every industry off for cash.
/// </summary>
public class WWWIndustryReset : WWWData
{
	#region [Field]
	private string _baseURL = "content/industry/industryReset/";

	public IndustryResetParamInput _inputParam = new IndustryResetParamInput();
	public IndustryResetParamOutput _outputParam = new IndustryResetParamOutput();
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
		_outputParam = JsonUtility.FromJson<IndustryResetParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Both cash kinds are overwritten with the server's totals; nothing is subtracted locally.
		Global.Instance._GameData._cash = _outputParam._cash;
		Global.Instance._GameData._eventCash = _outputParam._eventCash;
		Global.Instance._GameData._industryActionPoint = _outputParam._industryActionPoint;
		Global.Instance._GameData._industryPoint = _outputParam._industryPoint;
		Global.Instance._GameData._inventory.setIndustryListData(_outputParam._listData);
		// This runs only after both cash fields are set, so the display does not show the old
		// amounts.
		SceneDirector.Instance.UpdateMoneyInfo();

		PopupIndustry popup = PopupManager.Instance.GetPopupScript<PopupIndustry>(PopupManager.PopupType.Industry);
		if (popup != null)
		{
			// The popup is notified last, once the points and list it may read are already stored.
			popup.ResetIndustry();
		}

		return _outputParam;
	}
	#endregion
}
