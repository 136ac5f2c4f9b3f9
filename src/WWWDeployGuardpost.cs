/*
 * Sends a character placement for an other-world guard post. On success it stores the returned
 * post, closes the character picker, and refreshes the watch house and character info popups if
 * they are open. It then redraws the post's tile in the other-world scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DeployGuardpostParamInput : WWWParamInput
{
	public int _worldId;
	public int _cityId;
	public int _tileId;
	public long _guardpostIdx;
	public int _guardpostId;
	public long _charIdx;
	public int _charId;
}

public class DeployGuardpostParamOutput : WWWParamOutput
{
	public GuardpostPramOutPutData _data = new GuardpostPramOutPutData();
}

/// <summary>
/// Puts a character in an other-world watch house (guard post), or takes it out (_charIdx 0); the
/// guard post comes back.
/// </summary>
public class WWWDeployGuardpost : WWWData
{
	private string _baseURL = "content/otherworld/deployGuardpost/";

	public DeployGuardpostParamInput _inputParam = new DeployGuardpostParamInput();
	public DeployGuardpostParamOutput _outputParam = new DeployGuardpostParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<DeployGuardpostParamOutput>(response);

		// On failure the picker stays open and no view is refreshed; the returned result marks the
		// request failed in WWWData.
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance.GetInventory().SetGuardPostData(_outputParam._data);

		PopupManager.Instance.Close(PopupManager.PopupType.WatchHouseCharacter, Define.PopupAnimation.Close);
		PopupWatchHouse popupWatchHouse = PopupManager.Instance.GetPopupScript<PopupWatchHouse>(PopupManager.PopupType.WatchHouse);
		if (null != popupWatchHouse)
		{
			popupWatchHouse.UpdateInfo();
		}
		PopupCharacterInfo popupCharacter = PopupManager.Instance.GetPopupScript<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo);
		if (null != popupCharacter)
		{
			popupCharacter.UpdateCharacterInfo();
		}

		// The cast succeeds only in the other-world scene; the tile id from the input picks the
		// map tile to redraw.
		OtherWorldScene otherWorldScene = SceneDirector.GetCurScene() as OtherWorldScene;
		if (null != otherWorldScene)
		{
			otherWorldScene.GetOtherWorldManager().UpdateWorldState(_inputParam._tileId);
		}

		return _outputParam;
	}
}
