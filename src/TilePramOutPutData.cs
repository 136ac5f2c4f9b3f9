using System;

/// <summary>
/// A tile of an other-world city as the server sends it (the battles of the other world return the tile they changed).
/// </summary>
[Serializable]
public class TilePramOutPutData
{
	public long _idx;
	public int _worldId;
	public int _cityId;
	public int _tileId;
	public byte _state;
	public long _fortIdx;
	public int _fortId;
	public long _guardpostIdx;
	public long _newEssenceIdx;
	public int _newEssenceId;
}
