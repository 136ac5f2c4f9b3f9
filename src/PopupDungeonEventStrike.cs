using UnityEngine;

/// <summary>
/// Tells that the player's dungeon is struck: the dungeon's name.
/// </summary>
public class PopupDungeonEventStrike : PopupBase
{
	public void InitPopup(Dungeon dungeon)
	{
		DesignDungeon design = dungeon.GetDesignDungeon();
		if (design == null)
			return;

		transform.Find("Name").GetComponent<UILabel>().text = TableManager.String(design._name);
	}
}
