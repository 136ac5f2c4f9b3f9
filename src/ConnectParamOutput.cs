public class ConnectParamOutput : WWWParamOutput
{
	public int						_userId;
	public string					_userName;
	public string					_guestId;		// the guest id to keep (a new one for a new guest)
	public string					_requestKey;	// sent with every request of the session
} // end public class ConnectParamOutput : WWWParamOutput
