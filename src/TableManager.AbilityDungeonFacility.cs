/*
 * Provides read-only lookups over design tables held by TableManager (item types, character
 * functions, dungeons, towns, pubs, facilities, production), and builds display text for stat
 * bonuses. Most getters look a key up in a prebuilt dictionary, call NoData on a miss and return
 * null, an empty collection or 0. GetAbilityLanguage formats one function row into text, picking
 * the name lookup from the function type. The GetEquipAbilityLanguage overloads feed it item,
 * enchant, magic or skill rows, joining lines with " \n" and colouring magic lines through
 * ToAbilityLanguageColorMagic. The gacha helpers draw weighted random picks with Util.Next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;
using System.Text.RegularExpressions;
using Random = System.Random;


// DB 관련 함수모음
public partial class TableManager
{
    #region DesignItemType table

    /// <summary>
    /// Two-level lookup: the outer dictionary is keyed by main type and the inner by sub type. A
    /// miss on the outer key reports only mainType to NoData, while a miss on the inner key reports
    /// "main,sub" (for example "3,12"), and both return null.
    /// </summary>
    public DesignItemType GetDesignItemType(int mainType, int subType)
    {
        DesignItemType designItemType = null;

        Dictionary<int, DesignItemType> value = null;

        if (_dicDesignItemTypeByType.TryGetValue(mainType, out value) == false)
        {
            NoData(MethodBase.GetCurrentMethod().Name, mainType);
        }
        else
        {
            if (value.TryGetValue(subType, out designItemType) == false)
                NoData(MethodBase.GetCurrentMethod().Name, string.Format("{0},{1}", mainType, subType));
        }

        return designItemType;
    }

    /// <summary>
    /// Hands out the internal nested dictionary itself rather than a copy, so any change a caller
    /// makes alters the shared table.
    /// </summary>
    public Dictionary<int, Dictionary<int, DesignItemType>> GetItemTypeByType()
    {
        return _dicDesignItemTypeByType;
    }

    /// <summary>
    /// Searches every main type for the first row whose _subType equals subType and returns it at
    /// once. If the same sub type appears under several main types, the first one reached in
    /// dictionary enumeration wins. NoData is called only after the whole scan fails, and null is
    /// returned.
    /// </summary>
    public DesignItemType GetDesignItemTypeOnlyUniqueSubType(int subType)
    {
        DesignItemType designItemType = null;

        foreach (KeyValuePair<int, Dictionary<int, DesignItemType>> kv in _dicDesignItemTypeByType)
        {
            foreach (KeyValuePair<int, DesignItemType> kv2 in kv.Value)
            {
                if (kv2.Value._subType == subType)
                {
                    designItemType = kv2.Value;
                    return designItemType;
                }
            }
        }

        NoData(MethodBase.GetCurrentMethod().Name, subType);
        return designItemType;
    }
    #endregion

    #region DesignCharacterFunction
    /// <summary>
    /// Direct lookup by function type index. GetAbilityLanguage and the Character overload
    /// dereference the result without a null check, so every function type used in item data must
    /// exist here.
    /// </summary>
    public DesignCharacterFunction GetDesignCharacterFunction(int index)
    {
        DesignCharacterFunction data = null;

        if (_dicDesignCharacterFunction.TryGetValue(index, out data) == false)
        {
            NoData(MethodBase.GetCurrentMethod().Name, index);
        }
        return data;
    }
    #endregion

    #region 아이템 능력치 설명문
    /// <summary>
    /// Builds the display text for one function row. Without useDouble, the int value is first
    /// converted by _formatType: 0 prints as is, 1 prints (v-10000)/100, and 2 prints
    /// (10000-v)/100. With useDouble, functonDValue is printed unchanged, because the caller has
    /// already converted it. functionType then chooses which table functionCondition indexes to
    /// supply a name argument to the description format. Unmatched types format with the value
    /// alone.
    /// </summary>
    public string GetAbilityLanguage(int functionType, int functionCondition, int functionValue, double functonDValue = 0.0, bool useDouble = false)
    {
        string returnString = string.Empty;

        DesignCharacterFunction designCharacterFunction = Instance.GetDesignCharacterFunction(functionType);

        string value = string.Empty;
        // Example: formatType 1 with 11500 gives "15"; formatType 2 with 9000 gives "10". Any
        // other formatType leaves value as an empty string.
        if(!useDouble)
        {
             // 소숫점 처리
            if (designCharacterFunction._formatType == 0)
            {
                value = string.Format("{0}", functionValue);
            }
            else if (designCharacterFunction._formatType == 1)
            {
                value = string.Format("{0}", (functionValue - 10000f) / 100f);
            }
            else if (designCharacterFunction._formatType == 2)
            {
                value = string.Format("{0}", (10000f - functionValue) / 100f);
            }
        }
        // 세계관에 따른 능력치
        if (functionType == 211 || functionType == 223 || functionType == 233 || functionType == 253)
        {
            // For this group and the ones below, functionCondition is an id into another table.
            // The row that comes back is dereferenced directly, so a missing id throws instead of
            // producing text.
            DesignWorldType worldType = Instance.GetWorldType(functionCondition);
            if(!useDouble)
            {
                returnString += string.Format(String(designCharacterFunction._description), value, String(worldType._name));
            }
            else
            {
                returnString += string.Format(String(designCharacterFunction._description), functonDValue, String(worldType._name));
            }
        }
        // 세계관군에 따른 능력치
        else if (functionType == 212 || functionType == 222 || functionType == 232 || functionType == 252)
        {
            DesignWorldGroup worldGroup = Instance.GetWorldGroup(functionCondition);
            if(!useDouble)
            {
                returnString += string.Format(String(designCharacterFunction._description), value, String(worldGroup._name));
            }
            else
            {
                returnString += string.Format(String(designCharacterFunction._description), functonDValue, String(worldGroup._name));
            }
        }
        // 시설 번호에 따른 능력치
        else if (functionType == 331 || functionType == 341)
        {
            DesignFacility designFacility = Instance.GetFacility(functionCondition);
            if(!useDouble)
            {
                returnString += string.Format(String(designCharacterFunction._description), value, String(designFacility._name));
            }
            else
            {
                returnString += string.Format(String(designCharacterFunction._description), functonDValue, String(designFacility._name));
            }
        }
        // 특정 Type Sub Type 에 따른 능력치
        else if (functionType == 351)
        {
            // Uses the sub-type-only search, so functionCondition holds just a sub type, and the
            // first main type that contains it supplies _subLanguageId.
            DesignItemType designItemType = Instance.GetDesignItemTypeOnlyUniqueSubType(functionCondition);
            if (!useDouble)
            {
                returnString += string.Format(String(designCharacterFunction._description), value, String(designItemType._subLanguageId));
            }
            else
            {
                returnString += string.Format(String(designCharacterFunction._description), functonDValue, String(designItemType._subLanguageId));
            }
        }
        // 속성에 따른 능력치
        else if (functionType == 361)
        {
            DesignAttribute designAttribute = Instance.GetAttribute(functionCondition);
            if (!useDouble)
            {
                returnString += string.Format(String(designCharacterFunction._description), value, String(designAttribute._name));
            }
            else
            {
                returnString += string.Format(String(designCharacterFunction._description), functonDValue, String(designAttribute._name));
            }
        }
        // 연금술 관련 능력치
        else if (functionType == 261 || functionType == 371 || functionType == 381 || functionType == 391)
        {
            DesignEssenceProduction designEssenceProduction = Instance.getEssenceproductionByType(functionCondition);
            if (!useDouble)
            {
                returnString += string.Format(String(designCharacterFunction._description), value, String(designEssenceProduction._name));
            }
            else
            {
                returnString += string.Format(String(designCharacterFunction._description), functonDValue, String(designEssenceProduction._name));
            }
        }
        // 수호대 특성 관련 능력치
        else if (functionType == 401)
        {
            DesignGuardPostType designGuardPostType = Instance.getGuardPostType(functionCondition);
            if (!useDouble)
            {
                returnString += string.Format(String(designCharacterFunction._description), value, String(designGuardPostType._name));
            }
            else
            {
                returnString += string.Format(String(designCharacterFunction._description), functonDValue, String(designGuardPostType._name));
            }
        }
        // 세계 활성화 관련 능력치
        else if (functionType == 411)
        {
            // Each condition 1, 2 or 3 supplies its own fixed pair of ids as the {1} and {2}
            // arguments. Any other condition appends nothing, so the result is an empty string.
            if (functionCondition == 1)
            {
                if (!useDouble)
                {
                    returnString += string.Format(String(designCharacterFunction._description), value, String(106458), String(106461));
                }
                else
                {
                    returnString += string.Format(String(designCharacterFunction._description), functonDValue, String(106458), String(106461));
                }
            }
            else if (functionCondition == 2)
            {
                if (!useDouble)
                {
                    returnString += string.Format(String(designCharacterFunction._description), value, String(106459), String(106462));
                }
                else
                {
                    returnString += string.Format(String(designCharacterFunction._description), functonDValue, String(106459), String(106462));
                }
            }
            else if (functionCondition == 3)
            {
                if (!useDouble)
                {
                    returnString += string.Format(String(designCharacterFunction._description), value, String(106460), String(106463));
                }
                else
                {
                    returnString += string.Format(String(designCharacterFunction._description), functonDValue, String(106460), String(106463));
                }
            }
        }
        // 몬스터 도감 taming 관련 능력치
        else if (functionType == 431)
        {
            DesignMonster designMonster = Instance.GetMonster(functionCondition);
            if(!useDouble)
            {
                // In this branch and in 432 and 433 the argument order is reversed: the name is
                // {0} and the value is {1}, so these description strings must put their
                // placeholders in that order.
                returnString += string.Format(String(designCharacterFunction._description),  String(designMonster._name), value);
            }
            else
            {
                returnString += string.Format(String(designCharacterFunction._description),  String(designMonster._name), functonDValue);
            }
        }
        // 갑옷 도감 Contribution
        else if (functionType == 432)
        {
            DesignItem designItem = Instance.GetDesignItem(functionCondition);
            if (!useDouble)
            {
                returnString += string.Format(String(designCharacterFunction._description), String(designItem._name), value);
            }
            else
            {
                returnString += string.Format(String(designCharacterFunction._description), String(designItem._name), functonDValue);
            }
        }
        // 갑옷 도감 
        else if (functionType == 433)
        {
            DesignItem designItem = Instance.GetDesignItem(functionCondition);
            if (!useDouble)
            {
                returnString += string.Format(String(designCharacterFunction._description), String(designItem._name), value);
            }
            else
            {
                returnString += string.Format(String(designCharacterFunction._description), String(designItem._name), functonDValue);
            }
        }
        //나머지 
        else
        {
            if (!useDouble)
            {
                returnString += string.Format(String(designCharacterFunction._description), value);
            }
            else
            {
                returnString += string.Format(String(designCharacterFunction._description), functonDValue);
            }
        }
        return returnString;
    }


    /// <summary>
    /// Formats each row with its raw int value, letting GetAbilityLanguage apply the formatType
    /// conversion. Rows are separated by " \n", with nothing before the first row and nothing after
    /// the last. An empty list returns an empty string.
    /// </summary>
    public string GetEquipAbilityLanguage(List<DesignSkillFunction> skillFunctionList)
    {
        string ret = string.Empty;

        int count = 0;
        foreach (var skill in skillFunctionList)
        {
            if (count > 0)
            {
                ret += " \n";
            }

            ret += GetAbilityLanguage(skill._type, skill._condition, skill._value, 0.0, false);      // 아이템의 능력치 
            ++count;
        }

        return ret;
    }

    /// <summary>
    /// Formats only the base design rows of the item. Enchant and magic rows are not included.
    /// </summary>
    public string GetEquipAbilityLanguage(DesignItem item)
    {
        return GetEquipAbilityLanguage(item._functionList);
    }

    /// <summary>
    /// An unenchanted item uses its base design rows. An enchanted item uses the enchant table row
    /// for (designId, enchantLevel) instead of the base rows, and a missing row leaves the base
    /// text empty. Unless skipMagic is set, the magic rows are appended after the rest and
    /// coloured.
    /// </summary>
    public string GetEquipAbilityLanguage(Item item, bool skipMagic = false )
    {
        string ret = string.Empty;

        if (item._enchantLevel == 0)
            ret = GetEquipAbilityLanguage(item.getDesignData());
        else
        {
            DesignItemEnchant tmpItemEnchant = Instance.GetItemEnchant(item._designId, item._enchantLevel);
            if (tmpItemEnchant != null)
                ret = GetEquipAbilityLanguage(tmpItemEnchant._functionList);
        }

        if( !skipMagic)
        {
            if (item._magicId > 0)
            {
                DesignItemMagic designItemMagic = Instance.GetItemMagic(item._magicId);
                if (designItemMagic != null)
                {
                    string tmpStr = GetEquipAbilityLanguage(designItemMagic._functionList);
                    // The separator goes in only when both parts have text, so a magic-only result
                    // does not begin with a newline.
                    if ( ret.Length > 0  && tmpStr.Length > 0)
                        ret += " \n";
                    ret += ToAbilityLanguageColorMagic(tmpStr);
                }
            }
        }

        return ret;
    }

    /// <summary>
    /// Splits on '\n' alone, so the trailing space of each " \n" separator stays on the line before
    /// it. Each line is wrapped in [5bcfff]...[-]. Example: "A \nB" becomes "[5bcfff]A
    /// [-]\n[5bcfff]B[-]". Newlines are written between lines only, never after the last one.
    /// </summary>
    public string ToAbilityLanguageColorMagic(string text)
    {
        if (text.Length == 0)
            return string.Empty;

        char[] delimiterChars = { '\n' };
        string[] line = text.Split(delimiterChars);

        string returnString = string.Empty;

        for (int i = 0; i < line.Length; ++i)
        {
            // 컬러코드가 포함 되어있는가
            Regex pattern = new Regex("^\\[[0-9A-F]{6}\\]$");
            // A line that is exactly one colour tag such as [FF0000] (six uppercase hex digits) is
            // copied unwrapped, so it is not enclosed in a second colour tag.
            if (pattern.IsMatch(line[i]))
            {
                returnString += line[i];
                if (i != line.Length - 1)
                    returnString += "\n";
            }
            else
            {
                returnString += string.Format("[5bcfff]{0}[-]{1}", line[i], i != line.Length - 1 ? "\n" : string.Empty);
            }
        }
        return returnString;
    }

    /// <summary>
    /// Joins the skill's function rows the same way as the list overload, with " \n" between
    /// entries.
    /// </summary>
    public string GetEquipAbilityLanguage(DesignSkill skill)
    {
        string ret = string.Empty;
        int count = 0;
        foreach (var skillFunction in skill._functionList)
        {
            if (count > 0)
            {
                ret += " \n";
            }
            DesignCharacterFunction designCharacterFunction = Instance.GetDesignCharacterFunction(skillFunction._type);
            ret += GetAbilityLanguage(skillFunction._type, skillFunction._condition, skillFunction._value, 0.0, false);      // 아이템의 능력치 
            ++count;
        }
        return ret;
    }

    /// <summary>
    /// Merges the stats of all five item slots so that each (function type, condition) pair prints
    /// once, with its values summed. Base or enchant rows are added into _dicFunctionList and magic
    /// rows into _dicFunctionMagicList, each already converted to display units. Both maps are then
    /// formatted with useDouble set, so GetAbilityLanguage does not convert a second time. The
    /// magic text follows on a new line, coloured.
    /// </summary>
    public string GetEquipAbilityLanguage(Character character)
    {
        string ret = string.Empty;
        Item item = null;
        DesignItem data = null;

        Dictionary<int, Dictionary<int, double>> _dicFunctionList = new Dictionary<int, Dictionary<int, double>>();    // 일반
        Dictionary<int, Dictionary<int, double>> _dicFunctionMagicList = new Dictionary<int, Dictionary<int, double>>();    // 마법

        // 무기, 방어구를 대상으로 루핑
        for (int i = 0; i < 5; ++i)
        {
            item = null;

            // A slot counts only when it is non-null and its _designId is positive. Any other slot
            // is skipped.
            if (i == 0 && character._itemSlot1 != null && character._itemSlot1._designId > 0)
            {
                item = character._itemSlot1;
            }
            else if (i == 1 && character._itemSlot2 != null && character._itemSlot2._designId > 0)
            {
                item = character._itemSlot2;
            }
            else if (i == 2 && character._itemSlot3 != null && character._itemSlot3._designId > 0)
            {
                item = character._itemSlot3;
            }
            else if (i == 3 && character._itemSlot4 != null && character._itemSlot4._designId > 0)
            {
                item = character._itemSlot4;
            }
            else if (i == 4 && character._itemSlot5 != null && character._itemSlot5._designId > 0)
            {
                item = character._itemSlot5;
            }

            if (item == null)
                continue;

            // As in the Item overload, an enchanted item contributes only its enchant rows, not
            // its base design rows.
            if (item._enchantLevel == 0)
            {
                data = item.getDesignData();

                if (data == null)
                    continue;

                foreach (var skillFunction in data._functionList)
                {
                    int type = skillFunction._type;
                    int condition = skillFunction._condition;
                    double dValue = 0.0;

                    DesignCharacterFunction designCharacterFunction = Instance.GetDesignCharacterFunction(skillFunction._type);
                    // 소숫점 처리
                    if (designCharacterFunction._formatType == 0)
                    {
                        dValue = skillFunction._value;
                    }
                    else if (designCharacterFunction._formatType == 1)
                    {
                        // Base and enchant rows are converted from getValue() rather than _value.
                        // Example: a getValue() of 1.15 with formatType 1 gives 15, and 0.9 with
                        // formatType 2 gives 10.
                        dValue = (skillFunction.getValue() - 1.0) * 100.0;
                    }
                    else if (designCharacterFunction._formatType == 2)
                    {
                        dValue = (1.0 - skillFunction.getValue()) * 100.0;
                    }

                    // The new dictionary is kept only when the type is new. Otherwise TryGetValue
                    // replaces it with the inner map already stored for that type.
                    Dictionary<int, double> innerList = new Dictionary<int, double>();

                    if( _dicFunctionList.ContainsKey(type) )
                        _dicFunctionList.TryGetValue(type, out innerList);
                    else
                        _dicFunctionList.Add(type, innerList);

                    double bValue = 0.0f;
                    // The old sum for this condition is removed and added back with the new value
                    // added on. Two items that each give 15 to the same pair therefore print a
                    // single 30.
                    if (innerList.ContainsKey(condition))
                    {
                        innerList.TryGetValue(condition, out bValue);
                        innerList.Remove(condition);
                    }

                    dValue = dValue + bValue;
                    innerList.Add(condition, dValue);
                }
            }

            // 강화가 된 아이템이라면
            else
            {
                // If the enchant row is missing, continue skips the whole slot, magic included.
                DesignItemEnchant enchantData = Instance.GetItemEnchant(item._designId, item._enchantLevel);

                if (enchantData == null)
                    continue;

                foreach (var skillFunction in enchantData._functionList)
                {
                    int type = skillFunction._type;
                    int condition = skillFunction._condition;
                    double dValue = 0.0;

                    DesignCharacterFunction designCharacterFunction = Instance.GetDesignCharacterFunction(skillFunction._type);
                    // 소숫점 처리
                    if (designCharacterFunction._formatType == 0)
                    {
                        dValue = skillFunction._value;
                    }
                    else if (designCharacterFunction._formatType == 1)
                    {
                        dValue = (skillFunction.getValue() - 1.0) * 100.0;
                    }
                    else if (designCharacterFunction._formatType == 2)
                    {
                        dValue = (1.0 - skillFunction.getValue()) * 100.0;
                    }


                    Dictionary<int, double> innerList = new Dictionary<int, double>();

                    if (_dicFunctionList.ContainsKey(type))
                        _dicFunctionList.TryGetValue(type, out innerList);
                    else
                        _dicFunctionList.Add(type, innerList);

                    double bValue = 0.0;
                    if (innerList.ContainsKey(condition))
                    {
                        innerList.TryGetValue(condition, out bValue);
                        innerList.Remove(condition);
                    }

                    dValue = dValue + bValue;
                    innerList.Add(condition, dValue);
                }
            }

            // 마법이 있다면

            if (item._magicId > 0)
            {
                // A missing magic row ends this slot's work. The continue is harmless here because
                // magic is the last step of the loop.
                DesignItemMagic designItemMagic = Instance.GetItemMagic(item._magicId);

                if( designItemMagic == null )
                    continue;

                foreach (var skillFunction in designItemMagic._functionList)
                {
                    int type = skillFunction._type;
                    int condition = skillFunction._condition;
                    double dValue = 0.0;
               
                    DesignCharacterFunction designCharacterFunction = Instance.GetDesignCharacterFunction(skillFunction._type);
                    // 소숫점 처리
                    if (designCharacterFunction._formatType == 0)
                    {
                        dValue = skillFunction._value;
                    }
                    else if (designCharacterFunction._formatType == 1)
                    {
                        // Magic rows are converted from the raw int _value, unlike base rows.
                        // Example: 11500 gives (11500-10000)*0.01 = 15.
                        dValue = (skillFunction._value - 10000f) * 0.01f;
                    }
                    else if (designCharacterFunction._formatType == 2)
                    {
                        double dd = 10000f - skillFunction._value;
                        dValue = dd * 0.01f;
                    }


                    Dictionary<int, double> innerList = new Dictionary<int, double>();

                    if (_dicFunctionMagicList.ContainsKey(type))
                        _dicFunctionMagicList.TryGetValue(type, out innerList);
                    else
                        _dicFunctionMagicList.Add(type, innerList);

                    double bValue = 0.0f;
                    if (innerList.ContainsKey(condition))
                    {
                        innerList.TryGetValue(condition, out bValue);
                        innerList.Remove(condition);
                    }

                    dValue = dValue + bValue;
                    innerList.Add(condition, dValue);
                }
            }
        }

        ret += AddAbilityLanguage(_dicFunctionList);

        // 마법 능력치
        if (_dicFunctionMagicList.Count > 0)
        {
            ret += "\n";
            ret += ToAbilityLanguageColorMagic(AddAbilityLanguage(_dicFunctionMagicList));
        }
        return ret;
    }

    /// <summary>
    /// Flattens the nested type/condition map into lines, passing each summed double with useDouble
    /// set. The flag puts " \n" before every line except the first.
    /// </summary>
    private string AddAbilityLanguage(Dictionary<int, Dictionary<int, double>> functionList)
    {
        string ret = string.Empty;

        bool chage = false;

        foreach (var kv in functionList)
        {
            foreach (var condition in kv.Value)
            {
                if (chage)
                {
                    ret += " \n";
                }
                chage = true;

                ret += GetAbilityLanguage(kv.Key, condition.Key, 0, condition.Value, true);      // 아이템의 능력치 
            }

        }
        return ret;
    }

    #endregion

    #region Dungeon
    /// <summary>
    /// Plain index lookup. A miss calls NoData and returns null.
    /// </summary>
    public DesignDungeon GetDungeon(int index)
    {
        DesignDungeon data = null;

        if (_dicDesignDungeon.TryGetValue(index, out data) == false)
        {
            NoData(MethodBase.GetCurrentMethod().Name, index);
        }
        return data;
    }

    public int GetDungeonCount()
    {
        return _dicDesignDungeon.Count;
    }
    /// <summary>
    /// The attribute is incremented before the lookup, so a caller's 0 reads key 1 of
    /// _dicDesignDungeonFromAttribute. For the Special type, the attribute is ignored and every
    /// dungeon of that type is returned. Otherwise the attribute's dungeons are filtered by type,
    /// and a missing attribute gives an empty list after NoData.
    /// </summary>
    public List<DesignDungeon> GetDungeonListFromAttribute(int attribute, DesignDungeon.Type dungeonType)
    {
        attribute += 1;
        List<DesignDungeon> list = new List<DesignDungeon>();

        if (dungeonType == DesignDungeon.Type.Special)
        {
            foreach (var kv in _dicDesignDungeon)
            {
                if (kv.Value._type == dungeonType)
                {
                    list.Add(kv.Value);
                }
            }
        }
        else
        {
            List<DesignDungeon> result = null;
            if (_dicDesignDungeonFromAttribute.TryGetValue(attribute, out result) == false)
            {
                NoData(MethodBase.GetCurrentMethod().Name, attribute);
                result = new List<DesignDungeon>();
            }

            foreach (DesignDungeon data in result)
            {
                if (data._type == dungeonType)
                {
                    list.Add(data);
                }
            }
        }

        return list;
    }

    /// <summary>
    /// Returns a new dictionary built from the stored one in ascending key order, so callers get a
    /// copy. An unknown item id gives an empty dictionary after NoData. The expedition variant
    /// below works the same way on its own table.
    /// </summary>
    public Dictionary<int, DesignDungeon> GetDungeonCloseFromItemIdToDungeonList(int itemId)
    {
        Dictionary<int, DesignDungeon> result = null;
        if (_dicDesignDungeonCloseFromItemIdToDungeonList.TryGetValue(itemId, out result) == false)
        {
            NoData(MethodBase.GetCurrentMethod().Name, itemId);
            result = new Dictionary<int, DesignDungeon>();
        }

        return result.OrderBy(val => val.Key).ToDictionary(val => val.Key, val => val.Value);
    }

    public Dictionary<int, DesignDungeon> GetDungeonExpeditionFromItemIdToDungeonList(int itemId)
    {
        Dictionary<int, DesignDungeon> result = null;
        if (_dicDesignDungeonExpeditionFromItemIdToDungeonList.TryGetValue(itemId, out result) == false)
        {
            NoData(MethodBase.GetCurrentMethod().Name, itemId);
            result = new Dictionary<int, DesignDungeon>();
        }

        return result.OrderBy(val => val.Key).ToDictionary(val => val.Key, val => val.Value);
    }

    public DesignDungeonTechTree GetDungeonTechTree(int type)
    {
        DesignDungeonTechTree data = null;
        if (_dicDesignDungeonTechTree.TryGetValue(type, out data) == false)
        {
            NoData(MethodBase.GetCurrentMethod().Name, type);
        }
        return data;
    }

    public DesignDungeonGrade GetDungeonGrade(int index)
    {
        DesignDungeonGrade data = null;

        if (_dicDesignDungeonGrade.TryGetValue(index, out data) == false)
        {
            NoData(MethodBase.GetCurrentMethod().Name, index);
        }
        return data;
    }

    /// <summary>
    /// Each stat type maps to a list of thresholds, read here as ascending by _value. The list is
    /// reversed in place, the first threshold not above value is taken, and the list is reversed
    /// back so the shared cached order is restored. Example: thresholds 0, 100, 200 with value 150
    /// pick the 100 row's _star. An unknown type returns 0.
    /// </summary>
    public int GetDungeonStatValue(DesignDungeonStat.StatType type, int value)
    {
        DesignDungeonStat data = null;

        List<DesignDungeonStat> list = null;

        if (_dicDesignDungeonStat.TryGetValue(type, out list ) == false)
        {
            return 0;
        }

        // 역순으로 바꾸기
        list.Reverse();

        foreach (var cur in list)
        {
            if (value >= cur._value)
            {
                data = cur;
                break;
            }
        }

        // 정방향로 바꾸기
        list.Reverse();

        return data._star;
    }

    /// <summary>
    /// Returns the first state, in dictionary order, whose inclusive [_minPercent, _maxPercent]
    /// range holds percent. Both ends count, so 50 matches a 0–50 row and also a 50–100 row, and
    /// the earlier one wins. If nothing matches, null is returned without NoData.
    /// </summary>
    public DesignDungeonState GetDungeonState(int percent)
    {
        DesignDungeonState data = null;

        foreach (var kv in _dicDesignDungeonState)
        {
            if (kv.Value._minPercent <= percent && percent <= kv.Value._maxPercent)
            {
                data = kv.Value;
                break;
            }
        }

        return data;
    }

    /// <summary>
    /// Unlike most getters here, a missing index returns null silently without calling NoData.
    /// </summary>
    public DesignDungeonState GetDungeonStateByIndex(int index)
    {
        if (!_dicDesignDungeonState.ContainsKey(index))
            return null;

        return _dicDesignDungeonState[index];
    }

    /// <summary>
    /// Two-level lookup by type, then extend level. An inner miss reports only extend to NoData.
    /// </summary>
    public DesignDungeonExtend GetDungeonExtend(int type, int extend)
    {
        DesignDungeonExtend data = null;

        Dictionary<int, DesignDungeonExtend> value = null;

        if (_dicDesignDungeonExtend.TryGetValue(type, out value) == false)
        {
            NoData(MethodBase.GetCurrentMethod().Name, type);
        }
        else
        {
            if (value.TryGetValue(extend, out data) == false)
                NoData(MethodBase.GetCurrentMethod().Name, extend);
        }
        return data;
    }
    #endregion

    #region Town

    /// <summary>
    /// Plain index lookup. A miss calls NoData and returns null.
    /// </summary>
    public DesignTown GetTown(int index)
    {
        DesignTown data = null;

        if (_dicDesignTown.TryGetValue(index, out data) == false)
        {
            NoData(MethodBase.GetCurrentMethod().Name, index);
        }
        return data;
    }

    /// <summary>
    /// Returns a value cached on TableManager rather than computing one. GetFirstAgitId works the
    /// same way.
    /// </summary>
    public int GetLastTownId()
    {
        return _lastTownId;
    }

    public int GetFirstAgitId()
    {
        return _firstAgitId;
    }



    /// <summary>
    /// Returns the internal grade-to-towns map itself, not a copy.
    /// </summary>
    public Dictionary<int, List<DesignTown>> GetTownByGradeList()
    {
        return _dicDesignTownByGrade;
    }

    #endregion


    #region Facility

    /// <summary>
    /// Like GetMaxAgitFacility, this returns a precomputed field.
    /// </summary>
    public int GetMaxFacility()
    {
        return _maxFacility;
    }

    public int GetMaxAgitFacility()
    {
        return _maxAgitFacility;
    }

    public DesignPub GetPub(int index)
    {
        DesignPub data = null;

        if (_dicDesignPub.TryGetValue(index, out data) == false)
        {
            NoData(MethodBase.GetCurrentMethod().Name, index);
        }
        return data;
    }


    /// <summary>
    /// 선술집 레벨에 맞는 선술집 데이터 반환
    /// </summary>
    public DesignPub GetPubByLevel(int level)
    {
        DesignPub pubData = null;
        // Walks the pubs in reverse enumeration order, so when several rows share a level, the
        // last one in the table is returned. Null means no row has that level.
        foreach (var cur in _dicDesignPub.Values.Reverse())
        {
            if (cur._level == level)
            {
                pubData = cur;
                break;
            }
        }

        return pubData;
    }

    /// <summary>
    /// Returns 0 when the pub is missing. GetCharacterGachaGroupByPubId treats 0 as "no group".
    /// </summary>
    public int GetGachaGroupIdByPubId(int index)
    {
        int ret = 0;

        DesignPub designPubData = GetPub(index);
        if (designPubData == null)
            return ret;

        return designPubData._gachaGroupId;

    }

    /// <summary>
    /// Draws _slot entries without replacement, weighted by _characterSeed. It returns an empty
    /// list when the pub, group id or group is missing, or when the group has fewer entries than
    /// slots. When the counts are equal, it returns the cached group list itself rather than a
    /// copy. Otherwise it works on a copy, so the table is not changed.
    /// </summary>
    public List<DesignCharacterGachaGroup> GetCharacterGachaGroupByPubId(int index)
    {
        List<DesignCharacterGachaGroup> ret = new List<DesignCharacterGachaGroup>();
        List<DesignCharacterGachaGroup> tmpGachaGroup = new List<DesignCharacterGachaGroup>();
        List<DesignCharacterGachaGroup> tmpOriginal = new List<DesignCharacterGachaGroup>();

        DesignPub designPubData = GetPub(index);
        if (designPubData == null)
            return ret;

        int gachaGroupId = GetGachaGroupIdByPubId(index);
        if (gachaGroupId == 0)
            return ret;

        if (_dicDesignCharacterGachaGroup.ContainsKey(gachaGroupId) == false)
            return ret;

        if (_dicDesignCharacterGachaGroup.TryGetValue(gachaGroupId, out tmpGachaGroup) == false)
            return ret;

        if (designPubData._slot > tmpGachaGroup.Count)
            return ret;

        if (designPubData._slot == tmpGachaGroup.Count)
        {
            ret = tmpGachaGroup;
            return ret;
        }

        foreach (var cur in tmpGachaGroup)
        {
            tmpOriginal.Add(cur);
        }

        // 최대 값 구하기
        int sumSeed = 0;
        foreach (var cur in tmpOriginal)
        {
            sumSeed += cur._characterSeed;
        }

        // Seed로 그룹 결정
        for (int i = 0; i < designPubData._slot; ++i)
        {
            // Example: weights 5, 3, 2 give sumSeed 10. A seed of 6 passes running totals 5, then
            // 8, and picks the second entry. sumSeed then drops to 7 and that entry is removed, so
            // it cannot be drawn again.
            int seed = Util.Next(sumSeed);

            // Seed로 확률 계산
            DesignCharacterGachaGroup data = null;

            int percentage = 0;
            foreach (var cur in tmpOriginal)
            {
                percentage += cur._characterSeed;
                if ( seed < percentage )
                {
                    data = cur;
                    sumSeed -= cur._characterSeed;
                    // Removing during the foreach is followed at once by break, so the loop never
                    // moves on after the list changes.
                    tmpOriginal.Remove(cur);
                    break;
                }
            }

            // If no entry is picked, the slot is skipped, so the result can hold fewer than _slot
            // entries.
            if (data == null)
                continue;

            ret.Add(data);
        }

        return ret;
    }

    /// <summary>
    /// Linear scan for the first recruit row matching both character id and grade. Null if none
    /// matches.
    /// </summary>
    public DesignCharacterRecruit GetCharacterRecruit(int charId, byte grade)
    {
        DesignCharacterRecruit ret = null;

        foreach (var kv in _dicDesignCharacterRecruit)
        {
            if (kv.Value._charId == charId && kv.Value._grade == grade)
            {
                ret = kv.Value;
                break;
            }
        }

        return ret;
    }

    /// <summary>
    /// Picks a grade by weight. Grades are walked from the last entry backwards, adding weights
    /// until the seed falls under the total, and grade 1 takes whatever weight is left. Example:
    /// {1:70, 2:20, 3:10}, sum 100. Seed 5 gives 3; seed 25 reaches 10, then 30, and gives 2; seed
    /// 50 reaches key 1 and returns 1.
    /// </summary>
    public byte GetGradeByCharacterGachaGroup(DesignCharacterGachaGroup gachaGroup)
    {
        int sum = 0;
        foreach( var cur in gachaGroup._grade )
        {
            sum += cur.Value;
        }

        int seed = Util.Next(sum);
        int status = 0;

        // 1성은 빼고
        int level = gachaGroup._grade.Count;
        foreach (var cur in gachaGroup._grade.Reverse())
        {
            if (cur.Key == 1)
                break;

            status += cur.Value;
            if (seed < status)
            {
                return (byte)cur.Key;
            }
        }

        return 1;
    }

    /// <summary>
    /// Plain index lookup. A miss calls NoData and returns null.
    /// </summary>
    public DesignFacility GetFacility(int index)
    {
        DesignFacility data = null;

        if (_dicDesignFacility.TryGetValue(index, out data) == false)
        {
            NoData(MethodBase.GetCurrentMethod().Name, index);
        }
        return data;
    }

    /// <summary>
    /// Returns the internal facility dictionary itself, not a copy.
    /// </summary>
    public Dictionary<int, DesignFacility> GetFacilityList()
    {
        return _dicDesignFacility;
    }

    /// <summary>
    /// An unknown build type returns null and, unlike the grade variant below, does not call
    /// NoData.
    /// </summary>
    public Dictionary<int, DesignFacility> GetFacilityList(DesignFacility.BuildType buildType)
    {
        Dictionary<int, DesignFacility> result = null;
        _dicDesignFacilityByBuildType.TryGetValue(buildType, out result );
        return result;
    }
    public Dictionary<int, DesignFacility> GetFacilityListByGrade(int grade)
    {
        Dictionary<int, DesignFacility> result = null;
        if (_dicDesignFacilityByGrade.TryGetValue(grade, out result) == false)
        {
            NoData(MethodBase.GetCurrentMethod().Name, grade);
            result = new Dictionary<int, DesignFacility>();
        }
        return result;
    }
    /// <summary>
    /// Returns the last facility in enumeration order whose _type is 2, or null if there is none.
    /// </summary>
    public DesignFacility GetFacilityPub()
    {
        DesignFacility ret = null;

        foreach (var cur in _dicDesignFacility.Values.Reverse())
        {
            if (cur._type == 2)
            {
                ret = cur;
                break;
            }
        }

        return ret;
    }

    /// <summary>
    /// An unknown item id gives a fresh empty dictionary, with no NoData report.
    /// </summary>
    public Dictionary<int, DesignFacility> GetFacilityFromItemIdToFacilityList(int id)
    {
        Dictionary<int, DesignFacility> result = null;
        if (_dicDesignFacilityFromItemIdToFacilityList.TryGetValue(id, out result) == false)
        {
            result = new Dictionary<int, DesignFacility>();
        }

        return result;
    }

    #region Facility State

    public DesignFacilityState GetFacilityState(int index)
    {
        DesignFacilityState data = null;

        if (_dicDesignFacilityState.TryGetValue(index, out data) == false)
        {
            NoData(MethodBase.GetCurrentMethod().Name, index);
        }
        return data;
    }

    /// <summary>
    /// Treats the first table row as the deficiency state and the last as the none state. The ratio
    /// is supply/demand as a fraction, e.g. 30/40 = 0.75, matched against half-open
    /// [_minPercentage, _maxPercentage) ranges of the other rows. Demand is checked first, so
    /// demand 0 returns deficiency even when supply is also 0, and no division by zero happens.
    /// </summary>
    public DesignFacilityState GetFacilityState(int demand, int supply)
    {
        DesignFacilityState none = _dicDesignFacilityState.Values.ToList()[_dicDesignFacilityState.Count - 1];// 휴식
        DesignFacilityState deficiency = _dicDesignFacilityState.Values.ToList()[0];                           // 부족
        DesignFacilityState ret = null;

        if (demand == 0)
        {
            ret = deficiency;
            return ret;
        }

        if (supply == 0)
        {
            ret = none;
            return ret;
        }

        double percent = (double)supply / (double)demand;

        foreach (var cur in _dicDesignFacilityState)
        {
            if (cur.Value._index == deficiency._index || cur.Value._index == none._index)
                continue;

            if (cur.Value._minPercentage <= percent && cur.Value._maxPercentage > percent)
            {
                ret = cur.Value;
                break;
            }
        }

        // When no middle row matches, deficiency is used if the ratio is at or above its minimum,
        // and none otherwise.
        if (ret == null)
        {
            if (deficiency._minPercentage <= percent)
                ret = deficiency;
            else
                ret = none;
        }

        return ret;
    }

    /// <summary>
    /// Linear scan over all facility level rows for the first one matching both facility id and
    /// level. Null if none matches.
    /// </summary>
    public DesignFacilityLevel GetFacilityLevel(int index, short level)
    {
        DesignFacilityLevel data = null;
        foreach (DesignFacilityLevel design_data in _dicDesignFacilityLevel)
        {
            if (design_data._facilityID == index && design_data._level == level)
            {
                data = design_data;
                break;
            }
        }

        return data;
    }

    #endregion

    #endregion

    #region FacilityLevel
    /// <summary>
    /// On a miss, TryGetValue sets value to 0, so an unknown facility returns 0, not the initial 1.
    /// </summary>
    public int GetFacilityMaxLevel(int index)
    {
        int value = 1;

        if (_dicDesignFacilityLevelForMaxLevel.TryGetValue(index, out value) == false)
        {
            NoData(MethodBase.GetCurrentMethod().Name, index);
        }
        return value;
    }

    #endregion

    #region Production

    public DesignProduction GetProduction(int index)
    {
        DesignProduction data = null;
        if (_dicDesignProduction.TryGetValue(index, out data) == false)
        {
            NoData(MethodBase.GetCurrentMethod().Name, index);
        }
        return data;
    }

    /// <summary>
    /// Scans every production row and collects all rows whose production type and level both match.
    /// The result may be empty.
    /// </summary>
    public List<DesignProduction> GetProduction(int productionType, int level)
    {
        List<DesignProduction> ret = new List<DesignProduction>();

        foreach (var cur in _dicDesignProduction)
        {
            if (cur.Value._productionType == productionType && cur.Value._level == level)
            {
                ret.Add(cur.Value);
            }
        }

        return ret;
    }

    /// <summary>
    /// An unknown type calls NoData and returns null, not an empty list.
    /// </summary>
    public List<DesignProduction> GetProductionByType(int index)
    {
        List<DesignProduction> result = null;
        if (_dicDesignProductionByType.TryGetValue(index, out result) == false)
        {
            NoData(MethodBase.GetCurrentMethod().Name, index);
        }
        return result;
    }

    #endregion
}
