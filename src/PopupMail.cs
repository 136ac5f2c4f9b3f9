using UnityEngine;

/// <summary>
/// The mail box (storage). A storage entry that lets the player choose (a character or monster box,
/// an enchant item) is received once the choice is made: checkRequestChoose sends it with the
/// chosen value.
/// </summary>
public class PopupMail : PopupBase
{
	public void InitPopup()
	{
		WWWGetStorageCount www = WebConnector.Instance.Add<WWWGetStorageCount>();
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
