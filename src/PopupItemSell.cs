using UnityEngine;

/// <summary>
/// Selling items: a held card of the sell list makes a copy (ItemSellDuplicate) that is dragged onto
/// the sell area; its trigger asks for the sale of the item's whole stack through the buy-sell popup,
/// which calls onSell once the player agrees.
/// </summary>
public class PopupItemSell : PopupBase
{
	private ItemList _itemList = null;
	private Item _sellItem = null;

	public void InitPopup()
	{
		GameObject listObj = NGUITools.AddChild(transform.Find("PositionList").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ItemList"));
		listObj.name = "ItemList";
		_itemList = listObj.AddComponent<ItemList>();
		_itemList.init(BaseCard.CardType.Item_Sell_SelectItem, 7, 1);
		_itemList.getScrollView().panel.depth += gameObject.GetComponent<UIPanel>().depth;

		transform.Find("SellArea").GetComponent<ItemSellTrigger>()._delegate = OnSellArea;
	}

	private void OnSellArea(Item item)
	{
		// As the sell list refuses to pick them, items without a sale price are not sold.
		DesignItem design = item.getDesignData();
		if (design._salePrice == 0)
			return;

		_sellItem = item;
		PopupBuySell popup = PopupManager.Instance.Show<PopupBuySell>(PopupManager.PopupType.BuySell, Define.PopupAnimation.Open, true);
		popup.InitPopup(PopupBuySell.eType.itemSell, (long)design._salePrice * _sellItem._count, 1);
	}

	public void onSell()
	{
		WWWSellItem www = WebConnector.Instance.Add<WWWSellItem>();
		www._inputParam._itemIdx = _sellItem._idx;
		www._inputParam._count = _sellItem._count;
		www.Req();
	}

	public void UpdateItemList()
	{
		_itemList.onSortAndFilter();
	}
}
