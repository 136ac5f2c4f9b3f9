/*
 * Shows the reward just received for either a mission group or a single mission. InitPopup places
 * an item card, fills it from the group or mission table row when the reward id is positive and
 * its item exists, and sets the label to fixed text for groups or to the mission's description. It
 * then adds an AnimationSequence component and plays Ani_GetMail; the end callback does nothing.
 * Message closes the popup on Close.
 */
using System;
using UnityEngine;

public class PopupMissionRewardGet : PopupBase
{
	public void InitPopup(int missionID, bool isGroup)
	{
		Transform itemPosition = transform.FindChild("ItemPosition");
		GameObject obj = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
		// The card is created in every case, even when no reward is set into it below.
		GameObject itemCard = NGUITools.AddChild(itemPosition.gameObject, obj);
		ItemCard scriptItemCard = itemCard.GetComponent<ItemCard>();

		UILabel label = transform.FindChild("Label").GetComponent<UILabel>();

		if (isGroup)
		{
			// 그룹 보상
			DesignMissionGroup group = TableManager.Instance.GetMissionGroup(missionID);
			// A group missing from the table makes the group read throw here.
			if (group._rewardID > 0)
			{
                DesignItem designItem = TableManager.Instance.GetDesignItem(group._rewardID);
                if (designItem != null)
                {
                    Item item = new Item();
                    item._designId = group._rewardID;
                    item._count = group._rewardValue;
                    item._isCondition = true;
                    scriptItemCard.setCard(item, BaseCard.CardType.Item_Normal);
                }
			}

			label.text = TableManager.String(100011);
		}
		else
		{
			// 미션 보상
			DesignMission mission = TableManager.Instance.GetMission(missionID);
			if (mission._rewardID > 0)
			{
                DesignItem designItem = TableManager.Instance.GetDesignItem(mission._rewardID);
                if (designItem != null)
                {
                    Item item = new Item();
                    item._designId = mission._rewardID;
                    item._count = mission._rewardValue;
                    item._isCondition = true;
                    scriptItemCard.setCard(item, BaseCard.CardType.Item_Normal);
                }
			}

			// Single missions show their own description instead of the fixed group text.
			label.text = mission.GetDesc();
		}

		//우편 받는 애니메이션 추가
		AnimationSequence scriptAni = gameObject.AddComponent<AnimationSequence>();
		scriptAni.PlaySequence("Ani_GetMail", AnimationEnd);
	}

	/// <summary>
	/// Empty completion callback; nothing happens when the animation ends.
	/// </summary>
	void AnimationEnd(GameObject obj)
	{
	}

	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
	}
}
