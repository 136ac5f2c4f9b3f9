/*
 * Loads the guild records of the current dimension: each has a floor, a name and a _fail value.
 * Req sends the user id and the dimension type. On success, Ack replaces the contents of
 * _dimensionGuildList with the reply's _list.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetDimensionGuildListParamInput : WWWParamInput
{
    /// <summary>
    /// Req fills this from _curDimensionType; the caller does not set it.
    /// </summary>
    public short _dimension;
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetDimensionGuildListParamOutput : WWWParamOutput
{
    public short _dimension;
    public List<GetDimensionGuildListPramOutPutData> _list = new List<GetDimensionGuildListPramOutPutData>();
}

[System.SerializableAttribute]
public class GetDimensionGuildListPramOutPutData
{
    public short _floor;
    /// <summary>
    /// String here is System.String, the same type as string.
    /// </summary>
    public String _name;
    public short _fail;
}

public class WWWGetDimensionGuildList : WWWData
{
	#region [Field]
	private string _baseURL = "content/dimension/getDimensionGuildList/";
	
	public GetDimensionGuildListParamInput _inputParam = new GetDimensionGuildListParamInput();
	public GetDimensionGuildListParamOutput _outputParam = new GetDimensionGuildListParamOutput();
	#endregion

	#region [Constructor/Destructor]
	// 생성자 
	public WWWGetDimensionGuildList()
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
		_outputParam = JsonUtility.FromJson<GetDimensionGuildListParamOutput>(response);
		
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

        // The list is cleared and then refilled in reply order. Unlike the floor list, repeated
        // floors are all kept.
        Global.Instance._GameData._dimensionGuildList.Clear();
        Global.Instance._GameData._dimensionGuildList.AddRange(_outputParam._list);

		return _outputParam;
	}
	#endregion
}
