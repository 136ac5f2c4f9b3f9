/*
 * Drives the running game through the test harness to check the monster features: a catch
 * recovered through an ad, the monster list, calling a guard back, the found-monster report,
 * catching without a battle, and enchanting. Each test starts the game at the world map, presses
 * buttons or sends popup messages, and waits frame by frame with RunUntil for the replies to land.
 * Then it checks the inventory, the parameters of the request that was sent, and that
 * EngineLoop.Errors stayed empty. Where a test needs different server data, a TestGame.Replies
 * scope wraps the whole run and opens before StartToWorld, so the start already sees the altered
 * replies. FoundMonsterWorld, SlimeAndMaterial, OpenMonsters and Enchant build the shared setup
 * for these tests.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Nodes;
using UnityEngine;
using Xunit;

public class MonsterTests
{
	[Fact]
	public void AMissedMonsterIsCaughtThroughAnAd()
	{
		TestGame.StartToWorld();
		Inventory inventory = Global.Instance.GetInventory();
		int count = inventory.GetMonsterCount();

		// As the catch battle's reply leaves a miss that an ad may recover, back on the world map.
		Global.Instance._GameData._missMonster = true;
		Global.Instance._GameData._missMonsterId = 2003;
		// Reloading World lets the scene act on the miss flags set above. Once the ad popup is up,
		// within 300 frames, the stored miss id must read 0.
		SceneDirector.ChangeScene("World");
		Assert.True(TestGame.RunUntil(() => PopupManager.Instance.GetPopupScript<PopupMonsterGetAds>(PopupManager.PopupType.MonsterGet_Ads) != null, 300));
		PopupMonsterGetAds ads = WorldMapTests.Popup<PopupMonsterGetAds>(PopupManager.PopupType.MonsterGet_Ads);
		Assert.Equal(0, Global.Instance._GameData._missMonsterId);

		// Pressing OK on the ad popup leads to the catch, and the test waits for the regular get
		// popup that follows.
		ads.Message(TestGame.Button(ads.gameObject, "OK"));
		Assert.True(TestGame.RunUntil(() => PopupManager.Instance.GetPopupScript<PopupMonsterGet>(PopupManager.PopupType.MonsterGet) != null, 300));

		// The caught monster is expected under idx 209 with the missed design 2003, one more than
		// the count taken before the catch.
		Assert.Equal(count + 1, inventory.GetMonsterCount());
		Assert.Equal(2003, inventory.GetMonsterData(209)._designId);
		PopupMonsterGet get = WorldMapTests.Popup<PopupMonsterGet>(PopupManager.PopupType.MonsterGet);
		// The search includes inactive children, so Single proves the get popup holds exactly one
		// card, hidden or not, and the ad popup must be gone.
		MonsterCard[] cards = get.transform.Find("GetRoot/Monster").GetComponentsInChildren<MonsterCard>(true);
		Assert.Single(cards);
		Assert.Null(PopupManager.Instance.GetPopupScript<PopupMonsterGetAds>(PopupManager.PopupType.MonsterGet_Ads));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void TheMonsterListShowsTheGuestsMonstersAndTheOnePicked()
	{
		TestGame.StartToWorld();
		Inventory inventory = Global.Instance.GetInventory();

		WorldMapTests.PressChild(((WorldScene)SceneDirector.GetCurScene())._globalMenu, "Monster");
		PopupMonster popup = WorldMapTests.Popup<PopupMonster>(PopupManager.PopupType.Monster);
		// Two frames pass before the list is read, so it can fill its cards.
		TestGame.RunFrames(2);
		// Cards without _data are empty slots and are dropped, leaving one card per owned monster
		// to compare with GetMonsterCount.
		MonsterCard[] cards = Array.FindAll(popup.transform.Find("PositionList/prefab_List").GetComponentsInChildren<MonsterCard>(false), c => c._data != null);
		Assert.Equal(inventory.GetMonsterCount(), cards.Length);

		TestGame.Press(cards[0].GetComponent<UIButton>());
		Monster picked = (Monster)cards[0]._data;
		DesignMonster design = TableManager.Instance.GetMonster(picked._designId);
		// The info name is built as "LV.{level} {name}"; for example, a design of level 3 named
		// Slime must show "LV.3 Slime".
		Assert.Equal(string.Format("LV.{0} {1}", design._level, TableManager.String(design._name)),
			popup.transform.Find("Prefab_Info/TopLabel/Name").GetComponent<UILabel>().text);
		Assert.Empty(EngineLoop.Errors);
	}

	// A monster guarding the guest's supplier is called back from it.
	[Fact]
	public void AMonsterGuardingASupplierIsCalledBack()
	{
		// The world reply points world 0 at essence 601, and that essence's reply puts monster 202
		// in defender slot 1. Disposing the scope at the end drops both overrides.
		using (new TestGame.Replies(TestGame.Reply("content/world/getWorld", r => r["_listData"][0]["_findEssenceIdx"] = 601),
			TestGame.Reply("content/essence/getEssence", r => { r["_essenceList"][0]["_owner"]["_defencer"][1]["_defSlot"] = 202; r["_essenceList"][0]["_owner"]["_defencer"][1]["_isMon"] = true; })))
		{
			TestGame.StartToWorld();
			WorldMapTests.PressChild(((WorldScene)SceneDirector.GetCurScene())._globalMenu, "Monster");
			PopupMonster popup = WorldMapTests.Popup<PopupMonster>(PopupManager.PopupType.Monster);
			TestGame.RunFrames(2);
			MonsterCard card = Array.Find(popup.transform.Find("PositionList/prefab_List").GetComponentsInChildren<MonsterCard>(false), c => c._data != null && c._data._idx == 202);
			TestGame.Press(card.GetComponent<UIButton>());
			// Clear on the info of a monster that stands in a slot must send WWWDeployEssence with
			// slot 1 emptied, that is _isMon false and _defSlot 0.
			WorldMapTests.PressChild(popup, "Prefab_Info/TopLabel/Clear");

			// A null component means no deploy request was ever added.
			WWWDeployEssence sent = WebConnector.Instance.GetComponent<WWWDeployEssence>();
			Assert.True(sent != null, "the monster was not called back");
			Assert.False(sent._inputParam._isMon[1]);
			Assert.Equal(0L, sent._inputParam._defSlot[1]);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	/// <summary>
	/// Builds one world entry with state 1 whose found monster runs out at limit, given as
	/// milliseconds since 1970-01-01. For example, limit 1970-01-01 00:00:01 gives 1000.
	/// </summary>
	private static string FoundMonsterWorld(int idx, int worldId, int monsterId, DateTime limit)
	{
		double ms = (limit - new DateTime(1970, 1, 1)).TotalMilliseconds;
		return "{\"_idx\":" + idx + ",\"_worldId\":" + worldId + ",\"_state\":1,\"_findMonsterId\":" + monsterId + ",\"_findMonsterLimitDouble\":" + ms + "}";
	}

	[Fact]
	public void TheMonsterReportGreetsTheFoundMonstersThatPassTheFilter()
	{
		TestGame.StartToWorld();
		Inventory inventory = Global.Instance.GetInventory();

		// The worlds as the server gives them: a wolf (grade 1) in world 2, a wyvern (grade 2) in world 3,
		// a goblin in world 1 whose time is up.
		DateTime now = DateTime.UtcNow.AddHours(9);
		// Ack feeds this reply straight into a WWWGetWorld request. The expired entry for world 1
		// is left out of the grid, which is why it shows 2 cards and not 3.
		WebConnector.Instance.Add<WWWGetWorld>().Ack("{\"_result\":1,\"_listData\":[" + FoundMonsterWorld(31, 1, 2003, now.AddHours(-1)) + "," + FoundMonsterWorld(32, 2, 2002, now.AddHours(1)) + "," + FoundMonsterWorld(33, 3, 2004, now.AddHours(1)) + "]}");

		WorldMapTests.PressChild(((WorldScene)SceneDirector.GetCurScene())._globalMenu, "MonsterReport");
		PopupMonsterReport report = WorldMapTests.Popup<PopupMonsterReport>(PopupManager.PopupType.MonsterReport);
		Transform grid = report.transform.Find("ScrollView/Grid");
		Assert.Equal(2, grid.childCount);

		// No grade chosen in the options: refused, nothing sent.
		Option.SetOption(Option.OptionType.GreetingFilter, 0);
		WorldMapTests.PressChild(report, "GreetingAll");
		Assert.Equal(TableManager.String(53672), WorldMapTests.LastInstanceMsg());
		Assert.Null(WebConnector.Instance.GetComponent<WWWGreetingAll>());

		// Grade 1 chosen: only the wolf is greeted.
		WorldMapTests.PressChild(report, "Option");
		PopupSearchReportOption option = WorldMapTests.Popup<PopupSearchReportOption>(PopupManager.PopupType.SearchReportOption);
		TestGame.Press(option.transform.Find("GreetingOption/Filter1/Button2").GetComponent<UIButton>());
		option.Message(TestGame.Button(option.gameObject, "OK"));
		// Button2 of Filter1 sets the bit for grade 1: 1 << 1 = 2. Only world 2 (grade 1) goes
		// into the list sent.
		Assert.Equal(1 << 1, Option.GetOption(Option.OptionType.GreetingFilter));
		WorldMapTests.PressChild(report, "GreetingAll");
		WWWGreetingAll greeting = WebConnector.Instance.GetComponent<WWWGreetingAll>();
		Assert.Single(greeting._inputParam._list);
		Assert.Equal(2, greeting._inputParam._list[0]._worldId);
		// After the reply, world 2's intimacy reaches 15 and its found monster is cleared, so the
		// grid drops to the single card left for world 3.
		Assert.True(TestGame.RunUntil(() => inventory.GetWorld(2)._intimacy == 15, 300));

		Assert.Equal(0, inventory.GetWorld(2)._findMonsterId);
		Assert.Equal(1, grid.childCount);
		Assert.NotNull(PopupManager.Instance.GetPopupScript<PopupSearchReportGreeting>(PopupManager.PopupType.SearchReportGreeting));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void AFoundMonsterIsCaughtWithoutABattle()
	{
		TestGame.StartToWorld();
		Inventory inventory = Global.Instance.GetInventory();
		int count = inventory.GetMonsterCount();
		WebConnector.Instance.Add<WWWGetWorld>().Ack("{\"_result\":1,\"_listData\":[" + FoundMonsterWorld(32, 2, 2002, DateTime.UtcNow.AddHours(10)) + "]}");

		WorldMapTests.PressChild(((WorldScene)SceneDirector.GetCurScene())._globalMenu, "MonsterReport");
		PopupMonsterReport report = WorldMapTests.Popup<PopupMonsterReport>(PopupManager.PopupType.MonsterReport);
		// The card of world 2, wired as UpdateMonsterList wires it.
		UIButton card = report.transform.Find("ScrollView/Grid/2").GetComponent<UIButton>();
		// Without this wiring, the press would not reach the report.
		SceneDirector.BuildButtonMessage(card.gameObject, report, "SelectMonsterCard");
		TestGame.Press(card);
		PopupFindMonster find = WorldMapTests.Popup<PopupFindMonster>(PopupManager.PopupType.FindMonster);

		// SkipBattle catches at once, and the wait ends when the count rises by one.
		WorldMapTests.PressChild(find, "SkipBattle");
		Assert.True(TestGame.RunUntil(() => inventory.GetMonsterCount() == count + 1, 300));

		// The new monster is expected at idx 210 with design 2002. World 2's find is cleared,
		// honor reads 120, and the skip result lists one monster.
		Assert.Equal(2002, inventory.GetMonsterData(210)._designId);
		Assert.Equal(0, inventory.GetWorld(2)._findMonsterId);
		Assert.Equal(120, Global.Instance._GameData._honorPoint);
		PopupSearchReportSkipResult result = WorldMapTests.Popup<PopupSearchReportSkipResult>(PopupManager.PopupType.SearchReportSkipResult);
		Assert.Equal(1, result.transform.Find("Monster/ScrollView/Grid").childCount);
		Assert.Empty(EngineLoop.Errors);
	}

	// The guest's monsters, the first slime (201) at the enchant level given, with a second slime (211) as material.
	private static (string path, string json) SlimeAndMaterial(int enchantLevel)
	{
		// Edits the start's getMonster reply in place before the game reads it.
		return TestGame.Reply("content/monster/getMonster", r =>
		{
			r["_listData"][0]["_enchantLevel"] = enchantLevel;
			// DeepClone gives the material its own node, since a JsonNode that already has a
			// parent cannot be added to another array. The material keeps the slime's design and
			// only gets a new idx and level 0.
			JsonNode material = r["_listData"][0].DeepClone();
			material["_idx"] = 211;
			material["_enchantLevel"] = 0;
			r["_listData"].AsArray().Add(material);
		});
	}

	// The monster list from the start with the monster of idx chosen, as a press on its card chooses it.
	private static PopupMonster OpenMonsters(long idx)
	{
		TestGame.StartToWorld();
		WorldMapTests.PressChild(((WorldScene)SceneDirector.GetCurScene())._globalMenu, "Monster");
		PopupMonster monsters = WorldMapTests.Popup<PopupMonster>(PopupManager.PopupType.Monster);
		// Ten frames pass before the search, and the search also counts inactive cards.
		TestGame.RunFrames(10);
		// If no card has the idx, Find returns null and GetComponent throws, failing the test.
		TestGame.Press(Array.Find(monsters.getMonsterList().GetComponentsInChildren<MonsterCard>(true), c => c._data != null && c._data._idx == idx).GetComponent<UIButton>());
		return monsters;
	}

	// The enchant of the chosen monster with the one material offered.
	private static void Enchant(PopupMonster monsters)
	{
		// The order matters: the enchant popup opens first, the first card of its material list is
		// chosen, and only then is Enchant pressed, which sends the request.
		monsters.Message(TestGame.Button(monsters.gameObject, "Enchant"));
		PopupEnchant enchant = WorldMapTests.Popup<PopupEnchant>(PopupManager.PopupType.Enchant);
		TestGame.Press(CharacterTests.Card(enchant.GetComponentInChildren<MonsterList>(true), 0).GetComponent<UIButton>());
		enchant.Message(TestGame.Button(enchant.gameObject, "Enchant"));
	}

	[Fact]
	public void MonsterEnchantTakesTheMaterialAndShowsTheNextLevel()
	{
		using (new TestGame.Replies(SlimeAndMaterial(0)))
		{
			PopupMonster monsters = OpenMonsters(201);
			Inventory inventory = Global.Instance.GetInventory();
			Enchant(monsters);
			// This RunUntil passes no frame count, so it uses the harness's default limit.
			Assert.True(TestGame.RunUntil(() => inventory.GetMonsterData(201)._enchantLevel == 1), "no enchant");

			// The slime has a second enchant level: the popup stays, for +2, with no material left.
			Assert.Null(inventory.GetMonsterData(211));
			// Item 3101 is expected at 9 after one enchant.
			Assert.Equal(9L, inventory.GetItemCount(3101));
			PopupEnchant enchant = WorldMapTests.Popup<PopupEnchant>(PopupManager.PopupType.Enchant);
			Assert.Equal("+2", enchant.transform.Find("Info/TopInfo/EnchantGrade").GetComponent<UILabel>().text);
			// [^1] takes the last MonsterList in the enchant popup, the material list, which must
			// now be empty because 211 was used up.
			Assert.Equal(0, enchant.GetComponentsInChildren<MonsterList>(true)[^1].GetViewListCount());
			Assert.Equal("+1", monsters.transform.Find("Prefab_Info/TopLabel/Enchant2Label").GetComponent<UILabel>().text);
			Assert.DoesNotContain(monsters.getMonsterList().GetComponentsInChildren<MonsterCard>(true), c => c._data != null && c._data._idx == 211);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void MonsterEnchantClosesAtTheLastLevelWhichIsRefused()
	{
		// The slime starts at +1 and the enchant reply is forced to level 2, its last, so after
		// the reply and 30 frames the enchant popup must have closed itself.
		using (new TestGame.Replies(SlimeAndMaterial(1), TestGame.Reply("content/monster/enchantMonster", r => r["_data"]["_enchantLevel"] = 2)))
		{
			PopupMonster monsters = OpenMonsters(201);
			Enchant(monsters);
			Assert.True(TestGame.RunUntil(() => Global.Instance.GetInventory().GetMonsterData(201)._enchantLevel == 2), "no enchant");
			TestGame.RunFrames(30);
			Assert.Null(PopupManager.Instance.GetPopupScript<PopupEnchant>(PopupManager.PopupType.Enchant));

			// A second Enchant at the last level opens no popup and shows message 53567 instead.
			monsters.Message(TestGame.Button(monsters.gameObject, "Enchant"));
			Assert.Null(PopupManager.Instance.GetPopupScript<PopupEnchant>(PopupManager.PopupType.Enchant));
			Assert.Equal(TableManager.String(53567), WorldMapTests.LastInstanceMsg());
			Assert.Empty(EngineLoop.Errors);
		}
	}
}
