/*
 * Upgrades an other-world guard post and updates the items, the stored post, popups and the
 * other-world map. Req fills the user id and registers Ack. On success, Ack applies the item list
 * and post data, closes the upgrade popup and refreshes the watch house popup if it is returned.
 * It then redraws the post's tile when the current scene is an OtherWorldScene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class UpgradeGuardpostParamInput : WWWParamInput
{
	public long _guardpostIdx;
	public int _guardpostId;
	public short _guardpostLevel;
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class UpgradeGuardpostParamOutput : WWWParamOutput
{
	public GuardpostPramOutPutData _data = new GuardpostPramOutPutData();
	public List<Item> _itemList = new List<Item>();
}

/// <summary>
/// Raises the level of an other-world watch house (guard post) with the items of its next level.
/// </summary>
public class WWWUpgradeGuardpost : WWWData
{
	#region [Field]
	private string _baseURL = "content/otherworld/upgradeGuardpost/";

	public UpgradeGuardpostParamInput _inputParam = new UpgradeGuardpostParamInput();
	public UpgradeGuardpostParamOutput _outputParam = new UpgradeGuardpostParamOutput();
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
		_outputParam = JsonUtility.FromJson<UpgradeGuardpostParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The reply carries no gold, so only items change here and the currencies are left as they
		// were.
		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
		Global.Instance._GameData._inventory.SetGuardPostData(_outputParam._data);

		// The upgrade popup is closed before the watch house popup under it is refreshed.
		PopupManager.Instance.Close(PopupManager.PopupType.WatchHouseUpgrade, Define.PopupAnimation.Close);
		PopupWatchHouse popup = PopupManager.Instance.GetPopupScript<PopupWatchHouse>(PopupManager.PopupType.WatchHouse);
		if (popup != null)
		{
			popup.UpdateInfo();
		}

		OtherWorldScene otherWorldScene = SceneDirector.GetCurScene() as OtherWorldScene;
		if (otherWorldScene != null)
		{
			// _tileId comes from the reply, not the request, which holds no tile.
			otherWorldScene.GetOtherWorldManager().UpdateWorldState(_outputParam._data._tileId);
		}

		return _outputParam;
	}
	#endregion
}
