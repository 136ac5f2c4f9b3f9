/*
 * Sends fuel items for one suppressor, identified by its index and id, and applies the reply. Req
 * adds the user id and registers Ack. On success, Ack replaces the cached suppressor data with the
 * returned data, applies the changed items, and then reinitialises the suppressor popup if it is
 * open. Other results are logged and leave local state as it was.
 */
using UnityEngine;


public class WWWAddFuelSuppressor : WWWData
{
	string						_baseURL			= "content/suppressor/addFuelSuppressor/";

	public AddFuelSuppressorParamInput	_inputParam		= new AddFuelSuppressorParamInput();
	public AddFuelSuppressorParamOutput	_outputParam	= new AddFuelSuppressorParamOutput();

	public override void Req()
	{
		_inputParam._userId	= Global.Instance._GameData._userId;

		_webFormat		= WebConnector.getWebFormat(_baseURL, _inputParam, Ack);
		
		base.Req();
	}
	
	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<AddFuelSuppressorParamOutput>(response);
		
		#region response error check		
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		} // end else if couldn't find user or couldn't login
		#endregion
		
		Global.Instance.GetInventory().SetSuppressorData(_outputParam._data);
		Global.Instance.GetInventory().changeItemListData(_outputParam._itemList);

		PopupSuppressor popupSuppressor				= PopupManager.Instance.GetPopupScript<PopupSuppressor>(PopupManager.PopupType.Suppressor);
		if(null != popupSuppressor)
		{
			popupSuppressor.InitPopup();
		} // end if

		return _outputParam;
	} // end WWWParamOutput Ack(string response)
} // end public class WWWAddFuelSuppressor : WWWData
