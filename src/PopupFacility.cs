/*
 * Runs a facility's production popup: it lists the facility's recipes as item cards, shows details
 * for the selected recipe and sends production, demolish and upgrade requests. InitPopup must run
 * first, because it caches the transforms, labels and buttons that every later method uses. It
 * builds the card grid through initProduction, then UpdateInformation fills the detail panel for
 * _selectedId, a recipe index. Card clicks come in through SelectItem, which moves the selection
 * and redraws the details. Button presses come through Message, which checks level, industry,
 * consumption and inventory space, then either sends the request or first gathers equipment
 * materials through the SelectMaterialItem callback loop.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupFacility : PopupBase
{
    Transform _infoOn;
    Transform _infoOff;

    int _facilityId = 0;
    int _selectedId = 0;
    int _selectedItemId = 0;

    GameObject _selectedCard = null;
    /// <summary>
    /// Maps recipe index to its card in the grid, so the highlight can be switched on and off
    /// without searching the grid's children.
    /// </summary>
    Dictionary<int, ItemCard> _cardList = new Dictionary<int, ItemCard>();

    /// <summary>
    /// Set by UpdateInformation when the selected recipe needs an industry the player has not
    /// enabled; Message blocks production while it is true.
    /// </summary>
    bool _checkIndustry = false;

    CheckConsumeFacility _checkConsumeScript = null;

    GameObject _makeBtn;
    GameObject _notMakeBtn;

    UILabel _moneyLabel = null;
    UILabel _cashLabel = null;
    UILabel _essenceLabel = null;

	public PopupFacility() {
	}

    /// <summary>
    /// selectedId is a produced item's design id, not a recipe index. It is turned into the
    /// matching recipe's _index before the grid is built.
    /// </summary>
    public void InitPopup(int facilityId, int selectedId = 0)
    {
        _facilityId = facilityId;
        _makeBtn = transform.FindChild("MakeItemBtn").gameObject;
        _notMakeBtn = transform.FindChild("NotEnoughLVBtn").gameObject;

        DesignFacility design = TableManager.Instance.GetFacility(_facilityId);
        if(design._canDemolish )
            transform.FindChild("Demolish").gameObject.SetActive(true);
        else
            transform.FindChild("Demolish").gameObject.SetActive(false);

        List<DesignProduction> list = TableManager.Instance.GetProductionByType(design._productionType);

        Town townFacility = Global.Instance.GetInventory().GetTownFacility(_facilityId);

        UILabel label = transform.FindChild("Title").FindChild("Label").GetComponent<UILabel>();
        label.text = TableManager.String(design._name);

        UISprite sprite = transform.FindChild("TopInfo").FindChild("FacilityIcon").GetComponent<UISprite>();
        sprite.atlas = ResManager.GetAtlas(design._folder, design._atlas);
        sprite.spriteName = design._image;

        label = transform.FindChild("TopInfo").FindChild("FacilityIcon").FindChild("Label").GetComponent<UILabel>();
        label.text = TableManager.String(design._name);

        _checkConsumeScript = transform.Find("Infomation").Find("On").Find("Resource").Find("ConsumeCondition").GetComponent<CheckConsumeFacility>();

        label = transform.FindChild("TopInfo").FindChild("Level").FindChild("Label").GetComponent<UILabel>();
        label.text = string.Format("{0}", townFacility._level);

        // If no recipe produces selectedId, _selectedId stays as it was, and on a fresh popup
        // initProduction then picks the first recipe.
        if (0 < selectedId)
        {
            foreach(DesignProduction design2 in list)
            {
                if(design2._productionItem == selectedId)
                {
                    _selectedId = design2._index;
                    break;
                }
            }
        }

        // The grid has to be built before UpdateInformation, so that _cardList holds the card to
        // highlight; _infoOn and _infoOff must be found before that call too.
        initProduction(list, townFacility);

        _infoOn = transform.FindChild("Infomation").FindChild("On");
        _infoOff = transform.FindChild("Infomation").FindChild("Off");
        UpdateInformation();

        _moneyLabel = transform.Find("Money").Find("Count").GetComponent<UILabel>();
        _cashLabel = transform.Find("Cash").Find("Count").GetComponent<UILabel>();
        _essenceLabel = transform.Find("Essence").Find("Count").GetComponent<UILabel>();
        // The label fields above must be assigned before this call, since UpdateMoneyInfo writes
        // to them directly.
        UpdateMoneyInfo();
    }

    public void UpdateMoneyInfo()
    {
        // N0 prints whole numbers with group separators, e.g. 12345 shows as 12,345 under an
        // English culture. The cash figure is the sum of _cash and _eventCash.
        _moneyLabel.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
        _cashLabel.text = string.Format("{0:N0}", Global.Instance._GameData._cash + Global.Instance._GameData._eventCash);
        _essenceLabel.text = string.Format("{0:N0}", Global.Instance._GameData._currency.GetCurrency(Currency.eCurrency.essence5));
    }

    /// <summary>
    /// Rebuilds the grid and details after a level change, so locked recipes unlock and the make
    /// button matches the new level. _selectedId is kept, so the current choice stays selected.
    /// </summary>
    public void OnFacilityLevelUp()
    {
        DesignFacility design = TableManager.Instance.GetFacility(_facilityId);

        List<DesignProduction> list = TableManager.Instance.GetProductionByType(design._productionType);

        Town townFacility = Global.Instance.GetInventory().GetTownFacility(_facilityId);

        UILabel label = transform.FindChild("TopInfo").FindChild("Level").FindChild("Label").GetComponent<UILabel>();
        label.text = string.Format("{0}", townFacility._level);

        initProduction(list, townFacility);

        UpdateInformation();
    }



    /// <summary>
    /// Clears and refills both the grid and _cardList from list. Each card's GameObject is named
    /// with its recipe index, and SelectItem later parses that name back into an id.
    /// </summary>
    void initProduction(List<DesignProduction> list, Town townFacility)
    {
        _cardList.Clear();

        GameObject prefabCard = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");

        UIScrollView scrollView = transform.FindChild("ItemList").FindChild("ScrollView").GetComponent<UIScrollView>();
        UIGrid grid = scrollView.transform.FindChild("Grid").GetComponent<UIGrid>();
        Util.RemoveChild(grid.transform, true);

        foreach (DesignProduction design in list)
        {
            GameObject go = NGUITools.AddChild(grid.gameObject, prefabCard);
            go.name = string.Format("{0}", design._index);

            ItemCard itemCard = go.GetComponent<ItemCard>();

            // If two recipes share an index, both cards are created but only the first is
            // registered, so only that one gets highlighted.
            if(!_cardList.ContainsKey(design._index)) {
                _cardList.Add(design._index, itemCard);
            }

            Item item = new Item();
            item._designId = design._productionItem;
            item._count = 1;
            item._isCondition = true;
            itemCard.setCard(item, BaseCard.CardType.Item_Facility);

            // Recipes above the facility's current level get their required level shown on the
            // card; -1 marks a recipe that is already open.
            if(townFacility._level < design._level) {
                itemCard.setFacilityLevel(design._level);
            } else {
                itemCard.setFacilityLevel(-1);
            }

            SceneDirector.BuildButtonMessage(go, this, "SelectItem");

            // With nothing selected, the first recipe in list becomes the selection; an empty list
            // leaves _selectedId at 0.
            if(_selectedId == 0)
                _selectedId = design._index;
        }

        grid.Reposition();
        scrollView.ResetPosition();
    }

    /// <summary>
    /// Fills the detail panel for _selectedId and caches _selectedItemId for the upgrade popup.
    /// With no selection it shows the Off panel and returns, leaving the industry flag and buttons
    /// as they were.
    /// </summary>
    public void UpdateInformation() {
        if(_selectedId == 0) {
            _selectedItemId = 0;
            _infoOn.gameObject.SetActive(false);
            _infoOff.gameObject.SetActive(true);
            return;
        }

        DesignProduction design = TableManager.Instance.GetProduction(_selectedId );
        _selectedItemId = design._productionItem;

        DesignItem desItem = TableManager.Instance.GetDesignItem(design._productionItem);
        DesignItemGrade desItemGrade = TableManager.Instance.GetDesignItemGrade(desItem._grade);
        DesignItemType desItemType = TableManager.Instance.GetDesignItemType(desItem._type, desItem._detailType);

        UILabel label = _infoOn.FindChild("Name").FindChild("Label").GetComponent<UILabel>();
        label.text = string.Format("{0}", TableManager.String(desItem._name));

        GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");

        Transform cardset = _infoOn.FindChild("ItemInfo").FindChild("ItemCard");

        // The previous preview card is destroyed before a new one is added, so only one card ever
        // sits under ItemCard.
        if(null != _selectedCard) {
            Destroy(_selectedCard);
        }

        GameObject card = NGUITools.AddChild(cardset.gameObject, prefab);
        _selectedCard = card;
        card.name = string.Format("{0}", _selectedId);
        ItemCard itemCard = card.GetComponent<ItemCard>();

        Item item = new Item();
        item._designId = design._productionItem;
        item._count = 1;
        item._isCondition = true;
        itemCard.setCard(item, BaseCard.CardType.Item_Normal);

        label = _infoOn.FindChild("ItemInfo").FindChild("Type").GetComponent<UILabel>();
        label.text = string.Format("{0}", TableManager.String(desItemGrade._name));

        label = _infoOn.FindChild("ItemInfo").FindChild("Info1").GetComponent<UILabel>();
        label.text = string.Format("{0}", TableManager.String(desItemType._mainLanguageId));

        label = _infoOn.FindChild("ItemInfo").FindChild("Info2").GetComponent<UILabel>();
        label.text = string.Format("{0}", TableManager.String(desItemType._subLanguageId));

        label = _infoOn.FindChild("ItemInfo").FindChild("Info3").GetComponent<UILabel>();
        // The table string is a format pattern that receives the player's current count of the
        // produced item.
        label.text = string.Format(TableManager.String(052605), Global.Instance.GetInventory().GetItemCount(design._productionItem));


        GameObject objSellInfo = _infoOn.FindChild("ItemInfo").FindChild("SellInfo").gameObject;
        GameObject objActionInfo = _infoOn.FindChild("ItemInfo").FindChild("ActionInfo").gameObject;

        if (desItem._salePrice == (int)DesignItem.eNotSale.CanSale)
        {
            objSellInfo.SetActive(true);
        }
        else
        {
            objSellInfo.SetActive(false);
        }

        label = objActionInfo.GetComponent<UILabel>();
        // Items that can be auctioned hide the ActionInfo label. Any other value shows it, and
        // only the three known restrictions change its text; an unmatched value keeps the old
        // text.
        if (desItem._banAuction == (int)DesignItem.eBanAuction.CanAuction)
        {
            objActionInfo.SetActive(false);
        }
        else
        {
            objActionInfo.SetActive(true);
            if (desItem._banAuction == (int)DesignItem.eBanAuction.NotSale)
            {
                label.text = TableManager.String(052555);
            }
            else if (desItem._banAuction == (int)DesignItem.eBanAuction.NotBatch)
            {
                label.text = TableManager.String(052607);
            }
            else if (desItem._banAuction == (int)DesignItem.eBanAuction.NotAuction)
            {
                label.text = TableManager.String(052608);
            }
        }

        label = _infoOn.FindChild("Description").FindChild("Desc").GetComponent<UILabel>();
        label.text = TableManager.Instance.GetEquipAbilityLanguage(desItem );

        Transform obj = _infoOn.FindChild("Condition");
        if (design._needIndustry > 0)
        {
            obj.gameObject.SetActive(true);

            label = obj.FindChild("Label").GetComponent<UILabel>();

            Industry industry = Global.Instance.GetInventory().GetIndustry(design._needIndustry);
            DesignIndustry desIndustry = TableManager.Instance.getIndustry(design._needIndustry);

            if (industry != null && industry._isEnable == true)
            {
                label.text = TableManager.String(desIndustry._name);
                _checkIndustry = false;
            }
            else
            {
                // The NGUI colour tags draw the industry name in red to mark a requirement that is
                // not met.
                label.text = string.Format("[ff0000]{0}[-]", TableManager.String(desIndustry._name));
                _checkIndustry = true;
            }
        }
        else
        {
            _checkIndustry = false;
            obj.gameObject.SetActive(false);
        }

        // The consume checker gets the recipe and this popup; Message later calls its check() and
        // its equipment-selection methods.
        _checkConsumeScript.init(design, this);

        _infoOn.gameObject.SetActive(true);
        _infoOff.gameObject.SetActive(false);

        // This only turns on the new card's highlight; SelectItem turns off the old one before
        // calling here.
        if (_cardList.ContainsKey(_selectedId))
        {
            ItemCard target = null;
            _cardList.TryGetValue(_selectedId, out target);
            target.Select(true);
        }

        Town townFacility = Global.Instance.GetInventory().GetTownFacility(_facilityId);
        // Same level rule as the grid cards: below the recipe's level, the make button is swapped
        // for the not-enough-level button.
        if (townFacility._level < design._level)
        {
            _makeBtn.SetActive(false);
            _notMakeBtn.SetActive(true);
        }
        else
        {
            _makeBtn.SetActive(true);
            _notMakeBtn.SetActive(false);
        }
    }

    /// <summary>
    /// Clicking the card that is already selected does nothing, which avoids rebuilding the preview
    /// card.
    /// </summary>
    public void SelectItem(UIButton btn)
    {
        int id = int.Parse(btn.gameObject.name);

        if (id == _selectedId)
            return;

        if (0 < _selectedId)
        {
            if (_cardList.ContainsKey(_selectedId))
            {
                ItemCard target = null;
                _cardList.TryGetValue(_selectedId, out target);
                target.Select(false);
            }
        }

        _selectedId = id;
        UpdateInformation();
    }

	/// <summary>
	/// Handles buttons by GameObject name. Production runs its checks in order: a selection exists,
	/// the facility level, the industry, the consumption check, then inventory space. It stops at
	/// the first one that fails, and only some of them show a message.
	/// </summary>
	public override void Message (UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
		else if (btn.gameObject.name.Equals("MakeItemBtn")) {

            if(1 > _selectedId) {
                InstanceMsg.Instance.AddMsg("Not Selected!!!", InstanceMsg.Position.Center);
                return;
            }
            DesignProduction design = TableManager.Instance.GetProduction(_selectedId );

            Town townFacility = Global.Instance.GetInventory().GetTownFacility(_facilityId);
            // No message is shown here; the make button is already hidden for locked recipes.
            if (townFacility._level < design._level)
            {
                return;
            }

            // Mission Requirements.
            if (_checkIndustry)
            {
                InstanceMsg.Instance.AddMsg(053578, InstanceMsg.Position.Top);
                return;
            }

            CheckConsume.eResult result = _checkConsumeScript.check();
            if (result != CheckConsume.eResult.result_Completed)
            {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(053503));
                return;
            }

            if (Global.Instance._GameData.isItemFull(0) == true)
            {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 053547);
                return;
            }
            // When the recipe uses equipment the player must pick, the request waits until
            // SelectMaterialItem has gathered every material; otherwise it is sent at once.
            if (_checkConsumeScript.isEquipChoicePopup() == true)
            {
                CheckEquipMaterialItem();
            }
            else
            {
                WWWProductionTown wwwProductionTown = WebConnector.Instance.Add<WWWProductionTown>();
                wwwProductionTown._inputParam._facilityId = _facilityId;
                wwwProductionTown._inputParam._productionId = _selectedId;
                wwwProductionTown._reqButton = btn;
                wwwProductionTown.Req();
            }
        }
        else if (btn.gameObject.name.Equals("Demolish"))
        {
            // OnDemolish is called with whichever button is pressed in the two-button box.
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 053555, OnDemolish);
        }
        else if (btn.gameObject.name.Equals("Upgrade"))
        {
            Town townFacility = Global.Instance.GetInventory().GetTownFacility(_facilityId);
            int maxLevel = TableManager.Instance.GetFacilityMaxLevel(_facilityId);

            // Upgrading stops once the facility's level reaches or passes the table's maximum;
            // otherwise the upgrade popup opens for this slot and facility, with the produced item
            // id passed along.
            if (maxLevel <= townFacility._level )
            {
                InstanceMsg.Instance.AddMsg(053554, InstanceMsg.Position.Top);
                return;
            }

            PopupFacilityUpgrade popup = PopupManager.Instance.Show<PopupFacilityUpgrade>(PopupManager.PopupType.FacilityUpgrade, Define.PopupAnimation.Open);
            popup.InitPopup(townFacility._slot, _facilityId, _selectedItemId);
        }
	}

    /// <summary>
    /// Copies the already-chosen material indexes into a new list and opens the selection popup for
    /// the first entry that is still needed, with SelectMaterialItem as the callback.
    /// </summary>
    public void CheckEquipMaterialItem()
    {
        List<long> checkValues = new List<long>();
        foreach (long checkValue in _checkConsumeScript.GetSelectEquipResultIdxList())
        {
            checkValues.Add(checkValue);
        }

        PopupItemUpgradeSelect popup = PopupManager.Instance.Show<PopupItemUpgradeSelect>(PopupManager.PopupType.ItemUpgrade_Select, Define.PopupAnimation.Open);
        popup.InitPopup(PopupItemUpgradeSelect.SelectType.FacilityMaterial, SelectMaterialItem, checkValues, _checkConsumeScript.GetSelectEquipList()[0]);
    }

    /// <summary>
    /// Called each time a material is chosen in the selection popup. A positive index registers
    /// that inventory item with the consume checker.
    /// </summary>
    public void SelectMaterialItem(PopupItemUpgradeSelect.SelectType selectType, long selectItemIdx, long equipCharacterIdx, byte equipCharacterItemSlot, Item equipItem)
    {
        //소재로 아이템 선택시
        if (selectItemIdx > 0)
        {
            Item selectItem = Global.Instance.GetInventory().GetItemData(selectItemIdx);
            _checkConsumeScript.SelectEquip(selectItem._designId, selectItemIdx);
        }

        //아직 조건이 충족되지 않았으면 소재 선택 다시함
        if (_checkConsumeScript.GetSelectEquipList().Count > 0)
        {
            CheckEquipMaterialItem();
        }
        else
        {
            WWWProductionTown wwwProductionTown = WebConnector.Instance.Add<WWWProductionTown>();
            wwwProductionTown._inputParam._facilityId = _facilityId;
            wwwProductionTown._inputParam._productionId = _selectedId;
            wwwProductionTown._inputParam._materialEquipItemIdList.AddRange(_checkConsumeScript.GetSelectEquipResultIdList());
            wwwProductionTown._inputParam._materialEquipItemIdxList.AddRange(_checkConsumeScript.GetSelectEquipResultIdxList());
            wwwProductionTown.Req();
        }
    }

    public void OnDemolish(GameObject popupObj, UIButton btn)
    {
        if (btn.gameObject.name.Equals("Yes"))
        {
            Town townFacility = Global.Instance.GetInventory().GetTownFacility(_facilityId);
            // With no facility record, or one whose index is 0, nothing is sent and the method
            // returns before closing the box.
            if (townFacility == null || townFacility._idx == 0)
            {
                return;
            }

            WWWDestoryFacility wwwDestoryFacility = WebConnector.Instance.Add<WWWDestoryFacility>();
            wwwDestoryFacility._inputParam._data._idx = townFacility._idx;
            wwwDestoryFacility._inputParam._data._slot = townFacility._slot;
            wwwDestoryFacility._inputParam._data._facilityId = townFacility._facilityId;
            wwwDestoryFacility._inputParam._data._level = townFacility._level;

            wwwDestoryFacility.Req();
        }
        // The box is closed after any button other than Yes, and after a Yes has sent its request.
        MsgBox.Instance.Close(popupObj);
    }
}
