/*
 * Runs the shop popup for building a camp or a suppressor on one selected world. InitPopup caches
 * the player's record and table row for that world, then fills two grids: a camp grid, with camps
 * for this world's group first and the others greyed by a Disable overlay, and an etc grid with a
 * single suppressor card. It then opens the camp tab, which selects that tab's first card.
 * Selecting a card fills the shared FacilityInfo panel with requirement lines, shown in red where
 * a check fails, and remembers the card's Select marker in _selectedCard. Pressing Construct
 * reruns the checks in a fixed order and, if all pass, sends a construct request for the camp (its
 * id read back from the card's name) or for the suppressor.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupCampShop : PopupBase
{
    public enum Tab
    {
        None,
        Camp,
        Etc,
    }

    /// <summary>
    /// Active tab. It stays None until InitPopup opens the camp tab, and Message reads it to choose
    /// which construct request to send.
    /// </summary>
    private Tab _tab = Tab.None;

    /// <summary>
    /// Set from the InitPopup argument. _world is the player's inventory record for this id and
    /// _designWorld is its table row; the checks below read both.
    /// </summary>
    private int _worldID;
    private World _world;
    private DesignWorld _designWorld;

    // ui
    private UIScrollView _campScrollView;
    private UIScrollView _etcScrollView;

    private UILabel _money;
    private UILabel _cash;

    // objects
    private GameObject _prefabCampShopCard;
    private GameObject _prefabCampItem;
    /// <summary>
    /// Select marker of the highlighted card, shared by both tabs. On the camp tab its parent is
    /// the card whose name holds the camp id, which Message parses when Construct is pressed.
    /// </summary>
    private Transform _selectedCard;

    public void InitPopup(int selectWorldID)
    {
        // A negative id returns at once, leaving every field unset and the popup unfilled.
        if (selectWorldID < 0)
            return;

        _worldID = selectWorldID;
        _world = Global.Instance.GetInventory().GetWorld(_worldID);
        _designWorld = TableManager.Instance.GetWorld(_worldID);

        // prefab
        _prefabCampShopCard = ResManager.GetObject("Prefab/Object/", "Prefab_CampShopCard");
        _prefabCampItem = ResManager.GetObject("Prefab/Object/", "Prefab_CampItem");

        // ui
        _money = transform.Find("Money").FindChild("Count").GetComponent<UILabel>();
        _cash = transform.Find("Cash").FindChild("Count").GetComponent<UILabel>();
        _campScrollView = transform.Find("CampList").Find("ScrollView").GetComponent<UIScrollView>();
        _etcScrollView = transform.Find("ETCList").Find("ScrollView").GetComponent<UIScrollView>();

        // MENUOPEN_SUPPRESSOR is parsed as an int, and a non-numeric value throws. When it is
        // positive, the etc tab shows only once the player's honor index reaches it: with 3
        // configured, index 2 hides the tab and index 3 shows it. Zero or less always hides the
        // tab.
        int suppressorOpen = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_SUPPRESSOR"));
        if (0 < suppressorOpen)
        {
            DesignHonor designHonorMy = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
            transform.Find("TabETC").gameObject.SetActive(suppressorOpen <= designHonorMy._index);
        }
        else
        {
            transform.Find("TabETC").gameObject.SetActive(false);
        }

        // Order matters here. InitList needs the prefabs, scroll views and _designWorld set above,
        // and UpdateCampList must run after it because its first-card selection reads the filled
        // grids.
        InitList();
        UpdateMoneyInfo();

        UpdateCampList(Tab.Camp);
    }

    public void UpdateMoneyInfo()
    {
        if (null != _money)
        {
            // N0 formats with group separators and no decimals, e.g. 1234567 becomes 1,234,567
            // under an en-US culture.
            _money.text = System.String.Format("{0:N0}", Global.Instance._GameData._gold);
        }
        if (null != _cash)
        {
            // The cash figure shown is paid cash plus event cash added together.
            _cash.text = System.String.Format("{0:N0}", Global.Instance._GameData._cash + Global.Instance._GameData._eventCash);
        }
    }

    private void InitList()
    {
        // camp card list
        UIGrid campListGrid = _campScrollView.transform.Find("Grid").GetComponent<UIGrid>();
        // Existing children are removed first, so a second call rebuilds the cards instead of
        // adding duplicates.
        Util.RemoveChild(campListGrid.transform);

        // Cards follow GetDesignSortWorldCampList order, so camps buildable in this world's group
        // come first.
        List<DesignWorldCamp> list = GetDesignSortWorldCampList(_designWorld._group);
        foreach (DesignWorldCamp designCamp in list)
        {
            AddCampCard(campListGrid, designCamp);
        }

        campListGrid.Reposition();

        // etc card
        campListGrid = _etcScrollView.transform.Find("Grid").GetComponent<UIGrid>();
        Util.RemoveChild(campListGrid.transform);
        
        // The etc grid always gets exactly one card, named SuppressorCard. It uses the same card
        // prefab with a fixed sprite, no level text and this world's suppressor build price.
        var item = NGUITools.AddChild(campListGrid.gameObject, _prefabCampShopCard);
        item.name = "SuppressorCard";
        GameObject campItem = NGUITools.AddChild(item.transform.FindChild("CampPosition").gameObject, _prefabCampItem);
        Transform campIcon = campItem.transform.FindChild("CampIcon");
        UISprite campItemIcon = campIcon.FindChild("Icon").GetComponent<UISprite>();
        campItemIcon.spriteName = "Suppressor";
        
        UILabel campItemName = campIcon.FindChild("Name").GetComponent<UILabel>();
        campItemName.text = TableManager.String(106521);
        
        UILabel campItemLevel = campIcon.FindChild("Lv").GetComponent<UILabel>();
        campItemLevel.text = System.String.Empty;
        
        UILabel costLabel = item.transform.FindChild("Cost").GetComponent<UILabel>();
        costLabel.text = System.String.Format("{0:N0}", _designWorld._suppressorBuildPrice);

        // Clicks on this card go to SelectEtcCard.
        SceneDirector.BuildButtonMessage(item, this, "SelectEtcCard");
        
        campListGrid.Reposition();
    }

    private void UpdateCampList(Tab tab)
    {
        // Both tabs' On/Off children and both lists are switched from the same value, so one tab
        // appears on when _tab is Camp or Etc. With None, both lists hide and no card is selected.
        _tab = tab;

        transform.Find("TabCamp").Find("On").gameObject.SetActive(_tab == Tab.Camp);
        transform.Find("TabCamp").Find("Off").gameObject.SetActive(_tab != Tab.Camp);

        transform.Find("TabETC").Find("On").gameObject.SetActive(_tab == Tab.Etc);
        transform.Find("TabETC").Find("Off").gameObject.SetActive(_tab != Tab.Etc);

        transform.Find("CampList").gameObject.SetActive(_tab == Tab.Camp);
        transform.Find("ETCList").gameObject.SetActive(_tab == Tab.Etc);

        // Selecting the first card also refreshes the FacilityInfo panel for the new tab.
        FirstSelect();
    }

    void FirstSelect()
    {
        Transform list = null;
       
        // The first grid child is taken, so the list must already hold at least one card. On the
        // camp tab that is the first entry of the sorted list.
        if (_tab == Tab.Camp)
        {
            list = _campScrollView.transform.Find("Grid");
            Transform firstCamp = list.GetChild(0);
            SelectCampCard(firstCamp.GetComponent<UIButton>());
        }
        else if (_tab == Tab.Etc)
        {
            list = _etcScrollView.transform.Find("Grid");
            Transform firstCamp = list.GetChild(0);
            SelectEtcCard(firstCamp.GetComponent<UIButton>());
        }
    }

    private void UpdateCampInfo(int campId)
    {
        // Fills the shared FacilityInfo panel for one camp; UpdateEtcInfo writes the same labels
        // for the suppressor.
        DesignWorldCamp designWorldCamp = TableManager.Instance.GetDesignWorldCamp(campId);

        // info
        Transform facilityInfo = transform.Find("FacilityInfo");

        // name
        UILabel campName = facilityInfo.FindChild("Name").GetComponentInChildren<UILabel>();
        campName.text = TableManager.String(designWorldCamp._name);

        // description
        UILabel campDesc = facilityInfo.FindChild("CampDesc").GetComponentInChildren<UILabel>();
        DesignWorldGroup worldData = TableManager.Instance.GetWorldGroup(designWorldCamp._buildWorldGroup);
        // The description string is a format whose {0} receives the name of the world group the
        // camp can be built in.
        campDesc.text = System.String.Format(TableManager.String(designWorldCamp._description), TableManager.String(worldData._name));

        // condition
        Transform condition = facilityInfo.FindChild("Condition");
        UILabel conditionLabel = condition.FindChild("Condition").GetComponent<UILabel>();
        // The condition label is cleared here, then each requirement is appended on its own line.
        conditionLabel.text = System.String.Empty;

        // max count
        int maxCamp = Util.getMaxCampCount();
        int nowCamp = Global.Instance.GetInventory().GetWorldCampList().Count;
        System.String countStr = System.String.Empty;
        // CheckMaxCount passes while nowCamp < maxCamp, so at 3 of 3 the count line is wrapped in
        // NGUI red color markup.
        if (CheckMaxCount())
        {
            countStr = System.String.Format(TableManager.String(51603), nowCamp, maxCamp);
        }
        else
        {
            countStr = System.String.Format("[FF0000]" + TableManager.String(51603) + "[-]", nowCamp, maxCamp);
        }

        System.String maxCount = System.String.Format("{0} {1}", TableManager.String(51602), countStr);

        conditionLabel.text += maxCount;

        int nowSearchWorldCount = Global.Instance.GetInventory().GetSearchWorldCount();
        int maxSearchWorldCount = Global.Instance.GetInventory().GetMaxSearchWorldCount();

        // The search-world line turns red when the count is already at or above the max, e.g. 5/5.
        if (nowSearchWorldCount >= maxSearchWorldCount)
            conditionLabel.text += System.String.Format("\n{0} [FF0000]{1}/{2}[-]", TableManager.String(51612), nowSearchWorldCount, maxSearchWorldCount);
        else
            conditionLabel.text += System.String.Format("\n{0} {1}/{2}", TableManager.String(51612), nowSearchWorldCount, maxSearchWorldCount);

        // The intimacy, monster and searching lines are added only when a world is loaded and the
        // inventory reports it as searchable.
        if (_world != null && Global.Instance.GetInventory().PossibleSearchWorld(_world._worldId))
        {
            // intimacy
            int intimacyId = TableManager.Instance.GetIntimacyID(_world._worldId, _world._intimacy);
            System.String level = TableManager.Instance.GetIntimacyString(intimacyId);
            if (CheckIntimacy())
            {
                countStr = System.String.Format(TableManager.String(51605), level);
            }
            else
            {
                countStr = System.String.Format("[FF0000]" + TableManager.String(51605) + "[-]", level);
            }

            conditionLabel.text += System.String.Format("\n{0} {1}", TableManager.String(51604), countStr);

            // On the true branches, NGUI's [-] closing tag is appended after the table string.
            countStr = IsFindMonster() ? TableManager.String(51608) + "[-]" : TableManager.String(51607);
            conditionLabel.text += System.String.Format("\n{0}", System.String.Format(TableManager.String(51606), countStr));

            countStr = IsSearching() ? TableManager.String(51611) + "[-]" : TableManager.String(51610);
            conditionLabel.text += System.String.Format("\n{0}", System.String.Format(TableManager.String(51609), countStr));
        }

        // cost
        UILabel cost = facilityInfo.FindChild("Cost").FindChild("Cost").GetComponent<UILabel>();
        // The price comes from the camp's table row, not from the card label.
        cost.text = System.String.Format("{0:N0}", designWorldCamp._buildPrice);
    }

    private void UpdateEtcInfo()
    {
        // Fills FacilityInfo for the suppressor card, using this world's suppressor data instead
        // of a camp row.
        Transform facilityInfo = transform.Find("FacilityInfo");

        UILabel campName = facilityInfo.FindChild("Name").GetComponentInChildren<UILabel>();
        campName.text = TableManager.String(106521);

        UILabel campDesc = facilityInfo.FindChild("CampDesc").GetComponentInChildren<UILabel>();
        campDesc.text = TableManager.String(106529);

        Transform condition = facilityInfo.FindChild("Condition");
        UILabel conditionLabel = condition.FindChild("Condition").GetComponent<UILabel>();
        conditionLabel.text = System.String.Empty;
        string countStr = System.String.Empty;

        // With a positive MENUOPEN_SUPPRESSOR, the first line names the honor rank that the value
        // looks up. It is red when the player's honor index is below that rank's index. With zero
        // or less, no honor line is written.
        int suppressorOpen = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_SUPPRESSOR"));
        if (0 < suppressorOpen)
        {
            DesignHonor designHonorOpen = TableManager.Instance.GetDesignHonor(suppressorOpen);
            DesignHonor designHonorMy = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
            if (designHonorMy._index < designHonorOpen._index)
            {
                countStr = System.String.Format("[ff0000]{0} {1}[-]", TableManager.String(designHonorOpen._name), TableManager.String(designHonorOpen._subName));
            }
            else
            {
                countStr = System.String.Format("{0} {1}", TableManager.String(designHonorOpen._name), TableManager.String(designHonorOpen._subName));
            }

            // This assigns rather than appends, so it replaces the empty text; the lines after it
            // are appended with a leading newline.
            conditionLabel.text = System.String.Format("{0}", System.String.Format("{0}: {1}", TableManager.String(50302), countStr));
        }

        if (_world != null && Global.Instance.GetInventory().PossibleSearchWorld(_world._worldId))
        {
            // intimacy
            int intimacyId = TableManager.Instance.GetIntimacyID(_world._worldId, _world._intimacy);
            System.String level = TableManager.Instance.GetIntimacyString(intimacyId);
            if (CheckIntimacy())
            {
                countStr = System.String.Format(TableManager.String(51605), level);
            }
            else
            {
                countStr = System.String.Format("[FF0000]" + TableManager.String(51605) + "[-]", level);
            }

            conditionLabel.text += System.String.Format("\n{0} {1}", TableManager.String(51604), countStr);

            countStr = IsFindMonster() ? TableManager.String(51608) + "[-]" : TableManager.String(51607);
            conditionLabel.text += System.String.Format("\n{0}", System.String.Format(TableManager.String(51606), countStr));

            countStr = IsSearching() ? TableManager.String(51611) + "[-]" : TableManager.String(51610);
            conditionLabel.text += System.String.Format("\n{0}", System.String.Format(TableManager.String(51609), countStr));
        }

        // cost
        UILabel cost = facilityInfo.FindChild("Cost").FindChild("Cost").GetComponent<UILabel>();
        // The cost is the world's suppressor build price, the same figure shown on the suppressor
        // card.
        cost.text = System.String.Format("{0:N0}", _designWorld._suppressorBuildPrice);
    }

    public override void Message(UIButton btn)
    {
        // Buttons are told apart by GameObject name, except the tab buttons, which are recognized
        // by their parent's name, TabCamp or TabETC.
        if (btn.gameObject.name.Equals("Construct"))
        {
            // build
            if (_tab == Tab.Camp)
            {
                // _selectedCard is the card's Select child, so its parent's name is the camp id
                // that AddCampCard wrote.
                int campId = int.Parse(_selectedCard.parent.name);
                if (CheckConfirm(campId))
                {
                    WWWConstructWorldCamp www = WebConnector.Instance.Add<WWWConstructWorldCamp>();
                    www._inputParam._campId = int.Parse(_selectedCard.parent.name);
                    // CheckConfirm has already rejected a null world, so _world is set when this
                    // line runs.
                    www._inputParam._worldIdx = _world._idx;
                    www._inputParam._worldId = _world._worldId;
                    www.Req();
                }
            }
            else if (_tab == Tab.Etc)
            {
                // No card id is needed here: the suppressor request sends suppressor id 0 together
                // with this world's index and id.
                if (CheckConfirmSuppressor())
                {
                    WWWConstructSuppressor www = WebConnector.Instance.Add<WWWConstructSuppressor>();
                    www._inputParam._worldIdx = _world._idx;
                    www._inputParam._worldId = _world._worldId;
                    www._inputParam._suppressorId = 0;
                    www.Req();
                }
            }
        }
        else if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(this.gameObject , Define.PopupAnimation.Close);
        }
        else if( btn.transform.parent != null )
        {
            if (btn.transform.parent.name.Equals("TabCamp"))
            {
                UpdateCampList(PopupCampShop.Tab.Camp);
            }
            else if (btn.transform.parent.name.Equals("TabETC"))
            {
                UpdateCampList(PopupCampShop.Tab.Etc);
            }
        }
    }

    // camp, search world map 점령 (숙소가 설치된 상태)
    bool IsSearching()
    {
        // Any positive character index counts as searching; zero or less does not.
        return _world._charIdx > 0;
    }

    // 보스가 근처에 나타남. (숙소가 설치된 상태)
    bool IsFindMonster()
    {
        // Any positive monster id counts as found.
        return _world._findMonsterId > 0;
    }

    // 숙소 최대 설치 개수
    bool CheckMaxCount()
    {
        int nowCamp = Global.Instance.GetInventory().GetWorldCampList().Count;
        int maxCamp = Util.getMaxCampCount();
        // This is a strict less-than, so building is allowed until the count equals the max.
        return nowCamp < maxCamp;
    }

    // 마을 친밀도 5
    bool CheckIntimacy()
    {
        // Passes when the intimacy id returned for this world's id and intimacy value is 5 or
        // more.
        int intimacyId = TableManager.Instance.GetIntimacyID(_worldID, _world._intimacy);
        return intimacyId >= 5;
    }

    // 이미 설치된 숙소 있음
    bool HasCamp()
    {
        return _world._campId > 0;
    }

    // 이미 설치된 탄압기 있음
    bool HasSuppressor()
    {
        return _world._suppressorIdx > 0;
    }

    // 재화량
    bool CheckCost(int campId)
    {
        DesignWorldCamp designWorldCamp = TableManager.Instance.GetDesignWorldCamp(campId);
        // Compares the camp's build price with the player's gold; an equal amount passes.
        return designWorldCamp._buildPrice <= Global.Instance._GameData.gold;
    }

    bool CheckCostSuppressor()
    {
        return _designWorld._suppressorBuildPrice <= Global.Instance._GameData.gold;
    }

    // 숙소 설치가능 지역
    bool CheckArea(int campId)
    {
        DesignWorldCamp designWorldCamp = TableManager.Instance.GetDesignWorldCamp(campId);
        // A camp is buildable only when its build world group equals this world's group.
        // AddCampCard uses the same test to show the Disable overlay.
        return _designWorld._group == designWorldCamp._buildWorldGroup;
    }

    // 명예도 check
    bool CheckHonor()
    {
        DesignHonor designHonorOpen = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
        int menuOpenSuppressor = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_SUPPRESSOR"));
        // Passes when the player's honor index is at least MENUOPEN_SUPPRESSOR, the same
        // comparison that decides whether the etc tab is visible.
        return menuOpenSuppressor <= designHonorOpen._index;
    }

    private void AddCampCard(UIGrid grid, DesignWorldCamp designCamp)
    {
        // The table row is fetched again by id instead of using designCamp directly.
        DesignWorldCamp designWorldCamp = TableManager.Instance.GetDesignWorldCamp(designCamp._id);
        var item = NGUITools.AddChild(grid.gameObject, _prefabCampShopCard);
        // The card is named with the camp id so SelectCampCard and Message can parse it back; the
        // name must stay numeric.
        item.name = System.String.Empty + designCamp._id;

        GameObject campItem = NGUITools.AddChild(item.transform.FindChild("CampPosition").gameObject, _prefabCampItem);
        Transform campIcon = campItem.transform.FindChild("CampIcon");
        UISprite campItemIcon = campIcon.FindChild("Icon").GetComponent<UISprite>();
        campItemIcon.atlas = ResManager.GetAtlas(designWorldCamp._folder, designWorldCamp._atlas);
        campItemIcon.spriteName = designWorldCamp._image;

        UILabel campItemName = campIcon.FindChild("Name").GetComponent<UILabel>();
        campItemName.text = TableManager.String(designWorldCamp._name);

        UILabel campItemLevel = campIcon.FindChild("Lv").GetComponent<UILabel>();
        // New camps are always shown at level 1.
        campItemLevel.text = "1";

        UILabel costLabel = item.transform.FindChild("Cost").GetComponent<UILabel>();
        costLabel.text = System.String.Format("{0:N0}", designWorldCamp._buildPrice);

        // Camps for another world group stay clickable but get the Disable overlay.
        if (_designWorld._group != designWorldCamp._buildWorldGroup)
        {
            Transform disable = item.transform.FindChild("Disable");
            disable.gameObject.SetActive(true);
        }

        SceneDirector.BuildButtonMessage(item, this, "SelectCampCard");
    }

    bool CheckConfirm(int campId)
    {
        // Checks run in a fixed order and only the first failure is reported, so a world lacking
        // both intimacy and gold shows only the intimacy message. The null-world test comes first
        // because the later checks read _world.
        System.String error = System.String.Empty;

        int nowSearchWorldCount = Global.Instance.GetInventory().GetSearchWorldCount();
        int maxSearchWorldCount = Global.Instance.GetInventory().GetMaxSearchWorldCount();
        if (_world == null)
        {
            error = TableManager.String(51009);
        }
        else if (HasCamp())
        {
            error = TableManager.String(53622);
        }
        else if (HasSuppressor())
        {
            error = TableManager.String(53710);
        }
        else if (!CheckMaxCount())
        {
            error = TableManager.String(53623);
        }
        else if (!CheckArea(campId))
        {
            error = TableManager.String(53651);
        }
        else if (!CheckIntimacy())
        {
            error = TableManager.String(53624);
        }
        else if (!CheckCost(campId))
        {
            error = TableManager.String(53625);
        }
        else if (IsSearching())
        {
            error = TableManager.String(53626);
        }
        else if (IsFindMonster())
        {
            error = TableManager.String(53627);
        }
        else if (nowSearchWorldCount >= maxSearchWorldCount)
        {
            error = TableManager.String(51613);
        }

        // Any error shows a centered message and blocks the request.
        if (error.Length > 0)
        {
            InstanceMsg.Instance.AddMsg(error, InstanceMsg.Position.Center, 1.0f);
            return false;
        }

        return true;
    }

    bool CheckConfirmSuppressor()
    {
        // Follows the same first-failure order as CheckConfirm, without the camp count, area and
        // search-world checks, and with honor and stability checks added at the end.
        System.String error = System.String.Empty;

        if (_world == null)
        {
            error = TableManager.String(51009);
        }
        else if (HasCamp())
        {
            error = TableManager.String(53622);
        }
        else if (HasSuppressor())
        {
            error = TableManager.String(53710);
        }
        else if (!CheckIntimacy())
        {
            error = TableManager.String(53624);
        }
        else if (!CheckCostSuppressor())
        {
            error = TableManager.String(53625);
        }
        else if (IsSearching())
        {
            error = TableManager.String(53626);
        }
        else if (IsFindMonster())
        {
            error = TableManager.String(53627);
        }
        else if (!CheckHonor())
        {
            error = TableManager.String(53552);
        }
        else if (_world != null && _world._stabilityLevel >= _designWorld._needSuppressorValueList.Count)
        {
            error = TableManager.String(53719);
        }

        if (error.Length > 0)
        {
            InstanceMsg.Instance.AddMsg(error, InstanceMsg.Position.Center, 1.0f);
            return false;
        }

        return true;
    }

    private void SelectCampCard(UIButton btn)
    {
        // The previous marker is hidden first so only one camp card is highlighted.
        if (null != _selectedCard)
            _selectedCard.gameObject.SetActive(false);
        _selectedCard = btn.transform.FindChild("Select");
        if (null != _selectedCard)
            _selectedCard.gameObject.SetActive(true);

        // Camp cards are named with their id, so this parse works only for camp cards.
        int campId = int.Parse(btn.transform.name);
        UpdateCampInfo(campId);
    }

    private void SelectEtcCard(UIButton btn)
    {
        _selectedCard = btn.transform.FindChild("Select");
        if (null != _selectedCard)
            _selectedCard.gameObject.SetActive(true);

        // Refreshes FacilityInfo with the suppressor data; the card itself carries no id.
        UpdateEtcInfo();
    }

    List<DesignWorldCamp> GetDesignSortWorldCampList(int worldGroup)
    {
        // Makes two passes over the full camp table: first the camps whose build group equals
        // worldGroup, then all others, each pass keeping the dictionary's enumeration order. With
        // A (group 1), B (group 2), C (group 1) and worldGroup 1, the result is A, C, B. Every
        // camp appears exactly once.
        List<DesignWorldCamp> sortedList = new List<DesignWorldCamp>();
        Dictionary<int, DesignWorldCamp> totalList = TableManager.Instance.GetDesignWorldCampList();

        foreach (KeyValuePair<int, DesignWorldCamp> item in totalList)
        {
            DesignWorldCamp designCamp = item.Value;
            if (worldGroup == designCamp._buildWorldGroup)
            {
                sortedList.Add(designCamp);
            }
        }

        foreach (KeyValuePair<int, DesignWorldCamp> item in totalList)
        {
            DesignWorldCamp designCamp = item.Value;
            if (worldGroup != designCamp._buildWorldGroup)
            {
                sortedList.Add(designCamp);
            }
        }

        return sortedList;
    }
}
