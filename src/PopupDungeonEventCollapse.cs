using UnityEngine;

/// <summary>
/// Tells that the player's dungeon is collapsing: the dungeon's name and the cost of its repair.
/// </summary>
public class PopupDungeonEventCollapse : PopupBase
{
	public void InitPopup(Dungeon dungeon)
	{
		DesignDungeon design = dungeon.GetDesignDungeon();
		if (design == null)
			return;

		transform.Find("Name").GetComponent<UILabel>().text = TableManager.String(design._name);

		DungeonEvent dungeonEvent = null;
		Global.Instance._GameData._inventory._dicDungeonEvent.TryGetValue(dungeon._idx, out dungeonEvent);
		DungeonEventCollapse collapse = dungeonEvent as DungeonEventCollapse;
		if (collapse != null)
			transform.Find("Cost").GetComponent<UILabel>().text = string.Format("{0:N0}", collapse._repaireCost);
	}
}
