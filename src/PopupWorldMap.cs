using UnityEngine;

/// <summary>
/// The world map: the worlds the player has opened.
/// </summary>
public class PopupWorldMap : PopupBase
{
	public void InitPopup()
	{
		transform.Find("Count").GetComponent<UILabel>().text = Global.Instance.GetInventory().GetWorldList().Count.ToString();
	}
}
