/*
 * Builds one scrolling label that lists the worlds tied to a dungeon, each as a clickable link,
 * and opens a search popup when a world link is clicked. InitPopup sorts worlds into three groups:
 * worlds already in the inventory, other worlds that have table data, and the rest. It joins the
 * groups into the label text in that order and wires the label's TextLink to moveUrl, which parses
 * the link target back out.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PopupBookDungeonDrop : PopupBase
{
	public PopupBookDungeonDrop()
	{
	}

	public void InitPopup(int dungeonId)
	{
		UIPanel panel = this.gameObject.GetComponent<UIPanel>();
		UIScrollView scroll = this.transform.FindChild("ScrollView").GetComponent<UIScrollView>();
		// Places the scroll panel ten depth steps above the popup's panel so the list draws over
		// it.
		scroll.panel.depth = panel.depth + 10;
		UILabel prefab_label = scroll.transform.Find("Label").GetComponent<UILabel>();
		prefab_label.autoResizeBoxCollider = true;
		var textLink = prefab_label.gameObject.GetComponent<TextLink>();
		if(null == textLink)
		{
			textLink = prefab_label.gameObject.AddComponent<TextLink>();
		}
		// An existing TextLink is reused so only one is attached; its callback sends clicked link
		// targets to moveUrl.
		textLink._callback = new TextLink.callBack(moveUrl);

		int worldCount = TableManager.Instance.GetWorldCount();

		List<string> checkList = new List<string>();
		List<string> findList = new List<string>();
		List<string> notFindList = new List<string>();
		Dictionary<int, DesignWorld> worldDic = TableManager.Instance.GetExploreDungeonFromDungeonIdToWorldList(dungeonId);
		foreach(KeyValuePair<int, DesignWorld> item in worldDic)
		{
			int type = 1;
			int worldId = item.Key;
			bool isFind = false;
			bool isCheck = false;
			int tableId = 0;
			string url = string.Empty;
			if(type == 1)
			{
				tableId = 62501;
				DesignWorld designWorld = TableManager.Instance.GetWorld(worldId);
				// A world without table data is skipped, except world id 0 when the dictionary
				// holds every world.
				if(null == designWorld && (0 != worldId || worldDic.Count != worldCount))
				{
					continue;
				}
				
				// When the dungeon maps to every world, a single line built from table string
				// 62598 replaces the links, and the loop stops after it.
				if(worldDic.Count == worldCount)
				{
					url = TableManager.String(62598);
				}
				else
				{
					bool _characterUse = false;
					// 이미 캐릭터가 사용하고 있는지
					World gameWorld = Global.Instance._GameData._inventory.GetWorld(item.Key);
					if(null != gameWorld  && 0 < gameWorld._charIdx)
					{
						_characterUse = true;
					}

					isFind = true;
					// The link target is "type,worldId", e.g. "1,5", which moveUrl splits back
					// apart; string 62600 is appended when a character already uses the world.
					url = string.Format("[u][url={0},{1}]{2}[/url][/u] {3}", type, worldId, TableManager.String(designWorld._name), _characterUse ? TableManager.String(62600) : string.Empty);

					// Worlds present in the inventory switch to template 62521 and go into the
					// first group.
					if(null != Global.Instance._GameData._inventory.GetWorld(worldId))
					{
						tableId = 62521;
						isCheck = true;
					}
				}
			}

			if(type != 7)
			{
				if(isCheck)
				{
					checkList.Add(string.Format(TableManager.String(tableId), url));
				}
				else if(isFind)
				{
					findList.Add(string.Format(TableManager.String(tableId), url));
				}
				else
				{
					notFindList.Add(string.Format(TableManager.String(tableId), url));
				}
			}

			if(worldDic.Count == worldCount)
			{
				break;
			}
		}

		string text = string.Empty;

		foreach(string item in checkList)
		{
			text = text + item + "\n";
		}
		
		foreach(string item in findList)
		{
			text = text + item + "\n";
		}
		
		foreach(string item in notFindList)
		{
			text = text + item + "\n";
		}

		prefab_label.text = text;
		scroll.ResetPosition();

		// Scrolling is turned off for 10 or fewer lines and on from 11.
		if(11 > checkList.Count + findList.Count + notFindList.Count)
		{
			scroll.enabled = false;
		}
		else
		{
			scroll.enabled = true;
		}
	}

	/// <summary>
	/// Messages the.
	/// </summary>
	/// <param name="btn">Button.</param>
	public override void Message(UIButton btn)
	{
		// 메시지 처리
		if(btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		}
	}

	/// <summary>
	/// Moves the URL.
	/// </summary>
	/// <param name="url">URL.</param>
	private void moveUrl (string url)
	{
		if (url == null)
			return;

		if (url.Length < 1)
			return;

		// Splits "1,5" into type 1 and world 5; any parts after the second are ignored.
		string[] buffer = url.Split (new[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
		byte type = 0;
		long worldIndex = 0;
		for (int i = 0; i < buffer.Length; i++) {
			if (i == 0) {
				type = byte.Parse (buffer [0]);
			} else if (i == 1) {
				worldIndex = long.Parse (buffer [1]);
			}
		}

		// Only type 1 links act, and only when the world has table data.
		if (type == 1) {
			DesignWorld designWorld = TableManager.Instance.GetWorld ((int)worldIndex);
			if (null != designWorld) {
				PopupSearch popup2 = PopupManager.Instance.Show<PopupSearch> (PopupManager.PopupType.Search, Define.PopupAnimation.Open, true);
				popup2.InitPopup(designWorld._index);
			}
		}
	}
}
