using UnityEngine;

/// <summary>
/// The item inventory: an ItemList filled from the inventory, sorted and filtered by its bar, and
/// the chosen item's name, grade and count. Opened from the auction (isAuctionSell) its cards are
/// auction-sell cards.
/// </summary>
public class PopupItemInfo : PopupBase
{
	private ItemList _itemList = null;

	public void InitPopup(bool isAuctionSell = false)
	{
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

		if (_itemList.GetViewListCount() > 0)
			_itemList.FirstCardSelect();
		else
			SelectItem(null, null);
	}

	// A rename item is used with the new name that PopupNameInput asks for.
	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Use"))
		{
			Item item = _itemList.GetSelectedDataFromIndex(0) as Item;
			if (item != null && item.getDesignData()._useFunctionType == DesignItem.functionType.changeName)
			{
				PopupNameInput popup = PopupManager.Instance.Show<PopupNameInput>(PopupManager.PopupType.NameInput);
				popup._item = item;
				popup.InitPopup();
			}
			return;
		}

		base.Message(btn);
	}

	private void SelectItem(UIButton btn, BaseObject data)
	{
		Item item = data as Item;
		Transform info = transform.Find("Info");

		info.gameObject.SetActive(item != null);
		if (item == null)
			return;

		info.Find("Name").GetComponent<UILabel>().text = item.getName();
		info.Find("Grade").GetComponent<UILabel>().text = item.getDesignData()._grade.ToString();
		info.Find("Count").GetComponent<UILabel>().text = string.Format("{0:N0}", item._count);
	}
}
