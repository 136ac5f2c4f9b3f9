/*
 * Fetches one camp, picked by world id and camp index, stores it in the inventory, and refreshes
 * it on screen if the world scene is showing. Req sets the user id and builds _webFormat with Ack
 * as the callback. Ack parses the reply and turns the end time from epoch milliseconds into a
 * DateTime. It then calls SetWorldCamp and, when the current scene is a WorldScene with a manager,
 * UpdateWorldCamp for that world.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetInfoWorldCampParamInput : WWWParamInput
{
	public int _worldId;
	public long _campIdx;
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetInfoWorldCampParamOutput : WWWParamOutput
{
	public WorldCamp _data = new WorldCamp();
}

/// <summary>
/// Loads the camp built in a world.
/// </summary>
public class WWWGetInfoWorldCamp : WWWData
{
	#region [Field]
	private string _baseURL = "content/world/getInfoWorldCamp/";

	public GetInfoWorldCampParamInput _inputParam = new GetInfoWorldCampParamInput();
	public GetInfoWorldCampParamOutput _outputParam = new GetInfoWorldCampParamOutput();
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
		_outputParam = JsonUtility.FromJson<GetInfoWorldCampParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Milliseconds since the start of 1970 become a DateTime; for example 86,400,000 adds one
		// day to that start. A value under 1 yields the default DateTime instead.
		_outputParam._data._endTime = _outputParam._data._endTimeDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._endTimeDouble);
		Global.Instance._GameData._inventory.SetWorldCamp(_outputParam._data);

		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		WorldManager worldManager = (worldScene != null) ? worldScene.GetWorldManager() : null;
		if (worldManager != null)
		{
			worldManager.UpdateWorldCamp(_outputParam._data._worldId);
		}

		return _outputParam;
	}
	#endregion
}
