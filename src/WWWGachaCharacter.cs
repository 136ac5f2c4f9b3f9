/*
 * Summons characters from a gacha and hands the results to the summon scene. On success Ack writes
 * gold, cash, event cash and changed items into the game data, and adds any new free-summon times.
 * It records the gacha id, rebuilds the result list from the summoned characters and adds each one
 * to the inventory. Last, it closes both result popups and switches to the Gatcha scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GachaCharacterParamInput : WWWParamInput
{
	public int _gachaId;
	public bool _isFree; // the free summon of the day
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GachaCharacterParamOutput : WWWParamOutput
{
	public long _gold;
	public int _cash;
	public int _eventCash;
	/// <summary>
	/// One entry per summoned character, in the order the server sent them.
	/// </summary>
	public List<GachaCharacterParamOutputData> _listData = new List<GachaCharacterParamOutputData>();
	public List<Item> _itemList = new List<Item>();
	public List<GetGachaCharacterFreeTimeParamOutputData> _freeTimeList = new List<GetGachaCharacterFreeTimeParamOutputData>();
}

/// <summary>
/// Summons characters from a gacha and plays the summon scene.
/// </summary>
public class WWWGachaCharacter : WWWData
{
	#region [Field]
	private string _baseURL = "content/character/gachaCharacter/";

	public GachaCharacterParamInput _inputParam = new GachaCharacterParamInput();
	public GachaCharacterParamOutput _outputParam = new GachaCharacterParamOutput();
	#endregion

	#region [Method]
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(Ack));

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<GachaCharacterParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance._GameData._cash = _outputParam._cash;
		Global.Instance._GameData._eventCash = _outputParam._eventCash;
		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);

		// Free times are added only when the reply carries some; an empty list leaves the stored
		// free times untouched.
		if (0 < _outputParam._freeTimeList.Count)
		{
			Global.Instance._GameData._inventory.AddCharacterGachaFreeTime(_outputParam._freeTimeList);
		}

		Global.Instance._GameData._gachaId = _inputParam._gachaId;
		// Cleared before filling, so the result list holds only this summon's characters; a
		// ten-summon yields ten indexes.
		Global.Instance._GameData._gachaResultList.Clear();
		foreach (GachaCharacterParamOutputData data in _outputParam._listData)
		{
			// Each summoned character is built from its reply entry and flagged as new before it
			// enters the inventory.
			Character character = new Character();
			character._idx = data._idx;
			character._designId = data._characterId;
			character._grade = data._grade;
			character._level = data._level;
			character._enchantLevel = data._enchantLevel;
			character._isNew = true;

			Global.Instance._GameData._inventory.AddCharacter(character);
			// Only the index is kept here; the full character lives in the inventory under the
			// same index.
			Global.Instance._GameData._gachaResultList.Add(data._idx);
		}

		// The summon plays in its own scene, which shows the results.
		PopupManager.Instance.Close(PopupManager.PopupType.CharacterGachaResult, Define.PopupAnimation.None);
		// Both the single and the ten-summon result popups are closed without animation, whichever
		// one is open.
		PopupManager.Instance.Close(PopupManager.PopupType.Character10GachaResult, Define.PopupAnimation.None);
		// The scene change comes after the inventory and _gachaResultList hold this summon's data.
		SceneDirector.ChangeScene("Gatcha");

		return _outputParam;
	}
	#endregion
}
