using UnityEngine;

/// <summary>
/// Level up of the lord of a city: the level now and the next.
/// </summary>
public class PopupLordLVUP : PopupBase
{
	public void InitPopup(int cityId)
	{
		LordData lord = Global.Instance.GetInventory().GetOtherTownParam()._lordData;

		transform.Find("Level").GetComponent<UILabel>().text = string.Format("LV.{0}", lord._level);
		transform.Find("NextLevel").GetComponent<UILabel>().text = string.Format("LV.{0}", lord._level + 1);
	}
}
