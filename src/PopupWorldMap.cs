using UnityEngine;

/// <summary>
/// The world map: the worlds the player has opened, and the other worlds to go to.
/// </summary>
public class PopupWorldMap : PopupBase
{
	public void InitPopup()
	{
		transform.Find("Count").GetComponent<UILabel>().text = Global.Instance.GetInventory().GetWorldList().Count.ToString();

		// An entry for each other world, which takes the player there (CompOtherWorld).
		foreach (DesignOtherWorld design in TableManager.Instance.getOtherWorldList())
		{
			CompOtherWorld entry = transform.Find("OtherWorld" + (int)design._id).GetComponent<CompOtherWorld>();
			entry._otherworldID = (int)design._id;
			entry.InitOtherWorld();
		}
	}
}
