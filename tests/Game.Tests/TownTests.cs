/*
 * Drives the town screens end to end through the game's own scenes, popups and server replies,
 * then checks the inventory, the labels, and that EngineLoop.Errors stayed empty. Each test
 * reaches the town through EnterTown, which starts at the world scene and presses the global
 * menu's Town button. Press wires a made-up button to a script's method the same way the game
 * wires its buttons, so each press goes through the normal message path. Popup<T> fails a test at
 * once when the expected popup is not open, so a later lookup never fails on a null instead.
 * Server answers come from TestGame, reshaped for a single test through TestGame.Replies where a
 * test needs other data.
 */
using UnityEngine;
using Xunit;

public class TownTests
{
	// A press on the named child of root, wired to target's Message as SceneDirector.BuildButtonMessage wires the
	// program's buttons (the placeholder prefab makes the child when it is first looked up).
	internal static void Press(Component root, MonoBehaviour target, string path, string method = "Message")
	{
		// TestGame.Button looks the child up at path under root and returns its UIButton, so the
		// button exists before anything is wired to it.
		UIButton button = TestGame.Button(root.gameObject, path);
		// The wiring goes on the button's own object and must come before the press, so the press
		// reaches target's method by the name given: "Message" unless a test passes another name,
		// such as SelectPosition.
		SceneDirector.BuildButtonMessage(button.gameObject, target, method);
		TestGame.Press(button);
	}

	internal static T Popup<T>(PopupManager.PopupType type) where T : PopupBase
	{
		// Tests elsewhere read a null from GetPopupScript as "that popup is not open", so a null
		// here means the expected popup never opened.
		T popup = PopupManager.Instance.GetPopupScript<T>(type);
		// The message names the popup type, so a failing test says which popup was missing.
		Assert.True(popup != null, "no popup " + type);
		return popup;
	}

	private static TownScene EnterTown()
	{
		TestGame.StartToWorld();
		// StartToWorld leaves the world scene current, so this cast holds.
		WorldScene world = (WorldScene)SceneDirector.GetCurScene();
		// The global menu is both the parent of the Town button and the script whose Message
		// handles it.
		Press(world._globalMenu, world._globalMenu, "Town");
		// The scene change is not immediate: frames are run until the director reports a
		// TownScene, and the test fails with this message if that never happens.
		Assert.True(TestGame.RunUntil(() => SceneDirector.GetCurScene() is TownScene), "no Town scene");
		// A few more frames are run before any test looks up children of the new scene.
		TestGame.RunFrames(5);
		return (TownScene)SceneDirector.GetCurScene();
	}

	[Fact]
	public void TownFacilityUpgradeTakesTheNewLevelFromTheReply()
	{
		TownScene town = EnterTown();
		// Slot 1 holds the Tavern (facility 7001) in the starting data, and its FacilityMenu
		// handles the slot's menu buttons.
		Transform slot = town._townRoot.transform.Find("BackgroundRoot/Town/Slot/1");
		Press(slot, slot.GetComponent<FacilityMenu>(), "Menu/info_circle");
		PopupFacilityInfo info = Popup<PopupFacilityInfo>(PopupManager.PopupType.FacilityInfo);
		Assert.Equal("Lv.1 Tavern", info.transform.Find("Iconposition/icon/Name").GetComponent<UILabel>().text);

		// The popups' Message handlers are called directly with the button, which skips the wiring
		// step that Press performs.
		info.Message(TestGame.Button(info.gameObject, "Upgrade"));
		PopupFacilityUpgrade upgrade = Popup<PopupFacilityUpgrade>(PopupManager.PopupType.FacilityUpgrade);
		upgrade.Message(TestGame.Button(upgrade.gameObject, "Upgrade"));
		// The upgrade is a server round trip, so frames are run until the inventory holds level 2
		// for slot 1.
		Assert.True(TestGame.RunUntil(() => Global.Instance.GetInventory().GetTownFacility((short)1)._level == 2), "no upgrade");

		// Once the reply is taken, the upgrade popup that is still open redraws for the step after
		// the new level. With level 2 held, its target label reads Lv.3.
		Assert.Equal("Lv.3 Tavern", upgrade.transform.Find("Normal/IconPosition2/icon/Name").GetComponent<UILabel>().text);
		// Level 2 costs 200 of item 3301 (see the next test), so 1000 held before the upgrade
		// leaves 800 after it.
		Assert.Equal(800L, Global.Instance.GetInventory().GetItemCount(3301));
		// Checks that the engine loop logged no error anywhere along the way.
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void FacilityUpgradeIsRefusedWithoutItsCostAndAtMaxLevel()
	{
		TownScene town = EnterTown();
		Inventory inventory = Global.Instance.GetInventory();
		// Level 2 costs 200 of item 3301; the guest keeps 100.
		inventory.changeItemListData(new System.Collections.Generic.List<Item> { new Item { _idx = 105, _designId = 3301, _count = 100 } });
		Transform slot = town._townRoot.transform.Find("BackgroundRoot/Town/Slot/1");
		Press(slot, slot.GetComponent<FacilityMenu>(), "Menu/info_circle");
		PopupFacilityInfo info = Popup<PopupFacilityInfo>(PopupManager.PopupType.FacilityInfo);
		info.Message(TestGame.Button(info.gameObject, "Upgrade"));
		PopupFacilityUpgrade upgrade = Popup<PopupFacilityUpgrade>(PopupManager.PopupType.FacilityUpgrade);
		upgrade.Message(TestGame.Button(upgrade.gameObject, "Upgrade"));
		// A refused upgrade leaves no change to wait for, so a fixed 30 frames are run before
		// checking that level 1 is kept.
		TestGame.RunFrames(30);
		Assert.Equal(1, inventory.GetTownFacility((short)1)._level);

		// At the table's last level (3) the info popup opens no upgrade.
		upgrade.Message(TestGame.Button(upgrade.gameObject, "Close"));
		TestGame.RunFrames(30);
		// SetTown writes slot 1's record into the inventory at level 3, and the info popup left
		// open reads that record on its next Upgrade press.
		inventory.SetTown(new GetTownPramOutPutData { _idx = 501, _facilityId = 7001, _slot = 1, _level = 3 });
		info.Message(TestGame.Button(info.gameObject, "Upgrade"));
		// GetPopupScript finds no upgrade popup, because the earlier one was closed and no new one
		// opened.
		Assert.Null(PopupManager.Instance.GetPopupScript<PopupFacilityUpgrade>(PopupManager.PopupType.FacilityUpgrade));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void FacilityShopBuildsOnTheChosenSlotWithinItsLimits()
	{
		TownScene town = EnterTown();
		Inventory inventory = Global.Instance.GetInventory();
		// The FacilityShop button sits under TownRoot, but it is the town scene itself that
		// handles it.
		Press(town._root.transform.Find("TownRoot"), town, "FacilityShop");
		PopupFacilityShop shop = Popup<PopupFacilityShop>(PopupManager.PopupType.FacilityShop);

		// The profit tab's Tavern (7001) is built already and may be built once.
		shop.Message(TestGame.Button(shop.gameObject, "Construct"));
		// The refused Construct leaves the scene out of build-select mode, so no slot is offered.
		Assert.Equal(TownScene.SelectMode.None, town.GetSelectMode());

		// The special tab's Shrine (7003) costs 100 of item 3301; then a slot is chosen.
		shop.Message(TestGame.Button(shop.gameObject, "TabSpecial/Button"));
		shop.Message(TestGame.Button(shop.gameObject, "Construct"));
		// BuildSelect means the scene now waits for a slot to be picked on the SelectRoot overlay.
		Assert.Equal(TownScene.SelectMode.BuildSelect, town.GetSelectMode());
		// The Select marker of position 3 is wired to FacilitySelect.SelectPosition instead of
		// Message, and pressing it picks slot 3 for the Shrine.
		Press(town._townRoot.transform.Find("SelectRoot"), town._townRoot.transform.Find("SelectRoot").GetComponent<FacilitySelect>(), "3/Position/Marker/Select", "SelectPosition");
		// The build is a server round trip, and it is done once slot 3 holds facility 7003.
		Assert.True(TestGame.RunUntil(() => inventory.GetTownFacility((short)3) != null && inventory.GetTownFacility((short)3)._facilityId == 7003), "not built");
		// After the build, the scene returns to having no select mode.
		Assert.Equal(TownScene.SelectMode.None, town.GetSelectMode());
		// 1000 less the Shrine's 100 leaves 900 of item 3301.
		Assert.Equal(900L, inventory.GetItemCount(3301));

		// Its info is a special facility's: the reward every 10 turns, none of them gone (the reply's period 0).
		Transform slot = town._townRoot.transform.Find("BackgroundRoot/Town/Slot/3");
		Press(slot, slot.GetComponent<FacilityMenu>(), "Menu/info_circle");
		// Special facilities open their own popup type, FacilityInfo_Special, not FacilityInfo.
		PopupFacilityInfoSpecial info = Popup<PopupFacilityInfoSpecial>(PopupManager.PopupType.FacilityInfo_Special);
		// The name is compared with table string 210103 rather than with fixed text.
		Assert.Equal(TableManager.String(210103), info.transform.Find("Iconposition/icon/Name").GetComponent<UILabel>().text);
		// The expected text is built from the table's own format string, so the check does not
		// depend on the wording of that string.
		Assert.Equal(string.Format(TableManager.String(52655), 10, 10), info.transform.Find("RewardItemFacility/ProgressLabel").GetComponent<UILabel>().text);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void DeployedCharactersFacilityBonusesReadAsPercentsAndNameTheirFacility()
	{
		// A grade 3 innkeeper (1005, skills 8005 and 8006) is deployed in the town's first slot.
		using (new TestGame.Replies(
			TestGame.Reply("content/character/getCharacter", r => r["_listData"].AsArray().Add(System.Text.Json.Nodes.JsonNode.Parse("{\"_idx\":5,\"_characterId\":1005,\"_grade\":3,\"_level\":1}"))),
			TestGame.Reply("content/town/getTown", r => r["_townState"]["_charSlot1"] = 5)))
		{
			// The town is entered and the popup opened inside the block, so the requests made on
			// the way get the reshaped character list and town state.
			TownScene town = EnterTown();
			Press(town._root.transform.Find("TownRoot"), town, "TownCharacter");
		}
		// The popup is read after the block closes, from the data it was already given.
		PopupTownCharacter popup = Popup<PopupTownCharacter>(PopupManager.PopupType.TownCharacter);
		string effect = popup.transform.Find("CharaterRoot/EffectDesc/ScrollView/Effect").GetComponent<UILabel>().text;
		// StartsWith leaves any further lines of the effect text unchecked. The two bonuses of the
		// grade 3 innkeeper read as percents with one decimal.
		Assert.StartsWith("Facility profit +1.3%\nTavern profit +6.5%", effect);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void IncomeRankingOpensFromTheTownAndListsItsTabs()
	{
		TownScene town = EnterTown();
		Press(town._root.transform.Find("TownRoot"), town, "IncomeRanking");
		PopupIncomeRanking ranking = Popup<PopupIncomeRanking>(PopupManager.PopupType.IncomeRanking);
		// Both tabs refill this same grid, so each tab's row count is read from it.
		Transform grid = ranking.transform.Find("ScrollView/Grid");

		// This week's list: Sela first, the guest second (also in the popup's own record).
		Assert.True(TestGame.RunUntil(() => grid.childCount == 2), "no week list");
		Assert.True(ranking.transform.Find("TabThisWeek/On").gameObject.activeSelf);
		Assert.Equal("Sela", grid.GetChild(0).Find("On/Info/Name").GetComponent<UILabel>().text);
		// String 63509 is formatted with the guest's rank, 2.
		Assert.Equal(string.Format(TableManager.String(63509), 2), ranking.transform.Find("MyRecord/Ranking").GetComponent<UILabel>().text);

		// The each-turn tab asks for its own list, where the guest is not.
		ranking.Message(TestGame.Button(ranking.gameObject, "TabTurnIncomeThisWeek/Off"));
		// The grid is refilled from the new request's single row.
		Assert.True(TestGame.RunUntil(() => grid.childCount == 1), "no each-turn list");
		Assert.True(ranking.transform.Find("TabTurnIncomeThisWeek/On").gameObject.activeSelf);
		Assert.Equal("Orin", grid.GetChild(0).Find("On/Info/Name").GetComponent<UILabel>().text);
		// With the guest not in this list, the record shows "-" in place of a rank.
		Assert.Equal("-", ranking.transform.Find("MyRecord/Ranking").GetComponent<UILabel>().text);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void WorldTownTileShowsTheTownAndWhenItCanGrow()
	{
		TestGame.StartToWorld();
		// The world's town tile shows the guest's town name as soon as the world scene is up.
		Assert.Equal("Guest Town", WorldTownTile().transform.Find("Info/Label").GetComponent<UILabel>().text);
		// The 40 frames give the tile's refresh time to run before the mark is read.
		TestGame.RunFrames(40);
		Assert.False(WorldTownTile().transform.Find("UpgradeNew").gameObject.activeSelf);

		// Honor level 2 (100 points) opens town 2: the tile marks it at its next refresh (once a second).
		using (new TestGame.Replies(TestGame.Record("\"_honorPoint\":100")))
		{
			// StartToWorld is run again, so the world comes up with the reshaped record.
			TestGame.StartToWorld();
			TestGame.RunFrames(40);
			Assert.True(WorldTownTile().transform.Find("UpgradeNew").gameObject.activeSelf);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	private static CompTown WorldTownTile()
	{
		// GetComponentsInChildren with true also finds inactive objects, and the first CompTown
		// under the world root is taken as the town tile.
		return ((WorldScene)SceneDirector.GetCurScene())._root.GetComponentsInChildren<CompTown>(true)[0];
	}

	[Fact]
	public void TownLevelUpNeedsTheNextTownsHonor()
	{
		// Town 2 needs honor level 2 (100 points); the guest has none.
		PopupTownLevelUp popup = OpenTownLevelUp();
		// ExtendAble reports whether the next town can be reached, and with no honor it is false.
		Assert.False(TownScene.ExtendAble());
		popup.Message(TestGame.Button(popup.gameObject, "LevelUP"));
		// A refused level up leaves nothing to wait for, so 30 frames are run before checking that
		// town id 1 is kept.
		TestGame.RunFrames(30);
		Assert.Equal(1, Global.Instance.GetInventory().GetTownState(true)._townId);

		using (new TestGame.Replies(TestGame.Record("\"_honorPoint\":100")))
		{
			popup = OpenTownLevelUp();
			Inventory inventory = Global.Instance.GetInventory();
			// With 100 honor points the next town is open, and ExtendAble turns true.
			Assert.True(TownScene.ExtendAble());
			popup.Message(TestGame.Button(popup.gameObject, "LevelUP"));
			Assert.True(TestGame.RunUntil(() => inventory.GetTownState(true)._townId == 2), "no town level up");
			// The test expects the level up to spend item 3301 down to 0.
			Assert.Equal(0L, inventory.GetItemCount(3301));
			Assert.Empty(EngineLoop.Errors);
		}
	}

	private static PopupTownLevelUp OpenTownLevelUp()
	{
		// Each call enters the town afresh, so the second call runs under the reshaped record.
		TownScene town = EnterTown();
		Press(town._root.transform.Find("TownRoot"), town, "TownLevelUp");
		return Popup<PopupTownLevelUp>(PopupManager.PopupType.TownLevelUp);
	}

	[Fact]
	public void IndustryLevelUpTakesTheLevelsFromTheReply()
	{
		TestGame.StartToWorld();
		// Show opens the popup without a menu press. InitPopup is called by hand below, only after
		// the entry gets its component.
		PopupIndustry popup = PopupManager.Instance.Show<PopupIndustry>(PopupManager.PopupType.Industry, Define.PopupAnimation.Open);
		// The prefab's authored research entry for industry 1 (Trade).
		CompIndustry trade = popup.transform.Find("ScrollView/IndustrSet0/1").gameObject.AddComponent<CompIndustry>();
		trade._industryID = 1;
		// InitPopup runs after the entry holds its CompIndustry with id 1.
		popup.InitPopup();

		// The entry's first child is its button. Its name is used as the path, so the press is
		// wired to the entry's own Message.
		Press(trade, trade, trade.transform.GetChild(0).name);
		PopupIndustryDetail detail = Popup<PopupIndustryDetail>(PopupManager.PopupType.IndustryDetail);
		detail.Message(TestGame.Button(detail.gameObject, "LevelUp"));
		// The level up is a server round trip, and it is done once industry 1 reads level 2.
		Assert.True(TestGame.RunUntil(() => Global.Instance.GetInventory().GetIndustry(1)._level == 2), "no level up");
		// Once the level up is taken, the detail popup is no longer open.
		Assert.Null(PopupManager.Instance.GetPopupScript<PopupIndustryDetail>(PopupManager.PopupType.IndustryDetail));
		// Same checks identity: the entry holds the inventory's own industry record, not an equal
		// copy of it.
		Assert.Same(Global.Instance.GetInventory().GetIndustry(1), trade._industry);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void TownStatsGraphTheProfitFacilitiesSupply()
	{
		TownScene town = EnterTown();
		Press(town._root.transform.Find("TownRoot"), town, "TownStatInfo");
		PopupTownStatInfo stats = Popup<PopupTownStatInfo>(PopupManager.PopupType.TownStatInfo);

		// Only the Tavern (type 1) is graphed: level-1 supply 10 on a scale of at least 10.
		UILabel[] rows = System.Array.FindAll(stats.GetComponentsInChildren<UILabel>(true), l => l.name == "FacilityLabel");
		Assert.Equal(new[] { "Tavern" }, System.Array.ConvertAll(rows, l => l.text));
		// PopupTownStatInfo._town is static, so the supply is read straight from it.
		Assert.Equal(10, PopupTownStatInfo._town._facility[7001]._supply);
		// A supply of 10 on a scale of 10 gives 10 / 10 = 1, a full slider.
		Assert.Equal(1f, rows[0].transform.parent.Find("FacilityGraph/FacilitySlider").GetComponent<UISlider>().value);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void AFailedReplyLeavesTheTownAsItWasAndLaterRequestsGoOn()
	{
		TownScene town = EnterTown();
		Inventory inventory = Global.Instance.GetInventory();
		Transform slot = town._townRoot.transform.Find("BackgroundRoot/Town/Slot/1");
		FacilityMenu menu = slot.GetComponent<FacilityMenu>();

		// The server refuses the rotation (STATE_FAIL); its facility data is not taken.
		Press(slot, menu, "Menu/flip_circle");
		// The 30 frames let the refused reply come back and be handled before the level is read.
		TestGame.RunFrames(30);
		Assert.Equal(1, inventory.GetTownFacility((short)1)._level);

		Press(slot, menu, "Menu/info_circle");
		PopupFacilityInfo info = Popup<PopupFacilityInfo>(PopupManager.PopupType.FacilityInfo);
		info.Message(TestGame.Button(info.gameObject, "Upgrade"));
		PopupFacilityUpgrade upgrade = Popup<PopupFacilityUpgrade>(PopupManager.PopupType.FacilityUpgrade);
		upgrade.Message(TestGame.Button(upgrade.gameObject, "Upgrade"));
		// The upgrade after the refusal must still go through, which shows that the failed request
		// did not hold up later ones.
		Assert.True(TestGame.RunUntil(() => inventory.GetTownFacility((short)1)._level == 2), "no upgrade after the failed reply");
		Assert.Empty(EngineLoop.Errors);
	}
}
