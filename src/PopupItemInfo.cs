using UnityEngine;

/// <summary>
/// The item inventory: an ItemList filled from the inventory, sorted and filtered by its bar, and
/// the chosen item's name, grade and count. Its Sell button opens the item sale; opened from the
/// auction (isAuctionSell) its cards are auction-sell cards and Sell puts the chosen item up there.
/// </summary>
public class PopupItemInfo : PopupBase
{
	private ItemList _itemList = null;
	private bool _isAuctionSell = false;
	private Item _selectItem = null;

	public void InitPopup(bool isAuctionSell = false)
	{
		_isAuctionSell = isAuctionSell;

		GameObject listObj = NGUITools.AddChild(transform.Find("PositionList").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ItemList"));
		listObj.name = "ItemList";
		_itemList = listObj.AddComponent<ItemList>();
		_itemList._toolTipScript = gameObject.AddComponent<ItemCardDropToolTip>();
		_itemList._isCheckNewMark = true;
		_itemList.init(isAuctionSell ? BaseCard.CardType.Item_Auction_Sell : BaseCard.CardType.Item_Normal, 7, 1, SelectItem);

		// The list draws above the popup and the tool tip above the list.
		UIPanel popupPanel = gameObject.GetComponent<UIPanel>();
		_itemList.getScrollView().panel.depth += popupPanel.depth;
		_itemList._toolTipScript._panelDepth += _itemList.getScrollView().panel.depth;

		SelectFirstItem();
	}

	// The inventory changed: the list is laid again and its first item chosen.
	public void UpdateItemList()
	{
		_itemList.onSortAndFilter();
		SelectFirstItem();
	}

	private void SelectFirstItem()
	{
		if (_itemList.GetViewListCount() > 0)
			_itemList.FirstCardSelect();
		else
			SelectItem(null, null);
	}

	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Sell") && _isAuctionSell)
		{
			if (_selectItem == null)
				return;

			PopupAuction auction = PopupManager.Instance.GetPopupScript<PopupAuction>(PopupManager.PopupType.Auction);
			if (auction != null)
				auction.SellItem(_selectItem._idx, btn);
		}
		else if (btn.gameObject.name.Equals("Sell"))
		{
			PopupItemSell popup = PopupManager.Instance.Show<PopupItemSell>(PopupManager.PopupType.ItemSell, Define.PopupAnimation.Open, true);
			popup.InitPopup();
		}
		else if (btn.gameObject.name.Equals("Use"))
		{
			// A rename item is used with the new name that PopupNameInput asks for.
			if (_selectItem != null && _selectItem.getDesignData()._useFunctionType == DesignItem.functionType.changeName)
			{
				PopupNameInput popup = PopupManager.Instance.Show<PopupNameInput>(PopupManager.PopupType.NameInput);
				popup._item = _selectItem;
				popup.InitPopup();
			}
		}
		else
		{
			base.Message(btn);
		}
	}

	private void SelectItem(UIButton btn, BaseObject data)
	{
		Item item = data as Item;
		Transform info = transform.Find("Info");

		_selectItem = item;
		info.gameObject.SetActive(item != null);
		if (item == null)
			return;

		info.Find("Name").GetComponent<UILabel>().text = item.getName();
		info.Find("Grade").GetComponent<UILabel>().text = item.getDesignData()._grade.ToString();
		info.Find("Count").GetComponent<UILabel>().text = string.Format("{0:N0}", item._count);
	}
}
