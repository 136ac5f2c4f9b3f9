/*
 * Loads another user's world data one step at a time, each response chaining the next request. The
 * step byte follows eStep, and Ack hands each successful response to SetExpeditionInfo. While the
 * step is below industry, Ack queues a new WWWGetWorldUser for the same other user and type, with
 * the step raised by one. A failed step resets the world guild detail popup flag and ends the
 * chain.
 */
using UnityEngine;
using System.Collections.Generic;

public class GetWorldUserParamInput : WWWParamInput
{
	public int _otherUserId;
	public byte _step;
	public byte _type;
}

public class GetWorldUserParamOutput : WWWParamOutput
{
	public int _otherUserId;
	public byte _step;
	public byte _type;
	public string _userName;
	public int _honorPoint;
	public List<GetCharacterPramOutPutData> _charList = new List<GetCharacterPramOutPutData>();
	public List<GetMonsterPramOutPutData>	_monList = new List<GetMonsterPramOutPutData>();
	public List<GetDungeonPramOutPutData> _dungeonList = new List<GetDungeonPramOutPutData>();
	public List<DungeonEventAttacked> _attackedList = new List<DungeonEventAttacked>();
	public List<DungeonEventCollapse> _collapseList = new List<DungeonEventCollapse>();
	public List<DungeonEventStrike> _strikeList = new List<DungeonEventStrike>();
	public List<GetWorldPramOutPutData>		_worldList = new List<GetWorldPramOutPutData>();
	public List<GetTownPramOutPutData>		_townList = new List<GetTownPramOutPutData>();
	public TownStatePramOutPutData			_townState = new TownStatePramOutPutData();
	public List<GetIndustryPramOutPutData>	_industryList = new List<GetIndustryPramOutPutData>();
}

public class WWWGetWorldUser : WWWData
{
	#region Fields

	private string				_baseURL = "content/world/getWorldUser/";
	public GetWorldUserParamInput		_inputParam = new GetWorldUserParamInput();
	public GetWorldUserParamOutput		_outputParam = new GetWorldUserParamOutput();

	#endregion
	#region CONSTANTS
	/// <summary>
	/// As sent in _step, user is 1 and industry is 8; a response at industry or above ends the
	/// chain.
	/// </summary>
	public enum eStep
	{
		none = 0,
		user,
		character,
		monster,
		world,
		dungeon,
		town,
		townState,
		industry,
        max,
	}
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
		// Logs _outputParam before it is replaced, so it shows the previous parse or the initial
		// empty object; the later logs show the parsed response.
		Debug.Log(string.Format("WWWGetWorldUser 1 - {0}, {1}, {2}", _outputParam._otherUserId, _outputParam._step, _outputParam._type));
		_outputParam = JsonUtility.FromJson<GetWorldUserParamOutput>(response);
		Debug.Log(string.Format("WWWGetWorldUser 2 - {0}, {1}, {2}", _outputParam._otherUserId, _outputParam._step, _outputParam._type));
		if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			// A failure returns here, so no further step is requested and the chain stops.
			Global.Instance._GameData._isWorldGuildDetailPopup = 0;
			return _outputParam;
		}
		
		Debug.Log(string.Format("WWWGetWorldUser 3 - {0}, {1}, {2}", _outputParam._otherUserId, _outputParam._step, _outputParam._type));
		Global.Instance._GameData.SetExpeditionInfo(_outputParam);
		Debug.Log(string.Format("WWWGetWorldUser 4 - {0}, {1}, {2}", _outputParam._otherUserId, _outputParam._step, _outputParam._type));
		//재귀호출
		if (_outputParam._step < (byte)eStep.industry)
		{
			WWWGetWorldUser webGetWorldUser = WebConnector.Instance.Add<WWWGetWorldUser>();
			webGetWorldUser._inputParam._otherUserId = _outputParam._otherUserId;
			webGetWorldUser._inputParam._step = (byte)(_outputParam._step + 1);
			webGetWorldUser._inputParam._type = _outputParam._type;
			webGetWorldUser.Req();
		}

		Debug.Log(string.Format("WWWGetWorldUser 5 - {0}, {1}, {2}", _outputParam._otherUserId, _outputParam._step, _outputParam._type));
        // Checks this instance's input, so only the request that asked for step 1 with type 2
        // reports the achievement, once per chain started that way.
        if (_inputParam._step == 1 && _inputParam._type == 2)
        {
            GameServicesManager.Instance.ReportAchievement(DesignAchievement.eAchievementType.expedition, 1);   
        }
		Debug.Log(string.Format("WWWGetWorldUser 6 - {0}, {1}, {2}", _outputParam._otherUserId, _outputParam._step, _outputParam._type));
		return _outputParam;
	}

	#endregion
}
