/*
 * Asks the server which rumor schedule day is in force and, on success, replaces GameData's
 * current rumor with the table entry for that day plus a receive time. Req(type) stores the type
 * and falls through to Req(), which stamps the user id and registers Ack as the reply handler
 * before the base request runs. A failed reply is logged and changes nothing. A success also makes
 * the world scene's global menu recheck the rumor, but only when the world scene is current.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetRumorParamInput : WWWParamInput
{
	public enum eType
	{
		eNone = 0,
		eOpen,	// asked from the rumor button
	}

	/// <summary>
	/// Only Req(eType) writes this, so calling Req() directly sends whatever was stored last, which
	/// is eNone (0) on a fresh object.
	/// </summary>
	public byte _type;
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetRumorParamOutput : WWWParamOutput
{
	public byte _day; // the day of the rumor schedule in force
}

/// <summary>
/// Loads today's rumor schedule; GameData._curRumor keeps it with the day it came.
/// </summary>
public class WWWGetRumor : WWWData
{
	#region [Field]
	private string _baseURL = "content/world/getRumor/";

	public GetRumorParamInput _inputParam = new GetRumorParamInput();
	public GetRumorParamOutput _outputParam = new GetRumorParamOutput();
	#endregion

	#region [Method]
	public void Req(GetRumorParamInput.eType type)
	{
		_inputParam._type = (byte)type;
		Req();
	}

	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(Ack));

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<GetRumorParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		Global.Instance._GameData._curRumor._rumorSchedule = TableManager.Instance.getRumorSchedule(_outputParam._day);
		// Stored as UTC moved forward nine hours, so a reply at 20:00 UTC is recorded as 05:00 on
		// the next day.
		Global.Instance._GameData._curRumor._RecvDate = DateTime.UtcNow.AddHours(9);

		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		if (worldScene != null)
		{
			worldScene._globalMenu.checkRumor();
		}

		return _outputParam;
	}
	#endregion
}
