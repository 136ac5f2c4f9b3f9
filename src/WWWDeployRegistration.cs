/*
 * Sends the list of character indices to register for an other-world city. On success the returned
 * registration goes to the inventory and the registration popup, if open, is refreshed. No popup
 * is closed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DeployRegistrationParamInput : WWWParamInput
{
	public int _worldId;
	public int _cityId;
	public long _registrationIdx;
	public int _registrationId;
	/// <summary>
	/// Holds character indices, not ids; the list is posted as the caller filled it, and an empty
	/// list is sent empty.
	/// </summary>
	public List<long> _characterList = new List<long>();
}

public class DeployRegistrationParamOutput : WWWParamOutput
{
	public RegistrationParam _data = new RegistrationParam();
}

/// <summary>
/// Registers the listed characters for the other world's city; the registration comes back.
/// </summary>
public class WWWDeployRegistration : WWWData
{
	private string _baseURL = "content/otherworld/deployRegistration/";

	public DeployRegistrationParamInput _inputParam = new DeployRegistrationParamInput();
	public DeployRegistrationParamOutput _outputParam = new DeployRegistrationParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<DeployRegistrationParamOutput>(response);

		// On failure the stored registration and the popup stay as they were.
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance.GetInventory().SetRegistration(_outputParam._data);

		PopupOtherWorldRegistration popup = PopupManager.Instance.GetPopupScript<PopupOtherWorldRegistration>(PopupManager.PopupType.OtherWorldRegistration);
		if (null != popup)
		{
			popup.UpdateRegistration();
		}

		return _outputParam;
	}
}
