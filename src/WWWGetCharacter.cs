/*
 * Downloads the user's character list and hands it to the inventory. Req sets the user id and
 * registers Ack. Ack parses the JSON reply and, on success, passes _listData to
 * setCharacterListData.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetCharacterParamInput : WWWParamInput
{
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetCharacterParamOutput : WWWParamOutput
{
	public List<GetCharacterPramOutPutData> _listData = new List<GetCharacterPramOutPutData>();
}

/// <summary>
/// One character as the server sends it: its items in five slots, a lock flag, five skill enchant
/// levels and six _honorVestiture values. The attribute lets JsonUtility fill these entries inside
/// _listData.
/// </summary>
[System.SerializableAttribute]
public class GetCharacterPramOutPutData
{
	public long _idx;
	public int _characterId;
	public int _grade;
	public int _level;
	public byte _enchantLevel;
	public Item _itemSlot1;
	public Item _itemSlot2;
	public Item _itemSlot3;
	public Item _itemSlot4;
	public Item _itemSlot5;
	public bool _isLock;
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

public class WWWGetCharacter : WWWData
{
	#region [Field]
	private string _baseURL = "content/character/getCharacter/";
	
	public GetCharacterParamInput _inputParam = new GetCharacterParamInput();
	public GetCharacterParamOutput _outputParam = new GetCharacterParamOutput();
	#endregion

	#region [Constructor/Destructor]
	// 생성자 
	public WWWGetCharacter()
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
		_outputParam = JsonUtility.FromJson<GetCharacterParamOutput>(response);
		
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// On a failed result this is skipped, so the inventory keeps its earlier character data.
		Global.Instance._GameData._inventory.setCharacterListData(_outputParam._listData);
		return _outputParam;
	}
	#endregion
}
