/*
 * Fetches a world boss's state and pushes it into the world scene. Ack converts the kill deadline
 * and clears the world's found boss when the boss still has hp but its time has run out. It
 * updates the WorldManager when the current scene is a WorldScene. For request type 0 it also
 * opens the find-monster popup with the fresh data.
 */
using UnityEngine;
using System;

public class GetWorldBossParamInput : WWWParamInput
{
	public long _worldIdx;
	public int _worldId;
	public byte _reqType;
}

public class GetWorldBossParamOutput : WWWParamOutput
{
	public long _worldIdx;
	public int _worldId;
	public byte _reqType;
	public GetGuildTabBossPramOutPutData _data = new GetGuildTabBossPramOutPutData();
}

public class WWWGetWorldBoss : WWWData
{
	#region Fields

	private string						_baseURL = "content/world/getWorldBoss/";
	public GetWorldBossParamInput		_inputParam = new GetWorldBossParamInput();
	public GetWorldBossParamOutput		_outputParam = new GetWorldBossParamOutput();
	/// <summary>
	/// Returned by isIndicator; stays false unless a caller sets it before Req.
	/// </summary>
	public bool isCreateIndicator = false;

	#endregion
	#region PUBLIC
	/**
	 * - world의 정보를 서버에 요청하기 위한 함수
	 */
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	/**
	 * - 응답 결과를 처리
	 */
	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<GetWorldBossParamOutput>(response);
		SceneFramework _scene = SceneDirector.GetCurScene();
		WorldScene _worldScene = _scene as WorldScene;

		if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Normal("response content error - WWWGetWorldBoss");
			// On failure the WorldManager gets null boss data for the world, and the result is
			// then rewritten to success before it is returned.
			if(_worldScene != null)
			{
				WorldManager _worldManager = _worldScene.GetWorldManager();
                  _worldManager.UpdateWorldBossState(_outputParam._worldId, null);
			
			}
			_outputParam._result = WWWData.STATE.STATE_SUCCESS;
			return _outputParam;
		}

		// The server value is milliseconds since 1970-01-01; anything below 1 gives the default
		// DateTime. For example, 3600000 becomes 1970-01-01 01:00.
		_outputParam._data._killLimit = _outputParam._data._killLimitDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._killLimitDouble);

		// The deadline is compared against the current UTC time plus nine hours. A deadline of
		// 10:00 against 10:05 gives a negative span, so the branch below runs; a default deadline
		// is always in the past.
		TimeSpan diff = _outputParam._data._killLimit - DateTime.UtcNow.AddHours(9);

		if (0 < _outputParam._data._hp && diff.TotalMilliseconds < 1)
		{
			// The boss has hp left but its deadline has passed, so the world's found-monster id
			// and boss idx are zeroed and written back to the inventory.
			World world = Global.Instance.GetInventory().GetWorld(_outputParam._worldId);
			world._findMonsterId = 0;
			world._findBossMonsterIdx = 0;
			Global.Instance.GetInventory().SetWorld(world);
		}

		if (_worldScene != null)
		{
			WorldManager _worldManager = _worldScene.GetWorldManager();
			_worldManager.UpdateWorldBossState(_outputParam._worldId, _outputParam._data);
		}

		//0일때만 팝업에 갱신 위해... 기획안에는 0만 있다.
		if (_outputParam._reqType == 0 && _worldScene != null)
		{
			World _world = Global.Instance._GameData._inventory.GetWorld(_outputParam._worldId);
			PopupFindMonster _popup = PopupManager.Instance.Show<PopupFindMonster>(PopupManager.PopupType.FindMonster, Define.PopupAnimation.Open, true);
			_popup.InitPopup(_world, _outputParam._data);
		}

		return _outputParam;
	}

    public override bool isIndicator()
    {
		return isCreateIndicator;
	}

	#endregion
}
