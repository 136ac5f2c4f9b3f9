/*
 * Requests guild data with only the user id, and parses a response type that adds no fields to
 * WWWParamOutput. Ack logs a failed result and in either case returns the parsed output unchanged.
 */
using UnityEngine;

public class GuildDataParamInput : WWWParamInput
{
}

public class GuildDataParamOutput : WWWParamOutput
{
}

public class WWWGuildData : WWWData
{
	#region Fields

	private string						_baseURL = "content/guild/data/";
	public GuildDataParamInput			_inputParam = new GuildDataParamInput();
    public GuildDataParamOutput			_outputParam = new GuildDataParamOutput();

	#endregion
	#region PUBLIC
	/**
	 * - 길드 정보를 읽어온다. 
	 */
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	/**
	 * - 응답 결과를 처리
	 */
	public WWWParamOutput Ack(string jsonData)
	{
		_outputParam = JsonUtility.FromJson<GuildDataParamOutput>(jsonData);

		if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}
        
		return _outputParam;
	}
	#endregion
}
