/*
 * Summarises an auto-play session, paused or finished, with the number of runs played and the
 * summed rewards. Yes ends auto-play with the same teardown CancelAuto performs, minus the summary
 * popup. Close only dismisses, leaving the auto-play state and the auto popup as they are.
 */
using System;
using UnityEngine;

public class PopupDimensionTowerAutoEnd : PopupBase
{
	public void InitPopup(bool isPause)
	{
		UILabel text = transform.Find("Label").GetComponent<UILabel>();
		if(isPause)
		{
			text.text = string.Format(TableManager.String(64406), Global.Instance._GameData._autoCurDimensionPlayCount);
		}
		else
		{
			text.text = string.Format(TableManager.String(64405), Global.Instance._GameData._autoCurDimensionPlayCount);
		}
		
		GameObject obj = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
		UIGrid itemGrid = transform.Find("ItemPosition").GetComponent<UIGrid>();
		// Each summed reward is shown as a new Item copy with _isCondition set, not the stored
		// item itself.
		foreach(Item itemData in Global.Instance._GameData._sumDimensionRewardList.Values)
		{
			GameObject card = NGUITools.AddChild(itemGrid.gameObject, obj);
			ItemCard itemCard = card.GetComponent<ItemCard>();
			Item dummyItem = new Item();
			dummyItem._designId = itemData._designId;
			dummyItem._count = itemData._count;
			dummyItem._isCondition = true;
			itemCard.setCard(dummyItem, BaseCard.CardType.Item_Normal, false, null);
		}
		itemGrid.Reposition();

		// Shows the sub-panel matching the mode and hides the other.
		transform.Find("AutoEnd").gameObject.SetActive(!isPause);
		transform.Find("Pause").gameObject.SetActive(isPause);
	}

	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("Yes"))
		{
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);

			Global.Instance._GameData.ResetAutoDimensionPlay();
			
			PopupBattle popupBattle = PopupManager.Instance.GetPopupScript<PopupBattle>(PopupManager.PopupType.Battle);
			if(popupBattle != null) {
				popupBattle._autoPlayCheck.SetActive(false);
			}

			PopupDimensionTowerAuto popup2 = PopupManager.Instance.GetPopupScript<PopupDimensionTowerAuto>(PopupManager.PopupType.DimensionTowerAuto);
			if(popup2 != null) {
				popup2.CancelInvoke();
				PopupManager.Instance.Close(popup2.gameObject, Define.PopupAnimation.None);
			}
		}
	}
}
