/*
 * Fetches the user's full monster list, fills in each monster's first-met time, and hands the list
 * to the inventory. Req sets the user id and builds _webFormat with Ack as the callback before the
 * base Req. Ack parses the reply and, on success, converts every element's _firstmetTimeDouble
 * before calling setMonsterListData. The inventory therefore receives the DateTime already set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetMonsterParamInput : WWWParamInput
{
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetMonsterParamOutput : WWWParamOutput
{
	public List<GetMonsterPramOutPutData> _listData = new List<GetMonsterPramOutPutData>();
}

/// <summary>
/// Serializable so JsonUtility can fill the list elements.
/// </summary>
[System.Serializable]
public class GetMonsterPramOutPutData
{
	public long _idx;
	public int _monsterId;
	public int _count;
	public byte _enchantLevel;
	public int _conditionId;
	public bool _isCondition;
	public bool _isBlind;
	public bool _isLock;
	public DateTime _firstmetTime; // made from _firstmetTimeDouble
	public double _firstmetTimeDouble;
	public byte _skill1EnchantLevel;
	public byte _skill2EnchantLevel;
	public byte _skill3EnchantLevel;
	public byte _skill4EnchantLevel;
	public byte _skill5EnchantLevel;
	public byte _honorVestiture0;
	public byte _honorVestiture1;
	public byte _honorVestiture2;
	public byte _honorVestiture3;
	public byte _honorVestiture4;
	public byte _honorVestiture5;
}

/// <summary>
/// Loads the full monster list into the inventory.
/// </summary>
public class WWWGetMonster : WWWData
{
	#region [Field]
	private string _baseURL = "content/monster/getMonster/";

	public GetMonsterParamInput _inputParam = new GetMonsterParamInput();
	public GetMonsterParamOutput _outputParam = new GetMonsterParamOutput();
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
		_outputParam = JsonUtility.FromJson<GetMonsterParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The conversion runs before setMonsterListData, so the inventory sees the computed
		// DateTime rather than the field's default.
		foreach (GetMonsterPramOutPutData data in _outputParam._listData)
		{
			// A value under 1 leaves the default DateTime; otherwise, for example, 3,600,000 ms
			// gives one hour past the start of 1970.
			data._firstmetTime = data._firstmetTimeDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(data._firstmetTimeDouble);
		}

		Global.Instance._GameData._inventory.setMonsterListData(_outputParam._listData);

		return _outputParam;
	}
	#endregion
}
