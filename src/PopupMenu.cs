/*
 * Builds the main menu's button layout and turns each button press into an action. InitPopup shows
 * the Help entry in the top grid and the FortressBook entry in the bottom grid only when game
 * config allows it, then re-lays out both grids. Message reads the pressed button's GameObject
 * name. Close and No close the menu. Notice, Event and Help open a configured URL, but only on
 * mobile. Each book or option button opens its popup, initializes it and then closes this menu.
 */
using System;
using UnityEngine;

public class PopupMenu : PopupBase
{

	public void InitPopup()
	{
		UIGrid _grid1 = transform.Find("Grid_Top").GetComponent<UIGrid>();
		UIGrid _grid2 = transform.Find("Grid_Bottom").GetComponent<UIGrid>();

		// Help is shown only when the config string is exactly "1"; any other value hides it.
		bool isNotice = TableManager.Instance.GetGameConfig("BUTTON_HELP") == "1" ? true : false;
		_grid1.transform.Find("Help").gameObject.SetActive(isNotice);
		// Re-lays out the grid after the visibility change so the remaining buttons are
		// repositioned.
		_grid1.Reposition();

		// int.Parse throws if the config value is not an integer.
		int index = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_SUPPRESSOR"));
		DesignHonor level = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
		// Example: with a config value of 3, an honor level index of 2 hides FortressBook, and an
		// index of 3 or higher shows it.
		_grid2.transform.Find("FortressBook").gameObject.SetActive(index <= level._index);
		_grid2.Reposition();


	}

	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("No")
			|| btn.gameObject.name.Equals("Close"))
		{
			// The return stops the name checks below from running once the menu is closing.
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
			return;
		} 
		
		if (btn.gameObject.name.Equals("Notice"))
		{
			string url = TableManager.Instance.GetGameConfig("LINK_MENUNOTICE");
			// On non-mobile platforms the URL is read but nothing is shown, and the menu stays
			// open.
			if (Application.isMobilePlatform)
				HelpShiftManager.Instance.ShowUrl(url);
		}
		else if(btn.gameObject.name.Equals("Event"))
		{
			string url = TableManager.Instance.GetGameConfig("LINK_EVENT");
			if (Application.isMobilePlatform)
				HelpShiftManager.Instance.ShowUrl(url);
		}
		else if (btn.gameObject.name.Equals("Option"))
		{
			// The new popup is shown and initialized before this menu is closed; each book branch
			// below follows the same order.
			PopupOption popup = PopupManager.Instance.Show<PopupOption>(PopupManager.PopupType.Option, Define.PopupAnimation.Open, true);
			popup.InitPopup();
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if (btn.gameObject.name.Equals("DungeonBook"))
		{
			PopupBookDungeon popup = PopupManager.Instance.Show<PopupBookDungeon>(PopupManager.PopupType.BookDungeon, Define.PopupAnimation.Open, true);
			popup.InitPopup(0, false);
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("ItemBook"))
		{
			PopupBookItem popup = PopupManager.Instance.Show<PopupBookItem>(PopupManager.PopupType.BookItem, Define.PopupAnimation.Open, true);
			popup.InitPopup(0);
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if (btn.gameObject.name.Equals("MonsterBook"))
		{
			PopupBookMonster popup = PopupManager.Instance.Show<PopupBookMonster>(PopupManager.PopupType.BookMonster, Define.PopupAnimation.Open, true);
			popup.InitPopup();
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if (btn.gameObject.name.Equals("CharacterBook"))
		{
			PopupBookCharacter popup = PopupManager.Instance.Show<PopupBookCharacter>(PopupManager.PopupType.BookCharacter, Define.PopupAnimation.Open, true);
			popup.InitPopup();
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("Help"))
		{
			string url = TableManager.Instance.GetGameConfig("LINK_HELP");
			if (Application.isMobilePlatform)
				HelpShiftManager.Instance.ShowUrl(url);
		}
		else if(btn.gameObject.name.Equals("FortressBook"))
		{
			PopupBookFortress popup = PopupManager.Instance.Show<PopupBookFortress>(PopupManager.PopupType.BookFortress, Define.PopupAnimation.Open, true);
			popup.InitPopup(0, false);
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
	}
}
