/*
 * Shows the attacked dungeon's name and, on Battle, turns its attack event into a battle. Battle
 * finds the event by the kept dungeon's index, gathers the attackers' ids, closes this popup and
 * opens the battle popup with the dungeon's world id, or 0 if no world is found.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tells that the player's dungeon is attacked: the dungeon's name, and the battle against the attacking monsters.
/// </summary>
public class PopupDungeonEventAttacked : PopupBase
{
	private Dungeon _dungeon;

	public void InitPopup(Dungeon dungeon)
	{
		_dungeon = dungeon;

		DesignDungeon design = dungeon.GetDesignDungeon();
		if (design == null)
			return;

		transform.Find("Name").GetComponent<UILabel>().text = TableManager.String(design._name);
	}

	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if (btn.gameObject.name.Equals("Battle"))
		{
			DungeonEvent dungeonEvent = null;
			Global.Instance._GameData._inventory._dicDungeonEvent.TryGetValue(_dungeon._idx, out dungeonEvent);
			DungeonEventAttacked attacked = dungeonEvent as DungeonEventAttacked;
			// Only an attacked event starts a battle; a missing or different event leaves the
			// popup open.
			if (attacked == null)
				return;

			List<int> monsterList = new List<int>();
			foreach (int monsterId in new int[] { attacked._monster1Id, attacked._monster2Id, attacked._monster3Id, attacked._monster4Id, attacked._monster5Id })
			{
				// Empty slots are skipped, e.g. ids 12, 7, 0, 0, 0 give a list of two.
				if (0 < monsterId)
					monsterList.Add(monsterId);
			}

			World world = Global.Instance.GetInventory().GetWorldByDungeonIdx(_dungeon._idx);
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
			PopupBattle popup = PopupManager.Instance.Show<PopupBattle>(PopupManager.PopupType.Battle, Define.PopupAnimation.Open, true);
			popup.InitPopup(world == null ? 0 : world._worldId, monsterList, Battle.BattleType.Battle_DungeonEventAttacked, _dungeon._idx);
		}
	}
}
