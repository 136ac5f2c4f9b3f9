using UnityEngine;

/// <summary>
/// Asks to confirm a character gacha: its name and description.
/// </summary>
public class PopupShopGatchaConfirm : PopupBase
{
	public void InitPopup(DesignCharacterGacha data)
	{
		transform.Find("Name").GetComponent<UILabel>().text = TableManager.String(data._name);
	}
}
