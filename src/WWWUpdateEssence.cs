/*
 * Reloads one world and its essence from the server and pushes them into the inventory and the
 * open world map. Req fills the user id and registers Ack. Ack converts three millisecond
 * timestamps of the world into DateTime values and stores the world. It stores the essence only if
 * the essence has an index, then asks the current world scene's manager to redraw that world.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class UpdateEssenceParamInput : WWWParamInput
{
	public long _worldIdx;
	public int _worldId;
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class UpdateEssenceParamOutput : WWWParamOutput
{
	public int _worldId;
	public GetWorldPramOutPutData _world = new GetWorldPramOutPutData();
	public Essence _essence = new Essence(); // _idx 0 when the world has none
}

/// <summary>
/// Loads a world and its essence again after the local copy was found stale.
/// </summary>
public class WWWUpdateEssence : WWWData
{
	#region [Field]
	private string _baseURL = "content/essence/updateEssence/";

	public UpdateEssenceParamInput _inputParam = new UpdateEssenceParamInput();
	public UpdateEssenceParamOutput _outputParam = new UpdateEssenceParamOutput();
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
		_outputParam = JsonUtility.FromJson<UpdateEssenceParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Each limit arrives as a millisecond count added to the Unix epoch, and a value below 1
		// becomes default(DateTime) instead. For example, 60000 gives one minute past the epoch,
		// while 0 or a negative value gives the default.
		_outputParam._world._findMonsterLimit = _outputParam._world._findMonsterLimitDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._world._findMonsterLimitDouble);
		_outputParam._world._findDungeonLimit = _outputParam._world._findDungeonLimitDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._world._findDungeonLimitDouble);
		_outputParam._world._findEssenceUpdate = _outputParam._world._findEssenceUpdateDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._world._findEssenceUpdateDouble);
		// The conversions run first, so the stored world already carries the DateTime fields.
		Global.Instance._GameData._inventory.SetWorld(_outputParam._world);

		// An _idx of 0 or less leaves the stored essence untouched.
		if (0 < _outputParam._essence._idx)
		{
			WWWGetEssence.SetEssenceTime(_outputParam._essence);
			Global.Instance._GameData._inventory.SetEssence(_outputParam._essence);
		}

		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		// The scene cast and GetWorldManager may each give null, for example when the current
		// scene is not a WorldScene; then no redraw happens.
		WorldManager worldManager = (worldScene != null) ? worldScene.GetWorldManager() : null;
		if (worldManager != null)
		{
			worldManager.UpdateWorldState(_outputParam._worldId);
			worldManager.UpdateWorldEssenceState(_outputParam._worldId);
		}

		return _outputParam;
	}
	#endregion
}
