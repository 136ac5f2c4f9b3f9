/*
 * Drives the game end to end through its dungeon, found-dungeon, dungeon-event, dimension tower,
 * dimension cube and other-world flows, then checks the inventory, game data or scene that
 * results. Every test starts at the world map through TestGame.StartToWorld. It then opens a popup
 * with PopupManager, clicks named children with BattleTests.Click and waits with TestGame.RunUntil
 * for state held in the singletons Global.Instance, PopupManager.Instance and
 * WebConnector.Instance. Server replies are replaced inside TestGame.Replies using blocks, patched
 * either as JSON objects or as raw fragments. Most tests end by asserting that EngineLoop.Errors
 * is empty, so an engine error logged along the way fails them even when every other check passes.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DungeonTests
{
	/// <summary>
	/// Returns the live script of a popup type. Tests treat a null result as "not shown", both in
	/// Assert.Null and inside RunUntil conditions.
	/// </summary>
	private static T Popup<T>(PopupManager.PopupType type) where T : PopupBase
	{
		return PopupManager.Instance.GetPopupScript<T>(type);
	}

	// A button of the world map, wired as the world's own are.
	private static void PressWorldButton(string name)
	{
		// The cast uses as, so calling this while the current scene is not a WorldScene ends in a
		// NullReferenceException rather than a clean failure.
		WorldManager manager = (SceneDirector.GetCurScene() as WorldScene).GetWorldManager();
		UIButton button = TestGame.Button(manager.gameObject, name);
		// The wiring is done before the press, so the click is routed to the manager's Message
		// handler.
		SceneDirector.BuildButtonMessage(manager.gameObject, manager, "Message");
		TestGame.Press(button);
	}

	// The guest's dungeon 401 (Slime cave) stands in world 1, as the world map shows it.
	private static PopupDungeon OpenDungeon()
	{
		TestGame.StartToWorld();
		// Places the dungeon directly in the local inventory without a server round trip, so the
		// popup can be opened without a world reply that holds it.
		Global.Instance.GetInventory().GetWorld(1)._dungeonIdx = 401;
		PopupDungeon popup = PopupManager.Instance.Show<PopupDungeon>(PopupManager.PopupType.Dungeon, Define.PopupAnimation.Open, true);
		// The popup is shown first and only then initialised with the dungeon index. Every later
		// click in these tests depends on that initialisation.
		popup.InitPopup(401, false);
		return popup;
	}

	[Fact]
	public void DungeonLevelsUp()
	{
		PopupDungeon dungeon = OpenDungeon();
		BattleTests.Click(dungeon, "LevelUp");
		PopupDungeonLevelUp levelUp = Popup<PopupDungeonLevelUp>(PopupManager.PopupType.DungeonLevelUp);
		BattleTests.Click(levelUp, "LevelUp");

		// RunUntil returns false when the condition never holds within its budget. Assert.True
		// turns that into a failure. The extend count only changes once the engine loop has
		// processed the reply.
		Assert.True(TestGame.RunUntil(() => Global.Instance.GetInventory().GetDungeon(401)._extend == 1, 300));
		Assert.Equal(1000, Global.Instance._GameData._gold);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void DungeonLevelUpIsRefusedAtTheGradeCap()
	{
		PopupDungeon dungeon = OpenDungeon();
		Dungeon data = Global.Instance.GetInventory().GetDungeon(401);
		// The cast to short matches the type of _extend. Setting it to the grade's _maxExtend puts
		// the dungeon exactly at the cap.
		data._extend = (short)data.GetDesignDungeon().GetDesignDungeonGrade()._maxExtend;
		BattleTests.Click(dungeon, "LevelUp");
		PopupDungeonLevelUp levelUp = Popup<PopupDungeonLevelUp>(PopupManager.PopupType.DungeonLevelUp);
		BattleTests.Click(levelUp, "LevelUp");

		// The refusal is proved by absence: no WWWExtendDungeon component was added to
		// WebConnector. The == null form goes through Unity's overloaded equality, which also
		// counts a destroyed component as null.
		Assert.True(WebConnector.Instance.GetComponent<WWWExtendDungeon>() == null);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void DungeonIsRemodelledOnlyIntoItsTree()
	{
		PopupDungeon dungeon = OpenDungeon();
		BattleTests.Click(dungeon, "Evolution");
		PopupDungeonRemodel remodel = Popup<PopupDungeonRemodel>(PopupManager.PopupType.DungeonRemodel);

		// Itself is no target; the Wolf den is one of the cave's.
		remodel.DungeonSelect(4001);
		BattleTests.Click(remodel, "Change");
		Assert.True(WebConnector.Instance.GetComponent<WWWChangeDungeon>() == null);
		remodel.DungeonSelect(4002);
		BattleTests.Click(remodel, "Change");
		// The request's parameter is read straight off the component, before any reply has been
		// processed.
		Assert.Equal(4002, WebConnector.Instance.GetComponent<WWWChangeDungeon>()._inputParam._changeDungeonId);

		// The dungeon keeps its index 401 and only its design id changes, once the reply is taken
		// in.
		Assert.True(TestGame.RunUntil(() => Global.Instance.GetInventory().GetDungeon(401)._dungeonId == 4002, 300));
		Assert.Equal(9, Global.Instance.GetInventory().GetItemData(103)._count);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void AChangedGuardIsDeployedWhenItsDetailIsAskedFor()
	{
		// The dungeon stands in world 1, as the world list says.
		using (new TestGame.Replies(TestGame.Reply("content/world/getWorld", r => r["_listData"][0]["_dungeonIdx"] = 401)))
		{
			OpenDungeon();
			PopupDungeonMonster guards = PopupManager.Instance.Show<PopupDungeonMonster>(PopupManager.PopupType.DungeonMonster, Define.PopupAnimation.Open, true);
			guards.InitPopup(Global.Instance.GetInventory().GetDungeon(401), false);

			// The slime (201) is taken off its slot, then the detail is asked for.
			guards.SelectCard(Global.Instance.GetInventory().GetMonsterData(201), false);
			BattleTests.Click(guards, "Detail");
			WWWDeployDungeon sent = WebConnector.Instance.GetComponent<WWWDeployDungeon>();
			Assert.NotNull(sent);
			// At the moment of the click only the outgoing request holds the emptied slot. The
			// next assertion shows that the inventory still holds 201 in slot 1.
			Assert.Equal(0, sent._inputParam._monSlot1);
			Assert.Equal(201, Global.Instance.GetInventory().GetDungeon(401)._monSlot1);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	// The world list with the Slime cave (4001) found in world 2.
	private static (string, string) FoundDungeonWorlds()
	{
		// Index 1 of _listData is the second world entry. That entry gets the found dungeon id.
		return TestGame.Reply("content/world/getWorld", r => r["_listData"][1]["_findDungeonId"] = 4001);
	}

	// The found dungeon's destroy popup, from its occupy popup.
	private static PopupDungeonDestroy OpenFoundDungeonDestroy()
	{
		TestGame.StartToWorld();
		PopupDungeonOccupy occupy = PopupManager.Instance.Show<PopupDungeonOccupy>(PopupManager.PopupType.DungeonOccupy, Define.PopupAnimation.Open, true);
		occupy.InitPopup(2, 4001);
		// The destroy popup is opened from the occupy popup's Destroy child, so the helper goes
		// through both popups in that order.
		BattleTests.Click(occupy, "Destroy");
		return Popup<PopupDungeonDestroy>(PopupManager.PopupType.DungeonDestroy);
	}

	[Fact]
	public void FoundDungeonIsDestroyedByBattle()
	{
		using (new TestGame.Replies(FoundDungeonWorlds()))
		{
			PopupDungeonDestroy destroy = OpenFoundDungeonDestroy();
			// The party option must be set before the battle popup is opened, so that the popup
			// finds the two characters already picked.
			Option.SetOption(Option.OptionType.BattleCharList, "2,3");
			BattleTests.Click(destroy, "Destroy");
			BattleTests.Click(Popup<PopupBattle>(PopupManager.PopupType.Battle), "Occupy");
			// Pressing Occupy in this flow stores the battle request in _battleWWWData, and the
			// type check confirms that the found-dungeon battle was chosen.
			Assert.True(Global.Instance._battleWWWData is WWWBattleCoercionCancelOccupyDungeon);

			PopupBattleResult result = null;
			// The assignment inside the lambda keeps the popup once it appears. The larger budget
			// leaves room for the battle to play out.
			Assert.True(TestGame.RunUntil(() => (result = Popup<PopupBattleResult>(PopupManager.PopupType.BattleResult)) != null, 6000));
			// The test waits for the Close child to become active before clicking it, so the click
			// lands on a visible button.
			Assert.True(TestGame.RunUntil(() => result.transform.Find("Close").gameObject.activeSelf, 300));
			BattleTests.Click(result, "Close");

			// Back in the world the dungeon is gone and what it left is shown.
			Assert.True(TestGame.RunUntil(() => Popup<PopupDungeonDestroyReward>(PopupManager.PopupType.DungeonDestroyReward) != null, 3000));
			Assert.Equal(0, Global.Instance.GetInventory().GetWorld(2)._findDungeonId);
			Assert.Equal(12, Global.Instance.GetInventory().GetItemData(103)._count);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void FoundDungeonIsDestroyedByNegotiation()
	{
		using (new TestGame.Replies(FoundDungeonWorlds()))
		{
			// Its close gold is 10; the reward is the cave's close items.
			BattleTests.Click(OpenFoundDungeonDestroy(), "Nagotiate");
			// Confirming the buy-sell popup completes the negotiation. Without this click the test
			// would time out waiting for the reward popup.
			BattleTests.Click(Popup<PopupBuySell>(PopupManager.PopupType.BuySell), "Ok");
			PopupDungeonDestroyReward reward = null;
			Assert.True(TestGame.RunUntil(() => (reward = Popup<PopupDungeonDestroyReward>(PopupManager.PopupType.DungeonDestroyReward)) != null, 300));
			// The reward is read from the first ItemCard under the popup's grid.
			Assert.Equal(3101, reward.transform.Find("Reward/Grid").GetComponentInChildren<ItemCard>()._data._designId);
			Assert.Equal(0, Global.Instance.GetInventory().GetWorld(2)._findDungeonId);
			Assert.Equal(4990, Global.Instance._GameData._gold);
			Assert.Equal(12, Global.Instance.GetInventory().GetItemData(103)._count);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	// The guest's dungeon 401 stands in world 2 and is attacked from `from` to `to` hours from now (the server's
	// times are JST); the world map prefab holds the area of world 2.
	private static CompWorld StartWithAttackedDungeon(double from, double to)
	{
		// The fields argument is a raw JSON fragment that is spliced into the event object, here
		// the attacking monster's design id.
		return StartWithDungeonEvent("_attackedList", "\"_monster1Id\":2002", from, to);
	}

	// The same with the event of the list, of these fields.
	private static CompWorld StartWithDungeonEvent(string list, string fields, double from, double to)
	{
		// The time is shifted by 9 hours plus the offset. For example, at 12:00 UTC an offset of
		// -1 formats as 20:00:00 on the same day. Each call reads the clock anew.
		System.Func<double, string> time = hours => System.DateTime.UtcNow.AddHours(9 + hours).ToString("yyyy-MM-dd HH:mm:ss");
		// The event JSON is built by concatenation, so fields must be one or more complete JSON
		// members without a leading comma. The list name picks the kind of event.
		string events = "{\"_result\":1,\"" + list + "\":[{\"_strStartTime\":\"" + time(from) + "\",\"_strEndTime\":\"" + time(to)
			+ "\",\"_dungeonIdx\":401,\"_dungeonId\":4001," + fields + "}]}";
		// The event reply is passed along with the world reply that StartWithDungeonInWorld2 adds
		// itself.
		return StartWithDungeonInWorld2(("content/world/getDungeonEvent", events));
	}

	// The guest's dungeon 401 in world 2 on the map, with these replies too.
	private static CompWorld StartWithDungeonInWorld2(params (string path, string json)[] replies)
	{
		// Append comes from System.Linq. The caller's replies come first and the fixed getWorld
		// reply is added last, putting dungeon 401 in world 2 (entry idx 302).
		using (new TestGame.Replies(replies.Append(
			("content/world/getWorld", "{\"_result\":1,\"_listData\":[{\"_idx\":301,\"_worldId\":1,\"_state\":1},{\"_idx\":302,\"_worldId\":2,\"_state\":1,\"_dungeonIdx\":401}]}")).ToArray()))
		{
			TestGame.StartToWorld();
		}
		// The prefab is patched after the start. Its World2 area gets a CompWorld for world 2
		// before the test returns to the world.
		GameObject area = ResManager.GetObject("World/", "Prefab_World").transform.Find("WorldRoot/World/World2").gameObject;
		area.transform.Find("Colliders/Box").GetComponent<BoxCollider>();
		area.AddComponent<CompWorld>()._worldID = 2;
		// The world is entered again after the patch, and the frames that follow let it settle
		// before the CompWorld of world 2 is looked up.
		TestGame.ReturnToWorld();
		TestGame.RunFrames(30);
		Option.SetOption(Option.OptionType.BattleCharList, "2,3");
		// FindCompWorld(2) finds the component added above, through the world id set on it.
		return ((WorldScene)SceneDirector.GetCurScene()).GetWorldManager().FindCompWorld(2);
	}

	[Fact]
	public void ADungeonFilledToItsSizeIsInTheNormalStateWithNeitherTheMapsMarkNorTheBadge()
	{
		// Dungeon 401's style fills its size (100 %, state 5); its reserves are left, so only its state could mark it.
		CompWorld world = StartWithDungeonInWorld2(TestGame.Reply("content/world/getDungeon", r => r["_listData"][0]["_reservesRemain"] = 100));
		Assert.False(world.transform.Find("DungeonPosition/Dungeon/Dungeon/NoGood").gameObject.activeSelf);
		Assert.False(((WorldScene)SceneDirector.GetCurScene())._globalMenu.transform.Find("Background/Menus/Domain/NoGood").gameObject.activeSelf);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void AttackedDungeonShowsOnTheMapAndIsDefended()
	{
		// An offset of -1 to 2 puts now inside the event: it began an hour ago and ends in two.
		CompWorld world = StartWithAttackedDungeon(-1, 2);
		Assert.True(world.transform.Find("DungeonPosition/Dungeon/Dungeon/Attacked").gameObject.activeSelf);
		Assert.True(((WorldScene)SceneDirector.GetCurScene())._globalMenu.transform.Find("Background/SuddenEvent").gameObject.activeSelf);

		WorldMapTests.PressChild(world, "DungeonPosition/Dungeon/Dungeon", "WorldMessage");
		BattleTests.Click(Popup<PopupDungeonEventAttacked>(PopupManager.PopupType.DungeonEvent_Attacked), "Battle");
		BattleTests.Click(Popup<PopupBattle>(PopupManager.PopupType.Battle), "Occupy");
		WWWBattleDungeonEventAttacked sent = Global.Instance._battleWWWData as WWWBattleDungeonEventAttacked;
		// The enemy list comes from the event's _monster1Id, which was set to 2002.
		Assert.Equal(new[] { 2002 }, sent._inputParam._enemyMonsterIDList);

		// The event ends with the win.
		Assert.True(TestGame.RunUntil(() => Popup<PopupBattleResult>(PopupManager.PopupType.BattleResult) != null, 6000));
		// A win removes the event from _dicDungeonEvent and records the dungeon index in
		// _dungeonEventAttackedIdx.
		Assert.False(Global.Instance.GetInventory()._dicDungeonEvent.ContainsKey(401));
		Assert.Equal(401, Global.Instance._GameData._dungeonEventAttackedIdx);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void AttackedDungeonIsNotFoughtOnceTheEventIsOver()
	{
		// An offset of -3 to -1 ended the event an hour ago, so the map must not mark the dungeon
		// as attacked.
		CompWorld world = StartWithAttackedDungeon(-3, -1);
		Assert.False(world.transform.Find("DungeonPosition/Dungeon/Dungeon/Attacked").gameObject.activeSelf);
		WorldMapTests.PressChild(world, "DungeonPosition/Dungeon/Dungeon", "WorldMessage");
		Assert.Null(Popup<PopupDungeonEventAttacked>(PopupManager.PopupType.DungeonEvent_Attacked));
		// The press opens the dungeon popup instead. It is closed here, so that the later NotNull
		// check can only see a popup reopened by the refused battle.
		PopupManager.Instance.Close(PopupManager.PopupType.Dungeon, Define.PopupAnimation.None);

		// Over while its popup was open: no battle, the dungeon is shown instead.
		PopupDungeonEventAttacked popup = PopupManager.Instance.Show<PopupDungeonEventAttacked>(PopupManager.PopupType.DungeonEvent_Attacked, Define.PopupAnimation.Open, true);
		popup.InitPopup(Global.Instance.GetInventory().GetDungeon(401));
		BattleTests.Click(popup, "Battle");
		BattleTests.Click(Popup<PopupBattle>(PopupManager.PopupType.Battle), "Occupy");
		// An over event sends no battle request. The absence of the component proves it.
		Assert.True(WebConnector.Instance.GetComponent<WWWBattleDungeonEventAttacked>() == null);
		Assert.NotNull(Popup<PopupDungeon>(PopupManager.PopupType.Dungeon));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void CollapseAndStrikePopupsShowTheirEvent()
	{
		// The collapsing dungeon's popup shows the cost of its repair.
		CompWorld world = StartWithDungeonEvent("_collapseList", "\"_repaireCost\":1500", -1, 2);
		WorldMapTests.PressChild(world, "DungeonPosition/Dungeon/Dungeon", "WorldMessage");
		PopupDungeonEventCollapse collapse = Popup<PopupDungeonEventCollapse>(PopupManager.PopupType.DungeonEvent_Collapse);
		// The repair cost is shown with thousands grouping, so 1500 reads as "1,500".
		Assert.Equal("1,500", collapse.transform.Find("Cost").GetComponent<UILabel>().text);

		// The struck dungeon's popup shows the cards of the striking monsters.
		world = StartWithDungeonEvent("_strikeList", "\"_monster1Id\":2002,\"_monster2Id\":2003", -1, 2);
		WorldMapTests.PressChild(world, "DungeonPosition/Dungeon/Dungeon", "WorldMessage");
		PopupDungeonEventStrike strike = Popup<PopupDungeonEventStrike>(PopupManager.PopupType.DungeonEvent_Strike);
		MonsterCard[] cards = strike.transform.Find("Monster/Grid").GetComponentsInChildren<MonsterCard>();
		// The cast to Monster is needed because a card's _data is read as a Monster here.
		Assert.Equal(new[] { 2002, 2003 }, cards.Select(c => ((Monster)c._data)._designId));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void DeletedDungeonLeavesTheWorldForItsReward()
	{
		PopupDungeon dungeon = OpenDungeon();
		BattleTests.Click(dungeon, "Delete");
		PopupDungeonDelete delete = Popup<PopupDungeonDelete>(PopupManager.PopupType.DungeonDelete);
		BattleTests.Click(delete, "Delete");

		// The dungeon leaves the inventory only once the delete reply is taken in. GetDungeon then
		// returns null.
		Assert.True(TestGame.RunUntil(() => Global.Instance.GetInventory().GetDungeon(401) == null, 300));
		// World 1 loses its dungeon index as well, so no slot points at the deleted dungeon.
		Assert.Equal(0, Global.Instance.GetInventory().GetWorld(1)._dungeonIdx);
		Assert.Equal(12, Global.Instance.GetInventory().GetItemData(103)._count);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void DimensionTowerFloorIsFoughtAndTheTowerShowsAgain()
	{
		TestGame.StartToWorld();
		// The tower reads its own party option, separate from BattleCharList.
		Option.SetOption(Option.OptionType.BattleDimensionCharList, "2,3");
		PressWorldButton("DimensionTower");
		DimensionTowerScene tower = null;
		Assert.True(TestGame.RunUntil(() => (tower = SceneDirector.GetCurScene() as DimensionTowerScene) != null, 300));
		TestGame.RunFrames(10);

		// One floor cleared: the next one is picked; 3 tickets counted from long ago have refilled to the cap.
		Assert.Equal(2, Global.Instance._GameData._lastDimensionFloor);
		// The whole label text is compared, markup prefix included, so a change in its formatting
		// fails the test.
		Assert.Equal("[519BFFFF] 5 / 5", tower._dimensionTowerRoot.transform.Find("TopInfo/Ticket/Count").GetComponent<UILabel>().text);

		UIButton start = TestGame.Button(tower._dimensionTowerRoot, "RightInfo/StartBtn");
		SceneDirector.BuildButtonMessage(tower._dimensionTowerRoot, tower, "Message");
		TestGame.Press(start);
		PopupBattle battle = Popup<PopupBattle>(PopupManager.PopupType.Battle);
		BattleTests.Click(battle, "DimensionTower/DimensionTowerStart");
		// Fewer than five picks are asked about first.
		TestGame.Press(TestGame.Button(MsgBox.Instance.gameObject, "MsgBox_Two_Parent/MsgBox_Two/Yes"));
		// The request's floor equals _lastDimensionFloor, the floor picked after the cleared one.
		Assert.Equal(2, (Global.Instance._battleWWWData as WWWBattleDimension)._inputParam._dimensionId);

		PopupBattleResult result = null;
		Assert.True(TestGame.RunUntil(() => (result = Popup<PopupBattleResult>(PopupManager.PopupType.BattleResult)) != null, 6000));
		// A win opens the next floor, so _openDimensionFloor moves from the fought floor 2 to 3.
		Assert.Equal(3, Global.Instance._GameData._openDimensionFloor);
		Assert.True(TestGame.RunUntil(() => result.transform.Find("Close").gameObject.activeSelf, 300));
		BattleTests.Click(result, "Close");
		Assert.True(TestGame.RunUntil(() => SceneDirector.GetCurScene() is DimensionTowerScene, 3000));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void TheCurrentDimensionEventIsOfferedAndItsTowerFought()
	{
		TestGame.StartToWorld();
		PressWorldButton("DimensionTower");
		DimensionTowerScene tower = null;
		Assert.True(TestGame.RunUntil(() => (tower = SceneDirector.GetCurScene() as DimensionTowerScene) != null, 300));
		TestGame.RunFrames(10);
		// On the basic tower only the event tower button is shown, and the basic one is hidden.
		Assert.False(TestGame.Button(tower._dimensionTowerRoot, "TopInfo/BasicTowerButton").gameObject.activeSelf);
		UIButton eventTower = TestGame.Button(tower._dimensionTowerRoot, "TopInfo/EventTowerButton");
		Assert.True(eventTower.gameObject.activeSelf);

		SceneDirector.BuildButtonMessage(tower._dimensionTowerRoot, tower, "Message");
		TestGame.Press(eventTower);
		// The basic tower scene is kept so that the wait below needs a new DimensionTowerScene.
		// Without it the condition would hold at once on the old scene.
		DimensionTowerScene basic = tower;
		Assert.True(TestGame.RunUntil(() => (tower = SceneDirector.GetCurScene() as DimensionTowerScene) != null && tower != basic, 300));
		TestGame.RunFrames(10);
		Assert.Equal(TableManager.String(218301), tower._dimensionTowerRoot.transform.Find("TopInfo/Title").GetComponent<UILabel>().text);
		Assert.True(TestGame.Button(tower._dimensionTowerRoot, "TopInfo/BasicTowerButton").gameObject.activeSelf);

		// The event's own floors: the one after the cleared floor (102) is picked, its wolf fought for event keys.
		Assert.Equal(102, tower._dimensionTowerRoot.transform.Find("Tower/ScrollView/Grid/Floor2").GetComponent<DimensionFloor>()._designDimension._id);
		UIButton start = TestGame.Button(tower._dimensionTowerRoot, "RightInfo/StartBtn");
		SceneDirector.BuildButtonMessage(tower._dimensionTowerRoot, tower, "Message");
		TestGame.Press(start);
		PopupBattle battle = Popup<PopupBattle>(PopupManager.PopupType.Battle);
		Assert.Equal(new[] { 2002 }, battle._monIdList.Select(monster => monster._designId).ToArray());
		// The battle popup's ticket sprite is checked to be the event key icon rather than the
		// basic tower's.
		Assert.Equal("resourceicon-eventdkey", battle.transform.Find("DimensionTower/DimensionTowerTicket").GetComponent<UISprite>().spriteName);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void ClearedTowerFloorIsSkippedForItsReward()
	{
		TestGame.StartToWorld();
		PressWorldButton("DimensionTower");
		DimensionTowerScene tower = null;
		Assert.True(TestGame.RunUntil(() => (tower = SceneDirector.GetCurScene() as DimensionTowerScene) != null, 300));
		TestGame.RunFrames(10);
		UIButton skip = TestGame.Button(tower._dimensionTowerRoot, "RightInfo/SkipBtn");
		SceneDirector.BuildButtonMessage(tower._dimensionTowerRoot, tower, "Message");

		// Floor 1 is cleared: all the tickets go into skipping it.
		tower.SelectFloor(tower._dimensionTowerRoot.transform.Find("Tower/ScrollView/Grid/Floor1").GetComponent<DimensionFloor>());
		TestGame.Press(skip);
		PopupDimensionTowerAutoCount count = Popup<PopupDimensionTowerAutoCount>(PopupManager.PopupType.DimensionTower_AutoCount);
		BattleTests.Click(count, "Yes");
		WWWBattleDimensionSkip sent = WebConnector.Instance.GetComponent<WWWBattleDimensionSkip>();
		Assert.Equal(1, sent._inputParam._dimensionId);
		// The skip count equals the five tickets shown as 5 / 5 after the refill.
		Assert.Equal(5, sent._inputParam._skipCount);

		Assert.True(TestGame.RunUntil(() => Popup<PopupFxBattleSkip01>(PopupManager.PopupType.Fx_Battle_Skip01) != null, 300));
		Assert.Equal(1050, Global.Instance._GameData._gold);
		Assert.Equal(1050, Global.Instance.GetInventory().GetItemData(105)._count);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void DimensionCubeIsFoughtAndMarkedDone()
	{
		TestGame.StartToWorld();
		// The cube reads its own party option, separate from those of the tower and battles.
		Option.SetOption(Option.OptionType.BattleDemensionCubeCharList, "2,3");
		PressWorldButton("DimensionCube");
		DimensionCubeScene cube = null;
		Assert.True(TestGame.RunUntil(() => (cube = SceneDirector.GetCurScene() as DimensionCubeScene) != null, 300));
		TestGame.RunFrames(10);
		// The cube's AP is checked before the fight, so the drop to 4 after the fight shows that
		// exactly one point was spent.
		Assert.Equal(5, Global.Instance._GameData._dimensionCubeAP);

		UIButton start = TestGame.Button(cube._dimensionCubeRoot, "StartBtn");
		SceneDirector.BuildButtonMessage(cube._dimensionCubeRoot, cube, "Message");
		TestGame.Press(start);
		PopupDimensionCubeBattle battle = Popup<PopupDimensionCubeBattle>(PopupManager.PopupType.DimensionCubeBattle);
		BattleTests.Click(battle, "Occupy");
		// Fewer than eight picks are asked about first.
		TestGame.Press(TestGame.Button(MsgBox.Instance.gameObject, "MsgBox_Two_Parent/MsgBox_Two/Yes"));
		WWWBattleDimensionCube sent = Global.Instance._battleWWWData as WWWBattleDimensionCube;
		Assert.Equal(System.DayOfWeek.Monday, sent._inputParam._dayOfWeek);
		// OrderBy makes the comparison independent of the order in which the characters were sent.
		Assert.Equal(new long[] { 2, 3 }, sent._inputParam._charIdxList.OrderBy(i => i));

		PopupBattleResult result = null;
		Assert.True(TestGame.RunUntil(() => (result = Popup<PopupBattleResult>(PopupManager.PopupType.BattleResult)) != null, 6000));
		Assert.Equal(4, Global.Instance._GameData._dimensionCubeAP);
		// Cube 1 enters _dimensionCompleteList, which is what refuses the second start below.
		Assert.Contains(1, Global.Instance._GameData._dimensionCompleteList);
		Assert.True(TestGame.RunUntil(() => result.transform.Find("Close").gameObject.activeSelf, 300));
		BattleTests.Click(result, "Close");
		Assert.True(TestGame.RunUntil(() => SceneDirector.GetCurScene() is DimensionCubeScene, 3000));
		TestGame.RunFrames(30);
		Assert.Empty(EngineLoop.Errors);

		// A cube done today is not fought again.
		cube = SceneDirector.GetCurScene() as DimensionCubeScene;
		start = TestGame.Button(cube._dimensionCubeRoot, "StartBtn");
		SceneDirector.BuildButtonMessage(cube._dimensionCubeRoot, cube, "Message");
		// Any cube battle popup is closed first, so the Null check sees only a popup opened by
		// this press.
		PopupManager.Instance.Close(PopupManager.PopupType.DimensionCubeBattle, Define.PopupAnimation.None);
		TestGame.Press(start);
		Assert.Null(Popup<PopupDimensionCubeBattle>(PopupManager.PopupType.DimensionCubeBattle));
	}

	[Fact]
	public void DimensionCubeResultForALevelTheTableLacksIsStillTakenIn()
	{
		TestGame.StartToWorld();
		// Monday has only a level 1 cube.
		WebConnector.Instance.Add<WWWBattleDimensionCube>().Ack(TestGame.Reply("content/battle/battleDimensionCube", r => r["_level"] = 2).json);
		// The unknown level still costs one AP, and _playDimensionCubeID is 0 afterwards.
		Assert.Equal(4, Global.Instance._GameData._dimensionCubeAP);
		Assert.Equal(0, Global.Instance._GameData._playDimensionCubeID);
	}

	[Fact]
	public void OtherWorldIsReachedFromTheWorldMap()
	{
		// Record yields a reply that carries this raw fragment, so the guest's honor is high
		// enough for the other world.
		using (new TestGame.Replies(TestGame.Record("\"_honorPoint\":1000")))
		{
			TestGame.StartToWorld();
			// The world's prefab holds its town, as the engine's prefab would.
			GameObject prefab = ResManager.GetObject("OtherWorld/", "Prefab_OtherWorld_1");
			// The town component is added to the loaded prefab before the world is entered, and
			// its city id is what the game data reports below.
			prefab.transform.Find("WorldRoot/World/Town").gameObject.AddComponent<CompOtherWorldTown>()._cityID = 1;
			PressWorldButton("GoOtherWorld");
			PopupWorldMap map = Popup<PopupWorldMap>(PopupManager.PopupType.WorldMap);
			UIButton go = TestGame.Button(map.gameObject, "OtherWorld1/GoOtherWorld");
			// The button is enabled because the recorded honor is high enough.
			Assert.True(go.isEnabled);
			TestGame.Press(go);

			OtherWorldScene scene = null;
			Assert.True(TestGame.RunUntil(() => (scene = SceneDirector.GetCurScene() as OtherWorldScene) != null, 600));
			TestGame.RunFrames(30);
			Assert.Empty(EngineLoop.Errors);
			Assert.Equal(1, Global.Instance._GameData._otherWorldCityID);
			Assert.Equal(901, Global.Instance._GameData._otherWorldIdx);
			UILabel town = scene.GetOtherWorldManager().transform.Find("WorldRoot/World/Town/Info/Label").GetComponent<UILabel>();
			// The town label is filled from table string 218001 once the scene has settled.
			Assert.Equal(TableManager.String(218001), town.text);

			// Closing goes back to the main world and forgets the other one.
			UIButton close = TestGame.Button(scene._globalMenu.gameObject, "Close");
			// The global menu is wired before Close is pressed, so the click reaches the menu's
			// Message handler.
			SceneDirector.BuildButtonMessage(scene._globalMenu.gameObject, scene._globalMenu, "Message");
			TestGame.Press(close);
			Assert.True(TestGame.RunUntil(() => SceneDirector.GetCurScene() is WorldScene, 600));
			// Returning to the world scene clears _otherWorldID to 0.
			Assert.Equal(0, Global.Instance._GameData._otherWorldID);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void OtherWorldIsLockedBelowItsHonor()
	{
		TestGame.StartToWorld();
		PressWorldButton("GoOtherWorld");
		PopupWorldMap map = Popup<PopupWorldMap>(PopupManager.PopupType.WorldMap);

		// The guest's honor (level 2) is below the level 5 the world asks for.
		Assert.False(TestGame.Button(map.gameObject, "OtherWorld1/GoOtherWorld").isEnabled);
		// The lock shown on the button matches the disabled state checked above.
		Assert.True(map.transform.Find("OtherWorld1/GoOtherWorld/Lock").gameObject.activeSelf);
		Assert.Empty(EngineLoop.Errors);
	}
}
