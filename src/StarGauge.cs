using UnityEngine;

/// <summary>
/// Star rating of a dungeon stat. The stat at a level is its base plus its growth per level; the
/// stars are the table's stars for that value. Stars up to the current level are lit, those that the
/// highest level would add are shown dim, the rest hidden (children "1", "2", ...).
/// </summary>
public class StarGauge : MonoBehaviour
{
	public int _maxStar = 5;

	public void SetGauge(DesignDungeonStat.StatType type, int level, int maxLevel, int baseValue, int growValue)
	{
		int curStar = TableManager.Instance.GetDungeonStatValue(type, baseValue + growValue * level);
		int maxStar = TableManager.Instance.GetDungeonStatValue(type, baseValue + growValue * maxLevel);

		for (int i = 1; i <= _maxStar; i++)
		{
			Transform star = transform.Find(i.ToString());
			if (star == null)
				continue;

			star.gameObject.SetActive(i <= maxStar);
			star.GetComponent<UISprite>().spriteName = i <= curStar ? "star_on" : "star_off";
		}
	}
}
