/*
 * Fills a scroll grid with one row per extension level, from 0 up to the grade's maximum. Each row
 * shows that level's stats and level-up cost. Each row label's existing text is used as a format
 * template, filled with the base value plus growth times the level.
 */
using UnityEngine;

public class PopupBookDungeonLevelUp : PopupBase
{
	public PopupBookDungeonLevelUp()
	{
	}

	public void InitPopup(int dungeonId)
	{
		GameObject prefab = ResManager.GetObject("Prefab/Object/","Prefab_BookDungeonLevelUpSet");
		UIScrollView scrollView = base.transform.FindChild("ScrollView").GetComponent<UIScrollView>();
		UIGrid grid = scrollView.transform.FindChild("Grid").GetComponent<UIGrid>();
		GameObject gridObj = grid.gameObject;

		DesignDungeon designDungeon = TableManager.Instance.GetDungeon(dungeonId);
		DesignDungeonGrade designDungeonGrade = designDungeon.GetDesignDungeonGrade();
		UILabel label = null;

		CheckConsumeDungeonLevelUp consumeCondition = null;

		// The inclusive bound gives _maxExtend + 1 rows, e.g. a maximum of 3 yields levels 0 to 3.
		for(int idx = 0; idx <= designDungeonGrade._maxExtend; ++ idx)
		{
			GameObject set = NGUITools.AddChild(gridObj, prefab);

			Transform dungeonStat = set.transform.FindChild("DungeonStat");
			label = dungeonStat.FindChild("Level").GetComponent<UILabel>();
			label.text = string.Format(label.text, idx, designDungeonGrade._maxExtend);

			label = dungeonStat.FindChild("Size").GetComponent<UILabel>();
			// Size at a level is base plus growth times level, e.g. base 10, growth 2, level 3
			// gives 16.
			label.text = string.Format(label.text, designDungeon._size + designDungeon._growSize * idx);

			label = dungeonStat.FindChild("Style").GetComponent<UILabel>();
			label.text = string.Format(label.text, designDungeon._style + designDungeon._growStyle * idx);

			label = dungeonStat.FindChild("Resource").GetComponent<UILabel>();
			label.text = string.Format(label.text, designDungeon._resource + designDungeon._growResource * idx);

			label = dungeonStat.FindChild("Relic").GetComponent<UILabel>();
			label.text = string.Format(label.text, designDungeon._relic + designDungeon._growRelic * idx);
			
			DesignDungeonExtend designDungeonExtend = designDungeon.GetDesignDungeonExtend(idx);
			// Levels with extend data get the cost checker; levels without it show the Nothing
			// marker instead.
			if(null != designDungeonExtend)
			{
				consumeCondition = set.transform.FindChild("ConsumeCondition").GetComponent<CheckConsumeDungeonLevelUp>();
				consumeCondition.init(designDungeonExtend, this);

				set.transform.FindChild("ConsumeCondition").FindChild("Nothing").gameObject.SetActive(false);
			}
			else
			{
				set.transform.FindChild("ConsumeCondition").FindChild("Nothing").gameObject.SetActive(true);
			}
		}

		grid.Reposition();
		scrollView.ResetPosition();
		
		// Scrolling is enabled only from 7 rows up, that is when the maximum extension is 6 or
		// more.
		if(7 > designDungeonGrade._maxExtend + 1)
		{
			scrollView.enabled = false;
		}
		else
		{
			scrollView.enabled = true;
		}
	}
	
	/// <summary>
	/// Messages the.
	/// </summary>
	/// <param name="btn">Button.</param>	
	public override void Message(UIButton btn)
	{
		// 메시지 처리
		if(btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		}
	}
}
