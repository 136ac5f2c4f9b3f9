using UnityEngine;

/// <summary>
/// Upgrade of a watch house: its level now and the next.
/// </summary>
public class PopupWatchHouseUpgrade : PopupBase
{
	public void InitPopup(long guardPostIdx)
	{
		GuardPost guardPost = Global.Instance.GetInventory().GetGuardPost(guardPostIdx);
		if (guardPost == null)
			return;

		transform.Find("Level").GetComponent<UILabel>().text = string.Format("LV.{0}", guardPost._guardpostLevel);
		transform.Find("NextLevel").GetComponent<UILabel>().text = string.Format("LV.{0}", guardPost._guardpostLevel + 1);
	}
}
