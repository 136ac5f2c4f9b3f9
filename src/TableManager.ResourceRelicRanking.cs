/*
 * Answers game-rule queries over TableManager's in-memory design tables: seasons, adventurers,
 * dungeon resources and relics, fight seeds, honor points, prohibited words, rumors, ranking
 * rewards and shop entries. Most lookups read one private dictionary, report a miss through
 * NoData, and return null, or an empty collection for the item-index tables. Resource and relic
 * rewards come from a two-stage draw: an overload with turn and balance settings decides how many
 * items to draw, then the four-argument overload picks that many items by skill-adjusted weight.
 * Ranking helpers share getRankByPoint, which reads the ranking-mode table in its enumeration
 * order.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Xml.XPath;
using System.Collections.Generic;


public partial class TableManager
{
	/// <summary>
	/// Returns a new dictionary filled in ascending key order, so callers can change it without
	/// touching the cached table. A miss is reported and yields an empty dictionary rather than
	/// null.
	/// </summary>
	public Dictionary<int, DesignFacility> GetProductionFromItemIdToFacilityList(int itemId)
	{
		Dictionary<int, DesignFacility> values;
		
		if ( _dicDesignProductionFromItemIdToFacilityList.TryGetValue(itemId, out values) == false)
		{
			NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, itemId);
			values = new Dictionary<int, DesignFacility>();
		}
		
		return values.OrderBy(val => val.Key).ToDictionary(val => val.Key, val => val.Value);
	}


	public DesignScheduleSeason GetDesignSeason(byte season)
	{
		DesignScheduleSeason designSchedule = null;
		
		// On a miss, NoData is called and null is returned; callers must null-check.
		if ( _dicDesignScheduleSeason.TryGetValue(season, out designSchedule) == false)
		{
			NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, season);
		}			
		
		return designSchedule;
	}

	public DesignScheduleSeason GetDesignNextSeason(byte season)
	{
		// Wraps past the last season. With four seasons in the table, season 4 gives 5, which
		// exceeds the count, so season 1 is fetched. This relies on seasons being keyed from 1 up
		// to the table's count.
		byte seson = (byte)(season + 1);

		if(seson > _dicDesignScheduleSeason.Count)
		{
			seson = 1;
		}

		return GetDesignSeason(seson);
	}

	public DesignAdventurer GetAdventurer(int index)
	{
		DesignAdventurer designAdventurer = null;
		
		if ( _dicDesignAdventurer.TryGetValue(index, out designAdventurer) == false)
		{
			NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, index);
		}
		
		return designAdventurer;
	}
	
	public List<DesignAdventurer> GetAdventurerEachFacility(int facilityId)
	{
		// On a miss this returns null, not an empty list, unlike GetResource and GetRelic.
		List<DesignAdventurer> designAdventurerEachFacilityList = null;

		if ( _dicDesignAdventurerEachFacility.TryGetValue(facilityId, out designAdventurerEachFacilityList) == false)
		{
			NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, facilityId);
		}

		return designAdventurerEachFacilityList;
	}
	
	public DesignAttribute GetAttribute(int index)
	{
		DesignAttribute designAttribute = null;
		
		if ( _dicDesignAttribute.TryGetValue(index, out designAttribute) == false)
		{
			NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, index);
		}
		
		return designAttribute;
	}
	
	public DesignResourceType GetResourceType(int index)
	{
		DesignResourceType designResourceType = null;
		
		if ( _dicDesignResourceType.TryGetValue(index, out designResourceType) == false)
		{
			NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, index);
		}
		
		return designResourceType;
	}
	
	/// <summary>
	/// Same sorted-copy and empty-on-miss behaviour as GetProductionFromItemIdToFacilityList.
	/// </summary>
	public Dictionary<int, DesignDungeon> GetResourceTypeFromItemIdToDungeonList(int itemId)
	{
		Dictionary<int, DesignDungeon> values;
		
		if ( _dicDesignResourceTypeFromItemIdToDungeonList.TryGetValue(itemId, out values) == false)
		{
			NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, itemId);
			values = new Dictionary<int, DesignDungeon>();
		}
		
		return values.OrderBy(val => val.Key).ToDictionary(val => val.Key, val => val.Value);
	}
	
	/// <summary>
	/// Keeps only resource rows whose _stat requirement is at or below the given stat. An unknown
	/// type gives an empty list, so GetResourceBySeed can test Count instead of null.
	/// </summary>
	public List<DesignResource> GetResource(int index, int stat)
	{
		List<DesignResource> values = new List<DesignResource>();
		
		DesignResourceType designResourceType = GetResourceType(index);
		if ( designResourceType == null )
			return values;
		
		foreach( var val in designResourceType._resourceList ) {
			if ( stat >= val._stat ) {
				values.Add(val);
			}
		}
		
		return values;
	}

	/// <summary>
	/// Weighted draw with replacement: each of count draws picks one resource, so the same resource
	/// can appear several times. An empty candidate list or a count of 0 gives an empty result.
	/// </summary>
	public List<DesignResource> GetResourceBySeed(int index, int stat, int count, Character character)
	{
		
		List<DesignResource> values = new List<DesignResource>();
		List<DesignResource> resources = GetResource(index, stat);
		if( 1 > (resources.Count) )
		{
			return values;
		}
		
		int totalSeed = 0;
		foreach ( DesignResource value in resources) {
			DesignItem item = TableManager.Instance.GetDesignItem(value._itemId);
			
			int seed = value._seed;
			int addSeed = value._seed;
			// Each matching skill adds addSeed * (value - 1), truncated, always based on the
			// unmodified seed. A seed of 100 with two skills of value 1.5 becomes 100 + 50 + 50 =
			// 200, not a compounded 225.
			List<DesignSkillFunction> skills = Character.GetSkill(character, DesignSkill.eSkill.deploy_dungeon_item_condition_itemdetailtype, item._detailType);		
			
			foreach( DesignSkillFunction skill in skills ) {
				seed += (int)System.Math.Truncate(addSeed * (skill.getValue() - 1));
			}
			
			// totalSeed is the upper bound passed to Util.Next, so it must equal the sum of the
			// adjusted weights rebuilt in the draw loop below.
			totalSeed += seed;
		}
		
		for ( int i = 0; i < count; ++i ) {
			int random = Util.Next(totalSeed);
			
			// Weights are recomputed identically here and accumulated. With adjusted weights 150
			// and 50, a random value of 160 passes the first cumulative bound 150 and stops at
			// 200, choosing the second resource.
			int seedTemp = 0;
			foreach ( DesignResource value in resources) {
				DesignItem item = TableManager.Instance.GetDesignItem(value._itemId);
				
				int seed = value._seed;
				int addSeed = value._seed;
				List<DesignSkillFunction> skills = Character.GetSkill(character, DesignSkill.eSkill.deploy_dungeon_item_condition_itemdetailtype, item._detailType);	
				
				foreach( DesignSkillFunction skill in skills ) {
					seed += (int)System.Math.Truncate(addSeed * (skill.getValue() - 1));
				}
				
				seedTemp += seed;
				
				// The first resource whose cumulative weight exceeds the random value wins, so
				// list order decides ties at the bounds.
				if ( random < seedTemp ) {
					values.Add(value);
					break;
				}
			}		
		}
		
		return values;
	}
	
	/// <summary>
	/// Decides how many resources to draw, then delegates the actual picks to the four-argument
	/// overload. The penalty divides the success chance, and countLimit caps the result.
	/// </summary>
	public List<DesignResource> GetResourceBySeed(int index, int stat, int stat1, int stat2, int turn, Character character, int attribute, int grade, int userId, int countLimit, int penalty)
	{
		List<DesignResource> values = new List<DesignResource>();
		
		int balance = System.Int32.Parse(TableManager.Instance.GetGameConfig("RESOURCE_BALANCE"));
		int min = System.Int32.Parse(TableManager.Instance.GetGameConfig("RESOURCE_MIN"));
		
		// Every operand is int, so each division truncates before the result is stored as double.
		// With stat2 250, balance 100, min 10 and penalty 2: 250/100 = 2, plus 10 is 12, divided
		// by 2 gives 6. balance and penalty must be nonzero or the division throws.
		double balanceSeed = (stat2 / balance + min) / penalty;
		
		// Clamped to 0..100 because it is compared against Util.Next(101) as a percentage chance.
		balanceSeed = Math.Min(100, balanceSeed);
		balanceSeed = Math.Max(0, balanceSeed);
		
		int count = 0;
		// Each turn is one trial that succeeds when the chance is at least the random roll, so
		// count ranges from 0 to turn before bonuses.
		for ( int i = 0; i < turn; ++i ) {
			int random = Util.Next(101);
			if ( balanceSeed >= random ) {
				++count;
			}
		}
		
		int before = count;
		
		// Skill bonuses are taken from before, the pre-bonus count, so several skills add side by
		// side. Four successes with two skills of value 1.5 give 4 + 2 + 2 = 8.
		List<DesignSkillFunction> skills = Character.GetSkill(character, DesignSkill.eSkill.deploy_dungeon_count_condition_attribute, attribute);
						
		foreach( DesignSkillFunction skill in skills ) {
			count += (int)System.Math.Truncate(before * (skill.getValue() - 1));
		}
		
		count = character.CalcIndustryValue(count, DesignIndustry.FunctionType.Dungeon_Report, grade);
		
		// The order matters: the upper cap is applied after the industry adjustment, and the floor
		// of 0 keeps negative skill or industry results from reaching the draw loop.
		count = Math.Min(countLimit, count);
		count = Math.Max(0, count);
		
		values = GetResourceBySeed(index, stat, count, character);
		
		return values;
		
	}
	
	/// <summary>
	/// Same as the overload above but without a penalty divisor, and with a fixed cap of 10000
	/// draws in place of countLimit.
	/// </summary>
	public List<DesignResource> GetResourceBySeed(int index, int stat, int stat1, int stat2, int turn, Character character, int attribute, int grade, int userId)
	{
		List<DesignResource> values = new List<DesignResource>();
		
		int balance = System.Int32.Parse(TableManager.Instance.GetGameConfig("RESOURCE_BALANCE"));
		int min = System.Int32.Parse(TableManager.Instance.GetGameConfig("RESOURCE_MIN"));
		
		// Integer division truncates here too. stat2 250 with balance 100 and min 10 gives a
		// chance of 12.
		double balanceSeed = stat2 / balance + min;
		
		balanceSeed = Math.Min(100, balanceSeed);
		balanceSeed = Math.Max(0, balanceSeed);
		
		int count = 0;
		for ( int i = 0; i < turn; ++i ) {
			int random = Util.Next(101);
			if ( balanceSeed >= random ) {
				++count;
			}
		}
		
		int before = count;
		
		List<DesignSkillFunction> skills = Character.GetSkill(character, DesignSkill.eSkill.deploy_dungeon_count_condition_attribute, attribute);
						
		foreach( DesignSkillFunction skill in skills ) {
			count += (int)System.Math.Truncate(before * (skill.getValue() - 1));
		}
		
		count = character.CalcIndustryValue(count, DesignIndustry.FunctionType.Dungeon_Report, grade);
		
		count = Math.Min(10000, count);
		count = Math.Max(0, count);
		
		values = GetResourceBySeed(index, stat, count, character);
		
		return values;		
	}
	
	/// <summary>
	/// Relic counterpart of GetResourceType, returning null after NoData on a miss.
	/// </summary>
	public DesignRelicType GetRelicType(int index)
	{
		DesignRelicType designRelicType = null;
		
		if ( _dicDesignRelicType.TryGetValue(index, out designRelicType) == false)
		{
			NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, index);
		}
		
		return designRelicType;
	}
	
	public Dictionary<int, DesignDungeon> GetRelicTypeFromItemIdToDungeonList(int itemId)
	{
		Dictionary<int, DesignDungeon> values;
		
		if ( _dicDesignRelicTypeFromItemIdToDungeonList.TryGetValue(itemId, out values) == false)
		{
			NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, itemId);
			values = new Dictionary<int, DesignDungeon>();
		}
		
		return values.OrderBy(val => val.Key).ToDictionary(val => val.Key, val => val.Value);
	}
	
	/// <summary>
	/// Keeps relic rows whose _stat requirement is at or below the given stat. An unknown type
	/// gives an empty list.
	/// </summary>
	public List<DesignRelic> GetRelic(int index, int stat)
	{
		List<DesignRelic> values = new List<DesignRelic>();
		
		DesignRelicType designRelicType = GetRelicType(index);
		if ( designRelicType == null )
			return values;
		
		foreach( var val in designRelicType._relicList ) {
			if ( stat >= val._stat ) {
				values.Add(val);
			}
		}
		
		return values;     
	}
	
	/// <summary>
	/// Relic version of the weighted draw with replacement. Skill weight bonuses and the cumulative
	/// pick work exactly as in GetResourceBySeed, so the two copies must change together.
	/// </summary>
	public List<DesignRelic> GetRelicBySeed(int index, int stat, int count, Character character)
	{
		List<DesignRelic> values = new List<DesignRelic>();
		List<DesignRelic> Relics = GetRelic(index, stat);
		if( 1 > (Relics.Count) )
		{
			return values;
		}
			
		int totalSeed = 0;
		foreach ( DesignRelic value in Relics) {
			DesignItem item = TableManager.Instance.GetDesignItem(value._itemId);
			
			int seed = value._seed;
			int addSeed = value._seed;
			List<DesignSkillFunction> skills = Character.GetSkill(character, DesignSkill.eSkill.deploy_dungeon_item_condition_itemdetailtype, item._detailType);			
			
			foreach( DesignSkillFunction skill in skills ) {
				seed += (int)System.Math.Truncate(addSeed * (skill.getValue() - 1));
			}
			
			totalSeed += seed;
		}
		
		for ( int i = 0; i < count; ++i ) {
			int random = Util.Next(totalSeed);
			
			int seedTemp = 0;
			foreach ( DesignRelic value in Relics) {
				DesignItem item = TableManager.Instance.GetDesignItem(value._itemId);
				
				int seed = value._seed;
				int addSeed = value._seed;
				List<DesignSkillFunction> skills = Character.GetSkill(character, DesignSkill.eSkill.deploy_dungeon_item_condition_itemdetailtype, item._detailType);				
					
				foreach( DesignSkillFunction skill in skills ) {
					seed += (int)System.Math.Truncate(addSeed * (skill.getValue() - 1));
				}
				
				seedTemp += seed;
				
				if ( random < seedTemp ) {
					values.Add(value);
					break;
				}
			}		
		}
		
		return values;
	}
	
	/// <summary>
	/// Relic version of the penalised count overload, reading the RELIC_BALANCE and RELIC_MIN
	/// configs. The integer-division order is the same: (stat2 / balance + min) / penalty.
	/// </summary>
	public List<DesignRelic> GetRelicBySeed(int index, int stat, int stat1, int stat2, int turn, Character character, int attribute, int grade, int userId, int countLimit, int penalty)
	{
		List<DesignRelic> values = new List<DesignRelic>();
		
		int balance = System.Int32.Parse(TableManager.Instance.GetGameConfig("RELIC_BALANCE"));
		int min = System.Int32.Parse(TableManager.Instance.GetGameConfig("RELIC_MIN"));
		
		double balanceSeed = (stat2 / balance + min) / penalty;
		
		balanceSeed = Math.Min(100, balanceSeed);
		balanceSeed = Math.Max(0, balanceSeed);
		
		int count = 0;
		for ( int i = 0; i < turn; ++i ) {
			int random = Util.Next(101);
			if ( balanceSeed >= random ) {
				++count;
			}
		}
		
		int before = count;
		
		List<DesignSkillFunction> skills = Character.GetSkill(character, DesignSkill.eSkill.deploy_dungeon_count_condition_attribute, attribute);
						
		foreach( DesignSkillFunction skill in skills ) {
			count += (int)System.Math.Truncate(before * (skill.getValue() - 1));
		}
		
		count = character.CalcIndustryValue(count, DesignIndustry.FunctionType.Dungeon_Report, grade);
		
		count = Math.Min(countLimit, count);
		count = Math.Max(0, count);
		
		values = GetRelicBySeed(index, stat, count, character);
		
		return values;		
	}
	
	/// <summary>
	/// Relic version without a penalty, capped at 10000 draws.
	/// </summary>
	public List<DesignRelic> GetRelicBySeed(int index, int stat, int stat1, int stat2, int turn, Character character, int attribute, int grade, int userId)
	{
		List<DesignRelic> values = new List<DesignRelic>();
		
		int balance = System.Int32.Parse(TableManager.Instance.GetGameConfig("RELIC_BALANCE"));
		int min = System.Int32.Parse(TableManager.Instance.GetGameConfig("RELIC_MIN"));
		
		double balanceSeed = stat2 / balance + min;
		
		balanceSeed = Math.Min(100, balanceSeed);
		balanceSeed = Math.Max(0, balanceSeed);
		
		int count = 0;
		for ( int i = 0; i < turn; ++i ) {
			int random = Util.Next(101);
			if ( balanceSeed >= random ) {
				++count;
			}
		}
		
		int before = count;
		
		List<DesignSkillFunction> skills = Character.GetSkill(character, DesignSkill.eSkill.deploy_dungeon_count_condition_attribute, attribute);
						
		foreach( DesignSkillFunction skill in skills ) {
			count += (int)System.Math.Truncate(before * (skill.getValue() - 1));
		}
		
		count = character.CalcIndustryValue(count, DesignIndustry.FunctionType.Dungeon_Report, grade);
		
		count = Math.Min(10000, count);
		count = Math.Max(0, count);
		
		values = GetRelicBySeed(index, stat, count, character);
		
		return values;		
	}
	
	public DesignFightFunction GetDesignFightFunction(int index)
	{
		DesignFightFunction designFightFunction = null;
		
		if ( _dicDesignFightFunction.TryGetValue(index, out designFightFunction) == false)
		{
			NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, index);
		}
		
		return designFightFunction;
	}
	
	/// <summary>
	/// Returns 0 when the seed row is missing, the same value as a missing slot column, so callers
	/// cannot tell the two apart.
	/// </summary>
	public int GetFightRandomSeed(int index, byte slot)
	{
		int value = 0;
		DesignFightRandomSeed designFightRandomSeed = null;
		
		if ( _dicDesignFightRandomSeed.TryGetValue(index, out designFightRandomSeed) == false)
		{
			NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, index);
			return value;
		}
		
		// Only the last decimal digit of slot is used to choose one of ten columns. Slot 13
		// becomes 3 and reads _character4; slot 20 becomes 0 and reads _character1.
		slot = (byte)(slot % 10);
		
		if ( slot == 0 ) {
			value = designFightRandomSeed._character1;
		} else if ( slot == 1 ) {
			value = designFightRandomSeed._character2;
		} else if ( slot == 2 ) {
			value = designFightRandomSeed._character3;
		} else if ( slot == 3 ) {
			value = designFightRandomSeed._character4;
		} else if ( slot == 4 ) {
			value = designFightRandomSeed._character5;
		} else if ( slot == 5 ) {
			value = designFightRandomSeed._character6;
		} else if ( slot == 6 ) {
			value = designFightRandomSeed._character7;
		} else if ( slot == 7 ) {
			value = designFightRandomSeed._character8;
		} else if ( slot == 8 ) {
			value = designFightRandomSeed._character9;
		} else if ( slot == 9 ) {
			value = designFightRandomSeed._character10;
		}
		
		return value;
	}
	
	public int GetFightRandomSeedTotalCount() {
		return _dicDesignFightRandomSeed.Count;
	}
	
	/// <summary>
	/// gap is enemy level minus own level, so a stronger enemy gives a positive gap. Owner 10
	/// against enemy 13 gives 3.
	/// </summary>
	public int GetHonorPoint(Battle.BattleType type, bool isWin, int ownerLevel, int enemyLevel) {
		int gap = enemyLevel - ownerLevel;
		int point = 0;
		
		byte key = 0;
		
		// key selects the honor-point row type: 1 for a PVP win, 2 for a PVP loss, and 3 for a win
		// in any other listed battle type. Losses outside PVP, and unlisted types, leave key at 0
		// and earn nothing.
		if ( type == Battle.BattleType.Battle_PVP ) {
			
			if ( isWin ) {
				key = 1;
			} else {
				key = 2;
			}
		} else if ( type == Battle.BattleType.Battle_Catch_Monster ) {
			if ( isWin ) {
				key = 3;
			}
		} else if ( type == Battle.BattleType.Battle_Occupy_Dungeon ) {
			if ( isWin ) {
				key = 3;
			}
		} else if ( type == Battle.BattleType.Battle_Open_Region ) {
			if ( isWin ) {
				key = 3;
			}
		} else if ( type == Battle.BattleType.Battle_BossMonster_Klaudteron || type == Battle.BattleType.Battle_BossMonster_Ashwood ) {
			if ( isWin ) {
				key = 3;
			}
		} else if ( type == Battle.BattleType.Battle_Expedition ) {
			if ( isWin ) {
				key = 3;
			}
		} else if ( type == Battle.BattleType.Battle_DimensionTower ) {
			if ( isWin ) {
				key = 3;
			}
		} else if ( type == Battle.BattleType.Battle_DimensionCube ) {
			if ( isWin ) {
				key = 3;
			}
		} else if ( type == Battle.BattleType.Battle_CoercionCancelOccupyDungeon ) {
			if ( isWin ) {
				key = 3;
			}
		} else if ( type == Battle.BattleType.Battle_Other_Open_Region ) {
			if ( isWin ) {
				key = 3;
			}
		} else if ( type == Battle.BattleType.Battle_Other_Fortress ) {
			if ( isWin ) {
				key = 3;
			}
		} else if ( type == Battle.BattleType.Battle_Other_Fortress_Boss ) {
			if ( isWin ) {
				key = 3;
			}
		}
		 
		
		if ( key > 0 ) {		
			// The first row in dictionary enumeration order with a matching type and a gap inside
			// its inclusive min-max range decides the points. Overlapping ranges resolve to
			// whichever row comes first.
			foreach( var value in _dicDesignHonorPoint.Values ) {				
				if( key == value._type && value._pointGapMin <= gap && gap <= value._pointGapMax  ) {
					point = value._getPoint;
					break;
				}				
			}
		}
		
		return point;
	}
	
	/// <summary>
	/// Each table entry is used as a regular-expression pattern, not a plain word. A pattern that
	/// fails to parse is logged and skipped, so one bad entry does not stop the later checks.
	/// </summary>
	public bool CheckProhibitedWords(string check) 
	{
		foreach ( var val in _dicDesignProhibitedWords ) {
			try{
				if(System.Text.RegularExpressions.Regex.IsMatch(check, val, System.Text.RegularExpressions.RegexOptions.None))
				{
					return true;
				}
			}
			catch
			{
				Log.Normal("System.Text.RegularExpressions.Regex.IsMatch(check, pair, System.Text.RegularExpressions.RegexOptions.None)) type : "+val);
			}
		}
		  
		return false;
	}
	
	/// <summary>
	/// Unlike CheckProhibitedWords, this uses plain string replacement, so regex syntax in an entry
	/// is matched literally. Each hit becomes asterisks of the same length: a four-character entry
	/// becomes four asterisks.
	/// </summary>
	public string ChangeProhibitedWords(string check) 
	{
		foreach ( var val in _dicDesignProhibitedWords ) {
			string chat = string.Empty;
			for(int i = 0; i < val.Length; i++)
			{
				chat = string.Format("{0}*", chat);
			}
			
			check = check.Replace(val,chat);
		}
			
		return check;
	}
	
	/// <summary>
	/// Unlike the other lookups, a miss returns null without calling NoData.
	/// </summary>
	public DesignMailBox getDesignMailBox( int type )
	{
		DesignMailBox designMailBox = null;
		
		if( _dicDesignMailBox.TryGetValue( type, out designMailBox ) == false )
		{
			return null;
		}
		
		return designMailBox;
	}
	
	
	public DesignRumorSchedule getRumorSchedule( byte day )
	{
		DesignRumorSchedule designRumorSchedule = null;
		
		if ( _dicDesignRumorSchedule.TryGetValue( day, out designRumorSchedule ) == false )
		{
			NoData( System.Reflection.MethodBase.GetCurrentMethod().Name, day );
		}
		
		return designRumorSchedule;
	}
	
	public DesignRumor getRumor( int idx )
	{
		DesignRumor designRumor = null;
		
		if ( _dicDesignRumor.TryGetValue( idx, out designRumor ) == false )
		{
			NoData( System.Reflection.MethodBase.GetCurrentMethod().Name, idx );
		}
		
		return designRumor;
	}
	
	/// <summary>
	/// Builds the rumors of one type that apply to a world. Ids missing from the rumor table are
	/// skipped.
	/// </summary>
	public List<DesignRumor> getRumor( DesignRumor.eType type, DesignRumorSchedule rumorSchedule, DesignWorld designWorld )
	{
		List<DesignRumor> value = new List<DesignRumor>();
		
		foreach( int rumorId in rumorSchedule._rumorList )
		{
			DesignRumor designRumor = TableManager.Instance.getRumor( rumorId );
			
			if( designRumor == null )
			{
				continue;
			}
			
			if( designRumor._type != (int)type )
			{
				continue;
			}
			
			
			bool condition = false;
			
			// Condition 1 matches the world's _type and condition 2 matches its _index against the
			// target list. Any other condition value leaves condition false, so that rumor is
			// never returned.
			if ( designRumor._condition == 1 )
			{
				foreach ( var val in designRumor._conditionTargetList )
				{
					if ( val == designWorld._type ) {
						condition = true;
					}
				}
			} else if ( designRumor._condition == 2 )
			{
				foreach ( var val in designRumor._conditionTargetList )
				{
					if ( val == designWorld._index ) {
						condition = true;
					}
				}	
			}
			
			
			if( !condition )
			{
				continue;
			}
			
			value.Add( designRumor );
		}
		
		return value;
	}
	
	public List<DesignRankingMode> getRankingModeList() {
		return _dicDesignRankingMode.Values.ToList();
	}
	
	public DesignRankingMode getRankingMode( byte idx )
	{
		DesignRankingMode designRankingMode = null;
		
		if ( _dicDesignRankingMode.TryGetValue( idx, out designRankingMode ) == false )
		{
			NoData( System.Reflection.MethodBase.GetCurrentMethod().Name, idx );
		}
		
		return designRankingMode;	
	}
	
	/// <summary>
	/// Compares b to a, giving descending order of _rewardCondition.
	/// </summary>
	private int gradeSort(DesignRankingReward a, DesignRankingReward b)
	{
		int result = 0;
		result = b._rewardCondition.CompareTo(a._rewardCondition);
		return result;
	}
	
	/// <summary>
	/// Filters rewards by type in dictionary order. Only the two grade types are then sorted, with
	/// the highest _rewardCondition first.
	/// </summary>
	public List<DesignRankingReward> getRankReward( DesignRankingReward.eType type )
	{
		List<DesignRankingReward> value = new List<DesignRankingReward>();
		
		foreach( var val in _dicDesignRankingReward.Values ) {
			if( val._type ==  (byte)(int)type ) {
				value.Add(val);
			}
		}
		
		if( type == DesignRankingReward.eType.weeklyGrade || type == DesignRankingReward.eType.dailyGrade ) {
			value.Sort( gradeSort );
		}
		
		
		return value;	
	}
	
	/// <summary>
	/// Maps the point total to a rank, then returns the weekly grade reward whose _rewardCondition
	/// equals that rank, or null if none does.
	/// </summary>
	public DesignRankingReward getWeeklyGradeReward( int rankPoint )
	{
		List<DesignRankingReward> rewards = getRankReward(DesignRankingReward.eType.weeklyGrade);
		
		DesignRankingReward value = null;

		DesignRankingMode mode = getRankByPoint(rankPoint);
		
		foreach( DesignRankingReward val in rewards ) {
			
			if( mode._rank == val._rewardCondition ) {
				value = val;
				break;
			}
		}
		
		return  value;
	}
	
	/// <summary>
	/// Checks absolute-rank rewards (_rewardType 1) first, then falls back to percentile rewards
	/// (_rewardType 2). Rank 30 out of 200 gives a rate of 15, so a type-2 row whose condition is
	/// 15 or more can match.
	/// </summary>
	public DesignRankingReward getWeeklyRankReward( int rank, int rankTotalCount )
	{
		List<DesignRankingReward> rewards = getRankReward(DesignRankingReward.eType.weeklyRank);
		
		DesignRankingReward value = null;
		
		decimal rankRate = 0m;
		// A rank of 0 or below means unranked. It skips the absolute check and is treated as the
		// 100th percentile. With a positive rank, rankTotalCount must be nonzero or the decimal
		// division throws.
		if( rank > 0 ) {
			rankRate = ((decimal)rank / (decimal)rankTotalCount ) * 100m;			
		} else {
			rankRate = 100m;
		}
		if( rank > 0 ) {
			foreach( DesignRankingReward val in rewards ) {			
				// The first matching row in list order wins, so the table order of rows decides
				// which threshold applies.
				if ( rank <= val._rewardCondition && val._rewardType == 1 ) {
					value = val;
					break;
				}
			}
		}
		
		if( value == null ) {
			foreach( DesignRankingReward val in rewards ) {			
				if ( rankRate <= val._rewardCondition && val._rewardType == 2 ) {
					value = val;
					break;
				}
			}			
		}

		return  value;
	}
	
	public DesignRankingReward getWeeklyPlayReward( int playCount )
	{
		List<DesignRankingReward> rewards = getRankReward(DesignRankingReward.eType.weeklyPlay);
		
		DesignRankingReward value = null;
		
		// First throws if no weekly play reward exists.
		value = rewards.First();
		return  value;
	}
	
	public DesignRankingReward getDailyGradeReward( int rankPoint )
	{
		List<DesignRankingReward> rewards = getRankReward(DesignRankingReward.eType.dailyGrade);
		
		DesignRankingReward value = null;
		DesignRankingMode mode = getRankByPoint(rankPoint);
		
		foreach( DesignRankingReward val in rewards ) {
			
			if( mode._rank == val._rewardCondition ) {
				value = val;
				break;
			}
		}
		
		return  value;
	}		
	
	public Dictionary<int, DesignRankingReward> getRankRewardFromItemIdToRankingRewardList(int itemId)
	{
		Dictionary<int, DesignRankingReward> value;
		
		if ( _dicDesignRankingRewardFromItemIdToRankingRewardList.TryGetValue(itemId, out value) == false)
		{
			NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, itemId);
			value = new Dictionary<int, DesignRankingReward>();
		}
		
		return value.OrderBy(val => val.Key).ToDictionary(val => val.Key, val => val.Value);
	}
	
	/// <summary>
	/// Assumes the modes enumerate in ascending _rankAccumulatePoint and returns the last mode
	/// whose threshold is at or below point. With thresholds 0, 100 and 300, a point of 150 gives
	/// the 100 mode. A point below every threshold falls back to the first mode.
	/// </summary>
	public DesignRankingMode getRankByPoint(int point) 
	{
		DesignRankingMode value = null;
		
		foreach( DesignRankingMode mode in _dicDesignRankingMode.Values ) {
			if( point < mode._rankAccumulatePoint ) {
				break;
			}
			
			value = mode;
		}
		
		if(value == null)
		{
			value = _dicDesignRankingMode.Values.First();
		}
		
		return value;
	}			
	
	/// <summary>
	/// Returns the first mode whose threshold exceeds point, which is the next rank up. It returns
	/// null when point already reaches the top threshold.
	/// </summary>
	public DesignRankingMode getAfterRankByPoint(int point) 
	{
		DesignRankingMode value = null;
		
		foreach( DesignRankingMode mode in _dicDesignRankingMode.Values ) {
			if( point < mode._rankAccumulatePoint ) {
				value = mode;
				break;
			}
		}
		
		return value;
	}
	
	/// <summary>
	/// getPoint and degradeLoseCount are updated in place. The method returns true once a second
	/// consecutive loss happens while sitting exactly on a rank's threshold above rank 1.
	/// </summary>
	public bool checkDegrade( int totalPoint, ref int getPoint, ref byte degradeLoseCount )
	{
		bool destroy = false;
		
		DesignRankingMode mode = getRankByPoint(totalPoint);
		
		if( mode._rankAccumulatePoint == totalPoint && mode._rank > 1 ) {
			//강등
			degradeLoseCount = (byte)(degradeLoseCount + 1);
			// On the second loss the counter is reset and true is returned. On the first loss
			// getPoint is zeroed, so the player stays on the threshold.
			if( degradeLoseCount >= 2 ) {
				destroy = true;
				degradeLoseCount = 0;

			} else {
				getPoint = 0;				
			}
		} else {
			// Leaving the threshold clears the loss streak.
			degradeLoseCount = 0;
			
			//강등 랭크부터 올라간 상황에서 승급자리까지 내려오려면
			if( (totalPoint + getPoint) < mode._rankAccumulatePoint )
			{
				// Limits the loss so the total stops at the threshold. A total of 120 with
				// threshold 100 and getPoint -50 would reach 70, so getPoint becomes -20.
				getPoint = -(totalPoint - mode._rankAccumulatePoint);
			}
		}
		
		
		return destroy;
	}
	
	
	public DesignShop getShop( int id )
	{
		DesignShop value = null;
		
		if ( _dicDesignShop.TryGetValue(id, out value) == false)
		{
			NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, id);
		}
		
		return value;
	}
	
	public Dictionary<int, DesignShop> getShopFromItemIdToShopList(int itemId)
	{
		Dictionary<int, DesignShop> value;
		
		if ( _dicDesignShopFromItemIdToShopList.TryGetValue(itemId, out value) == false)
		{
			NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, itemId);
			value = new Dictionary<int, DesignShop>();
		}
		
		// Returns a sorted copy, empty on a miss.
		return value.OrderBy(val => val.Key).ToDictionary(val => val.Key, val => val.Value);
	}
	
	/// <summary>
	/// Compares the purchase id with the product id field for that store. An unknown market type or
	/// no match returns null.
	/// </summary>
	public DesignShop getShopFromShopIAP(DesignShopIAP iap)
	{
		DesignShop value = null;
		
		foreach( var val in _dicDesignShop.Values ) {
			
			if( iap._type == DesignShopIAP.eMarketType.Google ) {
				if( iap._id == val._androidProductId ) {
					value = val;
					break;
				}
			} else if( iap._type == DesignShopIAP.eMarketType.Apple ) {
				if( iap._id == val._iosProductId ) {
					value = val;
					break;
				}
			} else if( iap._type == DesignShopIAP.eMarketType.OneStore ) {
				if( iap._id == val._oneStoreProductId ) {
					value = val;
					break;
				}
			}
		}
		
		return value;
	}	
	
	public List<DesignShop> getShopListCategory( DesignShop.Category category )
	{
		List<DesignShop> values = new List<DesignShop>();
		
		foreach( KeyValuePair<int, DesignShop> pair in _dicDesignShop )
		{
			if( pair.Value._category != category ) {
				continue;
			}
			
			// Start and end times are compared with UTC plus nine hours, so table times are read
			// in that offset. Both bounds are inclusive.
			if( pair.Value._startTime > System.DateTime.UtcNow.AddHours(9) ||
					pair.Value._endTime < System.DateTime.UtcNow.AddHours(9) ) {
				continue;
			}
			
			values.Add(pair.Value);
		}
		
		return values;
	}
	
	public int getShopListCategoryCount( DesignShop.Category category ) 
	{
		// Applies the same category and time-window filter as getShopListCategory, so the count
		// reflects only shop entries active at the moment of the call.
		List<DesignShop> list = getShopListCategory(category);
		
		return list.Count;
	}		
}
