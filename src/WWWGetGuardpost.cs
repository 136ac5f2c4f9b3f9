/*
 * Loads the player's guardposts for the current other-world city and stores them in the inventory.
 * Req takes the user, world and city ids from the global game data, binds Ack and sends. Ack
 * parses the list and, only on success, passes it to setGuardPostListData.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GetGuardpostParamInput : WWWParamInput
{
	public int _worldId;
	public int _cityId;
}

public class GetGuardpostParamOutput : WWWParamOutput
{
	public List<GuardpostPramOutPutData> _list = new List<GuardpostPramOutPutData>();
}

[System.Serializable]
public class GuardpostPramOutPutData
{
	public long _idx;
	public int _userId;
	public int _worldId;
	public int _cityId;
	public int _tileId;
	public int _guardpostId;
	public short _guardpostLevel;
	public long _charIdx;
	public int _charId;
	public int _year;
	public byte _cycle;
	public byte _month;
	public byte _turn;
	public long _totalTurn;
	public int _explorePoint;
	public int _exploreCount;
	public long _exploreProfit;

	public bool _isCalc;

	public int _getExplorePoint;
	public int _getExploreCount;
	public long _getExploreProfit;
}

public class WWWGetGuardpost : WWWData
{
    private string _baseURL = "content/otherworld/GetGuardpost/";
    public GetGuardpostParamInput _inputParam = new GetGuardpostParamInput();
    public GetGuardpostParamOutput _outputParam = new GetGuardpostParamOutput();

    public WWWGetGuardpost()
    {
    }

    public override void Req()
    {
        _inputParam._userId = Global.Instance._GameData._userId;
		// The world and city ids are read when Req runs, so the global values must already be set.
		_inputParam._worldId = Global.Instance._GameData._otherWorldID;
		_inputParam._cityId = Global.Instance._GameData._otherWorldCityID;

        _webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(Ack));
        base.Req();
    }

    public WWWParamOutput Ack(string res)
    {
        // response data
        _outputParam = JsonUtility.FromJson<GetGuardpostParamOutput>(res);

        // On failure the inventory keeps its earlier guardpost list.
        if (_outputParam._result != STATE.STATE_SUCCESS)
        {
            Log.Error("response content error");
            return _outputParam;
        }

        // set user guardpost data
        Global.Instance.GetInventory().setGuardPostListData(_outputParam._list);

        return _outputParam;
    }
}
