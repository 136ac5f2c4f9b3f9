/*
 * Sends one explore request for a character in a world and applies the reply to the local game
 * state. Req stamps the user id and may drop the call by disposing itself. Otherwise it records
 * the send time, raises the shared _prevExplore flag and registers Ack as the reply handler before
 * base.Req sends the request. Ack clears the flag. On success it converts three millisecond
 * timestamps to DateTime values, stores the world in the inventory, and refreshes the world scene
 * and the two search popups if they are present.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ExploreWorldParamInput : WWWParamInput
{
	public long _worldIdx;
	public int _worldId;
	public long _charIdx;
	public int _charId;
	public bool _isTutorialCheck;
}

public class ExploreWorldParamOutput : WWWParamOutput
{
	public GetWorldPramOutPutData _data = new GetWorldPramOutPutData();
}

/// <summary>
/// Sends a character to explore a world. Only one explore request is out at a time (_prevExplore);
/// with _isCheckRequestSpanTime a request within a second of the last one is dropped.
/// </summary>
public class WWWExploreWorld : WWWData
{
	private string _baseURL = "content/world/exploreWorld/";

	public ExploreWorldParamInput _inputParam = new ExploreWorldParamInput();
	public ExploreWorldParamOutput _outputParam = new ExploreWorldParamOutput();

	// Set while an explore request is out; callers send no second one meanwhile.
	public static bool _prevExplore = false;
	/// <summary>
	/// Static, so the one-second gap is measured across all WWWExploreWorld instances, not per
	/// object; its default value lies far in the past, so the first request is never dropped.
	/// </summary>
	private static DateTime _lastRequestTime = new DateTime();

	public bool _isCheckRequestSpanTime = true;

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		// With the check on, a call 0.4 s after the last send gives 0.4 < 1 and is dropped. The
		// stored time is not moved then, so the next call is still measured from the last request
		// that actually went out.
		if (_isCheckRequestSpanTime && (DateTime.UtcNow - _lastRequestTime).TotalSeconds < 1d)
		{
			Dispose();
			return;
		}
		_lastRequestTime = DateTime.UtcNow;
		_prevExplore = true;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<ExploreWorldParamOutput>(response);

		// Cleared before the result check, so a failed reply also lowers the flag.
		_prevExplore = false;

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// A value below 1 becomes the default DateTime (year 1); any other value counts as
		// milliseconds since 1970-01-01, so 86400000 gives 1970-01-02 00:00.
		_outputParam._data._findDungeonLimit = (1d > _outputParam._data._findDungeonLimitDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findDungeonLimitDouble);
		_outputParam._data._findMonsterLimit = (1d > _outputParam._data._findMonsterLimitDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findMonsterLimitDouble);
		_outputParam._data._findEssenceUpdate = (1d > _outputParam._data._findEssenceUpdateDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findEssenceUpdateDouble);
		Global.Instance.GetInventory().SetWorld(_outputParam._data);

		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		if (null != worldScene)
		{
			// The world state is refreshed only when the current scene is a WorldScene; in any
			// other scene only the inventory holds the new data.
			worldScene.GetWorldManager().UpdateWorldState(_outputParam._data._worldId);
		}

		PopupSearch popupSearch = PopupManager.Instance.GetPopupScript<PopupSearch>(PopupManager.PopupType.Search);
		if (null != popupSearch)
		{
			popupSearch.UpdateSearchCount();
		}
		PopupFastSearch popupFastSearch = PopupManager.Instance.GetPopupScript<PopupFastSearch>(PopupManager.PopupType.FastSearch);
		if (null != popupFastSearch)
		{
			// The character is removed from the fast search list by the index sent in the request,
			// not by anything in the reply.
			popupFastSearch.RemoveList(_inputParam._charIdx);
		}

		return _outputParam;
	}
}
