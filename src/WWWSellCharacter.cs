/*
 * Sells a list of characters for gold and applies the result locally. Req puts the user id on the
 * input and queues the request with Ack as callback. On success Ack sets gold to the server's
 * total and removes from the inventory each character index the server lists as sold. It then
 * refreshes the money display and, when they are open, clears the sell popup's material list and
 * reloads the character-info list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class SellCharacterParamInput : WWWParamInput
{
	/// <summary>
	/// Indices of the characters to sell; Ack removes by the output's list, not by this one.
	/// </summary>
	public List<long> _idxList = new List<long>();
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class SellCharacterParamOutput : WWWParamOutput
{
	public long _gold;
	public List<long> _idxList = new List<long>(); // the characters sold
}

/// <summary>
/// Sells characters for gold.
/// </summary>
public class WWWSellCharacter : WWWData
{
	#region [Field]
	private string _baseURL = "content/character/sellCharacter/";

	public SellCharacterParamInput _inputParam = new SellCharacterParamInput();
	public SellCharacterParamOutput _outputParam = new SellCharacterParamOutput();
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
		_outputParam = JsonUtility.FromJson<SellCharacterParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._gold = _outputParam._gold;
		// Only indices the server returns are removed, so a character it did not sell stays in the
		// inventory.
		foreach (long idx in _outputParam._idxList)
		{
			Global.Instance._GameData._inventory.RemoveCharacter(idx);
		}
		SceneDirector.Instance.UpdateMoneyInfo();

		PopupCharacterSell popup = PopupManager.Instance.GetPopupScript<PopupCharacterSell>(PopupManager.PopupType.CharacterSell);
		if (popup != null)
		{
			popup.ClearMaterialList();
		}

		PopupCharacterInfo info = PopupManager.Instance.GetPopupScript<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo);
		if (info != null)
		{
			info.UpdateCharacterList();
		}

		return _outputParam;
	}
	#endregion
}
