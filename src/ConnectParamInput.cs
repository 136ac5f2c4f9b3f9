/// <summary>
/// Login request: a guest logs in with its guest id (empty for a new guest), a platform user with the platform's id.
/// </summary>
public class ConnectParamInput : WWWParamInput
{
	public enum LoginType
	{
		Guest = 0,
		GooglePlay,
		Facebook,
		GameCenter,
	}

	public LoginType				_loginType;
	public string					_guestId;
	public string					_platformId;
} // end public class ConnectParamInput : WWWParamInput
