using System;

[Serializable]
public class GetFriendsInfoData
{
	public string _id;
}
