/*
 * Sends a tutorial group for the current user and reads back only a result code. Req fills the
 * user id, builds the web format with Ack as its callback, then hands off to base.Req(). Ack
 * parses the reply and, on success or failure, changes no game data outside this object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class TutorialParamInput : WWWParamInput
{
	public int _tutorialGroup;
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class TutorialParamOutput : WWWParamOutput
{
}

/// <summary>
/// Records a tutorial group as complete (the inventory is marked before it is sent).
/// </summary>
public class WWWTutorial : WWWData
{
	#region [Field]
	private string _baseURL = "content/account/tutorial/";

	public TutorialParamInput _inputParam = new TutorialParamInput();
	public TutorialParamOutput _outputParam = new TutorialParamOutput();
	#endregion

	#region [Method]
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		// Ack is wrapped as the WebResult callback, which is how the reply string reaches this
		// class.
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(Ack));

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<TutorialParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		return _outputParam;
	}
	#endregion
}
