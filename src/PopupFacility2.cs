/*
 * Builds and drives the production popup for one town facility. InitPopup reads the facility's
 * design row and its owned Town record, fills the header, and picks a starting production entry.
 * It then has initProduction build one clickable card per entry and UpdateInformation fill the
 * detail panel. _selectedId, a production index, is the shared state: SelectItem changes it and
 * every refresh reads it. UpdateInformation ends with InitSlider, which resets the craft count.
 * Message checks level, industry, consumption and inventory space before sending the craft
 * request.
 */
using System;
using System.Collections.Generic;
using Define;
using UnityEngine;

/// <summary>
/// Popup for ordering production at one town facility: lists the items its production type makes,
/// shows the selected one, and sends a craft request with a count from 1 to MAX_CRAFT_COUNT.
/// </summary>
public class PopupFacility2 : PopupBase
{
	/// <summary>
	/// Maps each production index to the card built for it in the list grid. UpdateInformation and
	/// SelectItem use it to toggle the selection highlight, and it is cleared and refilled on each
	/// initProduction.
	/// </summary>
	private Dictionary<int, ItemCard> _cardList = new Dictionary<int, ItemCard>();

	private Transform _infoOn;

	private Transform _infoOff;

	/// <summary>
	/// Read from the string table in InitSlider and used as a format with the count as its only
	/// argument.
	/// </summary>
	private string _craftCountFormat = string.Empty;

	/// <summary>
	/// Number of crafts to request. The Plus, Minus and slider handlers keep it in
	/// 1..MAX_CRAFT_COUNT, and InitSlider resets it to 1 for Alien facilities. It is sent as
	/// _craftCount with the production request.
	/// </summary>
	private int _craftCountValue = 1;

	private int _facilityId;

	/// <summary>
	/// A production table index (DesignProduction._index), not an item id. A value of 0 means
	/// nothing is selected, and UpdateInformation then shows the Off panel.
	/// </summary>
	private int _selectedId;

	/// <summary>
	/// Item id made by the selected entry, or 0 when nothing is selected. It is passed on to the
	/// upgrade popup.
	/// </summary>
	private int _selectedItemId;

	/// <summary>
	/// The single preview card under ItemInfo/ItemCard, replaced on each UpdateInformation.
	/// </summary>
	private GameObject _selectedCard;

	/// <summary>
	/// True when the selected entry needs an industry the player lacks or has disabled. While it is
	/// set, MakeItemBtn shows a message instead of sending a request.
	/// </summary>
	private bool _checkIndustry;

	private CheckConsumeFacility _checkConsumeScript;

	private UISlider _craftCountSlider;

	private UILabel _craftCountLb;

	/// <summary>
	/// Slider onChange delegate bound to OnSliderChange. It is kept so the handlers can detach and
	/// re-attach it while they set the slider value from code.
	/// </summary>
	private EventDelegate _buttonEvent;

	private const int MAX_CRAFT_COUNT = 25;

	private GameObject _makeBtn;

	private GameObject _notMakeBtn;

	private UILabel _moneyLabel;

	private UILabel _cashLabel;

	private UILabel _essenceLabel;

	/// <summary>
	/// Must run first, since it caches the buttons and labels the other methods use. selectedId
	/// here is an item id; the loop turns it into the index of the first entry that produces that
	/// item. If nothing matches, or selectedId is 0, _selectedId keeps its current value, and
	/// initProduction falls back to the first entry only while that value is 0.
	/// </summary>
	public void InitPopup(int facilityId, int selectedId = 0)
	{
		_facilityId = facilityId;
		_makeBtn = base.transform.FindChild("MakeItemBtn").gameObject;
		_notMakeBtn = base.transform.FindChild("NotEnoughLVBtn").gameObject;

		DesignFacility designFacility = TableManager.Instance.GetFacility(_facilityId);
		if (designFacility._canDemolish)
		{
			base.transform.FindChild("Demolish").gameObject.SetActive(true);
		}
		else
		{
			base.transform.FindChild("Demolish").gameObject.SetActive(false);
		}

		// The list shown is chosen by the facility's production type. The owned Town record
		// supplies the level used to lock entries.
		List<DesignProduction> productionByType = TableManager.Instance.GetProductionByType(designFacility._productionType);
		Town townFacility = Global.Instance.GetInventory().GetTownFacility(_facilityId);
		UILabel label = base.transform.FindChild("Title").FindChild("Label").GetComponent<UILabel>();
		label.text = TableManager.String(designFacility._name);
		UISprite facilityIcon = base.transform.FindChild("TopInfo").FindChild("FacilityIcon").GetComponent<UISprite>();
		facilityIcon.atlas = ResManager.GetAtlas(designFacility._folder, designFacility._atlas);
		facilityIcon.spriteName = designFacility._image;
		label = base.transform.FindChild("TopInfo").FindChild("FacilityIcon").FindChild("Label").GetComponent<UILabel>();
		label.text = TableManager.String(designFacility._name);
		_checkConsumeScript = base.transform.Find("Infomation").Find("On").Find("Resource").Find("ConsumeCondition")
			.GetComponent<CheckConsumeFacility>();
		label = base.transform.FindChild("TopInfo").FindChild("Level").FindChild("Label")
			.GetComponent<UILabel>();
		label.text = string.Format("{0}", townFacility._level);
		if (0 < selectedId)
		{
			foreach (DesignProduction item in productionByType)
			{
				if (item._productionItem == selectedId)
				{
					_selectedId = item._index;
					break;
				}
			}
		}
		initProduction(productionByType, townFacility);
		// UpdateInformation needs _infoOn and _infoOff, so they are looked up before it runs.
		_infoOn = base.transform.FindChild("Infomation").FindChild("On");
		_infoOff = base.transform.FindChild("Infomation").FindChild("Off");
		UpdateInformation();
		_moneyLabel = base.transform.Find("Money").Find("Count").GetComponent<UILabel>();
		_cashLabel = base.transform.Find("Cash").Find("Count").GetComponent<UILabel>();
		_essenceLabel = base.transform.Find("Essence").Find("Count").GetComponent<UILabel>();
		UpdateMoneyInfo();
	}

	/// <summary>
	/// Shows gold, paid cash plus event cash summed into one figure, and essence5, each formatted
	/// with N0 group separators, e.g. 1234567 becomes 1,234,567 in an English culture.
	/// </summary>
	public void UpdateMoneyInfo()
	{
		_moneyLabel.text = $"{Global.Instance._GameData._gold:N0}";
		_cashLabel.text = $"{Global.Instance._GameData._cash + Global.Instance._GameData._eventCash:N0}";
		_essenceLabel.text = $"{Global.Instance._GameData._currency.GetCurrency(Currency.eCurrency.essence5):N0}";
	}

	/// <summary>
	/// Refreshes the level label, then rebuilds the cards against the new level so the locked
	/// markers update. The detail panel is redrawn for the current selection, which stays because
	/// _selectedId is already nonzero.
	/// </summary>
	public void OnFacilityLevelUp()
	{
		DesignFacility facility = TableManager.Instance.GetFacility(_facilityId);
		List<DesignProduction> productionByType = TableManager.Instance.GetProductionByType(facility._productionType);
		Town townFacility = Global.Instance.GetInventory().GetTownFacility(_facilityId);
		UILabel levelLabel = base.transform.FindChild("TopInfo").FindChild("Level").FindChild("Label")
			.GetComponent<UILabel>();
		levelLabel.text = $"{townFacility._level}";
		initProduction(productionByType, townFacility);
		UpdateInformation();
	}

	/// <summary>
	/// Removes the grid's children and adds one card per entry. Each card is named by its
	/// production index so SelectItem can parse the index back from the button name. If two entries
	/// share an index, only the first card is kept in _cardList.
	/// </summary>
	private void initProduction(List<DesignProduction> list, Town townFacility)
	{
		_cardList.Clear();
		GameObject original = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
		UIScrollView scrollView = base.transform.FindChild("ItemList").FindChild("ScrollView").GetComponent<UIScrollView>();
		UIGrid grid = scrollView.transform.FindChild("Grid").GetComponent<UIGrid>();
		Util.RemoveChild(grid.transform, true);
		foreach (DesignProduction item in list)
		{
			GameObject card = NGUITools.AddChild(grid.gameObject, original);
			card.name = $"{item._index}";
			ItemCard itemCard = card.GetComponent<ItemCard>();
			if (!_cardList.ContainsKey(item._index))
			{
				_cardList.Add(item._index, itemCard);
			}
			Item data = new Item
			{
				_designId = item._productionItem,
				_count = item._productionItemValue,
				_isCondition = true
			};
			itemCard.setCard(data, BaseCard.CardType.Item_Facility);
			// Entries above the facility's level show their required level; unlocked entries get
			// -1.
			if (townFacility._level < item._level)
			{
				itemCard.setFacilityLevel(item._level);
			}
			else
			{
				itemCard.setFacilityLevel(-1);
			}
			// Clicks on the card are routed to SelectItem on this popup.
			SceneDirector.BuildButtonMessage(card, this, "SelectItem");
			// The first entry becomes the default only when nothing is selected yet. An empty list
			// leaves _selectedId unchanged.
			if (_selectedId == 0)
			{
				_selectedId = item._index;
			}
		}
		// Lays out the new cards and scrolls the view back to its start.
		grid.Reposition();
		scrollView.ResetPosition();
	}

	public void UpdateInformation()
	{
		// With no selection the Off panel is shown, and everything below, including the slider
		// reset, is skipped.
		if (_selectedId == 0)
		{
			_selectedItemId = 0;
			_infoOn.gameObject.SetActive(false);
			_infoOff.gameObject.SetActive(true);
			return;
		}
		DesignProduction production = TableManager.Instance.GetProduction(_selectedId);
		_selectedItemId = production._productionItem;
		DesignItem designItem = TableManager.Instance.GetDesignItem(production._productionItem);
		DesignItemGrade designItemGrade = TableManager.Instance.GetDesignItemGrade(designItem._grade);
		DesignItemType designItemType = TableManager.Instance.GetDesignItemType(designItem._type, designItem._detailType);
		UILabel label = _infoOn.FindChild("Name").FindChild("Label").GetComponent<UILabel>();
		label.text = $"{TableManager.String(designItem._name)}";
		GameObject original = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
		Transform parent = _infoOn.FindChild("ItemInfo").FindChild("ItemCard");
		if (null != _selectedCard)
		{
			// Unity's Destroy takes effect at the end of the frame, so the old card can exist
			// alongside the new one until then.
			UnityEngine.Object.Destroy(_selectedCard);
		}
		GameObject previewCard = NGUITools.AddChild(parent.gameObject, original);
		_selectedCard = previewCard;
		previewCard.name = $"{_selectedId}";
		ItemCard previewItemCard = previewCard.GetComponent<ItemCard>();
		Item data = new Item
		{
			_designId = production._productionItem,
			_count = production._productionItemValue,
			_isCondition = true
		};
		previewItemCard.setCard(data, BaseCard.CardType.Item_Normal);
		label = _infoOn.FindChild("ItemInfo").FindChild("Type").GetComponent<UILabel>();
		label.text = $"{TableManager.String(designItemGrade._name)}";
		label = _infoOn.FindChild("ItemInfo").FindChild("Info1").GetComponent<UILabel>();
		label.text = $"{TableManager.String(designItemType._mainLanguageId)}";
		label = _infoOn.FindChild("ItemInfo").FindChild("Info2").GetComponent<UILabel>();
		label.text = $"{TableManager.String(designItemType._subLanguageId)}";
		label = _infoOn.FindChild("ItemInfo").FindChild("Info3").GetComponent<UILabel>();
		// The player's current count of the produced item fills a string-table format.
		label.text = string.Format(TableManager.String(52605), Global.Instance.GetInventory().GetItemCount(production._productionItem));
		GameObject sellInfo = _infoOn.FindChild("ItemInfo").FindChild("SellInfo").gameObject;
		GameObject actionInfo = _infoOn.FindChild("ItemInfo").FindChild("ActionInfo").gameObject;
		// SellInfo is shown only when the item's sale price is 0.
		if (designItem._salePrice == 0)
		{
			sellInfo.SetActive(true);
		}
		else
		{
			sellInfo.SetActive(false);
		}
		label = actionInfo.GetComponent<UILabel>();
		// A value of 0 hides ActionInfo, and 1, 2 and 3 each pick a string. Any other nonzero
		// value shows the label with whatever text it already had.
		if (designItem._banAuction == 0)
		{
			actionInfo.SetActive(false);
		}
		else
		{
			actionInfo.SetActive(true);
			if (designItem._banAuction == 1)
			{
				label.text = TableManager.String(52555);
			}
			else if (designItem._banAuction == 2)
			{
				label.text = TableManager.String(52607);
			}
			else if (designItem._banAuction == 3)
			{
				label.text = TableManager.String(52608);
			}
		}
		Transform condition = _infoOn.FindChild("Condition");
		// A positive _needIndustry names a required industry. The requirement counts as met only
		// when the player owns that industry and it is enabled; otherwise the name is wrapped in
		// NGUI colour tags [ff0000]...[-] to draw it red.
		if (production._needIndustry > 0)
		{
			condition.gameObject.SetActive(true);
			label = condition.FindChild("Label").GetComponent<UILabel>();
			Industry industry = Global.Instance.GetInventory().GetIndustry(production._needIndustry);
			DesignIndustry designIndustry = TableManager.Instance.getIndustry(production._needIndustry);
			if (industry != null && industry._isEnable)
			{
				label.text = TableManager.String(designIndustry._name);
				_checkIndustry = false;
			}
			else
			{
				label.text = $"[ff0000]{TableManager.String(designIndustry._name)}[-]";
				_checkIndustry = true;
			}
		}
		else
		{
			_checkIndustry = false;
			condition.gameObject.SetActive(false);
		}
		// Gives the production to the consumption checker, which Message later queries with the
		// craft count.
		_checkConsumeScript.init(production, this);
		_infoOn.gameObject.SetActive(true);
		_infoOff.gameObject.SetActive(false);
		// Highlights the newly selected card; SelectItem clears the old highlight before changing
		// _selectedId.
		if (_cardList.ContainsKey(_selectedId))
		{
			ItemCard itemCard = null;
			_cardList.TryGetValue(_selectedId, out itemCard);
			itemCard.Select(true);
		}
		Town townFacility = Global.Instance.GetInventory().GetTownFacility(_facilityId);
		// An entry whose required level exceeds the facility's level swaps MakeItemBtn for
		// NotEnoughLVBtn.
		if (townFacility._level < production._level)
		{
			_makeBtn.SetActive(false);
			_notMakeBtn.SetActive(true);
		}
		else
		{
			_makeBtn.SetActive(true);
			_notMakeBtn.SetActive(false);
		}
		InitSlider();
	}

	/// <summary>
	/// Clicking the card that is already selected does nothing.
	/// </summary>
	public void SelectItem(UIButton btn)
	{
		int productionIndex = int.Parse(btn.gameObject.name);
		if (productionIndex != _selectedId)
		{
			if (0 < _selectedId && _cardList.ContainsKey(_selectedId))
			{
				ItemCard itemCard = null;
				_cardList.TryGetValue(_selectedId, out itemCard);
				itemCard.Select(false);
			}
			_selectedId = productionIndex;
			UpdateInformation();
			InitSlider();
		}
	}

	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close"))
		{
			// Consumption is refreshed with a count of 1 before closing, the same count InitSlider
			// starts from.
			CheckConsume.refreshMultipleConsume(1);
			PopupManager.Instance.Close(base.gameObject, PopupAnimation.Close);
		}
		else if (btn.gameObject.name.Equals("MakeItemBtn"))
		{
			// Checks run in this order: selection, facility level, industry, consumption for the
			// chosen count, and full inventory. The level check returns silently because the make
			// button is hidden in that case. Only when every check passes is the request sent.
			if (1 > _selectedId)
			{
				InstanceMsg.Instance.AddMsg("Not Selected !!!", InstanceMsg.Position.Center);
				return;
			}
			DesignProduction production = TableManager.Instance.GetProduction(_selectedId);
			Town townFacility = Global.Instance.GetInventory().GetTownFacility(_facilityId);
			if (townFacility._level < production._level)
			{
				return;
			}
			if (_checkIndustry)
			{
				InstanceMsg.Instance.AddMsg(53578, InstanceMsg.Position.Top);
				return;
			}
			CheckConsume.eResult eResult = _checkConsumeScript.check(_craftCountValue);
			// Any check result other than 0 stops the request with a message.
			if (eResult != 0)
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(53503));
				return;
			}
			if (Global.Instance._GameData.isItemFull(0))
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53547);
				return;
			}
			// The request carries the facility id, the production index and the count, and keeps a
			// reference to the clicked button.
			WWWProductionTown wWWProductionTown = WebConnector.Instance.Add<WWWProductionTown>();
			wWWProductionTown._inputParam._facilityId = _facilityId;
			wWWProductionTown._inputParam._productionId = _selectedId;
			wWWProductionTown._reqButton = btn;
			wWWProductionTown._inputParam._craftCount = _craftCountValue;
			wWWProductionTown.Req();
		}
		else if (btn.gameObject.name.Equals("Demolish"))
		{
			// Opens a confirmation box; OnDemolish handles the answer.
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 53555, OnDemolish);
		}
		else if (btn.gameObject.name.Equals("Upgrade"))
		{
			Town townFacility2 = Global.Instance.GetInventory().GetTownFacility(_facilityId);
			// Stops at the table's maximum level for this facility. Otherwise it opens the upgrade
			// popup with the slot, the facility id and the selected item id.
			if (TableManager.Instance.GetFacilityMaxLevel(_facilityId) <= townFacility2._level)
			{
				InstanceMsg.Instance.AddMsg(53554, InstanceMsg.Position.Top);
				return;
			}
			PopupFacilityUpgrade popupFacilityUpgrade = PopupManager.Instance.Show<PopupFacilityUpgrade>(PopupManager.PopupType.FacilityUpgrade);
			popupFacilityUpgrade.InitPopup(townFacility2._slot, _facilityId, _selectedItemId);
		}
		else if (btn.gameObject.name.Equals("Plus"))
		{
			DesignProduction production2 = TableManager.Instance.GetProduction(_selectedId);
			// Plus steps the count up by one, e.g. 25 stays 25 after the clamp. onChange is
			// detached while the slider value is set, so OnSliderChange does not fire and
			// recompute the count. A count of 3 sets the value to 3/25 = 0.12.
			int count = _craftCountValue;
			count++;
			// Clamp to 1..MAX_CRAFT_COUNT.
			count = Math.Min(MAX_CRAFT_COUNT, count);
			count = Math.Max(1, count);
			_craftCountLb.text = string.Format(_craftCountFormat, count);
			_craftCountValue = count;
			_craftCountSlider.onChange.Clear();
			_craftCountSlider.value = (float)count / MAX_CRAFT_COUNT;
			_craftCountSlider.onChange.Add(_buttonEvent);
			CheckConsume.refreshMultipleConsume(_craftCountValue);
		}
		else if (btn.gameObject.name.Equals("Minus"))
		{
			DesignProduction production3 = TableManager.Instance.GetProduction(_selectedId);
			// Same as Plus with a step of -1, so 1 stays 1.
			int count = _craftCountValue;
			count--;
			count = Math.Min(MAX_CRAFT_COUNT, count);
			count = Math.Max(1, count);
			_craftCountLb.text = string.Format(_craftCountFormat, count);
			_craftCountValue = count;
			_craftCountSlider.onChange.Clear();
			_craftCountSlider.value = (float)count / MAX_CRAFT_COUNT;
			_craftCountSlider.onChange.Add(_buttonEvent);
			CheckConsume.refreshMultipleConsume(_craftCountValue);
		}
	}

	/// <summary>
	/// Runs on the confirmation box's answer. Only Yes sends the demolish request, built from the
	/// owned record; a missing record or an idx of 0 returns before anything is sent.
	/// </summary>
	public void OnDemolish(GameObject popupObj, UIButton btn)
	{
		if (btn.gameObject.name.Equals("Yes"))
		{
			Town townFacility = Global.Instance.GetInventory().GetTownFacility(_facilityId);
			if (townFacility == null || townFacility._idx == 0)
			{
				return;
			}
			WWWDestoryFacility wWWDestoryFacility = WebConnector.Instance.Add<WWWDestoryFacility>();
			wWWDestoryFacility._inputParam._data._idx = townFacility._idx;
			wWWDestoryFacility._inputParam._data._slot = townFacility._slot;
			wWWDestoryFacility._inputParam._data._facilityId = townFacility._facilityId;
			wWWDestoryFacility._inputParam._data._level = townFacility._level;
			wWWDestoryFacility.Req();
		}
		MsgBox.Instance.Close(popupObj);
	}

	/// <summary>
	/// For Alien-type facilities, binds the count slider and resets the count to 1 with the slider
	/// at 0.
	/// </summary>
	private void InitSlider()
	{
		Transform countSlider = base.transform.FindChild("Infomation").FindChild("On").FindChild("CountSlider");
		DesignFacility facility = TableManager.Instance.GetFacility(_facilityId);
		// Only Alien facilities show the count slider; for others the count stays at its last value.
		if (facility._type != (int)DesignFacility.TownFacilityType.Alien)
		{
			countSlider.gameObject.SetActive(false);
			return;
		}
		DesignProduction designProduction = TableManager.Instance.GetProduction(_selectedId);
		_craftCountLb = countSlider.FindChild("Label").GetComponent<UILabel>();
		_craftCountFormat = TableManager.String(51268);
		_craftCountSlider = countSlider.FindChild("Slider").GetComponent<UISlider>();
		// A new delegate is created and the list is cleared before it is added, so only one
		// handler stays attached.
		_buttonEvent = new EventDelegate();
		_buttonEvent.Set(this, "OnSliderChange");
		// Passes the slider itself as the argument to OnSliderChange.
		_buttonEvent.parameters[0] = Util.MakeParameter(_craftCountSlider, typeof(UISlider));
		_craftCountSlider.onChange.Clear();
		_craftCountSlider.onChange.Add(_buttonEvent);
		_craftCountSlider.value = 0f;
		_craftCountValue = 1;
		_craftCountLb.text = string.Format(_craftCountFormat, _craftCountValue);
		CheckConsume.refreshMultipleConsume(_craftCountValue);
	}

	/// <summary>
	/// Runs when the slider moves. It detaches its own delegate while it snaps the slider back to a
	/// whole step, so the write-back does not call it again.
	/// </summary>
	private void OnSliderChange(UISlider slider)
	{
		_craftCountSlider.onChange.Clear();
		int count = 1;
		DesignProduction designProduction = TableManager.Instance.GetProduction(_selectedId);
		// Slider value maps to MAX_CRAFT_COUNT steps and truncates; e.g. 0.5 gives 12, and 0
		// becomes 1 after the clamp.
		count = (int)(MAX_CRAFT_COUNT * slider.value);
		count = Math.Min(MAX_CRAFT_COUNT, count);
		count = Math.Max(1, count);
		if (count > 0)
		{
			// Writes the snapped step back, e.g. a count of 12 sets 12/25 = 0.48.
			slider.value = (float)count / MAX_CRAFT_COUNT;
		}
		_craftCountSlider.onChange.Add(_buttonEvent);
		_craftCountLb.text = string.Format(_craftCountFormat, count);
		_craftCountValue = count;
		CheckConsume.refreshMultipleConsume(_craftCountValue);
	}
}
