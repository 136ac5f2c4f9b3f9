/*
 * Drives the game's guild, union, camp, suppressor and supplier popups through their real UI
 * objects with xUnit, then checks the game data, which popups are open and the engine's error
 * list. Most tests enter the world with TestGame.StartToWorld, press buttons through UIButton or a
 * popup's Message method, and wait with TestGame.RunUntil or RunFrames for server replies to land.
 * A TestGame.Replies scope, opened with using, changes chosen server replies until the block ends;
 * OwnSupplier and OwnSuppressor build such reply sets. The helpers find UI by slash-separated
 * transform paths, so renaming a child in the hierarchy breaks them. Every test ends by asserting
 * that EngineLoop.Errors is empty.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The tests keep no fields of their own; everything they read lives in the game's singletons, such
/// as Global.Instance, PopupManager.Instance, WebConnector.Instance and MsgBox.Instance.
/// </summary>
public class GuildTests
{
	// The guild button of the world's menu, wired as the menu wires its buttons.
	private static void PressMenu(string name)
	{
		// The cast assumes the current scene is a WorldScene; called from any other scene it
		// throws InvalidCastException instead of failing an assertion.
		GlobalMenu menu = ((WorldScene)SceneDirector.GetCurScene())._globalMenu;
		// Transform.Find returns null for an unknown name, so a missing button surfaces as a
		// NullReferenceException here.
		GameObject obj = menu.transform.Find(name).gameObject;
		UIButton button = obj.GetComponent<UIButton>();
		// The wiring has to happen before Press, because it binds the button on obj to the menu's
		// "Message" handler that the press then reaches.
		SceneDirector.BuildButtonMessage(obj, menu, "Message");
		TestGame.Press(button);
	}

	/// <summary>
	/// Returns the script of the popup of this type, waiting for it to open if needed; if it never
	/// opens, the test fails with "no popup" followed by the type.
	/// </summary>
	private static T Popup<T>(PopupManager.PopupType type) where T : PopupBase
	{
		// An open popup is taken at once: a frame could already bring the reply to what it sent on opening.
		Assert.True(PopupManager.Instance.GetPopupScript<T>(type) != null || TestGame.RunUntil(() => PopupManager.Instance.GetPopupScript<T>(type) != null), "no popup " + type);
		// The popup is looked up again because the condition above keeps no result; once the
		// assertion has passed, this is non-null.
		return PopupManager.Instance.GetPopupScript<T>(type);
	}

	private static string Text(Component root, string path)
	{
		// Reads the UILabel on the child at path under root; a wrong path or a child without a
		// label throws rather than returning null or an empty string.
		return root.transform.Find(path).GetComponent<UILabel>().text;
	}

	[Fact]
	public void AGuildMemberKeepsTheGuildIdThroughTheStartsBossPoll()
	{
		// For this test the replies carry a guild id of 77; the scope lasts until the using block
		// ends.
		using (new TestGame.Replies(TestGame.Record("\"_guildId\":77")))
		{
			TestGame.StartToWorld();
			// The poll's reply sets the guild id and the menu's boss badge (one boss, none of them the player's).
			GlobalMenu menu = ((WorldScene)SceneDirector.GetCurScene())._globalMenu;
			// A boss count of 1 is the sign that the poll's reply arrived, so the guild id is
			// checked only after it, since the same reply sets it.
			Assert.True(TestGame.RunUntil(() => menu._bossCount == 1, 300), "the boss poll was not answered");
			Assert.Equal(77, Global.Instance._GameData._guildId);
			Assert.True(menu.transform.Find("Background/Menus/Guild/NewBoss").gameObject.activeSelf);
			// Checked last so that an error logged while the reply was handled also fails the
			// test.
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void GuildlessPlayerSearchesThenFoundsAGuild()
	{
		// No Replies scope here, so the player starts with no guild and the default replies drive
		// every step.
		TestGame.StartToWorld();

		// No guild: the menu's guild button opens the search, listing the server's guilds.
		PressMenu("Guild");
		PopupGuildSearch search = Popup<PopupGuildSearch>(PopupManager.PopupType.GuildSearch);
		Transform rows = search.transform.Find("ScrollView/Grid");
		// The list fills only when the search's reply arrives; each row is named by its guild's
		// id, here "31".
		Assert.True(TestGame.RunUntil(() => rows.childCount == 1));
		Assert.Equal("31", rows.GetChild(0).name);
		// "Nothing" is the empty-list marker and stays hidden once a row exists.
		Assert.False(search.transform.Find("Nothing").gameObject.activeSelf);

		// Handing the "Sell" button to the search's Message opens founding, as the wait for
		// GuildCreate below shows.
		search.Message(TestGame.Button(search.gameObject, "Sell"));
		PopupGuildCreate create = Popup<PopupGuildCreate>(PopupManager.PopupType.GuildCreate);
		// The name is written straight into the UIInput's value, with no typing.
		create.transform.Find("NameInput").GetComponent<UIInput>().value = "Falcons";
		create.Message(TestGame.Button(create.gameObject, "OK"));

		// The new guild's popup opens on its info: name, boss kills by monster, medals, chat.
		PopupGuild guild = Popup<PopupGuild>(PopupManager.PopupType.Guild);
		// The label is polled because the guild popup fills in only after the founding's reply.
		Assert.True(TestGame.RunUntil(() => Text(guild, "GuildInfo/GuildName/Label") == "Falcons"));
		Assert.Equal(77, Global.Instance._GameData._guildId);
		Assert.Equal("Falcons", Global.Instance._GameData._guildName);
		// With the 1000-gold founding cost, 4000 means the world was entered with 5000 gold, which
		// matches the 4900 and 4990 checked in later tests.
		Assert.Equal(4000, Global.Instance._GameData._gold);
		// Founding closes the search popup that led to it.
		Assert.False(PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.GuildSearch));
		Assert.Equal(1, guild.transform.Find("GuildInfo/ScrollView/Grid").childCount);
		Transform chat = guild.transform.Find("Chatting/ScrollView/Grid");
		// The chat tab fills later than the info tab, so it gets its own wait.
		Assert.True(TestGame.RunUntil(() => chat.childCount == 1));
		Assert.Equal("Hello", Text(guild, "Chatting/ScrollView/Grid/5/Other/Chatting"));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void GuildFoundingIsRefusedForABadNameOrTooLittleGold()
	{
		// OpenGuildCreate enters the world itself, so this test needs no StartToWorld of its own.
		PopupGuildCreate create = OpenGuildCreate();
		UIInput input = create.transform.Find("NameInput").GetComponent<UIInput>();
		UIButton ok = TestGame.Button(create.gameObject, "OK");
		// With the name left empty, the refusal appears in InstanceMsg's last panel and not in a
		// MsgBox, so it is read from there.
		create.Message(ok);
		// Passing true to GetComponentInChildren also finds the label if it sits on an inactive
		// object.
		Assert.Equal(TableManager.String(60402), InstanceMsg.Instance.getLastPanel().GetComponentInChildren<UILabel>(true).text);
		// A one-letter name and, below, a name with a space each get their own MsgBox text, read
		// from the newest box.
		input.value = "F";
		create.Message(ok);
		Assert.Equal(TableManager.String(60404), MsgBoxText());
		input.value = "Fal cons";
		create.Message(ok);
		Assert.Equal(TableManager.String(60405), MsgBoxText());

		// A guild costs 1000 gold.
		using (new TestGame.Replies(TestGame.Record("\"_gold\":999")))
		{
			// Opening again inside the scope starts the world anew, now with the 999-gold replies,
			// one gold short of the cost.
			create = OpenGuildCreate();
			create.transform.Find("NameInput").GetComponent<UIInput>().value = "Falcons";
			create.Message(TestGame.Button(create.gameObject, "OK"));
			Assert.Equal(TableManager.String(53503), InstanceMsg.Instance.getLastPanel().GetComponentInChildren<UILabel>(true).text);

			// Thirty frames let any request that had been sent come back; the guild id must still
			// be 0, so nothing was founded.
			TestGame.RunFrames(30);
			Assert.Equal(0, Global.Instance._GameData._guildId);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	/// <summary>
	/// Opens the founding popup directly through PopupManager instead of the world menu; Show is
	/// paired with InitPopup, as the tests do wherever they open a popup this way.
	/// </summary>
	private static PopupGuildCreate OpenGuildCreate()
	{
		TestGame.StartToWorld();
		PopupGuildCreate create = PopupManager.Instance.Show<PopupGuildCreate>(PopupManager.PopupType.GuildCreate, Define.PopupAnimation.Open);
		create.InitPopup();
		return create;
	}

	/// <summary>
	/// Opens the search directly, waits for its single row, presses it, and returns the detail
	/// popup once its member grid holds both rows.
	/// </summary>
	private static PopupGuildDetail OpenGuildDetail()
	{
		TestGame.StartToWorld();
		PopupGuildSearch search = PopupManager.Instance.Show<PopupGuildSearch>(PopupManager.PopupType.GuildSearch, Define.PopupAnimation.Open);
		search.InitPopup();
		Transform rows = search.transform.Find("ScrollView/Grid");
		Assert.True(TestGame.RunUntil(() => rows.childCount == 1));
		// The row's own UIButton is handed to the search's Message, the way the popup's other
		// buttons reach it.
		search.Message(rows.GetChild(0).GetComponent<UIButton>());

		PopupGuildDetail detail = Popup<PopupGuildDetail>(PopupManager.PopupType.GuildDetail);
		// Two member rows are expected: the first is checked by name and the second by its hidden
		// Ban button.
		Assert.True(TestGame.RunUntil(() => detail.transform.Find("ScrollView/Grid").childCount == 2));
		return detail;
	}

	/// <summary>
	/// Reads the message of the newest MsgBox, the last child of MsgBox's transform; with no box
	/// open, childCount - 1 is -1 and GetChild throws, so callers first do something that opens
	/// one.
	/// </summary>
	private static string MsgBoxText()
	{
		Transform root = MsgBox.Instance.transform;
		return root.GetChild(root.childCount - 1).GetChild(0).Find("Message").GetComponent<UILabel>().text;
	}

	[Fact]
	public void GuildDetailListsMembersJoinsOnceAndRefusesASecondGuild()
	{
		PopupGuildDetail detail = OpenGuildDetail();
		Transform members = detail.transform.Find("ScrollView/Grid");
		// Member rows keep the server's order, so the first child is the first member of the
		// reply.
		Assert.Equal("Kato", Text(members.GetChild(0), "Name"));
		// Another guild's members can't be banned.
		Assert.False(members.GetChild(1).Find("Ban").gameObject.activeSelf);

		UIButton join = TestGame.Button(detail.gameObject, "Join");
		detail.Message(join);
		// Joining sets the guild id to 31, the id of the row that was pressed.
		Assert.True(TestGame.RunUntil(() => Global.Instance._GameData._guildId == 31));
		Assert.Equal("IronWolves", Global.Instance._GameData._guildName);
		// The same Join button is pressed again while the player is already in a guild; this time
		// a MsgBox refuses it.
		detail.Message(join);
		Assert.Equal(TableManager.String(60416), MsgBoxText());
		Assert.Empty(EngineLoop.Errors);
	}

	// A guild with no intro: its detail closes without saving anything.
	[Fact]
	public void AGuildWithoutAnIntroClosesItsDetailUnchanged()
	{
		// The guild info reply is edited so its _data._desc is null, and the detail opens with no
		// intro.
		using (new TestGame.Replies(TestGame.Reply("content/guild/getGuildInfo", r => r["_data"]["_desc"] = null)))
		{
			PopupGuildDetail detail = OpenGuildDetail();
			detail.Message(TestGame.Button(detail.gameObject, "Close"));
			// WebConnector gets no WWWChangeGuild component, so no save request was started on
			// close.
			Assert.Null(WebConnector.Instance.GetComponent<WWWChangeGuild>());
			// Closing takes frames, so the test waits for it rather than checking at once.
			Assert.True(TestGame.RunUntil(() => !PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.GuildDetail)));
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void GuildPopupSendsChatAndCastsAVote()
	{
		TestGame.StartToWorld();
		// Opened directly on guild 77, the id that InitPopup receives on the next line.
		PopupGuild guild = PopupManager.Instance.Show<PopupGuild>(PopupManager.PopupType.Guild, Define.PopupAnimation.Open, true);
		guild.InitPopup(77);
		Transform chat = guild.transform.Find("Chatting/ScrollView/Grid");
		// The chat tab's first reply gives one row; a second row later shows that the re-asked tab
		// arrived.
		Assert.True(TestGame.RunUntil(() => chat.childCount == 1));

		// A vote is running and the member hasn't voted: the button asks; the vote's reply shows the tally.
		UIButton vote = TestGame.Button(guild.gameObject, "Buttons/Vote");
		Assert.True(vote.gameObject.activeSelf);
		// Before voting, the button shows the plain 60555 text; after the vote it shows the 60556
		// text formatted with 2 and 3 from the reply.
		Assert.Equal(TableManager.String(60555), Text(vote, "Label"));
		guild.Message(vote);
		PopupGuildVote popup = Popup<PopupGuildVote>(PopupManager.PopupType.GuildVote);
		Assert.True(popup.transform.Find("Background/BeforeButton").gameObject.activeSelf);
		popup.Message(TestGame.Button(popup.gameObject, "Background/BeforeButton/Yes"));
		// The vote popup closes only once its reply is handled, so the label is compared after
		// this wait.
		Assert.True(TestGame.RunUntil(() => !PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.GuildVote)));
		Assert.Equal(string.Format(TableManager.String(60556), 2, 3), Text(vote, "Label"));

		// Chat typed in the input is sent; its reply asks the chat tab again (at most once a second).
		TestGame.RunFrames(31);
		// ChatBtn brings up InstanceInput's shared input; setting its value and calling Submit
		// sends the line as if it were typed.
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
		// The (path, body) tuple has the same shape that Record and Reply return, so a whole reply
		// body can be given.
		using (new TestGame.Replies(("content/union/unionInvest", reply)))
		{
			TestGame.StartToWorld();
			PressMenu("Union");
			PopupUnion_New unions = Popup<PopupUnion_New>(PopupManager.PopupType.Union_New);
			// The overview popup counts one established union.
			Assert.Equal("1", Text(unions, "Established"));
			unions.Message(TestGame.Button(unions.gameObject, "Union"));

			// Union 1 (level 1 of 3) can be raised for 200 gold items; its card opens the detail, which invests.
			PopupUnion list = Popup<PopupUnion>(PopupManager.PopupType.Union);
			// Union cards are named by their union id, so "1" is union 1.
			Transform card = list.transform.Find("ScrollView/Grid/1");
			Assert.Equal("1/3", Text(card, "LV"));
			Assert.True(card.Find("LevelUp").gameObject.activeSelf);
			UIButton cardButton = card.GetComponent<UIButton>();
			// The card is wired to the list's SelectUnionCard before the press, as the list wires
			// its cards.
			SceneDirector.BuildButtonMessage(card.gameObject, list, "SelectUnionCard");
			TestGame.Press(cardButton);
			PopupUnionDetail detail = Popup<PopupUnionDetail>(PopupManager.PopupType.UnionDetail);
			detail.Message(TestGame.Button(detail.gameObject, "AfterMake/LevelUp"));
			// Union 1 goes from level 1 to level 2 once the invest reply is handled.
			Assert.True(TestGame.RunUntil(() => UnionManager.Instance.GetUnion(1)._level == 2));
			// 250 is the count written into the edited reply, so the inventory takes its item
			// count from the reply.
			Assert.Equal(250, Global.Instance.GetInventory().GetItemCount(3301));

			// The detail shows the new level, and level 3 (300 of 3301) is refused.
			TestGame.RunFrames(2);
			Assert.Equal(string.Format(TableManager.String(90302), 1, 2), Text(detail, "AfterMake/Level"));
			detail.Message(TestGame.Button(detail.gameObject, "AfterMake/LevelUp"));
			// With 250 items held and 300 needed for level 3, no WWWUnionInvest is added, so the
			// refusal happens before anything is sent.
			Assert.Null(WebConnector.Instance.GetComponent<WWWUnionInvest>());
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void CampIsBuiltFromTheCampShopAndTakenDown()
	{
		TestGame.StartToWorld();
		PopupCampShop shop = PopupManager.Instance.Show<PopupCampShop>(PopupManager.PopupType.CampShop, Define.PopupAnimation.Open, true);
		// The shop opens for world 1, the world the built camp is then looked up in.
		shop.InitPopup(1);

		// Camp 6001, the first card, is built in world 1; its build effect then opens its info.
		shop.Message(TestGame.Button(shop.gameObject, "Construct"));
		PopupCampInfo info = Popup<PopupCampInfo>(PopupManager.PopupType.CampInfo);
		WorldCamp camp = Global.Instance.GetInventory().GetWorldCamp(1);
		// The inventory keeps the server's index 801 for the camp, not the camp id 6001 shown on
		// the card.
		Assert.Equal(801, camp._campIdx);
		// 4900 is the entering 5000 less the 100 gold the build took.
		Assert.Equal(4900, Global.Instance._GameData._gold);
		Assert.False(PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.CampShop));
		Assert.Equal("1", Text(info, "CampIconPosition/Camp/CampIcon/Lv"));

		// Its character card opens the character pick; the chosen one (explore stat 28 of the 10 needed) is sent.
		Transform card = info.transform.Find("CharacterCard").GetChild(0);
		UIButton cardButton = card.GetComponent<UIButton>();
		SceneDirector.BuildButtonMessage(card.gameObject, info, "SelectCharacterCard");
		TestGame.Press(cardButton);
		PopupCampCharacter pick = Popup<PopupCampCharacter>(PopupManager.PopupType.CampCharacter);
		// All CharacterCard objects, inactive ones included, are searched, skipping any without
		// data; if no card holds character 1, first is null and the next line throws.
		CharacterCard first = System.Array.Find(pick.GetComponentsInChildren<CharacterCard>(true), c => c._data != null && c._data._idx == 1);
		TestGame.Press(first.GetComponent<UIButton>());
		// The pick's preview card must show character 1 before Setting sends it.
		Assert.Equal(1, pick.transform.Find("Character/Card/CharacterSpine").GetComponent<CharacterCard>()._data._idx);
		pick.Message(TestGame.Button(pick.gameObject, "Setting"));
		// The camp records character 1 only after the reply, so the test waits for it.
		Assert.True(TestGame.RunUntil(() => Global.Instance.GetInventory().GetWorldCamp(1)._characterIdx == 1));
		Assert.False(PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.CampCharacter));

		// An empty camp is taken down after asking.
		info.Message(TestGame.Button(info.gameObject, "Demolish"));
		// Demolishing first asks through a MsgBox; the next line presses Yes on the newest box.
		Assert.Equal(TableManager.String(53631), MsgBoxText());
		TestGame.Press(TestGame.Button(MsgBox.Instance.transform.GetChild(MsgBox.Instance.transform.childCount - 1).GetChild(0).gameObject, "Yes"));
		// The camp is removed from world 1 only once the reply arrives.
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
		// The ETC tab appears in world 1's shop; pressing its Off button switches the shop so
		// Construct builds a suppressor instead of a camp.
		Assert.True(shop.transform.Find("TabETC").gameObject.activeSelf);
		shop.Message(TestGame.Button(shop.gameObject, "TabETC/Off"));
		shop.Message(TestGame.Button(shop.gameObject, "Construct"));
		Assert.True(TestGame.RunUntil(() => Global.Instance.GetInventory().GetWorldSuppressor(1) != null));
		// The suppressor costs the same 100 gold as the camp, giving 4900.
		Assert.Equal(4900, Global.Instance._GameData._gold);
		Assert.False(PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.CampShop));

		// Opened from the world as its icon opens it: with no character sent it can't start; it is taken down after asking.
		PopupSuppressor popup = PopupManager.Instance.Show<PopupSuppressor>(PopupManager.PopupType.Suppressor, Define.PopupAnimation.Open, true);
		popup.InitPopup(1);
		// No character has been sent to the new suppressor, so Ready is refused through
		// InstanceMsg's last panel.
		popup.Message(TestGame.Button(popup.gameObject, "Ready"));
		Assert.Equal(TableManager.String(53692), InstanceMsg.Instance.getLastPanel().GetComponentInChildren<UILabel>(true).text);
		// Cancel asks in a MsgBox before the suppressor is taken down.
		popup.Message(TestGame.Button(popup.gameObject, "Cancel"));
		Assert.Equal(TableManager.String(53713), MsgBoxText());
		TestGame.Press(TestGame.Button(MsgBox.Instance.transform.GetChild(MsgBox.Instance.transform.childCount - 1).GetChild(0).gameObject, "Yes"));
		Assert.True(TestGame.RunUntil(() => Global.Instance.GetInventory().GetWorldSuppressor(1) == null));
		Assert.False(PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.Suppressor));
		Assert.Empty(EngineLoop.Errors);
	}

	// World 1 holds supplier 601 of the start's essence list: the player owns it (honor level 5 for the other world).
	private static readonly (string, string)[] OwnSupplier =
	{
		TestGame.Record("\"_honorPoint\":1000"),
		TestGame.Reply("content/world/getWorld", r => r["_listData"][0]["_findEssenceIdx"] = 601),
	};

	// The other world's menu lists the player's suppliers (601, 75 of its 100 essence taken); its row opens it.
	private static PopupSupplier OpenSupplier()
	{
		// Enters the other world through OtherWorldTests, so the replies in scope at the call
		// decide which suppliers are listed.
		OtherWorldScene scene = OtherWorldTests.EnterOtherWorld();
		UIButton button = TestGame.Button(scene._globalMenu.gameObject, "Background/SubMenus/Control/Supplier");
		// The message is built on the menu's own object, which routes the press to the menu's
		// Message handler.
		SceneDirector.BuildButtonMessage(scene._globalMenu.gameObject, scene._globalMenu, "Message");
		TestGame.Press(button);
		PopupSupplierManage manage = Popup<PopupSupplierManage>(PopupManager.PopupType.SupplierManage);
		// One supplier is owned out of the inventory's maximum essence count.
		Assert.Equal("1 / " + Global.Instance.GetInventory().GetMaxEssenceCount(), Text(manage, "Count"));
		Assert.Equal(1, manage.transform.Find("ScrollView/Grid").childCount);
		// Supplier rows are named by their id, so "601" is the owned supplier.
		Transform row = manage.transform.Find("ScrollView/Grid/601");
		Assert.Equal("75 / 100", Text(row, "Essence"));

		manage.Message(row.GetComponent<UIButton>());
		PopupSupplier popup = Popup<PopupSupplier>(PopupManager.PopupType.Supplier);
		// The slider shows the fraction taken: 75 of 100 gives 0.75.
		Assert.Equal(0.75f, popup.transform.Find("SupplierInfo/Slider").GetComponent<UISlider>().value);
		return popup;
	}

	[Fact]
	public void OwnSupplierIsGivenUpForTheWorldItStandsIn()
	{
		TestGame.StartToWorld();
		// A WWWGetEssence request is made by hand for supplier 601 with _openPopup set, so the
		// supplier popup opens without going through the other world's menu.
		WWWGetEssence www = WebConnector.Instance.Add<WWWGetEssence>();
		www._inputParam._openPopup = true;
		www._inputParam._idxList.Add(601);
		www.Req();
		PopupSupplier popup = Popup<PopupSupplier>(PopupManager.PopupType.Supplier);

		// Supplier 601 stands in world 2; giving it up names that world in the protocol's byte.
		popup.Message(TestGame.Button(popup.gameObject, "Cancel"));
		// Cancel asks in a MsgBox; Yes on the newest box sends the give-up request.
		TestGame.Press(TestGame.Button(MsgBox.Instance.transform.GetChild(MsgBox.Instance.transform.childCount - 1).GetChild(0).gameObject, "Yes"));
		WWWGiveUpEssence sent = WebConnector.Instance.GetComponent<WWWGiveUpEssence>();
		// The request names the index of world 2, the world the supplier stands in.
		Assert.Equal(Global.Instance.GetInventory().GetWorld(2)._idx, sent._inputParam._worldIdx);
		Assert.True(TestGame.RunUntil(() => Global.Instance.GetInventory().GetEssence(601) == null));
		// Once the supplier is gone, world 2 no longer records an essence index, so it reads 0.
		Assert.Equal(0, Global.Instance.GetInventory().GetWorld(2)._findEssenceIdx);
		Assert.False(PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.Supplier));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void SupplierIsFuelledFromTheOtherWorldsList()
	{
		// It was defended 3 times since the player last saw it.
		using (new TestGame.Replies(OwnSupplier[0], OwnSupplier[1], TestGame.Reply("content/essence/getEssence", r => r["_essenceList"][0]["_owner"]["_getDefence"] = 3)))
		{
			TestGame.StartToWorld();
			PopupSupplier supplier = OpenSupplier();
			// The defence effect popup opens on its own when the supplier opens and shows the
			// count 3.
			PopupFXSupplierDefense defense = Popup<PopupFXSupplierDefense>(PopupManager.PopupType.FX_SupplierDefense);
			Assert.Equal("3", Text(defense, "Count"));
			// The effect closes by itself, given a limit of 300, before the fuel button is
			// pressed.
			Assert.True(TestGame.RunUntil(() => !PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.FX_SupplierDefense), 300));

			// All 1000 gold items held are offered as fuel; Minus and Plus step by one.
			supplier.Message(TestGame.Button(supplier.gameObject, "EssenceInfo/FuelBtn"));
			PopupSupplierFuel fuel = Popup<PopupSupplierFuel>(PopupManager.PopupType.SupplierFuel);
			// Counts are shown with thousands separators, so 1000 reads "1,000".
			Assert.Equal("1,000", Text(fuel, "Count"));
			fuel.Message(TestGame.Button(fuel.gameObject, "Minus"));
			// Minus takes the count from 1000 down to 999.
			Assert.Equal("999", Text(fuel, "Count"));
			fuel.Message(TestGame.Button(fuel.gameObject, "Plus"));
			fuel.Message(TestGame.Button(fuel.gameObject, "Plus"));
			// Two presses of Plus from 999 give 1000, not 1001, because the count stays at the
			// 1000 items held.
			Assert.Equal("1,000", Text(fuel, "Count"));
			fuel.Message(TestGame.Button(fuel.gameObject, "Yes"));
			WWWAddEssenceFuel sent = WebConnector.Instance.GetComponent<WWWAddEssenceFuel>();
			// The request names world 1 and sends all 1000 of item 105.
			Assert.Equal(1, sent._inputParam._worldId);
			Assert.Equal(105, sent._inputParam._listData[0]._idx);
			Assert.Equal(1000, sent._inputParam._listData[0]._count);

			// The reply's fuel is shown in the open supplier.
			Assert.True(TestGame.RunUntil(() => !PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.SupplierFuel), 300));
			// The fuel shown comes from the reply, and the NoFuel marker is hidden.
			Assert.Equal("1,000", Text(supplier, "EssenceInfo/Fuel/Label"));
			Assert.False(supplier.transform.Find("EssenceInfo/NoFuel").gameObject.activeSelf);
			// All 1000 of item 105 went in, so the inventory holds no entry for it.
			Assert.Null(Global.Instance.GetInventory().GetItemData(105));
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void SupplierBuysAHiddenPlaceWithGoldAndAShieldWithCash()
	{
		// The array is passed as the params of Replies, the same two replies that
		// SupplierIsFuelledFromTheOtherWorldsList spells out.
		using (new TestGame.Replies(OwnSupplier))
		{
			TestGame.StartToWorld();
			PopupSupplier supplier = OpenSupplier();

			// A second hidden defender place costs 10 gold; the reply's gold and places show.
			supplier.Message(TestGame.Button(supplier.gameObject, "CharacterInfo/HideCount/Button"));
			PopupBuySell buy = Popup<PopupBuySell>(PopupManager.PopupType.BuySell);
			Assert.Equal("10", Text(buy, "Price/Label2"));
			buy.Message(TestGame.Button(buy.gameObject, "Ok"));
			// 4990 is the entering 5000 less the 10-gold price.
			Assert.True(TestGame.RunUntil(() => Global.Instance._GameData._gold == 4990, 300));
			// Cash is unchanged at 150 because the hidden place is paid in gold.
			Assert.Equal(150, Global.Instance._GameData._cash);
			// The hide count label is the 102505 text formatted with 0 and 2 from the reply.
			Assert.Equal(string.Format(TableManager.String(102505), 0, 2), Text(supplier, "CharacterInfo/HideCount/Label"));

			// The shield shop offers the five times of the game's settings; the second, for 25 cash, is bought.
			supplier.Message(TestGame.Button(supplier.gameObject, "SupplierInfo/ShieldLabel/Shield"));
			PopupSupplierShieldShop shop = Popup<PopupSupplierShieldShop>(PopupManager.PopupType.SupplierShieldShop);
			Transform offers = shop.transform.Find("ItemPosition/Grid");
			// The five offers match the shield times of the game's settings, as the test's comment
			// states.
			Assert.Equal(5, offers.childCount);
			Assert.Equal("25", Text(offers.GetChild(1), "Cost/Label"));
			shop.Message(offers.GetChild(1).GetComponent<UIButton>());
			buy = Popup<PopupBuySell>(PopupManager.PopupType.BuySell);
			buy.Message(TestGame.Button(buy.gameObject, "Ok"));
			// The slot sent is the zero-based index of the pressed offer, so the second offer
			// sends 1.
			Assert.Equal(1, WebConnector.Instance.GetComponent<WWWBuyEssenceShieldTime>()._inputParam._slot);

			// The open supplier shows the shield of the reply.
			Assert.True(TestGame.RunUntil(() => !PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.SupplierShieldShop), 300));
			// The cash is read once the shop has closed after the reply.
			Assert.Equal(140, Global.Instance._GameData._cash);
			// The expected shield time is the protection time less UtcNow shifted by the 9 hours
			// the code adds; the int cast below truncates its hours, so 23.9 becomes 23.
			TimeSpan shield = Global.Instance.GetInventory().GetEssence(601)._protectionTime - DateTime.UtcNow.AddHours(9);
			Assert.Equal(string.Format(TableManager.String(102515), (int)shield.TotalHours), Text(supplier, "SupplierInfo/ShieldLabel/Label"));
			Assert.Empty(EngineLoop.Errors);
		}
	}

	// World 1 holds suppressor 901 (of 100 stability points, this many raised).
	private static (string, string)[] OwnSuppressor(int stabilityPoint)
	{
		// Gives world 1 suppressor 901 and a getSuppressor reply with the given stability and a
		// limit of 100; OwnSuppressor(0) puts "_stabilityPoint":0 in the body.
		return new[]
		{
			TestGame.Reply("content/world/getWorld", r => r["_listData"][0]["_suppressorIdx"] = 901),
			("content/suppressor/getSuppressor", "{\"_result\":1,\"_listData\":[{\"_idx\":901,\"_suppressorId\":1,\"_worldIdx\":301,\"_worldId\":1,\"_stabilityPoint\":"
				+ stabilityPoint + ",\"_stabilityPointLimit\":100}]}"),
		};
	}

	// World 1's area of the world map (as the map prefab holds it) shows its suppressor, whose icon opens it.
	private static PopupSuppressor OpenSuppressor()
	{
		// World 1's area in the loaded map prefab gets a CompWorld with id 1, so the world built
		// after it can be found by that id.
		GameObject area = ResManager.GetObject("World/", "Prefab_World").transform.Find("WorldRoot/World/World1").gameObject;
		area.transform.Find("Colliders/Box").GetComponent<BoxCollider>();
		area.AddComponent<CompWorld>()._worldID = 1;
		// Returning to the world and running 30 frames lets the map be built with the suppressor
		// icon before it is looked up.
		TestGame.ReturnToWorld();
		TestGame.RunFrames(30);
		CompWorld world = ((WorldScene)SceneDirector.GetCurScene()).GetWorldManager().FindCompWorld(1);
		// The suppressor icon is wired to SelectSuppressor and pressed, as the world wires it.
		WorldMapTests.PressChild(world, "SuppressorRoot/CampIcon", "SelectSuppressor");
		return Popup<PopupSuppressor>(PopupManager.PopupType.Suppressor);
	}

	[Fact]
	public void SuppressorTakesACharacterAndItsFuel()
	{
		using (new TestGame.Replies(OwnSuppressor(0)))
		{
			TestGame.StartToWorld();
			PopupSuppressor popup = OpenSuppressor();
			// OwnSuppressor(0) gives 0 raised out of 100.
			Assert.Equal("0 / 100", Text(popup, "AreaInfo/Stability/Label"));

			// Its card opens the pick; character 1 is sent.
			GameObject card = popup.transform.Find("BottomInfo/CharacterCardPosition").GetChild(0).gameObject;
			SceneDirector.BuildButtonMessage(card, popup, "SelectCharacter");
			TestGame.Press(card.GetComponent<UIButton>());
			PopupSuppressorCharacter pick = Popup<PopupSuppressorCharacter>(PopupManager.PopupType.SuppressorCharacter);
			// The character is chosen by calling SelectCharacter directly with character 1's data
			// instead of pressing a card.
			pick.SelectCharacter(null, Global.Instance.GetInventory().GetCharacterData(1));
			pick.Message(TestGame.Button(pick.gameObject, "Setting"));
			// The deploy request carries character 1 as soon as Setting is pressed.
			Assert.Equal(1, WebConnector.Instance.GetComponent<WWWDeploySuppressor>()._inputParam._characterIdx);

			// The open suppressor shows the worker of the reply and the fuel a run of it takes.
			Assert.True(TestGame.RunUntil(() => !PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.SuppressorCharacter), 300));
			// The fuel one run needs, from the inventory; the labels below are formatted from it.
			int need = Global.Instance.GetInventory().GetSuppressorOneTimeNeedMaterial(1, 1);
			Assert.Equal(1, popup.transform.Find("BottomInfo/CharacterCardPosition").GetComponentInChildren<CharacterCard>()._data._idx);
			Assert.Equal(string.Format(TableManager.String(106523), need), Text(popup, "BottomInfo/UseResourceLabel"));

			// Ready offers the fuel the level lacks, at most the 1000 gold items held; they are put in.
			popup.Message(TestGame.Button(popup.gameObject, "Ready"));
			PopupSuppressorFuel fuel = Popup<PopupSuppressorFuel>(PopupManager.PopupType.SuppressorFuel);
			Assert.Equal("1,000", Text(fuel, "Count"));
			fuel.Message(TestGame.Button(fuel.gameObject, "Yes"));
			Assert.Equal(1000, WebConnector.Instance.GetComponent<WWWAddFuelSuppressor>()._inputParam._listData[0]._count);
			Assert.False(PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.SuppressorFuel));
			// The amount label shows how many runs the fuel covers: 1000 / need in integer
			// division, so a need of 30 would show 33.
			Assert.True(TestGame.RunUntil(() => Text(popup, "BottomInfo/AmountLabel") == string.Format(TableManager.String(106524), 1000 / need), 300));
			// After the fuel went in, item 105 is gone from the inventory.
			Assert.Null(Global.Instance.GetInventory().GetItemData(105));
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void AFullSuppressorIsUpgradedWhenOpened()
	{
		using (new TestGame.Replies(OwnSuppressor(100)))
		{
			TestGame.StartToWorld();
			PopupSuppressor popup = OpenSuppressor();
			// Opening a suppressor at its limit, 100 of 100, sends WWWUpgradeSuppressor with those
			// 100 points right away.
			Assert.Equal(100, WebConnector.Instance.GetComponent<WWWUpgradeSuppressor>()._inputParam._stabilityPoint);

			// The open suppressor shows the reply's level.
			Assert.True(TestGame.RunUntil(() => Text(popup, "AreaInfo/Stability/Label") == "0 / 200", 300));
			Assert.Equal(string.Format(TableManager.String(106530), 1), Text(popup, "AreaInfo/Stability/Desc"));
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void GuildBossTabListsBossesAndTheirRecord()
	{
		TestGame.StartToWorld();
		PopupGuild guild = PopupManager.Instance.Show<PopupGuild>(PopupManager.PopupType.Guild, Define.PopupAnimation.Open, true);
		guild.InitPopup(77);
		// Thirty-one frames pass before the tab switch, as in the chat test, so the tab's request
		// is not held back by the once-a-second limit.
		TestGame.RunFrames(31);
		guild.Message(TestGame.Button(guild.gameObject, "Buttons/ChattingBoss/Boss"));

		// Bran's Ancient golem (2101, 450 hp) has 300 left; its record lowers that to 200 and opens.
		Transform rows = guild.transform.Find("Boss/ScrollView");
		// Boss rows sit directly under the ScrollView, not under a Grid like the other lists.
		Assert.True(TestGame.RunUntil(() => rows.childCount == 1));
		Transform boss = rows.GetChild(0);
		Assert.Equal("300 / 450", Text(boss, "Hp/Label"));
		// MyBoss stays hidden because this boss is not the player's.
		Assert.False(boss.Find("MyBoss").gameObject.activeSelf);
		// The row's own GuildMonster handles its BattleBtn, not the guild popup.
		boss.GetComponent<GuildMonster>().Message(TestGame.Button(boss.gameObject, "BattleBtn"));
		Popup<PopupGuildBossRecord>(PopupManager.PopupType.GuildBossRecord);
		// The row is read again after the record opens, and its hp has dropped from 300 to 200.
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
		// Ack is given the body directly, with no request sent; the _result it returns is expected
		// to be STATE_SUCCESS, and the refusal shows only as the 54863 MsgBox.
		Assert.Equal(WWWData.STATE.STATE_SUCCESS, found.Ack(prohibited)._result);
		Assert.Equal(TableManager.String(54863), MsgBoxText());
		Assert.Equal(0, Global.Instance._GameData._guildId);
		// The founding popup stays open and no guild popup opens, so the player can try another
		// name.
		Assert.True(PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.GuildCreate));
		Assert.False(PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.Guild));

		// The founding's box is closed first, so the identical text read next must come from a box
		// the chat reply opened.
		MsgBox.Instance.Close(MsgBox.Instance.transform.GetChild(0).GetChild(0).gameObject);
		WWWAddGuildChat chat = WebConnector.Instance.Add<WWWAddGuildChat>();
		Assert.Equal(WWWData.STATE.STATE_SUCCESS, chat.Ack(prohibited)._result);
		Assert.Equal(TableManager.String(54863), MsgBoxText());
		Assert.Empty(EngineLoop.Errors);
	}
}
