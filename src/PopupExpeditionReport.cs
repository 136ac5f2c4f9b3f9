/*
 * Shows the result of a quick expedition, using values the game data holds from the run. It lists
 * up to three rewards, the turns gained, the visited dungeon's card, the owner's name and an honor
 * title based on the honor point. It then clears those shared values, so InitPopup must run only
 * after they are filled, and all reading must happen before the reset at the end.
 */
using UnityEngine;

public class PopupExpeditionReport : PopupBase
{
	public void InitPopup(int addTurn)
	{
		// The warning is shown only when isItemFull(0) reports true.
		if(Global.Instance._GameData.isItemFull(0) == true)
		{
			transform.FindChild("Warning").gameObject.SetActive(true);
		}
		else
		{
			transform.FindChild("Warning").gameObject.SetActive(false);
		}

		Transform info = transform.FindChild("Info");

		// At most three rewards are shown, one per slot "1".."3"; any further rewards are not
		// displayed.
		int rewardCount = Mathf.Min(3, Global.Instance._GameData._rewardList.Count);

		GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
		for(int i = 0; i < rewardCount; ++i)
		{
			ExpeditionReward reward = Global.Instance._GameData._rewardList[i];
			DesignItem designItem = TableManager.Instance.GetDesignItem(reward._itemId);
			// A reward whose item id has no design entry is skipped and its slot stays empty.
			if(null == designItem)
			{
				continue;
			}

			GameObject obj = NGUITools.AddChild(info.FindChild("RewardInfo").FindChild("Reward").FindChild((i + 1).ToString()).gameObject, prefab);
			ItemCard itemCard = obj.GetComponent<ItemCard>();
			Item newItem = new Item();
			newItem._designId = reward._itemId;
			newItem._count = reward._itemCount;
			newItem._isCondition = true;
			
			itemCard.setCard(newItem, BaseCard.CardType.Item_Normal, false);
		}

		info.FindChild("TurnLabel").GetComponent<UILabel>().text = string.Format(TableManager.String(62251), addTurn);
		
		// Dungeon
		
		Transform posCard = info.FindChild("VisitDungeon");

		DesignDungeon dungeon = TableManager.Instance.GetDungeon(Global.Instance._GameData._expeditionQuick_dungeonId);
		// With no matching dungeon design, no card is created, but the name and honor labels below
		// are still filled.
		if(null != dungeon)
		{
			GameObject obj = NGUITools.AddChild(posCard.FindChild("CardPosition").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_DungeonCard"));
			
			UISprite sprite = obj.transform.FindChild("Icon").GetComponent<UISprite>();
			sprite.atlas = ResManager.GetAtlas(dungeon._folder, dungeon._atlas);
			sprite.spriteName = dungeon._image;
			
			sprite = obj.transform.FindChild("Grade").GetComponent<UISprite>();
			// Same badge rule as the quick-setting cards: no grade badge for grade 1 or for a
			// fortress.
			if(dungeon._dungeonGrade == 1 || dungeon._type == DesignDungeon.Type.Fortress)
			{
				sprite.enabled = false;
			}
			else
			{
				sprite.enabled = true;
				
				DesignDungeonGrade grade = TableManager.Instance.GetDungeonGrade(dungeon._dungeonGrade);
				sprite.atlas = ResManager.GetAtlas(grade._folder, grade._atlas);
				sprite.spriteName = grade._image;
			}
			
			
			UILabel label = obj.transform.FindChild("Name").GetComponent<UILabel>();
			label.text = TableManager.String(dungeon._name);
		}

		posCard.FindChild("Name").FindChild("Label").GetComponent<UILabel>().text = string.Format(TableManager.String(60471), Global.Instance._GameData._expeditionQuick_userName);

		DesignHonor hon = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._expeditionQuick_honorPoint);
		posCard.FindChild("Level").FindChild("Label").GetComponent<UILabel>().text = string.Format("{0} {1}", TableManager.String(hon._name), TableManager.String(hon._subName));

		// Resets the shared results so a later report does not reuse them; everything above must
		// read them before this point.
		Global.Instance._GameData._rewardList.Clear();
		Global.Instance._GameData._expeditionQuick_dungeonId = 0;
		Global.Instance._GameData._expeditionQuick_userName = "";
		Global.Instance._GameData._expeditionQuick_honorPoint = 0;
	}
	
	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close") || btn.gameObject.name.Equals("OK"))
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
	}
}
