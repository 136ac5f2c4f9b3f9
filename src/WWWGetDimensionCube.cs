/*
 * Fetches the dimension cube state: the cube AP and a list of completed ids. On success Ack stores
 * both in game data and records a check time. If the DimensionCube scene is current, it reloads
 * that scene with a fade.
 */
using UnityEngine;
using System.Collections.Generic;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetDimensionCubeParamInput : WWWParamInput
{
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetDimensionCubeParamOutput : WWWParamOutput
{
    public int _cubeAP;
    public List<int> _completeList = new List<int>();
}

public class WWWGetDimensionCube : WWWData
{
	#region [Field]
	private string _baseURL = "content/dimensionCube/getDimensionCube/";
	
	public GetDimensionCubeParamInput _inputParam = new GetDimensionCubeParamInput();
	public GetDimensionCubeParamOutput _outputParam = new GetDimensionCubeParamOutput();
	#endregion

	#region [Constructor/Destructor]
	// 생성자 
	public WWWGetDimensionCube()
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
		_outputParam = JsonUtility.FromJson<GetDimensionCubeParamOutput>(response);
		
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

        Global.Instance._GameData._dimensionCubeAP = _outputParam._cubeAP;
        // The list is cleared before AddRange, so it mirrors the reply exactly and keeps no
        // entries from an earlier load.
        Global.Instance._GameData._dimensionCompleteList.Clear();
        Global.Instance._GameData._dimensionCompleteList.AddRange(_outputParam._completeList);
		// The check time is the current UTC time plus nine hours, not the device's local time.
		Global.Instance._GameData._dimensionCubeCheckTime = System.DateTime.UtcNow.AddHours(9);

        // The scene changes only when the current scene is a DimensionCubeScene; anywhere else the
        // data is stored without a scene change.
        DimensionCubeScene scene = SceneDirector.GetCurScene() as DimensionCubeScene;
        if (scene != null)
        {
			SceneDirector._loadingType = SceneDirector.LoadingType.Fade;
            SceneDirector.ChangeScene("DimensionCube");
        }

		return _outputParam;
	}
	#endregion
}
