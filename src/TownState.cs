/*
 * Holds the town's state as the server reports it. SetTownState copies every field from the server
 * data at once, and GetCharacterSlotList gathers the ten slots into a new list in slot order,
 * which IsDeploy then searches.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The town itself: its level row, name, the turn count and the ten character slots.
/// </summary>
[Serializable]
public class TownState
{
	public int _townId;
	public string _townName = string.Empty;
	public long _totalTurn;
	public long _charSlot1;
	public long _charSlot2;
	public long _charSlot3;
	public long _charSlot4;
	public long _charSlot5;
	public long _charSlot6;
	public long _charSlot7;
	public long _charSlot8;
	public long _charSlot9;
	public long _charSlot10;

	public void SetTownState(TownStatePramOutPutData data)
	{
		// A null answer leaves the whole current state as it was.
		if (data == null)
		{
			return;
		}
		_townId = data._townId;
		_townName = data._townName;
		_totalTurn = data._totalTurn;
		_charSlot1 = data._charSlot1;
		_charSlot2 = data._charSlot2;
		_charSlot3 = data._charSlot3;
		_charSlot4 = data._charSlot4;
		_charSlot5 = data._charSlot5;
		_charSlot6 = data._charSlot6;
		_charSlot7 = data._charSlot7;
		_charSlot8 = data._charSlot8;
		_charSlot9 = data._charSlot9;
		_charSlot10 = data._charSlot10;
	}

	public List<long> GetCharacterSlotList()
	{
		return new List<long>() { _charSlot1, _charSlot2, _charSlot3, _charSlot4, _charSlot5, _charSlot6, _charSlot7, _charSlot8, _charSlot9, _charSlot10 };
	}

	public bool IsDeploy(long characterIdx)
	{
		// An index of 0 or less is never counted as deployed, even though an unset slot holds 0.
		return 0 < characterIdx && GetCharacterSlotList().Contains(characterIdx);
	}
}
