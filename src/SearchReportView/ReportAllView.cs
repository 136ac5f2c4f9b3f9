/*
 * Fills the all-reports tab of a search report popup with three NGUI grids: dungeon and essence
 * cards, monster cards, and reward item cards. Refresh clears every grid and zeroes the two
 * counters. It then feeds each search report, ordered by world id, and then each camp report into
 * an AddReportResultItem overload, which adds cards, raises the counters and rewrites the two
 * count labels. Dungeon, essence and monster cards are named with their world id, and the Select
 * handlers parse that name back to look up the world, record it as selected, and open a popup or
 * send a request. Init must run before Refresh, since it loads the prefabs and finds the scroll
 * views.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace SearchReportView
{
	class ReportAllView : ReportView
	{
		/// <summary>
		/// Card templates loaded once in Init and cloned into the grids for each card added.
		/// </summary>
		GameObject			_prefabItemCard = null;
		GameObject			_prefabDungeonCard = null;
		GameObject			_prefabMonsterCard = null;

		/// <summary>
		/// Each scroll view holds a child named Grid; cards are added under that grid, and the grid
		/// is repositioned after each addition.
		/// </summary>
		UIScrollView		_dungeonScrollView;
		UIScrollView		_monsterScrollView;
		UIScrollView		_ItemScrollView;

		/// <summary>
		/// Running totals shown in the two count labels, where essence cards count toward
		/// _dungeonCount. Refresh zeroes both before rebuilding.
		/// </summary>
		int					_dungeonCount;
		int					_monsterCount;


		/// <summary>
		/// Loads the card prefabs, finds the three scroll views under root, and writes the count
		/// labels found under this component's own transform. The counters still hold their default
		/// 0 here unless an earlier Refresh changed them.
		/// </summary>
		public override void Init(string name, Transform tap, Transform root, PopupBase parentForm)
		{
			base.Init(name, tap, root, parentForm);

			_prefabItemCard = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
			_prefabDungeonCard = ResManager.GetObject("Prefab/Object/", "Prefab_DungeonCard");
			_prefabMonsterCard = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
			
			_dungeonScrollView = root.Find("DungeonScrollView").GetComponent<UIScrollView>();
			_monsterScrollView = root.Find("MonsterScrollView").GetComponent<UIScrollView>();
			_ItemScrollView = root.Find("ItemScrollView").GetComponent<UIScrollView>();

			UILabel dungeonLabel = transform.Find("Labels").Find("DungeonLabel").GetComponent<UILabel>();
			UILabel monsterLabel = transform.Find("Labels").Find("MonsterLabel").GetComponent<UILabel>();

			dungeonLabel.text = string.Format(TableManager.String(51521), _dungeonCount);
			monsterLabel.text = string.Format(TableManager.String(51522), _monsterCount);
		}

		public override void Refresh()
		{
			SearchReportDataManager searchReportDataManager = Global.Instance._searchReportDataManager;

			// 기존 데이터 초기화 
			Util.RemoveChild(_dungeonScrollView.transform.Find("Grid"), true);
			Util.RemoveChild(_monsterScrollView.transform.Find("Grid"), true);
			Util.RemoveChild(_ItemScrollView.transform.Find("Grid"), true);

			// 수량 초기화 
			_dungeonCount = 0;
			_monsterCount = 0;

			// When there are no search reports, this whole block is skipped, including the scroll
			// reset and the greeting popup, but the camp reports below are still added.
			if (Global.Instance._searchReportDataManager.Count > 0)
			{
				List<SearchReportData> list = searchReportDataManager.GetListOrderByWorldId();
				
				foreach (SearchReportData srd in list)
				{
					var item = srd;
					AddReportResultItem(item);
				}
				
				// Scroll positions are reset only for grids that received at least one card.
				if (_dungeonCount > 0)
				{
					_dungeonScrollView.ResetPosition();
				}

				if (_monsterCount > 0)
				{
					_monsterScrollView.ResetPosition();
				}

				// 먼저 인삿말
				List<Item> greetingItemList = searchReportDataManager.LoadGreetingRewardItem();
				// A null list means there is no greeting reward, so no popup opens.
				if (greetingItemList != null)
				{
					PopupSearchReportGreeting popup = PopupManager.Instance.Show<PopupSearchReportGreeting>(PopupManager.PopupType.SearchReportGreeting, Define.PopupAnimation.Open);
					popup.InitPopup(greetingItemList);
				}
			}



			// Camp reports are added after the search reports, so their rewards merge into item
			// cards already created for the same design id. They never add dungeon or monster
			// cards.
			if (Global.Instance._searchReportDataManager.CountCampReport > 0)
			{
				foreach (ReportWorldCamp2ParamOutput campReportData in searchReportDataManager._campReportDataList.Values)
				{
					AddReportResultItem(campReportData);
				}
			}
		}

		/// <summary>
		/// Adds the cards for one search report. A card is added only when the world's found id is
		/// above 0 and the report's matching flag is set, so a report can yield any mix of dungeon,
		/// essence, monster and item cards, or none. Counters accumulate across calls until Refresh
		/// zeroes them.
		/// </summary>
		public void AddReportResultItem(SearchReportData searchReportData)
		{
			//===================================던젼.정령 ==========================
			// 던전 발견보고 넣는 부분 처리.
			UIGrid dungeonGrid = _dungeonScrollView.transform.Find("Grid").GetComponent<UIGrid>();
			// The world is dereferenced without a null check, so it must exist in the inventory
			// for the report's world id.
			World world = Global.Instance.GetInventory().GetWorld(searchReportData._output._worldId);

			if (world._findDungeonId > 0 && searchReportData._findDungeon)
			{
				_dungeonCount++;

				GameObject dungeonCardObj = NGUITools.AddChild(dungeonGrid.gameObject, _prefabDungeonCard);
				// The card name carries the world id as text, and SelectDungeonCard parses it back
				// with int.Parse.
				dungeonCardObj.name = "" + world._worldId;

				SceneDirector.BuildButtonMessage(dungeonCardObj, this, "SelectDungeonCard");

				// 대상아이콘 
				DesignDungeon designDungeon = TableManager.Instance.GetDungeon(world._findDungeonId);

				UISprite targetIcon = null;
				var icon = dungeonCardObj.transform.FindChild("Icon").GetComponent<UISprite>();
				icon.atlas = ResManager.GetAtlas(designDungeon._folder, designDungeon._atlas);
				icon.spriteName = designDungeon._image;
				targetIcon = icon;
				
				UISprite gradeIcon = dungeonCardObj.transform.FindChild("Grade").GetComponent<UISprite>();
				// Grade 1 dungeons and fortresses show no grade badge; any other grade takes its
				// sprite from the grade table.
				if ((designDungeon._dungeonGrade == 1) || (DesignDungeon.Type.Fortress == designDungeon._type))
				{
					gradeIcon.enabled = false;
				}
				else
				{
					gradeIcon.enabled = true;
					DesignDungeonGrade gradeData = TableManager.Instance.GetDungeonGrade(designDungeon._dungeonGrade);
					gradeIcon.atlas = ResManager.GetAtlas(gradeData._folder, gradeData._atlas);
					gradeIcon.spriteName = gradeData._image;
				}
				
				// 	던전, 몬스터
				UILabel nameLabel = dungeonCardObj.transform.FindChild("Name").GetComponent<UILabel>();
				nameLabel.text = TableManager.String(designDungeon._name);

				dungeonCardObj.transform.FindChild("Select").gameObject.SetActive(false);

				if (designDungeon._type == DesignDungeon.Type.Special)
				{
					// Special dungeons get an extra effect object, and each TargetRenderQChanger
					// inside it is pointed at the dungeon icon with 1 as the second argument.
					GameObject fx = NGUITools.AddChild(dungeonCardObj, ResManager.GetObject("FxData/", "Prefab_Special_Dungeon"));
					
					TargetRenderQChanger[] trqArray = fx.GetComponentsInChildren<TargetRenderQChanger>();
					for (int i = 0; i < trqArray.Length; ++i)
					{
						trqArray[i].SetTarget(targetIcon, 1);
					}
				}

				dungeonGrid.Reposition();
			}


			
			// 	정령 
			if (world._findEssenceIdx > 0 && searchReportData._findEssence)
			{
				// Essence finds share the dungeon grid and counter. The count is raised before the
				// production lookup, so a null lookup still counts but adds no card.
				_dungeonCount++;

				DesignEssenceProduction essenceProductionData = TableManager.Instance.getEssenceProduction(searchReportData._output._essenceId);

				if (essenceProductionData != null)
				{
					GameObject essenceCardPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_EssenceCard");
					GameObject essenceCardObj = NGUITools.AddChild(dungeonGrid.gameObject, essenceCardPrefab);
					essenceCardObj.name = "" + world._worldId;
					// SelectEssenceCard reads this world id from the clicked button's parent name,
					// while the dungeon and monster handlers read the button's own name.
					SceneDirector.BuildButtonMessage(essenceCardObj, this, "SelectEssenceCard");

					essenceProductionData.UpdateIcon(essenceCardObj.transform.Find("Supplier"));

					UILabel nameLabel = essenceCardObj.transform.Find("Name").GetComponent<UILabel>();
					nameLabel.text = TableManager.String(essenceProductionData._name);
				}

				dungeonGrid.Reposition();
			}
			


			//===================================몬스터==========================
			// 몬스터 발견보고 넣는 부분 처리.
			UIGrid monsterGrid = _monsterScrollView.transform.Find("Grid").GetComponent<UIGrid>();

			if (world._findMonsterId > 0 && searchReportData._findMonster)
			{
				//발견한 몬스터가 있을때마다+1
				_monsterCount++;

				GameObject monCardObj = NGUITools.AddChild(monsterGrid.gameObject, _prefabMonsterCard);
				monCardObj.name = "" + world._worldId;

				SceneDirector.BuildButtonMessage(monCardObj, this, "SelectMonsterCard");

				// 대상아이콘 
				DesignMonster designMonsterC = TableManager.Instance.GetMonster(world._findMonsterId);

				MonsterCard mc = monCardObj.GetComponent<MonsterCard>();
				// A temporary Monster carrying only the found design id and the condition flag is
				// what the card draws from.
				Monster mon = new Monster();
				mon._designId = world._findMonsterId;
				mon._isCondition = true;//条件モンスター
				mc.setCard(mon, BaseCard.CardType.Monster_Catch, false);
				mc.setChildSkipBattle();

				MonsterEventData medc = null;
				// Event details are attached only when both the world's event data and its event
				// group are found; otherwise the card stays a plain monster card.
				if (Global.Instance._GameData.GetEventMonsterData(world._worldId, out medc))
				{
					// 몬스터사건 정보가 있다면( 노알람ON시 몬스터사건 정보는 들어가있음 - 서버에서만 테이블기록처리 완료)
					DesignMonsterEventGroup medgc = null;
					if (TableManager.Instance.GetMonsterEventGroup( medc._eventId, ref medgc))
						mc.SetMonsterEvent(medgc);
				}

				monsterGrid.Reposition();
			}
			

			//======================================== 보상 ===========
			// 보상 넣는다 
			if (searchReportData._output._resultItemList.Count > 0)
			{
				UIGrid itemGrid = _ItemScrollView.transform.Find("Grid").GetComponent<UIGrid>();

				foreach (ItemReportTownPramOutPutData srpod in searchReportData._output._resultItemList)
				{
					ItemCard itemCardScript = null;
					// The grid is scanned again for each reward entry, so a card created for an
					// earlier entry in the same list is also found and merged into.
					ItemCard[] itemCardScriptArray = itemGrid.GetComponentsInChildren<ItemCard>();
					for (int i = 0; i < itemCardScriptArray.Length; ++i)
					{
						if (itemCardScriptArray[i]._data._designId == srpod._designId)
						{
							itemCardScript = itemCardScriptArray[i];
							break;
						}
					}
					
					if (null != itemCardScript)
					{
						// The card's own Item object is updated in place, so its count keeps
						// growing across calls until Refresh removes the grid's children.
						Item item = itemCardScript._data as Item;
						item._count += srpod._count;
						itemCardScript.setCard(item, BaseCard.CardType.Item_Explore, false);
					}
					else
					{
						GameObject itemCardObj = NGUITools.AddChild(itemGrid.gameObject, _prefabItemCard);
						itemCardScript = itemCardObj.GetComponent<ItemCard>();
						Item item = new Item();
						item._designId = srpod._designId;
						item._count = srpod._count;
						item._isCondition = true;//条件アイテム
						item._isRumor = srpod._isRumor;
						itemCardScript.setCard(item, BaseCard.CardType.Item_Explore, false);
					}
				}

				itemGrid.Reposition();
			}
			//=============================던젼,몬스터 숫자 갱신 ==========
			UILabel dungeonLabel = transform.Find("Labels").Find("DungeonLabel").GetComponent<UILabel>();
			UILabel monsterLabel = transform.Find("Labels").Find("MonsterLabel").GetComponent<UILabel>();
			
			// Labels are rewritten after every call so they track the running totals. After two
			// reports that each found a dungeon, the dungeon label is formatted with 2.
			dungeonLabel.text = string.Format(TableManager.String(51521), _dungeonCount);
			monsterLabel.text = string.Format(TableManager.String(51522), _monsterCount);
		}

		/// <summary>
		/// Adds only reward item cards for one camp report, using the same design id merge as the
		/// search report overload. It leaves the counters and labels untouched.
		/// </summary>
		public void AddReportResultItem(ReportWorldCamp2ParamOutput reportWorldCampData, bool missionProgress = false)
		{
			// 보상 넣는다 
			if (reportWorldCampData._resultItemList.Count > 0)
			{
				UIGrid itemGrid = _ItemScrollView.transform.Find("Grid").GetComponent<UIGrid>();

				foreach (ItemReportTownPramOutPutData rptpdPutData in reportWorldCampData._resultItemList)
				{
					ItemCard itemCardScript = null;
					ItemCard[] itemCardScriptArray = itemGrid.GetComponentsInChildren<ItemCard>();
					for (int i = 0; i < itemCardScriptArray.Length; ++i)
					{
						if (itemCardScriptArray[i]._data._designId == rptpdPutData._designId)
						{
							itemCardScript = itemCardScriptArray[i];
							break;
						}
					}

					if (null != itemCardScript)
					{
						Item item = itemCardScript._data as Item;
						item._count += rptpdPutData._count;
						itemCardScript.setCard(item, BaseCard.CardType.Item_Explore);
					}
					else
					{
						GameObject itemCardObj = NGUITools.AddChild(itemGrid.gameObject, _prefabItemCard);
						itemCardScript = itemCardObj.GetComponent<ItemCard>();
						Item item = new Item();
						item._designId = rptpdPutData._designId;
						item._count = rptpdPutData._count;
						item._isCondition = true;//条件アイテム
						item._isRumor = rptpdPutData._isRumor;
						itemCardScript.setCard(item, BaseCard.CardType.Item_Explore);
					}
				}

				itemGrid.Reposition();
			}
		}

		/// <summary>
		/// Clicks are refused with a message during an expedition. Otherwise the world id is parsed
		/// from the button name, and nothing happens if that world is missing or has no found
		/// monster.
		/// </summary>
		void SelectMonsterCard(UIButton btn)
		{
			if (true == Global.Instance._GameData._expeditionInfo._isExpedition)
			{
				InstanceMsg.Instance.AddMsg(60484, InstanceMsg.Position.Top, 1f); //원정중에는 선택 불가입니다.
				return;
			}


			int worldId = int.Parse(btn.transform.name);
			World world = Global.Instance.GetInventory().GetWorld(worldId);

			if (world == null)
			{
				return;
			}
			if (world._findMonsterId == 0)
			{
				return;
			}

			// The selected world id is recorded before branching, so it is set for both the boss
			// request and the capture popup.
			Global.Instance._searchReportDataManager._selectedId = world._worldId;
			// 여기서 조건몬스터의 가치가 있다
			DesignMonster dm = TableManager.Instance.GetMonster(world._findMonsterId);
			// Any boss type other than None asks the server for boss data instead of opening
			// the capture popup.
			if (DesignMonster.BossType.None != dm._isBoss )
			{
				// 꾸러기다	이벤트 보스입니다.
				WWWGetWorldBoss www = WebConnector.Instance.Add<WWWGetWorldBoss>();
				www._inputParam._worldIdx = world._idx;
				www._inputParam._worldId = world._worldId;
				www._inputParam._reqType = 0; // 리스트	
				www.isCreateIndicator = true;
				www.Req();
			}
			else
			{
				// 여기에 가면 몬스터를 잡을수 있는 정보가 나왔을 것이다.
				PopupFindMonster popup = PopupManager.Instance.Show<PopupFindMonster>(PopupManager.PopupType.FindMonster, Define.PopupAnimation.Open);
				popup.InitPopup(world, null);
			}
		}


		/// <summary>
		/// Picks the occupy popup by dungeon type: Normal and Special share one popup and Fortress
		/// has its own. Any other type only records the selected id.
		/// </summary>
		void SelectDungeonCard(UIButton btn)
		{
			if (true == Global.Instance._GameData._expeditionInfo._isExpedition)
			{
				InstanceMsg.Instance.AddMsg(60484, InstanceMsg.Position.Top, 1f); //원정중에는 선택 불가입니다.
				return;
			}

			int worldId = int.Parse(btn.transform.name);
			World world = Global.Instance.GetInventory().GetWorld(worldId);

			if (world == null) { return; }
			if (world._findDungeonId == 0) { return; }

			Global.Instance._searchReportDataManager._selectedId = world._worldId;
			
			DesignDungeon designDungeon = TableManager.Instance.GetDungeon(world._findDungeonId);

			if (DesignDungeon.Type.Normal == designDungeon._type || DesignDungeon.Type.Special == designDungeon._type)
			{
				PopupDungeonOccupy popupDungeon = PopupManager.Instance.Show<PopupDungeonOccupy>(PopupManager.PopupType.DungeonOccupy, Define.PopupAnimation.Open);
				popupDungeon.InitPopup(world._worldId, world._findDungeonId);
			}
			else if (DesignDungeon.Type.Fortress == designDungeon._type)
			{
				PopupDungeonFortressOccupy popupDungeon = PopupManager.Instance.Show<PopupDungeonFortressOccupy>(PopupManager.PopupType.DungeonFortressOccupy, Define.PopupAnimation.Open);
				popupDungeon.InitPopup(world._worldId, world._findDungeonId);
			}
		}


		//정령의 가치 활성화.
		void SelectEssenceCard(UIButton btn)
		{
			if (true == Global.Instance._GameData._expeditionInfo._isExpedition)
			{
				InstanceMsg.Instance.AddMsg(60484, InstanceMsg.Position.Top, 1f); //원정중에는 선택 불가입니다.
				return;
			}

			// The world id is taken from the button's parent rather than from the button itself.
			int worldId = int.Parse(btn.transform.parent.name);
			World world = Global.Instance.GetInventory().GetWorld(worldId);
			
			if (world == null)
			{
				return;
			}
			if (world._findEssenceIdx == 0L)
			{
				return;
			}

			Global.Instance._searchReportDataManager._selectedId = world._worldId;
			
			// Sends one request for the found essence index, with _openPopup set and the clicked
			// button attached, and shows an indicator while it runs.
			WWWGetEssence www_getEssence = WebConnector.Instance.Add<WWWGetEssence>();
			www_getEssence._inputParam._idxList.Add(world._findEssenceIdx);
			www_getEssence._inputParam._openPopup = true;
			www_getEssence._reqButton = btn;
			www_getEssence.isCreateIndicator = true;
			www_getEssence.Req();
		}
	}
}
