/*
 * Coroutines that parse XML tables of item and dungeon data into the manager's lookup collections.
 * Each loader fetches a document through LoadXMLTableData, walks the children of "/Root", clears
 * its target collections, then builds one record per child node. Most loaders share the
 * _waitFrameCount field and yield WaitForEndOfFrame once it reaches FRAME_RATE, which spreads
 * parsing across frames; the counter is not reset at the start of a loader, so the count carries
 * over from one loader to the next. xmlLoadDesignItemMagic reads the table names gathered by
 * xmlLoadDesignItemMagicRange, so the range loader must finish first. The dungeon loader also
 * builds several secondary indexes and finishes with passes that need every dungeon loaded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public partial class TableManager
{
    /// <summary>
    /// Fills _dicDesignItemMagicRange with one entry per node, pairing an "idMax" bound with a
    /// "tableName". xmlLoadDesignItemMagic later loads each of those table names in turn.
    /// </summary>
    IEnumerator xmlLoadDesignItemMagicRange()
    {
        XmlDocument doc = LoadXMLTableData("XML/", "aRange");
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        // Cleared before parsing, so running the loader again replaces the old ranges instead of
        // appending to them.
        _dicDesignItemMagicRange.Clear();

        foreach (XmlNode node in langNodeList)
        {
            DesignItemMagicRange Temp = new DesignItemMagicRange();

            Temp._rangeMax = UtilXml.GetAttrVal_I(node, "idMax");
            Temp._table = UtilXml.GetAttrVal_S(node, "tableName");
            
            // Entries are added with no key, so they keep the file's node order, and that is the
            // order xmlLoadDesignItemMagic loads the tables in.
            _dicDesignItemMagicRange.Add(Temp);
            // Shared throttle: after FRAME_RATE nodes the coroutine pauses until the end of the
            // frame and the count restarts at zero. The other loaders below use the same pattern,
            // except xmlLoadDesignItemMagic.
            _waitFrameCount++;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            } 
        }
    }

    /// <summary>
    /// Maps a detail type into one of three groups: 1 to 4 give 1, 5 to 7 give 2, and 8 to 10 give
    /// 3. For example, 6 returns 2.
    /// </summary>
    public int getChangeItemDetailType(int detailType)
    {
        // Any value outside 1 to 10, such as 0, 11 or a negative number, matches no case and
        // returns this default of 1.
        int returnValue = 1;
        switch (detailType)
        {
            case 1:
                returnValue = 1; break;
            case 2:
                returnValue = 1; break;
            case 3:
                returnValue = 1; break;
            case 4:
                returnValue = 1; break;
            
            case 5:
                returnValue = 2; break;
            case 6:
                returnValue = 2; break;
            case 7:
                returnValue = 2; break;

            case 8:
                returnValue = 3; break;
            case 9:
                returnValue = 3; break;
            case 10:
                returnValue = 3; break;
        }
        return returnValue;
    }

    /// <summary>
    /// Builds _dicDesignItemMagic from every table listed in _dicDesignItemMagicRange. It yields
    /// only once, before any parsing, and does not touch _waitFrameCount, so after that first frame
    /// all the range tables are parsed without pausing.
    /// </summary>
    IEnumerator xmlLoadDesignItemMagic()
    {
        Log.Normal("Table Load - xmlLoadDesignItemMagic");

        _dicDesignItemMagic.Clear();
		
		// Gives up one frame before the parsing starts; nothing else in this method yields.
		yield return null;
		
        // If the range list is empty because its loader has not run, this loop does nothing and
        // the magic table stays empty.
        foreach (DesignItemMagicRange range in _dicDesignItemMagicRange)
        {
            XmlDocument doc = LoadXMLTableData("XML/", range._table);
            XmlNode rootNode = doc.SelectSingleNode("/Root");
            XmlNodeList langNodeList = rootNode.ChildNodes;

            foreach (XmlNode node in langNodeList)
            {
                DesignItemMagic Temp = new DesignItemMagic();

                Temp._id = UtilXml.GetAttrVal_I(node, "b");
                Temp._itemType = UtilXml.GetAttrVal_I(node, "c");

                Temp._itemDetailType = UtilXml.GetAttrVal_I(node, "d");

                Temp._grade = UtilXml.GetAttrVal_I(node, "e");
                Temp._seed = UtilXml.GetAttrVal_I(node, "f");
                string strValue = UtilXml.GetAttrVal_S(node, "g");
                string strId = UtilXml.GetAttrVal_S(node, "h");
                string strCount = UtilXml.GetAttrVal_S(node, "i");

                // RemoveEmptyEntries drops blanks, so "1,,2" gives two entries and an empty
                // attribute gives none. Any entry that is not an integer makes int.Parse below
                // throw.
                string[] strValueList = strValue.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                string[] strIdList = strId.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                string[] strCountList = strCount.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

                // The three lists are read in parallel by index, so they must have the same
                // length. If any count differs, the whole row gets no functions, but the item is
                // still added.
                if (strIdList.Length == strCountList.Length && strCountList.Length == strValueList.Length)
                {
                    for (int i = 0; i < strIdList.Length; i++)
                    {
                        DesignSkillFunction data = new DesignSkillFunction();
                        // The "g" list becomes _type, "h" becomes _condition and "i" becomes
                        // _value. For example, g="3,1", h="10,20", i="5,7" gives (3,10,5) and
                        // (1,20,7).
                        data._type = int.Parse(strValueList[i]);
                        data._condition = int.Parse(strIdList[i]);
                        data._value = int.Parse(strCountList[i]);
                        Temp._functionList.Add(data);
                    }
                }

                // Sorts functions by ascending _type, so the example above ends up with type 1
                // before type 3. List.Sort is not stable, so functions that share a type can
                // change places.
                Temp._functionList.Sort((x, y) => x._type.CompareTo(y._type));

               
                Temp._plusAuctionValue = UtilXml.GetAttrVal_L(node, "j"); 

                // Ids are keyed across all range tables together, so an id that appears twice,
                // even in two different tables, makes Dictionary.Add throw.
                _dicDesignItemMagic.Add(Temp._id, Temp);
            }
        }
    }

    /// <summary>
    /// Groups ranking matching rows by rankId. Each rank keeps its rows in file order, and several
    /// rows may share a rank.
    /// </summary>
    IEnumerator xmlLoadDesignRankingMatching()
    {
        Log.Normal("Table Load - xmlLoadDesignRankingMatching");

        XmlDocument doc = LoadXMLTableData("XML/", "rankingMatching");
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _dicDesignRankingMatching.Clear();

        foreach (XmlNode node in langNodeList)
        {
            DesignRankingMatching Temp = new DesignRankingMatching();
            List<DesignRankingMatching> list = null;

            Temp._rankId = UtilXml.GetAttrVal_I(node, "rankId");
            Temp._minusValue = UtilXml.GetAttrVal_I(node, "minusValue");
            Temp._plusValue = UtilXml.GetAttrVal_I(node, "plusValue");
            Temp._tempMinusValue = UtilXml.GetAttrVal_I(node, "tempMinusValue");
            Temp._tempPlusValue = UtilXml.GetAttrVal_I(node, "tempPlusValue");

            // The first row for a rank creates and registers its list. Later rows reuse that list
            // through the out variable.
            if(!_dicDesignRankingMatching.TryGetValue(Temp._rankId,out list))
            {
                list = new List<DesignRankingMatching>();
                _dicDesignRankingMatching.Add(Temp._rankId, list);
            }

            list.Add(Temp);
            _waitFrameCount++;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            } 
        } 
    }

    /// <summary>
    /// Loads item grade rows keyed by "itemGrade". The "name" field is read as an integer, while
    /// the label and image fields are strings.
    /// </summary>
    IEnumerator xmlLoadDesignItemGrade()
    {
        XmlDocument doc = LoadXMLTableData("XML/", "itemGrade");
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _dicDesignItemGrade.Clear();

        foreach (XmlNode node in langNodeList)
        {
            DesignItemGrade Temp = new DesignItemGrade();

            Temp._index = UtilXml.GetAttrVal_I(node, "itemGrade");
            Temp._name = UtilXml.GetAttrVal_I(node, "name");
            Temp._nameLabel = UtilXml.GetAttrVal_S(node, "nameLabel");
            Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
            Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
            Temp._image = UtilXml.GetAttrVal_S(node, "image");

            Temp._gradeImageFolder = UtilXml.GetAttrVal_S(node, "gradeImageFolder");
            Temp._gradeImageAtlas = UtilXml.GetAttrVal_S(node, "gradeImageAtlas");
            Temp._gradeImage = UtilXml.GetAttrVal_S(node, "gradeImage");

            Temp._materialExchange = UtilXml.GetAttrVal_L(node, "materialExchange");
            Temp._materialPoint = UtilXml.GetAttrVal_I(node, "materialPoint");

            // A repeated itemGrade value makes Dictionary.Add throw and stops the coroutine.
            _dicDesignItemGrade.Add(Temp._index, Temp);
            _waitFrameCount++;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            } 
        } 
    }

    /// <summary>
    /// Builds a two-level lookup from main type to detail type to record, so callers can look up
    /// one (type, detailType) pair or list every detail type under a main type.
    /// </summary>
    IEnumerator xmlLoadDesignItemType()
    {
        XmlDocument doc = LoadXMLTableData("XML/", "itemType");
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _dicDesignItemTypeByType.Clear();

        Dictionary<int, DesignItemType> subList = null;

        foreach (XmlNode node in langNodeList)
        {
            DesignItemType Temp = new DesignItemType();

            Temp._mainType = UtilXml.GetAttrVal_I(node, "type");
            Temp._subType = UtilXml.GetAttrVal_I(node, "detailType");
            Temp._mainLanguageId = UtilXml.GetAttrVal_I(node, "typeLanID");
            Temp._subLanguageId = UtilXml.GetAttrVal_I(node, "detailTypeLanID");


            // Either reuses the inner dictionary for a main type already seen or creates and
            // registers a new one. After this branch, subList always refers to the entry for
            // Temp._mainType.
            if (_dicDesignItemTypeByType.ContainsKey(Temp._mainType) == true)
            {
                subList = null;
                _dicDesignItemTypeByType.TryGetValue(Temp._mainType, out subList);
            }
            else
            {
                subList = new Dictionary<int, DesignItemType>();
                _dicDesignItemTypeByType.Add(Temp._mainType, subList);
            }

            // The same detailType twice under one main type throws here; the same detailType under
            // different main types is allowed.
            subList.Add(Temp._subType, Temp);
            _waitFrameCount++;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            } 
        } 
    }
    /// <summary>
    /// Loads character function rows keyed by "id", with an integer description field and a
    /// byte-sized format type.
    /// </summary>
    IEnumerator xmlLoadDesignCharacterFunction()
    {
        XmlDocument doc = LoadXMLTableData("XML/", "characterFunction");
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _dicDesignCharacterFunction.Clear();

        foreach (XmlNode node in langNodeList)
        {
            DesignCharacterFunction Temp = new DesignCharacterFunction();

            Temp._index = UtilXml.GetAttrVal_I(node, "id");
            // The byte cast keeps only the low 8 bits in C#'s default unchecked context, so a
            // value such as 300 would become 44.
            Temp._formatType = (byte)UtilXml.GetAttrVal_I(node, "formatType");
            Temp._description = UtilXml.GetAttrVal_I(node, "description");

            _dicDesignCharacterFunction.Add(Temp._index, Temp);
            _waitFrameCount++;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            } 
        } 
    }


    /// <summary>
    /// Parses every dungeon row into _dicDesignDungeon and, in the same pass, fills the tech-tree,
    /// attribute, resource-type, relic-type and two item-to-dungeon indexes. After the last node,
    /// it sorts each attribute list and works out, for each dungeon, which other dungeon lists it
    /// as a remodeling target. Those final two passes run after the loop's last yield, within a
    /// single frame.
    /// </summary>
    IEnumerator xmlLoadDesignDungeon()
    {
        XmlDocument doc = LoadXMLTableData("XML/", "dungeon");
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        // All seven collections are cleared together, so the indexes never keep dungeons from an
        // earlier load.
        _dicDesignDungeon.Clear();
        _dicDesignDungeonTechTree.Clear();
        _dicDesignDungeonFromAttribute.Clear();
        _dicDesignDungeonFromResourceType.Clear();
        _dicDesignDungeonFromRelicType.Clear();
        _dicDesignDungeonCloseFromItemIdToDungeonList.Clear();
        _dicDesignDungeonExpeditionFromItemIdToDungeonList.Clear();

        int tempData = 0;
        int value = 0;

        List<DesignDungeon> sublist = null;
        Dictionary<int, DesignDungeon> sublist2 = null;

        foreach (XmlNode node in langNodeList)
        {
            DesignDungeon Temp = new DesignDungeon();

            Temp._index = UtilXml.GetAttrVal_I(node, "id");
            Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
            Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
            Temp._image = UtilXml.GetAttrVal_S(node, "image");
            Temp._name = UtilXml.GetAttrVal_I(node, "name");
            Temp._dungeonGrade = UtilXml.GetAttrVal_I(node, "dungeonGrade");
            Temp._dungeonType = UtilXml.GetAttrVal_I(node, "dungeonType");

            // There is one tech tree per dungeon type, created the first time that type appears.
            DesignDungeonTechTree techTree = null;
            if (_dicDesignDungeonTechTree.TryGetValue(Temp._dungeonType, out techTree) == false)
            {
                techTree = new DesignDungeonTechTree();
                techTree._type = Temp._dungeonType;
                _dicDesignDungeonTechTree.Add(techTree._type, techTree);
            }

            int position = UtilXml.GetAttrVal_I(node, "techtreePosition");
            // Records which dungeon id sits at this tech-tree position within its dungeon type.
            techTree._positionList.Add(position, Temp._index);

            Temp._attribute = UtilXml.GetAttrVal_I(node, "attribute");
            Temp._honorLevel = UtilXml.GetAttrVal_I(node, "honorLevel");
            Temp._size = UtilXml.GetAttrVal_I(node, "size");
            Temp._style = UtilXml.GetAttrVal_I(node, "style");
            Temp._resource = UtilXml.GetAttrVal_I(node, "resource");
            Temp._relic = UtilXml.GetAttrVal_I(node, "relic");

            Temp._growSize = UtilXml.GetAttrVal_I(node, "growSize");
            Temp._growStyle = UtilXml.GetAttrVal_I(node, "growStyle");
            Temp._growResource = UtilXml.GetAttrVal_I(node, "growResource");
            Temp._growRelic = UtilXml.GetAttrVal_I(node, "growRelic");

            Temp._defaultMonsterList = new List<int>();
            // Reads defaultMonster1 through defaultMonster5 and keeps only positive ids in their
            // column order. For example, 12,0,7,0,0 gives [12,7].
            for(int i=0; i<5; i++)
            {
                tempData = UtilXml.GetAttrVal_I(node, string.Format("defaultMonster{0}", i + 1));
                if(tempData > 0)
                {
                    Temp._defaultMonsterList.Add(tempData);
                }
            }

            Temp._resourceType = UtilXml.GetAttrVal_I(node, "resourceType");
            Temp._relicType = UtilXml.GetAttrVal_I(node, "relicType");

            string strId = UtilXml.GetAttrVal_S(node, "needFightItemType");
            string strCount = UtilXml.GetAttrVal_S(node, "needFightItemValue");

            string[] strIdList = strId.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            string[] strCountList = strCount.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

            // Item ids and counts are paired by index, and a repeated id adds its counts together.
            // For example, types "5,5,8" with values "2,3,1" give {5:5, 8:1}. If the list lengths
            // differ, no requirement is recorded. The remodeling, close-reward and close-bonus
            // lists below follow the same rule.
            if (strIdList.Length == strCountList.Length)
            {
                for (int i = 0; i < strIdList.Length; i++)
                {
                    int id = int.Parse(strIdList[i]);
                    int count = int.Parse(strCountList[i]);

                    value = 0;

                    if(Temp._needFightItemList.ContainsKey(id))
                    {
                        Temp._needFightItemList.TryGetValue(id, out value);
                        Temp._needFightItemList.Remove(id);
                    }

                    Temp._needFightItemList.Add(id, value + count);

                }
            }

            Temp._needExtendItemType = UtilXml.GetAttrVal_I(node, "needExtendItemType");

            // List of dungeon ids this dungeon can be remodeled into. The loop at the end of this
            // method inverts it to fill each target's _remodelingPrevDungeonId.
            strId = UtilXml.GetAttrVal_S(node, "canRemodelingDungeonId");
            strIdList = strId.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < strIdList.Length; i++)
            {
                int id = int.Parse(strIdList[i]);
                Temp._canRemodelingDungeonIdList.Add(id);
            }

            // Starts at 0, which remains the value for any dungeon that no other dungeon lists as
            // a remodeling target.
            Temp._remodelingPrevDungeonId = 0;

            Temp._needHonor = UtilXml.GetAttrVal_I(node, "needHonor");
            Temp._needIndustryType = UtilXml.GetAttrVal_I(node, "needIndustryType");
            Temp._needIndustryValue = UtilXml.GetAttrVal_I(node, "needIndustryValue");

            strId = UtilXml.GetAttrVal_S(node, "needRemodelingItemType");
            strCount = UtilXml.GetAttrVal_S(node, "needRemodelingItemValue");

            strIdList = strId.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            strCountList = strCount.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

            if (strIdList.Length == strCountList.Length)
            {
                for (int i = 0; i < strIdList.Length; i++)
                {
                    int id = int.Parse(strIdList[i]);
                    int count = int.Parse(strCountList[i]);

                    value = 0;

                    if(Temp._needRemodelingItemList.ContainsKey(id))
                    {
                        Temp._needRemodelingItemList.TryGetValue(id, out value);
                        Temp._needRemodelingItemList.Remove(id);
                    }

                    Temp._needRemodelingItemList.Add(id, value + count);
                }
            }

            // Reward items for closing the dungeon, summed per item id. Its keys also feed
            // _dicDesignDungeonCloseFromItemIdToDungeonList further down.
            strId = UtilXml.GetAttrVal_S(node, "getCloseItemType");
            strCount = UtilXml.GetAttrVal_S(node, "getCloseItemValue");
            
            strIdList = strId.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            strCountList = strCount.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            
            if (strIdList.Length == strCountList.Length)
            {
                for (int i = 0; i < strIdList.Length; i++)
                {
                    int id = int.Parse(strIdList[i]);
                    int count = int.Parse(strCountList[i]);

                    value = 0;
                    if (Temp._getCloseItemList.ContainsKey(id))
                    {
                        Temp._getCloseItemList.TryGetValue(id, out value);

                        Temp._getCloseItemList.Remove(id);
                    }

                    Temp._getCloseItemList.Add(id, value + count);
                }
            }

            strId = UtilXml.GetAttrVal_S(node, "adventurerType");
            strCount = UtilXml.GetAttrVal_S(node, "adventurerValue");

            strIdList = strId.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            strCountList = strCount.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

            // Unlike the item lists, a repeated adventurer id is replaced rather than summed, so
            // the last value wins. For example, "3,3" with "1,4" gives {3:4}.
            if (strIdList.Length == strCountList.Length)
            {
                for (int i = 0; i < strIdList.Length; i++)
                {
                    int id = int.Parse(strIdList[i]);
                    int count = int.Parse(strCountList[i]);

                    if (Temp._adventurerList.ContainsKey(id))
                    {
                        Temp._adventurerList.Remove(id);
                    }

                    Temp._adventurerList.Add(id, count);
                }
            }

            strId = UtilXml.GetAttrVal_S(node, "visitItemType");
            strCount = UtilXml.GetAttrVal_S(node, "visitItemValue");
            string strSeed = UtilXml.GetAttrVal_S(node, "visitItemSeed");

            strIdList = strId.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            strCountList = strCount.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            string[] strSeedList = strSeed.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

            // The three visit lists are kept as aligned parallel lists rather than a dictionary,
            // so repeated item ids stay as separate entries. All three counts must match, or none
            // are stored.
            if (strIdList.Length == strCountList.Length && strIdList.Length == strSeedList.Length)
            {
                for (int i = 0; i < strIdList.Length; i++)
                {
                    Temp._visitItemTypeList.Add(int.Parse(strIdList[i]));
                    Temp._visitItemValue.Add(int.Parse(strCountList[i]));
                    Temp._visitItemSeed.Add(int.Parse(strSeedList[i]));
                }
            }

            Temp._visitSkipTurn = UtilXml.GetAttrVal_I(node, "visitSkipTurn");

            // Buff skill ids are stored in order with no pairing and no removal of duplicates.
            strId = UtilXml.GetAttrVal_S(node, "buffSkill");
            strIdList = strId.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < strIdList.Length; i++)
            {
                Temp._buffSkillList.Add(int.Parse(strIdList[i]));
            }

            Temp._needCloseGold = UtilXml.GetAttrVal_I(node, "needCloseGold");
            Temp._closeAdsPercentage = UtilXml.GetAttrVal_I(node, "closeAdsPercentage");


            strId = UtilXml.GetAttrVal_S(node, "getCloseBonusItemType");
            strCount = UtilXml.GetAttrVal_S(node, "getCloseBonusItemValue");

            strIdList = strId.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            strCountList = strCount.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

            // Close bonus items, summed per id like the other item lists.
            if (strIdList.Length == strCountList.Length)
            {
                for (int i = 0; i < strIdList.Length; i++)
                {
                    int id = int.Parse(strIdList[i]);
                    int count = int.Parse(strCountList[i]);

                    value = 0;
                    if(Temp._getCloseBonusItemType.ContainsKey(id))
                    {
                        Temp._getCloseBonusItemType.TryGetValue(id, out value);
                        Temp._getCloseBonusItemType.Remove(id);
                    }
                    Temp._getCloseBonusItemType.Add(id, value + count);
                }
            }

            // The integer is cast straight to the enum with no range check, so an undefined number
            // is stored as is.
            Temp._type = (DesignDungeon.Type)UtilXml.GetAttrVal_I(node, "type");
            Temp._reserves = UtilXml.GetAttrVal_I(node, "reserves");
            Temp._resourcePenalty = UtilXml.GetAttrVal_I(node, "resourcePenalty");
            Temp._relicPenalty = UtilXml.GetAttrVal_I(node, "relicPenalty");
            // Only exactly 1 means true; any other value, including 2, gives false.
            Temp._isAlbum = UtilXml.GetAttrVal_I(node, "isAlbum") == 1 ? true : false;

            // A repeated dungeon id throws here, before any of the secondary indexes below are
            // updated for that row.
            _dicDesignDungeon.Add(Temp._index, Temp);
            
            // Groups dungeons by attribute in a list that the pass after the loop sorts.
            if(_dicDesignDungeonFromAttribute.ContainsKey(Temp._attribute))
            {
                sublist = null;
                _dicDesignDungeonFromAttribute.TryGetValue(Temp._attribute, out sublist);
            }
            else
            {
                sublist = new List<DesignDungeon>();
                _dicDesignDungeonFromAttribute.Add(Temp._attribute, sublist);
            }

            sublist.Add(Temp);

            // Resource-type index: each resource type maps to its dungeons keyed by dungeon id,
            // and the ContainsKey guard skips an id that is already present.
            if (_dicDesignDungeonFromResourceType.ContainsKey(Temp._resourceType))
            {
                sublist2 = null;
                _dicDesignDungeonFromResourceType.TryGetValue(Temp._resourceType, out sublist2);
                if (sublist2.ContainsKey(Temp._index) == false)
                {
                    sublist2.Add(Temp._index, Temp);
                }
            }
            else
            {
                sublist2 = new Dictionary<int, DesignDungeon>();
                sublist2.Add(Temp._index, Temp);

                _dicDesignDungeonFromResourceType.Add(Temp._resourceType, sublist2);
            }

            // Relic-type index, built the same way as the resource-type index.
            if (_dicDesignDungeonFromRelicType.ContainsKey(Temp._relicType))
            {
                sublist2 = null;
                _dicDesignDungeonFromRelicType.TryGetValue(Temp._relicType, out sublist2);
                if (sublist2.ContainsKey(Temp._index) == false)
                {
                    sublist2.Add(Temp._index, Temp);
                }
            }
            else
            {
                sublist2 = new Dictionary<int, DesignDungeon>();
                sublist2.Add(Temp._index, Temp);

                _dicDesignDungeonFromRelicType.Add(Temp._relicType, sublist2);
            }

            // Reverse index from close-reward item id to every dungeon that gives it. For each
            // item, a new dictionary starts with this dungeon, copies in the dungeons already
            // recorded, and replaces the old entry. Because the reward keys are unique per
            // dungeon, each dungeon appears once per item.
            foreach (KeyValuePair<int, int> kpv in Temp._getCloseItemList)
            {
                Dictionary<int, DesignDungeon> dump0 = new Dictionary<int, DesignDungeon>();
                dump0.Add(Temp._index, Temp);

                Dictionary<int, DesignDungeon> dump1 = null;
                if (_dicDesignDungeonCloseFromItemIdToDungeonList.TryGetValue(kpv.Key, out dump1))
                {
                    foreach (KeyValuePair<int, DesignDungeon> dump2 in dump1)
                    {
                        if (dump0.ContainsKey(dump2.Key) == false)
                        {
                            dump0.Add(dump2.Key, dump2.Value);
                        }
                    }
                    _dicDesignDungeonCloseFromItemIdToDungeonList.Remove(kpv.Key);
                }

                _dicDesignDungeonCloseFromItemIdToDungeonList.Add(kpv.Key, dump0);
            }

            // Same reverse index for visit items. The visit list can repeat an item id, and in
            // that case the ContainsKey check skips the copy of this dungeon that is already
            // stored, so a dungeon still appears only once per item.
            foreach (int kpv in Temp._visitItemTypeList)
            {
                Dictionary<int, DesignDungeon> dump0 = new Dictionary<int, DesignDungeon>();
                dump0.Add(Temp._index, Temp);

                Dictionary<int, DesignDungeon> dump1 = null;
                if (_dicDesignDungeonExpeditionFromItemIdToDungeonList.TryGetValue(kpv, out dump1))
                {
                    foreach (KeyValuePair<int, DesignDungeon> dump2 in dump1)
                    {
                        if (dump0.ContainsKey(dump2.Key) == false)
                        {
                            dump0.Add(dump2.Key, dump2.Value);
                        }
                    }

                    _dicDesignDungeonExpeditionFromItemIdToDungeonList.Remove(kpv);
                }

                _dicDesignDungeonExpeditionFromItemIdToDungeonList.Add(kpv, dump0);
            }


            // The yield happens only after all indexes for this node are updated, so a paused
            // coroutine never leaves one dungeon half indexed.
            _waitFrameCount++;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            } 
        }


        // Sorts each attribute group in descending order: by dungeon type first, then grade, then
        // id. For example, (type 2, grade 1) comes before (type 1, grade 5), and equal type and
        // grade put id 30 ahead of id 12.
        foreach (KeyValuePair<int, List<DesignDungeon>> kpv in _dicDesignDungeonFromAttribute)
        {
            kpv.Value.Sort(
                    delegate (DesignDungeon x, DesignDungeon y)
                    {
                        if (x._dungeonType > y._dungeonType)
                        {
                            return -1;
                        }
                        else if (x._dungeonType < y._dungeonType)
                        {
                            return 1;
                        }

                        if (x._dungeonGrade > y._dungeonGrade)
                        {
                            return -1;
                        }
                        else if (x._dungeonGrade < y._dungeonGrade)
                        {
                            return 1;
                        }

                        if (x._index > y._index)
                        {
                            return -1;
                        }
                        else if (x._index < y._index)
                        {
                            return 1;
                        }

                        return 0;
                    }
                );
        }


        // For each dungeon A, searches every other dungeon B for one whose remodel list contains
        // A, and records B as A's previous dungeon. This compares every pair of dungeons, so the
        // work grows with the square of the dungeon count.
        foreach (KeyValuePair<int, DesignDungeon> kpv0 in _dicDesignDungeon)
        {
            foreach (KeyValuePair<int, DesignDungeon> kpv1 in _dicDesignDungeon)
            {
                if (kpv0.Key == kpv1.Key)
                {
                    continue;
                }

                bool bHas = false;
                foreach (int val in kpv1.Value._canRemodelingDungeonIdList)
                {
                    if (kpv0.Key == val)
                    {
                        bHas = true;
                        break;
                    }
                }

                if (bHas == true)
                {
                    kpv0.Value._remodelingPrevDungeonId = kpv1.Key;
                    // Stops at the first match in dictionary enumeration order, so if two dungeons
                    // both list A, only one of them is recorded.
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Loads dungeon grade rows keyed by "dungeonGrade", including repair price bounds, the visit
    /// fee and the invasion monster grade range.
    /// </summary>
    IEnumerator xmlLoadDesignDungeonGrade()
    {
        XmlDocument doc = LoadXMLTableData("XML/", "dungeonGrade");
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _dicDesignDungeonGrade.Clear();

        foreach (XmlNode node in langNodeList)
        {
            DesignDungeonGrade Temp = new DesignDungeonGrade();

            Temp._index = UtilXml.GetAttrVal_I(node, "dungeonGrade");
            Temp._name = UtilXml.GetAttrVal_I(node, "name");
            Temp._maxExtend = UtilXml.GetAttrVal_I(node, "maxExtend");
            Temp._repairPriceMin = UtilXml.GetAttrVal_I(node, "repairPriceMin");
            Temp._repairPriceMax = UtilXml.GetAttrVal_I(node, "repairPriceMax");
            Temp._visitFee = UtilXml.GetAttrVal_I(node, "visitFee");
            Temp._nameLabel = UtilXml.GetAttrVal_S(node, "nameLabel");
            Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
            Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
            Temp._image = UtilXml.GetAttrVal_S(node, "image");
            // Both invasion grade bounds are narrowed to byte, so only the low 8 bits of each
            // value are kept.
            Temp._invasionMonsterGradeMin = (byte)UtilXml.GetAttrVal_I(node, "invasionMonsterGradeMin");
            Temp._invasionMonsterGradeMax = (byte)UtilXml.GetAttrVal_I(node, "invasionMonsterGradeMax");
            
            _dicDesignDungeonGrade.Add(Temp._index, Temp);

            _waitFrameCount++;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            } 
        }
    }

    /// <summary>
    /// Groups dungeon stat rows by stat type. Each type's list keeps the rows in file order, with
    /// their star and value fields.
    /// </summary>
    IEnumerator xmlLoadDesignDungeonStat()
    {
        XmlDocument doc = LoadXMLTableData("XML/", "dungeonStat");
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _dicDesignDungeonStat.Clear();

        List<DesignDungeonStat> tempList = null;

        foreach (XmlNode node in langNodeList)
        {
            DesignDungeonStat Temp = new DesignDungeonStat();

            Temp._index = UtilXml.GetAttrVal_I(node, "id");
            Temp._statType = (DesignDungeonStat.StatType)UtilXml.GetAttrVal_I(node, "type");
            Temp._star = UtilXml.GetAttrVal_I(node, "star");
            Temp._value = UtilXml.GetAttrVal_I(node, "value");

            // The first row of a stat type creates its list; later rows of that type append to it.
            if(_dicDesignDungeonStat.TryGetValue(Temp._statType, out tempList) == false)
            {
                tempList = new List<DesignDungeonStat>();
                _dicDesignDungeonStat.Add(Temp._statType, tempList);
            }

            tempList.Add(Temp);


            _waitFrameCount++;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            } 
        }
    }
}
