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
		UIButton button = owner.transform.Find(path).GetComponent<UIButton>();
		SceneDirector.BuildButtonMessage(owner.gameObject, owner, method);
		TestGame.Press(button);
	}

	private static void PressMenu(string name)
	{
		PressChild(((WorldScene)SceneDirector.GetCurScene())._globalMenu, name);
	}

	// The search map prefab holds one tile of each world the town shows; a blank placeholder has none.
	private static void AddSearchTile(int worldId)
	{
		GameObject map = ResManager.GetObject("World/", "Prefab_Search_World_1");
		GameObject tile = map.transform.Find("Scroll/World" + worldId).gameObject;
		tile.tag = "SearchArea";
		tile.GetComponent<UISprite>();
		tile.GetComponent<UIButton>();
		tile.AddComponent<CompSearchWorld>()._worldID = worldId;
	}

	private static T Popup<T>(PopupManager.PopupType type) where T : PopupBase
	{
		T popup = PopupManager.Instance.GetPopupScript<T>(type);
		Assert.True(popup != null, type + " is not open");
		return popup;
	}

	[Fact]
	public void ExploreSendsACharacterToTheSelectedWorld()
	{
		TestGame.StartToWorld();
		AddSearchTile(3);
		Inventory inventory = Global.Instance.GetInventory();
		Assert.Null(inventory.GetWorld(3));

		PressMenu("Search");
		PopupSearch search = Popup<PopupSearch>(PopupManager.PopupType.Search);
		GameObject tile = search.transform.Find("SearchWorld/SearchWorldRoot_1/Scroll/World3").gameObject;
		TestGame.Press(tile.GetComponent<UIButton>());
		search.Message(TestGame.Button(search.gameObject, "Search"));

		PopupSearchCharacter choose = Popup<PopupSearchCharacter>(PopupManager.PopupType.SearchCharacter);
		TestGame.RunFrames(10);
		choose.Message(TestGame.Button(choose.gameObject, "Searching"));
		Assert.True(TestGame.RunUntil(() => inventory.GetWorld(3) != null, 300));

		Assert.Equal(1, inventory.GetSearchWorldCount());
		Assert.Equal(string.Format(TableManager.String(51013), 1, inventory.GetMaxSearchWorldCount()),
			search.transform.Find("SearchCountLabel").GetComponent<UILabel>().text);
		Assert.Empty(EngineLoop.Errors);
	}

	private static string LastInstanceMsg()
	{
		return InstanceMsg.Instance.getLastPanel().GetComponentInChildren<InstanceMsgData>().transform.Find("Msg").GetComponent<UILabel>().text;
	}

	[Fact]
	public void HonorRankingShowsTheTopHundredAndTheGuestsOwnRecord()
	{
		TestGame.StartToWorld();

		PopupLevelRanking ranking = PopupManager.Instance.Show<PopupLevelRanking>(PopupManager.PopupType.LevelRanking, Define.PopupAnimation.Open, true);
		ranking.InitPopup();
		Transform grid = ranking.transform.Find("ScrollView/Grid");
		Assert.True(TestGame.RunUntil(() => grid.childCount > 0, 300));

		// The guest, ranked 150, fills MyRecord only; the two others are listed.
		Assert.Equal(2, grid.childCount);
		Assert.Equal("Sela", grid.GetChild(0).Find("On/Info/Name").GetComponent<UILabel>().text);
		Assert.Equal(string.Format(TableManager.String(63509), 150), ranking.transform.Find("MyRecord/Ranking").GetComponent<UILabel>().text);
		Assert.Equal("Guest", ranking.transform.Find("MyRecord/Name").GetComponent<UILabel>().text);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void AFailedRankingReplyFreesTheRankingPopups()
	{
		TestGame.StartToWorld();

		PopupLevelRanking level = PopupManager.Instance.Show<PopupLevelRanking>(PopupManager.PopupType.LevelRanking, Define.PopupAnimation.Open, true);
		level.InitPopup();
		WebConnector.Instance.Add<WWWGetHonorRanking>().Ack("{\"_result\":2}");
		Assert.Equal(TableManager.String(63510), LastInstanceMsg());
		Assert.Equal("", level.transform.Find("MyRecord/Name").GetComponent<UILabel>().text);

		PopupIncomeRanking income = PopupManager.Instance.Show<PopupIncomeRanking>(PopupManager.PopupType.IncomeRanking, Define.PopupAnimation.Open, true);
		income.InitPopup();
		WebConnector.Instance.Add<WWWGetIncomeRanking>().Ack("{\"_result\":2}");
		Assert.Equal(TableManager.String(63510), LastInstanceMsg());
		// Freed, the popup takes the other tab's request.
		income.UpdateTab(PopupIncomeRanking.eWeek.prev);
		Assert.True(income.transform.Find("TabLastWeek/On").gameObject.activeSelf);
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
		Assert.Equal(TableManager.Instance.GetMission(101).GetDesc(), notice.transform.Find("Root/Desc").GetComponent<UILabel>().text);

		// The icon of mission group 1, wired as InitMissionInfo wires the icons.
		Transform icons = scene._globalMenu.transform.Find("Background/Mission");
		UIButton icon = icons.Find("1").GetComponent<UIButton>();
		SceneDirector.BuildButtonMessage(icons.gameObject, scene._globalMenu, "MissionMessage");
		Assert.True(icon.transform.Find("New").gameObject.activeSelf);
		TestGame.Press(icon);
		PopupMission mission = Popup<PopupMission>(PopupManager.PopupType.MissionBeginner);
		TestGame.RunFrames(2);

		// The completed mission is listed first; its reward goes to the server.
		CompMission row = mission.GetComponentsInChildren<CompMission>(true)[0];
		Assert.Equal("101", row.name);
		PressChild(row, "GetReward");
		Assert.True(TestGame.RunUntil(() => inventory.GetMission(101, false)._isReward, 300));

		Assert.Equal(1550, Global.Instance._GameData._gold);
		Assert.NotNull(PopupManager.Instance.GetPopupScript<PopupMissionRewardGet>(PopupManager.PopupType.MissionRewardGet));
		// The popup shows the rewarded mission last now.
		CompMission[] rows = mission.GetComponentsInChildren<CompMission>(true);
		Assert.Equal("102", rows[0].name);
		Assert.Empty(EngineLoop.Errors);
	}
}
