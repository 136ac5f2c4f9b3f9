/*
 * Shows the tool tip of a monster card. show sets a short duration and loads the monster tool tip
 * prefab once, then lets the base show it. updateInfo writes the level and name, and the hp,
 * attack and defense with group separators, into the Info labels before the base update runs.
 */
using UnityEngine;

/// <summary>Tool tip of a monster card: name and level, hp, attack and defense.</summary>
public class MonsterCardToolTip : BaseCardToolTip
{
	public override void show()
	{
		_durationTime = 0.1f;

		if (_toolTipPrefab == null)
			_toolTipPrefab = ResManager.GetObject("Prefab/", "Prefab_MonsterToolTip");

		base.show();
	}

	public override void updateInfo()
	{
		if (_cardData == null)
			return;

		Monster monster = _cardData._data as Monster;
		if (monster == null || monster.getDesignData() == null)
			return;

		Transform info = _toolTipObj.transform.Find("Info");
		info.Find("Name").GetComponent<UILabel>().text = string.Format("LV.{0} {1}", monster.getLevel(), monster.getName());
		info.Find("Hp").GetComponent<UILabel>().text = string.Format("{0:N0}", monster.getHp());
		info.Find("Attack").GetComponent<UILabel>().text = string.Format("{0:N0}", monster.getBattleAttack());
		info.Find("Defense").GetComponent<UILabel>().text = string.Format("{0:N0}", monster.getBattleDefense());

		base.updateInfo();
	}
}
