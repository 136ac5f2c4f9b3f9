/*
 * Asks the server to end a character's exploration of a world and applies the returned world. Ack
 * converts the world's three millisecond timestamps to DateTime and stores the world in the
 * inventory. It then closes the search-info popup and refreshes the search, fast-search and
 * character-info popups and the world scene when they are open. On a failed result it only logs an
 * error and changes nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CancelExploreWorldParamInput : WWWParamInput
{
	public long _worldIdx;
	public int _worldId;
	public long _charIdx;
	public int _charId;
}

public class CancelExploreWorldParamOutput : WWWParamOutput
{
	public GetWorldPramOutPutData _data = new GetWorldPramOutPutData();
}

/// <summary>
/// Calls back the character exploring a world; the world comes back without the explorer.
/// </summary>
public class WWWCancelExploreWorld : WWWData
{
	private string _baseURL = "content/world/cancelExploreWorld/";

	public CancelExploreWorldParamInput _inputParam = new CancelExploreWorldParamInput();
	public CancelExploreWorldParamOutput _outputParam = new CancelExploreWorldParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<CancelExploreWorldParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Each timestamp counts milliseconds from the Unix epoch. Anything below 1 (zero, negative
		// or a fraction) becomes default(DateTime) instead: 0 stays unset, while 86,400,000 gives
		// the epoch plus one day. The conversion runs before SetWorld, so the world is stored with
		// its DateTime fields already filled.
		_outputParam._data._findDungeonLimit = (1d > _outputParam._data._findDungeonLimitDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findDungeonLimitDouble);
		_outputParam._data._findMonsterLimit = (1d > _outputParam._data._findMonsterLimitDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findMonsterLimitDouble);
		_outputParam._data._findEssenceUpdate = (1d > _outputParam._data._findEssenceUpdateDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findEssenceUpdateDouble);
		Global.Instance.GetInventory().SetWorld(_outputParam._data);

		PopupManager.Instance.Close(PopupManager.PopupType.SearchInfo, Define.PopupAnimation.Close);

		PopupSearch popupSearch = PopupManager.Instance.GetPopupScript<PopupSearch>(PopupManager.PopupType.Search);
		if (null != popupSearch)
		{
			popupSearch.UpdateSearchCount();
		}
		PopupFastSearch popupFastSearch = PopupManager.Instance.GetPopupScript<PopupFastSearch>(PopupManager.PopupType.FastSearch);
		if (null != popupFastSearch)
		{
			// The card is matched by the character index the request was sent with, since the
			// reply carries only world data.
			popupFastSearch.ReturnCard(_inputParam._charIdx);
		}
		PopupCharacterInfo popupCharacter = PopupManager.Instance.GetPopupScript<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo);
		if (null != popupCharacter)
		{
			popupCharacter.UpdateCharacterInfo();
		}

		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		if (null != worldScene)
		{
			// Only the world named in the reply is refreshed.
			worldScene.GetWorldManager().UpdateWorldState(_outputParam._data._worldId);
		}

		return _outputParam;
	}
}
