/*
 * Shows the monsters just caught, which are listed in the game data's pending ID list, then
 * empties that list. If the monster inventory is full, it switches to a second layout that also
 * shows the current count and the maximum. Whichever button is pressed, the popup triggers the
 * next world effect and closes, and Inventory also opens the monster popup.
 */
using UnityEngine;

public class PopupMonsterGet : PopupBase {

	/// <summary>
	/// Each value is used as a message id for the popup's headline text.
	/// </summary>
	public enum eType
	{
		none = 0,
		
		//そのままメッセージID入れてる・・・;


        CatchMonster = 51258,
		OccupyDungeon = 52068,
	}

	private eType _monsterGetType;

	private bool _checkInvenFull = false;



	public void InitPopup()
	{
		_monsterGetType = Global.Instance._GameData._getMonsterType;


		// A full inventory picks the InvenFullRoot layout instead of GetRoot.
		if (Global.Instance._GameData.isMonsterFull(0))
		{
			_checkInvenFull = true;
		}



		Transform _get = null;

		
		if (_checkInvenFull)
		{

			_get = transform.FindChild("GetRoot");
			_get.gameObject.SetActive(false);
			
			_get = transform.FindChild("InvenFullRoot");
			_get.gameObject.SetActive(true);

			UILabel getLabel = _get.FindChild("Label1").GetComponent<UILabel>();
			getLabel.text = string.Format(TableManager.String((int)_monsterGetType));
			
			getLabel = _get.FindChild("Label2").GetComponent<UILabel>();
			getLabel.text = string.Format(TableManager.String(52069),
			                              Global.Instance.GetInventory().GetMonsterCount(),Global.Instance._GameData.getMonsterInventoryMax());
		}
		else
		{
			_get = transform.FindChild("InvenFullRoot");
			_get.gameObject.SetActive(false);
			
			_get = transform.FindChild("GetRoot");
			_get.gameObject.SetActive(true);

			UILabel getLabel = _get.FindChild("Label").GetComponent<UILabel>();
			// The type's message is formatted with the current monster count and the inventory
			// maximum.
			getLabel.text = string.Format(TableManager.String((int)_monsterGetType),
			                              Global.Instance.GetInventory().GetMonsterCount(),
			                              Global.Instance._GameData.getMonsterInventoryMax());
		}


		UIGrid itemGrid = _get.FindChild("Monster").GetComponent<UIGrid>();
		GameObject itemPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
		MonsterCard card = null;
		
		GameObject cardObj = null;

        DesignMonster monsterData = null;
		
		foreach (int id in Global.Instance._GameData._getMonsterIDList)
		{
			monsterData = TableManager.Instance.GetMonster(id);
			cardObj = NGUITools.AddChild(itemGrid.gameObject, itemPrefab);
			card = cardObj.GetComponent<MonsterCard>();
			card.setCard(monsterData, BaseCard.CardType.Monster_Catch, false);
		}
		// The achievement is reported with 1 per popup, however many monsters were caught.
		if (Global.Instance._GameData._getMonsterIDList.Count > 0)
		{
			GameServicesManager.Instance.ReportAchievement(DesignAchievement.eAchievementType.catching, 1);
		}

		itemGrid.Reposition();
		// Clearing the list after display keeps these monsters from appearing in a later popup.
		Global.Instance._GameData._getMonsterIDList.Clear();
	}

	
	
	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close"))
		{
			
		}
		else if (btn.gameObject.name.Equals("OK"))
		{

		}
		else if (btn.gameObject.name.Equals("Inventory"))
		{
			PopupMonster pop = PopupManager.Instance.Show<PopupMonster>(PopupManager.PopupType.Monster,
				Define.PopupAnimation.Open,true);
			pop.InitPopup();
		}


		// Every button, including Close and OK, reaches this point and closes the popup.
		WorldScene.NextShowEffect();
		PopupManager.Instance.Close(gameObject, Define.PopupAnimation.None);
	}

}
