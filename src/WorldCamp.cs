using System;

/// <summary>
/// A camp built in a world. Items it has gathered wait in _itemCount until they are reported.
/// </summary>
[Serializable]
public class WorldCamp
{
	public long _campIdx;
	public int _campId;
	public int _worldId;
	public int _level;
	public long _characterIdx;
	public int _itemCount;
	public DateTime _endTime;
	public double _endTimeDouble;
}
