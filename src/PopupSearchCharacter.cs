/*
 * Shows the characters that can be sent to explore one world and starts the exploration request
 * for the chosen one. InitPopup builds the character list and an empty detail card, and the list
 * calls back into SelectCharacter whenever a card is picked or cleared. SelectCharacter fills the
 * detail panel and rebuilds the reward grid from the world's explore tables. Message checks, in
 * order, that a character is selected, the item bag is not full, the explore slot limit is not
 * reached and the character's mobility meets the world's requirement. Only then does it send a
 * WWWExploreWorld request and close the popup.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class PopupSearchCharacter : PopupBase
{
	CharacterList _listScript = null;
	Transform _selectCharacterInfo = null;
	CharacterCard _selectCharacter = null;
	CompSearchWorld _selectWorld = null;

	/// <summary>
	/// Format templates taken from the rate labels' initial text on first use, because the labels
	/// are then overwritten with formatted values or cleared.
	/// </summary>
	private string _monsterRateFormat = string.Empty;
	private string _dungeonRateFormat = string.Empty;
	
	/// <summary>
	/// Must run before any selection, since SelectCharacter reads _selectWorld and
	/// _selectCharacterInfo set here.
	/// </summary>
	public void InitPopup(CompSearchWorld world)
	{
		_selectWorld = world;

		GameObject listObject = ResManager.GetObject("Prefab/Object/", "Prefab_ObjectList");
		
		GameObject cardObj = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
		GameObject orderObj = NGUITools.AddChild(transform.Find("PositionCharacterList").gameObject, listObject);
		orderObj.name = "CharacterList";
		_listScript = orderObj.AddComponent<CharacterList>();

		// Search turns are loaded for this world before init so the list is built with them.
		_listScript.UpdateSearchTurn(_selectWorld._worldID);
		_listScript.init(BaseCard.CardType.Character_Search_SelectItem, 5, 1, new ObjectList.selectDelegate(SelectCharacter), true, 0, 0, 0, 0);

		UIPanel panel = gameObject.GetComponent<UIPanel>();
		// Adds the popup's depth to the list panel's own depth so the scroll list draws above the
		// popup, e.g. popup depth 10 and list depth 2 give 12.
		_listScript.getScrollView().panel.depth = panel.depth + _listScript.getScrollView().panel.depth;

		// FirstCardSelect is called by name 0.21 seconds later, after this method returns;
		// renaming it would stop the call.
		_listScript.Invoke("FirstCardSelect", 0.21f);
		
		// 캐릭터 정보
		Transform searchInfo = transform.FindChild("SearchInfo");
		_selectCharacterInfo = searchInfo.FindChild("CharacterInfo");
		GameObject cardInfoObj = NGUITools.AddChild(_selectCharacterInfo.FindChild("Card").gameObject, cardObj);
		_selectCharacter = cardInfoObj.GetComponent<CharacterCard>();
		// The detail panel stays hidden until a character is selected.
		searchInfo.gameObject.SetActive(false);
		
		// With no characters to show, the Searching button is hidden and the NoCharacter notice
		// shown instead.
		if (_listScript.GetViewListCount() == 0)
		{
			transform.FindChild("Searching").gameObject.SetActive(false);
			transform.FindChild("NoCharacter").gameObject.SetActive(true);
		}
	}

    public void SelectCharacter(UIButton btn, BaseObject data)
    {
        Transform searchInfo = transform.FindChild("SearchInfo");
        UILabel labelSearchTurn = searchInfo.FindChild("SearchTurn").GetComponent<UILabel>();
        UILabel labelSearchItem = searchInfo.FindChild("SearchItem").GetComponent<UILabel>();
		UILabel labelMonsterRate = searchInfo.FindChild("SearchChance").GetComponent<UILabel>();
		UILabel labelDungeonRate = searchInfo.FindChild("SearchDangerous").GetComponent<UILabel>();

		UIGrid grid = transform.Find("SearchInfo").Find("Resource").Find("RewardItem").FindChild("ItemSet").GetComponent<UIGrid>();

		// A null selection clears the panel, but each rate label's text is saved as its template
		// first if none is stored yet, so the template survives the clearing.
		if (data == null)
		{
			// 이전 데이터 정리
			searchInfo.gameObject.SetActive(false);
			labelSearchTurn.text = string.Empty;
			labelSearchItem.text = string.Empty;
			if (string.IsNullOrEmpty(_monsterRateFormat))
			{
				_monsterRateFormat = labelMonsterRate.text;
			}				

			labelMonsterRate.text = string.Empty;
			if (string.IsNullOrEmpty(_dungeonRateFormat))
			{
				_dungeonRateFormat = labelDungeonRate.text;
			}
				
			labelDungeonRate.text = string.Empty;
			Util.RemoveChild(grid.transform, true);
			return;
		}
		
		
		// 캐릭터 카드 설정
		_selectCharacter.setCard(data, BaseCard.CardType.Character_Search_Information);
		
		searchInfo.gameObject.SetActive(true);
		
		Character ch = (Character)data;
		UILabel charInfoLabel = _selectCharacterInfo.FindChild("Name").GetComponent<UILabel>();
		charInfoLabel.text = string.Format("LV.{0} {1}", ch.getLevel(), ch.getName());
		
		charInfoLabel = _selectCharacterInfo.FindChild("Mobility").GetComponent<UILabel>();
		charInfoLabel.text = string.Format("{0}", ch.getMobility());
		charInfoLabel = _selectCharacterInfo.FindChild("Search").GetComponent<UILabel>();
		charInfoLabel.text = string.Format("{0}", ch.getLucky());
		charInfoLabel = _selectCharacterInfo.FindChild("Survival").GetComponent<UILabel>();
		charInfoLabel.text = string.Format("{0}", ch.getSearch());
		charInfoLabel = _selectCharacterInfo.FindChild("Explore").GetComponent<UILabel>();
		charInfoLabel.text = string.Format("{0}",ch.getAvgStatB());
		charInfoLabel = _selectCharacterInfo.FindChild("Job").GetComponent<UILabel>();
		DesignCharacterJob job = TableManager.Instance.GetDesignCharacterJob(ch.getDesignData()._job);	
		charInfoLabel.text = string.Format("{0}", TableManager.String(job._name));
	
		// Turn, success count and rates are looked up per world and per character index.
		int turn = Global.Instance.GetInventory().GetExploreTurn(_selectWorld._worldID, data._idx);
		labelSearchTurn.text = turn.ToString();

		int successCount = Global.Instance.GetInventory().GetExploreSuccessCount(_selectWorld._worldID, data._idx);
		labelSearchItem.text = string.Format(TableManager.String(51268), successCount);
			
		int monsterRate = Global.Instance.GetInventory().GetExploreMonsterRate(_selectWorld._worldID, data._idx);
		if (string.IsNullOrEmpty(_monsterRateFormat))
		{
			_monsterRateFormat = labelMonsterRate.text;
		}			
		
		// The stored rate is divided by 100 before formatting, e.g. 1250 is shown through the
		// template as 12.5.
		labelMonsterRate.text = string.Format(_monsterRateFormat, (monsterRate / 100.0f));
		
		int dungeonRate = Global.Instance.GetInventory().GetExploreDungeonRate(_selectWorld._worldID, data._idx);
		if (string.IsNullOrEmpty(_dungeonRateFormat))
		{
			_dungeonRateFormat = labelDungeonRate.text;
		}
			
		labelDungeonRate.text = string.Format(_dungeonRateFormat, (dungeonRate / 100.0f)) ;
		

		DesignWorld world = _selectWorld.GetDesignWorld();
		
		charInfoLabel = _selectCharacterInfo.parent.FindChild("SearchCount").GetComponent<UILabel>();
		// Picks string 51264 when mobility is below the world's need and 51265 otherwise; both get
		// the current mobility and the required value.
		if (ch.getMobility() < world._needMobilityStat)
		{
			charInfoLabel.text = string.Format(TableManager.String(51264), ch.getMobility(), world._needMobilityStat);
		}
		else
		{
			charInfoLabel.text = string.Format(TableManager.String(51265), ch.getMobility(), world._needMobilityStat);
		}


		World worldInfo = Global.Instance.GetInventory().GetWorld(world._index);
		// Stays 0 when the player has no World record for this world.
		int intimacy = 0;
		if (worldInfo != null)
		{
			intimacy = worldInfo._intimacy;
		}
		
		int worldRandomExploreType = TableManager.Instance.GetWorldRandomExploreTypeByIndex(world._index, 5); // 탐험지 타입을 무작위로 지정
		int intimacyID = TableManager.Instance.GetIntimacyID(world._index, intimacy);		
		List<DesignExplore> itemList = TableManager.Instance.GetExploreItemSameType(worldRandomExploreType, 1);

        Util.RemoveChild(grid.transform, false); // 선택된 캐릭터 정보 보여주면서 Reward 리스트 Clear

        GameObject itemCardObj = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
        foreach (DesignExplore exploreData in itemList)
        {
            // Entries with intimacy ID 0 are never listed as rewards.
            if (exploreData._exploreIntimacyID == 0)
                continue;

            GameObject rewardObj = NGUITools.AddChild(grid.gameObject, itemCardObj);
            ItemCard card = rewardObj.GetComponent<ItemCard>();

            Item item = new Item();
            item._designId = exploreData._id;
            item._count = exploreData._count;
            item._isCondition = true;

            card.setCard(item, BaseCard.CardType.Item_ExploreReward);

			// Rewards needing a higher intimacy level than the current one get that level marked
			// on the card.
			if (intimacyID < exploreData._exploreIntimacyID)
			{
	            card.setIntimacy(exploreData._exploreIntimacyID);
			}
        }

        grid.Reposition();
    }

	
	public ObjectList getCharacterList()
	{
		return _listScript;
	}
	
	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Searching"))
		{
			// 탐사하려는 캐릭터 정보를 받아옴
			if (_selectCharacter._data == null)
			{
				InstanceMsg.Instance.AddMsg("Not Select Character", InstanceMsg.Position.Center, 1f);
				return;
			}

            // 아이템이 Full일 경우
            if (Global.Instance._GameData.isItemFull(0))
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(53535), InstanceMsg.Position.Top, 1f);
                return;
            }
			
			int searchWorldCount = Global.Instance.GetInventory().GetSearchWorldCount();
			int maxSearchWorldCount = Global.Instance.GetInventory().GetMaxSearchWorldCount();
			if (searchWorldCount >= maxSearchWorldCount)
			{
				InstanceMsg.Instance.AddMsg(TableManager.String(53541), InstanceMsg.Position.Top, 1f);
				return;
			}
			
			World w = Global.Instance.GetInventory().GetWorld(_selectWorld._worldID);
			DesignWorld worldTable = _selectWorld.GetDesignWorld();
			
			Character ch = _selectCharacter._data as Character;

			// 별자리 조건이 불가하다면 메시지 출력하고 넘어감
			if (ch.getMobility() < worldTable._needMobilityStat)
			{
				InstanceMsg.Instance.AddMsg(TableManager.String(53542), InstanceMsg.Position.Top, 1f);
				return;
			}
			
			// When the static _prevExplore flag is set, only message 53586 is shown and no request
			// is sent, yet the popup still closes below.
			if (WWWExploreWorld._prevExplore == true)
			{
				InstanceMsg.Instance.AddMsg(53586, InstanceMsg.Position.Top, 1f);
			}
			else
			{
				WWWExploreWorld request = WebConnector.Instance.Add<WWWExploreWorld>();

				// Sends 0 as the world index when the player has no World record for this world
				// yet.
				request._inputParam._worldIdx = (w == null) ? 0 : w._idx;
				request._inputParam._worldId = worldTable._index;
				request._inputParam._charIdx = ch._idx;
				request._inputParam._charId = ch._designId;

				request.Req();
			}

			PopupManager.Instance.Close(gameObject);			
		}
		else if (btn.gameObject.name.Equals("Close") || btn.gameObject.name.Equals("Exit"))
		{
			PopupManager.Instance.Close(gameObject);
		}		
	}
}
