using System;
using System.Collections.Generic;

/// <summary>
/// A sanctum (new essence) of the other world: what it makes, what it needs and who takes part.
/// </summary>
[Serializable]
public class NewEssenceData
{
	// The character stat a sanctum asks for.
	public enum StatType
	{
		None = 0,
		Produce = 1,
		Excavate = 2,
		Transport = 3,
	}

	public long _idx;
	public int _essenceId;
	public int _makeCount;
	public int _makeItemType;
	public int _materialItemType;
	public int _materialItemValue;
	public int _needStatType;
	public DateTime _lastProduceTime;
	public double _lastProduceTimeDouble;
	public NewEssenceUser _myEssence = new NewEssenceUser();
	public List<NewEssenceUser> _userList = new List<NewEssenceUser>();
}
