using System.Linq;
using UnityEngine;
using Xunit;

public class EconomyTests
{
	// The message box last shown, and a press on one of its buttons as NGUI sends it.
	private static GameObject LastBox()
	{
		Transform root = MsgBox.Instance.transform;
		Assert.True(0 < root.childCount, "no message box");
		Transform parent = root.GetChild(root.childCount - 1);
		return parent.GetChild(0).gameObject;
	}

	private static void PressBox(string button)
	{
		TestGame.Press(TestGame.Button(LastBox(), button));
	}

	private static string LastBoxText()
	{
		return LastBox().transform.Find("Message").GetComponent<UILabel>().text;
	}

	[Fact]
	public void PubHiresTheSelectedCharacter()
	{
		TestGame.StartToWorld();
		Inventory inventory = Global.Instance.GetInventory();
		int count = inventory.GetCharacterCount();

		PopupPub popup = PopupManager.Instance.Show<PopupPub>(PopupManager.PopupType.Pub, Define.PopupAnimation.Open);
		popup.InitPopup();
		TestGame.RunFrames(5);

		// The first slot (1002) is selected; hiring asks, then the reply adds the character.
		popup.Message(TestGame.Button(popup.gameObject, "CharacterGetBtn"));
		PressBox("Yes");
		Assert.True(TestGame.RunUntil(() => PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.CharacterGet)));

		Assert.Equal(count + 1, inventory.GetCharacterCount());
		Assert.Equal(1002, inventory.GetCharacterData(9101)._designId);
		Assert.Null(inventory.GetPub(1));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void ShopGachaDrawPlaysTheSceneAndShowsTheCharacter()
	{
		TestGame.StartToWorld();
		SceneDirector.ChangeScene("Shop");
		Assert.True(TestGame.RunUntil(() => SceneDirector.GetCurScene() is ShopScene && PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.Shop)));
		PopupShop shop = PopupManager.Instance.GetPopupScript<PopupShop>(PopupManager.PopupType.Shop);
		Assert.Empty(EngineLoop.Errors);
		Assert.Equal(PopupShop.Tab.TabCharacterGacha, shop._curTab);

		// Gacha 1's free draw (cooldown 1440 s) was last used long ago: the cost label reads free.
		GameObject gacha = shop.transform.Find("CharacterGachaList/ScrollView/Grid/1").gameObject;
		Assert.Equal(TableManager.String(60018), gacha.transform.Find("Cost/Label").GetComponent<UILabel>().text);
		UIButton draw = gacha.GetComponent<UIButton>();
		SceneDirector.BuildButtonMessage(gacha, gacha.GetComponent<CompCharacterGacha>(), "Message");
		TestGame.Press(draw);
		PopupShopGatchaConfirm confirm = PopupManager.Instance.GetPopupScript<PopupShopGatchaConfirm>(PopupManager.PopupType.ShopGatchaConfirm);
		confirm.Message(TestGame.Button(confirm.gameObject, "Yes"));

		Assert.True(TestGame.RunUntil(() => PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.CharacterGachaResult)));
		Assert.True(SceneDirector.GetCurScene() is GatchaScene);
		Assert.Equal(1003, Global.Instance.GetInventory().GetCharacterData(9201)._designId);
		Assert.Equal(1, Global.Instance._GameData._gachaId);
		Assert.Empty(EngineLoop.Errors);
	}

	// The shop scene as the top bar opens it, on the given tab.
	private static PopupShop OpenShop(PopupShop.Tab tab)
	{
		TestGame.StartToWorld();
		Global.Instance._GameData._initShopTab = tab;
		SceneDirector.ChangeScene("Shop");
		Assert.True(TestGame.RunUntil(() => SceneDirector.GetCurScene() is ShopScene && PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.Shop)));
		return PopupManager.Instance.GetPopupScript<PopupShop>(PopupManager.PopupType.Shop);
	}

	// A press on a shop cell, wired to SelectShop as PopupShop wires its cells, then "Yes" on the confirm.
	private static void BuyCell(PopupShop shop, string list)
	{
		Transform rows = shop.transform.Find(list + "/ScrollView");
		Assert.Equal(1, rows.childCount);
		GameObject cell = rows.GetChild(0).GetChild(0).gameObject;
		UIButton button = cell.GetComponent<UIButton>();
		SceneDirector.BuildButtonMessage(cell, shop, "SelectShop");
		TestGame.Press(button);
		PopupShopConfirm confirm = PopupManager.Instance.GetPopupScript<PopupShopConfirm>(PopupManager.PopupType.ShopConfirm);
		confirm.Message(TestGame.Button(confirm.gameObject, "Yes"));
	}

	[Fact]
	public void ShopBuysAnItemForGems()
	{
		PopupShop shop = OpenShop(PopupShop.Tab.TabETC);
		Global.Instance._GameData._cash = 150;

		// Potion pack (10002): 100 gems for 5 potions.
		BuyCell(shop, "EtcList");
		Assert.True(TestGame.RunUntil(() => Global.Instance._GameData._cash == 50));
		Assert.Equal(10, Global.Instance.GetInventory().GetItemCount(3201));
		Assert.Equal("50", shop.transform.Find("Cash/Count").GetComponent<UILabel>().text);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void ShopSendsOnlyAPaidStorePurchaseWithItsReceiptAndRefusesAnUnaffordableOne()
	{
		PopupShop shop = OpenShop(PopupShop.Tab.TabCash);
		long gold = Global.Instance.GetInventory().GetItemCount(3301);

		// Gold pouch (10001) is a store product: the store answers unpaid, so nothing is asked of the server.
		BuyCell(shop, "CashList");
		TestGame.RunFrames(30);
		Assert.Equal(gold, Global.Instance.GetInventory().GetItemCount(3301));
		Assert.False(MsgBox.Instance.IsMsgBoxOpen());

		// Paid through the billing stand-in's test switch, it goes to the server with the store's receipt.
		AndroidBilling.GetInstance().SetNextPurchasePaid();
		BuyCell(shop, "CashList");
		WWWBuyItem paid = WebConnector.Instance.GetComponent<WWWBuyItem>();
		Assert.True(paid != null, "no buyItem request");
		Assert.Equal(10001, paid._inputParam._shopId);
		Assert.Equal(BuyItemParamInput.ePlatform.aos, paid._inputParam._ePlatForm);
		Assert.Equal("gold_pouch", paid._inputParam._iap._productId);
		Assert.Contains("\"productId\":\"gold_pouch\"", paid._inputParam._iap._strReceipt);
		Assert.True(TestGame.RunUntil(() => WebConnector.Instance.GetComponent<WWWBuyItem>() == null));

		// Potion pack with 99 gems of 100: refused before the server.
		Global.Instance._GameData._cash = 99;
		long potions = Global.Instance.GetInventory().GetItemCount(3201);
		shop.Message(TestGame.Button(shop.gameObject, "TabETC/Off"));
		BuyCell(shop, "EtcList");
		Assert.Equal(TableManager.String(53503), LastBoxText());
		TestGame.RunFrames(30);
		Assert.Equal(99, Global.Instance._GameData._cash);
		Assert.Equal(potions, Global.Instance.GetInventory().GetItemCount(3201));
		Assert.Empty(EngineLoop.Errors);
	}

	// The text of the instant message last shown.
	private static string LastInstantText()
	{
		return InstanceMsg.Instance.getLastPanel().GetComponentInChildren<UILabel>(true).text;
	}

	[Fact]
	public void PubRefreshesWhenDueAndRefusesAHireOrARefreshItCannotPay()
	{
		TestGame.StartToWorld();
		Inventory inventory = Global.Instance.GetInventory();
		inventory.setPubListData(new System.Collections.Generic.List<GetPubPramOutPutData>(), Inventory.ServerNow().AddMinutes(-1));

		// A due refresh is asked for free when the pub opens; the empty pub refuses a hire meanwhile.
		PopupPub popup = PopupManager.Instance.Show<PopupPub>(PopupManager.PopupType.Pub, Define.PopupAnimation.Open);
		popup.InitPopup();
		popup.Message(TestGame.Button(popup.gameObject, "CharacterGetBtn"));
		Assert.Equal(TableManager.String(53528), LastInstantText());
		Assert.True(TestGame.RunUntil(() => inventory.GetPub(1) != null));
		Assert.Equal(1004, inventory.GetPub(1)._id);
		Assert.Equal(TableManager.String(TableManager.Instance.GetDesignCharacter(1004)._name), popup.transform.Find("Infomation/On/Name/Label").GetComponent<UILabel>().text);

		// A paid refresh with too few gems offers the cash shop.
		Global.Instance._GameData._cash = 0;
		popup.OnUseCash();
		Assert.Equal(TableManager.String(60010), LastBoxText());
		PressBox("Yes");
		Assert.True(TestGame.RunUntil(() => PopupManager.Instance.GetPopupScript<PopupShop>(PopupManager.PopupType.Shop) != null));
		Assert.Equal(PopupShop.Tab.TabCash, PopupManager.Instance.GetPopupScript<PopupShop>(PopupManager.PopupType.Shop)._curTab);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void GachaDrawIsRefusedWhileItsFreeDrawCoolsDownAndGoldIsShort()
	{
		PopupShop shop = OpenShop(PopupShop.Tab.TabCharacterGacha);
		double now = (Inventory.ServerNow() - new System.DateTime(1970, 1, 1)).TotalMilliseconds;
		Global.Instance.GetInventory().AddCharacterGachaFreeTime(new System.Collections.Generic.List<GetGachaCharacterFreeTimeParamOutputData> { new GetGachaCharacterFreeTimeParamOutputData { _gachaId = 1, _buyTime = now } });
		shop.RefreshCharacterGachaFreeTime();
		Global.Instance._GameData._gold = 99;
		TestGame.RunFrames(2);

		GameObject gacha = shop.transform.Find("CharacterGachaList/ScrollView/Grid/1").gameObject;
		Assert.Equal("100", gacha.transform.Find("Cost/Label").GetComponent<UILabel>().text);
		Assert.True(gacha.transform.Find("FreeTime").gameObject.activeSelf);
		UIButton draw = gacha.GetComponent<UIButton>();
		SceneDirector.BuildButtonMessage(gacha, gacha.GetComponent<CompCharacterGacha>(), "Message");
		TestGame.Press(draw);
		Assert.Equal(TableManager.String(53503), LastBoxText());
		Assert.False(PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.ShopGatchaConfirm));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void GeneralStoreOpensFromTheMenuAndClosesOnLeave()
	{
		TestGame.StartToWorld();
		GlobalMenu menu = ((WorldScene)SceneDirector.GetCurScene())._globalMenu;
		GameObject seller = menu.transform.Find("Background/Seller").gameObject;
		UIButton button = seller.GetComponent<UIButton>();
		SceneDirector.BuildButtonMessage(seller, menu, "Message");
		TestGame.Press(button);

		PopupGeneralStore store = PopupManager.Instance.GetPopupScript<PopupGeneralStore>(PopupManager.PopupType.GeneralStore);
		Assert.Equal("00:00", store.transform.Find("EndTime").GetComponent<UILabel>().text);
		store.Message(TestGame.Button(store.gameObject, "Leave"));
		Assert.True(TestGame.RunUntil(() => !PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.GeneralStore)));
		Assert.Empty(EngineLoop.Errors);
	}

	// The world menu's button, wired as the menu wires its buttons.
	private static void PressMenu(string path)
	{
		GlobalMenu menu = ((WorldScene)SceneDirector.GetCurScene())._globalMenu;
		GameObject obj = menu.transform.Find(path).gameObject;
		UIButton button = obj.GetComponent<UIButton>();
		SceneDirector.BuildButtonMessage(obj, menu, "Message");
		TestGame.Press(button);
	}

	// The auction opened from the menu, switched to its buy tab, with the server's listings in.
	private static PopupAuction OpenAuctionBuyTab()
	{
		TestGame.StartToWorld();
		PressMenu("Auction");
		PopupAuction auction = PopupManager.Instance.GetPopupScript<PopupAuction>(PopupManager.PopupType.Auction);
		Transform rows = auction.transform.Find("PositionList");
		Assert.True(TestGame.RunUntil(() => rows.childCount == 3));
		auction.Message(TestGame.Button(auction.gameObject, "TabBuy/Off"));
		Assert.True(TestGame.RunUntil(() => rows.childCount == 3 && auction.transform.Find("Info").gameObject.activeSelf));
		return auction;
	}

	[Fact]
	public void AuctionBuysTheSelectedListing()
	{
		PopupAuction auction = OpenAuctionBuyTab();
		Global.Instance._GameData._gold = 5000;
		long swords = Global.Instance.GetInventory().GetItemCount(3001);

		// The first listing (701, an iron sword for 300) is selected; Buy asks, Ok buys.
		auction.Message(TestGame.Button(auction.gameObject, "Info/Buy"));
		PopupBuySell confirm = PopupManager.Instance.GetPopupScript<PopupBuySell>(PopupManager.PopupType.BuySell);
		confirm.Message(TestGame.Button(confirm.gameObject, "Ok"));
		Assert.True(TestGame.RunUntil(() => Global.Instance._GameData._gold == 4700));
		Assert.Equal(swords + 1, Global.Instance.GetInventory().GetItemCount(3001));
		Assert.Equal(TableManager.String(54502), LastBoxText());
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void AuctionRefusesOwnOrUnaffordableListingsAndPagesPastTheLast()
	{
		PopupAuction auction = OpenAuctionBuyTab();
		Transform rows = auction.transform.Find("PositionList");
		UIButton buy = TestGame.Button(auction.gameObject, "Info/Buy");

		Global.Instance._GameData._gold = 299;
		auction.Message(buy);
		Assert.Equal(TableManager.String(54503), LastInstantText());

		// Listing 703 is the player's own.
		auction.Message(rows.GetChild(2).Find("Info").GetComponent<UIButton>());
		auction.Message(buy);
		Assert.Equal(TableManager.String(54514), LastInstantText());
		Assert.False(PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.BuySell));

		auction.Message(TestGame.Button(auction.gameObject, "Page/Next/Button"));
		Assert.Equal(TableManager.String(53587), LastInstantText());
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void ExpeditionMatchesARivalAndLoadsTheirWorld()
	{
		TestGame.StartToWorld();
		Global.Instance._GameData._gold = 5000;
		Global.Instance._GameData._actionPoint = 10;
		PressMenu("Background/Expedition");
		PopupExpedition popup = PopupManager.Instance.GetPopupScript<PopupExpedition>(PopupManager.PopupType.Expedition);
		popup.Message(TestGame.Button(popup.gameObject, "Search"));

		// Matching pays, then the rival's world comes in eight steps and the world reopens on it.
		ExpeditionInfo info = Global.Instance._GameData._expeditionInfo;
		Assert.True(TestGame.RunUntil(() => info._isExpedition && SceneDirector.GetCurScene() is WorldScene && !PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.Expedition)));
		Assert.Equal(4990, Global.Instance._GameData._gold);
		Assert.Equal(2, info._userId);
		Assert.Equal("Rival", info._userName);
		Assert.Equal(ExpeditionInfo.eType.expedition, info._type);
		Assert.Single(info.getDungeonList());
		Assert.Equal(4001, info.getDungeonList()[0]._dungeonId);
		TestGame.RunFrames(10);
		Assert.Empty(EngineLoop.Errors);
		// The game data outlives the test; the next start must not land in the rival's world.
		info.Clear();
	}

	[Fact]
	public void QuickExpeditionOpensItsReportOnTheEffectsEvent()
	{
		TestGame.StartToWorld();
		Global.Instance._GameData._actionPoint = 10;
		// The first switch plays the quick expedition tutorial, the second the switch effect, at whose end the menu is in
		// quick mode.
		PressMenu("Background/ExpeditionChange");
		TestGame.RunFrames(5);
		PressMenu("Background/ExpeditionChange");
		Assert.True(TestGame.RunUntil(() => Global.Instance._GameData._isQuickExpedition, 60), "no quick mode");

		PressMenu("Background/QuickExpedition");
		PopupExpeditionQuickWarning warning = PopupManager.Instance.GetPopupScript<PopupExpeditionQuickWarning>(PopupManager.PopupType.ExpeditionQuickWarning);
		warning.Message(TestGame.Button(warning.gameObject, "Yes"));
		Assert.True(PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.InteractionWait));

		// The reply plays the expedition effect; its "effect" event closes the wait and the warning and opens the report.
		Assert.True(TestGame.RunUntil(() => PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.ExpeditionReport), 300), "no report");
		Assert.True(TestGame.RunUntil(() => !PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.InteractionWait) && !PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.ExpeditionQuickWarning), 60));
		PopupExpeditionReport report = PopupManager.Instance.GetPopupScript<PopupExpeditionReport>(PopupManager.PopupType.ExpeditionReport);
		Assert.Equal(TableManager.String(TableManager.Instance.GetDungeon(4001)._name), report.transform.Find("Info/VisitDungeon/CardPosition").GetChild(0).Find("Name").GetComponent<UILabel>().text);
		Assert.Equal(9, Global.Instance._GameData._actionPoint);
		Assert.Equal(6, Global.Instance.GetInventory().GetItemCount(3201));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void ExpeditionIsRefusedWithoutTicketsOrGold()
	{
		TestGame.StartToWorld();
		PopupExpedition popup = PopupManager.Instance.Show<PopupExpedition>(PopupManager.PopupType.Expedition, Define.PopupAnimation.Open);
		popup.InitPopup();
		UIButton search = TestGame.Button(popup.gameObject, "Search");

		Global.Instance._GameData._gold = 5000;
		Global.Instance._GameData._actionPoint = 0;
		popup.Message(search);
		Assert.Equal(TableManager.String(62201), LastBoxText());

		Global.Instance._GameData._actionPoint = 10;
		Global.Instance._GameData._gold = 5;
		popup.InitPopup();
		Assert.Equal(Color.red, popup.transform.Find("Search/Cost").GetComponent<UILabel>().color);
		popup.Message(search);
		Assert.Equal(TableManager.String(62202), LastBoxText());

		TestGame.RunFrames(30);
		Assert.False(Global.Instance._GameData._expeditionInfo._isExpedition);
		Assert.Equal(5, Global.Instance._GameData._gold);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void ShopPromotionBannerTakesPressesOnlyWithALink()
	{
		PopupShop shop = OpenShop(PopupShop.Tab.TabPackage);
		// The banner as the package list's prefab holds it: a texture, a button and the promotion.
		GameObject banner = NGUITools.AddChild(shop.transform.Find("PackageList").gameObject);
		banner.AddComponent<UITexture>();
		UIButton button = banner.AddComponent<UIButton>();
		banner.AddComponent<CompShopPromotion>();
		TestGame.RunFrames(10);
		Assert.False(button.isEnabled);

		Global.Instance.SetEnvironmentConfig("PROMOTION_LINK", "event1");
		banner = NGUITools.AddChild(shop.transform.Find("PackageList").gameObject);
		banner.AddComponent<UITexture>();
		button = banner.AddComponent<UIButton>();
		banner.AddComponent<CompShopPromotion>();
		TestGame.RunFrames(10);
		Global.Instance.SetEnvironmentConfig("PROMOTION_LINK", string.Empty);
		Assert.True(button.isEnabled);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void AuctionClosesUnderMaintenanceAndAFailedBuyChangesNothing()
	{
		PopupAuction auction = OpenAuctionBuyTab();
		Global.Instance._GameData._gold = 5000;

		// A buy the server refuses: the money stays, the list is asked again.
		Transform rows = auction.transform.Find("PositionList");
		Transform first = rows.GetChild(0);
		WWWBuyAuction buy = WebConnector.Instance.Add<WWWBuyAuction>();
		Assert.Equal(WWWData.STATE.STATE_SUCCESS, buy.Ack("{\"_result\":" + (int)WWWData.STATE.STATE_FAIL + ",\"_gold\":1}")._result);
		Assert.Equal(5000, Global.Instance._GameData._gold);
		Assert.True(TestGame.RunUntil(() => rows.childCount == 3 && rows.GetChild(0) != first));

		// Under maintenance the auction says so and closes.
		WWWGetAuction list = WebConnector.Instance.Add<WWWGetAuction>();
		list.Ack("{\"_result\":" + (int)WWWData.STATE.STATE_AUCTION_MAINTERNANCE + "}");
		Assert.Equal(TableManager.String(53588), LastBoxText());
		Assert.True(TestGame.RunUntil(() => !PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.Auction)));
		Assert.Empty(EngineLoop.Errors);
	}
}
