/*
 * Loads game design tables from XML into dictionaries on TableManager, with one coroutine per
 * table. Each loader clears its dictionaries, then turns every child of the /Root element into a
 * record and stores it under its id, type or date. All loaders share _waitFrameCount, so together
 * they yield once every FRAME_RATE rows, and a table spreads its work over frames. The
 * resource-type and relic-type loaders also build a reverse index from item id to qualifying
 * dungeons. That index reads _dicDesignDungeonFromResourceType, _dicDesignDungeonFromRelicType and
 * GetDungeonGrade, so those dungeon tables must be filled before these loaders run, or the index
 * stays empty. The ranking-reward loader builds a similar reverse index from item id to rewards.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;

public partial class TableManager
{
    #region Xml Load --------------------------------------------------------- 리소스 채굴 타입 관련 테이블

    /// <summary>
    /// Builds one DesignResourceType per row, keyed by its "type" attribute. It also fills
    /// _dicDesignResourceTypeFromItemIdToDungeonList, which maps each seeded item id to every
    /// dungeon whose highest reachable resource stat meets that item's requirement.
    /// </summary>
    IEnumerator xmlLoadDesignResourceType()
    {
        XmlDocument doc = LoadXMLTableData("XML/", "resourceType");

        // SelectSingleNode returns null when the document has no Root element, so the ChildNodes
        // read below would then throw.
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        // Both dictionaries are cleared first so that a reload replaces the data; otherwise the
        // Add calls below would throw on keys left from the previous load.
        _dicDesignResourceType.Clear();
        _dicDesignResourceTypeFromItemIdToDungeonList.Clear();

        foreach (XmlNode node in langNodeList)
        {
            DesignResourceType Temp = new DesignResourceType();

            Temp._index = UtilXml.GetAttrVal_I(node, "type");
            Temp._name = UtilXml.GetAttrVal_I(node, "name");
            Temp._description = UtilXml.GetAttrVal_I(node, "description");

            string strValue         = UtilXml.GetAttrVal_S(node, "needResourceStat");
            string strId            = UtilXml.GetAttrVal_S(node, "itemType");
            string strCount         = UtilXml.GetAttrVal_S(node, "itemValue");
            string strSeed          = UtilXml.GetAttrVal_S(node, "itemSeed");

            // RemoveEmptyEntries drops empty slots, so "5,,6" becomes two entries and every later
            // entry moves one position toward the front of its list.
            string[] strValueList   = strValue.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            string[] strIdList      = strId.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            string[] strCountList   = strCount.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            string[] strSeedList    = strSeed.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

            // The four lists are read by position, so they must all have the same length. For
            // example, stats "100,200", items "5,6", counts "1,1" and seeds "0" give lengths 2, 2,
            // 2 and 1, and the row keeps no resources at all.
            if (strIdList.Length == strCountList.Length && strCountList.Length == strValueList.Length && strValueList.Length == strSeedList.Length)
            {
                for (int index = 0; index < strIdList.Length; index++)
                {
                    DesignResource tempResource = new DesignResource();

                    // int.Parse throws on text that is not a number; the exception ends the
                    // coroutine and leaves the table partly loaded.
                    tempResource._stat = int.Parse(strValueList[index]);
                    tempResource._itemId = int.Parse(strIdList[index]);
                    tempResource._itemCount = int.Parse(strCountList[index]);
                    tempResource._seed = int.Parse(strSeedList[index]);

                    Temp._resourceList.Add(tempResource);
                }
            }

            // The row is stored before the reverse index is built; a repeated "type" value makes
            // Add throw.
            _dicDesignResourceType.Add(Temp._index, Temp);

            foreach (DesignResource type in Temp._resourceList)
            {
                // Only resources with a seed of 1 or more go into the reverse index; a seed of
                // zero or less keeps the item out of the dungeon lookup.
                if (1 > type._seed)
                    continue;

                Dictionary<int, DesignDungeon> dicDesignDungeon = null;
                // Dungeons are grouped by resource type. If no group exists for this type, the
                // item gets no entry from this row.
                if (true == _dicDesignDungeonFromResourceType.TryGetValue(Temp._index, out dicDesignDungeon))
                {
                    Dictionary<int, DesignDungeon> dungeonList = new Dictionary<int, DesignDungeon>();
                    foreach (KeyValuePair<int, DesignDungeon> pair in dicDesignDungeon)
                    {
                        DesignDungeonGrade designDungeonGrade = GetDungeonGrade(pair.Value._dungeonGrade);
                        // A dungeon whose grade cannot be resolved has no maxExtend, so it cannot
                        // be judged and is left out.
                        if (null == designDungeonGrade)
                            continue;

                        // This is the stat a dungeon reaches at its grade's full extension. For
                        // example, _resource 10, _growResource 5 and _maxExtend 4 give 10 + 5 × 4
                        // = 30, so a resource needing 25 qualifies and one needing 35 does not.
                        int dungeonStat = pair.Value._resource + (pair.Value._growResource * designDungeonGrade._maxExtend);

                        if (dungeonStat < type._stat)
                            continue;

                        if (false == dungeonList.ContainsKey(pair.Key))
                            dungeonList.Add(pair.Key, pair.Value);
                    }

                    // The same item id can appear in several resource types. Dungeons already
                    // indexed for it are merged into the new set, and the old entry is removed so
                    // that the Add below does not throw. For example, type 1 yields {3,4} and type
                    // 2 yields {4,9} for item 7, which ends as {3,4,9}.
                    Dictionary<int, DesignDungeon> dicDesignDungeonPrev = null;
                    if (true == _dicDesignResourceTypeFromItemIdToDungeonList.TryGetValue(type._itemId, out dicDesignDungeonPrev))
                    {
                        foreach (KeyValuePair<int, DesignDungeon> pair in dicDesignDungeonPrev)
                        {
                            if (false == dungeonList.ContainsKey(pair.Key))
                                dungeonList.Add(pair.Key, pair.Value);
                        }
                        _dicDesignResourceTypeFromItemIdToDungeonList.Remove(type._itemId);
                    }

                    // The entry is added even when no dungeon qualified, so an item can map to an
                    // empty dictionary.
                    _dicDesignResourceTypeFromItemIdToDungeonList.Add(type._itemId, dungeonList);
                }
            }

            // The counter is shared by every loader, so a yield can come part way through a table.
            // With FRAME_RATE at 30, the 30th row processed since the last yield, in any table,
            // triggers WaitForEndOfFrame and resets the count.
            _waitFrameCount++;
            if (FRAME_RATE <= _waitFrameCount)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
        }
    }

    #endregion        

    #region Xml Load --------------------------------------------------------- 유물 채굴 타입 관련 테이블

    /// <summary>
    /// Mirrors the resource-type loader for relics. It reads needRelicStat, fills _relicList and
    /// indexes each seeded item against _dicDesignDungeonFromRelicType, using _relic + _growRelic ×
    /// _maxExtend as each dungeon's stat.
    /// </summary>
    IEnumerator xmlLoadDesignRelicType()
    {
        XmlDocument doc = LoadXMLTableData("XML/", "relicType");

        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _dicDesignRelicType.Clear();
        _dicDesignRelicTypeFromItemIdToDungeonList.Clear();

        foreach (XmlNode node in langNodeList)
        {
            DesignRelicType Temp = new DesignRelicType();

            Temp._index = UtilXml.GetAttrVal_I(node, "type");
            Temp._name = UtilXml.GetAttrVal_I(node, "name");
            Temp._description = UtilXml.GetAttrVal_I(node, "description");

            string strValue         = UtilXml.GetAttrVal_S(node, "needRelicStat");
            string strId            = UtilXml.GetAttrVal_S(node, "itemType");
            string strCount         = UtilXml.GetAttrVal_S(node, "itemValue");
            string strSeed          = UtilXml.GetAttrVal_S(node, "itemSeed");

            string[] strValueList   = strValue.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            string[] strIdList      = strId.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            string[] strCountList   = strCount.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            string[] strSeedList    = strSeed.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

            // As with resources, all four lists must match in length, or the row keeps no relics.
            if (strIdList.Length == strCountList.Length && strCountList.Length == strValueList.Length && strValueList.Length == strSeedList.Length)
            {
                for (int cnt = 0; cnt < strIdList.Length; cnt++)
                {
                    DesignRelic temp = new DesignRelic();

                    temp._stat = int.Parse(strValueList[cnt]);
                    temp._itemId = int.Parse(strIdList[cnt]);
                    temp._itemCount = int.Parse(strCountList[cnt]);
                    temp._seed = int.Parse(strSeedList[cnt]);

                    Temp._relicList.Add(temp);
                }
            }

            _dicDesignRelicType.Add(Temp._index, Temp);

            foreach (DesignRelic type in Temp._relicList)
            {
                // Relics with a seed below 1 are left out of the item-to-dungeon index.
                if (1 > type._seed)
                    continue;

                Dictionary<int, DesignDungeon> dicDesignDungeon = null;
                if (true == _dicDesignDungeonFromRelicType.TryGetValue(Temp._index, out dicDesignDungeon))
                {
                    Dictionary<int, DesignDungeon> dungeonList = new Dictionary<int, DesignDungeon>();
                    foreach (KeyValuePair<int, DesignDungeon> pair in dicDesignDungeon)
                    {
                        DesignDungeonGrade designDungeonGrade = GetDungeonGrade(pair.Value._dungeonGrade);
                        if (null == designDungeonGrade)
                            continue;

                        // A dungeon qualifies when its stat at full extension reaches the relic's
                        // required stat; an unresolved grade skips the dungeon.
                        int dungeonStat = pair.Value._relic + (pair.Value._growRelic * designDungeonGrade._maxExtend);

                        if (dungeonStat < type._stat)
                            continue;

                        if (false == dungeonList.ContainsKey(pair.Key))
                            dungeonList.Add(pair.Key, pair.Value);
                    }

                    // Dungeons found for the same item under earlier relic types are merged in,
                    // and the old entry is replaced, so an item that appears in several relic
                    // types maps to the union of their dungeons.
                    Dictionary<int, DesignDungeon> dicDesignDungeonPrev = null;
                    if (true == _dicDesignRelicTypeFromItemIdToDungeonList.TryGetValue(type._itemId, out dicDesignDungeonPrev))
                    {
                        foreach (KeyValuePair<int, DesignDungeon> pair in dicDesignDungeonPrev)
                        {
                            if (false == dungeonList.ContainsKey(pair.Key))
                                dungeonList.Add(pair.Key, pair.Value);
                        }
                        _dicDesignRelicTypeFromItemIdToDungeonList.Remove(type._itemId);
                    }

                    _dicDesignRelicTypeFromItemIdToDungeonList.Add(type._itemId, dungeonList);
                }
            }

            _waitFrameCount++;
            if (FRAME_RATE <= _waitFrameCount)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
        }
    }

    #endregion        

    #region Xml Load --------------------------------------------------------- 스킬 관련 테이블

    /// <summary>
    /// Builds a two-level table: skill id, then level byte, then DesignSkill. Each row adds one
    /// level of one skill, so rows for the same id with different levels share an inner dictionary.
    /// </summary>
    IEnumerator xmlLoadDesignSkill()
    {
        XmlDocument doc = LoadXMLTableData("XML/", "skill");
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _dicDesignSkill.Clear();

        // The variable is reused across rows and always set by the TryGetValue or the creation
        // below before use.
        Dictionary<byte, DesignSkill> list = null;
        foreach (XmlNode node in langNodeList)
        {

            DesignSkill Temp = new DesignSkill();

            Temp._index = UtilXml.GetAttrVal_I(node, "id");
            // The cast to byte keeps only the low 8 bits in an unchecked context, so a level of
            // 256 would be stored as 0.
            Temp._level = (byte)UtilXml.GetAttrVal_I(node, "level");
            Temp._name = UtilXml.GetAttrVal_I(node, "name");
            Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
            Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
            Temp._image = UtilXml.GetAttrVal_S(node, "image");
            Temp._backFolder = UtilXml.GetAttrVal_S(node, "backgroundFolder");
            Temp._backAtlas = UtilXml.GetAttrVal_S(node, "backgroundAtlas");
            Temp._backImage = UtilXml.GetAttrVal_S(node, "backgroundImage");
            // Only the exact value 1 turns these flags on; 2 or -1 read as false.
            Temp._attackSpeedOn = 1 == UtilXml.GetAttrVal_I(node, "attackSpeedOn") ? true : false;
            Temp._attackCountUp = 1 == UtilXml.GetAttrVal_I(node, "attackCountUp") ? true : false;
            Temp._hitCount = UtilXml.GetAttrVal_I(node, "hitCount");


            string strFunctionType = UtilXml.GetAttrVal_S(node, "characterFunctionType");
            string strFunctionCondition = UtilXml.GetAttrVal_S(node, "characterFunctionCondition");
            string strFunctionValue = UtilXml.GetAttrVal_S(node, "characterFunctionValue");
            string[] strFunctionTypeList = strFunctionType.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            string[] strFunctionConditionList = strFunctionCondition.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            string[] strFunctionValueList = strFunctionValue.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

            // Type, condition and value are zipped by position into DesignSkillFunction entries.
            // If the three lengths differ, the skill gets no character functions.
            if (strFunctionConditionList.Length == strFunctionValueList.Length && strFunctionValueList.Length == strFunctionTypeList.Length)
            {
                for (int cnt = 0; cnt < strFunctionConditionList.Length; cnt++)
                {
                    DesignSkillFunction temp = new DesignSkillFunction();

                    temp._type = int.Parse(strFunctionTypeList[cnt]);
                    temp._condition = int.Parse(strFunctionConditionList[cnt]);
                    temp._value = int.Parse(strFunctionValueList[cnt]);

                    Temp._functionList.Add(temp);
                }
            }

            // Fight function ids are stored as given, with no length pairing; each id is
            // presumably a key of the fight-function table loaded below.
            string strFightFunctionValue = UtilXml.GetAttrVal_S(node, "fightFunctionId");
            string[] strFightFunctionValueList = strFightFunctionValue.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            if(strFightFunctionValueList.Length > 0)
            {
                for(int index = 0; index < strFightFunctionValueList.Length; index++)
                {
                    Temp._fightFunctionList.Add(int.Parse(strFightFunctionValueList[index]));
                }
            }

            // The description id and its float values are read separately, so the value list can
            // have any length.
            Temp._fightFunctionDescription = UtilXml.GetAttrVal_I(node, "fightFunctionDescription");

            string strFightFunctionDescriptionValue = UtilXml.GetAttrVal_S(node, "fightFunctionDescriptionValue");
            string[] strFightFunctionDescriptionValueList = strFightFunctionDescriptionValue.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            if (strFightFunctionDescriptionValueList.Length > 0)
            {
                for (int index = 0; index < strFightFunctionDescriptionValueList.Length; index++)
                {
                    // The invariant culture makes a dot the decimal separator; commas already split
                    // the list, so a decimal comma cannot appear in these values.
                    Temp._fightFunctionDescriptionValueList.Add(float.Parse(strFightFunctionDescriptionValueList[index], CultureInfo.InvariantCulture));
                }
            }

            Temp._actionAnimation = UtilXml.GetAttrVal_S(node, "actionAnimation");
            Temp._hitShaking = (DesignSkill.HitShaking)UtilXml.GetAttrVal_I(node, "hitShaking");
            Temp._resetAttackSpeed = 1 == UtilXml.GetAttrVal_I(node, "resetAttackSpeed") ? true : false;
            Temp._delay = UtilXml.GetAttrVal_F(node, "delay");
            Temp._activeCount = (short)UtilXml.GetAttrVal_I(node, "activeCount");

            string strCondition = UtilXml.GetAttrVal_S(node, "condition");
            string strConditionValue = UtilXml.GetAttrVal_S(node, "conditionValue");
            string strResetTarget = UtilXml.GetAttrVal_S(node, "resetTarget");
            string[] strConditionList = strCondition.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            string[] strConditionValueList = strConditionValue.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            string[] strResetTargetList = strResetTarget.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

            // Conditions are parsed as short and their values as float, and are kept in two lists
            // that line up by index. If the lengths differ, both lists stay empty.
            if (strConditionList.Length == strConditionValueList.Length)
            {
                for (int cnt = 0; cnt < strConditionList.Length; cnt++)
                {
                    Temp._conditionList.Add(short.Parse(strConditionList[cnt]));
                    Temp._conditionValueList.Add(float.Parse(strConditionValueList[cnt], CultureInfo.InvariantCulture));
                }
            }
            // Reset targets are parsed on their own, whether or not the condition lists matched.
            for (int cnt = 0; cnt < strResetTargetList.Length; cnt++)
            {
                Temp._resetTargetList.Add(int.Parse(strResetTargetList[cnt]));
            }


            // Active conditions follow the same pairing as the conditions above: equal lengths or
            // nothing.
            string strActiveCondition = UtilXml.GetAttrVal_S(node, "activeCondition");
            string strActiveConditionValue = UtilXml.GetAttrVal_S(node, "activeConditionValue");
            string[] strActiveConditionList = strActiveCondition.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            string[] strActiveConditionValueList = strActiveConditionValue.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

            if (strActiveConditionList.Length == strActiveConditionValueList.Length)
            {
                for (int cnt = 0; cnt < strActiveConditionList.Length; cnt++)
                {
                    Temp._activeConditionList.Add(short.Parse(strActiveConditionList[cnt]));
                    Temp._activeConditionValueList.Add(float.Parse(strActiveConditionValueList[cnt], CultureInfo.InvariantCulture));
                }
            }

            string strNeedItemType = UtilXml.GetAttrVal_S(node, "needItemType");
            string[] strNeedItemTypeList = strNeedItemType.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            string strNeedItemValue = UtilXml.GetAttrVal_S(node, "needItemValue");
            string[] strNeedItemValueList = strNeedItemValue.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            // The length check is part of the loop condition, so mismatched type and value lists
            // add no need-item pairs at all.
            for (int index = 0; index < strNeedItemTypeList.Length && strNeedItemValueList.Length == strNeedItemTypeList.Length; index++)
            {
                int needItemType = int.Parse(strNeedItemTypeList[index]);
                Temp._needItemTypeList.Add(needItemType);
                int needItemValue = int.Parse(strNeedItemValueList[index]);
                Temp._needItemValueList.Add(needItemValue);
            }

            string strBattleTypeValue = UtilXml.GetAttrVal_S(node, "battleType");
            string[] strBattleTypeValueList = strBattleTypeValue.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            if (strBattleTypeValueList.Length > 0)
            {
                for (int index = 0; index < strBattleTypeValueList.Length; index++)
                {
                    // byte.Parse throws on values outside 0 to 255, and the throw stops the whole
                    // skill load.
                    Temp._battleTypeList.Add(byte.Parse(strBattleTypeValueList[index]));
                }
            }

            Temp._changeFeature = UtilXml.GetAttrVal_S(node, "changeFeature");
            Temp._changeFeatureAnimation = UtilXml.GetAttrVal_S(node, "changeAnimation");


            // The first level of a skill creates its inner dictionary. A second row with the same
            // id and level makes list.Add throw.
            if (false == _dicDesignSkill.TryGetValue(Temp._index, out list))
            {
                list = new Dictionary<byte, DesignSkill>();
                _dicDesignSkill.Add(Temp._index, list);
            }

            list.Add(Temp._level, Temp);

            _waitFrameCount++;
            if (FRAME_RATE <= _waitFrameCount)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
        }

    }

    #endregion

    #region Xml Load --------------------------------------------------------- 펑션 관련 테이블

    /// <summary>
    /// Loads each fight function keyed by "id": targeting filters and priorities, target count,
    /// range, and parallel lists of effect ids and float values.
    /// </summary>
    IEnumerator xmlLoadDesignFightFunction()
    {
        XmlDocument doc = LoadXMLTableData("XML/", "fightFunction");
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _dicDesignFightFunction.Clear();

        foreach (XmlNode node in langNodeList)
        {

            DesignFightFunction Temp = new DesignFightFunction();

            Temp._index = UtilXml.GetAttrVal_I(node, "id");
            Temp._type = (byte)UtilXml.GetAttrVal_I(node, "type");
            // divide counts only when it equals 1, while attackDistance below is true for any
            // positive value.
            Temp._isDivide = 1 == UtilXml.GetAttrVal_I(node, "divide") ? true : false;

            // The attribute key is read exactly as spelled, so the XML must use "targetFillter"
            // for filters to load.
            string strTargetFilterValue = UtilXml.GetAttrVal_S(node, "targetFillter");
            string[] strTargetFilterValueList = strTargetFilterValue.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            for (int index = 0; index < strTargetFilterValueList.Length; index++)
            {
                Temp._targetFilterList.Add(byte.Parse(strTargetFilterValueList[index]));
            }

            string strTargetPriorityValue = UtilXml.GetAttrVal_S(node, "targetPriority");
            string[] strTargetPriorityValueList = strTargetPriorityValue.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            for (int index = 0; index < strTargetPriorityValueList.Length; index++)
            {
                Temp._targetPriorityList.Add(byte.Parse(strTargetPriorityValueList[index]));
            }

            string strTargetFightTypePriorityValue = UtilXml.GetAttrVal_S(node, "targetFightTypePriority");
            string[] strTargetFightTypePriorityValueList = strTargetFightTypePriorityValue.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            for (int index = 0; index < strTargetFightTypePriorityValueList.Length; index++)
            {
                Temp._targetFightTypePriorityList.Add(byte.Parse(strTargetFightTypePriorityValueList[index]));
            }

            Temp._targetCount = (byte)UtilXml.GetAttrVal_I(node, "targetCount");
            // Any attackDistance above zero turns the flag on; zero or a negative value leaves it
            // false.
            Temp._isAttackDistance = UtilXml.GetAttrVal_I(node, "attackDistance") > 0 ? true : false;
            Temp._range = UtilXml.GetAttrVal_I(node, "range");
            Temp._rangeType = (byte)UtilXml.GetAttrVal_I(node, "rangeType");

            // The effect ids and the values are parsed into separate lists with no length check
            // between them; strValue and strValueList are reused for the second attribute.
            string strValue = UtilXml.GetAttrVal_S(node, "effectId");
            string[] strValueList = strValue.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            for (int index = 0; index < strValueList.Length; index++)
            {
                Temp._skillEffectList.Add(int.Parse(strValueList[index]));
            }
            strValue = UtilXml.GetAttrVal_S(node, "value");
            strValueList = strValue.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            for (int index = 0; index < strValueList.Length; index++)
            {
                Temp._valueList.Add(float.Parse(strValueList[index], CultureInfo.InvariantCulture));
            }

            // A repeated id makes Add throw and stops the load at that row.
            _dicDesignFightFunction.Add(Temp._index, Temp);

            _waitFrameCount++;
            if (FRAME_RATE <= _waitFrameCount)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
        }
    }

    #endregion

    #region Xml Load --------------------------------------------------------- 전투 랜덤 시드 관련 테이블

    /// <summary>
    /// Stores ten per-character integers for each seed row, keyed by "id"; a repeated id throws on
    /// Add.
    /// </summary>
    IEnumerator xmlLoadDesignFightRandomSeed()
    {
        XmlDocument doc = LoadXMLTableData("XML/", "fightRandomSeed");
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _dicDesignFightRandomSeed.Clear();

        foreach (XmlNode node in langNodeList)
        {

            DesignFightRandomSeed Temp = new DesignFightRandomSeed();

            Temp._index = UtilXml.GetAttrVal_I(node, "id");
            Temp._character1 = UtilXml.GetAttrVal_I(node, "character1");
            Temp._character2 = UtilXml.GetAttrVal_I(node, "character2");
            Temp._character3 = UtilXml.GetAttrVal_I(node, "character3");
            Temp._character4 = UtilXml.GetAttrVal_I(node, "character4");
            Temp._character5 = UtilXml.GetAttrVal_I(node, "character5");
            Temp._character6 = UtilXml.GetAttrVal_I(node, "character6");
            Temp._character7 = UtilXml.GetAttrVal_I(node, "character7");
            Temp._character8 = UtilXml.GetAttrVal_I(node, "character8");
            Temp._character9 = UtilXml.GetAttrVal_I(node, "character9");
            Temp._character10 = UtilXml.GetAttrVal_I(node, "character10");

            _dicDesignFightRandomSeed.Add(Temp._index, Temp);
            
            _waitFrameCount++;
            if (FRAME_RATE <= _waitFrameCount)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
        }

    }

    #endregion

    #region Xml Load --------------------------------------------------------- 금칙어 관련 테이블

    /// <summary>
    /// Collects the "korean" attribute of each row into _dicDesignProhibitedWords, one word per
    /// row, with no parsing.
    /// </summary>
    IEnumerator xmlLoadDesignProhibitedWords()
    {
        XmlDocument doc = LoadXMLTableData("XML/", "prohibitedWords");

        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _dicDesignProhibitedWords.Clear();

        foreach (XmlNode node in langNodeList)
        {
            string word = UtilXml.GetAttrVal_S(node, "korean");

            _dicDesignProhibitedWords.Add(word);

            _waitFrameCount++;
            if (FRAME_RATE <= _waitFrameCount)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
        }
    }

    #endregion

    #region Xml Load --------------------------------------------------------- 우편함 관련 테이블

    /// <summary>
    /// Loads mail templates keyed by their "type" attribute, so each type has exactly one template
    /// and a repeated type throws on Add.
    /// </summary>
    IEnumerator xmlLoadDesignMailBox()
    {
        XmlDocument doc = LoadXMLTableData("XML/", "mailBox");
        
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _dicDesignMailBox.Clear();

        foreach (XmlNode node in langNodeList)
        {
            DesignMailBox Temp = new DesignMailBox();

            Temp._type = UtilXml.GetAttrVal_I(node, "type");
            Temp._addresser = UtilXml.GetAttrVal_I(node, "addresser");
            Temp._description = UtilXml.GetAttrVal_I(node, "description");
            Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
            Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
            Temp._image = UtilXml.GetAttrVal_S(node, "image");
            Temp._time = UtilXml.GetAttrVal_I(node, "time");

            _dicDesignMailBox.Add(Temp._type, Temp);

            _waitFrameCount++;
            if (FRAME_RATE <= _waitFrameCount)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
        }
    }

    #endregion

    #region Xml Load --------------------------------------------------------- 소문 관련 테이블

    /// <summary>
    /// Loads rumors keyed by "id". The condition targets and targets are separate comma lists of
    /// ints, read without any pairing or length check.
    /// </summary>
    IEnumerator xmlLoadDesignRumor()
    {
        XmlDocument doc = LoadXMLTableData("XML/", "rumor");

        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _dicDesignRumor.Clear();

        foreach (XmlNode node in langNodeList)
        {
            DesignRumor Temp = new DesignRumor();

            Temp._idx = UtilXml.GetAttrVal_I(node, "id");
            Temp._type = (byte)UtilXml.GetAttrVal_I(node, "type");
            Temp._condition = (byte)UtilXml.GetAttrVal_I(node, "condition");

            // The key "conditiontarget" is all lowercase and must match the XML exactly.
            string strConditionTarget = UtilXml.GetAttrVal_S(node, "conditiontarget");
            string strTarget = UtilXml.GetAttrVal_S(node, "target");
            Temp._value = UtilXml.GetAttrVal_I(node, "value");
            Temp._minCount = UtilXml.GetAttrVal_I(node, "minCount");
            Temp._maxCount = UtilXml.GetAttrVal_I(node, "maxCount");
            Temp._languageId = UtilXml.GetAttrVal_I(node, "languageID");

            string[] strConditionTargetList = strConditionTarget.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            string[] strTargetList = strTarget.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

            for (int index = 0; index < strConditionTargetList.Length; index++)
            {
                Temp._conditionTargetList.Add(int.Parse(strConditionTargetList[index]));
            }

            for (int index = 0; index < strTargetList.Length; index++)
            {
                Temp._targetList.Add(int.Parse(strTargetList[index]));
            }

            _dicDesignRumor.Add(Temp._idx, Temp);

            _waitFrameCount++;
            if (FRAME_RATE <= _waitFrameCount)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// Loads the rumor schedule keyed by the "date" byte, with the list of rumor ids for each date.
    /// A repeated date throws on Add, and a date above 255 loses its high bits in the cast.
    /// </summary>
    IEnumerator xmlLoadDesignRumorSchedule()
    {
        XmlDocument doc = LoadXMLTableData("XML/", "rumorSchedule");

        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _dicDesignRumorSchedule.Clear();

        foreach (XmlNode node in langNodeList)
        {
            DesignRumorSchedule Temp = new DesignRumorSchedule();

            Temp._date = (byte)UtilXml.GetAttrVal_I(node, "date");

            string strRumor = UtilXml.GetAttrVal_S(node, "rumorId");

            string[] strRumorList = strRumor.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

            for (int index = 0; index < strRumorList.Length; index++)
            {
                Temp._rumorList.Add(int.Parse(strRumorList[index]));
            }


            _dicDesignRumorSchedule.Add(Temp._date, Temp);

            _waitFrameCount++;
            if (FRAME_RATE <= _waitFrameCount)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
        }
    }
    #endregion

    #region XML Load ------------------------------------------------------------ Ranking Reward

    /// <summary>
    /// Loads ranking rewards keyed by "id" and builds
    /// _dicDesignRankingRewardFromItemIdToRankingRewardList, which maps each reward item id to
    /// every reward that grants it.
    /// </summary>
    IEnumerator xmlLoadDesignRankingReward()
    {
        XmlDocument doc = LoadXMLTableData("XML/", "rankingReward");

        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _dicDesignRankingReward.Clear();
        // The reverse index is cleared along with the main table so that a reload does not merge
        // into entries from the previous load.
        _dicDesignRankingRewardFromItemIdToRankingRewardList.Clear();

        foreach (XmlNode node in langNodeList)
        {
            DesignRankingReward Temp = new DesignRankingReward();

            Temp._index = UtilXml.GetAttrVal_I(node, "id");
            Temp._type = (byte)UtilXml.GetAttrVal_I(node, "type");
            Temp._rewardType = (byte)UtilXml.GetAttrVal_I(node, "rewardType");
            Temp._rewardCondition = UtilXml.GetAttrVal_I(node, "rewardCondition");
            Temp._description = UtilXml.GetAttrVal_I(node, "description");

            string strItemId        = UtilXml.GetAttrVal_S(node, "rewardItem");
            string[] strItemIdList  = strItemId.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            for (int cnt = 0; cnt < strItemIdList.Length; cnt++)
            {
                Temp._rewardItem.Add(int.Parse(strItemIdList[cnt]));
            }

            // Values are read at the positions of the item list, so each reward item takes the
            // value at the same position in rewardValue.
            string strItemCount         = UtilXml.GetAttrVal_S(node, "rewardValue");
            string[] strItemCountList   = strItemCount.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            for (int cnt = 0; cnt < strItemIdList.Length; cnt++)
            {
                Temp._rewardValue.Add(int.Parse(strItemCountList[cnt]));
            }

            _dicDesignRankingReward.Add(Temp._index, Temp);

            // For each item, a new dictionary starts with this reward, and any rewards already
            // indexed for that item are merged in. For example, item 50 in rewards 1 and 3 ends as
            // {3,1}. If a row lists the same item twice, ContainsKey stops the reward from being
            // added twice.
            foreach (int itemId in Temp._rewardItem)
            {
                Dictionary<int, DesignRankingReward> dicDesignRankingReward = new Dictionary<int, DesignRankingReward>();
                dicDesignRankingReward.Add(Temp._index, Temp);

                Dictionary<int, DesignRankingReward> dicDesignRankingRewardPrev = null;
                if (true == _dicDesignRankingRewardFromItemIdToRankingRewardList.TryGetValue(itemId, out dicDesignRankingRewardPrev))
                {
                    foreach (KeyValuePair<int, DesignRankingReward> pair in dicDesignRankingRewardPrev)
                    {
                        if (false == dicDesignRankingReward.ContainsKey(pair.Key))
                            dicDesignRankingReward.Add(pair.Key, pair.Value);
                    }
                    // The old entry is removed before Add because Dictionary.Add throws on an
                    // existing key.
                    _dicDesignRankingRewardFromItemIdToRankingRewardList.Remove(itemId);
                }
                _dicDesignRankingRewardFromItemIdToRankingRewardList.Add(itemId, dicDesignRankingReward);
            }

            _waitFrameCount++;
            if (FRAME_RATE <= _waitFrameCount)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
        }
    }
    #endregion
}
