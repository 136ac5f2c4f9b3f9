/*
 * Sends a character placement for one slot of the user's sanctum. On success it stores the
 * returned sanctum data, closes the sanctum character picker, and refreshes the sanctum and
 * character info popups when they are open. No scene is redrawn here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DeployNewEssenceParamInput : WWWParamInput
{
	public int _worldId;
	public int _cityId;
	public int _slot;
	public long _newEssenceIdx;
	public int _newEssenceId;
	public long _charIdx;
	public int _charId;
}

public class DeployNewEssenceParamOutput : WWWParamOutput
{
	public NewEssenceData _essenceData = new NewEssenceData();
}

/// <summary>
/// Puts a character in the user's sanctum (new essence) slot, or takes it out (_charIdx 0); the
/// sanctum comes back.
/// </summary>
public class WWWDeployNewEssence : WWWData
{
	private string _baseURL = "content/newEssence/deployNewEssence/";

	public DeployNewEssenceParamInput _inputParam = new DeployNewEssenceParamInput();
	public DeployNewEssenceParamOutput _outputParam = new DeployNewEssenceParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<DeployNewEssenceParamOutput>(response);

		// On failure the picker stays open and the stored sanctum is unchanged; WWWData reads the
		// returned result and ends the request as failed.
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance.GetInventory().SetNewEssence(_outputParam._essenceData);

		PopupManager.Instance.Close(PopupManager.PopupType.SacntumCharacter, Define.PopupAnimation.Close);

		// Looked up rather than opened, so a placement made while the sanctum popup is closed
		// refreshes nothing.
		PopupSanctum popupSanctum = PopupManager.Instance.GetPopupScript<PopupSanctum>(PopupManager.PopupType.Sanctum);
		if (null != popupSanctum)
		{
			popupSanctum.UpdateCharacterInfo();
			popupSanctum.UpdateSanctumInfo();
		}
		PopupCharacterInfo popupCharacter = PopupManager.Instance.GetPopupScript<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo);
		if (null != popupCharacter)
		{
			popupCharacter.UpdateCharacterInfo();
		}

		return _outputParam;
	}
}
