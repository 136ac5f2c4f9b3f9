/*
 * Removes a suppressor. Req stamps the user id and registers Ack with WebConnector. On success,
 * Ack applies the item changes, drops the suppressor by the index that was sent and closes its
 * popup. When the world scene is current, it also refreshes the world the reply names.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DestroySuppressorParamInput : WWWParamInput
{
	public long _idx;
	public int _suppressorId;
}

public class DestroySuppressorParamOutput : WWWParamOutput
{
	public int _worldId;
	public List<Item> _itemList = new List<Item>();
}

/// <summary>
/// Takes down a suppressor; it is removed.
/// </summary>
public class WWWDestroySuppressor : WWWData
{
	private string _baseURL = "content/suppressor/destroySuppressor/";

	public DestroySuppressorParamInput _inputParam = new DestroySuppressorParamInput();
	public DestroySuppressorParamOutput _outputParam = new DestroySuppressorParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<DestroySuppressorParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance.GetInventory().changeItemListData(_outputParam._itemList);
		// The removal key comes from the request, not the reply; the reply only supplies the world
		// to redraw.
		Global.Instance.GetInventory().RemoveSuppressor(_inputParam._idx);

		PopupManager.Instance.Close(PopupManager.PopupType.Suppressor, Define.PopupAnimation.Close);

		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		// Outside the world scene the cast yields null, and only the redraw is skipped.
		if (null != worldScene)
		{
			worldScene.GetWorldManager().UpdateWorldState(_outputParam._worldId);
		}

		return _outputParam;
	}
}
