using UnityEngine;

/// <summary>
/// The item book: the given item page (0 opens the first page).
/// </summary>
public class PopupBookItem : PopupBase
{
	public void InitPopup(int itemId)
	{
		DesignItem design = TableManager.Instance.GetDesignItem(itemId);
		transform.Find("Name").GetComponent<UILabel>().text = design == null ? string.Empty : TableManager.String(design._name);
	}
}
