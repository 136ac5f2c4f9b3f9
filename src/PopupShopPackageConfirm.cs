using UnityEngine;

/// <summary>
/// Asks to confirm buying a package: its name, description and price. "Yes" buys it.
/// </summary>
public class PopupShopPackageConfirm : PopupBase
{
	private DesignShop _data;

	public void InitPopup(DesignShop data, GameObject buttonObj)
	{
		_data = data;

		transform.Find("Name").GetComponent<UILabel>().text = TableManager.String(data._name);
		transform.Find("Desc").GetComponent<UILabel>().text = TableManager.String(data._description);
		transform.Find("Price").GetComponent<UILabel>().text = string.Format("{0:N0}", data._price);
	}

	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Yes"))
		{
			PopupShopConfirm.Buy(_data);
		}

		ClosePopup();
	}
}
