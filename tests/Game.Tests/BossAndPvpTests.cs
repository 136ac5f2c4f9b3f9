using System.Linq;
using UnityEngine;
using Xunit;

public class BossAndPvpTests
{
	private static T Popup<T>(PopupManager.PopupType type) where T : PopupBase
	{
		T popup = null;
		Assert.True(TestGame.RunUntil(() => (popup = PopupManager.Instance.GetPopupScript<T>(type)) != null, 6000), "no popup " + type);
		return popup;
	}

	[Fact]
	public void GuildBossBattlePlaysAsAshwoodAndSkipsToTheResult()
	{
		TestGame.StartToWorld();
		Option.SetOption(Option.OptionType.BattleCharList, "2,3");
		PopupGuild guild = PopupManager.Instance.Show<PopupGuild>(PopupManager.PopupType.Guild, Define.PopupAnimation.Open, true);
		guild.InitPopup(77);
		TestGame.RunFrames(31);
		guild.Message(TestGame.Button(guild.gameObject, "Buttons/ChattingBoss/Boss"));
		Transform rows = guild.transform.Find("Boss/ScrollView");
		Assert.True(TestGame.RunUntil(() => rows.childCount == 1));
		Transform boss = rows.GetChild(0);
		boss.GetComponent<GuildMonster>().Message(TestGame.Button(boss.gameObject, "BattleBtn"));
		PopupGuildBossRecord record = Popup<PopupGuildBossRecord>(PopupManager.PopupType.GuildBossRecord);
		BattleTests.Click(record, "Battle");

		// Bran found the Ancient golem (2101, outside 501..600): the Ashwood boss battle, sent without a purchase.
		BattleTests.Click(PopupManager.Instance.GetPopupScript<PopupBattle>(PopupManager.PopupType.Battle), "Occupy");
		WWWBattleBossMonster sent = WebConnector.Instance.GetComponent<WWWBattleBossMonster>();
		Assert.Equal(Battle.BattleType.Battle_BossMonster_Ashwood, sent._inputParam._battleType);
		Assert.Equal(55, sent._inputParam._bossIdx);
		Assert.Equal(new long[] { 2, 3 }, sent._inputParam._charIdxList.OrderBy(i => i));

		// The skip button (shown from BATTLESKIP's honor rank on) ends the replay with its actions unplayed.
		UIButton skip = null;
		Assert.True(TestGame.RunUntil(() => SceneDirector.GetCurScene() is BattleScene scene
			&& scene._root.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == "BattleSkipBtn") is Transform t
			&& (skip = t.GetComponent<UIButton>()) != null));
		Assert.True(skip.gameObject.activeSelf);
		SceneDirector.BuildButtonMessage(SceneDirector.GetCurScene()._root, SceneDirector.GetCurScene(), "Message");
		TestGame.Press(skip);
		PopupBattleResult result = Popup<PopupBattleResult>(PopupManager.PopupType.BattleResult);
		Assert.Empty(EngineLoop.Errors);
		Assert.NotEmpty(Global.Instance._battleData._listData);
		Assert.True(Global.Instance._isBossBattle);
		Assert.Equal(Battle.BattleType.Battle_BossMonster_Ashwood, Global.Instance._battleData._battleType);
		Assert.True(WWWCheckBattle.www == null);
		Assert.Equal(55, Global.Instance._bossIdx);
		Assert.Equal(950, Global.Instance._GameData._gold);
		Assert.True(result.transform.Find("WinFx").gameObject.activeSelf);

		// The boss raised the guest's honour to its second rank: back in the World the rank-up shows it.
		BattleTests.Click(result, "Close");
		PopupRankUp rankUp = Popup<PopupRankUp>(PopupManager.PopupType.RankUp);
		Assert.True(SceneDirector.GetCurScene() is WorldScene);
		DesignHonor honor = TableManager.Instance.GetDesignHonorByPoint(200);
		Assert.Equal(2, honor._index);
		Assert.Equal(TableManager.String(honor._name) + " " + TableManager.String(honor._subName), rankUp.transform.Find("text_line_mid/Label3").GetComponent<UILabel>().text);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void WorldBossFoundOnTheMapOpensItsBossBattle()
	{
		TestGame.StartToWorld();
		World world = Global.Instance.GetInventory().GetWorld(1);
		world._findMonsterId = 2101;
		world._findMonsterLimit = System.DateTime.UtcNow.AddHours(9).AddMinutes(30);
		GetGuildTabBossPramOutPutData boss = new GetGuildTabBossPramOutPutData();
		boss._idx = 55;
		boss._monsterId = 2101;
		boss._hp = 300;
		boss._userId = 2;
		PopupFindMonster find = PopupManager.Instance.Show<PopupFindMonster>(PopupManager.PopupType.FindMonster, Define.PopupAnimation.Open, true);
		find.InitPopup(world, boss);

		// The boss layout: 300 of the golem's 450 hp (times HP_BALANCE 1) left.
		Assert.True(find.transform.Find("Boss").gameObject.activeSelf);
		Assert.False(find.transform.Find("MoveDungeon").gameObject.activeSelf);
		Assert.Equal(300f / 450f, find.transform.Find("Boss/Hp/Slider").GetComponent<UISlider>().value, 3);

		// Fight asks for the boss's record; its Battle opens the Ashwood battle for Bran's boss.
		BattleTests.Click(find, "Boss/Fight");
		BattleTests.Click(Popup<PopupGuildBossRecord>(PopupManager.PopupType.GuildBossRecord), "Battle");
		PopupBattle battle = PopupManager.Instance.GetPopupScript<PopupBattle>(PopupManager.PopupType.Battle);
		Assert.Equal(Battle.BattleType.Battle_BossMonster_Ashwood, battle._battleType);
		Assert.Equal(55, battle.getBossIdx());
		Assert.Equal(2, battle.getFindUserId());
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void FriendlyPvpWithTheOrderFlagShowsTheUserAsPlayerOne()
	{
		TestGame.StartToWorld();

		// The PVP screen shows the rank points the start loaded (getPvpMyRank).
		PopupPvp screen = PopupManager.Instance.Show<PopupPvp>(PopupManager.PopupType.Pvp, Define.PopupAnimation.Open, true);
		screen.InitPopup();
		Assert.Equal("1,000", screen.transform.Find("RankPoint").GetComponent<UILabel>().text);
		Assert.Equal(100, Global.Instance._GameData._curPvpInfo._rank);

		// As a PVP match starts it: against a user, not a monster.
		Global.Instance._GameData._isBattlePVE = false;
		WWWBattlePvpFriendShip pvp = WebConnector.Instance.Add<WWWBattlePvpFriendShip>();
		pvp._inputParam._enemyUserId = 2;
		pvp._inputParam._charIdxList.AddRange(new long[] { 2, 3 });
		Global.Instance._battleWWWData = pvp;
		SceneDirector.ChangeScene("Battle");

		// The server fought Bran as player 1 (_order set); the replay swaps the sides so the guest is shown first.
		PopupBattleResult result = Popup<PopupBattleResult>(PopupManager.PopupType.BattleResult);
		Assert.Empty(EngineLoop.Errors);
		BattleSimulationParamOutput data = Global.Instance._battleData;
		Assert.Equal(Battle.BattleType.Battle_PVP_FriendShip, data._battleType);
		Assert.Equal(1, data._player1);
		Assert.Equal("Guest", result.transform.Find("MyTeam/Name").GetComponent<UILabel>().text);
		Assert.Equal("Bran", result.transform.Find("EnemyTeam/Name").GetComponent<UILabel>().text);
		Assert.Equal(2, data._initPlayer1ObjectList.Count);
		Assert.True(WWWCheckBattle.www == null);
		Assert.True(result.transform.Find("WinFx").gameObject.activeSelf);
		Assert.False(result.transform.Find("Exp").gameObject.activeSelf);

		// The damage meter counts from the shown sides too: the guest's party did Bran's slime's 30 hp.
		BattleDamageMeter meter = data._battleDamageMeter;
		Assert.Equal(30, meter.GetData(false, 1)._damageNotOver);
		Assert.Equal(30, meter.GetData(true, 1)._attackNotOver + meter.GetData(true, 2)._attackNotOver);
	}
}
