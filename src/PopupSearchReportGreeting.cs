/*
 * Builds the greeting report popup, which shows reward item cards from finished search results and
 * monster cards for worlds where a monster was found. Both InitPopup overloads fill the item grid,
 * then rebuild the monster grid from either the search report data or every inventory world.
 * Tapping a monster card routes through SelectMonsterCard using the world id stored in the card's
 * name. The SkipBattle button sends one quick-catch request for every eligible found monster. The
 * close buttons tell the search report manager to drop its greeting reward items.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupSearchReportGreeting : PopupBase {
	private GameObject _prefabItemCard = null;
	private GameObject _prefabMonsterCard = null;

	/// <summary>
	/// Counts cards whose setChildSkipBattle call returned true; each monster-list rebuild resets
	/// it to zero before counting again.
	/// </summary>
	private int _skipBattleCount = 0;

	/// <summary>
	/// Holds the original reward objects from greeting results. Only the greeting-list overload of
	/// InitPopup fills it, and SaveGreetingRewardItem hands it to the search report manager.
	/// </summary>
	private List<Item> _rewardItemList = new List<Item>();

	/// <summary>
	/// Loads both card prefabs first, because UpdateMonsterList and UpdateMonsterListAll read
	/// _prefabMonsterCard and would have no prefab to clone if they ran before this.
	/// </summary>
	public void InitPopup(List<GreetingDataOutput> greetingList){
		_prefabItemCard = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
		_prefabMonsterCard = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");

		// 보상 아이템 그리드 초기화
		UIGrid itemGrid = transform.Find("Item").Find("ScrollView").Find("Grid").GetComponent<UIGrid>();

		foreach(var x in greetingList){
			// Greetings without a result add neither a card nor a saved reward.
			if(!x._presentBook._isResult)
				continue;

			GameObject CardObj = NGUITools.AddChild(itemGrid.gameObject, _prefabItemCard);
			ItemCard card = CardObj.GetComponent<ItemCard>();

			// The card gets a new Item with _isCondition forced to true, while _rewardItemList
			// keeps the reward object exactly as it came from the greeting.
			Item item = new Item();
			item._designId = x._presentBook._rewardItem._designId;
			item._count = x._presentBook._rewardItem._count;
			item._isCondition = true;
			item._isRumor = x._presentBook._rewardItem._isRumor;
			card.setCard(item, BaseCard.CardType.Item_Explore, false);

			_rewardItemList.Add(x._presentBook._rewardItem);
		}
		itemGrid.Reposition();

		// If a MonsterReport popup is present, every world with a live found monster is listed.
		// Otherwise only worlds named in the search report data are listed.
		PopupMonsterReport popup = PopupManager.Instance.GetPopupScript<PopupMonsterReport>(PopupManager.PopupType.MonsterReport);
		if(null != popup) {
			UpdateMonsterListAll();
		}
		else {
			UpdateMonsterList ();
		}
	}

	/// <summary>
	/// Shows the given items the same way, but does not add to _rewardItemList, so a later
	/// SaveGreetingRewardItem call sends nothing.
	/// </summary>
	public void InitPopup(List<Item> rewardItemList){
		_prefabItemCard = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
		_prefabMonsterCard = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");

		// 보상 아이템 그리드 초기화
		UIGrid itemGrid = transform.Find("Item").Find("ScrollView").Find("Grid").GetComponent<UIGrid>();
		
		foreach(var x in rewardItemList){
			GameObject CardObj = NGUITools.AddChild(itemGrid.gameObject, _prefabItemCard);
			ItemCard card = CardObj.GetComponent<ItemCard>();
			
			Item item = new Item();
			item._designId = x._designId;
			item._count = x._count;
			item._isCondition = true;
			item._isRumor = x._isRumor;
			card.setCard(item, BaseCard.CardType.Item_Explore, false);
		}
		itemGrid.Reposition();

		PopupMonsterReport popup = PopupManager.Instance.GetPopupScript<PopupMonsterReport>(PopupManager.PopupType.MonsterReport);
		if(null != popup) {
			UpdateMonsterListAll();
		}
		else {
			UpdateMonsterList ();
		}
	}

	/// <summary>
	/// Clears the grid before anything else, so when there is no search report data the popup is
	/// left with an empty monster list.
	/// </summary>
	public void UpdateMonsterList() {
		UIGrid grid = transform.Find("Monster").Find("ScrollView").Find("Grid").GetComponent<UIGrid>();
		Util.RemoveChild(grid.transform);

		_skipBattleCount = 0;

		SearchReportDataManager dataManager = Global.Instance._searchReportDataManager;
		
		if(dataManager._searchReportDataList.Count == 0 ) {
			return;
		}

		foreach (SearchReportData data in dataManager._searchReportDataList.Values) {

			World world = Global.Instance.GetInventory().GetWorld(data._output._worldId);

			// A world is shown only if it has a found monster id and the report entry itself marks
			// a find.
			if(world._findMonsterId == 0 || data._findMonster == false)
				continue;
			
			// Worlds with a positive boss index are left out of this list.
			if(0 < world._findBossMonsterIdx)
				continue;

			GameObject CardObj = NGUITools.AddChild(grid.gameObject, _prefabMonsterCard);
			// The world id becomes the object name because SelectMonsterCard parses it back with
			// int.Parse to look up the world.
			CardObj.name = "" + world._worldId;

			SceneDirector.BuildButtonMessage(CardObj, this, "SelectMonsterCard");
			
			MonsterCard card = CardObj.GetComponent<MonsterCard>();
			Monster monster = new Monster();
			
			monster._designId = world._findMonsterId;
			monster._isCondition = true;
			card.setCard(monster, BaseCard.CardType.Monster_Catch, false);
			if(card.setChildSkipBattle()) {
				_skipBattleCount++;
			}

			// An event badge is set only when both the world has event data and the event id
			// resolves to an event group in the table.
			MonsterEventData monsterEventData = null;
			if(Global.Instance._GameData.GetEventMonsterData(world._worldId, out monsterEventData)) {
				DesignMonsterEventGroup designMonsterEventGroup = null;
				if(TableManager.Instance.GetMonsterEventGroup(monsterEventData._eventId, ref designMonsterEventGroup)) {
					card.SetMonsterEvent(designMonsterEventGroup);
				}
			}
		}
		grid.Reposition();
	}

	/// <summary>
	/// Same card-building steps as UpdateMonsterList, but driven by every world in the inventory
	/// instead of the search report entries.
	/// </summary>
	public void UpdateMonsterListAll() {
		UIGrid grid = transform.Find("Monster").Find("ScrollView").Find("Grid").GetComponent<UIGrid>();
		Util.RemoveChild(grid.transform);
		
		_skipBattleCount = 0;
		
		foreach(World world in Global.Instance.GetInventory().GetWorldList()) {
			
			// A negative remaining time on the found monster means it is no longer listed.
			if(world._findMonsterId == 0 || world._findMonsterRemain.TotalSeconds < 0)
				continue;
			
			if(0 < world._findBossMonsterIdx)
				continue;
			
			GameObject CardObj = NGUITools.AddChild(grid.gameObject, _prefabMonsterCard);
			CardObj.name = "" + world._worldId;
			
			SceneDirector.BuildButtonMessage(CardObj, this, "SelectMonsterCard");
			
			MonsterCard card = CardObj.GetComponent<MonsterCard>();
			Monster monster = new Monster();
			
			monster._designId = world._findMonsterId;
			monster._isCondition = true;
			card.setCard(monster, BaseCard.CardType.Monster_Catch, false);
			if(card.setChildSkipBattle()) {
				_skipBattleCount++;
			}
			MonsterEventData monsterEventData = null;
			if(Global.Instance._GameData.GetEventMonsterData(world._worldId, out monsterEventData)) {
				DesignMonsterEventGroup designMonsterEventGroup = null;
				if(TableManager.Instance.GetMonsterEventGroup(monsterEventData._eventId, ref designMonsterEventGroup)) {
					card.SetMonsterEvent(designMonsterEventGroup);
				}
			}
		}
		grid.Reposition();
	}

	/// <summary>
	/// The checks run in order (item storage full, monster storage full, no catch filter chosen).
	/// Each one shows its message and returns before any request is created.
	/// </summary>
	void QuickCatchMonster(UIButton btn) {

		if(Global.Instance._GameData.isItemFull(0)) {
			InstanceMsg.Instance.AddMsg(53562, InstanceMsg.Position.Center);
			return;
		}
		
		if(Global.Instance._GameData.isMonsterFull(0)) {
			InstanceMsg.Instance.AddMsg(53522, InstanceMsg.Position.Center);
			return;
		}

		// The saved filter is a bit mask from the option popup, and zero means no grade is
		// selected.
		int catchFilter = Option.GetOption(Option.OptionType.CatchMonsterFilter);
		if(catchFilter == 0)
		{
			InstanceMsg.Instance.AddMsg(53672, InstanceMsg.Position.Top);
			return;
		}

		List<World> searchList = new List<World>();
		
		// Uses the same world selection as UpdateMonsterListAll, so the request covers exactly the
		// monsters that list would show.
		foreach(World world in Global.Instance.GetInventory().GetWorldList()) {

			if(world._findMonsterId == 0 || world._findMonsterRemain.TotalSeconds < 0)
				continue;

			if(0 < world._findBossMonsterIdx)
				continue;

			searchList.Add (world);
		}

		// The request is created before the loop so matches can be appended straight to its input
		// list. It is disposed further down if nothing matched.
		WWWQuickCatchMonster http = WebConnector.Instance.Add<WWWQuickCatchMonster>();
		foreach (World world in searchList) {

			DesignMonster monster = TableManager.Instance.GetMonster(world._findMonsterId);

			// A filter of exactly 1 takes this branch. Boss monsters and every grade qualify here,
			// and only the honor check below can exclude a monster.
			if(catchFilter == 1) { // 전체생포
				DesignHonor designHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);

				GameObject skipOk = transform.Find("On").Find("SkipOK").gameObject;

				// The monster's skip-battle requirement is compared with the player's current
				// honor tier index, e.g. a requirement of 4 with tier index 3 skips the monster.
				if(monster._skipBattle > designHonor._index) {
					continue;
				}
				
				QuickCatchMonsterData data = new QuickCatchMonsterData();
				data._worldIdx = world._idx;
				data._worldId = world._worldId;
				data._monsterId = world._findMonsterId;

				MonsterEventData monsterEventData = null;
				if(Global.Instance._GameData.GetEventMonsterData(world._worldId, out monsterEventData)) {
					data._monsterEventIdx = monsterEventData._idx;
					data._monsterEventId = monsterEventData._eventId;
				}

				http._inputParam._catchMonsterDataList.Add(data);
				continue;
			}

			// In the grade-filtered path, bosses are never sent.
			if((int)monster._isBoss != 0) {
				continue;
			}

			// Bit n of the filter selects grade n, e.g. filter 12 (bits 2 and 3) accepts a grade 3
			// monster because 12 & 8 is 8.
			if((catchFilter & (1 << monster._grade)) > 0) {
				DesignHonor designHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
				if(monster._skipBattle > designHonor._index) {
					continue;
				}
				
				QuickCatchMonsterData data = new QuickCatchMonsterData();
				data._worldIdx = world._idx;
				data._worldId = world._worldId;
				data._monsterId = world._findMonsterId;

				MonsterEventData monsterEventData = null;
				if(Global.Instance._GameData.GetEventMonsterData(world._worldId, out monsterEventData)) {
					data._monsterEventIdx = monsterEventData._idx;
					data._monsterEventId = monsterEventData._eventId;
				}

				http._inputParam._catchMonsterDataList.Add (data);
			}
		}

		// When nothing qualified, the player gets a message and the unused request is disposed
		// instead of being sent.
		if(0 == http._inputParam._catchMonsterDataList.Count) {
			InstanceMsg.Instance.AddMsg(53696, InstanceMsg.Position.Top);
			http.Dispose ();
			return;
		}

		// The pressed button is attached to the request before it is sent.
		http._reqButton = btn;
		http.Req();
	}

	/// <summary>
	/// Close and OK behave the same way, discarding the greeting reward items and closing the
	/// popup. SkipBattle starts the quick catch.
	/// </summary>
	public override void Message(UIButton btn) {
		if(btn.gameObject.name.Equals("Close")) {
			Global.Instance._searchReportDataManager.DestroyGreetingRewardItem();
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("OK")) {
			Global.Instance._searchReportDataManager.DestroyGreetingRewardItem();
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("SkipBattle")) {
			QuickCatchMonster(btn);
		}
	}

	/// <summary>
	/// Nothing happens during an expedition, and a world that is missing or has no found monster is
	/// also ignored.
	/// </summary>
	void SelectMonsterCard(UIButton btn) {
		if (Global.Instance._GameData._expeditionInfo._isExpedition) {
			InstanceMsg.Instance.AddMsg (60484, InstanceMsg.Position.Top);
			return;
		}
		if (Global.Instance._GameData._expeditionInfo._isExpedition) {
			return;
		}

		int worldId = int.Parse(btn.name);

		World world = Global.Instance.GetInventory().GetWorld(worldId);

		if(world == null) {
			return;
		}

		if(world._findMonsterId == 0) {
			return;
		}

		DesignMonster monster = TableManager.Instance.GetMonster(world._findMonsterId);
		// Boss monsters are fetched from the server with request type 0. Other monsters open the
		// FindMonster popup for that world.
		if(monster._isBoss != 0) {
			WWWGetWorldBoss http = WebConnector.Instance.Add<WWWGetWorldBoss>();
			http._inputParam._worldIdx = world._idx;
			http._inputParam._worldId = world._worldId;
			http._inputParam._reqType = 0;
			http.isCreateIndicator = true;
			http.Req();
		}else {
			PopupFindMonster popup = PopupManager.Instance.Show<PopupFindMonster>(PopupManager.PopupType.FindMonster, Define.PopupAnimation.Open, true);
			popup.InitPopup(world);
		}
	}

	/// <summary>
	/// Only calls the manager when at least one greeting reward was collected.
	/// </summary>
	public void SaveGreetingRewardItem(){
		if(_rewardItemList.Count > 0){
			Global.Instance._searchReportDataManager.SaveGreetingRewardItem(_rewardItemList);
		}
	}

}
