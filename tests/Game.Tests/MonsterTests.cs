using System;
using System.Collections.Generic;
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
		SceneDirector.ChangeScene("World");
		Assert.True(TestGame.RunUntil(() => PopupManager.Instance.GetPopupScript<PopupMonsterGetAds>(PopupManager.PopupType.MonsterGet_Ads) != null, 300));
		PopupMonsterGetAds ads = WorldMapTests.Popup<PopupMonsterGetAds>(PopupManager.PopupType.MonsterGet_Ads);
		Assert.Equal(0, Global.Instance._GameData._missMonsterId);

		ads.Message(TestGame.Button(ads.gameObject, "OK"));
		Assert.True(TestGame.RunUntil(() => PopupManager.Instance.GetPopupScript<PopupMonsterGet>(PopupManager.PopupType.MonsterGet) != null, 300));

		Assert.Equal(count + 1, inventory.GetMonsterCount());
		Assert.Equal(2003, inventory.GetMonsterData(209)._designId);
		PopupMonsterGet get = WorldMapTests.Popup<PopupMonsterGet>(PopupManager.PopupType.MonsterGet);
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
		TestGame.RunFrames(2);
		MonsterCard[] cards = Array.FindAll(popup.transform.Find("PositionList/prefab_List").GetComponentsInChildren<MonsterCard>(false), c => c._data != null);
		Assert.Equal(inventory.GetMonsterCount(), cards.Length);

		TestGame.Press(cards[0].GetComponent<UIButton>());
		Monster picked = (Monster)cards[0]._data;
		DesignMonster design = TableManager.Instance.GetMonster(picked._designId);
		Assert.Equal(string.Format("LV.{0} {1}", design._level, TableManager.String(design._name)),
			popup.transform.Find("Prefab_Info/TopLabel/Name").GetComponent<UILabel>().text);
		Assert.Empty(EngineLoop.Errors);
	}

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
		Assert.Equal(1 << 1, Option.GetOption(Option.OptionType.GreetingFilter));
		WorldMapTests.PressChild(report, "GreetingAll");
		WWWGreetingAll greeting = WebConnector.Instance.GetComponent<WWWGreetingAll>();
		Assert.Single(greeting._inputParam._list);
		Assert.Equal(2, greeting._inputParam._list[0]._worldId);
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
		SceneDirector.BuildButtonMessage(card.gameObject, report, "SelectMonsterCard");
		TestGame.Press(card);
		PopupFindMonster find = WorldMapTests.Popup<PopupFindMonster>(PopupManager.PopupType.FindMonster);

		WorldMapTests.PressChild(find, "SkipBattle");
		Assert.True(TestGame.RunUntil(() => inventory.GetMonsterCount() == count + 1, 300));

		Assert.Equal(2002, inventory.GetMonsterData(210)._designId);
		Assert.Equal(0, inventory.GetWorld(2)._findMonsterId);
		Assert.Equal(120, Global.Instance._GameData._honorPoint);
		PopupSearchReportSkipResult result = WorldMapTests.Popup<PopupSearchReportSkipResult>(PopupManager.PopupType.SearchReportSkipResult);
		Assert.Equal(1, result.transform.Find("Monster/ScrollView/Grid").childCount);
		Assert.Empty(EngineLoop.Errors);
	}
}
