/*
 * Shows what can drop from exploring one world, grouped into item, dungeon, monster and fortress
 * tabs, plus the world's entry conditions, intimacy and current exploration state. InitPopup fills
 * the header once: world image and type, honor and intimacy conditions, intimacy gauge, remaining
 * turns of a running exploration and star ratings. It then opens the Item tab through ChangeTab,
 * which builds each tab's card grid the first time that tab is shown and only toggles visibility
 * afterwards. The Search button hands the same CompSearchWorld to PopupSearchCharacter and closes
 * this popup.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using State = CharStateUtil.State;

public class PopupSearchDropInfo : PopupBase
{
	/// <summary>
	/// Max is not a tab; it is the count used to size arrays and bound loops, and each tab's name
	/// must match child objects under Tab and List.
	/// </summary>
	public enum Tab
	{
		Item,
		Dungeon,
		Monster,
		Fortress,
		Max
	}

	World _world = null;
	DesignWorld _designWorld = null;
	CompSearchWorld _compSearchWorld = null;
	/// <summary>
	/// One flag per tab, set once that tab's grid has been built so ChangeTab never fills it twice.
	/// </summary>
	bool[] _listCreate = new bool[(int)Tab.Max];
	Tab _curTab = Tab.Item;
	/// <summary>
	/// Counts entry conditions the player still fails; it starts as the number of required
	/// conditions and drops by one for each one met.
	/// </summary>
	int _checkCondition = 0;

	private string _formatConditionCount = string.Empty;
	private string _formatCondition = string.Empty;

	private ItemCardDropToolTip _itemToolTip = null;
	private MonsterCardToolTip _monsterToolTip = null;

	public void InitPopup(CompSearchWorld searchWorld)
	{
		_compSearchWorld = searchWorld;
		_itemToolTip = gameObject.AddComponent<ItemCardDropToolTip>();
		_monsterToolTip = gameObject.AddComponent<MonsterCardToolTip>();
		// Tooltips are placed 5 depth steps above this popup's panel, added to their own starting
		// depth.
		_itemToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth + 5;
		_monsterToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth + 5;

		// Resets the flags so every tab is rebuilt when the popup is initialised.
		for (int i = 0; i < (int)Tab.Max; i++)
		{
			_listCreate[i] = false;
		}

		_world = Global.Instance.GetInventory().GetWorld(_compSearchWorld._worldID);
		_designWorld = _compSearchWorld.GetDesignWorld();

		DesignWorldGroup designWorldGroup = TableManager.Instance.GetWorldGroup(_designWorld._group);

		Transform normalWorld = transform.FindChild("AreaInfo").FindChild("Normal");
		UISprite sprite = null;
		UILabel label = null;
		int intimacyID = 0;
		
		label = transform.FindChild("AreaInfo").FindChild("WorldGroup").GetComponent<UILabel>();
		// The label's prefab text is the format template, so this only works on the first call.
		label.text = string.Format(label.text, TableManager.String(designWorldGroup._name));
		
		// 세계 이미지 설정
		sprite = normalWorld.FindChild("Image").GetComponent<UISprite>();
		sprite.atlas = _designWorld.GetWorldAtlas();
		sprite.spriteName = _designWorld._imgae;
		sprite.MakePixelPerfect();
		sprite.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
		label = normalWorld.FindChild("Name").FindChild("Label").GetComponent<UILabel>();
		label.text = TableManager.String(_designWorld._name);
		DesignWorldType worldType = TableManager.Instance.GetWorldType(_designWorld._type);
		sprite = normalWorld.FindChild("Type").GetComponent<UISprite>();
		sprite.atlas = ResManager.GetAtlas(worldType._folder, worldType._atlas);
		sprite.spriteName = worldType._image;
		label = normalWorld.FindChild("Type").FindChild("Label").GetComponent<UILabel>();
		label.text = TableManager.String(worldType._name);

		Transform detailInfo = normalWorld.FindChild("Info");
		Transform condition = normalWorld.FindChild("Condition");
		Transform intimacy = normalWorld.FindChild("Intimacy");
		Transform desc = normalWorld.FindChild("Desc");

		// 조건 갱신
		_checkCondition = 0;
		
		// 조건 개수
		if (0 < _designWorld._needHonor)
		{
			_checkCondition++;
		}
		if (0 < _designWorld._needIntimacyType)
		{
			_checkCondition++;
		}
		
		// Keeps the number of required conditions before the met ones are subtracted, e.g. honor
		// and intimacy both required with only honor met gives total 2 and _checkCondition 1,
		// shown as 1 of 2.
		int totalCheckCondition = _checkCondition;
		
		// 명예
		DesignHonor honor = null;
		DesignHonor userHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
		string strHonor = string.Empty;
		if (0 < _designWorld._needHonor)
		{
			honor = TableManager.Instance.GetDesignHonor(_designWorld._needHonor);
			
			// Honor is met when the player's honor level index reaches the required index; a
			// failed condition is wrapped in the NGUI red color tag.
			if (userHonor._index < _designWorld._needHonor)
			{
				strHonor = string.Format("[ff0000]{0} {1}[-]", TableManager.String(honor._name), TableManager.String(honor._subName));
			}
			else
			{
				strHonor = string.Format("{0} {1}", TableManager.String(honor._name), TableManager.String(honor._subName));
				_checkCondition--;
			}
		}
		
		int userIntimacy = 0;
		string strIntimacy = string.Empty;
		if (0 < _designWorld._needIntimacyType)
		{
			// The intimacy condition is read from another world, the one named by
			// _needIntimacyType, and compares its intimacy ID with the required value.
			World intimacyWorld = Global.Instance.GetInventory().GetWorld(_designWorld._needIntimacyType);
			if (intimacyWorld != null)
			{
				userIntimacy = intimacyWorld._intimacy;
			}			
	
			DesignWorld targetWorld = TableManager.Instance.GetWorld(_designWorld._needIntimacyType);
			intimacyID = TableManager.Instance.GetIntimacyID(_designWorld._needIntimacyType, userIntimacy);		
	
			if (_designWorld._needIntimacyValue > intimacyID)
			{
				strIntimacy = string.Format("[ff0000]{0}[-]", TableManager.String(targetWorld._name) + " " + TableManager.Instance.GetIntimacyString(_designWorld._needIntimacyValue));
			}
			else
			{
				strIntimacy = string.Format("{0}", TableManager.String(targetWorld._name) + " " + TableManager.Instance.GetIntimacyString(_designWorld._needIntimacyValue));
				_checkCondition--;
			}
		}
		
		// The condition block is shown only when the player has this world and it is in
		// SEARCH_IDLE; otherwise the description is shown and the unmet count is zeroed.
		if (null != _world && _world._state == State.SEARCH_IDLE)
		{
			label = condition.FindChild("ConditionCount").GetComponent<UILabel>();
			if (string.IsNullOrEmpty(_formatConditionCount))
			{
				_formatConditionCount = label.text;
			}				

			// All conditions met shows string 50305 in green, otherwise 50306 in red, each with
			// the met and total counts.
			if (_checkCondition == 0)
			{
				label.text = string.Format("[00C42F]{0}[-]", string.Format(_formatConditionCount, TableManager.String(50305), (totalCheckCondition - _checkCondition), totalCheckCondition));
			}
			else
			{
				label.text = string.Format("[FF0000]{0}[-]", string.Format(_formatConditionCount, TableManager.String(50306), (totalCheckCondition - _checkCondition), totalCheckCondition));
			}
			
			label = condition.FindChild("Honor").GetComponent<UILabel>();
			if (string.IsNullOrEmpty(_formatCondition))
			{
				_formatCondition = label.text;
			}				

			// The label is cleared so the first condition line goes in alone and a second one is
			// appended after a line break.
			label.text = string.Empty;
			if (0 < _designWorld._needHonor)
			{
				if (string.IsNullOrEmpty(label.text))
				{
					label.text = string.Format("{0}", string.Format(_formatCondition, TableManager.String(50302), strHonor));
				}
				else
				{
					label.text = string.Format("{0}\n{1}", label.text, string.Format(_formatCondition, TableManager.String(50302), strHonor));
				}
			}
			
			if (0 < _designWorld._needIntimacyType) 
			{
				if (string.IsNullOrEmpty(label.text))
				{
					label.text = string.Format("{0}", string.Format(_formatCondition, TableManager.String(50307), strIntimacy));
				}
				else
				{
					label.text = string.Format("{0}\n{1}", label.text, string.Format(_formatCondition, TableManager.String(50307), strIntimacy));
				}
			}
			
			condition.gameObject.SetActive(true);
			desc.gameObject.SetActive(false);
		}
		else
		{
			_checkCondition = 0;
			condition.gameObject.SetActive(false);
			desc.gameObject.SetActive(true);
		}

		detailInfo.gameObject.SetActive(true);
		intimacy.gameObject.SetActive(true);
		
	
		// 인연도 갱신	
		userIntimacy = 0;
		if (null != _world)
		{
			userIntimacy = _world._intimacy;
		}
		
		// This section shows the player's intimacy with the displayed world itself, not the
		// required one.
		intimacyID = TableManager.Instance.GetIntimacyID(_compSearchWorld._worldID, userIntimacy);
		label = intimacy.FindChild("Desc").GetComponent<UILabel>();
		label.text = TableManager.Instance.GetIntimacyString(intimacyID);
		label = intimacy.FindChild("Label").GetComponent<UILabel>();
		UISlider guage = intimacy.FindChild("Guage").GetComponent<UISlider>();
		TableManager.Instance.ChangeIntimacyValue(_compSearchWorld._worldID, userIntimacy, label, guage);	
		
		UILabel searchState = desc.GetComponent<UILabel>();
		// A character index above 0 means an exploration is running in this world.
		if (null != _world && 0 < _world._charIdx)
		{
			normalWorld.FindChild("Searching").gameObject.SetActive(true);
			label = normalWorld.FindChild("Searching").FindChild("Label").GetComponent<UILabel>();
			Character ch = Global.Instance.GetInventory().GetCharacterData(_world._charIdx);
			
			// 보낸 캐릭터 이름
			DesignCharacter dc = TableManager.Instance.GetDesignCharacter(ch._designId);
			int absTurn = Global.Instance.GetInventory().GetExploreTurn(_world._worldId, _world._charIdx);
			// Remaining turns are the world's total plus the character's explore turn, minus the
			// shortened turns and the scheduler's elapsed total, e.g. 10 + 5 - 2 - 8 = 5, clamped
			// so it never drops below 0.
			int remainTurn = (int)(_world._totalTurn + absTurn - _world._shortenTurn - Scheduler.Instance._data._totalTurn);
			remainTurn = Mathf.Max(0, remainTurn);
			
		    // At 0 remaining the exploration is shown as finished (51251 and 51053); otherwise the
		    // character name and remaining turns are shown.
		    if (1 > remainTurn)
		    {
				label.text = TableManager.String(51251);
				searchState.text = TableManager.String(51053);
		    }
		    else
		    {
				label.text = string.Format(TableManager.String(51008), TableManager.String(dc._name), remainTurn);
				searchState.text = TableManager.String(51052);
		    }
		}
		else
		{			
			searchState.text = TableManager.String(51051);
			normalWorld.FindChild("Searching").gameObject.SetActive(false);
		}


		if (detailInfo.gameObject.activeInHierarchy == true && _designWorld != null)
		{
			// 이동력 표시
			string strMobilityicon = "★";
			string strMobility = string.Empty;
			// One star per point of the world's rating, e.g. _extent 3 gives three stars; the same
			// pattern follows for _rugged and _dangerous.
			for (int index = 0; index < _designWorld._extent; ++index)
			{
				strMobility = string.Format("{0}{1}", strMobility, strMobilityicon);
			}
		
			label = detailInfo.FindChild("Mobility").GetComponent<UILabel>();
			label.text = string.Format("{0}", strMobility);
		
			// 운 표시
			string strSearchicon = "★";
			string strSearch = string.Empty;
			for (int index = 0; index < _designWorld._rugged; ++index)
			{
				strSearch = string.Format("{0}{1}", strSearch, strSearchicon);
			}
			
			label = detailInfo.FindChild("Search").GetComponent<UILabel>();
			label.text = string.Format("{0}", strSearch);
			
			// 유혹 표시
			string strServivalicon = "★";
			string strServival = string.Empty;
			for (int index = 0; index < _designWorld._dangerous; ++index)
			{
				strServival = string.Format("{0}{1}", strServival, strServivalicon);
			}
			label = detailInfo.FindChild("Servival").GetComponent<UILabel>();
			label.text = string.Format("{0}", strServival);
		}

		// The Fortress tab appears only when the player's honor index reaches the configured
		// MENUOPEN_SUPPRESSOR value; int.Parse throws if that config is not an integer.
		int suppressorOpenIndex = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_SUPPRESSOR"));
		transform.Find("Tab").Find(Tab.Fortress.ToString()).gameObject.SetActive(suppressorOpenIndex <= userHonor._index);

		ChangeTab(Tab.Item);
	}

	/// <summary>
	/// Every tab's On and Off markers and every list object are switched on each call, so exactly
	/// one tab and one list stay visible.
	/// </summary>
	private void ChangeTab(Tab tab)
	{
		_curTab = tab;

		Transform eachTab = transform.FindChild("Tab");
		Transform eachObject = null;
		for (Tab i = Tab.Item; i < Tab.Max; ++i)
		{
			eachObject = eachTab.FindChild(i.ToString());
			eachObject.FindChild("On").gameObject.SetActive(i == _curTab);
			eachObject.FindChild("Off").gameObject.SetActive(i != _curTab);

			eachObject = transform.FindChild("List").FindChild(i.ToString() + "List");
			eachObject.gameObject.SetActive(i == _curTab);
		}

		// Only the first visit to a tab builds its grid.
		if (_listCreate[(int)_curTab] == false)
		{
			Transform curObject = transform.FindChild("List").FindChild(_curTab.ToString() + "List");
			UIScrollView scroll = curObject.FindChild("ScrollView").GetComponent<UIScrollView>();
			UIGrid grid = scroll.transform.FindChild("Grid").GetComponent<UIGrid>();
			GameObject obj = null;
			int intimacy = 0;
			if (null != _world)
			{
				intimacy = _world._intimacy;
			}
			// The explore type and intimacy ID are looked up the same way as in
			// PopupSearchCharacter, so both popups list the same reward entries.
			int exploreIndex = TableManager.Instance.GetWorldRandomExploreTypeByIndex(_designWorld._index, 5);
			int intimacyID = TableManager.Instance.GetIntimacyID(_designWorld._index, intimacy);						

			if (_curTab == Tab.Item)
			{
				obj = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
				List<DesignExplore> itemList = TableManager.Instance.GetExploreItemSameType(exploreIndex, 1);

				foreach (DesignExplore exploreData in itemList)
				{
					if (exploreData._exploreIntimacyID == 0)
						continue;

					GameObject itemObj = NGUITools.AddChild(grid.gameObject, obj);
					ItemCard card = itemObj.GetComponent<ItemCard>();

					Item item = new Item();
					item._designId = exploreData._id;
					item._count = exploreData._count;
					item._isCondition = true;

					card.setCard(item, BaseCard.CardType.Item_SearchDrop, false, _itemToolTip);

					if (intimacyID < exploreData._exploreIntimacyID)
					{
						card.setDropInfo(exploreData._exploreIntimacyID);
					}
				}
			}
			else if (_curTab == Tab.Dungeon)
			{
				obj = ResManager.GetObject("Prefab/Object/", "Prefab_DungeonCard");
				DesignDungeon designDungeon = null;
				List<DesignExplore> dungeonList = TableManager.Instance.GetExploreDungeonSameType(exploreIndex, 1);

				foreach (DesignExplore exploreData in dungeonList)
				{
					// Entries at intimacy LEVEL6 are left out here because the Fortress tab lists
					// exactly those.
					if (exploreData._exploreIntimacyID == 0 || exploreData._exploreIntimacyID == (int) CHECK_INTIMACY_LEVEL.LEVEL6)
					{
						continue;
					}

					designDungeon = TableManager.Instance.GetDungeon(exploreData._id);
					if (designDungeon == null)
					{
						continue;
					}

					GameObject dungeonObj = NGUITools.AddChild(grid.gameObject, obj);

					UISprite sprite = dungeonObj.transform.FindChild("Icon").GetComponent<UISprite>();
					sprite.atlas = ResManager.GetAtlas(designDungeon._folder, designDungeon._atlas);
					sprite.spriteName = designDungeon._image;

					sprite = dungeonObj.transform.FindChild("Grade").GetComponent<UISprite>();
					// Grade 1 dungeons show no grade icon.
					if (designDungeon._dungeonGrade == 1)
					{
						sprite.enabled = false;
					}
					else
					{
						sprite.enabled = true;
						DesignDungeonGrade dungeonGrade = TableManager.Instance.GetDungeonGrade(designDungeon._dungeonGrade);
						sprite.atlas = ResManager.GetAtlas(dungeonGrade._folder, dungeonGrade._atlas);
						sprite.spriteName = dungeonGrade._image;
					}

					UILabel label = dungeonObj.transform.FindChild("Name").GetComponent<UILabel>();
					label.text = TableManager.String(designDungeon._name);

					dungeonObj.transform.FindChild("Select").gameObject.SetActive(false);

					// Dungeons needing more intimacy than the current level show the required
					// level in DropIntimacy.
					if (intimacyID < exploreData._exploreIntimacyID)
					{
						Transform dropInfo = dungeonObj.transform.FindChild("DropIntimacy");
						dropInfo.gameObject.SetActive(true);
						label = dropInfo.FindChild("Label").GetComponent<UILabel>();
						if ((int)CHECK_INTIMACY_LEVEL.LEVEL6 > exploreData._exploreIntimacyID)
						{
							label.text = TableManager.Instance.GetIntimacyString(exploreData._exploreIntimacyID);
						}
						else
						{
							label.text = TableManager.String(51060);
						}
					}
				}
			}
			else if (_curTab == Tab.Monster)
			{
				obj = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
				List<DesignExplore> monsterList = TableManager.Instance.GetExploreMonsterSameType(exploreIndex, 1);
				DesignMonster designMonster = null;
				MonsterCard card = null;
				Monster monster = null;

				foreach (DesignExplore exploreData in monsterList)
				{
					if (exploreData._exploreIntimacyID == 0)
					{
						continue;
					}

					designMonster = TableManager.Instance.GetMonster(exploreData._id);
					if (designMonster == null)
					{
						continue;
					}

					GameObject itemObj = NGUITools.AddChild(grid.gameObject, obj);
					card = itemObj.GetComponent<MonsterCard>();

					monster = new Monster();
					monster._designId = designMonster._index;
					monster._isCondition = true;

					card.setCard(monster, BaseCard.CardType.Monster_SearchDrop, false, _monsterToolTip);

					if (intimacyID < exploreData._exploreIntimacyID)
					{
						card.setChildDropInfo(exploreData._exploreIntimacyID);
					}
				}
			}
			else if (_curTab == Tab.Fortress)
			{
				obj = ResManager.GetObject("Prefab/Object/", "Prefab_FortressCard");
				DesignDungeon designDungeon = null;
				List<DesignExplore> dungeonList = TableManager.Instance.GetExploreDungeonSameType(exploreIndex, 1);

				foreach (DesignExplore exploreData in dungeonList)
				{
					// The Fortress tab lists only LEVEL6 dungeon entries.
					if (exploreData._exploreIntimacyID != (int) CHECK_INTIMACY_LEVEL.LEVEL6)
					{
						continue;
					}

					designDungeon = TableManager.Instance.GetDungeon(exploreData._id);
					if (designDungeon == null)
					{
						continue;
					}

					GameObject itemObj = NGUITools.AddChild(grid.gameObject, obj);

					UISprite sprite = itemObj.transform.FindChild("Icon").GetComponent<UISprite>();
					sprite.atlas = ResManager.GetAtlas(designDungeon._folder, designDungeon._atlas);
					sprite.spriteName = designDungeon._image;

					UILabel label = itemObj.transform.FindChild("Name").GetComponent<UILabel>();
					label.text =  TableManager.String(designDungeon._name);

					itemObj.transform.FindChild("Select").gameObject.SetActive(false);

					// The DropInfo marker is shown when the player has no record of this world or
					// its stability level is 0.
					if (_world != null)
					{
						if(_world._stabilityLevel == 0)
							itemObj.transform.Find("DropInfo").gameObject.SetActive(true);
					}
					else
					{
						itemObj.transform.Find("DropInfo").gameObject.SetActive(true);
					}
				}
			}

			grid.Reposition();

			// Resets the scroll to its start after the grid is laid out, so the new list opens at
			// the top.
			scroll.ResetPosition();

			_listCreate[(int)_curTab] = true;
		}
	}

	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(gameObject);
		}
		else if (btn.gameObject.name.Equals("Back"))
		{
			PopupManager.Instance.Close(gameObject);
		}
		else if (btn.gameObject.name.Equals("Search"))
		{
			// Opens the character picker for the same world before closing this popup.
			PopupSearchCharacter searchCharacter = PopupManager.Instance.Show<PopupSearchCharacter>(PopupManager.PopupType.SearchCharacter, Define.PopupAnimation.Open, true);
			searchCharacter.InitPopup(_compSearchWorld);
			PopupManager.Instance.Close(gameObject);
		}
		else if (btn.gameObject.name.Equals("Off"))
		{
			if (btn.transform.parent.gameObject.name.Equals(Tab.Item.ToString()))
			{
				ChangeTab(Tab.Item);
			}
			else if (btn.transform.parent.gameObject.name.Equals(Tab.Dungeon.ToString()))
			{
				ChangeTab(Tab.Dungeon);
			}
			else if (btn.transform.parent.gameObject.name.Equals(Tab.Monster.ToString()))
			{
				ChangeTab(Tab.Monster);
			}
			else if (btn.transform.parent.gameObject.name.Equals(Tab.Fortress.ToString()))
			{
				ChangeTab(Tab.Fortress);
			}
		}
	}
}
