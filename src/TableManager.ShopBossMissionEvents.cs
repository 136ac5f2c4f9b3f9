/*
 * Read-only lookups over TableManager's design-data dictionaries: shop and IAP rows, bosses,
 * stores, tutorials and scenarios, missions, skills and enchants, essences, achievements,
 * dimensions, unions, login and monthly events, cubes, world camps, monster events and ranking
 * matching. Most single-row getters try the dictionary, report a miss to NoData with the calling
 * method's name and the key, and then return null, so callers must check for null. Several getters
 * hand back the live dictionaries the tables are held in, so anything a caller changes is seen by
 * every other lookup. The boss, essence, cube and monster-event pickers make weighted random draws
 * through Util.Next: seeds are added up in order until the running total passes the drawn value.
 */
using System.Collections.Generic;
using System.Linq;


public partial class TableManager
{
	///////////////////////////////////////////////////////////////
	//-- ShopIAP

	public DesignShopIAP getShopIAP(int id)
	{
		// Standard lookup shape used throughout: TryGetValue, then on a miss pass the current
		// method name and the id to NoData and return the null left in the out variable.
		DesignShopIAP designShopIAP = null;
		if(!_dicDesignShopIAP.TryGetValue(id, out designShopIAP))
		{
			this.NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, id);
		}
		return designShopIAP;
	}

	public DesignShopIAP getShopIAP(DesignShopIAP.eMarketType type, string productName)
	{
		// Linear scan over every IAP row. The first row whose market type and product string both
		// match is returned. When nothing matches the result is null and, unlike the id overload,
		// nothing is reported to NoData.
		DesignShopIAP designShopIAP = null;
		foreach(DesignShopIAP DesignShopIAP in this._dicDesignShopIAP.Values)
		{
			if(DesignShopIAP._type == type && DesignShopIAP._productValue.Equals(productName))
			{
				designShopIAP = DesignShopIAP;
				break;
			}
		}
		return designShopIAP;
	}

	///////////////////////////////////////////////////////////////
	//-- Shop

	public Dictionary<int, DesignShop> getDesignShopDictionary()
	{
		// Returns the stored table itself, not a copy, so a caller that adds or removes entries
		// changes the data every other shop lookup reads.
		return _dicDesignShop;
	}

	public Dictionary<int, DesignShopIAP> getDesignShopIAPDictionary()
	{
		return _dicDesignShopIAP;
	}

	//-- 국가
	public Dictionary<int, DesignNation> getNationList()
	{
		// Same live-table sharing as the shop getters: the nation map is returned as stored.
		return this._dicDesignNation;
	}
	public DesignNation getNation(int id)
	{
		DesignNation nation = null;
		if(!this._dicDesignNation.TryGetValue(id, out nation))
		{
			this.NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, id);
		}
		return nation;
	}

	///////////////////////////////////////////////////////////////////
	//-- BossMonster

	public DesignBossMonster getBossMonster(int id)
	{
		DesignBossMonster bossMonster = null;
		if(!this._dicDesignBossMonster.TryGetValue(id, out bossMonster))
		{
			this.NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, id);
		}
		return bossMonster;
	}

	//-- 아이템 ID로 보스 몬스터 리스트 가져오기
	public Dictionary<int, DesignBossMonster> getBossMonsterFromItemIdToBossList(int itemId)
	{
		Dictionary<int, DesignBossMonster> bossList;
		// A miss is reported to NoData and then replaced by an empty dictionary, so this method
		// never returns null to the caller.
		if(!this._dicDesignBossMonsterFromItemIdToBossList.TryGetValue(itemId, out bossList))
		{
			this.NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, itemId);
			bossList = new Dictionary<int, DesignBossMonster>();
		}
		// OrderBy and ToDictionary build a new dictionary, inserting entries in ascending boss-id
		// order; editing the result leaves the item-to-boss index untouched.
		return bossList.OrderBy(val => val.Key).ToDictionary(val => val.Key, val => val.Value);
	}

	public DesignBossMonsterFightMoney getBossMonsterFightMoney(int count)
	{
		// Counts outside the table clamp to its ends. Example: if the first row has count 1 and
		// the last has count 10, a request for 0 returns the first row, 15 returns the last, and 5
		// falls through to an exact lookup.
		if(this._firstDesignBossMonsterFightMoney._count >= count) return this._firstDesignBossMonsterFightMoney;
		else if(this._lastDesignBossMonsterFightMoney._count <= count) return this._lastDesignBossMonsterFightMoney;

		DesignBossMonsterFightMoney bossMonsterFightMoney = null;
		// Between the two ends the count must exist as an exact key; a gap in the table numbering
		// gives null after a NoData report.
		if(!this._dicDesignBossMonsterFightMoney.TryGetValue(count, out bossMonsterFightMoney))
		{
			this.NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, count);
		}
		return bossMonsterFightMoney;
	}

	public List<DesignBossReward> getBossMonsterReward(int id, int count)
	{
		List <DesignBossReward> rewardList = new List<DesignBossReward>();

		// An unknown boss id yields an empty list rather than null, so callers can always iterate
		// the result.
		DesignBossMonster bossMonster = this.getBossMonster(id);
		
		if(bossMonster == null)
		{
			return rewardList;
		}

		int sumSeed = 0;
		List<DesignSkillFunction> skillFunctionList = new List<DesignSkillFunction>();

		int seed = 0;

		// First pass totals the reward seeds so the draw range covers every reward of this boss.
		foreach(KeyValuePair<int, DesignBossReward> it in bossMonster._rewardItemList)
		{
			seed = it.Value._seed;
			sumSeed += seed;
		}
		// Each of the count draws is independent, so the same reward can appear several times, and
		// a count of zero or less returns the empty list. Example: seeds 10, 30 and 60 give
		// sumSeed 100; a draw of 35 passes the running total 10, then stops at the second reward
		// because 35 < 40.
		for(int i = 0; i < count; i++)
		{
			int randomValue = Util.Next(sumSeed);
			int currentValue = 0;
			foreach(KeyValuePair<int, DesignBossReward> it in bossMonster._rewardItemList)
			{
				seed = it.Value._seed;
				currentValue += seed;
				if(randomValue < currentValue)
				{
					rewardList.Add(it.Value);
					break;
				}
			}
		}
		return rewardList;
	}

	///////////////////////////////////////////////////////////////////////
	//-- GeneralStroe
	public DesignGeneralStore getDesignGeneralStore(int id)
	{
		DesignGeneralStore designGeneralStore = null;
		if(!this._dicDesignGeneralStore.TryGetValue(id, out designGeneralStore))
		{
			this.NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, id);
		}
		return designGeneralStore;
	}

	public Dictionary<int, DesignGeneralStore> getDictionaryDesignGeneralStore()
	{
		return this._dicDesignGeneralStore;
	}
	///////////////////////////////////////////////////////////////////////
	//-- Monster
	public Dictionary<int, DesignMonster> getDictionaryDesignMonster()
	{
		return this._dicDesignMonster;
	}
	//////////////////////////////////////////////////////////////////////
	//-- DungeonEvent
	//-- 던전 상태로 이벤트 테이블 가져오기
	public List<DesignDungeonEvent> getDungeonEventList(DesignDungeonState dungeonState)
	{
		List<DesignDungeonEvent> list = new List<DesignDungeonEvent>();
		// Filters every event row by comparing the state's _index with the event's _dungeonState;
		// the result is a new list, empty when nothing matches.
		foreach(DesignDungeonEvent designDungeonEvent in this._dicDesignDungeonEvent.Values)
		{
			if(dungeonState._index == designDungeonEvent._dungeonState)
			{
				list.Add(designDungeonEvent);
			}
		}
		return list;
	}

	/// 현재 랭킹포인트, 이전 시즌수, 마지막으로 플레이한 시즌, 현재 시즌수
	public int getRankResetPoint(int curPoint, int prevTotalCount, int lastPlaySeason, int curSeason) 
	{
		int resetPoint = 0;
		// getRankByPoint supplies the ranking row for the current point; its thresholds and reset
		// values drive both branches below.
		DesignRankingMode data = this.getRankByPoint(curPoint);

		// Players whose previous game count reaches the row's _rankNoPlayGameCount get
		// _rankResetPoint; the others get _rankNoPlayerResetPoint, still floored at 1000.
		if(prevTotalCount >= data._rankNoPlayGameCount) 
		{
			// 이전 시즌에 비해 많이 놨어도 1000은 보장..
			resetPoint = System.Math.Max(1000, data._rankResetPoint);
		}
		else
		{
			resetPoint = System.Math.Max(1000, data._rankNoPlayerResetPoint);
		}

		// Extra decay applies only when both season numbers are positive; a gap of exactly one
		// season is the ordinary reset already computed above.
		if(curSeason > 0 && lastPlaySeason > 0)
		{
			int periodSeason = curSeason - lastPlaySeason;
			if(periodSeason > 1)
			{
				// Each season skipped beyond the first re-reads the row for the already reduced
				// point and applies its no-play reset again, floored at 1000. Example:
				// lastPlaySeason 2 and curSeason 5 give periodSeason 3, so the loop runs for i = 1
				// and 2, adding two decays after the first reset.
				for(int i = 1; i < periodSeason; i++)
				{
					data = this.getRankByPoint(resetPoint);
					resetPoint = System.Math.Max(1000, data._rankNoPlayerResetPoint);
				}
			}
		}
		return resetPoint;
	}

	public DesignIndustry getIndustry(int id)
	{
		DesignIndustry designIndustry = null;
		if(!this._dicDesignIndustry.TryGetValue(id, out designIndustry))
		{
			this.NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, id);
		}
		return designIndustry;
	}

	public DesignIndustryPromotion getIndustryPromotion(int type)
	{
		DesignIndustryPromotion designIndustryPromotion = null;
		if(!this._dicDesignIndustryPromotion.TryGetValue(type, out designIndustryPromotion))
		{
			this.NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, type);
		}
		return designIndustryPromotion;
	}

	public Dictionary<int, int> getIndustryPromotion(int type, int level)
	{
		DesignIndustryPromotion designIndustryPromotion = null;
		// Unlike the single-argument overload, this one returns null at once after NoData, because
		// the level lookup below needs the row.
		if(!this._dicDesignIndustryPromotion.TryGetValue(type, out designIndustryPromotion))
		{
			this.NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, type);
			return null;
		}
		if(!designIndustryPromotion._promotionItemList.ContainsKey(level)) return null; //잠겨있는 단계는 null로 리턴
		return designIndustryPromotion._promotionItemList[level];
	}

	/////////////////////////////////////////////////////////////////
	//-- SkillEffect

	public Dictionary<int, DesignSkillEffect> getSkillEffectList()
	{
		return _dicDesignSkillEffect;
	}

	public DesignSkillEffect getSkillEffect(int skillEffectID)
	{
		DesignSkillEffect designSkillEffect = null;
		if(!this._dicDesignSkillEffect.TryGetValue(skillEffectID, out designSkillEffect))
		{
			this.NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, skillEffectID);
		}
		return designSkillEffect;
	}
	/////////////////////////////////////////////////////////////////
	//-- Tutorial
	public Dictionary<int, DesignTutorial> getTutorial(int group)
	{
		Dictionary<int, DesignTutorial> stepList = null;
		// Returns the live step map of the group, or null after a NoData report when the group is
		// unknown.
		if(!this._dicDesignTutorial.TryGetValue(group, out stepList))
		{
			this.NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, group);
		}
		return stepList;
	}
	///////////////////////////////////////////////////////////////////
	//-- 튜토리얼 그룹의 마지막 스텝 가져오기
	public DesignTutorial getTutorialLastStep(int group)
	{
		Dictionary<int, DesignTutorial> TutorialTableDic = null;
		if(!this._dicDesignTutorial.TryGetValue(group, out TutorialTableDic))
		{
			this.NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, group);
		}
		
		if(TutorialTableDic == null) return null;
		
		DesignTutorial tutorialTable;
		// Assumes a group's steps are keyed 1 through N, so the step count is also the key of the
		// last step; with steps 1–4 the lookup uses key 4. A gap in the numbering misses and gives
		// null after NoData.
		if(!TutorialTableDic.TryGetValue(TutorialTableDic.Count, out tutorialTable))
		{
			this.NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, group.ToString() + " Step : " + TutorialTableDic.Count.ToString());
		}
		
		return tutorialTable;
	}

	// 가이드
	public DesignGuide getGuide(int id)
	{
		DesignGuide result = null;

		if(!_dicDesignGuide.TryGetValue(id, out result))
		{
			this.NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, id);
		}

		return result;
	}
	/////////////////////////////////////////////////////////////////
	//-- 미션

	public DesignMissionGroup GetMissionGroup(int missionGroupID)
	{
		DesignMissionGroup missionGroup;
		if(!this._dicDesignMissionGroup.TryGetValue(missionGroupID, out missionGroup))
		{
			this.NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, missionGroupID);
		}
		return missionGroup;
	}

	public Dictionary<int, DesignMissionGroup> GetMissionGroupList()
	{
		return _dicDesignMissionGroup;
	}

	public DesignMission GetMission(int missionID)
	{
		DesignMission mission;
		if(!this._dicDesignMission.TryGetValue(missionID, out mission))
		{
			this.NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, missionID);
		}
		return mission;
	}
	/////////////////////////////////////////////////////////////////
	//-- Scenario
	public Dictionary<int, DesignScenario> getScenario(int group)
	{
		Dictionary<int, DesignScenario> stepList = null;
		if(!this._dicDesignScenario.TryGetValue(group, out stepList))
		{
			this.NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, group);
		}
		return stepList;
	}
	///////////////////////////////////////////////////////////////////
	//-- 시나리오 그룹의 마지막 스텝 가져오기
	public DesignScenario getScenarioLastStep(int group)
	{
		Dictionary<int, DesignScenario> ScenarioTableDic = null;
		if(!this._dicDesignScenario.TryGetValue(group, out ScenarioTableDic))
		{
			this.NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, group);
		}
		
		if(ScenarioTableDic == null) return null;
		
		DesignScenario ScenarioTable;
		// Same count-as-last-key rule as the tutorial version: the last scenario step must be
		// keyed by the number of steps in the group.
		if(!ScenarioTableDic.TryGetValue(ScenarioTableDic.Count, out ScenarioTable))
		{
			this.NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, group.ToString() + " Step : " + ScenarioTableDic.Count.ToString());
		}
		
		return ScenarioTable;
	}

	/// 시나리오 테이블에서 월드아이디에 해당하는 시나리오 그룹 리스트 리턴
	public List<int> getScenarioListFromWorldID(int worldNumber, int worldID)
	{
		// 0, 1은 아무 시나리오도 없다. 당장 대화를 시작할 때 1이 들어올 수 있으니 빠져나가게.
		if(worldID <= 1) return null;

		List<int> scenarioList = null;

		// World number 0 reads the main-world scenario map and any other number reads the
		// other-world map; a missing world id returns null without a NoData report.
		if(worldNumber ==0)
		{
			if(!this._dicDesignScenarioWorld.TryGetValue(worldID, out scenarioList))
			{
				return null;
			}
		}
		else
		{
			if(!this._dicDesignScenarioOtherWorld.TryGetValue(worldID, out scenarioList))
			{
				return null;
			}
		}
		
		return scenarioList;
	}
	
	/////////////////////////////////////////////////////////////////////
	//-- 스킬 - 현재 스킬 - 한개
	public DesignSkill GetSkill(int skillId, int skillLevel)
	{
		DesignSkill rst = null;

		Dictionary<byte, DesignSkill> level2designSkill = null;
		// Two-level lookup: skill id first, then the level cast to byte to match the inner keys.
		// Either miss leaves rst null, and unlike most getters here nothing is sent to NoData.
		if(!this._dicDesignSkill.TryGetValue(skillId, out level2designSkill))
		{
		}
		else if(!level2designSkill.TryGetValue((byte)skillLevel, out rst))
		{
		}

		return rst;
	}

	public DesignSkill GetLevel1Skill(int skillId)
	{
		DesignSkill rst = null;

		Dictionary<byte, DesignSkill> level2designSkill = null;
		// Same two-level lookup as GetSkill with the level fixed at 1, giving the base row of a
		// skill.
		if(!this._dicDesignSkill.TryGetValue(skillId, out level2designSkill))
		{
		}
		else if(!level2designSkill.TryGetValue((byte)1, out rst))
		{
		}

		return rst;
	}
	/////////////////////////////////////////////////////////////////
	//-- 캐릭터 강화

	public DesignCharacterEnchant GetCharacterEnchant(int characterId, int enchantLevel)
	{
		DesignCharacterEnchant rst = null;

		Dictionary<byte, DesignCharacterEnchant> enchantLevel2designEnchant = null;
		// Enchant rows are keyed by character id, then by enchant level as a byte; a miss at
		// either level returns null silently.
		if(!this._dicDesignCharacterEnchant.TryGetValue(characterId, out enchantLevel2designEnchant))
		{
		}
		else if(!enchantLevel2designEnchant.TryGetValue((byte)enchantLevel, out rst))
		{
		}

		return rst;
	}

	/////////////////////////////////////////////////////////////////
	//-- 몬스터 강화
	public DesignMonsterEnchant GetMonsterEnchant(int monsterId, int enchantLevel)
	{
		DesignMonsterEnchant rst = null;

		Dictionary<byte, DesignMonsterEnchant> enchantLevel2designEnchant = null;
		// The monster row is needed first because the enchant table is keyed by its _rewardMonster
		// value rather than its own id; monsters sharing that value share enchant rows.
		DesignMonster designMonster = this.GetMonster(monsterId);

		if(designMonster == null )
		{
			return rst;
		}
		if(!this._dicDesignMonsterEnchant.TryGetValue(designMonster._rewardMonster, out enchantLevel2designEnchant))
		{
		}
		else if(!enchantLevel2designEnchant.TryGetValue((byte)enchantLevel, out rst))
		{
		}

		return rst;
	}

	/////////////////////////////////////////////////////////////////
	//-- 명예-정수생산
	public DesignEssenceProduction getEssenceProduction(int index)
	{
		DesignEssenceProduction description = null;
		if(!this._dicDesignEssenceProduction.TryGetValue(index, out description))
		{
			this.NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, index);
		}
		return description;
	}
	public DesignEssenceProduction getEssenceproductionByType(int type)
	{
		DesignEssenceProduction description = null;
		// Scans in dictionary enumeration order and returns the first row whose _type equals the
		// requested type.
		foreach(KeyValuePair<int, DesignEssenceProduction> it in this._dicDesignEssenceProduction)
		{
			description = it.Value;
			if(type == it.Value._type)
			{
				return it.Value;
			}
		}
		return description;
	}
	public DesignEssenceProduction getEssenceProduction(int honorId, ref Character deployChar)
	{
		// Weighted pick of one essence row among the rows whose honor range contains honorId and
		// whose _needSearch the character's search stat meets.
		int search = deployChar.getSearch();
		DesignEssenceProduction description = null;
		double skillEffectValue = 0f;
		List<DesignSkillFunction> skillFunctionList = null;

		Dictionary<int, double> dicSkillValue = new Dictionary<int, double>();

		int seed = 0;
		int sumSeed = 0;

		List<DesignEssenceProduction> DesignEssenceProductionOutList = new List<DesignEssenceProduction>();
		foreach(KeyValuePair<int, DesignEssenceProduction> it in this._dicDesignEssenceProduction)
		{
			// 명예 점수가 다르면 
			if(honorId < it.Value._needHonor || honorId > it.Value._maxHonor || search < it.Value._needSearch)
			{
				continue;
			}

			// 이미 도감에 나온 정수
			if(!dicSkillValue.ContainsKey(it.Value._type))
			{
				skillEffectValue = 0f;
				skillFunctionList = Character.GetSkill(deployChar, DesignSkill.eSkill.stat_search, it.Value._type);
				foreach(DesignSkillFunction designSkillFunction in skillFunctionList)
				{
					// Each skill function adds its value minus 1, so multipliers of 1.2 and 1.1
					// add up to a bonus of 0.3.
					skillEffectValue	+= (designSkillFunction.getValue() - 1f);
				}
				dicSkillValue.Add(it.Value._type, skillEffectValue);
			}
			else
			{
				skillEffectValue = 0f;
				dicSkillValue.TryGetValue(it.Value._type, out skillEffectValue);
			}

			seed = it.Value._seed;
			// A positive bonus scales the seed by 1 plus the bonus, truncated to int. Example:
			// seed 100 with bonus 0.3 becomes 130; a zero or negative bonus leaves the seed
			// unchanged.
			if(0f < skillEffectValue)
			{
				skillEffectValue += 1f;
				seed = (int)System.Math.Truncate(seed * skillEffectValue);
			}

			sumSeed += seed;

			// 리스트에 추가
			DesignEssenceProductionOutList.Add(it.Value);

		}

		// With no eligible rows, or weights summing below 1, no draw is made and null is returned.
		if(1 > DesignEssenceProductionOutList.Count || 1 > sumSeed)
		{
			return description;
		}

		int randomValue = Util.Next(sumSeed);
		int currentValue = 0;

		// The second pass rebuilds each seed the same way from the cache, so the running total
		// grows in step with the sumSeed of the first pass and the draw lands on a row.
		foreach(DesignEssenceProduction tt in DesignEssenceProductionOutList)
		{
			seed = tt._seed;

			// 현재 가보지 못한 정수이면 
			if(!dicSkillValue.ContainsKey(tt._type))
			{
			}
			else
			{
				skillEffectValue = 0f;
				dicSkillValue.TryGetValue(tt._type, out skillEffectValue);
				if(0f < skillEffectValue)
				{
					skillEffectValue += 1f;
					seed = (int)System.Math.Truncate(seed * skillEffectValue);
				}
			}

			currentValue += seed;
			if(randomValue < currentValue)
			{
				description = tt;
				break;				
			}
		}
		return description;
	}
	public DesignEssenceProduction getEssenceProductionTest()
	{

		DesignEssenceProduction description = null;

		int size = this._dicDesignEssenceProduction.Count;
		// Walks keys upward from 1 and stops at the first row with a seed of at least 1 and a
		// _maxHonor of 30 or less; missing keys and rows failing those tests are skipped.
		for(int i = 1; i < this._dicDesignEssenceProduction.Count; i++)
		{
			if(!this._dicDesignEssenceProduction.ContainsKey(i))
			{
				continue;
			}
			description = this._dicDesignEssenceProduction[i];
			if(description._seed < 1)
			{
				continue;
			}

			// 현재는 30 이하의 명예점수의 정수만 드랍 예정.
			if(description._maxHonor > 30)
			{
				continue;
			}

			if(description != null)
			{
				break;
			}
		}
		return description;
	}

	//-- 아이템 ID로 정수 리스트 가져오기
	public Dictionary<int, DesignEssenceProduction> getEssenceProductionFromItemIdToEssenceProductionList(int itemId)
	{
		Dictionary<int, DesignEssenceProduction> essenceProductionList;
		// Same miss handling and sorted copy as the boss variant: an unknown item id gives a fresh
		// empty dictionary, and hits are rebuilt in ascending key order.
		if(!this._dicDesignEssenceProductionFromItemIdToEssenceProductionList.TryGetValue(itemId, out essenceProductionList))
		{
			this.NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, itemId);
			essenceProductionList = new Dictionary<int, DesignEssenceProduction>();
		}
		return essenceProductionList.OrderBy(val => val.Key).ToDictionary(val => val.Key, val => val.Value);
	}

	/////////////////////////////////////////////////////////////////
	//-- 업적

	public DesignAchievement getAchievement(DesignAchievement.eAchievementType type, short level)
	{
		// Keys join the enum name and the level with an underscore, so level 3 of a type is looked
		// up as that type's name followed by _3; the table must be keyed the same way.
		string key = string.Format("{0}_{1}", type.ToString(), level);
		DesignAchievement designAchievement = null;
		if(!_dicAchievement.TryGetValue(key, out designAchievement))
		{
			this.NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, key);
		}
		return designAchievement;
	}

	public DesignAchievement getAchievement(string identifier)
	{
		DesignAchievement designAchievement = null;

		// Linear scan for the first row whose _identifier equals the argument exactly; no match
		// returns null without a NoData report.
		foreach(var achievement in _dicAchievement.Values)
		{
			if(identifier.Equals(achievement._identifier))
			{
				designAchievement = achievement;
				break;
			}
		}

		return designAchievement;
	}

	/////////////////////////////////////////////////////////////////
	//-- 차원의 균열
	public Dictionary<short, DesignDimension> GetDimensionList(DesignDimension.Type type)
	{
		// Rows of the requested type are re-keyed by stage in a new dictionary; two rows of one
		// type with the same stage make Add throw.
		Dictionary<short, DesignDimension> dicDesign = new Dictionary<short, DesignDimension>();
		foreach(DesignDimension dimension in this._dicDesignDimension.Values)
		{
			if(dimension._type != type)
			{
				continue;
			}
			dicDesign.Add(dimension._stage, dimension);
		}
		return dicDesign;
	}

	public DesignDimension GetDimension(int id)
	{
		DesignDimension designDimension = null;
		// A miss simply returns null; no NoData report is made here.
		this._dicDesignDimension.TryGetValue(id, out designDimension);
		return designDimension;
	}

	//-- 아이템 ID로 차원의 균열 리스트 가져오기
	public Dictionary<int, DesignDimension> getDimensionFromItemIdToDimensionList(int itemId)
	{
		Dictionary<int, DesignDimension> dimensionList;

		if(!this._dicDesignDimensionFromItemIdToDimensionList.TryGetValue(itemId, out dimensionList))
		{
			this.NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, itemId);
			dimensionList = new Dictionary<int, DesignDimension>();
		}
		// Same sorted copy as the boss and essence variants, with an empty dictionary when the
		// item id is unknown.
		return dimensionList.OrderBy(val => val.Key).ToDictionary(val => val.Key, val => val.Value);
	}

	public int GetDimensionAdvantageSkill(int count)
	{
		DesignDimensionAdvantage designDimensionAdvantage = null;
		// Returns the skill of the first entry, in enumeration order, whose _count reaches count.
		// When none does, the last entry visited supplies the skill, so counts beyond the table
		// map to its final row.
		foreach(KeyValuePair<int, DesignDimensionAdvantage> it in _dicDesignDimensionAdvantage)
		{
			designDimensionAdvantage = it.Value;
			if(it.Value._count >= count) return it.Value._skillID; 
		}
		return designDimensionAdvantage._skillID;
	}

	public short GetLastDimensionAdvantageFailCount()
	{
		return _lastDiemnsionAdvantageFailCount;
	}

	/////////////////////////////////////////////////////////////////
	//-- 유니온
	public DesignUnion GetDesignUnion(int unionId)
	{
		DesignUnion union = null;
		_dicDesignUnion.TryGetValue(unionId, out union);
		return union;
	}

	public DesignUnion GetDesignUnion(DesignUnion.Condition unionCondition, int needConditionTarget = 0)
	{
		DesignUnion union = null;
		foreach(KeyValuePair<int, DesignUnion> it in _dicDesignUnion)
		{
			// Returns the first union whose condition and target both match; the target defaults
			// to 0 when not given.
			if(it.Value._needCondition != unionCondition) continue;
			if(needConditionTarget == it.Value._needConditionTarget)
			{
				union = it.Value;
				break;
			}
		}

		return union;
	}

	public DesignUnionLevel GetDesignUnionLevel(int unionId)
	{
		DesignUnionLevel designUnionLevel = null;
		this._dicDesignUnionLevel.TryGetValue(unionId, out designUnionLevel);
		return designUnionLevel;
	}

	public Dictionary<int, DesignUnion> GetUnionList()
	{
		return _dicDesignUnion;
	}

	/////////////////////////////////////////////////////////////////
	//-- 로그인 이벤트
	public DesignLoginEvent GetLoginEvent(int id)
	{
		DesignLoginEvent __event = null;
		if(!this._dicDesignLoginEvent.TryGetValue(id, out __event))
		{
			this.NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, id);
		}
		return __event;
	}

	public Dictionary<int, DesignLoginEvent> GetLoginEventList()
	{
		return this._dicDesignLoginEvent;
	}

	public DesignLoginEvent FindLoginEvent(System.DateTime curTime)
	{
		DesignLoginEvent __loginEvent = null;
		// Returns the first event whose start and end bounds, both inclusive, contain curTime and
		// whose _allEndDate has not yet been reached.
		foreach(DesignLoginEvent it in _dicDesignLoginEvent.Values)
		{
			if(it._startTime <= curTime && it._endTime >= curTime)
			{
				//IAP이벤트인 경우 최대 3일간 진행한다. 3일이 지나면 해당 이벤트는 선택되지 않도록 한다
				if(curTime >= it._allEndDate)
				{
					continue;
				}
				
				__loginEvent = it;
				break;
			}
		}
		return __loginEvent;
	}

	public LoginEventData GetLoginEventData(int id, byte day)
	{
		DesignLoginEvent __event = null;
		// A missing event id or a missing day both return null with no NoData report.
		if (!this._dicDesignLoginEvent.TryGetValue(id, out __event))
		{
			return null;
		}

		LoginEventData __data = null;
		if (!__event._rewardData.TryGetValue(day, out __data))
		{
			return null;
		}

		return __data;
	}

	/////////////////////////////////////////////////////////////////
	//-- 월 정액
	//결과값에 0번 인덱스가 들어있을 경우 해당 값을 제외한 길이가 기획적으로 필요한 일수 값이 됨
	public Dictionary<byte, DesignShopMonthly> GetShopMonthly(int shopID)
	{
		Dictionary<byte, DesignShopMonthly> dicShopMonthly;		
		if (!this._dicDesignShopMonthly.TryGetValue(shopID, out dicShopMonthly))
		{
			return null;
		}
		return dicShopMonthly;
	}

	public DesignShopMonthly GetShopMonthlyFromDay(int shopID, byte day)
	{
		DesignShopMonthly shopMonthly;
		// Relies on GetShopMonthly returning null for an unknown shop, so both the shop and the
		// day miss end in null.
		Dictionary<byte, DesignShopMonthly> dicShopMonthly = this.GetShopMonthly(shopID);
		if(dicShopMonthly == null)
		{
			return null;
		}

		if(!dicShopMonthly.TryGetValue(day, out shopMonthly))
		{
			return null;
		}
		return shopMonthly;
	}

	public int GetShopMonthlyCount(int shopID)
	{
		int count = 0;

		Dictionary<byte, DesignShopMonthly> dicShopMonthly = this.GetShopMonthly(shopID);
		if(dicShopMonthly == null)
		{
			return 0;
		}

		// Example: keys 0 through 30 give Count 31, and the day count returned is 30.
		count = dicShopMonthly.Count;
		//index 0 에는 iap 월 정액 도우미 상품이 들어있다
		if(dicShopMonthly.ContainsKey(0))
		{
			count--;
		}
		return count;
	}

	public bool IsFinishShopMonthly(int shopID, System.DateTime startTime, System.DateTime curTime)
	{
		// A shop with no monthly table counts as finished.
		Dictionary<byte, DesignShopMonthly> dicShopMonthly = this.GetShopMonthly(shopID);
		if(dicShopMonthly == null)
		{
			return true;
		}

		int shopMonthlyCount = this.GetShopMonthlyCount(shopID) ;
		// Both times are cut to midnight so only calendar days count. Example: a start on the 1st
		// at 23:00 and a current time on the 3rd at 01:00 give 2 days; with 2 monthly days the
		// plan is finished.
		System.DateTime currentDate = new System.DateTime(curTime.Year, curTime.Month, curTime.Day);
		System.DateTime startDate = new System.DateTime(startTime.Year, startTime.Month, startTime.Day);
		System.TimeSpan diffTime = currentDate - startDate;
		if((int)diffTime.Days >= shopMonthlyCount)
		{
			return true;
		}
		return false;
	}

	/////////////////////////////////////////////////////////////////
	//-- 큐브
	public Dictionary<int, DesignCube> GetCubeList()
	{
		return this._dicDesignCube;
	}

	public Dictionary<short, DesignCube> GetCubeList(System.DayOfWeek dayOfWeek)
	{
		// Cubes for the given weekday are re-keyed by level in a new dictionary; two cubes of one
		// day with the same level make Add throw.
		Dictionary<short, DesignCube> dic = new Dictionary<short, DesignCube>();

		foreach(DesignCube it in _dicDesignCube.Values)
		{
			if(it._dayOfWeek == dayOfWeek)
			{
				dic.Add(it._level, it);
			}
		}
		return dic;
	}

	public DesignCube GetCube(int id)
	{
		DesignCube cube = null;
		if(!this._dicDesignCube.TryGetValue(id, out cube))
		{
			this.NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, id);
		}
		return cube;
	}

	public DesignCube GetCube(System.DayOfWeek dayOfWeek, short level)
	{
		Dictionary<short, DesignCube> dic = this.GetCubeList(dayOfWeek);
		if(dic == null)
		{
			return null;
		}

		DesignCube designCube = null;
		// A missing level for that weekday yields null through TryGetValue, without a NoData
		// report.
		dic.TryGetValue(level, out designCube);
		return designCube;
	}

	//-- 아이템 ID 큐브 리스트 가져오기
	public Dictionary<int, DesignCube> getCubeFromItemIdToCubeList(int itemId)
	{
		Dictionary<int, DesignCube> cubeList;
		// Unlike the boss, essence and dimension variants, a hit returns the stored dictionary
		// itself, unsorted, and a miss gives a fresh empty one.
		if(!this._dicDesignCubeFromItemIdToCubeList.TryGetValue(itemId, out cubeList))
		{
			this.NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, itemId);
			cubeList = new Dictionary<int, DesignCube>();
		}
		return cubeList;
	}

	public List<DesignCubeRandomReward> getCubeRandomReward(int id, int count)
	{
		List <DesignCubeRandomReward> rewardList = new List<DesignCubeRandomReward>();

		DesignCube cube = this.GetCube(id);

		if(cube == null)
		{
			return rewardList;
		}
		
		// The draw range is the precomputed cube._sumSeed, so it must equal the sum of the
		// _randomRewardList seeds for every draw to land on a reward. Each draw is independent, so
		// repeats are possible.
		for(int i = 0; i < count; i++)
		{
			int randomValue = Util.Next(cube._sumSeed);
			int currentValue = 0;
			foreach(DesignCubeRandomReward it in cube._randomRewardList)
			{
				currentValue += it._seed;
				if(randomValue < currentValue)
				{
					rewardList.Add(it);
					break;
				}
			}
		}
		return rewardList;
	}
	/////////////////////////////////////////////////////////////////
	//-- 대륙의 악몽
	public DesignWorldCamp GetDesignWorldCamp(int campId)
	{
		DesignWorldCamp camp = null;

		if(!this._dicDesignWorldCamp.TryGetValue(campId, out camp))
		{
			this.NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, campId);
			return null;
		}
		return camp;
	}

	public DesignWorldCampLevel.Level GetDesignWorldCampLevel(int campId, int level)
	{
		// Two-step lookup: the camp's level table, then the level inside it; either miss returns
		// null without NoData.
		if (!_dicDesignWorldCampLevel.ContainsKey(campId))
		{
			return null;
		}
		DesignWorldCampLevel campLevel = _dicDesignWorldCampLevel[campId];
		
		if (!campLevel._levelList.ContainsKey(level))
		{
			return null;
		}
		
		return campLevel._levelList[level];
	}

	public DesignWorldCampLevel.Level GetDesignWorldCampLevelOld(int campId, int level)
	{
		// Same two-step lookup against the _old copy of the camp level table.
		if (!_dicDesignWorldCampLevel_old.ContainsKey(campId))
		{
			return null;
		}
		DesignWorldCampLevel campLevel = _dicDesignWorldCampLevel_old[campId];
		
		if (!campLevel._levelList.ContainsKey(level))
		{
			return null;
		}
		
		return campLevel._levelList[level];
	}

	public Dictionary<int, DesignWorldCamp> GetDesignWorldCampList()
	{
		return this._dicDesignWorldCamp;
	}
	//-------------------------------------------------------------------
	public bool GetMonsterEvent(ref DesignMonsterEvent resultEvent)
	{
		// The current time is UTC shifted forward nine hours, and both event bounds are exclusive.
		System.DateTime curDateTime = System.DateTime.UtcNow.AddHours( 9.0f );

		foreach(DesignMonsterEvent monsterEvent in this._designMonsterEventList)
		{
			if(monsterEvent._startDate < curDateTime && monsterEvent._endDate > curDateTime)
			{
				resultEvent = monsterEvent;
				break;
			}
		}

		// resultEvent is only written on a match, so a caller passing in a non-null value gets
		// true even when no event is active; pass null in.
		return null != resultEvent;
	}

	public bool GetMonsterEventGroup(int groupId, int monsterGrade, ref DesignMonsterEventGroup eventGroup)
	{
		List<DesignMonsterEventGroup> list = new List<DesignMonsterEventGroup>();
		int sumSeed = 0;
		// Collects the rows matching both group and grade, keeping their table order for the
		// running total below.
		foreach(DesignMonsterEventGroup monsterEventGroup in this._designMonsterEventGroupList)
		{
			if(monsterEventGroup._group != groupId) continue;
			if(monsterEventGroup._monsterGrade != monsterGrade) continue;
			sumSeed += monsterEventGroup._seed;
			list.Add(monsterEventGroup);
		}

		// The draw comes from Util.Next(10001), however large the collected seeds are; if the
		// running total never passes the draw, eventGroup keeps its incoming value.
		int randomValue = Util.Next(10001);
		int currentValue = 0;
		foreach(DesignMonsterEventGroup it in list)
		{
			currentValue += it._seed;
			if(randomValue < currentValue)
			{
				eventGroup = it;
				break;
			}
		}

		return null != eventGroup;
	}

	public bool GetMonsterEventGroup(int eventId, ref DesignMonsterEventGroup _event)
	{
		// Non-positive ids return false before any scan and leave _event untouched; otherwise the
		// first row with that id is taken.
		if(eventId <= 0) return false;

		foreach(DesignMonsterEventGroup it in this._designMonsterEventGroupList)
		{
			if(it._id == eventId)
			{
				_event = it;
				break;
			}
		}
		return null != _event;
	}
	/////////////////////////////////////////////////////////////////
	//-- 랭킹매칭
	public DesignRankingMatching GetDesignRankingMatching(int rankId, int reqCount)
	{
		List<DesignRankingMatching> dic;

		// Each rank id maps to a list whose position is the request count; a count at or past the
		// end returns null, and reqCount must be zero or more.
		if(!this._dicDesignRankingMatching.TryGetValue(rankId, out dic))
		{
			return null;
		}
		else if(dic.Count <= reqCount) // 기획에서 순서를 바르게 작성해준다는 가정
		{
			return null;
		}
		else
		{
			return dic[reqCount];
		}
	}

	public int GetDesignRankingMatchingCountByRankID(int rankId)
	{
		List<DesignRankingMatching> dic;

		// Unknown rank ids count as zero matching rows, which fits the index bound used by
		// GetDesignRankingMatching.
		if(!this._dicDesignRankingMatching.TryGetValue(rankId, out dic))
		{
			return 0;
		}

		return dic.Count;
	}
	
	public bool isExistBoxEvent(System.DateTime checkTime)
	{
		bool isExist = false;
		
		foreach(System.Collections.Generic.KeyValuePair<int, DesignRandomboxEvent> it in _randomboxEventList)
		{
			// Matching both Year and DayOfYear compares calendar dates only, so any sale time on
			// the same day counts.
			if(it.Value._saleDate.Year == checkTime.Year && it.Value._saleDate.DayOfYear == checkTime.DayOfYear)
			{
				isExist = true;
				break;
			}
		}
		return isExist;
	}
}
