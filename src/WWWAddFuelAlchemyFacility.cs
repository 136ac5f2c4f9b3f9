/*
 * Submits fuel items to a town's alchemy facility. On success it stores the returned town data and
 * the changed items in the local inventory. Req adds the user id and registers Ack with
 * WebConnector. After storing the data, Ack refreshes the money display, closes the alchemy fuel
 * popup and updates the alchemy popup if it is open. Any result other than success is only logged,
 * and local state is left unchanged.
 */
using UnityEngine;

public class WWWAddFuelAlchemyFacility : WWWData
{
	string						_baseURL							= "content/town/AddFuelAlchemyFacility/";

	public AddFuelAlchemyFacilityParamInput _inputParam				= new AddFuelAlchemyFacilityParamInput();
	public AddFuelAlchemyFacilityParamOutput _outputParam			= new AddFuelAlchemyFacilityParamOutput();
	
	public override void Req()
	{
		_inputParam._userId			= Global.Instance._GameData._userId;

		AddFuelAlchemyFacilityParamInput sendParam					= _inputParam;
		_webFormat													= WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}
	
	public WWWParamOutput Ack(string jsonData)
	{
		_outputParam												= JsonUtility.FromJson<AddFuelAlchemyFacilityParamOutput>(jsonData);

		AddFuelAlchemyFacilityParamInput sendParam					= _inputParam;
		AddFuelAlchemyFacilityParamOutput recieveParam				= _outputParam;
		
		if(_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		} // end else if couldn't find user or couldn't login

		// The town and item changes are stored before the money display is refreshed and before
		// any popup is touched.
		Global.Instance.GetInventory().SetTown(recieveParam._data);
		Global.Instance.GetInventory().changeItemListData(recieveParam._itemList);

		SceneDirector.Instance.UpdateMoneyInfo();

		PopupManager.Instance.Close(PopupManager.PopupType.AlchemyFuel, Define.PopupAnimation.Close);

		PopupAlchemy popupAlchemy						= PopupManager.Instance.GetPopupScript<PopupAlchemy>(PopupManager.PopupType.Alchemy);
		if(null != popupAlchemy)
		{
			popupAlchemy.UpdateInfo();
		} // end if

		return _outputParam;
	}
} // end class WWWAddFuelAlchemyFacility : WWWData
