/*
 * Tests for the character, item and book popups reached from the World's global menu, run against
 * the guest's starting inventory. Most tests call StartToWorld again through their helpers, press
 * menu buttons to open a popup and act through its cards and buttons. They then wait with
 * TestGame.RunUntil for the reply to change the inventory, and check the inventory, the gold and
 * the labels shown. Cards are found by the index their GameObject is named with. A few helpers
 * reach past the button wiring: one calls an NGUI handler by reflection, another searches the
 * whole hierarchy by name. Refusal tests set gold or levels in a TestGame.Replies scope or on the
 * inventory directly, then check that nothing changed.
 */
using UnityEngine;
using Xunit;

public class CharacterTests
{
	/// <summary>
	/// Starts a fresh game on each call, presses the global menu's Inventory button and returns the
	/// character info popup once it is registered.
	/// </summary>
	private static PopupCharacterInfo OpenCharacterInfo()
	{
		TestGame.StartToWorld();
		WorldScene world = (WorldScene)SceneDirector.GetCurScene();
		TownTests.Press(world._globalMenu, world._globalMenu, "Inventory");
		// The list chooses its first card a moment after it opens.
		TestGame.RunFrames(10);
		return TownTests.Popup<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo);
	}

	// Characters 2 and 3 are in the party the connect reply registers for PVP: their loss is warned of first.
	private static void ConfirmPvpPartyWarning()
	{
		// The first label in the warning's grid must be the table string whose id is the
		// pvpPartyCharacter check type; Yes then lets the action go on.
		PopupDeleteObjectConfirm warning = TownTests.Popup<PopupDeleteObjectConfirm>(PopupManager.PopupType.DeleteObjectConfirm);
		Assert.Equal(TableManager.String((int)CheckDeleteObject.eCheckType.pvpPartyCharacter), warning.transform.Find("Grid").GetChild(0).GetComponent<UILabel>().text);
		warning.Message(TestGame.Button(warning.gameObject, "Yes"));
	}

	// The list's card at the index, as ObjectList.initList names it.
	internal static BaseCard Card(ObjectList list, int index)
	{
		// Looks through inactive cards too, and skips cards with no data, so only a filled card
		// named with the index counts. Assert.Fail throws, so the null return is never reached.
		foreach (BaseCard card in list.GetComponentsInChildren<BaseCard>(true))
		{
			if (card.gameObject.name == index.ToString() && card._data != null)
			{
				return card;
			}
		}
		Assert.Fail("no card " + index);
		return null;
	}

	[Fact]
	public void CharacterUpgradeTakesTheNewLevelFromTheReply()
	{
		PopupCharacterInfo info = OpenCharacterInfo();
		// The first card is Kato, the character with idx 4 whose level the test watches.
		TestGame.Press(Card(info.getCharacterList(), 0).GetComponent<UIButton>());
		Assert.Equal("LV.1. Kato", info.transform.Find("Info/TopLabel/Name").GetComponent<UILabel>().text);

		// Level 1 → 2 costs 10 of the guest's 5000 gold (characterUpgradePrice, job grade 1).
		info.Message(TestGame.Button(info.gameObject, "Upgrade"));
		PopupCharacterUpgrade upgrade = TownTests.Popup<PopupCharacterUpgrade>(PopupManager.PopupType.CharacterUpgrade);
		upgrade.Message(TestGame.Button(upgrade.gameObject, "Upgrade"));
		// Waits until the reply sets character 4 to level 2; the inventory is read, not the popup.
		Assert.True(TestGame.RunUntil(() => Global.Instance.GetInventory().GetCharacterData(4)._level == 2), "no upgrade");

		// 4990 is the 5000 gold less the 10 the upgrade cost.
		Assert.Equal(4990, Global.Instance._GameData._gold);
		// After the upgrade the popup moves on one step: before shows 2 and after shows 3.
		Assert.Equal("2", upgrade.transform.Find("BeforeInfo/TopLabel/Level").GetComponent<UILabel>().text);
		Assert.Equal("3", upgrade.transform.Find("AfterInfo/TopLabel/Level").GetComponent<UILabel>().text);

		// The list and the detail show the replied copy, and the promotion starts from its level.
		Assert.Equal("LV.2", Card(info.getCharacterList(), 0).transform.Find("On/Level").GetComponent<UILabel>().text);
		Assert.Equal("LV.2. Kato", info.transform.Find("Info/TopLabel/Name").GetComponent<UILabel>().text);
		upgrade.Message(TestGame.Button(upgrade.gameObject, "Close"));
		info.Message(TestGame.Button(info.gameObject, "Promotion"));
		PopupCharacterPromotion promotion = TownTests.Popup<PopupCharacterPromotion>(PopupManager.PopupType.CharacterPromotion);
		promotion.Message(TestGame.Button(promotion.gameObject, "Promotion"));
		// The promotion request carries the upgraded level 2, read from the WWWPromotionCharacter
		// component.
		Assert.Equal(2, WebConnector.Instance.GetComponent<WWWPromotionCharacter>()._inputParam._level);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void ItemListFillsItsCardsFromTheInventoryAndFilters()
	{
		TestGame.StartToWorld();
		WorldScene world = (WorldScene)SceneDirector.GetCurScene();
		TownTests.Press(world._globalMenu, world._globalMenu, "Item");
		PopupItemInfo popup = TownTests.Popup<PopupItemInfo>(PopupManager.PopupType.ItemInfo);
		ItemList list = popup.GetComponentInChildren<ItemList>();
		// With no filter the list shows one entry for each item the inventory counts.
		Assert.Equal(Global.Instance.GetInventory().GetItemCount(), list.GetViewListCount());

		// The equipment filter keeps the two type-1 items; the name sort starts descending.
		TownTests.Press(list, list, "TopButton/PositionSortSet/SortObj/Filter/Equip");
		Assert.Equal(2, list.GetViewListCount());
		Assert.Equal("Leather armor", popup.transform.Find("Info/Name").GetComponent<UILabel>().text);
		TownTests.Press(list, list, "TopButton/PositionSortSet/SortObj/Name");
		Assert.Equal("Iron sword", popup.transform.Find("Info/Name").GetComponent<UILabel>().text);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void CharacterBookListsTheAlbumCharactersByJob()
	{
		TestGame.StartToWorld();
		WorldScene world = (WorldScene)SceneDirector.GetCurScene();
		TownTests.Press(world._globalMenu, world._globalMenu, "Menu");
		PopupMenu menu = TownTests.Popup<PopupMenu>(PopupManager.PopupType.Menu);
		menu.Message(TestGame.Button(menu.gameObject, "CharacterBook"));
		PopupBookCharacter book = TownTests.Popup<PopupBookCharacter>(PopupManager.PopupType.BookCharacter);

		// 1001 (the lord) is not in the album; 1002..1005 are, in their order.
		Assert.Equal(new[] { 1002, 1003, 1004, 1005 }, BookCards<CharacterCard>(book));
		book.Message(TestGame.Button(book.gameObject, "Filter/Management"));
		// The Management filter leaves only 1005.
		Assert.Equal(new[] { 1005 }, BookCards<CharacterCard>(book));
		Assert.Empty(EngineLoop.Errors);
	}

	// The menu's book of that name.
	private static T OpenBook<T>(string name, PopupManager.PopupType type) where T : PopupBase
	{
		TestGame.StartToWorld();
		WorldScene world = (WorldScene)SceneDirector.GetCurScene();
		TownTests.Press(world._globalMenu, world._globalMenu, "Menu");
		PopupMenu menu = TownTests.Popup<PopupMenu>(PopupManager.PopupType.Menu);
		menu.Message(TestGame.Button(menu.gameObject, name));
		return TownTests.Popup<T>(type);
	}

	[Fact]
	public void MonsterBookListsTheAlbumMonstersByFightTypeAndOpensTheirDetail()
	{
		PopupBookMonster book = OpenBook<PopupBookMonster>("MonsterBook", PopupManager.PopupType.BookMonster);

		// Fight type 1: the album's four (not the golem); the first is shown with the one the guest holds.
		Assert.Equal(new[] { 2001, 2002, 2003, 2004 }, BookCards<MonsterCard>(book));
		Assert.Equal("LV.1 Slime", book.transform.Find("Info/Name").GetComponent<UILabel>().text);
		Assert.Equal("1", book.transform.Find("Info/Count").GetComponent<UILabel>().text);

		// A card, as the card prefab holds its button, chooses; the detail hides the book's spine until it closes.
		MonsterCard wyvern = System.Array.Find(book.GetComponentsInChildren<MonsterCard>(), c => c._data._designId == 2004);
		// Wires the card to the book's SelectObject, so pressing it picks that card.
		SceneDirector.BuildButtonMessage(wyvern.gameObject, book, "SelectObject");
		TestGame.Press(wyvern.GetComponent<UIButton>());
		Assert.Equal("LV.1 Wyvern", book.transform.Find("Info/Name").GetComponent<UILabel>().text);
		book.Message(TestGame.Button(book.gameObject, "BookInfo"));
		PopupBookMonsterDetail detail = TownTests.Popup<PopupBookMonsterDetail>(PopupManager.PopupType.BookMonsterDetail);
		Assert.False(book.transform.Find("SpinePosition").gameObject.activeSelf);
		detail.Message(TestGame.Button(detail.gameObject, "Close"));
		Assert.True(book.transform.Find("SpinePosition").gameObject.activeSelf);

		// Fight-type filter 2 has no album monster, so the list empties and the info panel hides.
		book.Message(FindDeep(book.transform, "Filter").Find("2").GetComponent<UIButton>());
		Assert.Empty(BookCards<MonsterCard>(book));
		Assert.False(book.transform.Find("Info").gameObject.activeSelf);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void ItemBookListsTheAlbumItemsByKindWithTheCountHeld()
	{
		PopupBookItem book = OpenBook<PopupBookItem>("ItemBook", PopupManager.PopupType.BookItem);

		// All: the album's five (not the currencies); Ore (type 2) holds the guest's ten of 3101.
		Assert.Equal(new[] { 3001, 3002, 3101, 3201, 3301 }, BookCards<ItemCard>(book));
		Assert.Equal(TableManager.String(206001), book.transform.Find("Info/Name").GetComponent<UILabel>().text);
		book.Message(TestGame.Button(book.gameObject, "Filter/Ore"));
		Assert.Equal(new[] { 3101 }, BookCards<ItemCard>(book));
		Assert.Equal(TableManager.String(206101), book.transform.Find("Info/Name").GetComponent<UILabel>().text);
		Assert.Equal("10", book.transform.Find("Info/Count").GetComponent<UILabel>().text);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void CharacterBookDetailShowsTheGradeColouredNameAndEveryGrade()
	{
		TestGame.StartToWorld();
		WorldScene world = (WorldScene)SceneDirector.GetCurScene();
		TownTests.Press(world._globalMenu, world._globalMenu, "Menu");
		PopupMenu menu = TownTests.Popup<PopupMenu>(PopupManager.PopupType.Menu);
		menu.Message(TestGame.Button(menu.gameObject, "CharacterBook"));
		PopupBookCharacter book = TownTests.Popup<PopupBookCharacter>(PopupManager.PopupType.BookCharacter);
		// The card named "1" is the second one, since cards are named by their index from 0; its
		// parent is wired to SelectObject.
		CharacterCard lia = System.Linq.Enumerable.First(book.GetComponentsInChildren<CharacterCard>(), card => card.name == "1");
		SceneDirector.BuildButtonMessage(lia.transform.parent.gameObject, book, "SelectObject");
		TestGame.Press(lia.GetComponent<UIButton>());

		// Lia (1003), the second card, in her job grade's colour; grades 1 to 7 with their promotions.
		PopupBookCharacterDetail detail = TownTests.Popup<PopupBookCharacterDetail>(PopupManager.PopupType.BookCharacterDetail);
		// [FFFFFF] and [-] are NGUI colour markup, which wraps the name in its grade's colour.
		Assert.Equal("LV1. [FFFFFF]Lia[-]", detail.transform.Find("Info/Name").GetComponent<UILabel>().text);
		Transform grades = detail.transform.Find("Info/PromotionGrid");
		Assert.Equal(7, grades.childCount);
		// The seventh grade row shows string 203007 in the same white markup.
		Assert.Equal("[FFFFFF]" + TableManager.String(203007) + "[-]", grades.Find("Promotion7/Label").GetComponent<UILabel>().text);
		Assert.Empty(EngineLoop.Errors);
	}

	// A button as the prefab has it, with no card script (a placeholder child would attach one when asked).
	private static UIButton PlainButton(Component parent, string name)
	{
		// Parented to the given popup, so the popup's Message gets a button with that name and no
		// card script on it.
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go.AddComponent<UIButton>();
	}

	// A message NGUI's UICamera sends to the touched object's scripts.
	private static void Send(MonoBehaviour target, string message, params object[] args)
	{
		// Walks from the runtime type up through each base type, asking only for the methods that
		// type itself declares, public or not. The nearest declaration wins, even when it is
		// private in a base class. Fails the test if no type declares the message.
		for (System.Type type = target.GetType(); type != null; type = type.BaseType)
		{
			System.Reflection.MethodInfo method = type.GetMethod(message, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly);
			if (method != null)
			{
				method.Invoke(target, args);
				return;
			}
		}
		Assert.Fail("no " + message);
	}

	private static Transform FindDeep(Transform root, string name)
	{
		// Searches inactive objects too, with the root included, and returns the first match in
		// the order GetComponentsInChildren gives.
		foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
		{
			if (t.name == name)
			{
				return t;
			}
		}
		Assert.Fail("no " + name);
		return null;
	}

	private static int[] BookCards<T>(PopupBase book) where T : BaseCard
	{
		System.Collections.Generic.List<int> ids = new System.Collections.Generic.List<int>();
		// Only active cards are read, since includeInactive is left false, and cards with no data
		// are skipped.
		foreach (T card in book.GetComponentsInChildren<T>())
		{
			if (card._data != null)
			{
				ids.Add(card._data._designId);
			}
		}
		return ids.ToArray();
	}

	[Fact]
	public void CharacterUpgradeIsRefusedWithoutGoldAndAtMaxLevel()
	{
		// The record leaves the guest no gold.
		using (new TestGame.Replies(TestGame.Record("\"_gold\":0")))
		{
			PopupCharacterInfo info = OpenCharacterInfo();
			TestGame.Press(Card(info.getCharacterList(), 0).GetComponent<UIButton>());
			info.Message(TestGame.Button(info.gameObject, "Upgrade"));
			PopupCharacterUpgrade upgrade = TownTests.Popup<PopupCharacterUpgrade>(PopupManager.PopupType.CharacterUpgrade);
			upgrade.Message(TestGame.Button(upgrade.gameObject, "Upgrade"));
			TestGame.RunFrames(30);
			// With no gold the upgrade is refused and character 4 stays at level 1.
			Assert.Equal(1, Global.Instance.GetInventory().GetCharacterData(4)._level);
			upgrade.Message(TestGame.Button(upgrade.gameObject, "Close"));
			TestGame.RunFrames(30);

			// Grade 1 ends at level 10 (characterGrade maxLevel).
			Global.Instance.GetInventory().GetCharacterData(4)._level = 10;
			info.Message(TestGame.Button(info.gameObject, "Upgrade"));
			Assert.Null(PopupManager.Instance.GetPopupScript<PopupCharacterUpgrade>(PopupManager.PopupType.CharacterUpgrade));
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void PromotionNeedsItsCostAndTakesTheGradeFromTheReply()
	{
		// Grade 2 costs 200 gold and two of item 3101: refused with 199 gold.
		PopupCharacterPromotion promotion;
		// 199 gold is one short of the 200 the promotion needs.
		using (new TestGame.Replies(TestGame.Record("\"_gold\":199")))
		{
			promotion = OpenPromotion();
			promotion.Message(TestGame.Button(promotion.gameObject, "Promotion"));
			TestGame.RunFrames(30);
			// After 30 frames character 4 is still grade 1.
			Assert.Equal(1, Global.Instance.GetInventory().GetCharacterData(4)._grade);
		}

		// Opened again outside the using block, so the start reply gives the usual 5000 gold.
		promotion = OpenPromotion();
		promotion.Message(TestGame.Button(promotion.gameObject, "Promotion"));
		Assert.True(TestGame.RunUntil(() => Global.Instance.GetInventory().GetCharacterData(4)._grade == 2), "no promotion");
		// Item 3101 falls from the guest's ten to 8, the two the promotion takes.
		Assert.Equal(8L, Global.Instance.GetInventory().GetItemCount(3101));
		// 4800 is the 5000 gold less the 200 for grade 2.
		Assert.Equal(4800, Global.Instance._GameData._gold);

		// The list and the detail show Kato's new grade.
		PopupCharacterInfo info = TownTests.Popup<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo);
		// The card's grade sprite becomes grade_02.
		Assert.Equal("grade_02", Card(info.getCharacterList(), 0).transform.Find("On/Grade").GetComponent<UISprite>().spriteName);
		// The detail shows the grade 2 name, string 203002.
		Assert.Equal(TableManager.String(203002), info.transform.Find("Info/TopLabel/Grade").GetComponent<UILabel>().text);
		Assert.Empty(EngineLoop.Errors);
	}

	// The promotion popup of the guest's first character, from the start.
	private static PopupCharacterPromotion OpenPromotion()
	{
		PopupCharacterInfo info = OpenCharacterInfo();
		TestGame.Press(Card(info.getCharacterList(), 0).GetComponent<UIButton>());
		info.Message(TestGame.Button(info.gameObject, "Promotion"));
		return TownTests.Popup<PopupCharacterPromotion>(PopupManager.PopupType.CharacterPromotion);
	}

	[Fact]
	public void SkillEnchantStopsAtTheTablesLastSkillLevel()
	{
		PopupCharacterInfo info = OpenCharacterInfo();
		TestGame.Press(Card(info.getCharacterList(), 0).GetComponent<UIButton>());
		// The card prefab as authored: its card script is a CharacterCard.
		ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard").AddComponent<CharacterCard>();
		// Presses the first skill card's onSkillEnchant in the info popup.
		TownTests.Press(info, info, "Info/Skill/Grid/skillCard1", "onSkillEnchant");
		PopupEnchantSkill popup = TownTests.Popup<PopupEnchantSkill>(PopupManager.PopupType.EnchantSkill);

		// The skills have level 1 rows only: the first slot is at its last level and is not enchanted.
		Assert.True(popup.transform.Find("SkillEnchantInfo/BottomInfo/MaxLevel").gameObject.activeSelf);
		popup.Message(TestGame.Button(popup.gameObject, "SkillEnchant"));
		TestGame.RunFrames(30);
		// The refused enchant leaves skill 1 of character 4 at enchant level 0.
		Assert.Equal(0, Global.Instance.GetInventory().GetCharacterData(4)._skill1EnchantLevel);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void CombineTakesExactlyItsSlotsOfMaterialAndGivesTheRepliedCharacter()
	{
		PopupCharacterInfo info = OpenCharacterInfo();
		Inventory inventory = Global.Instance.GetInventory();
		int count = inventory.GetCharacterCount();
		info.Message(TestGame.Button(info.gameObject, "Combine"));
		PopupCharacterCombine combine = TownTests.Popup<PopupCharacterCombine>(PopupManager.PopupType.CharacterCombine);
		// Takes the first three cards and records their idx before any is used up.
		BaseCard[] cards = { Card(combine.getCharacterList(), 0), Card(combine.getCharacterList(), 1), Card(combine.getCharacterList(), 2) };
		long[] idx = System.Array.ConvertAll(cards, c => c._data._idx);

		// Job grade 1 needs three materials (characterCombine): two are refused.
		TestGame.Press(cards[0].GetComponent<UIButton>());
		TestGame.Press(cards[1].GetComponent<UIButton>());
		// With only two chosen, the one-button message box comes up, and pressing its Yes opens no
		// confirmation box.
		combine.Message(PlainButton(combine, "Combine"));
		TestGame.Press(TestGame.Button(MsgBox.Instance.gameObject, "MsgBox_One_Parent/MsgBox_One/Yes"));
		Assert.Null(MsgBox.Instance.transform.Find("MsgBox_Two_Parent"));

		TestGame.Press(cards[2].GetComponent<UIButton>());
		combine.Message(PlainButton(combine, "Combine"));
		// With three chosen, the two-button box asks for confirmation, and its Yes leads to the
		// PVP party warning.
		TestGame.Press(TestGame.Button(MsgBox.Instance.gameObject, "MsgBox_Two_Parent/MsgBox_Two/Yes"));
		ConfirmPvpPartyWarning();
		// Waits for the replied character with idx 11 to reach the inventory.
		Assert.True(TestGame.RunUntil(() => inventory.GetCharacterData(11) != null), "no combine");
		// Three materials go and one character comes, so the count falls by 2.
		Assert.Equal(count - 2, inventory.GetCharacterCount());
		Assert.All(idx, i => Assert.Null(inventory.GetCharacterData(i)));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void CharacterSellRemovesTheChosenUnlessOneIsDeployed()
	{
		PopupCharacterInfo info = OpenCharacterInfo();
		Inventory inventory = Global.Instance.GetInventory();
		int count = inventory.GetCharacterCount();
		info.Message(TestGame.Button(info.gameObject, "Sell"));
		PopupCharacterSell sell = TownTests.Popup<PopupCharacterSell>(PopupManager.PopupType.CharacterSell);
		BaseCard first = Card(sell.getCharacterList(), 0);
		BaseCard second = Card(sell.getCharacterList(), 1);
		long firstIdx = first._data._idx;
		long secondIdx = second._data._idx;
		TestGame.Press(first.GetComponent<UIButton>());
		TestGame.Press(second.GetComponent<UIButton>());

		// A character working in the town may not be sold.
		inventory._townState._charSlot1 = firstIdx;
		sell.Message(TestGame.Button(sell.gameObject, "SellNow"));
		Assert.Null(PopupManager.Instance.GetPopupScript<PopupCharacterSellConfirm>(PopupManager.PopupType.CharacterSellConfirm));

		// Clearing the slot lets the same choice go on to the sell confirmation.
		inventory._townState._charSlot1 = 0;
		sell.Message(TestGame.Button(sell.gameObject, "SellNow"));
		PopupCharacterSellConfirm confirm = TownTests.Popup<PopupCharacterSellConfirm>(PopupManager.PopupType.CharacterSellConfirm);
		confirm.Message(TestGame.Button(confirm.gameObject, "Ok"));
		ConfirmPvpPartyWarning();
		// Waits for both chosen characters to leave the inventory.
		Assert.True(TestGame.RunUntil(() => inventory.GetCharacterCount() == count - 2), "not sold");
		Assert.Null(inventory.GetCharacterData(firstIdx));
		Assert.Null(inventory.GetCharacterData(secondIdx));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void DungeonBookShowsTheAlbumDungeonsOfTheChosenAttribute()
	{
		TestGame.StartToWorld();
		WorldScene world = (WorldScene)SceneDirector.GetCurScene();
		TownTests.Press(world._globalMenu, world._globalMenu, "Menu");
		PopupMenu menu = TownTests.Popup<PopupMenu>(PopupManager.PopupType.Menu);
		// The prefabs as authored: the list's rows wrap under ScrollView/Col, and a card holds its button.
		ResManager.GetObject("Prefab/Object/", "Prefab_BookDungeonList").transform.Find("ScrollView/Col").gameObject.AddComponent<UIWrapContent>();
		ResManager.GetObject("Prefab/Object/", "Prefab_DungeonCard").GetComponent<UIButton>();
		menu.Message(TestGame.Button(menu.gameObject, "DungeonBook"));
		PopupBookDungeon book = TownTests.Popup<PopupBookDungeon>(PopupManager.PopupType.BookDungeon);
		UILabel name = book.transform.Find("Info/TopLabel/Name").GetComponent<UILabel>();

		// Fire lists the attribute-1 dungeon, Water the attribute-2 one; the first card is shown.
		Assert.Equal("Slime cave", name.text);
		book.Message(FindDeep(book.transform, "Water").GetComponent<UIButton>());
		Assert.Equal("Wolf den", name.text);

		// A card of a row copied from the template that the book wired presses as itself.
		Transform card = book.transform.Find("PositionList").GetComponentInChildren<UIWrapContent>().transform.GetChild(0).GetChild(0);
		Assert.Equal("0", card.name);
		TestGame.Press(card.GetComponent<UIButton>());
		// Pressing the card marks it with its Select object.
		Assert.True(card.Find("Select").gameObject.activeSelf);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void FortressBookShowsTheFortsOfTheChosenAttribute()
	{
		TestGame.StartToWorld();
		WorldScene world = (WorldScene)SceneDirector.GetCurScene();
		TownTests.Press(world._globalMenu, world._globalMenu, "Menu");
		PopupMenu menu = TownTests.Popup<PopupMenu>(PopupManager.PopupType.Menu);
		// The fortress book uses the same list prefab, so it gets the same wrap content.
		ResManager.GetObject("Prefab/Object/", "Prefab_BookDungeonList").transform.Find("ScrollView/Col").gameObject.AddComponent<UIWrapContent>();
		menu.Message(TestGame.Button(menu.gameObject, "FortressBook"));
		PopupBookFortress book = TownTests.Popup<PopupBookFortress>(PopupManager.PopupType.BookFortress);

		// No fort has the fire attribute; Goblin fort (4101) is of the forest.
		Assert.True(FindDeep(book.transform, "Nothing").gameObject.activeSelf);
		book.Message(FindDeep(book.transform, "Forest").GetComponent<UIButton>());
		Assert.False(FindDeep(book.transform, "Nothing").gameObject.activeSelf);
		Assert.Equal("Goblin fort", book.transform.Find("Info/TopLabel/Name").GetComponent<UILabel>().text);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void MonsterBookDetailTellsWhereTheMonsterIsFound()
	{
		TestGame.StartToWorld();
		WorldScene world = (WorldScene)SceneDirector.GetCurScene();
		TownTests.Press(world._globalMenu, world._globalMenu, "Monster");
		PopupMonster monsters = TownTests.Popup<PopupMonster>(PopupManager.PopupType.Monster);
		// The monster list's first card; its detail names the Wyvern.
		BaseCard card = Card(monsters.getMonsterList(), 0);
		TestGame.Press(card.GetComponent<UIButton>());
		monsters.Message(TestGame.Button(monsters.gameObject, "BookInfo"));
		PopupBookMonsterDetail detail = TownTests.Popup<PopupBookMonsterDetail>(PopupManager.PopupType.BookMonsterDetail);
		Assert.Equal("LV.1 Wyvern", detail.transform.Find("Info/Name").GetComponent<UILabel>().text);

		detail.Message(TestGame.Button(detail.gameObject, "DropInfoBtn"));
		PopupBookMonsterDrop drop = TownTests.Popup<PopupBookMonsterDrop>(PopupManager.PopupType.BookMonsterDrop);
		// The Wyvern (2004) is explored in Stone pass (world 3), which the guest has not visited.
		Assert.StartsWith("Found in [u][url=1,3]Stone pass[/url][/u]", drop.transform.Find("ScrollView/Label").GetComponent<UILabel>().text);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void EnchantOffersOnlyTheSameCharacterAndNeedsOne()
	{
		PopupCharacterInfo info = OpenCharacterInfo();
		TestGame.Press(Card(info.getCharacterList(), 0).GetComponent<UIButton>());
		info.Message(TestGame.Button(info.gameObject, "Enchant"));
		PopupEnchant enchant = TownTests.Popup<PopupEnchant>(PopupManager.PopupType.Enchant);

		// The guest has one Kato: no material is offered and the enchant is refused.
		Assert.Equal(0, enchant.GetComponentInChildren<CharacterList>(true).GetViewListCount());
		Assert.True(enchant.transform.Find("CharacterEnchant/NoData").gameObject.activeSelf);
		enchant.Message(TestGame.Button(enchant.gameObject, "Enchant"));
		TestGame.RunFrames(30);
		// No delete confirmation opens, and the enchant level stays 0.
		Assert.Null(PopupManager.Instance.GetPopupScript<PopupDeleteObjectConfirm>(PopupManager.PopupType.DeleteObjectConfirm));
		Assert.Equal(0, Global.Instance.GetInventory().GetCharacterData(4)._enchantLevel);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void EnchantTakesTheMaterialAndClosesAtTheLastEnchantLevel()
	{
		PopupCharacterInfo info = OpenCharacterInfo();
		Inventory inventory = Global.Instance.GetInventory();
		// Chooses the card of the character with idx 1.
		TestGame.Press(System.Array.Find(info.getCharacterList().GetComponentsInChildren<BaseCard>(true), c => c._data != null && c._data._idx == 1).GetComponent<UIButton>());
		info.Message(TestGame.Button(info.gameObject, "Enchant"));
		PopupEnchant enchant = TownTests.Popup<PopupEnchant>(PopupManager.PopupType.Enchant);

		// The guest's other Bran (2) is the material; level 1 is the table's last enchant of 1002.
		TestGame.Press(Card(enchant.GetComponentInChildren<CharacterList>(true), 0).GetComponent<UIButton>());
		enchant.Message(TestGame.Button(enchant.gameObject, "Enchant"));
		ConfirmPvpPartyWarning();
		// Waits until character 1 reaches enchant level 1; the material, character 2, is then
		// gone.
		Assert.True(TestGame.RunUntil(() => inventory.GetCharacterData(1)._enchantLevel == 1), "no enchant");
		Assert.Null(inventory.GetCharacterData(2));
		// Item 3101 falls from the guest's ten to 8.
		Assert.Equal(8L, inventory.GetItemCount(3101));
		// After 30 frames the enchant popup must have closed by itself.
		TestGame.RunFrames(30);
		Assert.Null(PopupManager.Instance.GetPopupScript<PopupEnchant>(PopupManager.PopupType.Enchant));

		// The material has left the list; the detail shows +1 and, at the last level, refuses another enchant.
		Assert.DoesNotContain(info.getCharacterList().GetComponentsInChildren<BaseCard>(true), c => c._data != null && c._data._idx == 2);
		// The enchant label is string 52695 formatted with 1.
		Assert.Equal(string.Format(TableManager.String(52695), 1), info.transform.Find("Info/TopLabel/Enchant2Label").GetComponent<UILabel>().text);
		info.Message(TestGame.Button(info.gameObject, "Enchant"));
		Assert.Null(PopupManager.Instance.GetPopupScript<PopupEnchant>(PopupManager.PopupType.Enchant));
		// A further Enchant opens nothing and shows string 53567 as the last instance message.
		Assert.Equal(TableManager.String(53567), WorldMapTests.LastInstanceMsg());
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void GradeSixAndSevenCharactersOpenTheirDetail()
	{
		// Entries 2 and 3 of the character reply get grades 7 and 6, which reorders the
		// grade-sorted list.
		using (new TestGame.Replies(TestGame.Reply("content/character/getCharacter", r => { r["_listData"][2]["_grade"] = 7; r["_listData"][3]["_grade"] = 6; })))
		{
			// Sorted by grade, Lia (grade 7) is chosen first, then Kato (grade 6) is pressed.
			PopupCharacterInfo info = OpenCharacterInfo();
			UILabel grade = info.transform.Find("Info/TopLabel/Grade").GetComponent<UILabel>();
			Assert.Equal(TableManager.String(203007), grade.text);
			Assert.Equal("job_grade_back_7", info.transform.Find("Info/CharacterBack").GetComponent<UISprite>().spriteName);
			// The second card, index 1, is Kato, and the grade label changes to string 203006.
			TestGame.Press(Card(info.getCharacterList(), 1).GetComponent<UIButton>());
			Assert.Equal(TableManager.String(203006), grade.text);
			Assert.Empty(EngineLoop.Errors);
		}
	}

	[Fact]
	public void HonorVestitureListsEachWorldAndOpensThePromotionThatExists()
	{
		PopupCharacterInfo info = OpenCharacterInfo();
		TestGame.Press(Card(info.getCharacterList(), 0).GetComponent<UIButton>());
		info.Message(TestGame.Button(info.gameObject, "HonorVestiture"));
		PopupHonorVestiture popup = TownTests.Popup<PopupHonorVestiture>(PopupManager.PopupType.HonorVestiture);
		TestGame.RunFrames(2);

		// The main world is named after the town; it has a level-1 title (paid with 3101 and a Bran), Akeatalos none.
		Transform main = popup.transform.Find("ScrollView/Grid/Default");
		Transform other = popup.transform.Find("ScrollView/Grid/Akeatalos");
		Assert.Equal("Guest Town", main.Find("Name").GetComponent<UILabel>().text);
		Assert.True(main.Find("LevelUp").gameObject.activeSelf);
		Assert.False(main.Find("Max").gameObject.activeSelf);
		Assert.True(other.Find("Max").gameObject.activeSelf);

		// Pressing the Akeatalos row, which has no title to gain, opens no promotion; pressing the
		// main row opens it.
		TestGame.Press(other.GetComponent<UIButton>());
		Assert.Null(PopupManager.Instance.GetPopupScript<PopupHonorVestiturePromotion>(PopupManager.PopupType.HonorVestiturePromotion));
		TestGame.Press(main.GetComponent<UIButton>());
		TownTests.Popup<PopupHonorVestiturePromotion>(PopupManager.PopupType.HonorVestiturePromotion);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void HonorVestitureShowsTheTitleHeldInTheMainWorld()
	{
		// Kato holds the first title of world 0.
		using TestGame.Replies replies = new TestGame.Replies(TestGame.Reply("content/character/getCharacter", r => r["_listData"][3]["_honorVestiture0"] = 1));
		PopupCharacterInfo info = OpenCharacterInfo();
		TestGame.Press(Card(info.getCharacterList(), 0).GetComponent<UIButton>());
		info.Message(TestGame.Button(info.gameObject, "HonorVestiture"));
		PopupHonorVestiture popup = TownTests.Popup<PopupHonorVestiture>(PopupManager.PopupType.HonorVestiture);
		TestGame.RunFrames(2);

		// The main row's LV label joins honor 1's name and sub name with a space, and that row
		// shows Max.
		DesignHonor honor = TableManager.Instance.GetDesignHonor(1);
		Transform main = popup.transform.Find("ScrollView/Grid/Default");
		Assert.Equal(TableManager.String(honor._name) + " " + TableManager.String(honor._subName), main.Find("LV").GetComponent<UILabel>().text);
		Assert.True(main.Find("Max").gameObject.activeSelf);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void HoldingAnItemCardShowsWhereItDrops()
	{
		TestGame.StartToWorld();
		WorldScene world = (WorldScene)SceneDirector.GetCurScene();
		TownTests.Press(world._globalMenu, world._globalMenu, "Item");
		PopupItemInfo popup = TownTests.Popup<PopupItemInfo>(PopupManager.PopupType.ItemInfo);
		BaseCard card = Card(popup.GetComponentInChildren<ItemList>(), 0);

		// A hold on the card (Small potion, first by the sort), then a tap on the drop text's link.
		Send(card, "OnPress", true);
		TestGame.RunFrames(3);
		// The tooltip component sits on the item popup itself and is active after three frames.
		ItemCardDropToolTip tip = popup.GetComponent<ItemCardDropToolTip>();
		Assert.True(tip._isActive);
		Assert.Equal("Small potion", tip._toolTipObj.transform.Find("Info/Name").GetComponent<UILabel>().text);
		UILabel drop = tip._toolTipObj.transform.Find("Info/ScrollView/Label").GetComponent<UILabel>();
		// Explored in the Meadow (world 1, where the guest has been) and sold by shop 10002 (category Etc = 2); the
		// open places come first, and a tap follows the first link.
		Assert.StartsWith("Lately found in [u][url=1,1]Meadow[/url][/u]", drop.text);
		Assert.Contains("[url=10,2]", drop.text);
		// Calling the TextLink's OnClick follows the first link, which opens the Search popup.
		Send(drop.GetComponent<TextLink>(), "OnClick");
		TownTests.Popup<PopupSearch>(PopupManager.PopupType.Search);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void ItemSellSellsTheStackDraggedOntoTheSellArea()
	{
		TestGame.StartToWorld();
		// The prefabs as authored: a card is a button with its collider, the sell area a trigger beside the list.
		ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard").GetComponent<BoxCollider>();
		Transform area = ResManager.GetObject("Popup/", "Prefab_Popup_ItemSell").transform.Find("SellArea");
		// Making the sell area a trigger and moving it sideways keeps it apart from the list.
		area.GetComponent<BoxCollider>().isTrigger = true;
		area.localPosition = new Vector3(1.5f, 0f, 0f);
		WorldScene world = (WorldScene)SceneDirector.GetCurScene();
		TownTests.Press(world._globalMenu, world._globalMenu, "Item");
		PopupItemInfo items = TownTests.Popup<PopupItemInfo>(PopupManager.PopupType.ItemInfo);
		items.Message(TestGame.Button(items.gameObject, "Sell"));
		PopupItemSell sell = TownTests.Popup<PopupItemSell>(PopupManager.PopupType.ItemSell);
		BaseCard card = Card(sell.GetComponentInChildren<ItemList>(), 0);
		// The first card of the sell list is item 104.
		Assert.Equal(104, card._data._idx);

		// Held on the card (the screen's middle) until the copy has grown, dragged onto the area and let go.
		Input.SetTouches(new Touch { position = new Vector2(640f, 360f) });
		Send(card, "OnPress", true);
		TestGame.RunFrames(25);
		// Then it moves to 1180,360 for two frames, is lifted, and both the card and its
		// ItemSellDuplicate get OnPress(false).
		Input.SetTouches(new Touch { position = new Vector2(1180f, 360f) });
		TestGame.RunFrames(2);
		Input.SetTouches();
		Send(card, "OnPress", false);
		Send(card.GetComponent<ItemSellDuplicate>(), "OnPress", false);
		TestGame.RunFrames(5);

		// The five small potions sell for 10 each.
		PopupBuySell confirm = TownTests.Popup<PopupBuySell>(PopupManager.PopupType.BuySell);
		Assert.Equal("50", confirm.transform.Find("Price/Label2").GetComponent<UILabel>().text);
		confirm.Message(TestGame.Button(confirm.gameObject, "Ok"));
		// 5050 is the 5000 gold plus 50 for the five potions.
		Assert.True(TestGame.RunUntil(() => Global.Instance._GameData._gold == 5050), "not sold");
		// Item 104 leaves the inventory, and neither the sell list's first card nor the item info
		// shows it any more.
		Assert.Null(Global.Instance.GetInventory().GetItemData(104));
		Assert.NotEqual(104, Card(sell.GetComponentInChildren<ItemList>(), 0)._data._idx);
		Assert.NotEqual("Small potion", items.transform.Find("Info/Name").GetComponent<UILabel>().text);
		Assert.Empty(EngineLoop.Errors);
	}
}
