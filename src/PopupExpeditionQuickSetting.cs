/*
 * Lets the player fill three quick-expedition dungeon slots and send them to the server. InitPopup
 * copies the stored dungeon ids into _dungeonId, padding to three entries with 0 for an empty
 * slot, builds a non-interactive dungeon card under each slot, and draws them with
 * UpdateDungeonCard. Clicking a slot records it in selectedSlot and opens the dungeon book popup.
 * A later SelectDungeon call writes the chosen id into that slot, Cancel clears a slot, and
 * Upgrade sends all three ids.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupExpeditionQuickSetting : PopupBase
{
	const int _dungeonCount = 3;

	/// <summary>
	/// Always three entries after InitPopup; 0 marks an empty slot.
	/// </summary>
	List<int> _dungeonId = new List<int>();

	Transform _dungeonCardRoot = null;
	Transform[] _dungeonCard = new Transform[_dungeonCount];

	GameObject[] _bg = new GameObject[_dungeonCount];
	GameObject[] _label = new GameObject[_dungeonCount];
	GameObject[] _cancel = new GameObject[_dungeonCount];

	Transform[] _dungeon = new Transform[_dungeonCount];

	/// <summary>
	/// The 1-based slot last clicked; 0 until a slot is clicked, which makes SelectDungeon ignore
	/// calls.
	/// </summary>
	int selectedSlot = 0;

	public void InitPopup()
	{
		for(int i = 0; i < _dungeonCount; ++i)
		{
			if(i < Global.Instance._GameData._lstExpeditionQuickDungeonId.Count)
			{
				_dungeonId.Add(Global.Instance._GameData._lstExpeditionQuickDungeonId[i]);
			}
			else
			{
				_dungeonId.Add(0);
			}
		}

		GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_DungeonCard");

		_dungeonCardRoot = transform.FindChild ("DungeonSetting").FindChild ("DungeonCard");
		for(int i = 1; i <= _dungeonCount; ++i)
		{
			// Slot objects are named "1".."3", and Message parses these names back into slot
			// numbers.
			_dungeonCard[i-1] = _dungeonCardRoot.FindChild(i.ToString());
			
			_bg[i-1] = _dungeonCard[i-1].FindChild ("BG").gameObject;
			_label[i-1] = _dungeonCard[i-1].FindChild ("StaticLabel").gameObject;
			_cancel[i-1] = _dungeonCard[i-1].FindChild ("Cancel").gameObject;
			
			_dungeon[i-1] = NGUITools.AddChild(_dungeonCard[i-1].gameObject, prefab).transform;
			_dungeon[i-1].name = string.Format("Dungeon_{0}", i);
			// The card's button, collider and drag handling are turned off so clicks reach the
			// slot underneath it.
			_dungeon[i-1].GetComponent<UIButton>().enabled = false;
			_dungeon[i-1].GetComponent<BoxCollider>().enabled = false;
			_dungeon[i-1].GetComponent<UIDragScrollView>().enabled = false;
			
			foreach(UIWidget widget in _dungeon[i-1].GetComponentsInChildren<UIWidget>())
			{
				// Raises every card widget by 2 so the card draws above the slot's own background
				// widgets.
				widget.depth += 2;
			}
		}

		UpdateDungeonCard();
	}

	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("Upgrade"))
		{
			WWWExpeditionQuickSettingChange www = WebConnector.Instance.Add<WWWExpeditionQuickSettingChange>();
			www._reqButton = btn;
			www._inputParam._dungeonId.AddRange(_dungeonId);
			www.Req();
		}
		else if(btn.transform.parent.name.Equals("DungeonCard"))
		{
			// The slot's name is its 1-based number, the same one SelectDungeon later writes into.
			selectedSlot = int.Parse(btn.gameObject.name);

			PopupBookDungeon popup = PopupManager.Instance.Show<PopupBookDungeon>(PopupManager.PopupType.BookDungeon);
			popup.InitPopup(0, true);
		}
		else if(btn.gameObject.name.Equals("Cancel"))
		{
			// A Cancel button sits inside a slot, so its parent's name gives the slot number.
			int idx = int.Parse(btn.transform.parent.name);
			_dungeonId[idx - 1] = 0;

			UpdateDungeonCard();
		}
	}
	
	void UpdateDungeonCard()
	{
		for(int i = 1; i <= _dungeonCount; ++i)
		{
			int dungeonId = _dungeonId[i - 1];
			
			_bg[i - 1].SetActive(true);
			// The static label appears only in empty slots and the cancel button only in filled
			// ones.
			_label[i - 1].SetActive(0 == dungeonId);
			_cancel[i - 1].SetActive(0 < dungeonId);
			
			Transform dungeon = _dungeon[i - 1];
			
			if(dungeonId == 0)
			{
				dungeon.gameObject.SetActive(false);
			}
			else
			{
				DesignDungeon data = TableManager.Instance.GetDungeon(dungeonId);
				UISprite sprite = dungeon.FindChild("Icon").GetComponent<UISprite>();
				sprite.atlas = ResManager.GetAtlas(data._folder, data._atlas);
				sprite.spriteName = data._image;
				
				sprite = dungeon.FindChild("Grade").GetComponent<UISprite>();
				// Grade 1 dungeons and fortresses show no grade badge.
				if(data._dungeonGrade == 1 || data._type == DesignDungeon.Type.Fortress)
				{
					sprite.enabled = false;
				}
				else
				{
					sprite.enabled = true;
					DesignDungeonGrade grade = TableManager.Instance.GetDungeonGrade(data._dungeonGrade);
					sprite.atlas = ResManager.GetAtlas(grade._folder, grade._atlas);
					sprite.spriteName = grade._image;
				}
				
				UILabel label = dungeon.FindChild("Name").GetComponent<UILabel>();
				label.text = TableManager.String(data._name);

				dungeon.gameObject.SetActive(true);
			}
		}
	}

	public void SelectDungeon(int dungeonId)
	{
		// Rejects any slot outside 1..3, including the initial 0.
		if(selectedSlot < 1 ||  _dungeonCount < selectedSlot)
			return;

		_dungeonId[selectedSlot - 1] = dungeonId;

		UpdateDungeonCard();
	}
}
