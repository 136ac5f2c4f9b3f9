/*
 * Lets the player pick one of their own characters that meets an honor vestiture requirement, and
 * passes that pick back to the promotion popup. InitPopup builds the character list, a hidden
 * spine holder, five item cards, five skill cards and the requirement label. It then either
 * selects the first list entry after a short delay or shows the empty panel. Each pick comes
 * through SelectCharacter into _select, and UpdateCharacterInfo redraws the name, three
 * job-dependent stats, the art, the spine, the equipment and the skills from it. OK hands _select
 * to an open PopupHonorVestiturePromotion and closes this popup.
 */
using BackEnd;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupHonorVestitureStuffCharacter : PopupBase
{
    /// <summary>
    /// Requirement row given to InitPopup; its need-card type and value decide which requirement
    /// text is written.
    /// </summary>
    private DesignHonorVestiture _designHonorVestiture;

    /// <summary>
    /// Inventory character looked up from the index given to InitPopup; its design data is the
    /// requirement when the requirement value is 0.
    /// </summary>
    private Character _baseCharacter;
    /// <summary>
    /// Character picked in the list; null until the list callback fires, and passed to the
    /// promotion popup on OK.
    /// </summary>
    private Character _select;

    /// <summary>
    /// Spine display created inactive under PositionCharacterCard and activated by
    /// UpdateCharacterInfo.
    /// </summary>
    ObjectSpine _InfoCard;

    private CharacterList _listScript;

    /// <summary>
    /// Five item cards created once in InitPopup; the card at index i shows item slot i+1.
    /// </summary>
    private List<ItemCard> _equipList = new List<ItemCard>();
    /// <summary>
    /// Five skill cards created once in InitPopup; the card at index i shows skill slot i+1.
    /// </summary>
    private List<SkillCard> _skillList = new List<SkillCard>();

    //=============================================================================
    // 아이템 장착 리스트
    //=============================================================================
    public void InitPopup(long baseCharacterIdx, DesignHonorVestiture designHonorVestiture)
    {
        // 베이스 캐릭터
        _baseCharacter = Global.Instance.GetInventory().GetCharacterData(baseCharacterIdx);

        // 캐릭터 칭호 정보
        _designHonorVestiture = designHonorVestiture;

        // 캐릭터 리스트
        GameObject prefabListObject = NGUITools.AddChild(transform.Find("PositionList").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectList"));
        prefabListObject.name = "CharacterList";
        _listScript = prefabListObject.AddComponent<CharacterList>();
        // The list is filtered by the base character and the requirement, uses select-item cards,
        // and calls SelectCharacter whenever an entry is picked.
        _listScript.initHonorVestitureList(baseCharacterIdx, _designHonorVestiture, BaseCard.CardType.Character_Inventory_SelectItem, 5, 1, SelectCharacter, true);
        UIPanel parantPanel = gameObject.GetComponent<UIPanel>();
        // Adds this popup's panel depth to the list's own scroll panel depth so the list draws
        // above the popup; for example, a popup depth of 50 and a list depth of 2 give 52.
        _listScript.getScrollView().panel.depth = parantPanel.depth + _listScript.getScrollView().panel.depth;
        _listScript.transform.FindChild("TopButton").gameObject.SetActive(false);

        // Card 기본위치에 캐릭터 스파인 출력
        GameObject SpineObject = NGUITools.AddChild(transform.Find("Info").Find("PositionCharacterCard").gameObject, ResManager.GetObject("SpineData/", "Prefab_ObjectSpine"));
        SpineObject.name = "CharacterSpine";
        // Stays inactive until a character is selected, so no empty spine is visible before then.
        SpineObject.SetActive(false);
        _InfoCard = SpineObject.GetComponent<ObjectSpine>();

        UIGrid itemGrid = transform.Find("Info").Find("Item").Find("Grid").GetComponent<UIGrid>();
        UIGrid skillGrid = transform.Find("Info").Find("Skill").Find("Grid").GetComponent<UIGrid>();

        // The card count is fixed at five; setEquipSlot later hides the cards beyond the selected
        // character's slot limit.
        for (int i = 0; i < 5; i++)
        {
            GameObject prefabItemCardObject = NGUITools.AddChild(itemGrid.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard"));
            prefabItemCardObject.name = string.Format("itemCard{0}", i + 1);
            ItemCard itemCard = prefabItemCardObject.GetComponent<ItemCard>();
            _equipList.Add(itemCard);
        }

        for (int i = 0; i < 5; i++)
        {
            GameObject prefabSkillCardObject = NGUITools.AddChild(skillGrid.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard"));
            prefabSkillCardObject.name = string.Format("skillCard{0}", i + 1);
            SkillCard skillCard = prefabSkillCardObject.GetComponent<SkillCard>();
            _skillList.Add(skillCard);
        }

        UILabel needStringLeft = transform.Find("LeftInfo").Find("StaticLabel").GetComponent<UILabel>();
        // Only these three requirement types write the label; any other type leaves the prefab's
        // text as it is.
        if (_designHonorVestiture._needCardType == DesignHonorVestiture.eNeedCardType.CharacterId)
        {
            DesignCharacter needCharacter = null;
            // A value of 0 stands for the base character's own design, so the name comes from
            // _baseCharacter instead of a table lookup.
            if (_designHonorVestiture._needCardValue == 0)
            {
                needCharacter = _baseCharacter.getDesignData();
            }
            else
            {
                needCharacter = TableManager.Instance.GetDesignCharacter(_designHonorVestiture._needCardValue);
            }

            // Fills a localized format string with the required character's localized name; the
            // grade and job-grade branches below do the same with their own format strings.
            needStringLeft.text = string.Format(TableManager.String(106663), TableManager.String(needCharacter._name));
        }
        else if (_designHonorVestiture._needCardType == DesignHonorVestiture.eNeedCardType.CharacterGrade)
        {
            DesignCharacterGrade needCharacter = TableManager.Instance.GetDesignCharacterGrade(_designHonorVestiture._needCardValue);
            needStringLeft.text = string.Format(TableManager.String(106664), TableManager.String(needCharacter._name));
        }
        else if (_designHonorVestiture._needCardType == DesignHonorVestiture.eNeedCardType.CharacterJobGrade)
        {
            DesignCharacterJobGrade needCharacter = TableManager.Instance.GetDesignCharacterJobGrade(_designHonorVestiture._needCardValue);
            needStringLeft.text = string.Format(TableManager.String(106665), TableManager.String(needCharacter._name));
        }

        if (_listScript.GetViewListCount() > 0)
        {
            transform.Find("Info").gameObject.SetActive(true);
            transform.Find("NoCharacter").gameObject.SetActive(false);
            _listScript.gameObject.SetActive(true);

            // Invoke calls the method by its name string 0.2 seconds later, so renaming
            // FirstCardSelect breaks this call without a compile error; the pick then reaches
            // SelectCharacter through the list callback.
            this.Invoke("FirstCardSelect", 0.2f);
        }
        else
        {
            // With no qualifying characters, the empty panel replaces both the info panel and the
            // list.
            transform.Find("Info").gameObject.SetActive(false);
            transform.Find("NoCharacter").gameObject.SetActive(true);
            _listScript.gameObject.SetActive(false);
        }
    }

    void FirstCardSelect()
    {
        // Forwards to the list, which selects its first card and reports it through the
        // SelectCharacter callback.
        _listScript.FirstCardSelect();
    }

    public void SelectCharacter(UIButton btn, BaseObject data)
    {
        // The `as` cast yields null for data that is not a Character, and UpdateCharacterInfo then
        // returns without redrawing anything.
        _select = data as Character;
        UpdateCharacterInfo();
    }

    public void UpdateCharacterInfo()
    {
        if (_select == null)
            return;

        Transform topLabel = transform.Find("Info").Find("TopLabel").transform;
        Transform subInfo = transform.Find("Info").Find("Stat").transform;
        
        UILabel charaInfoLabel = topLabel.Find("Name").GetComponent<UILabel>();
        UILabel charaJobLabel = topLabel.Find("Job").GetComponent<UILabel>();

        UISprite characterBack = transform.FindChild("Info").FindChild("CharacterBack").GetComponent<UISprite>();
        UISprite fameTag = transform.FindChild("Info").FindChild("FameTag").GetComponent<UISprite>();

        DesignCharacter designChara = TableManager.Instance.GetDesignCharacter(_select._designId);
        DesignCharacterJob designJob = TableManager.Instance.GetDesignCharacterJob(designChara._job);
        DesignCharacterGrade designGrade = TableManager.Instance.GetDesignCharacterGrade(_select._grade);
        // The job-grade row is keyed by the job's grade group and the character's own grade; it
        // supplies the background and frame art used further down.
        DesignCharacterJobGrade designJobGrade = TableManager.Instance.GetDesignCharacterJobGrade(designJob._jobGrade, _select._grade);
        DesignCharacterRecruit designRecruit = TableManager.Instance.GetCharacterRecruit(_select._designId, (byte)_select._grade);

        // TopLabel // Name, job
        charaInfoLabel.text = string.Format("LV.{0}. {1}", _select._level, TableManager.String(designChara._name));
        charaJobLabel.text = TableManager.String(designJob._name);

        // Stat
        UILabel statName;
        UILabel statNametext;
        UILabel plusStatNameText;

        statName = subInfo.FindChild("StatName1").GetComponent<UILabel>();
        statName.gameObject.SetActive(true);
        statNametext = statName.transform.FindChild("Stat1").GetComponent<UILabel>();
        plusStatNameText = statName.transform.FindChild("PlusStat1").GetComponent<UILabel>();

        // The job type picks the stat set for all three rows: 1 shows HP, attack and defense; 2
        // shows mobility, luck and search; 3 shows produce, excavate and transport. Any other type
        // leaves the row labels unchanged.
        if (designJob._type == 1)
        {
            statName.text = TableManager.String(25004);
            statNametext.text = string.Format("{0:N0}", _select.getHpBase());

            // The bonus is the total minus the base value; for example, an HP of 1200 on a base of
            // 1000 shows "+ 200", while 0 or a negative result hides the plus label.
            int plusValue = _select.getHp() - _select.getHpBase();
            if (0 < plusValue)
            {
                plusStatNameText.text = string.Format("+ {0:N0}", plusValue);
                plusStatNameText.gameObject.SetActive(true);
            }
            else
            {
                plusStatNameText.gameObject.SetActive(false);
            }
        }
        else if (designJob._type == 2)
        {
            statName.text = TableManager.String(25008);
            statNametext.text = string.Format("{0:N0}", _select.getMobilityBase());

            int plusValue = _select.getMobility() - _select.getMobilityBase();
            if (0 < plusValue)
            {
                plusStatNameText.text = string.Format("+ {0:N0}", plusValue);
                plusStatNameText.gameObject.SetActive(true);
            }
            else
            {
                plusStatNameText.gameObject.SetActive(false);
            }
        }
        else if (designJob._type == 3)
        {
            statName.text = TableManager.String(25011);
            statNametext.text = string.Format("{0:N0}", _select.getProduceBase());

            int plusValue = _select.getProduce() - _select.getProduceBase();
            if (0 < plusValue)
            {
                plusStatNameText.text = string.Format("+ {0:N0}", plusValue);
                plusStatNameText.gameObject.SetActive(true);
            }
            else
            {
                plusStatNameText.gameObject.SetActive(false);
            }
        }

        statName = subInfo.FindChild("StatName2").GetComponent<UILabel>();
        statName.gameObject.SetActive(true);
        statNametext = statName.transform.FindChild("Stat2").GetComponent<UILabel>();
        plusStatNameText = statName.transform.FindChild("PlusStat2").GetComponent<UILabel>();

        if (designJob._type == 1)
        {
            // An attack type of 1 selects one attack label, and any other value selects the other.
            if (designChara._attackType == 1)
            {
                statName.text = TableManager.String(25005);
            }
            else
            {
                statName.text = TableManager.String(25006);
            }

            statNametext.text = string.Format("{0:N0}", _select.getAttackBase());

            int plusValue = _select.getAttack() - _select.getAttackBase();
            if (0 < plusValue)
            {
                plusStatNameText.text = string.Format("+ {0:N0}", plusValue);
                plusStatNameText.gameObject.SetActive(true);
            }
            else
            {
                plusStatNameText.gameObject.SetActive(false);
            }
        }
        else if (designJob._type == 2)
        {
            statName.text = TableManager.String(25009);
            statNametext.text = string.Format("{0:N0}", _select.getLuckyBase());

            int plusValue = _select.getLucky() - _select.getLuckyBase();
            if (0 < plusValue)
            {
                plusStatNameText.text = string.Format("+ {0:N0}", plusValue);
                plusStatNameText.gameObject.SetActive(true);
            }
            else
            {
                plusStatNameText.gameObject.SetActive(false);
            }
        }
        else if (designJob._type == 3)
        {
            statName.text = TableManager.String(25012);
            statNametext.text = string.Format("{0:N0}", _select.getExcavateBase());

            int plusValue = _select.getExcavate() - _select.getExcavateBase();
            if (0 < plusValue)
            {
                plusStatNameText.text = string.Format("+ {0:N0}", plusValue);
                plusStatNameText.gameObject.SetActive(true);
            }
            else
            {
                plusStatNameText.gameObject.SetActive(false);
            }
        }

        statName = subInfo.FindChild("StatName3").GetComponent<UILabel>();
        statName.gameObject.SetActive(true);
        statNametext = statName.transform.FindChild("Stat3").GetComponent<UILabel>();
        plusStatNameText = statName.transform.FindChild("PlusStat3").GetComponent<UILabel>();

        if (designJob._type == 1)
        {
            statName.text = TableManager.String(25007);
            statNametext.text = string.Format("{0:N0}", _select.getDefenseBase());

            int plusValue = _select.getDefense() - _select.getDefenseBase();
            if (0 < plusValue)
            {
                plusStatNameText.text = string.Format("+ {0:N0}", plusValue);
                plusStatNameText.gameObject.SetActive(true);
            }
            else
            {
                plusStatNameText.gameObject.SetActive(false);
            }
        }
        else if (designJob._type == 2)
        {
            statName.text = TableManager.String(25010);
            statNametext.text = string.Format("{0:N0}", _select.getSearchBase());

            int plusValue = _select.getSearch() - _select.getSearchBase();
            if (0 < plusValue)
            {
                plusStatNameText.text = string.Format("+ {0:N0}", plusValue);
                plusStatNameText.gameObject.SetActive(true);
            }
            else
            {
                plusStatNameText.gameObject.SetActive(false);
            }
        }
        else if (designJob._type == 3)
        {
            statName.text = TableManager.String(25013);
            statNametext.text = string.Format("{0:N0}", _select.getTransportBase());

            int plusValue = _select.getTransport() - _select.getTransportBase();
            if (0 < plusValue)
            {
                plusStatNameText.text = string.Format("+ {0:N0}", plusValue);
                plusStatNameText.gameObject.SetActive(true);
            }
            else
            {
                plusStatNameText.gameObject.SetActive(false);
            }
        }


        // Character Image
        // 특성 배경
        characterBack.gameObject.SetActive(true);
        // Background art and frame art both come from the job-grade row, each loaded as an atlas
        // from its folder and then given its sprite name.
        characterBack.atlas = ResManager.GetAtlas(designJobGrade._jobGradeBackgroundFolder, designJobGrade._jobGradeBackgroundAtlas);
        characterBack.spriteName = designJobGrade._jobGradeBackground;

        // 특성 프레임
        fameTag.gameObject.SetActive(true);
        fameTag.atlas = ResManager.GetAtlas(designJobGrade._jobGradeFrameFolder, designJobGrade._jobGradeFrameAtlas);
        fameTag.spriteName = designJobGrade._jobGradeFrame;

        // The spine is activated, started on its victory animation with characterBack handed to
        // Init, and set to render queue value 6.
        _InfoCard.gameObject.SetActive(true);
        _InfoCard.Init(designChara._spineFolder, designChara._spineData, ObjectSpine.Animation.victory, characterBack);
        _InfoCard.SetRenderQValue(6);

        //==============================================
        // 착용 장비 Slot
        //==============================================
        setEquipSlot();

        //==============================================
        // 설정된 Skill Slot
        //==============================================
        setSkillSlot();
    }

    void setEquipSlot()
    {
        if (_select == null)
        {
            // With no selection, every card is reset to an empty inventory item card.
            foreach(var item in _equipList)
            {
                item.setCard(null, BaseCard.CardType.Item_Character_Inventory);
            }
        }
        else
        {
            // Cards at an index below getMaxItemSlot show the matching _itemSlotN and the rest are
            // hidden; for example, a maximum of 3 shows slots 1 to 3 and hides cards 4 and 5.
            int maxItemSlot = _select.getMaxItemSlot();

            int i = 0;
            foreach (var equipCard in _equipList)
            {
                if (i < maxItemSlot)
                {
                    equipCard.gameObject.SetActive(true);
                    if (i == 0)
                    {
                        equipCard.setCard(_select._itemSlot1, BaseCard.CardType.Item_Character_Inventory);
                    }
                    else if (i == 1)
                    {
                        equipCard.setCard(_select._itemSlot2, BaseCard.CardType.Item_Character_Inventory);
                    }
                    else if (i == 2)
                    {
                        equipCard.setCard(_select._itemSlot3, BaseCard.CardType.Item_Character_Inventory);
                    }
                    else if (i == 3)
                    {
                        equipCard.setCard(_select._itemSlot4, BaseCard.CardType.Item_Character_Inventory);
                    }
                    else if (i == 4)
                    {
                        equipCard.setCard(_select._itemSlot5, BaseCard.CardType.Item_Character_Inventory);
                    }
                }
                else
                {
                    equipCard.gameObject.SetActive(false);
                }
                ++i;
            }
        }
    }

    void setSkillSlot()
    {
        if (_select == null)
        {
            foreach (var skillCard in _skillList)
            {
                skillCard.gameObject.SetActive(true);
            }
        }
        else
        {
            // Skill slots are numbered from 1, so the counter starts at 1 for the first card.
            int i = 1;
            foreach (var skillCard in _skillList)
            {
                skillCard.gameObject.SetActive(true);
                DesignSkill designSkill = null;

                designSkill = _select.getDesignSkill(i, false);
                if (designSkill != null)
                {
                    skillCard.setCard(designSkill, BaseCard.CardType.Skill_Normal, false, null);

                    // Skills found in slots above getMaxSkillSlot are still drawn but marked as
                    // prohibited; for example, a maximum of 3 marks cards 4 and 5 when they hold
                    // skills.
                    int skillSlotMax = _select.getMaxSkillSlot();
                    if (i > skillSlotMax)
                    {
                        skillCard.setProhibition(true, -1);
                    }
                }
                else
                {
                    // A slot without a skill still shows as an empty skill card rather than being
                    // hidden.
                    skillCard.setCard(null, BaseCard.CardType.Skill_Normal);
                }
                ++i;
            }
        }
    }

    public override void Message(UIButton btn)
    {
        // Buttons are matched by their GameObject name, so renaming Close or OK in the prefab
        // disconnects them from these branches.
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("OK"))
        {
            PopupHonorVestiturePromotion promotion = PopupManager.Instance.GetPopupScript<PopupHonorVestiturePromotion>(PopupManager.PopupType.HonorVestiturePromotion);
            // If the promotion popup is not open, the pick is dropped, but this popup still
            // closes.
            if (promotion != null)
            {
                promotion.SetMaterial(_select);
            }

            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
    }
}
