/*
 * Answers game-design lookups for characters, worlds, gacha, honor, exploration and items from
 * tables this partial class keeps in dictionaries and lists. Most lookups try the key, report a
 * miss through NoData with the calling method's name, and return null, while scans return the
 * first match in enumeration order. The exploration pickers filter rows by type and event type,
 * then make weighted random draws over their seed weights using Util.Next. Item magic is the one
 * table filled on demand: a cache miss is resolved through a range table that names an XML file,
 * which is parsed and the row cached. Several "max" lookups read the entry keyed by the table's
 * count.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Linq;

public partial class TableManager
{
    /// <summary>
    /// Looks up a grade row by key; on a miss it calls NoData with this method's name, taken by
    /// reflection, and the key, then returns null, so callers must check for null. The keyed
    /// getters below repeat this try, report and return-null shape.
    /// </summary>
    public DesignCharacterGrade GetDesignCharacterGrade(int index)
    {
        DesignCharacterGrade val = null;
        if (false == _dicDesignCharacterGrade.TryGetValue(index, out val))
            NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, index);
        return val;
    }

    /// <summary>
    /// Returns the stored character table itself, so any change a caller makes to it is seen by
    /// every later lookup in this class.
    /// </summary>
    public Dictionary<int, DesignCharacter> GetDesignCharacter()
    {
        return _dicDesignCharacter;
    }

    public DesignCharacter GetDesignCharacter(int index)
    {
        DesignCharacter val = null;
        if (false == _dicDesignCharacter.TryGetValue(index, out val))
            NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, index);

        return val;
    }

    /// <summary>
    /// Keyed by job grade rather than by a row index; a missing job grade yields null after NoData.
    /// </summary>
    public DesignCharacterCombine GetCharacterCombine(int jobGrade)
    {
        DesignCharacterCombine val = null;
        if (false == _dicDesignCharacterCombine.TryGetValue(jobGrade, out val))
            NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, jobGrade);

        return val;
    }

    public DesignCharacterJob GetDesignCharacterJob(int index)
    {
        DesignCharacterJob val = null;
        if (false == _dicDesignCharacterJob.TryGetValue(index, out val))
            NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, index);

		return val;
    }

    /// <summary>
    /// A linear scan despite the field's name: the collection is enumerated as rows, and the first
    /// row whose job grade and character grade both match is returned, or null. For example, asking
    /// for job grade 2 and character grade 3 skips every job-grade-2 row with another character
    /// grade.
    /// </summary>
    public DesignCharacterJobGrade GetDesignCharacterJobGrade(int jobGrade, int characterGrade)
    {
        foreach(var item in _dicDesignCharacterJobGrade)
        {
            if (item._jobGrade == jobGrade && item._characterGrade == characterGrade)
                return item;
        }

        return null;
    }

    /// <summary>
    /// Returns the first row in enumeration order with this job grade, whatever its character
    /// grade, so which row comes back depends on the order the rows are stored in.
    /// </summary>
    public DesignCharacterJobGrade GetDesignCharacterJobGrade(int jobGrade)
    {
        foreach(var item in _dicDesignCharacterJobGrade)
        {
            if (item._jobGrade == jobGrade)
                return item;
        }

        return null;
    }

    /// <summary>
    /// Exposes the two-level job-grade table as stored; no copy is made.
    /// </summary>
    public Dictionary<int, Dictionary<int, DesignCharacterJobGrade>> GetDesignCharacterJobGrade()
    {
        return _dicDesignCharacterJobGradeByJobGrade;
    }

    /// <summary>
    /// Treats the row keyed by the table's count as the top grade, which holds only while keys run
    /// 1..Count with no gaps. With keys 1, 2, 3 it reads row 3; with keys 1, 2, 4 the indexer
    /// throws KeyNotFoundException.
    /// </summary>
    public int GetDesignCharacterMaxLevel()
    {
        return _dicDesignCharacterGrade[_dicDesignCharacterGrade.Count]._maxLevel;        
    }

    /// <summary>
    /// Same count-as-last-key rule as the max level lookup, returning that row's grade instead.
    /// </summary>
    public int GetDesignCharacterMaxGrade()
    {
        return _dicDesignCharacterGrade[_dicDesignCharacterGrade.Count]._grade;
    }

    /// <summary>
    /// The row keyed by the count, cast to byte, is read as the highest enchant, so keys must run
    /// 1..Count. A count above 255 would wrap in the cast. An unknown designId throws
    /// KeyNotFoundException here instead of going through NoData.
    /// </summary>
    public int GetDesignCharacterMaxEnchant(int designId)
    {
        Dictionary<byte, DesignCharacterEnchant> data = _dicDesignCharacterEnchant[designId];
        return data[(byte)data.Count]._grade;
    }

    /// <summary>
    /// A missing monster gives 1. Otherwise the enchant table is looked up by the monster's
    /// _rewardMonster rather than by designId, and the same count-as-top-key rule applies.
    /// </summary>
    public int GetDesignMonsterMaxEnchant(int designId)
    {
        DesignMonster monster = GetMonster(designId);
        if (monster == null)
            return 1;

        Dictionary<byte, DesignMonsterEnchant> data = _dicDesignMonsterEnchant[monster._rewardMonster];
        return data[(byte)data.Count]._grade;
    }

    /// <summary>
    /// Scans every price row for an exact job grade and level pair. It returns 0 when none matches,
    /// which a caller cannot tell apart from a row whose price is 0.
    /// </summary>
    public int GetUpgradePrice(int jobGrade, int level)
    {
        int price = 0;
        foreach(DesignCharacterUpgradePrice item in _dicDesignCharacterUpgradePrice.Values)
        {
            if(item._jobGrade == jobGrade && item._level == level )
            {
                price = item._upgradePrice;
                break;
            }
        }

        return price;
    }

    /// <summary>
    /// Returns the first row matching both promotion type and grade, or null; misses are not
    /// reported through NoData.
    /// </summary>
    public DesignCharacterPromotion GetGradePromotion(int promotionType, int grade)
    {
        DesignCharacterPromotion promotion = null;
        foreach (DesignCharacterPromotion item in _dicDesignCharacterPromotion.Values)
        {
            if (item._type == promotionType && item._grade == grade)
            {
                promotion = item;
                break;
            }
        }

        return promotion;
    }

    /// <summary>
    /// Returns the stored world table, not a copy.
    /// </summary>
    public Dictionary<int, DesignWorld> GetWorld()
    {
        return _dicDesignWorld;
    }

    public DesignWorld GetWorld(int worldID)
    {
        DesignWorld val = null;
        if (false == _dicDesignWorld.TryGetValue(worldID, out val))
            NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, worldID);
        return val;
    }

    public int GetWorldCount()
    {
        return _dicDesignWorld.Count - 1;
    }

    public int GetWorldRandomExploreType(int worldID, int intimacy)
    {
        DesignWorld world = GetWorld(worldID);
        if (world == null)
            return 0;

        return world._randomExploreType;
    }

    /// <summary>
    /// Maps intimacy to a tier from 0 to 4 by testing the highest threshold first, then adds
    /// stability. With thresholds 10, 20, 30, 40, intimacy 25 and stability 1, 25 fails 40 and 30
    /// and passes 20, so the tier is 2 and the result 3. Below the first threshold the tier is 0
    /// and the result is just stability.
    /// </summary>
    public int GetWorldRandomExploreSeedType(int worldID, int intimacy, int stability)
    {
        DesignWorld world = GetWorld(worldID);
        if (world == null)
            return 0;

        int seedType = 0;
        if (intimacy >= world._needIntimacyPoint4)
            seedType = 4;
        else if (intimacy >= world._needIntimacyPoint3)
            seedType = 3;
        else if (intimacy >= world._needIntimacyPoint2)
            seedType = 2;
        else if (intimacy >= world._needIntimacyPoint1)
            seedType = 1;

        return seedType + stability;
    }

    public int GetWorldRandomExploreTypeByIndex(int worldID, int index)
    {
        DesignWorld world = GetWorld(worldID);
        if (world == null)
            return 0;

        int intimacy = index;
        return world._randomExploreType;
    }

    /// <summary>
    /// Checks only the open-area list of the world keyed 1, whatever worldId is asked about; false
    /// if that world is missing.
    /// </summary>
    public bool IsExploreAble(int worldId)
    {
        DesignWorld world = GetWorld(1);
        if (world == null)
            return false;

        return world._openAreaList.Contains(worldId);
    }

    /// <summary>
    /// Falls back to each listed world. A listed world counts only if it exists and its own _index
    /// equals the id it was looked up by, and its open-area list must then contain worldId. An
    /// empty list leaves just the first check.
    /// </summary>
    public bool IsExploreAble(int worldId, List<int> listWorld)
    {
        if (IsExploreAble(worldId))
            return true;

        foreach (int replaceWorldId in listWorld)
        {
            DesignWorld world = null;
            world = GetWorld(replaceWorldId);
            if (world == null)
                continue;
            if (world._index != replaceWorldId)
                continue;
            if (world._openAreaList.Contains(worldId))
                return true;
        }

        return false;
    }

    /// <summary>
    /// Joins the _index of every world in the group with ", ", for example "3, 5, 7". An unknown
    /// group gives "0" after NoData, while a known group with an empty list gives an empty string.
    /// </summary>
    public string GetWorldListSameGroup(int group)
    {
        string worldIndexList = string.Empty;
        List<DesignWorld> val = null;
        if (_dicDesignWorldSameGroup.TryGetValue(group, out val) == false)
        {
            NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, group);
            worldIndexList = "0";
        }
        else
        {
            foreach (DesignWorld designWorld in val)
            {
                if(string.IsNullOrEmpty(worldIndexList))
                    worldIndexList = string.Format("{0}", designWorld._index);
                else
                    worldIndexList = string.Format("{0}, {1}", worldIndexList, designWorld._index);
            }
        }
        return worldIndexList;
    }

    public DesignWorldType GetWorldType(int type)
    {
        DesignWorldType val = null;
        if (false == _dicDesignWorldType.TryGetValue(type, out val))
            NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, type);
        return val;
    }

    public DesignWorldGroup GetWorldGroup(int group)
    {
        DesignWorldGroup val = null;
        if (false == _dicDesignWorldGroup.TryGetValue(group, out val))
            NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, group);
        return val;
    }

    /// <summary>
    /// Builds a new list of gacha rows whose window contains the current UTC time shifted by nine
    /// hours, with both bounds inclusive: a row is dropped only when it starts after that moment or
    /// ended before it. Survivors are sorted by _order; List.Sort is not stable, so rows sharing an
    /// _order may come out in any order.
    /// </summary>
    public List<DesignCharacterGacha> getGachaList()
    {
        List<DesignCharacterGacha> designCharacterGacha = new List<DesignCharacterGacha>();
        foreach (DesignCharacterGacha item in _dicDesignCharacterGacha.Values)
        {
            if (item._startTime > (DateTime.UtcNow.AddHours(9)) || item._endTime < (DateTime.UtcNow.AddHours(9)))
                continue;

            designCharacterGacha.Add(item);
        }

        designCharacterGacha.Sort((DesignCharacterGacha x, DesignCharacterGacha y) =>
        {
            return x._order.CompareTo(y._order);
        });

        return designCharacterGacha;
    }

    public DesignCharacterGacha GetDesignGacha(int index)
    {
        DesignCharacterGacha val = null;
        if (false == _dicDesignCharacterGacha.TryGetValue(index, out val))
            NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, index);
        return val;
    }

    /// <summary>
    /// Returns the stored group list itself, or null after NoData; the monster and item gacha group
    /// getters below follow the same pattern.
    /// </summary>
    public List<DesignCharacterGachaGroup> getDesignGachaGroup(int index)
    {
        List<DesignCharacterGachaGroup> val = null;
        if (false == _dicDesignCharacterGachaGroup.TryGetValue(index, out val))
            NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, index);
        return val;
    }

    public List<DesignMonsterGachaGroup> getDesignMonsterGachaGroup(int index)
    {
        List<DesignMonsterGachaGroup> val = null;
        if (false == _dicDesignMonsterGachaGroup.TryGetValue(index, out val))
            NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, index);
        return val;
    }

    public List<DesignItemGachaGroup> getDesignItemGachaGroup(int index)
    {
        List<DesignItemGachaGroup> val = null;
        if (false == _dicDesignItemGachaGroup.TryGetValue(index, out val))
            NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, index);
        return val;
    }

    /// <summary>
    /// Finds the band with prevPoint &lt;= honorPoint &lt; point, so a row with prevPoint 100 and
    /// point 200 covers 100 through 199, and 200 falls to the next band. When no band matches, for
    /// example above every band, the row keyed by the table's count is used as the top honor; that
    /// lookup throws if keys are not 1..Count.
    /// </summary>
    public DesignHonor GetDesignHonorByPoint(int honorPoint)
    {
        DesignHonor val = null;
        foreach (DesignHonor item in _dicDesignHonor.Values)
        {
            if (honorPoint >= item._prevPoint && honorPoint < item._point)
            {
                val = item;
                break;
            }
        }

        if(val == null)
        {
            val = _dicDesignHonor[_dicDesignHonor.Count];
        }
        return val;
    }

    public DesignHonor GetDesignHonor(int index)
    {
        DesignHonor val = null;
        if (false == _dicDesignHonor.TryGetValue(index, out val))
            NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, index);
        return val;
    }

    /// <summary>
    /// True when the band found is the same object as the row keyed by the count. This covers a
    /// point inside the last band and also any point no band matched, because both resolve to that
    /// row.
    /// </summary>
    public bool IsMaxHonor(int point)
    {
        DesignHonor val = GetDesignHonorByPoint(point);
        DesignHonor maxVal = _dicDesignHonor[_dicDesignHonor.Count];
        if(val == maxVal)
        {
            return true;
        }
        return false;
    }

    public Dictionary<int, DesignHonor> GetDictionDesignHonor()
    {
        return _dicDesignHonor;
    }

    /// <summary>
    /// Returns the first honor row in enumeration order whose _honorVestiture equals the argument,
    /// or null without a NoData report.
    /// </summary>
    public DesignHonor FindNextHonorVestiturePossible(int honorVestiture)
    {
        foreach (DesignHonor designHonor in _dicDesignHonor.Values)
        {
            if (honorVestiture == designHonor._honorVestiture)
                return designHonor;
        }

        return null;
    }

    /// <summary>
    /// Walks WorldID values upward from Default while the numeric value stays below 6, collecting
    /// each world's entry for this type and level. Worlds without one are skipped, so the list can
    /// be shorter than the number of worlds, or empty.
    /// </summary>
    public List<DesignHonorVestiture> GetDesignHonorVestitureList(byte honorVestitureType, byte honorLevel)
    {
        List<DesignHonorVestiture> list = new List<DesignHonorVestiture>();
        DesignHonorVestiture designHonorVestiture = null;
        DesignOtherWorld.WorldID worldID = DesignOtherWorld.WorldID.Default;
        while ((int)worldID < 6)
        {
            designHonorVestiture = GetDesignHonorVestiture(worldID, honorVestitureType, honorLevel);
            if (designHonorVestiture != null) list.Add(designHonorVestiture);
            worldID++;
        }

        return list;
    }

    /// <summary>
    /// Three nested lookups: world, then type, then level. The first miss returns null, and unlike
    /// the keyed getters above no miss goes through NoData. The last TryGetValue leaves data null
    /// on a miss, so both of the final returns give the same result.
    /// </summary>
    public DesignHonorVestiture GetDesignHonorVestiture(DesignOtherWorld.WorldID world, byte honorVestitureType, byte honorLevel)
    {
        DesignHonorVestiture data = null;
        Dictionary<byte, DesignHonorVestiture> data_1;
        Dictionary<byte, Dictionary<byte, DesignHonorVestiture>> data_2;
        if (_dicDesignHonorVestiture.TryGetValue(world, out data_2) == false)
            return data;
        if (data_2.TryGetValue(honorVestitureType, out data_1) == false)
            return data;
        if (data_1.TryGetValue(honorLevel, out data) == false)
            return data;

        return data;
    }

    public string GetIntimacyString(int intimacyID)
    {
        DesignIntimacy val = null;
        if (false == _dicDesignIntimacy.TryGetValue(intimacyID, out val))
            NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, intimacyID);

        return String(val._name);
    }

    /// <summary>
    /// Gives an intimacy level from 1 to 5 by testing the highest threshold first. With thresholds
    /// 10, 20, 30, 40, a point of 35 passes 30 and gives 4, 40 or more gives 5, and below 10 stays
    /// 1. An unknown world also gives 1. For the same point this is one above the tier
    /// GetWorldRandomExploreSeedType computes.
    /// </summary>
    public int GetIntimacyID(int worldID, int intimacyPoint)
    {
        DesignWorld world = GetWorld(worldID);
        if (world == null)
            return 1;

        int intimacyID = 1;
        if(world._needIntimacyPoint4 <= intimacyPoint)
        {
            intimacyID = 5;
        }
        else if(world._needIntimacyPoint3 <= intimacyPoint)
        {
            intimacyID = 4;
        }
        else if(world._needIntimacyPoint2 <= intimacyPoint)
        {
            intimacyID = 3;
        }
        else if(world._needIntimacyPoint1 <= intimacyPoint)
        {
            intimacyID = 2;
        }

        return intimacyID;
    } 

    /// <summary>
    /// Writes progress within the current intimacy band to the label and slider; nothing is touched
    /// when the world is unknown.
    /// </summary>
    public void ChangeIntimacyValue(int worldID, int intimacyPoint, UILabel label, UISlider slider)
    {
        DesignWorld world = GetWorld(worldID);
        if (world == null)
            return;

        //친밀도 획득 완료
        if(world._needIntimacyPoint4 <= intimacyPoint)
        {
            label.text = "Max";
            slider.value = 1.0f;
            return;
        }

        // The band comes from the first threshold above the point, which gives its lower and upper
        // ends; below the first threshold the lower end is 0.
        int nextIntimacyPoint = 0;
        int currentIntimacyPoint = 0;
        if(world._needIntimacyPoint1 > intimacyPoint)
        {
            currentIntimacyPoint = 0;
            nextIntimacyPoint = world._needIntimacyPoint1;
        }
        else if(world._needIntimacyPoint2 > intimacyPoint)
        {
            currentIntimacyPoint = world._needIntimacyPoint1;
            nextIntimacyPoint = world._needIntimacyPoint2;
        }
        else if(world._needIntimacyPoint3 > intimacyPoint)
        {
            currentIntimacyPoint = world._needIntimacyPoint2;
            nextIntimacyPoint = world._needIntimacyPoint3;
        }
        else if(world._needIntimacyPoint4 > intimacyPoint)
        {
            currentIntimacyPoint = world._needIntimacyPoint3;
            nextIntimacyPoint = world._needIntimacyPoint4;
        }

        // With thresholds 10, 20, 30, 40 and a point of 25 the band is 20..30, so the label shows
        // "5 / 10" and the slider is set to 0.5.
        label.text = string.Format("{0} / {1}", intimacyPoint - currentIntimacyPoint, nextIntimacyPoint - currentIntimacyPoint);
        slider.value = (float)(intimacyPoint - currentIntimacyPoint) / (float)(nextIntimacyPoint - currentIntimacyPoint);
    }

    /// <summary>
    /// Draws count entries with replacement, weighted by each entry's value at position seedType in
    /// _seedList, so one entry can be picked more than once. seedType must be a valid index into
    /// the _seedList of every matching row, or the indexer throws.
    /// </summary>
    public List<DesignExplore> GetExploreItem(int type, int eventType, int count, int seedType)
    {
        List<DesignExplore> data = new List<DesignExplore>();
        List<DesignExplore> sameTypeData = GetExploreItemSameType(type, eventType);

        int seedCount = 0;
        int extrData = 0;
        foreach (DesignExplore Item in sameTypeData)
        {
            seedCount = seedCount + Item._seedList[seedType];
        }

        // Each draw walks running totals and takes the first entry whose cumulative weight exceeds
        // the drawn value. With weights 3, 5, 2 the total is 10, and a drawn 4 passes 3 and stops
        // at 8, selecting the second entry. If no entry matches, for example when the candidate
        // list is empty, nothing is added, so the result can be shorter than count.
        for (int i = 0; i < count; i++)
        {
            extrData = Util.Next(seedCount);
            int goalValue = 0;
            foreach (DesignExplore Item in sameTypeData)
            {
                goalValue += Item._seedList[seedType];
                if (extrData < goalValue)
                {
                    data.Add(Item);
                    break;
                }
            }
        }

        return data;
    }

    /// <summary>
    /// Same weighted draw as GetExploreItem, but it uses each entry's single _seedCamp weight
    /// instead of a seedType column.
    /// </summary>
    public List<DesignExplore> GetExploreItemCamp(int type, int eventType, int count)
    {
        List<DesignExplore> data = new List<DesignExplore>();
        List<DesignExplore> sameTypeData = GetExploreItemSameType(type, eventType);

        int seedCount = 0;
        int extrData = 0;
        foreach (DesignExplore Item in sameTypeData)
        {
            seedCount = seedCount + Item._seedCamp;
        }

        for (int i = 0; i < count; i++)
        {
            extrData = Util.Next(seedCount);
            int goalValue = 0;
            foreach (DesignExplore Item in sameTypeData)
            {
                goalValue += Item._seedCamp;
                if (extrData < goalValue)
                {
                    data.Add(Item);
                    break;
                }
            }
        }

        return data;
    }

    /// <summary>
    /// Filters the explore item rows on both type and event type and keeps table order, returning a
    /// new list that is empty when nothing matches. The weighted draws walk their candidates in
    /// this order, so the order affects which entry a given drawn value selects.
    /// </summary>
    public List<DesignExplore> GetExploreItemSameType(int type, int eventType)
    {
        List<DesignExplore> data = new List<DesignExplore>();
        foreach (DesignExplore exploreData in _dicDesignExploreItem)
        {
            if (type != exploreData._type)
                continue;

            if (eventType != exploreData._eventType)
                continue;

            data.Add(exploreData);
        }

        return data;
    }

    /// <summary>
    /// Falls back to an empty map after NoData for an unknown item. It then returns a new
    /// dictionary built from the entries sorted by key, so the caller gets a separate dictionary
    /// from the stored one, although the DesignWorld values are shared.
    /// </summary>
    public Dictionary<int, DesignWorld> GetExploreItemFromItemIdToWorldList(int itemId)
    {
        Dictionary<int, DesignWorld> world = null;

        if (false == _dicDesignExploreItemFromItemIdToWorldList.TryGetValue(itemId, out world))
        {
            NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, itemId);
            world = new Dictionary<int, DesignWorld>();
        }

        return world.OrderBy(val => val.Key).ToDictionary(val => val.Key, val => val.Value);
    }

    /// <summary>
    /// Makes one weighted draw over the monster rows of this type and event type, summing weights
    /// while it filters instead of calling GetExploreMonsterSameType. The result is null when no
    /// row matches or the drawn value reaches no cumulative total.
    /// </summary>
    public DesignExplore GetExploreMonster(int type, int eventType, int seedType)
    {
        DesignExplore data = null;
        List<DesignExplore> sameTypeData = new List<DesignExplore>();
        int seedCount = 0;
        List<DesignSkillFunction> mulList = new List<DesignSkillFunction>();


        int extrData = 0;

        foreach (DesignExplore exploreData in _dicDesignExploreMonster)
        {
            if (type != exploreData._type)
                continue;

            if (eventType != exploreData._eventType)
                continue;

            extrData = exploreData._seedList[seedType];
            seedCount = seedCount + extrData;
            sameTypeData.Add(exploreData);
        }

        int probabilityValue = Util.Next(seedCount);
        int goalValue = 0;
        foreach (DesignExplore Item in sameTypeData)
        {
            extrData = Item._seedList[seedType];
            goalValue += extrData;
            if (probabilityValue < goalValue)
            {
                data = Item;
                break;
            }
        }

        return data;
    }

    /// <summary>
    /// Same filter as GetExploreItemSameType, applied to the monster rows.
    /// </summary>
    public List<DesignExplore> GetExploreMonsterSameType(int type, int eventType)
    {
        List<DesignExplore> data = new List<DesignExplore>();
        foreach (DesignExplore exploreData in _dicDesignExploreMonster)
        {
            if (type != exploreData._type)
                continue;

            if (eventType != exploreData._eventType)
                continue;

            data.Add(exploreData);
        }

        return data;
    }

    /// <summary>
    /// Same sorted copy and empty fallback as GetExploreItemFromItemIdToWorldList, over the monster
    /// table.
    /// </summary>
    public Dictionary<int, DesignWorld> GetExploreMonsterFromMonsterIdToWorldList(int dungeonId)
    {
        Dictionary<int, DesignWorld> world = null;

        if (false == _dicDesignExploreMonsterFromMonsterIdToWorldList.TryGetValue(dungeonId, out world))
        {
            NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, dungeonId);
            world = new Dictionary<int, DesignWorld>();
        }

        return world.OrderBy(val => val.Key).ToDictionary(val => val.Key, val => val.Value);
    }

    /// <summary>
    /// Same single weighted draw as GetExploreMonster, over the dungeon rows; it returns null when
    /// nothing is selected.
    /// </summary>
    public DesignExplore GetExploreDungeon(int type, int eventType, int seedType)
    {
        DesignExplore data = null;
        List<DesignExplore> sameTypeData = new List<DesignExplore>();
        int seedCount = 0;

        foreach (DesignExplore exploreData in _dicDesignExploreDungeon)
        {
            if (type != exploreData._type)
                continue;

            if (eventType != exploreData._eventType)
                continue;

            seedCount += exploreData._seedList[seedType];
            sameTypeData.Add(exploreData);
        }

        int probablitity = Util.Next(seedCount);
        int goalValue = 0;
        foreach (DesignExplore item in sameTypeData)
        {
            goalValue += item._seedList[seedType];
            if (probablitity < goalValue)
            {
                data = item;
                break;
            }
        }

        return data;
    }

    public List<DesignExplore> GetExploreDungeonSameType(int type, int eventType)
    {
        List<DesignExplore> data = new List<DesignExplore>();
        foreach (DesignExplore exploreData in _dicDesignExploreDungeon)
        {
            if (type != exploreData._type)
                continue;

            if (eventType != exploreData._eventType)
                continue;

            data.Add(exploreData);
        }

        return data;
    }

    /// <summary>
    /// Same sorted copy and empty fallback as the item version, over the dungeon table.
    /// </summary>
    public Dictionary<int, DesignWorld> GetExploreDungeonFromDungeonIdToWorldList(int dungeonId)
    {
        Dictionary<int, DesignWorld> world = null;

        if (false == _dicDesignExploreDungeonFromDungeonIdToWorldList.TryGetValue(dungeonId, out world))
        {
            NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, dungeonId);
            world = new Dictionary<int, DesignWorld>();
        }

        return world.OrderBy(val => val.Key).ToDictionary(val => val.Key, val => val.Value);
    }

    /// <summary>
    /// Same single weighted draw as GetExploreMonster, over the special dungeon rows.
    /// </summary>
    public DesignExplore GetExploreSpecialDungeon(int type, int eventType, int seedType)
    {
        DesignExplore data = null;
        List<DesignExplore> sameTypeData = new List<DesignExplore>();
        int seedCount = 0;

        foreach (DesignExplore exploreData in _dicDesignExploreSpecialDungeon)
        {
            if (type != exploreData._type)
                continue;

            if (eventType != exploreData._eventType)
                continue;

            seedCount += exploreData._seedList[seedType];
            sameTypeData.Add(exploreData);
        }

        int probablitity = Util.Next(seedCount);
        int goalValue = 0;
        foreach (DesignExplore item in sameTypeData)
        {
            goalValue += item._seedList[seedType];
            if (probablitity < goalValue)
            {
                data = item;
                break;
            }
        }

        return data;
    }

    public List<DesignExplore> GetExploreSpecialDungeonSameType(int type, int eventType)
    {
        List<DesignExplore> data = new List<DesignExplore>();
        foreach (DesignExplore exploreData in _dicDesignExploreSpecialDungeon)
        {
            if (type != exploreData._type)
                continue;

            if (eventType != exploreData._eventType)
                continue;

            data.Add(exploreData);
        }

        return data;
    }

    /// <summary>
    /// Same sorted copy and empty fallback as the item version, over the special dungeon table.
    /// </summary>
    public Dictionary<int, DesignWorld> GetExploreSpecialDungeonFromDungeonIdToWorldList(int dungeonId)
    {
        Dictionary<int, DesignWorld> world = null;

        if (false == _dicDesignExploreSpecialDungeonFromDungeonIdToWorldList.TryGetValue(dungeonId, out world))
        {
            NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, dungeonId);
            world = new Dictionary<int, DesignWorld>();
        }

        return world.OrderBy(val => val.Key).ToDictionary(val => val.Key, val => val.Value);
    }

    public Dictionary<int, DesignItem> GetDesignItem()
    {
        return _dicDesignItem;
    }

    /// <summary>
    /// Returns null for a missing index without calling NoData, unlike the neighbouring lookups.
    /// </summary>
    public DesignItem GetDesignItem(int index)
    {
        DesignItem val = null;
        if (false == _dicDesignItem.TryGetValue(index, out val))
        { }

        return val;
    }

    /// <summary>
    /// Keyed by the name string; on a miss NoData receives the name itself.
    /// </summary>
    public DesignItem GetDesignItemByName(string name)
    {
        DesignItem val = null;
        if (false == _dicDesignItemByName.TryGetValue(name, out val))
            NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, name);

        return val;
    }

    /// <summary>
    /// Returns the stored item list, not a copy.
    /// </summary>
    public List<DesignItem> GetItemList()
    {
        return _lstDesignItem;
    }

    /// <summary>
    /// Two-level lookup: item type, then detail type. A missing type is reported and skips the
    /// second lookup. A missing detail type is reported with both values joined as "type,
    /// detailType". In either case the caller gets a new empty list rather than null, while a hit
    /// returns the stored list itself.
    /// </summary>
    public List<DesignItem> GetItemListFromDetailType(int type, int detailType)
    {
        Dictionary<int, List<DesignItem>> lstDesign = null;
        if (false == _dicDesignItemFromDetailType.TryGetValue(type, out lstDesign))
            NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, type);

        List<DesignItem> lstValue = null;
        if (lstDesign != null && false == lstDesign.TryGetValue(detailType, out lstValue))
            NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, type.ToString() + ", " + detailType.ToString());

        if (lstValue == null)
            lstValue = new List<DesignItem>();

        return lstValue;
    }

    /// <summary>
    /// A missing item is reported and gives 0, because TryGetValue leaves the byte at its default.
    /// </summary>
    public byte GetMaxItemEnchantLevel(int itemId)
    {
        byte val = 0;
        if (false == _maxItemEnchantLevel.TryGetValue(itemId, out val))
            NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, itemId);

        return val;
    }

    /// <summary>
    /// Reports a missing item by its id and a missing level by "itemId, level", returning null in
    /// both cases.
    /// </summary>
    public DesignItemEnchant GetItemEnchant(int itemId, byte level)
    {
        DesignItemEnchant val = null;

        Dictionary<byte, DesignItemEnchant> lstValue = null;
        if (false == _dicDesignItemEnchant.TryGetValue(itemId, out lstValue))
        {
            NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, itemId);
            return val;
        }

        if (false == lstValue.TryGetValue(level, out val))
        {
            NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, itemId.ToString() + ", " + level.ToString());
            return val;
        }
        
        return val;
    }

    /// <summary>
    /// Tries the cache _dicDesignItemMagic first. On a miss, the first range row in list order
    /// whose _rangeMax is not below magicID decides which XML table is read. Only the upper bound
    /// is compared, so the outcome depends on the range rows' order. If no range covers the id, or
    /// its table has no row for it, NoData is called and null is returned.
    /// </summary>
    public DesignItemMagic GetItemMagic(int magicID)
    {
        DesignItemMagic data = null;

        if(false == _dicDesignItemMagic.TryGetValue(magicID, out data))
        {
            foreach (DesignItemMagicRange tableInformation in _dicDesignItemMagicRange)
            {
                if (magicID <= tableInformation._rangeMax)
                {
                    data = GetItemMagic(magicID, tableInformation);
                    break;
                }
            } 
        }

        if (data == null)
            NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, magicID);

        return data;
    }

    /// <summary>
    /// Loads and parses the whole XML table named by the range on every call, then scans the
    /// children of /Root for the first node whose "b" attribute equals magicID. Only that node
    /// becomes an object, and the loop stops after it; with no such node the result is null.
    /// </summary>
    public DesignItemMagic GetItemMagic(int magicID, DesignItemMagicRange designItemMagicRange)
    {
        XmlDocument xmlDoc = LoadXMLTableData("XML/", designItemMagicRange._table);
        XmlNode root = xmlDoc.SelectSingleNode("/Root"); 
        XmlNodeList list = root.ChildNodes; 
        DesignItemMagic designItemMagic = null;

        int designID = 0;
        foreach (XmlNode node in list)
        {
            designID = UtilXml.GetAttrVal_I(node, "b");
            if (magicID != designID)
                continue;

            designItemMagic = new DesignItemMagic();
            designItemMagic._id = designID;
            designItemMagic._itemType = UtilXml.GetAttrVal_I(node, "c");
            designItemMagic._itemDetailType = UtilXml.GetAttrVal_I(node, "d");
            int detailType = designItemMagic._itemDetailType;
            designItemMagic._grade = UtilXml.GetAttrVal_I(node, "e");
            designItemMagic._seed = UtilXml.GetAttrVal_I(node, "f");
            string conditionList = UtilXml.GetAttrVal_S(node, "h");
            string functionValueList = UtilXml.GetAttrVal_S(node, "i");
            string idList = UtilXml.GetAttrVal_S(node, "g");
            // Splitting drops empty entries, so "1,,2" yields two items, not three.
            string[] strList = conditionList.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            string[] functionValueStrList = functionValueList.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            string[] idListStrList = idList.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            // Functions are built only when all three lists have the same length, pairing entries
            // by position. On a mismatch the row keeps an empty function list without an error.
            // int.Parse throws FormatException on a non-numeric entry.
            if (strList.Length == functionValueStrList.Length && functionValueStrList.Length == idListStrList.Length)
            {
                for (int strLength = 0; strLength < strList.Length; ++strLength)
                {
                    DesignSkillFunction functionValue = new DesignSkillFunction();
                    functionValue._type = int.Parse(idListStrList[strLength]);
                    functionValue._condition = int.Parse(strList[strLength]);
                    functionValue._value = int.Parse(functionValueStrList[strLength]);
                    designItemMagic._functionList.Add(functionValue);
                }
            }

            // Orders the functions by _type; List.Sort is not stable, so functions that share a
            // type may change their relative order.
            designItemMagic._functionList.Sort((DesignSkillFunction x, DesignSkillFunction y) =>
            {
                return x._type.CompareTo(y._type);
            });

            designItemMagic._plusAuctionValue = UtilXml.GetAttrVal_L(node, "j");

            // Adds the row to the cache only when its id is absent. A direct call for an id
            // already cached therefore leaves the first object in the cache but returns the
            // freshly parsed one.
            if (false == _dicDesignItemMagic.ContainsKey(designItemMagic._id))
            {
                _dicDesignItemMagic.Add(designItemMagic._id, designItemMagic);
            }
            break;
        }

        return designItemMagic;
    }

    public DesignItemGrade GetDesignItemGrade(int index)
    {
        DesignItemGrade val = null;
        if (false == _dicDesignItemGrade.TryGetValue(index, out val))
            NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, index);

        return val;
    }
}
