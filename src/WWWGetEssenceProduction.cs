/*
 * Collects what the user's supplier has produced. On success Ack passes the returned essence
 * through WWWGetEssence.SetEssenceTime, stores it, and applies the changed item list to the
 * inventory. If the current scene is a WorldScene, it plays a collection effect with the amount
 * gathered and refreshes that world's essence state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetEssenceProductionParamInput : WWWParamInput
{
	public long _essenceIdx;
	/// <summary>
	/// Sent to the server as is; this class itself does not read it.
	/// </summary>
	public bool _isClose;
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetEssenceProductionParamOutput : WWWParamOutput
{
	public int _worldId;
	public Essence _essence = new Essence();
	public long _getEssence; // the amount collected
	public List<Item> _itemList = new List<Item>();
}

/// <summary>
/// Collects what the user's supplier has produced.
/// </summary>
public class WWWGetEssenceProduction : WWWData
{
	#region [Field]
	private string _baseURL = "content/essence/getEssenceProduction/";

	public GetEssenceProductionParamInput _inputParam = new GetEssenceProductionParamInput();
	public GetEssenceProductionParamOutput _outputParam = new GetEssenceProductionParamOutput();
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
		_outputParam = JsonUtility.FromJson<GetEssenceProductionParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		WWWGetEssence.SetEssenceTime(_outputParam._essence);
		Global.Instance._GameData._inventory.SetEssence(_outputParam._essence);
		// The collected goods arrive as changed items, not as a separate balance.
		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);

		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		WorldManager worldManager = (worldScene != null) ? worldScene.GetWorldManager() : null;
		if (worldManager != null)
		{
			// The effect shows _getEssence, the amount collected, and the world view is then
			// refreshed for the world id in the reply.
			worldManager.AddWorldEssenceGetFx(_outputParam._worldId, _outputParam._getEssence);
			worldManager.UpdateWorldEssenceState(_outputParam._worldId);
		}

		return _outputParam;
	}
	#endregion
}
