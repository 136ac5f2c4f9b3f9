/*
 * Runs an auction popup with three tabs: buy, sell, and a state tab that lists the player's own
 * entries. Filter options, grade toggles, search text and the sort choice go into a WWWGetAuction
 * request built by RequestUpdateList. UpdateList takes the reply, rebuilds the row objects,
 * indexes entries by type into _dicItems (type 1) and _dicItems_BUY (type 2), and selects the
 * first row through UpdateInformation. The Buy, Sell and Cancel handlers look up the same _itemIdx
 * in those dictionaries before sending purchase or cancel requests, and their completion callbacks
 * refresh the current page. _tab must be set before UpdateSort or any request, because both pick
 * buy-side or sell-side sort state from it.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupAuction : PopupBase
{
	/// <summary>
	/// Values other than none and max index the four-slot sort arrays; max is only the loop bound
	/// in UpdateSort.
	/// </summary>
	public enum eSort
	{
		none,
		price_eachcount,
		price,
		grade,
		max
	}
	/// <summary>
	/// The sell tab maps to the "TabSellList" objects and the state tab to the "TabSell" objects,
	/// so the scene names do not match these names one to one.
	/// </summary>
	public enum eTab
	{
		none,
		buy,
		sell,
		state,
		max
	}
	private eTab _tab;
	/// <summary>
	/// Ascending flags indexed by eSort; the buy array serves both the buy and sell tabs, and the
	/// sell array serves the state tab.
	/// </summary>
	private bool[] _sortBuyAscend = new bool[4];
	private bool[] _sortSellAscend = new bool[4];
	/// <summary>
	/// Sort currently chosen for the buy and sell tabs; _sortSell is the one used on the state tab.
	/// </summary>
	private eSort _sortBuy;
	private eSort _sortSell;

	//top
	private UILabel _money;
	private UILabel _cash;

	//tab
	private GameObject _tabBuyOn;
	private GameObject _tabBuyOff;
	private GameObject _tabSellOn;
	private GameObject _tabSellOff;
	private GameObject _tabStateOn;
	private GameObject _tabStateOff;

	//sorting
	private UISprite[] _sortBuySprite = new UISprite[4];			// 버튼
	private UIButton[] _sortBuyButton = new UIButton[4];			// 버튼
	private UISprite[] _sortBuySpriteArrow = new UISprite[4];		//화살표
	private UISprite[] _sortSellSprite = new UISprite[4];
	private UIButton[] _sortSellButton = new UIButton[4];
	private UISprite[] _sortSellSpriteArrow = new UISprite[4];
	private UILabel _sort1;

	//search
	private UIInput _nameInput;
	/// <summary>
	/// Search text sent with the next list request; it is cleared on every tab, filter or grade
	/// change.
	/// </summary>
	private string _search = string.Empty;

	//buy
	private GameObject _sortBuyObject;

	//sell
	private GameObject _sortSellObject;
	private UILabel _sortSellCount;
	private string _sortSellCountFormat = string.Empty;
	/// <summary>
	/// Count of the player's listed entries as reported in the last response's _count, compared
	/// against AUCTION_RESTRICTSALE before a new sale is opened.
	/// </summary>
	private int _sellCount = 0;

	//list
	private GameObject _noBuy;
	private GameObject _noSell;
	private GameObject _noSellect;

	//info
	private GameObject _info;
	private GameObject _infoBuy;
	private GameObject _infoPrice;
	private UILabel _infoPriceLabel;
	private string _infoPriceLabelFormat = string.Empty;
	private GameObject _infoCancel;
	private GameObject _infoSell;
	private GameObject _infoCard;
	private UILabel _infoName;
	private string _infoNameFormat = string.Empty;
	private UILabel _infoGrade;
	private string _infoGradeFormat = string.Empty;
	private UILabel _infoMainType;
	private string _infoMainTypeFormat = string.Empty;
	private UILabel _infoSubType;
	private string _infoSubTypeFormat = string.Empty;
	private GameObject _infoSellAble;
	private GameObject _infoAuctionAble;
	private UILabel _infoCurCount;
	private UIScrollView _infoEquipScrollView;
	private UILabel _infoEquip;

	//item
	private GameObject _list;
	private UIGrid _listGrid;
	private GameObject _itemBuy;
	private GameObject _itemSell;
	private List<GameObject> _itemList = new List<GameObject>();
	/// <summary>
	/// Entries of type 1 from the last response, keyed by auction index; cleared on every
	/// UpdateList, so a stale _itemIdx no longer resolves.
	/// </summary>
	private Dictionary<long, GetAuctionPramOutPutData> _dicItems = new Dictionary<long, GetAuctionPramOutPutData>();
	/// <summary>
	/// Entries of type 2 from the last response, keyed the same way.
	/// </summary>
	private Dictionary<long, GetAuctionPramOutPutData> _dicItems_BUY = new Dictionary<long, GetAuctionPramOutPutData>();

	//page
	private UILabel _page;
	private string _pageFormat = string.Empty;
	/// <summary>
	/// Page of the last response; it is set to 0 after an empty list and shown as 1 in that case.
	/// </summary>
	private int _curPage = 1;
	private int _maxPage = 1;

	//filter
	private byte _mainType;
	private int _type;
	private int _subType;
	/// <summary>
	/// One flag per grade, where index i stands for grade i + 1; when every flag is off, the buy
	/// and sell tabs send no request and show an empty list.
	/// </summary>
	private bool[] _gradeToggle = new bool[8];

	//info
	private long _itemIdx;
	/// <summary>
	/// Row whose "Sellect" highlight is on; it is cleared whenever UpdateInformation gets no row.
	/// </summary>
	private GameObject _selectedItem;
	/// <summary>
	/// Cards created in the info panel, destroyed on the next selection so that only one is shown.
	/// </summary>
	private List<GameObject> _itemCardList = new List<GameObject>();

	//cancel
	private byte _lastSelectedType = 1; // 1:SELL, 2:BUY

	//tooltip
	private ItemCardDropToolTip _itemDropToolTip = null;

	/// <summary>
	/// Must be called once after the popup is shown, because every other method uses the references
	/// found here.
	/// </summary>
	public void InitPopup(eTab initTab = eTab.sell)
	{
		_mainType = (byte)Option.GetOption(Option.OptionType.AuctionMainType, 0);
		_type = Option.GetOption(Option.OptionType.AuctionType, 0);
		_subType = Option.GetOption(Option.OptionType.AuctionSubType, 0);
		// Grade toggles read with a default of 1, so a grade with no saved option starts switched
		// on.
		for (int i = 0; 8 > i; i++)
		{
			_gradeToggle[i] = Option.GetOptionAuctionGrade(Option.OptionType.AuctionGrade, i + 1, 1) == 1 ? true : false;
		}

		//top
		_money = transform.FindChild("Money").FindChild("Count").GetComponent<UILabel>();
		_cash = transform.FindChild("Cash").FindChild("Count").GetComponent<UILabel>();

		//tab
		_tabBuyOn = transform.FindChild("TabBuy").FindChild("On").gameObject;
		_tabBuyOff = transform.FindChild("TabBuy").FindChild("Off").gameObject;
		_tabSellOn = transform.FindChild("TabSellList").FindChild("On").gameObject;
		_tabSellOff = transform.FindChild("TabSellList").FindChild("Off").gameObject;
		_tabStateOn = transform.FindChild("TabSell").FindChild("On").gameObject;
		_tabStateOff = transform.FindChild("TabSell").FindChild("Off").gameObject;

		//sorting
		_sortBuyObject = transform.FindChild("SortSet_Buy").gameObject;
		_sort1 = _sortBuyObject.transform.FindChild("Sort1").FindChild("Label").GetComponent<UILabel>();
		// The label shows "All" when main and sub type are both 0, the type table's subtype name
		// when type and subtype are positive, and otherwise a string chosen by main type;
		// UpdateFilter repeats the same rules.
		if (_mainType == 0 && _subType == 0)
		{
			_sort1.text = TableManager.String(54201);	// 전체
		}
		else if (0 < _type && 0 < _subType)
		{
			DesignItemType designType = TableManager.Instance.GetDesignItemType(_type, _subType);
			_sort1.text = TableManager.String(designType._subLanguageId);
		}
		else
		{
			_sort1.text = TableManager.String(10200 + _mainType);
		}

		//search
		_nameInput = _sortBuyObject.transform.FindChild("NameInput").GetComponent<UIInput>();
		// Clearing before adding keeps a repeated InitPopup from registering the handlers twice.
		_nameInput.onSubmit.Clear();
		EventDelegate eventDelegateSubmit = new EventDelegate(this, "OnSubmit");
		_nameInput.onSubmit.Add(eventDelegateSubmit);
		_nameInput.onChange.Clear();
		EventDelegate eventDelegateChange = new EventDelegate(this, "OnChange");
		_nameInput.onChange.Add(eventDelegateChange);
		_nameInput.label.text = TableManager.String(54104);

		//buy
		_sortBuySprite[(int)eSort.price_eachcount] = _sortBuyObject.transform.FindChild("Price1").GetComponent<UISprite>();
		_sortBuyButton[(int)eSort.price_eachcount] = _sortBuyObject.transform.FindChild("Price1").GetComponent<UIButton>();
		_sortBuySpriteArrow[(int)eSort.price_eachcount] = _sortBuyObject.transform.FindChild("Price1").FindChild("Arrow").GetComponent<UISprite>();
		_sortBuySprite[(int)eSort.price] = _sortBuyObject.transform.FindChild("Price2").GetComponent<UISprite>();
		_sortBuyButton[(int)eSort.price] = _sortBuyObject.transform.FindChild("Price2").GetComponent<UIButton>();
		_sortBuySpriteArrow[(int)eSort.price] = _sortBuyObject.transform.FindChild("Price2").FindChild("Arrow").GetComponent<UISprite>();
		_sortBuySprite[(int)eSort.grade] = _sortBuyObject.transform.FindChild("Grade").GetComponent<UISprite>();
		_sortBuyButton[(int)eSort.grade] = _sortBuyObject.transform.FindChild("Grade").GetComponent<UIButton>();
		_sortBuySpriteArrow[(int)eSort.grade] = _sortBuyObject.transform.FindChild("Grade").FindChild("Arrow").GetComponent<UISprite>();

		//sell
		_sortSellObject = transform.FindChild("SortSet_Sell").gameObject;
		_sortSellSprite[(int)eSort.price_eachcount] = _sortSellObject.transform.FindChild("Price1").GetComponent<UISprite>();
		_sortSellButton[(int)eSort.price_eachcount] = _sortSellObject.transform.FindChild("Price1").GetComponent<UIButton>();
		_sortSellSpriteArrow[(int)eSort.price_eachcount] = _sortSellObject.transform.FindChild("Price1").FindChild("Arrow").GetComponent<UISprite>();
		_sortSellSprite[(int)eSort.price] = _sortSellObject.transform.FindChild("Price2").GetComponent<UISprite>();
		_sortSellButton[(int)eSort.price] = _sortSellObject.transform.FindChild("Price2").GetComponent<UIButton>();
		_sortSellSpriteArrow[(int)eSort.price] = _sortSellObject.transform.FindChild("Price2").FindChild("Arrow").GetComponent<UISprite>();
		_sortSellSprite[(int)eSort.grade] = _sortSellObject.transform.FindChild("Grade").GetComponent<UISprite>();
		_sortSellButton[(int)eSort.grade] = _sortSellObject.transform.FindChild("Grade").GetComponent<UIButton>();
		_sortSellSpriteArrow[(int)eSort.grade] = _sortSellObject.transform.FindChild("Grade").FindChild("Arrow").GetComponent<UISprite>();
		_sortSellCount = _sortSellObject.transform.FindChild("CountLabel").GetComponent<UILabel>();
		// The label's design-time text is kept as a format template, because the label is
		// overwritten with formatted text afterwards; the other *Format fields below follow the
		// same pattern.
		_sortSellCountFormat = _sortSellCount.text;
		_sortSellCount.gameObject.SetActive(false);

		//list
		_noBuy = transform.FindChild("NoList_Buy").gameObject;
		_noBuy.SetActive(true);
		_noSell = transform.FindChild("NoList_Sell").gameObject;
		_noSell.SetActive(false);
		_noSellect = transform.FindChild("NoSellect").gameObject;
		_noSellect.SetActive(true);

		//info
		_info = transform.FindChild("Info").gameObject;
		_info.SetActive(false);
		_infoBuy = _info.transform.FindChild("Buy").gameObject;
		_infoPrice = _info.transform.FindChild("Price").gameObject;
		_infoPriceLabel = _infoPrice.transform.FindChild("Label").GetComponent<UILabel>();
		_infoPriceLabelFormat = _infoPriceLabel.text;
		_infoCancel = _info.transform.FindChild("Cancel").gameObject;
		_infoSell = _info.transform.FindChild("Sell").gameObject;
		_infoCard = _info.transform.FindChild("PositionCard").gameObject;
		Transform topLabel = _info.transform.FindChild("TopLabel");
		_infoName = topLabel.FindChild("Name").GetComponent<UILabel>();
		_infoNameFormat = _infoName.text;
		_infoGrade = topLabel.FindChild("Grade").FindChild("Label").GetComponent<UILabel>();
		_infoGradeFormat = _infoGrade.text;
		_infoMainType = topLabel.FindChild("MainType").FindChild("Label").GetComponent<UILabel>();
		_infoMainTypeFormat = _infoMainType.text;
		_infoSubType = topLabel.FindChild("SubType").FindChild("Label").GetComponent<UILabel>();
		_infoSubTypeFormat = _infoSubType.text;
		_infoSellAble = topLabel.FindChild("SellInfo").gameObject;
		_infoSellAble.SetActive(false);
		_infoAuctionAble = topLabel.FindChild("AuctionInfo").gameObject;
		_infoAuctionAble.SetActive(false);
		_infoCurCount = topLabel.FindChild("InvenItem").FindChild("Label").GetComponent<UILabel>();
		_infoEquipScrollView = _info.transform.FindChild("ItemDescInfo").FindChild("Equip").GetComponent<UIScrollView>();
		_infoEquip = _infoEquipScrollView.transform.FindChild("Label").GetComponent<UILabel>();

		//item
		_list = transform.FindChild("PositionList").gameObject;
		_listGrid = _list.GetComponent<UIGrid>();
		_itemBuy = ResManager.GetObject("Prefab/Object/", "Prefab_AuctionItemBuy");
		_itemSell = ResManager.GetObject("Prefab/Object/", "Prefab_AuctionItemSell");

		//page
		_page = transform.FindChild("Page").FindChild("Page_Number").GetComponent<UILabel>();
		_pageFormat = _page.text;

		// 아이템 툴팁 컴포넌트 추가
		_itemDropToolTip = this.gameObject.AddComponent<ItemCardDropToolTip>();
		// Raises the tooltip's depth by this panel's depth plus 5, so the tooltip draws above the
		// popup.
		_itemDropToolTip._panelDepth += this.gameObject.GetComponent<UIPanel>().depth + 5;

		//UI
		UpdateMoney();
		UpdateCash();
		// _tab is forced to sell before UpdateSort so that the sort reset uses the sell-tab
		// defaults; UpdateTab then switches to initTab and requests page 1.
		_tab = eTab.sell;
		UpdateSort(eSort.price_eachcount, true);
		UpdateTab(initTab);
	}

	//OnClick
	public override void Message(UIButton btn)
	{
		// Closing also sends a storage count request after the popup is closed.
		if (btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(gameObject);
			WWWGetStorageCount request = WebConnector.Instance.Add<WWWGetStorageCount>();
			request.Req();
		}
		// tab
		else if (btn.gameObject.name.Equals("Off"))
		{
			_selectedItem = null;
			_nameInput.label.text = TableManager.String(54104);

			// Buy
			if (btn.transform.parent.name.Equals("TabBuy"))
			{
				// _tab is assigned before UpdateSort so that its default directions and the sort
				// arrays it touches belong to the new tab.
				_tab = eTab.buy;
				UpdateSort(eSort.price_eachcount, true);
				UpdateTab(eTab.buy);
			}
			// State
			else if (btn.transform.parent.name.Equals("TabSell"))
			{
				// The state tab clears the input completely, while buy and sell show the
				// placeholder text.
				_nameInput.label.text = string.Empty;
				_nameInput.value = string.Empty;
				_tab = eTab.state;
				UpdateSort(eSort.price_eachcount, true);
				UpdateTab(eTab.state);
			}
			// Sell
			else
			{
				_tab = eTab.sell;
				UpdateSort(eSort.price_eachcount, true);
				UpdateTab(eTab.sell);
			}
		}
		// filter
		else if (btn.gameObject.name.Equals("Sort1"))
		{
			PopupAuctionFilter popup = PopupManager.Instance.Show<PopupAuctionFilter>(PopupManager.PopupType.AuctionFilter, Define.PopupAnimation.Open, true);
			popup.InitPopup(_mainType, _type, _subType);
		}
		else if (btn.gameObject.name.Equals("Sort2"))
		{
			PopupAuctionGrade popup = PopupManager.Instance.Show<PopupAuctionGrade>(PopupManager.PopupType.AuctionGrade, Define.PopupAnimation.Open, true);
			popup.InitPopup(_gradeToggle);
		}
		else if (btn.gameObject.name.Equals("Sort3"))
		{
			PopupAuctionEquipFilter popup = PopupManager.Instance.Show<PopupAuctionEquipFilter>(PopupManager.PopupType.AuctionEquipFilter, Define.PopupAnimation.Open, true);
			popup.InitPopup();
		}
		// search
		else if (btn.gameObject.name.Equals("Search"))
		{
			// The label text is read, not the input value, so it can hold the placeholder string;
			// that case is turned into an empty search below.
			_search = _nameInput.label.text;
			// 15 or more characters are rejected, so a 15-character name is refused as well.
			if (15 <= _search.Length)
			{
				InstanceMsg.Instance.AddMsg(/* The maximum number of characters is 15. */54515, InstanceMsg.Position.Top);
				return;
			}

			if (!string.IsNullOrEmpty(_search)
				&& _search.Equals(TableManager.String(/* Type in Name */54104)))
			{
				_search = string.Empty;
			}
			else
			{
				// A name that matches no item passes. Only a matched item whose type is not
				// weapon, cloth or one of the four accessory types is refused.
				DesignItem design = TableManager.Instance.GetDesignItemByName(_search);
				if (null != design
					&& ((int)ItemMaster.eMainType.weapon != design._type
					&& (int)ItemMaster.eMainType.cloth != design._type
					&& (int)ItemMaster.eMainType.accessory1 != design._type
					&& (int)ItemMaster.eMainType.accessory2 != design._type
					&& (int)ItemMaster.eMainType.accessory3 != design._type
					&& (int)ItemMaster.eMainType.accessory4 != design._type))
				{
					InstanceMsg.Instance.AddMsg(/* Wrong Name */53619, InstanceMsg.Position.Top);
					return;
				}
			}

			// The button is passed on with the request as _reqButton; every search starts at page
			// 1.
			RequestUpdateList(1, btn);
		}
		// sorting
		else if (btn.gameObject.name.Equals("Price1"))
		{
			// Pressing the active sort button flips its direction, and pressing another one
			// selects it; either way the list reloads from page 1.
			UpdateSort(eSort.price_eachcount);
			RequestUpdateList(1);
		}
		else if (btn.gameObject.name.Equals("Price2"))
		{
			UpdateSort(eSort.price);
			RequestUpdateList(1);
		}
		else if (btn.gameObject.name.Equals("Grade"))
		{
			UpdateSort(eSort.grade);
			RequestUpdateList(1);
		}
		// info - buy
		else if (btn.gameObject.name.Equals("Buy") || btn.gameObject.name.Equals("Sell"))
		{
			GetAuctionPramOutPutData auctionData = null;
			if (0 == _itemIdx)
				return;
			if (eTab.buy == _tab && !_dicItems.TryGetValue(_itemIdx, out auctionData))
				return;
			if (eTab.sell == _tab && !_dicItems_BUY.TryGetValue(_itemIdx, out auctionData))
				return;

			// A player's own entry cannot be acted on.
			if (Global.Instance._GameData._userId == auctionData._userId)
			{
				InstanceMsg.Instance.AddMsg(TableManager.String(54514), InstanceMsg.Position.Center);
				return;
			}

			if (eTab.buy == _tab)
			{
				// On the buy tab, gold must cover the listed price. Otherwise the inventory must
				// hold at least the entry's item count.
				if (Global.Instance._GameData._gold < auctionData._itemPrice)
				{
					InstanceMsg.Instance.AddMsg(TableManager.String(54503), InstanceMsg.Position.Center);
					return;
				}
			}
			else
			{
				if (Global.Instance.GetInventory().GetItemCount(auctionData._itemId) < auctionData._itemCount)
				{
					InstanceMsg.Instance.AddMsg(TableManager.String(54458), InstanceMsg.Position.Center);
					return;
				}
			}

			long price = auctionData._itemPrice;
			// The commission config is read as parts per ten thousand and rounded. For example,
			// price 1005 with a config of 300 gives 301500 / 10000.0 = 30.15, so the fee is 30 and
			// salePrice is 975.
			long fee = (long)System.Math.Round(price * int.Parse(TableManager.Instance.GetGameConfig("AUCTION_COMMISSION")) / 10000.0);
			long salePrice = price - fee;

			// Type 2 entries outside the state tab show the price after the fee; UpdateList and
			// UpdateInformation apply the same rule, so the popup shows the same figure as the
			// row.
			if (2 == auctionData._type && eTab.state != _tab)
				price = salePrice;

			PopupBuySell popup = PopupManager.Instance.Show<PopupBuySell>(PopupManager.PopupType.BuySell, Define.PopupAnimation.Open, true);

			// The sell tab opens the BUY variant of the confirm popup; both variants use a count
			// of 1.
			if (eTab.sell == _tab)
				popup.InitPopup(PopupBuySell.eType.auctionBuyBUY, price, 1);
			else
				popup.InitPopup(PopupBuySell.eType.auctionBuy, price, 1);
		}
		// state - sell (Sell 영역)
		else if (btn.gameObject.name.Equals("ItemSellect"))
		{
			int maxSale = int.Parse(TableManager.Instance.GetGameConfig("AUCTION_RESTRICTSALE"));
			// _sellCount comes from the last list response, so it is only as current as the last
			// refresh.
			int curSale = _sellCount;	// server

			if (maxSale <= curSale)
			{
				InstanceMsg.Instance.AddMsg(/* You can not have more items on sale than %1. */54508, InstanceMsg.Position.Top);
				return;
			}

			PopupItemInfo popup = PopupManager.Instance.Show<PopupItemInfo>(PopupManager.PopupType.ItemInfo, Define.PopupAnimation.Open, true);
			popup.InitPopup(true);
		}
		// info - cancel
		else if (btn.gameObject.name.Equals("Cancel"))
		{
			// popup
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, /* Do you want to cancel selling the item? */54510, OnCancel);
		}

		else if (btn.transform.parent.name.Equals("Before"))
		{
			// Moves back only while the target page is between 1 and 100, so page 1 shows the
			// message instead of sending a request.
			if (1 <= _curPage - 1 && _curPage - 1 <= 100)
			{
				RequestUpdateList(_curPage - 1);
			}
			else
			{
				InstanceMsg.Instance.AddMsg(/* Already Last Page */53587, InstanceMsg.Position.Top);
			}
		}
		else if (btn.transform.parent.name.Equals("Next"))
		{
			// Moves forward only up to _maxPage and never past 100. For example, at page 3 of 3
			// the message is shown.
			if (_maxPage >= _curPage + 1 && _curPage + 1 <= 100)
			{
				RequestUpdateList(_curPage + 1);
			}
			else
			{
				InstanceMsg.Instance.AddMsg(/* Already Last Page */53587, InstanceMsg.Position.Top);
			}
		}
		// item card
		else if (btn.transform.parent.name.Equals("PositionCard"))
		{
			// Card objects are named "idx,type" in UpdateList; the row is two levels up, above
			// PositionCard.
			string[] names = btn.name.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
			long itemIdx = long.Parse(names[0]);
			byte type = byte.Parse(names[1]);

			UpdateInformation(itemIdx, btn.transform.parent.parent.gameObject, type);
		}
		// item
		else if (btn.transform.parent.parent.name.Equals("PositionList"))
		{
			// Here the clicked button sits inside a row named "idx,type", directly under
			// PositionList.
			string[] names = btn.transform.parent.name.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
			long itemIdx = long.Parse(names[0]);
			byte type = byte.Parse(names[1]);

			UpdateInformation(itemIdx, btn.transform.parent.gameObject, type);
		}
	}

	/// <summary>
	/// Callback for the cancel confirmation box. The box is closed on every path, and the
	/// early-return branch closes it itself before returning.
	/// </summary>
	public void OnCancel(GameObject popupObj, UIButton btn)
	{
		if (btn.gameObject.name.Equals("Yes"))
		{
			GetAuctionPramOutPutData auctionData = null;
			// The dictionary is chosen by the type of the last selected row rather than by tab,
			// since the state tab can list both types.
			if (0 == _itemIdx
				|| (1 == _lastSelectedType && !_dicItems.TryGetValue(_itemIdx, out auctionData))
				|| (2 == _lastSelectedType && !_dicItems_BUY.TryGetValue(_itemIdx, out auctionData)))
			{
				MsgBox.Instance.Close(popupObj);
				return;
			}

			DesignItem design = TableManager.Instance.GetDesignItem(auctionData._itemId);

			WWWCancelAuction request = WebConnector.Instance.Add<WWWCancelAuction>();

			// _BUY is true only for type 2 entries; the item and type fields come from the design
			// table, not from the entry.
			request._inputParam._BUY = (2 == _lastSelectedType);
			request._inputParam._auctionIdx = _itemIdx;
			request._inputParam._itemId = design._index;
			request._inputParam._mainType = (byte)design._type;
			request._inputParam._type = design._type;
			request._inputParam._subType = design._detailType;

			request.Req();
		}

		MsgBox.Instance.Close(popupObj);
	}

	public void OnCompleteCancel()
	{
		// Your sales item has been retrieved. (The packing was changed.)
		MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 54511);

		// -1 keeps the current page.
		RequestUpdateList();
	}

	public void OnFailCancel()
	{
		RequestUpdateList();
	}

	/// <summary>
	/// Sends the purchase after confirmation. It repeats the tab-based lookup from Message, so a
	/// refresh in between that drops the entry cancels the request silently.
	/// </summary>
	public void OnBuy()
	{
		GetAuctionPramOutPutData auctionData = null;
		if (0 == _itemIdx)
			return;
		if (eTab.buy == _tab && !_dicItems.TryGetValue(_itemIdx, out auctionData))
			return;
		if (eTab.sell == _tab && !_dicItems_BUY.TryGetValue(_itemIdx, out auctionData))
			return;

		DesignItem design = TableManager.Instance.GetDesignItem(auctionData._itemId);

		WWWBuyAuction request = WebConnector.Instance.Add<WWWBuyAuction>();

		// True on the sell tab, matching the auctionBuyBUY popup type chosen in Message.
		request._inputParam._BUY = (eTab.sell == _tab);
		request._inputParam._auctionIdx = _itemIdx;
		request._inputParam._itemId = design._index;
		request._inputParam._mainType = (byte)design._type;
		request._inputParam._type = design._type;
		request._inputParam._subType = design._detailType;

		request.Req();
	}

	public void OnCompleteBuy()
	{
		//Success Buy
		if (eTab.sell == _tab)
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 54457);
		else
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 54502);

		RequestUpdateList();
	}

	public void OnFailBuy()
	{
		RequestUpdateList();
	}

	/// <summary>
	/// Switches the visible tab objects and sort set, clears the search text and reloads page 1;
	/// the sort state is not reset here, so callers run UpdateSort first.
	/// </summary>
	public void UpdateTab(eTab tab)
	{
		_tab = tab;
		_tabBuyOn.SetActive(eTab.buy == _tab);
		_tabBuyOff.SetActive(eTab.buy != _tab);
		_tabSellOn.SetActive(eTab.sell == _tab);
		_tabSellOff.SetActive(eTab.sell != _tab);
		_tabStateOn.SetActive(eTab.state == _tab);
		_tabStateOff.SetActive(eTab.state != _tab);

		// The buy sort set, which holds the search and filter buttons, is shown on both buy and
		// sell; the state tab shows the sell sort set with its count label.
		_sortBuyObject.SetActive(eTab.state != _tab);
		_sortSellObject.SetActive(eTab.state == _tab);

		_search = string.Empty;
		RequestUpdateList(1);
	}


	public void PrevPageRequestUpdateList(int requestPage)
	{
		RequestUpdateList(requestPage);
	}

	/// <summary>
	/// requestPage -1 re-requests _curPage, or page 1 when _curPage is 0 after an empty result.
	/// reqBtn is handed to the request as _reqButton.
	/// </summary>
	public void RequestUpdateList(int requestPage = -1, UIButton reqBtn = null)
	{
		bool isAll = true;
		byte grade = 0;
		// Builds the grade value by passing position i + 1 to Util.setBit for each switched-on
		// grade; isAll stays true only when no grade is on.
		for (int i = 0; i < 8; ++i)
		{
			if (_gradeToggle[i])
			{
				isAll = false;
				grade = Util.setBit(grade, i + 1);
			}
		}

		// With every grade off, the buy and sell tabs clear to the empty state without a request.
		// The state tab still queries, with grade 0.
		if (isAll && eTab.state != _tab)
		{
			UpdateList(null);
		}
		else
		{
			string search = _search;
			if (!string.IsNullOrEmpty(search)
				&& search.Equals(TableManager.String(/* Type in Name */54104)))
			{
				search = string.Empty;
			}

			WWWGetAuction request = WebConnector.Instance.Add<WWWGetAuction>();
			// _BUY marks the sell tab, _isBuy is false only on the state tab, and the sort and
			// direction come from the buy-side or sell-side set to match.
			request._inputParam._BUY = (eTab.sell == _tab);
			request._inputParam._isBuy = (eTab.state != _tab);
			request._inputParam._sort = (eTab.state != _tab) ? (byte)_sortBuy : (byte)_sortSell;
			request._inputParam._isAscend = (eTab.state != _tab) ? _sortBuyAscend[(int)_sortBuy] : _sortSellAscend[(int)_sortSell];
			request._inputParam._mainType = _mainType;
			request._inputParam._type = _type;
			request._inputParam._subType = _subType;
			request._inputParam._grade = grade;
			request._inputParam._search = search;
			request._inputParam._page = (requestPage == -1) ? ((0 >= _curPage) ? 1 : _curPage) : requestPage;
			// Fixed at 8 rows per page.
			request._inputParam._countPerPage = 8;
			request._reqButton = reqBtn;

			// Disabled price or enhancement filters are sent as -1 on both bounds.
			request._inputParam._priceMin = Global.Instance._GameData._auctionFilter._enablePrice ? Global.Instance._GameData._auctionFilter._minPrice : -1;
			request._inputParam._priceMax = Global.Instance._GameData._auctionFilter._enablePrice ? Global.Instance._GameData._auctionFilter._maxPrice : -1;
			request._inputParam._enchantMin = Global.Instance._GameData._auctionFilter._enableUpgrade ? Global.Instance._GameData._auctionFilter._minUpgrade : -1;
			request._inputParam._enchantMax = Global.Instance._GameData._auctionFilter._enableUpgrade ? Global.Instance._GameData._auctionFilter._maxUpgrade : -1;
			request._inputParam._magicType = (byte)Global.Instance._GameData._auctionFilter._enchantFilter;

			request.Req();
		}
	}

	/// <summary>
	/// Called with the server reply, or with null to show an empty list. Every old row is destroyed
	/// and both dictionaries are cleared before anything is rebuilt.
	/// </summary>
	public void UpdateList(GetAuctionParamOutput response)
	{
		foreach (GameObject item in _itemList)
		{
			// DestroyImmediate removes the rows in this frame, so the grid does not lay out old
			// and new rows together.
			GameObject.DestroyImmediate(item);
		}
		_itemList.Clear();
		_dicItems.Clear();
		_dicItems_BUY.Clear();

		if (null == response || 1 > response._listData.Count)
		{
			if (eTab.state != _tab)
			{
				_noBuy.SetActive(true);
				_noSell.SetActive(false);
			}
			else
			{
				_noBuy.SetActive(false);
				_noSell.SetActive(true);
			}

			// Index 0 hides the info panel and clears any highlighted row.
			UpdateInformation(0);

			if (eTab.state == _tab)
			{
				// The sale counter shows 0 out of the AUCTION_RESTRICTSALE limit on an empty state
				// tab.
				_sortSellCount.text = string.Format(_sortSellCountFormat, 0, int.Parse(TableManager.Instance.GetGameConfig("AUCTION_RESTRICTSALE")));
				_sortSellCount.gameObject.SetActive(true);
			}
			else
			{
				_sortSellCount.gameObject.SetActive(false);
			}

			// Zero page values are shown as 1 of 1.
			_curPage = 0;
			_maxPage = 0;
			_page.text = string.Format(_pageFormat, (0 == _curPage) ? 1 : _curPage, (0 == _maxPage) ? 1 : _maxPage);
		}
		else
		{
			_noBuy.SetActive(false);
			_noSell.SetActive(false);

			long defaultItemIdx = 0L;
			GameObject defaultSelectObj = null;
			// Type of the first row, passed to UpdateInformation so that the right dictionary is
			// searched.
			byte type = 1;		// SELL

			GameObject itemObject = (eTab.state != _tab) ? _itemBuy : _itemSell;
			GameObject cardObject = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
			foreach (GetAuctionPramOutPutData data in response._listData)
			{
				// Type 1 goes to _dicItems and any other type to _dicItems_BUY. Dictionary.Add
				// throws if an index repeats within one type.
				if (1 == data._type)
					_dicItems.Add(data._idx, data);
				else
					_dicItems_BUY.Add(data._idx, data);

				GameObject item = NGUITools.AddChild(_list, itemObject);
				_itemList.Add(item);
				// The "idx,type" name is what Message parses when this row is clicked.
				item.name = string.Format("{0},{1}", data._idx, data._type);

				// The first row with a non-zero index becomes the default selection; index 0 means
				// no selection, so such a row is never chosen by default.
				if (0 == defaultItemIdx)
				{
					defaultItemIdx = data._idx;
					defaultSelectObj = item;
					type = data._type;
				}

				long price = data._itemPrice;
				long fee = (long)System.Math.Round(price * int.Parse(TableManager.Instance.GetGameConfig("AUCTION_COMMISSION")) / 10000.0);
				long salePrice = price - fee;

				if (2 == data._type && eTab.state != _tab)
					price = salePrice;

				// The unit price rounds up. For example, price 1000 for 3 items gives 333.33,
				// shown as 334.
				long unitAmount = (long)System.Math.Ceiling((double)price / (double)data._itemCount);
				Transform info = item.transform.FindChild("Info");
				GameObject positionCard = item.transform.FindChild("PositionCard").gameObject;

				GameObject card = NGUITools.AddChild(positionCard, cardObject);
				card.name = string.Format("{0},{1}", data._idx, data._type);
				ItemCard itemCard = card.GetComponent<ItemCard>();
				Item item2 = new Item();
				item2._designId = data._itemId;
				item2._count = data._itemCount;
				item2._isCondition = true;
				item2._enchantLevel = data._enchantLevel;
				item2._magicId = data._magicId;
				itemCard.setCard(item2, BaseCard.CardType.Item_Normal, false);

				UILabel label = info.FindChild("Price").GetComponent<UILabel>();
				// The prefab label's own text serves as the format; this works because each row is
				// a fresh prefab copy formatted once.
				label.text = string.Format(label.text, price);
				if (eTab.state != _tab)
				{
					label = info.FindChild("UnitPrice").GetComponent<UILabel>();
					label.text = string.Format(label.text, unitAmount);
				}
				else
				{
					label = info.FindChild("Label").GetComponent<UILabel>();
					// TimeSpan.Days truncates, so 2.6 days left shows 2. 0.4 days or an expired
					// entry would give 0 or less, which the next line raises to 1.
					int remainDays = (data._registerTime.AddDays(int.Parse(TableManager.Instance.GetGameConfig("AUCTION_SALESPERIOD"))) - System.DateTime.UtcNow.AddHours(9)).Days;	// 한국시간 기준으로 표시하고
					remainDays = System.Math.Max(1, remainDays);
					label.text = string.Format(label.text, remainDays);

					// On the state tab, type 1 rows get the Sell marker and a plain background,
					// and other types get the Buy marker and a green outline.
					if (1 == data._type)
					{
						info.FindChild("Sell").gameObject.SetActive(true);
						info.FindChild("Buy").gameObject.SetActive(false);
						info.FindChild("Background").GetComponent<UISprite>().spriteName = "box-blackbase-70op";
					}							
					else
					{
						info.FindChild("Sell").gameObject.SetActive(false);
						info.FindChild("Buy").gameObject.SetActive(true);
						info.FindChild("Background").GetComponent<UISprite>().spriteName = "box-blackbase-green-outline";
					}						
				}

				// Routes clicks on the row's buttons to Message, where the row and card branches
				// handle them.
				SceneDirector.BuildButtonMessage(item, this, "Message");
			}
			// Re-enables the grid so that it positions the new rows.
			_listGrid.enabled = true;

			_sellCount = response._count;
			if (eTab.state == _tab)
			{
				_sortSellCount.text = string.Format(_sortSellCountFormat, _sellCount, int.Parse(TableManager.Instance.GetGameConfig("AUCTION_RESTRICTSALE")));
				_sortSellCount.gameObject.SetActive(true);
			}
			else
			{
				_sortSellCount.gameObject.SetActive(false);
			}

			_curPage = response._page;
			_maxPage = response._maxPage;
			_page.text = string.Format(_pageFormat, (0 == _curPage) ? 1 : _curPage, (0 == _maxPage) ? 1 : _maxPage);

			// Selects the first row, or shows the no-selection state if the first row had index 0.
			UpdateInformation(defaultItemIdx, defaultSelectObj, type);
		}
	}

	/// <summary>
	/// Fills the info panel for the entry with the given index and type and stores both for the
	/// Buy, Sell and Cancel handlers. Index 0, or an index not found in the type's dictionary,
	/// hides the panel.
	/// </summary>
	public void UpdateInformation(long itemIdx, GameObject selectedItem = null, byte type = 1)		// 1:SELL, 2:BUY
	{
		_itemIdx = itemIdx;

		// 선택된 아이템
		if (null == selectedItem && (null != _selectedItem))
		{
			_selectedItem.transform.FindChild("Sellect").gameObject.SetActive(false);
			_selectedItem = null;
		}

		// Stored even when the lookup fails, so OnCancel always checks against the latest call.
		_lastSelectedType = type;
		GetAuctionPramOutPutData auctionData = null;
		if (0 == itemIdx
			|| (1 == type && !_dicItems.TryGetValue(itemIdx, out auctionData))
			|| (2 == type && !_dicItems_BUY.TryGetValue(itemIdx, out auctionData)))
		{
			_noSellect.SetActive(true);
			_info.SetActive(false);
		}
		else
		{
			// The highlight moves only when a row is passed; a lookup with no row keeps the
			// current highlight.
			if (null != selectedItem)
			{
				if (null != _selectedItem)
				{
					_selectedItem.transform.FindChild("Sellect").gameObject.SetActive(false);
				}

				_selectedItem = selectedItem;
				_selectedItem.transform.FindChild("Sellect").gameObject.SetActive(true);
			}

			_noSellect.SetActive(false);

			_infoSellAble.SetActive(false);
			_infoAuctionAble.SetActive(false);

			foreach (GameObject item in _itemCardList)
			{
				// Destroy is deferred to the end of the frame, while the new card is added
				// immediately below.
				GameObject.Destroy(item);
			}
			_itemCardList.Clear();

			//item card
			Transform t = NGUITools.AddChild(_infoCard, ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard")).transform;
			_itemCardList.Add(t.gameObject);
			t.name = "ItemCard";
			ItemCard itemCard = t.GetComponent<ItemCard>();

			// If the item is missing from the design table, the card is left empty and the labels
			// keep their previous text, but price and buttons are still updated.
			DesignItem itemDesign = TableManager.Instance.GetDesignItem(auctionData._itemId);
			if (null != itemDesign)
			{
				DesignItemGrade itemGrade = TableManager.Instance.GetDesignItemGrade(itemDesign._grade);
				DesignItemType itemType = TableManager.Instance.GetDesignItemType(itemDesign._type, itemDesign._detailType);

				Item item = new Item();
				item._designId = auctionData._itemId;
				item._count = auctionData._itemCount;
				item._isCondition = true;
				item._enchantLevel = auctionData._enchantLevel;
				item._magicId = auctionData._magicId;

				itemCard.setCard(item, BaseCard.CardType.Item_Normal, false, _itemDropToolTip);

				_infoName.text = string.Format(_infoNameFormat, TableManager.String(itemDesign._name));
				_infoGrade.text = string.Format(_infoGradeFormat, TableManager.String(itemGrade._name));
				_infoMainType.text = string.Format(_infoMainTypeFormat, TableManager.String(itemType._mainLanguageId));
				_infoSubType.text = string.Format(_infoSubTypeFormat, TableManager.String(itemType._subLanguageId));

				// The sell notice is shown when the item's sale price is 0, and the auction notice
				// when _banAuction is 1.
				if (0 == itemDesign._salePrice)
					_infoSellAble.SetActive(true);
				if (1 == itemDesign._banAuction)
					_infoAuctionAble.SetActive(true);

				_infoCurCount.text = string.Format(TableManager.String(52605), Global.Instance.GetInventory().GetItemCount(auctionData._itemId));

				// The scroll view is reset after the text changes, so a long description starts at
				// the top.
				_infoEquip.text = TableManager.Instance.GetEquipAbilityLanguage(item, false);
				_infoEquipScrollView.ResetPosition();
			}

			long price = auctionData._itemPrice;
			long fee = (long)System.Math.Round(price * int.Parse(TableManager.Instance.GetGameConfig("AUCTION_COMMISSION")) / 10000.0);
			long salePrice = price - fee;

			// Same fee rule as Message, so the panel price matches the row and the confirm popup.
			if (2 == auctionData._type && eTab.state != _tab)
				price = salePrice;

			_infoPriceLabel.text = string.Format(_infoPriceLabelFormat, price);

			// Only one of Buy or Sell shows, depending on tab; the state tab shows Cancel and
			// hides the price.
			_infoBuy.SetActive(eTab.state != _tab && eTab.buy == _tab);
			_infoSell.SetActive(eTab.state != _tab && eTab.sell == _tab);
			_infoPrice.SetActive(eTab.state != _tab);
			_infoCancel.SetActive(eTab.state == _tab);
			_info.SetActive(true);
		}
	}

	public void UpdateMoney()
	{
		// N0 formats with group separators and no decimals.
		_money.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
	}

	public void UpdateCash()
	{
		// Shows cash and event cash added together.
		_cash.text = string.Format("{0:N0}", Global.Instance._GameData._cash + Global.Instance._GameData._eventCash);
	}

	/// <summary>
	/// Called with the choice from the type filter popup. The choice is saved as options, so the
	/// next InitPopup restores it; the search is cleared and page 1 reloads.
	/// </summary>
	public void UpdateFilter(byte mainType, int type, int subType)
	{
		_mainType = mainType;
		_type = type;
		_subType = subType;
		Option.SetOption(Option.OptionType.AuctionMainType, _mainType);
		Option.SetOption(Option.OptionType.AuctionType, _type);
		Option.SetOption(Option.OptionType.AuctionSubType, _subType);

		if (0 == _mainType && 0 == _subType)
		{
			_sort1.text = TableManager.String(/* All */54201);
		}
		else if (0 < _type && 0 < _subType)
		{
			DesignItemType designType = TableManager.Instance.GetDesignItemType(_type, _subType);
			_sort1.text = TableManager.String(designType._subLanguageId);
		}
		else
		{
			_sort1.text = TableManager.String(10200 + _mainType);
		}

		_search = string.Empty;
		RequestUpdateList(1);
	}

	/// <summary>
	/// Equipment filter values are read from the shared auction filter when the request is built,
	/// so this only reloads page 1.
	/// </summary>
	public void UpdateEquipFilter()
	{
		RequestUpdateList(1);
	}

	public void UpdateGrade(bool[] gradeToggle)
	{
		// Keeps the caller's array itself, so later changes to that array also change this popup's
		// filter.
		_gradeToggle = gradeToggle;
		for (int i = 0; i < 8; ++i)
		{
			Option.SetOptionAuctionGrade(Option.OptionType.AuctionGrade, i + 1, _gradeToggle[i] ? 1 : 0);
		}

		_search = string.Empty;
		RequestUpdateList(1);
	}

	/// <summary>
	/// With isSet, resets the directions first: on the buy tab every buy sort is ascending,
	/// otherwise the two buy-side price sorts are descending. Grade and every sell-side sort are
	/// ascending in both cases.
	/// </summary>
	public void UpdateSort(eSort sort, bool isSet = false)
	{
		if (isSet)
		{
			if (eTab.buy == _tab)
			{
				_sortBuyAscend[(int)eSort.price_eachcount] = true;
				_sortBuyAscend[(int)eSort.price] = true;
				_sortBuyAscend[(int)eSort.grade] = true;
			}
			else
			{
				_sortBuyAscend[(int)eSort.price_eachcount] = false;
				_sortBuyAscend[(int)eSort.price] = false;
				_sortBuyAscend[(int)eSort.grade] = true;
			}

			_sortSellAscend[(int)eSort.price_eachcount] = true;
			_sortSellAscend[(int)eSort.price] = true;
			_sortSellAscend[(int)eSort.grade] = true;
		}

		// The buy or sell set is chosen by _tab; the state tab uses the sell set, and the other
		// two tabs share the buy set.
		eSort sortCur = (eTab.state != _tab) ? _sortBuy : _sortSell;
		bool[] ascend = (eTab.state != _tab) ? _sortBuyAscend : _sortSellAscend;
		UISprite[] spriteSort = (eTab.state != _tab) ? _sortBuySprite : _sortSellSprite;
		UIButton[] buttonSort = (eTab.state != _tab) ? _sortBuyButton : _sortSellButton;
		UISprite[] spriteArrow = (eTab.state != _tab) ? _sortBuySpriteArrow : _sortSellSpriteArrow;
		bool isSame = (sortCur == sort);

		if (eTab.state != _tab)
			_sortBuy = sort;
		else
			_sortSell = sort;

		// Only a repeated press of the active sort flips its direction. For example, Price2
		// pressed twice on the buy tab selects price and then switches it to descending.
		if (false == isSet && isSame)
		{
			if (eTab.state != _tab)
				_sortBuyAscend[(int)sort] = !_sortBuyAscend[(int)sort];
			else
				_sortSellAscend[(int)sort] = !_sortSellAscend[(int)sort];
		}

		sortCur = (eTab.state != _tab) ? _sortBuy : _sortSell;
		ascend = (eTab.state != _tab) ? _sortBuyAscend : _sortSellAscend;
		// Loops over the three real sort buttons, skipping none; the chosen one gets the yellow
		// sprite, and each arrow points up when its sort is ascending.
		for (int i = (int)eSort.price_eachcount; i < (int)eSort.max; ++i)
		{
			if (i == (int)sort)
			{
				spriteSort[i].spriteName = "subbt01-yellow";
				buttonSort[i].normalSprite = "subbt01-yellow";
			}
			else
			{
				spriteSort[i].spriteName = "subbt01-gray";
				buttonSort[i].normalSprite = "subbt01-gray";
			}
		}

		for (int i = (int)eSort.price_eachcount; i < (int)eSort.max; ++i)
		{
			if (ascend[i])
				spriteArrow[i].spriteName = "tri-up";
			else
				spriteArrow[i].spriteName = "tri";
		}
	}

	/// <summary>
	/// Looks up the inventory item, its design row and its type row; if any is missing, it returns
	/// without a request. Otherwise it asks the server for price data on the item, with BUY passed
	/// through as _BUY.
	/// </summary>
	public void SellItem(long itemIdx, UIButton reqBtn, bool BUY = false)
	{
		Item item = Global.Instance.GetInventory().GetItemData(itemIdx);
		if (null == item) return;

		DesignItem design = item.getDesignData();
		if (null == design) return;

		DesignItemType type = TableManager.Instance.GetDesignItemType(design._type, design._detailType);
		if (null == type) return;

		WWWGetAuctionPrice request = WebConnector.Instance.Add<WWWGetAuctionPrice>();

		request._inputParam._BUY = BUY;
		request._inputParam._itemIdx = itemIdx;
		request._inputParam._itemId = item._designId;
		request._inputParam._mainType = (byte)design._type;
		request._inputParam._type = design._type;
		request._inputParam._subType = design._detailType;
		request._inputParam._enchantLevel = item._enchantLevel;
		request._inputParam._magicId = item._magicId;
		request._reqButton = reqBtn;

		request.Req();
	}



	// 돋보기 버튼 눌렀을때
	public void OnSubmit()
	{

	}

	// input box 문자열 변경시 발생
	public void OnChange()
	{

	}

}
