/*
 * Fetches purchase counts for shop products and hands the whole list to the inventory in one call.
 * Req fills in the user id and binds Ack as the callback before the base request runs. Ack parses
 * the JSON. Only a success result reaches the inventory; any other result is logged and returned
 * unchanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetShopBuyCountParamInput : WWWParamInput
{
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetShopBuyCountParamOutput : WWWParamOutput
{
	public List<GetShopBuyCountData> _listData = new List<GetShopBuyCountData>();
}

/// <summary>
/// Loads how many times each limited shop product has been bought.
/// </summary>
public class WWWGetShopBuyCount : WWWData
{
	#region [Field]
	private string _baseURL = "content/shop/getShopBuyCount/";

	public GetShopBuyCountParamInput _inputParam = new GetShopBuyCountParamInput();
	public GetShopBuyCountParamOutput _outputParam = new GetShopBuyCountParamOutput();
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
		_outputParam = JsonUtility.FromJson<GetShopBuyCountParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The list goes over as one value and is not merged entry by entry, so an empty reply list
		// is passed on too. What that does to counts already stored is decided by
		// setShopBuyCountListData.
		Global.Instance._GameData._inventory.setShopBuyCountListData(_outputParam._listData);

		return _outputParam;
	}
	#endregion
}
