/*
 * Tells the server that the attacks on the user's supplier have been seen. On success Ack passes
 * the returned essence through WWWGetEssence.SetEssenceTime and stores it in the inventory. If the
 * current scene is a WorldScene, it refreshes the essence state of the world named in the reply.
 * No money or items change here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetEssenceOffenseParamInput : WWWParamInput
{
	public long _essenceIdx;
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetEssenceOffenseParamOutput : WWWParamOutput
{
	/// <summary>
	/// The world the supplier stands in, used to choose which world view to refresh.
	/// </summary>
	public int _worldId;
	public Essence _essence = new Essence();
}

/// <summary>
/// Marks the attacks on the user's supplier as seen.
/// </summary>
public class WWWGetEssenceOffense : WWWData
{
	#region [Field]
	private string _baseURL = "content/essence/getEssenceOffense/";

	public GetEssenceOffenseParamInput _inputParam = new GetEssenceOffenseParamInput();
	public GetEssenceOffenseParamOutput _outputParam = new GetEssenceOffenseParamOutput();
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
		_outputParam = JsonUtility.FromJson<GetEssenceOffenseParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Runs before SetEssence, so the stored essence already carries what this static helper
		// sets.
		WWWGetEssence.SetEssenceTime(_outputParam._essence);
		Global.Instance._GameData._inventory.SetEssence(_outputParam._essence);

		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		// A null manager outside a WorldScene skips only the refresh; the inventory is already
		// updated.
		WorldManager worldManager = (worldScene != null) ? worldScene.GetWorldManager() : null;
		if (worldManager != null)
		{
			// Only the essence state is refreshed; unlike the defence and production calls, no
			// effect is played.
			worldManager.UpdateWorldEssenceState(_outputParam._worldId);
		}

		return _outputParam;
	}
	#endregion
}
