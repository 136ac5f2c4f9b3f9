using System;

/// <summary>
/// When the user last opened one event box (GameData._randomboxEventOpenList keeps it by _boxId).
/// </summary>
[Serializable]
public class RandomboxEventPramOutPutData
{
	public int _boxId;
	public DateTime _openTime; // made from _openTimeDouble
	public double _openTimeDouble;
}
