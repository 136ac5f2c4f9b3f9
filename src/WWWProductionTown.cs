/*
 * Crafts items in a town facility and applies the cost and the product. Req stamps the user id and
 * builds the web format with Ack as its callback before the base sends it. Ack parses the reply
 * and logs and returns on failure. Otherwise it assigns the server's gold total, merges the
 * changed items, refreshes the money display and updates any open facility popups.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class ProductionTownParamInput : WWWParamInput
{
	public int _facilityId;
	public int _productionId;
	public int _craftCount;
	public List<int> _materialEquipItemIdList = new List<int>();
	public List<long> _materialEquipItemIdxList = new List<long>();
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class ProductionTownParamOutput : WWWParamOutput
{
	public long _gold;
	public List<Item> _itemList = new List<Item>();
}

/// <summary>
/// Makes items in a town facility.
/// </summary>
public class WWWProductionTown : WWWData
{
	#region [Field]
	private string _baseURL = "content/town/productionTown/";

	public ProductionTownParamInput _inputParam = new ProductionTownParamInput();
	public ProductionTownParamOutput _outputParam = new ProductionTownParamOutput();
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
		_outputParam = JsonUtility.FromJson<ProductionTownParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Gold is assigned, not added, so the amount in the reply replaces the local one.
		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
		SceneDirector.Instance.UpdateMoneyInfo();

		// Both facility popup types are checked independently; either, both or neither may be
		// open.
		PopupFacility popup = PopupManager.Instance.GetPopupScript<PopupFacility>(PopupManager.PopupType.Facility);
		if (popup != null)
		{
			popup.UpdateInformation();
		}

		PopupFacility2 popup2 = PopupManager.Instance.GetPopupScript<PopupFacility2>(PopupManager.PopupType.Facility2);
		if (popup2 != null)
		{
			popup2.UpdateInformation();
		}

		return _outputParam;
	}
	#endregion
}
