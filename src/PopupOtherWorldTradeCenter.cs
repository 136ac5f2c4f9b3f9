/*
 * Shows the trade center of another-world town as a popup with three parts: a scrollable grid of
 * production cards, a detail panel for the selected production, and a count slider for how many to
 * trade. InitPopup reads the trade center and city data from the inventory and maps an optional
 * item id to a production index. It then fills the remaining-count dictionary from the trade
 * center's comma lists and builds the cards, and UpdateInformation fills the panel and resets the
 * count. Card clicks, level-ups, Plus/Minus and slider drags rewrite _selectedId or
 * _craftCountValue and refresh the panel, and the make button validates them before sending a
 * WWWBuyTradeCenter request. The count is also pushed into CheckConsume's shared multiplier, which
 * is put back to 1 on close and destroy.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupOtherWorldTradeCenter : PopupBase
{
    private Transform _infoOn = null;

    /// <summary>
    /// Design facility id taken from the trade center data; used for the facility table lookup and
    /// the max-level check in Message.
    /// </summary>
    private int _facilityId;
    /// <summary>
    /// Production row index of the selected card, not an item id; 0 means nothing chosen yet, and
    /// initProduction replaces 0 with the first row's index.
    /// </summary>
    private int _selectedId;
    private int _selectedItemId;
    /// <summary>
    /// Card instance shown in the detail panel; UpdateInformation destroys and recreates it on
    /// every refresh so only one exists.
    /// </summary>
    private GameObject _selectedCard;
    private bool _checkIndustry = false;
    /// <summary>
    /// Maps production index to its card in the grid; rebuilt by initProduction and used for the
    /// selection highlight and to read a card's displayed count before trading.
    /// </summary>
    private Dictionary<int, ItemCard> _cardList = new Dictionary<int, ItemCard>();

    private CheckConsumeFacility _checkConsumeScript;

    //건설 개수 슬라이더
    private string _craftCountFormat = string.Empty;
    /// <summary>
    /// Count sent as _craftCount; kept between 1 and GetLimitCount, or 0 when the limit is 0.
    /// </summary>
    private int _craftCountValue = 1;
    private UISlider _craftCountSlider;
    private UILabel _craftCountLb;
    /// <summary>
    /// The slider's onChange delegate; callers remove and re-add it around code that sets
    /// slider.value so that setting it does not re-enter OnSliderChange.
    /// </summary>
    private EventDelegate _buttonEvent;
    private UILabel _tradeLimit;

    private GameObject _makeBtn;
    private GameObject _notMakeBtn;
    private int _cityId;
    /// <summary>
    /// Trade center index of the city, sent with the trade request.
    /// </summary>
    private long _tradeCenterIdx;

    // 판매할아이템리스트
    private Dictionary<int, int> _dicTradeHistoryList = new Dictionary<int, int>();
    /// <summary>
    /// Production row for _selectedId, refreshed by UpdateInformation; GetLimitCount reads it, so
    /// it must be set before the slider or Plus/Minus are used.
    /// </summary>
    private DesignProduction _selectProduction;
    private UILabel _moneyLabel;
    private UILabel _cashLabel;

    #region init
    public void InitPopup(int cityId, int selectedId = 0)
    {
        _cityId = cityId;

        TradeCenterData tradeCenter = Global.Instance.GetInventory().GetOtherTownParam()._tradeCenterData;
        _facilityId = tradeCenter._id;

        CityInfoData cityInfo = Global.Instance.GetInventory().GetCityInfo(cityId);
        _tradeCenterIdx = cityInfo._tradeCenterIdx;

        // Both buttons must be found before UpdateInformation runs, because it toggles them by the
        // selected row's level.
        _makeBtn = this.transform.FindChild("MakeItemBtn").gameObject;

        _notMakeBtn = this.transform.FindChild("NotEnoughLVBtn").gameObject;

        UILabel lb = _makeBtn.transform.Find("Label").GetComponent<UILabel>();
        lb.text = TableManager.String(105005);

        DesignFacility facility = TableManager.Instance.GetFacility(_facilityId);
        var prodlist = TableManager.Instance.GetProductionByType(facility._productionType);
        TradeCenterData tradeData = Global.Instance.GetInventory().GetOtherTownParam()._tradeCenterData;

        lb = this.transform.FindChild("Title").FindChild("Label").GetComponent<UILabel>();
        lb.text = TableManager.String(facility._name);

        UISprite sp = this.transform.FindChild("TopInfo").FindChild("FacilityIcon").GetComponent<UISprite>();
        sp.atlas = ResManager.GetAtlas(facility._folder, facility._atlas);
        sp.spriteName = facility._image;

        lb = this.transform.FindChild("TopInfo").FindChild("FacilityIcon").FindChild("Label").GetComponent<UILabel>();
        lb.text = TableManager.String(facility._name);

        // Found before UpdateInformation, which calls init on it for the selected production.
        _checkConsumeScript = this.transform.Find("Infomation").Find("On").Find("Resource").Find("ConsumeCondition").GetComponent<CheckConsumeFacility>();

        lb = this.transform.FindChild("TopInfo").FindChild("Level").FindChild("Label").GetComponent<UILabel>();
        lb.text = string.Format("{0}", tradeData._level);

        // The caller passes an item id, not a production index, as for the town facilities; it
        // is mapped to the first unlocked production row that makes that item.
        if (0 < selectedId)
        {
            foreach (DesignProduction prod in prodlist)
            {
                if (tradeData._level < prod._level)
                    continue;

                // _selectedId is set only when one matches at an unlocked level; otherwise
                // initProduction falls back to the first card.
                if (prod._productionItem == selectedId)
                {
                    _selectedId = prod._index;
                    break;
                }
            }
        }


        // Must run before UpdateInformation, which overwrites the card counts from this
        // dictionary.
        UpdateTradeHistoryList();
        initProduction(prodlist, tradeCenter);

        // _infoOn has to be assigned before UpdateInformation, which reads every detail widget
        // through it.
        _infoOn = this.transform.FindChild("Infomation").FindChild("On");
        UpdateInformation();

        _moneyLabel = transform.Find("Money").Find("Count").GetComponent<UILabel>();
        _cashLabel = transform.Find("Cash").Find("Count").GetComponent<UILabel>();
        UpdateMoneyInfo();
    }

    /// <summary>
    /// Cash shows paid and event cash summed; N0 adds group separators, so 1234567 shows as
    /// 1,234,567 in an English culture.
    /// </summary>
    public void UpdateMoneyInfo()
    {
        _moneyLabel.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
        _cashLabel.text = string.Format("{0:N0}", Global.Instance._GameData._cash + Global.Instance._GameData._eventCash);
    }

    /// <summary>
    /// Parses two comma lists that pair by position: production indexes and their remaining counts.
    /// For "3,7" and "5,0", the item made by production 3 maps to 5 and the item made by 7 maps to
    /// 0. Keys are item ids so UpdateInformation can match cards by their item design id. Indexes
    /// with no production row are skipped, and empty lists leave the dictionary empty.
    /// </summary>
    public void UpdateTradeHistoryList()
    {
        _dicTradeHistoryList.Clear();
        TradeCenterData tradeData = Global.Instance.GetInventory().GetOtherTownParam()._tradeCenterData;

        // 판매할아이템리스트
        string[] itemList = tradeData._strItemTypeList.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
        string[] listCount = tradeData._strItemCountList.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
        if (itemList.Length == 0)
            return;

        for (int i = 0; i < itemList.Length; ++i)
        {
            int type = int.Parse(itemList[i]);
            int value = int.Parse(listCount[i]);

            DesignProduction prod = TableManager.Instance.GetProduction(type);
            if (null != prod)
                _dicTradeHistoryList.Add(prod._productionItem, value);
        }
    }
    #endregion

    /// <summary>
    /// The cards are rebuilt because lock states depend on the level; _selectedId is kept, so the
    /// same row stays selected after the rebuild.
    /// </summary>
    public void OnFacilityLevelUp()
    {
        DesignFacility facility = TableManager.Instance.GetFacility(_facilityId);
        var prodlist = TableManager.Instance.GetProductionByType(facility._productionType);
        TradeCenterData tradeData = Global.Instance.GetInventory().GetOtherTownParam()._tradeCenterData;
        UILabel lb = this.transform.FindChild("TopInfo").FindChild("Level").FindChild("Label").GetComponent<UILabel>();
        lb.text = string.Format("{0}", tradeData._level);

        initProduction(prodlist, tradeData);
        UpdateInformation();
    }

    /// <summary>
    /// Destroys the grid's cards and creates one per production row, naming each by its index so
    /// SelectItem and UpdateInformation can parse it back. Rows above the current level get their
    /// required level shown, and unlocked rows get -1. If nothing is selected yet, the first row
    /// becomes the selection.
    /// </summary>
    private void initProduction(List<DesignProduction> list, TradeCenterData tradeCenter)
    {
        _cardList.Clear();
        GameObject tmpCard = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");

        UIScrollView scroll = this.transform.FindChild("ItemList").FindChild("ScrollView").GetComponent<UIScrollView>();
        UIGrid parent = scroll.transform.FindChild("Grid").GetComponent<UIGrid>();
        Util.RemoveChild(parent.transform, true);

        foreach (DesignProduction prod in list)
        {
            GameObject card = NGUITools.AddChild(parent.gameObject, tmpCard);
            card.name = string.Format("{0}", prod._index);
            ItemCard itemCard = card.GetComponent<ItemCard>();
            // With a repeated index only the first card is kept in the lookup, though every card
            // stays in the grid.
            if (false == _cardList.ContainsKey(prod._index))
            {
                _cardList.Add(prod._index, itemCard);
            }

            DesignProduction tempProd = TableManager.Instance.GetProduction(prod._index);

            Item item = new Item();
            item._designId = prod._productionItem;
            // 시설 테이블에서 판매 가능개수를 표시 한다
            item._count = tempProd._limitCount;
            item._isCondition = true;
            itemCard.setCard(item, BaseCard.CardType.Item_TradeCenter, false, null);

            if (tradeCenter._level < prod._level)
            {
                itemCard.setFacilityLevel(prod._level);
            }
            else
            {
                itemCard.setFacilityLevel(-1);
            }

            // Clicks on the card are routed to SelectItem with the card as the button.
            SceneDirector.BuildButtonMessage(card, this, "SelectItem");
            if (_selectedId == 0)
            {
                _selectedId = prod._index;
            }
        }

        parent.Reposition();
        scroll.ResetPosition();
    }

    public void UpdateInformation()
    {
        TradeCenterData tradeData = Global.Instance.GetInventory().GetOtherTownParam()._tradeCenterData;

        UIScrollView scroll = this.transform.FindChild("ItemList").FindChild("ScrollView").GetComponent<UIScrollView>();
        UIGrid parent = scroll.transform.FindChild("Grid").GetComponent<UIGrid>();

        // Grid cards whose item is in the history dictionary get their count replaced by the
        // remaining count; other cards keep the table limit. The lock display is recomputed from
        // the production index stored in each card's name.
        int historyCount = 0;
        System.Array.ForEach(parent.GetComponentsInChildren<ItemCard>(), item =>
        {
            //templist에 있는 것은 아이템이므로 아이템 타입으로 비교함
            if (true == _dicTradeHistoryList.TryGetValue(item._data._designId, out historyCount))
            {
                ((Item)item._data)._count = historyCount;
                item.setCard(item._data, BaseCard.CardType.Item_TradeCenter, false, null);
            }
            int prodId = int.Parse(item.name);
            DesignProduction tempProd = TableManager.Instance.GetProduction(prodId);
            if (tradeData._level < tempProd._level)
            {
                item.setFacilityLevel(tempProd._level);
            }
            else
            {
                item.setFacilityLevel(-1);
            }
        });

        UILabel lb = this.transform.FindChild("ItemList").Find("Count").GetComponent<UILabel>();
        // Shows how many trades the trade center has left.
        lb.text = string.Format(TableManager.String(105002), tradeData._remainTradeCount);

        // The selected index is expected to resolve to a production row; every label below is
        // derived from it.
        _selectProduction = TableManager.Instance.GetProduction(_selectedId);
        _selectedItemId = _selectProduction._productionItem;
        DesignItem itemDesign = TableManager.Instance.GetDesignItem(_selectProduction._productionItem);
        DesignItemGrade itemGrade = TableManager.Instance.GetDesignItemGrade(itemDesign._grade);
        DesignItemType itemType = TableManager.Instance.GetDesignItemType(itemDesign._type, itemDesign._detailType);

        lb = _infoOn.FindChild("Name").FindChild("Label").GetComponent<UILabel>();
        lb.text = string.Format("{0}", TableManager.String(itemDesign._name));

        GameObject temp = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
        Transform parentPos = _infoOn.FindChild("ItemInfo").FindChild("ItemCard");

        // The previous detail card is destroyed before a new one is added under the same parent.
        if (null != _selectedCard)
            Destroy(_selectedCard);

        GameObject card = NGUITools.AddChild(parentPos.gameObject, temp);
        _selectedCard = card;
        card.name = string.Format("{0}", _selectedId);

        ItemCard itemCard = card.GetComponent<ItemCard>();

        Item item = new Item();
        item._designId = _selectProduction._productionItem;
        item._count = 1;
        item._isCondition = true;
        // The detail card shows a count of 1 and the normal card type, unlike the grid cards.
        itemCard.setCard(item, BaseCard.CardType.Item_Normal, false, null);

        lb = _infoOn.FindChild("ItemInfo").FindChild("Type").GetComponent<UILabel>();
        lb.text = string.Format("{0}", TableManager.String(itemGrade._name));

        lb = _infoOn.FindChild("ItemInfo").FindChild("Info1").GetComponent<UILabel>();
        lb.text = string.Format("{0}", TableManager.String(itemType._mainLanguageId));
        lb = _infoOn.FindChild("ItemInfo").FindChild("Info2").GetComponent<UILabel>();
        lb.text = string.Format("{0}", TableManager.String(itemType._subLanguageId));
        //아이템 소지 갯수 표시하는 정보
		lb = _infoOn.FindChild("ItemInfo").FindChild("Info3").GetComponent<UILabel>();
        // Shows how many of the selected item the inventory already holds.
        lb.text = string.Format(TableManager.String(52605), Global.Instance.GetInventory().GetItemCount(_selectProduction._productionItem));

        GameObject sellInfo = _infoOn.FindChild("ItemInfo").FindChild("SellInfo").gameObject;
        GameObject actionInfo = _infoOn.FindChild("ItemInfo").FindChild("ActionInfo").gameObject;
		
		// The sell info panel is shown only when the item's sale price is 0.
		if(0==itemDesign._salePrice)
        {
            sellInfo.SetActive(true);
        }
        else
        {
            sellInfo.SetActive(false);
        }


        lb = actionInfo.GetComponent<UILabel>();
        // _banAuction 0 hides the label, and 1, 2 and 3 each pick their own string. Any other
        // nonzero value shows the label with whatever text it already had.
        if (0 == itemDesign._banAuction)
        {
            actionInfo.SetActive(false);
        }
        else
        {
            actionInfo.SetActive(true);
            if( 1== itemDesign._banAuction)
            {
                lb.text = TableManager.String(52555);
            }
            else if (2 == itemDesign._banAuction)
            {
                lb.text = TableManager.String(52607);

            } else if (3 == itemDesign._banAuction)
            {
                lb.text = TableManager.String(52608);

            }
        }

        Transform cond = _infoOn.FindChild("Condition");
        // The condition panel is hidden on every refresh, and the consume checker is re-targeted
        // at the newly selected production.
        _checkIndustry = false;
        cond.gameObject.SetActive(false);
        _checkConsumeScript.init(_selectProduction, this);

        _infoOn.gameObject.SetActive(true);
        ItemCard selectCard = null;
        // Highlights the selected grid card; SelectItem clears the previous card's highlight
        // before this runs.
        if (_cardList.ContainsKey(_selectedId))
        {
            _cardList.TryGetValue(_selectedId, out selectCard);
            selectCard.Select(true);
        }

        // For a locked row the make button is swapped for the disabled one, labelled with the same
        // string as the make button.
        if (tradeData._level < _selectProduction._level)
        {
            _makeBtn.SetActive(false);
            _notMakeBtn.SetActive(true);
            UILabel NotMakelb = _notMakeBtn.transform.Find("Label").GetComponent<UILabel>();
            NotMakelb.text = TableManager.String(105005);
        }
        else
        {
            _makeBtn.SetActive(true);
            _notMakeBtn.SetActive(false);
        }

        lb = this.transform.FindChild("TopInfo").FindChild("Level").FindChild("Label").GetComponent<UILabel>();
        lb.text = string.Format("{0}", tradeData._level);

        // 슬라이더 갱신
        InitSlider();
    }

    public void SelectItem(UIButton btn)
    {
        // The card's object name holds its production index; clicking the already selected card
        // does nothing.
        int prodId = int.Parse(btn.gameObject.name);
        if (prodId != _selectedId)
        {
            if (0 < _selectedId && _cardList.ContainsKey(_selectedId))
            {
                ItemCard card = null;
                _cardList.TryGetValue(_selectedId, out card);
                card.Select(false);
            }

            _selectedId = prodId;
            // UpdateInformation already ends with InitSlider, so the count goes back to its start
            // value on every new selection.
            UpdateInformation();

            // 슬라이더 갱신
            InitSlider();
        }
    }

    /// <summary>
    /// Returns the lowest of the trade center's remaining trades, the row's table limit and the
    /// item's remaining history count, when there is one. With remaining 10, table limit 5 and
    /// history 3 the result is 3; with no history entry it is min(10, 5) = 5.
    /// </summary>
    public int GetLimitCount()
    {
        TradeCenterData tradeData = Global.Instance.GetInventory().GetOtherTownParam()._tradeCenterData;

        // 판매물건 + 판매일 제한 을 계산하여 최소값을 리미트로
        int limitCount = System.Math.Min((int)tradeData._remainTradeCount, _selectProduction._limitCount);
        int remainCount = 0;
        if (true == _dicTradeHistoryList.TryGetValue(_selectProduction._productionItem, out remainCount))
        {
            limitCount = System.Math.Min(limitCount, remainCount);
        }

        return limitCount;
    }

    #region UI override
    public override void Message(UIButton btn)
    {
        // 이벤트
        if (btn.gameObject.name.Equals("Close"))
        {
            // On close, the city's back popup type is found by name; if that popup is a
            // PopupOtherWorldTown, its spine animation is shown again.
            DesignCity city = TableManager.Instance.getCity(_cityId);
            PopupManager.PopupType popup = Util.FindEnumValue<PopupManager.PopupType>(city._popupbackPrefab);
            if (popup != PopupManager.PopupType.None)
            { 
                PopupOtherWorldTown popupScript= PopupManager.Instance.GetPopupScript<PopupOtherWorldTown>(popup);
                if( popupScript != null)
                {
                    popupScript.ShowSpine();
                }
            }

            // Puts the shared consume multiplier back to 1 so that other consume displays show
            // single amounts.
            CheckConsume.refreshMultipleConsume(1);
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("MakeItemBtn"))
        {
            // An index below 1 means no production is selected.
            if (1 > _selectedId)
            {
                InstanceMsg.Instance.AddMsg("Not Selected !!!", InstanceMsg.Position.Center, 1f);
                return;
            }
            
            DesignProduction prod = TableManager.Instance.GetProduction(_selectedId);
            TradeCenterData tradeData = Global.Instance.GetInventory().GetOtherTownParam()._tradeCenterData;
            // The card's count is the remaining history count after UpdateInformation, or the
            // table limit when the item has no history.
            ItemCard itemCard = null;
            _cardList.TryGetValue(_selectedId, out itemCard);

            // 0개 살 수 있음
            if (null != itemCard && 0 == (itemCard._data as Item)._count)
            {
                InstanceMsg.Instance.AddMsg(53685, InstanceMsg.Position.Top, 1f);
                return;
            }

            // 아이템 제한 남은수량 0
            if ( 0 == tradeData._remainTradeCount )
            {
                InstanceMsg.Instance.AddMsg(53689, InstanceMsg.Position.Top, 1f);
                return;
            }

            // Locked rows return without a message; for them the make button is already hidden.
            if (tradeData._level < prod._level)
            {
                return;
            }

            // 원료 없는지 체크
            CheckConsume.eResult eResult = _checkConsumeScript.check(_craftCountValue);
            if (CheckConsume.eResult.result_Completed != eResult)
            {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(53503), (MsgBox.PopupMessage)null, Define.PopupAnimation.Open);
                return;
            }

            if (Global.Instance._GameData.isItemFull(0))
            {
                // 아이템 슬롯 부족
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53547);
                return;
            }

            // 제작을 시도한다.
            CityInfoData cityInfo = Global.Instance.GetInventory().GetCityInfo(_cityId);
            // The request carries the world, the production index, both trade center ids and the
            // chosen count.
            WWWBuyTradeCenter www = WebConnector.Instance.Add<WWWBuyTradeCenter>();

            www._inputParam._worldId = cityInfo._worldId;
            www._inputParam._productionId = _selectedId;
            www._inputParam._tradeCenterIdx = _tradeCenterIdx;
            www._inputParam._tradeCenterId = tradeData._id;
            www._inputParam._craftCount = _craftCountValue;
            www._reqButton = btn;
            www.Req();
        }
        else if (btn.gameObject.name.Equals("Upgrade"))
        {
            TradeCenterData tradeData = Global.Instance.GetInventory().GetOtherTownParam()._tradeCenterData;

            // At the facility's max level only a message is shown; otherwise the upgrade popup
            // opens for this city.
            if (TableManager.Instance.GetFacilityMaxLevel(_facilityId) <= tradeData._level)
            {
                InstanceMsg.Instance.AddMsg(53554, InstanceMsg.Position.Top, 1f);
                return;
            }

            PopupOtherWorldTradeCenterUpgrade popup = PopupManager.Instance.Show<PopupOtherWorldTradeCenterUpgrade>(PopupManager.PopupType.OtherWorldTradeCenterUpgrade, Define.PopupAnimation.Open, true);
            popup.InitPopup(_cityId);
        }
        else if (btn.gameObject.name.Equals("Plus"))
        {
            // Steps the count up and clamps it to the limit. With limit 5 and count 5, 6 is
            // clamped back to 5. The slider then maps count-1 over limit-1, so count 3 of 5 sets
            // it to 0.5. The handler is detached while the value is set so that OnSliderChange
            // does not fire.
            int minCount = (GetLimitCount() > 0) ? 1 : 0;
            int limit = GetLimitCount();
            int count = _craftCountValue;
            count++;
            count = System.Math.Min(limit, count);
            count = System.Math.Max(minCount, count);
            _craftCountLb.text = string.Format(_craftCountFormat, count);
            _craftCountValue = count;

            _craftCountSlider.onChange.Clear();
            _craftCountSlider.value = (float)(count-1) / (float)(limit - 1);
            _craftCountSlider.onChange.Add(_buttonEvent);

            CheckConsume.refreshMultipleConsume(_craftCountValue);
        }
        else if (btn.gameObject.name.Equals("Minus"))
        {
            // Steps the count down with the same clamping as Plus. From count 1 with limit 5, 0 is
            // raised back to the minimum of 1.
            int minCount = (GetLimitCount() > 0) ? 1 : 0;
            int limit = GetLimitCount();
            int count = _craftCountValue;
            count--;
            count = System.Math.Min(limit, count);
            count = System.Math.Max(minCount, count);
            _craftCountLb.text = string.Format(_craftCountFormat, count);
            _craftCountValue = count;

            _craftCountSlider.onChange.Clear();
            _craftCountSlider.value = (float)(count-1) / (float)(limit - 1);
            _craftCountSlider.onChange.Add(_buttonEvent);

            CheckConsume.refreshMultipleConsume(_craftCountValue);
        }
    }
    #endregion

    void InitSlider()
    {
        // Widgets are looked up again on every call, so the fields always point at the current
        // panel.
        Transform tr = this.transform.FindChild("Infomation").FindChild("On").FindChild("CountSlider");
        _craftCountLb = tr.FindChild("Label").GetComponent<UILabel>();
        _craftCountFormat = TableManager.String(51268);
        _craftCountSlider = tr.FindChild("Slider").GetComponent<UISlider>();
        _tradeLimit = tr.Find("StaticLabel").GetComponent<UILabel>();

        //원하는 갯수를 설정한다
        int limit = GetLimitCount();

        //for event call on button touch
        _buttonEvent = new EventDelegate();
        // Binds OnSliderChange by name, with the slider passed as its one parameter.
        _buttonEvent.Set(this, "OnSliderChange");
        _buttonEvent.parameters[0] = Util.MakeParameter(_craftCountSlider, typeof(UISlider));

        //intit clear
        _craftCountSlider.onChange.Clear();
        _craftCountSlider.onChange.Add(_buttonEvent);
        //init 0
        _craftCountSlider.value = 0;
        // Slider position 0 stands for count 1, because positions map count-1 over limit-1; when
        // the limit is 0 the count is 0 instead.
        _craftCountValue = (GetLimitCount() > 0) ? 1 : 0;
        _craftCountLb.text = string.Format(_craftCountFormat, _craftCountValue);

        // Consume displays are reset to the new count.
        CheckConsume.refreshMultipleConsume(_craftCountValue);

        TradeCenterData tradeData = Global.Instance.GetInventory().GetOtherTownParam()._tradeCenterData;
        // Shows the allowed range: from 1 (or 0 when no trades remain) up to the limit.
        _tradeLimit.text = 
            string.Format(
            TableManager.String(105003)
            , (tradeData._remainTradeCount > 0)?1:0
            , GetLimitCount());
    }

    /// <summary>
    /// Converts the slider position to a count by truncating limit times the position and clamping
    /// it. Then it snaps the slider to that count's exact position. With limit 5, position 0.5
    /// gives 2 and snaps to 0.25. Position 0.1 gives 0, which is raised to 1 and snaps to 0. The
    /// handler is detached so the snap does not call this again.
    /// </summary>
    void OnSliderChange(UISlider slider)
    {
        //원하는 갯수를 설정한다
        int minCount = (GetLimitCount() > 0) ? 1 : 0;
        int limit = GetLimitCount();

        _craftCountSlider.onChange.Clear();
        int value = 1;
        value = (int)(limit * slider.value);
        // 최대값 최소값
        value = System.Math.Min(limit, value);
        value = System.Math.Max(minCount, value);
        // 값이 0 일때
        if (value > 0)
            slider.value = (float)(value - 1) / (float)(limit - 1);

        _craftCountSlider.onChange.Add(_buttonEvent);

        _craftCountLb.text = string.Format(_craftCountFormat, value);
        _craftCountValue = value;

        CheckConsume.refreshMultipleConsume(_craftCountValue);
    }

    void OnDestroy()
    {
        // Resets the shared multiplier even if the popup is destroyed without the Close button.
        CheckConsume.refreshMultipleConsume(1);
    }

}
