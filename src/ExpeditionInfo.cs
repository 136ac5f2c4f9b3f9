/*
 * Keeps one visited user's characters, monsters, worlds, dungeons, towns, industry rows and
 * dungeon events in dictionaries keyed by idx, or by world id for worlds. The set methods fill
 * these stores and the Get methods read them, returning null for an unknown key. Each list setter
 * empties its store first, so a call replaces the earlier snapshot; SetDungeonData replaces a
 * single dungeon instead. Worlds and dungeons are linked again whenever either is loaded, so they
 * may arrive in either order.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// The world of another user being visited (an expedition, or a look from a guild, a friend or
/// a ranking), loaded step by step by WWWGetWorldUser through GameData.SetExpeditionInfo.
/// </summary>
public class ExpeditionInfo
{
	// The _type sent to getWorldUser: why the other world is visited.
	public enum eType
	{
		expedition = 2,
		guild = 1,
		friend = 3,
		incomeRanking = 4,
		levelRanking = 5,
	}

	public bool _isExpedition;
	public bool _isExpeditionChange;
	public bool _isExpeditionExit;
	public eType _type;
	public int _userId;
	public string _userName = string.Empty;
	public int _honorPoint;

	public TownState _townState = new TownState();
	public Dictionary<long, DungeonEvent> _dicDungeonEvent = new Dictionary<long, DungeonEvent>();

	Dictionary<long, Character> _characterList = new Dictionary<long, Character>();
	Dictionary<long, Monster> _monsterList = new Dictionary<long, Monster>();
	Dictionary<int, World> _worldList = new Dictionary<int, World>();
	Dictionary<long, Dungeon> _dungeonList = new Dictionary<long, Dungeon>();
	Dictionary<long, Town> _townList = new Dictionary<long, Town>();
	List<GetIndustryPramOutPutData> _industryList = new List<GetIndustryPramOutPutData>();

	public void Clear()
	{
		_isExpedition = false;
		_isExpeditionChange = false;
		_isExpeditionExit = false;
		// Resets to expedition (2) rather than to default(eType), because 0 names no member of the
		// enum.
		_type = eType.expedition;
		_userId = 0;
		_userName = string.Empty;
		_honorPoint = 0;
		_townState = new TownState();
		_dicDungeonEvent.Clear();
		_characterList.Clear();
		_monsterList.Clear();
		_worldList.Clear();
		_dungeonList.Clear();
		_townList.Clear();
		// Emptied in place rather than replaced, so characters built later still share this one
		// list object.
		_industryList.Clear();
	}

	// The visited user's characters carry the user's industry, not the player's.
	public void setCharacterListData(List<GetCharacterPramOutPutData> list)
	{
		_characterList.Clear();
		foreach (GetCharacterPramOutPutData data in list)
		{
			Character character = Inventory.ToCharacter(data);
			character._industryDataList = _industryList;
			// The indexer is used rather than Add, so a repeated _idx keeps the last entry instead
			// of throwing.
			_characterList[character._idx] = character;
		}
	}

	public void setMonsterListData(List<GetMonsterPramOutPutData> list)
	{
		_monsterList.Clear();
		foreach (GetMonsterPramOutPutData data in list)
		{
			Monster monster = Inventory.ToMonster(data);
			_monsterList[monster._idx] = monster;
		}
	}

	public void setWorldListData(List<GetWorldPramOutPutData> list)
	{
		_worldList.Clear();
		foreach (GetWorldPramOutPutData data in list)
		{
			World world = Inventory.ToWorld(data);
			_worldList[world._worldId] = world;
		}
		// This call and the one in setDungeonListData run the same linking, so whichever list
		// arrives second completes the links.
		Inventory.LinkDungeonWorld(_worldList, _dungeonList);
	}

	public void setDungeonListData(List<GetDungeonPramOutPutData> list)
	{
		_dungeonList.Clear();
		foreach (GetDungeonPramOutPutData data in list)
		{
			Dungeon dungeon = Inventory.ToDungeon(data);
			_dungeonList[dungeon._idx] = dungeon;
		}
		Inventory.LinkDungeonWorld(_worldList, _dungeonList);
	}

	// A dungeon of the visited user read again.
	public void SetDungeonData(GetDungeonPramOutPutData data)
	{
		Dungeon dungeon = Inventory.ToDungeon(data);
		_dungeonList[dungeon._idx] = dungeon;
		Inventory.LinkDungeonWorld(_worldList, _dungeonList);
	}

	public void setDungeonEventListData(List<DungeonEvent> list)
	{
		_dicDungeonEvent.Clear();
		foreach (DungeonEvent dungeonEvent in list)
		{
			// A null string gives DateTime.MinValue. A string that cannot be parsed throws
			// FormatException, which leaves the dictionary holding only the events read before it.
			dungeonEvent._startTime = Convert.ToDateTime(dungeonEvent._strStartTime);
			dungeonEvent._endTime = Convert.ToDateTime(dungeonEvent._strEndTime);
			_dicDungeonEvent[dungeonEvent._dungeonIdx] = dungeonEvent;
		}
	}

	public void setTownListData(List<GetTownPramOutPutData> list)
	{
		_townList.Clear();
		foreach (GetTownPramOutPutData data in list)
		{
			Town town = Inventory.ToTown(data);
			_townList[town._idx] = town;
		}
	}

	// Kept as the list itself, which the characters already read, so they see the new levels.
	public void setIndustryListData(List<GetIndustryPramOutPutData> list)
	{
		_industryList.Clear();
		// The elements are copied into the shared list, so later changes to the passed list do not
		// reach the characters.
		_industryList.AddRange(list);
	}

	public Character GetCharacterData(long idx)
	{
		Character character = null;
		_characterList.TryGetValue(idx, out character);
		return character;
	}

	public Monster GetMonsterData(long idx)
	{
		Monster monster = null;
		_monsterList.TryGetValue(idx, out monster);
		return monster;
	}

	public World GetWorld(int worldId)
	{
		World world = null;
		_worldList.TryGetValue(worldId, out world);
		return world;
	}

	public Dungeon GetDungeon(long idx)
	{
		Dungeon dungeon = null;
		_dungeonList.TryGetValue(idx, out dungeon);
		return dungeon;
	}

	public List<Dungeon> getDungeonList()
	{
		// A new list is returned, so callers can change it without touching the stored dungeons.
		return new List<Dungeon>(_dungeonList.Values);
	}
}
