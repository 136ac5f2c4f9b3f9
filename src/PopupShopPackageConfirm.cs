using UnityEngine;

/// <summary>
/// Asks to confirm buying a package: its name, description and price.
/// </summary>
public class PopupShopPackageConfirm : PopupBase
{
	public void InitPopup(DesignShop data, GameObject buttonObj)
	{
		transform.Find("Name").GetComponent<UILabel>().text = TableManager.String(data._name);
		transform.Find("Desc").GetComponent<UILabel>().text = TableManager.String(data._description);
		transform.Find("Price").GetComponent<UILabel>().text = string.Format("{0:N0}", data._price);
	}
}
