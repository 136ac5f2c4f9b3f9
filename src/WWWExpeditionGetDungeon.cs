using System;
using System.Collections.Generic;
using UnityEngine;

public class ExpeditionGetDungeonParamInput : WWWParamInput
{
	public long _dungeonIdx;
}

public class ExpeditionGetDungeonParamOutput : WWWParamOutput
{
	public GetDungeonPramOutPutData _dungeonData = new GetDungeonPramOutPutData();
}

/// <summary>
/// Fetches a dungeon of the user visited on an expedition; it comes back into the expedition data
/// and its popup opens (from the dungeon list, it returns there).
/// </summary>
public class WWWExpeditionGetDungeon : WWWData
{
	private string _baseURL = "content/expedition/expeditionGetDungeon/";

	public ExpeditionGetDungeonParamInput _inputParam = new ExpeditionGetDungeonParamInput();
	public ExpeditionGetDungeonParamOutput _outputParam = new ExpeditionGetDungeonParamOutput();

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<ExpeditionGetDungeonParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._expeditionInfo.SetDungeonData(_outputParam._dungeonData);

		// From the dungeon list, the list closes; the dungeon popup shows it again on closing.
		bool isOpenDungeonList = PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.ExpeditionDungeonList);
		if (isOpenDungeonList)
		{
			PopupManager.Instance.Close(PopupManager.PopupType.ExpeditionDungeonList, Define.PopupAnimation.Close);
		}
		PopupExpeditionDungeon popup = PopupManager.Instance.Show<PopupExpeditionDungeon>(PopupManager.PopupType.ExpeditionDungeon, Define.PopupAnimation.Open);
		popup.InitPopup(_inputParam._dungeonIdx, isOpenDungeonList);

		return _outputParam;
	}
}
