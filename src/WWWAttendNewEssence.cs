/*
 * Asks the server to attend a new essence in a given world, city and slot, then applies the
 * returned essence and items. The sanctum join and sanctum popups are looked up before the result
 * check, because both the essence-update branch and the success path use them. On
 * STATE_ESSENCE_UPDATE, only the essence is stored and the popups are refreshed, and the join
 * popup stays open. On success, the items are applied as well and the join popup is closed.
 */
using UnityEngine;

public class WWWAttendNewEssence : WWWData
{
	string						_baseURL = "content/newEssence/attendNewEssence/";
	
	public AttendNewEssenceParamInput	_inputParam = new AttendNewEssenceParamInput();
	public AttendNewEssenceParamOutput	_outputParam = new AttendNewEssenceParamOutput();
	
	public override void Req()
	{
		_inputParam._userId	= Global.Instance._GameData._userId;

		_webFormat		= WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
		
		base.Req();
	}
	
	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<AttendNewEssenceParamOutput>(response);
		
		GameObject popupSanctumJoin										= PopupManager.Instance.GetPopup(PopupManager.PopupType.SanctumJoin);
		PopupSanctum popupSanctum										= PopupManager.Instance.GetPopupScript<PopupSanctum>(PopupManager.PopupType.Sanctum);
		
		#region response error check
		if(_outputParam._result == WWWData.STATE.STATE_ESSENCE_UPDATE)
		{
			// 본질 정보 변경 체크
			InstanceMsg.Instance.AddMsg(106505, InstanceMsg.Position.Top, 1.0f);
			
			Global.Instance.GetInventory().SetNewEssence(_outputParam._essenceData);
			
			if(null != popupSanctum)
			{
				popupSanctum.UpdateCharacterInfo();
				popupSanctum.UpdateSanctumInfo();
			} // end if
			
			// In this branch popupSanctumJoin is used without a null check, so the join popup must
			// be open when this state arrives.
			PopupSanctumJoin popupJoin								= popupSanctumJoin.GetComponent<PopupSanctumJoin>();
			if(null != popupJoin)
			{
				popupJoin.UpdateSlider();
			} // end if
			
			// The reply is rewritten to success, but its item list is not applied on this path.
			_outputParam._result	= STATE.STATE_SUCCESS;
			
			return _outputParam;
		} // end if
		else if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		} // end else if couldn't find user or couldn't login
		#endregion
		
		// Items are applied before the essence, and the popups are refreshed only after both are
		// stored.
		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
		Global.Instance.GetInventory().SetNewEssence(_outputParam._essenceData);
		
		if(null != popupSanctumJoin)
		{
			// The join popup is closed only on the success path. The essence-update branch leaves
			// it open with a refreshed slider.
			PopupManager.Instance.Close(popupSanctumJoin.gameObject, Define.PopupAnimation.Close);
		} // end if
		
		if(null != popupSanctum)
		{
			popupSanctum.UpdateCharacterInfo();
			popupSanctum.UpdateSanctumInfo();
		} // end if
		
		
		return _outputParam;
	}
} // end public class WWWAttendNewEssence : WWWData
