using UnityEngine;
using Xunit;

public class GuildTests
{
	// The guild button of the world's menu, wired as the menu wires its buttons.
	private static void PressMenu(string name)
	{
		GlobalMenu menu = ((WorldScene)SceneDirector.GetCurScene())._globalMenu;
		GameObject obj = menu.transform.Find(name).gameObject;
		UIButton button = obj.GetComponent<UIButton>();
		SceneDirector.BuildButtonMessage(obj, menu, "Message");
		TestGame.Press(button);
	}

	private static T Popup<T>(PopupManager.PopupType type) where T : PopupBase
	{
		Assert.True(TestGame.RunUntil(() => PopupManager.Instance.GetPopupScript<T>(type) != null), "no popup " + type);
		return PopupManager.Instance.GetPopupScript<T>(type);
	}

	private static string Text(Component root, string path)
	{
		return root.transform.Find(path).GetComponent<UILabel>().text;
	}

	[Fact]
	public void GuildlessPlayerSearchesThenFoundsAGuild()
	{
		TestGame.StartToWorld();

		// No guild: the menu's guild button opens the search, listing the server's guilds.
		PressMenu("Guild");
		PopupGuildSearch search = Popup<PopupGuildSearch>(PopupManager.PopupType.GuildSearch);
		Transform rows = search.transform.Find("ScrollView/Grid");
		Assert.True(TestGame.RunUntil(() => rows.childCount == 1));
		Assert.Equal("31", rows.GetChild(0).name);
		Assert.False(search.transform.Find("Nothing").gameObject.activeSelf);

		search.Message(TestGame.Button(search.gameObject, "Sell"));
		PopupGuildCreate create = Popup<PopupGuildCreate>(PopupManager.PopupType.GuildCreate);
		create.transform.Find("NameInput").GetComponent<UIInput>().value = "Falcons";
		create.Message(TestGame.Button(create.gameObject, "OK"));

		// The new guild's popup opens on its info: name, boss kills by monster, medals, chat.
		PopupGuild guild = Popup<PopupGuild>(PopupManager.PopupType.Guild);
		Assert.True(TestGame.RunUntil(() => Text(guild, "GuildInfo/GuildName/Label") == "Falcons"));
		Assert.Equal(77, Global.Instance._GameData._guildId);
		Assert.Equal("Falcons", Global.Instance._GameData._guildName);
		Assert.Equal(4000, Global.Instance._GameData._gold);
		Assert.False(PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.GuildSearch));
		Assert.Equal(1, guild.transform.Find("GuildInfo/ScrollView/Grid").childCount);
		Transform chat = guild.transform.Find("Chatting/ScrollView/Grid");
		Assert.True(TestGame.RunUntil(() => chat.childCount == 1));
		Assert.Equal("Hello", Text(guild, "Chatting/ScrollView/Grid/5/Other/Chatting"));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void GuildFoundingIsRefusedForABadNameOrTooLittleGold()
	{
		PopupGuildCreate create = OpenGuildCreate();
		UIInput input = create.transform.Find("NameInput").GetComponent<UIInput>();
		UIButton ok = TestGame.Button(create.gameObject, "OK");
		create.Message(ok);
		Assert.Equal(TableManager.String(60402), InstanceMsg.Instance.getLastPanel().GetComponentInChildren<UILabel>(true).text);
		input.value = "F";
		create.Message(ok);
		Assert.Equal(TableManager.String(60404), MsgBoxText());
		input.value = "Fal cons";
		create.Message(ok);
		Assert.Equal(TableManager.String(60405), MsgBoxText());

		// A guild costs 1000 gold.
		using (new TestGame.Replies(TestGame.Record("\"_gold\":999")))
		{
			create = OpenGuildCreate();
			create.transform.Find("NameInput").GetComponent<UIInput>().value = "Falcons";
			create.Message(TestGame.Button(create.gameObject, "OK"));
			Assert.Equal(TableManager.String(53503), InstanceMsg.Instance.getLastPanel().GetComponentInChildren<UILabel>(true).text);

			TestGame.RunFrames(30);
			Assert.Equal(0, Global.Instance._GameData._guildId);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	private static PopupGuildCreate OpenGuildCreate()
	{
		TestGame.StartToWorld();
		PopupGuildCreate create = PopupManager.Instance.Show<PopupGuildCreate>(PopupManager.PopupType.GuildCreate, Define.PopupAnimation.Open);
		create.InitPopup();
		return create;
	}

	private static string MsgBoxText()
	{
		Transform root = MsgBox.Instance.transform;
		return root.GetChild(root.childCount - 1).GetChild(0).Find("Message").GetComponent<UILabel>().text;
	}

	[Fact]
	public void GuildDetailListsMembersJoinsOnceAndRefusesASecondGuild()
	{
		TestGame.StartToWorld();
		PopupGuildSearch search = PopupManager.Instance.Show<PopupGuildSearch>(PopupManager.PopupType.GuildSearch, Define.PopupAnimation.Open);
		search.InitPopup();
		Transform rows = search.transform.Find("ScrollView/Grid");
		Assert.True(TestGame.RunUntil(() => rows.childCount == 1));
		search.Message(rows.GetChild(0).GetComponent<UIButton>());

		PopupGuildDetail detail = Popup<PopupGuildDetail>(PopupManager.PopupType.GuildDetail);
		Transform members = detail.transform.Find("ScrollView/Grid");
		Assert.True(TestGame.RunUntil(() => members.childCount == 2));
		Assert.Equal("Kato", Text(members.GetChild(0), "Name"));
		// Another guild's members can't be banned.
		Assert.False(members.GetChild(1).Find("Ban").gameObject.activeSelf);

		UIButton join = TestGame.Button(detail.gameObject, "Join");
		detail.Message(join);
		Assert.True(TestGame.RunUntil(() => Global.Instance._GameData._guildId == 31));
		Assert.Equal("IronWolves", Global.Instance._GameData._guildName);
		detail.Message(join);
		Assert.Equal(TableManager.String(60416), MsgBoxText());
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void GuildPopupSendsChatAndCastsAVote()
	{
		TestGame.StartToWorld();
		PopupGuild guild = PopupManager.Instance.Show<PopupGuild>(PopupManager.PopupType.Guild, Define.PopupAnimation.Open, true);
		guild.InitPopup(77);
		Transform chat = guild.transform.Find("Chatting/ScrollView/Grid");
		Assert.True(TestGame.RunUntil(() => chat.childCount == 1));

		// A vote is running and the member hasn't voted: the button asks; the vote's reply shows the tally.
		UIButton vote = TestGame.Button(guild.gameObject, "Buttons/Vote");
		Assert.True(vote.gameObject.activeSelf);
		Assert.Equal(TableManager.String(60555), Text(vote, "Label"));
		guild.Message(vote);
		PopupGuildVote popup = Popup<PopupGuildVote>(PopupManager.PopupType.GuildVote);
		Assert.True(popup.transform.Find("Background/BeforeButton").gameObject.activeSelf);
		popup.Message(TestGame.Button(popup.gameObject, "Background/BeforeButton/Yes"));
		Assert.True(TestGame.RunUntil(() => !PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.GuildVote)));
		Assert.Equal(string.Format(TableManager.String(60556), 2, 3), Text(vote, "Label"));

		// Chat typed in the input is sent; its reply asks the chat tab again (at most once a second).
		TestGame.RunFrames(31);
		guild.Message(TestGame.Button(guild.gameObject, "Buttons/ChatBtn"));
		InstanceInput.Instance.GetInput().value = "Hi all";
		InstanceInput.Instance.GetInput().Submit();
		Assert.True(TestGame.RunUntil(() => chat.childCount == 2));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void UnionIsRaisedALevelFromTheMenu()
	{
		// The investment leaves 250 of item 3301.
		string reply = System.IO.File.ReadAllText(System.IO.Path.Combine(TestGame.RootFolder, "stubs/GameServer/data/content/union/unionInvest.json")).Replace("800", "250");
		using (new TestGame.Replies(("content/union/unionInvest", reply)))
		{
			TestGame.StartToWorld();
			PressMenu("Union");
			PopupUnion_New unions = Popup<PopupUnion_New>(PopupManager.PopupType.Union_New);
			Assert.Equal("1", Text(unions, "Established"));
			unions.Message(TestGame.Button(unions.gameObject, "Union"));

			// Union 1 (level 1 of 3) can be raised for 200 gold items; its card opens the detail, which invests.
			PopupUnion list = Popup<PopupUnion>(PopupManager.PopupType.Union);
			Transform card = list.transform.Find("ScrollView/Grid/1");
			Assert.Equal("1/3", Text(card, "LV"));
			Assert.True(card.Find("LevelUp").gameObject.activeSelf);
			UIButton cardButton = card.GetComponent<UIButton>();
			SceneDirector.BuildButtonMessage(card.gameObject, list, "SelectUnionCard");
			TestGame.Press(cardButton);
			PopupUnionDetail detail = Popup<PopupUnionDetail>(PopupManager.PopupType.UnionDetail);
			detail.Message(TestGame.Button(detail.gameObject, "AfterMake/LevelUp"));
			Assert.True(TestGame.RunUntil(() => UnionManager.Instance.GetUnion(1)._level == 2));
			Assert.Equal(250, Global.Instance.GetInventory().GetItemCount(3301));

			// The detail shows the new level, and level 3 (300 of 3301) is refused.
			TestGame.RunFrames(2);
			Assert.Equal(string.Format(TableManager.String(90302), 1, 2), Text(detail, "AfterMake/Level"));
			detail.Message(TestGame.Button(detail.gameObject, "AfterMake/LevelUp"));
			Assert.Null(WebConnector.Instance.GetComponent<WWWUnionInvest>());
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void CampIsBuiltFromTheCampShopAndTakenDown()
	{
		TestGame.StartToWorld();
		PopupCampShop shop = PopupManager.Instance.Show<PopupCampShop>(PopupManager.PopupType.CampShop, Define.PopupAnimation.Open, true);
		shop.InitPopup(1);

		// Camp 6001, the first card, is built in world 1; its build effect then opens its info.
		shop.Message(TestGame.Button(shop.gameObject, "Construct"));
		PopupCampInfo info = Popup<PopupCampInfo>(PopupManager.PopupType.CampInfo);
		WorldCamp camp = Global.Instance.GetInventory().GetWorldCamp(1);
		Assert.Equal(801, camp._campIdx);
		Assert.Equal(4900, Global.Instance._GameData._gold);
		Assert.False(PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.CampShop));
		Assert.Equal("1", Text(info, "CampIconPosition/Camp/CampIcon/Lv"));

		// Its character card opens the character pick; the chosen one (explore stat 28 of the 10 needed) is sent.
		Transform card = info.transform.Find("CharacterCard").GetChild(0);
		UIButton cardButton = card.GetComponent<UIButton>();
		SceneDirector.BuildButtonMessage(card.gameObject, info, "SelectCharacterCard");
		TestGame.Press(cardButton);
		PopupCampCharacter pick = Popup<PopupCampCharacter>(PopupManager.PopupType.CampCharacter);
		CharacterCard first = System.Array.Find(pick.GetComponentsInChildren<CharacterCard>(true), c => c._data != null && c._data._idx == 1);
		TestGame.Press(first.GetComponent<UIButton>());
		Assert.Equal(1, pick.transform.Find("Character/Card/CharacterSpine").GetComponent<CharacterCard>()._data._idx);
		pick.Message(TestGame.Button(pick.gameObject, "Setting"));
		Assert.True(TestGame.RunUntil(() => Global.Instance.GetInventory().GetWorldCamp(1)._characterIdx == 1));
		Assert.False(PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.CampCharacter));

		// An empty camp is taken down after asking.
		info.Message(TestGame.Button(info.gameObject, "Demolish"));
		Assert.Equal(TableManager.String(53631), MsgBoxText());
		TestGame.Press(TestGame.Button(MsgBox.Instance.transform.GetChild(MsgBox.Instance.transform.childCount - 1).GetChild(0).gameObject, "Yes"));
		Assert.True(TestGame.RunUntil(() => Global.Instance.GetInventory().GetWorldCamp(1) == null));
		Assert.False(PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.CampInfo));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void SuppressorIsBuiltFromTheCampShopAndTakenDown()
	{
		TestGame.StartToWorld();
		PopupCampShop shop = PopupManager.Instance.Show<PopupCampShop>(PopupManager.PopupType.CampShop, Define.PopupAnimation.Open, true);
		shop.InitPopup(1);
		Assert.True(shop.transform.Find("TabETC").gameObject.activeSelf);
		shop.Message(TestGame.Button(shop.gameObject, "TabETC/Off"));
		shop.Message(TestGame.Button(shop.gameObject, "Construct"));
		Assert.True(TestGame.RunUntil(() => Global.Instance.GetInventory().GetWorldSuppressor(1) != null));
		Assert.Equal(4900, Global.Instance._GameData._gold);
		Assert.False(PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.CampShop));

		// Opened from the world as its icon opens it: with no character sent it can't start; it is taken down after asking.
		PopupSuppressor popup = PopupManager.Instance.Show<PopupSuppressor>(PopupManager.PopupType.Suppressor, Define.PopupAnimation.Open, true);
		popup.InitPopup(1);
		popup.Message(TestGame.Button(popup.gameObject, "Ready"));
		Assert.Equal(TableManager.String(53692), InstanceMsg.Instance.getLastPanel().GetComponentInChildren<UILabel>(true).text);
		popup.Message(TestGame.Button(popup.gameObject, "Cancel"));
		Assert.Equal(TableManager.String(53713), MsgBoxText());
		TestGame.Press(TestGame.Button(MsgBox.Instance.transform.GetChild(MsgBox.Instance.transform.childCount - 1).GetChild(0).gameObject, "Yes"));
		Assert.True(TestGame.RunUntil(() => Global.Instance.GetInventory().GetWorldSuppressor(1) == null));
		Assert.False(PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.Suppressor));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void OwnSupplierOpensOnItsDataShowingWhatWasTaken()
	{
		TestGame.StartToWorld();
		WWWGetEssence www = WebConnector.Instance.Add<WWWGetEssence>();
		www._inputParam._openPopup = true;
		www._inputParam._idxList.Add(601);
		www.Req();

		// The guest owns supplier 601: 75 of its 100 essence are taken.
		PopupSupplier popup = Popup<PopupSupplier>(PopupManager.PopupType.Supplier);
		Assert.Equal(0.75f, popup.transform.Find("SupplierInfo/Slider").GetComponent<UISlider>().value);
		Assert.Equal(25, Global.Instance.GetInventory().GetEssence(601)._essence);
		Assert.False(PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.SupplierOccupy));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void OwnSupplierIsGivenUpForTheWorldItStandsIn()
	{
		TestGame.StartToWorld();
		WWWGetEssence www = WebConnector.Instance.Add<WWWGetEssence>();
		www._inputParam._openPopup = true;
		www._inputParam._idxList.Add(601);
		www.Req();
		PopupSupplier popup = Popup<PopupSupplier>(PopupManager.PopupType.Supplier);

		// Supplier 601 stands in world 2; giving it up names that world in the protocol's byte.
		popup.Message(TestGame.Button(popup.gameObject, "Cancel"));
		TestGame.Press(TestGame.Button(MsgBox.Instance.transform.GetChild(MsgBox.Instance.transform.childCount - 1).GetChild(0).gameObject, "Yes"));
		WWWGiveUpEssence sent = WebConnector.Instance.GetComponent<WWWGiveUpEssence>();
		Assert.Equal(Global.Instance.GetInventory().GetWorld(2)._idx, sent._inputParam._worldIdx);
		Assert.True(TestGame.RunUntil(() => Global.Instance.GetInventory().GetEssence(601) == null));
		Assert.Equal(0, Global.Instance.GetInventory().GetWorld(2)._findEssenceIdx);
		Assert.False(PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.Supplier));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void SanctumShowsItsSiteAndRefusesToAttendWithoutACharacter()
	{
		TestGame.StartToWorld();
		PopupSanctum popup = PopupManager.Instance.Show<PopupSanctum>(PopupManager.PopupType.Sanctum, Define.PopupAnimation.Open, true);
		popup.InitPopup(701);
		Assert.Equal(TableManager.String(218041), Text(popup.transform.Find("SanctumIcon").GetChild(0), "Name"));

		// The player's own slot (0 of 4) joins through its button, which wants a character sent first.
		UIButton join = TestGame.Button(popup.gameObject, "BottomInfo/4/Player1/JoinBtn");
		TestGame.Press(join);
		Assert.Equal(TableManager.String(53692), InstanceMsg.Instance.getLastPanel().GetComponentInChildren<UILabel>(true).text);
		Assert.False(PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.SanctumJoin));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void GuildBossTabListsBossesAndTheirRecord()
	{
		TestGame.StartToWorld();
		PopupGuild guild = PopupManager.Instance.Show<PopupGuild>(PopupManager.PopupType.Guild, Define.PopupAnimation.Open, true);
		guild.InitPopup(77);
		TestGame.RunFrames(31);
		guild.Message(TestGame.Button(guild.gameObject, "Buttons/ChattingBoss/Boss"));

		// Bran's Ancient golem (2101, 450 hp) has 300 left; its record lowers that to 200 and opens.
		Transform rows = guild.transform.Find("Boss/ScrollView");
		Assert.True(TestGame.RunUntil(() => rows.childCount == 1));
		Transform boss = rows.GetChild(0);
		Assert.Equal("300 / 450", Text(boss, "Hp/Label"));
		Assert.False(boss.Find("MyBoss").gameObject.activeSelf);
		boss.GetComponent<GuildMonster>().Message(TestGame.Button(boss.gameObject, "BattleBtn"));
		Popup<PopupGuildBossRecord>(PopupManager.PopupType.GuildBossRecord);
		Assert.Equal("200 / 450", Text(rows.GetChild(0), "Hp/Label"));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void GuildRepliesRefusingAProhibitedNameOrChatShowItAndChangeNothing()
	{
		TestGame.StartToWorld();
		PopupGuildCreate create = PopupManager.Instance.Show<PopupGuildCreate>(PopupManager.PopupType.GuildCreate, Define.PopupAnimation.Open);
		create.InitPopup();

		// The server's answer (STATE_USERNAME_PROHIBITION) to a founding and to a chat line.
		string prohibited = "{\"_result\":" + (int)WWWData.STATE.STATE_USERNAME_PROHIBITION + "}";
		WWWCreateGuild found = WebConnector.Instance.Add<WWWCreateGuild>();
		Assert.Equal(WWWData.STATE.STATE_SUCCESS, found.Ack(prohibited)._result);
		Assert.Equal(TableManager.String(54863), MsgBoxText());
		Assert.Equal(0, Global.Instance._GameData._guildId);
		Assert.True(PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.GuildCreate));
		Assert.False(PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.Guild));

		MsgBox.Instance.Close(MsgBox.Instance.transform.GetChild(0).GetChild(0).gameObject);
		WWWAddGuildChat chat = WebConnector.Instance.Add<WWWAddGuildChat>();
		Assert.Equal(WWWData.STATE.STATE_SUCCESS, chat.Ack(prohibited)._result);
		Assert.Equal(TableManager.String(54863), MsgBoxText());
		Assert.Empty(EngineLoop.Errors);
	}
}
