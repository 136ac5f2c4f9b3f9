using UnityEngine;

/// <summary>
/// The mail box (storage): a row for each entry held, which a press receives. A rename ticket is received with
/// the new name that PopupNameInput asks for. A storage entry that lets the player choose (a character or
/// monster box, an enchant item) is received once the choice is made: checkRequestChoose sends it with the
/// chosen value.
/// </summary>
public class PopupMail : PopupBase
{
	public void InitPopup()
	{
		WWWGetStorageCount www = WebConnector.Instance.Add<WWWGetStorageCount>();
		www.Req();

		// Each row is named after its entry's idx.
		GameObject list = transform.Find("List").gameObject;
		foreach (Storage storage in Global.Instance.GetInventory().GetStorageList())
		{
			DesignItem design = TableManager.Instance.GetDesignItem(storage._itemId);
			GameObject row = NGUITools.AddChild(list);
			row.name = storage._idx.ToString();
			row.AddComponent<UILabel>().text = design == null ? string.Empty : TableManager.String(design._name);
			row.AddComponent<UIButton>();
		}
		SceneDirector.BuildButtonMessage(list, this, "OnRecv");
	}

	private void OnRecv(UIButton btn)
	{
		long idx = long.Parse(btn.gameObject.name);
		Storage storage = Global.Instance.GetInventory().GetStorageList().Find(s => s._idx == idx);
		if (storage == null)
			return;

		DesignItem design = TableManager.Instance.GetDesignItem(storage._itemId);
		if (design != null && design._useFunctionType == DesignItem.functionType.changeName)
		{
			PopupNameInput popup = PopupManager.Instance.Show<PopupNameInput>(PopupManager.PopupType.NameInput);
			popup._storage = storage;
			popup.InitPopup();
			return;
		}

		WWWRecvStorage www = WebConnector.Instance.Add<WWWRecvStorage>();
		www._inputParam._listData.Add(storage);
		www._reqButton = btn;
		www.Req();
	}

	public void checkRequestChoose(Storage storage, long chooseValue, UIButton btn)
	{
		if (storage == null || chooseValue < 1)
			return;

		WWWRecvStorage www = WebConnector.Instance.Add<WWWRecvStorage>();
		www._inputParam._listData.Add(storage);
		www._inputParam._chooseValue = chooseValue;
		www._reqButton = btn;
		www.Req();
	}
}
