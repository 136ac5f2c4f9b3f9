using UnityEngine;

/// <summary>
/// Selling items. The sale is asked for through the buy-sell popup, which calls onSell once the
/// player agrees; this build has no item-sale request, so the popup just closes.
/// </summary>
public class PopupItemSell : PopupBase
{
	public void onSell()
	{
		ClosePopup();
	}
}
