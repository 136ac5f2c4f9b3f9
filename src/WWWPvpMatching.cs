using System;
using UnityEngine;

/// <summary>
/// The opponent found, and the user's gold or tickets after paying for the match.
/// </summary>
public class PvpMatchingOutput : WWWParamOutput
{
	public int _enemyUserId;
	public string _enemyUserName = string.Empty;
	public int _enemyRankPoint;
	public long _gold;
	public short _pvpActionPoint;
	public double _pvpActionPointUpdateTimeDouble;
}

/// <summary>
/// Sent by PopupPvpSearching; the opponent is shown by PopupPvpReady. Ranked opponents are kept in
/// GameData._pvpMatchingQueue, which the next ranked match asks the server to leave out.
/// </summary>
public class WWWPvpMatching : WWWData
{
	private string _baseURL = "content/pvp/pvpMatching/";

	public PvpMatchingInput _inputParam = new PvpMatchingInput();
	public PvpMatchingOutput _outputParam = new PvpMatchingOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_inputParam._exceptUserIdList.AddRange(Global.Instance._GameData._pvpMatchingQueue);

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<PvpMatchingOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			PopupManager.Instance.Close(PopupManager.PopupType.PvpSearching, Define.PopupAnimation.Close);
			return _outputParam;
		}

		GameData gameData = Global.Instance._GameData;
		if (_inputParam._consumeType == PvpMatchingInput.eConsumeType.money)
		{
			gameData._gold = _outputParam._gold;
		}
		else if (_inputParam._consumeType == PvpMatchingInput.eConsumeType.ticket)
		{
			gameData._pvpActionPoint = _outputParam._pvpActionPoint;
			gameData._pvpActionPointUpdateTime = _outputParam._pvpActionPointUpdateTimeDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._pvpActionPointUpdateTimeDouble);
		}

		if (_inputParam._matchType == PopupPvpReady.eMatchType.pvp)
		{
			gameData._pvpMatchingQueue.Enqueue(_outputParam._enemyUserId);
		}

		PopupPvpSearching popup = PopupManager.Instance.GetPopupScript<PopupPvpSearching>(PopupManager.PopupType.PvpSearching);
		if (popup != null)
		{
			popup.OnMatching(_outputParam);
		}

		return _outputParam;
	}
}
