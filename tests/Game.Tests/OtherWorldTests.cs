using System;
using UnityEngine;
using Xunit;

public class OtherWorldTests
{
	private static T Popup<T>(PopupManager.PopupType type) where T : PopupBase
	{
		return PopupManager.Instance.GetPopupScript<T>(type);
	}

	// A tile of world 1 as a tile reply sends it.
	private static void SetTile(int tileId, byte state, long guardpostIdx = 0, long fortIdx = 0, int fortId = 0)
	{
		Global.Instance.GetInventory().SetOtherWorldTile(new TilePramOutPutData
		{
			_idx = 950 + tileId, _worldId = 1, _cityId = 1, _tileId = tileId, _state = state,
			_guardpostIdx = guardpostIdx, _fortIdx = fortIdx, _fortId = fortId,
		});
	}

	// The world map's way into world 1 (it asks honor level 5: the tests start with 1000 honor points), with the
	// world's prefab holding its town and the given tiles (each with a collider under the camera trigger), as the
	// engine's prefab would.
	private static OtherWorldScene EnterOtherWorld(params int[] tileIds)
	{
		GameObject prefab = ResManager.GetObject("OtherWorld/", "Prefab_OtherWorld_1");
		Transform world = prefab.transform.Find("WorldRoot/World");
		world.Find("Town").gameObject.AddComponent<CompOtherWorldTown>()._cityID = 1;
		foreach (int tileId in tileIds)
		{
			Transform tile = world.Find("Tile" + tileId);
			tile.gameObject.AddComponent<CompOtherWorldTile>()._tileID = tileId;
			tile.Find("Colliders/Box").gameObject.AddComponent<BoxCollider>();
		}

		WorldManager manager = (SceneDirector.GetCurScene() as WorldScene).GetWorldManager();
		UIButton go = TestGame.Button(manager.gameObject, "GoOtherWorld");
		SceneDirector.BuildButtonMessage(manager.gameObject, manager, "Message");
		TestGame.Press(go);
		PopupWorldMap map = Popup<PopupWorldMap>(PopupManager.PopupType.WorldMap);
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

	[Fact]
	public void WatchHouseTakesACharacter()
	{
		using (new TestGame.Replies(TestGame.Record("\"_honorPoint\":1000")))
		{
			TestGame.StartToWorld();
			SetTile(2, 1, guardpostIdx: 902);
			OtherWorldScene scene = EnterOtherWorld(2);

			// It stays shut until the town has been touched.
			PressTile(scene, 2, "GuardPostObj/Watchhouse");
			Assert.Null(Popup<PopupWatchHouse>(PopupManager.PopupType.WatchHouse));
			Global.Instance.GetInventory().AddTutorial((int)DesignTutorial.Group.TouchOtherWorldTown);
			PressTile(scene, 2, "GuardPostObj/Watchhouse");
			PopupWatchHouse house = Popup<PopupWatchHouse>(PopupManager.PopupType.WatchHouse);
			Assert.Equal("Lv1. " + TableManager.String(218012), house.transform.Find("WatchHouseCardPosition/WatchHouse/Name").GetComponent<UILabel>().text);

			// The stationed card opens the pick; a scout is picked and set.
			GameObject card = house.transform.Find("BottomInfo/Character/CardPosition/SelectedCard").gameObject;
			UIButton cardButton = card.GetComponent<UIButton>();
			SceneDirector.BuildButtonMessage(card, house, "SelectCharacterCard");
			TestGame.Press(cardButton);
			PopupWatchHouseCharacter pick = Popup<PopupWatchHouseCharacter>(PopupManager.PopupType.WatchHouseCharacter);
			Character scout = Global.Instance.GetInventory().GetCharacterData(4);
			pick.SelectCharacter(null, scout);
			pick.Message(TestGame.Button(pick.gameObject, "Setting"));
			WWWDeployGuardpost sent = WebConnector.Instance.GetComponent<WWWDeployGuardpost>();
			Assert.Equal(4, sent._inputParam._charIdx);
			Assert.Equal(2, sent._inputParam._tileId);

			Assert.True(TestGame.RunUntil(() => Global.Instance.GetInventory().GetGuardPost(902)._charIdx == scout._idx, 300));
			Assert.Null(Popup<PopupWatchHouseCharacter>(PopupManager.PopupType.WatchHouseCharacter));
			Assert.Empty(EngineLoop.Errors);
		}
	}

	// Lia the archer (character 3) is registered for world 1, as the registration reply gives it.
	private static void Register()
	{
		RegistrationParam registration = new RegistrationParam();
		registration._worldId = 1;
		registration._registrationData._characterList.Add(3);
		Global.Instance.GetInventory().SetRegistration(registration);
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
		using (new TestGame.Replies(TestGame.Record("\"_honorPoint\":1000")))
		{
			TestGame.StartToWorld();
			SetTile(3, 2);
			Register();
			OtherWorldScene scene = EnterOtherWorld(3);

			// The tile's defender stands on it; touching it opens the battle with the tile's two monsters.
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

	// Fortress 77 (fort 1, stage 1 of 1, defended by a goblin) stands on tile 3 until the given time.
	private static void SetFortress(DateTime limit)
	{
		FortressData fortress = new FortressData();
		fortress._fortIdx = 77;
		fortress._fortId = 1;
		fortress._worldId = 1;
		fortress._cityId = 1;
		fortress._tileIdx = 953;
		fortress._tileId = 3;
		fortress._stageLevel = 1;
		fortress._timeLimit = limit;
		fortress._fortressMonsterList.Add(new FortressMonsterData { _monsterId = 2003, _monsterHp = 20 });
		Global.Instance.GetInventory().SetFortress(fortress);
		SetTile(3, 1, fortIdx: 77, fortId: 1);
	}

	[Fact]
	public void FortressIsAttacked()
	{
		using (new TestGame.Replies(TestGame.Record("\"_honorPoint\":1000")))
		{
			TestGame.StartToWorld();
			SetFortress(DateTime.UtcNow.AddHours(9).AddMinutes(90));
			Register();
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
		using (new TestGame.Replies(TestGame.Record("\"_honorPoint\":1000")))
		{
			TestGame.StartToWorld();
			EnterOtherWorld();
			// Its time ran out while the popup was open.
			SetFortress(DateTime.UtcNow.AddHours(9).AddMinutes(-1));
			PopupFortress fortress = PopupManager.Instance.Show<PopupFortress>(PopupManager.PopupType.Fortress, Define.PopupAnimation.Open, true);
			fortress.InitPopup(77);
			Assert.Equal(TableManager.String(106213), fortress.transform.Find("TimeLabel").GetComponent<UILabel>().text);

			fortress.Message(TestGame.Button(fortress.gameObject, "Occupy"));
			Assert.Null(Global.Instance.GetInventory().GetFortress(77));
			Assert.Equal(0, Global.Instance.GetInventory().GetOtherWorldTile(3)._fortIdx);
			Assert.Null(Popup<PopupOtherWorldBattle>(PopupManager.PopupType.OtherWorldBattle));
			Assert.Empty(EngineLoop.Errors);
		}
	}
}
