/*
 * Lets the player pick which of their characters to deploy to one sanctum's essence production,
 * and previews what that character would earn. InitPopup loads the sanctum's NewEssenceData and
 * production design row, builds a selectable character list and a selected-character card, and
 * preselects any character already deployed. Selecting, reselecting or clearing a character all
 * lead into UpdateCharacterInfo, which fills the stat rows and then calls UpdateSanctumInfo, which
 * uses CalcMakeValue to rank the active sharers and estimate this player's percentage and essence
 * amount. Message checks the required stat before sending the deploy request, and
 * WarningEmptyDeploy sends the same request with no character.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;

public class PopupSacntumCharacter : PopupBase
{
    /// <summary>
    /// Key of the sanctum this popup works on; set by InitPopup and also handed to the list through
    /// SetNotSkipSanctumIdx.
    /// </summary>
    public long _sanctumIdx;

    /// <summary>
    /// Production design row looked up from the essence id; its _needStat and _makeItemValue drive
    /// the preview and the deploy check.
    /// </summary>
    private DesignNewEssenceProduction _designNewEssenceProduction;

    private CharacterList _listScript;
    /// <summary>
    /// Currently selected character, or null when none; every refresh and the Setting button branch
    /// on this value.
    /// </summary>
    private Character _infoCharacter;
    /// <summary>
    /// Card under the "Character" area that shows _infoCharacter; tapping it routes to
    /// UnSelectCard.
    /// </summary>
    private CharacterCard _infoCard;

    private Transform _charRoot;
    private GameObject _noCharacter;

    /// <summary>
    /// Inventory entry for the sanctum; its _userList, _myEssence and _needStatType feed the
    /// ranking, the current deployment and the request parameters.
    /// </summary>
    private NewEssenceData _newEssenceData;

    public void InitPopup(long sanctumIdx)
    {
        _sanctumIdx = sanctumIdx;

        // The rest of InitPopup dereferences this lookup without a check, so the sanctum must
        // exist in the inventory.
        _newEssenceData = Global.Instance.GetInventory().GetNewEssence(_sanctumIdx);

        _designNewEssenceProduction = TableManager.Instance.getNewEssenceProduction(_newEssenceData._essenceId);

        // 중복제거 로직에 걸리지 않도록 미리 지정을 해놨는데...
        long idx = _newEssenceData._myEssence._charIdx;

        GameObject obj;

        // The list prefab is parented under PositionCharacterList and given a CharacterList
        // component with SelectCharacter as its selection callback, so each pick in the list lands
        // there.
        obj = NGUITools.AddChild(this.transform.Find("PositionCharacterList").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectList") as GameObject);
        obj.name = "CharacterList";
        _listScript = obj.AddComponent<CharacterList>();
        _listScript.SetNotSkipSanctumIdx(_sanctumIdx);
        _listScript.init(BaseCard.CardType.Character_Sacntum_SelectItem, 5, 1, SelectCharacter, true, 0, 0, 0, 0);
        _listScript._isCheckNewMark = true;
        _charRoot = this.transform.Find("Character");
        obj = NGUITools.AddChild(_charRoot.Find("Card").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard") as GameObject);
        obj.name = "CharacterCard";
        // Tapping the selected card sends the "UnSelectCard" message to this popup.
        SceneDirector.BuildButtonMessage(obj, this, "UnSelectCard");
        _infoCard = obj.GetComponent<CharacterCard>();

        UIPanel panel = gameObject.GetComponent<UIPanel>();
        // Adds the popup panel's depth to the list scroll view's own depth so the list draws
        // relative to this popup; for example, popup depth 50 and list depth 2 give 52.
        _listScript.getScrollView().panel.depth = panel.depth + _listScript.getScrollView().panel.depth;

        _noCharacter = this.transform.Find("NoCharacter").gameObject;

        // A positive _charIdx means a character is already deployed here, so it is highlighted in
        // the list and loaded as the selection before the first refresh; both branches end in the
        // same refresh.
        if (0 < idx)
        {
            _listScript.SelectListFromObjectIdx(idx);
            _infoCharacter = Global.Instance.GetInventory().GetCharacterData(idx);

            UpdateCharacterInfo();
        }
        else
        {
            UpdateCharacterInfo();
        }
    }

    /// <summary>
    /// List callback. Choosing the character that is already selected (same _idx) toggles it off;
    /// otherwise the new one replaces it. Either way the display is rebuilt.
    /// </summary>
    public void SelectCharacter(UIButton btn, BaseObject data)
    {
        Character oldData = _infoCharacter;
        _infoCharacter = data as Character;
        if (oldData != null && oldData._idx == _infoCharacter._idx)
        {
            _infoCharacter = null;
        }

        UpdateCharacterInfo();
    }

    void UnSelectCard(UIButton btn)
    {
        // The list's highlight and its selected dictionary are cleared too, so the list and
        // _infoCharacter stay in agreement after the card is tapped.
        _listScript.UpdateSeletedCardState(false);
        _listScript.GetSelectedDictionary().Clear();

        _infoCharacter = null;

        UpdateCharacterInfo();
    }

    /// <summary>
    /// stat is the character's raw total in the required stat type, without skill bonuses; this
    /// method adds the bonus itself before the threshold comparison and before the share
    /// calculation.
    /// </summary>
    void UpdateSanctumInfo(int stat)
    {
        Transform tr = this.transform.Find("EssenceInfo");
        // With no selection the whole EssenceInfo block is hidden and nothing else is computed.
        if (_infoCharacter == null)
        {
            tr.gameObject.SetActive(false);
            return;
        }

        tr.gameObject.SetActive(true);

        UILabel label = null;

        

        // 성격
        label = tr.Find("SanctumTypeLabel").GetComponent<UILabel>();

        // 조건
        UILabel label2 = tr.Find("LimitLabel").GetComponent<UILabel>();
        string mainText = string.Empty;
        int plusStat = 0;
        // plus Stat
        var isAdjustStat = Character.GetSkill(_infoCharacter, DesignSkill.eSkill.deploy_newessence_stat_condition, (int)_newEssenceData._needStatType);
        foreach (DesignSkillFunction skillEffect in isAdjustStat)
        {
            plusStat += (int)skillEffect.getValue();
        }
        // Each branch shows the stat's name and picks one of two condition format strings,
        // depending on whether stat plus bonus reaches _needStat. A stat type outside the three
        // leaves both labels unchanged.
        if (_newEssenceData._needStatType == (int)NewEssenceData.StatType.Produce)
        {
            label.text = string.Format(TableManager.String(106452), TableManager.String(106458));
            if (_infoCharacter.getProduce() + plusStat < _designNewEssenceProduction._needStat)
            {
                mainText = TableManager.String(106464);
            }
            else
            {
                mainText = TableManager.String(106453);
            }
            label2.text = string.Format(mainText, TableManager.String(106461), _designNewEssenceProduction._needStat);
        }
        else if (_newEssenceData._needStatType == (int)NewEssenceData.StatType.Excavate)
        {
            if (_infoCharacter.getExcavate() + plusStat < _designNewEssenceProduction._needStat)
            {
                mainText = TableManager.String(106464);
            }
            else
            {
                mainText = TableManager.String(106453);
            }
            label.text = string.Format(TableManager.String(106452), TableManager.String(106459));
            label2.text = string.Format(mainText, TableManager.String(106462), _designNewEssenceProduction._needStat);
        }
        else if (_newEssenceData._needStatType == (int)NewEssenceData.StatType.Transport)
        {
            if (_infoCharacter.getTransport() + plusStat < _designNewEssenceProduction._needStat)
            {
                mainText = TableManager.String(106464);
            }
            else
            {
                mainText = TableManager.String(106453);
            }
            label.text = string.Format(TableManager.String(106452), TableManager.String(106460));
            label2.text = string.Format(mainText, TableManager.String(106463), _designNewEssenceProduction._needStat);
        }

        // 에센스 생산량
        label = tr.Find("AmountLabel").GetComponent<UILabel>();
        label.text = string.Format(TableManager.String(106454), _designNewEssenceProduction._makeItemValue);

        // 고용가능평점
        int distRatingValue = 0;
        long distMakeValue = 0;
        // The preview uses stat plus skill bonus, matching the total that Message checks before
        // deploying.
        CalcMakeValue(stat + plusStat, out distRatingValue, out distMakeValue);

        label = tr.Find("ShareLabel").GetComponent<UILabel>();
        label.text = string.Format(TableManager.String(106455), distRatingValue);

        // 이익금
        label = tr.Find("GainLabel").GetComponent<UILabel>();
        label.text = string.Format(TableManager.String(106456), distMakeValue);
    }

    /// <summary>
    /// Rebuilds the selected-character area from _infoCharacter and always finishes with
    /// UpdateSanctumInfo, so every selection change also refreshes the share preview.
    /// </summary>
    public void UpdateCharacterInfo()
    {
        _noCharacter.SetActive(_infoCharacter == null ? true : false);

        int stat = 0;

        // With no selection the stat values and bonuses are hidden and the card is cleared. stat
        // stays 0, and UpdateSanctumInfo hides its block because _infoCharacter is null.
        if (_infoCharacter == null)
        {
            _charRoot.FindChild("Job").gameObject.SetActive(false);

            _charRoot.FindChild("StaticLabel1").FindChild("Stat1").gameObject.SetActive(false);
            _charRoot.FindChild("StaticLabel1").FindChild("PlusStat1").gameObject.SetActive(false);

            _charRoot.FindChild("StaticLabel2").FindChild("Stat2").gameObject.SetActive(false);
            _charRoot.FindChild("StaticLabel2").FindChild("PlusStat2").gameObject.SetActive(false);

            _charRoot.FindChild("StaticLabel3").FindChild("Stat3").gameObject.SetActive(false);
            _charRoot.FindChild("StaticLabel3").FindChild("PlusStat3").gameObject.SetActive(false);

            _infoCard.setCard(null, BaseCard.CardType.Character_Sacntum_Selected, false, null);
        }
        else
        {
            DesignCharacter table = TableManager.Instance.GetDesignCharacter(_infoCharacter._designId);
            DesignCharacterJob jobTable = TableManager.Instance.GetDesignCharacterJob(table._job);

            UILabel staticLabel = null;
            UILabel statLabel = null;
            UILabel plusStatLabel = null;
            // 생산력
            staticLabel = _charRoot.FindChild("StaticLabel1").GetComponent<UILabel>();
            staticLabel.gameObject.SetActive(true);
            statLabel = staticLabel.transform.FindChild("Stat1").GetComponent<UILabel>();
            statLabel.gameObject.SetActive(true);
            plusStatLabel = staticLabel.transform.FindChild("PlusStat1").GetComponent<UILabel>();
            plusStatLabel.gameObject.SetActive(true);

            int plusStat = 0;
            // plus Stat
            var isAdjustStat = Character.GetSkill(_infoCharacter, DesignSkill.eSkill.deploy_newessence_stat_condition, (int)_newEssenceData._needStatType);
            foreach(DesignSkillFunction skillEffect in isAdjustStat)
            {
                plusStat += (int)skillEffect.getValue();
            }

            // Row text is written only for Normal job types; for other types the labels are
            // activated but keep their previous text. The bonus is total minus base, plus the
            // skill bonus on the required row: base 100, total 120 and skill +15 on a Produce
            // sanctum give "+ 35". Zero or less hides the bonus label.
            if (jobTable._type == (int)DesignCharacterJob.JobType.Normal)
            {
                staticLabel.text = TableManager.String(25011);
                statLabel.text = string.Format("{0:N0}", _infoCharacter.getProduceBase());

                int plusStatValue = _infoCharacter.getProduce() - _infoCharacter.getProduceBase();
                if (_newEssenceData._needStatType == (int)NewEssenceData.StatType.Produce)
                {
                    plusStatValue += plusStat;
                }
                if (0 < plusStatValue)
                {
                    plusStatLabel.text = string.Format("+ {0:N0}", plusStatValue);
                    plusStatLabel.gameObject.SetActive(true);
                }
                else
                {
                    plusStatLabel.gameObject.SetActive(false);
                }
            }

            // 채굴력
            staticLabel = _charRoot.FindChild("StaticLabel2").GetComponent<UILabel>();
            staticLabel.gameObject.SetActive(true);
            statLabel = staticLabel.transform.FindChild("Stat2").GetComponent<UILabel>();
            statLabel.gameObject.SetActive(true);

            plusStatLabel = staticLabel.transform.FindChild("PlusStat2").GetComponent<UILabel>();
            plusStatLabel.gameObject.SetActive(true);

            if (jobTable._type == (int)DesignCharacterJob.JobType.Normal)
            {
                staticLabel.text = TableManager.String(25012);
                statLabel.text = string.Format("{0:N0}", _infoCharacter.getExcavateBase());
                int plusStatValue = _infoCharacter.getExcavate() - _infoCharacter.getExcavateBase();
                if (_newEssenceData._needStatType == (int)NewEssenceData.StatType.Excavate)
                {
                    plusStatValue += plusStat;
                }
                if (0 < plusStatValue)
                {
                    plusStatLabel.text = string.Format("+ {0:N0}", plusStatValue);
                    plusStatLabel.gameObject.SetActive(true);
                }
                else
                {
                    plusStatLabel.gameObject.SetActive(false);
                }
            }

            // 운반력
            staticLabel = _charRoot.FindChild("StaticLabel3").GetComponent<UILabel>();
            staticLabel.gameObject.SetActive(true);
            statLabel = staticLabel.transform.FindChild("Stat3").GetComponent<UILabel>();
            statLabel.gameObject.SetActive(true);
            plusStatLabel = staticLabel.transform.FindChild("PlusStat3").GetComponent<UILabel>();
            plusStatLabel.gameObject.SetActive(true);

            if (jobTable._type == (int)DesignCharacterJob.JobType.Normal)
            {
                staticLabel.text = TableManager.String(25013);
                statLabel.text = string.Format("{0:N0}", _infoCharacter.getTransportBase());
                int plusStatValue = _infoCharacter.getTransport() - _infoCharacter.getTransportBase();
                if (_newEssenceData._needStatType == (int)NewEssenceData.StatType.Transport)
                {
                    plusStatValue += plusStat;
                }
                if (0 < plusStatValue)
                {
                    plusStatLabel.text = string.Format("+ {0:N0}", plusStatValue);
                    plusStatLabel.gameObject.SetActive(true);
                }
                else
                {
                    plusStatLabel.gameObject.SetActive(false);
                }
            }

            // Raw total of the required stat, without the skill bonus, which UpdateSanctumInfo
            // adds.
            if (_newEssenceData._needStatType == (int)NewEssenceData.StatType.Produce)
            {
                stat = _infoCharacter.getProduce();
            }
            else if (_newEssenceData._needStatType == (int)NewEssenceData.StatType.Excavate)
            {
                stat = _infoCharacter.getExcavate();
            }
            else if (_newEssenceData._needStatType == (int)NewEssenceData.StatType.Transport)
            {
                stat = _infoCharacter.getTransport();
            }

            _infoCard.setCard(_infoCharacter, BaseCard.CardType.Character_Sacntum_Selected, false, null);
        }

        UpdateSanctumInfo(stat);
    }

    /// <summary>
    /// Estimates this player's share of one production run. Active sharers are ranked by stat. Each
    /// gets a weight from its stat above the lowest one plus a configured per-rank bonus, and the
    /// player's percentage and amount come from their weight over the sum. Returns zeros when
    /// myStat is 0, when nobody qualifies, or when the player is absent or has weight 0.
    /// </summary>
    public void CalcMakeValue(int myStat, out int distRatingValue, out long distMakeValue)
    {
        if (0 == myStat)
        {
            distRatingValue = 0;
            distMakeValue = 0;
            return;
        }

        List<NewEssenceUser> orderList = new List<NewEssenceUser>();

        foreach (NewEssenceUser user in _newEssenceData._userList)
        {
            // Empty slots have userId 0. Other users count only with a deployed character and a
            // nonzero remaining count, while the player's own entry is always kept.
            if (user._userId == 0)
            {
                continue;
            }

            if (user._userId != Global.Instance._GameData._userId)
            {
                if (user._charIdx == 0 || user._remainCount == 0)
                {
                    continue;
                }
            }

            if (user._userId == Global.Instance._GameData._userId)
            {
                // Writes the preview stat into the entry held by _newEssenceData._userList itself,
                // so it stays there after this call; the copy made next is what gets sorted.
                user._charStat = myStat;
            }

            NewEssenceUser newEssenceUser = new NewEssenceUser(user._userId, user._slot, user._charIdx, user._charStat, user._remainCount, user._getEssence);
            orderList.Add(newEssenceUser);
        }

        if (orderList.Count == 0)
        {
            distRatingValue = 0;
            distMakeValue = 0;
            return;
        }

        // Descending order, so index 0 is rank 1 and the last element holds the lowest stat.
        orderList.Sort(SortByStat);

        // Game config supplies the weight multiplier and two comma lists paired by position into
        // rank → bonus. Parsing throws on non-numeric text, and the rank list must be at least as
        // long as the value list.
        double balance = double.Parse(TableManager.GameConfig("NEP_BALANCE"));
        string[] keys = TableManager.GameConfig("NEP_BALANCERANK").Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
        string[] values = TableManager.GameConfig("NEP_BALANCEVALUE").Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
        Dictionary<int, int> balancePerRank = new Dictionary<int, int>();
        for (int i = 0; i < values.Length; i++)
        {
            balancePerRank.Add(int.Parse(keys[i]), int.Parse(values[i]));
        }

        List<int> productValue = new List<int>();
        // Worked example: sorted stats 300, 200, 100 with rank bonuses 30, 20, 10 and balance 1.5
        // give influences 230, 120, 10, weights 345, 180, 15 and a sum of 540. Every rank from 1
        // to the list count needs an entry in balancePerRank, or the lookup throws.
        int first = orderList[orderList.Count - 1]._charStat;
        int valueSum = 0;
        for (int i = 0; i < orderList.Count; i++)
        {
            int charStat = orderList[i]._charStat;

            int influence = charStat - first + balancePerRank[i + 1];
            int individual = (int)Math.Truncate(influence * balance);
            productValue.Add(individual);

            valueSum += individual;
        }

        int ratingValue = 0;
        long distributeMakeValue = 0;

        for (int i = 0; i < orderList.Count; i++)
        {
            if (productValue[i] == 0)
            {
                continue;
            }

            if (orderList[i]._userId == Global.Instance._GameData._userId)
            {
                // Continuing the example, a player with weight 180 gets 180/540 = 0.333, shown as
                // 33, and with _makeItemValue 1000 receives 333. Both values are truncated, not
                // rounded.
                ratingValue = (int)Math.Truncate(((double)productValue[i] / (double)valueSum) * 100);
                distributeMakeValue = (long)Math.Truncate(_designNewEssenceProduction._makeItemValue * ((double)productValue[i] / (double)valueSum));
                break;
            }
        }

        distRatingValue = ratingValue;
        distMakeValue = distributeMakeValue;
    }

    /// <summary>
    /// Close shuts the popup. Setting deploys the selected character, or offers to send an empty
    /// deployment when nothing is selected.
    /// </summary>
    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("Setting"))
        {
            // No selection: a confirmation appears only when a character is currently deployed,
            // and its Yes sends a deploy without a character. Otherwise the press does nothing.
            if (_infoCharacter == null)
            {
                if (0 < _newEssenceData._myEssence._charIdx)
                {
                    MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 53692, WarningEmptyDeploy);
                }
                return;
            }

            if (_infoCharacter != null)
            {
                // Same required-stat total plus skill bonus as the preview. Below _needStat the
                // request is refused with an on-screen message.
                int stat = 0;
                if (_newEssenceData._needStatType == (int)NewEssenceData.StatType.Produce)
                {
                    stat = _infoCharacter.getProduce();
                }
                else if (_newEssenceData._needStatType == (int)NewEssenceData.StatType.Excavate)
                {
                    stat = _infoCharacter.getExcavate();
                }
                else if (_newEssenceData._needStatType == (int)NewEssenceData.StatType.Transport)
                {
                    stat = _infoCharacter.getTransport();
                }
                // plus Stat
                var isAdjustStat = Character.GetSkill(_infoCharacter, DesignSkill.eSkill.deploy_newessence_stat_condition, (int)_newEssenceData._needStatType);
                foreach (DesignSkillFunction skillEffect in isAdjustStat)
                {
                    stat += (int)skillEffect.getValue();
                }

                if (stat < _designNewEssenceProduction._needStat)
                {
                    InstanceMsg.Instance.AddMsg(53628, InstanceMsg.Position.Top, 1);
                    return;
                }
            }

            // World and city come from the global game data, slot and essence identifiers come
            // from this sanctum, and the pressed button is attached to the request.
            WWWDeployNewEssence www = WebConnector.Instance.Add<WWWDeployNewEssence>();
            www._inputParam._worldId = Global.Instance._GameData._otherWorldID;
            www._inputParam._cityId = Global.Instance._GameData._otherWorldCityID;
            www._inputParam._slot = _newEssenceData._myEssence._slot;
            www._inputParam._newEssenceIdx = _newEssenceData._idx;
            www._inputParam._newEssenceId = _newEssenceData._essenceId;
            www._inputParam._slot = _newEssenceData._myEssence._slot;

            if (_infoCharacter != null)
            {
                www._inputParam._charIdx = _infoCharacter._idx;
                www._inputParam._charId = _infoCharacter._designId;
            }
            www._reqButton = btn;
            www.Req();
        }
    }

    /// <summary>
    /// Confirmation callback. Yes sends the deploy request without setting the character fields,
    /// and the message box is closed whichever button was pressed.
    /// </summary>
    void WarningEmptyDeploy(GameObject popupObj, UIButton btn)
    {
        if (btn.gameObject.name.Equals("Yes"))
        {
            WWWDeployNewEssence www = WebConnector.Instance.Add<WWWDeployNewEssence>();
            www._inputParam._worldId = Global.Instance._GameData._otherWorldID;
            www._inputParam._cityId = Global.Instance._GameData._otherWorldCityID;
            www._inputParam._slot = _newEssenceData._myEssence._slot;
            www._inputParam._newEssenceIdx = _newEssenceData._idx;
            www._inputParam._newEssenceId = _newEssenceData._essenceId;
            www._inputParam._slot = _newEssenceData._myEssence._slot;
            www._reqButton = btn;
            www.Req();
        }

        MsgBox.Instance.Close(popupObj);
    }

    /// <summary>
    /// The reversed comparison sorts by _charStat in descending order; entries with equal stats
    /// have no guaranteed order, because List.Sort is unstable.
    /// </summary>
    static int SortByStat(NewEssenceUser user1, NewEssenceUser user2)
    {
        return user2._charStat.CompareTo(user1._charStat);
    }

}
