/*
 * Loads the player's state in the current dimension. Req sends the user id and the current
 * dimension type, cast to short. On success, Ack converts the AP timestamp and stores AP, its
 * update time and the last floor in the shared game data.
 */
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetDimensionParamInput : WWWParamInput
{
    /// <summary>
    /// Req fills this from _curDimensionType, so the caller does not set it.
    /// </summary>
    public short _dimension;
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetDimensionParamOutput : WWWParamOutput
{
    public short _dimension;
    public GetDimensionPramOutPutData _data = new GetDimensionPramOutPutData();
}

[System.SerializableAttribute]
public class GetDimensionPramOutPutData
{
    public short _ap;
    public System.DateTime _apTime;
    public double _apTimeDouble;
    public short _floor;
}

public class WWWGetDimension : WWWData
{
	#region [Field]
	private string _baseURL = "content/dimension/getDimension/";
	
	public GetDimensionParamInput _inputParam = new GetDimensionParamInput();
	public GetDimensionParamOutput _outputParam = new GetDimensionParamOutput();
	#endregion

	/// <summary>
	/// max comes after the three entries, so its value, 3, equals their count.
	/// </summary>
	public enum eInformation
	{
		AP,
		APTime,
        Floor,

		max,
	}

	#region [Constructor/Destructor]
	// 생성자 
	public WWWGetDimension()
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
		_outputParam = JsonUtility.FromJson<GetDimensionParamOutput>(response);
		
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

        // A value below 1 gives the default DateTime; any other value counts milliseconds from 1
        // Jan 1970.
        _outputParam._data._apTime = _outputParam._data._apTimeDouble < 1 ? new System.DateTime() : new System.DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._apTimeDouble);
        // All three values are stored only on success, so a failed reply keeps the earlier AP,
        // time and floor.
        Global.Instance._GameData._dimensionAP = _outputParam._data._ap;
        Global.Instance._GameData._dimensionAPUpdateTime = _outputParam._data._apTime;
        Global.Instance._GameData._dimensionLastFloor = _outputParam._data._floor;

        Debug.Log("GetDimension() - " + Global.Instance._GameData._dimensionLastFloor);

		return _outputParam;
	}
	#endregion
}
