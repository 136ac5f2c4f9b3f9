using System.Linq;
using UnityEngine;
using Xunit;

public class BattleTests
{
	// A button made after the popup was wired gets the call that the wiring would have made.
	internal static void Click(PopupBase popup, string path)
	{
		UIButton button = TestGame.Button(popup.gameObject, path);
		if (button.onClick.Count == 0)
		{
			popup.Message(button);
		}
		else
		{
			TestGame.Press(button);
		}
	}

	private static PopupBattleResult WaitForResult()
	{
		PopupBattleResult result = null;
		Assert.True(TestGame.RunUntil(() => (result = PopupManager.Instance.GetPopupScript<PopupBattleResult>(PopupManager.PopupType.BattleResult)) != null, 6000), "no battle result");
		Assert.Empty(EngineLoop.Errors);
		return result;
	}

	[Fact]
	public void OccupyDungeonBattlePlaysToTheResult()
	{
		TestGame.StartToWorld();
		Global.Instance.GetInventory().GetWorld(2)._findDungeonId = 4001;
		Option.SetOption(Option.OptionType.BattleCharList, "2,3");

		PopupDungeonOccupy occupy = PopupManager.Instance.Show<PopupDungeonOccupy>(PopupManager.PopupType.DungeonOccupy, Define.PopupAnimation.Open, true);
		occupy.InitPopup(2, 4001);
		Click(occupy, "Occupy");
		PopupBattle battle = PopupManager.Instance.GetPopupScript<PopupBattle>(PopupManager.PopupType.Battle);
		Click(battle, "Occupy");
		WWWBattleOccupyDungeon sent = Global.Instance._battleWWWData as WWWBattleOccupyDungeon;
		Assert.Equal(new long[] { 2, 3 }, sent._inputParam._charIdxList.OrderBy(i => i));
		Assert.Equal(4001, sent._inputParam._findDungeonId);

		PopupBattleResult result = WaitForResult();

		// The client's replay of the server's battle agrees with it, so no mismatch is reported.
		BattleSimulationParamOutput data = Global.Instance._battleData;
		Assert.Equal(1, data._win);
		Assert.True(WWWCheckBattle.www == null);
		Assert.True(result.transform.Find("WinFx").gameObject.activeSelf);
		Assert.Equal(402, Global.Instance.GetInventory().GetWorld(2)._dungeonIdx);

		// The damage meter counts the slime's 30 hp as the party's damage, without overkill.
		BattleDamageMeter meter = data._battleDamageMeter;
		Assert.Equal(30, meter.GetData(false, 1)._damageNotOver);
		Assert.Equal(30, meter.GetData(true, 1)._attackNotOver + meter.GetData(true, 2)._attackNotOver);
		Click(result, "DamageMeter");
		Assert.NotNull(PopupManager.Instance.GetPopupScript<PopupBattleResultDamageMeter>(PopupManager.PopupType.BattleResult_DamageMeter));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void ReplayThatDisagreesWithTheServerIsReported()
	{
		TestGame.StartToWorld();
		Global.Instance.GetInventory().GetWorld(1)._findMonsterId = 2001;
		Option.SetOption(Option.OptionType.BattleCharList, "2,3");
		PopupFindMonster find = PopupManager.Instance.Show<PopupFindMonster>(PopupManager.PopupType.FindMonster, Define.PopupAnimation.Open, true);
		find.InitPopup(Global.Instance.GetInventory().GetWorld(1), null);
		Click(find, "MoveDungeon");
		Click(PopupManager.Instance.GetPopupScript<PopupBattle>(PopupManager.PopupType.Battle), "Occupy");
		Assert.True(Global.Instance._battleWWWData is WWWBattleCatchMonster);

		PopupBattleResult result = WaitForResult();

		// The server says lost; the replay of the same seed and units wins: the mismatch goes back to the server.
		Assert.True(WWWCheckBattle.www != null);
		Assert.Equal(2, WWWCheckBattle.www._inputParam._winServer);
		Assert.Equal(1, WWWCheckBattle.www._inputParam._winClient);
		Assert.True(result.transform.Find("LoseFx").gameObject.activeSelf);
	}

	[Fact]
	public void LocalTestBattleWorksOutTheWinner()
	{
		TestGame.StartToWorld();
		WWWBattleTest test = WebConnector.Instance.Add<WWWBattleTest>();
		test._inputParam._charIdxList.AddRange(new long[] { 2, 3 });
		test._inputParam._monIdxList2.Add(201);
		Global.Instance._battleWWWData = test;
		SceneDirector.ChangeScene("Battle");

		PopupBattleResult result = WaitForResult();

		// The battle is fought on the client and its result is what the request reports.
		Assert.Equal(1, test._inputParam._player1Win);
		Assert.Equal(2, test._inputParam._player2Win);
		Assert.True(0 < test._inputParam._listCount);
		Assert.Equal(1, Global.Instance._battleData._win);
		Assert.True(result.transform.Find("WinFx").gameObject.activeSelf);
	}

	[Fact]
	public void ADeviceWithADecimalCommaFightsWithTheSettingsDotDecimals()
	{
		// The settings table writes its defence curve as 1.05; a German device reads "." as a group mark.
		System.Globalization.CultureInfo device = System.Globalization.CultureInfo.CurrentCulture;
		System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
		try
		{
			LocalTestBattleWorksOutTheWinner();
		}
		finally
		{
			System.Globalization.CultureInfo.CurrentCulture = device;
		}
	}

	[Fact]
	public void BattleRollsComeByChanceSoTheSimulatorGivesASpread()
	{
		// Without monsters the test battle is two of the guest's like characters against the other two.
		using (new TestGame.Replies(TestGame.Reply("content/monster/getMonster", r => r["_listData"] = new System.Text.Json.Nodes.JsonArray())))
		{
			TestGame.StartToWorld();
			Click(ShellTests.OpenTestMenu(), "BattleTest");
			PopupBattleResult result = WaitForResult();
			Click(result, "Close");
			Assert.True(TestGame.RunUntil(() => SceneDirector.GetCurScene() is WorldScene), "the battle did not return to World");

			// Each run starts from a seed of its own, and a critical is a roll against the chance: the like
			// parties both win and lose.
			Click(ShellTests.OpenTestMenu(), "Simulator");
			Assert.True(TestGame.RunUntil(() => SceneDirector.GetCurScene() is SimulatorScene), "no Simulator scene");
			SimulatorScene scene = (SimulatorScene)SceneDirector.GetCurScene();
			ShellTests.Press(scene._root, scene, "Simulator");
			PopupSimulatorInput popup = PopupManager.Instance.GetPopupScript<PopupSimulatorInput>(PopupManager.PopupType.SimulatorInput);
			popup.transform.Find("InputSet/PlayCount").GetComponent<UIInput>().value = "100";
			ShellTests.Press(popup.gameObject, popup, "OK");
			Assert.True(0 < scene._winCount);
			Assert.True(0 < scene._loseCount);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void BattleIsRefusedWithoutPartyOrRoom()
	{
		TestGame.StartToWorld();
		Global.Instance.GetInventory().GetWorld(2)._findDungeonId = 4001;

		// With no party picked nothing is sent.
		Option.SetOption(Option.OptionType.BattleCharList, string.Empty);
		PopupBattle battle = PopupManager.Instance.Show<PopupBattle>(PopupManager.PopupType.Battle, Define.PopupAnimation.Open, true);
		battle.InitPopup(2, new System.Collections.Generic.List<int> { 2001 }, Battle.BattleType.Battle_Occupy_Dungeon, 4001);
		Global.Instance._battleWWWData = null;
		Click(battle, "Occupy");
		Assert.Null(Global.Instance._battleWWWData);

		// At the dungeon cap the occupy popup opens no battle.
		PopupManager.Instance.Close(battle.gameObject, Define.PopupAnimation.None);
		TestGame.RunFrames(2);
		Inventory inventory = Global.Instance.GetInventory();
		while (inventory.GetDungeonCount() < inventory.GetMaxDungeonCount())
		{
			GetDungeonPramOutPutData row = new GetDungeonPramOutPutData();
			row._idx = 500 + inventory.GetDungeonCount();
			row._dungeonId = 4002;
			inventory.SetDungeonData(row);
		}
		PopupDungeonOccupy occupy = PopupManager.Instance.Show<PopupDungeonOccupy>(PopupManager.PopupType.DungeonOccupy, Define.PopupAnimation.Open, true);
		occupy.InitPopup(2, 4001);
		Click(occupy, "Occupy");
		Assert.Null(PopupManager.Instance.GetPopupScript<PopupBattle>(PopupManager.PopupType.Battle));
		Assert.Equal("World", SceneDirector.GetLastScene());
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void RefusedBattleReplyStaysInTheWorld()
	{
		using (new TestGame.Replies(("content/battle/battlePvp", "{\"_result\":2}")))
		{
			TestGame.StartToWorld();
			Global.Instance._battleData = null;
			WWWBattlePvp pvp = WebConnector.Instance.Add<WWWBattlePvp>();
			pvp._inputParam._enemyUserId = 2;
			pvp._inputParam._charIdxList.AddRange(new long[] { 2, 3 });
			Global.Instance._battleWWWData = pvp;
			SceneDirector.ChangeScene("Battle");

			// The server refuses the battle: nothing is played and the player is offered the way back.
			PopupCheckNet checkNet = null;
			Assert.True(TestGame.RunUntil(() => (checkNet = PopupManager.Instance.GetPopupScript<PopupCheckNet>(PopupManager.PopupType.CheckNet)) != null, 300));
			Assert.Equal(PopupCheckNet.eState.ChangeScene, checkNet.getState());
			TestGame.RunFrames(30);
			Assert.True(SceneDirector.GetCurScene() is WorldScene);
			Assert.Null(Global.Instance._battleData);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void HealerRestoresOnlyWhatHerSideLost()
	{
		TestGame.StartToWorld();

		// A local battle joined as WWWBattleLoader.CalcBattle joins it: Mira (a healer) and Bran against two monsters.
		Battle battle = new BattlePvpTest();
		foreach (int id in new[] { 1005, 1002 })
		{
			Character data = new Character();
			data._designId = id;
			data._grade = 1;
			data._level = 1;
			data._skill1EnchantLevel = 1;
			BattleObject bo = new BattleObject();
			bo._data = data;
			battle.getPlayer1()._battleObjectList.Add(bo);
		}
		foreach (int id in new[] { 2002, 2003 })
		{
			Monster data = new Monster();
			data._designId = id;
			data._skill1EnchantLevel = 1;
			BattleObject bo = new BattleObject();
			bo._data = data;
			battle.getPlayer2()._battleObjectList.Add(bo);
		}
		battle.Initialize(0, string.Empty, 0, 0, 0, 0, 0, string.Empty, 0, 0, 0, 0, 0, 0);
		Assert.True(battle.Start());

		int healed = 0;
		int lost = 0;
		foreach (BattleObject bo in battle._initPlayer1ObjectList)
		{
			BattleDamageMeterData meter = battle._battleDamageMeter.GetData(true, bo._slot);
			healed += meter._healNotOver;
			lost += meter._damageNotOver;
		}
		Assert.True(0 < healed);
		Assert.True(healed <= lost);
		Assert.Contains(battle._listData, f => f._value1 == 8003);
	}
}
