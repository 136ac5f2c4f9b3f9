/*
 * Lets the player pick one monster out of the album table as the reward for a stored item, and on
 * Choose hands the chosen design id to the mail popup. InitPopup builds the list, sort and filter
 * controls once. onSortAndFilter then reloads the album list, filters it by fight type and by the
 * item's grade, sorts it, and feeds it to a wrapping scroll view whose rows are filled on demand
 * by UpdateList. A selection goes through SelectObject or FirstSelect to Select, which redraws the
 * info panel and highlights the matching card. _curSelectID is the shared selection state; 0 means
 * nothing is chosen.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PopupMonsterChooseGet : PopupBase
{
	private UIScrollView _scrollView;
	protected GameObject _listRowObj;
	/// <summary>
	/// Cards per row. It is used both to size the row prefab and to map a row index to list
	/// positions.
	/// </summary>
	private int _rowCount = 6;
	/// <summary>
	/// The filtered, sorted list that the scroll view shows; card indices refer to positions in it.
	/// </summary>
	protected List<DesignMonster> _viewList = new List<DesignMonster>();

	public enum listSort
	{
		grade = 0,
		name,

		max,
	}
	
	public listSort _Sort;
	
	public UIButton[] _SortAscendingBtn = new UIButton[2];
	public UISprite[] _SortAscendingSprite = new UISprite[2];
	/// <summary>
	/// Direction flags indexed by listSort. True means ascending; Sort flips the flag of the mode
	/// it is given.
	/// </summary>
	public bool[] _SortAscending = new bool[2];

	/// <summary>
	/// Fight type the list is filtered to, matching filter buttons named "1" to "5".
	/// </summary>
	private int _filterFightType = 1;

    public List<GameObject> _FilterAscendingObject = new List<GameObject>();


    /// <summary>
    /// Working list for SortAndFilter: it is filled from the album table, then replaced by the
    /// filtered result.
    /// </summary>
    public List<DesignMonster> _SortList;
    
	private Storage _storage;
	private UIButton _btn;
	private DesignItem _designItem;
	private UnityEngine.GameObject _selectedObject;
	/// <summary>
	/// Design id of the chosen monster. 0 means none, and Choose refuses to proceed on 0.
	/// </summary>
	private int _curSelectID;

	private GameObject _spinePosition;
	private SkillCardToolTip _skillToolTip;
	private List<SkillCard> _skillList = new List<SkillCard>();

	private List<MonsterCard> _viewMonsterCardList = new List<MonsterCard>();
	
	public void InitPopup(Storage storage, UIButton btn)
	{
        _storage = storage;
		_btn = btn;
		_designItem = TableManager.Instance.GetDesignItem(storage._itemId);

		_spinePosition = transform.Find("MonsterInfo").Find("SpinePosition").gameObject;

		_skillToolTip = gameObject.AddComponent<SkillCardToolTip>();
		UIPanel myPanel = gameObject.GetComponent<UIPanel>();
		// Offsets the tooltip depth by this popup's panel depth so the tooltip stays layered
		// relative to the popup.
		_skillToolTip._panelDepth += myPanel.depth;

		
		GameObject listPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_BookMonsterList");
        
		UnityEngine.Transform Position = transform.FindChild("PositionList");
		GameObject MonsterList = NGUITools.AddChild(Position.gameObject, listPrefab);
		
		GameObject sortSetPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_BookMonsterSortSet");
		Transform Position3 = MonsterList.transform.FindChild("TopButton").FindChild("PositionSortSet");		
		GameObject MonsterSort = NGUITools.AddChild(Position3.gameObject, sortSetPrefab);

		UIButton sortButton1 = MonsterSort.transform.Find("Grade").GetComponent<UIButton>();
		UIButton sortButton2 = MonsterSort.transform.Find("Level").GetComponent<UIButton>();
		UISprite spriteButton1 = MonsterSort.transform.Find("Grade").Find("Arrow").GetComponent<UISprite>();
		UISprite spriteButton2 = MonsterSort.transform.Find("Level").Find("Arrow").GetComponent<UISprite>();
		// The "Level" button is stored in the name slot, so it shares the name flag and arrow.
		_SortAscendingBtn[(int)listSort.grade] = sortButton1;
		_SortAscendingBtn[(int)listSort.name] = sortButton2;
		_SortAscendingSprite[(int)listSort.grade] = spriteButton1;
		_SortAscendingSprite[(int)listSort.name] = spriteButton2;

		// Collects the five filter buttons, named 1 to 5, in order so that list index i matches
		// fight type i+1 in UpdateFilter.
		for (int i = 0; i < 5; ++i)
		{
			GameObject filterObject = MonsterSort.transform.FindChild("Filter").FindChild((i + 1).ToString()).gameObject;
			_FilterAscendingObject.Add(filterObject);
		}

		SceneDirector.BuildButtonMessage(MonsterSort, this, "Message");


		GameObject cardPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");

		_scrollView = MonsterList.transform.FindChild("ScrollView").GetComponent<UIScrollView>();
		_listRowObj = _scrollView.transform.FindChild("Col").FindChild("Row").gameObject;
		// Clones the scene's row under the scroll view. The clone becomes the template that gets
		// six cards and is then handed to the wrap helper.
		_listRowObj = NGUITools.AddChild(_scrollView.gameObject, _listRowObj);
		
		for (int i = 0; i < _rowCount; ++i)
		{
			GameObject newObject = NGUITools.AddChild(_listRowObj, cardPrefab);
			newObject.SetActive(true);
			UIDragScrollView scroll = newObject.GetComponent<UIDragScrollView>();
			if (null == scroll)
			{
				newObject.AddComponent<UIDragScrollView>();
			}
		}
		
		// Wires the card buttons under the row template to SelectObject before the template is
		// hidden and laid out.
		SceneDirector.BuildButtonMessage(_listRowObj.gameObject, this, "SelectObject");
		_listRowObj.SetActive(false);
		UIGrid grid = _listRowObj.GetComponent<UIGrid>();
		grid.Reposition();
		
		// Makes the scroll view's panel depth relative to the popup's depth.
		_scrollView.panel.depth = myPanel.depth + _scrollView.panel.depth;

        _viewList = TableManager.Instance.GetMonsterListFromAlbum();

        _SortList = _viewList;
        // Both flags start true, but Sort flips grade to false right away, so the first list is
        // shown in descending grade order.
        _SortAscending[(int)listSort.grade] = true;
        _SortAscending[(int)listSort.name] = true;

        Sort(listSort.grade);
		
		// Reloads, filters and sorts from scratch, resets the scroll position and selects the
		// first entry.
		onSortAndFilter(false, true);
	}
	
	public void InitList(bool initPos)
	{
		// Rounds the item count up to whole rows of six. For example, 13 monsters gives 2 rows,
		// plus 1 for the remainder, so 3 rows.
		int column = _viewList.Count / _rowCount;
		if ((_viewList.Count % _rowCount) != 0)
		{
			++column;
		}
		//列が取れないときは1列だけ表示する
		column = Math.Max(column, 1);

		// True passes the row template to the setup helper. False only tells the update helper the
		// new row count.
		if (initPos)
		{
			// 初期化
			Util.SetupWrapContentItem(_scrollView, _listRowObj, column, UpdateList);
		}
		else
		{
			Util.UpdateWrapContentItem(_scrollView, column, UpdateList);
		}
	}
	
	/// <summary>
	/// Row callback for the wrap helper. Row realIndex covers list items realIndex*6 to
	/// realIndex*6+5. For example, row 2 shows items 12 to 17.
	/// </summary>
	private void UpdateList(GameObject obj, int wrapIndex, int realIndex)
	{
		realIndex = Mathf.Abs(realIndex);
		
		int chapterIndex = realIndex * _rowCount;
		obj.name = realIndex.ToString();
		
		Transform target = null;
		for (int i = 0; i < _rowCount; ++i)
		{
			target = obj.transform.GetChild(i);
			// Names each card after its absolute list index. SelectObject parses this name back to
			// find the monster.
			target.name = Convert.ToString(chapterIndex + i);
			
			DesignMonster data = null;
			// データが取れるとき
			if (chapterIndex + i < _viewList.Count)
			{
				data = _viewList[chapterIndex + i];

				// Builds a display-only Monster from the design id with enchant level 0, just to
				// drive the card.
				Monster CardData = new Monster();
				
				CardData._designId = data._index;
				CardData._enchantLevel = 0;
				CardData._isCondition = true;
				
				
				MonsterCard input = target.GetComponent<MonsterCard>();
				input.setCard(CardData, BaseCard.CardType.Monster_ChooseGet, false);
				
				target.gameObject.SetActive(true);
			}
			else
			{
				// Slots past the end of the list are hidden, so a last row with 13 items shows
				// only one card.
				target.gameObject.SetActive(false);
			}
		}
	}

	public void Focus(Transform form)
	{
		Util.MoveScrollView(_scrollView, form, false, true);
	}
	
	/// <summary>
	/// Maps a clicked card back to its monster through the index stored in the button's name. Names
	/// outside the current list are ignored.
	/// </summary>
	private void SelectObject(UIButton btn)
	{
		if (null == btn)
		{ return; }
		
		int index = Convert.ToInt32(btn.name);
		int chapterIndex = index;
		
		DesignMonster designData = null;
		if (chapterIndex < _viewList.Count)
		{
			designData = _viewList[chapterIndex];
		}

		//選択時
		if (designData != null)
		{
			bool isListRebiuld = false;
			if (null != _selectedObject)
			{
				_selectedObject.SetActive(false);
			}
			else if ( 0 < _curSelectID)
			{
				isListRebiuld = true;
			}

			_curSelectID = designData._index;
			if (isListRebiuld)
			{
				InitList(false);
			}

			Select (designData._index);
			Focus(btn.transform);
		}
	}
	
	/// <summary>
	/// Selects the first list entry, then tries to move the selection and the scroll to the entry
	/// with design id id. With id 0 the target index stays 0.
	/// </summary>
	public void FirstSelect(int id = 0)
	{
		if (_viewList.Count == 0)
		{
			return;
		}
		
		DesignMonster data = _viewList[0];
		Select(data._index);
		int i = 0;

		// Finds the list position of id. If id is absent, i ends equal to the list count.
		if (0 < id)
		{
			foreach (DesignMonster designData in _viewList)
			{
				if (designData._index == id)
					break;
				++i;
			}
		}
		
		Transform target = null;
		UIButton btn = null;
		// Searches each child of "Col" for an object named with that index and takes its button.
		foreach (Transform child in _scrollView.transform.Find("Col"))
		{
			target = child.transform.Find(i.ToString());
			if (null != target)
			{
				btn = child.transform.Find(i.ToString()).GetComponent<UIButton>();
				break;
			}
		}

		//見つからないときは普通に選択
		if ( null == btn && 0 < id)
		{
			Select(id);
		}
		else
		{
			SelectObject(btn);
		}
	}

    /// <summary>
    /// Refreshes both sort buttons. Each arrow shows its own direction flag, and only the active
    /// mode's button gets the yellow sprites.
    /// </summary>
    public void changeUI()
    {
        for (int i = 0; i < (int)listSort.max; ++i)
		{
			_SortAscendingSprite[i].spriteName = (_SortAscending[i]) ? "tri-up" : "tri";
			
			if (_Sort == (listSort)i)
			{
				_SortAscendingBtn[i].normalSprite = "subbt01-yellow";
				_SortAscendingBtn[i].hoverSprite = "subbt01-yellow";
				_SortAscendingBtn[i].pressedSprite = "subbt01-yellow";
			}
			else
			{
				_SortAscendingBtn[i].normalSprite = "subbt01-gray";
				_SortAscendingBtn[i].hoverSprite = "subbt01-gray";
				_SortAscendingBtn[i].pressedSprite = "subbt01-gray";
			}
		}
    }
    
    /// <summary>
    /// Makes mode active and reverses its direction, so pressing the same sort button again
    /// alternates between ascending and descending.
    /// </summary>
    public void Sort(listSort mode)
	{
		_Sort = mode;
		_SortAscending[(int)_Sort] = !_SortAscending[(int)_Sort];
		
		SortAndFilter();

        changeUI();
    }

    /// <summary>
    /// Keeps entries of the selected fight type. When the item's function value is positive, it
    /// also keeps only monsters of that grade. Only the grade mode reorders the result; otherwise
    /// the album table order stays.
    /// </summary>
    public void SortAndFilter()
    {
        List<DesignMonster> filterData = new List<DesignMonster>();

        foreach (var data in _SortList)
        {
            if (data._fightType != _filterFightType)
            {
                continue;
            }
            //道具が指定してあり、グレードが一致しないとき
            if (_designItem._useFunctionValue > 0 && _designItem._useFunctionValue != data._grade)
            {
                continue;
            }
            filterData.Add(data);
        }

        if (_Sort == listSort.grade)
        {
            filterData.Sort(SortByGrade);
        }
		
		_SortList = filterData;

    }
    
    /// <summary>
    /// Orders by grade in the current direction. Equal grades fall back to higher level first.
    /// </summary>
    int SortByGrade(DesignMonster a, DesignMonster b)
	{
		int returnVal = SortByGrade(a, b, false);
		if (returnVal == 0)
		{
			returnVal = SortByLevel(a, b, true);
		}
		
		return returnVal;
	}
	
	int SortByName(DesignMonster a, DesignMonster b)
	{
		int returnVal = 0;
		
		if (returnVal == 0)
		{
			returnVal = SortByLevel(a,b,true);
		}

        if (returnVal == 0)
        {
            returnVal = SortByGrade(a, b, true);
        }
		
		return returnVal;
	}
		
	int SortByGrade(DesignMonster a,DesignMonster b,bool _isLast)
	{
		int returnVal = 0;
		if (_SortAscending[(int)listSort.grade])
		{
			returnVal = a._grade.CompareTo(b._grade);
		}
		else
		{
			returnVal = b._grade.CompareTo(a._grade);
		}
		
		return returnVal;
	}
		
	int SortByLevel(DesignMonster a,DesignMonster b,bool _isLast)
	{
		int returnVal = 0;

        // Compares b to a, so higher levels always come first, whatever the direction flags say.
        returnVal = b._level.CompareTo(a._level);

		return returnVal;
	}

    public void UpdateFilter()
    {
        for (int i = 0; i < _FilterAscendingObject.Count; ++i)
        {
            var o = _FilterAscendingObject[i];

            // Shows "On" only for the button whose number equals _filterFightType, and "Off" for
            // the others.
            o.transform.Find("On").gameObject.SetActive((_filterFightType == i + 1) ? true : false);
            o.transform.Find("Off").gameObject.SetActive((_filterFightType != i + 1) ? true : false);
        }
    }
    
    /// <summary>
    /// Always restarts from the full album list, so filters never stack on top of an earlier
    /// result.
    /// </summary>
    public void onSortAndFilter(bool isSelectedRelease = true, bool initPos = true)
    {
        _SortList = TableManager.Instance.GetMonsterListFromAlbum();

        UpdateFilter();
        SortAndFilter();
        
        _viewList = _SortList;
        if (initPos)
        {
            InitList(true);
        }
        else
        {
            InitList(false);
        }

        _viewMonsterCardList.Clear();
        // Includes inactive cards, so hidden slots are also covered by the selection highlight.
        MonsterCard[] cards = _scrollView.gameObject.GetComponentsInChildren<MonsterCard>(true);
        foreach(var card in cards)
        {
            _viewMonsterCardList.Add(card);
        }
        // Every rebuild ends by selecting the first entry of the new list.
        FirstSelect();
    }

	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if (btn.gameObject.name.Equals("Choose"))
		{
			// Without a selection, shows a notice at the top for one second and keeps the popup
			// open.
			if (0 == _curSelectID)
			{
				InstanceMsg.Instance.AddMsg(53667, InstanceMsg.Position.Top, 1.0f);
				return;
			}


			PopupMail mail = PopupManager.Instance.GetPopupScript<PopupMail>(PopupManager.PopupType.Mail);
			if (null != mail)
			{
				// Passes the stored item, the chosen design id and the button that opened this
				// popup to the mail popup, then closes.
				mail.checkRequestChoose(_storage, _curSelectID, _btn);
			}
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
        else if (btn.gameObject.name.Equals("Grade"))
        {
            // Clears the selection before re-sorting, since list positions change.
            _selectedObject = null;
            _curSelectID = 0;
            Sort(listSort.grade);
            onSortAndFilter();
        }
        else if (btn.transform.parent.name.Equals("Filter"))
        {
            _selectedObject = null;
            _curSelectID = 0;

            // Filter buttons are named by number, so the button name itself becomes the fight
            // type.
            _filterFightType = byte.Parse(btn.gameObject.name);
            onSortAndFilter();
        }
	}

	/// <summary>
	/// Stores id even when it is below 1, then returns without drawing, which leaves the info panel
	/// as it was.
	/// </summary>
	public void Select(int id)
	{
		_curSelectID = id;
		if (1 > _curSelectID)
			return;

		Transform infoTop = this.transform.Find("MonsterInfo");
		
		Monster showData = new Monster();
		showData._designId = _curSelectID;
		showData._isCondition = true;
		
		DesignMonster _designMonster = showData.getDesignData();
		DesignMonsterGrade _designMonsterGrade = TableManager.Instance.GetMonsterGrade(_designMonster._grade);
		DesignAttribute _designAttribute = TableManager.Instance.GetAttribute(_designMonster._attribute);
		
		Transform monsterInfo = infoTop.FindChild("Info");

		UILabel _label = monsterInfo.FindChild("Name").GetComponent<UILabel>();
		// Shows the table level and the localized name, for example "LV.5 " followed by the name.
		_label.text = string.Format("LV.{0} {1}",
		                            _designMonster._level,
		                            TableManager.String(_designMonster._name)); //レベル設定
		
		//SpinePosition Get

        Util.RemoveChild(_spinePosition.transform, true);
		
		GameObject spinePrefab = ResManager.GetObject("SpineData/", "Prefab_ObjectSpine");
		
		GameObject clone = NGUITools.AddChild(_spinePosition, spinePrefab);
		
		clone.name = "SpineMonster";
		
		ObjectSpine spine = clone.GetComponent<ObjectSpine>();

        spine.gameObject.SetActive(true);
		
		spine.Init(_designMonster._spineFolder, _designMonster._spineData, ObjectSpine.Animation.victory, _label);
		//通常キャラはQ値を指定しない
		spine.SetRenderQValue(1);
		
		Transform topLabel = monsterInfo.FindChild("TopLabel");
		
		//グレード名,アトリビュート設定
		topLabel.FindChild("Grade").GetComponent<UILabel>().text = string.Format("{0}",
		                                    TableManager.String(_designMonsterGrade._name));
		
		topLabel.FindChild("Attr").FindChild("Icon").GetComponent<UISprite>().spriteName =
			_designAttribute._image;
		
		
		UIGrid grid = monsterInfo.FindChild("Skill").FindChild("Grid").GetComponent<UIGrid>();
        Util.RemoveChild(grid.transform, true);
		_skillList.Clear();
		
		//スキルカード設定
		for (int i=0;i<5;++i)
		{
			GameObject clone2 = NGUITools.AddChild(grid.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard"));
			clone2.name = string.Format("skillCard{0}",(i + 1));
			SkillCard skillCard = clone2.GetComponent<SkillCard>();
			_skillList.Add(skillCard);
		}
		
		grid.Reposition();
		
		int num = 0;
		foreach(SkillCard var in _skillList)
		{
			DesignSkill skillData = null;
			if (num == 0)
			{
				skillData = TableManager.Instance.GetLevel1Skill(_designMonster._skill1);
			}
			else if (num == 1)
			{
				skillData = TableManager.Instance.GetLevel1Skill(_designMonster._skill2);
			}
			else if (num == 2)
			{
				skillData = TableManager.Instance.GetLevel1Skill(_designMonster._skill3);
			}
			else if (num == 3)
			{
				skillData = TableManager.Instance.GetLevel1Skill(_designMonster._skill4);
			}
			else if (num == 4)
			{
				skillData = TableManager.Instance.GetLevel1Skill(_designMonster._skill5);
			}
			
			//スキルがないときは非表示にする
			if (skillData == null)
			{
				var.gameObject.SetActive(false);
			}
			else
			{
				var.gameObject.SetActive(true);
				
				var.setCard(skillData, BaseCard.CardType.Skill_Normal, false, _skillToolTip);
			}
			++num;
		}
		
		
		
		//ステータス
		Transform stat = monsterInfo.FindChild("Stat");
		
		stat.FindChild("StatName1").gameObject.SetActive(true);
		stat.FindChild("StatName2").gameObject.SetActive(true);
		stat.FindChild("StatName3").gameObject.SetActive(true);
		UILabel _labelStatName = null;
		UILabel _labelStat = null;
		
		//HP
		_labelStatName = stat.FindChild("StatName1").GetComponent<UILabel>();
		_labelStatName.gameObject.SetActive(true);
		_labelStat = _labelStatName.transform.FindChild("Stat1").GetComponent<UILabel>();
		
		_labelStatName.text = TableManager.String(25004);
		// N0 formats with group separators and no decimals, so 12345 shows as "12,345" under a
		// culture that uses commas.
		_labelStat.text = String.Format("{0:N0}",showData.getHp());
		
		//物、魔
		_labelStatName = stat.FindChild("StatName2").GetComponent<UILabel>();
		_labelStatName.gameObject.SetActive(true);
		_labelStat = _labelStatName.transform.FindChild("Stat2").GetComponent<UILabel>();
		
		// Attack type 1 picks label 25005; any other value picks 25006.
		if (_designMonster._attackType == 1)
		{
			_labelStatName.text = TableManager.String(25005);
		}
		else
		{
			_labelStatName.text = TableManager.String(25006);
		}
		
		_labelStat.text = String.Format("{0:N0}",showData.getAttack());
		
		//防御
		_labelStatName = stat.FindChild("StatName3").GetComponent<UILabel>();
		_labelStatName.gameObject.SetActive(true);
		_labelStat = _labelStatName.transform.FindChild("Stat3").GetComponent<UILabel>();
		_labelStatName.text = TableManager.String(25007);
		_labelStat.text = String.Format("{0:N0}",showData.getDefense()); 

        // Updates the card highlights to match the new selection.
        UpdateSelect(_curSelectID);
	}

    /// <summary>
    /// Highlights only cards whose design id equals monsterID. Cards without data are always
    /// cleared.
    /// </summary>
    private void UpdateSelect(int monsterID)
    {
        foreach(var card in _viewMonsterCardList)
        {
            if (card._data == null)
            {
                card.Select(false);
                continue;
            }
            card.Select(card._data._designId == monsterID);
        }
    }
}
