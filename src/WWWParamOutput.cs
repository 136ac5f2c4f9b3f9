using System;

/// <summary>
/// Base of every request's reply; _result is read by the request's Ack and then by WWWData.
/// </summary>
[Serializable]
public class WWWParamOutput
{
	public WWWData.STATE _result = WWWData.STATE.STATE_NONE;
}
