/*
 * Tests for boss battles and PVP matches, driven through the game's own popups from the World
 * scene that TestGame.StartToWorld opens. Each test presses buttons by sending messages, with
 * BattleTests.Click or Message plus TestGame.Button. It then waits for the next popup through
 * Popup<T> and checks three things: the request parameters kept on the WebConnector components or
 * on Global, the labels shown, and that EngineLoop.Errors stayed empty. Tests that need other
 * server data wrap their steps in a TestGame.Replies using block, so those replies hold only
 * inside it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BossAndPvpTests
{
	/// <summary>
	/// Polls PopupManager through TestGame.RunUntil, with 6000 as its limit, until a script of type
	/// T is registered for the popup type. The lambda assigns each lookup to popup, so the value
	/// returned is the one that ended the wait. On timeout the assert fails with "no popup" and the
	/// type.
	/// </summary>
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
		// Saves characters 2 and 3 as the battle party; the boss request sent later must carry
		// these same two ids.
		Option.SetOption(Option.OptionType.BattleCharList, "2,3");
		PopupGuild guild = PopupManager.Instance.Show<PopupGuild>(PopupManager.PopupType.Guild, Define.PopupAnimation.Open, true);
		guild.InitPopup(77);
		// Lets 31 frames run after InitPopup before the boss tab is pressed.
		TestGame.RunFrames(31);
		guild.Message(TestGame.Button(guild.gameObject, "Buttons/ChattingBoss/Boss"));
		Transform rows = guild.transform.Find("Boss/ScrollView");
		// Waits until the boss scroll view holds exactly one row; its first child is then the only
		// boss.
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
		// The ids are sorted before comparing, so the assert does not depend on the order the
		// request lists them in.
		Assert.Equal(new long[] { 2, 3 }, sent._inputParam._charIdxList.OrderBy(i => i));

		// The skip button (shown from BATTLESKIP's honor rank on) ends the replay with its actions unplayed.
		UIButton skip = null;
		// Polled because the battle scene comes up over later frames. The search includes inactive
		// transforms and, on a match, stores the found UIButton in skip.
		Assert.True(TestGame.RunUntil(() => SceneDirector.GetCurScene() is BattleScene scene
			&& scene._root.GetComponentsInChildren<Transform>(true).FirstOrDefault(t => t.name == "BattleSkipBtn") is Transform t
			&& (skip = t.GetComponent<UIButton>()) != null));
		// The search above also finds hidden objects, so this check is what proves the skip button
		// is actually shown.
		Assert.True(skip.gameObject.activeSelf);
		// Wires the scene root's buttons to the scene's Message handler before the press, so the
		// skip press reaches the battle scene.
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
		// Honor point 200 must map to the row with index 2; the rank-up label joins that row's
		// name and sub name with a space.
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
		// World 1 is marked as having found the golem 2101, with a limit 9.5 hours from now, so
		// the find has not run out.
		world._findMonsterId = 2101;
		world._findMonsterLimit = System.DateTime.UtcNow.AddHours(9).AddMinutes(30);
		// The boss record is built by hand: idx 55 becomes the battle's boss idx, and user id 2
		// becomes the battle's find user id.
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
		// The slider is compared to three decimal places: 300 / 450 gives about 0.667.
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
	public void WorldBossFinderPaysTheBossFightGoldOfHisCountOrItsGemsToCalmIt()
	{
		// The guest found the golem (2101) in world 2 and has fought it twice.
		double limit = (System.DateTime.UtcNow.AddHours(10) - new System.DateTime(1970, 1, 1)).TotalMilliseconds;
		// Three replies are overridden: the second getWorld entry gets the golem and boss 55,
		// getWorldBoss is replaced whole with user 1 as the boss's owner, and the guild boss
		// history names 1 as finder with 2 helps.
		using (new TestGame.Replies(
			TestGame.Reply("content/world/getWorld", r => { r["_listData"][1]["_findMonsterId"] = 2101; r["_listData"][1]["_findBossMonsterIdx"] = 55; }),
			("content/world/getWorldBoss", "{\"_result\":1,\"_data\":{\"_idx\":55,\"_monsterId\":2101,\"_hp\":300,\"_userId\":1,\"_myHelpCount\":2,\"_killLimitDouble\":" + limit + "}}"),
			TestGame.Reply("content/guild/getGuildBossHistory", r => { r["_finder"] = 1; r["_myHelpCount"] = 2; })))
		{
			TestGame.StartToWorld();
			GameObject area = ResManager.GetObject("World/", "Prefab_World").transform.Find("WorldRoot/World/World2").gameObject;
			area.transform.Find("Colliders/Box").GetComponent<BoxCollider>();
			// Gives the prefab's World2 area a CompWorld with id 2, which FindCompWorld(2) looks
			// up below.
			area.AddComponent<CompWorld>()._worldID = 2;
			// Returns to the World after the prefab change, so the scene's world manager can find
			// CompWorld 2.
			TestGame.ReturnToWorld();
			CompWorld world = ((WorldScene)SceneDirector.GetCurScene()).GetWorldManager().FindCompWorld(2);
			// Waits, with 300 as the limit, for the boss marker under world 2's Etc position to
			// become active.
			Assert.True(TestGame.RunUntil(() => world.transform.Find("EtcPosition/Etc/BossMonster").gameObject.activeSelf, 300), "the boss is not shown");
			WorldMapTests.PressChild(world, "EtcPosition/Etc/BossMonster", "WorldMessage");
			PopupFindMonster find = Popup<PopupFindMonster>(PopupManager.PopupType.FindMonster);

			// Calming it costs the golem's 50 fight gold times BOSS_CALMDOWNVALUE 10.
			BattleTests.Click(find, "Boss/GiveUp");
			PopupBuySell calm = Popup<PopupBuySell>(PopupManager.PopupType.BuySell);
			Assert.Equal("500", Text(calm, "Price/Label2"));
			BattleTests.Click(calm, "No");
			TestGame.RunFrames(10);

			// Its fight costs the finder the 50 gold times the fight money of his count 2.
			Option.SetOption(Option.OptionType.BattleCharList, "2,3");
			BattleTests.Click(find, "Boss/Fight");
			BattleTests.Click(Popup<PopupGuildBossRecord>(PopupManager.PopupType.GuildBossRecord), "Battle");
			BattleTests.Click(PopupManager.Instance.GetPopupScript<PopupBattle>(PopupManager.PopupType.Battle), "Occupy");
			PopupBuySell pay = Popup<PopupBuySell>(PopupManager.PopupType.BuySell);
			// The pay popup's title is the table string whose id is the battleBossMonster value of
			// PopupBuySell.eType.
			Assert.Equal(TableManager.String((int)PopupBuySell.eType.battleBossMonster), Text(pay, "Label"));
			Assert.Equal("100", Text(pay, "Price/Label2"));
			Assert.Empty(EngineLoop.Errors);
		}
	}

	/// <summary>
	/// Needs the current scene to be a WorldScene, or the cast throws. Wires the global menu's Pvp
	/// button to the menu's Message, presses it and waits for the PVP popup.
	/// </summary>
	private static PopupPvp OpenPvpFromTheWorld()
	{
		GlobalMenu menu = ((WorldScene)SceneDirector.GetCurScene())._globalMenu;
		GameObject button = menu.transform.Find("Background/Pvp").gameObject;
		SceneDirector.BuildButtonMessage(button, menu, "Message");
		TestGame.Press(button.GetComponent<UIButton>());
		return Popup<PopupPvp>(PopupManager.PopupType.Pvp);
	}

	/// <summary>
	/// Transform.Find gives null for a missing path, so a wrong path throws here rather than
	/// returning an empty text.
	/// </summary>
	private static string Text(Component root, string path)
	{
		return root.transform.Find(path).GetComponent<UILabel>().text;
	}

	[Fact]
	public void RankedMatchByGoldRunsFromTheWorldToTheRankPointsOfTheResult()
	{
		TestGame.StartToWorld();

		// The PVP screen shows the rank points the start loaded (getPvpMyRank); rank 3 plays for 100 gold.
		PopupPvp screen = OpenPvpFromTheWorld();
		// The rank points are shown with a thousands separator.
		Assert.Equal("1,000", Text(screen, "RankPoint"));
		Assert.Equal("100", Text(screen, "Gold/Price"));
		BattleTests.Click(screen, "Gold");
		BattleTests.Click(Popup<PopupBuySell>(PopupManager.PopupType.BuySell), "Ok");

		// The server's opponent, paid for with the gold, is kept among the last opponents.
		PopupPvpReady ready = Popup<PopupPvpReady>(PopupManager.PopupType.PvpReady);
		Assert.Equal("Bran", Text(ready, "Enemy/Name"));
		// 4900 is the guest's 5000 gold less the 100 the match cost.
		Assert.Equal(4900, Global.Instance._GameData._gold);
		// The matching queue holds Bran's user id 2, the opponent just paid for.
		Assert.Equal(new long[] { 2 }, Global.Instance._GameData._pvpMatchingQueue);

		// The party saved for PVP fights him.
		BattleTests.Click(ready, "Battle");
		// IsType both checks the kept battle request's type and casts it for the checks on its
		// input.
		WWWBattlePvp sent = Assert.IsType<WWWBattlePvp>(Global.Instance._battleWWWData);
		Assert.Equal(2, sent._inputParam._enemyUserId);
		Assert.Equal(PvpMatchingInput.eConsumeType.money, sent._inputParam._matchingConsumeType);
		Assert.Equal(new long[] { 2, 3 }, sent._inputParam._charIdxList);

		// The result shows the rank points the reply gives: 1,020 after the 20 won.
		PopupBattleResult result = Popup<PopupBattleResult>(PopupManager.PopupType.BattleResult);
		Assert.Empty(EngineLoop.Errors);
		Assert.Equal(Battle.BattleType.Battle_PVP, Global.Instance._battleData._battleType);
		Assert.Equal(1020, Global.Instance._GameData._curPvpInfo._rankPoint);
		Assert.Equal(TableManager.String(58023), Text(result, "Reward/RewardTxt1"));
		// The score label is string 58561 formatted with the new total 1020 and the 20 gained.
		Assert.Equal(string.Format(TableManager.String(58561), 1020, 20), Text(result, "Reward/RewardScore1"));
		Assert.True(WWWCheckBattle.www == null);
	}

	[Fact]
	public void RankedMatchIsRefusedWithoutTicketsOrGold()
	{
		// Tickets spent just now: none has come back yet.
		double now = (Util.ServerNow() - new System.DateTime(1970, 1, 1)).TotalMilliseconds;
		// The record gives the guest 99 gold, one short of the 100 the match costs, and no
		// tickets.
		using (new TestGame.Replies(TestGame.Record("\"_gold\":99,\"_pvpActionPoint\":0,\"_pvpActionPointUpdateTimeDouble\":" + now)))
		{
			TestGame.StartToWorld();
			PopupPvp screen = OpenPvpFromTheWorld();
			Assert.Equal("0", Text(screen, "Ticket/Count"));
			BattleTests.Click(screen, "Ticket");
			// With 0 tickets, pressing Ticket opens no match and shows string 53503 as an instance
			// message.
			Assert.Equal(TableManager.String(53503), InstanceMsg.Instance.getLastPanel().GetComponentInChildren<UILabel>(true).text);

			BattleTests.Click(screen, "Gold");
			BattleTests.Click(Popup<PopupBuySell>(PopupManager.PopupType.BuySell), "Ok");
			Assert.Equal(TableManager.String(58508), InstanceMsg.Instance.getLastPanel().GetComponentInChildren<UILabel>(true).text);

			// After 30 more frames neither a searching nor a ready popup may have opened, and the
			// 99 gold is untouched.
			TestGame.RunFrames(30);
			Assert.Null(PopupManager.Instance.GetPopupScript<PopupPvpSearching>(PopupManager.PopupType.PvpSearching));
			Assert.Null(PopupManager.Instance.GetPopupScript<PopupPvpReady>(PopupManager.PopupType.PvpReady));
			Assert.Equal(99, Global.Instance._GameData._gold);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void GuildFriendshipMatchWithTheOrderFlagShowsTheUserAsPlayerOne()
	{
		// The record puts the guest in guild 77, the same id the guild popup is opened with.
		using (new TestGame.Replies(TestGame.Record("\"_guildId\":77")))
		{
			TestGame.StartToWorld();
			PopupGuild guild = PopupManager.Instance.Show<PopupGuild>(PopupManager.PopupType.Guild, Define.PopupAnimation.Open, true);
			guild.InitPopup(77);
			TestGame.RunFrames(31);
			guild.Message(TestGame.Button(guild.gameObject, "DetailBtn"));
			PopupGuildDetail detail = Popup<PopupGuildDetail>(PopupManager.PopupType.GuildDetail);
			Transform members = detail.transform.Find("ScrollView/Grid");
			// Waits until the detail's grid lists both members.
			Assert.True(TestGame.RunUntil(() => members.childCount == 2));

			// A fellow member's VS asks the server for him as a friendly opponent: nothing is paid or kept.
			detail.Message(TestGame.Button(members.Find("2").gameObject, "VS"));
			PopupPvpReady ready = Popup<PopupPvpReady>(PopupManager.PopupType.PvpReady);
			Assert.Equal("Bran", Text(ready, "Enemy/Name"));
			BattleTests.Click(ready, "Battle");
			WWWBattlePvpFriendShip sent = Assert.IsType<WWWBattlePvpFriendShip>(Global.Instance._battleWWWData);
			Assert.Equal(2, sent._inputParam._enemyUserId);

			// The server fought Bran as player 1 (_order set); the replay swaps the sides so the guest is shown first.
			PopupBattleResult result = Popup<PopupBattleResult>(PopupManager.PopupType.BattleResult);
			Assert.Empty(EngineLoop.Errors);
			// The friendly match leaves the starting 5000 gold and the matching queue as they
			// were.
			Assert.Equal(5000, Global.Instance._GameData._gold);
			Assert.Empty(Global.Instance._GameData._pvpMatchingQueue);
			BattleSimulationParamOutput data = Global.Instance._battleData;
			Assert.Equal(Battle.BattleType.Battle_PVP_FriendShip, data._battleType);
			Assert.Equal(1, data._player1);
			Assert.Equal("Guest", Text(result, "MyTeam/Name"));
			Assert.Equal("Bran", Text(result, "EnemyTeam/Name"));
			// Player 1's starting object list holds two entries.
			Assert.Equal(2, data._initPlayer1ObjectList.Count);
			Assert.True(WWWCheckBattle.www == null);
			Assert.True(result.transform.Find("WinFx").gameObject.activeSelf);
			Assert.False(result.transform.Find("Exp").gameObject.activeSelf);

			// The damage meter counts from the shown sides too: the guest's party did Bran's slime's 30 hp.
			BattleDamageMeter meter = data._battleDamageMeter;
			Assert.Equal(30, meter.GetData(false, 1)._damageNotOver);
			// Adding the two party members' attack (without overkill) gives the same 30 as the
			// damage taken.
			Assert.Equal(30, meter.GetData(true, 1)._attackNotOver + meter.GetData(true, 2)._attackNotOver);
		}
	}
}
