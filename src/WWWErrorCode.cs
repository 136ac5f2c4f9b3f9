/// <summary>
/// Error codes that PopupCheckNet shows under its message.
/// </summary>
public class WWWErrorCode
{
	public enum CODE
	{
		NONE = 0,
		NETWORK_ERROR,		// no answer from the server
		RESPONSE_ERROR,		// an answer that could not be read
		RESULT_FAIL,		// the server refused the request (_result not STATE_SUCCESS)
	}

	/// <summary>
	/// The number shown for a failed request; 0 (nothing shown) when no request or no error is named.
	/// </summary>
	public static int GetErrorCode(string strWWWName, CODE code)
	{
		if (code == CODE.NONE || string.IsNullOrEmpty(strWWWName))
		{
			return 0;
		}

		return (int)code;
	}
}
