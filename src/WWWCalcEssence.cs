/*
 * Collects an essence's production in the background and applies the reply. On STATE_SUCCESS, Ack
 * converts the essence's times from milliseconds and stores the essence. If the world scene is
 * current, it refreshes that world and shows a gain effect when something was gained. On failure
 * it logs and returns with nothing applied.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CalcEssenceParamInput : WWWParamInput
{
	public long _essenceIdx;
}

public class CalcEssenceParamOutput : WWWParamOutput
{
	public int _worldId;
	public long _getEssence;
	public Essence _essence = new Essence();
}

/// <summary>
/// Collects what the user's essence produced since its last collection; the essence comes back and
/// the world shows the gain.
/// </summary>
public class WWWCalcEssence : WWWData
{
	private string _baseURL = "content/essence/calcEssence/";

	public CalcEssenceParamInput _inputParam = new CalcEssenceParamInput();
	public CalcEssenceParamOutput _outputParam = new CalcEssenceParamOutput();

	// Sent in the background on a timer, so no indicator covers the screen.
	public override bool isIndicator()
	{
		return false;
	}

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<CalcEssenceParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Essence essence = _outputParam._essence;
		// Times arrive as milliseconds since 1970-01-01, and anything below 1 becomes the default
		// DateTime; for example 60,000 becomes 1970-01-01 00:01.
		essence._limitTime = essence._limitTimeDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(essence._limitTimeDouble);
		essence._protectionTime = essence._protectionTimeDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(essence._protectionTimeDouble);
		// The owner or its manager can be null, and then the last produce time is left
		// unconverted.
		if (null != essence._owner && null != essence._owner._manager)
		{
			essence._owner._manager._lastProduceTime = essence._owner._manager._lastProduceTimeDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(essence._owner._manager._lastProduceTimeDouble);
		}
		Global.Instance.GetInventory().SetEssence(essence);

		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		if (null != worldScene)
		{
			worldScene.GetWorldManager().UpdateWorldEssence(_outputParam._worldId);
		}
		// The world is refreshed whenever the world scene is current, but the gain effect is added
		// only when _getEssence is above 0, so collecting nothing shows no effect.
		if (null != worldScene && 0 < _outputParam._getEssence)
		{
			worldScene.GetWorldManager().AddWorldEssenceGetFx(_outputParam._worldId, _outputParam._getEssence);
		}

		return _outputParam;
	}
}
