/*
 * Builds a report popup from one ReportTownParamOutput in a single InitPopup call. It fills a
 * header running from the start season to the end season, then four tab pages by instantiating
 * prefabs into each page's grid: overall gold with merged dungeon loot, per-facility income
 * graphs, per-dungeon loot, and special-facility rewards. UpdateTab then shows one page and
 * switches each button's On/Off children. Message routes clicks to tab changes, the item info
 * popup or closing. InitPopup must run before UpdateTab or the tab buttons in Message, because it
 * assigns the four page transforms they use.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class PopupReport : PopupBase
{
    /// <summary>
    /// Pages of the popup. none is only the field's initial value; passing it to UpdateTab shows no
    /// page.
    /// </summary>
    public enum eTab
    { 
        none = 0,
        all,
        town,
        dungeon,
        specialFacility,
    }

    private ReportTownParamOutput 		_response									= null;
    private eTab 						_tab                                        = eTab.none;
    private Transform 					_formAllTab                                 = null;
    private Transform 					_formTownTab                                = null;
    private Transform 					_formDungeonTab                             = null;
    private Transform 					_formSpecialFacilityTab                     = null;
    /// <summary>
    /// One tooltip component shared by every report-type item card in the popup.
    /// </summary>
    private ItemCardDropToolTip         _itemDropToolTip                            = null;

    public void InitPopup(ReportTownParamOutput response, eTab tab = eTab.all)
    {
        // Fills every page at once from response. tab picks the page shown first and defaults to
        // the overview.
        _response = response;

        _itemDropToolTip = this.gameObject.AddComponent<ItemCardDropToolTip>();
        // Adds this popup's UIPanel depth plus 5 to the tooltip's own depth, so the tooltip panel
        // sits above the popup.
        _itemDropToolTip._panelDepth += this.gameObject.GetComponent<UIPanel>().depth + 5;

        // 턴수 계산
        DesignScheduleSeason startSeason = TableManager.Instance.GetDesignSeason(_response._cycle);
        // The header spans from the season of response._cycle to the season of
        // response._data._cycle.
        DesignScheduleSeason endSeason = TableManager.Instance.GetDesignSeason(_response._data._cycle);

        UISprite temp;

        // 시작기간
        temp = this.transform.FindChild("Season/Start").GetComponent<UISprite>();
        temp.atlas = ResManager.GetAtlas(startSeason._iconFolder, startSeason._iconAtlas);
        temp.spriteName = startSeason._icon;

        UILabel season;
        season = this.transform.FindChild("Season/Start/Label").GetComponent<UILabel>();
        // The label's existing text serves as the format template, filled with season name, month
        // and turn. The template is replaced by the result.
        season.text = string.Format(season.text, TableManager.String(startSeason._name), _response._month, _response._turn);

        // 끝기간
        temp = this.transform.FindChild("Season/End").GetComponent<UISprite>();
        temp.atlas = ResManager.GetAtlas(endSeason._iconFolder, endSeason._iconAtlas);
        temp.spriteName = endSeason._icon;

        season = this.transform.FindChild("Season/End/Label").GetComponent<UILabel>();
        season.text = string.Format(season.text, TableManager.String(endSeason._name), _response._data._month, _response._data._turn);

        _formAllTab = this.transform.FindChild("AllRoot");
        _formTownTab = this.transform.FindChild("VillageDetailRoot");
        _formDungeonTab = this.transform.FindChild("DungeonDetailRoot");
        _formSpecialFacilityTab = this.transform.FindChild("SpecialFacilityRoot");

        GameObject card = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");

        //골드
        Transform goldProfit = _formAllTab.FindChild("GoldProfit");

        Transform goldCard = goldProfit.FindChild("ItemCard");
        GameObject goldCardObj = NGUITools.AddChild(goldCard.gameObject, card);
        ItemCard goldItemCard = goldCardObj.GetComponent<ItemCard>();
        Item goldItem = new Item();
        // The gold card is item design id 1, with the total money earned as its count.
        goldItem._designId = 1; //골드
        goldItem._count = _response._getMoney;
        goldItem._isCondition = true;
        goldItemCard.setCard(goldItem, BaseCard.CardType.Item_Normal, false);

        UILabel profit = goldProfit.FindChild("Income/NowProfit").GetComponent<UILabel>();
        // Income per turn as a float: 900 money over 3 calc turns shows 300. Because both operands
        // are float, a zero _calcTurn gives infinity or NaN instead of throwing.
        profit.text = string.Format(profit.text, (float)_response._getMoney / (float)_response._calcTurn);

        Dictionary<int, int> itemList = new Dictionary<int, int>();

        //던전별 루트 아이템 정렬
        foreach (DungeonReportTownPramOutPutData _data in _response._dungeonList)
        {
            // Sorts each dungeon's own list in place by grade descending, then index descending.
            // The per-dungeon page below reuses this order.
            _data._itemList.Sort(delegate(ItemReportTownPramOutPutData first, ItemReportTownPramOutPutData next)
            {
                DesignItem designItem1 = TableManager.Instance.GetDesignItem(first._designId);
                DesignItem designItem2 = TableManager.Instance.GetDesignItem(next._designId);

                int result = designItem2._grade.CompareTo(designItem1._grade);
                if (result == 0)
                {
                    result = designItem2._index.CompareTo(designItem1._index);
                }

                return result;
            });

            // Sums counts per design id across all dungeons, casting each count to int. Id 7 with
            // 3 in one dungeon and 2 in another becomes a single entry of 5.
            foreach (ItemReportTownPramOutPutData _item in _data._itemList)
            {
                int qty = 0;

                if (itemList.ContainsKey(_item._designId))
                {
                    itemList.TryGetValue(_item._designId, out qty);
                    itemList.Remove(_item._designId);
                }

                qty += (int)_item._count;

                itemList.Add(_item._designId, qty);
            }
        }

        //던전별 루트 아이템 합치기 및 정렬
        List<KeyValuePair<int, int>> _loot = new List<KeyValuePair<int, int>>(itemList);
        // The merged totals are sorted with the same comparison, because dictionary order is not
        // defined.
        _loot.Sort(delegate(KeyValuePair<int, int> first, KeyValuePair<int, int> next)
        {
            DesignItem designItem1 = TableManager.Instance.GetDesignItem(first.Key);
            DesignItem designItem2 = TableManager.Instance.GetDesignItem(next.Key);

            int result = designItem2._grade.CompareTo(designItem1._grade);
            if (result == 0)
            {
                result = designItem2._index.CompareTo(designItem1._index);
            }

            return result;
        });

        UIScrollView lootScroll = _formAllTab.FindChild("DungeonProfit").FindChild("ItemList").GetComponent<UIScrollView>();
        UIGrid lootTable = lootScroll.transform.FindChild("Grid").GetComponent<UIGrid>();
        foreach (KeyValuePair<int, int> _data in _loot)
        {
            // Each merged entry becomes one card in the overview loot grid, using the shared
            // tooltip.
            GameObject obj = NGUITools.AddChild(lootTable.gameObject, card);
            ItemCard itemCard = obj.GetComponent<ItemCard>();
            Item designItem = new Item();
            designItem._designId = _data.Key;
            designItem._count = _data.Value;
            designItem._isCondition = true;
            itemCard.setCard(designItem, BaseCard.CardType.Item_Report, false, _itemDropToolTip);
        }

        // NoGain is shown exactly when there are no loot entries.
        if (1 > _loot.Count)
        {
            _formAllTab.FindChild("DungeonProfit").FindChild("NoGain").gameObject.SetActive(true);
        }
        else
        {
            _formAllTab.FindChild("DungeonProfit").FindChild("NoGain").gameObject.SetActive(false);
        }

        // Enabling the grid lays out the new children. Scrolling stays off below 17 cards.
        lootTable.enabled = true;
        lootScroll.ResetPosition();

        if (17 > _loot.Count)
        {
            lootScroll.enabled = false;
        }
        else
        {
            lootScroll.enabled = true;
        }

        int maxValue = 0;
        Dictionary<int, FacilityReportTownPramOutPutData> facilityList = new Dictionary<int, FacilityReportTownPramOutPutData>();

        foreach (FacilityReportTownPramOutPutData _data in _response._facilityList)
        {
            // maxValue is the highest facility profit, later raised by 30%. For example, 1000
            // becomes 1300, so the top bar fills about 0.77 and a profit of 650 fills 0.5.
            maxValue = Math.Max(maxValue, _data._profit);

            // Dictionary.Add throws if two facility entries share an _index.
            facilityList.Add(_data._index, _data);
        }

        maxValue = (int)(maxValue * 1.3);

        GameObject facilityProfit = ResManager.GetObject("Prefab/Object/", "Prefab_ReportFacilityGraph");

        UIScrollView facilityScroll = _formTownTab.FindChild("ScrollView").GetComponent<UIScrollView>();
        UIGrid facilityTable = facilityScroll.transform.FindChild("Grid").GetComponent<UIGrid>();
        foreach (KeyValuePair<int, FacilityReportTownPramOutPutData> _data in facilityList)
        {
            // Only facilities whose design _type is 1 get a graph row.
            DesignFacility facility = TableManager.Instance.GetFacility(_data.Value._index);

            //건물이 아니면 패스
            if (facility._type != 1)
                continue;

            FacilityReportTownPramOutPutData facilityIncome = _data.Value;

            Transform graph = NGUITools.AddChild(facilityTable.gameObject, facilityProfit).transform;

            UILabel name = graph.FindChild("Name").GetComponent<UILabel>();
            name.text = TableManager.String(facility._name);
            name = graph.FindChild("Point/Label").GetComponent<UILabel>();
            // The point label is profit divided by the facility's _getMoney using integer
            // division: 250 over 100 shows 2.
            name.text = facilityIncome == null ? "0" : string.Format("{0}", facilityIncome._profit / facility._getMoney);

            UISprite icon = graph.FindChild("Icon").GetComponent<UISprite>();
            icon.atlas = ResManager.GetAtlas(facility._folder, facility._atlas);
            icon.spriteName = facility._image;

            UISlider bar = graph.FindChild("Graph").GetComponent<UISlider>();
            // Bar fill is profit divided by the scaled maximum, which keeps every bar at or below
            // about 0.77.
            bar.value = facilityIncome == null ? 0 : (float)facilityIncome._profit / (float)maxValue;

            name = graph.FindChild("Graph/Label").GetComponent<UILabel>();
            name.text = facilityIncome == null ? "0" : string.Format("{0}", facilityIncome._profit);
        }

        facilityTable.enabled = true;
        facilityScroll.ResetPosition();
        // The town page scrolls only with 8 or more entries. The count includes the facilities
        // skipped above.
        if (8 > facilityList.Count)
        {
            facilityScroll.enabled = false;
        }
        else
        {
            facilityScroll.enabled = true;
        }

        GameObject dungeonObj = ResManager.GetObject("Prefab/Object/", "Prefab_DungeonDetail");

        UIScrollView dungeonScroll = _formDungeonTab.FindChild("DungeonProfit/ScrollView").GetComponent<UIScrollView>();
        UIGrid dungeonTable = dungeonScroll.transform.FindChild("Grid").GetComponent<UIGrid>();
        foreach (DungeonReportTownPramOutPutData _data in _response._dungeonList)
        {
            // One detail row per dungeon, with its cards in the grade order set by the earlier
            // sort.
            DesignDungeon dungeon = TableManager.Instance.GetDungeon(_data._data._dungeonId);

            GameObject dungeonDetail = NGUITools.AddChild(dungeonTable.gameObject, dungeonObj);

            UILabel name;
            name = dungeonDetail.transform.FindChild("DungeonName").GetComponent<UILabel>();
            name.text = TableManager.String(dungeon._name);

            Transform itemSet = dungeonDetail.transform.FindChild("ItemSet");
            foreach (ItemReportTownPramOutPutData _item in _data._itemList)
            {
                GameObject obj = NGUITools.AddChild(itemSet.gameObject, card);
                ItemCard itemCard = obj.GetComponent<ItemCard>();
                Item designItem = new Item();
                designItem._designId = _item._designId;
                designItem._count = _item._count;
                designItem._isCondition = true;
                itemCard.setCard(designItem, BaseCard.CardType.Item_Report, false, _itemDropToolTip);
            }
        }

        dungeonTable.enabled = true;

        dungeonScroll.ResetPosition();
        // The dungeon page, like the special-facility page, scrolls only with two or more entries.
        if (2 > _response._dungeonList.Count)
        {
            dungeonScroll.enabled = false;
        }
        else
        {
            dungeonScroll.enabled = true;
        }

        GameObject specialFacilityObj = ResManager.GetObject("Prefab/Object/", "Prefab_ReportSpecialFacilityItem");

        UIScrollView specialFacilityScroll = _formSpecialFacilityTab.FindChild("ScrollView").GetComponent<UIScrollView>();
        UIGrid specialFacilityTable = specialFacilityScroll.transform.FindChild("Grid").GetComponent<UIGrid>();
        foreach (FacilitySpecialReportTownPramOutPutData _item in _response._rewardFacilitySpecialList)
        {
            // Each reward entry is matched to an owned town facility. An entry whose town has an
            // _idx of zero or less, or no design facility, gets no row.
            Town town = Global.Instance.GetInventory().GetTownFacility(_item._facilityId);

            if (town._idx <= 0)
                continue;

            DesignFacility facility = town.GetDesignFacility();

            if (facility == null)
                continue;

            GameObject specialFacility = NGUITools.AddChild(specialFacilityTable.gameObject, specialFacilityObj);

            // Each row is named after its facility design index.
            specialFacility.name = facility._index.ToString();

            UILabel name;
            name = specialFacility.transform.Find("Label").GetComponent<UILabel>();
            name.text = TableManager.String(facility._name);

            Item designItem = new Item();
            designItem._designId = _item._rewardId;
            designItem._count = _item._rewardCount;
            designItem._isCondition = true;

            ItemCard itemCard = NGUITools.AddChild(specialFacility.transform.Find("ItemCardPosition").gameObject, card).GetComponent<ItemCard>();
            itemCard.setCard(designItem, BaseCard.CardType.Item_Normal, false);
        }

        specialFacilityTable.Reposition();

        specialFacilityScroll.ResetPosition();
        if (2 > _response._rewardFacilitySpecialList.Count)
        {
            specialFacilityScroll.enabled = false;
        }
        else
        {
            specialFacilityScroll.enabled = true;
        }

        int inventoryMax = Global.Instance._GameData.getItemInventoryMax();
        int curCount = Global.Instance._GameData._inventory.GetItemCount();

        // The warning shows when the item count is at or above the inventory maximum, and is
        // filled with the current count and the maximum.
        if (inventoryMax <= curCount)
        {
            season = this.transform.FindChild("Warning/Label").GetComponent<UILabel>();
            season.text = string.Format(season.text, curCount, inventoryMax);

            this.transform.FindChild("Warning").gameObject.SetActive(true);
        }
        else
        {
            this.transform.FindChild("Warning").gameObject.SetActive(false);
        }

        // The chosen page is shown only after all pages are built, then the report sound plays.
        UpdateTab(tab);
        SoundManager.Instance.PlaySE(Sound.SE___UI_Report);
    }

    public void UpdateTab(eTab tab)
    {
        // Shows only the page for tab. The selected button's On child is turned on and every other
        // button shows its Off child.
        _tab = tab;
        _formAllTab.gameObject.SetActive(_tab == eTab.all ? true : false);
        this.transform.FindChild("AllBtn/On").gameObject.SetActive(_tab == eTab.all ? true : false);
        this.transform.FindChild("AllBtn/Off").gameObject.SetActive(_tab == eTab.all ? false : true);

        _formTownTab.gameObject.SetActive(_tab == eTab.town ? true : false);
        this.transform.FindChild("VillageDetailBtn/On").gameObject.SetActive(_tab == eTab.town ? true : false);
        this.transform.FindChild("VillageDetailBtn/Off").gameObject.SetActive(_tab == eTab.town ? false : true);

        _formDungeonTab.gameObject.SetActive(_tab == eTab.dungeon ? true : false);
        this.transform.FindChild("DugeonDetailBtn/On").gameObject.SetActive(_tab == eTab.dungeon ? true : false);
        this.transform.FindChild("DugeonDetailBtn/Off").gameObject.SetActive(_tab == eTab.dungeon ? false : true);

        _formSpecialFacilityTab.gameObject.SetActive(_tab == eTab.specialFacility ? true : false);
        this.transform.FindChild("SpecialFacilityBtn/On").gameObject.SetActive(_tab == eTab.specialFacility ? true : false);
        this.transform.FindChild("SpecialFacilityBtn/Off").gameObject.SetActive(_tab == eTab.specialFacility ? false : true);
    }

    // 메세지 처리.
    public override void Message(UIButton btn)
    {
        // Close and OK both close the popup. Tab buttons are recognised by their parent's name, so
        // the clicked object is a child of AllBtn and the similar button objects.
        if (btn.gameObject.name.Equals("Close") || btn.gameObject.name.Equals("OK"))
        {
            PopupManager.Instance.Close(base.gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("GoInvenBtn"))
        {
            // Opens the item info popup on top without closing the report.
            PopupItemInfo popup = PopupManager.Instance.Show<PopupItemInfo>(PopupManager.PopupType.ItemInfo, Define.PopupAnimation.Open, true);
            popup.InitPopup(false);
        }
        else if (btn.transform.parent.name.Equals("AllBtn"))
        {
            UpdateTab(eTab.all);
        }
        else if (btn.transform.parent.name.Equals("VillageDetailBtn"))
        {
            UpdateTab(eTab.town);
        }
        else if (btn.transform.parent.name.Equals("DugeonDetailBtn"))
        {
            UpdateTab(eTab.dungeon);
        }
        else if (btn.transform.parent.name.Equals("SpecialFacilityBtn"))
        {
            UpdateTab(eTab.specialFacility);
        }
    }
}
