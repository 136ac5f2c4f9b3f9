/*
 * Drives the world map and its popups end to end: exploring worlds, the search report, fast search
 * by dragging a card, camps, found monsters and dungeons, rankings, missions, login and event
 * rewards, and friends. Tests edit the loaded map and search prefabs and then make the scene again
 * with TestGame.ReturnToWorld, or open a popup afterwards, so those edits show. Server traffic
 * comes either from TestGame.Replies, which reshapes the answers for one test, or from a request
 * component added to WebConnector whose Ack is called with a reply written in the test. Most tests
 * end by checking that EngineLoop.Errors stayed empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class WorldMapTests
{
	// A press on a button under the script's object, wired as the script wires its buttons when it
	// starts (a placeholder prefab makes the button only when it is looked up).
	public static void PressChild(MonoBehaviour owner, string path, string method = "Message")
	{
		// The button is looked up under the owner first, so it exists before anything is wired.
		UIButton button = owner.transform.Find(path).GetComponent<UIButton>();
		// Unlike TownTests.Press, the wiring is put on the owner's own object rather than on the
		// button, and the button found under it reaches the owner's method.
		SceneDirector.BuildButtonMessage(owner.gameObject, owner, method);
		TestGame.Press(button);
	}

	private static void PressMenu(string name)
	{
		// Global menu buttons are handled by the global menu's own Message, so each menu press
		// goes through it.
		PressChild(((WorldScene)SceneDirector.GetCurScene())._globalMenu, name);
	}

	// The search map prefab holds one tile of each world the town shows; a blank placeholder has none.
	private static void AddSearchTile(int worldId)
	{
		// The edits below are made on the object GetObject returns, and the search popup opened
		// afterwards shows them.
		GameObject map = ResManager.GetObject("World/", "Prefab_Search_World_1");
		GameObject tile = map.transform.Find("Scroll/World" + worldId).gameObject;
		// The tag, the sprite, the button and a CompSearchWorld holding the world id are all set
		// on the tile before any search popup is opened.
		tile.tag = "SearchArea";
		// The results of these two lookups are discarded. They are kept for their effect of making
		// the sprite and button on the tile.
		tile.GetComponent<UISprite>();
		tile.GetComponent<UIButton>();
		tile.AddComponent<CompSearchWorld>()._worldID = worldId;
	}

	// The text of the last instance message shown.
	public static string LastInstanceMsg()
	{
		// getLastPanel is the most recent message panel, and the Msg label under its
		// InstanceMsgData holds the text.
		return InstanceMsg.Instance.getLastPanel().GetComponentInChildren<InstanceMsgData>().transform.Find("Msg").GetComponent<UILabel>().text;
	}

	// A world of the world list reply.
	private static string WorldJson(int idx, int worldId, long essenceIdx)
	{
		// State is always 1 here. For example, WorldJson(32, 2, 501) gives
		// {"_idx":32,"_worldId":2,"_state":1,"_findEssenceIdx":501}, and an essence idx of 0 is
		// used for a world that found no essence.
		return "{\"_idx\":" + idx + ",\"_worldId\":" + worldId + ",\"_state\":1,\"_findEssenceIdx\":" + essenceIdx + "}";
	}

	public static T Popup<T>(PopupManager.PopupType type) where T : PopupBase
	{
		T popup = PopupManager.Instance.GetPopupScript<T>(type);
		// The message names the popup type, so a failing test says which popup was not open.
		Assert.True(popup != null, type + " is not open");
		return popup;
	}

	[Fact]
	public void ExploreSendsACharacterToTheSelectedWorld()
	{
		TestGame.StartToWorld();
		AddSearchTile(3);
		Inventory inventory = Global.Instance.GetInventory();
		// World 3 has no record before the explore, so its record appearing shows that the request
		// went through.
		Assert.Null(inventory.GetWorld(3));

		PressMenu("Search");
		PopupSearch search = Popup<PopupSearch>(PopupManager.PopupType.Search);
		// This is the tile that AddSearchTile edited, found under the popup's first search root.
		GameObject tile = search.transform.Find("SearchWorld/SearchWorldRoot_1/Scroll/World3").gameObject;
		TestGame.Press(tile.GetComponent<UIButton>());
		// Search, with world 3 selected, opens the character choice.
		search.Message(TestGame.Button(search.gameObject, "Search"));

		PopupSearchCharacter choose = Popup<PopupSearchCharacter>(PopupManager.PopupType.SearchCharacter);
		// Ten frames are run before Searching is pressed on the choice popup.
		TestGame.RunFrames(10);
		// An explore request within a second of the last one is dropped (a search report sends them).
		System.Threading.Thread.Sleep(1000);
		choose.Message(TestGame.Button(choose.gameObject, "Searching"));
		// Frames are run until world 3 has a record, up to the limit of 300 passed in.
		Assert.True(TestGame.RunUntil(() => inventory.GetWorld(3) != null, 300));

		Assert.Equal(1, inventory.GetSearchWorldCount());
		// String 51013 is formatted with the 1 search in use and the maximum from
		// GetMaxSearchWorldCount.
		Assert.Equal(string.Format(TableManager.String(51013), 1, inventory.GetMaxSearchWorldCount()),
			search.transform.Find("SearchCountLabel").GetComponent<UILabel>().text);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void ARegionNeedingTheBondOfANeverExploredRegionShowsItCannotBeSearched()
	{
		TestGame.StartToWorld();
		AddSearchTile(3);
		// World 3 needs bond step 2 with world 1, which the player has never explored.
		WebConnector.Instance.Add<WWWGetWorld>().Ack("{\"_result\":1,\"_listData\":[" + WorldJson(32, 2, 0) + "]}");

		PressMenu("Search");
		PopupSearch search = Popup<PopupSearch>(PopupManager.PopupType.Search);
		TestGame.Press(search.transform.Find("SearchWorld/SearchWorldRoot_1/Scroll/World3").GetComponent<UIButton>());
		// In place of the Search button, the popup shows ImPossibleSearchBtn.
		Assert.True(search.transform.Find("ImPossibleSearchBtn").gameObject.activeSelf);
		Assert.False(search.transform.Find("Search").gameObject.activeSelf);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void HonorRankingShowsTheTopHundredAndTheGuestsOwnRecord()
	{
		TestGame.StartToWorld();

		// The popup is shown without a menu press. InitPopup then starts its request.
		PopupLevelRanking ranking = PopupManager.Instance.Show<PopupLevelRanking>(PopupManager.PopupType.LevelRanking, Define.PopupAnimation.Open, true);
		ranking.InitPopup();
		Transform grid = ranking.transform.Find("ScrollView/Grid");
		// The ranking comes by request, so frames are run until the grid gets rows, up to 300.
		Assert.True(TestGame.RunUntil(() => grid.childCount > 0, 300));

		// The guest, ranked 150, fills MyRecord only; the two others are listed.
		Assert.Equal(2, grid.childCount);
		Assert.Equal("Sela", grid.GetChild(0).Find("On/Info/Name").GetComponent<UILabel>().text);
		// String 63509 is formatted with 150, the guest's rank, which the list itself does not
		// reach.
		Assert.Equal(string.Format(TableManager.String(63509), 150), ranking.transform.Find("MyRecord/Ranking").GetComponent<UILabel>().text);
		Assert.Equal("Guest", ranking.transform.Find("MyRecord/Name").GetComponent<UILabel>().text);

		// Opened again, it draws the week's ranking it holds, with no request.
		PopupManager.Instance.Close(ranking.gameObject, Define.PopupAnimation.None);
		TestGame.RunFrames(2);
		ranking = PopupManager.Instance.Show<PopupLevelRanking>(PopupManager.PopupType.LevelRanking, Define.PopupAnimation.Open, true);
		ranking.InitPopup();
		// No WWWGetHonorRanking on the connector means the second open made no request.
		Assert.Null(WebConnector.Instance.GetComponent<WWWGetHonorRanking>());
		Assert.Equal(2, ranking.transform.Find("ScrollView/Grid").childCount);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void AFailedRankingReplyFreesTheRankingPopups()
	{
		// The server refuses the income of each turn.
		using (new TestGame.Replies(("content/rank/getIncomeEachTurnRanking", "{\"_result\":2}")))
		{
			TestGame.StartToWorld();

			// An Ack with _result 2 is a refusal. The popup shows message 63510 and leaves the
			// record's name empty.
			PopupLevelRanking level = PopupManager.Instance.Show<PopupLevelRanking>(PopupManager.PopupType.LevelRanking, Define.PopupAnimation.Open, true);
			level.InitPopup();
			WebConnector.Instance.Add<WWWGetHonorRanking>().Ack("{\"_result\":2}");
			Assert.Equal(TableManager.String(63510), LastInstanceMsg());
			Assert.Equal("", level.transform.Find("MyRecord/Name").GetComponent<UILabel>().text);

			PopupIncomeRanking income = PopupManager.Instance.Show<PopupIncomeRanking>(PopupManager.PopupType.IncomeRanking, Define.PopupAnimation.Open, true);
			income.InitPopup();
			// The income request is refused the same way, with the same message.
			WebConnector.Instance.Add<WWWGetIncomeRanking>().Ack("{\"_result\":2}");
			Assert.Equal(TableManager.String(63510), LastInstanceMsg());
			// Freed, the popup takes the other tab's request.
			income.UpdateTab(PopupIncomeRanking.eWeek.prev);
			// The On marker of the last-week tab showing means the refused request no longer holds
			// the popup.
			Assert.True(income.transform.Find("TabLastWeek/On").gameObject.activeSelf);

			// Once the weeks' lists are in (only the request made above is left), the each-turn tab asks; its refusal
			// frees the tabs too.
			Assert.True(TestGame.RunUntil(() => WebConnector.Instance.GetComponents<WWWGetIncomeRanking>().Length == 1));
			// cur_turn asks for the each-turn list, which the Replies above refuse.
			income.UpdateTab(PopupIncomeRanking.eWeek.cur_turn);
			// The refused request's component leaves the connector, so waiting for it to go is
			// waiting for the refusal to be handled.
			Assert.True(TestGame.RunUntil(() => WebConnector.Instance.GetComponent<WWWGetIncomeEachTurnRanking>() == null));
			income.UpdateTab(PopupIncomeRanking.eWeek.prev);
			// The tab switch after that refusal is taken too.
			Assert.True(income.transform.Find("TabLastWeek/On").gameObject.activeSelf);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void ACompletedMissionIsNoticedAndItsRewardTaken()
	{
		TestGame.StartToWorld();
		Inventory inventory = Global.Instance.GetInventory();
		WorldScene scene = (WorldScene)SceneDirector.GetCurScene();

		// The server's answer to a progress report that completes mission 101.
		WebConnector.Instance.Add<WWWMissionProgress>().Ack("{\"_result\":1,\"_listData\":[{\"_missionId\":101,\"_curValue\":3,\"_isReward\":false}],\"_completeList\":[101]}");
		MissionQuickNoticeInfo notice = QuickNotice.Instance.GetComponentInChildren<MissionQuickNoticeInfo>();
		Assert.NotNull(notice);
		// The notice text is mission 101's own description from the table.
		Assert.Equal(TableManager.Instance.GetMission(101).GetDesc(), notice.transform.Find("Root/Desc").GetComponent<UILabel>().text);

		// The icon of mission group 1, wired as InitMissionInfo wires the icons.
		Transform icons = scene._globalMenu.transform.Find("Background/Mission");
		// The icon named 1 stands for mission group 1, and its New marker shows that the group
		// holds a completed mission.
		UIButton icon = icons.Find("1").GetComponent<UIButton>();
		SceneDirector.BuildButtonMessage(icons.gameObject, scene._globalMenu, "MissionMessage");
		Assert.True(icon.transform.Find("New").gameObject.activeSelf);
		TestGame.Press(icon);
		// Pressing group 1's icon opens the beginner missions popup.
		PopupMission mission = Popup<PopupMission>(PopupManager.PopupType.MissionBeginner);
		// Two frames let the popup draw its rows before they are read.
		TestGame.RunFrames(2);

		// The completed mission is listed first; its reward goes to the server.
		CompMission row = mission.GetComponentsInChildren<CompMission>(true)[0];
		// Rows are named by mission id, so the completed mission 101 is first.
		Assert.Equal("101", row.name);
		// GetReward sits under the row and is wired to the row's Message.
		PressChild(row, "GetReward");
		Assert.True(TestGame.RunUntil(() => inventory.GetMission(101, false)._isReward, 300));

		// 1550 is the gold expected once mission 101's reward is taken.
		Assert.Equal(1550, Global.Instance._GameData._gold);
		Assert.NotNull(PopupManager.Instance.GetPopupScript<PopupMissionRewardGet>(PopupManager.PopupType.MissionRewardGet));
		// The popup shows the rewarded mission last now.
		CompMission[] rows = mission.GetComponentsInChildren<CompMission>(true);
		// After the reward, mission 102 leads the list.
		Assert.Equal("102", rows[0].name);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void TodaysLoginRewardIsTakenFromTheDailyLoginEvent()
	{
		TestGame.StartToWorld();
		Inventory inventory = Global.Instance.GetInventory();

		PressMenu("DailyLoginEvent");
		PopupDailyLoginEvent popup = Popup<PopupDailyLoginEvent>(PopupManager.PopupType.DailyLoginEvent);
		// Day rows are named DayN under the reward grid, and each carries a CompLoginEvent.
		CompLoginEvent day3 = popup.transform.Find("RewardList/ScrollView/Grid/Day3").GetComponent<CompLoginEvent>();
		CompLoginEvent day4 = popup.transform.Find("RewardList/ScrollView/Grid/Day4").GetComponent<CompLoginEvent>();
		Assert.True(day3.transform.Find("CompleteMark").gameObject.activeSelf);
		Assert.True(day4.transform.Find("Today").gameObject.activeSelf);
		Assert.False(day4.transform.Find("CompleteMark").gameObject.activeSelf);
		// Before anything is taken, day 3 is marked done and day 4 is today, with its get button
		// shown.
		Assert.True(day4.transform.Find("GetRewardBtn").gameObject.activeSelf);

		PressChild(day4, "GetRewardBtn");
		// Day 4's _checkDayReward turns true once the reply is taken.
		Assert.True(TestGame.RunUntil(() => inventory.GetLoginEventReward(4)._checkDayReward, 300));

		// 1600 is the gold expected once day 4's reward is added.
		Assert.Equal(1600, Global.Instance._GameData._gold);
		Assert.True(day4.transform.Find("CompleteMark").gameObject.activeSelf);
		Assert.False(day4.transform.Find("GetRewardBtn").gameObject.activeSelf);
		// After the reward, the row swaps its get button for AfterRewardBtn and marks the day
		// done.
		Assert.True(day4.transform.Find("AfterRewardBtn").gameObject.activeSelf);
		Assert.NotNull(PopupManager.Instance.GetPopupScript<PopupDailyLoginEventGetReward>(PopupManager.PopupType.DailyLoginEventGetReward));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void AWorldListReplacesTheWorldsAndAsksForTheEssencesFoundInThem()
	{
		TestGame.StartToWorld();
		Inventory inventory = Global.Instance.GetInventory();
		// World 1 is in the starting world list.
		Assert.NotNull(inventory.GetWorld(1));

		// Worlds 2 and 3 found the same essence, world 1 is gone.
		WWWGetWorld www = WebConnector.Instance.Add<WWWGetWorld>();
		// Three worlds: worlds 2 and 3 both found essence 501, and world 4 found none (0).
		www.Ack("{\"_result\":1,\"_listData\":[" + WorldJson(32, 2, 501) + "," + WorldJson(33, 3, 501) + "," + WorldJson(34, 4, 0) + "]}");

		// The list replaces the old worlds, so world 1 is gone.
		Assert.Null(inventory.GetWorld(1));
		// World 3 now holds the idx the new list gave it, 33.
		Assert.Equal(33, inventory.GetWorld(3)._idx);
		// The essence list holds 501 once: the duplicate is dropped and the 0 of world 4 is left
		// out.
		Assert.Equal(new List<long> { 501 }, inventory.GetEssenceIdxListFromWorld());
		WWWGetEssence essence = WebConnector.Instance.GetComponent<WWWGetEssence>();
		Assert.NotNull(essence);
		// The essence request carries the same idx list and is made with _openPopup false.
		Assert.Equal(new List<long> { 501 }, essence._inputParam._idxList);
		Assert.False(essence._inputParam._openPopup);

		// No essence found: nothing asked.
		UnityEngine.Object.DestroyImmediate(essence);
		WebConnector.Instance.Add<WWWGetWorld>().Ack("{\"_result\":1,\"_listData\":[" + WorldJson(32, 2, 0) + "]}");
		Assert.Empty(inventory.GetEssenceIdxListFromWorld());
		Assert.Null(WebConnector.Instance.GetComponent<WWWGetEssence>());
	}

	[Fact]
	public void TheSearchReportTakesTheFinishedExplorationsResult()
	{
		TestGame.StartToWorld();
		Inventory inventory = Global.Instance.GetInventory();
		inventory.AddTutorial((int)DesignTutorial.Group.SearchReport);

		// World 3 explored by Kato since the first turn, its turns run out.
		WebConnector.Instance.Add<WWWGetWorld>().Ack("{\"_result\":1,\"_listData\":[{\"_idx\":33,\"_worldId\":3,\"_state\":3,\"_charId\":1004,\"_charIdx\":4,\"_totalTurn\":0}]}");
		Assert.Single(inventory.GetSearchCompleteWorldList());
		// The guest still has explore action points before the report opens.
		Assert.True(0 < Global.Instance._GameData._exploreActionPoint);

		PressMenu("SearchReport");
		PopupSearchReport report = Popup<PopupSearchReport>(PopupManager.PopupType.SearchReport);
		// Frames are run until the report's data manager holds one entry, up to 300.
		Assert.True(TestGame.RunUntil(() => Global.Instance._searchReportDataManager.Count == 1, 300));

		SearchReportData data = Global.Instance._searchReportDataManager.Get(3);
		// The entry for world 3 records a found monster, and world 3's record now names monster
		// 2003.
		Assert.True(data._findMonster);
		Assert.Equal(2003, inventory.GetWorld(3)._findMonsterId);
		// The character is sent out again on the same world.
		Assert.True(TestGame.RunUntil(() => inventory.GetWorld(3)._charIdx == 4, 300));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void ABossInTheSearchReportsSearchTabOpensOnATap()
	{
		// World 3's exploration finds the golem (2101), a boss, left for an hour; it stays there when explored again.
		double limit = (DateTime.UtcNow.AddHours(10) - new DateTime(1970, 1, 1)).TotalMilliseconds;
		// One action rewrites _data in both the result reply and the re-explore reply, so the boss
		// is kept in world 3 after the new explore.
		Action<System.Text.Json.Nodes.JsonNode> boss = r => { r["_data"]["_findMonsterId"] = 2101; r["_data"]["_findBossMonsterIdx"] = 55; r["_data"]["_findMonsterLimitDouble"] = limit; };
		using TestGame.Replies replies = new TestGame.Replies(
			TestGame.Reply("content/world/resultExploreWorld", boss), TestGame.Reply("content/world/exploreWorld", boss),
			("content/world/getWorldBoss", "{\"_result\":1,\"_data\":{\"_idx\":55,\"_monsterId\":2101,\"_hp\":300,\"_userId\":1,\"_killLimitDouble\":" + limit + "}}"));
		TestGame.StartToWorld();
		Global.Instance.GetInventory().AddTutorial((int)DesignTutorial.Group.SearchReport);
		WebConnector.Instance.Add<WWWGetWorld>().Ack("{\"_result\":1,\"_listData\":[{\"_idx\":33,\"_worldId\":3,\"_state\":3,\"_charId\":1004,\"_charIdx\":4,\"_totalTurn\":0}]}");
		// The monster card prefab is a button.
		ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard").GetComponent<UIButton>();

		PressMenu("SearchReport");
		PopupSearchReport report = Popup<PopupSearchReport>(PopupManager.PopupType.SearchReport);
		Assert.True(TestGame.RunUntil(() => Global.Instance._searchReportDataManager.Count == 1, 300));
		Transform tab = report.transform.Find("SearchDetailBtn");
		UIButton off = tab.Find("Off").GetComponent<UIButton>();
		// The Off button is wired to the report's OnTap on the tab's own object, and pressing it
		// switches the report to its search tab.
		SceneDirector.BuildButtonMessage(tab.gameObject, report, "OnTap");
		TestGame.Press(off);
		// The row for world 3 holds the monster card under MonsterPosotion, and the card's first
		// child carries the button that is pressed.
		TestGame.Press(report.transform.Find("SearchRoot/ScrollView/Grid/World 3 Report/MonsterPosotion").GetChild(0).GetComponent<UIButton>());

		// Opening the boss popup needs the getWorldBoss request first, so frames are run until
		// FindMonster is open.
		Assert.True(TestGame.RunUntil(() => PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.FindMonster), 300), "no boss popup");
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void FastSearchOffersOnlyTheScoutsNotExploring()
	{
		TestGame.StartToWorld();

		// Kato (1004) is the guest's only scout (job type 2).
		PressMenu("FastSearch");
		PopupFastSearch fast = Popup<PopupFastSearch>(PopupManager.PopupType.FastSearch);
		CharacterCard[] cards = fast.transform.Find("Info/ScrollView/Grid").GetComponentsInChildren<CharacterCard>(true);
		// The popup offers one card, whose design id is 1004.
		Assert.Single(cards);
		Assert.Equal(1004, cards[0]._data._designId);
		// Closed with no animation, and two frames are run before the popup is opened again.
		PopupManager.Instance.Close(fast.gameObject, Define.PopupAnimation.None);
		TestGame.RunFrames(2);

		// Out exploring, he is not offered.
		WebConnector.Instance.Add<WWWGetWorld>().Ack("{\"_result\":1,\"_listData\":[{\"_idx\":33,\"_worldId\":3,\"_state\":3,\"_charId\":1004,\"_charIdx\":4,\"_totalTurn\":1}]}");
		PressMenu("FastSearch");
		fast = Popup<PopupFastSearch>(PopupManager.PopupType.FastSearch);
		Assert.Empty(fast.transform.Find("Info/ScrollView/Grid").GetComponentsInChildren<CharacterCard>(true));
		// String 51013 is formatted with 1 search in use out of 2.
		Assert.Equal(string.Format(TableManager.String(51013), 1, 2), fast.transform.Find("Info/SearchCountLabel").GetComponent<UILabel>().text);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void AScoutHeldInTheFastSearchIsDroppedOnAWorldToExploreIt()
	{
		TestGame.StartToWorld();
		PopupFastSearch fast = DropTheScoutOnWorld3();
		// Frames are run until world 3 has a record that holds character idx 4, the scout dropped
		// on it.
		Assert.True(TestGame.RunUntil(() => Global.Instance.GetInventory().GetWorld(3) != null && Global.Instance.GetInventory().GetWorld(3)._charIdx == 4, 300), "no explore");

		// _characterCardObj is the static card held, and it is cleared once the card is dropped.
		Assert.Null(CompFastSearch._characterCardObj);
		// The dropped scout is out exploring now, so the grid offers no card, and the count reads
		// 1 of 2.
		Assert.Empty(fast.transform.Find("Info/ScrollView/Grid").GetComponentsInChildren<CharacterCard>(true));
		Assert.Equal(string.Format(TableManager.String(51013), 1, 2), fast.transform.Find("Info/SearchCountLabel").GetComponent<UILabel>().text);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void AScoutDroppedOnALockedAreaIsRefused()
	{
		// World 3 needs the Meadow's (world 1) second intimacy, which the guest has not reached here.
		using TestGame.Replies replies = new TestGame.Replies(TestGame.Reply("content/world/getWorld", r => r["_listData"][0]["_intimacy"] = 0));
		TestGame.StartToWorld();
		DropTheScoutOnWorld3();
		TestGame.RunFrames(30);

		// The drop is refused before any request: message 53582 is shown, no WWWExploreWorld is
		// made and world 3 gets no record.
		Assert.Equal(TableManager.String(53582), LastInstanceMsg());
		Assert.Null(WebConnector.Instance.GetComponent<WWWExploreWorld>());
		Assert.Null(Global.Instance.GetInventory().GetWorld(3));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void AScoutKeptForBattleAndThenLiftedOverNoWorldExploresNothing()
	{
		// Kato (idx 4) is in the battle list, so a drop asks first; the player declines.
		TestGame.StartToWorld();
		// The option is set to "4", the scout's idx.
		Option.SetOption(Option.OptionType.BattleCharList, "4");
		PopupFastSearch fast = DropTheScoutOnWorld3();
		TestGame.RunFrames(2);
		// Close on the two-button message box declines the drop.
		TestGame.Press(TestGame.Button(MsgBox.Instance.gameObject, "MsgBox_Two_Parent/MsgBox_Two/Close"));

		// With world 3 scrolled far away, he is picked up again and lifted over no world: nothing is asked.
		((WorldScene)SceneDirector.GetCurScene()).GetWorldManager().FindCompWorld(3).transform.position = new Vector3(1000f, 1000f, 0f);
		// The first finger's lift ends its press, then a new one starts.
		PressTheScout(fast, false);
		// A new touch begins at three quarters of the screen height, on the card, as in
		// DropTheScoutOnWorld3.
		Input.SetTouches(new Touch { position = new Vector2(Screen.width * 0.5f, Screen.height * 0.75f), phase = TouchPhase.Began });
		PressTheScout(fast, true);
		// After 12 frames of holding, the card is picked up.
		TestGame.RunFrames(12);
		Assert.NotNull(CompFastSearch._characterCardObj);
		// With no touches left, the finger is lifted with no drop area under it.
		Input.SetTouches();
		TestGame.RunFrames(2);

		Assert.Null(CompFastSearch._characterCardObj);
		// No message box is open, so nothing was asked of the player.
		Assert.False(MsgBox.Instance.IsMsgBoxOpen());
		Assert.Empty(EngineLoop.Errors);
	}

	// Kato, held in the fast search, lifted over world 3's area.
	private static PopupFastSearch DropTheScoutOnWorld3()
	{
		// World 3's area on the map, with the drop area that the map prefab gives it, under the finger.
		Vector2 finger = new Vector2(Screen.width * 0.5f, Screen.height * 0.25f);
		// World 3's area is edited on the map prefab, and ReturnToWorld then makes the map again
		// with it.
		GameObject map = ResManager.GetObject("World/", "Prefab_World");
		GameObject area = map.transform.Find("WorldRoot/World/World3").gameObject;
		// This lookup is kept for its effect of making the area's sprite.
		area.GetComponent<UISprite>();
		area.AddComponent<CompWorld>()._worldID = 3;
		GameObject drop = area.transform.Find("FastSearch").gameObject;
		// The drop area is a trigger collider tagged FastSearchArea.
		drop.tag = "FastSearchArea";
		drop.AddComponent<BoxCollider>().isTrigger = true;
		// The drop area is placed at the world point under the finger, as UICamera's main camera
		// maps it.
		drop.transform.position = UICamera.mainCamera.ScreenToWorldPoint(finger);
		TestGame.ReturnToWorld();
		// Ten frames let the rebuilt map come up before the fast search is opened.
		TestGame.RunFrames(10);

		PressMenu("FastSearch");
		PopupFastSearch fast = Popup<PopupFastSearch>(PopupManager.PopupType.FastSearch);
		// A finger held on Kato's card picks him up; moved over world 3 and lifted, he explores it.
		Input.SetTouches(new Touch { position = new Vector2(Screen.width * 0.5f, Screen.height * 0.75f), phase = TouchPhase.Began });
		// The card is pressed through its non-public handler while the touch is held.
		PressTheScout(fast, true);
		TestGame.RunFrames(12);
		Assert.NotNull(CompFastSearch._characterCardObj);
		// A touch at the finger's point, a quarter of the screen height, moves the held card over
		// world 3's drop area.
		Input.SetTouches(new Touch { position = finger, phase = TouchPhase.Began });
		TestGame.RunFrames(2);
		// Clearing the touches lifts the finger. Callers run frames or wait for what follows.
		Input.SetTouches();
		return fast;
	}

	// Kato's card in the fast search, pressed or let go.
	private static void PressTheScout(PopupFastSearch fast, bool pressed)
	{
		CharacterCard card = fast.transform.Find("Info/ScrollView/Grid").GetComponentInChildren<CharacterCard>(true);
		// BaseCard.OnPress is not public, so it is called through reflection with the pressed
		// flag.
		typeof(BaseCard).GetMethod("OnPress", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(card, new object[] { pressed });
	}

	[Fact]
	public void ACampBuiltFromTheSearchShowsOnTheMapAndASecondIsRefused()
	{
		TestGame.StartToWorld();
		AddSearchTile(1);
		CompWorld world = World1OnTheMap();

		PopupCampShop shop = OpenCampShop();
		shop.Message(TestGame.Button(shop.gameObject, "Construct"));
		// Frames are run until world 1 holds a camp in the inventory, up to 300.
		Assert.True(TestGame.RunUntil(() => Global.Instance.GetInventory().GetWorldCamp(1) != null, 300));
		TestGame.RunFrames(30);
		// World 1's record now names camp 6001.
		Assert.Equal(6001, Global.Instance.GetInventory().GetWorld(1)._campId);
		// Its icon: level 1, nothing gathered yet.
		Assert.Equal("1", world.transform.Find("Camp/CampIcon/Lv").GetComponent<UILabel>().text);
		Assert.False(world.transform.Find("Camp/CampIcon/RewardStack").gameObject.activeSelf);

		// The construct left the camp info and the search popup open, so both are closed before
		// the shop is opened again.
		PopupManager.Instance.Close(PopupManager.PopupType.CampInfo, Define.PopupAnimation.None);
		PopupManager.Instance.Close(PopupManager.PopupType.Search, Define.PopupAnimation.None);
		TestGame.RunFrames(2);
		shop = OpenCampShop();
		shop.Message(TestGame.Button(shop.gameObject, "Construct"));
		// A second camp in world 1 is refused with message 53622, and no construct request is
		// made.
		Assert.Equal(TableManager.String(53622), LastInstanceMsg());
		Assert.Null(WebConnector.Instance.GetComponent<WWWConstructWorldCamp>());
		Assert.Empty(EngineLoop.Errors);
	}

	// World 1's area on the map, as the map prefab holds it, once the map is made again.
	private static CompWorld World1OnTheMap()
	{
		GameObject map = ResManager.GetObject("World/", "Prefab_World");
		GameObject area = map.transform.Find("WorldRoot/World/World1").gameObject;
		// This lookup is kept for its effect of making the BoxCollider under Colliders.
		area.transform.Find("Colliders/Box").GetComponent<BoxCollider>();
		area.AddComponent<CompWorld>()._worldID = 1;
		TestGame.ReturnToWorld();
		TestGame.RunFrames(10);
		// The CompWorld for world 1 is taken from the world manager of the map just made.
		return ((WorldScene)SceneDirector.GetCurScene()).GetWorldManager().FindCompWorld(1);
	}

	[Fact]
	public void ACampOnTheMapShowsWhatItGathersUntilReportedAndGoesWhenDemolished()
	{
		// World 1 holds camp 801, worked by character 1, with nothing gathered.
		string camp = "{\"_result\":1,\"_data\":{\"_campIdx\":801,\"_campId\":6001,\"_worldId\":1,\"_level\":1,\"_characterIdx\":1,\"_itemCount\":0,\"_endTimeDouble\":4102444800000}}";
		using TestGame.Replies replies = new TestGame.Replies(TestGame.Reply("content/world/getWorld", r => r["_listData"][0]["_campId"] = 6001), ("content/world/getInfoWorldCamp", camp));
		TestGame.StartToWorld();
		// Camp 801 reaches the inventory from the requests made as the world scene starts.
		Assert.True(TestGame.RunUntil(() => Global.Instance.GetInventory().GetWorldCamp(1) != null, 300));
		CompWorld world = World1OnTheMap();

		// The map asks for the camp's calculation at once: three items gathered stack on its icon.
		Assert.True(TestGame.RunUntil(() => Global.Instance.GetInventory().GetWorldCamp(1)._itemCount == 3, 300));
		Transform icon = world.transform.Find("Camp/CampIcon");
		Assert.Equal("1", icon.Find("Lv").GetComponent<UILabel>().text);
		Assert.True(icon.Find("RewardStack").gameObject.activeSelf);
		// The stack's label shows the count gathered, 3.
		Assert.Equal("3", icon.Find("RewardStack/Label").GetComponent<UILabel>().text);

		// A press on the stack reports them; none are left.
		PressChild(world, "Camp/CampIcon/RewardStack", "WorldMessage");
		// Once the report is taken, the camp holds 0 items and the stack hides.
		Assert.True(TestGame.RunUntil(() => Global.Instance.GetInventory().GetWorldCamp(1)._itemCount == 0, 300));
		Assert.False(icon.Find("RewardStack").gameObject.activeSelf);
		// Popup fails the test if the report popup did not open.
		Popup<PopupCampReport>(PopupManager.PopupType.CampReport);
		PopupManager.Instance.Close(PopupManager.PopupType.CampReport, Define.PopupAnimation.None);

		// Taken down from its info, the camp leaves the map.
		PressChild(world, "Camp/CampIcon", "WorldMessage");
		PopupCampInfo info = Popup<PopupCampInfo>(PopupManager.PopupType.CampInfo);
		info.Message(TestGame.Button(info.gameObject, "Demolish"));
		// The confirm box is the message box's last child, and its first child holds Yes.
		TestGame.Press(TestGame.Button(MsgBox.Instance.transform.GetChild(MsgBox.Instance.transform.childCount - 1).GetChild(0).gameObject, "Yes"));
		Assert.True(TestGame.RunUntil(() => Global.Instance.GetInventory().GetWorldCamp(1) == null, 300));
		// After the demolish, world 1 holds no camp and its Camp object hides.
		Assert.False(world.transform.Find("Camp").gameObject.activeSelf);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void AFoundDungeonInTheVillageLeavesItsAreaWorking()
	{
		// The village (world 1) has found the Slime cave (4001) for a while yet; the village shows no dungeon.
		using TestGame.Replies replies = new TestGame.Replies(TestGame.Reply("content/world/getWorld", r => { r["_listData"][0]["_findDungeonId"] = 4001; r["_listData"][0]["_findDungeonLimitDouble"] = 4102444800000; }));
		TestGame.StartToWorld();
		CompWorld world = World1OnTheMap();
		// After 90 frames, the area still has no dungeon root.
		TestGame.RunFrames(90);

		Assert.Null(world.GetDungeonRoot());
		Assert.Empty(EngineLoop.Errors);
	}

	// The camp shop of world 1, from the search map.
	private static PopupCampShop OpenCampShop()
	{
		PressMenu("Search");
		PopupSearch search = Popup<PopupSearch>(PopupManager.PopupType.Search);
		// Pressing world 1's tile selects it, and Camp then opens the camp shop for it.
		TestGame.Press(search.transform.Find("SearchWorld/SearchWorldRoot_1/Scroll/World1").GetComponent<UIButton>());
		search.Message(TestGame.Button(search.gameObject, "Camp"));
		return Popup<PopupCampShop>(PopupManager.PopupType.CampShop);
	}

	[Fact]
	public void AnEventBoxOpensOncePerEvent()
	{
		TestGame.StartToWorld();
		// This is the game data's own dictionary, so clearing it below changes what the popup
		// reads.
		Dictionary<int, RandomboxEventPramOutPutData> opened = Global.Instance._GameData._randomboxEventOpenList;
		Assert.True(opened.ContainsKey(1));

		// Box 1 is sold on its sale day; the guest has opened it.
		PopupEventBox box = PopupManager.Instance.Show<PopupEventBox>(PopupManager.PopupType.EventBox, Define.PopupAnimation.Open);
		// InitPopup takes the time to show the box at; the fixed time given falls on box 1's sale
		// day.
		box.InitPopup(new DateTime(2020, 1, 1, 12, 0, 0));
		UILabel count = box.transform.Find("BoxCountLabel").GetComponent<UILabel>();
		// String 100306 is formatted with 0 and 1 while box 1 counts as opened.
		Assert.Equal(string.Format(TableManager.String(100306), 0, 1), count.text);
		box.Message(TestGame.Button(box.gameObject, "BoxOpen"));
		// Opening is refused with message 53675, and no open request is made.
		Assert.Equal(TableManager.String(53675), LastInstanceMsg());
		Assert.Null(WebConnector.Instance.GetComponent<WWWEventRandomboxOpen>());

		// Not yet opened: the box opens for its items.
		opened.Clear();
		// UpdateBox redraws the count from the cleared list, giving 1 and 1.
		box.UpdateBox();
		Assert.Equal(string.Format(TableManager.String(100306), 1, 1), count.text);
		box.Message(TestGame.Button(box.gameObject, "BoxOpen"));
		// Frames are run until the open reply puts box 1 back in the list.
		Assert.True(TestGame.RunUntil(() => opened.ContainsKey(1), 300));

		Assert.Equal(string.Format(TableManager.String(100306), 0, 1), count.text);
		// After the box opens, the guest holds 900 of item 3301.
		Assert.Equal(900, Global.Instance.GetInventory().GetItemCount(3301));
		Assert.NotNull(PopupManager.Instance.GetPopupScript<PopupEventBoxReward>(PopupManager.PopupType.EventBoxReward));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void WithoutAGuildTheGuildRankingListsTheOthersOnly()
	{
		TestGame.StartToWorld();
		// A _guildId under 1 is checked as the guest having no guild.
		Assert.True(Global.Instance._GameData._guildId < 1);

		PopupGuildRanking ranking = PopupManager.Instance.Show<PopupGuildRanking>(PopupManager.PopupType.GuildRanking);
		// InitPopup is given that guild id, and the popup asks for the ranking.
		ranking.InitPopup(Global.Instance._GameData._guildId);
		Transform grid = ranking.transform.Find("ScrollView/Grid");
		Assert.True(TestGame.RunUntil(() => grid.childCount == 2, 300));

		Assert.Equal("Dawn", grid.GetChild(0).Find("On/Info/Name").GetComponent<UILabel>().text);
		// The record is formatted with {0:N0}, so 4200 shows with the current culture's group
		// separator.
		Assert.Equal(string.Format("{0:N0}", 4200L), grid.GetChild(0).Find("On/Info/Record").GetComponent<UILabel>().text);
		// The second row shows the nation_2 sprite.
		Assert.Equal("nation_2", grid.GetChild(1).Find("On/Info/Nation").GetComponent<UISprite>().spriteName);
		// With no guild, the record row shows "-".
		Assert.Equal("-", ranking.transform.Find("MyRecord/Name").GetComponent<UILabel>().text);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void OnADesktopTheFriendsListHasNoInvite()
	{
		TestGame.StartToWorld();

		PressMenu("Friends");
		PopupFriends friends = Popup<PopupFriends>(PopupManager.PopupType.Friends);

		// Not signed in to the platform: no friends, nothing to invite or refresh.
		Assert.Equal(string.Format(TableManager.String(63003), 0), friends.transform.Find("Count/Label").GetComponent<UILabel>().text);
		Assert.False(friends.transform.Find("Invite").GetComponent<UIButton>().isEnabled);
		// The Invite button is disabled and the refresh button hidden.
		Assert.False(friends.transform.Find("RefreshFriends").gameObject.activeSelf);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void AFriendsGameDataFillsTheirRowOnce()
	{
		// The reply gives one friend under key fb1, ranked 3.
		string reply = "{\"_result\":1,\"_dataList\":[{\"_id\":\"fb1\",\"_userId\":7,\"_userName\":\"Ann\",\"_honorPoint\":0,\"_lastLogoutTimeDouble\":0,\"_ranking\":3}]}";
		using (new TestGame.Replies(("content/account/getFriendsInfo", reply)))
		{
			TestGame.StartToWorld();
			// A friend of the platform's list (the stand-in signs no one in); the popup's rows wrap under its grid.
			FacebookManager.Friend friend = new FacebookManager.Friend { _userKey = "fb1", _nickname = "Ann F.", _imageUrl = "" };
			// The friend is added straight to the app friend list that the popup reads.
			FacebookManager.Instance.GetAppFriendList().Add(friend);
			// A UIWrapContent is put on the popup prefab's grid before the popup is made.
			ResManager.GetObject("Popup/", "Prefab_Popup_Friends").transform.Find("ScrollView/Grid").gameObject.AddComponent<UIWrapContent>();
			try
			{
				PressMenu("Friends");
				PopupFriends friends = Popup<PopupFriends>(PopupManager.PopupType.Friends);
				WWWGetFriendsInfo www = WebConnector.Instance.Add<WWWGetFriendsInfo>();
				www._inputParam._idList.Add("fb1");
				// The request is built by hand with id fb1 and sent with Req, and the Replies
				// above answer it.
				www.Req();

				// The row shows the friend's game data; loaded, the friend is not asked for again.
				Transform data = friends.transform.Find("ScrollView/Grid/fb1/FriendsData");
				Assert.True(TestGame.RunUntil(() => data.gameObject.activeSelf), "no friend data");
				Assert.Equal("Ann", data.Find("Name2").GetComponent<UILabel>().text);
				// String 63104 is formatted with the friend's rank, 3.
				Assert.Equal(string.Format(TableManager.String(63104), 3), data.Find("Ranking").GetComponent<UILabel>().text);
				// _isLoadServerData marks the friend as loaded.
				Assert.True(friend._isLoadServerData);
				TestGame.RunFrames(20);
				// Twenty frames later, no new friends request is on the connector.
				Assert.Null(WebConnector.Instance.GetComponent<WWWGetFriendsInfo>());
				Assert.Empty(EngineLoop.Errors);
			}
			finally
			{
				// The logout runs in finally, so it happens even when an assert fails.
				FacebookManager.Instance.Logout(true);
			}
		}
	}

	[Fact]
	public void AFinishedExplorationIsCompletedFromTheSearchMap()
	{
		TestGame.StartToWorld();
		AddSearchTile(3);
		Inventory inventory = Global.Instance.GetInventory();
		// World 3 explored by Kato since the first turn, its turns run out.
		WebConnector.Instance.Add<WWWGetWorld>().Ack("{\"_result\":1,\"_listData\":[" + WorldJson(31, 1, 0) + ",{\"_idx\":33,\"_worldId\":3,\"_state\":3,\"_charId\":1004,\"_charIdx\":4,\"_totalTurn\":0}]}");

		PressMenu("Search");
		PopupSearch search = Popup<PopupSearch>(PopupManager.PopupType.Search);
		TestGame.Press(search.transform.Find("SearchWorld/SearchWorldRoot_1/Scroll/World3").GetComponent<UIButton>());
		Assert.True(search.transform.Find("SearchComplete").gameObject.activeSelf);
		// For a finished world the popup shows SearchComplete, not SearchCancel.
		Assert.False(search.transform.Find("SearchCancel").gameObject.activeSelf);
		search.Message(TestGame.Button(search.gameObject, "SearchComplete"));
		// Completing is a server round trip, and it is done once the result popup is open.
		Assert.True(TestGame.RunUntil(() => PopupManager.Instance.GetPopupScript<PopupSearchResult>(PopupManager.PopupType.SearchResult) != null, 300));

		// World 3 no longer holds the character: idx 0.
		Assert.Equal(0, inventory.GetWorld(3)._charIdx);
		Assert.Equal(2003, inventory.GetWorld(3)._findMonsterId);
		PopupSearchResult result = Popup<PopupSearchResult>(PopupManager.PopupType.SearchResult);
		ItemCard card = result.transform.Find("RewardItem/ItemSet/Position1").GetComponentInChildren<ItemCard>();
		// The first reward slot of the result popup holds item 3101.
		Assert.Equal(3101, card._data._designId);
		// String 51013 is formatted with 0 searches in use out of 2.
		Assert.Equal(string.Format(TableManager.String(51013), 0, 2), search.transform.Find("SearchCountLabel").GetComponent<UILabel>().text);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void AnExplorationsSpeedUpShowsTheCashHeldOnItsCashCard()
	{
		TestGame.StartToWorld();
		// World 3 explored by Kato, ten turns left.
		WebConnector.Instance.Add<WWWGetWorld>().Ack("{\"_result\":1,\"_listData\":[" + WorldJson(31, 1, 0) + ",{\"_idx\":33,\"_worldId\":3,\"_state\":3,\"_charId\":1004,\"_charIdx\":4,\"_totalTurn\":10}]}");
		PopupSearchInfo info = PopupManager.Instance.Show<PopupSearchInfo>(PopupManager.PopupType.SearchInfo, Define.PopupAnimation.Open, true);
		// InitPopup is given world id 3.
		info.InitPopup(3);

		info.Message(TestGame.Button(info.gameObject, "Speed"));
		PopupSearchSpeedUp speedUp = Popup<PopupSearchSpeedUp>(PopupManager.PopupType.SearchSpeedUp);
		Transform cashCard = speedUp.transform.Find("ScrollView/Grid/2");
		// Card 2 is the cash card, and pressing it fills its count.
		TestGame.Press(cashCard.GetComponent<UIButton>());
		// The count is _cash plus _eventCash, formatted with {0:N0}.
		Assert.Equal(string.Format("{0:N0}", Global.Instance._GameData._cash + Global.Instance._GameData._eventCash), cashCard.Find("On/Count").GetComponent<UILabel>().text);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void NoExploreIsSentWhenAllSearchesAreOut()
	{
		TestGame.StartToWorld();
		AddSearchTile(3);
		// Characters 1 and 2 explore worlds 1 and 2: the guest's honor allows two searches. World 1's intimacy opens world 3.
		WebConnector.Instance.Add<WWWGetWorld>().Ack("{\"_result\":1,\"_listData\":[{\"_idx\":31,\"_worldId\":1,\"_state\":3,\"_charId\":1002,\"_charIdx\":1,\"_totalTurn\":1,\"_intimacy\":100},{\"_idx\":32,\"_worldId\":2,\"_state\":3,\"_charId\":1002,\"_charIdx\":2,\"_totalTurn\":1}]}");
		// With two searches allowed and two worlds being explored, no search is free.
		Assert.Equal(2, Global.Instance.GetInventory().GetMaxSearchWorldCount());

		PressMenu("Search");
		PopupSearch search = Popup<PopupSearch>(PopupManager.PopupType.Search);
		// String 51015 is formatted with 2 of 2.
		Assert.Equal(string.Format(TableManager.String(51015), 2, 2), search.transform.Find("SearchCountLabel").GetComponent<UILabel>().text);
		TestGame.Press(search.transform.Find("SearchWorld/SearchWorldRoot_1/Scroll/World3").GetComponent<UIButton>());
		search.Message(TestGame.Button(search.gameObject, "Search"));
		PopupSearchCharacter choose = Popup<PopupSearchCharacter>(PopupManager.PopupType.SearchCharacter);
		// Ten frames are run before Searching is pressed on the choice popup.
		TestGame.RunFrames(10);
		choose.Message(TestGame.Button(choose.gameObject, "Searching"));

		// The explore is refused with message 53541.
		Assert.Equal(TableManager.String(53541), LastInstanceMsg());
		// No WWWExploreWorld request is made.
		Assert.Null(WebConnector.Instance.GetComponent<WWWExploreWorld>());
		// The choice popup stays open after the refusal.
		Assert.NotNull(PopupManager.Instance.GetPopupScript<PopupSearchCharacter>(PopupManager.PopupType.SearchCharacter));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void AMonsterFoundInAWorldShowsOnTheMapAndOpensItsFind()
	{
		TestGame.StartToWorld();
		// The world map prefab holds an area of each world; a blank placeholder has none.
		GameObject map = ResManager.GetObject("World/", "Prefab_World");
		GameObject area = map.transform.Find("WorldRoot/World/World2").gameObject;
		// This lookup is kept for its effect of making the BoxCollider under Colliders.
		area.transform.Find("Colliders/Box").GetComponent<BoxCollider>();
		area.AddComponent<CompWorld>()._worldID = 2;
		DateTime limit = DateTime.UtcNow.AddHours(9).AddMinutes(90);
		// The limit is sent as milliseconds since the Unix epoch, in the _findMonsterLimitDouble
		// field.
		WebConnector.Instance.Add<WWWGetWorld>().Ack("{\"_result\":1,\"_listData\":[" + WorldJson(31, 1, 0) + ",{\"_idx\":32,\"_worldId\":2,\"_state\":1,\"_findMonsterId\":2002,\"_findMonsterLimitDouble\":" + (limit - new DateTime(1970, 1, 1)).TotalMilliseconds + "}]}");

		// Back on the map, as after a battle.
		TestGame.ReturnToWorld();
		// Thirty frames let the rebuilt map draw world 2's found monster.
		TestGame.RunFrames(30);
		CompWorld world = ((WorldScene)SceneDirector.GetCurScene()).GetWorldManager().FindCompWorld(2);
		Transform monster = world.transform.Find("EtcPosition/Etc/Monster");
		Assert.True(monster.gameObject.activeSelf);
		Assert.Equal("01:29", monster.Find("LimitTime").GetComponent<UILabel>().text);

		// The monster is pressed through the world's WorldMessage.
		PressChild(world, "EtcPosition/Etc/Monster", "WorldMessage");
		PopupFindMonster find = Popup<PopupFindMonster>(PopupManager.PopupType.FindMonster);
		// The popup shows the table name of monster 2002.
		Assert.Equal(TableManager.String(TableManager.Instance.GetMonster(2002)._name), find.transform.Find("Name").GetComponent<UILabel>().text);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void AnAreaIsBuiltWhenTheMapBringsItIntoTheViewTrigger()
	{
		TestGame.StartToWorld();
		// The view trigger and an area of world 2 far off the view, as the map prefabs hold them.
		GameObject trigger = ResManager.GetObject("World/", "Prefab_WorldAreaTrigger");
		trigger.GetComponent<BoxCollider>().isTrigger = true;
		// A trigger only fires when one of the two colliders has a Rigidbody, so the trigger
		// prefab gets one.
		trigger.AddComponent<Rigidbody>();
		trigger.AddComponent<WorldAreaTrigger>();
		GameObject map = ResManager.GetObject("World/", "Prefab_World");
		GameObject area = map.transform.Find("WorldRoot/World/World2").gameObject;
		// At x 5000 the area starts far outside the trigger.
		area.transform.localPosition = new Vector3(5000f, 0f, 0f);
		// A Colliders child with a BoxCollider tagged Area is made by hand at the area's origin.
		GameObject colliders = new GameObject("Colliders");
		colliders.transform.parent = area.transform;
		colliders.transform.localPosition = Vector3.zero;
		colliders.AddComponent<BoxCollider>();
		colliders.tag = "Area";
		area.AddComponent<CompWorld>()._worldID = 2;

		TestGame.ReturnToWorld();
		TestGame.RunFrames(5);
		CompWorld world = ((WorldScene)SceneDirector.GetCurScene()).GetWorldManager().FindCompWorld(2);
		// Until it meets the trigger, the area is neither built nor shown.
		Assert.False(world.IsInitialize());
		Assert.False(world.IsShow());

		// Scrolled into view: built and shown; out again: hidden.
		world.transform.position = Vector3.zero;
		TestGame.RunFrames(2);
		Assert.True(world.IsInitialize());
		Assert.True(world.IsShow());
		Assert.True(world.transform.Find("Info").gameObject.activeSelf);
		// Moved back out, the area hides again, together with its Info.
		world.transform.position = new Vector3(5000f, 0f, 0f);
		TestGame.RunFrames(2);
		Assert.False(world.IsShow());
		Assert.False(world.transform.Find("Info").gameObject.activeSelf);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void AMissionCompletedAwayFromTheMapIsNoticedBackOnIt()
	{
		TestGame.StartToWorld();
		SceneDirector.ChangeScene("Gatcha");
		// The scene change is not immediate, so frames are run until the last scene is Gatcha.
		Assert.True(TestGame.RunUntil(() => SceneDirector.GetLastScene() == "Gatcha", 300));

		WebConnector.Instance.Add<WWWMissionProgress>().Ack("{\"_result\":1,\"_listData\":[{\"_missionId\":101,\"_curValue\":3,\"_isReward\":false}],\"_completeList\":[101]}");
		// Away from the map, the notice is kept as one entry in _missionQuickNoticeData.
		Assert.Single(Global.Instance._GameData._missionQuickNoticeData);
		// Away from the map, nothing is shown.
		Assert.Null(QuickNotice.Instance.GetComponentInChildren<MissionQuickNoticeInfo>());

		SceneDirector.ChangeScene("World");
		// Back on the map the entry is used up: frames are run until the scene is a WorldScene and
		// the list is empty.
		Assert.True(TestGame.RunUntil(() => SceneDirector.GetCurScene() is WorldScene && Global.Instance._GameData._missionQuickNoticeData.Count == 0, 300));
		MissionQuickNoticeInfo notice = QuickNotice.Instance.GetComponentInChildren<MissionQuickNoticeInfo>();
		Assert.NotNull(notice);
		// The notice shown on return has mission 101's description.
		Assert.Equal(TableManager.Instance.GetMission(101).GetDesc(), notice.transform.Find("Root/Desc").GetComponent<UILabel>().text);
		Assert.Empty(EngineLoop.Errors);
	}
}
