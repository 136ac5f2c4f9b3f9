/*
 * Shows one sanctum's state: its production card, the deployed character's stats, the material,
 * the production countdown and progress, and one row per share slot with each sharer's join state
 * and estimated essence. InitPopup builds the cards and then calls UpdateCharacterInfo and
 * UpdateSanctumInfo, which are public so the view can be refreshed later. UpdateCharacterInfo
 * re-reads the sanctum from the inventory, while UpdateSanctumInfo relies on the design row cached
 * by InitPopup. Tapping the character card opens PopupSacntumCharacter for the same sanctum, the
 * player's own slot opens PopupSanctumJoin, and Cancel asks before sending a close request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupSanctum : PopupBase
{
    public long _sanctumIdx;

    /// <summary>
    /// Cached by InitPopup; UpdateSanctumInfo, RequestAttend and CalcMakeValue read it, so
    /// InitPopup must run before them.
    /// </summary>
    private DesignNewEssenceProduction _designNewEssenceProduction;

    private CharacterCard _characterCard;

    /// <summary>
    /// Reloaded from the inventory by UpdateCharacterInfo; other methods use whichever copy was
    /// loaded last.
    /// </summary>
    private NewEssenceData _newEssenceData;

    public void InitPopup(long sanctumIdx)
    {
        _sanctumIdx = sanctumIdx;

        _newEssenceData = Global.Instance.GetInventory().GetNewEssence(_sanctumIdx);
        // An unknown sanctum leaves the popup unpopulated.
        if (_newEssenceData == null)
        {
            return;
        }

        UISprite icon = null;
        UILabel label = null;

        GameObject prefab = ResManager.GetObject("OtherWorld/Prefab/", "Prefab_SanctumCard");
        Transform transform = this.transform.Find("SanctumIcon");
        // Existing children are removed before the prefab is added, so calling InitPopup again
        // does not stack duplicate cards. The local named transform hides the component's
        // property, hence the explicit this.transform below.
        Util.RemoveChild(transform, true);

        _designNewEssenceProduction = TableManager.Instance.getNewEssenceProduction(_newEssenceData._essenceId);

        GameObject obj = NGUITools.AddChild(transform.gameObject, prefab);

        AnimationSequence aniSeq = obj.transform.Find("Sanctum").Find("axis").gameObject.AddComponent<AnimationSequence>();
        // The design row's _animation selects the sequence played on the sanctum card.
        aniSeq.PlaySequence(_designNewEssenceProduction._animation);

        icon = obj.transform.Find("JobIcon").GetComponent<UISprite>();
        // The job icon follows the required stat type; any other value keeps the prefab's sprite.
        NewEssenceData.StatType statType = (NewEssenceData.StatType)_newEssenceData._needStatType;
        if (statType == NewEssenceData.StatType.Excavate)
        {
            icon.spriteName = "jobicon-excavate";
        }
        else if (statType == NewEssenceData.StatType.Produce)
        {
            icon.spriteName = "jobicon-manage";
        }
        else if (statType == NewEssenceData.StatType.Transport)
        {
            icon.spriteName = "jobicon-labor";
        }

        label = obj.transform.Find("Name").GetComponent<UILabel>();
        label.text = TableManager.String(_designNewEssenceProduction._name);

        label = obj.transform.Find("LV").GetComponent<UILabel>();
        label.text = "" + _designNewEssenceProduction._level;

        prefab = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
        transform = this.transform.Find("CharacterInfo").Find("CharacterPosition");
        Util.RemoveChild(transform, true);

        obj = NGUITools.AddChild(transform.gameObject, prefab);
        obj.name = "SelectedCard";
        _characterCard = obj.GetComponent<CharacterCard>();
        // Tapping the character card sends the "SelectCharacterCard" message, which opens the
        // character picker.
        SceneDirector.BuildButtonMessage(obj, this, "SelectCharacterCard");

        UpdateCharacterInfo();
        UpdateSanctumInfo();

        // 튜토리얼 체크 - 성채건설
        Tutorial.CheckTutorial(DesignTutorial.Group.FirstSanctum);
    }

    public void UpdateCharacterInfo()
    {
        // Re-fetched on every call, so changes made since InitPopup show up here.
        _newEssenceData = Global.Instance.GetInventory().GetNewEssence(_sanctumIdx);
        if (_newEssenceData == null)
        {
            return;
        }

        Transform jobTransform = this.transform.Find("CharacterInfo").Find("CharacterStat");
        Character data = Global.Instance.GetInventory().GetCharacterData(_newEssenceData._myEssence._charIdx);

        _characterCard.setCard(data, BaseCard.CardType.Character_Sacntum_Selected, false, null);

        UILabel label = null;

        label = jobTransform.FindChild("Job").GetComponent<UILabel>();
        // When no character is found, the card is cleared and the job and stat labels are blank.
        if (data != null)
        {
            DesignCharacterJob job = data.getDesignCharacterJob();
            label.text = TableManager.String(job._name);
        }
        else
        {
            label.text = "";
        }


        // The skill bonus is added only to the stat of the sanctum's required type, and the other
        // two show plain totals. For example, on an Excavate sanctum, excavate 80 with a bonus of
        // 20 shows 100 in Stat2.
        int plusStat = 0;
        // plus Stat
        if (data != null)
        {
            var isAdjustStat = Character.GetSkill(data, DesignSkill.eSkill.deploy_newessence_stat_condition, (int)_newEssenceData._needStatType);
            foreach (DesignSkillFunction skillEffect in isAdjustStat)
            {
                plusStat += (int)skillEffect.getValue();
            }
        }
        label = jobTransform.Find("StaticLabel1").Find("Stat1").GetComponent<UILabel>();
        if (_newEssenceData._needStatType == (int)NewEssenceData.StatType.Produce)
        {
            label.text = data == null ? string.Empty : (data.getProduce() + plusStat).ToString();
        }
        else
        {
            label.text = data == null ? string.Empty : data.getProduce().ToString();
        }

        label = jobTransform.Find("StaticLabel2").Find("Stat2").GetComponent<UILabel>();
        if (_newEssenceData._needStatType == (int)NewEssenceData.StatType.Excavate)
        {
            label.text = data == null ? string.Empty : (data.getExcavate() + plusStat).ToString();
        }
        else
        {
            label.text = data == null ? string.Empty : data.getExcavate().ToString();
        }

        label = jobTransform.Find("StaticLabel3").Find("Stat3").GetComponent<UILabel>();
        if (_newEssenceData._needStatType == (int)NewEssenceData.StatType.Transport)
        {
            label.text = data == null ? string.Empty : (data.getTransport() + plusStat).ToString();
        }
        else
        {
            label.text = data == null ? string.Empty : data.getTransport().ToString();
        }
    }

    void SelectCharacterCard(UIButton btn)
    {
        // Opens the character picker for this same sanctum.
        PopupSacntumCharacter popup = PopupManager.Instance.Show<PopupSacntumCharacter>(PopupManager.PopupType.SacntumCharacter, Define.PopupAnimation.Open);
        popup.InitPopup(_sanctumIdx);
    }

    public void UpdateSanctumInfo()
    {
        Transform transform = this.transform.Find("BottomInfo");

        GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
        Transform itemIconPosition = transform.Find("Resouce").Find("ItemIconPosition");

        Util.RemoveChild(itemIconPosition, true);

        // The material card is built from a new Item carrying the material type and amount, not
        // from an inventory item.
        Item mat = new Item();
        mat._designId = _newEssenceData._materialItemType;
        mat._count = _newEssenceData._materialItemValue;
        mat._isCondition = true;

        ItemCard itemIconCard = (NGUITools.AddChild(itemIconPosition.gameObject, prefab)).GetComponent<ItemCard>();
        itemIconCard.setCard(mat, BaseCard.CardType.Item_Normal, false, null);

        UILabel label = null;

        label = transform.Find("CountLabel").GetComponent<UILabel>();
        // Runs left = design total minus runs already made, shown next to the total.
        label.text = string.Format(TableManager.String(106403), _designNewEssenceProduction._makeCount - _newEssenceData._makeCount, _designNewEssenceProduction._makeCount);

        TimeSpan timeSpan;
        // The next run is due _makeFirstTime minutes after _lastProduceTime before the first run,
        // and _makeTime minutes after it later. Now is UTC plus 9 hours, so _lastProduceTime is
        // compared on that clock. Last 12:00, interval 60 and now 12:45 give 15; the int cast
        // truncates, and an overdue run shows a negative count.
        if (_newEssenceData._makeCount == 0)
        {
            timeSpan = _newEssenceData._lastProduceTime.AddMinutes(_designNewEssenceProduction._makeFirstTime) - DateTime.UtcNow.AddHours(9);
        }
        else
        {
            timeSpan = _newEssenceData._lastProduceTime.AddMinutes(_designNewEssenceProduction._makeTime) - DateTime.UtcNow.AddHours(9);
        }
        label = transform.Find("TimeLabel").GetComponent<UILabel>();
        label.text = string.Format(TableManager.String(106404), (int)timeSpan.TotalMinutes);

        label = transform.Find("AmountLabel").GetComponent<UILabel>();
        label.text = string.Format(TableManager.String(106405), _designNewEssenceProduction._makeItemValue);

        // Progress is elapsed minutes over the same interval; for example, 45 of 60 gives 0.75.
        TimeSpan dif = DateTime.UtcNow.AddHours(9) - _newEssenceData._lastProduceTime;
        UISlider slider = transform.Find("Slider").GetComponent<UISlider>();
        if (_newEssenceData._makeCount == 0)
        {
            slider.value = (float)dif.TotalMinutes / _designNewEssenceProduction._makeFirstTime;
        }
        else
        {
            slider.value = (float)dif.TotalMinutes / _designNewEssenceProduction._makeTime;
        }

        // Share layouts are children named by sharer count. Those named 2 up to one below
        // _maxCurrentShare are hidden and the one named _maxCurrentShare is shown; with 4, "2" and
        // "3" are hidden and "4" is shown.
        for (int i = 2; i < _designNewEssenceProduction._maxCurrentShare; ++i)
        {
            Transform trUsers = transform.Find("" + i);
            if (null != trUsers)
            {
                trUsers.gameObject.SetActive(false);
            }
        }

        int mySlot = _newEssenceData._myEssence._slot;
        Transform trSharer = transform.Find("" + _designNewEssenceProduction._maxCurrentShare);
        trSharer.gameObject.SetActive(true);

        Transform trPlayer;
        Dictionary<int, long> dicMakeValue = CalcMakeValue();
        // Row i shows slot i. Rows other than the player's read _userList[i], so the list needs an
        // entry for each of them.
        for (int i = 0; i < _designNewEssenceProduction._maxCurrentShare; ++i)
        {
            trPlayer = trSharer.Find("Player" + (i + 1));

            UIButton joinPlayerBtn = trPlayer.Find("JoinBtn").GetComponent<UIButton>();
            UILabel joinLabel = trPlayer.Find("JoinBtn").Find("StaticLabel").GetComponent<UILabel>();
            UILabel amountLabel = trPlayer.Find("Amount").GetComponent<UILabel>();

            // The player's own slot is blue, labelled by their remaining count and wired to
            // RequestAttend. Other slots are red while the sharer has runs left and gray
            // otherwise.
            if (i == mySlot)
            {
                joinPlayerBtn.normalSprite = "bigbt01-blue";

                if (_newEssenceData._myEssence._remainCount == 0)
                {
                    joinLabel.text = TableManager.String(106409);
                }
                else
                {
                    joinLabel.text = string.Format(TableManager.String(106408), _newEssenceData._myEssence._remainCount);
                }

                SceneDirector.BuildButtonMessage(joinPlayerBtn.gameObject, this, "RequestAttend");
            }
            else if (0 < _newEssenceData._userList[i]._remainCount)
            {
                joinPlayerBtn.normalSprite = "bigbt01-red";
                joinLabel.text = TableManager.String(106411);
            }
            else
            {
                joinPlayerBtn.normalSprite = "bigbt01-gray";
                joinLabel.text = TableManager.String(106412);
            }

            Transform player_in = joinPlayerBtn.transform.Find("BG").Find("Player_in");
            player_in.gameObject.SetActive(i == mySlot);
            // null means no sharer qualified, so every row shows 0. A slot missing from the
            // dictionary also shows 0, because TryGetValue leaves the default.
            if (dicMakeValue == null)
            {
                amountLabel.text = "0";
            }
            else
            {
                long makeValue = 0;
                dicMakeValue.TryGetValue(i, out makeValue);
                amountLabel.text = String.Format("{0:N0}", makeValue);
            }
        }
    }

    /// <summary>
    /// Joining needs a deployed character and room for more runs: design total minus runs made
    /// minus the player's own remaining count must be positive. For example, total 10, made 4 and
    /// remaining 6 give 0, and the request is refused.
    /// </summary>
    public void RequestAttend(UIButton btn)
    {
        if (_newEssenceData._myEssence._charIdx == 0)
        {
            InstanceMsg.Instance.AddMsg(53692, InstanceMsg.Position.Top, 1);

            return;
        }

        int remainCount = _designNewEssenceProduction._makeCount - _newEssenceData._makeCount - _newEssenceData._myEssence._remainCount;
        if (remainCount <= 0)
        {
            InstanceMsg.Instance.AddMsg(53693, InstanceMsg.Position.Top, 1);

            return;
        }

        PopupSanctumJoin popup = PopupManager.Instance.Show<PopupSanctumJoin>(PopupManager.PopupType.SanctumJoin, Define.PopupAnimation.Open);
        popup.InitPopup(_newEssenceData._idx);
    }

    /// <summary>
    /// Estimated essence per slot for one run, keyed by _slot. Every sharer, including the player,
    /// is filtered the same way (remaining count, character, nonzero stat), and no stat is
    /// overridden. Returns null when nobody qualifies.
    /// </summary>
    public Dictionary<int, long> CalcMakeValue()
    {
        List<NewEssenceUser> orderList = new List<NewEssenceUser>();

        foreach (NewEssenceUser user in _newEssenceData._userList)
        {
            if (user._userId == 0)
            {
                continue;
            }

            if (user._remainCount == 0)
            {
                continue;
            }

            if (user._charIdx == 0 || user._charStat == 0)
            {
                continue;
            }

            NewEssenceUser newEssenceUser = new NewEssenceUser(user._userId, user._slot, user._charIdx, user._charStat, user._remainCount, user._getEssence);
            orderList.Add(newEssenceUser);
        }

        if (orderList.Count == 0)
        {
            return null;
        }

        // Descending by stat, so index 0 is rank 1 and the last entry holds the lowest stat, which
        // is used as the baseline.
        orderList.Sort(SortByStat);

        Dictionary<int, long> retDivideDic = new Dictionary<int, long>();

        // Config is parsed as in the picker: the multiplier plus rank → bonus pairs, which need an
        // entry for every rank up to the number of sharers.
        double balance = double.Parse(TableManager.GameConfig("NEP_BALANCE"));
        string[] keys = TableManager.GameConfig("NEP_BALANCERANK").Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
        string[] values = TableManager.GameConfig("NEP_BALANCEVALUE").Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
        Dictionary<int, int> balancePerRank = new Dictionary<int, int>();
        for (int i = 0; i < values.Length; i++)
        {
            balancePerRank.Add(int.Parse(keys[i]), int.Parse(values[i]));
        }

        List<int> productValue = new List<int>();
        int first = orderList[orderList.Count - 1]._charStat;
        int valueSum = 0;
        for (int i = 0; i < orderList.Count; i++)
        {
            int charStat = orderList[i]._charStat;

            // Weight = stat above the lowest plus the rank bonus, times balance, truncated. Stats
            // 300 and 100 with bonuses 30 and 10 and balance 1.5 give 345 and 15, a sum of 360.
            int influence = charStat - first + balancePerRank[i + 1];
            int individual = (int)Math.Truncate(influence * balance);
            productValue.Add(individual);

            valueSum += individual;
        }

        for (int i = 0; i < orderList.Count; i++)
        {
            if (productValue[i] == 0)
            {
                continue;
            }

            // Amount = _makeItemValue × weight / sum, truncated; continuing, 1000 × 345/360 gives
            // 958 and 1000 × 15/360 gives 41. Zero weights get no entry, and a repeated _slot
            // would make Add throw.
            int distributeMakeValue = (int)Math.Truncate(_designNewEssenceProduction._makeItemValue * ((double)productValue[i] / (double)valueSum));
            retDivideDic.Add(orderList[i]._slot, distributeMakeValue);
        }

        return retDivideDic;
    }

    /// <summary>
    /// Close shuts the popup, and Cancel asks for confirmation with CloseSanctum as the callback.
    /// </summary>
    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("Cancel"))
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 106506, CloseSanctum);
        }
    }

    /// <summary>
    /// Confirmation callback. Yes sends a close request for this sanctum, and the message box is
    /// closed whichever button was pressed.
    /// </summary>
    void CloseSanctum(GameObject popupObj, UIButton btn)
    {
        if (btn.gameObject.name.Equals("Yes"))
        {
            WWWCloseNewEssence www = WebConnector.Instance.Add<WWWCloseNewEssence>();
            www._inputParam._worldId = Global.Instance._GameData._otherWorldID;
            www._inputParam._cityId = Global.Instance._GameData._otherWorldCityID;
            www._inputParam._slot = _newEssenceData._myEssence._slot;
            www._inputParam._newEssenceIdx = _newEssenceData._idx;
            www._inputParam._newEssenceId = _newEssenceData._essenceId;
            // The world tile holding this sanctum supplies the tile id and index, and it is used
            // without a null check, so a tile must exist.
            OtherWorldTile otherWorld = Global.Instance.GetInventory().GetOtherWorldBySanctumIdx(_newEssenceData._idx);
            www._inputParam._tileId = otherWorld._tileId;
            www._inputParam._tileIdx = otherWorld._idx;
            www._reqButton = btn;
            www.Req();
        }

        MsgBox.Instance.Close(popupObj);
    }

    /// <summary>
    /// Same descending comparer as the picker popup; index 0 ends up with the highest stat.
    /// </summary>
    static int SortByStat(NewEssenceUser user1, NewEssenceUser user2)
    {
        return user2._charStat.CompareTo(user1._charStat);
    }
}
