using UnityEngine;
using System.Collections.Generic;
using System;

public class GetGuildMemberListParamInput : WWWParamInput
{
	public int _guildId;
}

public class GetGuildMemberListParamOutput : WWWParamOutput
{
	public int _guildId;
	public List<GetGuildMemberPramOutPutData> _listData = new List<GetGuildMemberPramOutPutData>();
}

/// <summary>
/// A guild member row. _lastLogoutTime is not set by JSON; it is derived from _lastLogoutTimeDouble
/// in milliseconds.
/// </summary>
[System.Serializable]
public class GetGuildMemberPramOutPutData
{
	public long _idx;
	public int _userId;
	public byte _position;
	public string _userName;
	public int _honor;
	public int _guildMedal;
	public DateTime _lastLogoutTime;
	public double _lastLogoutTimeDouble;
}
