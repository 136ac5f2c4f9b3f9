/*
 * Shows one world's camp: its icon, level, time left, explore progress and capacity, stationed
 * character and possible explore rewards, plus a demolish action. InitPopup adds the tooltip and a
 * camp child named "Camp", then calls UpdatePopup, which looks that child up by name, so InitPopup
 * must come first. UpdatePopup reloads world and camp data from the inventory and redraws
 * everything through UpdateRemainExplore and UpdateItemList. Tapping the character card opens
 * PopupCampCharacter for this camp, and demolish goes through a two-button confirm box to
 * OnNotDemolish.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupCampInfo : PopupBase
{
	/// <summary>
	/// World id passed in; every UpdatePopup re-reads the world and camp from the inventory using
	/// it.
	/// </summary>
	int _worldId;
	World _world;
	DesignWorld _designWorld;
	DesignWorldCamp _designWorldCamp;
	/// <summary>
	/// Level row for the camp's id and current level; supplies explore time, item count and
	/// inventory capacity.
	/// </summary>
	DesignWorldCampLevel.Level _designWorldCampLevel;
	ItemCardDropToolTip _itemToolTip = null;
	CharacterCard _characterCard;
	WorldCamp _worldCamp;

	public void InitPopup (int worldID)
	{
		_worldId = worldID;

		_itemToolTip = base.gameObject.AddComponent<ItemCardDropToolTip>();
		// Raises the tooltip's panel depth by the popup depth plus 5, so it draws above this
		// popup.
		_itemToolTip._panelDepth += base.gameObject.GetComponent <UIPanel>().depth + 5;

		Transform campPosition = base.transform.FindChild("CampIconPosition");
		GameObject itemObject = ResManager.GetObject("Prefab/Object/", "Prefab_CampItem");
		GameObject campObj = NGUITools.AddChild(campPosition.gameObject, itemObject);
		campObj.name = "Camp";

		UpdatePopup();
	}

	public void UpdatePopup()
	{
		// Either lookup failing returns early, leaving the previous display unchanged.
		_world = Global.Instance.GetInventory().GetWorld(_worldId);
		if( _world == null )
			return;

		_worldCamp = Global.Instance.GetInventory().GetWorldCamp( _worldId );
		if( _worldCamp == null )
			return;

		_designWorld = TableManager.Instance.GetWorld( _world._worldId );
		_designWorldCamp = TableManager.Instance.GetDesignWorldCamp( _worldCamp._campId );
		_designWorldCampLevel = TableManager.Instance.GetDesignWorldCampLevel(_worldCamp._campId, _worldCamp._level);

		Transform campPosition = base.transform.FindChild("CampIconPosition");
		Transform campIcon = campPosition.Find("Camp").Find("CampIcon");
		
		UISprite icon = campIcon.GetComponentInChildren<UISprite>();
		icon.atlas = ResManager.GetAtlas(_designWorldCamp._folder, _designWorldCamp._atlas);
		icon.spriteName = _designWorldCamp._image;
		
		UILabel nameLabel = campIcon.transform.FindChild("Name").GetComponent<UILabel>();
		nameLabel.text = TableManager.String(_designWorldCamp._name);
		UILabel levelLabel = campIcon.transform.FindChild("Lv").GetComponent<UILabel>();
		levelLabel.text = "" + _worldCamp._level;

		// 남은 시간
		System.DateTime now = System.DateTime.UtcNow.AddHours(9.0);
		// Remaining time is the camp end time minus current UTC shifted by nine hours, so it lines
		// up only if _endTime is kept on that same clock.
		UILabel endTime = base.transform.FindChild("TimeLimit").GetComponent<UILabel>();
		System.TimeSpan remainTime = _worldCamp._endTime - now; 
		endTime.text = Util.getStrCampRemainTime(remainTime);
		
		// 탐색 정보
		Transform infoLabels = base.transform.FindChild("InfoLabels");
		UpdateRemainExplore();
		
		UILabel itemCount = infoLabels.FindChild("Count").GetComponent<UILabel>();
		itemCount.text = string.Format( TableManager.String(51653), _designWorldCampLevel._exploreItemCount );
		UILabel maxCount = infoLabels.FindChild("MaxCount").GetComponent<UILabel>();
		maxCount.text = string.Format( TableManager.String(51654), _designWorldCampLevel._inventory );
		
		//이 캠프에 소환된 캐릭터
		GameObject characterObject = null;
		GameObject characterCard = null;
		
		// The character card is built once and reused, so repeated UpdatePopup calls only re-set
		// its data.
		if( null == _characterCard)
		{
			characterObject = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
			characterCard = NGUITools.AddChild(base.transform.FindChild("CharacterCard").gameObject, characterObject);
			_characterCard = characterCard.GetComponent<CharacterCard>();
			SceneDirector.BuildButtonMessage(characterCard, this, "SelectCharacterCard");
		}
		
		Character characterInfo = Global.Instance.GetInventory().GetCharacterData( _worldCamp._characterIdx );
		_characterCard.setCard(characterInfo, BaseCard.CardType.Character_Camp_Selected, false, null);

		UpdateItemList();
	}

	void UpdateRemainExplore()
	{
		Transform infoLabels = base.transform.FindChild("InfoLabels");
		UILabel itemTime = infoLabels.FindChild("Time").GetComponent<UILabel>();

		if( _worldCamp._characterIdx > 0 )
		{
			int exploreTime = _designWorldCampLevel._exploreTime;
			// Remaining turns = world start turn + explore time - scheduler turn, clamped at 0;
			// e.g. 100 + 10 - 105 = 5, while a scheduler turn of 115 gives -5, shown as 0.
			int remainExploreTime = (int)( _world._totalTurn + exploreTime - Scheduler.Instance._data._totalTurn );
			remainExploreTime = Mathf.Max(0, remainExploreTime);
			itemTime.text = string.Format( TableManager.String(51652), 
			                                remainExploreTime, exploreTime);
			itemTime.gameObject.SetActive(true);
		}
		else
		{
			itemTime.gameObject.SetActive(false);
		}
	}

	void SelectCharacterCard( UIButton btn )
	{
		PopupCampCharacter popup = PopupManager.Instance.Show<PopupCampCharacter>(PopupManager.PopupType.CampCharacter, Define.PopupAnimation.Open, true);
		popup.InitPopup(_worldCamp);
	}

	void UpdateItemList()
	{
		Transform slotSet = base.transform.FindChild("SearchItem").FindChild("ItemSet");
		ItemCard itemCard = null;
		
		// 해당 월드의 타입을 가져옴               
		int exploreType = TableManager.Instance.GetWorldRandomExploreTypeByIndex(_designWorld._index, 5);
		
		//넘어온 타입으로 탐험 아이템을 가져옴, type => 1
		List<DesignExplore> designExployeList = TableManager.Instance.GetExploreItemSameType(exploreType, 1);
		
		// Existing reward cards are cleared before rebuilding, and the grid is repositioned after
		// all cards are added.
		Util.RemoveChild(slotSet, true);
		
		GameObject itemObject = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
		
		foreach(DesignExplore data in designExployeList)
		{
			// Entries with a zero _exploreIntimacyID get no card.
			if(0 == data._exploreIntimacyID)
				continue;
			
			itemCard = NGUITools.AddChild(slotSet.gameObject,itemObject).GetComponent<ItemCard>();
			ItemCard itemData = itemCard.GetComponent<ItemCard>();
			
			Item item = new Item();
			item._designId = data._id;
			item._count = data._count;
			item._isCondition = true;
			itemData.setCard(item, BaseCard.CardType.Item_SearchDrop, false, _itemToolTip);
		}

		GameObject gridObj = slotSet.gameObject;
		UIGrid itemGrid = gridObj.GetComponent<UIGrid>();
		
		itemGrid.Reposition();
	}

	public override void Message (UIButton btn)
	{
		if (btn.transform.name.Equals( "Demolish" ))
		{
			// The prompt text differs when items are held; both prompts route the answer to
			// OnNotDemolish.
			if( _worldCamp._itemCount > 0 )
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 53632, new MsgBox.PopupMessage(OnNotDemolish), null);
			else
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 53631, new MsgBox.PopupMessage(OnNotDemolish), null);
		}
		else if (btn.transform.name.Equals( "Close" ))
		{
			PopupManager.Instance.Close( base.gameObject, Define.PopupAnimation.Close);
		}
		else if (btn.transform.name.Equals( "OK" ))
		{
			PopupManager.Instance.Close( base.gameObject, Define.PopupAnimation.Close);
		}
	}
	
	/// <summary>
	/// Sends the demolish request only on Yes, marking it as a report when items are held and as
	/// not caused by expiry; the box is closed on any answer.
	/// </summary>
	public void OnNotDemolish(GameObject popupObj, UIButton btn)
	{
		if (btn.gameObject.name.Equals("Yes"))
		{
			WWWDemolishWorldCamp www = WebConnector.Instance.Add<WWWDemolishWorldCamp>();
			www._inputParam._campId = _worldCamp._campId;
			www._inputParam._campIdx = _worldCamp._campIdx;
			www._inputParam._worldId = _worldCamp._worldId;
			www._inputParam._isReport = _worldCamp._itemCount > 0;
			www._inputParam._worldIdx = _world._idx;
			www._inputParam._isEndTime = false;
			www.Req();
		}
		
		MsgBox.Instance.Close(popupObj);
	}

}
