using UnityEngine;

/// <summary>
/// Putting an item up at the auction (or filling a buy order, isBuy): the item, and the price each
/// (the server's offer) and count (all held) that the player may change. Sell asks through the
/// buy-sell popup, which calls OnSell once the player agrees.
/// </summary>
public class PopupAuctionSell : PopupBase
{
	private long _itemIdx;
	private int _itemId;
	private bool _isBuy;
	private long _heldCount;
	private UIInput _price;
	private UIInput _count;
	private long _sellPrice;
	private long _sellCount;

	public void InitPopup(long itemIdx, long priceEachCount, bool isBuy, int itemId)
	{
		DesignItem design = TableManager.Instance.GetDesignItem(itemId);

		_itemIdx = itemIdx;
		_itemId = itemId;
		_isBuy = isBuy;
		_heldCount = itemIdx > 0 ? Global.Instance.GetInventory().GetItemData(itemIdx)._count : Global.Instance.GetInventory().GetItemCountNotEnchantMagic(itemId);

		transform.Find("Name").GetComponent<UILabel>().text = design == null ? string.Empty : TableManager.String(design._name);
		_price = transform.Find("Price").GetComponent<UIInput>();
		_price.value = priceEachCount.ToString();
		_count = transform.Find("Count").GetComponent<UIInput>();
		_count.value = _heldCount.ToString();
		transform.Find("Buy").gameObject.SetActive(isBuy);
	}

	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Sell"))
		{
			// The price each and count typed in: whole numbers above 0, and no more than are held.
			if (!long.TryParse(_price.value, out _sellPrice) || !long.TryParse(_count.value, out _sellCount)
				|| _sellPrice < 1 || _sellCount < 1 || _heldCount < _sellCount)
				return;

			PopupBuySell popup = PopupManager.Instance.Show<PopupBuySell>(PopupManager.PopupType.BuySell, Define.PopupAnimation.Open, true);
			popup.InitPopup(_isBuy ? PopupBuySell.eType.auctionSellBUY : PopupBuySell.eType.auctionSell, _sellPrice * _sellCount, 1);
		}
		else
		{
			base.Message(btn);
		}
	}

	public void OnSell()
	{
		DesignItem design = TableManager.Instance.GetDesignItem(_itemId);

		WWWSellAuction request = WebConnector.Instance.Add<WWWSellAuction>();
		request._inputParam._BUY = _isBuy;
		request._inputParam._itemIdx = _itemIdx;
		request._inputParam._itemId = _itemId;
		request._inputParam._mainType = (byte)design._type;
		request._inputParam._type = design._type;
		request._inputParam._subType = design._detailType;
		request._inputParam._itemCount = _sellCount;
		request._inputParam._itemPrice = _sellPrice * _sellCount;
		request.Req();

		ClosePopup();
	}
}
