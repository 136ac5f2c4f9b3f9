/*
 * Announces a dimension tower reward with one of two table messages chosen by isFirst, shows one
 * reward card and plays the Ani_GetMail sequence. No or Close triggers the tower scene's next
 * effect and closes the popup.
 */
using System;
using UnityEngine;

public class PopupDimensionRewardGet : PopupBase
{
	public void InitPopup(bool isFirst)
	{
		if(isFirst) {
			transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.String(64312);
		} else {
			transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.String(64313);
		}

		foreach(Item reward in Global.Instance._GameData._dimensionRewardList)
		{
			GameObject obj = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
			GameObject card = NGUITools.AddChild(transform.FindChild("ItemPosition").gameObject, obj);
			ItemCard cardScript = card.GetComponent<ItemCard>();
			cardScript.setCard(reward, BaseCard.CardType.Item_Normal, false, null);
			// Only the first stored reward is shown; an empty list shows no card.
			break;
		}

		AnimationSequence animation = gameObject.AddComponent<AnimationSequence>();
		animation.PlaySequence("Ani_GetMail", new AnimationSequence.AnimationSequenceDelegate(AnimationEnd));
	}

	void AnimationEnd(GameObject obj)
	{
	}

	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
		{
			DimensionTowerScene.NextShowEffect();
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		}
	}
}
