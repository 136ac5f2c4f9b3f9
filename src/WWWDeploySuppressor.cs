/*
 * Sends a character placement for a suppressor. On success it stores the returned suppressor,
 * closes the character picker, rebuilds the suppressor popup and refreshes character info when
 * they are present. It then redraws the world in the world scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DeploySuppressorParamInput : WWWParamInput
{
	public long _idx;
	public int _suppressorId;
	public long _worldIdx;
	public int _worldId;
	/// <summary>
	/// An index, like _idx; the input's _worldId, not _worldIdx, picks the world that the map
	/// redraws.
	/// </summary>
	public long _characterIdx;
}

public class DeploySuppressorParamOutput : WWWParamOutput
{
	public SuppressorData _data = new SuppressorData();
}

/// <summary>
/// Puts a character in a suppressor, or takes it out (_characterIdx 0); the suppressor comes back.
/// </summary>
public class WWWDeploySuppressor : WWWData
{
	private string _baseURL = "content/suppressor/deploySuppressor/";

	public DeploySuppressorParamInput _inputParam = new DeploySuppressorParamInput();
	public DeploySuppressorParamOutput _outputParam = new DeploySuppressorParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<DeploySuppressorParamOutput>(response);

		// On failure no popup is closed and the stored suppressor is unchanged; the returned
		// result makes WWWData end the request as failed.
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance.GetInventory().SetSuppressorData(_outputParam._data);

		PopupManager.Instance.Close(PopupManager.PopupType.SuppressorCharacter, Define.PopupAnimation.Close);

		PopupSuppressor popupSuppressor = PopupManager.Instance.GetPopupScript<PopupSuppressor>(PopupManager.PopupType.Suppressor);
		if (null != popupSuppressor)
		{
			// Rebuilt from the inventory, as WWWAddFuelSuppressor does.
			popupSuppressor.InitPopup();
		}
		PopupCharacterInfo popupCharacter = PopupManager.Instance.GetPopupScript<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo);
		if (null != popupCharacter)
		{
			popupCharacter.UpdateCharacterInfo();
		}

		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		if (null != worldScene)
		{
			// Skipped outside the world scene, where the cast gives null; the inventory already
			// holds the new suppressor either way.
			worldScene.GetWorldManager().UpdateWorldState(_inputParam._worldId);
		}

		return _outputParam;
	}
}
