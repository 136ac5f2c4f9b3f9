/*
 * Runs the shop popup, which has package, cash, etc, event and character gacha tabs. Awake caches
 * the currency labels and scroll views, builds one hidden row template of shop cells, and shows
 * the two legal link rows only when this platform has a configured URL. InitPopup sets the event
 * currency icon, routes cell clicks to SelectShop, builds the gacha grid once and then calls
 * ChangeTab. For the list tabs, ChangeTab reloads that category, sorts it and lays it out in rows
 * of two, and the wrap content callback fills each reused row through UpdateShopInfo. Message
 * routes the close, link and tab buttons.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupShop : PopupBase
{
    /// <summary>
    /// Money, cash and ticket counters, found in Awake under each parent's "Count" child and
    /// written by UpdateMoneyInfo.
    /// </summary>
    UILabel _moneyLabel;
    UILabel _cashLabel;
    UILabel _ticketLabel;
    /// <summary>
    /// Holds the event currency counter. ChangeTab shows it only on the event tab, and InitPopup
    /// sets its sprite to the configured item's icon.
    /// </summary>
    GameObject _eventMoney;
    UILabel _eventMoneyLabel;

    /// <summary>
    /// One shop cell prefab. Awake puts _countEachLine copies of it under the row template.
    /// </summary>
    GameObject _prefabShopItem;
    /// <summary>
    /// Items of the current tab in display order. A cell's index is row * _countEachLine + column,
    /// and SelectShop reads this list by that index, so it must still match the last sort when a
    /// cell is clicked.
    /// </summary>
    List<DesignShop> _shopList = new List<DesignShop>();
    /// <summary>
    /// Row template handed to the wrap content setup for every list tab. It is a copy of the
    /// package scroll's Row/Col, moved under the scroll's parent and kept inactive so the template
    /// itself is never shown.
    /// </summary>
    GameObject _shopColItem = null;
    /// <summary>
    /// Cells per row. The row count is the item count divided by this, rounded up. For example, 5
    /// items make 3 rows, and the second cell of the last row is hidden.
    /// </summary>
    const int _countEachLine = 2;

    UIScrollView _packageScroll;
    UIScrollView _cashScroll;
    UIScrollView _eventScroll;
    UIScrollView _etcScroll;
    UIScrollView _characterGatchaScroll;
    /// <summary>
    /// Gacha entries. This tab uses a plain UIGrid filled once, not wrap content.
    /// </summary>
    List<DesignCharacterGacha> _gachaList = new List<DesignCharacterGacha>();
    /// <summary>
    /// Local position of the gacha scroll panel, saved by ShowLastGacha just before it scrolls away
    /// so that ShowFirstGacha can spring back to it.
    /// </summary>
    Vector3 _originGachaListPos = Vector3.zero;

    GameObject _tabEvent;
    GameObject _gatchaProbability;

    /// <summary>
    /// Legal link URLs for the running platform. On any platform other than Android or iPhone they
    /// stay empty, so Row1/Row2 are hidden and Message returns early for them.
    /// </summary>
    string _shopRowURL1 = string.Empty;
    string _shopRowURL2 = string.Empty;

    /// <summary>
    /// Starts at Max, meaning no tab has been chosen until ChangeTab runs. It decides the category,
    /// the scroll view and the cell layout used everywhere below.
    /// </summary>
    public Tab _curTab = Tab.Max;

    /// <summary>
    /// Every lookup here goes by child object name, so renaming an object in the popup hierarchy
    /// makes the matching Find return null and the next call throw.
    /// </summary>
    void Awake()
    {
        _moneyLabel = transform.Find("Money").Find("Count").GetComponent<UILabel>();
        _cashLabel = transform.Find("Cash").Find("Count").GetComponent<UILabel>();
        _ticketLabel = transform.Find("Ticket").Find("Count").GetComponent<UILabel>();
        _eventMoney = transform.Find("EventMoney").gameObject;
        _eventMoneyLabel = _eventMoney.transform.Find("Count").GetComponent<UILabel>();

        _prefabShopItem = ResManager.GetObject("Prefab/Object/", "Prefab_ShopItem");
        _packageScroll = transform.FindChild("PackageList").FindChild("ScrollView").GetComponent<UIScrollView>();
        // Takes the Col from the package scroll's Row, then clones it under the scroll's parent.
        // From here on, the clone is the template.
        _shopColItem = _packageScroll.transform.FindChild("Row").FindChild("Col").gameObject;
        _shopColItem = NGUITools.AddChild(_packageScroll.transform.parent.gameObject, _shopColItem);
        _shopColItem.SetActive(false);

        _cashScroll = transform.FindChild("CashList").FindChild("ScrollView").GetComponent<UIScrollView>();
        _eventScroll = transform.FindChild("EventList").FindChild("ScrollView").GetComponent<UIScrollView>();
        _etcScroll = transform.FindChild("EtcList").FindChild("ScrollView").GetComponent<UIScrollView>();
        _characterGatchaScroll = transform.FindChild("CharacterGachaList").FindChild("ScrollView").GetComponent<UIScrollView>();

        // Each template row gets exactly _countEachLine cell children. UpdateList addresses them
        // with GetChild(i) for i below _countEachLine, so these two counts must agree.
        for (int i = 0; i < _countEachLine; ++i)
        {
            NGUITools.AddChild(_shopColItem, _prefabShopItem);
        }

        _tabEvent = transform.Find("TabEvent").gameObject;
        _gatchaProbability = transform.Find("GatchaProbability").gameObject;

        // Android and iPhone read different config keys. Any other platform, such as the editor,
        // leaves the URL empty.
        if (RuntimePlatform.Android == Application.platform)
        {
            _shopRowURL1 = TableManager.GameConfig("LINK_SHOPLAW1");
        }
        else if (RuntimePlatform.IPhonePlayer == Application.platform)
        {
            _shopRowURL1 = TableManager.GameConfig("LINK_SHOPLAW1_IOS");
        }
        // The row is shown only when the URL is not empty.
        transform.Find("Row1").gameObject.SetActive(_shopRowURL1.Length > 0 ? true : false);

        // Same platform choice as above, for the second link.
        if (RuntimePlatform.Android == Application.platform)
        {
            _shopRowURL2 = TableManager.GameConfig("LINK_SHOPLAW2");
        }
        else if (RuntimePlatform.IPhonePlayer == Application.platform)
        {
            _shopRowURL2 = TableManager.GameConfig("LINK_SHOPLAW2_IOS");
        }
        transform.Find("Row2").gameObject.SetActive(_shopRowURL2.Length > 0 ? true : false);
    }

    public void InitPopup(Tab tab)
    {
        // The SHOP_EVENTMONEY config value is parsed as an item id, and int.Parse throws if it is
        // not a whole number. That item's folder, atlas and image become the event currency icon.
        DesignItem shopMoneyDesignItem = TableManager.Instance.GetDesignItem(int.Parse(TableManager.GameConfig("SHOP_EVENTMONEY")));
        UISprite eventMoneyIcon = _eventMoney.GetComponent<UISprite>();
        eventMoneyIcon.atlas = ResManager.GetAtlas(shopMoneyDesignItem._folder, shopMoneyDesignItem._atlas);
        eventMoneyIcon.spriteName = shopMoneyDesignItem._image;

        // Hooks the template's buttons to SelectShop before ChangeTab passes the template to the
        // wrap content setup.
        SceneDirector.BuildButtonMessage(_shopColItem, this, "SelectShop");
        UpdateMoneyInfo();
        // Adds a new grid entry for every gacha record each time it runs. It is called here, once
        // per InitPopup.
        InitCharacterGatchaList();
        ChangeTab(tab);

        // Looks up the honor level for the player's current points and uses its name and sub name
        // as the analytics label for opening the shop.
        DesignHonor curHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
        AnalyticsIntegration.Instance.LogRetention("shop_open", string.Format("{0} {1}", TableManager.String(curHonor._name), TableManager.String(curHonor._subName)));

        //유니온미션
        UnionManager.Instance.SendProgress(DesignUnion.Condition.Visit_Shop, 0, 1, false);
    }

    /// <summary>
    /// Cash shows paid and event cash added together. For example, 1200 and 300 show as "1,500",
    /// since N0 adds group separators and drops decimals.
    /// </summary>
    public void UpdateMoneyInfo()
    {
        _moneyLabel.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
        _cashLabel.text = string.Format("{0:N0}", Global.Instance._GameData._cash + Global.Instance._GameData._eventCash);
        _ticketLabel.text = string.Format("{0:N0}", Global.Instance._GameData._actionPoint );

        // The event currency is an inventory item, counted by the same configured id that
        // InitPopup uses for the icon.
        long eventMoney = Global.Instance.GetInventory().GetItemCount(int.Parse(TableManager.GameConfig("SHOP_EVENTMONEY")));
        _eventMoneyLabel.text = string.Format("{0:N0}", eventMoney);
    }

    /// <summary>
    /// Maps the current tab to a shop category. The gacha tab would map to None, but ChangeTab
    /// never calls this for that tab.
    /// </summary>
    void InitShopList()
    {
        DesignShop.Category category = DesignShop.Category.None;
        if (_curTab == Tab.TabPackage)
            category = DesignShop.Category.Package;
        else if (_curTab == Tab.TabCash)
            category = DesignShop.Category.Cash;
        else if (_curTab == Tab.TabETC)
            category = DesignShop.Category.Etc;
        else if (_curTab == Tab.TabEvent)
            category = DesignShop.Category.Event;

        _shopList = TableManager.Instance.getShopListCategory(category);
        // Sort rule: if neither item is count limited, order by _order. Otherwise, count-limited
        // items with no purchases left go after every other item, and two such items compare by
        // _order. For example, A has order 1 and limit 1 with 1 bought, so 0 remain, and B has
        // order 5 with no limit, so B sorts first. Time-limited items that have expired are not
        // moved.
        _shopList.Sort(
           delegate(DesignShop x, DesignShop y)
           {
               if (x._limitedType != DesignShop.LimitedType.Count && y._limitedType != DesignShop.LimitedType.Count)
               {
                   return x._order.CompareTo(y._order);
               }

               // A purchase count is read only for count-limited items. When the inventory has no
               // record, zero purchases are assumed.
               int xBuyCount = 0;
               if(x._limitedType == DesignShop.LimitedType.Count)
               {
                   GetShopBuyCountData xShopBuyData = Global.Instance.GetInventory().GetShopBuyCount(x._id);
                   if(null != xShopBuyData)
                   {
                       xBuyCount = xShopBuyData._count;
                   }
               }

               int yBuyCount = 0;
               if(y._limitedType == DesignShop.LimitedType.Count)
               {
                   GetShopBuyCountData yShopBuyData = Global.Instance.GetInventory().GetShopBuyCount(y._id);
                   if(null != yShopBuyData)
                   {
                       yBuyCount = yShopBuyData._count;
                   }
               }
               
               // Remaining is clamped into 0..limit only for count-limited items. For other types
               // it stays unclamped, but the sold-out tests below also require the Count type.
               int xRemain = x._limitedCount - xBuyCount;
               if (x._limitedType == DesignShop.LimitedType.Count)
               {
                   xRemain = System.Math.Max(0, xRemain);
                   xRemain = System.Math.Min(x._limitedCount, xRemain);
               }

               int yRemain = y._limitedCount - yBuyCount;
               if (y._limitedType == DesignShop.LimitedType.Count)
               {
                   yRemain = System.Math.Max(0, yRemain);
                   yRemain = System.Math.Min(y._limitedCount, yRemain);
               }

               if (x._limitedType == DesignShop.LimitedType.Count && 1 > xRemain )
               {
                   if (y._limitedType == DesignShop.LimitedType.Count && 1 > yRemain )
                   {
                       return x._order.CompareTo(y._order);
                   }
                   else
                   {
                       return 1;
                   }
               }
               else
               {
                   if (y._limitedType == DesignShop.LimitedType.Count && 1 > yRemain )
                   {
                       return -1;
                   }
               }

               return x._order.CompareTo(y._order);
           }
        );

        // Rounds up to whole rows, then keeps at least one row, so an empty category still gets a
        // row whose cells UpdateList hides.
        int line = 0;
        line = _shopList.Count / _countEachLine;
        if (_shopList.Count % _countEachLine != 0)
            ++line;

        line = Math.Max(line, 1);
        // Sets up the current tab's scroll view from the template, with
        // UpdateList(GameObject,int,int) as the callback that fills each row.
        if (_curTab == Tab.TabPackage)
        {
            Util.SetupWrapContentItem(_packageScroll, _shopColItem, line, UpdateList);
        }
        else if (_curTab == Tab.TabCash)
        {
            Util.SetupWrapContentItem(_cashScroll, _shopColItem, line, UpdateList);
        }
        else if (_curTab == Tab.TabETC)
        {
            Util.SetupWrapContentItem(_etcScroll, _shopColItem, line, UpdateList);
        }
        else if (_curTab == Tab.TabEvent)
        {
            Util.SetupWrapContentItem(_eventScroll, _shopColItem, line, UpdateList);
        }
    }

    /// <summary>
    /// Creates one gacha prefab per entry, names it by the entry's _index, adds a
    /// CompCharacterGacha component and passes it the entry's data.
    /// </summary>
    void InitCharacterGatchaList()
    {
        _gachaList = TableManager.Instance.getGachaList();

        UIGrid grid = _characterGatchaScroll.transform.FindChild("Grid").GetComponent<UIGrid>();

        GameObject resGacha = ResManager.GetObject("Prefab/Object/", "Prefab_ShopItemGatcha");
        GameObject objGacha = null;
        CompCharacterGacha compGacha = null;
        foreach (DesignCharacterGacha item in _gachaList)
        {
            objGacha = NGUITools.AddChild(grid.gameObject, resGacha);
            objGacha.name = item._index.ToString();
            compGacha = objGacha.AddComponent<CompCharacterGacha>();
            compGacha.InitData(item);
        }

        // Reposition lays out the new children, and ResetPosition returns the scroll to its start
        // before the preview below.
        grid.Reposition();

        _characterGatchaScroll.ResetPosition();
        // Scrolling is enabled only when there are more entries than fit in one row of two.
        _characterGatchaScroll.enabled = _gachaList.Count > _countEachLine ? true : false;

        // With three or more entries, the list end is previewed. After 0.5 seconds ShowLastGacha
        // scrolls to the last entry, and one second later ShowFirstGacha springs back. Both are
        // started by method name string, so renaming either one stops the preview without a
        // compile error.
        if (_gachaList.Count > 2) 
        {
            Invoke("ShowLastGacha", 0.5f);
        }


    }

    void ShowLastGacha()
    {
        // Saves the position here, after ResetPosition has run in InitCharacterGatchaList, so the
        // spring back returns to the start of the list.
        _originGachaListPos = _characterGatchaScroll.transform.localPosition;

        Transform grid = _characterGatchaScroll.transform.Find("Grid");
        // Scrolls so the grid's last child is in view. The entry count test before the Invoke
        // ensures that child exists.
        Util.MoveScrollView(_characterGatchaScroll, grid.GetChild(grid.childCount - 1), false, true);

        Invoke("ShowFirstGacha", 1.0f);

    }

    void ShowFirstGacha()
    {
        // Animates the panel back to the saved position with spring strength 8.
        SpringPanel.Begin(_characterGatchaScroll.gameObject, _originGachaListPos, 8f);
    }
    /// <summary>
    /// Wrap content callback for one row. realIndex may be negative, so its absolute value is used
    /// as the row number. For example, -3 gives row 3, data index 6, and cells named "6" and "7".
    /// SelectShop turns these names back into list indexes.
    /// </summary>
    void UpdateList(GameObject obj, int wrapIndex, int realIndex)
    {
        int realIdx = Mathf.Abs(realIndex);
        int dataIdx = realIdx * _countEachLine;

        obj.name = realIdx.ToString();
        Transform trans;

        for (int i = 0; i < _countEachLine; ++i)
        {
            trans = obj.transform.GetChild(i);
            trans.name = Convert.ToString(dataIdx + i);
            trans.gameObject.SetActive(true);
            if (_curTab == Tab.TabCharacterGacha) //characterGachaList는 wrapcontent 사용 안함
            {
                continue;
            }

            DesignShop shopData = null;
            // Cells past the end of the list are hidden. With 5 items, row 2 shows item 4 and
            // hides the cell for index 5.
            if (dataIdx + i < _shopList.Count)
            {
                shopData = _shopList[dataIdx + i];
                UpdateShopInfo(trans, shopData);
            }
            else
            {
                trans.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Fills one cell from a shop record. Wrap content reuses cells, so every part below is set or
    /// hidden on purpose; otherwise the previous item's state would stay visible.
    /// </summary>
    void UpdateShopInfo(Transform obj, DesignShop data)
    {
        UILabel label = null;
        UISprite sprite = null;

        //Image
        sprite = obj.FindChild("Image").GetComponent<UISprite>();
        bool isSpriteActive = false;

        // Package and cash cells always show the record's image. Etc and event cells show it only
        // for items with a function type or package contents; other items get an item card
        // instead.
        if (_curTab != Tab.TabETC && _curTab != Tab.TabEvent)
        {
            sprite.gameObject.SetActive(true);
            sprite.atlas = ResManager.GetAtlas(data._folder, data._atlas);
            sprite.spriteName = data._image;
            isSpriteActive = true;
        }
        else
        {
            if (data._functionType != DesignShop.FunctionType.None || data._packageItem.Count > 0)
            {
                sprite.gameObject.SetActive(true);
                sprite.atlas = ResManager.GetAtlas(data._folder, data._atlas);
                sprite.spriteName = data._image;
                isSpriteActive = true;
            }
            else
            {
                sprite.gameObject.SetActive(false);
            }
        }

        //ItemCard
        Transform itemCardPosition = obj.FindChild("ItemCardPosition");
        // Clears any item card left from a previous use of this cell before a new one may be
        // added.
        Util.RemoveChild(itemCardPosition, true);

        if (_curTab == Tab.TabETC || _curTab == Tab.TabEvent)
        {
            //아이템구매탭(ETC)아이템카드 스프라이트가 없을때
            if (isSpriteActive == false)
            {
                GameObject resItemCard = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
                GameObject objItemCard = NGUITools.AddChild(itemCardPosition.gameObject, resItemCard);
               
                ItemCard itemCard = objItemCard.GetComponent<ItemCard>();

                // The card shows the base value plus the bonus value. For example, 100 and 20 show
                // as 120.
                Item data2 = new Item();
                data2._designId = data._itemType;
                data2._count = data._itemValue + data._itemBonusValue;
                data2._isCondition = true;

                itemCard.setCard(data2, BaseCard.CardType.Item_Shop_ETC, false, null);
                itemCard.HideName();

                // The card's collider, if it has one, is disabled so the card takes no touches of
                // its own inside the cell.
                BoxCollider boxCol = objItemCard.GetComponent<BoxCollider>();
                if (null != boxCol)
                {
                    boxCol.enabled = false;
                }

            }
        }

        //Name
        label = obj.FindChild("Name").GetComponent<UILabel>();
        label.text = TableManager.String(data._name);

        //Description
        label = obj.FindChild("Description").GetComponent<UILabel>();
        label.text = TableManager.String(data._description);

        // The Free marker is hidden for every item.
        Transform trans = obj.FindChild("Free");
        trans.gameObject.SetActive(false);

        //Cost
        if (-1 == data._sellType)
        {
            obj.FindChild("Cost").gameObject.SetActive(false);
            obj.FindChild("AD").gameObject.SetActive(true);
        }
        else
        {
            obj.FindChild("Cost").gameObject.SetActive(true);
            obj.FindChild("AD").gameObject.SetActive(false);
            label = obj.FindChild("Cost").FindChild("Label").GetComponent<UILabel>();
            sprite = obj.FindChild("Cost").FindChild("Icon").GetComponent<UISprite>();

            if (0 == data._sellType)
            {
                sprite.gameObject.SetActive(false);

                // The store price comes from the IAP table row for this platform's product id. The
                // label uses the KRW price for Korean, the JPY price for Japanese and the USD
                // price for any other system language. A missing row logs an error and leaves the
                // label blank.
                DesignShopIAP designShopIAP = null;

                if (RuntimePlatform.Android == Application.platform)
                {
                    designShopIAP = TableManager.Instance.getShopIAP(data._androidProductId);

                }
                else if (RuntimePlatform.IPhonePlayer == Application.platform)
                {
                    designShopIAP = TableManager.Instance.getShopIAP(data._iosProductId);
                }
                else
                {
                    designShopIAP = TableManager.Instance.getShopIAP(data._androidProductId); //테스트용으로 AOS 사용
                }
                if (null == designShopIAP)
                {
                    Log.Error(string.Format("UpdateShopInfo() designShopIAP is null - {0},{1},{2} - {3},{4}", data._oneStoreProductId, data._androidProductId, data._iosProductId, data._id, Application.platform.ToString()));
                    label.text = string.Empty;
                }
                else if (SystemLanguage.Korean == Application.systemLanguage)
                    label.text = designShopIAP._KRW;
                else if (SystemLanguage.Japanese == Application.systemLanguage)
                    label.text = designShopIAP._JPY;
                else
                    label.text = designShopIAP._USD;
            }
            else
            {
                sprite.gameObject.SetActive(true);
                // The paying currency's item record picks the icon. Type 99 uses the common atlas,
                // where detail 1, 2 and 3 map to the gold, gem and ticket icons; any other item
                // uses its own atlas and image.
                DesignItem shopMoneyDesignItem = TableManager.Instance.GetDesignItem(data._sellType);

                if (shopMoneyDesignItem._type == 99)
                {
                    sprite.atlas = ResManager.GetAtlas("Common/", "Prefab_Common");

                    if (shopMoneyDesignItem._detailType == 1)
                    {
                        sprite.spriteName = "resourceicon-gold";
                    }
                    else if (shopMoneyDesignItem._detailType == 2)
                    {
                        sprite.spriteName = "resourceicon-gem";
                    }
                    else if (shopMoneyDesignItem._detailType == 3)
                    {
                        sprite.spriteName = "resourceicon-ticket";
                    }
                }
                else
                {
                    sprite.atlas = ResManager.GetAtlas(shopMoneyDesignItem._folder, shopMoneyDesignItem._atlas);
                    sprite.spriteName = shopMoneyDesignItem._image;
                }

                // Price in the paying currency, formatted with N0.
                label.text = string.Format("{0:N0}", data._price);
            }
        }

        //Label
        trans = obj.FindChild("Label");

        // Every badge under Label is hidden first. If _label names a badge child, that badge is
        // shown. Otherwise the Sale badge is shown with _label placed into table string 60009.
        if (0 < data._label.Length)
        {
            trans.gameObject.SetActive(true);
            Util.ActiveChild(trans.gameObject, false);
            Transform child = trans.FindChild(data._label);

            if (null != child)
            {
                child.gameObject.SetActive(true);
            }
            else
            {
                child = trans.FindChild("Sale");
                child.gameObject.SetActive(true);
                label = child.FindChild("Label").GetComponent<UILabel>();
                label.text = string.Format(TableManager.String(60009), data._label); //상점 리스트(SALExx%) SALE 텍스트를 숫자로 변경
            }
        }
        else
        {
            trans.gameObject.SetActive(false);
        }

        // 한정 수량
        GameObject prohibition = obj.FindChild("Prohibition").gameObject;
        label = obj.FindChild("Limit").FindChild("Label").GetComponent<UILabel>();

        //월정액
        if (DesignShop.FunctionType.Montyly == data._functionType)
        {
            // For a monthly item, the Limit label shows only when the inventory has monthly data
            // for it. The value is the table's total minus today's used count; for example, 30 and
            // 5 give 25.
            prohibition.SetActive(false);
            GetMonthlyOutputData output = Global.Instance.GetInventory().GetMonthlyData(data._id);
            if (null != output)
            {
                label.transform.parent.gameObject.SetActive(true);

                int totalCount = TableManager.Instance.GetShopMonthlyCount(data._id);
                int todayUsedCount = Global.Instance.GetInventory().GetMonthlyToday(data._id);
                label.text = string.Format(TableManager.String(60096), totalCount - todayUsedCount);
            }
            else
            {
                label.transform.parent.gameObject.SetActive(false);
            }
        }
        //캠프 추가 타임
        else if (DesignShop.FunctionType.AddCamp == data._functionType)
        {
            // For the camp time item, the remaining camp seconds are formatted and shown. When
            // zero or less remain, the label is hidden.
            prohibition.SetActive(false);
            double campRemainTime = Global.Instance.GetInventory()._campTicketRemainSec;
            if (0 < campRemainTime)
            {
                label.transform.parent.gameObject.SetActive(true);

                TimeSpan ts = TimeSpan.FromSeconds(campRemainTime);
                label.text = Util.getStrCampRemainTime(ts);
            }
            else
            {
                label.transform.parent.gameObject.SetActive(false);
            }
        }

        //일반
        else
        {
            // Items with no limit hide both the limit label and the overlay.
            if (DesignShop.LimitedType.None == data._limitedType)
            {
                label.transform.parent.gameObject.SetActive(false);
                prohibition.SetActive(false);
            }
            else
            {
                label.transform.parent.gameObject.SetActive(true);

                bool soldout = false;
                if (DesignShop.LimitedType.Time == data._limitedType)
                {
                    // The current time is UTC shifted by a fixed nine hours, compared with
                    // _endTime. Under 1 second left shows the sold-out text with the overlay.
                    // Under 60 seconds shows a fixed string. Under 60 minutes, 24 hours, or
                    // otherwise, passes TotalMinutes, TotalHours or TotalDays as fractions, so 90
                    // minutes pass 1.5 hours.
                    DateTime currentDatetime = DateTime.UtcNow.AddHours(9);
                    TimeSpan ts = data._endTime - currentDatetime;

                    if (1 > ts.TotalSeconds)
                    {
                        label.text = string.Format(TableManager.String(50306));
                        prohibition.SetActive(true);
                        soldout = true;
                    }
                    else if (60 > ts.TotalSeconds)
                    {
                        label.text = string.Format(TableManager.String(59909));
                    }
                    else if (60 > ts.TotalMinutes)
                    {
                        label.text = string.Format(TableManager.String(59908), ts.TotalMinutes);
                    }
                    else if (24 > ts.TotalHours)
                    {
                        label.text = string.Format(TableManager.String(59907), ts.TotalHours);
                    }
                    else
                    {
                        label.text = string.Format(TableManager.String(59906), ts.TotalDays);
                    }
                }
                else
                {
                    // The remaining count is the limit minus purchases, clamped into 0..limit. For
                    // example, a limit of 3 with 1 bought leaves 2. Count limits use string 59910.
                    // Other types pick their string by the _limitedTime period: hour, day, week or
                    // month.
                    int buyCount = 0;
                    GetShopBuyCountData shopBuyData = Global.Instance.GetInventory().GetShopBuyCount(data._id);
                    if(null != shopBuyData)
                    {
                        buyCount = shopBuyData._count;
                    }

                    int remainCount = data._limitedCount - buyCount;
                    remainCount = System.Math.Max(0 , remainCount);
                    remainCount = System.Math.Min(data._limitedCount , remainCount);
                    // Sold out when purchases have reached the limit or nothing remains. The
                    // overlay is shown and the sold-out flag is set.
                    if (buyCount >= data._limitedCount || 1 > remainCount )
                    {
                        label.text = TableManager.String(59905);
                        prohibition.SetActive(true);
                        soldout = true;
                    }
                    else if (DesignShop.LimitedType.Count == data._limitedType )
                    {
                        label.text = string.Format(TableManager.String(59910) , remainCount);
                    }
                    else if (DesignShop.LimitedTimeType.Hour == data._limitedTime)
                    {
                        label.text = string.Format(TableManager.String(59901), remainCount);
                    }
                    else if (DesignShop.LimitedTimeType.Day == data._limitedTime)
                    {
                        label.text = string.Format(TableManager.String(59902), remainCount);
                    }
                    else if (DesignShop.LimitedTimeType.Week == data._limitedTime)
                    {
                        label.text = string.Format(TableManager.String(59903), remainCount);
                    }
                    else if (DesignShop.LimitedTimeType.Month == data._limitedTime)
                    {
                        label.text = string.Format(TableManager.String(59904), remainCount);
                    }
                }

                // Clears the overlay for any item that is not sold out, since the reused cell may
                // still carry it from another item.
                if (false == soldout)
                {
                    prohibition.SetActive(false);
                }
            }
        }

    }

    /// <summary>
    /// Reloads and re-sorts the current category with the same rule as InitShopList. It then
    /// refreshes the existing scroll rows for the new row count instead of setting them up again.
    /// The gacha tab is skipped.
    /// </summary>
    public void UpdateList()
    {
        //캐릭터뽑기는 wrapcontent 사용안함
        if (_curTab == Tab.TabCharacterGacha)
        {
            return;
        }

        DesignShop.Category category = DesignShop.Category.None;
        if (_curTab == Tab.TabPackage)
            category = DesignShop.Category.Package;
        else if (_curTab == Tab.TabCash)
            category = DesignShop.Category.Cash;
        else if (_curTab == Tab.TabETC)
            category = DesignShop.Category.Etc;
        else if (_curTab == Tab.TabEvent)
            category = DesignShop.Category.Event;

        _shopList = TableManager.Instance.getShopListCategory(category);
        _shopList.Sort(
            delegate(DesignShop x, DesignShop y)
            {
                if (x._limitedType != DesignShop.LimitedType.Count && y._limitedType != DesignShop.LimitedType.Count)
                {
                    return x._order.CompareTo(y._order);
                }

                int xBuyCount = 0;
                if (x._limitedType == DesignShop.LimitedType.Count)
                {
                    GetShopBuyCountData xShopBuyData = Global.Instance.GetInventory().GetShopBuyCount(x._id);
                    if (null != xShopBuyData)
                    {
                        xBuyCount = xShopBuyData._count;
                    }
                }

                int yBuyCount = 0;
                if (y._limitedType == DesignShop.LimitedType.Count)
                {
                    GetShopBuyCountData yShopBuyData = Global.Instance.GetInventory().GetShopBuyCount(y._id);
                    if (null != yShopBuyData)
                    {
                        yBuyCount = yShopBuyData._count;
                    }
                }

                int xRemain = x._limitedCount - xBuyCount;
                if (x._limitedType == DesignShop.LimitedType.Count)
                {
                    xRemain = System.Math.Max(0, xRemain);
                    xRemain = System.Math.Min(x._limitedCount, xRemain);
                }

                int yRemain = y._limitedCount - yBuyCount;
                if (y._limitedType == DesignShop.LimitedType.Count)
                {
                    yRemain = System.Math.Max(0, yRemain);
                    yRemain = System.Math.Min(y._limitedCount, yRemain);
                }

                if (x._limitedType == DesignShop.LimitedType.Count && 1 > xRemain)
                {
                    if (y._limitedType == DesignShop.LimitedType.Count && 1 > yRemain)
                    {
                        return x._order.CompareTo(y._order);
                    }
                    else
                    {
                        return 1;
                    }
                }
                else
                {
                    if (y._limitedType == DesignShop.LimitedType.Count && 1 > yRemain)
                    {
                        return -1;
                    }
                }

                return x._order.CompareTo(y._order);
            }
         );

        int line = 0;
        line = _shopList.Count / _countEachLine;
        if (_shopList.Count % _countEachLine != 0)
            ++line;

        line = Math.Max(line, 1);
        if (_curTab == Tab.TabPackage)
        {
            Util.UpdateWrapContentItem(_packageScroll, line, UpdateList);
        }
        else if (_curTab == Tab.TabCash)
        {
            Util.UpdateWrapContentItem(_cashScroll, line, UpdateList);
        }
        else if (_curTab == Tab.TabETC)
        {
            Util.UpdateWrapContentItem(_etcScroll, line, UpdateList);
        }
        else if (_curTab == Tab.TabEvent)
        {
            Util.UpdateWrapContentItem(_eventScroll, line, UpdateList);
        }
    }

    /// <summary>
    /// Loops over every enum value from TabPackage up to Max. Each needs a child object of exactly
    /// that name with On and Off children, or FindChild returns null and the loop throws.
    /// </summary>
    public void ChangeTab(Tab tab)
    {
        _curTab = tab;

        Transform trans = null;
        for (Tab i = Tab.TabPackage; i < Tab.Max; ++i)
        {
            trans = transform.FindChild(i.ToString());
            trans.FindChild("On").gameObject.SetActive(i == _curTab);
            trans.FindChild("Off").gameObject.SetActive(i != _curTab);
        }

        // Only the chosen tab's list panel is active, and the event counter is shown only on the
        // event tab.
        _packageScroll.transform.parent.gameObject.SetActive(tab == Tab.TabPackage);
        _cashScroll.transform.parent.gameObject.SetActive(tab == Tab.TabCash);
        _etcScroll.transform.parent.gameObject.SetActive(tab == Tab.TabETC);
        _characterGatchaScroll.transform.parent.gameObject.SetActive(tab == Tab.TabCharacterGacha);
        _eventScroll.transform.parent.gameObject.SetActive(tab == Tab.TabEvent);
        _eventMoney.SetActive(tab == Tab.TabEvent);

        //캐릭터 획득 확률
        string urlGatcha = TableManager.GameConfig("LINK_GACHA");
        // The gacha odds button appears only when LINK_GACHA is set, and never on the event tab.
        if( 0 == urlGatcha.Length )
        {
            _gatchaProbability.SetActive(false);
        }
        else
        {
            _gatchaProbability.SetActive(Tab.TabEvent != tab);
        }

        // List tabs rebuild their rows here. The gacha grid was already built in InitPopup.
        if (Tab.TabCharacterGacha != tab)
        {
            InitShopList();
        }


        //이벤트 탭 여부
        _tabEvent.SetActive(TableManager.Instance.getShopListCategoryCount(DesignShop.Category.Event) > 0 ? true : false);
    }

    /// <summary>
    /// The button's name is the cell name set in UpdateList, which is its index into _shopList. A
    /// monthly item opens the monthly confirm popup, an item with package contents opens the
    /// package confirm popup, and any other item opens the plain confirm popup. Each popup gets the
    /// record and the clicked button.
    /// </summary>
    void SelectShop(UIButton btn)
    {
        var index = System.Convert.ToInt32(btn.name);

        if (_curTab != Tab.TabCharacterGacha)
        {
            DesignShop data = _shopList[index];
            
            if( null == data )
            {
                return;
            }

            //월정액의 경우 설명팝업 추가		
            if (DesignShop.FunctionType.Montyly == data._functionType)
            {
                PopupShopMonthlyConfirm popup = PopupManager.Instance.Show<PopupShopMonthlyConfirm>(PopupManager.PopupType.ShopMonthlyConfirm, Define.PopupAnimation.Open);
                popup.InitPopup(data, btn.gameObject);
            }
            else
            {
                if (0 == data._packageItem.Count)
                {
                    PopupShopConfirm popup = PopupManager.Instance.Show<PopupShopConfirm>(PopupManager.PopupType.ShopConfirm, Define.PopupAnimation.Open);
                    popup.InitPopup(data, btn.gameObject);
                }
                else
                {
                    PopupShopPackageConfirm popup = PopupManager.Instance.Show<PopupShopPackageConfirm>(PopupManager.PopupType.ShopPackageConfirm, Define.PopupAnimation.Open);
                    popup.InitPopup(data, btn.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Calls RefreshFreeTime on every grid child, so each child must carry a CompCharacterGacha
    /// component, as InitCharacterGatchaList adds.
    /// </summary>
    public void RefreshCharacterGachaFreeTime()
    {
        CompCharacterGacha comp = null;
        UIGrid grid = _characterGatchaScroll.transform.FindChild("Grid").GetComponent<UIGrid>();
        for (int i = 0; i < grid.transform.childCount; ++i)
        {
            comp = grid.transform.GetChild(i).GetComponent<CompCharacterGacha>();
            comp.RefreshFreeTime();
        }
    }

    /// <summary>
    /// Routes clicks by button object name. Close logs the close with the honor label, sends a
    /// storage count request and changes to the World scene. The odds, Row1 and Row2 buttons open a
    /// web view when their URL is set. Any other button's parent name is read as a tab, and None is
    /// ignored.
    /// </summary>
    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Close"))
        {
            DesignHonor curHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
            AnalyticsIntegration.Instance.LogRetention("shop_close", string.Format("{0} {1}", TableManager.String(curHonor._name), TableManager.String(curHonor._subName)));

            WWWGetStorageCount www = WebConnector.Instance.Add<WWWGetStorageCount>();
            www.Req();

            SceneDirector.ChangeScene("World");
        }
        //캐릭터 획득 확률
        else if( btn.gameObject.name.Equals("GatchaProbability") )
        {
            string urlGatcha = TableManager.GameConfig("LINK_GACHA");
            if( 0 == urlGatcha.Length )
            {
                return;
            }

            PopupUniWebView _popup = PopupManager.Instance.Show<PopupUniWebView>(PopupManager.PopupType.WebView, Define.PopupAnimation.None);
            _popup.InitPopup(urlGatcha, null);
        }
        else if(btn.gameObject.name.Equals("Row1"))
        {
            if( _shopRowURL1.Length == 0 )
            {
                return;
            }

            PopupUniWebView _popup = PopupManager.Instance.Show<PopupUniWebView>(PopupManager.PopupType.WebView, Define.PopupAnimation.None);
            _popup.InitPopup(_shopRowURL1, null);
        }
        else if(btn.gameObject.name.Equals("Row2"))
        {
            if( _shopRowURL2.Length == 0 )
            {
                return;
            }

            PopupUniWebView _popup = PopupManager.Instance.Show<PopupUniWebView>(PopupManager.PopupType.WebView, Define.PopupAnimation.None);
            _popup.InitPopup(_shopRowURL2, null);
        }
        else
        {
            // Tab buttons sit under parents named like Tab values, the same objects ChangeTab
            // finds by name.
            string name = btn.transform.parent.name;
            Tab tab = Util.FindEnumValue<Tab>(name);

            if (Tab.None != tab)
            {
                ChangeTab(tab);
            }
        }
    }

    /// <summary>
    /// ChangeTab loops from TabPackage to just before Max, so that order decides which objects it
    /// looks up. None marks a failed name match and Max marks no tab.
    /// </summary>
    public enum Tab
    {
        None,

        TabPackage,
        TabCash,
        TabETC,
        TabCharacterGacha,
        TabEvent,

        Max,
    }

    /// <summary>
    /// Sends a purchase request for shop id 1 as the iOS platform with a fixed receipt string.
    /// </summary>
    void Test()
    {
        WWWBuyItem www = WebConnector.Instance.Add<WWWBuyItem>();
        www._inputParam._shopId = 1;
        www._inputParam._ePlatForm = BuyItemParamInput.ePlatform.ios;
        www._inputParam._iap = new BuyItemParamInput.IAPData();
        www._inputParam._iap._strReceipt = "YOUR_IOS_TEST_RECEIPT";
        www.Req();
    }

    /// <summary>
    /// Same request as the iOS one, but as the Android platform with a fixed product id and
    /// purchase token.
    /// </summary>
    void TestAOS()
    {
        WWWBuyItem www = WebConnector.Instance.Add<WWWBuyItem>();
        www._inputParam._shopId = 1;
        www._inputParam._ePlatForm = BuyItemParamInput.ePlatform.aos;
        www._inputParam._iap = new BuyItemParamInput.IAPData();
        www._inputParam._iap._productId = "iap_test_01";
        www._inputParam._iap._strReceipt = "YOUR_ANDROID_TEST_PURCHASE_TOKEN";
        www.Req();
    }

}
