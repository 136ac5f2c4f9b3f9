/*
 * A popup for picking one character from a list as the manager of an essence. It shows that
 * character's three job-dependent stats with their bonuses, and previews the production time,
 * amount and maximum the character would give. InitPopup builds the list and the card, preselects
 * the current manager if there is one, and renders. Each list click reaches SelectCharacter, which
 * toggles _infoCharacter and redraws everything through UpdateCharacterInfo. The Setting button
 * sends the chosen character's idx, or 0 for none, in a deploy request that also repeats the
 * owner's existing defender slots. UpdateCharacterInfo and Message read fields set in InitPopup,
 * so InitPopup must run first.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

/// <summary>
/// 에센스 캐릭터 팝업
/// </summary>
public class PopupSupplierCharacter : PopupBase
{
    // 캐릭터 리스트
    private CharacterList _listScript;
    /// <summary>
    /// Currently shown character; null means nothing is chosen and the popup shows its empty state.
    /// </summary>
    private Character _infoCharacter;
    /// <summary>
    /// Script of the spawned card; its GameObject is named CharacterSpine so that Message can
    /// recognise taps on it.
    /// </summary>
    private CharacterCard _infoCard;
    /// <summary>
    /// The "Character" child that holds the card, the Job label and the three StaticLabel stat
    /// rows.
    /// </summary>
    private Transform _charRoot;
    /// <summary>
    /// Essence being configured; its _idx is passed to the list and used to find the world, and its
    /// owner supplies the current manager and defenders.
    /// </summary>
    private Essence _essence;

    /// <summary>
    /// Spawns the list and the card under fixed child paths of this popup, wires their callbacks,
    /// preselects the owner's current manager and renders once.
    /// </summary>
    public void InitPopup(Essence essence)
    {
        _essence = essence;

        // The object-list prefab is spawned under PositionCharacterList, and the character list
        // script is then added to it.
        GameObject obj = NGUITools.AddChild(transform.Find("PositionCharacterList").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectList"));
        obj.name = "CharacterList";

        _charRoot = transform.Find("Character");

        GameObject g = NGUITools.AddChild(_charRoot.Find("Card").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard"));
        g.name = "CharacterSpine";
        // Routes the card's button presses to Message, where the name set just above identifies
        // them.
        SceneDirector.BuildButtonMessage(g, this, "Message");

        //스크립트
        _infoCard = g.GetComponent<CharacterCard>();

        //스크립트
        _listScript = obj.AddComponent<CharacterList>();
        // SelectCharacter is passed as the click callback, and the essence index goes to the list
        // along with the card type.
        _listScript.init(BaseCard.CardType.Character_Essence_SelectItem, 5, 1, SelectCharacter, true, 0, _essence._idx);
        _listScript._isCheckNewMark = true;

        UIPanel panel = base.gameObject.GetComponent<UIPanel>();
        // Offsets the scroll view's own depth by the popup panel's depth so the list draws
        // relative to this popup; a popup depth of 50 and a list depth of 2 give 52.
        _listScript.getScrollView().panel.depth = panel.depth + _listScript.getScrollView().panel.depth;

        //바라보는 대상(팀) 교체
        if (0 < _essence._owner._manager._mngSlot1)
            _listScript.SelectListFromObjectIdx(_essence._owner._manager._mngSlot1);

        // Draws the info side once, after setup, from whatever _infoCharacter holds.
        UpdateCharacterInfo();
    }

    /// <summary>
    /// 캐릭터 선택
    /// </summary>
    public void SelectCharacter(UIButton btn, BaseObject data)
    {
        // Clicking the character that is already shown deselects it: the new pick is compared with
        // the previous one by _idx, so choosing idx 7 twice leaves _infoCharacter null.
        Character prev = _infoCharacter;
        _infoCharacter = data as Character;

        if(prev != null && prev._idx == _infoCharacter._idx)
            _infoCharacter = null;

        //캐릭터 정보 갱신 
        UpdateCharacterInfo();
    }

    /// <summary>
    /// Redraws the info side from _infoCharacter. With no character, it hides the stat values,
    /// blanks the card and clears the essence labels. Otherwise it fills three stat rows chosen by
    /// the job type, then computes and shows the production preview.
    /// </summary>
    public void UpdateCharacterInfo()
    {
        UILabel job = _charRoot.Find("Job").GetComponent<UILabel>();
        if (null == _infoCharacter)
        {
            // Empty state: the NoCharacter hint replaces EssenceInfo, and only the value labels
            // are hidden, so the three row captions stay visible.
            transform.FindChild("NoCharacter").gameObject.SetActive(true);
            transform.FindChild("EssenceInfo").gameObject.SetActive(false);
            job.text = string.Empty;

            _charRoot.FindChild("StaticLabel1").FindChild("Stat1").gameObject.SetActive(false);
            _charRoot.FindChild("StaticLabel1").FindChild("PlusStat1").gameObject.SetActive(false);

            _charRoot.FindChild("StaticLabel2").FindChild("Stat2").gameObject.SetActive(false);
            _charRoot.FindChild("StaticLabel2").FindChild("PlusStat2").gameObject.SetActive(false);

            _charRoot.FindChild("StaticLabel3").FindChild("Stat3").gameObject.SetActive(false);
            _charRoot.FindChild("StaticLabel3").FindChild("PlusStat3").gameObject.SetActive(false);

            // Passing null blanks the card while keeping the selected-card layout.
            _infoCard.setCard(null, BaseCard.CardType.Character_Essence_Selected);

            Transform etc = transform.FindChild("EssenceInfo");
            etc.FindChild("TimeLabel").GetComponent<UILabel>().text = string.Empty;
            etc.FindChild("AmountLabel").GetComponent<UILabel>().text = string.Empty;
            etc.FindChild("MaxLabel").GetComponent<UILabel>().text = string.Empty;
            // Returning here means every line below can assume a non-null _infoCharacter.
            return;
        }

        transform.FindChild("NoCharacter").gameObject.SetActive(false);
        transform.FindChild("EssenceInfo").gameObject.SetActive(true);

        // Job data is reached in two steps: the character's design id gives the design entry,
        // whose _job gives the job entry that holds the name and the stat type.
        DesignCharacter info = TableManager.Instance.GetDesignCharacter(_infoCharacter._designId);
        DesignCharacterJob infoJob = TableManager.Instance.GetDesignCharacterJob(info._job);

        job.text = string.Format("{0}", TableManager.String(infoJob._name));

        UILabel staticLabel = null;
        UILabel stat = null;
        UILabel plusStat = null;

        // Row 1 depends on the job type: physical shows HP, dex shows mobility, lucky shows
        // produce. The row and its labels are switched on first; for a type matching none of the
        // three, they stay visible with their old text.
        staticLabel = _charRoot.FindChild("StaticLabel1").GetComponent<UILabel>();
        staticLabel.gameObject.SetActive(true);
        stat = staticLabel.transform.FindChild("Stat1").GetComponent<UILabel>();
        stat.gameObject.SetActive(true);
        plusStat = staticLabel.transform.FindChild("PlusStat1").GetComponent<UILabel>();
        plusStat.gameObject.SetActive(true);
        if (infoJob._type == (int)BaseObject.eBaseType.charPhy)
        {
            staticLabel.text = TableManager.String(25004);
            stat.text = string.Format("{0:N0}", _infoCharacter.getHpBase());
            // The bonus is current minus base. With base 1200 and current 1350, the row shows
            // "1,200" and "+ 150", since N0 adds group separators. A bonus of zero or less hides
            // the plus label.
            int tag = _infoCharacter.getHp() - _infoCharacter.getHpBase();
            if (0 < tag)
            {
                plusStat.text = string.Format("+ {0:N0}", tag);
                plusStat.gameObject.SetActive(true);
            }
            else
            {
                plusStat.gameObject.SetActive(false);
            }

        }
        else if (infoJob._type == (int)BaseObject.eBaseType.charDex)
        {
            staticLabel.text = TableManager.String(25008);
            stat.text = string.Format("{0:N0}", _infoCharacter.getMobilityBase());
            int tag = _infoCharacter.getMobility() - _infoCharacter.getMobilityBase();
            if (0 < tag)
            {
                plusStat.text = string.Format("+ {0:N0}", tag);
                plusStat.gameObject.SetActive(true);
            }
            else
            {
                plusStat.gameObject.SetActive(false);
            }
        }
        else if (infoJob._type == (int)BaseObject.eBaseType.charLucky)
        {
            staticLabel.text = TableManager.String(25011);
            stat.text = string.Format("{0:N0}", _infoCharacter.getProduceBase());
            int tag = _infoCharacter.getProduce() - _infoCharacter.getProduceBase();
            if (0 < tag)
            {
                plusStat.text = string.Format("+ {0:N0}", tag);
                plusStat.gameObject.SetActive(true);
            }
            else
            {
                plusStat.gameObject.SetActive(false);
            }
        }

        // Row 2 follows the same pattern: attack for physical jobs (captioned by melee versus
        // other attack type), luck for dex, excavate for lucky.
        staticLabel = _charRoot.FindChild("StaticLabel2").GetComponent<UILabel>();
        staticLabel.gameObject.SetActive(true);
        stat = staticLabel.transform.FindChild("Stat2").GetComponent<UILabel>();
        stat.gameObject.SetActive(true);
        plusStat = staticLabel.transform.FindChild("PlusStat2").GetComponent<UILabel>();
        plusStat.gameObject.SetActive(true);
        if (infoJob._type == (int)BaseObject.eBaseType.charPhy)
        {
            if (info._attackType == (int)BaseObject.eAttackType.Melee)
                staticLabel.text = TableManager.String(25005);
            else
                staticLabel.text = TableManager.String(25006);
            stat.text = string.Format("{0:N0}", _infoCharacter.getAttackBase());
            int tag = _infoCharacter.getAttack() - _infoCharacter.getAttackBase();
            if (0 < tag)
            {
                plusStat.text = string.Format("+ {0:N0}", tag);
                plusStat.gameObject.SetActive(true);
            }
            else
            {
                plusStat.gameObject.SetActive(false);
            }
        }
        else if (infoJob._type == (int)BaseObject.eBaseType.charDex)
        {
            staticLabel.text = TableManager.String(25009);
            stat.text = string.Format("{0:N0}", _infoCharacter.getLuckyBase());
            int tag = _infoCharacter.getLucky() - _infoCharacter.getLuckyBase();
            if (0 < tag)
            {
                plusStat.text = string.Format("+ {0:N0}", tag);
                plusStat.gameObject.SetActive(true);
            }
            else
            {
                plusStat.gameObject.SetActive(false);
            }
        }
        else if (infoJob._type == (int)BaseObject.eBaseType.charLucky)
        {
            staticLabel.text = TableManager.String(25012);
            stat.text = string.Format("{0:N0}", _infoCharacter.getExcavateBase());
            int tag = _infoCharacter.getExcavate() - _infoCharacter.getExcavateBase();
            if (0 < tag)
            {
                plusStat.text = string.Format("+ {0:N0}", tag);
                plusStat.gameObject.SetActive(true);
            }
            else
            {
                plusStat.gameObject.SetActive(false);
            }
        }

        // Row 3 follows the same pattern: defense for physical, search for dex, transport for
        // lucky.
        staticLabel = _charRoot.FindChild("StaticLabel3").GetComponent<UILabel>();
        staticLabel.gameObject.SetActive(true);
        stat = staticLabel.transform.FindChild("Stat3").GetComponent<UILabel>();
        stat.gameObject.SetActive(true);
        plusStat = staticLabel.transform.FindChild("PlusStat3").GetComponent<UILabel>();
        plusStat.gameObject.SetActive(true);
        if (infoJob._type == (int)BaseObject.eBaseType.charPhy)
        {
            staticLabel.text = TableManager.String(25007);
            stat.text = string.Format("{0:N0}", _infoCharacter.getDefenseBase());
            int tag = _infoCharacter.getDefense() - _infoCharacter.getDefenseBase();
            if (0 < tag)
            {
                plusStat.text = string.Format("+ {0:N0}", tag);
                plusStat.gameObject.SetActive(true);
            }
            else
            {
                plusStat.gameObject.SetActive(false);
            }
        }
        else if (infoJob._type == (int)BaseObject.eBaseType.charDex)
        {
            staticLabel.text = TableManager.String(25010);
            stat.text = string.Format("{0:N0}", _infoCharacter.getSearchBase());
            int tag = _infoCharacter.getSearch() - _infoCharacter.getSearchBase();
            if (0 < tag)
            {
                plusStat.text = string.Format("+ {0:N0}", tag);
                plusStat.gameObject.SetActive(true);
            }
            else
            {
                plusStat.gameObject.SetActive(false);
            }
        }
        else if (infoJob._type == (int)BaseObject.eBaseType.charLucky)
        {
            staticLabel.text = TableManager.String(25013);
            stat.text = string.Format("{0:N0}", _infoCharacter.getTransportBase());
            int tag = _infoCharacter.getTransport() - _infoCharacter.getTransportBase();
            if (0 < tag)
            {
                plusStat.text = string.Format("+ {0:N0}", tag);
                plusStat.gameObject.SetActive(true);
            }
            else
            {
                plusStat.gameObject.SetActive(false);
            }
        }

        _infoCard.setCard(_infoCharacter, BaseCard.CardType.Character_Essence_Selected);

        //에센스 추가 생산량 계산
        Character charInfo = _infoCharacter;

        // These defaults are never shown, because charInfo equals _infoCharacter, which is
        // non-null past the early return.
        long maketime = 1L;
        long addAmount = 0L;
        long addMax = 0L;
        if (null != charInfo)
        {
            // calc maketime
            double maxTime = double.Parse(TableManager.Instance.GetGameConfig("ESSENCE_MAKETIMEVALUE"));
            double balanceTime = double.Parse(TableManager.Instance.GetGameConfig("ESSENCE_MAKETIMESTATBALANCE"));
            // Base time is the configured value minus produce divided by its balance, truncated
            // and kept at least 10 seconds; value 3600, balance 2 and produce 400 give 3600 − 200
            // = 3400.
            double calcTime = maxTime - charInfo.getProduce() / balanceTime;
            maketime = (long)Math.Truncate(calcTime);
            maketime = Math.Max(10, maketime); // 최소 시간은 10초

            // prevTime keeps the base time so every skill is computed from the same base instead
            // of compounding. A skill value of 0.75 removes a quarter of the base: 3400 − 850 =
            // 2550.
            long prevTime = maketime;
            List<DesignSkillFunction> skillList = Character.GetSkill(charInfo, DesignSkill.eSkill.deploy_essence_production_time_condition, _essence.GetDesignEssenceProduction()._type);
            foreach (DesignSkillFunction skill in skillList)
            {
                maketime -= (long)Math.Truncate(prevTime * (1 - skill.getValue()));
            }
            long newTime = prevTime;
            // The industry function returns an adjusted time for the base; only its difference
            // from the base is subtracted, so it stacks with the skill reductions.
            newTime = charInfo.CalcIndustryValue((int)newTime, DesignIndustry.FunctionType.Essence_Production_Time, 0);
            maketime -= prevTime - newTime;


            // calc max
            double balanceMax = double.Parse(TableManager.Instance.GetGameConfig("ESSENCE_MAKEMAXSTATBALANCE"));
            // Maximum = ((1000 + transport) / balance) raised to the configured exponent,
            // truncated. Transport 200, balance 12 and exponent 1 give 100.
            double calcMax = Math.Pow((1000 + charInfo.getTransport()) / balanceMax, double.Parse(TableManager.Instance.GetGameConfig("ESSENCE_MAKEMAXCHARACTERBALANCE")));
            addMax = (long)Math.Truncate(calcMax);

            // prevTime is reused as the base for the maximum; a skill value of 1.5 adds 100 × 0.5
            // = 50 to a base of 100, and the industry difference is added the same way.
            prevTime = addMax;
            skillList = Character.GetSkill(charInfo, DesignSkill.eSkill.deploy_essence_production_accum_condition, _essence.GetDesignEssenceProduction()._type);
            foreach (DesignSkillFunction skill in skillList)
            {
                addMax += (long)Math.Truncate(prevTime * (skill.getValue() - 1));
            }
            newTime = prevTime;
            newTime = charInfo.CalcIndustryValue((int)newTime, DesignIndustry.FunctionType.Essence_Production_Accum, 0);
            addMax += newTime - prevTime;

            // calc amount
            double balanceAmount = double.Parse(TableManager.Instance.GetGameConfig("ESSENCE_MAKESTATBALANCE"));
            // Amount uses the same power formula, with excavate and its own pair of config values,
            // then the count skills and the industry difference.
            double calcAmount = Math.Pow((1000 + charInfo.getExcavate()) / balanceAmount, double.Parse(TableManager.Instance.GetGameConfig("ESSENCE_MAKECHARACTERBALANCE")));
            addAmount = (long)Math.Truncate(calcAmount);

            prevTime = addAmount;
            skillList = Character.GetSkill(charInfo, DesignSkill.eSkill.deploy_essence_production_count_condition, _essence.GetDesignEssenceProduction()._type);
            foreach (DesignSkillFunction skill in skillList)
            {
                addAmount += (long)Math.Truncate(prevTime * (skill.getValue() - 1));
            }
            newTime = prevTime;
            newTime = charInfo.CalcIndustryValue((int)newTime, DesignIndustry.FunctionType.Essence_Production_Count, 0);
            addAmount += newTime - prevTime;
            
        }

        // All three results go into string-table templates; the time is in the same unit as the
        // 10-second floor above.
        Transform essenceInfo = transform.FindChild("EssenceInfo");
        essenceInfo.FindChild("TimeLabel").GetComponent<UILabel>().text  = string.Format(TableManager.String(102507), maketime);
        essenceInfo.FindChild("AmountLabel").GetComponent<UILabel>().text = string.Format(TableManager.String(102508), addAmount);
        essenceInfo.FindChild("MaxLabel").GetComponent<UILabel>().text = string.Format(TableManager.String(102510), addMax);
    }

    //매니저 변경
    public void OnUpdateEssence(GameObject popupObj, UIButton btn)
    {
        // Message-box callback used when the essence maps to no world: it closes all four supplier
        // popup types, then the box itself.
        PopupManager.Instance.Close(PopupManager.PopupType.Supplier, Define.PopupAnimation.Close);
        PopupManager.Instance.Close(PopupManager.PopupType.SupplierOld, Define.PopupAnimation.Close);
        PopupManager.Instance.Close(PopupManager.PopupType.SupplierDefenseParty, Define.PopupAnimation.Close);
        PopupManager.Instance.Close(PopupManager.PopupType.SupplierCharacter, Define.PopupAnimation.Close);
        MsgBox.Instance.Close(popupObj);
    }
    /// <summary>
    /// Dispatches by the name of the pressed button's GameObject.
    /// </summary>
    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("Setting"))
        {
            // Saving needs the world that holds the essence; if there is none, message 102307 is
            // shown, and its callback closes the popups.
            World world = Global.Instance.GetInventory().GetWorldByEssenceIdx(_essence._idx);
            if (null == world)
            {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, OnUpdateEssence);
                return;
            }    
            
            // The request marks a manager change, copies the existing defender slots unchanged,
            // and sends the shown character's idx as manager slot 1, or 0 to clear it.
            WWWDeployEssence www = WebConnector.Instance.Add<WWWDeployEssence>();
            www._inputParam._worldIdx = world._idx;
            www._inputParam._worldId = world._worldId;
            www._inputParam._isManager = true;
            {
                int index = 0;
                foreach(EssenceDefencer defencer in _essence._owner._defencer)
                {
                    // At most five defender entries are copied; any further entries are ignored.
                    if (index >= 5) break;
                    www._inputParam._isMon[index] = defencer._isMon;
                    www._inputParam._defSlot[index] = defencer._defSlot;
                    ++index;
                }
            }
            www._inputParam._mngSlot1 = (null != _infoCharacter)? _infoCharacter._idx : 0;
            
            // The pressed button is handed to the request along with the parameters before it is
            // sent.
            www._reqButton = btn;
            www.Req();         
        }
        else if (btn.gameObject.name.Equals("CharacterSpine"))
        {
            //캐릭터 확인
            if (null != _infoCharacter)
            {
                // Tapping the card hands the shown character's idx to the list's
                // releaseSeletedCard; with nothing shown, the tap does nothing.
                long selectIdx = _infoCharacter._idx;
                _listScript.releaseSeletedCard(selectIdx);
            }                      
        }
    }
}
