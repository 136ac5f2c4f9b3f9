/*
 * Sends the request to close a new essence on an other-world tile and applies the reply. On
 * success Ack merges the returned items, removes the new essence by the request's index and stores
 * the returned tile. It then closes the sanctum popup and refreshes that tile when the other-world
 * scene is current. A failed result only logs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CloseNewEssenceParamInput : WWWParamInput
{
	public int _worldId;
	public int _cityId;
	public int _slot;
	public long _newEssenceIdx;
	public int _newEssenceId;
	public int _tileId;
	public long _tileIdx;
}

public class CloseNewEssenceParamOutput : WWWParamOutput
{
	public List<Item> _itemList = new List<Item>();
	public TilePramOutPutData _tileData = new TilePramOutPutData();
}

/// <summary>
/// Closes the user's sanctum (new essence) on an other-world tile; it is removed and the tile comes
/// back.
/// </summary>
public class WWWCloseNewEssence : WWWData
{
	private string _baseURL = "content/newEssence/closeNewEssence/";

	public CloseNewEssenceParamInput _inputParam = new CloseNewEssenceParamInput();
	public CloseNewEssenceParamOutput _outputParam = new CloseNewEssenceParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<CloseNewEssenceParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance.GetInventory().changeItemListData(_outputParam._itemList);
		// The reply has no essence index, so the one sent in the request identifies what to
		// remove.
		Global.Instance.GetInventory().RemoveNewEssence(_inputParam._newEssenceIdx);
		Global.Instance.GetInventory().SetOtherWorldTile(_outputParam._tileData);

		PopupManager.Instance.Close(PopupManager.PopupType.Sanctum, Define.PopupAnimation.Close);

		OtherWorldScene scene = SceneDirector.GetCurScene() as OtherWorldScene;
		if (null != scene)
		{
			// The tile to refresh is the request's _tileId.
			scene.GetOtherWorldManager().UpdateWorldState(_inputParam._tileId);
		}

		return _outputParam;
	}
}
