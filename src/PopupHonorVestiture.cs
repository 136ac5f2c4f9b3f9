/*
 * Shows one character's honor vestitures: a character card with stats, equipment and skills, next
 * to a scroll list with one CmopHonorVestiture row per world. InitPopup is called once after the
 * popup is created. It builds five equipment cards, five skill cards and the world rows, then
 * calls UpdateInfo. UpdateInfo reloads the character from the inventory by _characterIdx, redraws
 * the card, and pushes each world's current vestiture level into its row. A row's Select calls
 * back into SelectHonorVestiture, which hides the spine and opens the promotion popup. Close shows
 * the character info popup's spine again before this popup closes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PopupHonorVestiture : PopupBase
{
    /// <summary>
    /// Inventory index of the shown character; InitPopup sets it and every UpdateInfo call reads it
    /// again.
    /// </summary>
    public long _characterIdx;

    /// <summary>
    /// Refreshed by UpdateInfo; the stat, equipment and skill sections all read from it.
    /// </summary>
    private Character _character;
    private DesignCharacter _designCharacter;

    private ObjectSpine _InfoCard;
    private UIScrollView _scrollView;
    private UIGrid _grid;
    private List<ItemCard> _equipList = new List<ItemCard>();
    private List<SkillCard> _skillList = new List<SkillCard>();
    /// <summary>
    /// Holds one row per world that has a table entry, plus the home town under the default key.
    /// InitHonorVestitureList fills it and UpdateInfo walks it.
    /// </summary>
    private Dictionary<DesignOtherWorld.WorldID, CmopHonorVestiture> _compHonorVestitureList = new Dictionary<DesignOtherWorld.WorldID, CmopHonorVestiture>();

    //------------------------------------------------------

    public void InitPopup(long idx)
    {
        _characterIdx = idx;
        _scrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();
        _grid = _scrollView.transform.Find("Grid").GetComponent<UIGrid>();

        // The spine card starts hidden and becomes visible only once UpdateCharacterInfo has
        // initialised it.
        GameObject _goInfoCard = NGUITools.AddChild(transform.Find("Info").Find("PositionCharacterCard").gameObject, ResManager.GetObject("SpineData/", "Prefab_ObjectSpine"));
        _goInfoCard.name = "CharacterSpine";
        _goInfoCard.SetActive(false);
        _InfoCard = _goInfoCard.GetComponent<ObjectSpine>();

        UIGrid itemGrid = transform.Find("Info").Find("Item").Find("Grid").GetComponent<UIGrid>();
        UIGrid skillGrid = transform.Find("Info").Find("Skill").Find("Grid").GetComponent<UIGrid>();

        // Five cards is the fixed capacity, so setEquipSlot shows at most five equipment slots
        // whatever getMaxItemSlot returns.
        for (int i = 0; i < 5; i++)
        {
            GameObject go = NGUITools.AddChild(itemGrid.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard"));
            go.name = string.Format("itemCard{0}", i + 1);
            ItemCard comItem = go.GetComponent<ItemCard>();
            _equipList.Add(comItem);
        }

        // These five skill cards map to skill slots 1 to 5 in setSkillSlot.
        for (int i = 0; i < 5; i++)
        {
            GameObject go = NGUITools.AddChild(skillGrid.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard"));
            go.name = string.Format("skillCard{0}", i + 1);
            SkillCard comItem = go.GetComponent<SkillCard>();
            _skillList.Add(comItem);
        }

        // The rows must exist before UpdateInfo, which fills every row registered in the
        // dictionary.
        InitHonorVestitureList();

        UpdateInfo();
    }

    //------------------------------------------------------

    void InitHonorVestitureList()
    {
        GameObject honorVestiture = ResManager.GetObject("Prefab/Object/", "Prefab_HonorVestitureSet");

        Util.RemoveChild(_grid.transform);

        CmopHonorVestiture com = null;

        // The loop bound is inclusive: index 0 is the default world ID used for the home town, and
        // 1 through the table count are tried as world IDs. Any non-default ID without a table row
        // is skipped, so gaps in the enum produce no row.
        for (int i = 0; i <= TableManager.Instance.getOtherWorldCount(); ++i)
        {
            DesignOtherWorld.WorldID worldID = (DesignOtherWorld.WorldID)i;

            if (worldID != default(DesignOtherWorld.WorldID) && TableManager.Instance.getOtherWorld((int)worldID) == null)
            {
                continue;
            }

            GameObject go = NGUITools.AddChild(_grid.gameObject, honorVestiture);
            go.name = worldID.ToString();
            // Adding the component to an active object runs its Awake, which finds the row's child
            // widgets by name, so the prefab must carry those children.
            com = go.AddComponent<CmopHonorVestiture>();

            // Dictionary.Add throws on a key that is already present, and the dictionary is not
            // cleared before the loop, so this method runs once per popup.
            _compHonorVestitureList.Add(worldID, com);
        }

        // Lays out the new rows and scrolls the list back to its start.
        _grid.Reposition();
        _scrollView.ResetPosition();
    }

    //------------------------------------------------------

    public void UpdateInfo()
    {
        // Reads the character again on each call, so calling UpdateInfo again reflects current
        // inventory data.
        _character = Global.Instance.GetInventory().GetCharacterDataOnlyOwner(_characterIdx);
        _designCharacter = _character.getDesignData();

        UpdateCharacterInfo();

        foreach (KeyValuePair<DesignOtherWorld.WorldID, CmopHonorVestiture> pair in _compHonorVestitureList)
        {
            // Each row gets its world key, the character design's vestiture type, the character's
            // level for that world, and the character index used to filter material cards.
            pair.Value.SetData(pair.Key, _designCharacter._honorVestitureType, _character.GetHonorVestitureLevel(pair.Key), _characterIdx, _designCharacter._index);
        }
    }

    //------------------------------------------------------

    void UpdateCharacterInfo()
    {
        Transform topLabel_grp = transform.Find("Info").Find("TopLabel").transform;
        Transform stat_grp = transform.Find("Info").Find("Stat").transform;

        UILabel name_lb = topLabel_grp.Find("Name").GetComponent<UILabel>();
        UILabel grade_lb = topLabel_grp.Find("Grade").GetComponent<UILabel>();
        UILabel class_lb = topLabel_grp.Find("Job").GetComponent<UILabel>();
        UILabel enchant_lb = topLabel_grp.Find("Enchant2Label").GetComponent<UILabel>();
        UISprite back_sp = transform.FindChild("Info").FindChild("CharacterBack").GetComponent<UISprite>();
        UISprite fameTag_sp = transform.FindChild("Info").FindChild("FameTag").GetComponent<UISprite>();

        // Pulls design rows for the name, job, grade and job grade; the job grade row supplies the
        // background and frame art below.
        DesignCharacter design = TableManager.Instance.GetDesignCharacter(_character._designId);
        DesignCharacterJob classDesign = TableManager.Instance.GetDesignCharacterJob(design._job);
        DesignCharacterGrade gradeDesign = TableManager.Instance.GetDesignCharacterGrade(_character._grade);
        DesignCharacterJobGrade jobGradeDesign = TableManager.Instance.GetDesignCharacterJobGrade(classDesign._jobGrade, _character._grade);
        DesignCharacterRecruit recruitDesign = TableManager.Instance.GetCharacterRecruit(_character._designId, (byte)_character._grade);

        // Example: a level 35 character shows as "LV.35. " followed by the localised name.
        name_lb.text = string.Format("LV.{0}. {1}", _character._level, TableManager.String(design._name));
        grade_lb.text = TableManager.String(gradeDesign._name);
        class_lb.text = TableManager.String(classDesign._name);
        enchant_lb.text = string.Format(TableManager.String(52695), _character._enchantLevel);

        UILabel name = null;
        UILabel stat = null;
        UILabel plusStat = null;

        name = stat_grp.FindChild("StatName1").GetComponent<UILabel>();
        name.gameObject.SetActive(true);
        stat = name.transform.FindChild("Stat1").GetComponent<UILabel>();
        plusStat = name.transform.FindChild("PlusStat1").GetComponent<UILabel>();
        // The job type picks which three stats are shown: going by the getters used, type 1 shows
        // HP, attack and defense, type 2 mobility, luck and search, and type 3 produce, excavate
        // and transport. Any other type leaves the rows active with their previous text.
        if (classDesign._type == 1)
        {
            name.text = TableManager.String(25004);
            stat.text = string.Format("{0:N0}", _character.getHpBase());
            // The bonus is total minus base. For example, HP 1200 on a base of 1000 shows 1,000
            // and "+ 200", while a bonus of zero or less hides the plus label. N0 groups thousands
            // by the current culture.
            int add = _character.getHp() - _character.getHpBase();
            if (0 < add)
            {
                plusStat.text = string.Format("+ {0:N0}", add);
                plusStat.gameObject.SetActive(true);
            }
            else plusStat.gameObject.SetActive(false);
        }
        else if (classDesign._type == 2)
        {
            name.text = TableManager.String(25008);
            stat.text = string.Format("{0:N0}", _character.getMobilityBase());
            int add = _character.getMobility() - _character.getMobilityBase();
            if (0 < add)
            {
                plusStat.text = string.Format("+ {0:N0}", add);
                plusStat.gameObject.SetActive(true);
            }
            else plusStat.gameObject.SetActive(false);
        }
        else if (classDesign._type == 3)
        {
            name.text = TableManager.String(25011);
            stat.text = string.Format("{0:N0}", _character.getProduceBase());
            int add = _character.getProduce() - _character.getProduceBase();
            if (0 < add)
            {
                plusStat.text = string.Format("+ {0:N0}", add);
                plusStat.gameObject.SetActive(true);
            }
            else plusStat.gameObject.SetActive(false);
        }

        name = stat_grp.FindChild("StatName2").GetComponent<UILabel>();
        name.gameObject.SetActive(true);
        stat = name.transform.FindChild("Stat2").GetComponent<UILabel>();
        plusStat = name.transform.FindChild("PlusStat2").GetComponent<UILabel>();
        if (classDesign._type == 1)
        {
            // Attack type 1 gets one label string, and any other value gets another, for the same
            // attack stat.
            if (design._attackType == 1)
            {
                name.text = TableManager.String(25005);
            }
            else
            {
                name.text = TableManager.String(25006);
            }
            stat.text = string.Format("{0:N0}", _character.getAttackBase());
            int add = _character.getAttack() - _character.getAttackBase();
            if (0 < add)
            {
                plusStat.text = string.Format("+ {0:N0}", add);
                plusStat.gameObject.SetActive(true);
            }
            else plusStat.gameObject.SetActive(false);
        }
        else if (classDesign._type == 2)
        {
            name.text = TableManager.String(25009);
            stat.text = string.Format("{0:N0}", _character.getLuckyBase());
            int add = _character.getLucky() - _character.getLuckyBase();
            if (0 < add)
            {
                plusStat.text = string.Format("+ {0:N0}", add);
                plusStat.gameObject.SetActive(true);
            }
            else plusStat.gameObject.SetActive(false);
        }
        else if (classDesign._type == 3)
        {
            name.text = TableManager.String(25012);
            stat.text = string.Format("{0:N0}", _character.getExcavateBase());
            int add = _character.getExcavate() - _character.getExcavateBase();
            if (0 < add)
            {
                plusStat.text = string.Format("+ {0:N0}", add);
                plusStat.gameObject.SetActive(true);
            }
            else plusStat.gameObject.SetActive(false);
        }

        name = stat_grp.FindChild("StatName3").GetComponent<UILabel>();
        name.gameObject.SetActive(true);
        stat = name.transform.FindChild("Stat3").GetComponent<UILabel>();
        plusStat = name.transform.FindChild("PlusStat3").GetComponent<UILabel>();
        if (classDesign._type == 1)
        {
            name.text = TableManager.String(25007);
            stat.text = string.Format("{0:N0}", _character.getDefenseBase());
            int add = _character.getDefense() - _character.getDefenseBase();
            if (0 < add)
            {
                plusStat.text = string.Format("+ {0:N0}", add);
                plusStat.gameObject.SetActive(true);
            }
            else plusStat.gameObject.SetActive(false);
        }
        else if (classDesign._type == 2)
        {
            name.text = TableManager.String(25010);
            stat.text = string.Format("{0:N0}", _character.getSearchBase());
            int add = _character.getSearch() - _character.getSearchBase();
            if (0 < add)
            {
                plusStat.text = string.Format("+ {0:N0}", add);
                plusStat.gameObject.SetActive(true);
            }
            else plusStat.gameObject.SetActive(false);
        }
        else if (classDesign._type == 3)
        {
            name.text = TableManager.String(25013);
            stat.text = string.Format("{0:N0}", _character.getTransportBase());
            int add = _character.getTransport() - _character.getTransportBase();
            if (0 < add)
            {
                plusStat.text = string.Format("+ {0:N0}", add);
                plusStat.gameObject.SetActive(true);
            }
            else plusStat.gameObject.SetActive(false);
        }

        // The background and frame sprites come from the job grade row's folder, atlas and sprite
        // names.
        back_sp.gameObject.SetActive(true);
        back_sp.atlas = ResManager.GetAtlas(jobGradeDesign._jobGradeBackgroundFolder, jobGradeDesign._jobGradeBackgroundAtlas);
        back_sp.spriteName = jobGradeDesign._jobGradeBackground;
        fameTag_sp.gameObject.SetActive(true);
        fameTag_sp.atlas = ResManager.GetAtlas(jobGradeDesign._jobGradeFrameFolder, jobGradeDesign._jobGradeFrameAtlas);
        fameTag_sp.spriteName = jobGradeDesign._jobGradeFrame;

        _InfoCard.gameObject.SetActive(true);
        // The spine starts on its victory animation with the background sprite passed in, and its
        // render queue value is set after Init.
        _InfoCard.Init(design._spineFolder, design._spineData, ObjectSpine.Animation.victory, back_sp);
        _InfoCard.SetRenderQValue(6);

        // Equipment and skill slots are drawn last, from the same _character.
        setEquipSlot();
        setSkillSlot();
    }

    private void setSkillSlot()
    {
        // Without a character, every skill card is simply shown and left with whatever it last
        // displayed.
        if (_character == null)
        {
            foreach (SkillCard comCard in _skillList)
            {
                comCard.gameObject.SetActive(true);
            }
        }
        else
        {
            // 스킬 슬롯 
            int iIdx = 1;
            // Skill slots are 1-based here, so card n shows getDesignSkill(n). Example: with a
            // maximum of 3 slots, skills found in slots 4 and 5 are drawn but marked prohibited.
            foreach (SkillCard comCard in _skillList)
            {
                comCard.gameObject.SetActive(true);

                DesignSkill designSkill = null;
                designSkill = _character.getDesignSkill(iIdx, false);

                if (designSkill != null)
                {
                    comCard.setCard(designSkill, BaseCard.CardType.Skill_Normal);

                    int maxSkillSlot = _character.getMaxSkillSlot();
                    if (iIdx > maxSkillSlot)
                        comCard.setProhibition(true);
                }
                else
                {
                    // An empty slot is set with a null skill.
                    comCard.setCard(null, BaseCard.CardType.Skill_Normal);
                }
                iIdx++;
            }
        }
    }

    // 장비 슬롯 셋팅
    private void setEquipSlot()
    {
        // Without a character, every equipment card is cleared to empty.
        if (_character == null)
        {
            foreach (ItemCard comCard in _equipList)
            {
                comCard.setCard(null, BaseCard.CardType.Item_Character_Inventory);
            }
        }
        else
        {
            // 장비 슬롯 셋팅
            int MaxItemSlot = _character.getMaxItemSlot();
            // Item slots are 0-based against the count: with MaxItemSlot 3, cards 0 to 2 show
            // _itemSlot1 to _itemSlot3 and cards 3 and 4 are hidden.
            int iIdx = 0;
            foreach (ItemCard comCard in _equipList)
            {
                if (iIdx < MaxItemSlot)
                {
                    comCard.gameObject.SetActive(true);

                    if (iIdx == 0)
                        comCard.setCard(_character._itemSlot1, BaseCard.CardType.Item_Character_Inventory);
                    else if (iIdx == 1)
                        comCard.setCard(_character._itemSlot2, BaseCard.CardType.Item_Character_Inventory);
                    else if (iIdx == 2)
                        comCard.setCard(_character._itemSlot3, BaseCard.CardType.Item_Character_Inventory);
                    else if (iIdx == 3)
                        comCard.setCard(_character._itemSlot4, BaseCard.CardType.Item_Character_Inventory);
                    else if (iIdx == 4)
                        comCard.setCard(_character._itemSlot5, BaseCard.CardType.Item_Character_Inventory);
                }
                else
                {
                    comCard.gameObject.SetActive(false);
                }
                iIdx++;
            }
        }
    }

    /// <summary>
    /// SelectHonorVestiture uses this to hide the spine before the promotion popup opens.
    /// </summary>
    public void ShowSpine(bool isShow)
    {
        _InfoCard.gameObject.SetActive(isShow);
    }

    public void SelectHonorVestiture(DesignOtherWorld.WorldID worldID)
    {
        ShowSpine(false);
        // The promotion popup is shown first, then initialised with the character index and the
        // chosen world.
        PopupHonorVestiturePromotion popup = PopupManager.Instance.Show<PopupHonorVestiturePromotion>(PopupManager.PopupType.HonorVestiturePromotion, Define.PopupAnimation.Open, true);
        popup.InitPopup(_character._idx, worldID);
    }

    //------------------------------------------------------

    public override void Message(UIButton btn)
    {
        // Only the button named Close is handled; other button names have no effect.
        if (btn.gameObject.name.Equals("Close"))
        {
            // The character info popup may not be open, so its spine is restored only when its
            // script is found.
            PopupCharacterInfo popupScript = PopupManager.Instance.GetPopupScript<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo);
            if (popupScript != null)
            {
                popupScript.ShowSpine(true);
            }

            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
    }
}
