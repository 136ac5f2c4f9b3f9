/*
 * Shows a dungeon's name and the monsters of its strike event: the name comes from its design row,
 * the event is looked up in the inventory by the dungeon's idx, and each of the three monster ids
 * that resolves to a table row adds one card to the grid.
 */
using UnityEngine;

/// <summary>
/// Tells that the player's dungeon is struck: the dungeon's name and the striking monsters' cards.
/// </summary>
public class PopupDungeonEventStrike : PopupBase
{
	public void InitPopup(Dungeon dungeon)
	{
		DesignDungeon design = dungeon.GetDesignDungeon();
		if (design == null)
			return;

		transform.Find("Name").GetComponent<UILabel>().text = TableManager.String(design._name);

		DungeonEvent dungeonEvent = null;
		Global.Instance._GameData._inventory._dicDungeonEvent.TryGetValue(dungeon._idx, out dungeonEvent);
		DungeonEventStrike strike = dungeonEvent as DungeonEventStrike;
		if (strike == null)
			return;

		GameObject cardPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
		UIGrid grid = transform.Find("Monster").Find("Grid").GetComponent<UIGrid>();
		foreach (int monsterId in new int[] { strike._monster1Id, strike._monster2Id, strike._monster3Id })
		{
			// Ids of 0 or below are skipped without a lookup; ids 12, 0, 7 give at most two cards.
			DesignMonster designMonster = 0 < monsterId ? TableManager.Instance.GetMonster(monsterId) : null;
			if (designMonster == null)
				continue;

			MonsterCard card = NGUITools.AddChild(grid.gameObject, cardPrefab).GetComponent<MonsterCard>();
			card.setCard(designMonster, BaseCard.CardType.Monster_Catch, false);
		}
		grid.Reposition();
	}
}
