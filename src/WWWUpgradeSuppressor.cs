/*
 * Raises a suppressor's stability and applies the reply. Req fills the user id and registers Ack.
 * On success, Ack sets gold and items, refreshes the money display and stores the suppressor. It
 * then redraws the suppressor's world when the scene has a world manager, and rebuilds an open
 * suppressor popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class UpgradeSuppressorParamInput : WWWParamInput
{
	public long _idx;
	public int _suppressorId;
	/// <summary>
	/// This value is only sent; Ack never reads it.
	/// </summary>
	public int _stabilityPoint;
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class UpgradeSuppressorParamOutput : WWWParamOutput
{
	public long _gold;
	public SuppressorData _data = new SuppressorData();
	public List<Item> _itemList = new List<Item>();
}

/// <summary>
/// Raises the stability level of a suppressor.
/// </summary>
public class WWWUpgradeSuppressor : WWWData
{
	#region [Field]
	private string _baseURL = "content/suppressor/upgradeSuppressor/";

	public UpgradeSuppressorParamInput _inputParam = new UpgradeSuppressorParamInput();
	public UpgradeSuppressorParamOutput _outputParam = new UpgradeSuppressorParamOutput();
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
		_outputParam = JsonUtility.FromJson<UpgradeSuppressorParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
		SceneDirector.Instance.UpdateMoneyInfo();

		// Written before the world redraw and the popup rebuild, so both run after the inventory
		// holds the new data.
		Global.Instance._GameData._inventory.SetSuppressorData(_outputParam._data);

		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		// Skips the redraw when the current scene is not a WorldScene or has no manager.
		if (worldScene != null && worldScene.GetWorldManager() != null)
		{
			// The world id comes from the reply's suppressor data, not from the request.
			worldScene.GetWorldManager().UpdateWorldState(_outputParam._data._worldId);
		}

		PopupSuppressor popup = PopupManager.Instance.GetPopupScript<PopupSuppressor>(PopupManager.PopupType.Suppressor);
		if (popup != null)
		{
			// Rebuilt from the inventory, as WWWAddFuelSuppressor does.
			popup.InitPopup();
		}

		return _outputParam;
	}
	#endregion
}
