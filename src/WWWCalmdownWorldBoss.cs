/*
 * Sends a paid request to calm down a world boss and applies the world that comes back. On
 * STATE_SUCCESS, Ack stores cash and event cash, converts three world times from milliseconds and
 * stores the world. It then closes the find-monster popup and, if the world scene is current,
 * refreshes that world's state. On failure it logs and returns with nothing applied.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CalmdownWorldBossParamInput : WWWParamInput
{
	public long _bossIdx;
	public int _bossId;
	public long _worldIdx;
	public int _worldId;
}

public class CalmdownWorldBossParamOutput : WWWParamOutput
{
	public int _cash;
	public int _eventCash;
	public GetWorldPramOutPutData _data = new GetWorldPramOutPutData();
}

/// <summary>
/// Pays to calm down (give up on) a world boss that the user found; the world comes back without
/// it.
/// </summary>
public class WWWCalmdownWorldBoss : WWWData
{
	private string _baseURL = "content/world/calmdownWorldBoss/";

	public CalmdownWorldBossParamInput _inputParam = new CalmdownWorldBossParamInput();
	public CalmdownWorldBossParamOutput _outputParam = new CalmdownWorldBossParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<CalmdownWorldBossParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._cash = _outputParam._cash;
		Global.Instance._GameData._eventCash = _outputParam._eventCash;
		// Each of the three times arrives as milliseconds since 1970-01-01 and is converted before
		// SetWorld, so the stored world carries DateTime values. Anything below 1 gives the
		// default DateTime; for example 1,000 becomes 1970-01-01 00:00:01.
		_outputParam._data._findDungeonLimit = (1d > _outputParam._data._findDungeonLimitDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findDungeonLimitDouble);
		_outputParam._data._findMonsterLimit = (1d > _outputParam._data._findMonsterLimitDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findMonsterLimitDouble);
		_outputParam._data._findEssenceUpdate = (1d > _outputParam._data._findEssenceUpdateDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findEssenceUpdateDouble);
		Global.Instance.GetInventory().SetWorld(_outputParam._data);

		PopupManager.Instance.Close(PopupManager.PopupType.FindMonster, Define.PopupAnimation.Close);

		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		if (null != worldScene)
		{
			// The world refreshed here is the one named in the reply, not _inputParam._worldId.
			worldScene.GetWorldManager().UpdateWorldState(_outputParam._data._worldId);
		}

		return _outputParam;
	}
}
