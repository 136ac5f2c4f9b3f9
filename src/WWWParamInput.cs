using System;

/// <summary>
/// Base of every request's input; sent as JSON with the request's own fields.
/// </summary>
[Serializable]
public class WWWParamInput
{
	public int _userId;
	// The session key the server handed out at login; WebConnector.getWebFormat fills it.
	public string _requestKey = string.Empty;
}
