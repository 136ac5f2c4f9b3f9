/*
 * Requests that a fortress be given up and, on success, updates local state from the reply. Ack
 * removes the fortress by the index sent in the request and stores the returned tile. It then
 * closes the fortress popup and refreshes that tile if the other-world scene is current. A failed
 * result only logs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CancelFortressParamInput : WWWParamInput
{
	public int _worldId;
	public int _cityId;
	public long _tileIdx;
	public int _tileId;
	public long _fortressIdx;
	public int _fortressId;
}

public class CancelFortressParamOutput : WWWParamOutput
{
	public long _fortressIdx;
	public TilePramOutPutData _tileData = new TilePramOutPutData();
}

/// <summary>
/// Gives up a found fortress; it is removed and its tile comes back.
/// </summary>
public class WWWCancelFortress : WWWData
{
	private string _baseURL = "content/otherworld/cancelFortress/";

	public CancelFortressParamInput _inputParam = new CancelFortressParamInput();
	public CancelFortressParamOutput _outputParam = new CancelFortressParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<CancelFortressParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// The fortress is removed by the request's own index, not by the _fortressIdx in the
		// reply.
		Global.Instance.GetInventory().RemoveFortress(_inputParam._fortressIdx);
		Global.Instance.GetInventory().SetOtherWorldTile(_outputParam._tileData);

		PopupManager.Instance.Close(PopupManager.PopupType.Fortress, Define.PopupAnimation.Close);

		OtherWorldScene scene = SceneDirector.GetCurScene() as OtherWorldScene;
		if (null != scene)
		{
			scene.GetOtherWorldManager().UpdateWorldState(_inputParam._tileId);
		}

		return _outputParam;
	}
}
