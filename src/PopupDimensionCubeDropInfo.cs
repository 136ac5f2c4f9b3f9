/*
 * Lists a cube's possible random rewards as item cards in a scroll view. Each reward becomes a
 * fresh Item built from its design id and count with _isCondition set, because there is no
 * inventory item behind it. Closing asks the cube scene to show its next effect.
 */
using System;
using UnityEngine;

public class PopupDimensionCubeDropInfo : PopupBase
{
	public void InitPopup(DesignCube designCube)
	{
		UIScrollView itemScroll = transform.Find("ScrollView").GetComponent<UIScrollView>();
		UIGrid itemGrid = itemScroll.transform.Find("Grid").GetComponent<UIGrid>();
		
		GameObject obj = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
		ItemCard cardScript = null;
		foreach(DesignCubeRandomReward reward in designCube._randomRewardList)
		{
			Item dummyItem = new Item();
			dummyItem._designId = reward._itemId;
			dummyItem._count = reward._itemCount;
			dummyItem._isCondition = true;
			cardScript = NGUITools.AddChild(itemGrid.gameObject, obj).GetComponent<ItemCard>();
			cardScript.setCard(dummyItem, BaseCard.CardType.Item_Normal, false, null);
		}

		itemGrid.Reposition();
		itemScroll.ResetPosition();
	}
	
	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("Close"))
		{
			DimensionCubeScene.NextShowEffect();
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		}
	}
}
