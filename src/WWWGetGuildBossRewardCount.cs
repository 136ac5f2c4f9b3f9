/*
 * Polls the number of guild boss rewards and bosses and passes them to the current scene. Ack
 * handles three outcomes. An invalid request key is logged as a normal message and returned
 * unchanged. Any other failure is logged and its result is rewritten to success. On success Ack
 * stores the guild id and updates the boss counts of the world or other-world scene. isIndicator
 * returns false for this request.
 */
using UnityEngine;

public class GetGuildBossRewardCountParamInput : WWWParamInput
{
}

public class GetGuildBossRewardCountParamOutput : WWWParamOutput
{
	public int _guildId;
	public short _rewardCount;
	public short _bossCount;
	public short _myBossCount;
}

public class WWWGetGuildBossRewardCount : WWWData
{
	// base url
	private string _baseURL = "content/guild/getGuildBossRewardCount/";
 
	public GetGuildBossRewardCountParamInput _inputParam = new GetGuildBossRewardCountParamInput();
	public GetGuildBossRewardCountParamOutput _outputParam = new GetGuildBossRewardCountParamOutput();

    public WWWGetGuildBossRewardCount()
    {
    }

    public override void Req()
    {
		_inputParam._userId = Global.Instance._GameData._userId;
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(this.Ack), false, 3, false);
		base.Req();
    }

	public WWWParamOutput Ack(string response)
    {
		// response data
		_outputParam = JsonUtility.FromJson<GetGuildBossRewardCountParamOutput>(response);

		// This check comes before the general failure branch, so this state keeps its own result
		// code and is not logged as an error.
		if (_outputParam._result == STATE.STATE_INVALID_REQUEST_KEY)
		{
			Log.Normal("response content error - STATE_INVALID_REQUEST_KEY");
			return _outputParam;
		}

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			// Callers that read the returned result see success even here, yet the guild id and
			// the scenes are not updated.
			_outputParam._result = STATE.STATE_SUCCESS;
			return _outputParam;
		}

		// The guild id is written before any scene is updated.
		Global.Instance._GameData._guildId = _outputParam._guildId;

		WorldScene scene = SceneDirector.GetCurScene() as WorldScene;
		if (scene != null)
		{
			scene.UpdateBossCount(_outputParam._rewardCount, 
			                      _outputParam._bossCount, 
			                      _outputParam._myBossCount);
		}

		// 타운 안일경우
		OtherWorldScene otherScene = SceneDirector.GetCurScene() as OtherWorldScene;
		if (otherScene != null)
		{
			otherScene.UpdateBossCount(_outputParam._rewardCount, 
			                           _outputParam._bossCount, 
			                           _outputParam._myBossCount);
		}

		return _outputParam;
	}

	public override bool isIndicator()
	{
		return false;
	}
}
