/*
 * Lets the player pick one of their monsters that meets an honor vestiture requirement, and passes
 * it to the promotion popup. InitPopup builds the monster list, a hidden spine holder, five skill
 * cards and the requirement label. It then either selects the first list entry after 0.2 seconds
 * or shows the empty panel; for a specific-monster requirement, that panel shows the required
 * monster's card. SelectMonster stores the pick in _select, and UpdateSelectMonster redraws the
 * level, name, HP, attack, defense, four feature labels, skills and spine. GetInfo opens a
 * drop-info popup for the required monster and hides the spine until ShowSpine is called.
 */
using BackEnd;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupHonorVestitureStuffMonster : PopupBase
{
    private DesignHonorVestiture _designHonorVestiture;

    /// <summary>
    /// Monster picked in the list; null until the list callback fires, and passed to the promotion
    /// popup on OK.
    /// </summary>
    private Monster _select;

    ObjectSpine _InfoCard;

    private MonsterList _listScript;

    /// <summary>
    /// Info panel and empty panel; InitPopup activates exactly one of them depending on whether the
    /// list has entries.
    /// </summary>
    GameObject _infoRoot;
    GameObject _emptyRoot;
    /// <summary>
    /// Parent of the spine display; GetInfo hides it and ShowSpine shows it again.
    /// </summary>
    GameObject _SpinePosition;

    /// <summary>
    /// Set only for a MonsterId requirement; while it stays 0, the GetInfo button does nothing.
    /// </summary>
    int _needMonsterId = 0;

    private List<SkillCard> _skillList = new List<SkillCard>();

    public void InitPopup(DesignHonorVestiture designHonorVestiture)
    {

        _designHonorVestiture = designHonorVestiture;

        // 몬스터 리스트
        GameObject prefabListObject = NGUITools.AddChild(transform.Find("PositionList").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectList"));
        prefabListObject.name = "prefab_List";
        _listScript = prefabListObject.AddComponent<MonsterList>();
        // The list is filtered by the requirement and calls SelectMonster whenever an entry is
        // picked.
        _listScript.initHonorVestitureList(_designHonorVestiture, BaseCard.CardType.Monster_Inventory_SelectItem, 5, 1, SelectMonster, true);
        UIPanel parantPanel = gameObject.GetComponent<UIPanel>();
        // The list panel depth is offset by this popup's panel depth so the list draws above the
        // popup.
        _listScript.getScrollView().panel.depth = parantPanel.depth + _listScript.getScrollView().panel.depth;
        _listScript.transform.FindChild("TopButton").gameObject.SetActive(false);

        // Card 기본위치에 몬스터 스파인 출력
        _SpinePosition = transform.Find("Info").Find("PositionMonsterCard").gameObject;
        GameObject SpineObject = NGUITools.AddChild(_SpinePosition, ResManager.GetObject("SpineData/", "Prefab_ObjectSpine"));        
        SpineObject.SetActive(false);
        _InfoCard = SpineObject.GetComponent<ObjectSpine>();

        // 몬스터 보유 스킬
        UIGrid skillGrid = transform.Find("Info").Find("Skill").Find("Grid").GetComponent<UIGrid>();
        for (int i = 0; i < 5; i++)
        {
            GameObject prefabSkillCardObject = NGUITools.AddChild(skillGrid.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard"));
            prefabSkillCardObject.name = string.Format("skillCard{0}", i + 1);
            SkillCard skillCard = prefabSkillCardObject.GetComponent<SkillCard>();
            _skillList.Add(skillCard);
        }

        // Lays out the five new cards in the grid straight away.
        skillGrid.Reposition();

        UILabel needStringLeft = transform.Find("LeftInfo").Find("StaticLabel").GetComponent<UILabel>();

        _infoRoot = transform.FindChild("Info").gameObject;
        _emptyRoot = transform.FindChild("NoMonster").gameObject;

        DesignMonster designMonster = null;

        // Only the MonsterId and MonsterGrade requirements write the label; any other type leaves
        // the prefab text and the GetInfo buttons as they are.
        if (_designHonorVestiture._needCardType == DesignHonorVestiture.eNeedCardType.MonsterId)
        {
            designMonster = TableManager.Instance.GetMonster(_designHonorVestiture._needCardValue);
            needStringLeft.text = string.Format(TableManager.String(106663), TableManager.String(designMonster._name));

            // The GetInfo button appears in both panels only when a specific monster is required,
            // since only that case sets _needMonsterId.
            _infoRoot.transform.FindChild("GetInfo").gameObject.SetActive(true);
            _emptyRoot.transform.FindChild("GetInfo").gameObject.SetActive(true);

            _needMonsterId = _designHonorVestiture._needCardValue;
        }
        else if (_designHonorVestiture._needCardType == DesignHonorVestiture.eNeedCardType.MonsterGrade)
        {
            DesignMonsterGrade needMonster = TableManager.Instance.GetMonsterGrade(_designHonorVestiture._needCardValue);
            needStringLeft.text = string.Format(TableManager.String(106666), TableManager.String(needMonster._name));

            _infoRoot.transform.FindChild("GetInfo").gameObject.SetActive(false);
            _emptyRoot.transform.FindChild("GetInfo").gameObject.SetActive(false);
        }

        if (_listScript.GetViewListCount() > 0)
        {
            _infoRoot.SetActive(true);
            _emptyRoot.SetActive(false);
            _listScript.gameObject.SetActive(true);

            // Invoke calls the method by its name string after 0.2 seconds; the list then reports
            // its first card through SelectMonster.
            this.Invoke("FirstCardSelect", 0.2f);
        }
        else
        {
            _infoRoot.SetActive(false);
            _emptyRoot.SetActive(true);
            _listScript.gameObject.SetActive(false);

            // designMonster is only set for a MonsterId requirement, so only then does the empty
            // panel show a card of the required monster.
            if (designMonster != null)
            {
                GameObject PositionCard = _emptyRoot.transform.FindChild("PositionCard").gameObject;
                GameObject cardObject = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
                GameObject MonsterCard = NGUITools.AddChild(PositionCard, cardObject);
                MonsterCard card = MonsterCard.GetComponent<MonsterCard>();
                card.setCard(designMonster, BaseCard.CardType.Monster_Normal);
            }
        }
    }

    void FirstCardSelect()
    {
        _listScript.FirstCardSelect();
    }

    public void SelectMonster(UIButton btn, BaseObject data)
    {
        _select = data as Monster;
        UpdateSelectMonster();
    }

    public void UpdateSelectMonster()
    {
        Transform Info = transform.Find("Info");
        Transform topLabel = Info.Find("TopLabel");

        // DesignData
        DesignMonster designMonster = TableManager.Instance.GetMonster(_select._designId);
        DesignMonsterGrade designGrade = TableManager.Instance.GetMonsterGrade(designMonster._grade);
        DesignMonsterNature designNature = TableManager.Instance.GetMonsterNature(designMonster._nature);
        DesignMonsterSize designSize = TableManager.Instance.GetMonsterSize(designMonster._size);
        DesignMonsterType designType = TableManager.Instance.GetMonsterType(designMonster._type);
        DesignAttribute designAttribute = TableManager.Instance.GetAttribute(designMonster._attribute);
        DesignCamp designCamp = TableManager.Instance.GetCamp(designMonster._camp);

        // The condition is derived from the monster's condition id and the time it was first met,
        // then looked up as a penalty row.
        int condition = Monster.GetMonsterCondition(_select._conditionId, _select._firstmetTime);
        DesignMonsterConditionPenalty designCondition = TableManager.Instance.GetMonsterConditionPenalty(condition);
        
        // TopLabel // Name, job
        UILabel charaInfoLabel = topLabel.Find("Name").GetComponent<UILabel>();
        // The displayed level comes from the monster's design row, not from the owned monster.
        charaInfoLabel.text = string.Format("LV.{0} {1}", designMonster._level, TableManager.String(designMonster._name));

        // Stat
        Transform stat = topLabel.parent.Find("Stat");
        stat.FindChild("StatName1").gameObject.SetActive(true);
        stat.FindChild("StatName2").gameObject.SetActive(true);
        stat.FindChild("StatName3").gameObject.SetActive(true);

        UILabel statName;
        UILabel statNametext;
        UILabel plusStatNameText;

        statName = stat.FindChild("StatName1").GetComponent<UILabel>();
        statName.gameObject.SetActive(true);
        statNametext = statName.transform.FindChild("Stat1").GetComponent<UILabel>();
        statName.text = TableManager.String(25004);
        statNametext.text = string.Format("{0:N0}", _select.getHpBase());
        plusStatNameText = statName.transform.FindChild("PlusStat1").GetComponent<UILabel>();
        // The bonus is the total minus the base value; for example, an HP of 900 on a base of 800
        // shows "+ 100", while 0 or less hides the plus label.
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

        statName = stat.FindChild("StatName2").GetComponent<UILabel>();
        statName.gameObject.SetActive(true);
        statNametext = statName.transform.FindChild("Stat2").GetComponent<UILabel>();
        // An attack type of 1 selects one attack label, and any other value selects the other.
        if (designMonster._attackType == 1)
        {
            statName.text = TableManager.String(25005);
        }
        else
        {
            statName.text = TableManager.String(25006);
        }
        plusStatNameText = statName.transform.FindChild("PlusStat2").GetComponent<UILabel>();
        statNametext.text = string.Format("{0:N0}", _select.getAttackBase());

        plusValue = _select.getAttack() - _select.getAttackBase();
        if (0 < plusValue)
        {
            plusStatNameText.text = string.Format("+ {0:N0}", plusValue);
            plusStatNameText.gameObject.SetActive(true);
        }
        else
        {
            plusStatNameText.gameObject.SetActive(false);
        }
        statName = stat.FindChild("StatName3").GetComponent<UILabel>();
        statName.gameObject.SetActive(true);
        statNametext = statName.transform.FindChild("Stat3").GetComponent<UILabel>();
        statName.text = TableManager.String(25007);
        plusStatNameText = statName.transform.FindChild("PlusStat3").GetComponent<UILabel>();
        statNametext.text = string.Format("{0:N0}", _select.getDefenseBase());
        plusValue = _select.getDefense() - _select.getDefenseBase();
        if (0 < plusValue)
        {
            plusStatNameText.text = string.Format("+ {0:N0}", plusValue);
            plusStatNameText.gameObject.SetActive(true);
        }
        else
        {
            plusStatNameText.gameObject.SetActive(false);
        }

        // Feature
        Transform feature = topLabel.parent.Find("Feature");
        feature.Find("Stat1").gameObject.SetActive(true);
        feature.Find("Stat2").gameObject.SetActive(true);
        // The feature rows pair nature with size and type with camp, each shown as its localized
        // name.
        feature.Find("Stat1").Find("LeftLabel").GetComponent<UILabel>().text = string.Format("{0}", TableManager.String(designNature._name));
        feature.Find("Stat1").Find("RightLabel").GetComponent<UILabel>().text = string.Format("{0}", TableManager.String(designSize._name));
        feature.Find("Stat2").Find("LeftLabel").GetComponent<UILabel>().text = string.Format("{0}", TableManager.String(designType._name));
        feature.Find("Stat2").Find("RightLabel").GetComponent<UILabel>().text = string.Format("{0}", TableManager.String(designCamp._name));

        //==============================================
        // 몬스터 보유 Skill Slot
        //==============================================
        int ii = 0;
        // The card at index ii shows skill slot ii+1; a slot with no skill hides its card
        // completely instead of showing an empty one.
        foreach (var skillCard in _skillList)
        {
            DesignSkill designSkill = null;

            if (ii == 0)
            {
                designSkill = _select.getDesignSkill(1, true);
            }
            else if (ii == 1)
            {
                designSkill = _select.getDesignSkill(2, true);
            }
            else if (ii == 2)
            {
                designSkill = _select.getDesignSkill(3, true);
            }
            else if (ii == 3)
            {
                designSkill = _select.getDesignSkill(4, true);
            }
            else if (ii == 4)
            {
                designSkill = _select.getDesignSkill(5, true);
            }

            if (designSkill == null)
            {
                skillCard.gameObject.SetActive(false);
            }
            else
            {
                skillCard.gameObject.SetActive(true);
                skillCard.setCard(designSkill, BaseCard.CardType.Skill_Normal);
            }
            ++ii;
        }

        // Card
        _InfoCard.gameObject.SetActive(true);
        // The spine starts on its victory animation with the name label handed to Init, at render
        // queue value 1.
        _InfoCard.Init(designMonster._spineFolder, designMonster._spineData, ObjectSpine.Animation.victory, charaInfoLabel);
        _InfoCard.SetRenderQValue(1);
    }

    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("OK"))
        {
            // If the promotion popup is not open, the pick is dropped, but this popup still
            // closes.
            PopupHonorVestiturePromotion promotion = PopupManager.Instance.GetPopupScript<PopupHonorVestiturePromotion>(PopupManager.PopupType.HonorVestiturePromotion);
            if (promotion != null)
            {
                promotion.SetMaterial(_select);
            }

            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("GetInfo"))
        {            
            // Runs only when a specific monster was required; for a grade requirement, the id
            // stays 0.
            if (0 < _needMonsterId)
            {
                // The spine is hidden while the drop popup is shown; ShowSpine makes it visible
                // again.
                _SpinePosition.SetActive(false);

                PopupBookMonsterDrop popup = PopupManager.Instance.Show<PopupBookMonsterDrop>(PopupManager.PopupType.BookMonsterDrop, Define.PopupAnimation.Open, true);
                popup.InitPopup(_needMonsterId);
            }
        }
    }

    /// <summary>
    /// Shows the spine holder again after GetInfo has hidden it.
    /// </summary>
    public void ShowSpine()
    {
        _SpinePosition.SetActive(true);
    }
}
