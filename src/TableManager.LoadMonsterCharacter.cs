/*
 * Loads monster, camp and character design tables from XML into the TableManager's in-memory
 * collections, spreading the work over several frames. Each coroutine loads one file through
 * LoadXMLTableData with the "XML/" folder, takes the children of the /Root element, and builds one
 * record per child from its attributes using the UtilXml readers. It then stores the record in a
 * collection that it clears before the loop. Every loader shares the _waitFrameCount field with
 * FRAME_RATE and yields one WaitForEndOfFrame each time the count reaches FRAME_RATE, so the count
 * carries over from one loader to the next. The character grade and job grade loaders also raise
 * the _lastCharacterGrade and _lastCharacterJobGrade maxima. Nothing is parsed until a caller
 * drives these methods as coroutines, for example through StartCoroutine or by iterating the
 * returned IEnumerator.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

public partial class TableManager {

    #region Monster
    /// <summary>
    /// valueTable - monsterCondition.xml - Condition Design Data
    /// </summary>
    IEnumerator xmlLoadDesignMonsterCondition()
    {
        // The table name is passed without an extension, and the folder argument is shared by
        // every loader in this file.
        XmlDocument doc = LoadXMLTableData("XML/", "monsterCondition");
        // If the document has no Root element at the top, SelectSingleNode returns null and the
        // next line throws a NullReferenceException before any table data is cleared.
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        // The table is cleared before it is refilled, so running the loader again replaces its
        // rows instead of hitting keys left from an earlier load.
        _dicDesignMonsterCondition.Clear();
        // Each child of Root becomes one row, in document order.
        foreach (XmlNode node in langNodeList)
        {
            DesignMonsterCondition Temp = new DesignMonsterCondition();

            // The key is taken from the id attribute, and the day values are read one attribute at
            // a time, from day1 through day14.
            Temp._index = UtilXml.GetAttrVal_I(node, "id");
            Temp._day1 = UtilXml.GetAttrVal_I(node, "day1");
            Temp._day2 = UtilXml.GetAttrVal_I(node, "day2");
            Temp._day3 = UtilXml.GetAttrVal_I(node, "day3");
            Temp._day4 = UtilXml.GetAttrVal_I(node, "day4");
            Temp._day5 = UtilXml.GetAttrVal_I(node, "day5");
            Temp._day6 = UtilXml.GetAttrVal_I(node, "day6");
            Temp._day7 = UtilXml.GetAttrVal_I(node, "day7");
            Temp._day8 = UtilXml.GetAttrVal_I(node, "day8");
            Temp._day9 = UtilXml.GetAttrVal_I(node, "day9");
            Temp._day10 = UtilXml.GetAttrVal_I(node, "day10");
            Temp._day11 = UtilXml.GetAttrVal_I(node, "day11");
            Temp._day12 = UtilXml.GetAttrVal_I(node, "day12");
            Temp._day13 = UtilXml.GetAttrVal_I(node, "day13");
            Temp._day14 = UtilXml.GetAttrVal_I(node, "day14");

            // The same fourteen values are copied into the _day array so callers can index by day.
            // _day[0] holds day1 and _day[13] holds day14, so the array that the
            // DesignMonsterCondition constructor allocates must hold at least 14 elements, or
            // index 13 throws.
            Temp._day[0] = Temp._day1;
            Temp._day[1] = Temp._day2;
            Temp._day[2] = Temp._day3;
            Temp._day[3] = Temp._day4;
            Temp._day[4] = Temp._day5;
            Temp._day[5] = Temp._day6;
            Temp._day[6] = Temp._day7;
            Temp._day[7] = Temp._day8;
            Temp._day[8] = Temp._day9;
            Temp._day[9] = Temp._day10;
            Temp._day[10] = Temp._day11;
            Temp._day[11] = Temp._day12;
            Temp._day[12] = Temp._day13;
            Temp._day[13] = Temp._day14;

            // The row is keyed by its id. A keyed Add rejects a repeated id by throwing, which
            // would end this coroutine partway through the table.
            _dicDesignMonsterCondition.Add(Temp._index, Temp);

            // _waitFrameCount is shared by all loaders and is not reset at the start of each one.
            // For example, if FRAME_RATE were 30 and the count entered this loop at 25, the first
            // yield would come after the fifth row and then after every 30 rows.
            _waitFrameCount += 1;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                // Waiting for the end of the frame lets rendering continue between batches, so
                // long tables do not stall a single frame.
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// valueTable - monsterConditionPenalty.xml - Condition Design Data
    /// </summary>
    IEnumerator xmlLoadDesignMonsterConditionPenalty()
    {
        XmlDocument doc = LoadXMLTableData("XML/", "monsterConditionPenalty");
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _dicDesignMonsterConditionPenalty.Clear();
        foreach (XmlNode node in langNodeList)
        {
            DesignMonsterConditionPenalty Temp = new DesignMonsterConditionPenalty();

            // Each penalty row holds three sprite references, each made of a folder, an atlas and
            // an image: the main image, its outline and a tab image.
            Temp._index = UtilXml.GetAttrVal_I(node, "id");
            Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
            Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
            Temp._image = UtilXml.GetAttrVal_S(node, "image");
            Temp._outlineFolder = UtilXml.GetAttrVal_S(node, "outlineFolder");
            Temp._outlineAtlas = UtilXml.GetAttrVal_S(node, "outlineAtlas");
            Temp._outlineImage = UtilXml.GetAttrVal_S(node, "outlineImage");
            Temp._tabFolder = UtilXml.GetAttrVal_S(node, "tabFolder");
            Temp._tabAtlas = UtilXml.GetAttrVal_S(node, "tabAtlas");
            Temp._tabImage = UtilXml.GetAttrVal_S(node, "tabImage");
            // penalty and name are read as integers, while the image fields are strings, so name
            // holds a number here and not display text.
            Temp._penalty = UtilXml.GetAttrVal_I(node, "penalty");
            Temp._name = UtilXml.GetAttrVal_I(node, "name");

            // Keyed by id, so a repeated id throws in the same way as the condition table.
            _dicDesignMonsterConditionPenalty.Add(Temp._index, Temp);

            _waitFrameCount += 1;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// valueTable - monsterConditionFeedback.xml - Condition Design Data
    /// </summary>
    IEnumerator xmlLoadDesignMonsterConditionFeedback()
    {
        XmlDocument doc = LoadXMLTableData("XML/", "monsterConditionFeedback");
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _dicDesignMonsterConditionFeedback.Clear();
        foreach (XmlNode node in langNodeList)
        {
            DesignMonsterConditionFeedback Temp = new DesignMonsterConditionFeedback();

            // rangeValue and feedbackValue are stored in _range and _value, so the field names
            // differ from the attribute names.
            Temp._index = UtilXml.GetAttrVal_I(node, "id");
            Temp._range = UtilXml.GetAttrVal_I(node, "rangeValue");
            Temp._value = UtilXml.GetAttrVal_I(node, "feedbackValue");

            Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
            Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
            Temp._image = UtilXml.GetAttrVal_S(node, "image");

            // Unlike the other tables, a feedback row is added by value alone, without a key. Its
            // id is kept only inside the record.
            _dicDesignMonsterConditionFeedback.Add(Temp);

            // This loader uses the same shared frame-budget counter as the others.
            _waitFrameCount += 1;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// valueTable - monsterNature.xml - DesignMonsterNature Design Data
    /// </summary>
    IEnumerator xmlLoadDesignMonsterNature()
    {
        XmlDocument doc = LoadXMLTableData("XML/", "monsterNature");
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _dicDesignMonsterNature.Clear();
        foreach (XmlNode node in langNodeList)
        {
            DesignMonsterNature Temp = new DesignMonsterNature();

            // A nature row carries only an id and an integer name.
            Temp._index = UtilXml.GetAttrVal_I(node, "id");
            Temp._name = UtilXml.GetAttrVal_I(node, "name");

            // Keyed by id. A repeated id throws and stops the load.
            _dicDesignMonsterNature.Add(Temp._index, Temp);

            _waitFrameCount += 1;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// valueTable - monsterSize.xml - DesignMonsterSize Design Data
    /// </summary>
    IEnumerator xmlLoadDesignMonsterSize()
    {
        XmlDocument doc = LoadXMLTableData("XML/", "monsterSize");
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _dicDesignMonsterSize.Clear();
        foreach (XmlNode node in langNodeList)
        {
            DesignMonsterSize Temp = new DesignMonsterSize();

            // A size row has the same id-plus-name shape as the nature row.
            Temp._index = UtilXml.GetAttrVal_I(node, "id");
            Temp._name = UtilXml.GetAttrVal_I(node, "name");

            // Keyed by id. A repeated id throws and stops the load.
            _dicDesignMonsterSize.Add(Temp._index, Temp);

            _waitFrameCount += 1;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// valueTable - monsterType.xml - DesignMonsterType Design Data
    /// </summary>
    IEnumerator xmlLoadDesignMonsterType()
    {
        XmlDocument doc = LoadXMLTableData("XML/", "monsterType");
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _dicDesignMonsterType.Clear();
        foreach (XmlNode node in langNodeList)
        {
            DesignMonsterType Temp = new DesignMonsterType();

            // A type row has the same id-plus-name shape.
            Temp._index = UtilXml.GetAttrVal_I(node, "id");
            Temp._name = UtilXml.GetAttrVal_I(node, "name");

            // Keyed by id. A repeated id throws and stops the load.
            _dicDesignMonsterType.Add(Temp._index, Temp);

            _waitFrameCount += 1;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// valueTable - monsterGrade.xml - DesignMonsterGrade Design Data
    /// </summary>
    IEnumerator xmlLoadDesignMonsterGrade()
    {
        XmlDocument doc = LoadXMLTableData("XML/", "monsterGrade");
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _dicDesignMonsterGrade.Clear();
        foreach (XmlNode node in langNodeList)
        {
            DesignMonsterGrade Temp = new DesignMonsterGrade();

            // The monster grade table is keyed by the grade attribute and not by id, so _index
            // here holds a grade number.
            Temp._index = UtilXml.GetAttrVal_I(node, "grade");
            Temp._name = UtilXml.GetAttrVal_I(node, "name");
            Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
            Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
            Temp._image = UtilXml.GetAttrVal_S(node, "image");
            // Besides the main sprite triple, each grade has a second triple for a grade image.
            Temp._gradeImageFolder = UtilXml.GetAttrVal_S(node, "gradeImageFolder");
            Temp._gradeImageAtlas = UtilXml.GetAttrVal_S(node, "gradeImageAtlas");
            Temp._gradeImage = UtilXml.GetAttrVal_S(node, "gradeImage");
            Temp._levelLabel = UtilXml.GetAttrVal_S(node, "levelLabel");
            Temp._nameLabel = UtilXml.GetAttrVal_S(node, "nameLabel");
            // The label and background values for the battle and manage stat panels are kept as
            // raw strings. Any parsing into colours happens wherever they are used.
            Temp._battleStatBackgroundColor = UtilXml.GetAttrVal_S(node, "battleStatBackgroundColor");
            Temp._battleStatStatLabel = UtilXml.GetAttrVal_S(node, "battleStatStatLabel");
            Temp._battleStatStaticLabel = UtilXml.GetAttrVal_S(node, "battleStatStaticLabel");
            Temp._manageStatBackgroundColor = UtilXml.GetAttrVal_S(node, "manageStatBackgroundColor");
            Temp._manageStatStatLabel = UtilXml.GetAttrVal_S(node, "manageStatStatLabel");
            Temp._manageStatStaticLabel = UtilXml.GetAttrVal_S(node, "manageStatStaticLabel");

            // Keyed by grade. Two rows with the same grade would throw here.
            _dicDesignMonsterGrade.Add(Temp._index, Temp);

            _waitFrameCount += 1;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
        }
    }
    #endregion


    #region Camp & Character    
    /// <summary>
    /// valueTable - camp.xml - DesignCamp Design Data
    /// </summary>
    IEnumerator xmlLoadDesignCamp()
    {
        XmlDocument doc = LoadXMLTableData("XML/", "camp");
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _dicDesignCamp.Clear();
        foreach (XmlNode node in langNodeList)
        {
            DesignCamp Temp = new DesignCamp();

            // A camp row has the same id-plus-name shape as the monster lookup tables.
            Temp._index = UtilXml.GetAttrVal_I(node, "id");
            Temp._name = UtilXml.GetAttrVal_I(node, "name");

            // Keyed by id. A repeated id throws and stops the load.
            _dicDesignCamp.Add(Temp._index, Temp);

            _waitFrameCount += 1;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// valueTable - character.xml - DesignCharacter Design Data
    /// </summary>
    IEnumerator xmlLoadDesignCharacter()
    {
        XmlDocument doc = LoadXMLTableData("XML/", "character");
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _dicDesignCharacter.Clear();
        foreach (XmlNode node in langNodeList)
        {
            DesignCharacter Temp = new DesignCharacter();

            // A character row is the largest record in this file: base stats, per-level growth
            // values, combat values, appearance ids, skills and display assets.
            Temp._index = UtilXml.GetAttrVal_I(node, "id");
            Temp._name = UtilXml.GetAttrVal_I(node, "name");
            Temp._job = UtilXml.GetAttrVal_I(node, "job");
            // fightType is cast to byte. In C#'s default unchecked context only the low eight bits
            // survive, so 300 would become 44, and values from 0 to 255 pass through unchanged.
            Temp._fightType = (byte)UtilXml.GetAttrVal_I(node, "fightType");
            Temp._attackType = UtilXml.GetAttrVal_I(node, "attackType");
            Temp._hp = UtilXml.GetAttrVal_I(node, "hp");
            Temp._attack = UtilXml.GetAttrVal_I(node, "attack");
            Temp._attack_m = UtilXml.GetAttrVal_I(node, "attack_m");
            Temp._defense = UtilXml.GetAttrVal_I(node, "defense");
            Temp._mobility = UtilXml.GetAttrVal_I(node, "mobility");
            Temp._lucky = UtilXml.GetAttrVal_I(node, "lucky");
            Temp._search = UtilXml.GetAttrVal_I(node, "search");
            Temp._produce = UtilXml.GetAttrVal_I(node, "produce");
            Temp._excavate = UtilXml.GetAttrVal_I(node, "excavate");
            Temp._transport = UtilXml.GetAttrVal_I(node, "transport");
            // Each base stat above has a matching grow value read here, in the same order as the
            // base stats.
            Temp._growHp = UtilXml.GetAttrVal_I(node, "growHp");
            Temp._growAttack = UtilXml.GetAttrVal_I(node, "growAttack");
            Temp._growAttack_m = UtilXml.GetAttrVal_I(node, "growAttack_m");
            Temp._growDefense = UtilXml.GetAttrVal_I(node, "growDefense");
            Temp._growMobility = UtilXml.GetAttrVal_I(node, "growMobility");
            Temp._growLucky = UtilXml.GetAttrVal_I(node, "growLucky");
            Temp._growSearch = UtilXml.GetAttrVal_I(node, "growSearch");
            Temp._growProduce = UtilXml.GetAttrVal_I(node, "growProduce");
            Temp._growExcavate = UtilXml.GetAttrVal_I(node, "growExcavate");
            Temp._growTransport = UtilXml.GetAttrVal_I(node, "growTransport");
            Temp._moveSpeed = UtilXml.GetAttrVal_I(node, "moveSpeed");
            // attackSpeed and effectSize are the only attributes in this loader read as floats.
            // The rest are integers or strings.
            Temp._attackSpeed = UtilXml.GetAttrVal_F(node, "attackSpeed");
            Temp._attackDistance = UtilXml.GetAttrVal_I(node, "attackDistance");
            Temp._criticalChance = UtilXml.GetAttrVal_I(node, "criticalChance");
            Temp._criticalDamage = UtilXml.GetAttrVal_I(node, "criticalDamage");
            Temp._hair = UtilXml.GetAttrVal_I(node, "hair");
            Temp._body = UtilXml.GetAttrVal_I(node, "body");
            Temp._weapon = UtilXml.GetAttrVal_I(node, "weapon");
            Temp._promotionType = UtilXml.GetAttrVal_I(node, "promotionType");
            // Each skill id is stored in its own field and also appended to _skillList right after
            // it is read. A row therefore adds 11 entries in a fixed order: the base skill first,
            // then skill1 through skill10. Every slot is appended whatever its value, so the list
            // index matches the slot number counted from the base skill.
            Temp._baseSkill = UtilXml.GetAttrVal_I(node, "baseSkill");
            Temp._skillList.Add(Temp._baseSkill);
            Temp._skill1 = UtilXml.GetAttrVal_I(node, "skill1");
            Temp._skillList.Add(Temp._skill1);
            Temp._skill2 = UtilXml.GetAttrVal_I(node, "skill2");
            Temp._skillList.Add(Temp._skill2);
            Temp._skill3 = UtilXml.GetAttrVal_I(node, "skill3");
            Temp._skillList.Add(Temp._skill3);
            Temp._skill4 = UtilXml.GetAttrVal_I(node, "skill4");
            Temp._skillList.Add(Temp._skill4);
            Temp._skill5 = UtilXml.GetAttrVal_I(node, "skill5");
            Temp._skillList.Add(Temp._skill5);
            Temp._skill6 = UtilXml.GetAttrVal_I(node, "skill6");
            Temp._skillList.Add(Temp._skill6);
            Temp._skill7 = UtilXml.GetAttrVal_I(node, "skill7");
            Temp._skillList.Add(Temp._skill7);
            Temp._skill8 = UtilXml.GetAttrVal_I(node, "skill8");
            Temp._skillList.Add(Temp._skill8);
            Temp._skill9 = UtilXml.GetAttrVal_I(node, "skill9");
            Temp._skillList.Add(Temp._skill9);
            Temp._skill10 = UtilXml.GetAttrVal_I(node, "skill10");
            Temp._skillList.Add(Temp._skill10);
            // characterSize is an integer and effectSize is a float, so the two sizes use
            // different value types.
            Temp._characterSize = UtilXml.GetAttrVal_I(node, "characterSize");
            Temp._effectSize = UtilXml.GetAttrVal_F(node, "effectSize");
            // The spine folder and data name are kept separately from the folder, atlas and image
            // triple used for the static sprite.
            Temp._spineFolder = UtilXml.GetAttrVal_S(node, "spineFolder");
            Temp._spineData = UtilXml.GetAttrVal_S(node, "spineData");
            Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
            Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
            Temp._image = UtilXml.GetAttrVal_S(node, "image");
            Temp._order = UtilXml.GetAttrVal_I(node, "order");
            // The flags are true only when the attribute value is exactly 1, so 0, 2 or any other
            // value reads as false. The attribute name islord is lowercase while isAlbum is
            // camelCase, and both are matched as written.
            Temp._isLord = (1 == UtilXml.GetAttrVal_I(node, "islord"));
            Temp._isAlbum = (1 == UtilXml.GetAttrVal_I(node, "isAlbum"));
            // honorVestitureType is truncated to a byte in the same way as fightType.
            Temp._honorVestitureType = (byte)UtilXml.GetAttrVal_I(node, "honorVestitureType");

            // Keyed by id. A repeated id throws, leaving the dictionary with only the rows read so
            // far.
            _dicDesignCharacter.Add(Temp._index, Temp);

            _waitFrameCount += 1;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// valueTable - characterCombine.xml - DesignCharacterCombine Design Data
    /// </summary>
    IEnumerator xmlLoadDesignCharacterCombine()
    {
        XmlDocument doc = LoadXMLTableData("XML/", "characterCombine");
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _dicDesignCharacterCombine.Clear();
        foreach (XmlNode node in langNodeList)
        {
            DesignCharacterCombine Temp = new DesignCharacterCombine();

            // A combine row links an id to a grade, a needed slot count and a gacha group id.
            Temp._index = UtilXml.GetAttrVal_I(node, "id");
            Temp._grade = UtilXml.GetAttrVal_I(node, "grade");
            Temp._needSlot = UtilXml.GetAttrVal_I(node, "needSlot");
            Temp._gachaGroupID = UtilXml.GetAttrVal_I(node, "gachaGroupID");

            // Keyed by id. A repeated id throws and stops the load.
            _dicDesignCharacterCombine.Add(Temp._index, Temp);

            _waitFrameCount += 1;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// valueTable - characterGrade.xml - DesignCharacterGrade Design Data
    /// </summary>
    IEnumerator xmlLoadDesignCharacterGrade()
    {
        XmlDocument doc = LoadXMLTableData("XML/", "characterGrade");
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _dicDesignCharacterGrade.Clear();
        foreach (XmlNode node in langNodeList)
        {
            DesignCharacterGrade Temp = new DesignCharacterGrade();

            // The character grade table is keyed by grade, which is also used to track the highest
            // grade.
            Temp._grade = UtilXml.GetAttrVal_I(node, "grade");
            Temp._name = UtilXml.GetAttrVal_I(node, "name");
            Temp._maxLevel = UtilXml.GetAttrVal_I(node, "maxLevel");
            Temp._itemSlot = UtilXml.GetAttrVal_I(node, "itemSlot");
            Temp._skillSlot = UtilXml.GetAttrVal_I(node, "skillSlot");
            Temp._salePrice = UtilXml.GetAttrVal_I(node, "salePrice");
            // The three gacha effect probabilities are read as integers, as written in the XML,
            // and are not scaled here.
            Temp._gachaEffectProbability1 = UtilXml.GetAttrVal_I(node, "gachaEffectProbability1");
            Temp._gachaEffectProbability2 = UtilXml.GetAttrVal_I(node, "gachaEffectProbability2");
            Temp._gachaEffectProbability3 = UtilXml.GetAttrVal_I(node, "gachaEffectProbability3");

            Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
            Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
            Temp._image = UtilXml.GetAttrVal_S(node, "image");
            Temp._levelLabel = UtilXml.GetAttrVal_S(node, "levelLabel");
            Temp._nameLabel = UtilXml.GetAttrVal_S(node, "nameLabel");
            // Character grades add an explore stat panel to the battle and manage panels that
            // monster grades have.
            Temp._battleStatBackgroundColor = UtilXml.GetAttrVal_S(node, "battleStatBackgroundColor");
            Temp._battleStatStatLabel = UtilXml.GetAttrVal_S(node, "battleStatStatLabel");
            Temp._battleStatStaticLabel = UtilXml.GetAttrVal_S(node, "battleStatStaticLabel");
            Temp._exploreStatBackgroundColor = UtilXml.GetAttrVal_S(node, "exploreStatBackgroundColor");
            Temp._exploreStatStatLabel = UtilXml.GetAttrVal_S(node, "exploreStatStatLabel");
            Temp._exploreStatStaticLabel = UtilXml.GetAttrVal_S(node, "exploreStatStaticLabel");
            Temp._manageStatBackgroundColor = UtilXml.GetAttrVal_S(node, "manageStatBackgroundColor");
            Temp._manageStatStatLabel = UtilXml.GetAttrVal_S(node, "manageStatStatLabel");
            Temp._manageStatStaticLabel = UtilXml.GetAttrVal_S(node, "manageStatStaticLabel");

            // Keyed by grade. A repeated grade throws before the maximum below is updated for that
            // row.
            _dicDesignCharacterGrade.Add(Temp._grade, Temp);

            // _lastCharacterGrade is raised to the largest grade seen. For example, rows with
            // grades 1, 2 and 5 leave it at 5. It is not reset here, so a larger value set before
            // this loader runs stays in place.
            if (_lastCharacterGrade < Temp._grade)
                _lastCharacterGrade = Temp._grade;

            _waitFrameCount += 1;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// valueTable - characterJob.xml - DesignCharacterJob Design Data
    /// </summary>
    IEnumerator xmlLoadDesignCharacterJob()
    {
        XmlDocument doc = LoadXMLTableData("XML/", "characterJob");
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        _dicDesignCharacterJob.Clear();
        foreach (XmlNode node in langNodeList)
        {
            DesignCharacterJob Temp = new DesignCharacterJob();

            // A job row links an id to a type, an integer name, a sprite triple and the jobGrade
            // it belongs to.
            Temp._index = UtilXml.GetAttrVal_I(node, "id");
            Temp._type = UtilXml.GetAttrVal_I(node, "type");
            Temp._name = UtilXml.GetAttrVal_I(node, "name");
            Temp._folder = UtilXml.GetAttrVal_S(node, "folder");
            Temp._atlas = UtilXml.GetAttrVal_S(node, "atlas");
            Temp._image = UtilXml.GetAttrVal_S(node, "image");
            Temp._jobGrade = UtilXml.GetAttrVal_I(node, "jobGrade");

            // Keyed by id. A repeated id throws and stops the load.
            _dicDesignCharacterJob.Add(Temp._index, Temp);

            _waitFrameCount += 1;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
        }
    }

    /// <summary>
    /// valueTable - characterJobGrade.xml - DesignCharacterJobGrade Design Data
    /// </summary>
    IEnumerator xmlLoadDesignCharacterJobGrade()
    {
        XmlDocument doc = LoadXMLTableData("XML/", "characterJobGrade");
        XmlNode rootNode = doc.SelectSingleNode("/Root");
        XmlNodeList langNodeList = rootNode.ChildNodes;

        // Both containers built from this table are cleared together so the flat list and the
        // grouped lookup stay consistent.
        _dicDesignCharacterJobGrade.Clear();
        _dicDesignCharacterJobGradeByJobGrade.Clear();
        foreach (XmlNode node in langNodeList)
        {
            DesignCharacterJobGrade Temp = new DesignCharacterJobGrade();

            // Each row is identified by a pair: its job grade and its character grade.
            Temp._jobGrade = UtilXml.GetAttrVal_I(node, "jobGrade");
            Temp._characterGrade = UtilXml.GetAttrVal_I(node, "characterGrade");
            Temp._name = UtilXml.GetAttrVal_I(node, "name");
            Temp._jobGradeImageFolder = UtilXml.GetAttrVal_S(node, "jobGradeImageFolder");
            Temp._jobGradeImageAtlas = UtilXml.GetAttrVal_S(node, "jobGradeImageAtlas");
            Temp._jobGradeImage = UtilXml.GetAttrVal_S(node, "jobGradeImage");

            // The background sprite fields are read from attributes named jobGradeBackImage...,
            // which differ from the field names.
            Temp._jobGradeBackgroundFolder = UtilXml.GetAttrVal_S(node, "jobGradeBackImageFolder");
            Temp._jobGradeBackgroundAtlas = UtilXml.GetAttrVal_S(node, "jobGradeBackImageAtlas");
            Temp._jobGradeBackground = UtilXml.GetAttrVal_S(node, "jobGradeBackImage");

            // The frame sprite fields are read from attributes spelled jobFameImage..., and must
            // match the XML exactly as written.
            Temp._jobGradeFrameFolder = UtilXml.GetAttrVal_S(node, "jobFameImageFolder");
            Temp._jobGradeFrameAtlas = UtilXml.GetAttrVal_S(node, "jobFameImageAtlas");
            Temp._jobGradeFrame = UtilXml.GetAttrVal_S(node, "jobFameImage");

            // The maximum job grade is updated before the row is stored, unlike the character
            // grade loader, which updates its maximum after the Add.
            if (_lastCharacterJobGrade < Temp._jobGrade)
                _lastCharacterJobGrade = Temp._jobGrade;

            // Every row goes into the flat collection, including rows whose job and character
            // grade pair repeats an earlier row.
            _dicDesignCharacterJobGrade.Add(Temp);

            // This builds a two-level lookup, first by job grade and then by character grade. For
            // example, rows with the pairs (1,3), (1,4) and (2,3) give {1: {3, 4}, 2: {3}}.
            Dictionary<int, DesignCharacterJobGrade> sublist = null;
            if (_dicDesignCharacterJobGradeByJobGrade.TryGetValue(Temp._jobGrade, out sublist))
            {
                // An existing inner dictionary is taken out and added back below, so the Add at
                // the end of this block never meets an existing key.
                _dicDesignCharacterJobGradeByJobGrade.Remove(Temp._jobGrade);
            }
            else
            {
                // The first row for a job grade starts a new inner dictionary.
                sublist = new Dictionary<int, DesignCharacterJobGrade>();
            }

            // If a job and character grade pair repeats, the first row stays in the grouped lookup
            // and later rows are found only in the flat collection.
            if (!sublist.ContainsKey(Temp._characterGrade))
            {
                sublist.Add(Temp._characterGrade, Temp);
            }
            // The same inner dictionary instance goes back under its job grade, so rows added
            // earlier stay in it.
            _dicDesignCharacterJobGradeByJobGrade.Add(Temp._jobGrade, sublist);

            // This is the same shared frame-budget yield as in every other loader, so this last
            // table also returns control once every FRAME_RATE rows.
            _waitFrameCount += 1;
            if (_waitFrameCount >= FRAME_RATE)
            {
                _waitFrameCount = 0;
                yield return new WaitForEndOfFrame();
            }
        }
    }

    #endregion
}
