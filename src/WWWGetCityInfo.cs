/*
 * Fetches city information for the user and passes the list to the inventory's SetCityInfo. Each
 * CityInfoData carries world, city, lord, registration and trade center indices, a calendar
 * position (year, cycle, month, turn, total turn) and two flags. It also nests fortress, tile,
 * lord and trade center data. When the result is not success, nothing is stored.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetCityInfoParamInput : WWWParamInput
{
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetCityInfoParamOutput : WWWParamOutput
{
	/// <summary>
	/// This list is filled from the reply and passed on unchanged only when the result is success.
	/// </summary>
	public List<CityInfoData> _cityInfoList = new List<CityInfoData>();
}

/// <summary>
/// The attribute lets JsonUtility fill nested entries of this type inside _cityInfoList, including
/// their own lists and objects.
/// </summary>
[System.SerializableAttribute]
public class CityInfoData
{
	public long		_worldIdx;
	public int		_worldId;
	public int		_cityId;
	public long 	_lordIdx;
	public long		_registrationIdx;
	public long		_tradeCenterIdx;
	public int		_year;
	public short	_cycle;
	public short	_month;
	public short	_turn;
	public long		_totalTurn;
	public bool		_isNew;
	public bool		_isReport;
	public List<FortressData>		_fortressList = new List<FortressData>();	// the fortresses on its tiles
	public List<TilePramOutPutData>	_tileList = new List<TilePramOutPutData>();
	public LordData			_lordData = new LordData();				// the lord of _lordIdx
	public TradeCenterData	_tradeCenterData = new TradeCenterData();	// the trade center of _tradeCenterIdx
}

public class WWWGetCityInfo : WWWData
{
	#region [Field]
	private string _baseURL = "content/otherworld/getCityInfo/";
	
	public GetCityInfoParamInput _inputParam = new GetCityInfoParamInput();
	public GetCityInfoParamOutput _outputParam = new GetCityInfoParamOutput();
	#endregion

	#region [Constructor/Destructor]
	// 생성자 
	public WWWGetCityInfo()
	{
	}
	#endregion

	#region [Method]
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		
		_webFormat = WebConnector.getWebFormat(
			_baseURL
			, _inputParam
			, new WebConnector.WebResult(Ack)
			);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<GetCityInfoParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// This is reached only on success; a failed reply leaves the inventory's earlier city data
		// in place.
		Global.Instance.GetInventory().SetCityInfo(_outputParam._cityInfoList);

		return _outputParam;
	}
	#endregion
}
