using UnityEngine;

/// <summary>
/// The general store met while searching: "Leave" tells the server the store is left, and the reply
/// (recvLeave) closes the popup.
/// </summary>
public class PopupGeneralStore : PopupBase
{
	public void InitPopup()
	{
		GeneralStore store = Global.Instance.GetInventory()._generalStore;
		transform.Find("EndTime").GetComponent<UILabel>().text = store._endTime.ToString("HH:mm");
	}

	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Leave"))
		{
			WWWGetGeneralStore www = WebConnector.Instance.Add<WWWGetGeneralStore>();
			www._reqButton = btn;
			www.Req(GetGeneralStoreParamInput.eType.Leave);
			return;
		}

		base.Message(btn);
	}

	public void recvLeave()
	{
		ClosePopup();
	}
}
