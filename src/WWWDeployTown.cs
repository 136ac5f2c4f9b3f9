/*
 * Sends the town id and the character indices to assign, then applies the reply. Req stamps the
 * user id and registers Ack as the WebConnector callback. Ack replaces the inventory's town state
 * and refreshes the town character and character info popups, if either is open.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DeployTownParamInput : WWWParamInput
{
	public int _townId;
	/// <summary>
	/// Character indices for the town; starts as an empty list rather than null.
	/// </summary>
	public List<long> _charList = new List<long>();
}

public class DeployTownParamOutput : WWWParamOutput
{
	public TownStatePramOutPutData _townState = new TownStatePramOutPutData();
}

/// <summary>
/// Sets the characters that run the town; the town state comes back.
/// </summary>
public class WWWDeployTown : WWWData
{
	private string _baseURL = "content/town/deployTown/";

	public DeployTownParamInput _inputParam = new DeployTownParamInput();
	public DeployTownParamOutput _outputParam = new DeployTownParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<DeployTownParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// Runs only on success, so a refused request leaves the stored town state as it was.
		Global.Instance.GetInventory()._townState.SetTownState(_outputParam._townState);

		PopupTownCharacter popupTown = PopupManager.Instance.GetPopupScript<PopupTownCharacter>(PopupManager.PopupType.TownCharacter);
		if (null != popupTown)
		{
			popupTown.UpdateDeploy();
		}
		PopupCharacterInfo popupCharacter = PopupManager.Instance.GetPopupScript<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo);
		if (null != popupCharacter)
		{
			popupCharacter.UpdateCharacterInfo();
		}

		return _outputParam;
	}
}
