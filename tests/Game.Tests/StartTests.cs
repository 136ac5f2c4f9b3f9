/*
 * Drives the game's start from Title to the World scene through TestGame and checks what it shows.
 * The first test uses the shipped server data. The second swaps in a connect reply and a tutorial
 * reply for the length of its using block, so every check inside that block sees those values.
 * MsgBoxText reads the text of the newest message box.
 */
using System;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void StartReachesWorldWithTheGuestsData()
	{
		TestGame.StartToWorld();

		Inventory inventory = Global.Instance.GetInventory();
		Assert.True(0 < inventory.GetCharacterCount());
		Assert.True(TableManager.Instance._isLoaded);
	}

	[Fact]
	public void TheConnectReplyGivesThePlayersOwnRecord()
	{
		// Tickets spent just now: none has come back yet.
		double now = (Util.ServerNow() - new DateTime(1970, 1, 1)).TotalMilliseconds;
		using (new TestGame.Replies(TestGame.Record("\"_gold\":12345,\"_cash\":1200,\"_eventCash\":300,\"_honorPoint\":1000,\"_exploreActionPoint\":0,\"_exploreActionPointUpdateTimeDouble\":" + now),
			("content/account/getTutorial", "{\"_result\":1,\"_listData\":[1,34," + (int)DesignTutorial.Group.SearchReport + "]}")))
		{
			TestGame.StartToWorld();
			WorldScene world = (WorldScene)SceneDirector.GetCurScene();
			Transform top = world._globalTop.transform.Find("Background");
			Assert.Equal("12,345", top.Find("Money/Count").GetComponent<UILabel>().text);
			// The expected 1,500 is the reply's cash and event cash together: 1200 + 300.
			Assert.Equal("1,500", top.Find("Cash/Count").GetComponent<UILabel>().text);
			// 1000 honor points are honor level 5, what the other world asks.
			Assert.Equal(TableManager.String(212005), top.Find("Honor/HonorLabel").GetComponent<UILabel>().text);

			WorldManager manager = world.GetWorldManager();
			UIButton go = TestGame.Button(manager.gameObject, "GoOtherWorld");
			// Wires the manager's buttons to their message handler before the press, as
			// StartFromTitle does for the licence popup.
			SceneDirector.BuildButtonMessage(manager.gameObject, manager, "Message");
			TestGame.Press(go);
			PopupWorldMap map = PopupManager.Instance.GetPopupScript<PopupWorldMap>(PopupManager.PopupType.WorldMap);
			Assert.True(TestGame.Button(map.gameObject, "OtherWorld1/GoOtherWorld").isEnabled);
			PopupManager.Instance.Close(map.gameObject, Define.PopupAnimation.Close);

			// No ticket left: the search report is refused and offers the shop.
			Assert.Equal(0, Global.Instance._GameData._exploreActionPoint);
			WorldMapTests.PressChild(world._globalMenu, "SearchReport");
			Assert.False(PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.SearchReport));
			// The expected text comes from the same string-table entry, filled with the ticket
			// timer's remaining minutes and 60.
			Assert.Equal(string.Format(TableManager.String(51508), Global.Instance._GameData._exploreActionPointRemainTime.Minutes, 60), MsgBoxText());
			Assert.Empty(EngineLoop.Errors);
		}
	}

	private static string MsgBoxText()
	{
		Transform root = MsgBox.Instance.transform;
		// The last child is the newest box, and its label sits under that box's first child.
		return root.GetChild(root.childCount - 1).GetChild(0).Find("Message").GetComponent<UILabel>().text;
	}
}
