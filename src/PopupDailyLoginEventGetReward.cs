/*
 * Shows one reward item card with a get-item effect on top. When closed, it tells the open daily
 * login event popup which day was rewarded so that popup can update its display, then closes
 * itself.
 */
using UnityEngine;
using LitJson;
public class PopupDailyLoginEventGetReward : PopupBase
{
	/// <summary>
	/// Day 0 makes the event popup stamp its final success reward; any other day marks that day's
	/// entry in its list.
	/// </summary>
	private byte _rewardDay = 0;
	public void InitPopup(byte rewardDay, int rewardType, int rewardValue)
	{
		_rewardDay = rewardDay;

        global::Item item = new global::Item();;
		item._designId = rewardType;
		item._count = rewardValue;
		item._isCondition = true;
		
		UIGrid grid = this.transform.FindChild("RewardList").FindChild("Grid").GetComponent<UIGrid>();
		
		GameObject itemCardPrefab = ResManager.GetObject("Prefab/Object/","Prefab_ItemCard");
		GameObject itemCardFxPrefab = ResManager.GetObject("FxData/","Prefab_Fx_GetItem");
		
		GameObject itemCardObj = NGUITools.AddChild(grid.gameObject, itemCardPrefab);
		ItemCard card = itemCardObj.GetComponent<ItemCard>();
		card.setCard(item, BaseCard.CardType.Item_Normal, false);
		// The effect is added as a child of the card, so it moves with the card when the grid
		// repositions.
		NGUITools.AddChild(itemCardObj, itemCardFxPrefab);

		grid.Reposition();
		
	}
	
	public override void Message(UIButton btn)
	{	
		if(btn.gameObject.name.Equals("Close"))
		{
			// UI DATA REWARD
			PopupDailyLoginEvent popup = PopupManager.Instance.GetPopupScript<PopupDailyLoginEvent>(PopupManager.PopupType.DailyLoginEvent);
			// If the event popup is not open, nothing is marked, but this popup still closes.
			if(popup != null)
			{
				popup.SetLoginEventDataReward(_rewardDay);
			}

			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		}
	}
}
