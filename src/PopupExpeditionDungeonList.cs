/*
 * Builds the expedition dungeon picker: one row per dungeon, a detail panel for the selected row,
 * and a button that travels to it. InitPopup caches the scene objects and calls InitDungeonList,
 * which rebuilds the rows and selects the first one through SelectDungeon. SelectDungeon moves the
 * row highlight and calls UpdateDungeonInfo, which fills the three monster cards, the battle point
 * total and, through UpdateDungeonRewardInfo, the reward cards. The row "Demand" text and the
 * reward tier both come from the same condition-point sum, a percentage of dungeon size looked up
 * in the dungeon state table. _selectDungeonIdx is shared by the selection methods and the
 * MoveDungeon button.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupExpeditionDungeonList : PopupBase
{
	/// <summary>
	/// Template row, cloned once per dungeon into _grid.
	/// </summary>
	private GameObject _prefab = null;
	private UIScrollView _scrollView = null;
	private UIGrid _grid = null;
	private Transform _dungeonInfoForm = null;

	/// <summary>
	/// Monster cards for the three dungeon slots, in slot order; UpdateDungeonInfo indexes this
	/// list by slot position, so it must hold exactly three entries.
	/// </summary>
	private List<MonsterCard> _monsterCard = new List<MonsterCard>();
	
	private GameObject _moveDungeon = null;
	
	/// <summary>
	/// Index of the dungeon shown in the detail panel; 0 means nothing is selected yet, and
	/// MoveDungeon refuses any value below 1.
	/// </summary>
	private long _selectDungeonIdx = 0;
	private ItemCardToolTip _itemToolTip = null;

	/// <summary>
	/// The "Sellect" highlight object of the currently highlighted row, kept so it can be hidden
	/// when another row is picked.
	/// </summary>
	private GameObject _prevDungeon = null;

	/// <summary>
	/// Format template for the row "Demand" label, captured from the first row's label text before
	/// that text is overwritten.
	/// </summary>
	string _formatDemand = string.Empty;
	
	public void InitPopup()
	{
		_itemToolTip = gameObject.AddComponent<ItemCardToolTip>();

		_prefab = transform.FindChild("Prefab_Dungeon").gameObject;
		_scrollView = transform.FindChild("ScrollView").GetComponent<UIScrollView>();
		_grid = _scrollView.transform.FindChild("Grid").GetComponent<UIGrid>();
		
		_dungeonInfoForm = transform.FindChild("DungeonInfo");

		_moveDungeon = transform.FindChild("MoveDungeon").gameObject;
		_moveDungeon.SetActive(false);

		for(int i = 0; i < 3; i++)
		{
			// Cards are found under MonsterInfo/Monster1..Monster3/Card, so list index 0 is slot
			// 1.
			_monsterCard.Add(_dungeonInfoForm.Find("MonsterInfo").FindChild("Monster" + (i + 1)).FindChild("Card").GetComponentInChildren<MonsterCard>());
		}

		// InitDungeonList also selects the first row, so the detail panel and its reward cards are
		// filled before InitPopup returns.
		InitDungeonList();

		// Offsets the tooltip's draw depth by the scroll view panel's depth.
		_itemToolTip._panelDepth += _scrollView.panel.depth;
	}
	
	public void InitDungeonList()
	{
		// Clears rows from any earlier call so the list can be rebuilt in place.
		Util.RemoveChild(_grid.transform);
		
		UISprite sprite = null;
		UILabel label   = null;
		
		List<Dungeon> dungeonList = Global.Instance._GameData._expeditionInfo.getDungeonList();

		GameObject obj = null;
		DesignDungeon designDungeon = null;
		List<long> monsterIdx = new List<long>();
		int totalConditionPoint = 0;
		
		Monster monster = null;
		DesignMonster designMonster = null;
		DesignMonsterConditionPenalty designMonsterConditionPenalty = null;
		UIButton firstBtn = null;
		foreach(Dungeon dungeon in dungeonList)
		{
			designDungeon = dungeon.GetDesignDungeon();
			DesignDungeonGrade designDungeonGrade = designDungeon.GetDesignDungeonGrade();

			obj = NGUITools.AddChild(_grid.gameObject, _prefab);
			obj.SetActive(true);

			// The row name carries the dungeon index; SelectDungeon parses it back with
			// long.Parse.
			obj.name = dungeon._idx.ToString();

			if(firstBtn == null)
			{
				firstBtn = obj.GetComponent<UIButton>();
			}
			
			label = obj.transform.FindChild("Grade").GetComponent<UILabel>();
			label.text = TableManager.String(designDungeonGrade._name);
			
			sprite = obj.transform.FindChild("Attribute").GetComponent<UISprite>();
			sprite.spriteName = designDungeon.GetAttributeSpriteName();
			
			label = obj.transform.FindChild("Name").GetComponent<UILabel>();
			label.text = TableManager.String(designDungeon._name);
			
			label = obj.transform.FindChild("Size").GetComponent<UILabel>();
			label.text = dungeon.GetSize().ToString();
			
			label = obj.transform.FindChild("Style").GetComponent<UILabel>();
			label.text = dungeon.GetStyle().ToString();
			
			label = obj.transform.FindChild("Resource").GetComponent<UILabel>();
			label.text = dungeon.GetResource().ToString();
			
			label = obj.transform.FindChild("Relic").GetComponent<UILabel>();
			label.text = dungeon.GetRelic().ToString();
			
			// All three slots are checked here, even empty ones; a slot whose monster lookup
			// returns null adds nothing to the sum.
			monsterIdx.Clear();
			monsterIdx.Add(dungeon._monSlot1);
			monsterIdx.Add(dungeon._monSlot2);
			monsterIdx.Add(dungeon._monSlot3);
			
			totalConditionPoint = 0;
			
			for(int i = 0; i < monsterIdx.Count; i++)
			{
				monster = Global.Instance._GameData._expeditionInfo.GetMonsterData(monsterIdx[i]);
				
				if(monster == null)
				{
					continue;
				}
				
				designMonsterConditionPenalty = monster.GetDesignMonsterConditionPenalty(dungeon);
				
				designMonster = monster.getDesignData();
				
				int value = designMonster._maxAdventurerValue;
				
				if(Global.Instance._GameData._inventory.isPopularMonster(designMonster._index) == true)
				{
					value += designMonster._maxAdventurerPopularValue;
				}
				
				// Each monster adds value × penalty / 10000, where the penalty is on a
				// ten-thousand scale; the +0.005 nudges results that sit just below a whole
				// number. Example: value 123 and penalty 3333 give 40.9959 + 0.005 = 41.0009,
				// which truncates to 41.
				totalConditionPoint += (int)Math.Truncate(1.0d * value * designMonsterConditionPenalty._penalty / 10000.0d + 0.005d);
			}
			
			// The dungeon's style value is added on top of the monster points.
			totalConditionPoint += dungeon.GetStyle();

			int scale = dungeon.GetSize();
			
			// Converts the total to a percentage of the dungeon size. Example: total 150 and size
			// 200 give 75. UpdateDungeonRewardInfo repeats this formula, so both must change
			// together.
			int dungeonState = (int)Math.Truncate((double)totalConditionPoint / scale * 100.0d + 0.005d);

			DesignDungeonState stat = TableManager.Instance.GetDungeonState(dungeonState);
			
			label = obj.transform.FindChild("Demand").GetComponent<UILabel>();
			// The first row's Demand label still holds the prefab's template text; later rows and
			// later rebuilds reuse the cached copy.
			if(string.IsNullOrEmpty(_formatDemand))
			{
				_formatDemand = label.text;
			}
			// Placeholders: {0} is the condition total, {1} is the size and {2} is the state name.
			label.text = string.Format(_formatDemand, totalConditionPoint, scale, TableManager.String(stat._name));

			// A dungeon with an active event hides its Demand text and shows the matching event
			// marker instead; an inactive event leaves the row unchanged.
			if(Global.Instance._GameData._expeditionInfo._dicDungeonEvent.ContainsKey(dungeon._idx) == true)
			{
				DungeonEvent dungeonEvent = Global.Instance._GameData._expeditionInfo._dicDungeonEvent[dungeon._idx];
				if(dungeonEvent.isEventTime() == true)
				{
					obj.transform.FindChild("Demand").gameObject.SetActive(false);
					
					if(dungeonEvent is DungeonEventAttacked)
					{
						obj.transform.FindChild("Attacked").gameObject.SetActive(true);
					}
					else if(dungeonEvent is DungeonEventCollapse)
					{
						obj.transform.FindChild("Collapse").gameObject.SetActive(true);
					}
					else if(dungeonEvent is DungeonEventStrike)
					{
						obj.transform.FindChild("Strike").gameObject.SetActive(true);
					}
				}
			}
		}
		
		_grid.Reposition();
		_scrollView.ResetPosition();

		// Scrolling is turned on only when there are 12 or more rows; with fewer rows the view
		// stays fixed after ResetPosition.
		if(12 <= dungeonList.Count)
		{
			_scrollView.enabled = true;
		}
		else
		{
			_scrollView.enabled = false;
		}

		// firstBtn stays null when the list is empty, so nothing is selected and the detail panel
		// keeps its previous contents.
		if(null != firstBtn)
		{
			SelectDungeon(firstBtn);
		}
	}
	
	/// <summary>
	/// Handles a click on a row; clicking the row that is already selected does nothing.
	/// </summary>
	void SelectDungeon(UIButton btn)
	{
		long dungeonIdx = long.Parse(btn.gameObject.name);
		if(_selectDungeonIdx == dungeonIdx)
		{
			return;
		}
		
		if(null != _prevDungeon)
		{
			_prevDungeon.SetActive(false);
		}
		
		// Swaps the highlight: the previous row's "Sellect" child was hidden above, and this row's
		// child becomes the new one to hide next time.
		_prevDungeon = btn.transform.FindChild("Sellect").gameObject;
		_prevDungeon.SetActive(true);
		
		// The move button is shown here, but UpdateDungeonInfo hides it again if the dungeon has
		// an active event.
		_moveDungeon.SetActive(true);
		UpdateDungeonInfo(dungeonIdx);
	}

	/// <summary>
	/// Fills the detail panel for one dungeon; it returns early when that dungeon is already shown.
	/// </summary>
	public void UpdateDungeonInfo(long dungeonIdx)
	{
		if(_selectDungeonIdx == dungeonIdx)
		{
			return;
		}

		// The index is stored before the lookup, so a dungeon that is not found still counts as
		// selected and the panel keeps its old contents.
		_selectDungeonIdx = dungeonIdx;

		Dungeon dungeon = Global.Instance._GameData._expeditionInfo.GetDungeon(_selectDungeonIdx);
		if(null == dungeon)
		{
			return;
		}

		Transform monsterInfo = _dungeonInfoForm.FindChild ("MonsterInfo");

		List<long> lstIdx = new List<long>();
		lstIdx.Add(dungeon._monSlot1);
		lstIdx.Add(dungeon._monSlot2);
		lstIdx.Add(dungeon._monSlot3);

		int battlePoint = 0;
		for(int i = 0; i < lstIdx.Count; i++)
		{
			Monster monster = Global.Instance._GameData._expeditionInfo.GetMonsterData(lstIdx[i]);
			// Every slot card is set, including slots with no monster, so cards left from a
			// previously shown dungeon are replaced.
			_monsterCard[i].setCard(monster, BaseCard.CardType.Monster_Expedition_Duegon, false);

			if(null != monster)
			{
				// Battle point is the sum of each present monster's getAvgStatA.
				battlePoint += monster.getAvgStatA();
			}
		}

		UILabel monsterpoint = monsterInfo.Find ("TopLabel").Find ("BattlePoint").GetComponent<UILabel>();
		monsterpoint.text = string.Format("{0}", battlePoint);

		UpdateDungeonRewardInfo(dungeon);

		_dungeonInfoForm.gameObject.SetActive(true);

		// All three event panels are hidden first, so a panel left from an earlier selection does
		// not stay visible.
		transform.FindChild("Attacked").gameObject.SetActive(false);
		transform.FindChild("Collapse").gameObject.SetActive(false);
		transform.FindChild("Strike").gameObject.SetActive(false);
		
		if(Global.Instance._GameData._expeditionInfo._dicDungeonEvent.ContainsKey(dungeonIdx) == true)
		{
			DungeonEvent dungeonEvent = Global.Instance._GameData._expeditionInfo._dicDungeonEvent[dungeonIdx];
			// During an active event the info panel and move button are hidden, and only the
			// matching event panel with its remaining time is shown.
			if(dungeonEvent.isEventTime() == true)
			{
				_dungeonInfoForm.gameObject.SetActive(false);
				_moveDungeon.SetActive(false);
				
				Transform trEvent = null;
				UILabel timeLabel = null;
				if(dungeonEvent is DungeonEventAttacked)
				{
					trEvent = transform.FindChild("Attacked");
					timeLabel = trEvent.Find("TimeLabel").GetComponent<UILabel>();
					// A positive Hours value is shown with the hours string; otherwise minutes are
					// shown, clamped at 0 so a negative remainder is never displayed. Each event
					// type has its own pair of string table entries.
					if(0 < dungeonEvent.getSpanTime().Hours)
					{
						timeLabel.text = string.Format(TableManager.String(60704), dungeonEvent.getSpanTime().Hours);
					}
					else
					{
						timeLabel.text = string.Format(TableManager.String(60705), Math.Max(0, dungeonEvent.getSpanTime().Minutes));
					}
				}
				else if(dungeonEvent is DungeonEventCollapse)
				{
					trEvent = transform.FindChild("Collapse");
					timeLabel = trEvent.Find("TimeLabel").GetComponent<UILabel>();
					if(0 < dungeonEvent.getSpanTime().Hours)
					{
						timeLabel.text = string.Format(TableManager.String(60724), dungeonEvent.getSpanTime().Hours);
					}
					else
					{
						timeLabel.text = string.Format(TableManager.String(60725), Math.Max(0, dungeonEvent.getSpanTime().Minutes));
					}
				}
				else if(dungeonEvent is DungeonEventStrike)
				{
					trEvent = transform.FindChild("Strike");
					timeLabel = trEvent.Find("TimeLabel").GetComponent<UILabel>();
					if(0 < dungeonEvent.getSpanTime().Hours)
					{
						timeLabel.text = string.Format(TableManager.String(60745), dungeonEvent.getSpanTime().Hours);
					}
					else
					{
						timeLabel.text = string.Format(TableManager.String(60746), Math.Max(0, dungeonEvent.getSpanTime().Minutes));
					}
				}

				trEvent.gameObject.SetActive(true);

			}
		}
	}

	/// <summary>
	/// Rebuilds the reward cards and the state label for one dungeon. The condition sum matches
	/// InitDungeonList, except that slots with index 0 or below are left out before any monster
	/// lookup.
	/// </summary>
	void UpdateDungeonRewardInfo(Dungeon dungeon)
	{
		UIGrid grid = _dungeonInfoForm.Find("Reward").Find("ItemCard").Find("Grid").GetComponent<UIGrid>();

		GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
		
		DesignDungeon designDungeon = dungeon.GetDesignDungeon();
		Util.RemoveChild(grid.transform);
		
		List<long> monsterIdx = new List<long>();
		// Only slots above 0 are kept, so conditionPoints and monsterPenalty are sized to the
		// number of filled slots.
		if(0 < dungeon._monSlot1)
		{
			monsterIdx.Add(dungeon._monSlot1);
		}
		
		if(0 < dungeon._monSlot2)
		{
			monsterIdx.Add(dungeon._monSlot2);
		}
		
		if(0 < dungeon._monSlot3)
		{
			monsterIdx.Add(dungeon._monSlot3);
		}
		
		int totalConditionPoint = 0;
		int[] conditionPoints = new int[monsterIdx.Count];

		int maxConditionPoint = 0;
		Monster monster = null;
		DesignMonster designMonster = null;
		DesignMonsterConditionPenalty[] monsterPenalty = new DesignMonsterConditionPenalty[monsterIdx.Count];
		for(int i = 0; i < monsterIdx.Count; i++)
		{
			conditionPoints[i] = 0;
			monster = Global.Instance._GameData._expeditionInfo.GetMonsterData(monsterIdx[i]);
			
			if(monster == null)
			{
				continue;
			}
			
			monsterPenalty[i] = monster.GetDesignMonsterConditionPenalty(dungeon);
			
			designMonster = monster.getDesignData();
			
			int value = designMonster._maxAdventurerValue;
			
			if(Global.Instance._GameData._inventory.isPopularMonster(designMonster._index) == true)
			{
				value += designMonster._maxAdventurerPopularValue;
			}
			
			conditionPoints[i] = (int)Math.Truncate(1.0d * value * monsterPenalty[i]._penalty / 10000.0d + 0.005d);
			
			totalConditionPoint += conditionPoints[i];
			
			if(maxConditionPoint < conditionPoints[i])
			{
				maxConditionPoint = conditionPoints[i];
			}
		}
		
		totalConditionPoint += dungeon.GetStyle();

		if(maxConditionPoint < dungeon.GetStyle())
		{
			maxConditionPoint = dungeon.GetStyle();
		}
		maxConditionPoint = (int)(maxConditionPoint * 1.3);

		int scale = dungeon.GetSize();

		// Same percentage as the row label. The looked-up state decides both the label text and
		// how many reward items are allowed.
		int dungeonState = (int)Math.Truncate((double)totalConditionPoint / scale * 100.0d + 0.005d);
		
		DesignDungeonState stat = TableManager.Instance.GetDungeonState(dungeonState);
		UILabel label = _dungeonInfoForm.Find("Reward").Find("Label").GetComponent<UILabel>();
		label.text = string.Format(TableManager.String(62109), TableManager.String(stat._name));
		
		// _visitItemTypeList and _visitItemValue are read in parallel by index, so the value list
		// must be at least as long as the type list.
		for(int i = 0; i < designDungeon._visitItemTypeList.Count; i++)
		{
			int itemType = designDungeon._visitItemTypeList[i];
			int itemValue = designDungeon._visitItemValue[i];
			
			DesignItem designItem = TableManager.Instance.GetDesignItem(itemType);
			if(null == designItem)
			{
				continue;
			}

			GameObject obj = NGUITools.AddChild(grid.gameObject, prefab);
			ItemCard itemCard = obj.GetComponent<ItemCard>();
			Item newItem = new Item();
			newItem._designId = itemType;
			newItem._count = itemValue;
			newItem._isCondition = true;
			
			itemCard.setCard(newItem, BaseCard.CardType.Item_Expedition_Reward, false, _itemToolTip);
			
			// Items at or beyond the state's _visitItemCount are marked prohibited. Example: with
			// _visitItemCount 2 and three items, only the third is marked. The index counts
			// entries skipped for a missing design item as well.
			if(i >= stat._visitItemCount)
			{
				itemCard.setProhibition(true);
			}
		}
		
		grid.Reposition();
	}

	/// <summary>
	/// Routes button clicks: Close, MoveDungeon, or any button whose parent is "Grid", which is a
	/// dungeon row.
	/// </summary>
	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("MoveDungeon"))
		{
			// _selectDungeonIdx stays 0 until a row has been selected.
			if(1 > _selectDungeonIdx)
			{
				InstanceMsg.Instance.AddMsg("Select Dungeon!!!", InstanceMsg.Position.Center, 1f);
			}
			else
			{
				bool isEvent = false;
				// While the selected dungeon has an active event, a notice for that event type is
				// shown and no request is sent.
				if(Global.Instance._GameData._expeditionInfo._dicDungeonEvent.ContainsKey(_selectDungeonIdx) == true)
				{
					DungeonEvent dungeonEvent = Global.Instance._GameData._expeditionInfo._dicDungeonEvent[_selectDungeonIdx];
					if(null != dungeonEvent && dungeonEvent.isEventTime() == true)
					{
						if(dungeonEvent is DungeonEventAttacked)
						{
							InstanceMsg.Instance.AddMsg(60702, InstanceMsg.Position.Top, 1f);
						}
						else if(dungeonEvent is DungeonEventCollapse)
						{
							InstanceMsg.Instance.AddMsg(60722, InstanceMsg.Position.Top, 1f);
						}
						else if(dungeonEvent is DungeonEventStrike)
						{
							InstanceMsg.Instance.AddMsg(60742, InstanceMsg.Position.Top, 1f);
						}
						isEvent = true;
					}
				}

				if(isEvent == false)
				{
					WWWExpeditionGetDungeon www = WebConnector.Instance.Add<WWWExpeditionGetDungeon>();
					www._inputParam._dungeonIdx = _selectDungeonIdx;
					www.Req();
				}

				// The popup closes after a request is sent and also after an event notice.
				PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
			}
		}
		else if(btn.transform.parent.gameObject.name.Equals("Grid"))
		{
			SelectDungeon(btn);
		}
	}
}
