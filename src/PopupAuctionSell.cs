using UnityEngine;

/// <summary>
/// Putting an item up at the auction (or filling a buy order, isBuy): the item, its price each and
/// the price of the count chosen. The buy-sell popup calls OnSell once the player agrees; this build
/// has no auction-sale request, so the popup then closes.
/// </summary>
public class PopupAuctionSell : PopupBase
{
	public void InitPopup(long itemIdx, long priceEachCount, bool isBuy, int itemId)
	{
		DesignItem design = TableManager.Instance.GetDesignItem(itemId);

		transform.Find("Name").GetComponent<UILabel>().text = design == null ? string.Empty : TableManager.String(design._name);
		transform.Find("Price").GetComponent<UILabel>().text = string.Format("{0:N0}", priceEachCount);
		transform.Find("Count").GetComponent<UILabel>().text = string.Format("{0:N0}", itemIdx > 0 ? Global.Instance.GetInventory().GetItemData(itemIdx)._count : Global.Instance.GetInventory().GetItemCountNotEnchantMagic(itemId));
		transform.Find("Buy").gameObject.SetActive(isBuy);
	}

	public void OnSell()
	{
		ClosePopup();
	}
}
