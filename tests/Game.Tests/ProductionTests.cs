/*
 * Drives the town's production popups end to end and checks the production request they send.
 * Three tests enter World, change to the Town scene, place facility 7004 or 7005 on slot 3 through
 * the inventory's SetTown, and press that slot's info button to open the facility popup. The
 * fourth test reaches the same popup from an item card's drop tip in the item list. Buttons are
 * handed to the popups' Message handlers, and the WWWProductionTown component on the web connector
 * is read back for the facility, production, craft count and material lists it carries. Each test
 * ends by checking that the engine loop logged no errors.
 */
using UnityEngine;
using Xunit;

public class ProductionTests
{
	// The town with a production facility on slot 3 (as the town reply hands it in), and its info button pressed.
	private static T OpenFacility<T>(int facilityId, PopupManager.PopupType type) where T : PopupBase
	{
		// StartToWorld leaves World current; its global menu's Town button starts the change,
		// RunUntil waits for TownScene, and five more frames let the town build before the slot is
		// looked up.
		TestGame.StartToWorld();
		WorldScene world = (WorldScene)SceneDirector.GetCurScene();
		TownTests.Press(world._globalMenu, world._globalMenu, "Town");
		Assert.True(TestGame.RunUntil(() => SceneDirector.GetCurScene() is TownScene), "no Town scene");
		TestGame.RunFrames(5);
		// SetTown runs once Town is current, and slot 3 must match the Slot/3 path found below or
		// Find returns nothing to press.
		Global.Instance.GetInventory().SetTown(new GetTownPramOutPutData { _idx = 503, _facilityId = facilityId, _slot = 3, _level = 1 });

		TownScene town = (TownScene)SceneDirector.GetCurScene();
		Transform slot = town._townRoot.transform.Find("BackgroundRoot/Town/Slot/3");
		// FacilityMenu becomes the Message target for buttons under the slot, then its info button
		// is pressed and Popup<T> returns the popup of the asked type.
		TownTests.Press(slot, slot.GetComponent<FacilityMenu>(), "Menu/info_circle");
		return TownTests.Popup<T>(type);
	}

	// An engine message (NGUI's OnPress/OnClick) sent to a script.
	private static void Send(MonoBehaviour target, System.Type type, string message, params object[] args)
	{
		// Reflection reaches the non-public instance handler; an empty args list is passed as null
		// so a parameterless handler like OnClick can be invoked.
		type.GetMethod(message, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(target, args.Length == 0 ? null : args);
	}

	private static WWWProductionTown Sent()
	{
		// Returns the request component that a sent production request leaves on the connector;
		// tests assert null here to prove a press sent nothing.
		return WebConnector.Instance.GetComponent<WWWProductionTown>();
	}

	[Fact]
	public void FacilityProductionSpendsTheMaterialsTheReplyNames()
	{
		PopupFacility popup = OpenFacility<PopupFacility>(7004, PopupManager.PopupType.Facility);
		Assert.Equal("Workshop", popup.transform.Find("Title/Label").GetComponent<UILabel>().text);

		// With no item picked, MakeItemBtn sends production 2 for facility 7004.
		popup.Message(TestGame.Button(popup.gameObject, "MakeItemBtn"));
		Assert.Equal(7004, Sent()._inputParam._facilityId);
		Assert.Equal(2, Sent()._inputParam._productionId);

		Inventory inventory = Global.Instance.GetInventory();
		// The reply is handled over later frames, so RunUntil waits for item 3201 to reach 6
		// before item 3101 is checked at 7.
		Assert.True(TestGame.RunUntil(() => inventory.GetItemCount(3201) == 6), "no production");
		Assert.Equal(7L, inventory.GetItemCount(3101));
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void EquipmentSpentInProductionIsPickedFromTheInventory()
	{
		PopupFacility popup = OpenFacility<PopupFacility>(7004, PopupManager.PopupType.Facility);
		// The armor is made from the sword (equipment), which the player picks first.
		popup.SelectItem(TestGame.Button(popup.transform.Find("ItemList/ScrollView/Grid").gameObject, "3"));
		// Production 3 spends equipment, so this press opens the equipment selection instead of
		// sending, and Sent() is still null.
		popup.Message(TestGame.Button(popup.gameObject, "MakeItemBtn"));
		Assert.Null(Sent());

		PopupItemUpgradeSelect select = TownTests.Popup<PopupItemUpgradeSelect>(PopupManager.PopupType.ItemUpgrade_Select);
		// Ten frames let the selection list fill before Select is pressed.
		TestGame.RunFrames(10);
		select.Message(TestGame.Button(select.gameObject, "Select"));
		Assert.Equal(3, Sent()._inputParam._productionId);
		// The equipment goes out as two parallel lists: design id 3001 and the held item's idx
		// 101.
		Assert.Equal(new[] { 3001 }, Sent()._inputParam._materialEquipItemIdList);
		Assert.Equal(new[] { 101L }, Sent()._inputParam._materialEquipItemIdxList);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void CraftCountBeyondTheHeldMaterialsIsRefused()
	{
		PopupFacility2 popup = OpenFacility<PopupFacility2>(7005, PopupManager.PopupType.Facility2);
		UIButton plus = TestGame.Button(popup.gameObject, "Plus");
		// Two Plus presses take the craft count from 1 to 3, which at 4 ore each needs the 12
		// named below.
		popup.Message(plus);
		popup.Message(plus);
		// 3 crafts need 12 ore; the guest holds 10.
		popup.Message(TestGame.Button(popup.gameObject, "MakeItemBtn"));
		Assert.Null(Sent());

		// Minus brings the count to 2, needing 8 ore of the 10 held, so this time the request goes
		// out with craft count 2 for production 4.
		popup.Message(TestGame.Button(popup.gameObject, "Minus"));
		popup.Message(TestGame.Button(popup.gameObject, "MakeItemBtn"));
		Assert.Equal(4, Sent()._inputParam._productionId);
		Assert.Equal(2, Sent()._inputParam._craftCount);
		Assert.Empty(EngineLoop.Errors);
	}

	[Fact]
	public void TheDropTipOfAProducedItemLeadsToItsFacility()
	{
		TestGame.StartToWorld();
		// Here the facility is set before the item list opens, so the drop tip can link to a built
		// workshop.
		Global.Instance.GetInventory().SetTown(new GetTownPramOutPutData { _idx = 503, _facilityId = 7004, _slot = 3, _level = 1 });
		WorldScene world = (WorldScene)SceneDirector.GetCurScene();
		TownTests.Press(world._globalMenu, world._globalMenu, "Item");
		PopupItemInfo items = TownTests.Popup<PopupItemInfo>(PopupManager.PopupType.ItemInfo);
		// Inactive cards are included (true) and cards with no data are skipped while looking for
		// design 3002.
		BaseCard card = System.Array.Find(items.GetComponentsInChildren<BaseCard>(true), c => c._data != null && c._data._designId == 3002);

		// A hold on the Leather armor card, then a tap on the drop text's link to the built workshop (type 3).
		Send(card, typeof(BaseCard), "OnPress", true);
		// Three frames let the hold raise the drop tool tip before its label is read.
		TestGame.RunFrames(3);
		UILabel drop = items.GetComponent<ItemCardDropToolTip>()._toolTipObj.transform.Find("Info/ScrollView/Label").GetComponent<UILabel>();
		Assert.StartsWith("Made in [u][url=6,7004]Workshop[/url][/u] of your town", drop.text);
		// Clicking the label's TextLink follows the link in its text and opens the Facility popup
		// straight from the item list.
		Send(drop.GetComponent<TextLink>(), typeof(TextLink), "OnClick");
		PopupFacility popup = TownTests.Popup<PopupFacility>(PopupManager.PopupType.Facility);
		// It opens with the armor's production (3) chosen.
		Assert.Equal("Leather armor", popup.transform.Find("Infomation/On/Name/Label").GetComponent<UILabel>().text);
		Assert.Empty(EngineLoop.Errors);
	}
}
