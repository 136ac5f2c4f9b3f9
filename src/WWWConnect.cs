using UnityEngine;

/// <summary>
/// Logs in to the game's server; LoginManager hears how it went.
/// </summary>
public class WWWConnect : WWWData
{
	// base url
	private string _baseURL = "content/user/connect/";

	public ConnectParamInput _inputParam = new ConnectParamInput();
	public ConnectParamOutput _outputParam = new ConnectParamOutput();

	public WWWConnect()
	{
	}

	public override void Req()
	{
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(this.Ack));
		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		// response data
		_outputParam = JsonUtility.FromJson<ConnectParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			LoginManager.Instance.ConnectAck(this, false);
			return _outputParam;
		}

		Global.Instance._GameData._userId = _outputParam._userId;
		Global.Instance._GameData._userName = _outputParam._userName;
		WebConnector.Instance._requestKey = _outputParam._requestKey;

		if (!string.IsNullOrEmpty(_outputParam._guestId))
		{
			Global.GuestID = _outputParam._guestId;
		}

		LoginManager.Instance.ConnectAck(this, true);

		return _outputParam;
	}
}
