/*
 * Drives one row of the honor vestiture list. SetData fills the row from a world ID, a vestiture
 * type and the current honor level, and Select reacts when the row's button is pressed. Awake must
 * run before SetData, because SetData writes into the labels, sprite and markers that Awake finds
 * by child name, and it uses the consume checker that Awake adds. SetData looks up the next
 * level's vestiture row. With none it shows the Max marker; otherwise it filters the inventory
 * down to usable material cards and shows LevelUp only when the consume check completes and at
 * least one card remains. Select reads the Max marker's state, then compares the player's honor
 * against the next level before asking the owning popup to open promotion.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

class CmopHonorVestiture : MonoBehaviour
{
    /// <summary>
    /// Holds the enum's Size value until SetData assigns the real world; default(WorldID), which is
    /// 0, is the home town row.
    /// </summary>
    public DesignOtherWorld.WorldID _worldID = DesignOtherWorld.WorldID.Size;
    public byte _honorVestitureType;
    public byte _honorLevel;

    //------------------------------------------------------

    private UIButton _btn;
    private UISprite _gradeIcon;
    private UILabel _name;
    private UILabel _level;
    private GameObject _max;
    private GameObject _levelUp;

    //------------------------------------------------------

    private CheckConsumeHonorVestiturePromotion _checkConsume;

    //------------------------------------------------------

    void Awake()
    {
        _btn = gameObject.GetComponent<UIButton>();
        _gradeIcon = transform.Find("NobilityMark").Find("GradeIcon").GetComponent<UISprite>();
        _name = transform.Find("Name").GetComponent<UILabel>();
        _level = transform.Find("LV").GetComponent<UILabel>();
        _max = transform.Find("Max").gameObject;
        _levelUp = transform.Find("LevelUp").gameObject;

        // Each row gets its own checker, and SetData re-initialises it with the next level's
        // vestiture row before every check.
        _checkConsume = gameObject.AddComponent<CheckConsumeHonorVestiturePromotion>();

        // Routes this object's button press to the method named by the string, so renaming Select
        // means changing this string too.
        SceneDirector.BuildButtonMessage(gameObject, this, "Select");
    }

    /// <summary>
    /// baseCharacterIdx is the character being promoted: it is removed from its own material list,
    /// and its design ID stands in when the requirement's card value is 0.
    /// </summary>
    public void SetData(DesignOtherWorld.WorldID worldID, byte honorVestitureType, byte honorLevel, long baseCharacterIdx, int baseCharacterId)
    {
        _worldID = worldID;
        _honorVestitureType = honorVestitureType;
        _honorLevel = honorLevel;

        // The home town row shows the player's own town name, falling back to the town design
        // table's name when that name is empty.
        if (_worldID == default(DesignOtherWorld.WorldID))
        {
            _name.text = Global.Instance.GetInventory().GetTownState(true)._townName;
            if (string.IsNullOrEmpty(_name.text))
            {
                DesignTown design = TableManager.Instance.GetTown(Global.Instance.GetInventory().GetTownState(true)._townId);
                _name.text = TableManager.String(design._name);
            }
        }
        else
        {
            DesignOtherWorld design = TableManager.Instance.getOtherWorld((int)worldID);
            _name.text = TableManager.String(design._nationName);
        }

        // Level 0 means no vestiture is held yet: a fixed text string is shown, and since there is
        // no honor row to take a grade icon from, the icon is hidden.
        if (_honorLevel == 0)
        {
            _level.text = TableManager.String(106602);
            _gradeIcon.gameObject.SetActive(false);
        }
        else
        {
            DesignHonor honor = TableManager.Instance.GetDesignHonor(_honorLevel);
            _level.text = string.Format("{0} {1}", TableManager.String(honor._name), TableManager.String(honor._subName));
            _gradeIcon.atlas = ResManager.GetAtlas(honor._backFolder, honor._backAtlas);
            _gradeIcon.spriteName = honor._backImage;
            _gradeIcon.gameObject.SetActive(true);
        }

        // Looks up the requirement for the next level; for example, level 2 asks for level 3. A
        // null result means no further level exists for this world and type, which turns on the
        // Max marker that Select later reads.
        DesignHonorVestiture honorVestiture = TableManager.Instance.GetDesignHonorVestiture(_worldID, _honorVestitureType, (byte)(_honorLevel + 1));
        _max.SetActive(honorVestiture == null ? true : false);
        if (honorVestiture != null)
        {
            _checkConsume.init(honorVestiture);
            CheckConsume.eResult ret = _checkConsume.check();

            // Collects cards that could be spent on this promotion; only whether the list ends up
            // non-empty matters here.
            List<BaseObject> baseObjectList = new List<BaseObject>();

            if (honorVestiture._needCardType == DesignHonorVestiture.eNeedCardType.MonsterId || honorVestiture._needCardType == DesignHonorVestiture.eNeedCardType.MonsterGrade)
            {
                baseObjectList.AddRange(Global.Instance.GetInventory().getMonsterList(Inventory.MonsterListSort.None, 1, 1));

                if (honorVestiture != null)
                {
                    // Walks backwards so that removals do not shift the indices still to visit.
                    // Each test runs on its own, so a card may be passed to Remove twice;
                    // List.Remove returns false for a card that is already gone.
                    for (int i = baseObjectList.Count - 1; 0 <= i; --i)
                    {
                        BaseObject baseObject = baseObjectList[i];

                        // Monsters that are deployed are not offered as material.
                        if (Global.Instance._GameData._inventory.isMonsterDeploy(baseObject._idx))
                        {
                            baseObjectList.Remove(baseObject);
                        }

                        // MonsterId compares design IDs, while MonsterGrade compares the monster
                        // design's grade with the needed value.
                        if (honorVestiture._needCardType == DesignHonorVestiture.eNeedCardType.MonsterId)
                        {
                            if (baseObject._designId != honorVestiture._needCardValue)
                            {
                                baseObjectList.Remove(baseObject);
                            }
                        }
                        else if (honorVestiture._needCardType == DesignHonorVestiture.eNeedCardType.MonsterGrade)
                        {
                            if ((baseObject as Monster).getDesignData()._grade != honorVestiture._needCardValue)
                            {
                                baseObjectList.Remove(baseObject);
                            }
                        }
                    }
                }
            }
            else
            {
                // Every other requirement type draws its candidates from the character list.
                baseObjectList.AddRange(Global.Instance.GetInventory().getCharacterList(Inventory.CharacterListSort.None));

                Character _baseCharacter = Global.Instance.GetInventory().GetCharacterData(baseCharacterIdx);
                for (int i = baseObjectList.Count - 1; 0 <= i; --i)
                {
                    BaseObject baseObject = baseObjectList[i];

                    // The character being promoted can never be its own material, and continue
                    // skips the requirement tests for it.
                    if (baseObject._idx == baseCharacterIdx)
                    {
                        baseObjectList.Remove(baseObject);
                        continue;
                    }

                    // Characters that are deployed, exploring or in the sanctum are excluded; the
                    // else-if chain stops at the first test that applies.
                    if (Global.Instance._GameData._inventory.isCharacterDeploy(baseObject._idx))
                    {
                        baseObjectList.Remove(baseObject);
                    }
                    else if (Global.Instance._GameData._inventory.isCharacterExplore(baseObject._idx))
                    {
                        baseObjectList.Remove(baseObject);
                    }
                    else if (Global.Instance._GameData._inventory.isCharacterSanctum(baseObject._idx))
                    {
                        baseObjectList.Remove(baseObject);
                    }

                    if (honorVestiture._needCardType == DesignHonorVestiture.eNeedCardType.CharacterId)
                    {
                        int designId = honorVestiture._needCardValue;
                        // A needed value of 0 means the same design as the character being
                        // promoted; for example, promoting a character of design 1205 needs
                        // another 1205.
                        if (designId == 0)
                        { designId = _baseCharacter._designId; }

                        if (baseObject._designId != designId)
                        {
                            baseObjectList.Remove(baseObject);
                        }
                    }
                    else if (honorVestiture._needCardType == DesignHonorVestiture.eNeedCardType.CharacterGrade)
                    {
                        if ((baseObject as Character)._grade != honorVestiture._needCardValue)
                        {
                            baseObjectList.Remove(baseObject);
                        }
                    }
                    else if (honorVestiture._needCardType == DesignHonorVestiture.eNeedCardType.CharacterJobGrade)
                    {
                        // CharacterJobGrade compares the job grade of each card's job design row.
                        DesignCharacterJob jobDesign = (baseObject as Character).getDesignCharacterJob();
                        if (jobDesign._jobGrade != honorVestiture._needCardValue)
                        {
                            baseObjectList.Remove(baseObject);
                        }
                    }
                }
            }

            bool exist = 0 < baseObjectList.Count ? true : false;
            // LevelUp appears only when the consume check returns result_Completed and at least
            // one material card survived the filters; if either fails, it stays hidden.
            _levelUp.SetActive(ret == CheckConsume.eResult.result_Completed && exist == true);
        }
        else
        {
            // At max level there is nothing to promote, so LevelUp is hidden.
            _levelUp.SetActive(false);
        }
    }

    //------------------------------------------------------

    void Select(UIButton btn)
    {
        // The Max marker doubles as the max-level flag, so this relies on SetData having run.
        // activeInHierarchy is also false if any parent is inactive.
        if (_max.activeInHierarchy == true)
        {
            InstanceMsg.Instance.AddMsg(53691);
            return;
        }

        // Finds the honor row reached by the player's current honor points. Its _honorVestiture
        // caps the vestiture level that may be reached, and 0 allows none.
        DesignHonor honor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
        // Example: if the honor allows 3 and this row is at level 3, the next level 4 exceeds the
        // cap and the explanation box shows; at level 2 the needed level 3 fits and the promotion
        // popup opens.
        if (honor._honorVestiture == 0 || honor._honorVestiture < _honorLevel + 1)
        {
            string honorName = string.Format("{0} {1}", TableManager.String(honor._name), TableManager.String(honor._subName));
            string notEnoughHonorVestitureName = string.Empty;
            if (honor._honorVestiture == 0)
            {
                // With no allowance, a fixed string takes the place of the allowed level's name.
                notEnoughHonorVestitureName = TableManager.String(106603);
            }
            else
            {
                DesignHonor honorVestiture = TableManager.Instance.GetDesignHonor(honor._honorVestiture);
                notEnoughHonorVestitureName = string.Format("{0} {1}", TableManager.String(honorVestiture._name), TableManager.String(honorVestiture._subName));
            }
            string promotionhonorVestitureName = string.Empty;
            // Names the next honor that permits a higher vestiture than the current one, and stays
            // empty when none is found.
            DesignHonor promotionhonorVestiture = TableManager.Instance.FindNextHonorVestiturePossible(honor._honorVestiture + 1);
            if (promotionhonorVestiture != null)
            {
                promotionhonorVestitureName = string.Format("{0} {1}", TableManager.String(promotionhonorVestiture._name), TableManager.String(promotionhonorVestiture._subName));
            }
            // The format string takes three values in order: the current honor, the allowed
            // level's name and the honor that unlocks more.
            string desc = string.Format(TableManager.String(106691), honorName, notEnoughHonorVestitureName, promotionhonorVestitureName);

            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, desc);
        }
        else
        {
            // Promotion goes through the owning popup, which hides its spine before opening the
            // promotion popup.
            PopupHonorVestiture popupScript = PopupManager.Instance.GetPopupScript<PopupHonorVestiture>(PopupManager.PopupType.HonorVestiture);
            popupScript.SelectHonorVestiture(_worldID);
        }
    }
}
