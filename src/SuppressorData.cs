using System;

/// <summary>
/// A suppressor built in a world: the character running it, the material set and the
/// stability it has raised.
/// </summary>
[Serializable]
public class SuppressorData
{
	public long _idx;
	public int _suppressorId;
	public long _worldIdx;
	public int _worldId;
	public byte _state;
	public long _characterIdx;
	public int _setMaterial;
	public int _stabilityLevel;
	public int _stabilityPoint;
	public int _stabilityPointLimit;
	public DateTime _lastUpdateTime;
	public double _lastUpdateTimeDouble;
}
