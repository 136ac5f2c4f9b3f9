/*
 * Lets the player choose which characters are deployed to the current town, and shows the combined
 * skill effects those characters give. InitPopup or UpdateDeploy builds the bottom character list
 * once, fills _selectList from the town state's ten character slots, and then calls
 * UpdateCharacterList. UpdateCharacterList redraws the slot cards, the count label and the effect
 * text from _selectList. The list calls SelectCard when a card is toggled, and a filled slot card
 * calls UnSelectCard, so each change goes through _selectList and ends in a full redraw. When the
 * popup is closed, Message compares _selectList with the stored slots and sends a deploy request
 * only if they differ. During an expedition the list is not built, UnSelectCard refuses to act and
 * nothing is sent on close.
 */
using UnityEngine;

using System.Collections.Generic;

public class PopupTownCharacter : PopupBase
{
    /// <summary>
    /// Tooltip component that InitPopup adds to this popup and hands to the character list. Its
    /// panel depth is set 10 above the effect scroll view's depth, or above the list's depth while
    /// the effect view is still unknown.
    /// </summary>
    CharacterCardToolTip _characterToolTip = null;
    /// <summary>
    /// Scroll view for the effect text. UpdateCharacterList caches it, so it stays null until the
    /// first redraw. Because of that, the first list setup computes the tooltip depth from the list
    /// alone.
    /// </summary>
    UIScrollView _effectScrollView = null;
    /// <summary>
    /// Characters currently placed, in slot order. Index i becomes slot i+1 when Message saves. The
    /// filled slot card at grid position i is named i, which is how UnSelectCard maps a tapped card
    /// back to an entry here.
    /// </summary>
    public List<BaseObject> _selectList = new List<BaseObject>();
    /// <summary>
    /// Child object "CharaterRoot", which holds the list anchor, the slot grid and the effect
    /// panel. Only InitPopup assigns it, so InitPopup must run before UpdateDeploy or any redraw.
    /// </summary>
    Transform _formDeployTab = null;

    /// <summary>
    /// Bottom list of selectable characters. It is created on the first InitPopup or UpdateDeploy
    /// outside an expedition, and later calls reinitialize it instead of creating it again.
    /// </summary>
    ObjectListBottom _characterList = null;

    /// <summary>
    /// Must be the first call on the popup, because it looks up _formDeployTab, which every other
    /// method reads. Each call adds another tooltip component to the game object.
    /// </summary>
    public void InitPopup()
    {
        _characterToolTip = gameObject.AddComponent<CharacterCardToolTip>();

        _formDeployTab = transform.FindChild("CharaterRoot");

        // Outside an expedition only. During one, the list stays unbuilt and only the slot cards
        // and effects are drawn from whatever _selectList already holds.
        if (!Global.Instance._GameData._expeditionInfo._isExpedition)
        {
            // Design row for the current town. Its _characterEquipment is the number of deploy
            // slots, used both as the list's selection limit and as the number of slot cards
            // drawn.
            DesignTown dt = TableManager.Instance.GetTown(Global.Instance._GameData._inventory.GetTownState(true)._townId);

            if (null == _characterList)
            {
                // First setup: the list prefab is instantiated under its anchor object inside the
                // deploy tab.
                GameObject charList = NGUITools.AddChild(_formDeployTab.FindChild("Prefab_CharacterListBot").gameObject,
                    ResManager.GetObject("Prefab/Object/", "Prefab_ObjectListBottom"));

                UIPanel panel = charList.transform.FindChild("ScrollView").GetComponent<UIPanel>();
                // Puts the list's scroll panel one depth above the popup's own panel, so the list
                // draws over the popup background.
                panel.depth = transform.GetComponent<UIPanel>().depth + 1;

                _characterList = charList.GetComponent<ObjectListBottom>();
                _characterList._toolTipScript = _characterToolTip;
                // Registers SelectCard as the toggle callback and passes the slot count as the
                // selection limit.
                _characterList.init(BaseCard.CardType.Character_Town_SelectItem, dt._characterEquipment, SelectCard, Inventory.CharacterListSort.Deploy, true, 0, 0, 0, 0);

                // Tooltip depth follows the effect view when it is known and the list otherwise.
                // For example, a list panel at depth 5 with no effect view gives a tooltip depth
                // of 15.
                int depth = 0;
                if (null != _characterList)
                {
                    depth = _characterList.getScrollView().panel.depth;
                }

                if (null != _effectScrollView)
                    depth = _effectScrollView.panel.depth;

                _characterToolTip._panelDepth = depth + 10;

                _characterList.ChangeDepth(depth);

                // Rebuilds the selection from saved state. Slot values of zero or below mean an
                // empty slot and are skipped. With only slots 1 and 3 filled, the selection gets
                // two entries, and the character from slot 3 moves up to index 1.
                _selectList.Clear();
                List<long> mySelectList = new List<long>();

                if (0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot1)
                    mySelectList.Add(Global.Instance._GameData._inventory.GetTownState(true)._charSlot1);
                if (0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot2)
                    mySelectList.Add(Global.Instance._GameData._inventory.GetTownState(true)._charSlot2);
                if (0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot3)
                    mySelectList.Add(Global.Instance._GameData._inventory.GetTownState(true)._charSlot3);
                if (0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot4)
                    mySelectList.Add(Global.Instance._GameData._inventory.GetTownState(true)._charSlot4);
                if (0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot5)
                    mySelectList.Add(Global.Instance._GameData._inventory.GetTownState(true)._charSlot5);
                if (0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot6)
                    mySelectList.Add(Global.Instance._GameData._inventory.GetTownState(true)._charSlot6);
                if (0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot7)
                    mySelectList.Add(Global.Instance._GameData._inventory.GetTownState(true)._charSlot7);
                if (0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot8)
                    mySelectList.Add(Global.Instance._GameData._inventory.GetTownState(true)._charSlot8);
                if (0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot9)
                    mySelectList.Add(Global.Instance._GameData._inventory.GetTownState(true)._charSlot9);
                if (0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot10)
                    mySelectList.Add(Global.Instance._GameData._inventory.GetTownState(true)._charSlot10);


                foreach (long charUid in mySelectList)
                {
                    if (0 == charUid)
                        continue;

                    // Each saved uid is looked up in the inventory and also marked selected in the
                    // list, so the list's highlighted cards agree with _selectList.
                    _selectList.Add(Global.Instance.GetInventory().GetCharacterData(charUid));

                    _characterList.Select(charUid);
                }
            }
            else
            {
                // Later calls run init again so the list picks up a slot count that may have
                // changed, while keeping the current selection.
                _characterList.init(BaseCard.CardType.Character_Town_SelectItem, dt._characterEquipment, SelectCard, Inventory.CharacterListSort.Deploy, true, 0, 0, 0, 0);

                // 배치 칸이 줄어들면 뒤쪽에 등록된 캐릭터 삭제
                if( dt._characterEquipment < _selectList.Count)
                {
                    // Walks from the end toward the start so that each removal does not shift
                    // indexes still to be visited. With 5 selected and 3 slots, it removes index 4
                    // and then index 3. Each entry is unselected in the list before it leaves
                    // _selectList, so both stay in step.
                    for(int i = _selectList.Count - 1; i >= dt._characterEquipment; i--)
                    {
                        _characterList.UnSelect(_selectList[i]._idx);
                        _selectList.Remove(_selectList[i]);
                    }
                }
            }
        }

        // The redraw happens in every case, including during an expedition.
        UpdateCharacterList();
    }

    /// <summary>
    /// Builds the effect table. The outer key is 0 for skills that apply to the whole town and a
    /// facility id for conditional skills. The inner key is the skill function type, and its entry
    /// sums the contributions of every selected character. Owned facility ids are collected first,
    /// with duplicates dropped. An empty _selectList yields an empty table.
    /// </summary>
    Dictionary<int, Dictionary<int, DesignSkillFunction>> GetDeployEffect()
    {
        List<int> facilityIDList = new List<int>();

        List<Town> townFacilityList = Global.Instance.GetInventory().GetTownFacilityList();

        foreach (Town town in townFacilityList)
        {
            if (facilityIDList.Contains(town._facilityId))
                continue;

            facilityIDList.Add(town._facilityId);
        }


        Dictionary<int, Dictionary<int, DesignSkillFunction>> skillInfoList = new Dictionary<int, Dictionary<int, DesignSkillFunction>>();

        List<DesignSkillFunction> skillFuncList = null;

        DesignSkillFunction skillFunc = null;
        Dictionary<int, DesignSkillFunction> skillDic = new Dictionary<int, DesignSkillFunction>();

        Character charData = null;

        // 건물에 상관없이 적용 되는 스킬 적용
        foreach (BaseObject o in _selectList)
        {
            charData = o as Character;

            // 도시 내 모든 시설 생산량, 운반 적용
            skillFuncList = Character.GetSkillExceptItem(charData, DesignSkill.eSkill.deploy_facility, 0);

            foreach (DesignSkillFunction func in skillFuncList)
            {
                // Fetches the town-wide bucket under key 0, or creates and registers it on first
                // use.
                if (skillInfoList.ContainsKey(0))
                    skillInfoList.TryGetValue(0, out skillDic);
                else
                {
                    skillDic = new Dictionary<int, DesignSkillFunction>();
                    skillInfoList.Add(0, skillDic);
                }

                // Merges by type. An existing entry is taken out, the new amount is added to it,
                // and it is stored again. Removing first keeps Dictionary.Add from throwing on a
                // duplicate key. The entry keeps the _condition of the last contribution added.
                if (skillDic.ContainsKey(func._type))
                {
                    skillDic.TryGetValue(func._type, out skillFunc);
                    skillDic.Remove(func._type);
                }
                else
                {
                    skillFunc = new DesignSkillFunction();
                    skillFunc._value = 0;
                }

                skillFunc._type = func._type;
                skillFunc._condition = func._condition;
                // The table value is treated as an offset from 10000 and scaled by the character's
                // produce stat over 100, then truncated toward zero. For example, 10500 with
                // produce 30 adds 500 * 30 / 100 = 150.
                skillFunc._value += (int)System.Math.Truncate((double)((func._value - 10000) * charData.getProduce() / 100d));

                skillDic.Add(skillFunc._type, skillFunc);
            }

            // Same skill kind, but granted by items.
            skillFuncList = Character.GetSkillByItem(charData, DesignSkill.eSkill.deploy_facility, 0);

            foreach (DesignSkillFunction func in skillFuncList)
            {
                if (skillInfoList.ContainsKey(0))
                    skillInfoList.TryGetValue(0, out skillDic);
                else
                {
                    skillDic = new Dictionary<int, DesignSkillFunction>();
                    skillInfoList.Add(0, skillDic);
                }

                if (skillDic.ContainsKey(func._type))
                {
                    skillDic.TryGetValue(func._type, out skillFunc);
                    skillDic.Remove(func._type);
                }
                else
                {
                    skillFunc = new DesignSkillFunction();
                    skillFunc._value = 0;
                }

                skillFunc._type = func._type;
                skillFunc._condition = func._condition;
                // Item skills add the raw offset with no stat scaling, so 10500 adds 500 whatever
                // the character's stats.
                skillFunc._value += (func._value - 10000);

                skillDic.Add(skillFunc._type, skillFunc);
            }

            // Town-wide skills of the profit kind, scaled below by the transport stat instead of
            // produce.
            skillFuncList = Character.GetSkillExceptItem(charData, DesignSkill.eSkill.deploy_facility_profit, 0);

            foreach (DesignSkillFunction func in skillFuncList)
            {
                if (skillInfoList.ContainsKey(0))
                    skillInfoList.TryGetValue(0, out skillDic);
                else
                {
                    skillDic = new Dictionary<int, DesignSkillFunction>();
                    skillInfoList.Add(0, skillDic);
                }

                if (skillDic.ContainsKey(func._type))
                {
                    skillDic.TryGetValue(func._type, out skillFunc);
                    skillDic.Remove(func._type);
                }
                else
                {
                    skillFunc = new DesignSkillFunction();
                    skillFunc._value = 0;
                }

                skillFunc._type = func._type;
                skillFunc._condition = func._condition;
                // Same offset rule as the production case, but using transport. For example, 9800
                // with transport 40 adds -200 * 40 / 100 = -80.
                skillFunc._value += (int)System.Math.Truncate((double)((func._value - 10000) * charData.getTransport() / 100d));

                skillDic.Add(skillFunc._type, skillFunc);
            }

            skillFuncList = Character.GetSkillByItem(charData, DesignSkill.eSkill.deploy_facility_profit, 0);

            foreach (DesignSkillFunction func in skillFuncList)
            {
                if (skillInfoList.ContainsKey(0))
                    skillInfoList.TryGetValue(0, out skillDic);
                else
                {
                    skillDic = new Dictionary<int, DesignSkillFunction>();
                    skillInfoList.Add(0, skillDic);
                }

                if (skillDic.ContainsKey(func._type))
                {
                    skillDic.TryGetValue(func._type, out skillFunc);
                    skillDic.Remove(func._type);
                }
                else
                {
                    skillFunc = new DesignSkillFunction();
                    skillFunc._value = 0;
                }

                skillFunc._type = func._type;
                skillFunc._condition = func._condition;
                skillFunc._value += (func._value - 10000);

                skillDic.Add(skillFunc._type, skillFunc);
            }


            // 소유한 시설물에만 적용 되는 스킬 적용
            foreach (int nId in facilityIDList)
            {
                // Conditional skills are looked up for each owned facility id and stored under
                // that id. Their stat scaling divides by 20 instead of 100.
                skillFuncList = Character.GetSkillExceptItem(charData, DesignSkill.eSkill.deploy_facility_condition, nId);

                foreach (DesignSkillFunction func in skillFuncList)
                {
                    if (skillInfoList.ContainsKey(nId))
                        skillInfoList.TryGetValue(nId, out skillDic);
                    else
                    {
                        skillDic = new Dictionary<int, DesignSkillFunction>();
                        skillInfoList.Add(nId, skillDic);
                    }

                    if (skillDic.ContainsKey(func._type))
                    {
                        skillDic.TryGetValue(func._type, out skillFunc);
                        skillDic.Remove(func._type);
                    }
                    else
                    {
                        skillFunc = new DesignSkillFunction();
                        skillFunc._value = 0;
                    }

                    skillFunc._type = func._type;
                    skillFunc._condition = func._condition;
                    // For example, 10500 with produce 30 adds 500 * 30 / 20 = 750 to this
                    // facility's entry.
                    skillFunc._value += (int)System.Math.Truncate((double)((func._value - 10000) * charData.getProduce() / 20d));

                    skillDic.Add(skillFunc._type, skillFunc);
                }

                skillFuncList = Character.GetSkillByItem(charData, DesignSkill.eSkill.deploy_facility_condition, nId);

                foreach (DesignSkillFunction func in skillFuncList)
                {
                    if (skillInfoList.ContainsKey(nId))
                        skillInfoList.TryGetValue(nId, out skillDic);
                    else
                    {
                        skillDic = new Dictionary<int, DesignSkillFunction>();
                        skillInfoList.Add(nId, skillDic);
                    }

                    if (skillDic.ContainsKey(func._type))
                    {
                        skillDic.TryGetValue(func._type, out skillFunc);
                        skillDic.Remove(func._type);
                    }
                    else
                    {
                        skillFunc = new DesignSkillFunction();
                        skillFunc._value = 0;
                    }

                    skillFunc._type = func._type;
                    skillFunc._condition = func._condition;
                    skillFunc._value += (func._value - 10000);

                    skillDic.Add(skillFunc._type, skillFunc);
                }

                skillFuncList = Character.GetSkillExceptItem(charData, DesignSkill.eSkill.deploy_facility_profit_condition, nId);

                foreach (DesignSkillFunction func in skillFuncList)
                {
                    if (skillInfoList.ContainsKey(nId))
                        skillInfoList.TryGetValue(nId, out skillDic);
                    else
                    {
                        skillDic = new Dictionary<int, DesignSkillFunction>();
                        skillInfoList.Add(nId, skillDic);
                    }

                    if (skillDic.ContainsKey(func._type))
                    {
                        skillDic.TryGetValue(func._type, out skillFunc);
                        skillDic.Remove(func._type);
                    }
                    else
                    {
                        skillFunc = new DesignSkillFunction();
                        skillFunc._value = 0;
                    }

                    skillFunc._type = func._type;
                    skillFunc._condition = func._condition;
                    // Transport-scaled profit skills for the facility, using the same divisor of
                    // 20.
                    skillFunc._value += (int)System.Math.Truncate((double)((func._value - 10000) * charData.getTransport() / 20d));

                    skillDic.Add(skillFunc._type, skillFunc);
                }

                skillFuncList = Character.GetSkillByItem(charData, DesignSkill.eSkill.deploy_facility_profit_condition, nId);

                foreach (DesignSkillFunction func in skillFuncList)
                {
                    if (skillInfoList.ContainsKey(nId))
                        skillInfoList.TryGetValue(nId, out skillDic);
                    else
                    {
                        skillDic = new Dictionary<int, DesignSkillFunction>();
                        skillInfoList.Add(nId, skillDic);
                    }

                    if (skillDic.ContainsKey(func._type))
                    {
                        skillDic.TryGetValue(func._type, out skillFunc);
                        skillDic.Remove(func._type);
                    }
                    else
                    {
                        skillFunc = new DesignSkillFunction();
                        skillFunc._value = 0;
                    }

                    skillFunc._type = func._type;
                    skillFunc._condition = func._condition;
                    skillFunc._value += (func._value - 10000);

                    skillDic.Add(skillFunc._type, skillFunc);
                }
            }
        }

        // 건물이 없는 상황에도 무조건 적용되는 스킬을 별도 처리
        foreach (BaseObject o in _selectList)
        {
            // Second pass over facilities in the design table that the town does not own, so their
            // conditional effects are still listed. UpdateCharacterList greys them out. The skip
            // at the top of the facility loop keeps owned facilities from being counted a second
            // time.
            charData = o as Character;

            Dictionary<int, DesignFacility> designFacilityList = TableManager.Instance.GetFacilityList();
            foreach (KeyValuePair<int, DesignFacility> facility in designFacilityList)
            {
                if (facilityIDList.Contains(facility.Value._index))
                    continue;

                skillFuncList = Character.GetSkillExceptItem(charData, DesignSkill.eSkill.deploy_facility_condition, facility.Value._index);

                foreach (DesignSkillFunction func in skillFuncList)
                {
                    if (skillInfoList.ContainsKey(facility.Value._index))
                        skillInfoList.TryGetValue(facility.Value._index, out skillDic);
                    else
                    {
                        skillDic = new Dictionary<int, DesignSkillFunction>();
                        skillInfoList.Add(facility.Value._index, skillDic);
                    }

                    if (skillDic.ContainsKey(func._type))
                    {
                        skillDic.TryGetValue(func._type, out skillFunc);
                        skillDic.Remove(func._type);
                    }
                    else
                    {
                        skillFunc = new DesignSkillFunction();
                        skillFunc._value = 0;
                    }

                    skillFunc._type = func._type;
                    skillFunc._condition = func._condition;
                    // Same scaling as the owned-facility case: offset times produce, over 20.
                    skillFunc._value += (int)System.Math.Truncate((double)((func._value - 10000) * charData.getProduce() / 20d));

                    skillDic.Add(skillFunc._type, skillFunc);
                }

                skillFuncList = Character.GetSkillByItem(charData, DesignSkill.eSkill.deploy_facility_condition, facility.Value._index);

                foreach (DesignSkillFunction func in skillFuncList)
                {
                    if (skillInfoList.ContainsKey(facility.Value._index))
                        skillInfoList.TryGetValue(facility.Value._index, out skillDic);
                    else
                    {
                        skillDic = new Dictionary<int, DesignSkillFunction>();
                        skillInfoList.Add(facility.Value._index, skillDic);
                    }

                    if (skillDic.ContainsKey(func._type))
                    {
                        skillDic.TryGetValue(func._type, out skillFunc);
                        skillDic.Remove(func._type);
                    }
                    else
                    {
                        skillFunc = new DesignSkillFunction();
                        skillFunc._value = 0;
                    }

                    skillFunc._type = func._type;
                    skillFunc._condition = func._condition;
                    skillFunc._value += (func._value - 10000);

                    skillDic.Add(skillFunc._type, skillFunc);
                }

                skillFuncList = Character.GetSkillExceptItem(charData, DesignSkill.eSkill.deploy_facility_profit_condition, facility.Value._index);

                foreach (DesignSkillFunction func in skillFuncList)
                {
                    if (skillInfoList.ContainsKey(facility.Value._index))
                        skillInfoList.TryGetValue(facility.Value._index, out skillDic);
                    else
                    {
                        skillDic = new Dictionary<int, DesignSkillFunction>();
                        skillInfoList.Add(facility.Value._index, skillDic);
                    }

                    if (skillDic.ContainsKey(func._type))
                    {
                        skillDic.TryGetValue(func._type, out skillFunc);
                        skillDic.Remove(func._type);
                    }
                    else
                    {
                        skillFunc = new DesignSkillFunction();
                        skillFunc._value = 0;
                    }

                    skillFunc._type = func._type;
                    skillFunc._condition = func._condition;
                    // Same scaling as the owned-facility case: offset times transport, over 20.
                    skillFunc._value += (int)System.Math.Truncate((double)((func._value - 10000) * charData.getTransport() / 20d));

                    skillDic.Add(skillFunc._type, skillFunc);
                }

                skillFuncList = Character.GetSkillByItem(charData, DesignSkill.eSkill.deploy_facility_profit_condition, facility.Value._index);

                foreach (DesignSkillFunction func in skillFuncList)
                {
                    if (skillInfoList.ContainsKey(facility.Value._index))
                        skillInfoList.TryGetValue(facility.Value._index, out skillDic);
                    else
                    {
                        skillDic = new Dictionary<int, DesignSkillFunction>();
                        skillInfoList.Add(facility.Value._index, skillDic);
                    }

                    if (skillDic.ContainsKey(func._type))
                    {
                        skillDic.TryGetValue(func._type, out skillFunc);
                        skillDic.Remove(func._type);
                    }
                    else
                    {
                        skillFunc = new DesignSkillFunction();
                        skillFunc._value = 0;
                    }

                    skillFunc._type = func._type;
                    skillFunc._condition = func._condition;
                    skillFunc._value += (func._value - 10000);

                    skillDic.Add(skillFunc._type, skillFunc);
                }
            }
        }

        return skillInfoList;
    }

    void UpdateCharacterList()
    {
        // Reads the slot count again, because the town design row can differ between calls.
        DesignTown dt = TableManager.Instance.GetTown(Global.Instance._GameData._inventory.GetTownState(true)._townId);

        // Owned facility ids, used below to decide which conditional effect lines are shown in
        // grey.
        List<int> facilityIDList = new List<int>();

        List<Town> townFacilityList = Global.Instance.GetInventory().GetTownFacilityList();

        foreach (Town town in townFacilityList)
        {
            if (facilityIDList.Contains(town._facilityId))
                continue;

            facilityIDList.Add(town._facilityId);
        }

        // 캐릭터 배치 카드 갱신
        UIGrid charGrid = _formDeployTab.FindChild("CharacterSet").GetComponent<UIGrid>();

        // Clears the grid before rebuilding, so each call starts from an empty set of slot cards.
        Util.RemoveChild(charGrid.transform, true);

        GameObject charCard = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
        GameObject obj3 = null;
        Character selectChar = null;

        CharacterCard selectCard = null;

        int cnt = 0;

        foreach (BaseObject o in _selectList)
        {
            selectChar = o as Character;

            obj3 = NGUITools.AddChild(charGrid.gameObject, charCard);
            // The name is the card's index in _selectList, and UnSelectCard parses it back.
            obj3.name = cnt.ToString();

            selectCard = obj3.GetComponent<CharacterCard>();
            selectCard.setCard(selectChar, BaseCard.CardType.Character_Town_Selected, false, null);

            // Routes a tap on this filled card to UnSelectCard by method name.
            SceneDirector.BuildButtonMessage(obj3, this, "UnSelectCard");

            cnt++;
        }
        // Pads the grid with empty cards up to the slot count. These cards get no index name and
        // no button. With 2 selected and 4 slots, 2 empty cards are added. If more are selected
        // than there are slots, none are added.
        for (int i = cnt; i < dt._characterEquipment; i++)
        {
            obj3 = NGUITools.AddChild(charGrid.gameObject, charCard);

            selectCard = obj3.GetComponent<CharacterCard>();
            selectCard.setCard(null, BaseCard.CardType.Character_Town_Selected, false, null);
        }

        // Reposition lays out the freshly added children in grid order.
        charGrid.Reposition();


        // 캐릭터 배치 스킬 UI 갱신
        UILabel label = _formDeployTab.FindChild("EffectDesc").FindChild("CountLabel").GetComponent<UILabel>();

        // For example, two characters placed in a four-slot town show "2/4".
        label.text = string.Format("{0}/{1}", _selectList.Count, dt._characterEquipment);

        // The effect table is recomputed on every redraw from the current _selectList.
        Dictionary<int, Dictionary<int, DesignSkillFunction>> skillAllList = GetDeployEffect();

        List<string> skillInfolist = new List<string>();

        // 중첩되어 들어가는 스킬 합쳐짐.
        foreach (KeyValuePair<int, Dictionary<int, DesignSkillFunction>> skillDic in skillAllList)
        {
            foreach (KeyValuePair<int, DesignSkillFunction> skillInfo in skillDic.Value)
            {
                // The description text is looked up by function type and formatted with the summed
                // value.
                DesignCharacterFunction dcf = TableManager.Instance.GetDesignCharacterFunction(skillInfo.Value._type);

                DesignFacility dt2 = null;

                // A positive _condition names a facility, and that facility's name fills the
                // description's second placeholder.
                if (0 < skillInfo.Value._condition)
                    dt2 = TableManager.Instance.GetFacility(skillInfo.Value._condition);

                // For types 311 and 321, the value from getValue() is multiplied by 100 before
                // formatting.
                if (skillInfo.Value._type == 311)
                {
                    skillInfolist.Add(string.Format(TableManager.String(dcf._description), skillInfo.Value.getValue() * 100d));
                }
                else if (skillInfo.Value._type == 321)
                {
                    skillInfolist.Add(string.Format(TableManager.String(dcf._description), skillInfo.Value.getValue() * 100d));
                }
                else if (skillInfo.Value._type == 331)
                {
                    if (facilityIDList.Contains(skillInfo.Value._condition))
                        skillInfolist.Add(string.Format("{0}", string.Format(TableManager.String(dcf._description), skillInfo.Value.getValue() * 100d , dt2 == null? "designFacility Null" : TableManager.String(dt2._name))));
                    else
                        skillInfolist.Add(string.Format("[5A5A5A]{0}[-]", string.Format(TableManager.String(dcf._description), skillInfo.Value.getValue() * 100d, dt2 == null ? "designFacility Null" : TableManager.String(dt2._name))));
                }
                else if (skillInfo.Value._type == 341)
                {
                    if (facilityIDList.Contains(skillInfo.Value._condition))
                        skillInfolist.Add(string.Format("{0}", string.Format(TableManager.String(dcf._description), skillInfo.Value.getValue() * 100d , dt2 == null ? "designFacility Null" : TableManager.String(dt2._name))));
                    else
                        skillInfolist.Add(string.Format("[5A5A5A]{0}[-]", string.Format(TableManager.String(dcf._description), skillInfo.Value.getValue() * 100d , dt2 == null ? "designFacility Null" : TableManager.String(dt2._name))));
                }
                else
                {
                    // Any other type shows getValue() unscaled and uses only the first
                    // placeholder.
                    skillInfolist.Add(string.Format(TableManager.String(dcf._description), skillInfo.Value.getValue()));
                }
            }
        }

        UIScrollView scrollView = _formDeployTab.FindChild("EffectDesc").FindChild("ScrollView").GetComponent<UIScrollView>();
        // Cached here so that later list setups and tooltip depth calculations can use the effect
        // view's depth.
        _effectScrollView = scrollView;
        
        // Unity's object bool check is false when the component is missing or destroyed. In that
        // case the depth update is skipped.
        if (_characterToolTip)
        {
            int depth = 0;
            if (null != _characterList)
                depth = _characterList.getScrollView().panel.depth;

            if (null != _effectScrollView)
                depth = _effectScrollView.panel.depth;

            _characterToolTip._panelDepth = depth + 10;
        }

        label = scrollView.transform.FindChild("Effect").GetComponent<UILabel>();
        // The text is reset before rebuilding. Each effect line is then appended followed by a
        // newline, so the text ends with a trailing newline.
        label.text = string.Empty;

        foreach (string str in skillInfolist)
        {
            label.text += str;
            label.text += "\n";
        }

        // Moves the view back to its starting position to fit the replaced text.
        scrollView.ResetPosition();
    }

    /// <summary>
    /// Toggle callback handed to the character list, and also called by UnSelectCard. Selecting
    /// appends to the end, so a new character takes the next slot. Deselecting uses List.Remove,
    /// which drops the first matching entry and does nothing if the entry is absent. Either way the
    /// whole panel is redrawn.
    /// </summary>
    public void SelectCard(BaseObject data, bool isSelect)
    {
        if (isSelect)
            _selectList.Add(data);
        else
            _selectList.Remove(data);

        UpdateCharacterList();
    }

    void UnSelectCard(UIButton btn)
    {
        // Changes are refused during an expedition and a message is shown instead.
        if (Global.Instance._GameData._expeditionInfo._isExpedition)
        {
            InstanceMsg.Instance.AddMsg(60485, InstanceMsg.Position.Top, 1f);
            return;
        }
        
        // Taps are ignored while the list is playing a card animation.
        if (_characterList.IsCardAnimation())
            return;

        // The index comes from the card name set in UpdateCharacterList. An index past the end of
        // the selection is ignored.
        int idx = int.Parse(btn.gameObject.name);

        if (idx >= _selectList.Count)
            return;

        // The entry is captured before SelectCard removes it from the list. The list card is
        // unselected first, so both views agree after the redraw.
        BaseObject selectBase = _selectList[idx];
        _characterList.UnSelect(_selectList[idx]._idx);
        SelectCard(selectBase, false);
    }

    /// <summary>
    /// Repeats InitPopup's list setup and redraw without adding a tooltip component. It depends on
    /// InitPopup having already set _formDeployTab and _characterToolTip.
    /// </summary>
    public void UpdateDeploy()
    {
        if (!Global.Instance._GameData._expeditionInfo._isExpedition)
        {
            DesignTown dt = TableManager.Instance.GetTown(Global.Instance._GameData._inventory.GetTownState(true)._townId);

            if (null == _characterList)
            {
                GameObject charList = NGUITools.AddChild(_formDeployTab.FindChild("Prefab_CharacterListBot").gameObject,
                    ResManager.GetObject("Prefab/Object/", "Prefab_ObjectListBottom"));

                UIPanel panel = charList.transform.FindChild("ScrollView").GetComponent<UIPanel>();
                panel.depth = transform.GetComponent<UIPanel>().depth + 1;

                _characterList = charList.GetComponent<ObjectListBottom>();
                _characterList._toolTipScript = _characterToolTip;
                _characterList.init(BaseCard.CardType.Character_Town_SelectItem, dt._characterEquipment, SelectCard, Inventory.CharacterListSort.Deploy, true, 0, 0, 0, 0);

                // Here the two panel depths are added together. A list at 5 and an effect view at
                // 3 give 8, so the tooltip gets 18.
                int depth = 0;
                if (null != _characterList)
                {
                    depth += _characterList.getScrollView().panel.depth;
                }

                if (null != _effectScrollView)
                    depth += _effectScrollView.panel.depth;

                _characterToolTip._panelDepth = depth + 10;

                _characterList.ChangeDepth(depth);

                _selectList.Clear();
                List<long> mySelectList = new List<long>();

                if (0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot1)
                    mySelectList.Add(Global.Instance._GameData._inventory.GetTownState(true)._charSlot1);
                if (0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot2)
                    mySelectList.Add(Global.Instance._GameData._inventory.GetTownState(true)._charSlot2);
                if (0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot3)
                    mySelectList.Add(Global.Instance._GameData._inventory.GetTownState(true)._charSlot3);
                if (0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot4)
                    mySelectList.Add(Global.Instance._GameData._inventory.GetTownState(true)._charSlot4);
                if (0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot5)
                    mySelectList.Add(Global.Instance._GameData._inventory.GetTownState(true)._charSlot5);
                if (0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot6)
                    mySelectList.Add(Global.Instance._GameData._inventory.GetTownState(true)._charSlot6);
                if (0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot7)
                    mySelectList.Add(Global.Instance._GameData._inventory.GetTownState(true)._charSlot7);
                if (0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot8)
                    mySelectList.Add(Global.Instance._GameData._inventory.GetTownState(true)._charSlot8);
                if (0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot9)
                    mySelectList.Add(Global.Instance._GameData._inventory.GetTownState(true)._charSlot9);
                if (0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot10)
                    mySelectList.Add(Global.Instance._GameData._inventory.GetTownState(true)._charSlot10);


                foreach (long charUid in mySelectList)
                {
                    if (0 == charUid)
                        continue;

                    _selectList.Add(Global.Instance.GetInventory().GetCharacterData(charUid));

                    _characterList.Select(charUid);
                }
            }
            else
            {
                _characterList.init(BaseCard.CardType.Character_Town_SelectItem, dt._characterEquipment, SelectCard, Inventory.CharacterListSort.Deploy, true, 0, 0, 0, 0);

                // 배치 칸이 줄어들면 뒤쪽에 등록된 캐릭터 삭제
                if (dt._characterEquipment < _selectList.Count)
                {
                    // Trims from the end toward the start so removals do not shift the remaining
                    // indexes. Each entry is unselected in the list before it is removed.
                    for (int i = _selectList.Count - 1; i >= dt._characterEquipment; i--)
                    {
                        _characterList.UnSelect(_selectList[i]._idx);
                        _selectList.Remove(_selectList[i]);
                    }
                }
            }
        }

        UpdateCharacterList();
    }

    /// <summary>
    /// Only the "No" and "Close" buttons are handled. Any other button name is ignored.
    /// </summary>
    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
        {
            //Packet Send
            if (!Global.Instance._GameData._expeditionInfo._isExpedition)
            {
                TownState townState = Global.Instance._GameData._inventory._townState;
                // Snapshot of the selection as ten slots in order. Positions past
                // _selectList.Count stay 0, and entries beyond the tenth are not included. For
                // example, a selection of two uids A and B gives A, B followed by eight zeros.
                long[] manual = new long[10];

                for (int i = 0; i < manual.Length; i++)
                {

                    manual[i] = 0;
                    if (i >= _selectList.Count)
                        continue;

                    manual[i] = _selectList[i]._idx;
                }

                //       지금 배치 Slot       // 조작 후 Slot
                if ( manual[0] != townState._charSlot1 ||
                    manual[1] != townState._charSlot2 ||
                    manual[2] != townState._charSlot3 ||
                    manual[3] != townState._charSlot4 ||
                    manual[4] != townState._charSlot5 ||
                    manual[5] != townState._charSlot6 ||
                    manual[6] != townState._charSlot7 ||
                    manual[7] != townState._charSlot8 ||
                    manual[8] != townState._charSlot9 ||
                    manual[9] != townState._charSlot10 
                    )
                {
                    // The request is built only when at least one slot differs from the stored
                    // state, so closing without changes sends nothing. It carries the town id and
                    // the nonzero uids in slot order.
                    WWWDeployTown code = WebConnector.Instance.Add<WWWDeployTown>();
                    code._inputParam._townId = townState._townId;

                    if (manual[0] > 0)
                        code._inputParam._charList.Add(manual[0]);

                    if (manual[1] > 0)
                        code._inputParam._charList.Add(manual[1]);

                    if (manual[2] > 0)
                        code._inputParam._charList.Add(manual[2]);

                    if (manual[3] > 0)
                        code._inputParam._charList.Add(manual[3]);

                    if (manual[4] > 0)
                        code._inputParam._charList.Add(manual[4]);

                    if (manual[5] > 0)
                        code._inputParam._charList.Add(manual[5]);

                    if (manual[6] > 0)
                        code._inputParam._charList.Add(manual[6]);

                    if (manual[7] > 0)
                        code._inputParam._charList.Add(manual[7]);

                    if (manual[8] > 0)
                        code._inputParam._charList.Add(manual[8]);

                    if (manual[9] > 0)
                        code._inputParam._charList.Add(manual[9]);
                  
                    // Req is called and execution continues straight to closing the popup.
                    code.Req();
                }
            }

            // The popup closes in every case, including during an expedition when nothing is
            // compared or sent.
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
    }
}
