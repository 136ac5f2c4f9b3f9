/*
 * Coroutines that fill the design tables on TableManager from XML files: dungeon states, dungeon
 * extensions, towns, pubs, facilities, facility states, facility levels, productions, adventurers
 * and attributes. Each loader clears its target collections, treats every child node of the Root
 * element as one row, copies that row's attributes into a new record, and adds the record to a
 * primary dictionary plus any lookup indexes derived from it. All loaders share the
 * _waitFrameCount field and yield a WaitForEndOfFrame after every FRAME_RATE rows, so a large
 * table is spread across frames. xmlLoadDesignProduction reads _dicDesignFacilityByProductionType,
 * so xmlLoadDesignFacility has to finish before it in the same load.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// ※テーブル参照が多数必要なものを格納
/// key:ID
/// value:TABLEの参照テーブル
/// </summary>
public partial class TableManager
{
	/// <summary>
	/// Loads the dungeonState table into _dicDesignDungeonState, keyed by the id attribute; a Root
	/// with no children leaves the dictionary empty.
	/// </summary>
	IEnumerator xmlLoadDesignDungeonState()
	{
		// If the document has no Root element, SelectSingleNode returns null and reading
		// ChildNodes on the next line throws.
		XmlDocument doc = LoadXMLTableData("XML/", "dungeonState");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;

		// Clearing first lets this coroutine be run again without Add failing on ids left over
		// from an earlier load.
		_dicDesignDungeonState.Clear();

		foreach (XmlNode node in langNodeList)
		{
			DesignDungeonState Temp = new DesignDungeonState();
			
			Temp._index = UtilXml.GetAttrVal_I(node, "id");
            Temp._minPercent = UtilXml.GetAttrVal_I(node, "minPercentage");
            Temp._maxPercent = UtilXml.GetAttrVal_I(node, "maxPercentage");
			Temp._name = UtilXml.GetAttrVal_I(node, "name");
			Temp._desctiption = UtilXml.GetAttrVal_I(node, "description");
			Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
			Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
			Temp._image = UtilXml.GetAttrVal_S(node, "image");
            Temp._talk = UtilXml.GetAttrVal_I(node, "talk");
            Temp._visitItemCount = UtilXml.GetAttrVal_I(node, "visitItemCount");
			// Dictionary.Add throws ArgumentException on a repeated id, so each id in the file
			// must be unique.
			_dicDesignDungeonState.Add(Temp._index, Temp);

			// Every FRAME_RATE rows the counter resets and the coroutine pauses until the end of
			// the frame. The counter is a shared field that is not reset on entry, so the first
			// pause in this table can come after fewer rows if an earlier loader left it part way.
			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}
	/// <summary>
	/// Loads dungeonExtend into a two-level lookup, _dicDesignDungeonExtend[type][extendLevel],
	/// with the item cost of each level parsed from two comma-separated attributes.
	/// </summary>
	IEnumerator xmlLoadDesignDungeonExtend()
	{
		XmlDocument doc = LoadXMLTableData("XML/", "dungeonExtend");
		XmlNode rootNode = doc.SelectSingleNode("/Root");
		XmlNodeList langNodeList = rootNode.ChildNodes;

		_dicDesignDungeonExtend.Clear();

		foreach (XmlNode node in langNodeList)
		{
			DesignDungeonExtend Temp = new DesignDungeonExtend();
            
			Temp._index = UtilXml.GetAttrVal_I(node, "id");
            Temp._type = UtilXml.GetAttrVal_I(node, "type");
            Temp._level = UtilXml.GetAttrVal_I(node, "extendLevel");
            string strId = UtilXml.GetAttrVal_S(node, "needItemType");
            string strCount = UtilXml.GetAttrVal_S(node, "needItemValue");
            // The two attributes are parallel lists matched by position: needItemType "3,8" with
            // needItemValue "100,5" gives {3:100, 8:5}. RemoveEmptyEntries drops blank pieces, so
            // "3,,8" still counts as two ids.
            string[] strIdList = strId.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
            string[] strCountList = strCount.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
            // If the lists differ in length the record keeps an empty cost list instead of pairing
            // by position; a non-numeric piece makes int.Parse throw.
            if (strIdList.Length == strCountList.Length)
            {
                for (int i = 0; i < strIdList.Length; i++)
                {
                    int keyId = int.Parse(strIdList[i]);
                    int value = int.Parse(strCountList[i]);
                    // A repeated item id keeps its last count: ids "5,5" with counts "3,7" end as
                    // {5:7}.
                    if (Temp._needItemList.ContainsKey(keyId))
                        Temp._needItemList.Remove(keyId);
                    Temp._needItemList.Add(keyId, value);
                }
            }
			
            // Rows are grouped by type, and within a type each extendLevel may appear only once or
            // the inner Add throws.
            Dictionary<int, DesignDungeonExtend> list = null;
            if (_dicDesignDungeonExtend.TryGetValue(Temp._type, out list))
            {
                list.Add(Temp._level, Temp);
            }
            else
            {
                list = new Dictionary<int, DesignDungeonExtend>();
                list.Add(Temp._level, Temp);
                _dicDesignDungeonExtend.Add(Temp._type, list);
            }

			_waitFrameCount++;
			if (_waitFrameCount >= FRAME_RATE)
			{
				_waitFrameCount = 0;
				yield return new WaitForEndOfFrame();
			}
		}
	}

    /// <summary>
    /// Loads the town table into _dicDesignTown by id and _dicDesignTownByGrade by grade, and
    /// tracks the highest type-1 id, the lowest id of the other types, and the largest facility
    /// limit for each group.
    /// </summary>
    IEnumerator xmlLoadDesignTown()
    {
        XmlDocument doc = LoadXMLTableData("XML/", "town");
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _dicDesignTown.Clear();
        _dicDesignTownByGrade.Clear();

        foreach (XmlNode node in langNodeList)
        {
            DesignTown Temp = new DesignTown();

            Temp._index = UtilXml.GetAttrVal_I(node, "id");
            // type is narrowed to byte and maxFacility to short, so values outside those ranges
            // are stored truncated.
            Temp._type = (byte)UtilXml.GetAttrVal_I(node, "type");
            Temp._name = UtilXml.GetAttrVal_I(node, "name");
            Temp._grade = UtilXml.GetAttrVal_I(node, "grade");
            Temp._maxFacility = (short)UtilXml.GetAttrVal_I(node, "maxFacility");
            Temp._characterEquipment = UtilXml.GetAttrVal_I(node, "characterEquipment");
            Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
            Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
            Temp._image = UtilXml.GetAttrVal_S(node, "image");
            Temp._needIndustry = UtilXml.GetAttrVal_I(node, "needIndustry");
            Temp._needHonor = UtilXml.GetAttrVal_I(node, "needHonor");
            string strId = UtilXml.GetAttrVal_S(node, "needChangeItemType");
            string strCount = UtilXml.GetAttrVal_S(node, "needChangeItemValue");
            string[] strIdList = strId.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
            string[] strCountList = strCount.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
            // Same positional id/count pairing as the dungeon extension cost: lists of different
            // lengths leave _needChangeItemList empty, and a repeated id keeps its last count.
            if (strIdList.Length == strCountList.Length)
            {
                for (int i = 0; i < strIdList.Length; i++)
                {
                    int keyId = int.Parse(strIdList[i]);
                    int value = int.Parse(strCountList[i]);
                    if (Temp._needChangeItemList.ContainsKey(keyId))
                        Temp._needChangeItemList.Remove(keyId);
                    Temp._needChangeItemList.Add(keyId, value);
                }
            }
            Temp._needUpgradePoint = UtilXml.GetAttrVal_I(node, "needUpgradePoint");

            // Each id must be unique here; a duplicate throws before the grade index is updated.
            _dicDesignTown.Add(Temp._index, Temp);
            // Towns of the same grade collect into one list in file order, created the first time
            // that grade is seen.
            List<DesignTown> list = null;
            if (_dicDesignTownByGrade.ContainsKey(Temp._grade))
                _dicDesignTownByGrade.TryGetValue(Temp._grade, out list);
            else
            {
                list = new List<DesignTown>();
                _dicDesignTownByGrade.Add(Temp._grade, list);
            }
            list.Add(Temp);
            
			// Rows with type 1 raise _lastTownId to the largest id and _maxFacility to the largest
			// maxFacility among them; rows of any other type feed the agit values instead.
			if(Temp._type == 1) 
			{
	            if (_lastTownId < Temp._index)
	                _lastTownId = Temp._index;
	            if (_maxFacility < Temp._maxFacility)
	                _maxFacility = Temp._maxFacility;
            }
			else
			{
				// _firstAgitId keeps the smallest id, so it must hold a value above every agit id
				// before loading, or no row will lower it. The four extremes are compared against
				// whatever the fields hold when the loop starts, since this method does not reset
				// them.
				if(_firstAgitId > Temp._index)
					_firstAgitId = Temp._index;
				if (_maxAgitFacility < Temp._maxFacility)
					_maxAgitFacility = Temp._maxFacility;
			}

            _waitFrameCount++;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
        }
    }
    /// <summary>
    /// Loads the pub table into _dicDesignPub keyed by id, one record per row with level, slot,
    /// reset time and gacha group.
    /// </summary>
    IEnumerator xmlLoadDesignPub()
    {
        XmlDocument doc = LoadXMLTableData("XML/", "pub");
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _dicDesignPub.Clear();

        foreach (XmlNode node in langNodeList)
        {
            DesignPub Temp = new DesignPub();

            Temp._index = UtilXml.GetAttrVal_I(node, "id");
            Temp._level = UtilXml.GetAttrVal_I(node, "level");
            Temp._slot = UtilXml.GetAttrVal_I(node, "slot");
            Temp._resetTime = UtilXml.GetAttrVal_I(node, "resetTime");
            Temp._gachaGroupId = UtilXml.GetAttrVal_I(node, "gachaGroupId");

            _dicDesignPub.Add(Temp._index, Temp);

            _waitFrameCount++;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
        }
    }
    /// <summary>
    /// Loads the facility table into _dicDesignFacility and four secondary indexes, each mapping a
    /// key to an id-keyed dictionary of facilities: build type (canBuild), required town grade,
    /// production type, and reward item type.
    /// </summary>
    IEnumerator xmlLoadDesignFacility()
    {
        XmlDocument doc = LoadXMLTableData("XML/", "facility");
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _dicDesignFacility.Clear();
        _dicDesignFacilityByBuildType.Clear();
		_dicDesignFacilityByGrade.Clear();
        _dicDesignFacilityByProductionType.Clear();
        // Reset here because it counts type-1 rows over the whole table.
        _cntProfitFacility = 0;
        _dicDesignFacilityFromItemIdToFacilityList.Clear();

        // One variable is reused for every index below; each branch either fetches the existing
        // inner dictionary or creates and registers a new one before the row is added.
        Dictionary<int, DesignFacility> subList = null;
        foreach (XmlNode node in langNodeList)
        {
            DesignFacility Temp = new DesignFacility();

            Temp._index = UtilXml.GetAttrVal_I(node, "id");
            Temp._type = UtilXml.GetAttrVal_I(node, "type");
            Temp._productionType = UtilXml.GetAttrVal_I(node, "productionType");
            Temp._name = UtilXml.GetAttrVal_I(node, "name");
            Temp._getMoney = UtilXml.GetAttrVal_I(node, "getMoney");
            Temp._buildType = (DesignFacility.BuildType)UtilXml.GetAttrVal_I(node, "canBuild");
            string strId = UtilXml.GetAttrVal_S(node, "needItemType");
            string strCount = UtilXml.GetAttrVal_S(node, "needItemValue");
            string[] strIdList = strId.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
            string[] strCountList = strCount.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
            // Unlike the other pairings this runs whenever the id attribute is non-empty and
            // indexes the count list by the same position, so every id needs a count at the same
            // position; a repeated id keeps its last count.
            if (strId.Length > 0)
            {
                for (int i = 0; i < strIdList.Length; i++)
                {
                    int keyId = int.Parse(strIdList[i]);
                    int value = int.Parse(strCountList[i]);
                    if (Temp._buildItemPrice.ContainsKey(keyId))
                        Temp._buildItemPrice.Remove(keyId);
                    Temp._buildItemPrice.Add(keyId, value);
                }
            }
            Temp._canMaxBuild = UtilXml.GetAttrVal_I(node, "canMaxBuild");
            Temp._needTownGrade = UtilXml.GetAttrVal_I(node, "needTownGrade");
            Temp._needIndustry = UtilXml.GetAttrVal_I(node, "needIndustry");
            // Only the exact value 1 counts as demolishable; 0, 2 or any other value gives false.
            Temp._canDemolish = UtilXml.GetAttrVal_I(node, "canDemolish") == 1 ? true : false;
            Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
            Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
            Temp._image = UtilXml.GetAttrVal_S(node, "image");
            Temp._description = UtilXml.GetAttrVal_I(node, "description");

            Temp._rewardTurn = UtilXml.GetAttrVal_I(node, "rewardTurn");
            Temp._rewardItemType = UtilXml.GetAttrVal_I(node, "rewardItemType");
            Temp._rewardItemValue = UtilXml.GetAttrVal_I(node, "rewardItemValue");

            Temp._limitCount = UtilXml.GetAttrVal_I(node, "limitCount");
            Temp._skillId = UtilXml.GetAttrVal_I(node, "skillId");
            // The adventurer requirement uses the equal-length pairing: mismatched lists leave
            // _needAdventurer empty.
            strId = UtilXml.GetAttrVal_S(node, "needAdventurerType");
            strCount = UtilXml.GetAttrVal_S(node, "needAdventurerValue");
            strIdList = strId.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
            strCountList = strCount.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
            if (strIdList.Length == strCountList.Length)
            {
                for (int i = 0; i < strIdList.Length; i++)
                {
                    int keyId = int.Parse(strIdList[i]);
                    int value = int.Parse(strCountList[i]);
                    if (Temp._needAdventurer.ContainsKey(keyId))
                        Temp._needAdventurer.Remove(keyId);
                    Temp._needAdventurer.Add(keyId, value);
                }
            }

            // The primary Add runs first, so a duplicate id throws before any secondary index sees
            // the row and the inner Adds cannot hit a repeated id.
            _dicDesignFacility.Add(Temp._index, Temp);
            if (_dicDesignFacilityByBuildType.ContainsKey(Temp._buildType))
            {
                subList = null;
                _dicDesignFacilityByBuildType.TryGetValue(Temp._buildType, out subList);
            }
            else
            {
                subList = new Dictionary<int, DesignFacility>();
                _dicDesignFacilityByBuildType.Add(Temp._buildType, subList);
            }
            subList.Add(Temp._index, Temp);

            if (_dicDesignFacilityByGrade.ContainsKey(Temp._needTownGrade))
            {
                subList = null;
                _dicDesignFacilityByGrade.TryGetValue(Temp._needTownGrade, out subList);
            }
            else
            {
                subList = new Dictionary<int, DesignFacility>();
                _dicDesignFacilityByGrade.Add(Temp._needTownGrade, subList);
            }
            subList.Add(Temp._index, Temp);

            if (_dicDesignFacilityByProductionType.ContainsKey(Temp._productionType))
            {
                subList = null;
                _dicDesignFacilityByProductionType.TryGetValue(Temp._productionType, out subList);
            }
            else
            {
                subList = new Dictionary<int, DesignFacility>();
                _dicDesignFacilityByProductionType.Add(Temp._productionType, subList);
            }
            subList.Add(Temp._index, Temp);

            // _cntProfitFacility ends as the number of rows whose type is exactly 1.
            if (Temp._type == 1)
                ++_cntProfitFacility;
            // Only positive reward item types are indexed; a row with 0 or a negative value is
            // absent from the reward-item lookup.
            if (0 < Temp._rewardItemType)
            {
                if (_dicDesignFacilityFromItemIdToFacilityList.ContainsKey(Temp._rewardItemType))
                {
                    subList = null;
                    _dicDesignFacilityFromItemIdToFacilityList.TryGetValue(Temp._rewardItemType, out subList);
                }
                else
                {
                    subList = new Dictionary<int, DesignFacility>();
                    _dicDesignFacilityFromItemIdToFacilityList.Add(Temp._rewardItemType, subList);
                }
                subList.Add(Temp._index, Temp);
            }

            _waitFrameCount++;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
        }
    }
    /// <summary>
    /// Loads facilityState into _dicDesignFacilityState keyed by id, with two image sets per state.
    /// </summary>
    IEnumerator xmlLoadDesignFacilityState()
    {
        XmlDocument doc = LoadXMLTableData("XML/", "facilityState");
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _dicDesignFacilityState.Clear();

        foreach (XmlNode node in langNodeList)
        {
            DesignFacilityState Temp = new DesignFacilityState();

            Temp._index = UtilXml.GetAttrVal_I(node, "id");
            // The percentage bounds are read with GetAttrVal_D here, whereas the dungeon state
            // table reads its bounds with GetAttrVal_I.
            Temp._minPercentage = UtilXml.GetAttrVal_D(node, "minPercentage");
            Temp._maxPercentage = UtilXml.GetAttrVal_D(node, "maxPercentage");
            Temp._name = UtilXml.GetAttrVal_I(node, "name");
            Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
            Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
            Temp._image = UtilXml.GetAttrVal_S(node, "image");
            Temp._stateFolder = UtilXml.GetAttrVal_S(node, "stateFolder");
            Temp._stateAtlas = UtilXml.GetAttrVal_S(node, "stateAtlas");
            Temp._stateImage = UtilXml.GetAttrVal_S(node, "stateImage");
            Temp._stateDescription = UtilXml.GetAttrVal_I(node, "stateDescription");

            _dicDesignFacilityState.Add(Temp._index, Temp);

            _waitFrameCount++;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
        }
    }
    /// <summary>
    /// Loads facilityLevel rows into _dicDesignFacilityLevel in file order and records the highest
    /// level seen for each facility id in _dicDesignFacilityLevelForMaxLevel.
    /// </summary>
    IEnumerator xmlLoadDesignFacilityLevel()
    {
        XmlDocument doc = LoadXMLTableData("XML/", "facilityLevel");
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _dicDesignFacilityLevel.Clear();

        foreach (XmlNode node in langNodeList)
        {
            DesignFacilityLevel Temp = new DesignFacilityLevel();

            Temp._facilityID = UtilXml.GetAttrVal_I(node, "facilityId");
            Temp._level = UtilXml.GetAttrVal_I(node, "level");
            // supply is a single comma-separated list of integers, kept in order with no id/count
            // pairing.
            string strId = UtilXml.GetAttrVal_S(node, "supply");
            string[] strIdList = strId.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < strIdList.Length; i++)
            {
                Temp._supply.Add(int.Parse(strIdList[i]));
            }
            strId = UtilXml.GetAttrVal_S(node, "needItemType");
            string strCount = UtilXml.GetAttrVal_S(node, "needItemValue");
            strIdList = strId.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
            string[] strCountList = strCount.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
            if (strIdList.Length == strCountList.Length)
            {
                for (int i = 0; i < strIdList.Length; i++)
                {
                    int keyId = int.Parse(strIdList[i]);
                    int value = int.Parse(strCountList[i]);
                    if (Temp._needItemList.ContainsKey(keyId))
                        Temp._needItemList.Remove(keyId);
                    Temp._needItemList.Add(keyId, value);
                }
            }

            // Rows are added without a key, so repeated facilityId/level pairs are all kept.
            _dicDesignFacilityLevel.Add(Temp);

            // The first row for a facility id sets its level; later rows replace it only when
            // higher. Rows (7,1), (7,3), (7,2) leave 3 for facility 7. Replacement is a Remove
            // followed by Add because Add would throw on the existing key.
            if (!_dicDesignFacilityLevelForMaxLevel.ContainsKey(Temp._facilityID))
                _dicDesignFacilityLevelForMaxLevel.Add(Temp._facilityID, Temp._level);
            else
            {
                int level = 0;
                _dicDesignFacilityLevelForMaxLevel.TryGetValue(Temp._facilityID, out level);
                if (level < Temp._level)
                {
                    _dicDesignFacilityLevelForMaxLevel.Remove(Temp._facilityID);
                    _dicDesignFacilityLevelForMaxLevel.Add(Temp._facilityID, Temp._level);
                }
            }

            _waitFrameCount++;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
        }
    }
    /// <summary>
    /// Loads the production table into _dicDesignProduction by id and _dicDesignProductionByType by
    /// production type, and builds _dicDesignProductionFromItemIdToFacilityList, which maps each
    /// produced item to the facilities able to make it.
    /// </summary>
    IEnumerator xmlLoadDesignProduction()
    {
        XmlDocument doc = LoadXMLTableData("XML/", "production");
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _dicDesignProduction.Clear();
        _dicDesignProductionByType.Clear();
        _dicDesignProductionFromItemIdToFacilityList.Clear();

        foreach (XmlNode node in langNodeList)
        {
            DesignProduction Temp = new DesignProduction();

            Temp._index = UtilXml.GetAttrVal_I(node, "id");
            Temp._level = UtilXml.GetAttrVal_I(node, "level");
            Temp._productionType = UtilXml.GetAttrVal_I(node, "productionType");
            Temp._productionItem = UtilXml.GetAttrVal_I(node, "productionItem");
            Temp._productionItemValue = UtilXml.GetAttrVal_I(node, "productionItemValue");
            // A productionItemValue of 0 is stored as 1, so each production yields at least one
            // item.
            if (Temp._productionItemValue == 0)
                Temp._productionItemValue = 1;
            string strId = UtilXml.GetAttrVal_S(node, "needItemType");
            string strCount = UtilXml.GetAttrVal_S(node, "needItemValue");
            string[] strIdList = strId.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
            string[] strCountList = strCount.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
            if (strIdList.Length == strCountList.Length)
            {
                for (int i = 0; i < strIdList.Length; i++)
                {
                    int keyId = int.Parse(strIdList[i]);
                    int value = int.Parse(strCountList[i]);
                    if (Temp._needItemList.ContainsKey(keyId))
                        Temp._needItemList.Remove(keyId);
                    Temp._needItemList.Add(keyId, value);
                }
            }
            Temp._needIndustry = UtilXml.GetAttrVal_I(node, "needIndustry");
            Temp._limitCount = UtilXml.GetAttrVal_I(node, "limitCount");
            Temp._fuelPenalty = UtilXml.GetAttrVal_I(node, "fuelPenalty");

            _dicDesignProduction.Add(Temp._index, Temp);

            // Productions sharing a production type collect into one list in file order.
            List<DesignProduction> list = null;
            if (_dicDesignProductionByType.TryGetValue(Temp._productionType, out list))
            {
                list.Add(Temp);
            }
            else
            {
                list = new List<DesignProduction>();
                list.Add(Temp);
                _dicDesignProductionByType.Add(Temp._productionType, list);
            }

            // Relies on the facility index being filled already: when no facility has this
            // production type, the row adds nothing to the item lookup. Otherwise the facilities
            // of this type are copied into a new dictionary, merged with the facilities already
            // stored for the same item, and the entry is replaced. Item 300 made by type 2
            // (facilities 10, 11) and type 5 (facility 20) ends mapped to {10, 11, 20}.
            Dictionary<int, DesignFacility> sublist1 = null;
            if (_dicDesignFacilityByProductionType.TryGetValue(Temp._productionType, out sublist1))
            {
                Dictionary<int, DesignFacility> templist = new Dictionary<int, DesignFacility>();
                foreach (KeyValuePair<int, DesignFacility> item in sublist1)
                {
                    if (!templist.ContainsKey(item.Key))
                        templist.Add(item.Key, item.Value);
                }
                Dictionary<int, DesignFacility> sublist2 = null;
                if (_dicDesignProductionFromItemIdToFacilityList.TryGetValue(Temp._productionItem, out sublist2))
                {
                    foreach (KeyValuePair<int, DesignFacility> item in sublist2)
                    {
                        if (!templist.ContainsKey(item.Key))
                            templist.Add(item.Key, item.Value);
                    }
                    // The old entry is removed so the merged dictionary can be stored under the
                    // same item id with Add.
                    _dicDesignProductionFromItemIdToFacilityList.Remove(Temp._productionItem);
                }
                _dicDesignProductionFromItemIdToFacilityList.Add(Temp._productionItem, templist);
            }

            _waitFrameCount++;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
        }
    }
    /// <summary>
    /// Loads the adventurer table into _dicDesignAdventurer by id and builds
    /// _dicDesignAdventurerEachFacility, a reverse index from each demanded facility id to the
    /// adventurers that demand it.
    /// </summary>
    IEnumerator xmlLoadDesignAdventurer()
    {
        XmlDocument doc = LoadXMLTableData("XML/", "adventurer");
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _dicDesignAdventurer.Clear();
        _dicDesignAdventurerEachFacility.Clear();

        List<DesignAdventurer> subList = null;
        foreach (XmlNode node in langNodeList)
        {
            DesignAdventurer Temp = new DesignAdventurer();

            Temp._index = UtilXml.GetAttrVal_I(node, "id");
            Temp._name = UtilXml.GetAttrVal_I(node, "name");
            string strId = UtilXml.GetAttrVal_S(node, "demandFacilityType");
            string strCount = UtilXml.GetAttrVal_S(node, "demandFacilityValue");
            string[] strIdList = strId.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
            string[] strCountList = strCount.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
            // With mismatched id and count lists the demand list stays empty, and the adventurer
            // then appears in no facility's list.
            if (strIdList.Length == strCountList.Length)
            {
                for (int i = 0; i < strIdList.Length; i++)
                {
                    int keyId = int.Parse(strIdList[i]);
                    int value = int.Parse(strCountList[i]);
                    if (Temp._demandFacilityList.ContainsKey(keyId))
                        Temp._demandFacilityList.Remove(keyId);
                    Temp._demandFacilityList.Add(keyId, value);
                }
            }
            Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
            Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
            Temp._image = UtilXml.GetAttrVal_S(node, "image");

            _dicDesignAdventurer.Add(Temp._index, Temp);

            // The demand list is already keyed by facility id, so an adventurer is added at most
            // once under each facility id it names.
            foreach (KeyValuePair<int, int> item in Temp._demandFacilityList)
            {
                if (_dicDesignAdventurerEachFacility.ContainsKey(item.Key))
                {
                    subList = null;
                    _dicDesignAdventurerEachFacility.TryGetValue(item.Key, out subList);
                }
                else
                {
                    subList = new List<DesignAdventurer>();
                    _dicDesignAdventurerEachFacility.Add(item.Key, subList);
                }
                subList.Add(Temp);
            }

            _waitFrameCount++;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
        }
    }
    /// <summary>
    /// Loads the attribute table into _dicDesignAttribute keyed by id, storing for each attribute
    /// the ids read from winAttribute and loseAttribute.
    /// </summary>
    IEnumerator xmlLoadDesignAttribute()
    {
        XmlDocument doc = LoadXMLTableData("XML/", "attribute");
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _dicDesignAttribute.Clear();

        foreach (XmlNode node in langNodeList)
        {
            DesignAttribute Temp = new DesignAttribute();

            Temp._index = UtilXml.GetAttrVal_I(node, "id");
            Temp._name = UtilXml.GetAttrVal_I(node, "name");
            Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
            Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
            Temp._image = UtilXml.GetAttrVal_S(node, "image");
            Temp._winAttribute = UtilXml.GetAttrVal_I(node, "winAttribute");
            Temp._loseAttribute = UtilXml.GetAttrVal_I(node, "loseAttribute");

            _dicDesignAttribute.Add(Temp._index, Temp);

            _waitFrameCount++;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
        }
    }
}
