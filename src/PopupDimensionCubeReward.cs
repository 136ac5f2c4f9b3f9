/*
 * Shows a cube battle result from the rewards stored in global game data. A non-empty list counts
 * as a win and gets reward cards; an empty one shows only the lose label.
 */
using System;
using UnityEngine;

public class PopupDimensionCubeReward : PopupBase
{
	public void InitPopup()
	{
		UIGrid itemGrid = transform.Find("Reward").Find("Grid").GetComponent<UIGrid>();
		
		GameObject obj = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
		ItemCard cardScript = null;
		bool isWin = Global.Instance._GameData._dimensionCubeRewardList.Count > 0;
		foreach(Item reward in Global.Instance._GameData._dimensionCubeRewardList)
		{
			GameObject card = NGUITools.AddChild(itemGrid.gameObject, obj);
			cardScript = card.GetComponent<ItemCard>();
			cardScript.setCard(reward, BaseCard.CardType.Item_Normal, false, null);
		}
		itemGrid.Reposition();
		
		transform.Find("Reward").gameObject.SetActive(isWin);
		transform.Find("WinLabel").gameObject.SetActive(isWin);
		transform.Find("LoseLabel").gameObject.SetActive(!isWin);
		
		// The stored list is emptied after display so the next result starts fresh.
		Global.Instance._GameData._dimensionCubeRewardList.Clear();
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
