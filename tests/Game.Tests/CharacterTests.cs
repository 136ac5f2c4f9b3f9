using UnityEngine;
using Xunit;

public class CharacterTests
{
	private static PopupCharacterInfo OpenCharacterInfo()
	{
		TestGame.StartToWorld();
		WorldScene world = (WorldScene)SceneDirector.GetCurScene();
		TownTests.Press(world._globalMenu, world._globalMenu, "Inventory");
		return TownTests.Popup<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo);
	}

	// The list's card at the index, as ObjectList.initList names it.
	internal static BaseCard Card(ObjectList list, int index)
	{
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
		TestGame.Press(Card(info.getCharacterList(), 0).GetComponent<UIButton>());
		Assert.Equal("LV.1. Kato", info.transform.Find("Info/TopLabel/Name").GetComponent<UILabel>().text);

		// The guest starts without gold; level 1 → 2 costs 10 (characterUpgradePrice, job grade 1).
		Global.Instance._GameData._gold = 1000;
		info.Message(TestGame.Button(info.gameObject, "Upgrade"));
		PopupCharacterUpgrade upgrade = TownTests.Popup<PopupCharacterUpgrade>(PopupManager.PopupType.CharacterUpgrade);
		upgrade.Message(TestGame.Button(upgrade.gameObject, "Upgrade"));
		Assert.True(TestGame.RunUntil(() => Global.Instance.GetInventory().GetCharacterData(4)._level == 2), "no upgrade");

		Assert.Equal(990, Global.Instance._GameData._gold);
		Assert.Equal("2", upgrade.transform.Find("BeforeInfo/TopLabel/Level").GetComponent<UILabel>().text);
		Assert.Equal("3", upgrade.transform.Find("AfterInfo/TopLabel/Level").GetComponent<UILabel>().text);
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
		Assert.Equal(new[] { 1002, 1003, 1004, 1005 }, BookCards(book));
		book.Message(TestGame.Button(book.gameObject, "Filter/Management"));
		Assert.Equal(new[] { 1005 }, BookCards(book));
		Assert.Empty(EngineLoop.Errors);
	}

	private static int[] BookCards(PopupBookCharacter book)
	{
		System.Collections.Generic.List<int> ids = new System.Collections.Generic.List<int>();
		foreach (CharacterCard card in book.GetComponentsInChildren<CharacterCard>())
		{
			if (card._data != null)
			{
				ids.Add(card._data._designId);
			}
		}
		return ids.ToArray();
	}
}
