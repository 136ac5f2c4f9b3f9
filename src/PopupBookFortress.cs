/*
 * Shows a book of fortress-type dungeons filtered by attribute, in a wrapped scroll list of
 * columns holding five cards each, with a detail panel for the selected dungeon. InitPopup builds
 * the filter buttons and the column template, then calls filter to fill _viewList, InitList to
 * size the wrap content, and FirstSelect to highlight a card. These run in that order because each
 * reads what the previous one set. A card click goes through SelectObject to DungeonSelect, which
 * draws the details and either the production rewards via ChangeProduction or, in quick-setting
 * mode, the expedition rewards. Message handles the buttons, including a lookup of where a dungeon
 * or its remodeling predecessors can be found.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class PopupBookFortress : PopupBase
{
	/// <summary>
	/// Member names must match the filter child objects and button names, since InitPopup finds
	/// them by ToString and Message parses button names back with Enum.Parse; max is the count, 5.
	/// </summary>
	public enum listFilter : int
	{
		Fire = 0,
		Water, 
		Forest, 
		Sun, 
		Moon,
		max
	}
	
	/// <summary>
	/// Dungeon shown in the detail panel; 0 means none, and values below 1 make DungeonSelect stop
	/// early.
	/// </summary>
	private int _selectedDungeonId;

	private Transform _selectForm;

	private UIScrollView _scrollView;
	/// <summary>
	/// Column template holding _rowCount cards, cloned by the wrap content for each visible column.
	/// </summary>
	protected GameObject _listRowObj;
	/// <summary>
	/// Both arrays are indexed by listFilter; only the entry for the active filter is true.
	/// </summary>
	public GameObject[] _FilterAscendingObject = new GameObject[(int)listFilter.max];
	public bool[] _FilterAscendingBool = new bool[(int)listFilter.max];
	public listFilter _Filter;
	private GameObject _nothing;
	/// <summary>
	/// Dungeons under the active filter in table order; card names are indexes into this list.
	/// </summary>
	protected List<DesignDungeon> _viewList = new List<DesignDungeon>();
	/// <summary>
	/// Number of cards in one column object.
	/// </summary>
	private int _rowCount = 5;

	private ItemCardToolTip _itemToolTip;

	/// <summary>
	/// In quick-setting mode the detail panel shows expedition rewards and the quick-setting
	/// controls instead of find info and production.
	/// </summary>
	private bool _isExpeditionQuickSetting = false;
	private GameObject _expeditionRewardPrefab;
	private UIGrid _expeditionRewardGrid;

	private GameObject _findInfo;
	private GameObject _quickExpeditionReward;
	private GameObject _quickExpeditionSetting;

	/// <summary>
	/// Size acts as "not chosen yet": DungeonSelect turns it into Resource.
	/// </summary>
	private PopupDungeonManage.Production _curProduction = PopupDungeonManage.Production.Size;
	
	/// <summary>
	/// Select highlight of the card last clicked, hidden when another card is clicked.
	/// </summary>
	private GameObject _selectedObject;
	
	public PopupBookFortress()
	{
	}

	public void InitPopup(int dungeonId = 0, bool isExpeditionQuickSetting = false)
	{
		// Shared tooltip handed to the expedition reward cards.
		_itemToolTip = this.gameObject.AddComponent<ItemCardToolTip>();

		_isExpeditionQuickSetting = isExpeditionQuickSetting;

		// Attribute
		_selectForm = base.transform.FindChild("Info");

		// Common
		GameObject prefab = ResManager.GetObject("Prefab/Object/","Prefab_BookDungeonList");
		Transform posList = base.transform.FindChild("PositionList");
		GameObject added = NGUITools.AddChild(posList.gameObject, prefab);

		_nothing = added.transform.FindChild("Nothing").gameObject;
		GameObject listContent = added;

		prefab = ResManager.GetObject("Prefab/Object/","Prefab_BookDungeonSortSet");
		Transform posSet = added.transform.FindChild("TopButton").FindChild("PositionSortSet");
		added = NGUITools.AddChild(posSet.gameObject, prefab);
		
		// Fills _FilterAscendingObject before filter reads it, finding each child by its enum
		// name.
		for(int i = 0; i < (int)listFilter.max; ++ i)
		{
			GameObject gameObject = added.transform.FindChild("Filter").FindChild(((listFilter)i).ToString()).gameObject;
			_FilterAscendingObject[i] = gameObject;
		}

		added.transform.FindChild("Filter").FindChild("Special").gameObject.SetActive(false);

		SceneDirector.BuildButtonMessage(added, this);
		
		prefab = ResManager.GetObject("Prefab/Object/","Prefab_DungeonCard");

		_findInfo = base.transform.FindChild("FindInfo").gameObject;
		_quickExpeditionSetting = base.transform.FindChild("QuickExpeditionSetting").gameObject;

		_quickExpeditionReward = base.transform.FindChild("QuickExpeditionReward").gameObject;

		_expeditionRewardPrefab = ResManager.GetObject("Prefab/Object/","Prefab_ItemCard");
		_expeditionRewardGrid = _quickExpeditionReward.transform.FindChild("ItemCard").FindChild("Grid").GetComponent<UIGrid>();

		// GoDungeon appears only in quick-setting mode.
		base.transform.Find("GoDungeon").gameObject.SetActive(_isExpeditionQuickSetting);

		_scrollView = listContent.transform.FindChild("ScrollView").GetComponent<UIScrollView>();
		_listRowObj = _scrollView.transform.FindChild("Col").FindChild("Row").gameObject;

		// Drag
		_listRowObj = NGUITools.AddChild(_scrollView.gameObject, _listRowObj);
		for (int i = 0; i < _rowCount; i++) {
			GameObject go = NGUITools.AddChild(_listRowObj, prefab);
			go.SetActive(true);
			
			UIDragScrollView ids = go.GetComponent<UIDragScrollView>();
			
			if ( null == ids ) {
				go.AddComponent<UIDragScrollView>();
			}
		}
		SceneDirector.BuildButtonMessage(_listRowObj.gameObject, this, "SelectObject");
		_listRowObj.SetActive(false);
		UIGrid _listGrid = _listRowObj.GetComponent<UIGrid>();
		_listGrid.Reposition();

		UIPanel _panel = this.gameObject.GetComponent<UIPanel>();
		// The scroll panel depth is offset by the popup's depth so its relative order above the
		// popup is kept.
		_scrollView.panel.depth = _panel.depth + _scrollView.panel.depth;

		if(0 == dungeonId)
		{
			filter(listFilter.Fire);	
			InitList(true);

			FirstSelect();
		}
		else
		{
			DesignDungeon designDungeon = TableManager.Instance.GetDungeon(dungeonId);
			// Dungeon attributes start at 1 and listFilter at 0, so attribute 1 selects Fire.
			filter((listFilter)(designDungeon._attribute - 1));
			InitList(true);

			FirstSelect(dungeonId);
		}

		WWWMissionProgress.SendProgress(DesignMission.Condition.Book_Dungeon, 1);

		// Tooltip depth is raised by the popup's panel depth once setup is done.
		_itemToolTip._panelDepth += this.gameObject.GetComponent<UIPanel>().depth;
	}
	
	public void InitList(bool initPos)
	{
		if(1 > _viewList.Count)
		{
			_nothing.SetActive(true);
		}
		else
		{
			_nothing.SetActive(false);
		}

		// Column count is the item count divided by _rowCount, rounded up and at least 1. For
		// example, 12 dungeons give 2 full columns plus a partial one, so 3, and 0 dungeons still
		// give 1.
		int maxColIndex = _viewList.Count / _rowCount;
		if((_viewList.Count % _rowCount) != 0)
		{
			maxColIndex++;
		}
		maxColIndex = System.Math.Max(maxColIndex, 1);

		// A fresh list rebuilds the wrap content and scrolls to the start; otherwise the existing
		// items are refreshed without resetting the position.
		if(true == initPos)
		{
			Util.SetupWrapContentItem(_scrollView, _listRowObj, maxColIndex, UpdateList);
			_scrollView.ResetPosition();
		}
		else
		{
			Util.UpdateWrapContentItem(_scrollView, maxColIndex, UpdateList);
		}
	}

	private void UpdateList(GameObject obj, int wrapIndex, int realIndex)
	{
		// realIndex can be negative, so its absolute value picks the column; column 2 covers list
		// entries 10 to 14.
		int colIndex = Mathf.Abs(realIndex);
		int startIndex = colIndex * _rowCount;
		obj.name = colIndex.ToString();

		// Card
		Transform form = null;

		for(int idx = 0; idx < _rowCount; idx++){
			form = obj.transform.GetChild(idx);
			// Cards are named with their list index so SelectObject can parse it back.
			form.name = Convert.ToString(startIndex + idx);

			DesignDungeon item = null;
			if((startIndex + idx) < _viewList.Count)
			{
				item = _viewList[(startIndex + idx)];

				UISprite sprite = form.FindChild("Icon").GetComponent<UISprite>();
				sprite.atlas = ResManager.GetAtlas(item._folder, item._atlas);
				sprite.spriteName = item._image;

				sprite = form.FindChild("Grade").GetComponent<UISprite>();
				// Grade 1 shows no grade badge; higher grades show one only for Normal and Special
				// types.
				if(item._dungeonGrade == 1)
				{
					sprite.enabled = false;
				}
				else
				{
					sprite.enabled = true;
					if(item._type == DesignDungeon.Type.Normal || item._type == DesignDungeon.Type.Special)
					{
						DesignDungeonGrade dungeonGrade = TableManager.Instance.GetDungeonGrade(item._dungeonGrade);
						sprite.atlas = ResManager.GetAtlas(dungeonGrade._folder, dungeonGrade._atlas);
						sprite.spriteName = dungeonGrade._image;
						sprite.gameObject.SetActive(true);
					}
					else
					{
						sprite.gameObject.SetActive(false);
					}
				}
				
				UILabel label = form.FindChild("Name").GetComponent<UILabel>();
				label.text = TableManager.String(item._name);
				
				// Redrawn cards take the highlight from _selectedDungeonId, so it follows the
				// selection as columns are reused.
				if(item._index == _selectedDungeonId)
				{
					form.FindChild("Select").gameObject.SetActive(true);
				}
				else
				{
					form.FindChild("Select").gameObject.SetActive(false);
				}

				form.gameObject.SetActive(true);
			}
			else
			{
				// Cards past the end of the list, as in a last partial column, are hidden.
				form.gameObject.SetActive(false);
			}
		}
	}
	
	public void FocusDungeon(Transform form){
		Util.MoveScrollView(_scrollView, form);
	}
	
	private void SelectObject(UIButton btn)
	{
		if(null == btn)
		{
			return;
		}
		// The button name is the list index set in UpdateList; indexes past _viewList are ignored.
		int idx = Convert.ToInt32(btn.name);
		int realIdx = idx;
		
		DesignDungeon item = null;
		if(realIdx < _viewList.Count)
		{
			item = _viewList[realIdx];
		}

		if(item != null)
		{
			bool _isChange = false;
			
			// With no highlight object remembered but a dungeon already selected, another card may
			// still carry the highlight, so the list is redrawn to clear it.
			if(null != _selectedObject)
			{
				_selectedObject.SetActive(false);
			}
			else if(0 < _selectedDungeonId)
			{
				_isChange = true;
			}
			
			_selectedObject = btn.transform.FindChild("Select").gameObject;
			_selectedObject.SetActive(true);
			_selectedDungeonId = item._index;
			
			if(_isChange)
			{
				InitList(false);
			}
			
			DungeonSelect(item._index);
			FocusDungeon(btn.transform);
		}
	}
	
	public void FirstSelect(int dungeonId = 0)
	{
		if(_viewList.Count == 0)
		{
			return;
		}
		
		UIButton btn = null;
		
		if(0 == dungeonId)
		{
			// With no id given, the first card of the first column is selected.
			btn = _scrollView.transform.Find("Col").GetChild(0).GetChild(0).GetComponent<UIButton>();
			SelectObject(btn);
		}
		else
		{
			int wrapIndex = 0;
			// Position of the dungeon in _viewList; if absent, it ends at _viewList.Count.
			foreach(DesignDungeon item in _viewList)
			{
				if(item._index == dungeonId)
				{
					break;
				}
				
				wrapIndex++;
			}
			
			Transform col = _scrollView.transform.Find("Col");
			UIWrapContentReBase scrollWrap = col.GetComponent<UIWrapContentReBase>();
			int itemSize = scrollWrap.itemSize;
			
			Transform findWrap = null;
			// Looks for the card with that index among the columns built so far.
			for(int idx = 0; idx < col.childCount; idx++)
			{
				findWrap = col.GetChild(idx).FindChild(wrapIndex.ToString());
				if(findWrap != null)
				{
					btn = findWrap.GetComponent<UIButton>();
					SelectObject(btn);
					break;
				}
			}

			// When no built card carries the index, the details are still shown, without a
			// highlight.
			if(findWrap == null)
			{
				DungeonSelect(dungeonId);
			}
		}	
	}

	public void filter(listFilter mode)
	{
		_Filter = mode;

		// The chosen filter shows On and its button is disabled so it cannot be pressed again;
		// every other filter shows Off and stays clickable.
		for(int idx = 0; idx < _FilterAscendingBool.Count(); idx++)
		{
			if((int)mode == idx)
			{
				_FilterAscendingBool[idx] = true;
				GameObject obj = _FilterAscendingObject[idx];
				obj.transform.Find("On").gameObject.SetActive(true);
				obj.transform.Find("Off").gameObject.SetActive(false);
				
				UIButton btn = obj.gameObject.GetComponent<UIButton>();
				btn.enabled = false;
			}
			else
			{
				_FilterAscendingBool[idx] = false;
				GameObject obj = _FilterAscendingObject[idx];
				obj.transform.Find("On").gameObject.SetActive(false);
				obj.transform.Find("Off").gameObject.SetActive(true);
				
				UIButton btn = obj.gameObject.GetComponent<UIButton>();
				btn.enabled = true;
			}
		}
		
		_viewList.Clear();
		
		// Only fortress dungeons of this attribute that are marked for the album are listed.
		List<DesignDungeon> targetList = TableManager.Instance.GetDungeonListFromAttribute((int)mode, DesignDungeon.Type.Fortress);
		foreach(DesignDungeon item in targetList)
		{
			if(item._isAlbum == true)
			{
				_viewList.Add(item);
			}
		}
	}

	/// <summary>
	/// Message box callback: Yes opens the remodel popup for the selected dungeon, and the box
	/// closes on either answer.
	/// </summary>
	public void OnRevolutionAble(GameObject popupObj, UIButton btn)
	{
		if(btn.gameObject.name.Equals("Yes"))
		{
			// 이동
			PopupDungeonRemodel popup = PopupManager.Instance.Show<PopupDungeonRemodel>(PopupManager.PopupType.DungeonRemodel, Define.PopupAnimation.Open, true);
			popup.InitPopup(_selectedDungeonId);
		}

		MsgBox.Instance.Close (popupObj);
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
		else if(btn.gameObject.name.Equals("FindInfo"))
		{
			if(0 < _selectedDungeonId)
			{
				// Dungeons with explore worlds open the drop list popup.
				Dictionary<int, DesignWorld> worldDic = TableManager.Instance.GetExploreDungeonFromDungeonIdToWorldList(_selectedDungeonId);
				if(0 < worldDic.Count)
				{
					PopupBookDungeonDrop popup = PopupManager.Instance.Show<PopupBookDungeonDrop>(PopupManager.PopupType.BookDungeonDrop, Define.PopupAnimation.Open, true);
					popup.InitPopup(_selectedDungeonId);
				}
				else
				{
					bool existRevolutionPrevDungeon = false;
					int selectedDungeonId = _selectedDungeonId;
					// Otherwise the remodeling chain is walked back through each previous dungeon
					// until one has explore worlds or the chain ends at id 0.
					while(true)
					{
						DesignDungeon designDungeon = TableManager.Instance.GetDungeon(selectedDungeonId);
						if(designDungeon._remodelingPrevDungeonId == 0)
						{
							break;
						}
						selectedDungeonId = designDungeon._remodelingPrevDungeonId;
						worldDic = TableManager.Instance.GetExploreDungeonFromDungeonIdToWorldList(selectedDungeonId);
						if(0 < worldDic.Count)
						{
							existRevolutionPrevDungeon = true;
							break;
						}
					}

					if(existRevolutionPrevDungeon)
					{
						// A findable predecessor leads to a message box whose answer goes to
						// OnRevolutionAble; otherwise a centered instant message 62612 is shown.
						MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 62611, OnRevolutionAble);
					}
					else
					{
						InstanceMsg.Instance.AddMsg(62612, InstanceMsg.Position.Center, 1f);
					}
				}
			}
		}
		else if(btn.gameObject.name.Equals("Resource"))
		{
			ChangeProduction(PopupDungeonManage.Production.Resource);
		}
		else if(btn.gameObject.name.Equals("Relic"))
		{
			ChangeProduction(PopupDungeonManage.Production.Relic);
		}
		else if(btn.gameObject.name.Equals("Fire") || btn.gameObject.name.Equals("Water") || btn.gameObject.name.Equals("Forest") || btn.gameObject.name.Equals("Sun") || btn.gameObject.name.Equals("Moon") || btn.gameObject.name.Equals("Special"))
		{
			// Selection is cleared before refiltering, so FirstSelect highlights the first card of
			// the new list and SelectObject does not redraw.
			_selectedObject = null;
			_selectedDungeonId = 0;
			filter((listFilter)Enum.Parse(typeof(listFilter), btn.gameObject.name));
			InitList(true);

			FirstSelect();
		}
		else if(btn.gameObject.name.Equals("QuickExpeditionSetting"))
		{
			// Hands the selected dungeon to the expedition quick-setting popup, then closes the
			// book dungeon popup if it is open, and finally this popup.
			PopupExpeditionQuickSetting popup = PopupManager.Instance.GetPopupScript<PopupExpeditionQuickSetting>(PopupManager.PopupType.ExpeditionQuickSetting);
			popup.SelectDungeon(_selectedDungeonId);

			GameObject bookDungeonPopupObj = PopupManager.Instance.GetPopup(PopupManager.PopupType.BookDungeon);
			if(null != bookDungeonPopupObj)
			{
				PopupManager.Instance.Close(bookDungeonPopupObj, Define.PopupAnimation.Close);
			}

			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("GoDungeon"))
		{
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		}
	}
	
	public void DungeonSelect(int dungeonID)
	{
		_selectedDungeonId = dungeonID;
		
		// Ids below 1 are stored but draw nothing.
		if(1 > _selectedDungeonId)
		{
			return;
		}
		
		DesignDungeon designDungeon = TableManager.Instance.GetDungeon(_selectedDungeonId);
		DesignDungeonGrade designGrade = designDungeon.GetDesignDungeonGrade();
		
		UISprite sprite = null;
		UILabel label = null;

		label = _selectForm.FindChild("TopLabel").FindChild("Name").GetComponent<UILabel>();
		label.text = TableManager.String(designDungeon._name);

		Transform infomation = _selectForm.FindChild("Infomation");

		sprite = infomation.FindChild("Icon").GetComponent<UISprite>();
		designDungeon.SetDungeonIcon(sprite, null);

		label = infomation.FindChild("Name").GetComponent<UILabel>();
		label.text = TableManager.String(designDungeon._name);

		label = infomation.FindChild("Grade").GetComponent<UILabel>();
		label.text = TableManager.String(designGrade._name);

		sprite = infomation.FindChild("Attribute").FindChild("Icon").GetComponent<UISprite>();
		sprite.spriteName = designDungeon.GetAttributeSpriteName();


		Transform visitorInfo = _selectForm.FindChild("VisitorInfo");
		UIGrid grid = visitorInfo.FindChild("Grid").GetComponent<UIGrid>();
		Util.RemoveChild(grid.transform, true);
		
		GameObject prefab = ResManager.GetObject("Prefab/Object/","Prefab_FacilitySpecialVisitor");
		DesignAdventurer designAdventurer = null;
		GameObject set = null;
		UISpriteAnimation anim = null;
		// One visitor entry per adventurer in _adventurerList, keyed by adventurer id with the
		// count as value; the grid was emptied first so earlier selections don't remain.
		foreach(KeyValuePair<int, int> item in designDungeon._adventurerList)
		{
			designAdventurer= TableManager.Instance.GetAdventurer(item.Key);
			set = NGUITools.AddChild(grid.gameObject, prefab);
			set.name = item.Key.ToString();
			
			label = set.transform.Find("Count").Find("Label").GetComponent<UILabel>();
			label.text = string.Format("{0}", item.Value);
			
			label = set.transform.Find("Name").Find("Label").GetComponent<UILabel>();
			label.text = TableManager.String(designAdventurer._name);
			
			sprite = set.transform.Find("Icon").GetComponent<UISprite>();
			sprite.atlas = ResManager.GetAtlas(designAdventurer._folder, designAdventurer._atlas);
			
			anim = sprite.gameObject.GetComponent<UISpriteAnimation>();
			anim.namePrefix = designAdventurer._image;
			anim.ResetToBeginning();
		}
		
		grid.Reposition();
		
		// The mode decides which panels show: find info and production normally, or the
		// quick-setting controls and rewards in quick-setting mode.
		_findInfo.SetActive(!_isExpeditionQuickSetting);
		_quickExpeditionSetting.SetActive(_isExpeditionQuickSetting);
		_quickExpeditionReward.SetActive(_isExpeditionQuickSetting);
		_selectForm.FindChild("ResourceInfo").gameObject.SetActive(!_isExpeditionQuickSetting);

		if(_isExpeditionQuickSetting)
		{
			Util.RemoveChild(_expeditionRewardGrid.transform, false);

			// _visitItemTypeList and _visitItemValue are parallel lists read by the same index;
			// item ids missing from the table are skipped.
			for(int i = 0; i < designDungeon._visitItemTypeList.Count; i++)
			{
				int itemId = designDungeon._visitItemTypeList[i];
				int rewardCount = designDungeon._visitItemValue[i];
				
				DesignItem designItem = TableManager.Instance.GetDesignItem(itemId);
				if(designItem == null)
					continue;
				
				GameObject card = NGUITools.AddChild(_expeditionRewardGrid.gameObject, _expeditionRewardPrefab);		
				ItemCard itemCard = card.GetComponent<ItemCard>();
				
				Item item = new Item();
				item._designId = itemId;
				item._count = rewardCount;
				item._isCondition =true;

				itemCard.setCard(item, BaseCard.CardType.Item_Expedition_Reward, false, _itemToolTip);
			}

			_expeditionRewardGrid.Reposition();
		}
		else
		{
			// Keeps the tab last chosen, defaulting to Resource while still at Size.
			ChangeProduction(_curProduction == PopupDungeonManage.Production.Size ? PopupDungeonManage.Production.Resource : _curProduction);
		}
	}

	private void ChangeProduction(PopupDungeonManage.Production production)
	{
		// The chosen production is stored even when the dungeon lookup fails.
		_curProduction = production;

		DesignDungeon designDungeon = TableManager.Instance.GetDungeon(_selectedDungeonId);
		if(null == designDungeon)
		{
			return;
		}

		Transform grid = _selectForm.FindChild("ResourceInfo").FindChild("Production");
		// Every slot is emptied before new cards are added.
		for(int i = 0; i < grid.childCount; i++)
		{
			Util.RemoveChild(grid.GetChild(i), true);
		}
		
		int oreValue = 0;
		int TotalValue = 0;
		
		Transform slotBase = null;
		UIButton button = null;

		GameObject cardObj = ResManager.GetObject("Prefab/Object/","Prefab_ItemCard");
		if(_curProduction == PopupDungeonManage.Production.Resource)
		{
			button = _selectForm.FindChild("ResourceInfo").FindChild("Resource").GetComponent<UIButton>();
			button.normalSprite = "smalltab-yellow";
			
			button = _selectForm.FindChild("ResourceInfo").FindChild("Relic").GetComponent<UIButton>();
			button.normalSprite = "smalltab-gray";
			
			DesignResourceType designOreType = TableManager.Instance.GetResourceType(designDungeon._resourceType);
			oreValue = designDungeon._resource;
			DesignDungeonGrade designDungeonGrade = TableManager.Instance.GetDungeonGrade(designDungeon._dungeonGrade);
			// Highest amount reachable at maximum extension, e.g. base 10, growth 5 and maximum
			// extension 4 give 30.
			TotalValue = designDungeon._resource + (designDungeonGrade._maxExtend * designDungeon._growResource);

			for(int i = 0; i < designOreType._resourceList.Count; i++)
			{
				// Slots are named Slot1, Slot2 and so on, one per reward entry.
				slotBase = grid.FindChild("Slot" + (i + 1));
				GameObject card = NGUITools.AddChild(slotBase.gameObject, cardObj);
				ItemCard itemCard = card.GetComponent<ItemCard>();
				
				Item item = new Item();
				item._designId = designOreType._resourceList[i]._itemId;
				item._count = designOreType._resourceList[i]._itemCount;
				item._isCondition = true;
								
				// A reward whose stat is within the total gets a card, marked prohibited when the
				// base amount doesn't reach it. With base 10 and total 30, a stat of 20 shows
				// prohibited and a stat of 40 gets an empty card.
				if(designOreType._resourceList[i]._stat <= TotalValue)
				{
					itemCard.setCard(item, BaseCard.CardType.Item_Reward, false);

					if(designOreType._resourceList[i]._stat > oreValue)
					{
						itemCard.setProhibition(true);
					}
				}
				else
				{
					itemCard.setCard(null, BaseCard.CardType.Item_Reward, false);
				}
			}
		}
		else if(_curProduction == PopupDungeonManage.Production.Relic)
		{
			button = _selectForm.FindChild("ResourceInfo").FindChild("Resource").GetComponent<UIButton>();
			button.normalSprite = "smalltab-gray";
			
			button = _selectForm.FindChild("ResourceInfo").FindChild("Relic").GetComponent<UIButton>();
			button.normalSprite = "smalltab-yellow";
			
			DesignRelicType designRelicType = TableManager.Instance.GetRelicType(designDungeon._relicType);
			oreValue = designDungeon._relic;
			DesignDungeonGrade designDungeonGrade = TableManager.Instance.GetDungeonGrade(designDungeon._dungeonGrade);
			// Follows the same rule as the resource tab, using the relic base, growth and relic
			// list.
			TotalValue = designDungeon._relic + (designDungeonGrade._maxExtend * designDungeon._growRelic);

			for(int i = 0; i < designRelicType._relicList.Count; i++)
			{
				slotBase = grid.FindChild("Slot" + (i + 1));
				GameObject card = NGUITools.AddChild(slotBase.gameObject, cardObj);
				ItemCard itemCard = card.GetComponent<ItemCard>();
				
				Item item = new Item();
				item._designId = designRelicType._relicList[i]._itemId;
				item._count = designRelicType._relicList[i]._itemCount;
				item._isCondition = true;
				
				if(designRelicType._relicList[i]._stat <= TotalValue)
				{
					itemCard.setCard(item, BaseCard.CardType.Item_Reward, false);

					if(designRelicType._relicList[i]._stat > oreValue)
					{
						itemCard.setProhibition(true);
					}
				}
				else
				{
					itemCard.setCard(null, BaseCard.CardType.Item_Reward, false);
				}
			}
		}
	}
}
