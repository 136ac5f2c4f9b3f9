using System;

/// <summary>
/// A platform friend's game data (_id is the platform id); _userId -1 means the friend has no game account.
/// _lastLogoutTimeDouble is the server's milliseconds since 1970.
/// </summary>
[Serializable]
public class GetFriendsInfoData
{
	public string _id;
	public int _userId = -1;
	public string _userName;
	public int _honorPoint;
	public double _lastLogoutTimeDouble;
	public int _ranking;
}
