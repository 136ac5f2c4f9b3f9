using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Upgrade of a watch house: its level and explore points now and at the next level, and the items
/// the next level needs; Upgrade sends them when they are held.
/// </summary>
public class PopupWatchHouseUpgrade : PopupBase
{
	private GuardPost _guardPost;
	private DesignGuardPostLevel _nextLevel;

	public void InitPopup(long guardPostIdx)
	{
		_guardPost = Global.Instance.GetInventory().GetGuardPost(guardPostIdx);
		if (_guardPost == null)
			return;

		// PopupWatchHouse opens this only below the highest level, so the next level's row is there.
		_nextLevel = TableManager.Instance.getGuardPost(_guardPost._guardpostId, (short)(_guardPost._guardpostLevel + 1));

		transform.Find("Level").GetComponent<UILabel>().text = string.Format("LV.{0}", _guardPost._guardpostLevel);
		transform.Find("NextLevel").GetComponent<UILabel>().text = string.Format("LV.{0}", _nextLevel._level);
		transform.Find("ExplorePoint").GetComponent<UILabel>().text = string.Format("{0:N0}", _guardPost.GetDesignGuardPostLevel()._explorePoint);
		transform.Find("NextExplorePoint").GetComponent<UILabel>().text = string.Format("{0:N0}", _nextLevel._explorePoint);

		Transform grid = transform.Find("NeedItem/Grid");
		Util.RemoveChild(grid, true);
		foreach (KeyValuePair<int, int> need in _nextLevel._needItemList)
		{
			Item item = new Item();
			item._designId = need.Key;
			item._count = need.Value;
			item._isCondition = true;
			GameObject card = NGUITools.AddChild(grid.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard"));
			card.GetComponent<ItemCard>().setCard(item, BaseCard.CardType.Item_Normal, false, null);
		}
		grid.GetComponent<UIGrid>().Reposition();
	}

	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if (btn.gameObject.name.Equals("Upgrade"))
		{
			foreach (KeyValuePair<int, int> need in _nextLevel._needItemList)
			{
				if (Global.Instance.GetInventory().GetItemCount(need.Key) < need.Value)
				{
					InstanceMsg.Instance.AddMsg(53625, InstanceMsg.Position.Top, 1.0f);
					return;
				}
			}

			WWWUpgradeGuardpost www = WebConnector.Instance.Add<WWWUpgradeGuardpost>();
			www._inputParam._guardpostIdx = _guardPost._idx;
			www._inputParam._guardpostId = _guardPost._guardpostId;
			www._inputParam._guardpostLevel = _guardPost._guardpostLevel;
			www._reqButton = btn;
			www.Req();
		}
	}
}
