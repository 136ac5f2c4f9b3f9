/*
 * Reads the lord's level from the other-town data, looks up the next level's row and shows each
 * item it needs as a card. Upgrade checks every needed item against the inventory before it sends
 * the upgrade with the city's and the lord's ids. _nextLevel is shared between the two, so
 * InitPopup must run before Message.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Level up of the lord of a city: the level now and the next, and the items the next level needs;
/// Upgrade sends them when they are held.
/// </summary>
public class PopupLordLVUP : PopupBase
{
	private int _cityId;
	/// <summary>
	/// The next level's row, read again by Upgrade so that its check matches the cards shown.
	/// </summary>
	private DesignLordLevel.LordData _nextLevel;

	public void InitPopup(int cityId)
	{
		_cityId = cityId;
		LordData lord = Global.Instance.GetInventory().GetOtherTownParam()._lordData;
		// LordCardToolTip opens this only when the next level has its row.
		_nextLevel = TableManager.Instance.getDesignLordLevel(lord._lordId, lord._level + 1);

		transform.Find("Level").GetComponent<UILabel>().text = string.Format("LV.{0}", lord._level);
		transform.Find("NextLevel").GetComponent<UILabel>().text = string.Format("LV.{0}", lord._level + 1);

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
				// The first needed item held short stops the check with message 53625 and sends
				// nothing; needing 5 of an item while holding 3 stops here.
				if (Global.Instance.GetInventory().GetItemCount(need.Key) < need.Value)
				{
					InstanceMsg.Instance.AddMsg(53625, InstanceMsg.Position.Top, 1.0f);
					return;
				}
			}

			CityInfoData cityInfo = Global.Instance.GetInventory().GetCityInfo(_cityId);
			LordData lord = Global.Instance.GetInventory().GetOtherTownParam()._lordData;

			WWWUpgradeLord www = WebConnector.Instance.Add<WWWUpgradeLord>();
			www._inputParam._worldId = cityInfo._worldId;
			www._inputParam._cityId = cityInfo._cityId;
			www._inputParam._lordId = lord._lordId;
			www._inputParam._lordIdx = cityInfo._lordIdx;
			// The level sent is the current one, not the one to reach.
			www._inputParam._level = lord._level;
			www._reqButton = btn;
			www.Req();
		}
	}
}
