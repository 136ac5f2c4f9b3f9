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
		Global.Instance._GameData._gold = 5000;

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
}
