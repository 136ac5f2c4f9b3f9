/*
 * Integration tests for the game's shell: intro, tutorials and scenarios, design tables and string
 * ids, options and account screens, menus, top bars and the developer test tools. Each test starts
 * the game through TestGame, either to World, from Title or with a bare Begin, then wires scene or
 * popup buttons to their Message handlers, presses them and checks scene changes, popup state,
 * saved options, the requests left on the web connector and the engine's error log. Some tests
 * swap server replies with TestGame.Replies for the length of a using block. Two tests scan the
 * src folder with regular expressions to check every tutorial group and string id the code names.
 * Options a test changes are put back in finally blocks so later tests start from the same
 * settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// Intro and tutorials, design data, options and account, menus and top bars, the test tools.
/// </summary>
public class ShellTests
{
	#region Helpers
	// A press on the button at path under root, wired to target's Message as the scene or popup wires its buttons.
	internal static void Press(GameObject root, MonoBehaviour target, string path)
	{
		UIButton button = root.transform.Find(path).GetComponent<UIButton>();
		// The wiring is rebuilt on each press, so the button routes to target's Message even when
		// root was created after the last wiring.
		SceneDirector.BuildButtonMessage(root, target, "Message");
		TestGame.Press(button);
	}

	private static string LastMsgBox()
	{
		Transform root = MsgBox.Instance.transform;
		// Null when no box is open; otherwise the newest box is the last child, and its first
		// child holds the Message label.
		if (root.childCount == 0)
			return null;
		Transform box = root.GetChild(root.childCount - 1).GetChild(0);
		return box.Find("Message").GetComponent<UILabel>().text;
	}

	private static string LastInstanceMsg()
	{
		Transform root = InstanceMsg.Instance.transform;
		// Same lookup as LastMsgBox for instant messages, whose label is named Msg.
		return root.childCount == 0 ? null : root.GetChild(root.childCount - 1).GetChild(0).Find("Msg").GetComponent<UILabel>().text;
	}

	// The text of the shown speech balloon (Left, Right or Nothing) of a tutorial or scenario overlay.
	private static string Balloon(Transform overlay)
	{
		// Sides are tried in this order and the first active one wins; null means no balloon is
		// shown.
		foreach (string side in new[] { "Left", "Right", "Nothing" })
		{
			Transform t = overlay.Find(side);
			if (t.gameObject.activeSelf)
				return t.Find("Message").GetComponent<UILabel>().text;
		}
		return null;
	}

	// A finger lifted over the overlay object, after its debounce has run out.
	internal static void Tap(GameObject overlay)
	{
		// Ten frames let the debounce run out; lastHit aims the touch end at the overlay's
		// collider, and clearing the touches after one frame makes the lift count once.
		TestGame.RunFrames(10);
		UICamera.lastHit = new RaycastHit { collider = overlay.GetComponent<BoxCollider>() };
		Input.SetTouches(new Touch { phase = TouchPhase.Ended });
		TestGame.RunFrames(1);
		Input.SetTouches();
	}

	#endregion

	#region Intro and tutorials
	[Fact]
	public void ANewPlayerPlaysTheIntroAndItsTutorialThenComesToTheWorld()
	{
		// The tutorial reply replaces the guest's record for this block, so the start goes to
		// Intro instead of straight to World.
		using (new TestGame.Replies(("content/account/getTutorial", "{\"_result\":1,\"_listData\":[34]}")))
		{
			Assert.True(TestGame.StartFromTitle(() => SceneDirector.GetCurScene() is IntroScene), "the start did not go to Intro");
			Assert.True(TestGame.RunUntil(() => Tutorial.IsTutorial()), "the intro tutorial did not start");

			GameObject overlay = Tutorial.Instance.transform.Find("TutorialObject").gameObject;
			// The intro has two steps; each tap moves one balloon on, and the tap on the second
			// ends the group and lets the intro reach World.
			Assert.Equal(TableManager.String(215001), Balloon(overlay.transform));
			Tap(overlay);
			Assert.Equal(TableManager.String(215002), Balloon(overlay.transform));
			Tap(overlay);

			Assert.True(TestGame.RunUntil(() => SceneDirector.GetCurScene() is WorldScene), "the intro did not end in World");
			Assert.False(Tutorial.IsTutorial());
			Assert.True(Tutorial.IsTutorialComplete(DesignTutorial.Group.Intro));
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void TutorialCheckRefusesADoneGroupAndEndsAGroupWithoutSteps()
	{
		TestGame.StartToWorld();

		// The guest has done the intro.
		Assert.False(Tutorial.CheckTutorial(DesignTutorial.Group.Intro));
		Assert.False(Tutorial.IsTutorial());

		// A group with no rows in the table still ends, is recorded and calls back.
		DesignTutorial.Group ended = DesignTutorial.Group.Max;
		// Camp has no rows, yet CheckTutorial starts it and returns true; ended starts at Max so a
		// change proves the callback ran.
		Assert.True(Tutorial.CheckTutorial(DesignTutorial.Group.Camp, g => ended = g));
		Assert.False(Tutorial.CheckTutorial(DesignTutorial.Group.Industry), "a second group started while one runs");
		// Five frames let the empty group end and record itself.
		TestGame.RunFrames(5);
		Assert.Equal(DesignTutorial.Group.Camp, ended);
		Assert.False(Tutorial.IsTutorial());
		Assert.True(Tutorial.IsTutorialComplete(DesignTutorial.Group.Camp));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void EveryTutorialGroupThatTheCodeStartsPlaysItsSteps()
	{
		TestGame.StartToWorld();

		// The groups that src/ starts: CheckTutorial(DesignTutorial.Group.X), the World scene's effect tutorials (that
		// GetEffectTutorial returns) and each other world's first tutorial (500 + its id).
		Regex started = new Regex(@"(?:CheckTutorial\s*\(|return)\s*DesignTutorial\.Group\.(\w+)");
		// The sorted set drops repeats, so each group plays once in id order; other world 3 would
		// add group 503.
		SortedSet<int> groups = new SortedSet<int>(TableManager.Instance.getOtherWorldList().Select(w => 500 + (int)w._id));
		foreach (string file in Directory.GetFiles(Path.Combine(TestGame.RootFolder, "src"), "*.cs", SearchOption.AllDirectories))
		{
			foreach (Match m in started.Matches(File.ReadAllText(file)))
			{
				if (m.Groups[1].Value != "Max")
					groups.Add((int)Enum.Parse<DesignTutorial.Group>(m.Groups[1].Value));
			}
		}
		// A floor of more than 30 groups fails the test if the regex stops matching and the loop
		// would check too little.
		Assert.True(30 < groups.Count, "the scan found too few groups");

		foreach (int group in groups)
		{
			// The record is cleared before each group so CheckTutorial does not refuse it as
			// already done.
			Global.Instance.GetInventory().ClearTutorial();
			Dictionary<int, DesignTutorial> steps = TableManager.Instance.getTutorial(group);
			Assert.True(steps != null, "group " + group + " has no steps");
			Assert.True(Tutorial.CheckTutorial((DesignTutorial.Group)group), "group " + group + " did not start");
			GameObject overlay = Tutorial.Instance.transform.Find("TutorialObject").gameObject;
			// Steps are looked up by keys 1 to Count, so a table whose keys skip a number fails
			// with a missing key.
			for (int step = 1; step <= steps.Count; step++)
			{
				// Each step's text must be non-empty and be the balloon shown before the tap that
				// moves on.
				Assert.NotEmpty(TableManager.String(steps[step]._languageID));
				Assert.Equal(TableManager.String(steps[step]._languageID), Balloon(overlay.transform));
				Tap(overlay);
			}
			// Up to 60 frames for the last tap to close the overlay.
			Assert.True(TestGame.RunUntil(() => !Tutorial.IsTutorial(), 60), "group " + group + " did not end");
			Assert.True(Tutorial.IsTutorialComplete((DesignTutorial.Group)group));
		}
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void AStepWithAnActionWaitsForAButtonAndSkipEndsTheTutorial()
	{
		TestGame.StartToWorld();
		WorldScene scene = (WorldScene)SceneDirector.GetCurScene();
		// An added scroll view shows the tutorial disabling scrolling while this step waits and
		// enabling it once the step moves on.
		UIScrollView scroll = NGUITools.AddChild<UIScrollView>(scene._root);
		Global.Instance.GetInventory().ClearTutorial();

		Assert.True(Tutorial.CheckTutorial(DesignTutorial.Group.FirstWorldMap));
		GameObject overlay = Tutorial.Instance.transform.Find("TutorialObject").gameObject;
		Assert.Equal(TableManager.String(215003), Balloon(overlay.transform));
		Assert.False(scroll.enabled);

		// The step's action holds the taps; a button of the scene moves it on.
		Tap(overlay);
		Assert.Equal(TableManager.String(215003), Balloon(overlay.transform));
		Press(scene._globalMenu.gameObject, scene._globalMenu, "Background/Menus/Domain");
		Assert.Equal(TableManager.String(215004), Balloon(overlay.transform));
		Assert.True(scroll.enabled);

		// The first Skip is answered with Close, so the tutorial keeps running; the second is
		// answered Yes below.
		Press(overlay, Tutorial.Instance, "Skip");
		Assert.Equal("Is Skip??", LastMsgBox());
		Transform box = MsgBox.Instance.transform.GetChild(0).GetChild(0);
		TestGame.Press(TestGame.Button(box.gameObject, "Close"));
		TestGame.RunFrames(10);
		Assert.True(Tutorial.IsTutorial());

		Press(overlay, Tutorial.Instance, "Skip");
		// The last child is the newest box, the one this second Skip opened.
		box = MsgBox.Instance.transform.GetChild(MsgBox.Instance.transform.childCount - 1).GetChild(0);
		TestGame.Press(TestGame.Button(box.gameObject, "Yes"));
		Assert.True(TestGame.RunUntil(() => !Tutorial.IsTutorial(), 60), "skip did not end the tutorial");
		Assert.True(Tutorial.IsTutorialComplete(DesignTutorial.Group.FirstWorldMap));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void AScenarioPlaysItsStepsAndIsRecorded()
	{
		TestGame.StartToWorld();

		// The guest has seen scenario 1.
		Assert.False(Scenario.CheckScenario(1));
		Global.Instance.GetInventory().ClearScenario();

		int ended = 0;
		Assert.True(Scenario.CheckScenario(1, g => ended = g));
		GameObject overlay = Scenario.Instance.transform.Find("ScenarioObject").gameObject;
		Assert.Equal(TableManager.String(219301), Balloon(overlay.transform));
		Tap(overlay);
		Assert.Equal(TableManager.String(219302), Balloon(overlay.transform));
		Tap(overlay);
		TestGame.RunFrames(5);

		Assert.Equal(1, ended);
		Assert.False(Scenario.IsScenario());
		// Recording takes more frames than the end of the overlay, so up to 300 are allowed.
		Assert.True(TestGame.RunUntil(() => Scenario.IsScenarioComplete(1), 300), "the scenario was not recorded");
		Assert.Empty(EngineLoop.Errors);
	}
	#endregion

	#region Design data
	[Fact]
	public void TheHostStartsTheTestSceneThatLoadsEveryTableAndTheRowsReadBack()
	{
		TestGame.Begin();
		// Main gets the server address from the environment config and the scene name Test; it
		// must return 0 and leave TestScene current.
		Assert.Equal(0, Program.Main(new[] { "1", Global.Instance.GetEnvironmentConfig("SERVER_ADDRESS"), "Test" }));
		Assert.True(SceneDirector.GetCurScene() is TestScene);
		Assert.True(TestGame.RunUntil(() => TableManager.Instance._isLoaded), "the tables did not load");
		TestGame.RunFrames(5);

		Assert.Equal("Lord Aren", TableManager.String(TableManager.Instance.GetDesignCharacter(1001)._name));
		Assert.Equal(3301, TableManager.Instance.GetDesignItem(3301)._index);
		Assert.Equal(2, TableManager.Instance.getTutorial((int)DesignTutorial.Group.Intro).Count);
		Assert.Equal(2, TableManager.Instance.getScenario(1).Count);
		Assert.Equal("100", TableManager.GameConfig("REPORT_MAXTURN"));
		// An empty load list shows every loader has been run.
		Assert.Empty(TableManager.Instance.GetTableLoadList());
		// TestScene's own sample data.
		Assert.Equal(1, Global.Instance.GetInventory().GetCharacterCount());
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void TheTestScenesButtonsOpenTheirPopupsOnItsSampleData()
	{
		TestGame.Begin();
		SceneDirector.ChangeScene("Test");
		Assert.True(TestGame.RunUntil(() => TableManager.Instance._isLoaded && Global.Instance.GetInventory().GetCharacterCount() == 1), "the test scene did not load");
		TestScene scene = (TestScene)SceneDirector.GetCurScene();

		// HonorDown opens the RankUp popup too. Each popup is closed after its check so the next
		// press starts with it shut.
		foreach ((string button, PopupManager.PopupType popup) in new[] {
			("RankUp", PopupManager.PopupType.RankUp), ("HonorDown", PopupManager.PopupType.RankUp),
			("DungeonAttacked", PopupManager.PopupType.FX_DungeonEvent_Attacked), ("DungeonCollapse", PopupManager.PopupType.FX_DungeonEvent_Collapse),
			("DungeonStrike", PopupManager.PopupType.FX_DungeonEvent_Strike), ("CharacterPromotion", PopupManager.PopupType.LevelUp),
			("IndustryComplete", PopupManager.PopupType.FX_Industry_Complete), ("ItemCrafting", PopupManager.PopupType.FX_Item_Crafting),
			("ScrollCrafting", PopupManager.PopupType.FX_Scroll_Crafting), ("MailGetAll", PopupManager.PopupType.MailGetAll),
			("CharacterGacha", PopupManager.PopupType.CharacterGet) })
		{
			Press(scene._root, scene, button);
			Assert.True(PopupManager.Instance.IsOpenPopup(popup), button + " opened no " + popup);
			Assert.Empty(EngineLoop.Errors);
			PopupManager.Instance.Close(popup);
		}
		Press(scene._root, scene, "NoticeMsg");
		// NoticeMsg shows an instant message rather than a popup.
		Assert.Equal(TableManager.String(500037), LastInstanceMsg());
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void ASceneChangeShowsALoadingTip()
	{
		TestGame.StartToWorld();
		// Changing to World while in World still shows Loading; its tip is read at once, before
		// the screen goes away.
		SceneDirector.ChangeScene("World");
		string tip = Loading._instance.transform.Find("Tip").GetComponent<UILabel>().text;
		Assert.NotEmpty(tip);
		// Tips are ids 500001 to 500059: Range takes 59 ids starting at 500001.
		Assert.Contains(tip, Enumerable.Range(500001, 59).Select(id => TableManager.String(id)));
		Assert.True(TestGame.RunUntil(() => Loading._instance == null), "the loading screen stayed");
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void EveryTableLoaderFillsRowsAndTheLanguageFileFollowsTheOption()
	{
		TestGame.Begin();
		Option.Language before = Option.GetLanguage();
		try
		{
			// InitData fills the loader list; each loader is a coroutine drained with MoveNext, so
			// all tables load in this one frame.
			TableManager.Instance.InitData();
			List<TableManager.TableLoadDelegate> loaders = new List<TableManager.TableLoadDelegate>(TableManager.Instance.GetTableLoadList());
			Assert.True(100 < loaders.Count);
			// No loader finds a row repeating another's key or name ("Same Data").
			TextWriter console = Console.Out;
			StringWriter log = new StringWriter();
			Console.SetOut(log);
			try
			{
				foreach (TableManager.TableLoadDelegate load in loaders)
				{
					System.Collections.IEnumerator e = load();
					while (e.MoveNext())
					{
					}
				}
			}
			finally
			{
				Console.SetOut(console);
			}
			Assert.DoesNotContain("Same Data", log.ToString());
			// TableLoadEnd marks the tables loaded after the loaders have run by hand.
			TableManager.Instance.TableLoadEnd();
			Assert.True(TableManager.Instance._isLoaded);

			Option.SetLanguage(Option.Language.Chinese);
			// LoadCommonLanguage must follow SetLanguage for the common strings to switch; id
			// 100012 reads differently in each language.
			TableManager.Instance.LoadCommonLanguage();
			Assert.Equal("确定", TableManager.CommonString(100012));

			Option.SetLanguage(Option.Language.English);
			TableManager.Instance.LoadCommonLanguage();
			Assert.Equal("OK", TableManager.CommonString(100012));

			// Every table a loader fills has rows: all but the spent loader list, the other worlds' scenarios (none
			// are written) and the old camp levels (their loader is not listed).
			string[] unfilled = { "_tableLoadList", "_dicDesignScenarioOtherWorld", "_dicDesignWorldCampLevel_old" };
			// Every instance field, public or not, that holds an ICollection must have rows unless
			// named in unfilled; fields that are not collections, or are null, are skipped.
			foreach (System.Reflection.FieldInfo field in typeof(TableManager).GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
			{
				if (field.GetValue(TableManager.Instance) is System.Collections.ICollection table && Array.IndexOf(unfilled, field.Name) < 0)
				{
					Assert.True(0 < table.Count, field.Name + " is empty");
				}
			}
		}
		finally
		{
			// The language is put back whatever failed, so later tests read the same strings.
			Option.SetLanguage(before);
		}
	}

	[Fact]
	public void EveryStringIdAndKeyThatTheCodeNamesHasItsText()
	{
		TestGame.Begin();
		SceneDirector.ChangeScene("Test");
		Assert.True(TestGame.RunUntil(() => TableManager.Instance._isLoaded), "the tables did not load");

		// String(n), AddMsg(n, ...), MsgBox.Instance.Show(type, n, ...), also as "cond ? n : m", and String("KEY").
		Regex idCall = new Regex(@"(?:TableManager\.String|(?<![\w.])String|AddMsg|MsgBox\.Instance\.Show\s*\([^,()]+,)\s*\(?\s*(?:/\*.*?\*/)?\s*(?:\(?[^()?;,]*\)?\s*\?\s*)?(\d+)\s*(?::\s*(\d+)\s*)?\)?\s*[,)]");
		Regex keyCall = new Regex(@"TableManager\.String\(""(\w+)""\)");
		List<string> missing = new List<string>();
		int count = 0;
		foreach (string file in Directory.GetFiles(Path.Combine(TestGame.RootFolder, "src"), "*.cs", SearchOption.AllDirectories))
		{
			foreach (string line in File.ReadLines(file))
			{
				// Only whole-line comments are skipped; ids after code or inside block comments
				// are still checked.
				if (line.TrimStart().StartsWith("//"))
					continue;
				foreach (Match m in idCall.Matches(line))
				{
					// Group 2 is tried only when group 1 matched, and count rises once per id
					// checked.
					for (int g = 1; g <= 2 && m.Groups[g].Success; g++, count++)
					{
						// An id with no text reads back as an empty string.
						if (TableManager.String(int.Parse(m.Groups[g].Value)).Length == 0)
							missing.Add(m.Groups[g].Value);
					}
				}
				foreach (Match m in keyCall.Matches(line))
				{
					// A key with no text reads back as the key itself.
					if (TableManager.String(m.Groups[1].Value) == m.Groups[1].Value)
						missing.Add(m.Groups[1].Value);
				}
			}
		}
		// A floor of more than 1000 ids fails the test if the regex stops matching.
		Assert.True(1000 < count, "the scan found too few calls");
		// Computed ids: the loading tips (500000 + 1 to 59) and the auction filter's main type names (10200 + type).
		IEnumerable<int> computed = Enumerable.Range(500001, 59).Concat(Enumerable.Range(10201, (int)PopupAuctionFilter.eMainType.max - 1));
		missing.AddRange(computed.Where(id => TableManager.String(id).Length == 0).Select(id => id.ToString()));
		Assert.Empty(missing);
	}
	#endregion

	#region Options and account
	[Fact]
	public void TheMenusOptionsKeepTheChosenSettingsAndSendThePushOnes()
	{
		TestGame.StartToWorld();
		GlobalMenu menu = ((WorldScene)SceneDirector.GetCurScene())._globalMenu;
		// The title registers for pushes on a phone, and the push service hands back the device's token.
		PushHandler.Instance.RegisterPush(null);
		TestGame.RunFrames(10);
		Assert.NotEmpty(PushHandler.Instance.GetDeviceToken());
		// The push setting is saved so the flip that EventNotice causes can be checked against it.
		bool push = Global.Instance._GameData._pushEnable;

		Press(menu.gameObject, menu, "Background/Menu");
		PopupMenu popupMenu = PopupManager.Instance.GetPopupScript<PopupMenu>(PopupManager.PopupType.Menu);
		Press(popupMenu.gameObject, popupMenu, "Option");
		PopupOption option = PopupManager.Instance.GetPopupScript<PopupOption>(PopupManager.PopupType.Option);
		Assert.NotNull(option);
		Assert.Equal(Global.Instance.GetUserCode(), option.transform.Find("UserCode").GetComponent<UILabel>().text);

		// LowQuality is read with default 0 and restored in finally, since Option keeps it past
		// this test.
		int before = Option.GetOption(Option.OptionType.LowQuality, 0);
		try
		{
			// The check mark follows the toggle at once, before OK applies the choice.
			Press(option.gameObject, option, "LowQuality");
			Assert.Equal(before == 0, option.transform.Find("LowQuality/Check").gameObject.activeSelf);
			Press(option.gameObject, option, "EventNotice");
			// OK saves the options, closes the popup and sends an optionChange request carrying
			// the flipped push value.
			Press(option.gameObject, option, "OK");

			Assert.Equal(before == 0 ? 1 : 0, Option.GetOption(Option.OptionType.LowQuality, 0));
			// Low quality sets 30 frames a second, normal quality 60.
			Assert.Equal(before == 0 ? 30 : 60, Application.targetFrameRate);
			Assert.False(PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.Option));
			WWWOptionChange sent = WebConnector.Instance.GetComponent<WWWOptionChange>();
			Assert.True(sent != null, "no optionChange request");
			Assert.Equal(push ? 0 : 1, sent._inputParam._pushEnable);
			// The request component leaves the connector once its reply is handled; only then is
			// the new push value in the game data.
			Assert.True(TestGame.RunUntil(() => WebConnector.Instance.GetComponent<WWWOptionChange>() == null));
			Assert.Equal(!push, Global.Instance._GameData._pushEnable);
		}
		finally
		{
			Option.SetOption(Option.OptionType.LowQuality, before);
		}
		TestGame.RunFrames(10);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void ALanguageChangeIsAskedAndRestartsAtTheTitle()
	{
		TestGame.StartToWorld();
		bool push = Global.Instance._GameData._pushEnable;
		// The popup is shown and initialised directly instead of through the menu.
		PopupOption option = PopupManager.Instance.Show<PopupOption>(PopupManager.PopupType.Option);
		option.InitPopup();
		try
		{
			// The combo box's second entry, Chinese.
			option.SelectLanguage(1);
			// EventNotice flips push, and OK sends that change even though the language change is
			// only asked.
			Press(option.gameObject, option, "EventNotice");
			Press(option.gameObject, option, "OK");
			Assert.Equal(!push, Global.Instance._GameData._pushEnable);
			// The language stays English until the question box is answered.
			Assert.Equal(TableManager.String(53546), LastMsgBox());
			Assert.Equal(Option.Language.English, Option.GetLanguage());

			Transform box = MsgBox.Instance.transform.GetChild(0).GetChild(0);
			// Yes sets Chinese, closes the options and restarts through Title back to World, after
			// which common strings read in Chinese.
			TestGame.Press(TestGame.Button(box.gameObject, "Yes"));
			Assert.Equal(Option.Language.Chinese, Option.GetLanguage());
			Assert.False(PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.Option));
			Assert.True(TestGame.RunUntil(() => SceneDirector.GetCurScene() is TitleScene, 60), "no restart at Title");
			Assert.True(TestGame.RunUntil(() => SceneDirector.GetCurScene() is WorldScene), "the restart did not reach World");
			Assert.Equal("确定", TableManager.CommonString(100012));
			Assert.Empty(EngineLoop.Errors);
		}
		finally
		{
			// English and the old push value are restored whatever failed.
			Option.SetLanguage(Option.Language.English);
			Global.Instance._GameData._pushEnable = push;
		}
	}

	[Fact]
	public void PlatformSignInIsNotGivenAndTheLoginPopupCloses()
	{
		TestGame.StartToWorld();
		PopupOption option = PopupManager.Instance.Show<PopupOption>(PopupManager.PopupType.Option);
		option.InitPopup();
		Assert.Equal(TableManager.String(55010), option.transform.Find("FacebookLogin/Label").GetComponent<UILabel>().text);

		// The Facebook button opens no login popup and shows message 54813 instead.
		Press(option.gameObject, option, "FacebookLogin");
		Assert.False(PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.PlatformLogin));
		Assert.Equal(TableManager.String(54813), LastMsgBox());
		Assert.False(FacebookManager.IsLogin);

		Press(option.gameObject, option, "GoogleLogin");
		Assert.False(PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.PlatformLogin));
		Assert.False(GameServicesManager.Instance.IsAuthenticated());

		// A platform login popup with a time closes itself.
		PopupPlatformLogin wait = PopupManager.Instance.Show<PopupPlatformLogin>(PopupManager.PopupType.PlatformLogin);
		// Given 0.5 seconds, the popup closes itself within 60 frames.
		wait.InitPopup(0.5f);
		Assert.True(TestGame.RunUntil(() => !PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.PlatformLogin), 60));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void APlayerWithoutANameNamesHimselfAfterTheStartAndTheNameIsChecked()
	{
		PopupNameInput popup;
		UIInput input;
		// The recorded start reply gets an empty user name, which opens the name input, and
		// changeName answers with result 4 while the block lasts.
		using (new TestGame.Replies(TestGame.Record("\"_userName\":\"\""), ("content/account/changeName", "{\"_result\":4}")))
		{
			TestGame.StartToWorld();
			popup = PopupManager.Instance.GetPopupScript<PopupNameInput>(PopupManager.PopupType.NameInput);
			Assert.True(popup != null, "no name input after the start");
			input = popup.transform.Find("Input").GetComponent<UIInput>();
			// The empty field shows a prompt; it is not taken for the name.
			input.defaultText = "Nickname";

			// "Hero7" passes the client's checks and the server refuses it.
			foreach ((string name, int message) in new[] { ("", 54864), ("admin1", 54863), ("A", 54864), ("Ab cd", 54865), ("Ab<cd", 54865), ("Hero7", 54863) })
			{
				input.value = name;
				Press(popup.gameObject, popup, "OK");
				// Thirty frames let Hero7's reply come back before the box is read.
				TestGame.RunFrames(30);
				Assert.Equal(TableManager.String(message), LastMsgBox());
			}
			Assert.Equal(string.Empty, Global.Instance._GameData._userName);
		}

		// Outside the block the default replies are back, so pressing OK again with Hero7 still in
		// the field is accepted.
		Press(popup.gameObject, popup, "OK");
		Assert.True(TestGame.RunUntil(() => Global.Instance._GameData._userName == "Hero7", 300), "the name did not change");
		Assert.True(TestGame.RunUntil(() => SceneDirector.GetCurScene() is WorldScene && !PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.NameInput)));
		Assert.Equal("Hero7", ((WorldScene)SceneDirector.GetCurScene())._globalTop.transform.Find("Background/Name").GetComponent<UILabel>().text);
		Assert.Empty(EngineLoop.Errors);
	}

	// The rename ticket is received from the mail, then one held is used from the item list.
	[Fact]
	public void ARenameTicketIsReceivedOrUsedWithTheNewName()
	{
		// Mail 602 holds item 3202 and receiving it pays 5000 gold; item 106 is a held 3202 whose
		// use leaves count 0.
		using (new TestGame.Replies(("content/storage/getStorage", "{\"_result\":1,\"_listData\":[{\"_idx\":602,\"_type\":0,\"_itemId\":3202}]}"),
			("content/storage/recvStorage", "{\"_result\":1,\"_gold\":5000,\"_recvIdxList\":[602]}"),
			("content/item/getItem", "{\"_result\":1,\"_listData\":[{\"_idx\":106,\"_designId\":3202,\"_count\":1}]}"),
			("content/item/useItem", "{\"_result\":1,\"_itemList\":[{\"_idx\":106,\"_designId\":3202,\"_count\":0}]}")))
		{
			TestGame.StartToWorld();
			// Mail row 602 renames to Hero7, then the item list's Use button renames to Hero8.
			foreach ((string menuButton, string row, string name) in new[] { ("Background/Menus/Mail", "List/602", "Hero7"), ("Item", "Use", "Hero8") })
			{
				GlobalMenu menu = ((WorldScene)SceneDirector.GetCurScene())._globalMenu;
				Press(menu.gameObject, menu, menuButton);
				// The Item button opens ItemInfo and the mail button opens Mail.
				PopupBase from = PopupManager.Instance.GetPopupScript<PopupBase>(menuButton == "Item" ? PopupManager.PopupType.ItemInfo : PopupManager.PopupType.Mail);
				BattleTests.Click(from, row);

				PopupNameInput popup = PopupManager.Instance.GetPopupScript<PopupNameInput>(PopupManager.PopupType.NameInput);
				Assert.True(popup != null, "no name input from " + menuButton);
				popup.transform.Find("Input").GetComponent<UIInput>().value = name;
				Press(popup.gameObject, popup, "OK");
				Assert.True(TestGame.RunUntil(() => Global.Instance._GameData._userName == name, 300), "the name did not change from " + menuButton);
				Assert.True(TestGame.RunUntil(() => SceneDirector.GetCurScene() is WorldScene && !PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.NameInput)));
			}
			// The received mail leaves storage, and item 106 is gone once its count reaches 0.
			Assert.Empty(Global.Instance.GetInventory().GetStorageList());
			Assert.Null(Global.Instance.GetInventory().GetItemData(106));
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void ANewPlayerAgreesToTheLicenceWithBothChecksBeforeTheLogin()
	{
		TestGame.Begin();
		// Nothing agreed yet, as on a new player's device.
		Option.SetOption(Option.OptionType.ServicesPolicy, string.Empty);
		SceneDirector.ChangeScene("Title");
		Assert.True(TestGame.RunUntil(() => PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.LicenceAgreement)), "no licence agreement at the start");
		PopupLicenceAgreement popup = PopupManager.Instance.GetPopupScript<PopupLicenceAgreement>(PopupManager.PopupType.LicenceAgreement);

		// One check alone does not agree: the option stays empty, the scene stays Login and no
		// user id is set.
		Press(popup.gameObject, popup, "LeftButton");
		Assert.True(popup.transform.Find("LeftButton/CheckBack/Check").gameObject.activeSelf);
		Assert.False(popup.transform.Find("RightButton/CheckBack/Check").gameObject.activeSelf);
		TestGame.RunFrames(30);
		Assert.Equal(string.Empty, Option.GetOption(Option.OptionType.ServicesPolicy, string.Empty));
		Assert.True(SceneDirector.GetCurScene() is LoginScene);
		Assert.Equal(0, Global.Instance._GameData._userId);

		Press(popup.gameObject, popup, "RightButton");
		// With both checks the option stores the SERVICES_VERSION config value, and the login goes
		// on.
		Assert.Equal(TableManager.GameConfig("SERVICES_VERSION"), Option.GetOption(Option.OptionType.ServicesPolicy, string.Empty));
		Assert.False(PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.LicenceAgreement));
		Assert.True(TestGame.RunUntil(() => SceneDirector.GetCurScene() is WorldScene), "login did not go on after the agreement");

		// Agreed: a new start logs in at once.
		TestGame.Begin();
		SceneDirector.ChangeScene("Title");
		bool asked = false;
		// asked |= keeps any sighting of the popup on the way to World, so a popup that opens and
		// closes in between is still caught.
		Assert.True(TestGame.RunUntil(() => (asked |= PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.LicenceAgreement)) || SceneDirector.GetCurScene() is WorldScene));
		Assert.False(asked, "the agreement was asked again");
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void PushesAreScheduledByTheOptionsAndTheHelpDeskOpensByUrl()
	{
		TestGame.StartToWorld();
		VoxelBusters.NativePlugins.NotificationService service = VoxelBusters.NativePlugins.NPBinding.NotificationService;

		// With the full-report option on (default 1), LocalPush schedules a notification with text
		// 56003.
		PushHandler.Instance.LocalPush();
		string fullReport = TableManager.String(56003);
		Assert.Contains(service.ScheduledNotifications.Values, n => n.AlertBody == fullReport);

		int before = Option.GetOption(Option.OptionType.PushFullReport, 1);
		try
		{
			// With it off, rescheduling leaves that notification out.
			Option.SetOption(Option.OptionType.PushFullReport, 0);
			PushHandler.Instance.LocalPush();
			Assert.DoesNotContain(service.ScheduledNotifications.Values, n => n.AlertBody == fullReport);
		}
		finally
		{
			Option.SetOption(Option.OptionType.PushFullReport, before);
		}

		// PushHandler started the help desk; a url picks its page.
		Helpshift.HelpshiftSdk sdk = Helpshift.HelpshiftSdk.getInstance();
		Assert.True(sdk.IsInstalled);
		// A sections url shows that section's id, 12 here; contact passes the player's name,
		// Guest.
		HelpShiftManager.Instance.ShowUrl("sections/12");
		Assert.Equal("12", sdk.LastShownId);
		HelpShiftManager.Instance.ShowUrl("contact");
		Assert.Equal("Guest", sdk.UserName);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void CrashReportsStartWithTheTitle()
	{
		TestGame.StartToWorld();
		Assert.Equal("YOUR_SMARTBEAT_APP_KEY_AND_GLOBAL", SmartBeat.SmartBeat.AppKey);
		Assert.True(SmartBeat.SmartBeat.LogEnabled);
		// The test passes when the crash call returns without throwing.
		CrashReportIntegration.Instance.GetComponent<UnityCrashReportIntegration>().CrashForMe();
	}
	#endregion

	#region Menus, top bars and test tools
	[Fact]
	public void TheMenuSwapsItsSubMenusAndTheTopBarShowsTheMoney()
	{
		TestGame.StartToWorld();
		WorldScene scene = (WorldScene)SceneDirector.GetCurScene();
		GlobalMenu menu = scene._globalMenu;
		Transform subMenus = menu.transform.Find("Background/SubMenus");

		// Control opens its submenu with Industry unlocked; Domain then swaps Control's submenu
		// for its own.
		Press(menu.gameObject, menu, "Background/Menus/Control");
		Assert.True(subMenus.Find("Control").gameObject.activeSelf);
		Assert.False(subMenus.Find("Control/Industry/Lock").gameObject.activeSelf);
		Press(menu.gameObject, menu, "Background/Menus/Domain");
		Assert.True(subMenus.Find("Domain").gameObject.activeSelf);
		Assert.False(subMenus.Find("Control").gameObject.activeSelf);

		// A tap elsewhere closes the open submenu.
		TestGame.RunFrames(10);
		// A collider added to the scene root gives the touch end a target outside the menu.
		UICamera.lastHit = new RaycastHit { collider = scene._root.AddComponent<BoxCollider>() };
		Input.SetTouches(new Touch { phase = TouchPhase.Ended });
		TestGame.RunFrames(1);
		Input.SetTouches();
		Assert.False(subMenus.Find("Domain").gameObject.activeSelf);

		GlobalTop top = scene._globalTop;
		Assert.Equal("Guest", top.transform.Find("Background/Name").GetComponent<UILabel>().text);
		// Money is shown with a thousands separator: 5000 reads 5,000.
		Assert.Equal("5,000", top.transform.Find("Background/Money/Count").GetComponent<UILabel>().text);

		Press(top.gameObject, top, "Background/Cash");
		// Cash sets the shop's opening tab before the scene changes to Shop.
		Assert.Equal(PopupShop.Tab.TabCash, Global.Instance._GameData._initShopTab);
		Assert.True(TestGame.RunUntil(() => SceneDirector.GetCurScene() is ShopScene), "the cash button did not open the shop");
		Assert.Empty(EngineLoop.Errors);
	}

	// The menu's DevelopTest button shows in the editor only; the press is the editor's.
	internal static PopupDevelopTest OpenTestMenu()
	{
		GlobalMenu menu = ((WorldScene)SceneDirector.GetCurScene())._globalMenu;
		// Press wires the button itself, so the editor-only button is reachable here.
		Press(menu.gameObject, menu, "DevelopTest");
		return TownTests.Popup<PopupDevelopTest>(PopupManager.PopupType.DevelopTest);
	}

	[Fact]
	public void TheTestMenuOpensTheInputItsButtonNamesWhichSendsOnlyValidValues()
	{
		TestGame.StartToWorld();
		PopupDevelopTest menu = OpenTestMenu();
		long honor = Global.Instance._GameData._honorPoint;

		// -5 is refused without a request; honor + 100 is sent, and the previous honor then holds
		// the old value.
		foreach (long typed in new[] { -5, honor + 100 })
		{
			BattleTests.Click(menu, "HonorChange");
			PopupDevelopTestInput popup = TownTests.Popup<PopupDevelopTestInput>(PopupManager.PopupType.DevelopTestInput);
			popup.transform.Find("Input").GetComponent<UIInput>().value = typed.ToString();
			Press(popup.gameObject, popup, "OK");
			TestGame.RunFrames(30);
		}
		Assert.True(TestGame.RunUntil(() => Global.Instance._GameData._honorPoint == honor + 100, 300), "the honor change was not sent");
		Assert.Equal(honor, Global.Instance._GameData._prevHonorPoint);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void TheTestMenuSendsATestBattleOfTwoOwnPartiesThatTheSimulatorPlaysAClampedNumberOfTimes()
	{
		TestGame.StartToWorld();
		BattleTests.Click(OpenTestMenu(), "BattleTest");
		// The test battle leaves its request as the global battle data instead of on the
		// connector.
		WWWBattleTest test = Global.Instance._battleWWWData as WWWBattleTest;
		Assert.NotNull(test);
		// The guest's four characters and three monsters, in turn to each side.
		Assert.Equal(2, test._inputParam._charIdxList.Count);
		Assert.Equal(2, test._inputParam._charIdxList2.Count);
		Assert.Equal(2, test._inputParam._monIdxList.Count);
		Assert.Single(test._inputParam._monIdxList2);
		Assert.Empty(test._inputParam._charIdxList.Intersect(test._inputParam._charIdxList2));

		PopupBattleResult result = null;
		// Up to 6000 frames for the battle to play out and show its result.
		Assert.True(TestGame.RunUntil(() => (result = PopupManager.Instance.GetPopupScript<PopupBattleResult>(PopupManager.PopupType.BattleResult)) != null, 6000), "no battle result");
		Assert.Equal(test._inputParam._player1Win, Global.Instance._battleData._win);
		BattleTests.Click(result, "Close");
		Assert.True(TestGame.RunUntil(() => SceneDirector.GetCurScene() is WorldScene), "the battle did not return to World");

		BattleTests.Click(OpenTestMenu(), "Simulator");
		Assert.True(TestGame.RunUntil(() => SceneDirector.GetCurScene() is SimulatorScene), "no Simulator scene");
		SimulatorScene scene = (SimulatorScene)SceneDirector.GetCurScene();
		UILabel label = scene._root.transform.Find("Result").GetComponent<UILabel>();

		// A count of 250 is clamped to 100 plays, and text that is not a number gives one play.
		foreach ((string typed, int plays) in new[] { ("250", 100), ("abc", 1) })
		{
			Press(scene._root, scene, "Simulator");
			PopupSimulatorInput popup = PopupManager.Instance.GetPopupScript<PopupSimulatorInput>(PopupManager.PopupType.SimulatorInput);
			popup.transform.Find("InputSet/PlayCount").GetComponent<UIInput>().value = typed;
			Press(popup.gameObject, popup, "OK");
			Assert.StartsWith(plays + " : win ", label.text);
			// Wins, losses and draws must add up to the plays run.
			Assert.Equal(plays, scene._winCount + scene._loseCount + scene._drawCount);
			TestGame.RunFrames(10);
		}
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void TheFpsCounterShowsTheFramesOfASecond()
	{
		TestGame.Begin();
		new GameObject("FPS").AddComponent<DrawFPS>();
		TestGame.RunFrames(70);
		// After 70 frames the label must read "FPS : 30" or "FPS : 31".
		Assert.Matches("^FPS : 3[01]$", GUI.lastLabel);
	}
	#endregion

	#region Consume checks and the game data load
	[Fact]
	public void ADungeonLevelUpIsRefusedWithoutItsCostAndSentWithIt()
	{
		TestGame.StartToWorld();
		// Item 105 is the gold the level up costs; its count is saved so it can be restored.
		Item gold = Global.Instance.GetInventory().GetItemData(105);
		long held = gold._count;

		// With only 50 gold the press shows message 53503 and sends nothing, so extend stays 0.
		gold._count = 50;
		PopupDungeonLevelUp popup = PopupManager.Instance.Show<PopupDungeonLevelUp>(PopupManager.PopupType.DungeonLevelUp);
		popup.InitPopup(401);
		Press(popup.gameObject, popup, "LevelUp");
		Assert.Equal(TableManager.String(53503), LastInstanceMsg());
		TestGame.RunFrames(30);
		Assert.Equal(0, Global.Instance.GetInventory().GetDungeon(401)._extend);

		// With the held gold back, the same press sends the level up and the popup closes.
		gold._count = held;
		Press(popup.gameObject, popup, "LevelUp");
		Assert.True(TestGame.RunUntil(() => Global.Instance.GetInventory().GetDungeon(401)._extend == 1, 300), "the level up was not sent");
		Assert.False(PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.DungeonLevelUp));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void ARefusedGameDataReplyStopsTheStartAtCheckNet()
	{
		// getCharacter answers with result 2, which stops the start in Login with the CheckNet
		// popup in its ChangeScene state and no characters loaded.
		using (new TestGame.Replies(("content/character/getCharacter", "{\"_result\":2}")))
		{
			Assert.True(TestGame.StartFromTitle(() => PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.CheckNet)), "no PopupCheckNet");
			TestGame.RunFrames(30);
			Assert.True(SceneDirector.GetCurScene() is LoginScene, "the start went on to " + SceneDirector.GetLastScene());

			PopupCheckNet checkNet = PopupManager.Instance.GetPopupScript<PopupCheckNet>(PopupManager.PopupType.CheckNet);
			Assert.Equal(PopupCheckNet.eState.ChangeScene, checkNet.getState());
			Assert.StartsWith(TableManager.String(53591), checkNet.transform.Find("ChangeScene/Desc").GetComponent<UILabel>().text);
			Assert.True(SceneDirector.GetCurScene() is LoginScene);
			Assert.Equal(0, Global.Instance.GetInventory().GetCharacterCount());
		}
	}

	[Fact]
	public void ARequestWithoutTheServerWaitsInCheckNetAndGoesOnWhenItAnswers()
	{
		TestGame.StartToWorld();
		long honor = Global.Instance._GameData._honorPoint;
		// With the server stopped, the request is retried; "3/3" in the text shows the last
		// attempt, and honor has not changed.
		GameServer.Server.Stop();
		try
		{
			PopupDevelopTestInput popup = PopupManager.Instance.Show<PopupDevelopTestInput>(PopupManager.PopupType.DevelopTestInput);
			popup.InitPopup(PopupDevelopTestInput.InputType.HonorChange);
			popup.transform.Find("Input").GetComponent<UIInput>().value = (honor + 100).ToString();
			Press(popup.gameObject, popup, "OK");
			Assert.True(TestGame.RunUntil(() => PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.CheckNet), 300), "no PopupCheckNet");

			PopupCheckNet checkNet = PopupManager.Instance.GetPopupScript<PopupCheckNet>(PopupManager.PopupType.CheckNet);
			Assert.Equal(PopupCheckNet.eState.CheckNet, checkNet.getState());
			Assert.StartsWith(TableManager.String(53590) + " 3/3", checkNet.transform.Find("CheckNet/Desc").GetComponent<UILabel>().text);
			Assert.Equal(honor, Global.Instance._GameData._honorPoint);
		}
		finally
		{
			// The server restarts on the same port with the stub data, whether or not the checks
			// above passed.
			GameServer.Server.Start(GameServer.Server.Port, Path.Combine(TestGame.RootFolder, "stubs", "GameServer", "data"));
		}

		// The popup's own check finds the server again and the request is sent once more.
		Assert.True(TestGame.RunUntil(() => Global.Instance._GameData._honorPoint == honor + 100, 600), "the request was not sent again");
		Assert.True(TestGame.RunUntil(() => !PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.CheckNet), 60));
		Assert.Empty(EngineLoop.Errors);
	}
	#endregion
}
