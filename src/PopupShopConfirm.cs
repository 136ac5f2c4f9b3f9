using UnityEngine;

/// <summary>
/// Asks to confirm buying a shop item: its name, description and price. "Yes" buys it.
/// </summary>
public class PopupShopConfirm : PopupBase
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
			Buy(_data);
		}

		ClosePopup();
	}

	/// <summary>
	/// A store product (sell type 0) is paid in the store first and sent with its receipt; the others are paid in the
	/// money item their sell type names (gold, gems), checked here before the server is asked.
	/// </summary>
	public static void Buy(DesignShop data)
	{
		if (0 == data._sellType)
		{
			DesignShopIAP iap = TableManager.Instance.getShopIAP(data._androidProductId);
			if (null == iap)
			{
				return;
			}

			AndroidBilling.GetInstance().Purchase(iap._configName, receipt =>
			{
				// Nothing paid, nothing asked of the server.
				if (string.IsNullOrEmpty(receipt))
				{
					return;
				}

				WWWBuyItem wwwPaid = WebConnector.Instance.Add<WWWBuyItem>();
				wwwPaid._inputParam._shopId = data._id;
				wwwPaid._inputParam._ePlatForm = BuyItemParamInput.ePlatform.aos;
				wwwPaid._inputParam._iap._productId = iap._configName;
				wwwPaid._inputParam._iap._strReceipt = receipt;
				wwwPaid.Req();
			});
			return;
		}

		DesignItem money = TableManager.Instance.GetDesignItem(data._sellType);
		long have = Global.Instance.GetInventory().GetItemCount(data._sellType);
		if (null != money && 99 == money._type && 1 == money._detailType)
		{
			have = Global.Instance._GameData._gold;
		}
		else if (null != money && 99 == money._type && 2 == money._detailType)
		{
			have = Global.Instance._GameData._cash + Global.Instance._GameData._eventCash;
		}

		if (have < data._price)
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53503);
			return;
		}

		WWWBuyItem www = WebConnector.Instance.Add<WWWBuyItem>();
		www._inputParam._shopId = data._id;
		www.Req();
	}
}
