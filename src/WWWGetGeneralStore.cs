/*
 * Fetches the general store, or tells the server the player leaves it, and stores the reply in the
 * inventory. Each Req overload sets the user id and a type, binds Ack and sends; the parameterless
 * one uses Get. Ack parses the reply and stops on failure. On success it replaces the inventory's
 * store and turns the store's start and end strings into DateTime. For Leave it also logs a
 * retention event, tells an open store popup and reports mission progress. Last, a current world
 * scene re-checks dungeon events and the store.
 */
using UnityEngine;
using System;

public class GetGeneralStoreParamInput : WWWParamInput
{
	public enum eType
	{
		Get = 0,
		Leave,
	}
	public eType _type;
}

public class GetGeneralStoreParamOutput : WWWParamOutput
{
	public GeneralStore _generalStoreData = new GeneralStore();
}

public class WWWGetGeneralStore : WWWData
{
	// base url
	private string _baseURL = "content/item/getGeneralStore/";

	public GetGeneralStoreParamInput _inputParam = new GetGeneralStoreParamInput();
	public GetGeneralStoreParamOutput _outputParam = new GetGeneralStoreParamOutput();

    public WWWGetGeneralStore()
    {
    }

    public override void Req()
    {
		_inputParam._userId = Global.Instance._GameData._userId;
		_inputParam._type = GetGeneralStoreParamInput.eType.Get;
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(this.Ack));
		base.Req();
    }

	/// <summary>
	/// Ack reads _inputParam._type later, so the type set here decides whether the Leave handling
	/// runs.
	/// </summary>
	public void Req(GetGeneralStoreParamInput.eType type)
	{
		_inputParam._userId = Global.Instance._GameData._userId;
		_inputParam._type = type;
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(this.Ack));
		base.Req();
	}

	public WWWParamOutput Ack(string response)
    {
		// response data
		_outputParam = JsonUtility.FromJson<GetGeneralStoreParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		if (_inputParam._type == GetGeneralStoreParamInput.eType.Leave)
		{
			AnalyticsIntegration.Instance.LogRetention("generalstore_leave");
		}

		// The cast gives null when the current scene is not a WorldScene, and then the checks at
		// the end are skipped.
		WorldScene scene = SceneDirector.GetCurScene() as WorldScene;

		Global.Instance._GameData._inventory._generalStore = _outputParam._generalStoreData;
		// Convert.ToDateTime gives DateTime.MinValue for a null string and throws for text it
		// cannot parse as a date.
		Global.Instance._GameData._inventory._generalStore._startTime = Convert.ToDateTime(Global.Instance._GameData._inventory._generalStore._strStartTime);
		Global.Instance._GameData._inventory._generalStore._endTime = Convert.ToDateTime(Global.Instance._GameData._inventory._generalStore._strEndTime);

		if (_inputParam._type == GetGeneralStoreParamInput.eType.Leave)
		{
			GameObject pObject = PopupManager.Instance.GetPopup(PopupManager.PopupType.GeneralStore);
			if (null != pObject)
			{
				PopupGeneralStore content = pObject.gameObject.GetComponent<PopupGeneralStore>();
				if (null != content)
				{
					content.recvLeave();
				}
			}

			WWWMissionProgress.SendProgress(DesignMission.Condition.GeneralStore_Leave, 1);
		}

		if (scene != null)
		{
			scene.CheckDungeonEvent();
			scene.CheckGeneralStore();
		}

		return _outputParam;
	}
}
