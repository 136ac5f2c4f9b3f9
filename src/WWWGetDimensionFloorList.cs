/*
 * Loads the per-floor records of the current dimension. Req sends the user id and the dimension
 * type. On success, Ack rebuilds _dimensionFloorList, keyed by floor number, from the reply's
 * _list.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetDimensionFloorListParamInput : WWWParamInput
{
    public short _dimension;
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetDimensionFloorListParamOutput : WWWParamOutput
{
    public short _dimension;
    /// <summary>
    /// Each entry pairs a floor number with a _fail value, and the floor number becomes its key in
    /// game data.
    /// </summary>
    public List<GetDimensionFloorListPramOutPutData> _list = new List<GetDimensionFloorListPramOutPutData>();
}

[System.SerializableAttribute]
public class GetDimensionFloorListPramOutPutData
{
    public short _floor;
    public short _fail;
}

public class WWWGetDimensionFloorList : WWWData
{
	#region [Field]
	private string _baseURL = "content/dimension/getDimensionFloorList/";
	
	public GetDimensionFloorListParamInput _inputParam = new GetDimensionFloorListParamInput();
	public GetDimensionFloorListParamOutput _outputParam = new GetDimensionFloorListParamOutput();
	#endregion

	#region [Constructor/Destructor]
	// 생성자 
	public WWWGetDimensionFloorList()
	{
	}
	#endregion

	#region [Method]
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
        _inputParam._dimension = (short)Global.Instance._GameData._curDimensionType;
		
		_webFormat = WebConnector.getWebFormat(
			_baseURL
			, _inputParam
			, new WebConnector.WebResult(Ack)
			);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<GetDimensionFloorListParamOutput>(response);
		
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

        // The old entries are cleared before rebuilding. On a failed reply this is skipped, so the
        // earlier floor data stays.
        Global.Instance._GameData._dimensionFloorList.Clear();
        foreach (var data in _outputParam._list)
        {
            // If a floor repeats, the first entry is kept and later ones are skipped; two entries
            // for floor 3 keep only the first. This check also keeps Add from receiving a repeated
            // key.
            if (Global.Instance._GameData._dimensionFloorList.ContainsKey(data._floor) == true)
                continue;

            Global.Instance._GameData._dimensionFloorList.Add(data._floor, data);
        }

		return _outputParam;
	}
	#endregion
}
