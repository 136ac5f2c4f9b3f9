/*
 * Sends which character and monsters occupy a dungeon's slots. On success it stores the returned
 * dungeon and closes the character and monster pickers. It then refreshes the dungeon popup on its
 * state tab, the character info popup and the world map's dungeon markers, each only when it is
 * present.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DeployDungeonParamInput : WWWParamInput
{
	public long _dungeonIdx;
	public int _dungeonId;
	/// <summary>
	/// Slot values are indices sent as the caller set them; Req itself fills only _userId.
	/// </summary>
	public long _monSlot1;
	public long _monSlot2;
	public long _monSlot3;
	public long _charSlot1;
}

public class DeployDungeonParamOutput : WWWParamOutput
{
	public GetDungeonPramOutPutData _dungeonData = new GetDungeonPramOutPutData();
}

/// <summary>
/// Sets the character and monsters that guard a dungeon; the dungeon comes back.
/// </summary>
public class WWWDeployDungeon : WWWData
{
	private string _baseURL = "content/world/deployDungeon/";

	public DeployDungeonParamInput _inputParam = new DeployDungeonParamInput();
	public DeployDungeonParamOutput _outputParam = new DeployDungeonParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<DeployDungeonParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance.GetInventory().SetDungeonData(_outputParam._dungeonData);

		PopupManager.Instance.Close(PopupManager.PopupType.DungeonCharacter, Define.PopupAnimation.Close);
		PopupManager.Instance.Close(PopupManager.PopupType.DungeonMonster, Define.PopupAnimation.Close);

		PopupDungeon popupDungeon = PopupManager.Instance.GetPopupScript<PopupDungeon>(PopupManager.PopupType.Dungeon);
		if (null != popupDungeon)
		{
			// Keeps the popup's current _isOpenDungeonList, so the list view it shows stays the
			// same, but switches it to the State tab.
			popupDungeon.InitPopup(_inputParam._dungeonIdx, popupDungeon._isOpenDungeonList, PopupDungeon.Tab.State);
		}
		PopupCharacterInfo popupCharacter = PopupManager.Instance.GetPopupScript<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo);
		if (null != popupCharacter)
		{
			popupCharacter.UpdateCharacterInfo();
		}

		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		if (null != worldScene)
		{
			worldScene.GetWorldManager().UpdateWorldDungeonState();
		}

		return _outputParam;
	}
}
