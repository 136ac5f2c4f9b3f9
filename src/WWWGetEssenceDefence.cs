/*
 * Collects the reward for defences the user's supplier has won. On success Ack passes the returned
 * essence through WWWGetEssence.SetEssenceTime, stores it in the inventory, writes the gold
 * balance and refreshes the money display. If the current scene is a WorldScene, it also plays a
 * reward effect with the defence count and money gained, and refreshes that world's essence state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetEssenceDefenceParamInput : WWWParamInput
{
	public long _essenceIdx;
	public bool _isClose;
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetEssenceDefenceParamOutput : WWWParamOutput
{
	public int _worldId;
	public Essence _essence = new Essence();
	public int _defenceCount; // defences won since the last look
	/// <summary>
	/// The amount gained, used only for the effect; the balance itself comes from _gold.
	/// </summary>
	public int _getMoney;
	public long _gold;
}

/// <summary>
/// Takes the reward of the defences the user's supplier has won.
/// </summary>
public class WWWGetEssenceDefence : WWWData
{
	#region [Field]
	private string _baseURL = "content/essence/getEssenceDefence/";

	public GetEssenceDefenceParamInput _inputParam = new GetEssenceDefenceParamInput();
	public GetEssenceDefenceParamOutput _outputParam = new GetEssenceDefenceParamOutput();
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
		_outputParam = JsonUtility.FromJson<GetEssenceDefenceParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The essence passes through this static helper before it is stored.
		WWWGetEssence.SetEssenceTime(_outputParam._essence);
		Global.Instance._GameData._inventory.SetEssence(_outputParam._essence);
		Global.Instance._GameData._gold = _outputParam._gold;
		SceneDirector.Instance.UpdateMoneyInfo();

		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		// Without a WorldScene the manager is null and the visual part is skipped; the data is
		// already stored by then.
		WorldManager worldManager = (worldScene != null) ? worldScene.GetWorldManager() : null;
		if (worldManager != null)
		{
			// The effect is added before the essence state is refreshed, and both use the world id
			// from the reply rather than from the request.
			worldManager.AddWorldEssenceDefenceGetFx(_outputParam._worldId, _outputParam._defenceCount, _outputParam._getMoney);
			worldManager.UpdateWorldEssenceState(_outputParam._worldId);
		}

		return _outputParam;
	}
	#endregion
}
