/*
 * Holds one side of a battle: its identity, honor, industry and rank points, the battle objects it
 * fields, its extra skills and the reward it earns. initialize stores the given values and keeps
 * only the queued extra skills that are valid for the battle type. It then calls
 * objectsInitialize, which for slot 2 builds monster objects from design tables chosen by battle
 * type and ownerId, and then initializes, sorts and positions every object. The summed HP of those
 * objects decides whether the side may fight. After the battle, _win drives getHonorPoint and
 * getExpeditionTicket, which write into _battleReward, while the static getRankPoint computes a
 * rank change from two rank point totals.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

[System.Serializable]
public class BattlePlayer
{
	public BattlePlayer()
	{
	}

	/// <summary>
	/// A false result means a side that needs objects ended with none, or with under 1 total HP.
	/// The player argument is stored as _userId and is also passed on as ownerId, which slot 2 uses
	/// as a design table id.
	/// </summary>
	public bool initialize (Battle.BattleType battleType, byte playerSlot, int player, string playerName, int HonorPoint, int maxHonorPoint, int industryPoint, int maxIndustryPoint, BattlePlayer enemyPlayer, long param1, long param2)
	{
		_name = playerName;
		_userId = player;
		_curHonorPoint = HonorPoint;
		_maxHonorPoint = maxHonorPoint;
		_curIndustryPoint = industryPoint;
		_maxIndustryPoint = maxIndustryPoint;
		_enemyPlayer = enemyPlayer;

		List<int> tempSkillList = new List<int>();
		// Filters only the skills queued before this call. An id is kept only if it resolves to a
		// level-1 skill that is valid for this battle type. Skills that objectsInitialize appends
		// later do not pass through this filter.
		foreach (int skillID in _additionSkillList) 
		{
			DesignSkill skill = TableManager.Instance.GetLevel1Skill (skillID);
			if (skill != null) 
			{
				if (skill.IsValidBattleType ((byte)battleType)) 
				{
					tempSkillList.Add (skillID);
				}
			}
		}
		// The list is rebuilt in place after the loop, because changing _additionSkillList while
		// the foreach enumerates it would throw.
		_additionSkillList.Clear ();
		_additionSkillList.AddRange (tempSkillList);

		// _name and the other fields are assigned first because objectsInitialize reads _name in
		// the Occupy_Essence case.
		this.objectsInitialize (battleType, playerSlot, player, param1, param2);

		// Taken after objectsInitialize, so it sums the HP of the objects just built and
		// initialized.
		_totalMaxHp = getTotalHp ();
		if (battleType == Battle.BattleType.Battle_Expedition && playerSlot == 2)
		{
			// 원정전 스킵
		}
		else if (battleType == Battle.BattleType.Battle_PVP ||
				 battleType == Battle.BattleType.Battle_Occupy_Essence)
		{
			// 피브이피는 나 소유물이 없어도 전투 진행
		}
		else
		{
			// 소유물이 없으면 X
			if (_battleObjectList.Count < 1)
				return false;
			// Example: objects at 0, 0 and -5 HP give a total of 0, because getTotalHp counts
			// negatives as 0, so the side is refused.
			if (_totalMaxHp < ((decimal)1))
				return false;
		}
		return true;
	}

	public int _userId;
	public string _name;
	/// <summary>
	/// Set once in initialize as the starting HP sum; getTotalHp can be called again later for the
	/// current sum.
	/// </summary>
	public decimal _totalMaxHp = 0m;
	/// <summary>
	/// 1 marks a win for getHonorPoint and getExpeditionTicket; any other value counts as not
	/// winning.
	/// </summary>
	public byte _win = 0;

	public int _curHonorPoint = 0;
	public int _maxHonorPoint = 0;
	public int _curIndustryPoint = 0;
	public int _maxIndustryPoint = 0;
	/// <summary>
	/// Not set by initialize. BattlePvp.CalcBattleReward passes it to getRankPoint for this side,
	/// and as the enemy value for the other side.
	/// </summary>
	public int _curRankPoint = 0;

	/// <summary>
	/// Not serialized. getHonorPoint and BattlePvp.CalcBattleReward dereference it, so it must be
	/// set before rewards are calculated.
	/// </summary>
	[System.NonSerialized]
	public BattlePlayer _enemyPlayer = null;

	[System.NonSerialized]
	public Battle _battle = null;
	public List<GetIndustryPramOutPutData> _industryDataList = new List<GetIndustryPramOutPutData>();
	public List<UnionDataParam> _unionDataList = new List<UnionDataParam>();

	/// <summary>
	/// objectsInitialize fills this for slot 2. For slot 1 it holds whatever objects were already
	/// present when initialize runs, and most battle types refuse the side if it is empty.
	/// </summary>
	[System.NonSerialized]
	public List<BattleObject> _battleObjectList = new List<BattleObject>();

	/// <summary>
	/// Receives the honor, industry, rank point and ticket amounts computed after the battle.
	/// </summary>
	[System.NonSerialized]
	public BattleReward _battleReward = new BattleReward();

	/// <summary>
	/// Extra skill ids for this side. Entries present before initialize are filtered by battle
	/// type, and objectsInitialize then appends buff or defense skills from design tables.
	/// </summary>
	[System.NonSerialized]
	public List<int> _additionSkillList = new List<int>();

	/// <summary>
	/// Builds or adjusts this side's objects for the battle type, then initializes and positions
	/// all of them. For slot 2, ownerId is a design id whose table depends on the battle type. When
	/// that table lookup gives null, the method returns early and also skips the initialize and
	/// position passes at the end.
	/// </summary>
	void objectsInitialize (Battle.BattleType battleType, byte playerSlot, int ownerId, long param1, long param2)
	{
		if (playerSlot == (byte)1)
		{
			switch (battleType)
			{
				// Slot 1 adds no objects here; it only rescales the objects already in the list.
				case Battle.BattleType.Battle_DimensionCube:
				{
					// decimal.Parse throws if the config value is not a number. A ratio of 0 falls
					// back to 1.0.
					decimal size = decimal.Parse(TableManager.Instance.GetGameConfig("DIMENSIONCUBESIZERATIO_USER"), CultureInfo.InvariantCulture);
					if (size == 0.0m){
						size = 1.0m;
					}

					foreach (BattleObject battleObject in _battleObjectList)
					{
						battleObject._data._sizeRatio = size;
					}						
				}
				break;

				default :
				break;
			}
		}
		else if (playerSlot == (byte)2)
		{
			switch (battleType)
			{
				// Creates the monster named by ownerId, plus one object for each friend monster
				// listed on it. Friend ids that resolve to nothing are skipped.
				case Battle.BattleType.Battle_Catch_Monster:
				{
					DesignMonster defMonster = TableManager.Instance.GetMonster(ownerId);
					if (defMonster == null)
						return;

					BattleObject battleObj = null;
					Monster monster = null;

					battleObj = new BattleObject();
					monster = new Monster();

					// Enchant and skill levels are copied only when positive, so a design value of
					// 0 or less leaves the new Monster's own defaults.
					if(defMonster._enchantLevel > 0)
					{
						monster._enchantLevel = defMonster._enchantLevel;
					}
					if(defMonster._skillLevel > 0)
					{
						monster._skill1EnchantLevel = defMonster._skillLevel;
						monster._skill2EnchantLevel = defMonster._skillLevel;
						monster._skill3EnchantLevel = defMonster._skillLevel;
						monster._skill4EnchantLevel = defMonster._skillLevel;
						monster._skill5EnchantLevel = defMonster._skillLevel;
					}

					battleObj._data = monster;
					battleObj._data._designId = defMonster._index;
					_battleObjectList.Add(battleObj);

					foreach (int monType in defMonster._friendMonsterList)
					{
						DesignMonster mon = TableManager.Instance.GetMonster (monType);
						if (mon == null)
						{
							continue;
						}
						battleObj = new BattleObject();
						monster = new Monster();

						// Friends take the enchant and skill levels of the main monster's design
						// entry, not their own.
						if(defMonster._enchantLevel > 0)
						{
							monster._enchantLevel = defMonster._enchantLevel;
						}
						if(defMonster._skillLevel > 0)
						{
							monster._skill1EnchantLevel = defMonster._skillLevel;
							monster._skill2EnchantLevel = defMonster._skillLevel;
							monster._skill3EnchantLevel = defMonster._skillLevel;
							monster._skill4EnchantLevel = defMonster._skillLevel;
							monster._skill5EnchantLevel = defMonster._skillLevel;
						}

						battleObj._data = monster;
						battleObj._data._designId = mon._index;
						_battleObjectList.Add(battleObj);
					}
				}
				break;
				case Battle.BattleType.Battle_Occupy_Dungeon:
				{
					DesignDungeon defDungeon = TableManager.Instance.GetDungeon(ownerId);
					if (defDungeon == null)
						return;

					// Builds at most five dungeon monsters, and entries past index 4 are ignored.
					// A missing index asks for id 0, which is skipped if that lookup gives null.
					// Example: a list of three ids yields at most three objects.
					for (int i=0 ; i<5 ; i++)
					{
						DesignMonster defMonster = null;

						defMonster = TableManager.Instance.GetMonster 
							(defDungeon._defaultMonsterList.Count > i ? defDungeon._defaultMonsterList[i] : 0);
						if (defMonster == null)
						{
							continue;
						}

						BattleObject battleObj = new BattleObject();
						Monster monster = new Monster();
						if(defMonster._enchantLevel > 0)
						{
							monster._enchantLevel = defMonster._enchantLevel;
						}
						if(defMonster._skillLevel > 0)
						{
							monster._skill1EnchantLevel = defMonster._skillLevel;
							monster._skill2EnchantLevel = defMonster._skillLevel;
							monster._skill3EnchantLevel = defMonster._skillLevel;
							monster._skill4EnchantLevel = defMonster._skillLevel;
							monster._skill5EnchantLevel = defMonster._skillLevel;
						}
						battleObj._data = monster;
						battleObj._data._designId = defMonster._index;
						_battleObjectList.Add(battleObj);
					}
				}
				break;
				case Battle.BattleType.Battle_Open_Region:
				{
					DesignWorld defWorld = TableManager.Instance.GetWorld(ownerId);
					if (defWorld == null)
						return;

					// World buff skills are appended after initialize has already run its battle
					// type filter.
					_additionSkillList.AddRange(defWorld._buffSkillList);

					// Same five-slot pattern as the dungeon case, written out per index. These
					// monsters get no enchant or skill levels from the design entry.
					for (int i=0 ; i<5 ; i++)
					{
						DesignMonster defMonster = null;

						if(i == 0)
						{
							defMonster = TableManager.Instance.GetMonster 
								(defWorld._defenseMonsterList.Count > 0 ? defWorld._defenseMonsterList[0] : 0);
						}
						else if(i == 1)
						{	
							defMonster = TableManager.Instance.GetMonster 
								(defWorld._defenseMonsterList.Count > 1 ? defWorld._defenseMonsterList[1] : 0);
						}
						else if(i == 2)
						{
							defMonster = TableManager.Instance.GetMonster 
								(defWorld._defenseMonsterList.Count > 2 ? defWorld._defenseMonsterList[2] : 0);
						}
						else if(i == 3)
						{
							defMonster = TableManager.Instance.GetMonster 
								(defWorld._defenseMonsterList.Count > 3 ? defWorld._defenseMonsterList[3] : 0);
						}
						else if(i == 4)
						{
							defMonster = TableManager.Instance.GetMonster 
								(defWorld._defenseMonsterList.Count > 4 ? defWorld._defenseMonsterList[4] : 0);
						}

						if (defMonster == null)
						{
							continue;
						}

						BattleObject battleObj = new BattleObject();
						Monster monster = new Monster();
						battleObj._data = monster;
						battleObj._data._designId = defMonster._index;
						_battleObjectList.Add(battleObj);
					}
				}
				break;
				// Both boss types field a single monster whose design id is ownerId.
				case Battle.BattleType.Battle_BossMonster_Klaudteron:
				case Battle.BattleType.Battle_BossMonster_Ashwood:
				{
					DesignMonster defMonster = TableManager.Instance.GetMonster(ownerId);
					if (defMonster == null)
						return;

					BattleObject battleObj = new BattleObject();
					Monster monster = new Monster();
					battleObj._data = monster;
					battleObj._data._designId = defMonster._index;
					_battleObjectList.Add(battleObj);
				}
				break;
				// Adds buff skills but no objects; initialize skips the object and HP checks for
				// this slot.
				case Battle.BattleType.Battle_Expedition:
				{
					DesignDungeon defDungeon = TableManager.Instance.GetDungeon(ownerId);
					if (defDungeon == null)
						return;

					_additionSkillList.AddRange(defDungeon._buffSkillList);
				}
				break;				
				case Battle.BattleType.Battle_Occupy_Essence:
				{
					// Only the side named "Essence" gets defense monsters; any other name leaves
					// the list unchanged, which initialize accepts for this type.
					if(_name.Equals("Essence"))
					{
						DesignEssenceProduction defEssence = TableManager.Instance.getEssenceProduction(ownerId);

						foreach (int monType in defEssence._defenseMonsterList)
						{
							DesignMonster mon = TableManager.Instance.GetMonster (monType);
							if (mon == null)
							{
								continue;
							}

							BattleObject battleObj = new BattleObject();
							Monster monster = new Monster();
							battleObj._data = monster;
							battleObj._data._designId = mon._index;
							_battleObjectList.Add(battleObj);
						}
					}
				}
				break;
				case Battle.BattleType.Battle_DimensionTower:
				{
					DesignDimension defDimension = TableManager.Instance.GetDimension(ownerId);
					if (defDimension == null)
						return;

					if (defDimension._defenseSkillID.Count > 0)
					{
						_additionSkillList.AddRange(defDimension._defenseSkillID);
					}

					// Five-slot pattern over _monsterList, with no enchant or skill levels copied.
					for (int i=0 ; i<5 ; i++)
					{
						DesignMonster defMonster = null;

						if(i == 0)
						{
							defMonster = TableManager.Instance.GetMonster 
								(defDimension._monsterList.Count > 0 ? defDimension._monsterList[0] : 0);
						}
						else if(i == 1)
						{
							defMonster = TableManager.Instance.GetMonster 
								(defDimension._monsterList.Count > 1 ? defDimension._monsterList[1] : 0);
						}
						else if(i == 2)
						{
							defMonster = TableManager.Instance.GetMonster 
								(defDimension._monsterList.Count > 2 ? defDimension._monsterList[2] : 0);
						}
						else if(i == 3)
						{
							defMonster = TableManager.Instance.GetMonster 
								(defDimension._monsterList.Count > 3 ? defDimension._monsterList[3] : 0);
						}
						else if(i == 4)
						{
							defMonster = TableManager.Instance.GetMonster 
								(defDimension._monsterList.Count > 4 ? defDimension._monsterList[4] : 0);
						}

						if (defMonster == null)
						{
							continue;
						}

						BattleObject battleObj = new BattleObject();
						Monster monster = new Monster();
						battleObj._data = monster;
						battleObj._data._designId = defMonster._index;
						_battleObjectList.Add(battleObj);
					}
				}
				break;
				case Battle.BattleType.Battle_DimensionCube:
				{
					DesignCube defCube = TableManager.Instance.GetCube(ownerId);
					if (defCube == null)
						return;

					DesignMonster defMonster = TableManager.Instance.GetMonster(defCube._monsterID);

					if (defMonster == null)
					{
						return;
					}

					BattleObject battleObj = new BattleObject();
					Monster monster = new Monster();
					battleObj._data = monster;
					battleObj._data._designId = defMonster._index;

					// Same parsing rule as the slot 1 cube case, but with the enemy ratio key. The
					// ratio is set on monster, which is the same object as battleObj._data.
					decimal size = decimal.Parse(TableManager.Instance.GetGameConfig("DIMENSIONCUBESIZERATIO_ENEMY"), CultureInfo.InvariantCulture);
					if (size == 0.0m)
					{
						size = 1.0m;
					}

					monster._sizeRatio = size;

					_battleObjectList.Add(battleObj);
				}
				break;
				// Builds the same set of up to five monsters as the Occupy_Dungeon case, with
				// enchant and skill levels copied.
				case Battle.BattleType.Battle_CoercionCancelOccupyDungeon:
				{
					DesignDungeon defDungeon = TableManager.Instance.GetDungeon(ownerId);
					if (defDungeon == null)
						return;

					for (int i=0 ; i<5 ; i++)
					{
						DesignMonster defMonster = null;

						defMonster = TableManager.Instance.GetMonster 
							(defDungeon._defaultMonsterList.Count > i ? defDungeon._defaultMonsterList[i] : 0);
						if (defMonster == null)
						{
							continue;
						}

						BattleObject battleObj = new BattleObject();
						Monster monster = new Monster();
						if(defMonster._enchantLevel > 0)
						{
							monster._enchantLevel = defMonster._enchantLevel;
						}
						if(defMonster._skillLevel > 0)
						{
							monster._skill1EnchantLevel = defMonster._skillLevel;
							monster._skill2EnchantLevel = defMonster._skillLevel;
							monster._skill3EnchantLevel = defMonster._skillLevel;
							monster._skill4EnchantLevel = defMonster._skillLevel;
							monster._skill5EnchantLevel = defMonster._skillLevel;
						}
						battleObj._data = monster;
						battleObj._data._designId = defMonster._index;
						_battleObjectList.Add(battleObj);
					}
				}
				break;
				case Battle.BattleType.Battle_Other_Open_Region:
				{
					DesignOtherWorldTile defOtherWorld = TableManager.Instance.getOtherWorldTile(ownerId);
					if (defOtherWorld == null)
						return;

					for (int i=0 ; i<5 ; i++)
					{
						DesignMonster defMonster = null;

						if(i == 0)
						{
							defMonster = TableManager.Instance.GetMonster 
								(defOtherWorld._defenseMonsterList.Count > 0 ? defOtherWorld._defenseMonsterList[0] : 0);
						}
						else if(i == 1)
						{	
							defMonster = TableManager.Instance.GetMonster 
								(defOtherWorld._defenseMonsterList.Count > 1 ? defOtherWorld._defenseMonsterList[1] : 0);
						}
						else if(i == 2)
						{
							defMonster = TableManager.Instance.GetMonster 
								(defOtherWorld._defenseMonsterList.Count > 2 ? defOtherWorld._defenseMonsterList[2] : 0);
						}
						else if(i == 3)
						{
							defMonster = TableManager.Instance.GetMonster 
								(defOtherWorld._defenseMonsterList.Count > 3 ? defOtherWorld._defenseMonsterList[3] : 0);
						}
						else if(i == 4)
						{
							defMonster = TableManager.Instance.GetMonster 
								(defOtherWorld._defenseMonsterList.Count > 4 ? defOtherWorld._defenseMonsterList[4] : 0);
						}
					
						if (defMonster == null)
						{
							continue;
						}

						BattleObject battleObj = new BattleObject();
						Monster monster = new Monster();
						// Unlike the other cases, the enchant level is copied even when it is 0 or
						// less.
						monster._enchantLevel = defMonster._enchantLevel;
						battleObj._data = monster;
						battleObj._data._designId = defMonster._index;
						_battleObjectList.Add(battleObj);
					}
				}
				break;
				// The fortress cases add no objects here.
				case Battle.BattleType.Battle_Other_Fortress:
				{

				}
				break;
				case Battle.BattleType.Battle_Other_Fortress_Boss:
				{

				}
				break;				
				default :
				break;
			}
		}

		// Counted after the switch has run; this total is passed to each object's positioning.
		int maxObject = _battleObjectList.Count;
		byte i1 = 0;
		foreach (BattleObject battleObject in _battleObjectList)
		{
			// Each object is initialized with this player as owner before the list is sorted.
			battleObject.initialize(battleType, this);
			++i1;
		}

		// Positions are assigned after sorting. So the index i1 given to initializePosition is the
		// object's place in start-position order, from 0 to maxObject - 1.
		BattleObjectSort.SortByStartPosition(_battleObjectList);
		i1 = 0;
		foreach (BattleObject battleObject in _battleObjectList)
		{
			battleObject.initializePosition(playerSlot, i1, maxObject);
			++i1;
		}
	}

	/// <summary>
	/// Sums current HP and counts any negative HP as 0. Example: objects at 100, -20 and 50 give
	/// 150. An empty list gives 0.
	/// </summary>
	public decimal getTotalHp ()
	{
		decimal totalHp = 0m;
		foreach (BattleObject battleObject in _battleObjectList)
		{
			totalHp += System.Math.Max(0.0m, (decimal)battleObject._curHp);
		}
		return totalHp;
	}

	/// <summary>
	/// Counts objects whose _deathTime is positive and strictly before time; a _deathTime of 0 or
	/// less means the object has not died. Example: death times 0, 3.5 and 7 with time 5 give 1.
	/// </summary>
	public byte checkDeathCount (decimal time)
	{
		byte deathCount = 0;
		foreach (BattleObject battleObject in _battleObjectList)
		{
			if (battleObject._deathTime < time && (battleObject._deathTime > 0.0m))
			{
				++deathCount;
			}
		}
		return deathCount;
	}

	/// <summary>
	/// Fills _battleReward._getHonorPoint and _getIndustryPoint. It uses this side's honor level
	/// and an enemy honor level that depends on the battle type. If the enemy level stays below 1,
	/// as for the boss types or any type not listed, it returns without touching the reward.
	/// </summary>
	public void getHonorPoint(Battle.BattleType battleType)
	{
		bool win = _win == 1;

		DesignHonor tHonor = TableManager.Instance.GetDesignHonorByPoint(_curHonorPoint);
		if (tHonor == null) {
			return;
		}

		int honorLevel = tHonor._index;
		int honorLevelEnemy = 0;
		if (battleType == Battle.BattleType.Battle_PVP)
		{
			tHonor = TableManager.Instance.GetDesignHonorByPoint(_enemyPlayer._curHonorPoint);
			if (tHonor == null)
				return;
			honorLevelEnemy = tHonor._index;
		}
		else if (battleType == Battle.BattleType.Battle_Catch_Monster)
		{
			// With no enemy objects, the enemy level stays 0 and no honor is given.
			if(_enemyPlayer._battleObjectList.Count > 0)
			{
				DesignMonster tMonster = TableManager.Instance.GetMonster(_enemyPlayer._userId);
				honorLevelEnemy = tMonster._honorLevel;
			}
        }
		else if (battleType == Battle.BattleType.Battle_Occupy_Dungeon
			|| battleType == Battle.BattleType.Battle_Expedition
			|| battleType == Battle.BattleType.Battle_CoercionCancelOccupyDungeon)
		{
			// Here the enemy's _userId is the dungeon id that objectsInitialize used as ownerId.
			DesignDungeon tDungeon = TableManager.Instance.GetDungeon(_enemyPlayer._userId);
			if(tDungeon != null)
				honorLevelEnemy = tDungeon._honorLevel;
		}
		else if (battleType == Battle.BattleType.Battle_Open_Region)
		{
			DesignWorld tWorld = TableManager.Instance.GetWorld(_enemyPlayer._userId);
			if(tWorld == null)
				return;

			// The enemy level is the highest honor level among up to five defense monsters.
			for (int i=0 ; i<5 ; i++)
			{
				DesignMonster defMonster = null;

				if(i == 0)
				{
					defMonster = TableManager.Instance.GetMonster 
						(tWorld._defenseMonsterList.Count > 0 ? tWorld._defenseMonsterList[0] : 0);
				}
				else if(i == 1)
				{	
					defMonster = TableManager.Instance.GetMonster 
						(tWorld._defenseMonsterList.Count > 1 ? tWorld._defenseMonsterList[1] : 0);
				}
				else if(i == 2)
				{
					defMonster = TableManager.Instance.GetMonster 
						(tWorld._defenseMonsterList.Count > 2 ? tWorld._defenseMonsterList[2] : 0);
				}
				else if(i == 3)
				{
					defMonster = TableManager.Instance.GetMonster 
						(tWorld._defenseMonsterList.Count > 3 ? tWorld._defenseMonsterList[3] : 0);
				}
				else if(i == 4)
				{
					defMonster = TableManager.Instance.GetMonster 
						(tWorld._defenseMonsterList.Count > 4 ? tWorld._defenseMonsterList[4] : 0);
				}
				if (defMonster == null)
				{
					continue;
				}
				honorLevelEnemy = System.Math.Max(honorLevelEnemy, defMonster._honorLevel);
			}
		}
		else if (battleType == Battle.BattleType.Battle_BossMonster_Klaudteron
				|| battleType == Battle.BattleType.Battle_BossMonster_Ashwood)
		{
		}
		else if (battleType == Battle.BattleType.Battle_DimensionTower)
		{
			DesignDimension tDimension = TableManager.Instance.GetDimension(_enemyPlayer._userId);
			if(tDimension != null)
			{
				DesignMonster defMonster = null;
				// Only the first tower monster sets the enemy level.
				defMonster = TableManager.Instance.GetMonster (tDimension._monsterList.Count > 0 ? tDimension._monsterList[0] : 0);
				if(defMonster != null)
					honorLevelEnemy = defMonster._honorLevel;
			}
		}
		else if (battleType == Battle.BattleType.Battle_DimensionCube)
		{
			DesignCube tCube = TableManager.Instance.GetCube(_enemyPlayer._userId);

			if(tCube != null)
			{
				DesignMonster defMonster = null;

				defMonster = TableManager.Instance.GetMonster (tCube._monsterID);
				if(defMonster != null)
				{
					honorLevelEnemy = defMonster._honorLevel;
				}
			}
		}
		else if (battleType == Battle.BattleType.Battle_Other_Open_Region)
		{
			DesignOtherWorldTile tOtherWorld = TableManager.Instance.getOtherWorldTile(_enemyPlayer._userId);

			if(tOtherWorld == null)
				return;

			for (int i=0 ; i<5 ; i++)
			{
				DesignMonster defMonster = null;

				if(i == 0)
				{
					defMonster = TableManager.Instance.GetMonster 
						(tOtherWorld._defenseMonsterList.Count > 0 ? tOtherWorld._defenseMonsterList[0] : 0);
				}
				else if(i == 1)
				{	
					defMonster = TableManager.Instance.GetMonster 
						(tOtherWorld._defenseMonsterList.Count > 1 ? tOtherWorld._defenseMonsterList[1] : 0);
				}
				else if(i == 2)
				{
					defMonster = TableManager.Instance.GetMonster 
						(tOtherWorld._defenseMonsterList.Count > 2 ? tOtherWorld._defenseMonsterList[2] : 0);
				}
				else if(i == 3)
				{
					defMonster = TableManager.Instance.GetMonster 
						(tOtherWorld._defenseMonsterList.Count > 3 ? tOtherWorld._defenseMonsterList[3] : 0);
				}
				else if(i == 4)
				{
					defMonster = TableManager.Instance.GetMonster 
						(tOtherWorld._defenseMonsterList.Count > 4 ? tOtherWorld._defenseMonsterList[4] : 0);
				}
					
				if (defMonster == null)
				{
					continue;
				}
				honorLevelEnemy = System.Math.Max(honorLevelEnemy, defMonster._honorLevel);
			}		
		}
		else if (battleType == Battle.BattleType.Battle_Other_Fortress)
		{
			// The fortress types read the design ids of the enemy's actual objects and keep the
			// highest honor level.
			foreach (BattleObject battleObject in _enemyPlayer._battleObjectList)
			{
				DesignMonster defMonster = TableManager.Instance.GetMonster(battleObject._data._designId);
				if (defMonster == null)
				{
					continue;
				}
				honorLevelEnemy = System.Math.Max(honorLevelEnemy, defMonster._honorLevel);
			}
		}
		else if (battleType == Battle.BattleType.Battle_Other_Fortress_Boss)
		{
			foreach (BattleObject battleObject in _enemyPlayer._battleObjectList)
			{
				DesignMonster defMonster = TableManager.Instance.GetMonster(battleObject._data._designId);
				if (defMonster == null)
				{
					continue;
				}
				honorLevelEnemy = System.Math.Max(honorLevelEnemy, defMonster._honorLevel);
			}
		}

		if (honorLevel < 1 || honorLevelEnemy < 1)
			return;
		// The base change comes from the honor table for this type, the result and both levels,
		// and it may be negative.
		_battleReward._getHonorPoint = TableManager.Instance.GetHonorPoint(battleType, win, honorLevel, honorLevelEnemy);


		// RANKING_HONORSHIELD is an honor level below which losses are limited.
		int maxHonorLevelByConfig = System.Convert.ToInt32( TableManager.Instance.GetGameConfig( "RANKING_HONORSHIELD" ) );

		DesignHonor tNextHonor = TableManager.Instance.GetDesignHonorByPoint( _curHonorPoint + _battleReward._getHonorPoint );
		// When a loss would leave the player below the shield level, the loss is capped at the
		// points held above that level's threshold. Example: with 1200 points, a threshold of 1000
		// and a change of -300, minus is 200, so the change becomes -200.
		if( tNextHonor._index < maxHonorLevelByConfig && _battleReward._getHonorPoint < 0 )
		{
			DesignHonor tShieldHonor = TableManager.Instance.GetDesignHonor( maxHonorLevelByConfig );
			int minus = System.Math.Max( 0 , _curHonorPoint - tShieldHonor._point );
			if( System.Math.Abs( _battleReward._getHonorPoint ) > minus )
			{
				_battleReward._getHonorPoint = -minus;
				tNextHonor = TableManager.Instance.GetDesignHonorByPoint( _curHonorPoint + _battleReward._getHonorPoint );
			}
		}

		// Floors the new total at 0 points. Example: with 50 points and a change of -80, the
		// change becomes -50.
		if( _curHonorPoint + _battleReward._getHonorPoint < 0 )
		{
			_battleReward._getHonorPoint = -( _curHonorPoint );
		}

		// Industry points are granted only when the new total reaches an honor level whose
		// threshold is above that of the level for _maxHonorPoint. In every other case 0 is
		// stored.
		int getIndustryPoint = 0;
		DesignHonor tMaxHonor = TableManager.Instance.GetDesignHonorByPoint( _maxHonorPoint );
		if( tMaxHonor != null && tNextHonor != null && tNextHonor._point > tMaxHonor._point )
		{
			getIndustryPoint = tNextHonor._getIndustryPoint;
		}
		_battleReward._getIndustryPoint = getIndustryPoint;
	}	

	/// <summary>
	/// Computes an Elo-style rank change into getRankPoint. Result 0 gives 0, result 1 gives a
	/// gain, and any other result gives a change scaled by the loss factor. The ranking table row
	/// is looked up with at least 1000 points.
	/// </summary>
	public static void getRankPoint(byte _result, int curRankPoint, int curEnemyRankPoint, ref int getRankPoint)
	{
		DesignRankingMode ranking = TableManager.Instance.getRankByPoint( System.Math.Max( 1000, curRankPoint ) );

		byte result = _result;
		// confidence is the expected chance of winning. Equal points give 0.5; an enemy 200 points
		// higher gives 1/(1+2), about 0.33.
		double diffRank = (curEnemyRankPoint - curRankPoint) / 200.0;
		double confidence = 1.0 / (1.0 + System.Math.Pow (2.0, diffRank));

		double K = 10000;
		switch (result)
		{
			case 0 :
			{
				getRankPoint = 0;
			}
			break;
			case 1 :
			{
				// K / (0.4 * curRankPoint) makes the step smaller as points grow. Example: 1000
				// against 1000 gives 25 * 0.5 * _winValue, so a _winValue of 2 gives 25.
				getRankPoint = (int)System.Math.Truncate(K / (0.4 * (double)(curRankPoint)) * (1.0 - confidence) * ranking._winValue);
			}
			break;
			default :
			{
				// Uses -confidence, so a positive _loseValue gives a negative change. Truncate
				// rounds toward zero, so -12.5 becomes -12.
				getRankPoint = (int)System.Math.Truncate(K / (0.4 * (double)(curRankPoint)) * (0.0 - confidence) * ranking._loseValue);
			}
			break;
		}
	}

	/// <summary>
	/// Sets the ticket reward from RANKING_WINTICKET when _win is 1 and from RANKING_LOSETICKET
	/// otherwise; negative config values become 0.
	/// </summary>
	public void getExpeditionTicket()
	{
		byte result = _win;
		switch (result)
		{
			case 1 :
			{
				_battleReward._getExpeditionTicket = System.Math.Max(0, System.Convert.ToInt32(TableManager.Instance.GetGameConfig("RANKING_WINTICKET")));
			}
			break;
			default :
			{
				_battleReward._getExpeditionTicket = System.Math.Max(0, System.Convert.ToInt32(TableManager.Instance.GetGameConfig("RANKING_LOSETICKET")));
			}
			break;
		}
	}

}
