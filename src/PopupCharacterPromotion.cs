/*
 * Shows a promotion popup that compares a character at its current grade with a chosen target
 * grade, lets the player move the target up or down, and sends a promotion request once each grade
 * step's consume conditions pass. InitPopup must run first: it creates the before and after cards,
 * stores the two Character objects in their _data, and seeds _selectedGrade; every other method
 * reads those cards. Moving the target grade writes the after character's _grade directly, then
 * redraws the stat comparison through UpdateCharacterInfo and the requirements through
 * UpdateCondition. The shared _checkConsumeScript is bound by UpdateCondition and re-bound
 * repeatedly by the Promotion handler, so its state is whatever promotion data it was last given.
 */
using UnityEngine;

public class PopupCharacterPromotion : PopupBase
{
    CharacterCard _beforeCard;
    CharacterCard _afterCard;
    /// <summary>
    /// Stays -1 until InitPopup copies the after character's grade; ChangeAfterGrade keeps it equal
    /// to the after character's _grade.
    /// </summary>
    int _selectedGrade = -1;
    Transform _gradeSellect;
    /// <summary>
    /// Bound by UpdateCondition and re-bound by the Promotion handler for each grade it checks, so
    /// check() always answers for the last promotion data passed to init.
    /// </summary>
    CheckConsumeCharacterPromotion _checkConsumeScript;

    /// <summary>
    /// The after character is the one whose _grade LevelUp and LevelDown change, so the caller
    /// should pass two separate objects; passing one object for both would move the before grade
    /// too.
    /// </summary>
    public void InitPopup(Character beforeCharacter, Character afterCharacter)
    {
        GameObject change = NGUITools.AddChild(transform.Find("Info").Find("BeforeCard").Find("PositionCharacterCard").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard"));
        change.name = "BeforeCharacterCard";
        _beforeCard = change.GetComponent<CharacterCard>();
        GameObject after = NGUITools.AddChild(transform.Find("Info").Find("AfterCard").Find("PositionCharacterCard").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard"));
        after.name = "AfterCharacterCard";
        _afterCard = after.GetComponent<CharacterCard>();

        _beforeCard._data = beforeCharacter;
        _afterCard._data = afterCharacter;
        // Starting point for LevelUp and LevelDown stepping.
        _selectedGrade = afterCharacter._grade;

        Transform conditionSet = transform.Find("Condition");
        // Must be set before UpdateCondition below, which reads the grade label under it.
        _gradeSellect = conditionSet.Find("GradeSellect");

        UpdateCharacterInfo(transform.Find("Info").Find("PromotionInfo"));
        UpdateCondition();
    }

    /// <summary>
    /// Redraws both cards and every comparison label from the cards' current _data; the stat group
    /// shown is chosen by the before character's design job type. Each shown value is after minus
    /// before, e.g. a WAR job going from HP 100, ATK 25, DEF 15 to HP 120, ATK 30, DEF 20 shows a
    /// total of 170 − 140 = 30 and a detail of 20, 5, 5. For a job type outside WAR, THIEVES and
    /// LABOUR the three stat labels keep their previous text.
    /// </summary>
    public void UpdateCharacterInfo(Transform labelSet)
    {
        Character beforeData = _beforeCard._data as Character;
        Character afterData = _afterCard._data as Character;

        DesignCharacterJob designJob = TableManager.Instance.GetDesignCharacterJob(beforeData.getDesignData()._job);

        _beforeCard.setCard(beforeData, BaseCard.CardType.Character_Promotion);
        _afterCard.setCard(afterData, BaseCard.CardType.Character_Promotion);

        UILabel beforeMaxLevel = labelSet.Find("MaxLevel").Find("Label1").GetComponent<UILabel>();
        UILabel afterMaxLevel = labelSet.Find("MaxLevel").Find("Label2").GetComponent<UILabel>();
        UILabel beforeItemSlot = labelSet.Find("ItemSlot").Find("Label1").GetComponent<UILabel>();
        UILabel afterItemSlot = labelSet.Find("ItemSlot").Find("Label2").GetComponent<UILabel>();
        UILabel beforeSkillSlot = labelSet.Find("SkillSlot").Find("Label1").GetComponent<UILabel>();
        UILabel afterSkillSlot = labelSet.Find("SkillSlot").Find("Label2").GetComponent<UILabel>();

        UILabel beforeJobLabel = labelSet.Find("BeforeJobLabel").GetComponent<UILabel>();
        UILabel afterJobLabel = labelSet.Find("AfterJobLabel").GetComponent<UILabel>();

        UILabel nameLabel = transform.Find("Info").Find("Name").GetComponent<UILabel>();

        UILabel statLabel = labelSet.Find("StatLabel").GetComponent<UILabel>();
        UILabel statCount = labelSet.Find("StatLabel").Find("Stat").GetComponent<UILabel>();
        UILabel statDetail = labelSet.FindChild("StatDetail").FindChild("Label").GetComponent<UILabel>();

        nameLabel.text = beforeData.getName();
        beforeMaxLevel.text = beforeData.getMaxLevel().ToString();
        afterMaxLevel.text = afterData.getMaxLevel().ToString();

        beforeItemSlot.text = beforeData.getMaxItemSlot().ToString();
        afterItemSlot.text = afterData.getMaxItemSlot().ToString();

        beforeSkillSlot.text = beforeData.getMaxSkillSlot().ToString();
        afterSkillSlot.text = afterData.getMaxSkillSlot().ToString();

        // Both grade labels show the grade table's name for each character's grade, not the job
        // name.
        beforeJobLabel.text = TableManager.String(TableManager.Instance.GetDesignCharacterGrade(beforeData._grade)._name);
        afterJobLabel.text = TableManager.String(TableManager.Instance.GetDesignCharacterGrade(afterData._grade)._name);

        if (designJob._type == (int)DesignCharacterJob.eType.WAR)
        {
            statLabel.text = TableManager.String(52692);
            statCount.text = string.Format(TableManager.String(52695), (afterData.getHp() + afterData.getAttack() + afterData.getDefense()) - (beforeData.getHp() + beforeData.getAttack() + beforeData.getDefense()));
            // Melee and non-melee attackers get different detail format strings for the same three
            // differences.
            if(afterData.getAttackType() == (int)BaseObject.eAttackType.Melee)
                statDetail.text = string.Format(TableManager.String(103013), (afterData.getHp() - beforeData.getHp()), (afterData.getAttack() - beforeData.getAttack()), (afterData.getDefense() - beforeData.getDefense()));
            else
                statDetail.text = string.Format(TableManager.String(103014), (afterData.getHp() - beforeData.getHp()), (afterData.getAttack() - beforeData.getAttack()), (afterData.getDefense() - beforeData.getDefense()));
        }
        else if (designJob._type == (int)DesignCharacterJob.eType.THIEVES)
        {
            statLabel.text = TableManager.String(52693);
            statCount.text = string.Format(TableManager.String(52695), (afterData.getMobility() + afterData.getLucky() + afterData.getSearch()) - (beforeData.getMobility() + beforeData.getLucky() + beforeData.getSearch()));
            statDetail.text = string.Format(TableManager.String(103015), (afterData.getMobility() - beforeData.getMobility()), (afterData.getLucky() - beforeData.getLucky()), (afterData.getSearch() - beforeData.getSearch()));
        }
        else if (designJob._type == (int)DesignCharacterJob.eType.LABOUR)
        {
            statLabel.text = TableManager.String(52694);
            statCount.text = string.Format(TableManager.String(52695), (afterData.getProduce() + afterData.getExcavate() + afterData.getTransport()) - (beforeData.getProduce() + beforeData.getExcavate() + beforeData.getTransport()));
            statDetail.text = string.Format(TableManager.String(103016), (afterData.getProduce() - beforeData.getProduce()), (afterData.getExcavate() - beforeData.getExcavate()), (afterData.getTransport() - beforeData.getTransport()));
        }
    }

    /// <summary>
    /// Loads the promotion requirements for the after character's current grade, binds the
    /// consume-check widget to them, and shows that grade's name in the grade selector.
    /// </summary>
    public void UpdateCondition()
    {
        DesignCharacterPromotion gradePromotion = (_afterCard._data as Character).getGradePromotion();

        _checkConsumeScript = transform.Find("Condition").Find("ConsumeCondition").GetComponent<CheckConsumeCharacterPromotion>();
        _checkConsumeScript.init(gradePromotion, this);

        Character character = _afterCard._data as Character;
        DesignCharacterGrade designGrade = TableManager.Instance.GetDesignCharacterGrade(character._grade);

        UILabel gradeLabel = _gradeSellect.Find("ConditionLabel").GetComponent<UILabel>();
        gradeLabel.text = TableManager.String(designGrade._name);
    }

    /// <summary>
    /// Writes the new grade into the after character itself, so getGradePromotion and the max
    /// level, slot and stat getters reflect it on the redraw. There is no range check here; the
    /// LevelUp and LevelDown branches guard the bounds before calling.
    /// </summary>
    void ChangeAfterGrade(int selectGrade)
    {
        _selectedGrade = selectGrade;
        Character afterData = _afterCard._data as Character;
        afterData._grade = _selectedGrade;

        UpdateCharacterInfo(transform.Find("Info").Find("PromotionInfo"));
        UpdateCondition();
    }

    /// <summary>
    /// Dispatches on the clicked button's GameObject name.
    /// </summary>
    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            // Before closing, restores the character info popup's spine and rebuilds its list, if
            // that popup is open.
            PopupCharacterInfo popupScript = PopupManager.Instance.GetPopupScript<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo);
            if (popupScript != null)
            {
                popupScript.ShowSpine(true);
                popupScript.getCharacterList().initList(false, false);
            }
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("Promotion"))
        {
            Character beforeCharacter = _beforeCard._data as Character;
            Character afterCharacter = _afterCard._data as Character;

            // 1단계씩 필요 충족 수치가 달라지기 때문에 여기서 먼저 반복문으로 충족조건 체크
            Character temp = beforeCharacter.Copy();
            // Walks every grade from one above the current grade up to the target, inclusive, on
            // temp rather than beforeCharacter. For example, going from grade 2 to grade 4 checks
            // 3 and then 4. If the target is not above the current grade, the loop does not run.
            for (int targetGrade = afterCharacter._grade, currentGrade = temp._grade + 1; currentGrade <= targetGrade; currentGrade++)
            {
                temp._grade = currentGrade;
                DesignCharacterPromotion gradePromotion = temp.getGradePromotion();
                // Re-binds the shared consume script to this step's requirements before check().
                _checkConsumeScript.init(gradePromotion, this);
                CheckConsume.eResult retCheckConsume = _checkConsumeScript.check();
                if (retCheckConsume != CheckConsume.eResult.result_Completed)
                {
                    // On the first failing step, re-binds the widget to the selected target's
                    // requirements so the shown conditions match the selection again. It then
                    // reports the grade that failed and stops.
                    DesignCharacterPromotion afterGradePromotion = (_afterCard._data as Character).getGradePromotion();
                    _checkConsumeScript.init(afterGradePromotion, this);

                    DesignCharacterGrade designGrade = TableManager.Instance.GetDesignCharacterGrade(temp._grade); ;
                    InstanceMsg.Instance.AddMsg(string.Format(TableManager.String(53704), TableManager.String(designGrade._name)), InstanceMsg.Position.Center);
                    return;
                }
            }
            
            // When the after card's getState is true, re-checks against the target grade's own
            // requirements and stops with a message if they are not met.
            if (_afterCard.getState())
            {
                DesignCharacterPromotion gradePromotion = (_afterCard._data as Character).getGradePromotion();
                _checkConsumeScript.init(gradePromotion, this);

                CheckConsume.eResult retCheckConsume = _checkConsumeScript.check();
                if (retCheckConsume != CheckConsume.eResult.result_Completed)
                {
                    InstanceMsg.Instance.AddMsg(TableManager.String(53503), InstanceMsg.Position.Center);
                    return;
                }
            }

            // A last check against whatever promotion data the script was last bound to, applied
            // whether or not the branch above ran.
            CheckConsume.eResult retCheck = _checkConsumeScript.check();
            if (retCheck != CheckConsume.eResult.result_Completed)
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(53503), InstanceMsg.Position.Center);
                return;
            }

            // The request carries the before character's idx, design id, level and grade plus the
            // target grade; the pressed button goes along as _reqButton.
            WWWPromotionCharacter wwwPromotion = WebConnector.Instance.Add<WWWPromotionCharacter>();
            wwwPromotion._inputParam._idx = _beforeCard._data._idx;
            wwwPromotion._inputParam._characterId = _beforeCard._data._designId;
            wwwPromotion._inputParam._level = (_beforeCard._data as Character)._level;
            wwwPromotion._inputParam._grade = (_beforeCard._data as Character)._grade;
            wwwPromotion._inputParam._targetGrade = (_afterCard._data as Character)._grade;
            wwwPromotion._reqButton = btn;
            wwwPromotion.Req();
        }
        else if (btn.gameObject.name.Equals("LevelDown"))
        {
            Character beforeData = _beforeCard._data as Character;
            Character afterData = _afterCard._data as Character;

            Transform target = _gradeSellect.Find("ConditionLabel").Find("LevelDown");

            // The target can never fall below one grade above the current grade; for example,
            // current 3 and target 4 is refused with a message.
            if (beforeData._grade + 1 == afterData._grade)
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(53700), InstanceMsg.Position.Center);
                return;
            }

            ChangeAfterGrade(_selectedGrade - 1);
        }
        else if (btn.gameObject.name.Equals("LevelUp"))
        {
            Character afterData = _afterCard._data as Character;

            Transform target = _gradeSellect.Find("ConditionLabel").Find("LevelUp");

            DesignCharacter designData = afterData.getDesignData();
            // Looks up promotion data for the next grade by the design's promotion type; a null
            // row means no higher grade exists, so the step is refused. For example, with 5
            // selected and no row for 6, the selection stays at 5.
            DesignCharacterPromotion gradePromotion = TableManager.Instance.GetGradePromotion(designData._promotionType, _selectedGrade + 1);
            
            if(gradePromotion == null)
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(53701), InstanceMsg.Position.Center);
                return;
            }

            ChangeAfterGrade(_selectedGrade + 1);
        }
    }

    /// <summary>
    /// Closes this popup and re-shows the info popup's spine; unlike the Close button, it does not
    /// rebuild that popup's character list.
    /// </summary>
    public void UpdateGrade()
    {
        PopupCharacterInfo popupScript = PopupManager.Instance.GetPopupScript<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo);
        if (popupScript != null) {
            popupScript.ShowSpine(true);
        }
        PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
    }
}
