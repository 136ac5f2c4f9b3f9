/*
 * Asks the server to build a suppressor for a world and, on success, stores the returned gold,
 * changed items and suppressor data in the global state. It then closes the camp shop popup and
 * has the world scene redraw that world. Req stamps the current user id onto the input before the
 * post.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ConstructSuppressorParamInput : WWWParamInput
{
	public long _worldIdx;
	public int _worldId;
	public int _suppressorId;
}

public class ConstructSuppressorParamOutput : WWWParamOutput
{
	public long _gold;
	public List<Item> _itemList = new List<Item>();
	public SuppressorData _data = new SuppressorData();
}

/// <summary>
/// Builds a suppressor in a world; the suppressor comes back.
/// </summary>
public class WWWConstructSuppressor : WWWData
{
	private string _baseURL = "content/suppressor/constructSuppressor/";

	public ConstructSuppressorParamInput _inputParam = new ConstructSuppressorParamInput();
	public ConstructSuppressorParamOutput _outputParam = new ConstructSuppressorParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<ConstructSuppressorParamOutput>(response);

		// On failure nothing local changes and the shop stays open; the returned result makes
		// WWWData mark the request failed.
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._gold = _outputParam._gold;
		Global.Instance.GetInventory().changeItemListData(_outputParam._itemList);
		Global.Instance.GetInventory().SetSuppressorData(_outputParam._data);

		PopupManager.Instance.Close(PopupManager.PopupType.CampShop, Define.PopupAnimation.Close);

		// The cast yields null in any other scene, so the map update is skipped there while the
		// inventory is still updated.
		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		if (null != worldScene)
		{
			worldScene.GetWorldManager().UpdateWorldState(_inputParam._worldId);
		}

		return _outputParam;
	}
}
