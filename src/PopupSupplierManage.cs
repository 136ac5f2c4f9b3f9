using UnityEngine;

/// <summary>
/// The list of the player's essence suppliers: how many there are of the most.
/// </summary>
public class PopupSupplierManage : PopupBase
{
	public void InitPopup()
	{
		Inventory inventory = Global.Instance.GetInventory();
		transform.Find("Count").GetComponent<UILabel>().text = string.Format("{0} / {1}", inventory.GetEssenceCount(), inventory.GetMaxEssenceCount());
	}
}
