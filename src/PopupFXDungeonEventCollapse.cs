using UnityEngine;

/// <summary>
/// Effect popup of a dungeon event; it shows how many dungeons the event hit.
/// </summary>
public class PopupFXDungeonEventCollapse : PopupBase
{
	public void InitPopup(int count)
	{
		transform.Find("Count").GetComponent<UILabel>().text = count.ToString();
	}
}
