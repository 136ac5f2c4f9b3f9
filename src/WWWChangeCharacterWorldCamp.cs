/*
 * Sends a request that changes which character is stationed in a world camp and applies the
 * returned camp. Ack converts the camp's end time, stores the camp, closes the camp-character
 * popup and refreshes character info. It then updates the camp in the world scene by the camp's
 * own world id. A failed result only logs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChangeCharacterWorldCampParamInput : WWWParamInput
{
	public int _campId;
	public long _campIdx;
	public long _characterIdx;
	public int _worldId;
	public long _worldIdx;
	public int _charId;
}

public class ChangeCharacterWorldCampParamOutput : WWWParamOutput
{
	public WorldCamp _camp = new WorldCamp();
}

/// <summary>
/// Puts a character in a world camp, or takes it out (_characterIdx 0); the camp comes back.
/// </summary>
public class WWWChangeCharacterWorldCamp : WWWData
{
	private string _baseURL = "content/world/changeCharacterWorldCamp/";

	public ChangeCharacterWorldCampParamInput _inputParam = new ChangeCharacterWorldCampParamInput();
	public ChangeCharacterWorldCampParamOutput _outputParam = new ChangeCharacterWorldCampParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<ChangeCharacterWorldCampParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		WorldCamp camp = _outputParam._camp;
		// An _endTimeDouble below 1 leaves _endTime as default(DateTime); otherwise it counts
		// milliseconds from the Unix epoch, so 60,000 is one minute after it.
		camp._endTime = camp._endTimeDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(camp._endTimeDouble);
		Global.Instance.GetInventory().SetWorldCamp(camp);

		PopupManager.Instance.Close(PopupManager.PopupType.CampCharacter, Define.PopupAnimation.Close);
		PopupCharacterInfo popupCharacter = PopupManager.Instance.GetPopupScript<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo);
		if (null != popupCharacter)
		{
			popupCharacter.UpdateCharacterInfo();
		}

		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		if (null != worldScene)
		{
			// Uses the world id from the returned camp rather than the request's _worldId.
			worldScene.GetWorldManager().UpdateWorldCamp(camp._worldId);
		}

		return _outputParam;
	}
}
