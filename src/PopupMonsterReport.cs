/*
 * Builds a scrollable list of monster cards, one for each world that has a found, unexpired,
 * non-boss monster, and handles the popup's buttons. InitPopup loads the card prefab and then
 * calls UpdateMonsterList, which clones that prefab, so the prefab must be loaded first. The list
 * builder, GreetingAll and QuickCatchMonster all apply the same world filter, so the bulk requests
 * cover the worlds shown as cards. The bulk actions read a filter option: 0 shows a message and
 * stops, 1 takes every listed world, and any other value is a bit mask over monster grades. Each
 * card is named with its world id, and SelectMonsterCard parses that name to find the world again.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupMonsterReport : PopupBase
{
	/// <summary>
	/// Card template, set in InitPopup and cloned once per listed world by UpdateMonsterList.
	/// </summary>
	private GameObject		_prefabMonsterCard;

	/// <summary>
	/// Items passed on by SaveGreetingRewardItem; nothing is saved while the list is empty.
	/// </summary>
	private List<Item>		_rewardItemList = new List<Item>();

	//-------------------------------------------------------------------------------------------------------
	public PopupMonsterReport()
	{
	}
	//-------------------------------------------------------------------------------------------------------
	public void InitPopup()
	{
		_prefabMonsterCard = ResManager.GetObject( "Prefab/Object/", "Prefab_MonsterCard" );

		UpdateMonsterList();
	}
	//-------------------------------------------------------------------------------------------------------
	public void UpdateMonsterList()
	{
		UIGrid grid = transform.Find("ScrollView").Find("Grid").GetComponent<UIGrid>();
		// Clears the previous cards so that calling this again rebuilds the list instead of
		// appending to it.
		Util.RemoveChild(grid.transform, false);

		foreach(World world in Global.Instance.GetInventory().GetWorldList())
		{
			// Worlds with no found monster (id 0), or whose remaining time has gone below zero,
			// get no card.
			if ( world._findMonsterId == 0 || 
				 world._findMonsterRemain.TotalSeconds < 0) 
			{
				continue;
			}

			// Boss finds are left out of this list.
			if(world._findBossMonsterIdx > 0)
				continue;

			GameObject obj = NGUITools.AddChild(grid.gameObject, _prefabMonsterCard);
			// The name carries the world id, for example world 1203 gives "1203", which
			// SelectMonsterCard parses back with int.Parse.
			obj.name = "" + world._worldId;
			
			// 슬롯 이벤트.
			SceneDirector.BuildButtonMessage(obj, this, "SelectMonsterCard");

			// 몬스터 카드 정보 셋팅.
			MonsterCard card = obj.GetComponent<MonsterCard>();

			// A temporary Monster holding only the design id and the condition flag is built just
			// to fill the card.
			Monster monster			= new Monster();
			monster._designId		= world._findMonsterId;
			monster._isCondition	= true;

			card.setCard(monster, BaseCard.CardType.Monster_Catch, false);
			card.setChildSkipBattle();

			// 몬스터 이벤트 셋팅.
			MonsterEventData eventData = null;
			// The event overlay is shown only when the world has event monster data and its event
			// group is found in the table.
			if(Global.Instance._GameData.GetEventMonsterData(world._worldId, out eventData))
			{
				DesignMonsterEventGroup eventGroup = null;
				if(TableManager.Instance.GetMonsterEventGroup(eventData._eventId, ref eventGroup))
				{
					card.SetMonsterEvent(eventGroup, true);
				}
			}
		}

		// Runs after all the cards are added, so the grid lays out the full set at once.
		grid.Reposition();
	}
	//-------------------------------------------------------------------------------------------------------
	public override void Message( UIButton btn )
	{
		if( btn.gameObject.name.Equals("Close") )
		{
			// Closing also refreshes the monster report indicator on the top menu, but only when
			// the current scene is a WorldScene.
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);

			// 상단 UI 업데이트.
			WorldScene scene = SceneDirector.GetCurScene() as WorldScene;
			if( scene != null )
			{
				scene._globalMenu.UpdateMonsterReport();
			}

			return;
		}
		else if( btn.gameObject.name.Equals("Skip") )
		{
			QuickCatchMonster(btn);
		}
		else if(btn.gameObject.name.Equals("GreetingAll"))
		{
			GreetingAll(btn);
		}
		else if( btn.gameObject.name.Equals("Option") )
		{
			PopupSearchReportOption option = PopupManager.Instance.Show<PopupSearchReportOption>(PopupManager.PopupType.SearchReportOption, Define.PopupAnimation.Open);
			option.InitPopup();
		}
	}
	//-------------------------------------------------------------------------------------------------------
	private void GreetingAll(UIButton btn)
	{
		// 0 means nothing is selected, 1 means every listed world, and other values select grades
		// by bit: grade 2 tests bit 1 << 2 = 4, so a filter of 6 (binary 110) takes grades 1 and
		// 2.
		int checkFilter = Option.GetOption(Option.OptionType.GreetingFilter);
		if(checkFilter == 0)
		{
			InstanceMsg.Instance.AddMsg(53672, InstanceMsg.Position.Top);
			return;
		}

		List<World> worldList = new List<World>();

		foreach(World world in Global.Instance.GetInventory().GetWorldList())
		{
			if ( world._findMonsterId == 0 || 
				 world._findMonsterRemain.TotalSeconds < 0 ) 
			{
				continue;
			}

			if(world._findBossMonsterIdx > 0)
				continue;

			worldList.Add(world);
		}

		// The request is created before any world is checked; if no world qualifies, it is
		// disposed without being sent.
		WWWGreetingAll www = WebConnector.Instance.Add<WWWGreetingAll>();

		foreach(World world in worldList)
		{
			if(checkFilter == 1)
			{
				GreetingDataInput inputData = new GreetingDataInput();
				inputData._worldIdx = world._idx;
				inputData._worldId = world._worldId;

				MonsterEventData eventData = null;
				if(Global.Instance._GameData.GetEventMonsterData(world._worldId, out eventData))
				{
					inputData._monsterEventIdx = eventData._idx;
					inputData._monsterEventId = eventData._eventId;
				}

				www._inputParam._list.Add(inputData);
			}
			else
			{
				DesignMonster monster = TableManager.Instance.GetMonster(world._findMonsterId);
				// In grade mode, bosses are skipped here by their table flag as well as by the
				// earlier boss index filter.
				if(monster._isBoss != 0) continue;

				if ((checkFilter & (1 << monster._grade)) > 0)
				{
					GreetingDataInput inputData = new GreetingDataInput();
					inputData._worldIdx = world._idx;
					inputData._worldId = world._worldId;

					MonsterEventData eventData = null;
					if(Global.Instance._GameData.GetEventMonsterData(world._worldId, out eventData))
					{
						inputData._monsterEventIdx = eventData._idx;
						inputData._monsterEventId = eventData._eventId;
					}

					www._inputParam._list.Add(inputData);
				}
			}
		}

		if(www._inputParam._list.Count == 0)
		{
			InstanceMsg.Instance.AddMsg(53678, InstanceMsg.Position.Top);
			www.Dispose();
			return;
		}

		www._reqButton = btn;
		www.Req();
	}
	//-------------------------------------------------------------------------------------------------------
	private void QuickCatchMonster( UIButton btn )
	{
		// 몬스터 포획 스킵 예외 처리.
		if( Global.Instance._GameData.isItemFull(0) )
		{

			// Catching is refused up front if the item or monster storage is full, before any
			// world is looked at.
			InstanceMsg.Instance.AddMsg(53562, InstanceMsg.Position.Center);
			return;
		}

		// 마을 제한 매수.
		if( Global.Instance._GameData.isMonsterFull(0) )
		{
			InstanceMsg.Instance.AddMsg( 53522, InstanceMsg.Position.Center );
			return;
		}

		// Uses the same filter values as GreetingAll, but stored under its own option.
		int checkFilter = Option.GetOption(Option.OptionType.CatchMonsterFilter);
		if(checkFilter == 0)
		{
			InstanceMsg.Instance.AddMsg(53672, InstanceMsg.Position.Top);
			return;
		}

		List<World> worldList = new List<World>();

		foreach(World world in Global.Instance.GetInventory().GetWorldList())
		{
			if ( world._findMonsterId == 0 || 
				 world._findMonsterRemain.TotalSeconds < 0 ) 
			{
				continue;
			}

			if(world._findBossMonsterIdx > 0)
				continue;

			worldList.Add(world);
		}

		// As in GreetingAll, this request is disposed unsent if the loop below adds nothing to it.
		WWWQuickCatchMonster www = WebConnector.Instance.Add<WWWQuickCatchMonster>();

		foreach(World world in worldList)
		{
			DesignMonster monster = TableManager.Instance.GetMonster(world._findMonsterId);

			if(checkFilter == 1)
			{
				DesignHonor honor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);

				GameObject okButton = transform.Find("On").Find("SkipOK").gameObject;
				
				// A monster can be skipped only up to the player's honor rank: with _skipBattle 3
				// and an honor index of 2, the world is left out.
				if(monster._skipBattle > honor._index)
					continue;

				QuickCatchMonsterData inputData = new QuickCatchMonsterData();
				inputData._worldIdx = world._idx;
				inputData._worldId = world._worldId;
				inputData._monsterId = world._findMonsterId;

				MonsterEventData eventData = null;
				if(Global.Instance._GameData.GetEventMonsterData(world._worldId, out eventData))
				{
					inputData._monsterEventIdx = eventData._idx;
					inputData._monsterEventId = eventData._eventId;
				}

				www._inputParam._catchMonsterDataList.Add(inputData);
			}
			else
			{
				// Grade mode skips bosses; all mode does not check this flag.
				if(monster._isBoss != 0) continue;

				if ((checkFilter & (1 << monster._grade)) > 0)
				{
					// The honor entry is found from the player's current honor points and compared
					// with the monster's _skipBattle value.
					DesignHonor honor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
					
					if(monster._skipBattle > honor._index)
						continue;

					QuickCatchMonsterData inputData = new QuickCatchMonsterData();
					inputData._worldIdx = world._idx;
					inputData._worldId = world._worldId;
					inputData._monsterId = world._findMonsterId;

					MonsterEventData eventData = null;
					if(Global.Instance._GameData.GetEventMonsterData(world._worldId, out eventData))
					{
						inputData._monsterEventIdx = eventData._idx;
						inputData._monsterEventId = eventData._eventId;
					}

					www._inputParam._catchMonsterDataList.Add(inputData);
				}
			}
		}

		if(www._inputParam._catchMonsterDataList.Count == 0)
		{
			InstanceMsg.Instance.AddMsg(53696, InstanceMsg.Position.Top);
			www.Dispose();
			return;
		}

		www._reqButton = btn;
		www.Req();
	}
	//-------------------------------------------------------------------------------------------------------
	private void SelectMonsterCard( UIButton btn )
	{
		// Cards cannot be opened while an expedition is in progress; a message is shown instead.
		if( Global.Instance._GameData._expeditionInfo._isExpedition )
		{
			InstanceMsg.Instance.AddMsg( 60484, InstanceMsg.Position.Top );
			return;
		}

		// 파견 중일때.
		if( Global.Instance._GameData._expeditionInfo._isExpedition )
		{
			return;
		}

		// 월드 idx
		int world_idx = int.Parse( btn.name );

		// Stops silently if the parsed id matches no world or the world no longer has a found
		// monster.
		World world = Global.Instance.GetInventory().GetWorld( world_idx );
		if( world == null ) return;
		if( world._findMonsterId == 0 ) return;

		// 보스는 우선 보스 맞는지 체크부터.
		DesignMonster monster = TableManager.Instance.GetMonster(world._findMonsterId);
		// Bosses go through a server request for the world boss, with _reqType 0 and a loading
		// indicator; other monsters open the find-monster popup for the world at once.
		if(monster._isBoss != 0)
		{
			WWWGetWorldBoss www = WebConnector.Instance.Add<WWWGetWorldBoss>();
			www._inputParam._worldIdx = world._idx;
			www._inputParam._worldId = world._worldId;
			www._inputParam._reqType = 0;
			www.isCreateIndicator = true;
			www.Req();
		}
		else
		{
			PopupFindMonster popup = PopupManager.Instance.Show<PopupFindMonster>(PopupManager.PopupType.FindMonster, Define.PopupAnimation.Open);
			popup.InitPopup(world, null);
		}
	}
	//-------------------------------------------------------------------------------------------------------
	public void SaveGreetingRewardItem()
	{
		// Hands the collected reward items to the search report data manager, but only when there
		// is at least one.
		if(_rewardItemList.Count > 0)
		{
			Global.Instance._searchReportDataManager.SaveGreetingRewardItem(_rewardItemList);
		}
	}
}
