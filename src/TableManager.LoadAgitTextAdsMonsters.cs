/*
 * Loads several design tables from XML into this TableManager's collections and offers lookups
 * over those and other tables. Each loader is a Unity coroutine: it clears its target collections,
 * turns every child of the Root node into a row object, adds it under its key and yields at the
 * end of a frame once the shared _waitFrameCount reaches FRAME_RATE, so a large table spreads over
 * several frames. The lookups log a miss through NoData with their own method name and then return
 * a default: null, an empty string, "0" or a new empty collection. The static members reach the
 * same data through Instance.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

public partial class TableManager
{
    // XML 데이터를 불러온다. (몬스터파티)
    private IEnumerator xmlLoadDesignMonsterParty()
    {
        // XML 문서를 불러온다.
        XmlDocument doc = LoadXMLTableData("XML/", "monsterParty");

        // 탐색할 노드를 추출한다.
        XmlNode rootNode = doc.SelectSingleNode("/Root");

        // 하위 노드 목록을 가져온다.
        XmlNodeList langNodeList = rootNode.ChildNodes;

        // Clearing first lets a reload replace the table instead of adding to it.
        _designMonsterPartyList.Clear();

        foreach (XmlNode node in langNodeList)
        {
            // Each child node of Root is read as one row, with every attribute taken as an int.
            DesignMonsterParty Temp = new DesignMonsterParty();
            Temp._id = UtilXml.GetAttrVal_I(node, "id");
            Temp._partyId = UtilXml.GetAttrVal_I(node, "partyId");
            Temp._seed = UtilXml.GetAttrVal_I(node, "seed");
            Temp._monster1 = UtilXml.GetAttrVal_I(node, "monster1");
            Temp._monster2 = UtilXml.GetAttrVal_I(node, "monster2");
            Temp._monster3 = UtilXml.GetAttrVal_I(node, "monster3");
            Temp._monster4 = UtilXml.GetAttrVal_I(node, "monster4");
            Temp._monster5 = UtilXml.GetAttrVal_I(node, "monster5");

            // Dictionary.Add throws on a repeated id, which ends this coroutine with the rows read
            // so far already stored.
            _designMonsterPartyList.Add(Temp._id, Temp);

            // 프레임 과부화 방지
            _waitFrameCount++;
            // _waitFrameCount is a field, so its count carries over between loaders. If FRAME_RATE
            // were 30 and one table ended at count 20, the next table would yield after its tenth
            // row.
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;

                // Yielding WaitForEndOfFrame resumes the loop on the next frame, which keeps a
                // single frame from parsing the whole table.
                yield return new WaitForEndOfFrame();
            }
        }

    }

    // XML 데이터를 불러온다. (개파식)
    private IEnumerator xmlLoadNewEssenceProduction()
    {
        // XML 문서를 불러온다.
        XmlDocument doc = LoadXMLTableData("XML/", "newEssenceProduction");

        // 탐색할 노드를 추출한다.
        XmlNode rootNode = doc.SelectSingleNode("/Root");

        // 하위 노드 목록을 가져온다.
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _dicNewEssenceProduction.Clear();

        // Both maps are cleared together so that the grouped index describes the same rows as the
        // main table.
        _dicNewEssenceProductionFromItemIdToNewEssenceProductionList.Clear();

        foreach (XmlNode node in langNodeList)
        {
            DesignNewEssenceProduction Temp = new DesignNewEssenceProduction();
            Temp._id = UtilXml.GetAttrVal_I(node, "id");
            Temp._name = UtilXml.GetAttrVal_I(node, "name");
            Temp._level = UtilXml.GetAttrVal_I(node, "level");
            Temp._maxShare = UtilXml.GetAttrVal_I(node, "maxShare");
            Temp._maxCurrentShare = UtilXml.GetAttrVal_I(node, "maxCurrentShare");
            Temp._needItemValue = UtilXml.GetAttrVal_I(node, "needItemValue");
            Temp._needStat = UtilXml.GetAttrVal_I(node, "needStat");
            Temp._makeCount = UtilXml.GetAttrVal_I(node, "makeCount");
            Temp._makeFirstTime = UtilXml.GetAttrVal_I(node, "makeFirstTime");
            Temp._makeTime = UtilXml.GetAttrVal_I(node, "makeTime");
            Temp._makeItemType = UtilXml.GetAttrVal_I(node, "makeItemType");
            Temp._makeItemValue = UtilXml.GetAttrVal_I(node, "makeItemValue");
            Temp._animation = UtilXml.GetAttrVal_S(node, "animation");
            

            // This is the main table keyed by id. A repeated id throws here before the row reaches
            // the grouped index.
            _dicNewEssenceProduction.Add(Temp._id, Temp);

            Dictionary<int, DesignNewEssenceProduction> sublist = null; 
            // Rows are grouped by _makeItemType. An existing group is taken out of the map here
            // and put back further down, so each make-item type ends up with exactly one
            // sub-dictionary that gathers all of its rows.
            if (_dicNewEssenceProductionFromItemIdToNewEssenceProductionList.TryGetValue(Temp._makeItemType, out sublist))
            {
                _dicNewEssenceProductionFromItemIdToNewEssenceProductionList.Remove(Temp._makeItemType);
            }
            else
            {
                sublist = new Dictionary<int, DesignNewEssenceProduction>();
            }

            // Inside a group the key is _name. If two rows share a make-item type and a name, only
            // the first one read is kept and the later one is dropped without a log.
            if (!sublist.ContainsKey(Temp._name))
            {
                sublist.Add(Temp._name, Temp);
            }

            // The group is added again after the removal above, and a new group is added for a
            // type seen for the first time.
            _dicNewEssenceProductionFromItemIdToNewEssenceProductionList.Add(Temp._makeItemType, sublist);


            // 프레임 과부화 방지
            _waitFrameCount++;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;

                yield return new WaitForEndOfFrame();
            }
        }
        
    }

    // XML 데이터를 불러온다. (번영도 예장 장비)
    private IEnumerator xmlLoadHonorVestiture()
    {
        // XML 문서를 불러온다.
        XmlDocument doc = LoadXMLTableData("XML/", "honorVestiture");

        // 탐색할 노드를 추출한다.
        XmlNode rootNode = doc.SelectSingleNode("/Root");

        // 하위 노드 목록을 가져온다.
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _dicDesignHonorVestiture.Clear();

        foreach (XmlNode node in langNodeList)
        {
            // Both start as null and TryGetValue below fills them, so each row finds or creates
            // its own world and type level.
            Dictionary<byte, DesignHonorVestiture> dicHonorVestitureByLevel = null;
            Dictionary<byte, Dictionary<byte, DesignHonorVestiture>> dicHonorVestitureByType = null;
            
            DesignHonorVestiture Temp = new DesignHonorVestiture();
            Temp._id = UtilXml.GetAttrVal_I(node, "id");
            Temp._honorVestitureType = (byte)UtilXml.GetAttrVal_I(node, "honorVestitureType");
            Temp._worldId = (DesignOtherWorld.WorldID)UtilXml.GetAttrVal_I(node, "worldId");
            Temp._honor = (byte)UtilXml.GetAttrVal_I(node, "honor");
            Temp._needCardType = (DesignHonorVestiture.eNeedCardType)UtilXml.GetAttrVal_I(node, "needCardType");
            Temp._needCardValue = UtilXml.GetAttrVal_I(node, "needCardValue");
            Temp._plusHp = UtilXml.GetAttrVal_I(node, "plusHp");
            Temp._plusAttack = UtilXml.GetAttrVal_I(node, "plusAttack");
            Temp._plusAttack_m = UtilXml.GetAttrVal_I(node, "plusAttack_m");
            Temp._plusDefense = UtilXml.GetAttrVal_I(node, "plusDefense");
            Temp._plusMobility = UtilXml.GetAttrVal_I(node, "plusMobility");
            Temp._plusLucky = UtilXml.GetAttrVal_I(node, "plusLucky");
            Temp._plusSearch = UtilXml.GetAttrVal_I(node, "plusSearch");
            Temp._plusProduce = UtilXml.GetAttrVal_I(node, "plusProduce");
            Temp._plusExcavate = UtilXml.GetAttrVal_I(node, "plusExcavate");
            Temp._plusTransport = UtilXml.GetAttrVal_I(node, "plusTransport");

            string strNeedItemType = UtilXml.GetAttrVal_S(node, "needItemType");
            // RemoveEmptyEntries drops empty pieces, so "3,,4" yields two entries and a missing
            // attribute value yields none.
            string[] strNeedItemTypeList = strNeedItemType.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);

            string strNeedItemValue = UtilXml.GetAttrVal_S(node, "needItemValue");
            string[] strNeedItemValueList = strNeedItemValue.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);

            // The length check is part of the loop condition. With types "1,2" and values "10", no
            // pair is read and both lists stay empty, while "1,2" with "10,20" gives types [1,2]
            // and values [10,20].
            for (int i = 0; i < strNeedItemTypeList.Length && strNeedItemValueList.Length == strNeedItemTypeList.Length; ++i)
            {
                // int.Parse throws on a non-numeric entry, which stops the whole load.
                int itemType = int.Parse(strNeedItemTypeList[i]);
                Temp._needItemTypeList.Add(itemType);

                int itemValue = int.Parse(strNeedItemValueList[i]);
                Temp._needItemValueList.Add(itemValue);
            }

            // Rows are stored on three levels: world id, then vestiture type, then honor level.
            // The outer levels are created the first time a combination appears.
            if ( _dicDesignHonorVestiture.TryGetValue(Temp._worldId, out dicHonorVestitureByType) == false)
            {
                dicHonorVestitureByType = new Dictionary<byte, Dictionary<byte, DesignHonorVestiture>>();
                _dicDesignHonorVestiture.Add(Temp._worldId, dicHonorVestitureByType);

                

            }

            if (dicHonorVestitureByType.TryGetValue(Temp._honorVestitureType, out dicHonorVestitureByLevel) == false)
            {
                dicHonorVestitureByLevel = new Dictionary<byte, DesignHonorVestiture>();
                dicHonorVestitureByType.Add(Temp._honorVestitureType, dicHonorVestitureByLevel);
            }

            // Only the first row for a given world, type and honor is kept. Later rows with the
            // same three values are skipped without a log.
            if (!dicHonorVestitureByLevel.ContainsKey(Temp._honor))
            {
                dicHonorVestitureByLevel.Add(Temp._honor, Temp);
            }

            

            // 프레임 과부화 방지
            _waitFrameCount++;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;

                yield return new WaitForEndOfFrame();
            }
        }
    }
    
    // XML 데이터를 불러온다. (차원이벤트)
    private IEnumerator xmlLoadDimensionEvent()
    {
        // XML 문서를 불러온다.
        XmlDocument doc = LoadXMLTableData("XML/", "dimensionEvent");

        // 탐색할 노드를 추출한다.
        XmlNode rootNode = doc.SelectSingleNode("/Root");

        // 하위 노드 목록을 가져온다.
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _dicDesignDimensionEvent.Clear();

        // One variable serves both the start and the end attribute.
        string date = string.Empty;

        foreach (XmlNode node in langNodeList)
        {
            DesignDimensionEvent Temp = new DesignDimensionEvent();
            Temp._eventID = UtilXml.GetAttrVal_I(node, "id");
            Temp._name = UtilXml.GetAttrVal_I(node, "name");

            date = UtilXml.GetAttrVal_S(node, "startDate");
            // The text must match the pattern exactly: four digits of year, then two of month and
            // two of day. Any other form throws FormatException and stops the load. A null
            // provider means the current culture is used, and the result is midnight of that day.
            Temp._startDate = DateTime.ParseExact(date, "yyyyMMdd", null);

            date = UtilXml.GetAttrVal_S(node, "endDate");
            Temp._endDate = DateTime.ParseExact(date, "yyyyMMdd", null);

            Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
            Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
            Temp._image = UtilXml.GetAttrVal_S(node, "image");
            
            // The table is keyed by _eventID, so a repeated id throws.
            _dicDesignDimensionEvent.Add(Temp._eventID, Temp);

            // 프레임 과부화 방지
            _waitFrameCount++;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;

                yield return new WaitForEndOfFrame();
            }
        }
    }

    // XML 데이터를 불러온다. (문장 컬러)
    private IEnumerator xmlLoadAgitColors()
    {
        // XML 문서를 불러온다.
        XmlDocument doc = LoadXMLTableData("XML/", "agitColors");

        // 탐색할 노드를 추출한다.
        XmlNode rootNode = doc.SelectSingleNode("/Root");

        // 하위 노드 목록을 가져온다.
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _designAgitColors.Clear();

        foreach (XmlNode node in langNodeList)
        {
            DesignAgitColors Temp = new DesignAgitColors();
            Temp._id = UtilXml.GetAttrVal_I(node, "id");
            Temp._type = (DesignAgitColors.Type)UtilXml.GetAttrVal_I(node, "type");
            Temp._defaultColors = (byte)UtilXml.GetAttrVal_I(node, "defaultColors");
            Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
            Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
            Temp._image = UtilXml.GetAttrVal_S(node, "image");

            // For each of the three types the smallest id seen is kept in its own field. Rows of
            // any other type are stored without affecting those fields.
            if (Temp._type == DesignAgitColors.Type.Look)
            {
                // These fields are only ever lowered here and are not reset by this method. Each
                // one therefore ends as the smaller of its starting value and the lowest id of its
                // type.
                if (_firstAgitColorLook > Temp._id)
                    _firstAgitColorLook = Temp._id;
            }
            else if (Temp._type == DesignAgitColors.Type.Pattern)
            {
                if (_firstAgitColorPattern > Temp._id)
                    _firstAgitColorPattern = Temp._id;
            }
            else if (Temp._type == DesignAgitColors.Type.COA)
            {
                if (_firstAgitColorCOA > Temp._id)
                    _firstAgitColorCOA = Temp._id;
            }

            _designAgitColors.Add(Temp._id, Temp);

            // 프레임 과부화 방지
            _waitFrameCount++;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;

                yield return new WaitForEndOfFrame();
            }
        }
    }

    // XML 데이터를 불러온다. (어지 시설물)
    private IEnumerator xmlLoadAgitFacility()
    {
        // XML 문서를 불러온다.
        XmlDocument doc = LoadXMLTableData("XML/", "agitFacility");

        // 탐색할 노드를 추출한다.
        XmlNode rootNode = doc.SelectSingleNode("/Root");

        // 하위 노드 목록을 가져온다.
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _designAgitFacility.Clear();

        foreach (XmlNode node in langNodeList)
        {
            DesignAgitFacility Temp = new DesignAgitFacility();
            Temp._id = UtilXml.GetAttrVal_I(node, "id");
            Temp._type = UtilXml.GetAttrVal_I(node, "type");
            Temp._name = UtilXml.GetAttrVal_I(node, "name");
            Temp._canBuild = UtilXml.GetAttrVal_I(node, "canBuild");
            Temp._needItemValue = UtilXml.GetAttrVal_I(node, "needItemValue");
            Temp._needJobStat = UtilXml.GetAttrVal_I(node, "needJobStat");
            Temp._maxAllianceCount = UtilXml.GetAttrVal_I(node, "maxAllianceCount");
            Temp._workCompleteTime = UtilXml.GetAttrVal_I(node, "workCompleteTime");
            Temp._workRewardValue = UtilXml.GetAttrVal_I(node, "workRewardValue");
            // The tool item types form a list with no paired values. Every piece must parse as an
            // int.
            string[] needToolItemType = UtilXml.GetAttrVal_S(node, "needToolItemType").Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

            for (int i = 0; i < needToolItemType.Length; i++)
            {
                Temp._needToolItemType.Add(int.Parse(needToolItemType[i]));
            }

            Temp._needToolItemValue = UtilXml.GetAttrVal_I(node, "needToolItemValue");
            Temp._toolRewardValue = UtilXml.GetAttrVal_I(node, "toolRewardValue");
            string[] needBuildItemType = UtilXml.GetAttrVal_S(node, "needBuildItemType").Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
            string[] needBuildItemValue = UtilXml.GetAttrVal_S(node, "needBuildItemValue").Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

            // Build items are stored only when the type and value counts match; otherwise
            // _needBuildItem gets nothing from this row. A repeated type in one row throws on Add.
            if (needBuildItemType.Count() == needBuildItemValue.Count())
            {
                for (int i = 0; i < needBuildItemType.Length; i++)
                {
                    // With types "5,7" and values "100,200" this gives {5: 100, 7: 200}.
                    Temp._needBuildItem.Add(int.Parse(needBuildItemType[i]), int.Parse(needBuildItemValue[i]));
                }
            }
            Temp._buildItemRewardValue = UtilXml.GetAttrVal_I(node, "buildItemRewardValue");
            Temp._canMaxBuild = UtilXml.GetAttrVal_I(node, "canMaxBuild");
            Temp._needTownGrade = UtilXml.GetAttrVal_I(node, "needTownGrade");
            // Only the value 1 means the facility can be demolished. Zero, a missing value or any
            // other number means it cannot.
            Temp._canDemolish = UtilXml.GetAttrVal_I(node, "canDemolish") == 1 ? true : false;
            Temp._facilityActivationTime = UtilXml.GetAttrVal_I(node, "facilityActivationTime");
            Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
            Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
            Temp._image = UtilXml.GetAttrVal_S(node, "image");
            Temp._description = UtilXml.GetAttrVal_I(node, "description");
            Temp._skillId = UtilXml.GetAttrVal_I(node, "skillId");
            // Rows are keyed by id, and a repeated id throws.
            _designAgitFacility.Add(Temp._id, Temp);

            // 프레임 과부화 방지
            _waitFrameCount++;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;

                yield return new WaitForEndOfFrame();
            }
        }
    }
   
    
    // XML 데이터를 불러온다. (광고 FTE 조절)
    private IEnumerator xmlLoadAdjustFirstTimeExperience()
    {
        // XML 문서를 불러온다.
        XmlDocument doc = LoadXMLTableData("XML/", "adjustFirstTimeExperience");

        // 탐색할 노드를 추출한다.
        XmlNode rootNode = doc.SelectSingleNode("/Root");

        // 하위 노드 목록을 가져온다.
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _designAdjustFirstTimeExperience.Clear();

        string strKey = string.Empty;
        string strEvent = string.Empty;

        foreach (XmlNode node in langNodeList)
        {
            strKey = UtilXml.GetAttrVal_S(node, "key");
            strEvent = UtilXml.GetAttrVal_S(node, "event");

            // Rows whose key is the literal "empty" are skipped, but they still count toward the
            // frame yield below.
            if (!strKey.Equals("empty"))
            {
                // Each key maps to an event string, and a repeated key throws on Add.
                _designAdjustFirstTimeExperience.Add(strKey, strEvent);
            }

            // 프레임 과부화 방지
            _waitFrameCount++;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;

                yield return new WaitForEndOfFrame();
            }
        }
    }
    // XML 데이터를 불러온다. (리텐션 광고 조절)
    private IEnumerator xmlLoadAdjustRetention()
    {
        // XML 문서를 불러온다.
        XmlDocument doc = LoadXMLTableData("XML/", "adjustRetention");

        // 탐색할 노드를 추출한다.
        XmlNode rootNode = doc.SelectSingleNode("/Root");

        // 하위 노드 목록을 가져온다.
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _designAdjustRetention.Clear();

        string strKey = string.Empty;
        string strEvent = string.Empty;

        foreach (XmlNode node in langNodeList)
        {
            strKey = UtilXml.GetAttrVal_S(node, "key");
            strEvent = UtilXml.GetAttrVal_S(node, "event");

            // The "empty" marker rule and the throw on a repeated key apply here too.
            if (!strKey.Equals("empty"))
            {
                _designAdjustRetention.Add(strKey, strEvent);
            }

            // 프레임 과부화 방지
            _waitFrameCount++;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;

                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// This is the shared miss log used by the lookups. It writes the caller's name and the key
    /// that was not found, and the key defaults to 0 when none is given.
    /// </summary>
    private void NoData(string method, int value = 0)
    {
        Log.Normal("No Data - " + method + " - " + value);
    }

    /// <summary>
    /// This overload is for lookups keyed by text, such as config names, ad names and language
    /// keys.
    /// </summary>
    private void NoData(string method, string value)
    {
        Log.Normal("No Data - " + method + " - " + value);
    }

    /// <summary>
    /// It logs in the same format as NoData, with a "Same Data" prefix.
    /// </summary>
    private void SameData(string method, int value = 0)
    {
        Log.Normal("Same Data - " + method + " - " + value);
    }

    public string GetGameConfig(string name)
    {
        // A missing config name yields the string "0" rather than null, so a caller that parses
        // the result as a number gets zero.
        string strValue = "0";
        DesignGameConfig temp = null;

        if (!_dicDesignGameConfig.TryGetValue(name, out temp))
        {
            // GetCurrentMethod names this method in the log, so each lookup reports itself without
            // a hard-coded string.
            NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, name);
        }


        // On a miss TryGetValue leaves temp null, so the default is kept.
        if (temp != null)
        {
            strValue = temp._value;
        }

        return strValue;
    }

    private string GetLanguageString(int index)
    {

        // Index 0 means no text: it returns empty at once and is neither looked up nor logged.
        if (index == 0)
        {
            return string.Empty;
        }

        DesignLanguage temp = null;

        if (!_dicDesignLanguage.TryGetValue(index, out temp))
        {
            NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, index);
        }

        if (temp == null)
        {
            return string.Empty;
        }

        return temp._string;
    }

    private string GetCommonLanguageString(int index)
    {

        DesignLanguage temp = null;

        // There is no zero shortcut here, so index 0 is looked up and logged like any other index
        // that has no row.
        if (!_dicDesignCommonLanguage.TryGetValue(index, out temp))
        {
            NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, index);
            return string.Empty;
        }

        if (temp == null)
        {
            return string.Empty;
        }

        return temp._string;
    }

    /// <summary>
    /// This static entry point routes through Instance, so Instance must be set before any text is
    /// requested.
    /// </summary>
    public static string String(int index)
    {
        return Instance.GetLanguageString(index);
    }

    /// <summary>
    /// A number is a language id; a text key is the id of a row that names it. A key with no row is
    /// logged and shown as it is.
    /// </summary>
    public static string String(string key)
    {
        int index;
        // Any key that parses as an int goes to the numeric path, including " 12" and "-3",
        // because int.TryParse accepts surrounding spaces and a sign. A text-key row whose key is
        // all digits is never reached here.
        if (int.TryParse(key, out index))
        {
            return String(index);
        }

        DesignLanguage temp = null;
        if (Instance._dicDesignLanguageKey.TryGetValue(key, out temp))
        {
            return temp._string;
        }

        Instance.NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, key);
        // Returning the key itself makes a missing entry show up on screen as the raw key rather
        // than as blank text.
        return key;
    }

    public static string CommonString(int index)
    {
        return Instance.GetCommonLanguageString(index);
    }

    public static string GameConfig(string key)
    {
        return Instance.GetGameConfig(key);
    }

    /// <summary>
    /// On a miss this logs and returns null, so callers must check the result.
    /// </summary>
    public DesignAds GetAds(string name)
    {
        DesignAds temp = null;

        if (!_dicAds.TryGetValue(name, out temp))
        {
            NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, name);
            return temp;
        }

        return temp;
    }

  
    public static DesignAds Ads(string name)
    {
        return Instance.GetAds(name);
    }

    /// <summary>
    /// Zones are stored on four levels: ad name, then platform, then type, then an int-keyed zone
    /// table. Each level that is not found is logged with the keys checked so far.
    /// </summary>
    public Dictionary<int, DesignAdsZone> GetAdsZone(string adsName, string platform, int type)
    {
        Dictionary<int, DesignAdsZone> temp = new Dictionary<int, DesignAdsZone>();

        Dictionary<string, Dictionary<int, Dictionary<int, DesignAdsZone>>> data = null;

        if (!_dicAdsZone.TryGetValue(adsName, out data))
        {
            NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, string.Format("{0}", adsName));
            return temp;
        }

        Dictionary<int, Dictionary<int, DesignAdsZone>> subData = null;

        if (!data.TryGetValue(platform, out subData))
        {
            NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, string.Format("{0}, {1}", adsName, platform));
            return temp;
        }

        // TryGetValue sets temp to null on a miss, so a new empty dictionary has to be made again;
        // otherwise the caller would get null instead of an empty table.
        if (!subData.TryGetValue(type, out temp))
        {
            NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, string.Format("{0}, {1}, {2}", adsName, platform, type));
            temp = new Dictionary<int, DesignAdsZone>();
            return temp;
        }

        // On a hit this is the stored dictionary itself, so a caller that changes it changes the
        // loaded table.
        return temp;
    }

    public static Dictionary<int, DesignAdsZone> AdsZone(string adsName, string platform, int type)
    {
        return Instance.GetAdsZone(adsName, platform, type);
    }

    /// <summary>
    /// This works like the overload above but stops one level earlier and returns every type's
    /// zones for the platform.
    /// </summary>
    public Dictionary<int, Dictionary<int, DesignAdsZone>> GetAdsZone(string adsName, string platform)
    {
        Dictionary<int, Dictionary<int, DesignAdsZone>> temp = new Dictionary<int, Dictionary<int, DesignAdsZone>>();

        Dictionary<string, Dictionary<int, Dictionary<int, DesignAdsZone>>> data = null;

        if (!_dicAdsZone.TryGetValue(adsName, out data))
        {
            NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, string.Format("{0}", adsName));
            return temp;
        }


        // The miss sets temp to null here as well, which is why it is rebuilt below.
        if (!data.TryGetValue(platform, out temp))
        {
            NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, string.Format("{0}, {1}", adsName, platform));
            temp = new Dictionary<int, Dictionary<int, DesignAdsZone>>();
            return temp;
        }


        return temp;
    }

    public static Dictionary<int, Dictionary<int, DesignAdsZone>> AdsZone(string adsName, string platform)
    {
        return Instance.GetAdsZone(adsName, platform);
    }
    #region 몬스터
    /// <summary>
    /// This returns the live table, not a copy.
    /// </summary>
    public Dictionary<int, DesignMonster> GetMonster()
    {
        return _dicDesignMonster;
    }
    // 몬스터 확인

    public DesignMonster GetMonster(int index)
    {
        DesignMonster temp = null;

        // On a miss this logs and returns null.
        if (!_dicDesignMonster.TryGetValue(index, out temp))
        {
            NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, index);
        }

        return temp;
    }

    public Dictionary<int, DesignMonster> GetMonsterFromItemIdToMonsterList(int itemId)
    {
        Dictionary<int, DesignMonster> data = null;

        if (!_dicDesignMonsterFromItemIdToMonsterList.TryGetValue(itemId, out data))
        {
            NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, itemId);
            data = new Dictionary<int, DesignMonster>();
        }

        // A new dictionary is built by adding entries in ascending key order. The stored
        // sub-dictionary is never handed out, and a miss yields an empty result.
        return data.OrderBy(val => val.Key).ToDictionary(val => val.Key, val => val.Value);
    }

    public List<DesignMonster> GetMonsterListFromAlbum()
    {
        List<DesignMonster> lstDesignMonster = new List<DesignMonster>();
        // The result keeps the order of _lstDesignMonster and holds only monsters marked for the
        // album.
        foreach (DesignMonster unit in _lstDesignMonster)
        {
            if (!unit._isAlbum)
                continue;

            lstDesignMonster.Add(unit);
        }

        return lstDesignMonster;
    }
    //몹 속성 속성검색
    public List<DesignMonster> GetMonsterListFromAttribute(int attribute)
    {
        // A caller's 0-based attribute 0 is looked up as 1. The miss log reports the shifted
        // value.
        attribute++;     // DB에는 1부터 시작
        List<DesignMonster> temp = null;

        if (!_dicDesignMonsterFromAttribute.TryGetValue(attribute, out temp))
        {
            NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, attribute);
            temp = new List<DesignMonster>();
        }

        // On a hit the stored list is returned, so changes to it reach the table.
        return temp;
    }
    // 인기 몹 추출
    public List<int> GetPopularMonster(int count = 10)
    {
        // This draws count monster indexes at random, weighted by _popularSeed, without repeats. A
        // working copy of the monsters and the total of their weights are built first.
        List<int> retVal = new List<int>();
        List<DesignMonster> monsterList = new List<DesignMonster>();
        int popularSeedSum = 0;
        foreach(DesignMonster val in _dicDesignMonster.Values)
        {
            popularSeedSum += val._popularSeed;
            monsterList.Add(val);
        }



        for (int i = 0; i < count; i++)
        {
            // The seed picks a point on the running total of the remaining weights.
            int seed = Util.Next(popularSeedSum);
            int monsterIndex = 0;
            int popularSeed = 0;
            foreach (DesignMonster val in monsterList)
            {
                popularSeed += val._popularSeed;
                // With weights 5, 3 and 2 (total 10), a seed of 6 passes the first sum of 5 and
                // stops at the sum of 8, so the second monster is chosen. The total then drops to
                // 7 for the next draw.
                if (seed < popularSeed)
                {
                    monsterIndex = val._index;
                    popularSeedSum -= val._popularSeed;
                    // The break right after Remove ends the foreach, so the changed list is not
                    // enumerated again.
                    monsterList.Remove(val);
                    break;
                }
            }
            // If no monster was matched, for example because every remaining weight is zero, 0 is
            // added in place of an index.
            retVal.Add(monsterIndex);
        }
        
        return retVal;
    }
    //몹 조건
    public DesignMonsterCondition GetMonsterCondition(int index)
    {
        DesignMonsterCondition temp = null;

        if (!_dicDesignMonsterCondition.TryGetValue(index, out temp))
        {
            NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, index);
        }

        return temp;
    }

    public int GetMonsterCondition()
    {
        // A random position is picked and the table's values are walked until the counter reaches
        // it. The index of the value at that position is returned.
        int cnt = Util.Next(_dicDesignMonsterCondition.Count);
        foreach (DesignMonsterCondition val in _dicDesignMonsterCondition.Values)
        {
            if (cnt == 0)
                return val._index;
            cnt--;
        }

        // This is reached when the walk ends before the counter hits zero, as with an empty table.
        return 0;
    }

    public DesignMonsterConditionPenalty GetMonsterConditionPenalty(int index)
    {
        DesignMonsterConditionPenalty temp = null;

        if (!_dicDesignMonsterConditionPenalty.TryGetValue(index, out temp))
        {
            NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, index);
        }

        return temp;
    }

    public DesignMonsterConditionFeedback GetMonsterConditionFeedback(int value)
    {
        DesignMonsterConditionFeedback temp = null;
        // The first and last entries act as the lower and upper bounds, so an empty collection
        // throws here.
        DesignMonsterConditionFeedback less = _dicDesignMonsterConditionFeedback[0];
        DesignMonsterConditionFeedback more = _dicDesignMonsterConditionFeedback[_dicDesignMonsterConditionFeedback.Count -1];
        // A value at or beyond either bound is clamped to that bound's entry. With ranges [0, 25,
        // 50, 75, 100], -5 returns the first entry and 130 returns the last.
        if (value <= less._range)
        {
            return less;
        }

        if (value >= more._range)
        {
            return more;
        }

        // Between the bounds only an exact _range match is used: with the ranges above, 25 returns
        // the second entry.
        foreach (DesignMonsterConditionFeedback val in _dicDesignMonsterConditionFeedback)
        {
            if (val._range == value)
            {
                temp = val;
                break;
            }
        }

        if (temp == null)
        {
            // A value between the bounds with no exact match, such as 30, gets the entry at
            // position 2, which needs at least three entries.
            temp = _dicDesignMonsterConditionFeedback[2];
        }

        return temp;
    }
    

    /// <summary>
    /// Like the other single-row lookups here, this logs a miss and returns null.
    /// </summary>
    public DesignMonsterNature GetMonsterNature(int index)
    {
        DesignMonsterNature temp = null;

        if (!_dicDesignMonsterNature.TryGetValue(index, out temp))
        {
            NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, index);
        }

        return temp;
    }

    public DesignMonsterSize GetMonsterSize(int index)
    {
        DesignMonsterSize temp = null;

        if (!_dicDesignMonsterSize.TryGetValue(index, out temp))
        {
            NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, index);
        }

        return temp;
    }

    public DesignMonsterType GetMonsterType(int index)
    {
        DesignMonsterType temp = null;

        if (!_dicDesignMonsterType.TryGetValue(index, out temp))
        {
            NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, index);
        }

        return temp;
    }

    public DesignMonsterGrade GetMonsterGrade(int index)
    {
        DesignMonsterGrade temp = null;

        if (!_dicDesignMonsterGrade.TryGetValue(index, out temp))
        {
            NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, index);
        }

        return temp;
    }
    #endregion

    /// <summary>
    /// The camp lookup follows the same rule and returns null on a miss.
    /// </summary>
    public DesignCamp GetCamp(int index)
    {
        DesignCamp temp = null;

        if (!_dicDesignCamp.TryGetValue(index, out temp))
        {
            NoData(System.Reflection.MethodBase.GetCurrentMethod().Name, index);
        }

        return temp;
    }
}
