using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Everything the player holds, as the requests fill it from the server's replies: characters,
/// monsters, items, worlds with their dungeons, essences, camps and suppressors, the town, the
/// other world, missions, login events, storage, industry and the guide, tutorial and scenario
/// marks. Counts, lists and checks are worked out from what is held.
/// Times of the server are JST (UTC+9), so "now" is DateTime.UtcNow.AddHours(9).
/// </summary>
public class Inventory
{
	public enum CharacterListSort
	{
		None = 0,
		Attack,			// battle stats
		Search,			// exploration stats
		Deploy,			// production stats
	}

	public enum MonsterListSort
	{
		None = 0,
		Attack,			// battle stats
	}

	// The lord, registration office and trade center of the city being visited.
	public class OtherTownParam
	{
		public LordData _lordData = new LordData();
		public CharacterRegistrationData _registrationData = new CharacterRegistrationData();
		public TradeCenterData _tradeCenterData = new TradeCenterData();
	}

	#region Fields
	Dictionary<long, Character> _characterList = new Dictionary<long, Character>();
	Dictionary<long, Monster> _monsterList = new Dictionary<long, Monster>();
	Dictionary<long, Item> _itemList = new Dictionary<long, Item>();
	List<int> _popularMonsterList = new List<int>();

	Dictionary<int, World> _worldList = new Dictionary<int, World>();
	Dictionary<long, Dungeon> _dungeonList = new Dictionary<long, Dungeon>();
	Dictionary<long, Essence> _essenceList = new Dictionary<long, Essence>();
	Dictionary<int, WorldCamp> _worldCampList = new Dictionary<int, WorldCamp>();
	Dictionary<long, SuppressorData> _suppressorList = new Dictionary<long, SuppressorData>();
	public Dictionary<long, DungeonEvent> _dicDungeonEvent = new Dictionary<long, DungeonEvent>();

	Dictionary<long, Town> _townList = new Dictionary<long, Town>();
	public TownState _townState = new TownState();
	Dictionary<int, Industry> _industryList = new Dictionary<int, Industry>();
	Dictionary<int, PubCharacter> _pubList = new Dictionary<int, PubCharacter>();
	DateTime _nextPubUpdate;

	// other world
	List<CityInfoData> _cityInfoList = new List<CityInfoData>();
	OtherTownParam _otherTownParam = new OtherTownParam();
	Dictionary<int, OtherWorldTile> _otherWorldTileList = new Dictionary<int, OtherWorldTile>();
	Dictionary<long, FortressData> _fortressList = new Dictionary<long, FortressData>();
	Dictionary<long, GuardPost> _guardPostList = new Dictionary<long, GuardPost>();
	Dictionary<long, NewEssenceData> _newEssenceList = new Dictionary<long, NewEssenceData>();
	Dictionary<int, RegistrationParam> _registrationList = new Dictionary<int, RegistrationParam>();
	Dictionary<long, WaitBattleTimeData> _waitBattleTimeList = new Dictionary<long, WaitBattleTimeData>();

	// missions: by mission id, and the completion reward of each group by group id
	Dictionary<int, Mission> _missionList = new Dictionary<int, Mission>();
	Dictionary<int, Mission> _missionGroupList = new Dictionary<int, Mission>();
	DateTime _missionRecvTime;

	// login event
	public int _loginEventID;
	DateTime _loginEventStartTime;
	byte _loginEventToday;
	DateTime _loginEventRecvTime;
	Dictionary<byte, GetLoginEventOutPutData> _loginEventList = new Dictionary<byte, GetLoginEventOutPutData>();

	// shop
	Dictionary<int, GetMonthlyOutputData> _monthlyList = new Dictionary<int, GetMonthlyOutputData>();
	DateTime _monthlyRecvTime;
	Dictionary<int, GetShopBuyCountData> _shopBuyCountList = new Dictionary<int, GetShopBuyCountData>();
	Dictionary<int, GetGachaCharacterFreeTimeParamOutputData> _gachaFreeTimeList = new Dictionary<int, GetGachaCharacterFreeTimeParamOutputData>();
	public GeneralStore _generalStore;
	public double _campTicketRemainSec;

	// storage (mail)
	List<Storage> _storageList = new List<Storage>();
	long _normalStorageLastIdx;
	long _auctionStorageLastIdx;
	long _masterStorageLastIdx;

	// guide, tutorial, scenario
	List<int> _guideList = new List<int>();
	List<int> _tutorialList = new List<int>();
	List<int> _scenarioList = new List<int>();

	// expedition battle
	public bool _expeditionIsAds;
	public List<ExpeditionReward> _expeditionRewardList = new List<ExpeditionReward>();
	#endregion

	public static DateTime ServerNow()
	{
		return DateTime.UtcNow.AddHours(9);
	}

	// Server times come as milliseconds since 1970; below 1 means unset.
	public static DateTime ToDateTime(double milliseconds)
	{
		return (milliseconds < 1) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(milliseconds);
	}

	public void Clear()
	{
		_characterList.Clear();
		_monsterList.Clear();
		_itemList.Clear();
		_popularMonsterList.Clear();
		_worldList.Clear();
		_dungeonList.Clear();
		_essenceList.Clear();
		_worldCampList.Clear();
		_suppressorList.Clear();
		_dicDungeonEvent.Clear();
		_townList.Clear();
		_townState = new TownState();
		_industryList.Clear();
		_pubList.Clear();
		_nextPubUpdate = new DateTime();
		_cityInfoList.Clear();
		_otherTownParam = new OtherTownParam();
		_otherWorldTileList.Clear();
		_fortressList.Clear();
		_guardPostList.Clear();
		_newEssenceList.Clear();
		_registrationList.Clear();
		_waitBattleTimeList.Clear();
		_missionList.Clear();
		_missionGroupList.Clear();
		_missionRecvTime = new DateTime();
		_loginEventID = 0;
		_loginEventStartTime = new DateTime();
		_loginEventToday = 0;
		_loginEventRecvTime = new DateTime();
		_loginEventList.Clear();
		_monthlyList.Clear();
		_monthlyRecvTime = new DateTime();
		_shopBuyCountList.Clear();
		_gachaFreeTimeList.Clear();
		_generalStore = null;
		_campTicketRemainSec = 0;
		_storageList.Clear();
		_normalStorageLastIdx = 0;
		_auctionStorageLastIdx = 0;
		_masterStorageLastIdx = 0;
		_guideList.Clear();
		_tutorialList.Clear();
		_scenarioList.Clear();
		_expeditionIsAds = false;
		_expeditionRewardList.Clear();
	}

	#region Conversion of replies
	public static Character ToCharacter(GetCharacterPramOutPutData data)
	{
		return new Character()
		{
			_idx = data._idx,
			_designId = data._characterId,
			_grade = data._grade,
			_level = data._level,
			_enchantLevel = data._enchantLevel,
			_itemSlot1 = data._itemSlot1 ?? new Item(),
			_itemSlot2 = data._itemSlot2 ?? new Item(),
			_itemSlot3 = data._itemSlot3 ?? new Item(),
			_itemSlot4 = data._itemSlot4 ?? new Item(),
			_itemSlot5 = data._itemSlot5 ?? new Item(),
			_isLock = data._isLock,
			_skill1EnchantLevel = data._skill1EnchantLevel,
			_skill2EnchantLevel = data._skill2EnchantLevel,
			_skill3EnchantLevel = data._skill3EnchantLevel,
			_skill4EnchantLevel = data._skill4EnchantLevel,
			_skill5EnchantLevel = data._skill5EnchantLevel,
			_honorVestiture0 = data._honorVestiture0,
			_honorVestiture1 = data._honorVestiture1,
			_honorVestiture2 = data._honorVestiture2,
			_honorVestiture3 = data._honorVestiture3,
			_honorVestiture4 = data._honorVestiture4,
			_honorVestiture5 = data._honorVestiture5,
		};
	}

	public static Monster ToMonster(GetMonsterPramOutPutData data)
	{
		return new Monster()
		{
			_idx = data._idx,
			_designId = data._monsterId,
			_count = data._count,
			_enchantLevel = data._enchantLevel,
			_conditionId = data._conditionId,
			_isCondition = data._isCondition,
			_isBlind = data._isBlind,
			_firstmetTimeDouble = data._firstmetTimeDouble,
			_firstmetTime = (data._firstmetTimeDouble < 1) ? data._firstmetTime : ToDateTime(data._firstmetTimeDouble),
			_skill1EnchantLevel = data._skill1EnchantLevel,
			_skill2EnchantLevel = data._skill2EnchantLevel,
			_skill3EnchantLevel = data._skill3EnchantLevel,
			_skill4EnchantLevel = data._skill4EnchantLevel,
			_skill5EnchantLevel = data._skill5EnchantLevel,
			_honorVestiture0 = data._honorVestiture0,
			_honorVestiture1 = data._honorVestiture1,
			_honorVestiture2 = data._honorVestiture2,
			_honorVestiture3 = data._honorVestiture3,
			_honorVestiture4 = data._honorVestiture4,
			_honorVestiture5 = data._honorVestiture5,
		};
	}

	public static World ToWorld(GetWorldPramOutPutData data)
	{
		return new World()
		{
			_idx = data._idx,
			_worldId = data._worldId,
			_state = data._state,
			_intimacy = data._intimacy,
			_charIdx = data._charIdx,
			_charId = data._charId,
			_totalTurn = data._totalTurn,
			_shortenTurn = data._shortenTurn,
			_dungeonIdx = data._dungeonIdx,
			_findDungeonId = data._findDungeonId,
			_findDungeonLimit = (data._findDungeonLimitDouble < 1) ? data._findDungeonLimit : ToDateTime(data._findDungeonLimitDouble),
			_findEssenceIdx = data._findEssenceIdx,
			_findEssenceLastOwner = data._findEssenceLastOwner,
			_findEssenceUpdate = (data._findEssenceUpdateDouble < 1) ? data._findEssenceUpdate : ToDateTime(data._findEssenceUpdateDouble),
			_findMonsterId = data._findMonsterId,
			_findBossMonsterIdx = data._findBossMonsterIdx,
			_findMonsterLimit = (data._findMonsterLimitDouble < 1) ? data._findMonsterLimit : ToDateTime(data._findMonsterLimitDouble),
			_campId = data._campId,
			_suppressorIdx = data._suppressorIdx,
			_stabilityLevel = data._stabilityLevel,
			_stabilityPoint = data._stabilityPoint,
		};
	}

	public static Dungeon ToDungeon(GetDungeonPramOutPutData data)
	{
		return new Dungeon()
		{
			_idx = data._idx,
			_dungeonId = data._dungeonId,
			_extend = data._extend,
			_monSlot1 = data._monSlot1,
			_monSlot2 = data._monSlot2,
			_monSlot3 = data._monSlot3,
			_charSlot1 = data._charSlot1,
			_expeditionCount = data._expeditionCount,
			_reservesRemain = data._reservesRemain,
			_reservesLimit = data._reservesLimit,
		};
	}

	public static Town ToTown(GetTownPramOutPutData data)
	{
		return new Town()
		{
			_idx = data._idx,
			_facilityId = data._facilityId,
			_slot = data._slot,
			_level = data._level,
			_period = data._period,
		};
	}

	public static Industry ToIndustry(GetIndustryPramOutPutData data)
	{
		return new Industry()
		{
			_industryIdx = data._industryIdx,
			_isEnable = data._isEnable != 0,
			_level = data._level,
		};
	}

	// The world of each dungeon is the world whose found dungeon it is.
	public static void LinkDungeonWorld(Dictionary<int, World> worlds, Dictionary<long, Dungeon> dungeons)
	{
		foreach (World world in worlds.Values)
		{
			Dungeon dungeon = null;
			if (0 < world._dungeonIdx && dungeons.TryGetValue(world._dungeonIdx, out dungeon))
			{
				dungeon._worldId = world._worldId;
			}
		}
	}
	#endregion

	#region Character
	public void setCharacterListData(List<GetCharacterPramOutPutData> list)
	{
		_characterList.Clear();
		foreach (GetCharacterPramOutPutData data in list)
		{
			Character character = ToCharacter(data);
			_characterList[character._idx] = character;
		}
	}

	public void AddCharacter(Character character)
	{
		_characterList[character._idx] = character;
	}

	// A character changed by a reply (promotion, upgrade) replaces the held one.
	public void SetCharacter(GetCharacterPramOutPutData data)
	{
		Character character = ToCharacter(data);
		Character prev = GetCharacterDataOnlyOwner(character._idx);
		if (prev != null)
		{
			character._isNew = prev._isNew;
			character._isCondition = prev._isCondition;
			character._isBlind = prev._isBlind;
		}
		_characterList[character._idx] = character;
	}

	public void RemoveCharacter(long idx)
	{
		_characterList.Remove(idx);
	}

	public int GetCharacterCount()
	{
		return _characterList.Count;
	}

	// The player's character, or during an expedition the visited user's.
	public Character GetCharacterData(long idx)
	{
		Character character = GetCharacterDataOnlyOwner(idx);
		if (character == null && Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			character = Global.Instance._GameData._expeditionInfo.GetCharacterData(idx);
		}
		return character;
	}

	public Character GetCharacterDataOnlyOwner(long idx)
	{
		Character character = null;
		_characterList.TryGetValue(idx, out character);
		return character;
	}

	public List<Character> getCharacterList(CharacterListSort sort)
	{
		List<Character> list = new List<Character>(_characterList.Values);
		switch (sort)
		{
			case CharacterListSort.Attack:
				list.Sort((a, b) => b.getSumStatA().CompareTo(a.getSumStatA()));
				break;
			case CharacterListSort.Search:
				list.Sort((a, b) => b.getSumStatB().CompareTo(a.getSumStatB()));
				break;
			case CharacterListSort.Deploy:
				list.Sort((a, b) => b.getSumStatC().CompareTo(a.getSumStatC()));
				break;
		}
		return list;
	}

	/// <summary>
	/// Placed in the town (when isCheckTown), a dungeon, an essence, a camp, a suppressor or a
	/// watch house. A placement in the dungeon, essence, camp or watch house given as notSkip is
	/// not counted, so that its own members may be chosen again.
	/// </summary>
	public bool isCharacterDeploy(long idx, long notSkipDungeonIdx = 0, long notSkipEssenceIdx = 0, long notSkipCampIdx = 0, long notSkipGuardpostIdx = 0, bool isCheckTown = true)
	{
		if (idx < 1) { return false; }
		if (isCheckTown && _townState.IsDeploy(idx)) { return true; }

		Dungeon dungeon = getCharacterDungeon(idx);
		if (dungeon != null && dungeon._idx != notSkipDungeonIdx) { return true; }

		Essence essence = getCharacterEssence(idx);
		if (essence != null && essence._idx != notSkipEssenceIdx) { return true; }

		WorldCamp camp = getCharacterCamp(idx);
		if (camp != null && camp._campIdx != notSkipCampIdx) { return true; }

		GuardPost guardPost = getCharacterGuardpost(idx);
		if (guardPost != null && guardPost._idx != notSkipGuardpostIdx) { return true; }

		return GetCharacterSuppressor(idx) != null;
	}

	public bool isCharacterExplore(long idx)
	{
		return getCharacterExplore(idx) != null;
	}

	public bool isCharacterRegistration(long idx)
	{
		if (idx < 1) { return false; }
		foreach (RegistrationParam registration in _registrationList.Values)
		{
			if (registration._registrationData != null && registration._registrationData._characterList.Contains(idx))
			{
				return true;
			}
		}
		return _otherTownParam._registrationData._characterList.Contains(idx);
	}

	public bool isCharacterSanctum(long idx)
	{
		return getCharacterSanctum(idx) != null;
	}

	public bool isCharacterWatchHouseExplore(long idx)
	{
		return getCharacterGuardpost(idx) != null;
	}

	public World getCharacterExplore(long idx)
	{
		if (idx < 1) { return null; }
		foreach (World world in _worldList.Values)
		{
			if (world._charIdx == idx) { return world; }
		}
		return null;
	}

	public Dungeon getCharacterDungeon(long idx)
	{
		if (idx < 1) { return null; }
		foreach (Dungeon dungeon in _dungeonList.Values)
		{
			if (dungeon._charSlot1 == idx) { return dungeon; }
		}
		return null;
	}

	// An essence of the player's whose manager or one of whose defenders is the character (or
	// monster) with this idx.
	public Essence getCharacterEssence(long idx)
	{
		return FindMyEssence(idx, false);
	}

	public Essence getMonsterEssence(long idx)
	{
		return FindMyEssence(idx, true);
	}

	private Essence FindMyEssence(long idx, bool isMonster)
	{
		if (idx < 1) { return null; }
		int userId = Global.Instance._GameData._userId;
		foreach (Essence essence in _essenceList.Values)
		{
			if (essence._owner == null || essence._owner._userId != userId) { continue; }
			if (!isMonster && essence._owner._manager != null && essence._owner._manager._mngSlot1 == idx) { return essence; }
			foreach (EssenceDefencer defencer in essence._owner._defencer)
			{
				if (defencer._isMon == isMonster && defencer._defSlot == idx) { return essence; }
			}
		}
		return null;
	}

	public WorldCamp getCharacterCamp(long idx)
	{
		if (idx < 1) { return null; }
		foreach (WorldCamp camp in _worldCampList.Values)
		{
			if (camp._characterIdx == idx) { return camp; }
		}
		return null;
	}

	public GuardPost getCharacterGuardpost(long idx)
	{
		if (idx < 1) { return null; }
		foreach (GuardPost guardPost in _guardPostList.Values)
		{
			if (guardPost._charIdx == idx) { return guardPost; }
		}
		return null;
	}

	public NewEssenceData getCharacterSanctum(long idx)
	{
		if (idx < 1) { return null; }
		foreach (NewEssenceData data in _newEssenceList.Values)
		{
			if (data._myEssence != null && data._myEssence._charIdx == idx) { return data; }
		}
		return null;
	}

	public SuppressorData GetCharacterSuppressor(long idx)
	{
		if (idx < 1) { return null; }
		foreach (SuppressorData data in _suppressorList.Values)
		{
			if (data._characterIdx == idx) { return data; }
		}
		return null;
	}
	#endregion

	#region Monster
	public void setMonsterListData(List<GetMonsterPramOutPutData> list)
	{
		_monsterList.Clear();
		foreach (GetMonsterPramOutPutData data in list)
		{
			Monster monster = ToMonster(data);
			_monsterList[monster._idx] = monster;
		}
	}

	// Monsters gained in a battle; new to the player.
	public void addMonsterListData(List<BattleOpenRegionMonsterPramOutPutData> list)
	{
		foreach (BattleOpenRegionMonsterPramOutPutData data in list)
		{
			Monster monster = new Monster()
			{
				_idx = data._idx,
				_designId = data._monsterId,
				_count = 1,
				_firstmetTimeDouble = data._firstmetTimeDouble,
				_firstmetTime = (data._firstmetTimeDouble < 1) ? data._firstmetTime : ToDateTime(data._firstmetTimeDouble),
				_isNew = true,
			};
			_monsterList[monster._idx] = monster;
		}
	}

	// A monster changed by a reply (enchant) replaces the held one.
	public void SetMonster(GetMonsterPramOutPutData data)
	{
		Monster monster = ToMonster(data);
		Monster prev = GetMonsterDataOnlyOwner(monster._idx);
		if (prev != null)
		{
			monster._isNew = prev._isNew;
		}
		_monsterList[monster._idx] = monster;
	}

	public void RemoveMonster(long idx)
	{
		_monsterList.Remove(idx);
	}

	public int GetMonsterCount()
	{
		return _monsterList.Count;
	}

	public Monster GetMonsterData(long idx)
	{
		Monster monster = GetMonsterDataOnlyOwner(idx);
		if (monster == null && Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			monster = Global.Instance._GameData._expeditionInfo.GetMonsterData(idx);
		}
		return monster;
	}

	public Monster GetMonsterDataOnlyOwner(long idx)
	{
		Monster monster = null;
		_monsterList.TryGetValue(idx, out monster);
		return monster;
	}

	/// <summary>
	/// Monsters of at least minGrade held at least minCount times; isContainDeploy false leaves
	/// out the ones placed in dungeons or essences.
	/// </summary>
	public List<Monster> getMonsterList(MonsterListSort sort, int minGrade, int minCount, bool isContainDeploy = true)
	{
		List<Monster> list = new List<Monster>();
		foreach (Monster monster in _monsterList.Values)
		{
			DesignMonster design = monster.getDesignData();
			if (design == null || design._grade < minGrade) { continue; }
			if (monster._count < minCount) { continue; }
			if (!isContainDeploy && isMonsterDeploy(monster._idx)) { continue; }
			list.Add(monster);
		}
		if (sort == MonsterListSort.Attack)
		{
			list.Sort((a, b) => b.getSumStatA().CompareTo(a.getSumStatA()));
		}
		return list;
	}

	public bool isMonsterDeploy(long idx)
	{
		return getMonsterDungeon(idx) != null || getMonsterEssence(idx) != null;
	}

	public Dungeon getMonsterDungeon(long idx)
	{
		if (idx < 1) { return null; }
		foreach (Dungeon dungeon in _dungeonList.Values)
		{
			if (dungeon._monSlot1 == idx || dungeon._monSlot2 == idx || dungeon._monSlot3 == idx) { return dungeon; }
		}
		return null;
	}

	public void setPopularMonsterListData(List<int> list)
	{
		_popularMonsterList = new List<int>(list);
	}

	public bool isPopularMonster(int designId)
	{
		return _popularMonsterList.Contains(designId);
	}
	#endregion

	#region Item
	public void setItemListData(List<Item> list)
	{
		_itemList.Clear();
		changeItemListData(list);
	}

	// Items changed by a reply: each replaces the held one of its idx; a count of 0 removes it.
	public void changeItemListData(List<Item> list)
	{
		if (list == null) { return; }
		foreach (Item item in list)
		{
			if (item._count < 1)
			{
				_itemList.Remove(item._idx);
				continue;
			}
			Item prev = null;
			if (_itemList.TryGetValue(item._idx, out prev) == false)
			{
				item._isNew = true;
			}
			else if (prev._count < item._count)
			{
				item._isNew = true;
			}
			else
			{
				item._isNew = prev._isNew;
			}
			_itemList[item._idx] = item;
		}
	}

	// The number of item cards held (what the item storage limit counts).
	public int GetItemCount()
	{
		return _itemList.Count;
	}

	public long GetItemCount(int designId)
	{
		long count = 0;
		foreach (Item item in _itemList.Values)
		{
			if (item._designId == designId) { count += item._count; }
		}
		return count;
	}

	// Count of the item not enchanted and without magic: what may be spent as material.
	public long GetItemCountNotEnchantMagic(int designId)
	{
		long count = 0;
		foreach (Item item in _itemList.Values)
		{
			if (item._designId == designId && item._enchantLevel == 0 && item._magicId == 0) { count += item._count; }
		}
		return count;
	}

	// The held stacks that make up count of the item, each with the count taken from it, as a request
	// that spends items sends them.
	public List<Item> GetItemListForUse(int designId, long count)
	{
		List<Item> list = new List<Item>();
		foreach (Item item in _itemList.Values)
		{
			if (item._designId != designId || count < 1) { continue; }
			long use = Math.Min(count, item._count);
			list.Add(new Item { _idx = item._idx, _designId = designId, _count = use });
			count -= use;
		}
		return list;
	}

	public Item GetItemData(long idx)
	{
		Item item = null;
		_itemList.TryGetValue(idx, out item);
		return item;
	}

	public List<BaseObject> getItemList(Dictionary<long, Item> cloneInventory = null)
	{
		List<BaseObject> list = new List<BaseObject>();
		foreach (Item item in (cloneInventory ?? _itemList).Values)
		{
			list.Add(item);
		}
		return list;
	}

	public Dictionary<long, Item> getCloneItemInventory()
	{
		Dictionary<long, Item> clone = new Dictionary<long, Item>();
		foreach (Item item in _itemList.Values)
		{
			clone.Add(item._idx, item.Copy());
		}
		return clone;
	}

	// The item list has been seen: no item is new any more.
	public void checkItemNewMark()
	{
		foreach (Item item in _itemList.Values)
		{
			item._isNew = false;
		}
	}
	#endregion

	#region World
	public void setWorldListData(List<GetWorldPramOutPutData> list)
	{
		_worldList.Clear();
		foreach (GetWorldPramOutPutData data in list)
		{
			World world = ToWorld(data);
			_worldList[world._worldId] = world;
		}
		LinkDungeonWorld(_worldList, _dungeonList);
	}

	public void SetWorld(GetWorldPramOutPutData data)
	{
		SetWorld(ToWorld(data));
	}

	public void SetWorld(World world)
	{
		_worldList[world._worldId] = world;
		Dungeon dungeon = null;
		if (0 < world._dungeonIdx && _dungeonList.TryGetValue(world._dungeonIdx, out dungeon))
		{
			dungeon._worldId = world._worldId;
		}
	}

	// During an expedition the map is the visited user's.
	public World GetWorld(int worldId)
	{
		if (Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			return Global.Instance._GameData._expeditionInfo.GetWorld(worldId);
		}
		World world = null;
		_worldList.TryGetValue(worldId, out world);
		return world;
	}

	public List<World> GetWorldList()
	{
		return new List<World>(_worldList.Values);
	}

	public World GetWorldByDungeonIdx(long dungeonIdx)
	{
		if (dungeonIdx < 1) { return null; }
		foreach (World world in _worldList.Values)
		{
			if (world._dungeonIdx == dungeonIdx) { return world; }
		}
		return null;
	}

	public World GetWorldByEssenceIdx(long essenceIdx)
	{
		if (essenceIdx < 1) { return null; }
		foreach (World world in _worldList.Values)
		{
			if (world._findEssenceIdx == essenceIdx) { return world; }
		}
		return null;
	}

	// The essences found in the worlds, each once.
	public List<long> GetEssenceIdxListFromWorld()
	{
		List<long> list = new List<long>();
		foreach (World world in _worldList.Values)
		{
			if (0 < world._findEssenceIdx && !list.Contains(world._findEssenceIdx))
			{
				list.Add(world._findEssenceIdx);
			}
		}
		return list;
	}

	// Turns of the exploration of the world by the character that are still to run.
	public long GetSearchRemainTurn(World world)
	{
		long endTurn = world._totalTurn + GetExploreTurn(world._worldId, world._charIdx) - world._shortenTurn;
		return Math.Max(0, endTurn - Scheduler.Instance._data._totalTurn);
	}

	// Worlds being explored.
	public int GetSearchWorldCount()
	{
		int count = 0;
		foreach (World world in _worldList.Values)
		{
			if (0 < world._charIdx) { ++count; }
		}
		return count;
	}

	public int GetMaxSearchWorldCount()
	{
		DesignHonor honor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
		return (honor == null) ? 0 : honor._maxExplore;
	}

	// Worlds whose exploration has run all its turns, waiting for the report.
	public List<World> GetSearchCompleteWorldList()
	{
		List<World> list = new List<World>();
		foreach (World world in _worldList.Values)
		{
			if (0 < world._charIdx && GetSearchRemainTurn(world) < 1) { list.Add(world); }
		}
		return list;
	}

	// Seconds until the last running exploration ends (0 when none runs).
	public long FindLongSearchWorld()
	{
		long maxTurn = 0;
		foreach (World world in _worldList.Values)
		{
			if (0 < world._charIdx) { maxTurn = Math.Max(maxTurn, GetSearchRemainTurn(world)); }
		}
		long turnSecond = long.Parse(TableManager.Instance.GetGameConfig("SCHEDULE_TURNTIME"));
		return maxTurn * turnSecond;
	}

	/// <summary>
	/// A world may be explored when it is opened by world 1 or by a world the player holds, and
	/// the player meets its honour and intimacy conditions.
	/// </summary>
	public bool PossibleSearchWorld(int worldId)
	{
		DesignWorld design = TableManager.Instance.GetWorld(worldId);
		if (design == null) { return false; }

		if (!TableManager.Instance.IsExploreAble(worldId, new List<int>(_worldList.Keys))) { return false; }

		if (0 < design._needHonor)
		{
			DesignHonor honor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
			if (honor == null || honor._index < design._needHonor) { return false; }
		}
		if (0 < design._needIntimacyType)
		{
			World needWorld = GetWorld(design._needIntimacyType);
			int intimacyId = TableManager.Instance.GetIntimacyID(design._needIntimacyType, (needWorld == null) ? 0 : needWorld._intimacy);
			if (intimacyId < design._needIntimacyValue) { return false; }
		}
		return true;
	}

	/// <summary>
	/// Turns an exploration takes: the world's least turns, stretched when the character's
	/// mobility is below the world's ruggedness (e.g. 10 turns, rugged 200, mobility 100: 20).
	/// </summary>
	public int GetExploreTurn(int worldId, long charIdx)
	{
		DesignWorld design = TableManager.Instance.GetWorld(worldId);
		if (design == null) { return 0; }
		Character character = GetCharacterData(charIdx);
		int turn = design._exploreMinTurn;
		if (character != null)
		{
			int mobility = Math.Max(1, character.getMobility());
			if (mobility < design._ruggedValue)
			{
				turn = (int)Math.Ceiling((double)design._exploreMinTurn * design._ruggedValue / mobility);
			}
		}
		return Math.Max(1, turn);
	}

	// Items found in one exploration: one, and one more for each full extent value of search.
	public int GetExploreSuccessCount(int worldId, long charIdx)
	{
		DesignWorld design = TableManager.Instance.GetWorld(worldId);
		Character character = GetCharacterData(charIdx);
		if (design == null || character == null) { return 0; }
		return 1 + character.getSearch() / Math.Max(1, design._extentValue);
	}

	/// <summary>
	/// Chance (in 1/10000) to find a monster: the character's luck against the world's danger,
	/// scaled by the intimacy of the world (as it was before the exploration when given).
	/// </summary>
	public int GetExploreMonsterRate(int worldId, long charIdx, World prevWorld = null)
	{
		DesignWorld design = TableManager.Instance.GetWorld(worldId);
		Character character = GetCharacterData(charIdx);
		if (design == null || character == null) { return 0; }
		int rate = character.getLucky() * 10000 / Math.Max(1, character.getLucky() + design._dangerousValue);
		return ScaleByIntimacy(rate, worldId, prevWorld);
	}

	// Chance (in 1/10000) to run into a dangerous area (a dungeon): the world's danger against
	// the character's luck.
	public int GetExploreDungeonRate(int worldId, long charIdx, World prevWorld = null)
	{
		DesignWorld design = TableManager.Instance.GetWorld(worldId);
		Character character = GetCharacterData(charIdx);
		if (design == null || character == null) { return 0; }
		int rate = design._dangerousValue * 10000 / Math.Max(1, character.getLucky() + design._dangerousValue);
		return ScaleByIntimacy(rate, worldId, prevWorld);
	}

	// Intimacy levels run 1 to 5: level 5 keeps the whole rate, level 1 six tenths of it.
	private int ScaleByIntimacy(int rate, int worldId, World prevWorld)
	{
		World world = prevWorld ?? GetWorld(worldId);
		int level = TableManager.Instance.GetIntimacyID(worldId, (world == null) ? 0 : world._intimacy);
		return Math.Min(10000, rate * (5 + level) / 10);
	}
	#endregion

	#region Dungeon
	public void setDungeonListData(List<GetDungeonPramOutPutData> list)
	{
		_dungeonList.Clear();
		foreach (GetDungeonPramOutPutData data in list)
		{
			Dungeon dungeon = ToDungeon(data);
			_dungeonList[dungeon._idx] = dungeon;
		}
		LinkDungeonWorld(_worldList, _dungeonList);
	}

	public void SetDungeon(Dungeon dungeon)
	{
		World world = GetWorldByDungeonIdx(dungeon._idx);
		if (world != null)
		{
			dungeon._worldId = world._worldId;
		}
		_dungeonList[dungeon._idx] = dungeon;
	}

	public void SetDungeonData(GetDungeonPramOutPutData data)
	{
		SetDungeon(ToDungeon(data));
	}

	// The dungeon is closed: it leaves the inventory and its world.
	public void RemoveDungeon(long idx)
	{
		_dungeonList.Remove(idx);
		_dicDungeonEvent.Remove(idx);
		World world = GetWorldByDungeonIdx(idx);
		if (world != null)
		{
			world._dungeonIdx = 0;
		}
	}

	public void setDungeonEventListData(List<DungeonEvent> list)
	{
		_dicDungeonEvent.Clear();
		foreach (DungeonEvent dungeonEvent in list)
		{
			dungeonEvent._startTime = Convert.ToDateTime(dungeonEvent._strStartTime);
			dungeonEvent._endTime = Convert.ToDateTime(dungeonEvent._strEndTime);
			_dicDungeonEvent[dungeonEvent._dungeonIdx] = dungeonEvent;
		}
	}

	public Dungeon GetDungeon(long idx)
	{
		Dungeon dungeon = GetDungeonOnlyOwner(idx);
		if (dungeon == null && Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			dungeon = Global.Instance._GameData._expeditionInfo.GetDungeon(idx);
		}
		return dungeon;
	}

	public Dungeon GetDungeonOnlyOwner(long idx)
	{
		Dungeon dungeon = null;
		_dungeonList.TryGetValue(idx, out dungeon);
		return dungeon;
	}

	public Dungeon GetDungeonByDesignId(int dungeonId)
	{
		foreach (Dungeon dungeon in _dungeonList.Values)
		{
			if (dungeon._dungeonId == dungeonId) { return dungeon; }
		}
		return null;
	}

	public List<Dungeon> getDungeonList()
	{
		return new List<Dungeon>(_dungeonList.Values);
	}

	public int GetDungeonCount()
	{
		return _dungeonList.Count;
	}

	public int GetMaxDungeonCount()
	{
		DesignHonor honor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
		return (honor == null) ? 0 : honor._maxDungeon;
	}
	#endregion

	#region Essence
	public void SetEssence(Essence essence)
	{
		_essenceList[essence._idx] = essence;
	}

	public Essence GetEssence(long idx)
	{
		Essence essence = null;
		_essenceList.TryGetValue(idx, out essence);
		return essence;
	}

	// The player's own essence of this production row.
	public Essence GetEssenceByDesignId(int essenceId)
	{
		int userId = Global.Instance._GameData._userId;
		foreach (Essence essence in _essenceList.Values)
		{
			if (essence._essenceId == essenceId && essence._owner != null && essence._owner._userId == userId) { return essence; }
		}
		return null;
	}

	// Essences the player owns.
	public int GetEssenceCount()
	{
		int count = 0;
		int userId = Global.Instance._GameData._userId;
		foreach (Essence essence in _essenceList.Values)
		{
			if (essence._owner != null && essence._owner._userId == userId) { ++count; }
		}
		return count;
	}

	// The essences the player owns.
	public List<Essence> GetMyEssenceList()
	{
		int userId = Global.Instance._GameData._userId;
		return new List<Essence>(_essenceList.Values).FindAll(x => x._owner != null && x._owner._userId == userId);
	}

	public int GetMaxEssenceCount()
	{
		DesignHonor honor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
		return (honor == null) ? 0 : honor._maxEssence;
	}

	// The essence of the world is given up: it leaves the inventory and the world.
	public void RemoveEssence(int worldId)
	{
		World world = GetWorld(worldId);
		if (world == null) { return; }
		_essenceList.Remove(world._findEssenceIdx);
		world._findEssenceIdx = 0;
	}
	#endregion

	#region Camp
	// The world keeps the id of its camp, which the map and the camp shop read.
	public void SetWorldCamp(WorldCamp camp)
	{
		_worldCampList[camp._worldId] = camp;
		World world = GetWorld(camp._worldId);
		if (world != null) { world._campId = camp._campId; }
	}

	public void RemoveWorldCamp(int worldId)
	{
		_worldCampList.Remove(worldId);
		World world = GetWorld(worldId);
		if (world != null) { world._campId = 0; }
	}

	public WorldCamp GetWorldCamp(int worldId)
	{
		WorldCamp camp = null;
		_worldCampList.TryGetValue(worldId, out camp);
		return camp;
	}

	public List<WorldCamp> GetWorldCampList()
	{
		return new List<WorldCamp>(_worldCampList.Values);
	}

	// Camps that have gathered items to report.
	public List<WorldCamp> GetCompleteWorldCampList()
	{
		List<WorldCamp> list = new List<WorldCamp>();
		foreach (WorldCamp camp in _worldCampList.Values)
		{
			if (0 < camp._itemCount) { list.Add(camp); }
		}
		return list;
	}
	#endregion

	#region Suppressor
	public void SetSuppressorData(SuppressorData data)
	{
		if (1 <= data._lastUpdateTimeDouble)
		{
			data._lastUpdateTime = ToDateTime(data._lastUpdateTimeDouble);
		}
		_suppressorList[data._idx] = data;
	}

	// The suppressor is destroyed: it leaves the inventory and its world.
	public void RemoveSuppressor(long idx)
	{
		_suppressorList.Remove(idx);
		foreach (World world in _worldList.Values)
		{
			if (world._suppressorIdx == idx)
			{
				world._suppressorIdx = 0;
			}
		}
	}

	public SuppressorData GetSuppressor(long idx)
	{
		SuppressorData data = null;
		_suppressorList.TryGetValue(idx, out data);
		return data;
	}

	public SuppressorData GetWorldSuppressor(int worldId)
	{
		foreach (SuppressorData data in _suppressorList.Values)
		{
			if (data._worldId == worldId) { return data; }
		}
		return null;
	}

	public List<SuppressorData> GetWorldSuppressorList()
	{
		return new List<SuppressorData>(_suppressorList.Values);
	}

	/// <summary>
	/// Minutes one run of the suppressor takes: an hour, shortened by the character's transport
	/// (60 * 100 / (100 + transport); transport 50 gives 40).
	/// </summary>
	public int GetSuppressorOneTimeMinute(int worldId, long charIdx)
	{
		Character character = GetCharacterData(charIdx);
		int transport = (character == null) ? 0 : Math.Max(0, character.getTransport());
		return Math.Max(1, 60 * 100 / (100 + transport));
	}

	/// <summary>
	/// Material one run uses: the world's suppressor price spread over its stability steps,
	/// lowered by the character's excavation (price * 100 / (100 + excavate)).
	/// </summary>
	public int GetSuppressorOneTimeNeedMaterial(int worldId, long charIdx)
	{
		DesignWorld design = TableManager.Instance.GetWorld(worldId);
		int steps = (design == null) ? 1 : Math.Max(1, design._needSuppressorValueList.Count);
		int price = (design == null) ? 1 : Math.Max(1, design._suppressorBuildPrice / steps);
		Character character = GetCharacterData(charIdx);
		int excavate = (character == null) ? 0 : Math.Max(0, character.getExcavate());
		return Math.Max(1, price * 100 / (100 + excavate));
	}
	#endregion

	#region Town
	public void setTownListData(List<GetTownPramOutPutData> list)
	{
		_townList.Clear();
		foreach (GetTownPramOutPutData data in list)
		{
			SetTown(data);
		}
	}

	public void SetTown(GetTownPramOutPutData data)
	{
		Town town = ToTown(data);
		_townList[town._idx] = town;
	}

	public void RemoveTown(long idx)
	{
		_townList.Remove(idx);
	}

	// The facility of a kind; a blank one (idx 0) when none is built.
	public Town GetTownFacility(int facilityId)
	{
		foreach (Town town in _townList.Values)
		{
			if (town._facilityId == facilityId) { return town; }
		}
		return new Town() { _facilityId = facilityId };
	}

	// The facility on a slot of the town; a blank one (idx 0) when the slot is empty.
	public Town GetTownFacility(short slot)
	{
		foreach (Town town in _townList.Values)
		{
			if (town._slot == slot) { return town; }
		}
		return new Town() { _slot = slot };
	}

	public Town GetTownFacility(short slot, int facilityId)
	{
		foreach (Town town in _townList.Values)
		{
			if (town._slot == slot && town._facilityId == facilityId) { return town; }
		}
		return new Town() { _slot = slot, _facilityId = facilityId };
	}

	public List<Town> GetTownFacilityList()
	{
		return new List<Town>(_townList.Values);
	}

	// Facilities built, of one kind when facilityId is given.
	public int GetTownCount(int facilityId = 0)
	{
		if (facilityId == 0) { return _townList.Count; }
		int count = 0;
		foreach (Town town in _townList.Values)
		{
			if (town._facilityId == facilityId) { ++count; }
		}
		return count;
	}

	// The town shown: the visited user's during an expedition when checkExpedition is set.
	public TownState GetTownState(bool checkExpedition)
	{
		ExpeditionInfo expedition = Global.Instance._GameData._expeditionInfo;
		if (checkExpedition && expedition._isExpedition)
		{
			return expedition._townState;
		}
		return _townState;
	}

	// A special facility built whose visitors don't come in the numbers it needs.
	public bool CheckFacilitySpecialVisitor()
	{
		if (PopupTownStatInfo._town == null)
		{
			PopupTownStatInfo.Calculation();
		}
		foreach (Town town in _townList.Values)
		{
			DesignFacility design = town.GetDesignFacility();
			if (design == null || design._buildType != DesignFacility.BuildType.Special) { continue; }
			if (!PopupTownStatInfo._town.IsActiveFacilitySpecial(design)) { return true; }
		}
		return false;
	}
	#endregion

	#region Industry
	public void setIndustryListData(List<GetIndustryPramOutPutData> list)
	{
		_industryList.Clear();
		foreach (GetIndustryPramOutPutData data in list)
		{
			Industry industry = ToIndustry(data);
			_industryList[industry._industryIdx] = industry;
		}
	}

	public Industry GetIndustry(int industryIdx)
	{
		Industry industry = null;
		_industryList.TryGetValue(industryIdx, out industry);
		return industry;
	}

	public Dictionary<int, Industry> GetIndustryList()
	{
		return _industryList;
	}

	public List<GetIndustryPramOutPutData> GetIndustryParamList()
	{
		List<GetIndustryPramOutPutData> list = new List<GetIndustryPramOutPutData>();
		foreach (Industry industry in _industryList.Values)
		{
			list.Add(new GetIndustryPramOutPutData() { _industryIdx = industry._industryIdx, _isEnable = (byte)(industry._isEnable ? 1 : 0), _level = industry._level });
		}
		return list;
	}

	public int CalcIndustryValue(int value, DesignIndustry.FunctionType functionType, int condition = 0)
	{
		return GetIndustryController.CalcIndustryValue(GetIndustryParamList(), value, functionType, condition);
	}

	/// <summary>
	/// As CalcIndustryValue, on a fractional value and without rounding: format 0 adds the summed
	/// function value, format 1 raises the value by that fraction of itself and others lower it.
	/// </summary>
	public double CalcIndustryValueNoRound(double value, DesignIndustry.FunctionType functionType, int condition = 0)
	{
		int formatType = -1;
		decimal functionValue = 0.0m;
		foreach (Industry industry in _industryList.Values)
		{
			if (industry._isEnable == false) { continue; }
			DesignIndustry design = industry.GetDesignIndustry();
			if (design == null || design._functionType != functionType) { continue; }
			if (condition != 0 && !design._functionCondition.Contains(condition)) { continue; }
			if (formatType == -1)
			{
				formatType = design._formatType;
			}
			functionValue += design.GetIndustryFunctionValue(industry._level, false);
		}

		if (formatType == 0)
		{
			return value + (double)functionValue;
		}
		if (formatType == 1)
		{
			return value + value * (double)functionValue;
		}
		if (formatType != -1)
		{
			return value - value * (double)functionValue;
		}
		return value;
	}
	#endregion

	#region Pub
	public void setPubListData(List<GetPubPramOutPutData> list, DateTime nextUpdate)
	{
		_pubList.Clear();
		foreach (GetPubPramOutPutData data in list)
		{
			_pubList[data._slot] = new PubCharacter() { _slot = data._slot, _id = data._id, _grade = data._grade };
		}
		_nextPubUpdate = nextUpdate;
	}

	public PubCharacter GetPub(int slot)
	{
		PubCharacter pub = null;
		_pubList.TryGetValue(slot, out pub);
		return pub;
	}

	public Dictionary<int, PubCharacter> GetPubCharacterList()
	{
		return _pubList;
	}

	public void RemovePub(int slot)
	{
		_pubList.Remove(slot);
	}

	public DateTime getNextPubUpdate()
	{
		return _nextPubUpdate;
	}

	// The pub has changed its characters since they were read.
	public bool isPubUpdate()
	{
		return _nextPubUpdate <= ServerNow();
	}
	#endregion

	#region Other world
	public void SetCityInfo(List<CityInfoData> list)
	{
		_cityInfoList = new List<CityInfoData>(list);
		// A city's reply carries its tiles, after the fortresses that stand on them.
		foreach (CityInfoData city in list)
		{
			city._fortressList.ForEach(SetFortress);
			city._tileList.ForEach(SetOtherWorldTile);
			if (city._cityId == Global.Instance._GameData._otherWorldCityID)
			{
				SetOtherTown(city);
			}
		}
	}

	public CityInfoData GetCityInfo(int cityId)
	{
		return _cityInfoList.Find(x => x._cityId == cityId);
	}

	public List<CityInfoData> GetCityInfoList()
	{
		return _cityInfoList;
	}

	/// <summary>
	/// Gold a city has made since its last report: one REPORT_GOLDBALANCE a turn, for at most
	/// REPORT_MAXTURN turns.
	/// </summary>
	public long GetCityReward(int cityId)
	{
		CityInfoData info = GetCityInfo(cityId);
		if (info == null) { return 0; }
		long maxTurn = long.Parse(TableManager.Instance.GetGameConfig("REPORT_MAXTURN"));
		long turn = Math.Min(maxTurn, Math.Max(0, Scheduler.Instance._data._totalTurn - info._totalTurn));
		return turn * long.Parse(TableManager.Instance.GetGameConfig("REPORT_GOLDBALANCE"));
	}

	public OtherTownParam GetOtherTownParam()
	{
		return _otherTownParam;
	}

	// The city visited: its lord and trade center as its reply brought them, and the registration office of its world.
	public void SetOtherTown(CityInfoData city)
	{
		_otherTownParam._lordData = city._lordData;
		RegistrationParam registration = GetRegistration(city._worldId);
		_otherTownParam._registrationData = (registration == null) ? new CharacterRegistrationData() : registration._registrationData;
		SetTradeCenter(city._tradeCenterData);
	}

	public void SetTradeCenter(TradeCenterData data)
	{
		if (1 <= data._remainTradeUpdateTimeDouble)
		{
			data._remainTradeUpdateTime = ToDateTime(data._remainTradeUpdateTimeDouble);
		}
		_otherTownParam._tradeCenterData = data;
	}

	public void SetOtherWorldTile(TilePramOutPutData data)
	{
		OtherWorldTile tile = GetOtherWorldTile(data._tileId) ?? new OtherWorldTile();
		tile._idx = data._idx;
		tile._worldId = data._worldId;
		tile._cityId = data._cityId;
		tile._tileId = data._tileId;
		tile._state = data._state;
		tile._fortIdx = data._fortIdx;
		tile._fortId = data._fortId;
		tile._guardpostIdx = data._guardpostIdx;
		tile._newEssenceIdx = data._newEssenceIdx;
		tile._newEssenceId = data._newEssenceId;
		FortressData fortress = GetFortress(data._fortIdx);
		if (fortress != null)
		{
			tile._fortLimit = fortress._timeLimit;
		}
		_otherWorldTileList[tile._tileId] = tile;
	}

	public OtherWorldTile GetOtherWorldTile(int tileId)
	{
		OtherWorldTile tile = null;
		_otherWorldTileList.TryGetValue(tileId, out tile);
		return tile;
	}

	public OtherWorldTile GetOtherWorldBySanctumIdx(long newEssenceIdx)
	{
		if (newEssenceIdx < 1) { return null; }
		foreach (OtherWorldTile tile in _otherWorldTileList.Values)
		{
			if (tile._newEssenceIdx == newEssenceIdx) { return tile; }
		}
		return null;
	}

	public void SetFortress(FortressData fortress)
	{
		if (1 <= fortress._timeLimitDouble)
		{
			fortress._timeLimit = ToDateTime(fortress._timeLimitDouble);
		}
		if (fortress._fortIdx < 1) { return; }
		_fortressList[fortress._fortIdx] = fortress;
	}

	public FortressData GetFortress(long fortIdx)
	{
		FortressData fortress = null;
		_fortressList.TryGetValue(fortIdx, out fortress);
		return fortress;
	}

	// The fortress is gone: it leaves the inventory and its tile.
	public void RemoveFortress(long fortIdx)
	{
		_fortressList.Remove(fortIdx);
		foreach (OtherWorldTile tile in _otherWorldTileList.Values)
		{
			if (tile._fortIdx == fortIdx)
			{
				tile._fortIdx = 0;
				tile._fortId = 0;
			}
		}
	}

	public void setGuardPostListData(List<GuardpostPramOutPutData> list)
	{
		foreach (GuardpostPramOutPutData data in list)
		{
			SetGuardPostData(data);
		}
	}

	public void SetGuardPostData(GuardpostPramOutPutData data)
	{
		_guardPostList[data._idx] = new GuardPost()
		{
			_idx = data._idx,
			_userId = data._userId,
			_worldId = data._worldId,
			_cityId = data._cityId,
			_tileId = data._tileId,
			_guardpostId = data._guardpostId,
			_guardpostLevel = data._guardpostLevel,
			_charIdx = data._charIdx,
			_charId = data._charId,
			_year = data._year,
			_cycle = data._cycle,
			_month = data._month,
			_turn = data._turn,
			_totalTurn = data._totalTurn,
			_explorePoint = data._explorePoint,
			_exploreCount = data._exploreCount,
			_exploreProfit = data._exploreProfit,
		};
	}

	public GuardPost GetGuardPost(long idx)
	{
		GuardPost guardPost = null;
		_guardPostList.TryGetValue(idx, out guardPost);
		return guardPost;
	}

	public int GetGuardPostCount(int worldId)
	{
		int count = 0;
		foreach (GuardPost guardPost in _guardPostList.Values)
		{
			if (guardPost._worldId == worldId) { ++count; }
		}
		return count;
	}

	/// <summary>
	/// Chance (in 1/10000) of the watch house's exploration by the character to find something:
	/// the seed sum of the row, in proportion to how much of the needed stat the character's
	/// search reaches (full at the needed stat or more).
	/// </summary>
	private int GetGuardPostFindRate(long guardPostIdx, long charIdx, int needStat, int seedSum)
	{
		GuardPost guardPost = GetGuardPost(guardPostIdx);
		Character character = GetCharacterData(charIdx);
		if (guardPost == null || character == null) { return 0; }
		if (needStat < 1) { return Math.Min(10000, seedSum); }
		int search = Math.Min(needStat, Math.Max(0, character.getSearch()));
		return Math.Min(10000, (int)((long)seedSum * search / needStat));
	}

	public int GetFortressFindRate(long guardPostIdx, long charIdx)
	{
		DesignGuardPost design = GetDesignGuardPost(guardPostIdx);
		return (design == null) ? 0 : GetGuardPostFindRate(guardPostIdx, charIdx, design._exploreFortStat, design._exploreFortSeedSum);
	}

	public int GetSanctumFindRate(long guardPostIdx, long charIdx)
	{
		DesignGuardPost design = GetDesignGuardPost(guardPostIdx);
		return (design == null) ? 0 : GetGuardPostFindRate(guardPostIdx, charIdx, design._exploreEssensProductionStat, design._exploreEssenceSeedSum);
	}

	public int GetTileFindRate(long guardPostIdx, long charIdx)
	{
		DesignGuardPost design = GetDesignGuardPost(guardPostIdx);
		return (design == null) ? 0 : GetGuardPostFindRate(guardPostIdx, charIdx, design._tileOpenStat, 10000);
	}

	/// <summary>
	/// Extra share of the explore point a character brings to the watch house: its search above
	/// the needed explore stat, as a fraction of that stat, when its job is one the watch house
	/// favours (e.g. need 100, search 150: 0.5).
	/// </summary>
	public float GetGuardpostCharacterBonusRate(long guardPostIdx, long charIdx)
	{
		DesignGuardPost design = GetDesignGuardPost(guardPostIdx);
		Character character = GetCharacterData(charIdx);
		if (design == null || character == null) { return 0f; }
		if (!design._exploreBonusJob.Contains(character.getDesignData()._job)) { return 0f; }
		int needStat = Math.Max(1, design._needExploreStat);
		return Math.Max(0, character.getSearch() - needStat) / (float)needStat;
	}

	private DesignGuardPost GetDesignGuardPost(long guardPostIdx)
	{
		GuardPost guardPost = GetGuardPost(guardPostIdx);
		return (guardPost == null) ? null : guardPost.GetDesignGuardPost();
	}

	public void SetNewEssence(NewEssenceData data)
	{
		if (1 <= data._lastProduceTimeDouble)
		{
			data._lastProduceTime = ToDateTime(data._lastProduceTimeDouble);
		}
		_newEssenceList[data._idx] = data;
	}

	public NewEssenceData GetNewEssence(long idx)
	{
		NewEssenceData data = null;
		_newEssenceList.TryGetValue(idx, out data);
		return data;
	}

	// The sanctum is closed.
	public void RemoveNewEssence(long idx)
	{
		_newEssenceList.Remove(idx);
	}

	public void setRegistrationListData(List<RegistrationParam> list)
	{
		_registrationList.Clear();
		foreach (RegistrationParam data in list)
		{
			_registrationList[data._worldId] = data;
		}
	}

	// The registration office of a world changed; the one of the city visited follows it.
	public void SetRegistration(RegistrationParam data)
	{
		_registrationList[data._worldId] = data;
		if (data._registrationData != null && _otherTownParam._registrationData._registrationId == data._registrationData._registrationId)
		{
			_otherTownParam._registrationData = data._registrationData;
		}
	}

	public RegistrationParam GetRegistration(int worldId)
	{
		RegistrationParam data = null;
		_registrationList.TryGetValue(worldId, out data);
		return data;
	}

	public void SetWaitBattleTimeList(List<WaitBattleTimeData> list)
	{
		foreach (WaitBattleTimeData data in list)
		{
			if (1 <= data._limitTimeDouble)
			{
				data._limitTime = ToDateTime(data._limitTimeDouble);
			}
			_waitBattleTimeList[data._charIdx] = data;
		}
	}

	// The wait of a character that may not fight yet; null when it may.
	public WaitBattleTimeData GetWaitBattleTime(long charIdx)
	{
		WaitBattleTimeData data = null;
		if (_waitBattleTimeList.TryGetValue(charIdx, out data) && ServerNow() < data._limitTime)
		{
			return data;
		}
		return null;
	}
	#endregion

	#region Mission
	// A record whose id is a mission group's is that group's completion reward.
	public void setMissionListData(List<GetMissionPramOutPutData> list)
	{
		_missionList.Clear();
		_missionGroupList.Clear();
		foreach (GetMissionPramOutPutData data in list)
		{
			SetMission(data._missionId, data._curValue, data._isReward);
		}
		_missionRecvTime = ServerNow();
	}

	public void SetMission(int missionId, long curValue, bool isReward)
	{
		bool isGroup = TableManager.Instance.GetMission(missionId) == null && TableManager.Instance.GetMissionGroup(missionId) != null;
		Mission mission = new Mission() { _missionId = missionId, _curValue = curValue, _isReward = isReward, _isGroup = isGroup };
		if (isGroup)
		{
			_missionGroupList[missionId] = mission;
		}
		else
		{
			_missionList[missionId] = mission;
		}
	}

	public void SetMission(GetMissionPramOutPutData data)
	{
		SetMission(data._missionId, data._curValue, data._isReward);
	}

	// The completion reward of the group has been received.
	public void SetMissionGroupReward(int groupId)
	{
		Mission mission = GetMission(groupId, true);
		if (mission == null)
		{
			mission = new Mission() { _missionId = groupId, _curValue = 1, _isGroup = true };
			_missionGroupList[groupId] = mission;
		}
		mission._isReward = true;
	}

	public Mission GetMission(int id, bool isGroup)
	{
		Mission mission = null;
		(isGroup ? _missionGroupList : _missionList).TryGetValue(id, out mission);
		return mission;
	}

	public float GetMissionProgress(int missionId)
	{
		Mission mission = GetMission(missionId, false);
		if (mission == null) { return 0f; }
		if (mission.IsComplete()) { return 1f; }
		return Mathf.Clamp01((float)mission._curValue / Math.Max(1, mission._maxValue));
	}

	private List<DesignMission> GetGroupMissions(DesignMissionGroup group, int step)
	{
		List<DesignMission> list = new List<DesignMission>();
		if (group == null) { return list; }
		if (step < 0)
		{
			list.AddRange(group._designMissionList.Values);
		}
		else
		{
			List<DesignMission> stepList = null;
			if (group._designStepMissionList.TryGetValue(step, out stepList))
			{
				list.AddRange(stepList);
			}
		}
		return list;
	}

	private bool IsMissionComplete(int missionId)
	{
		Mission mission = GetMission(missionId, false);
		return mission != null && mission.IsComplete();
	}

	private bool IsMissionRewarded(int missionId)
	{
		Mission mission = GetMission(missionId, false);
		return mission != null && mission._isReward;
	}

	// The steps of a group open one by one: a step opens when every mission of the one before has
	// been rewarded.
	public int GetMissionGroupLastStep(int groupId)
	{
		DesignMissionGroup group = TableManager.Instance.GetMissionGroup(groupId);
		if (group == null) { return 0; }
		List<int> steps = new List<int>(group._designStepMissionList.Keys);
		steps.Sort();
		if (steps.Count == 0) { return 0; }
		int lastStep = steps[0];
		foreach (int step in steps)
		{
			lastStep = step;
			if (!GetGroupMissions(group, step).TrueForAll(x => IsMissionRewarded(x._id))) { break; }
		}
		return lastStep;
	}

	// Missions of a step: the ones whose reward waits first, then the running ones, then the
	// rewarded ones; by id within each.
	public List<DesignMission> GetMissionListFromStepSort(DesignMissionGroup group, int step)
	{
		List<DesignMission> list = GetGroupMissions(group, step);
		list.Sort((a, b) =>
		{
			int value = GetMissionSortOrder(a._id).CompareTo(GetMissionSortOrder(b._id));
			return (value != 0) ? value : a._id.CompareTo(b._id);
		});
		return list;
	}

	private int GetMissionSortOrder(int missionId)
	{
		if (IsMissionRewarded(missionId)) { return 2; }
		return IsMissionComplete(missionId) ? 0 : 1;
	}

	/// <summary>
	/// A reward waits in the step (any step when step is -1, where the group's completion reward
	/// counts too).
	/// </summary>
	public bool CheckMissionGroupReward(int groupId, int step)
	{
		DesignMissionGroup group = TableManager.Instance.GetMissionGroup(groupId);
		if (group == null) { return false; }
		foreach (DesignMission design in GetGroupMissions(group, step))
		{
			if (IsMissionComplete(design._id) && !IsMissionRewarded(design._id)) { return true; }
		}
		if (step < 0 && 0 < group._rewardID && GetMissionGroupProgress(groupId) >= 1f)
		{
			Mission groupMission = GetMission(groupId, true);
			return groupMission == null || !groupMission._isReward;
		}
		return false;
	}

	// Every mission of the group and its completion reward have been received.
	public bool CheckAllMissionGroupReward(int groupId)
	{
		DesignMissionGroup group = TableManager.Instance.GetMissionGroup(groupId);
		if (group == null) { return false; }
		if (!GetGroupMissions(group, -1).TrueForAll(x => IsMissionRewarded(x._id))) { return false; }
		if (0 < group._rewardID)
		{
			Mission groupMission = GetMission(groupId, true);
			return groupMission != null && groupMission._isReward;
		}
		return true;
	}

	// Share of the group's missions done, 0 to 1.
	public float GetMissionGroupProgress(int groupId)
	{
		List<DesignMission> list = GetGroupMissions(TableManager.Instance.GetMissionGroup(groupId), -1);
		if (list.Count == 0) { return 0f; }
		int complete = list.FindAll(x => IsMissionComplete(x._id)).Count;
		return (float)complete / list.Count;
	}

	// Daily missions start again each day: a day after the missions were read, those of the
	// daily groups are dropped until the server gives them again.
	public void ResetRepeatMission()
	{
		DateTime now = ServerNow();
		if (_missionRecvTime.Date == now.Date) { return; }
		foreach (DesignMissionGroup group in TableManager.Instance.GetMissionGroupList().Values)
		{
			if (group._type != DesignMissionGroup.MissionType.Daily) { continue; }
			foreach (DesignMission design in group._designMissionList.Values)
			{
				_missionList.Remove(design._id);
			}
			_missionGroupList.Remove(group._id);
		}
		_missionRecvTime = now;
	}

	// Daily missions whose reward has been received.
	public int GetCompletedDailyMissionCount()
	{
		int count = 0;
		foreach (DesignMissionGroup group in TableManager.Instance.GetMissionGroupList().Values)
		{
			if (group._type != DesignMissionGroup.MissionType.Daily) { continue; }
			foreach (DesignMission design in group._designMissionList.Values)
			{
				if (IsMissionRewarded(design._id)) { ++count; }
			}
		}
		return count;
	}
	#endregion

	#region Login event
	public void setLoginEventData(int loginEventId, DateTime startTime, byte today, List<GetLoginEventOutPutData> list)
	{
		_loginEventID = loginEventId;
		_loginEventStartTime = startTime;
		_loginEventToday = today;
		_loginEventList.Clear();
		foreach (GetLoginEventOutPutData data in list)
		{
			_loginEventList[data._day] = data;
		}
		_loginEventRecvTime = ServerNow();
	}

	// The login event is to be read again: never read, or read on another day.
	public bool CheckGetLoginEvent(DateTime curTime)
	{
		return _loginEventRecvTime == new DateTime() || _loginEventRecvTime.Date != curTime.Date;
	}

	public DateTime GetLoginEventStartTime()
	{
		return _loginEventStartTime;
	}

	public byte GetLoginEventToday()
	{
		return _loginEventToday;
	}

	// The record of a day; day 0 is the reward for logging in on enough days.
	public GetLoginEventOutPutData GetLoginEventReward(byte day)
	{
		GetLoginEventOutPutData data = null;
		_loginEventList.TryGetValue(day, out data);
		return data;
	}

	// The reward of the day (0: of the event's completion) has been received.
	public void SetLoginEventReward(byte day)
	{
		GetLoginEventOutPutData data = GetLoginEventReward(day);
		if (data == null)
		{
			data = new GetLoginEventOutPutData() { _day = day, _checkDay = true };
			_loginEventList[day] = data;
		}
		data._checkDayReward = true;
	}

	public int GetLoginEventSuccessCount()
	{
		int count = 0;
		foreach (GetLoginEventOutPutData data in _loginEventList.Values)
		{
			if (0 < data._day && data._checkDay) { ++count; }
		}
		return count;
	}

	// Every reward of the event has been received.
	public bool CheckLoginEventComplete()
	{
		DesignLoginEvent design = TableManager.Instance.GetLoginEvent(_loginEventID);
		if (design == null) { return false; }
		foreach (byte day in design._rewardData.Keys)
		{
			GetLoginEventOutPutData data = GetLoginEventReward(day);
			if (data == null || !data._checkDayReward) { return false; }
		}
		if (0 < design._successRewardType)
		{
			GetLoginEventOutPutData data = GetLoginEventReward(0);
			return data != null && data._checkDayReward;
		}
		return true;
	}

	// A reward of the event waits to be received.
	public bool CheckLoginEventReward()
	{
		foreach (GetLoginEventOutPutData data in _loginEventList.Values)
		{
			if (0 < data._day && data._checkDay && !data._checkDayReward) { return true; }
		}
		DesignLoginEvent design = TableManager.Instance.GetLoginEvent(_loginEventID);
		if (design != null && 0 < design._successRewardType && GetLoginEventSuccessCount() >= design._successCount)
		{
			GetLoginEventOutPutData data = GetLoginEventReward(0);
			return data != null && !data._checkDayReward;
		}
		return false;
	}
	#endregion

	#region Shop
	public void setMonthlyListData(List<GetMonthlyOutputData> list, DateTime recvTime)
	{
		_monthlyList.Clear();
		foreach (GetMonthlyOutputData data in list)
		{
			if (1 <= data._endTimeDouble)
			{
				data._endTime = ToDateTime(data._endTimeDouble);
			}
			_monthlyList[data._shopId] = data;
		}
		_monthlyRecvTime = recvTime;
	}

	public bool CheckGetMonthly(DateTime curTime)
	{
		return _monthlyRecvTime == new DateTime() || _monthlyRecvTime.Date != curTime.Date;
	}

	public GetMonthlyOutputData GetMonthlyData(int shopId)
	{
		GetMonthlyOutputData data = null;
		_monthlyList.TryGetValue(shopId, out data);
		return data;
	}

	public int GetMonthlyToday(int shopId)
	{
		GetMonthlyOutputData data = GetMonthlyData(shopId);
		return (data == null) ? 0 : data._todayCount;
	}

	public void setShopBuyCountListData(List<GetShopBuyCountData> list)
	{
		_shopBuyCountList.Clear();
		foreach (GetShopBuyCountData data in list)
		{
			_shopBuyCountList[data._shopId] = data;
		}
	}

	public GetShopBuyCountData GetShopBuyCount(int shopId)
	{
		GetShopBuyCountData data = null;
		_shopBuyCountList.TryGetValue(shopId, out data);
		return data;
	}

	public void AddCharacterGachaFreeTime(List<GetGachaCharacterFreeTimeParamOutputData> list)
	{
		foreach (GetGachaCharacterFreeTimeParamOutputData data in list)
		{
			_gachaFreeTimeList[data._gachaId] = data;
		}
	}

	public GetGachaCharacterFreeTimeParamOutputData GetCharacterGachaFreeTime(int gachaId)
	{
		GetGachaCharacterFreeTimeParamOutputData data = null;
		_gachaFreeTimeList.TryGetValue(gachaId, out data);
		return data;
	}
	#endregion

	#region Storage
	public void setStorageListData(List<Storage> list)
	{
		_storageList = new List<Storage>(list);
	}

	public List<Storage> GetStorageList()
	{
		return _storageList;
	}

	// The entry has been received.
	public void RemoveStorage(long idx)
	{
		_storageList.RemoveAll(x => x._idx == idx);
	}

	public void setStorageLastIdx(long normal, long auction, long master)
	{
		_normalStorageLastIdx = normal;
		_auctionStorageLastIdx = auction;
		_masterStorageLastIdx = master;
	}

	public void getCurrentStorageLastIdx(out long normal, out long auction, out long master)
	{
		normal = _normalStorageLastIdx;
		auction = _auctionStorageLastIdx;
		master = _masterStorageLastIdx;
		// Entries held may be newer than the counts last read.
		foreach (Storage storage in _storageList)
		{
			if (storage._type == (byte)Storage.eType.Auction) { auction = Math.Max(auction, storage._idx); }
			else if (storage._type == (byte)Storage.eType.Master) { master = Math.Max(master, storage._idx); }
			else { normal = Math.Max(normal, storage._idx); }
		}
	}

	// The mail button of the current scene's menu shows whether new storage has come.
	public void CheckNewStorage()
	{
		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		if (worldScene != null && worldScene._globalMenu != null)
		{
			worldScene._globalMenu.checkNewStorage();
			return;
		}
		OtherWorldScene otherWorldScene = SceneDirector.GetCurScene() as OtherWorldScene;
		if (otherWorldScene != null && otherWorldScene._globalMenu != null)
		{
			otherWorldScene._globalMenu.checkNewStorage();
		}
	}
	#endregion

	#region Guide, tutorial, scenario
	public void AddGuide(int guideId)
	{
		if (!_guideList.Contains(guideId)) { _guideList.Add(guideId); }
	}

	public bool IsRewardGuide(int guideId)
	{
		return _guideList.Contains(guideId);
	}

	public void AddTutorial(int group)
	{
		if (!_tutorialList.Contains(group)) { _tutorialList.Add(group); }
	}

	public bool IsTutorialComplete(DesignTutorial.Group group)
	{
		return _tutorialList.Contains((int)group);
	}

	public void ClearTutorial()
	{
		_tutorialList.Clear();
	}

	public void AddScenario(int group)
	{
		if (!_scenarioList.Contains(group)) { _scenarioList.Add(group); }
	}

	public bool IsScenarioComplete(int group)
	{
		return _scenarioList.Contains(group);
	}

	public void ClearScenario()
	{
		_scenarioList.Clear();
	}
	#endregion
}
