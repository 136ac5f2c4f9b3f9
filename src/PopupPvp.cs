using UnityEngine;

/// <summary>
/// The PVP screen: the player's rank point.
/// </summary>
public class PopupPvp : PopupBase
{
	public void InitPopup()
	{
		transform.Find("RankPoint").GetComponent<UILabel>().text = string.Format("{0:N0}", Global.Instance._GameData._curPvpInfo._rankPoint);
	}
}
