/*
 * Loads the game's XML design tables into TableManager's dictionaries and lists, spreading the
 * work across frames. InitData clears the loaded flag and the shared row counter, then fills a
 * list of coroutine loaders in a fixed order. A caller takes that list from GetTableLoadList, and
 * TableLoadEnd marks loading done, empties the list and clears the XML/ asset bundle. The loaders
 * shown here each read one document through LoadXMLTableData, walk the children of /Root and turn
 * each row's attributes into a design object. They yield to the end of the frame whenever the
 * shared counter reaches FRAME_RATE. LoadCommonLanguage runs outside that list and loads its
 * strings in a single call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;


public partial class TableManager
{
    /// <summary>
    /// Creates the instance on first read and returns that same object on every later read.
    /// </summary>
    public static TableManager Instance
    {
        get
        {
            if (_instance == null) { _instance = new TableManager(); }
            return _instance;
        }
    }

    /// <summary>
    /// Fetches the text asset for path and name through ResManager and parses its whole text as one
    /// XML document. Malformed text makes LoadXml throw XmlException, and nothing here catches it.
    /// </summary>
    public XmlDocument LoadXMLTableData(string path, string name)
    {
        XmlDocument doc = new XmlDocument();
        // A null resolver stops the parser from fetching external DTDs or entities named in the
        // table text, so parsing depends only on the asset's own contents.
        doc.XmlResolver = null;
        TextAsset m_PreloadTableText = ResManager.GetText(path, name);
        doc.LoadXml(m_PreloadTableText.text);

        return doc;
    }

    /// <summary>
    /// Loads the common string table synchronously, outside the coroutine list, and replaces
    /// whatever _dicDesignCommonLanguage held before.
    /// </summary>
    public void LoadCommonLanguage()
    {
        string ext = string.Empty;

        Option.Language language = Option.GetLanguage();
        // Korean and Unknown read the unsuffixed file; any other language appends its enum name,
        // so a value named X loads CommonLanguage_X.
        if (Option.Language.Korean != language && Option.Language.Unknown != language)
        {
            ext = "_" + language.ToString();
        }

        XmlDocument doc = LoadXMLTableData("Common/", "CommonLanguage" + ext);
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        // Clearing before the loop makes a repeated call replace the previous language's strings
        // instead of merging with them.
        _dicDesignCommonLanguage.Clear();
        foreach (XmlNode subNode in langNodeList)
        {
            DesignLanguage Temp = new DesignLanguage();

            Temp._index = UtilXml.GetAttrVal_I(subNode, "id");
            Temp._string = UtilXml.GetAttrVal_S(subNode, "value");
            // The first row with a given id wins; later rows with the same id are logged and
            // dropped.
            if (false == _dicDesignCommonLanguage.ContainsKey(Temp._index))
            {
                _dicDesignCommonLanguage.Add(Temp._index, Temp);
            }
            else
            {
                Log.Error("Exist Language ID " + Temp._index);
            }
        }
    }
    #region Design Data

    /// <summary>
    /// Must run before GetTableLoadList. It clears the loaded flag, restarts the shared row counter
    /// at zero and rebuilds the list from empty, so calling it twice does not duplicate entries.
    /// </summary>
    public void InitData()
    {
        _isLoaded = false;
        _waitFrameCount = 0;

        _tableLoadList.Clear();

        // Loaders are appended in a fixed order. A consumer walking the list front to back gets
        // each table after the ones above it, so a loader that reads another table's data has to
        // sit below that table's loader.
        _tableLoadList.Add(xmlLoadDesignGameConfig);
        _tableLoadList.Add(xmlLoadDesignLanguage);
        _tableLoadList.Add(xmlLoadDesignMonster);
        _tableLoadList.Add(xmlLoadDesignMonsterCondition);
        _tableLoadList.Add(xmlLoadDesignMonsterConditionPenalty);
        _tableLoadList.Add(xmlLoadDesignMonsterConditionFeedback);
        _tableLoadList.Add(xmlLoadDesignMonsterNature);
        _tableLoadList.Add(xmlLoadDesignMonsterSize);
        _tableLoadList.Add(xmlLoadDesignMonsterType);
        _tableLoadList.Add(xmlLoadDesignMonsterGrade);
        _tableLoadList.Add(xmlLoadDesignCamp);
        _tableLoadList.Add(xmlLoadDesignCharacter);
        _tableLoadList.Add(xmlLoadDesignCharacterCombine);
        _tableLoadList.Add(xmlLoadDesignCharacterGrade);
        _tableLoadList.Add(xmlLoadDesignCharacterJob);
        _tableLoadList.Add(xmlLoadDesignCharacterJobGrade);
        _tableLoadList.Add(xmlLoadDesignCharacterPromotion);
        _tableLoadList.Add(xmlLoadDesignCharacterUpgradePrice);
        _tableLoadList.Add(xmlLoadDesignScheduleSeason);
        _tableLoadList.Add(xmlLoadDesignWorld);
        _tableLoadList.Add(xmlLoadDesignWorldType);
        _tableLoadList.Add(xmlLoadDesignWorldGroup);
        _tableLoadList.Add(xmlLoadDesignCharacterGacha);
        _tableLoadList.Add(xmlLoadDesignCharacterGachaGroup);
        _tableLoadList.Add(xmlLoadDesignMonsterGachaGroup);
        _tableLoadList.Add(xmlLoadDesignItemGachaGroup);
        _tableLoadList.Add(xmlLoadDesignCharacterRecruit);
        _tableLoadList.Add(xmlLoadDesignHonor);
        _tableLoadList.Add(xmlLoadDesignHonorPoint);
        _tableLoadList.Add(xmlLoadDesignIntimacy);
        _tableLoadList.Add(xmlLoadDesignExploreItem);
        _tableLoadList.Add(xmlLoadDesignExploreMonster);
        _tableLoadList.Add(xmlLoadDesignExploreDungeon);
        _tableLoadList.Add(xmlLoadDesignExploreSpecialDungeon);
        _tableLoadList.Add(xmlLoadDesignItem);
        _tableLoadList.Add(xmlLoadDesignItemGrade);
        _tableLoadList.Add(xmlLoadDesignItemType);
        _tableLoadList.Add(xmlLoadDesignCharacterFunction);
        _tableLoadList.Add(xmlLoadDesignDungeon);
        _tableLoadList.Add(xmlLoadDesignDungeonGrade);
        _tableLoadList.Add(xmlLoadDesignDungeonStat);
        _tableLoadList.Add(xmlLoadDesignDungeonState);
        _tableLoadList.Add(xmlLoadDesignDungeonExtend);
        _tableLoadList.Add(xmlLoadDesignTown);
        _tableLoadList.Add(xmlLoadDesignPub);
        _tableLoadList.Add(xmlLoadDesignFacility);
        _tableLoadList.Add(xmlLoadDesignFacilityState);
        _tableLoadList.Add(xmlLoadDesignFacilityLevel);
        _tableLoadList.Add(xmlLoadDesignProduction);
        _tableLoadList.Add(xmlLoadDesignAdventurer);
        _tableLoadList.Add(xmlLoadDesignAttribute);
        _tableLoadList.Add(xmlLoadDesignResourceType);
        _tableLoadList.Add(xmlLoadDesignRelicType);
        _tableLoadList.Add(xmlLoadDesignSkill);
        _tableLoadList.Add(xmlLoadDesignFightFunction);
        _tableLoadList.Add(xmlLoadDesignFightRandomSeed);
        _tableLoadList.Add(xmlLoadDesignProhibitedWords);
        _tableLoadList.Add(xmlLoadDesignMailBox);
        _tableLoadList.Add(xmlLoadDesignRumor);
        _tableLoadList.Add(xmlLoadDesignRumorSchedule);
        _tableLoadList.Add(xmlLoadDesignRankingMode);
        _tableLoadList.Add(xmlLoadDesignRankingReward); // 우선 랭킹 모드 테이블 로딩 완료된 뒤 로딩
        _tableLoadList.Add(xmlLoadDesignShop);
        _tableLoadList.Add(xmlLoadDesignShopIAP);
        _tableLoadList.Add(xmlLoadDesignDungeonEvent);
        _tableLoadList.Add(xmlLoadDesignNation);
        _tableLoadList.Add(xmlLoadDesignBossMonster);
        _tableLoadList.Add(xmlLoadDesignBossMonsterFightMoney);
        _tableLoadList.Add(xmlLoadDesignGeneralStore);
        _tableLoadList.Add(xmlLoadDesignIndustry);
        _tableLoadList.Add(xmlLoadDesignIndustryPromotion);
        _tableLoadList.Add(xmlLoadDesignSkillEffect);
        _tableLoadList.Add(xmlLoadDesignTutorial);
        _tableLoadList.Add(xmlLoadDesignGuide);
        _tableLoadList.Add(xmlLoadDesignMission);
        _tableLoadList.Add(xmlLoadDesignMissionList);
        _tableLoadList.Add(xmlLoadDesignScenario);
        _tableLoadList.Add(xmlLoadDesignEssenceProduction);
        _tableLoadList.Add(xmlLoadDesignDesignCharacterEnchant);
        _tableLoadList.Add(xmlLoadDesignDesignMonsterEnchant);
        _tableLoadList.Add(xmlLoadAds);
        _tableLoadList.Add(xmlLoadAdsZone);
        _tableLoadList.Add(xmlLoadAchievement);
        _tableLoadList.Add(xmlLoadDimension);
        _tableLoadList.Add(xmlLoadLoginEvent);
        _tableLoadList.Add(xmlLoadDesignShopReward);
        _tableLoadList.Add(xmlLoadDesignUnion);
        _tableLoadList.Add(xmlLoadDesignUnionLevel);
        _tableLoadList.Add(xmlLoadDesignCube);
        _tableLoadList.Add(xmlLoadDesignWorldCamp);
        _tableLoadList.Add(xmlLoadDesignWorldCampLevel);
        _tableLoadList.Add(xmlLoadDesignItemEnchant);
        _tableLoadList.Add(xmlLoadDesignItemMagicRange);
        _tableLoadList.Add(xmlLoadDesignItemMagic);
        _tableLoadList.Add(xmlLoadDesignMonsterEvent);
        _tableLoadList.Add(xmlLoadDesignMonsterEventGroup);
        _tableLoadList.Add(xmlLoadDesignRankingMatching);
        _tableLoadList.Add(xmlLoadRandomboxEvent);
        _tableLoadList.Add(xmlLoadOtherWorld);
        _tableLoadList.Add(xmlLoadOtherWorldTile);
        _tableLoadList.Add(xmlLoadDesignCity);
        _tableLoadList.Add(xmlLoadDesignLordLevel);
        _tableLoadList.Add(xmlLoadDesignGuardPost);
        _tableLoadList.Add(xmlLoadDesignGuardPostLevel);
        _tableLoadList.Add(xmlLoadDesignGuardPostType);
        _tableLoadList.Add(xmlLoadDesignFort);
        _tableLoadList.Add(xmlLoadDesignMonsterParty);
        _tableLoadList.Add(xmlLoadNewEssenceProduction);
        _tableLoadList.Add(xmlLoadHonorVestiture);
        _tableLoadList.Add(xmlLoadDimensionEvent);

        _tableLoadList.Add(xmlLoadAgitColors);
        _tableLoadList.Add(xmlLoadAgitFacility);

        _tableLoadList.Add(xmlLoadAdjustFirstTimeExperience);
        _tableLoadList.Add(xmlLoadAdjustRetention);
    }

    /// <summary>
    /// Returns the field itself rather than a copy, so TableLoadEnd clearing it also empties the
    /// list the caller holds.
    /// </summary>
    public List<TableLoadDelegate> GetTableLoadList()
    {
        return _tableLoadList;
    }

    /// <summary>
    /// Call after the loaders have finished. It sets _isLoaded, drops the loader delegates and asks
    /// ResManager to clear the bundle under the same XML/ prefix the loaders read from, so loading
    /// again needs InitData first.
    /// </summary>
    public void TableLoadEnd()
    {
        _isLoaded = true;
        _tableLoadList.Clear();
        ResManager.Instance.ClearAssetBundle("XML/");
    }


    public void LoadData()
    {
    }

    #region xmlLoadDesignGameConfig
    /// <summary>
    /// Stores every gameConfig row as a name/value string pair, then derives the guild vote data
    /// from those pairs. parsingGameConfig runs only after the loop because it looks values up
    /// through GetGameConfig.
    /// </summary>
    IEnumerator xmlLoadDesignGameConfig()
    {
        XmlDocument doc = LoadXMLTableData("XML/", "gameConfig");
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _dicDesignGameConfig.Clear();
        foreach (XmlNode subNode in langNodeList)
        {
            DesignGameConfig Temp = new DesignGameConfig();

            Temp._name = UtilXml.GetAttrVal_S(subNode, "configName");
            Temp._value = UtilXml.GetAttrVal_S(subNode, "configValue");
            // Dictionary.Add throws ArgumentException on a repeated configName, which ends this
            // coroutine at that row.
            _dicDesignGameConfig.Add(Temp._name, Temp);
            // _waitFrameCount is shared by the loaders and is not reset when a loader starts, so a
            // loader may yield after fewer than FRAME_RATE of its own rows. With a threshold of
            // 50, a 120-row table entered with the counter at 0 yields after rows 50 and 100 and
            // leaves the counter at 20 for the next loader.
            ++_waitFrameCount;
            if (FRAME_RATE <= _waitFrameCount)
            {
                _waitFrameCount = 0;
                // The coroutine resumes after the current frame renders, so the frame can finish
                // before the next batch of rows.
                yield return new WaitForEndOfFrame();
            }
        }

        parsingGameConfig();
    }

    private void parsingGameConfig()
    {
        // 길드 투표 파싱
        parsingGameConfig_GuildVote();
    }

    /// <summary>
    /// Pairs the comma-separated GUILD_VOTEDAY and GUILD_VOTERATE values position by position into
    /// DesignGuildVote entries and records the smallest day in _minGuildVote. For days 3,5,7 and
    /// rates 10,20,30 it adds (3,10), (5,20) and (7,30) and sets the minimum to 3. After the
    /// reverse, the list reads (7,30), (5,20), (3,10).
    /// </summary>
    private void parsingGameConfig_GuildVote()
    {
        string stdays = GetGameConfig("GUILD_VOTEDAY");
        // RemoveEmptyEntries drops blanks, so a trailing or doubled comma does not produce an
        // empty token for int.Parse.
        string[] strdays = stdays.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
        string stvalues = GetGameConfig("GUILD_VOTERATE");
        string[] strvalues = stvalues.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);

        int length = strdays.Length;
        // Nothing is added and _minGuildVote is left untouched when the day list is empty or the
        // two counts differ. A non-numeric token makes int.Parse throw FormatException partway
        // through the loop.
        if (0 < length && length == strvalues.Length)
        {
            for (int i = 0; i < length; i++)
            {
                DesignGuildVote data = new DesignGuildVote();

                data._day = int.Parse(strdays[i]);
                data._rate = int.Parse(strvalues[i]);

                _lstGuildVote.Add(data);

                // The first entry seeds the minimum, so whatever the field held before is never
                // compared against real days.
                if (0 == i)
                {
                    _minGuildVote = data._day;
                }
                else
                {
                    if (_minGuildVote > data._day) { _minGuildVote = data._day; }
                }
            }
        }
        // Reverses the list in place, so entries end up in the opposite order from the config
        // strings.
        _lstGuildVote.Reverse();
    }
    #endregion xmlLoadDesignGameConfig

    #region xmlLoadDesignLanguage
    /// <summary>
    /// Loads the language table into two maps: numeric ids go to _dicDesignLanguage and text ids to
    /// _dicDesignLanguageKey. The file suffix follows the same rule as LoadCommonLanguage, with the
    /// base name language under XML/. Both maps are cleared first, so a reload replaces the old
    /// strings.
    /// </summary>
    IEnumerator xmlLoadDesignLanguage()
    {
        string ext = string.Empty;

        Option.Language language = Option.GetLanguage();
        if (Option.Language.Korean != language && Option.Language.Unknown != language)
        {
            ext = "_" + language.ToString();
        }

        XmlDocument doc = LoadXMLTableData("XML/", "language" + ext);
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _dicDesignLanguage.Clear();
        _dicDesignLanguageKey.Clear();
        foreach (XmlNode subNode in langNodeList)
        {
            DesignLanguage Temp = new DesignLanguage();

            Temp._string = UtilXml.GetAttrVal_S(subNode, "value");
            // A row whose id is a text key (UI_TOWN_652), not a number, is for String(string).
            if (false == UtilXml.GetAttrVal_I(subNode, "id", out Temp._index))
            {
                // Text keys use the indexer, so a repeated text id silently replaces the earlier
                // row. Numeric ids below behave differently: the first row is kept and the repeat
                // is logged.
                _dicDesignLanguageKey[UtilXml.GetAttrVal_S(subNode, "id")] = Temp;
            }
            else if (false == _dicDesignLanguage.ContainsKey(Temp._index))
            {
                _dicDesignLanguage.Add(Temp._index, Temp);
            }
            else
            {
                Log.Error("Exist Language ID " + Temp._index);
            }
            ++_waitFrameCount;
            if (FRAME_RATE <= _waitFrameCount)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
        }
    }
    #endregion xmlLoadDesignLanguage

    #region xmlLoadDesignMonster
    /// <summary>
    /// Builds the monster table and three lookups from it: by id, as a list in file order, grouped
    /// by attribute, and grouped by presentItemType then id. All four are cleared first. A row
    /// whose id is already stored is skipped before reaching any of them.
    /// </summary>
    IEnumerator xmlLoadDesignMonster()
    {
        XmlDocument doc = LoadXMLTableData("XML/", "monster");
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _dicDesignMonster.Clear();
        _lstDesignMonster.Clear();
        _dicDesignMonsterFromAttribute.Clear();
        _dicDesignMonsterFromItemIdToMonsterList.Clear();
        // Reused for each needFightItem entry to hold the amount already stored for a repeated
        // item id.
        int value = 0;
        foreach (XmlNode subNode in langNodeList)
        {
            DesignMonster Temp = new DesignMonster();
            Temp._index = UtilXml.GetAttrVal_I(subNode, "id");
            Temp._name = UtilXml.GetAttrVal_I(subNode, "name");
            Temp._grade = UtilXml.GetAttrVal_I(subNode, "grade");
            // fightType, enchantLevel and skillLevel are cast to byte and skipBattle to short, so
            // an out-of-range int keeps only its low bits instead of raising an error.
            Temp._fightType = (byte)UtilXml.GetAttrVal_I(subNode, "fightType");
            Temp._attribute = UtilXml.GetAttrVal_I(subNode, "attribute");
            Temp._salePrice = UtilXml.GetAttrVal_I(subNode, "salePrice");
            Temp._level = UtilXml.GetAttrVal_I(subNode, "level");
            Temp._honorLevel = UtilXml.GetAttrVal_I(subNode, "honorLevel");
            Temp._invasionSeed = UtilXml.GetAttrVal_I(subNode, "invasionSeed");
            Temp._nature = UtilXml.GetAttrVal_I(subNode, "nature");
            Temp._size = UtilXml.GetAttrVal_I(subNode, "size");
            Temp._type = UtilXml.GetAttrVal_I(subNode, "type");
            Temp._camp = UtilXml.GetAttrVal_I(subNode, "camp");
            Temp._popularSeed = UtilXml.GetAttrVal_I(subNode, "popularSeed");

            Temp._intimacyPlus = UtilXml.GetAttrVal_I(subNode, "intimacyPlus");

            string strId = UtilXml.GetAttrVal_S(subNode, "likeType");
            string strCount = UtilXml.GetAttrVal_S(subNode, "likeValue");
            string[] strIdList = strId.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
            string[] strCountList = strCount.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
            // likeType and likeValue must split into the same number of tokens, fewer than three;
            // otherwise the whole like list is skipped without a log. A repeated id keeps its last
            // value, so 4,4 with 10,20 stores 20 for id 4.
            if (strIdList.Length == strCountList.Length && strIdList.Length < 3)
            {
                for (int k = 0; k < strIdList.Length; k++)
                {
                    int id = int.Parse(strIdList[k]);
                    int count = int.Parse(strCountList[k]);
                    if (Temp._likeList.ContainsKey(id))
                    {
                        Temp._likeList.Remove(id);
                    }
                    Temp._likeList.Add(id, count);
                }
            }

            strId = UtilXml.GetAttrVal_S(subNode, "dislikeType");
            strCount = UtilXml.GetAttrVal_S(subNode, "dislikeValue");
            strIdList = strId.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
            strCountList = strCount.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
            // Follows the same rules as the like list: matching counts, at most two entries, and
            // the last value wins for a repeated id.
            if (strIdList.Length == strCountList.Length && strIdList.Length < 3)
            {
                for (int k = 0; k < strIdList.Length; k++)
                {
                    int id = int.Parse(strIdList[k]);
                    int count = int.Parse(strCountList[k]);
                    if (Temp._dislikeList.ContainsKey(id))
                    {
                        Temp._dislikeList.Remove(id);
                    }
                    Temp._dislikeList.Add(id, count);
                }
            }

            Temp._attackType = UtilXml.GetAttrVal_I(subNode, "attackType");
            Temp._hp = UtilXml.GetAttrVal_I(subNode, "hp");
            Temp._attack_p = UtilXml.GetAttrVal_I(subNode, "attack");
            Temp._attack_m = UtilXml.GetAttrVal_I(subNode, "attack_m");
            // An attackType of 1 makes _attack the value read from attack; any other attackType
            // takes the value from attack_m.
            Temp._attack = Temp._attackType == 1 ? Temp._attack_p : Temp._attack_m;
            Temp._defense = UtilXml.GetAttrVal_I(subNode, "defense");
            Temp._moveSpeed = UtilXml.GetAttrVal_I(subNode, "moveSpeed");
            Temp._attackSpeed = UtilXml.GetAttrVal_F(subNode, "attackSpeed");
            Temp._attackDistance = UtilXml.GetAttrVal_I(subNode, "attackDistance");
            Temp._criticalChance = UtilXml.GetAttrVal_I(subNode, "criticalChance");
            Temp._criticalDamage = UtilXml.GetAttrVal_I(subNode, "criticalDamage");

            Temp._baseSkill = UtilXml.GetAttrVal_I(subNode, "baseSkill");
            // Skills are appended in slot order, baseSkill first and then skill1 to skill5, with
            // no filtering of zero ids, so each row adds six entries.
            Temp._skillList.Add(Temp._baseSkill);
            Temp._skill1 = UtilXml.GetAttrVal_I(subNode, "skill1");
            Temp._skillList.Add(Temp._skill1);
            Temp._skill2 = UtilXml.GetAttrVal_I(subNode, "skill2");
            Temp._skillList.Add(Temp._skill2);
            Temp._skill3 = UtilXml.GetAttrVal_I(subNode, "skill3");
            Temp._skillList.Add(Temp._skill3);
            Temp._skill4 = UtilXml.GetAttrVal_I(subNode, "skill4");
            Temp._skillList.Add(Temp._skill4);
            Temp._skill5 = UtilXml.GetAttrVal_I(subNode, "skill5");
            Temp._skillList.Add(Temp._skill5);

            Temp._spineFolder = UtilXml.GetAttrVal_S(subNode, "spineFolder");
            Temp._spineData = UtilXml.GetAttrVal_S(subNode, "spineData");

            Temp._folder = UtilXml.GetAttrVal_S(subNode, "folder");
            Temp._atlas = UtilXml.GetAttrVal_S(subNode, "atlas");
            Temp._image = UtilXml.GetAttrVal_S(subNode, "image");
            Temp._monsterSize = UtilXml.GetAttrVal_I(subNode, "monsterSize");
            Temp._effectSize = UtilXml.GetAttrVal_F(subNode, "effectSize");

            // The running total is reset for each row before the adventurer entries add to it.
            Temp._maxAdventurerValue = 0;
            strId = UtilXml.GetAttrVal_S(subNode, "adventurerType");
            strCount = UtilXml.GetAttrVal_S(subNode, "adventurerValue");
            strIdList = strId.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
            strCountList = strCount.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
            // Accepts up to six adventurer entries, and the counts must pair one to one with the
            // types. A count below 1 is only logged; it is still stored and added to the total.
            // The total adds every token while the map keeps only the last count per id, so types
            // 2,2 with values 3,4 give a count of 4 for id 2 but a total of 7.
            if (strIdList.Length == strCountList.Length && strIdList.Length < 7)
            {
                for (int k = 0; k < strIdList.Length; k++)
                {
                    int id = int.Parse(strIdList[k]);
                    int count = int.Parse(strCountList[k]);
                    if (1 > count)
                    {
                        Log.Normal(string.Format("Abnormal Monster Adventure Value - {0} - {1}", Temp._index, id));
                    }
                    if (Temp._adventurerList.ContainsKey(id))
                    {
                        Temp._adventurerList.Remove(id);
                    }
                    Temp._maxAdventurerValue += count;
                    Temp._adventurerList.Add(id, count);
                }
            }

            strId = UtilXml.GetAttrVal_S(subNode, "strikeItemType");
            strCount = UtilXml.GetAttrVal_S(subNode, "strikeItemValue");
            strIdList = strId.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
            strCountList = strCount.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
            // Strike items have no entry cap, only the pairing check; a repeated id keeps its last
            // count.
            if (strIdList.Length == strCountList.Length)
            {
                for (int k = 0; k < strIdList.Length; k++)
                {
                    int id = int.Parse(strIdList[k]);
                    int count = int.Parse(strCountList[k]);
                    if (Temp._strikeItemList.ContainsKey(id))
                    {
                        Temp._strikeItemList.Remove(id);
                    }
                    Temp._strikeItemList.Add(id, count);
                }
            }

            Temp._maxAdventurerPopularValue = 0;
            strId = UtilXml.GetAttrVal_S(subNode, "popularAdventurerType");
            strCount = UtilXml.GetAttrVal_S(subNode, "popularAdventurerValue");
            strIdList = strId.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
            strCountList = strCount.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
            // Handled like the adventurer list but without the six-entry cap: low counts are
            // logged but kept, and every token adds to _maxAdventurerPopularValue.
            if (strIdList.Length == strCountList.Length)
            {
                for (int k = 0; k < strIdList.Length; k++)
                {
                    int id = int.Parse(strIdList[k]);
                    int count = int.Parse(strCountList[k]);
                    if (1 > count)
                    {
                        Log.Normal(string.Format("Abnormal Monster Popular Adventure Value - {0} - {1}", Temp._index, id));
                    }
                    if (Temp._popularAdventurerList.ContainsKey(id))
                    {
                        Temp._popularAdventurerList.Remove(id);
                    }
                    Temp._maxAdventurerPopularValue += count;
                    Temp._popularAdventurerList.Add(id, count);
                }
            }

            strId = UtilXml.GetAttrVal_S(subNode, "friendMonster");
            strIdList = strId.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
            // friendMonster is a bare id list with no paired values, so every parsed token is
            // added in file order.
            for (int k = 0; k < strIdList.Length; k++)
            {
                int id = int.Parse(strIdList[k]);
                Temp._friendMonsterList.Add(id);
            }

            Temp._capturePercentage = UtilXml.GetAttrVal_I(subNode, "capturePercentage");
            Temp._reCapturePercentage = UtilXml.GetAttrVal_I(subNode, "reCapturePercentage");
            // boss is cast straight to DesignMonster.BossType, so any integer is accepted whether
            // or not the enum names a member for it.
            Temp._isBoss = (DesignMonster.BossType)UtilXml.GetAttrVal_I(subNode, "boss");
            strId = UtilXml.GetAttrVal_S(subNode, "needFightItemType");
            strCount = UtilXml.GetAttrVal_S(subNode, "needFightItemValue");
            strIdList = strId.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
            strCountList = strCount.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
            // Unlike the other paired lists, a repeated item id here sums its counts: types 5,5
            // with values 1,2 store 3 for item 5.
            if (strIdList.Length == strCountList.Length)
            {
                for (int k = 0; k < strIdList.Length; k++)
                {
                    int id = int.Parse(strIdList[k]);
                    int count = int.Parse(strCountList[k]);
                    value = 0;
                    if (Temp._needFightItemList.ContainsKey(id))
                    {
                        Temp._needFightItemList.TryGetValue(id, out value);
                        Temp._needFightItemList.Remove(id);
                    }
                    Temp._needFightItemList.Add(id, value + count);
                }
            }

            Temp._presentItemType = UtilXml.GetAttrVal_I(subNode, "presentItemType");
            Temp._presentItemValue = UtilXml.GetAttrVal_I(subNode, "presentItemValue");
            Temp._enchantLevel = (byte)UtilXml.GetAttrVal_I(subNode, "enchantLevel");
            Temp._skillLevel = (byte)UtilXml.GetAttrVal_I(subNode, "skillLevel");

            Temp._rewardMonster = UtilXml.GetAttrVal_I(subNode, "rewardMonster");
            // Only an isAlbum value of exactly 1 counts as true.
            Temp._isAlbum = UtilXml.GetAttrVal_I(subNode, "isAlbum") == 1 ? true : false;

            Temp._skipBattle = (short)UtilXml.GetAttrVal_I(subNode, "skipBattle");

            // The check runs after the row is fully parsed. The continue also skips the frame
            // counter increment, so skipped rows never trigger a yield.
            if (_dicDesignMonster.ContainsKey(Temp._index))
            {
                Log.Warning("Same monster id " + Temp._index);
                continue;
            }
            _dicDesignMonster.Add(Temp._index, Temp);
            _lstDesignMonster.Add(Temp);

            // Groups monsters by attribute and creates the list the first time an attribute
            // appears; members keep file order.
            List<DesignMonster> sublist = null;
            if (_dicDesignMonsterFromAttribute.ContainsKey(Temp._attribute))
            {
                sublist = null;
                _dicDesignMonsterFromAttribute.TryGetValue(Temp._attribute, out sublist);
            }
            else
            {
                sublist = new List<DesignMonster>();
                _dicDesignMonsterFromAttribute.Add(Temp._attribute, sublist);
            }
            sublist.Add(Temp);

            Dictionary<int, DesignMonster> sublist2 = null;
            // Gets or creates the inner map keyed by monster id. An existing map is removed and
            // added back under the same presentItemType, so the result is one map per
            // presentItemType holding every monster with that value.
            if (_dicDesignMonsterFromItemIdToMonsterList.TryGetValue(Temp._presentItemType, out sublist2))
            {
                _dicDesignMonsterFromItemIdToMonsterList.Remove(Temp._presentItemType);
            }
            else
            {
                sublist2 = new Dictionary<int, DesignMonster>();
            }
            if (!sublist2.ContainsKey(Temp._index))
            {
                sublist2.Add(Temp._index, Temp);
            }
            _dicDesignMonsterFromItemIdToMonsterList.Add(Temp._presentItemType, sublist2);

            ++_waitFrameCount;
            if (FRAME_RATE <= _waitFrameCount)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
        }
    }
    #endregion xmlLoadDesignMonster
    #endregion Design Data
}
