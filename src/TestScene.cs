/*
 * A developer scene for showing result popups and effects on demand. InitScene loads sounds,
 * languages and every data table; after the tables finish it seeds one dungeon and one character.
 * Named UI buttons then send Message, which sets up sample game data for the pressed button's name
 * and opens the matching popup. Buttons do nothing until loading ends.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class TestScene : SceneBase
{
	private bool _tableLoad;

	public override void InitScene()
	{
		InitSceneStart();

		// The buttons under _root are bound to Message before loading starts, so _tableLoad is
		// what keeps early clicks from doing anything.
		SceneDirector.BuildButtonMessage(_root, this, "Message");
		SceneDirector.Instance.InitSceneDirector();

		SoundManager.Instance.LoadSound();

		TableManager.Instance.LoadCommonLanguage();
		TableManager.Instance.InitData();
		StartCoroutine(LoadTable());

		InitSceneEnd();
	}

	/// <summary>
	/// Each table loader is a coroutine, and they run one after another in list order. TableLoadEnd
	/// is scheduled only after the last one finishes.
	/// </summary>
	IEnumerator LoadTable()
	{
		List<TableManager.TableLoadDelegate> tableLoadList = TableManager.Instance.GetTableLoadList();
		foreach (TableManager.TableLoadDelegate del in tableLoadList)
		{
			yield return StartCoroutine(del());
		}

		Invoke("TableLoadEnd", 0.1f);

		yield return null;
	}

	private void TableLoadEnd()
	{
		TableManager.Instance.TableLoadEnd();
		Global.Instance.Init();
		// Sample inventory: dungeon idx 1 with design 10, and character idx 1 with design 1, grade
		// 2, level 10. Global.Instance.Init runs first, and these are added after it.
		Dungeon dungeon = new Dungeon();
		dungeon._idx = 1;
		dungeon._dungeonId = 10;
		dungeon._extend = 1;
		Global.Instance.GetInventory().SetDungeon(dungeon);
		Character character = new Character();
		character._idx = 1;
		character._designId = 1;
		character._grade = 2;
		character._level = 10;
		Global.Instance.GetInventory().AddCharacter(character);

		// This is set last, so Message starts responding only after the tables are finalised and
		// the sample data is in place.
		_tableLoad = true;
		Log.Normal("Complete TestScene!!");
	}

	public override void EnterScene()
	{
		EnterSceneStart();

		EnterSceneEnd();
	}

	private void Message(UIButton btn)
	{
		if (false == _tableLoad)
		{
			return;
		}
		if (true == btn.gameObject.name.Equals("RankUp"))
		{
			// Rank up goes from 1 to 100 points; RankDown swaps the two values. The honor buttons
			// do the same from 1 to 1000.
			Global.Instance._GameData._prevRankPoint = 1;
			Global.Instance._GameData._curRankPoint = 1 + 99;
			PopupRankUp popup = PopupManager.Instance.Show<PopupRankUp>(PopupManager.PopupType.RankUp, Define.PopupAnimation.Open);
			popup.RankChange();
		}
		else if (true == btn.gameObject.name.Equals("RankDown"))
		{
			Global.Instance._GameData._prevRankPoint = 1 + 99;
			Global.Instance._GameData._curRankPoint = 1;
			PopupRankUp popup = PopupManager.Instance.Show<PopupRankUp>(PopupManager.PopupType.RankUp, Define.PopupAnimation.Open);
			popup.RankChange();
		}
		else if (true == btn.gameObject.name.Equals("HonorUp"))
		{
			Global.Instance._GameData._prevHonorPoint = 1;
			Global.Instance._GameData._honorPoint = 1 + 999;
			PopupRankUp popup = PopupManager.Instance.Show<PopupRankUp>(PopupManager.PopupType.RankUp, Define.PopupAnimation.None, false);
			popup.HonorChange(Global.Instance._GameData._isFirstHonorUp);
		}
		else if (true == btn.gameObject.name.Equals("HonorDown"))
		{
			Global.Instance._GameData._prevHonorPoint = 1 + 999;
			Global.Instance._GameData._honorPoint = 1;
			PopupRankUp popup = PopupManager.Instance.Show<PopupRankUp>(PopupManager.PopupType.RankUp, Define.PopupAnimation.None, false);
			popup.HonorChange(Global.Instance._GameData._isFirstHonorUp);
		}
		else if (true == btn.gameObject.name.Equals("DungeonAttacked"))
		{
			// Each dungeon event effect is opened with the argument 1.
			PopupFXDungeonEventAttacked popup = PopupManager.Instance.Show<PopupFXDungeonEventAttacked>(PopupManager.PopupType.FX_DungeonEvent_Attacked, Define.PopupAnimation.None, false);
			popup.InitPopup(1);
		}
		else if (true == btn.gameObject.name.Equals("DungeonCollapse"))
		{
			PopupFXDungeonEventCollapse popup = PopupManager.Instance.Show<PopupFXDungeonEventCollapse>(PopupManager.PopupType.FX_DungeonEvent_Collapse, Define.PopupAnimation.None, false);
			popup.InitPopup(1);
		}
		else if (true == btn.gameObject.name.Equals("DungeonStrike"))
		{
			PopupFXDungeonEventStrike popup = PopupManager.Instance.Show<PopupFXDungeonEventStrike>(PopupManager.PopupType.FX_DungeonEvent_Strike, Define.PopupAnimation.None, false);
			popup.InitPopup(1);
		}
		else if (true == btn.gameObject.name.Equals("CharacterPromotion"))
		{
			PopupLevelUp popup = PopupManager.Instance.Show<PopupLevelUp>(PopupManager.PopupType.LevelUp, Define.PopupAnimation.None, false);
			popup.CharacterPromotion(1);
		}
		else if (true == btn.gameObject.name.Equals("GeneralStoreAppear"))
		{
		}
		else if (true == btn.gameObject.name.Equals("IndustryComplete"))
		{
			PopupFXIndustryComplete popup = PopupManager.Instance.Show<PopupFXIndustryComplete>(PopupManager.PopupType.FX_Industry_Complete);
			popup.InitPopup();
		}
		else if (true == btn.gameObject.name.Equals("ItemCrafting"))
		{
			PopupFXItemCrafting popup = PopupManager.Instance.Show<PopupFXItemCrafting>(PopupManager.PopupType.FX_Item_Crafting);
			popup.InitPopup();
		}
		else if (true == btn.gameObject.name.Equals("ScrollCrafting"))
		{
			PopupFXScrollCrafting popup = PopupManager.Instance.Show<PopupFXScrollCrafting>(PopupManager.PopupType.FX_Scroll_Crafting);
			popup.InitPopup();
		}
		else if (true == btn.gameObject.name.Equals("MailGetAll"))
		{
			List<Item> arrGetResult = new List<Item>();
			// The mail popup gets 185 items with design ids 2 to 186, count 3 each, all sharing
			// idx 1.
			for (int i = 0; i < 185; ++i)
			{
				Item item = new Item();
				item._idx = 1;
				item._designId = 2 + i;
				item._count = 3;
				item._isCondition = false;
				item._isNew = false;
				item._isRumor = false;
				arrGetResult.Add(item);
			}
			PopupMailGetAll popup = PopupManager.Instance.Show<PopupMailGetAll>(PopupManager.PopupType.MailGetAll);
			popup.InitPopup(arrGetResult, 1, 2, 3, 4);
		}
		else if (true == btn.gameObject.name.Equals("CharacterGacha"))
		{
			List<BaseObject> arrGetResult = new List<BaseObject>();
			// Four characters, idx 5 to 8, are added to the inventory and also passed to the
			// popup. Each press adds them again.
			for (int i = 5; i <= 8; ++i)
			{
				Character character = new Character();
				character._idx = i;
				character._designId = 1;
				character._grade = 3;
				character._level = 1;
				character._enchantLevel = 2;
				character._isNew = true;
				Global.Instance.GetInventory().AddCharacter(character);
				arrGetResult.Add(character);
			}
			PopupCharacterGet popup = PopupManager.Instance.Show<PopupCharacterGet>(PopupManager.PopupType.CharacterGet, Define.PopupAnimation.None, false);
			popup.InitPopup(arrGetResult, true);
		}
		else if (true == btn.gameObject.name.Equals("BattleResult"))
		{
		}
		else if (true == btn.gameObject.name.Equals("NoticeMsg"))
		{
			NoticeInfo testNotice = new NoticeInfo();
			testNotice._idx = 1;
			testNotice._msg = TableManager.String(500037);
			// The notice's time window is wide enough to cover the current date.
			testNotice._strStartTime = "1970-01-01";
			testNotice._strEndTime = "2070-01-01";
			NoticeMsg.Instance.AddNotice(testNotice);
		}
	}

	public override void InitSceneStart()
	{
		base.InitSceneStart();
	}

	public override void InitSceneEnd()
	{
		base.InitSceneEnd();
	}

	public override void EnterSceneStart()
	{
		base.EnterSceneStart();
	}

	public override void EnterSceneEnd()
	{
		base.EnterSceneEnd();
	}
}
