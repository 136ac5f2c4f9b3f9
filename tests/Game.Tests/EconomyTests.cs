/*
 * Drives the game's economy screens end to end through TestGame. Each fact starts the game into
 * the world and opens a pub, shop, auction, storage list or expedition the way its menu or button
 * would. It presses buttons by sending NGUI messages, then steps frames with RunUntil or RunFrames
 * until the server reply has been applied. Server answers are changed for a fact's span inside
 * TestGame.Replies scopes, built from Record with a JSON field or from Reply with an endpoint path
 * and a change to its answer. Shared helpers find the newest message box or instant message, open
 * screens on a tab and wire cells as their owners do. Each fact asserts EngineLoop.Errors is
 * empty, so a logged engine error fails it even when the screen looks right.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EconomyTests
{
	// The message box last shown, and a press on one of its buttons as NGUI sends it.
	private static GameObject LastBox()
	{
		// MsgBox keeps each shown box under its own transform. The last child is the newest, and
		// the box itself is that child's first child.
		Transform root = MsgBox.Instance.transform;
		// Fails with a readable message, not an index error, when no box has been shown yet.
		Assert.True(0 < root.childCount, "no message box");
		Transform parent = root.GetChild(root.childCount - 1);
		return parent.GetChild(0).gameObject;
	}

	private static void PressBox(string button)
	{
		// TestGame.Button looks up the named button inside the newest box, so this presses Yes or
		// No on whatever box came last.
		TestGame.Press(TestGame.Button(LastBox(), button));
	}

	private static string LastBoxText()
	{
		// Callers compare this text with TableManager strings, so the checks hold whatever the
		// language table says.
		return LastBox().transform.Find("Message").GetComponent<UILabel>().text;
	}

	[Fact]
	public void PubHiresTheSelectedCharacter()
	{
		TestGame.StartToWorld();
		Inventory inventory = Global.Instance.GetInventory();
		// The count is taken before hiring, so the later +1 holds whatever the starting data
		// holds.
		int count = inventory.GetCharacterCount();

		// The popup is shown and then initialised explicitly, and five frames let it lay out its
		// slots before any press.
		PopupPub popup = PopupManager.Instance.Show<PopupPub>(PopupManager.PopupType.Pub, Define.PopupAnimation.Open);
		popup.InitPopup();
		TestGame.RunFrames(5);

		// The first slot (1002) is selected; hiring asks, then the reply adds the character.
		popup.Message(TestGame.Button(popup.gameObject, "CharacterGetBtn"));
		// Yes sends the hire. CharacterGet opens only once the reply is in, so waiting on it puts
		// the checks below after the reply.
		PressBox("Yes");
		Assert.True(TestGame.RunUntil(() => PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.CharacterGet)));

		Assert.Equal(count + 1, inventory.GetCharacterCount());
		// 9101 is the id the reply gives the new character; its design id must match the selected
		// slot's 1002.
		Assert.Equal(1002, inventory.GetCharacterData(9101)._designId);
		// After the hire, pub slot 1 is empty.
		Assert.Null(inventory.GetPub(1));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void ShopGachaDrawPlaysTheSceneAndShowsTheCharacter()
	{
		TestGame.StartToWorld();
		SceneDirector.ChangeScene("Shop");
		// Both conditions are needed: the scene switches first, and the shop popup opens after it
		// has loaded.
		Assert.True(TestGame.RunUntil(() => SceneDirector.GetCurScene() is ShopScene && PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.Shop)));
		PopupShop shop = PopupManager.Instance.GetPopupScript<PopupShop>(PopupManager.PopupType.Shop);
		Assert.Empty(EngineLoop.Errors);
		// No start tab was set here, so the shop opens on the character gacha tab.
		Assert.Equal(PopupShop.Tab.TabCharacterGacha, shop._curTab);

		// Gacha 1's free draw (cooldown 1440 s) was last used long ago: the cost label reads free.
		GameObject gacha = shop.transform.Find("CharacterGachaList/ScrollView/Grid/1").gameObject;
		// The cost label shows the table string 60018 in place of a price.
		Assert.Equal(TableManager.String(60018), gacha.transform.Find("Cost/Label").GetComponent<UILabel>().text);
		UIButton draw = gacha.GetComponent<UIButton>();
		// Wires the cell's button to CompCharacterGacha.Message, as the grid wires it, so the
		// press reaches the gacha component.
		SceneDirector.BuildButtonMessage(gacha, gacha.GetComponent<CompCharacterGacha>(), "Message");
		TestGame.Press(draw);
		// The press opens the confirm at once, so its script can be fetched without stepping
		// frames.
		PopupShopGatchaConfirm confirm = PopupManager.Instance.GetPopupScript<PopupShopGatchaConfirm>(PopupManager.PopupType.ShopGatchaConfirm);
		confirm.Message(TestGame.Button(confirm.gameObject, "Yes"));

		// The draw goes through GatchaScene before the result popup opens, so waiting on the popup
		// covers the whole scene.
		Assert.True(TestGame.RunUntil(() => PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.CharacterGachaResult)));
		Assert.True(SceneDirector.GetCurScene() is GatchaScene);
		// 9201 is the drawn character's id in the reply, and 1003 is its design.
		Assert.Equal(1003, Global.Instance.GetInventory().GetCharacterData(9201)._designId);
		// _gachaId keeps the gacha last drawn, 1 here.
		Assert.Equal(1, Global.Instance._GameData._gachaId);
		Assert.Empty(EngineLoop.Errors);
	}

	// The shop scene as the top bar opens it, on the given tab.
	private static PopupShop OpenShop(PopupShop.Tab tab)
	{
		TestGame.StartToWorld();
		// Set before the scene change, so the shop opens on this tab and not on the character
		// gacha tab.
		Global.Instance._GameData._initShopTab = tab;
		SceneDirector.ChangeScene("Shop");
		// Waits for the scene and the popup, as in the direct gacha test.
		Assert.True(TestGame.RunUntil(() => SceneDirector.GetCurScene() is ShopScene && PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.Shop)));
		return PopupManager.Instance.GetPopupScript<PopupShop>(PopupManager.PopupType.Shop);
	}

	// A press on a shop cell, wired to SelectShop as PopupShop wires its cells, then "Yes" on the confirm.
	private static void BuyCell(PopupShop shop, string list)
	{
		Transform rows = shop.transform.Find(list + "/ScrollView");
		// Each list used here holds one row, and the cell is that row's first child.
		Assert.Equal(1, rows.childCount);
		GameObject cell = rows.GetChild(0).GetChild(0).gameObject;
		UIButton button = cell.GetComponent<UIButton>();
		// Cells route their press to the shop's SelectShop, which picks the shop entry and opens
		// the purchase confirm.
		SceneDirector.BuildButtonMessage(cell, shop, "SelectShop");
		TestGame.Press(button);
		// The confirm is open right after the press, so its Yes can be sent with no frames in
		// between.
		PopupShopConfirm confirm = PopupManager.Instance.GetPopupScript<PopupShopConfirm>(PopupManager.PopupType.ShopConfirm);
		confirm.Message(TestGame.Button(confirm.gameObject, "Yes"));
	}

	[Fact]
	public void ShopBuysAnItemForGems()
	{
		PopupShop shop = OpenShop(PopupShop.Tab.TabETC);

		// Potion pack (10002): 100 of the guest's 150 gems for 5 potions.
		BuyCell(shop, "EtcList");
		// 150 gems less 100 leaves 50. Cash changes only when the reply lands, so the test waits
		// on it.
		Assert.True(TestGame.RunUntil(() => Global.Instance._GameData._cash == 50));
		// 5 potions held plus the 5 in the pack gives 10.
		Assert.Equal(10, Global.Instance.GetInventory().GetItemCount(3201));
		// The shop's own gem label is redrawn from the new cash.
		Assert.Equal("50", shop.transform.Find("Cash/Count").GetComponent<UILabel>().text);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void ShopSendsOnlyAPaidStorePurchaseWithItsReceiptAndRefusesAnUnaffordableOne()
	{
		// Cash starts at 99 here, one short of the potion pack's 100.
		using (new TestGame.Replies(TestGame.Record("\"_cash\":99")))
		{
			PopupShop shop = OpenShop(PopupShop.Tab.TabCash);
			// Gold (3301) before any purchase, to show the unpaid purchase added none.
			long gold = Global.Instance.GetInventory().GetItemCount(3301);

			// Gold pouch (10001) is a store product: the store answers unpaid, so nothing is asked of the server.
			BuyCell(shop, "CashList");
			// Thirty frames give any request time to go out and come back; unchanged gold and no
			// box show none did.
			TestGame.RunFrames(30);
			Assert.Equal(gold, Global.Instance.GetInventory().GetItemCount(3301));
			Assert.False(MsgBox.Instance.IsMsgBoxOpen());

			// Potion pack with 99 gems of 100: refused before the server.
			shop.Message(TestGame.Button(shop.gameObject, "TabETC/Off"));
			BuyCell(shop, "EtcList");
			// 99 is less than 100, so the refusal box appears at once, before any request.
			Assert.Equal(TableManager.String(53503), LastBoxText());
			TestGame.RunFrames(30);
			// After thirty frames, cash and potions still hold their starting 99 and 5.
			Assert.Equal(99, Global.Instance._GameData._cash);
			Assert.Equal(5, Global.Instance.GetInventory().GetItemCount(3201));

			// Paid through the billing stand-in's test switch, it goes to the server with the store's receipt.
			shop.Message(TestGame.Button(shop.gameObject, "TabCash/Off"));
			// The next store purchase reports paid, so the purchase goes on to the server.
			AndroidBilling.GetInstance().SetNextPurchasePaid();
			BuyCell(shop, "CashList");
			// The pending request sits as a component on WebConnector, so its input can be read
			// before the reply.
			WWWBuyItem paid = WebConnector.Instance.GetComponent<WWWBuyItem>();
			Assert.True(paid != null, "no buyItem request");
			Assert.Equal(10001, paid._inputParam._shopId);
			// The platform field comes from the Android billing path used here.
			Assert.Equal(BuyItemParamInput.ePlatform.aos, paid._inputParam._ePlatForm);
			Assert.Equal("gold_pouch", paid._inputParam._iap._productId);
			Assert.Contains("\"productId\":\"gold_pouch\"", paid._inputParam._iap._strReceipt);
			// The component is removed once its reply has been handled, so this waits for the
			// whole exchange.
			Assert.True(TestGame.RunUntil(() => WebConnector.Instance.GetComponent<WWWBuyItem>() == null));
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void ShopShowsTheMonthlyPassesDaysLeftToday()
	{
		PopupShop shop = OpenShop(PopupShop.Tab.TabPackage);

		// The guest's 30-day pass (10003) has been drawn on once today; a press asks before buying it.
		Transform cell = shop.transform.Find("PackageList/ScrollView").GetChild(0).GetChild(0);
		// 29 days left is the pass's 30 less the one drawn today, formatted into string 60096.
		Assert.Equal(string.Format(TableManager.String(60096), 29), cell.Find("Limit/Label").GetComponent<UILabel>().text);
		Assert.True(cell.Find("Limit").gameObject.activeSelf);
		UIButton button = cell.GetComponent<UIButton>();
		SceneDirector.BuildButtonMessage(cell.gameObject, shop, "SelectShop");
		TestGame.Press(button);
		// A pass opens its own monthly confirm rather than ShopConfirm.
		Assert.True(PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.ShopMonthlyConfirm));
		Assert.Empty(EngineLoop.Errors);
	}

	// The text of the instant message last shown.
	private static string LastInstantText()
	{
		// Inactive labels are included, so the text is found even when the label is switched off.
		return InstanceMsg.Instance.getLastPanel().GetComponentInChildren<UILabel>(true).text;
	}

	[Fact]
	public void PubRefreshesWhenDueAndRefusesAHireOrARefreshItCannotPay()
	{
		// Cash is 0, so any paid refresh is unaffordable.
		using (new TestGame.Replies(TestGame.Record("\"_cash\":0")))
		{
			TestGame.StartToWorld();
			Inventory inventory = Global.Instance.GetInventory();
			// An empty pub whose refresh time is a minute past makes a refresh due the moment the
			// pub opens.
			inventory.setPubListData(new System.Collections.Generic.List<GetPubPramOutPutData>(), Inventory.ServerNow().AddMinutes(-1));

			// A due refresh is asked for free when the pub opens; the empty pub refuses a hire meanwhile.
			PopupPub popup = PopupManager.Instance.Show<PopupPub>(PopupManager.PopupType.Pub, Define.PopupAnimation.Open);
			popup.InitPopup();
			// The hire is pressed before the refresh reply lands, while the pub is still empty.
			popup.Message(TestGame.Button(popup.gameObject, "CharacterGetBtn"));
			Assert.Equal(TableManager.String(53528), LastInstantText());
			// The free refresh's reply fills slot 1.
			Assert.True(TestGame.RunUntil(() => inventory.GetPub(1) != null));
			Assert.Equal(1004, inventory.GetPub(1)._id);
			// The info panel shows the name of the new character's design.
			Assert.Equal(TableManager.String(TableManager.Instance.GetDesignCharacter(1004)._name), popup.transform.Find("Infomation/On/Name/Label").GetComponent<UILabel>().text);

			// A paid refresh with too few gems offers the cash shop.
			popup.OnUseCash();
			// With 0 gems the paid refresh is refused with box 60010, whose Yes leads to the shop.
			Assert.Equal(TableManager.String(60010), LastBoxText());
			PressBox("Yes");
			Assert.True(TestGame.RunUntil(() => PopupManager.Instance.GetPopupScript<PopupShop>(PopupManager.PopupType.Shop) != null));
			// The shop opened from this box starts on the cash tab.
			Assert.Equal(PopupShop.Tab.TabCash, PopupManager.Instance.GetPopupScript<PopupShop>(PopupManager.PopupType.Shop)._curTab);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void GachaDrawIsRefusedWhileItsFreeDrawCoolsDownAndGoldIsShort()
	{
		// Gold is 99, one short of the draw's 100.
		using (new TestGame.Replies(TestGame.Record("\"_gold\":99")))
		{
			PopupShop shop = OpenShop(PopupShop.Tab.TabCharacterGacha);
			// The free draw's time is sent in milliseconds since the Unix epoch, taken from server
			// now so the cooldown has just begun.
			double now = (Inventory.ServerNow() - new System.DateTime(1970, 1, 1)).TotalMilliseconds;
			Global.Instance.GetInventory().AddCharacterGachaFreeTime(new System.Collections.Generic.List<GetGachaCharacterFreeTimeParamOutputData> { new GetGachaCharacterFreeTimeParamOutputData { _gachaId = 1, _buyTime = now } });
			// The shop reads the free times again, and two frames let the cells redraw.
			shop.RefreshCharacterGachaFreeTime();
			TestGame.RunFrames(2);

			GameObject gacha = shop.transform.Find("CharacterGachaList/ScrollView/Grid/1").gameObject;
			// With the free draw cooling down, the cell shows its gold price of 100.
			Assert.Equal("100", gacha.transform.Find("Cost/Label").GetComponent<UILabel>().text);
			// The FreeTime countdown is shown while the cooldown runs.
			Assert.True(gacha.transform.Find("FreeTime").gameObject.activeSelf);
			UIButton draw = gacha.GetComponent<UIButton>();
			SceneDirector.BuildButtonMessage(gacha, gacha.GetComponent<CompCharacterGacha>(), "Message");
			TestGame.Press(draw);
			// 99 gold is less than 100, so the refusal box shows and no gacha confirm opens.
			Assert.Equal(TableManager.String(53503), LastBoxText());
			Assert.False(PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.ShopGatchaConfirm));
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void GeneralStoreOpensFromTheMenuAndClosesOnLeave()
	{
		TestGame.StartToWorld();
		GlobalMenu menu = ((WorldScene)SceneDirector.GetCurScene())._globalMenu;
		GameObject seller = menu.transform.Find("Background/Seller").gameObject;
		UIButton button = seller.GetComponent<UIButton>();
		// Wired to GlobalMenu.Message as the menu wires its own buttons.
		SceneDirector.BuildButtonMessage(seller, menu, "Message");
		TestGame.Press(button);

		PopupGeneralStore store = PopupManager.Instance.GetPopupScript<PopupGeneralStore>(PopupManager.PopupType.GeneralStore);
		// The store's end time label reads 00:00 here.
		Assert.Equal("00:00", store.transform.Find("EndTime").GetComponent<UILabel>().text);
		store.Message(TestGame.Button(store.gameObject, "Leave"));
		// The popup may take frames to close, so the test waits rather than checking at once.
		Assert.True(TestGame.RunUntil(() => !PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.GeneralStore)));
		Assert.Empty(EngineLoop.Errors);
	}

	// The world menu's button, wired as the menu wires its buttons.
	private static void PressMenu(string path)
	{
		// The current scene must be a WorldScene, or the cast throws.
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
		// The server's listings come in as three rows.
		Assert.True(TestGame.RunUntil(() => rows.childCount == 3));
		// Switching tabs lays the rows again.
		auction.Message(TestGame.Button(auction.gameObject, "TabBuy/Off"));
		// The Info panel shows the selected listing; the rows are counted again after the switch.
		Assert.True(TestGame.RunUntil(() => rows.childCount == 3 && auction.transform.Find("Info").gameObject.activeSelf));
		return auction;
	}

	[Fact]
	public void AuctionBuysTheSelectedListing()
	{
		PopupAuction auction = OpenAuctionBuyTab();
		// Swords (3001) held before buying, so the +1 is relative.
		long swords = Global.Instance.GetInventory().GetItemCount(3001);

		// The first listing (701, an iron sword with an attack option, for 300) is selected; Buy asks, Ok buys.
		Assert.Equal("Attack +10 \n[5bcfff]Attack +5[-]", auction.transform.Find("Info/ItemDescInfo/Equip/Label").GetComponent<UILabel>().text);
		auction.Message(TestGame.Button(auction.gameObject, "Info/Buy"));
		PopupBuySell confirm = PopupManager.Instance.GetPopupScript<PopupBuySell>(PopupManager.PopupType.BuySell);
		confirm.Message(TestGame.Button(confirm.gameObject, "Ok"));
		// 5000 gold less the listing's 300 leaves 4700; gold changes only on the reply.
		Assert.True(TestGame.RunUntil(() => Global.Instance._GameData._gold == 4700));
		Assert.Equal(swords + 1, Global.Instance.GetInventory().GetItemCount(3001));
		Assert.Equal(TableManager.String(54502), LastBoxText());
		// The money label uses thousands separators.
		Assert.Equal("4,700", auction.transform.Find("Money/Count").GetComponent<UILabel>().text);
		Assert.Empty(EngineLoop.Errors);
	}

	// The auction opened from the menu on its own-listings tab, with the server's listings in.
	private static PopupAuction OpenAuctionStateTab()
	{
		TestGame.StartToWorld();
		PressMenu("Auction");
		PopupAuction auction = PopupManager.Instance.GetPopupScript<PopupAuction>(PopupManager.PopupType.Auction);
		Transform rows = auction.transform.Find("PositionList");
		Assert.True(TestGame.RunUntil(() => rows.childCount == 3));
		// TabSell/Off opens the player's own listings; the Cancel button shows once that tab is
		// up.
		auction.Message(TestGame.Button(auction.gameObject, "TabSell/Off"));
		Assert.True(TestGame.RunUntil(() => rows.childCount == 3 && auction.transform.Find("Info/Cancel").gameObject.activeSelf));
		return auction;
	}

	[Fact]
	public void AuctionPutsThePickedItemUpForThePriceAndCountChosen()
	{
		// The reply counts the actions left from the server's now.
		double now = (Util.ServerNow() - new System.DateTime(1970, 1, 1)).TotalMilliseconds;
		using TestGame.Replies replies = new TestGame.Replies(TestGame.Reply("content/auction/sellAuction", r => r["_auctionActionPointUpdateTimeDouble"] = now));
		// The Reply scope above sets the sale reply's action point time to server now, in epoch
		// milliseconds.
		PopupAuction auction = OpenAuctionStateTab();
		// The first row is kept so a fresh layout can be told apart later by a different first
		// child.
		Transform first = auction.transform.Find("PositionList").GetChild(0);
		// ItemSellect opens the item list the sale is picked from.
		auction.Message(TestGame.Button(auction.gameObject, "ItemSellect"));
		PopupItemInfo items = PopupManager.Instance.GetPopupScript<PopupItemInfo>(PopupManager.PopupType.ItemInfo);

		// The small potions (104, five held) are picked; the server offers 10 each.
		items.Message(TestGame.Button(items.gameObject, "Sell"));
		// The sell popup opens only after the server's suggested price arrives.
		Assert.True(TestGame.RunUntil(() => PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.AuctionSell)));
		PopupAuctionSell sell = PopupManager.Instance.GetPopupScript<PopupAuctionSell>(PopupManager.PopupType.AuctionSell);
		UIInput price = sell.transform.Find("Price").GetComponent<UIInput>();
		UIInput count = sell.transform.Find("Count").GetComponent<UIInput>();
		// The price starts at the server's 10, and the count at all five held.
		Assert.Equal("10", price.value);
		Assert.Equal("5", count.value);

		// More than are held is refused; two at 12 each are asked, then put up.
		count.value = "6";
		// 6 is more than the 5 held, so no BuySell confirm opens.
		sell.Message(TestGame.Button(sell.gameObject, "Sell"));
		Assert.False(PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.BuySell));
		price.value = "12";
		count.value = "2";
		sell.Message(TestGame.Button(sell.gameObject, "Sell"));
		PopupBuySell confirm = PopupManager.Instance.GetPopupScript<PopupBuySell>(PopupManager.PopupType.BuySell);
		// The confirm shows 10 actions left, formatted into string 54413.
		Assert.Equal(string.Format(TableManager.String(54413), 10), confirm.transform.Find("Price/Label2").GetComponent<UILabel>().text);
		confirm.Message(TestGame.Button(confirm.gameObject, "Ok"));
		WWWSellAuction request = WebConnector.Instance.GetComponent<WWWSellAuction>();
		Assert.Equal(104, request._inputParam._itemIdx);
		Assert.Equal(2, request._inputParam._itemCount);
		// The total price is sent: 2 potions at 12 each is 24.
		Assert.Equal(24, request._inputParam._itemPrice);

		// The reply leaves three; the item list and the auction's listings are laid again.
		Assert.True(TestGame.RunUntil(() => Global.Instance.GetInventory().GetItemData(104)._count == 3));
		// 5 held less 2 put up leaves 3, shown on the item popup's count.
		Assert.Equal("3", items.transform.Find("Info/Count").GetComponent<UILabel>().text);
		// A different first child shows the auction's rows were laid again.
		Assert.True(TestGame.RunUntil(() => auction.transform.Find("PositionList").childCount == 3 && auction.transform.Find("PositionList").GetChild(0) != first));

		// The next sale's confirm counts one action fewer.
		items.Message(TestGame.Button(items.gameObject, "Sell"));
		// The second sale reuses the open item list; the sell popup is fetched again because a new
		// one opens.
		Assert.True(TestGame.RunUntil(() => PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.AuctionSell)));
		sell = PopupManager.Instance.GetPopupScript<PopupAuctionSell>(PopupManager.PopupType.AuctionSell);
		// Sold with the popup's default price and count, only to reach the confirm.
		sell.Message(TestGame.Button(sell.gameObject, "Sell"));
		confirm = PopupManager.Instance.GetPopupScript<PopupBuySell>(PopupManager.PopupType.BuySell);
		// One sale spent one action since the reply's time, so 10 becomes 9.
		Assert.Equal(string.Format(TableManager.String(54413), 9), confirm.transform.Find("Price/Label2").GetComponent<UILabel>().text);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void ItemStorageExtensionShowsTheNewMaximumInTheOpenList()
	{
		TestGame.StartToWorld();
		PressMenu("Item");
		PopupItemInfo items = PopupManager.Instance.GetPopupScript<PopupItemInfo>(PopupManager.PopupType.ItemInfo);
		ItemList list = items.GetComponentInChildren<ItemList>();
		UILabel count = list.transform.Find("TopButton/ListCount/Label").GetComponent<UILabel>();
		// The item count held, which the label shows before the slash.
		int held = Global.Instance.GetInventory().GetItemCount();
		// The item storage starts at 50 places.
		Assert.Equal(held + " / 50", count.text);

		// 10 more places for 100 of the guest's 150 gems.
		TownTests.Press(list, list, "TopButton/ListCount/Extend");
		PopupBuySell confirm = PopupManager.Instance.GetPopupScript<PopupBuySell>(PopupManager.PopupType.BuySell);
		confirm.Message(TestGame.Button(confirm.gameObject, "Ok"));
		// 50 places plus 10 makes 60. The label changes only on the reply, so the test waits and
		// reports what it still showed.
		Assert.True(TestGame.RunUntil(() => count.text == held + " / 60"), "the label kept " + count.text);
		// 150 gems less 100 leaves 50.
		Assert.Equal(50, Global.Instance._GameData._cash);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void CharacterAndMonsterStorageExtensionShowTheRepliedMaximumInTheOpenList()
	{
		// The guest has bought 19 of the 20 monster extensions the cap allows; the server grants the last.
		using (new TestGame.Replies(TestGame.Record("\"_monsterStorageMax\":19"), TestGame.Reply("content/monster/extendMonsterStorage", r => r["_monsterStorageMax"] = 20)))
		{
			// 10 more character places for 100 of the 150 gems; the 50 left are too few for more.
			TestGame.StartToWorld();
			PressMenu("Inventory");
			ObjectList characters = TownTests.Popup<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo).getCharacterList();
			// Characters go from 30 places to 40, then a second Extend with 50 gems is refused
			// with box 60010.
			ExtendStorage(characters, 53511, Global.Instance.GetInventory().GetCharacterCount(), 30, 40, 60010);

			// The world is started again, so the monster list starts from 150 gems too.
			TestGame.StartToWorld();
			PressMenu("Monster");
			ObjectList monsters = TownTests.Popup<PopupMonster>(PopupManager.PopupType.Monster).getMonsterList();
			// Monsters go from 220 places to 230; the second Extend hits the cap of 20 and is
			// refused with box 53514.
			ExtendStorage(monsters, 53512, Global.Instance.GetInventory().GetMonsterCount(), 220, 230, 53514);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	// The list's Extend, confirmed in its BuySell, until the count label shows the replied maximum; Extend again is
	// refused with the refusal's message and no BuySell.
	private static void ExtendStorage(ObjectList list, int question, int held, int before, int after, int refusal)
	{
		// The count label shows held and maximum as "held / max".
		UILabel count = list.transform.Find("TopButton/ListCount/Label").GetComponent<UILabel>();
		Assert.Equal(held + " / " + before, count.text);
		TownTests.Press(list, list, "TopButton/ListCount/Extend");
		PopupBuySell confirm = TownTests.Popup<PopupBuySell>(PopupManager.PopupType.BuySell);
		// The confirm's question is the table string passed in, so one helper serves both lists.
		Assert.Equal(TableManager.String(question), confirm.transform.Find("Label").GetComponent<UILabel>().text);
		confirm.Message(TestGame.Button(confirm.gameObject, "Ok"));
		// The maximum changes only on the reply, so the test waits and reports the text it kept.
		Assert.True(TestGame.RunUntil(() => count.text == held + " / " + after), "the label kept " + count.text);
		// Both calls expect 50 left, 150 less 100, so each call starts from 150 gems.
		Assert.Equal(50, Global.Instance._GameData._cash);

		// A second Extend must be refused outright: a box shows and no BuySell opens.
		TownTests.Press(list, list, "TopButton/ListCount/Extend");
		Assert.Equal(TableManager.String(refusal), LastBoxText());
		Assert.False(PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.BuySell));
	}

	[Fact]
	public void AuctionCancelGivesTheItemBackAndShowsTheRepliedGold()
	{
		// Gold starts at 4000 so the reply's change is visible.
		using (new TestGame.Replies(TestGame.Record("\"_gold\":4000")))
		{
			PopupAuction auction = OpenAuctionStateTab();
			UILabel money = auction.transform.Find("Money/Count").GetComponent<UILabel>();
			// Shown with a thousands separator.
			Assert.Equal("4,000", money.text);

			// The first listing (701) is selected; the reply gives back a leather armor (107) and the gold.
			auction.Message(TestGame.Button(auction.gameObject, "Info/Cancel"));
			// The cancel asks first; Yes sends it.
			PressBox("Yes");
			// The returned armor appears in the inventory only after the reply.
			Assert.True(TestGame.RunUntil(() => Global.Instance.GetInventory().GetItemData(107) != null));
			// The money label shows the reply's gold, 5,000, not 4000 plus a sum worked out here.
			Assert.Equal("5,000", money.text);
			Assert.Equal(TableManager.String(54511), LastBoxText());
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void AuctionRefusesOwnOrUnaffordableListingsAndPagesPastTheLast()
	{
		// Gold is 299, one short of the first listing's 300.
		using (new TestGame.Replies(TestGame.Record("\"_gold\":299")))
		{
			PopupAuction auction = OpenAuctionBuyTab();
			Transform rows = auction.transform.Find("PositionList");
			UIButton buy = TestGame.Button(auction.gameObject, "Info/Buy");

			// The first listing costs 300 and only 299 is held, so instant message 54503 shows.
			auction.Message(buy);
			Assert.Equal(TableManager.String(54503), LastInstantText());

			// Listing 703 is the player's own.
			auction.Message(rows.GetChild(2).Find("Info").GetComponent<UIButton>());
			// Buying the player's own listing is refused with 54514, before any BuySell confirm.
			auction.Message(buy);
			Assert.Equal(TableManager.String(54514), LastInstantText());
			Assert.False(PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.BuySell));

			// There is only one page of listings, so Next shows 53587.
			auction.Message(TestGame.Button(auction.gameObject, "Page/Next/Button"));
			Assert.Equal(TableManager.String(53587), LastInstantText());
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void AuctionFilterOpensEveryMainTypeAndTheLabelNamesThePickedType()
	{
		PopupAuction auction = OpenAuctionBuyTab();
		UILabel label = auction.transform.Find("SortSet_Buy/Sort1/Label").GetComponent<UILabel>();
		// With no filter set, the label reads string 54201.
		Assert.Equal(TableManager.String(54201), label.text);
		// Filter choices are kept as options beyond this test, so the finally block resets all
		// three.
		try
		{
			// Each main type's tab lists All, the type's sub types from the table and a hidden trailer.
			for (int type = (int)PopupAuctionFilter.eMainType.equip; type < (int)PopupAuctionFilter.eMainType.max; type++)
			{
				// Each loop pass opens the filter afresh, since OK closes it.
				auction.Message(TestGame.Button(auction.gameObject, "SortSet_Buy/Sort1"));
				PopupAuctionFilter filter = PopupManager.Instance.GetPopupScript<PopupAuctionFilter>(PopupManager.PopupType.AuctionFilter);
				Assert.Empty(EngineLoop.Errors);
				// Filter buttons count from 1 while main types count from 0, hence type + 1.
				filter.Message(TestGame.Button(filter.gameObject, "Filter1/Button" + (type + 1)));
				Transform tab = filter.transform.Find("Filter2/Tab" + (type + 1));
				Assert.True(tab.gameObject.activeSelf);
				Transform entries = tab.Find("Position");
				// The tab holds the table's sub types plus two more entries: All and a hidden
				// trailer.
				Assert.Equal(TableManager.Instance.GetItemTypeByType()[type].Count + 2, entries.childCount);
				// Entry 1 is the first sub type, named "type,sub", here "type,1".
				Assert.Equal(type + ",1", entries.GetChild(1).name);
				filter.Message(TestGame.Button(filter.gameObject, "OK"));
				// With a whole main type picked, the label reads string 10200 + type.
				Assert.Equal(TableManager.String(10200 + type), label.text);
			}

			// A sub type picked in its tab names itself.
			auction.Message(TestGame.Button(auction.gameObject, "SortSet_Buy/Sort1"));
			PopupAuctionFilter armor = PopupManager.Instance.GetPopupScript<PopupAuctionFilter>(PopupManager.PopupType.AuctionFilter);
			// Button2 opens main type 1's tab.
			armor.Message(TestGame.Button(armor.gameObject, "Filter1/Button2"));
			// Child 2 is sub type 2, since child 0 is All and child 1 is sub type 1.
			armor.Message(TestGame.Button(armor.transform.Find("Filter2/Tab2/Position").GetChild(2).gameObject, "Button"));
			armor.Message(TestGame.Button(armor.gameObject, "OK"));
			// The label names the sub type through its table language id.
			Assert.Equal(TableManager.String(TableManager.Instance.GetDesignItemType(1, 2)._subLanguageId), label.text);

			// Another tab drops that type: the whole new main type is asked for.
			auction.Message(TestGame.Button(auction.gameObject, "SortSet_Buy/Sort1"));
			PopupAuctionFilter mineral = PopupManager.Instance.GetPopupScript<PopupAuctionFilter>(PopupManager.PopupType.AuctionFilter);
			// Button3 opens main type 2's tab; OK with no sub type picked there clears the sub
			// type.
			mineral.Message(TestGame.Button(mineral.gameObject, "Filter1/Button3"));
			mineral.Message(TestGame.Button(mineral.gameObject, "OK"));
			// AuctionType is back to 0, meaning the whole main type.
			Assert.Equal(0, Option.GetOption(Option.OptionType.AuctionType));
			Assert.Empty(EngineLoop.Errors);
		}
		finally
		{
			// Options persist beyond this test, so all three filter options are reset even when an
			// assert fails.
			Option.SetOption(Option.OptionType.AuctionMainType, 0);
			Option.SetOption(Option.OptionType.AuctionType, 0);
			Option.SetOption(Option.OptionType.AuctionSubType, 0);
		}
	}

	// Matched with the rival from the player's world; the world map prefab holds the area of world 2.
	private static WorldScene MatchARival()
	{
		TestGame.StartToWorld();
		// The world map prefab's world 2 area is looked up, so the rival's world has an area to
		// place dungeons in.
		GameObject area = ResManager.GetObject("World/", "Prefab_World").transform.Find("WorldRoot/World/World2").gameObject;
		area.transform.Find("Colliders/Box").GetComponent<BoxCollider>();
		// A CompWorld with id 2 is added, so FindCompWorld(2) finds this area.
		area.AddComponent<CompWorld>()._worldID = 2;
		PressMenu("Background/Expedition");
		PopupExpedition popup = PopupManager.Instance.GetPopupScript<PopupExpedition>(PopupManager.PopupType.Expedition);
		// Search starts matching.
		popup.Message(TestGame.Button(popup.gameObject, "Search"));

		// Matching pays, then the rival's world comes in eight steps and the world reopens on it.
		ExpeditionInfo info = Global.Instance._GameData._expeditionInfo;
		// Done when the expedition flag is set, the world scene is back and the expedition popup
		// has closed.
		Assert.True(TestGame.RunUntil(() => info._isExpedition && SceneDirector.GetCurScene() is WorldScene && !PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.Expedition)));
		// Thirty frames let the new world lay out its dungeons.
		TestGame.RunFrames(30);
		return (WorldScene)SceneDirector.GetCurScene();
	}

	// The area is a placeholder, whose Find makes what it lacks: only a dungeon icon that was put there counts.
	private static bool ShowsDungeonInWorld2(WorldScene scene)
	{
		// The area's DungeonPosition holds the placed dungeon icons.
		Transform position = scene.GetWorldManager().FindCompWorld(2).transform.Find("DungeonPosition");
		// Only children named "Dungeon" count; any other child is skipped.
		for (int i = 0; i < position.childCount; i++)
		{
			if (position.GetChild(i).name == "Dungeon")
			{
				// The first matching icon decides, by whether its inner Dungeon object is active.
				return position.GetChild(i).Find("Dungeon").gameObject.activeSelf;
			}
		}
		// With no icon placed, world 2 shows no dungeon.
		return false;
	}

	[Fact]
	public void ExpeditionMatchesARivalAndLoadsTheirWorld()
	{
		// The expedition count kept in PlayerPrefs is read first, so the check is relative.
		int expeditions = PlayerPrefs.GetInt("Achievement_expedition");
		WorldScene scene = MatchARival();
		ExpeditionInfo info = Global.Instance._GameData._expeditionInfo;
		Assert.Equal(expeditions + 1, PlayerPrefs.GetInt("Achievement_expedition"));
		// 5000 gold less the search's 10 leaves 4990.
		Assert.Equal(4990, Global.Instance._GameData._gold);
		Assert.Equal(2, info._userId);
		Assert.Equal("Rival", info._userName);
		Assert.Equal(ExpeditionInfo.eType.expedition, info._type);
		// Single also checks that the rival has exactly one dungeon.
		Assert.Equal(4001, info.getDungeonList().Single()._dungeonId);
		Assert.Empty(EngineLoop.Errors);

		// The rival's menu and map: their dungeon stands in world 2.
		Assert.Null(scene._globalMenu);
		// The rival's world shows their dungeon in world 2.
		Assert.True(ShowsDungeonInWorld2(scene));
		// On a rival's world the friend menu replaces the player's own menu.
		WorldMapTests.PressChild(scene._globalFriendMenu, "DungeonList");
		Assert.True(PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.ExpeditionDungeonList));
		// Closed without animation before the next press.
		PopupManager.Instance.Close(PopupManager.PopupType.ExpeditionDungeonList, Define.PopupAnimation.None);

		// Another rival is searched for, and the world reopens on them.
		WorldMapTests.PressChild(scene._globalFriendMenu, "AgainSearch");
		// AgainSearch sends a new matching request at once.
		Assert.NotNull(WebConnector.Instance.GetComponent<WWWExpeditionMatching>());
		// A new WorldScene instance shows the world was opened again on the new rival.
		Assert.True(TestGame.RunUntil(() => SceneDirector.GetCurScene() != scene && SceneDirector.GetCurScene() is WorldScene && info._isExpedition));
		TestGame.RunFrames(30);
		scene = (WorldScene)SceneDirector.GetCurScene();
		Assert.NotNull(scene._globalFriendMenu);

		// Back home: the player's own menu and world.
		WorldMapTests.PressChild(scene._globalFriendMenu, "Back");
		// Back also reloads the world, so the test waits for a new scene instance.
		Assert.True(TestGame.RunUntil(() => SceneDirector.GetCurScene() != scene && SceneDirector.GetCurScene() is WorldScene));
		TestGame.RunFrames(30);
		scene = (WorldScene)SceneDirector.GetCurScene();
		// Back home, the expedition flag is off, the player's own menu is back and no rival
		// dungeon shows.
		Assert.False(info._isExpedition);
		Assert.NotNull(scene._globalMenu);
		Assert.False(ShowsDungeonInWorld2(scene));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void ExpeditionBattleShowsItsRewardsBackInThePlayersWorld()
	{
		WorldScene scene = MatchARival();
		// The battle party is set to characters 2 and 3.
		Option.SetOption(Option.OptionType.BattleCharList, "2,3");
		WorldMapTests.PressChild(scene._globalFriendMenu, "DungeonList");
		PopupExpeditionDungeonList list = PopupManager.Instance.GetPopupScript<PopupExpeditionDungeonList>(PopupManager.PopupType.ExpeditionDungeonList);
		list.Message(TestGame.Button(list.gameObject, "MoveDungeon"));
		PopupExpeditionDungeon dungeon = null;
		// Up to 300 frames for the dungeon popup to open.
		Assert.True(TestGame.RunUntil(() => (dungeon = PopupManager.Instance.GetPopupScript<PopupExpeditionDungeon>(PopupManager.PopupType.ExpeditionDungeon)) != null, 300));
		BattleTests.Click(dungeon, "Ready");
		BattleTests.Click(PopupManager.Instance.GetPopupScript<PopupBattle>(PopupManager.PopupType.Battle), "ExpeditionStart");
		// The battle request carries the rival's dungeon index 2401.
		Assert.Equal(2401, (Global.Instance._battleWWWData as WWWBattleExpedition)._inputParam._dungeonIdx);

		PopupBattleResult result = null;
		// The battle runs up to 6000 frames until the result popup opens.
		Assert.True(TestGame.RunUntil(() => (result = PopupManager.Instance.GetPopupScript<PopupBattleResult>(PopupManager.PopupType.BattleResult)) != null, 6000));
		// Close appears only after the result has finished showing.
		Assert.True(TestGame.RunUntil(() => result.transform.Find("Close").gameObject.activeSelf, 300));
		BattleTests.Click(result, "Close");

		// Home again, the visit's reward is shown.
		PopupExpeditionBattleResult reward = null;
		// Closing returns home, where the expedition reward popup opens.
		Assert.True(TestGame.RunUntil(() => (reward = PopupManager.Instance.GetPopupScript<PopupExpeditionBattleResult>(PopupManager.PopupType.ExpeditionBattleResult)) != null, 3000));
		Assert.False(Global.Instance._GameData._expeditionInfo._isExpedition);
		Assert.NotNull(((WorldScene)SceneDirector.GetCurScene())._globalMenu);
		Assert.True(reward.transform.Find("WinLabel").gameObject.activeSelf);
		// The first reward card is item 3101.
		Assert.Equal(3101, reward.transform.Find("Reward/Grid").GetComponentInChildren<ItemCard>()._data._designId);
		// One turn, formatted into string 62251.
		Assert.Equal(string.Format(TableManager.String(62251), 1), reward.transform.Find("TurnLabel").GetComponent<UILabel>().text);
		// The reward leaves 11 of item 103.
		Assert.Equal(11, Global.Instance.GetInventory().GetItemData(103)._count);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void RivalsDungeonIsNotVisitedWhileItsEventLasts()
	{
		// The rival's dungeon is attacked from an hour ago to two hours ahead (the server's times are JST).
		System.Func<double, string> time = hours => System.DateTime.UtcNow.AddHours(9 + hours).ToString("yyyy-MM-dd HH:mm:ss");
		// The endpoint whose reply is replaced below.
		string path = "content/world/getWorldUser";
		// The reply is read from the data file for this path under TestGame.RootFolder, then
		// edited.
		System.Text.Json.Nodes.JsonNode rival = System.Text.Json.Nodes.JsonNode.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(TestGame.RootFolder, "stubs", "GameServer", "data", path + ".json")));
		// One attack on dungeon 2401, running from an hour ago to two hours ahead.
		rival["_attackedList"] = System.Text.Json.Nodes.JsonNode.Parse("[{\"_strStartTime\":\"" + time(-1) + "\",\"_strEndTime\":\"" + time(2) + "\",\"_dungeonIdx\":2401,\"_dungeonId\":4001,\"_monster1Id\":2002}]");
		using (new TestGame.Replies((path, rival.ToJsonString())))
		{
			CompWorld world = MatchARival().GetWorldManager().FindCompWorld(2);
			// The dungeon icon shows its Attacked mark.
			Assert.True(world.transform.Find("DungeonPosition/Dungeon/Dungeon/Attacked").gameObject.activeSelf);
			// The press is routed to WorldMessage, as the world wires its dungeon icons.
			WorldMapTests.PressChild(world, "DungeonPosition/Dungeon/Dungeon", "WorldMessage");
			// Instant message 60702 refuses the visit.
			Assert.Equal(TableManager.String(60702), LastInstantText());
			// No request for the dungeon goes out.
			Assert.Null(WebConnector.Instance.GetComponent<WWWExpeditionGetDungeon>());
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void QuickExpeditionOpensItsReportOnTheEffectsEvent()
	{
		TestGame.StartToWorld();
		// The first switch plays the quick expedition tutorial (one step, tapped through), the second the switch effect, at
		// whose end the menu is in quick mode.
		PressMenu("Background/ExpeditionChange");
		// The tutorial has one step, tapped through here.
		ShellTests.Tap(Tutorial.Instance.transform.Find("TutorialObject").gameObject);
		// Up to 60 frames for the tutorial to end.
		Assert.True(TestGame.RunUntil(() => !Tutorial.IsTutorial(), 60), "the tutorial did not end");
		PressMenu("Background/ExpeditionChange");
		// Quick mode is set only when the switch effect ends, so the test waits on the flag.
		Assert.True(TestGame.RunUntil(() => Global.Instance._GameData._isQuickExpedition, 60), "no quick mode");

		PressMenu("Background/QuickExpedition");
		PopupExpeditionQuickWarning warning = PopupManager.Instance.GetPopupScript<PopupExpeditionQuickWarning>(PopupManager.PopupType.ExpeditionQuickWarning);
		// Yes sends the quick expedition; a wait popup covers the screen until the effect event.
		warning.Message(TestGame.Button(warning.gameObject, "Yes"));
		Assert.True(PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.InteractionWait));

		// The reply plays the expedition effect; its "effect" event closes the wait and the warning and opens the report.
		Assert.True(TestGame.RunUntil(() => PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.ExpeditionReport), 300), "no report");
		// The wait and the warning close on the same event that opens the report.
		Assert.True(TestGame.RunUntil(() => !PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.InteractionWait) && !PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.ExpeditionQuickWarning), 60));
		PopupExpeditionReport report = PopupManager.Instance.GetPopupScript<PopupExpeditionReport>(PopupManager.PopupType.ExpeditionReport);
		// The report's first visited dungeon card names dungeon 4001.
		Assert.Equal(TableManager.String(TableManager.Instance.GetDungeon(4001)._name), report.transform.Find("Info/VisitDungeon/CardPosition").GetChild(0).Find("Name").GetComponent<UILabel>().text);
		// The quick expedition leaves 9 action points.
		Assert.Equal(9, Global.Instance._GameData._actionPoint);
		// The reward leaves 6 of item 3201.
		Assert.Equal(6, Global.Instance.GetInventory().GetItemCount(3201));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void ExpeditionIsRefusedWithoutTicketsOrGold()
	{
		// With 0 action points a search is refused with box 62201.
		using (new TestGame.Replies(TestGame.Record("\"_actionPoint\":0")))
		{
			PopupExpedition popup = OpenExpedition();
			popup.Message(TestGame.Button(popup.gameObject, "Search"));
			Assert.Equal(TableManager.String(62201), LastBoxText());
		}

		// Gold is 5, too little for the search's 10.
		using (new TestGame.Replies(TestGame.Record("\"_gold\":5")))
		{
			PopupExpedition popup = OpenExpedition();
			// The cost label turns red when gold is short.
			Assert.Equal(Color.red, popup.transform.Find("Search/Cost").GetComponent<UILabel>().color);
			popup.Message(TestGame.Button(popup.gameObject, "Search"));
			// Refused with box 62202.
			Assert.Equal(TableManager.String(62202), LastBoxText());

			// Thirty frames later no expedition has started and the gold is still 5.
			TestGame.RunFrames(30);
			Assert.False(Global.Instance._GameData._expeditionInfo._isExpedition);
			Assert.Equal(5, Global.Instance._GameData._gold);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	/// <summary>
	/// Opens the expedition popup directly, not through the menu, and initialises it as its caller
	/// would.
	/// </summary>
	private static PopupExpedition OpenExpedition()
	{
		TestGame.StartToWorld();
		PopupExpedition popup = PopupManager.Instance.Show<PopupExpedition>(PopupManager.PopupType.Expedition, Define.PopupAnimation.Open);
		popup.InitPopup();
		return popup;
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
		// With no promotion link set, the banner's button is disabled.
		Assert.False(button.isEnabled);

		// With a link set, a new banner's button is enabled.
		Global.Instance.SetEnvironmentConfig("PROMOTION_LINK", "event1");
		banner = NGUITools.AddChild(shop.transform.Find("PackageList").gameObject);
		banner.AddComponent<UITexture>();
		button = banner.AddComponent<UIButton>();
		banner.AddComponent<CompShopPromotion>();
		TestGame.RunFrames(10);
		// The link is cleared at once, so later tests see no link.
		Global.Instance.SetEnvironmentConfig("PROMOTION_LINK", string.Empty);
		Assert.True(button.isEnabled);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void AuctionClosesUnderMaintenanceAndAFailedBuyChangesNothing()
	{
		PopupAuction auction = OpenAuctionBuyTab();

		// A buy the server refuses: the money stays, the list is asked again.
		Transform rows = auction.transform.Find("PositionList");
		Transform first = rows.GetChild(0);
		// The buy request is added directly and fed a reply through Ack.
		WWWBuyAuction buy = WebConnector.Instance.Add<WWWBuyAuction>();
		// The reply's result is FAIL and its gold is 1.
		Assert.Equal(WWWData.STATE.STATE_SUCCESS, buy.Ack("{\"_result\":" + (int)WWWData.STATE.STATE_FAIL + ",\"_gold\":1}")._result);
		// The refused buy leaves gold at 5000; the reply's gold of 1 is not applied.
		Assert.Equal(5000, Global.Instance._GameData._gold);
		// A new first row shows the listings were asked for again.
		Assert.True(TestGame.RunUntil(() => rows.childCount == 3 && rows.GetChild(0) != first));

		// Under maintenance the auction says so and closes.
		WWWGetAuction list = WebConnector.Instance.Add<WWWGetAuction>();
		// A list reply with the maintenance state.
		list.Ack("{\"_result\":" + (int)WWWData.STATE.STATE_AUCTION_MAINTERNANCE + "}");
		// The maintenance box shows string 53588.
		Assert.Equal(TableManager.String(53588), LastBoxText());
		// The auction closes after the box, possibly over several frames.
		Assert.True(TestGame.RunUntil(() => !PopupManager.Instance.IsOpenPopup(PopupManager.PopupType.Auction)));
		Assert.Empty(EngineLoop.Errors);
	}
}
