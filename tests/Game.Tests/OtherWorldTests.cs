using System;
using UnityEngine;
using Xunit;

public class OtherWorldTests
{
	private static T Popup<T>(PopupManager.PopupType type) where T : PopupBase
	{
		return PopupManager.Instance.GetPopupScript<T>(type);
	}

	// Honor level 5, which world 1 asks.
	private static readonly (string, string) Honor = TestGame.Record("\"_honorPoint\":1000");

	// The player has touched the town of the other world before.
	private static readonly (string, string) TownTouched = ("content/account/getTutorial", "{\"_result\":1,\"_listData\":[1,34,44]}");

	// A city reply with city 1 of world 1 (opened by the player when it has its lord) and the given tiles and fortresses.
	private static (string, string) City(string tiles, string fortresses = "", int lordIdx = 1, string path = "content/otherworld/getCityInfo")
	{
		return (path, "{\"_result\":1,\"_cityInfoList\":[{\"_worldIdx\":901,\"_worldId\":1,\"_cityId\":1,\"_lordIdx\":" + lordIdx
			+ ",\"_fortressList\":[" + fortresses + "],\"_tileList\":[" + tiles + "]}]}");
	}

	// A tile of city 1 as the server sends it.
	private static string Tile(int tileId, int state, string fields = "")
	{
		return "{\"_idx\":" + (950 + tileId) + ",\"_worldId\":1,\"_cityId\":1,\"_tileId\":" + tileId + ",\"_state\":" + state + fields + "}";
	}

	// The world map's list of worlds, opened from World.
	private static PopupWorldMap OpenWorldMap()
	{
		WorldManager manager = (SceneDirector.GetCurScene() as WorldScene).GetWorldManager();
		UIButton go = TestGame.Button(manager.gameObject, "GoOtherWorld");
		SceneDirector.BuildButtonMessage(manager.gameObject, manager, "Message");
		TestGame.Press(go);
		return Popup<PopupWorldMap>(PopupManager.PopupType.WorldMap);
	}

	// The world map's way into world 1, with the world's prefab holding its town (a button) and the given tiles
	// (each with a collider under the camera trigger), as the engine's prefab would.
	internal static OtherWorldScene EnterOtherWorld(params int[] tileIds)
	{
		GameObject prefab = ResManager.GetObject("OtherWorld/", "Prefab_OtherWorld_1");
		Transform world = prefab.transform.Find("WorldRoot/World");
		world.Find("Town").gameObject.AddComponent<CompOtherWorldTown>();
		world.Find("Town").GetComponent<UIButton>();
		foreach (int tileId in tileIds)
		{
			Transform tile = world.Find("Tile" + tileId);
			tile.gameObject.AddComponent<CompOtherWorldTile>()._tileID = tileId;
			tile.Find("Colliders/Box").gameObject.AddComponent<BoxCollider>();
		}

		PopupWorldMap map = OpenWorldMap();
		TestGame.Press(TestGame.Button(map.gameObject, "OtherWorld1/GoOtherWorld"));

		OtherWorldScene scene = null;
		Assert.True(TestGame.RunUntil(() => (scene = SceneDirector.GetCurScene() as OtherWorldScene) != null, 600));
		TestGame.RunFrames(30);
		Assert.Empty(EngineLoop.Errors);
		return scene;
	}

	// Without Find, which makes a missing child of a placeholder.
	private static bool HasChild(Transform parent, string name)
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			if (parent.GetChild(i).name == name) { return true; }
		}
		return false;
	}

	// A child of a tile's object made after the tile wired its buttons: pressed as the wiring would.
	private static void PressTile(OtherWorldScene scene, int tileId, string path)
	{
		CompOtherWorldTile tile = scene.GetOtherWorldManager().FindCompOtherWorldTile(tileId);
		tile.WorldMessage(TestGame.Button(tile.gameObject, path));
	}

	[Fact]
	public void OtherWorldTopBarAndMenuShowTheWorld()
	{
		using (new TestGame.Replies(TestGame.Record("\"_honorPoint\":1000,\"_gold\":12345")))
		{
			TestGame.StartToWorld();
			OtherWorldScene scene = EnterOtherWorld();

			Transform top = scene._globalTop.transform.Find("Background");
			Assert.Equal(TableManager.String(216501), top.Find("CountryName/CountryName").GetComponent<UILabel>().text);
			Assert.Equal(TableManager.String(218001), top.Find("CountryName/CityName").GetComponent<UILabel>().text);
			Assert.Equal("12,345", top.Find("Money/Count").GetComponent<UILabel>().text);
			// 1000 honor points are honor level 5.
			Assert.Equal(TableManager.String(212005), top.Find("Honor/HonorLabel").GetComponent<UILabel>().text);
			// The placeholder's town holds no city: it is the one visited.
			Assert.Equal(TableManager.String(218001), scene.GetOtherWorldManager().transform.Find("WorldRoot/World/Town/Info/Label").GetComponent<UILabel>().text);

			// The Control menu shows industry open at any honor (MENUOPEN_INDUSTRY 1).
			UIButton control = TestGame.Button(scene._globalMenu.gameObject, "Background/Menus/Control");
			SceneDirector.BuildButtonMessage(scene._globalMenu.gameObject, scene._globalMenu, "Message");
			TestGame.Press(control);
			Transform industry = scene._globalMenu.transform.Find("Background/SubMenus/Control/Industry");
			Assert.False(industry.Find("Lock").gameObject.activeSelf);
			Assert.True(industry.Find("Label").gameObject.activeSelf);

			// The top bar's cash goes to the shop on its cash tab.
			UIButton cash = TestGame.Button(scene._globalTop.gameObject, "Background/Cash");
			SceneDirector.BuildButtonMessage(scene._globalTop.gameObject, scene._globalTop, "Message");
			TestGame.Press(cash);
			Assert.Equal(PopupShop.Tab.TabCash, Global.Instance._GameData._initShopTab);
			Assert.True(TestGame.RunUntil(() => SceneDirector.GetCurScene() is ShopScene, 600));
			Assert.Empty(EngineLoop.Errors);
		}
	}


	// Lia the archer (character 3) is registered at the office of world 1 (7003, level 1).
	private static readonly (string, string) Registered = ("content/otherworld/getRegistration", "{\"_result\":1,\"_listData\":[{\"_worldId\":1,\"_registrationData\":{\"_registrationId\":7003,\"_level\":1,\"_characterList\":[3]}}]}");

	// The town of the world entered, opened by a press on it.
	private static PopupOtherWorldTown OpenTown()
	{
		OtherWorldScene scene = EnterOtherWorld();
		TestGame.Press(TestGame.Button(scene.GetOtherWorldManager().gameObject, "WorldRoot/World/Town"));
		return Popup<PopupOtherWorldTown>(PopupManager.PopupType.OtherWorldTown_Keibeon);
	}

	private static string Text(Component popup, string path)
	{
		return popup.transform.Find(path).GetComponent<UILabel>().text;
	}

	[Fact]
	public void TownShowsItsLordOfficeAndTradesAndTheLordsSkillIsEnchanted()
	{
		using (new TestGame.Replies(Honor, Registered))
		{
			TestGame.StartToWorld();
			// The popup that the city's row names opens.
			PopupOtherWorldTown town = OpenTown();
			Assert.NotNull(town);
			// The city's reply brought its lord (level 1) and trade center (5 trades left); its office holds Lia of
			// the 10 of level 1.
			Assert.Equal(string.Format(TableManager.String(104004), 1), Text(town, "Menu/Lord/Lv"));
			Assert.Equal(string.Format(TableManager.String(104005), 1, 10), Text(town, "Menu/Registration/Count"));
			Assert.Equal(string.Format(TableManager.String(104006), 5), Text(town, "Menu/TradeCenter/Count"));

			BattleTests.Click(town, "Menu/Lord");
			PopupLordInfo lord = Popup<PopupLordInfo>(PopupManager.PopupType.LordInfo);
			Assert.Equal("LV.1", Text(lord, "Level"));
			Assert.Equal(TableManager.String(201001), Text(lord, "Name"));
			Assert.False(town._objSpine.activeSelf);

			// Its first skill (8001) has a level 2, for 100 of the gold items.
			BattleTests.Click(lord, "SkillEnchant");
			PopupLoadSkillEnchant enchant = Popup<PopupLoadSkillEnchant>(PopupManager.PopupType.LordSkillEnchant);
			Assert.False(lord._objectSpine.activeSelf);
			BattleTests.Click(enchant, "SkillEnchant");
			WWWUpgradeLordSkill sent = WebConnector.Instance.GetComponent<WWWUpgradeLordSkill>();
			Assert.Equal(1, sent._inputParam._lordIdx);
			Assert.Equal(1, sent._inputParam._skillSlot);
			Assert.Equal(1, sent._inputParam._skillLevel);
			Assert.True(TestGame.RunUntil(() => Global.Instance.GetInventory().GetOtherTownParam()._lordData._skillLevel1 == 1, 300));
			Assert.True(enchant.transform.Find("SkillEnchantInfo/BottomInfo/MaxLevel").gameObject.activeSelf);
			Assert.Equal(900, Global.Instance.GetInventory().GetItemData(105)._count);

			// Closed, each shows the lord under it again.
			BattleTests.Click(enchant, "Close");
			Assert.True(lord._objectSpine.activeSelf);
			BattleTests.Click(lord, "Close");
			Assert.True(town._objSpine.activeSelf);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	// The card of the first registered character in the battle popup's list.
	private static void PickFirst(PopupOtherWorldBattle battle)
	{
		ObjectListBottom list = battle.GetComponentInChildren<ObjectListBottom>();
		TestGame.Press(list.getScrollView().transform.Find("Grid/0").GetComponent<UIButton>());
	}

	[Fact]
	public void OpenRegionBattleOpensTheTile()
	{
		using (new TestGame.Replies(Honor, Registered))
		{
			TestGame.StartToWorld();
			OtherWorldScene scene = EnterOtherWorld(2, 3, 4);

			// The start's city reply brought its tiles: the watch house on tile 2 (shut until the town has been
			// touched), the defender on tile 3; tile 4, which the reply lacks, is off.
			Assert.Equal("Lv1. " + TableManager.String(218012), scene.GetOtherWorldManager().FindCompOtherWorldTile(2).transform.Find("GuardPostObj/Name").GetComponent<UILabel>().text);
			PressTile(scene, 2, "GuardPostObj/Watchhouse");
			Assert.Null(Popup<PopupWatchHouse>(PopupManager.PopupType.WatchHouse));
			Assert.False(scene.GetOtherWorldManager().FindCompOtherWorldTile(4).gameObject.activeSelf);

			// Touching the defender opens the battle with the tile's two monsters.
			Assert.True(HasChild(scene.GetOtherWorldManager().FindCompOtherWorldTile(3).transform, "MonsterObj"));
			PressTile(scene, 3, "MonsterObj/Monster");
			PopupOtherWorldBattle battle = Popup<PopupOtherWorldBattle>(PopupManager.PopupType.OtherWorldBattle);
			Assert.Equal(2, battle._monIdList.Count);

			// Nobody picked: no battle.
			battle.Message(TestGame.Button(battle.gameObject, "BattleStart"));
			Assert.Null(Global.Instance._battleWWWData);

			PickFirst(battle);
			battle.Message(TestGame.Button(battle.gameObject, "BattleStart"));
			WWWBattleOtherOpenRegion sent = Global.Instance._battleWWWData as WWWBattleOtherOpenRegion;
			Assert.Equal(3, sent._inputParam._tileId);
			Assert.Equal(953, sent._inputParam._tileIdx);
			Assert.Equal(new long[] { 3 }, sent._inputParam._charIdxList);
			// The city's lord goes with them.
			Assert.Equal(1, sent._inputParam._lordIdx);

			PopupBattleResult result = null;
			Assert.True(TestGame.RunUntil(() => (result = Popup<PopupBattleResult>(PopupManager.PopupType.BattleResult)) != null, 6000));
			Assert.True(TestGame.RunUntil(() => result.transform.Find("Close").gameObject.activeSelf, 300));
			BattleTests.Click(result, "Close");

			// Back in the other world the tile is open and its defender gone.
			Assert.True(TestGame.RunUntil(() => SceneDirector.GetCurScene() is OtherWorldScene, 3000));
			TestGame.RunFrames(30);
			Assert.Equal(1, Global.Instance.GetInventory().GetOtherWorldTile(3)._state);
			scene = SceneDirector.GetCurScene() as OtherWorldScene;
			Assert.False(HasChild(scene.GetOtherWorldManager().FindCompOtherWorldTile(3).transform, "MonsterObj"));
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void ALockedCityIsOpenedFirstAndItsReplyBringsItsTiles()
	{
		using (new TestGame.Replies(Honor, City("", "", 0), City(Tile(3, 2), "", 1, "content/otherworld/createCity")))
		{
			TestGame.StartToWorld();
			PopupWorldMap map = OpenWorldMap();
			TestGame.Press(TestGame.Button(map.gameObject, "OtherWorld1/GoOtherWorld"));
			Assert.Equal(1, WebConnector.Instance.GetComponent<WWWCreateCity>()._inputParam._cityId);
			Assert.True(TestGame.RunUntil(() => Global.Instance.GetInventory().GetCityInfo(1)._lordIdx == 1, 300));
			Assert.True(SceneDirector.GetCurScene() is WorldScene);

			// Opened, it is entered; its defended tile came with the reply.
			OtherWorldScene scene = EnterOtherWorld(3);
			Assert.True(HasChild(scene.GetOtherWorldManager().FindCompOtherWorldTile(3).transform, "MonsterObj"));
			Assert.Empty(EngineLoop.Errors);
		}
	}

	// The watch house on tile 2 of the start's city, opened from its tile.
	private static PopupWatchHouse OpenWatchHouse()
	{
		OtherWorldScene scene = EnterOtherWorld(2);
		PressTile(scene, 2, "GuardPostObj/Watchhouse");
		return Popup<PopupWatchHouse>(PopupManager.PopupType.WatchHouse);
	}

	[Fact]
	public void WatchHouseTakesACharacter()
	{
		using (new TestGame.Replies(Honor, TownTouched))
		{
			TestGame.StartToWorld();
			PopupWatchHouse house = OpenWatchHouse();
			Assert.Equal("Lv1. " + TableManager.String(218012), house.transform.Find("WatchHouseCardPosition/WatchHouse/Name").GetComponent<UILabel>().text);

			// The stationed card opens the pick; a scout is picked and set.
			GameObject card = house.transform.Find("BottomInfo/Character/CardPosition/SelectedCard").gameObject;
			SceneDirector.BuildButtonMessage(card, house, "SelectCharacterCard");
			TestGame.Press(card.GetComponent<UIButton>());
			PopupWatchHouseCharacter pick = Popup<PopupWatchHouseCharacter>(PopupManager.PopupType.WatchHouseCharacter);
			Character scout = Global.Instance.GetInventory().GetCharacterData(4);
			pick.SelectCharacter(null, scout);
			pick.Message(TestGame.Button(pick.gameObject, "Setting"));
			WWWDeployGuardpost sent = WebConnector.Instance.GetComponent<WWWDeployGuardpost>();
			Assert.Equal(4, sent._inputParam._charIdx);
			Assert.Equal(2, sent._inputParam._tileId);

			// The open watch house shows the scout that the reply stationed.
			Assert.True(TestGame.RunUntil(() => Popup<PopupWatchHouseCharacter>(PopupManager.PopupType.WatchHouseCharacter) == null, 300));
			Assert.Equal(4, card.GetComponent<CharacterCard>()._data._idx);
			Assert.Equal(scout.getMobility().ToString(), house.transform.Find("BottomInfo/Character/Stat1").GetComponent<UILabel>().text);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void WatchHouseIsUpgradedWithTheItemsOfItsNextLevel()
	{
		using (new TestGame.Replies(Honor, TownTouched))
		{
			TestGame.StartToWorld();
			PopupWatchHouse house = OpenWatchHouse();
			house.Message(TestGame.Button(house.gameObject, "Upgrade"));
			PopupWatchHouseUpgrade upgrade = Popup<PopupWatchHouseUpgrade>(PopupManager.PopupType.WatchHouseUpgrade);
			Assert.Equal("LV.2", upgrade.transform.Find("NextLevel").GetComponent<UILabel>().text);
			Assert.Equal(200, (upgrade.transform.Find("NeedItem/Grid").GetComponentInChildren<ItemCard>()._data as Item)._count);

			// Level 2 takes 200 of the 1000 gold items held; the reply's level shows in the open watch house.
			upgrade.Message(TestGame.Button(upgrade.gameObject, "Upgrade"));
			Assert.Equal(902, WebConnector.Instance.GetComponent<WWWUpgradeGuardpost>()._inputParam._guardpostIdx);
			Assert.True(TestGame.RunUntil(() => Popup<PopupWatchHouseUpgrade>(PopupManager.PopupType.WatchHouseUpgrade) == null, 300));
			Assert.Equal("Lv2. " + TableManager.String(218012), house.transform.Find("WatchHouseCardPosition/WatchHouse/Name").GetComponent<UILabel>().text);
			Assert.Equal(800, Global.Instance.GetInventory().GetItemData(105)._count);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void WatchHouseUpgradeIsRefusedWithTooFewItems()
	{
		using (new TestGame.Replies(Honor, TownTouched, TestGame.Reply("content/item/getItem", r => r["_listData"][4]["_count"] = 199)))
		{
			TestGame.StartToWorld();
			PopupWatchHouse house = OpenWatchHouse();
			house.Message(TestGame.Button(house.gameObject, "Upgrade"));
			PopupWatchHouseUpgrade upgrade = Popup<PopupWatchHouseUpgrade>(PopupManager.PopupType.WatchHouseUpgrade);
			upgrade.Message(TestGame.Button(upgrade.gameObject, "Upgrade"));
			Assert.Equal(TableManager.String(53625), WorldMapTests.LastInstanceMsg());
			Assert.Null(WebConnector.Instance.GetComponent<WWWUpgradeGuardpost>());
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void SanctumTakesACharacterAndSharesAmongItsFour()
	{
		// Tile 3 is open and holds sanctum 701 of the start's list.
		using (new TestGame.Replies(Honor, City(Tile(3, 1, ",\"_newEssenceIdx\":701,\"_newEssenceId\":1"))))
		{
			TestGame.StartToWorld();
			OtherWorldScene scene = EnterOtherWorld(3);
			PressTile(scene, 3, "SanctumObj/Sanctum");
			PopupSanctum sanctum = Popup<PopupSanctum>(PopupManager.PopupType.Sanctum);
			Assert.Equal(TableManager.String(218041), sanctum.transform.Find("SanctumIcon").GetChild(0).Find("Name").GetComponent<UILabel>().text);

			// Without a worker it may not join; the card picks one.
			UIButton join = TestGame.Button(sanctum.gameObject, "BottomInfo/4/Player1/JoinBtn");
			TestGame.Press(join);
			Assert.Equal(TableManager.String(53692), WorldMapTests.LastInstanceMsg());
			Assert.Null(Popup<PopupSanctumJoin>(PopupManager.PopupType.SanctumJoin));
			GameObject card = sanctum.transform.Find("CharacterInfo/CharacterPosition/SelectedCard").gameObject;
			SceneDirector.BuildButtonMessage(card, sanctum, "SelectCharacterCard");
			TestGame.Press(card.GetComponent<UIButton>());
			PopupSacntumCharacter pick = Popup<PopupSacntumCharacter>(PopupManager.PopupType.SacntumCharacter);
			pick.SelectCharacter(null, Global.Instance.GetInventory().GetCharacterData(1));
			pick.Message(TestGame.Button(pick.gameObject, "Setting"));
			Assert.Equal(1, WebConnector.Instance.GetComponent<WWWDeployNewEssence>()._inputParam._charIdx);

			// The open sanctum shows the worker the reply put in, and the parts of its 10 for the four sharers
			// (stats 10, 8, 6 and 4 weigh 46, 34, 22 and 10 with the bonuses of ranks 1 to 4).
			Assert.True(TestGame.RunUntil(() => Popup<PopupSacntumCharacter>(PopupManager.PopupType.SacntumCharacter) == null, 300));
			Assert.Equal(1, card.GetComponent<CharacterCard>()._data._idx);
			string[] amounts = { "4", "3", "1", "0" };
			for (int i = 0; i < 4; i++)
			{
				Assert.Equal(amounts[i], sanctum.transform.Find("BottomInfo/4/Player" + (i + 1) + "/Amount").GetComponent<UILabel>().text);
			}

			// With a worker in, it may join.
			TestGame.Press(join);
			Assert.NotNull(Popup<PopupSanctumJoin>(PopupManager.PopupType.SanctumJoin));
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void RegistrationOfficeTakesACharacterAndIsUpgraded()
	{
		using (new TestGame.Replies(Honor))
		{
			TestGame.StartToWorld();
			PopupOtherWorldTown town = OpenTown();
			Assert.Equal(string.Format(TableManager.String(104005), 0, 10), Text(town, "Menu/Registration/Count"));
			BattleTests.Click(town, "Menu/Registration");
			PopupOtherWorldRegistration office = Popup<PopupOtherWorldRegistration>(PopupManager.PopupType.OtherWorldRegistration);

			// A character picked from the list is registered when the office closes.
			ObjectListBottom list = office.GetComponentInChildren<ObjectListBottom>();
			BaseCard card = list.getScrollView().transform.Find("Grid/0").GetComponent<BaseCard>();
			TestGame.Press(card.GetComponent<UIButton>());
			BattleTests.Click(office, "Close");
			WWWDeployRegistration deploy = WebConnector.Instance.GetComponent<WWWDeployRegistration>();
			Assert.Equal(911, deploy._inputParam._registrationIdx);
			Assert.Equal(new long[] { card._data._idx }, deploy._inputParam._characterList);
			Assert.True(TestGame.RunUntil(() => Global.Instance.GetInventory().isCharacterRegistration(card._data._idx), 300));
			Assert.True(town._objSpine.activeSelf);

			// Level 2 of the office (20 slots, 2 hours' rest) takes 200 of the gold items.
			BattleTests.Click(town, "Menu/Registration");
			office = Popup<PopupOtherWorldRegistration>(PopupManager.PopupType.OtherWorldRegistration);
			BattleTests.Click(office, "Upgrade");
			PopupOtherWorldRegistrationUpgrade upgrade = Popup<PopupOtherWorldRegistrationUpgrade>(PopupManager.PopupType.OtherWorldRegistrationUpgrade);
			Assert.Equal(string.Format(TableManager.String(104801), 20), Text(upgrade, "Normal/UpgradeBenefit/After/Label1"));
			Assert.Equal(string.Format(TableManager.String(104802), 2), Text(upgrade, "Normal/UpgradeBenefit/After/Label2"));
			BattleTests.Click(upgrade, "Upgrade");
			WWWUpgradeRegistration sent = WebConnector.Instance.GetComponent<WWWUpgradeRegistration>();
			Assert.Equal(911, sent._inputParam._registrationIdx);
			Assert.Equal(7003, sent._inputParam._registrationId);
			Assert.Equal(1, sent._inputParam._level);
			Assert.True(TestGame.RunUntil(() => Text(upgrade, "Normal/UpgradeBenefit/BeforeLevel") == "2", 300));
			Assert.Equal(2, Global.Instance.GetInventory().GetRegistration(1)._registrationData._level);
			// The office under it has the new level's 20 places.
			Assert.Equal(20, office.transform.Find("CharaterRoot/CharacterSet").childCount);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void TradeCenterBuysAndShowsItsNewLevel()
	{
		using (new TestGame.Replies(Honor))
		{
			TestGame.StartToWorld();
			PopupOtherWorldTown town = OpenTown();
			BattleTests.Click(town, "Menu/TradeCenter");
			PopupOtherWorldTradeCenter trade = Popup<PopupOtherWorldTradeCenter>(PopupManager.PopupType.OtherWorldTradeCenter);
			Assert.Equal("1", Text(trade, "TopInfo/Level/Label"));

			// Production 1 makes an iron sword (3001) of 3 iron ore (3101); the reply takes one of the 5 trades.
			BattleTests.Click(trade, "MakeItemBtn");
			WWWBuyTradeCenter buy = WebConnector.Instance.GetComponent<WWWBuyTradeCenter>();
			Assert.Equal(921, buy._inputParam._tradeCenterIdx);
			Assert.Equal(7002, buy._inputParam._tradeCenterId);
			Assert.Equal(1, buy._inputParam._productionId);
			Assert.True(TestGame.RunUntil(() => Global.Instance.GetInventory().GetItemData(101)._count == 2, 300));
			Assert.Equal(string.Format(TableManager.String(105002), 4), Text(trade, "ItemList/Count"));

			BattleTests.Click(trade, "Upgrade");
			PopupOtherWorldTradeCenterUpgrade upgrade = Popup<PopupOtherWorldTradeCenterUpgrade>(PopupManager.PopupType.OtherWorldTradeCenterUpgrade);
			BattleTests.Click(upgrade, "Upgrade");
			WWWUpgradeTradeCenter sent = WebConnector.Instance.GetComponent<WWWUpgradeTradeCenter>();
			Assert.Equal(921, sent._inputParam._tradeCenterIdx);
			Assert.Equal(1, sent._inputParam._level);
			Assert.True(TestGame.RunUntil(() => Text(trade, "TopInfo/Level/Label") == "2", 300));
			Assert.Empty(EngineLoop.Errors);
		}
	}

	// The level up of the lord, from the tool tip of its card in the battle on tile 3 (held as a finger holds it).
	private static PopupLordLVUP OpenLordLevelUp(out CharacterCard lord)
	{
		OtherWorldScene scene = EnterOtherWorld(3);
		PressTile(scene, 3, "MonsterObj/Monster");
		PopupOtherWorldBattle battle = Popup<PopupOtherWorldBattle>(PopupManager.PopupType.OtherWorldBattle);
		lord = battle.transform.Find("Character/Select").GetChild(4).GetComponentInChildren<CharacterCard>();
		Assert.Equal(1, ((Character)lord._data)._level);
		typeof(BaseCard).GetMethod("OnPress", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(lord, new object[] { true });
		LordCardToolTip tip = battle.GetComponentInChildren<LordCardToolTip>();
		Assert.True(TestGame.RunUntil(() => tip._isActive, 60));
		tip.Message(TestGame.Button(tip._toolTipObj, "Upgrade"));
		return Popup<PopupLordLVUP>(PopupManager.PopupType.LordLVUP);
	}

	[Fact]
	public void LordLevelUpTakesTheItemsOfItsNextLevel()
	{
		using (new TestGame.Replies(Honor, Registered))
		{
			TestGame.StartToWorld();
			CharacterCard lord;
			PopupLordLVUP levelUp = OpenLordLevelUp(out lord);
			Assert.Equal("LV.2", Text(levelUp, "NextLevel"));
			Assert.Equal(200, (levelUp.transform.Find("NeedItem/Grid").GetComponentInChildren<ItemCard>()._data as Item)._count);

			// Level 2 takes 200 of the 1000 gold items held; the battle's lord card shows it.
			levelUp.Message(TestGame.Button(levelUp.gameObject, "Upgrade"));
			WWWUpgradeLord sent = WebConnector.Instance.GetComponent<WWWUpgradeLord>();
			Assert.Equal(1, sent._inputParam._lordIdx);
			Assert.Equal(1, sent._inputParam._level);
			Assert.True(TestGame.RunUntil(() => Popup<PopupLordLVUP>(PopupManager.PopupType.LordLVUP) == null, 300));
			Assert.Equal(2, Global.Instance.GetInventory().GetOtherTownParam()._lordData._level);
			Assert.Equal(2, ((Character)lord._data)._level);
			Assert.Equal(800, Global.Instance.GetInventory().GetItemData(105)._count);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void LordLevelUpIsRefusedWithTooFewItems()
	{
		using (new TestGame.Replies(Honor, Registered, TestGame.Reply("content/item/getItem", r => r["_listData"][4]["_count"] = 199)))
		{
			TestGame.StartToWorld();
			CharacterCard lord;
			PopupLordLVUP levelUp = OpenLordLevelUp(out lord);
			levelUp.Message(TestGame.Button(levelUp.gameObject, "Upgrade"));
			Assert.Equal(TableManager.String(53625), WorldMapTests.LastInstanceMsg());
			Assert.Null(WebConnector.Instance.GetComponent<WWWUpgradeLord>());
			Assert.Empty(EngineLoop.Errors);
		}
	}

	// Fortress 77 (fort 1, stage 1 of 1, defended by a goblin) stands on tile 3 until the given time.
	private static (string, string) Fortress(DateTime limit)
	{
		string fortress = "{\"_fortIdx\":77,\"_fortId\":1,\"_worldId\":1,\"_cityId\":1,\"_tileIdx\":953,\"_tileId\":3,\"_stageLevel\":1,\"_timeLimitDouble\":"
			+ (limit - new DateTime(1970, 1, 1)).TotalMilliseconds + ",\"_fortressMonsterList\":[{\"_monsterId\":2003,\"_monsterHp\":20}]}";
		return City(Tile(3, 1, ",\"_fortIdx\":77,\"_fortId\":1"), fortress);
	}

	[Fact]
	public void FortressIsAttacked()
	{
		using (new TestGame.Replies(Honor, Registered, Fortress(DateTime.UtcNow.AddHours(9).AddMinutes(90))))
		{
			TestGame.StartToWorld();
			OtherWorldScene scene = EnterOtherWorld(3);

			PressTile(scene, 3, "FortressObj/Fortress");
			PopupFortress fortress = Popup<PopupFortress>(PopupManager.PopupType.Fortress);
			Assert.Equal(string.Format(TableManager.String(106211), 1), fortress.transform.Find("TimeLabel").GetComponent<UILabel>().text);
			Assert.True(fortress.transform.Find("Stage/Stage1").gameObject.activeSelf);
			Assert.False(fortress.transform.Find("Stage/Stage2").gameObject.activeSelf);

			fortress.Message(TestGame.Button(fortress.gameObject, "Occupy"));
			PopupOtherWorldBattle battle = Popup<PopupOtherWorldBattle>(PopupManager.PopupType.OtherWorldBattle);
			Assert.Equal(20, ((Monster)battle._monIdList[0])._hp);
			PickFirst(battle);
			battle.Message(TestGame.Button(battle.gameObject, "BattleStart"));
			WWWBattleFortress sent = Global.Instance._battleWWWData as WWWBattleFortress;
			Assert.Equal(77, sent._inputParam._fortressIdx);
			Assert.Equal(1, sent._inputParam._fortressId);
			Assert.Equal(new long[] { 3 }, sent._inputParam._charIdxList);

			PopupBattleResult result = null;
			Assert.True(TestGame.RunUntil(() => (result = Popup<PopupBattleResult>(PopupManager.PopupType.BattleResult)) != null, 6000));
			Assert.True(TestGame.RunUntil(() => result.transform.Find("Close").gameObject.activeSelf, 300));
			BattleTests.Click(result, "Close");

			// Back in the other world the fortress's rewards are shown and kept; the fortress has left the tile.
			PopupFortressBattleReward reward = null;
			Assert.True(TestGame.RunUntil(() => (reward = Popup<PopupFortressBattleReward>(PopupManager.PopupType.FortressBattleReward)) != null, 3000));
			ItemCard card = reward.transform.Find("Reward/Grid").GetComponentInChildren<ItemCard>();
			Assert.Equal(3101, card._data._designId);
			Assert.Equal(3, (card._data as Item)._count);
			Assert.Equal(13, Global.Instance.GetInventory().GetItemData(103)._count);
			Assert.Equal(0, Global.Instance.GetInventory().GetOtherWorldTile(3)._fortIdx);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void ExpiredFortressIsDroppedInsteadOfAttacked()
	{
		// Its time ran out while its popup was open.
		using (new TestGame.Replies(Honor, Fortress(DateTime.UtcNow.AddHours(9).AddMinutes(-1))))
		{
			TestGame.StartToWorld();
			EnterOtherWorld();
			PopupFortress fortress = PopupManager.Instance.Show<PopupFortress>(PopupManager.PopupType.Fortress, Define.PopupAnimation.Open, true);
			fortress.InitPopup(77);
			Assert.Equal(TableManager.String(106213), fortress.transform.Find("TimeLabel").GetComponent<UILabel>().text);

			fortress.Message(TestGame.Button(fortress.gameObject, "Occupy"));
			Assert.Null(Global.Instance.GetInventory().GetFortress(77));
			Assert.Equal(0, Global.Instance.GetInventory().GetOtherWorldTile(3)._fortIdx);
			Assert.Null(Popup<PopupOtherWorldBattle>(PopupManager.PopupType.OtherWorldBattle));
			Assert.False(PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.Fortress));
			Assert.Empty(EngineLoop.Errors);
		}
	}
}
