using UnityEngine;

/// <summary>
/// The monster book: how many kinds of monster the player holds. ShowSpine shows the monster
/// animation again once a detail popup over it closes.
/// </summary>
public class PopupBookMonster : PopupBase
{
	public void InitPopup()
	{
		transform.Find("Count").GetComponent<UILabel>().text = Global.Instance.GetInventory().GetMonsterCount().ToString();
	}

	public void ShowSpine()
	{
		transform.Find("SpinePosition").gameObject.SetActive(true);
	}
}
