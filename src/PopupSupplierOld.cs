/*
 * Fills a popup about one essence site in one of two modes chosen by InitPopup. Supplier mode
 * shows the assigned character's production figures, fuel count and stats. Occupy mode overwrites
 * the site's defender slots from design data, then shows the defending buff and the defender
 * cards. InitPopup must run first: it sets _initialize, and until then Update does nothing. After
 * that, Update refreshes the remaining-time label through UpdateInformation at most once per whole
 * second of Time.time. Button presses reach Message, which opens the character, fuel or battle
 * popups or asks to give the site up, while UpdateFuel re-reads the essence and either refreshes
 * the fuel count or closes the supplier popups once the player no longer owns it.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using Define;
using UnityEngine.SceneManagement;

// 점령지 팝업.
public class PopupSupplierOld : PopupBase
{
    /// <summary>
    /// Set only as the last step of InitPopup, so Update skips its refresh until every label and
    /// field InitPopup fills exists.
    /// </summary>
    bool _initialize = false;

    /// <summary>
    /// Picks which info panel InitPopup shows; with None or Max both panels are hidden and neither
    /// mode-specific branch runs.
    /// </summary>
    public enum Type
    {
        None,

        Supplier,
        Occupy,

        Max,
    };

    /// <summary>
    /// Set on each InitPopup call and read only there, for the panel toggles and the branch choice.
    /// </summary>
    Type _type = Type.None;

    Transform _essenceInfo = null;
    Transform _occupyInfo  = null;

    /// <summary>
    /// Site shown by the popup; UpdateFuel swaps it for the inventory's current copy, which can be
    /// null.
    /// </summary>
    Essence _essence = null;
    /// <summary>
    /// Found only in the Supplier branch, so UpdateFuel needs the popup to have been opened in
    /// Supplier mode before it can refresh the count.
    /// </summary>
    UILabel _materialCount = null;
    /// <summary>
    /// Warning object shown while the site's manager holds no material; like _materialCount it is
    /// found only in Supplier mode.
    /// </summary>
    GameObject _noFuel = null;

    /// <summary>
    /// Added only in Occupy mode and passed to the buff skill card so the card can show its
    /// tooltip.
    /// </summary>
    protected SkillCardToolTip _skillToolTip = null;
    /// <summary>
    /// Looked up lazily on the first UpdateInformation call and reused after that.
    /// </summary>
    UILabel _timeLabel = null;
    /// <summary>
    /// Whole-second Time.time of the last timed refresh; -1 means Update has not refreshed yet.
    /// </summary>
    int prevSeconds = -1;

    //====================================================================================
    // Popup 초기화.
    //====================================================================================
    public void InitPopup(Type type, Essence essence, Essence prevEssence, World prevWorld)
    {
        _type = type;
        _essence = essence;

        // Transform.Find searches direct children only, so both panels must sit right under the
        // popup root.
        _essenceInfo = transform.Find("EssenceInfo");
        _occupyInfo = transform.Find("OccupyInfo");

        _essenceInfo.gameObject.SetActive((_type == Type.Supplier) ? true : false);
        _occupyInfo.gameObject.SetActive((_type == Type.Occupy) ? true : false);

        // The production design data drives the shared header and, in Occupy mode, the defender
        // list and the buff.
        DesignEssenceProduction production = _essence.GetDesignEssenceProduction();

        // 공통 정보
        GameObject iconObj = ResManager.GetObject("World/", "Prefab_AreaSupplier");
        // The site icon prefab is added as a child of SupplierIcon, and the production data then
        // sets up its Supplier child.
        GameObject new_icon = NGUITools.AddChild(transform.FindChild("SupplierIcon").gameObject, iconObj);
        production.UpdateIcon(new_icon.transform.FindChild("Supplier"));

        Transform supplierInfo = transform.FindChild("SupplierInfo");
        supplierInfo.FindChild("LV").GetComponent<UILabel>().text = string.Format(TableManager.String(102113), production._level);
        supplierInfo.FindChild("Name").GetComponent<UILabel>().text = TableManager.String(production._name);
        supplierInfo.FindChild("Show").GetComponent<UILabel>().text = TableManager.String(production._shareDescription);

        // First fill of the remaining-time label; from here on Update keeps it current.
        UpdateInformation();

        // 에너지 정보
        {
            // remain is max minus current, and percent is remain as a fraction of max; for max
            // 1000 and current 250, remain is 750 and the slider shows 0.75. The division is in
            // float, so a zero _maxEssence gives NaN or infinity instead of an exception.
            long remain = _essence._maxEssence - _essence._essence;
            float percent = (float)remain / (float)_essence._maxEssence;
            supplierInfo.FindChild("EssenceSum").FindChild("Label").GetComponent<UILabel>().text = string.Format(TableManager.String(102105), remain, percent);
            supplierInfo.FindChild("Slider").GetComponent<UISlider>().value = percent;
            supplierInfo.FindChild("SliderLabel").GetComponent<UILabel>().text = string.Format(TableManager.String(66108), remain, _essence._maxEssence);
        }

        if (_type == Type.Supplier)
        {
            // 거점.
            Character ch = Global.Instance.GetInventory().GetCharacterData(_essence._owner._manager._mngSlot1);
            long sec_int = 0;
            long max_produce_int = 0;
            long earn_int = 0;
            if (ch != null)
            {
                // 채굴시간(초)
                double sec = double.Parse(TableManager.Instance.GetGameConfig("ESSENCE_MAKETIMEVALUE")) - (double)ch.getProduce() / double.Parse(TableManager.Instance.GetGameConfig("ESSENCE_MAKETIMESTATBALANCE"));
                sec_int = (long)Math.Truncate(sec);
                // The truncated time is floored at 10 seconds, so a large produce stat or a
                // negative result still shows 10.
                sec_int = Math.Max(10, sec_int);
                // var keeps the pre-skill base so each skill and the industry adjustment are
                // measured against the same number instead of compounding.
                long var = sec_int;

                {
                    List<DesignSkillFunction> list = Character.GetSkill(ch, DesignSkill.eSkill.deploy_essence_production_time_condition, essence.GetDesignEssenceProduction()._type);
                    foreach (DesignSkillFunction sk in list)
                    {
                        // Each matching skill removes the truncated share var * (1 - value); with
                        // var 30 and a value of 0.5, 15 seconds come off.
                        sec_int -= (long)Math.Truncate(var * (1 - sk.getValue()));
                    }
                }

                long first_value = var;
                // The industry value is worked out from the same base, narrowed to int, and only
                // its difference from the base is subtracted; an industry result of 27 on a base
                // of 30 takes 3 more seconds off.
                first_value = ch.CalcIndustryValue((int)first_value, DesignIndustry.FunctionType.Essence_Production_Time, 0);
                sec_int -= var - first_value;

                // 최대생산가능량 = pow((1000 + 이동력) / ESSENCE_MAKEMAXSTATBALANCE, ESSENCE_MAKEMAXCHARACTERBALANCE)
                double max_produce = Math.Pow((1000 + ch.getTransport()) / double.Parse(TableManager.Instance.GetGameConfig("ESSENCE_MAKEMAXSTATBALANCE")), double.Parse(TableManager.Instance.GetGameConfig("ESSENCE_MAKEMAXCHARACTERBALANCE")));
                // Truncated capacity becomes the base for the accumulation skills and the industry
                // step below, the same way var served the time.
                max_produce_int = (long)Math.Truncate(max_produce);
                var = max_produce_int;

                {
                    List<DesignSkillFunction> list = Character.GetSkill(ch, DesignSkill.eSkill.deploy_essence_production_accum_condition, essence.GetDesignEssenceProduction()._type);
                    foreach (DesignSkillFunction sk in list)
                    {
                        // Each matching skill adds the truncated share var * (value - 1); with var
                        // 10 and a value of 1.5, capacity grows by 5.
                        max_produce_int += (long)Math.Truncate(var * (sk.getValue() - 1));
                    }
                }

                first_value = var;
                first_value = ch.CalcIndustryValue((int)first_value, DesignIndustry.FunctionType.Essence_Production_Accum, 0);
                // Adds the industry result's difference from the base, so an industry value above
                // the base raises capacity and one below lowers it.
                max_produce_int += first_value - var;

                // 채굴량(생산수급량) = pow((1000 + 발굴력) / ESSENCE_MAKESTATBALANCE, ESSENCE_MAKECHARACTERBALANCE)
                double earn = Math.Pow((1000 + ch.getExcavate()) / double.Parse(TableManager.Instance.GetGameConfig("ESSENCE_MAKESTATBALANCE")), double.Parse(TableManager.Instance.GetGameConfig("ESSENCE_MAKECHARACTERBALANCE")));
                // The truncated amount per cycle is the base for the count skills and the industry
                // step, following the same add-the-difference pattern as capacity.
                earn_int = (long)Math.Truncate(earn);
                var = earn_int;

                {
                    List<DesignSkillFunction> list = Character.GetSkill(ch, DesignSkill.eSkill.deploy_essence_production_count_condition, essence.GetDesignEssenceProduction()._type);
                    foreach (DesignSkillFunction sk in list)
                    {
                        earn_int += (long)Math.Truncate(var * (sk.getValue() - 1));
                    }
                }

                first_value = var;
                first_value = ch.CalcIndustryValue((int)first_value, DesignIndustry.FunctionType.Essence_Production_Count, 0);
                earn_int += first_value - var;
            }


            // Only the time and the amount per cycle are displayed; the capacity in
            // max_produce_int is computed but not shown here.
            _essenceInfo.FindChild("TimeLabel").GetComponent<UILabel>().text = string.Format(TableManager.String(102507), sec_int);
            _essenceInfo.FindChild("AmountLabel").GetComponent<UILabel>().text = string.Format(TableManager.String(102508), earn_int);
            _noFuel = _essenceInfo.FindChild("NoFuel").gameObject;

            {
                Transform temp = _essenceInfo.FindChild("Fuel");
                _materialCount = temp.FindChild("Label").GetComponent<UILabel>();
                // N0 formatting adds group separators and drops decimals, so 12345 shows as
                // 12,345.
                _materialCount.text = string.Format("{0:N0}", _essence._owner._manager._setMaterial);
            }

            // 일꾼.
            Transform characterPosition = _essenceInfo.FindChild("CharacterPosition");
            GameObject characterCard = NGUITools.AddChild(characterPosition.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard"));
            // The card is named "1" and placed under CharacterPosition, where Message recognises
            // presses by the parent's name.
            characterCard.name = string.Format("{0}", 1);
            SceneDirector.BuildButtonMessage(characterPosition.gameObject, this, "Message");

            Transform charStat = _essenceInfo.Find("CharacterStat");
            UILabel job = charStat.Find("Job").GetComponent<UILabel>();
            CharacterCard card = characterCard.GetComponent<CharacterCard>();
            // With no assigned character the card is set empty, the job text is cleared, and the
            // value and bonus labels of all three stat rows are hidden.
            if (ch == null)
            {
                card.setCard(null, BaseCard.CardType.Character_Essence_Selected, false, null);

                job.text = string.Empty;

                charStat.FindChild("StaticLabel1").FindChild("Stat1").gameObject.SetActive(false);
                charStat.FindChild("StaticLabel1").FindChild("PlusStat1").gameObject.SetActive(false);

                charStat.FindChild("StaticLabel2").FindChild("Stat2").gameObject.SetActive(false);
                charStat.FindChild("StaticLabel2").FindChild("PlusStat2").gameObject.SetActive(false);

                charStat.FindChild("StaticLabel3").FindChild("Stat3").gameObject.SetActive(false);
                charStat.FindChild("StaticLabel3").FindChild("PlusStat3").gameObject.SetActive(false);
            }
            else
            {
                // A new Character carries only the design id, grade, level and enchant level, and
                // the card and stat rows read their base and total values from that object.
                Character dirtyTempChar = new Character();
                dirtyTempChar._designId = ch._designId;
                dirtyTempChar._grade = ch._grade;
                dirtyTempChar._level = ch._level;
                dirtyTempChar._enchantLevel = ch._enchantLevel;
                dirtyTempChar._isCondition = true;

                card.setCard(dirtyTempChar, BaseCard.CardType.Character_Essence_Selected, false, null);

                DesignCharacter dc = TableManager.Instance.GetDesignCharacter(ch._designId);
                DesignCharacterJob dcj = TableManager.Instance.GetDesignCharacterJob(dc._job);

                job.text = TableManager.String(dcj._name);

                // Each of the three rows shows a label, a base value, and a "+ n" bonus only when
                // total minus base is positive; a total of 1200 over a base of 1000 shows "1,000"
                // and "+ 200". Which stat fills a row depends on the job type 1, 2 or 3, and any
                // other type leaves the rows active with their prefab text.
                UILabel staticText = null;
                UILabel stat = null;
                UILabel plusStat = null;
                
                staticText = charStat.FindChild("StaticLabel1").GetComponent<UILabel>();
                staticText.gameObject.SetActive(true);
                stat = staticText.transform.FindChild("Stat1").GetComponent<UILabel>();
                stat.gameObject.SetActive(true);
                plusStat = staticText.transform.FindChild("PlusStat1").GetComponent<UILabel>();
                plusStat.gameObject.SetActive(true);
                if (dcj._type == 1)
                {
                    staticText.text = TableManager.String(25004);
                    stat.text = string.Format("{0:N0}", dirtyTempChar.getHpBase());
                    int value = dirtyTempChar.getHp() - dirtyTempChar.getHpBase();
                    if (0 < value)
                    {
                        plusStat.text = string.Format("+ {0:N0}", value);
                        plusStat.gameObject.SetActive(true);
                    }
                    else
                    {
                        plusStat.gameObject.SetActive(false);
                    }

                }
                else if (dcj._type == 2)
                {
                    staticText.text = TableManager.String(25008);
                    stat.text = string.Format("{0:N0}", dirtyTempChar.getMobilityBase());
                    int value = dirtyTempChar.getMobility() - dirtyTempChar.getMobilityBase();
                    if (0 < value)
                    {
                        plusStat.text = string.Format("+ {0:N0}", value);
                        plusStat.gameObject.SetActive(true);
                    }
                    else
                    {
                        plusStat.gameObject.SetActive(false);
                    }
                }
                else if (dcj._type == 3)
                {
                    staticText.text = TableManager.String(25011);
                    stat.text = string.Format("{0:N0}", dirtyTempChar.getProduceBase());
                    int value = dirtyTempChar.getProduce() - dirtyTempChar.getProduceBase();
                    if (0 < value)
                    {
                        plusStat.text = string.Format("+ {0:N0}", value);
                        plusStat.gameObject.SetActive(true);
                    }
                    else
                    {
                        plusStat.gameObject.SetActive(false);
                    }
                }

                staticText = charStat.FindChild("StaticLabel2").GetComponent<UILabel>();
                staticText.gameObject.SetActive(true);
                stat = staticText.transform.FindChild("Stat2").GetComponent<UILabel>();
                stat.gameObject.SetActive(true);
                plusStat = staticText.transform.FindChild("PlusStat2").GetComponent<UILabel>();
                plusStat.gameObject.SetActive(true);
                if (dcj._type == 1)
                {
                    // For type 1 the second row's label depends on the design attack type: 1 picks
                    // one string and any other value the other.
                    if (dc._attackType == 1)
                    {
                        staticText.text = TableManager.String(25005);
                    }
                    else
                    {
                        staticText.text = TableManager.String(25006);
                    }
                    stat.text = string.Format("{0:N0}", dirtyTempChar.getAttackBase());
                    int value = dirtyTempChar.getAttack() - dirtyTempChar.getAttackBase();
                    if (0 < value)
                    {
                        plusStat.text = string.Format("+ {0:N0}", value);
                        plusStat.gameObject.SetActive(true);
                    }
                    else
                    {
                        plusStat.gameObject.SetActive(false);
                    }
                }
                else if (dcj._type == 2)
                {
                    staticText.text = TableManager.String(25009);
                    stat.text = string.Format("{0:N0}", dirtyTempChar.getLuckyBase());
                    int value = dirtyTempChar.getLucky() - dirtyTempChar.getLuckyBase();
                    if (0 < value)
                    {
                        plusStat.text = string.Format("+ {0:N0}", value);
                        plusStat.gameObject.SetActive(true);
                    }
                    else
                    {
                        plusStat.gameObject.SetActive(false);
                    }
                }
                else if (dcj._type == 3)
                {
                    staticText.text = TableManager.String(25012);
                    stat.text = string.Format("{0:N0}", dirtyTempChar.getExcavateBase());
                    int value = dirtyTempChar.getExcavate() - dirtyTempChar.getExcavateBase();
                    if (0 < value)
                    {
                        plusStat.text = string.Format("+ {0:N0}", value);
                        plusStat.gameObject.SetActive(true);
                    }
                    else
                    {
                        plusStat.gameObject.SetActive(false);
                    }
                }

                staticText = charStat.FindChild("StaticLabel3").GetComponent<UILabel>();
                staticText.gameObject.SetActive(true);
                stat = staticText.transform.FindChild("Stat3").GetComponent<UILabel>();
                stat.gameObject.SetActive(true);
                plusStat = staticText.transform.FindChild("PlusStat3").GetComponent<UILabel>();
                plusStat.gameObject.SetActive(true);
                if (dcj._type == 1)
                {
                    staticText.text = TableManager.String(25007);
                    stat.text = string.Format("{0:N0}", dirtyTempChar.getDefenseBase());
                    int value = dirtyTempChar.getDefense() - dirtyTempChar.getDefenseBase();
                    if (0 < value)
                    {
                        plusStat.text = string.Format("+ {0:N0}", value);
                        plusStat.gameObject.SetActive(true);
                    }
                    else
                    {
                        plusStat.gameObject.SetActive(false);
                    }
                }
                else if (dcj._type == 2)
                {
                    staticText.text = TableManager.String(25010);
                    stat.text = string.Format("{0:N0}", dirtyTempChar.getSearchBase());
                    int value = dirtyTempChar.getSearch() - dirtyTempChar.getSearchBase();
                    if (0 < value)
                    {
                        plusStat.text = string.Format("+ {0:N0}", value);
                        plusStat.gameObject.SetActive(true);
                    }
                    else
                    {
                        plusStat.gameObject.SetActive(false);
                    }
                }
                else if (dcj._type == 3)
                {
                    staticText.text = TableManager.String(25013);
                    stat.text = string.Format("{0:N0}", dirtyTempChar.getTransportBase());
                    int value = dirtyTempChar.getTransport() - dirtyTempChar.getTransportBase();
                    if (0 < value)
                    {
                        plusStat.text = string.Format("+ {0:N0}", value);
                        plusStat.gameObject.SetActive(true);
                    }
                    else
                    {
                        plusStat.gameObject.SetActive(false);
                    }
                }
            }

            // The no-fuel warning shows when material is below 1, meaning zero or negative, and is
            // toggled only when its state must change.
            if (1 > _essence._owner._manager._setMaterial)
            {
                if (!_noFuel.activeSelf)
                {
                    _noFuel.SetActive(true);
                }
            }
            else
            {
                if (_noFuel.activeSelf)
                {
                    _noFuel.SetActive(false);
                }
            }
            
            Global.Instance._GameData._occupyEssenceIdx = 0;
        }
        else if (_type == Type.Occupy)
        {
            // 점령지 수비대.
            {
                // The site's defence skill becomes the first buff entry, so an empty
                // _buffSkillList throws ArgumentOutOfRangeException here.
                _essence._owner._defSkill = production._buffSkillList[0];

                // All five defender slots are rewritten from design data: with three listed
                // monsters, slots 0 to 2 get those ids and slots 3 and 4 get id 0. Grade, level
                // and enchant are zeroed, so the display loop below treats every listed monster as
                // a monster card.
                for (int i = 0; i < 5; ++i)
                {
                    int monId = 0;
                    if (i + 1 <= production._defenseMonsterList.Count)
                        monId = production._defenseMonsterList[i];
                    _essence._owner._defencer[i]._defSlot = 0;
                    // The _isMon flag is set true only for an id above 0. The display below ignores
                    // it and tells monsters apart by grade 0 with an id above 0.
                    _essence._owner._defencer[i]._isMon = (0 < monId) ? true : false;
                    _essence._owner._defencer[i]._isBlind = false;
                    _essence._owner._defencer[i]._charId = monId;
                    _essence._owner._defencer[i]._charGrade = 0;
                    _essence._owner._defencer[i]._charLv = 0;
                    _essence._owner._defencer[i]._charEnchantLv = 0;
                }
            }

            // 버프 정보.
            _skillToolTip = this.gameObject.AddComponent<SkillCardToolTip>();
            // The tooltip's panel depth is offset by this popup's own panel depth.
            _skillToolTip._panelDepth += this.gameObject.GetComponent<UIPanel>().depth;

            UIGrid skillGrid = _occupyInfo.FindChild("DungeonBuff").FindChild("SkillCardPosition").FindChild("Grid").GetComponent<UIGrid>();
            // Looks up the level-1 skill for the defence skill id; when there is none, no buff
            // card is added.
            DesignSkill skillData = TableManager.Instance.GetLevel1Skill(_essence._owner._defSkill);

            if (null != skillData)
            {
                GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard");
                GameObject go = NGUITools.AddChild(skillGrid.gameObject, prefab);
                SkillCard card = go.GetComponent<SkillCard>();
                card.setCard(skillData, BaseCard.CardType.Skill_Normal, false, _skillToolTip);
            }

            // 참여 전투인원.
            UIGrid grid = _occupyInfo.FindChild("CharacterPosition").FindChild("Grid").GetComponent<UIGrid>();

            // A slot with grade 0 and an id above 0 gets a monster card, and any other slot gets a
            // character card, which stays empty when the id is below 1. A blind slot gets an empty
            // card that is also hidden.
            for (int i = 0; i < 5; ++i)
            {
                EssenceDefencer defencer = _essence._owner._defencer[i];

                if (defencer._charGrade == 0 && defencer._charId > 0)
                {
                    GameObject monsterCard = NGUITools.AddChild(grid.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard"));
                    MonsterCard card = monsterCard.GetComponent<MonsterCard>();
                    Monster dirtyTempMon = new Monster();
                    dirtyTempMon._designId = defencer._charId;
                    dirtyTempMon._enchantLevel = defencer._charEnchantLv;
                    dirtyTempMon._isCondition = true;

                    if (true == defencer._isBlind)
                    {
                        card.setCard(null, BaseCard.CardType.Monster_Essence_Occupy_Selected, false, null);
                        card.Hide(true);
                    }
                    else
                        card.setCard(dirtyTempMon, BaseCard.CardType.Monster_Essence_Occupy_Selected, false, null);
                }
                else
                {
                    GameObject characterCard = NGUITools.AddChild(grid.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard"));
                    CharacterCard card = characterCard.GetComponent<CharacterCard>();

                    if (defencer._charId < 1)
                    {
                        card.setCard(null, BaseCard.CardType.Character_Normal, false, null);
                    }
                    else
                    {
                        Character dirtyTempChar = new Character();
                        dirtyTempChar._designId = defencer._charId;
                        dirtyTempChar._grade = defencer._charGrade;
                        dirtyTempChar._level = defencer._charLv;
                        dirtyTempChar._enchantLevel = defencer._charEnchantLv;
                        dirtyTempChar._isCondition = true;

                        if (true == defencer._isBlind)
                        {
                            card.setCard(null, BaseCard.CardType.Character_Essence_Occupy_Selected, false, null);
                            card.Hide(true);
                        }
                        else
                            card.setCard(dirtyTempChar, BaseCard.CardType.Character_Essence_Occupy_Selected, false, null);
                    }
                }
            }
			
            // Lays out the five added cards in the grid after they have all been added.
            grid.Reposition();
        }

        // The tutorial check runs after either mode, and also when the type is None.
        Tutorial.CheckTutorial(DesignTutorial.Group.FirstEssenceOld, null);

        // From here on Update may refresh the remaining time.
        _initialize = true;
    }

    void Update()
    {
        if (_initialize == false || _essence == null)
            return;

        // Time.time is cut to whole seconds and compared with the last refresh. With prevSeconds
        // 12, a time of 12.9 gives 0 and skips; 13.1 gives 1, refreshes, and stores 13.
        if (prevSeconds == -1 || 1 <= ((int)System.Math.Truncate((double)Time.time) - prevSeconds))
        {
            prevSeconds = (int)System.Math.Truncate((double)Time.time);
        }
        else
        {
            return;
        }

        UpdateInformation();
    }

    public void UpdateInformation()
    {
        // UTC shifted nine hours is the clock that _limitTime is compared against, the same shift
        // the shield shop uses for protection time.
        DateTime dt = (DateTime.UtcNow).AddHours(9);
        TimeSpan ts = _essence._limitTime - dt;

        string message = string.Empty;

        // The largest unit with at least one whole step wins. 30 hours left is 1.25 days and shows
        // as 1 day, and 90 minutes shows as 1 hour. Anything under a minute, including a limit
        // already passed, gets the fixed string.
        if (1.0 <= ts.TotalDays)
        {
            message = string.Format(TableManager.String(102106), (int)ts.TotalDays);
        }
        else if (1.0 <= ts.TotalHours)
        {
            message = string.Format(TableManager.String(102107), (int)ts.TotalHours);
        }
        else if (1.0 <= ts.TotalMinutes)
        {
            message = string.Format(TableManager.String(102108), (int)ts.TotalMinutes);
        }
        else
        {
            message = TableManager.String(102109);
        }

        if (null == _timeLabel)
        {
            Transform supplierInfo = transform.FindChild("SupplierInfo");
            _timeLabel = supplierInfo.FindChild("TimeLabel").GetComponent<UILabel>();
        }

        _timeLabel.text = message;
    }	

    public void UpdateFuel()
    {
        // The world is found with the old _idx before _essence is replaced, and that world is used
        // for the update request.
        World prevWorld = Global.Instance.GetInventory().GetWorldByEssenceIdx(_essence._idx);

        // After this _essence may be null, which the check below handles before any field is read.
        _essence = Global.Instance.GetInventory().GetEssence(_essence._idx);

        // 점령지 주인이 아니다.
        if (null == prevWorld || null == _essence || Global.Instance._GameData._userId != _essence._owner._userId)
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, new MsgBox.PopupMessage(OnUpdateEssence));

            // When the world still exists, a site update request for it is sent. Returning leaves
            // the fuel labels unchanged.
            if (null != prevWorld)
            {
                WWWUpdateEssence www = WebConnector.Instance.Add<WWWUpdateEssence>();
                www._inputParam._worldIdx = prevWorld._idx;
                www._inputParam._worldId = prevWorld._worldId;
                www.Req();
            }
            return;
        }

        // Refreshes the count from the re-read essence, with the same below-1 warning rule
        // InitPopup uses.
        _materialCount.text = string.Format("{0:N0}", _essence._owner._manager._setMaterial);

        if (1 > _essence._owner._manager._setMaterial)
        {
            if (false == _noFuel.activeSelf)
            {
                _noFuel.SetActive(true);
            }
        }
        else
        {
            if (true == _noFuel.activeSelf)
            {
                _noFuel.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Closes the four supplier popup types, this one included, and then the message box that
    /// called it.
    /// </summary>
    public void OnUpdateEssence(GameObject popupObj, UIButton btn)
    {
        PopupManager.Instance.Close(PopupManager.PopupType.Supplier, Define.PopupAnimation.Close);
        PopupManager.Instance.Close(PopupManager.PopupType.SupplierOld, Define.PopupAnimation.Close);
        PopupManager.Instance.Close(PopupManager.PopupType.SupplierBuff, Define.PopupAnimation.Close);
        PopupManager.Instance.Close(PopupManager.PopupType.SupplierFuel, Define.PopupAnimation.Close);

        MsgBox.Instance.Close(popupObj);
    }

    public override void Message(UIButton btn)
    {
        // Buttons are told apart by name, except the character card, which is matched by its
        // parent being named CharacterPosition.
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.transform.parent.name.Equals("CharacterPosition"))
        {
            PopupSupplierCharacter popup = PopupManager.Instance.Show<PopupSupplierCharacter>(PopupManager.PopupType.SupplierCharacter, Define.PopupAnimation.Open, true);
            popup.InitPopup(_essence);
        }
        else if (btn.gameObject.name.Equals("FuelBtn"))
        {
            PopupSupplierFuel popup = PopupManager.Instance.Show<PopupSupplierFuel>(PopupManager.PopupType.SupplierFuel, Define.PopupAnimation.Open, true);
            popup.InitPopup(_essence);
        }
        else if (btn.gameObject.name.Equals("Cancel"))
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 102656, new MsgBox.PopupMessage(OnCancel));
        }
        else if (btn.gameObject.name.Equals("Occupy"))
        {
            // When the player already holds as many sites as allowed, a message is shown and no
            // battle opens.
            if (Global.Instance.GetInventory().GetEssenceCount() >= Global.Instance.GetInventory().GetMaxEssenceCount())
            {
                InstanceMsg.Instance.AddMsg(53566, InstanceMsg.Position.Top, 1.0f);
                return;
            }

            PopupBattle popup = PopupManager.Instance.Show<PopupBattle>(PopupManager.PopupType.Battle, Define.PopupAnimation.Open, true);
            // The battle popup gets this site as its occupy target, and this popup closes after it
            // opens.
            popup.InitPopup(Battle.BattleType.Battle_Occupy_Essence, _essence);

            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
    }

    /// <summary>
    /// Only Yes sends the give-up request, with _isEssenceOwner false, and only when the site's
    /// world is still found. The box closes for any button.
    /// </summary>
    public void OnCancel(GameObject popupObj, UIButton btn)
    {
        if (btn.gameObject.name.Equals("Yes"))
        {
            World prevWorld = Global.Instance.GetInventory().GetWorldByEssenceIdx(_essence._idx);
            if (null != prevWorld)
            {
                WWWGiveUpEssence www = WebConnector.Instance.Add<WWWGiveUpEssence>();
                www._inputParam._worldIdx = prevWorld._idx;
                www._inputParam._worldId = prevWorld._worldId;
                www._inputParam._isEssenceOwner = false;
                www.Req();
            }
        }
        MsgBox.Instance.Close(popupObj);
    }
}
