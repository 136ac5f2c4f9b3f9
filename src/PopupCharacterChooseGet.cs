/*
 * Lets the player pick one album character for a storage item and sends that choice to the mail
 * popup. InitPopup builds a six-card row template from the design item looked up by the storage's
 * item id, then calls ChangeList. ChangeList rebuilds the filtered, ordered character list, sizes
 * the wrap-content scroll view, and schedules FirstSelect. UpdateList fills rows as they scroll,
 * and SelectInfo fills the detail panel for the chosen character. _curSelectID links the detail
 * panel, the card highlights and the Choose button.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupCharacterChooseGet : PopupBase
{
	/// <summary>
	/// Filter values match the job _type codes tested in ChangeViewList (1–3), and the design
	/// item's _useFunctionCondition is cast to this enum. Max bounds the button loop in ChangeList
	/// and is the starting "no filter yet" value.
	/// </summary>
	public enum Filter 
	{
		All = 0,
		Battle = 1,
		Search = 2,
		Management = 3,
		Max = 4
	}

	Transform									_filterRoot = null;

	UIScrollView 								_scrollView = null;
	GameObject 									_listRowObj = null;
	/// <summary>
	/// Starts at Max so the first ChangeList call from InitPopup never hits the same-filter early
	/// return, unless the condition value is itself 4.
	/// </summary>
	Filter										_filter = Filter.Max;
	/// <summary>
	/// Cards per scroll row. UpdateList reads this many children by index, so it must not exceed
	/// the six cards InitPopup adds to the row template.
	/// </summary>
	int											_rowCount = 6;
	List<DesignCharacter>						_viewList = new List<DesignCharacter>();
	/// <summary>
	/// Filled only by FirstSelect with every CharacterCard under the scroll view, including
	/// inactive ones. UpdateSelect walks this list to move the highlight.
	/// </summary>
	List<CharacterCard>							_viewCharacterCardList = new List<CharacterCard>();
	
	SkillCardToolTip							_skillToolTip = null;

	Storage										_storage = null;
	UIButton									_btn = null;

	DesignItem									_designItem = null;
	/// <summary>
	/// Design index of the selected character. 0 means nothing is selected yet, and the Choose
	/// button refuses to proceed in that case.
	/// </summary>
	int											_curSelectID = 0;

	public void InitPopup(Storage storage, UIButton btn)
	{
		_storage = storage;
		_btn = btn;
		_designItem = TableManager.Instance.GetDesignItem(_storage._itemId);	

		// 필터
		_filterRoot = this.transform.FindChild("Filter");

		// 리스트.
		_scrollView = this.transform.FindChild("CharacterList").FindChild("ScrollView").GetComponent<UIScrollView>();
		
		GameObject testPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
		// The scroll view's "Row" child is cloned next to the scroll view and used as the
		// wrap-content template. It is hidden once it has its six cards and button messages.
		_listRowObj = NGUITools.AddChild(_scrollView.transform.parent.gameObject, _scrollView.transform.FindChild("Col").FindChild("Row").gameObject);
		
		for (int i = 0; i < 6; ++i)
		{
			NGUITools.AddChild(_listRowObj, testPrefab);
		}
		
		//레이블 리스트 최초 계산 때문에... 
		UIGrid grid = _listRowObj.GetComponent<UIGrid>();
		// Repositioning once here lets the grid lay out its six cards before the template is
		// cloned into wrap rows.
		grid.Reposition();
	
		// Every card button in the template routes to SelectObject, which reads the card's name as
		// a list index.
		SceneDirector.BuildButtonMessage(_listRowObj.gameObject, this, "SelectObject");
		_listRowObj.SetActive(false);
				
		_skillToolTip = base.gameObject.AddComponent<SkillCardToolTip>();
		UIPanel popupPanel = base.gameObject.GetComponent<UIPanel>();
		// The tooltip's depth is raised by the popup panel's depth plus one so it draws above this
		// popup.
		_skillToolTip._panelDepth += popupPanel.depth + 1;

		// The item's condition picks the starting filter. Message then only allows switching to
		// All when that condition is 0.
		ChangeList((Filter)_designItem._useFunctionCondition);
	}
	
	public void ChangeList(Filter filter)
	{
		// Reselecting the active filter does nothing, which keeps the scroll position and
		// selection.
		if(_filter == filter)
			return;
	
		_filter = filter;
		
		// 필터
		Transform findButton = null;
		// Each filter button is found by the enum member's name, so the children of "Filter" must
		// be named All, Battle, Search and Management.
		for(Filter i = Filter.All; i < Filter.Max; ++i)
		{
			findButton = _filterRoot.FindChild(i.ToString());
			findButton.FindChild("On").gameObject.SetActive( _filter == i );
			findButton.FindChild("Off").gameObject.SetActive( !(_filter == i) );
		}
		
		_viewCharacterCardList.Clear();
		ChangeViewList();

		// 리스트
		int wrapListCount = _viewList.Count / _rowCount;
		// Row count is the ceiling of entries over _rowCount. For example, 13 characters give 13/6
		// = 2 rows plus 1 for the remainder, so 3 rows. An empty list still gets one row, whose
		// cards UpdateList hides.
		if(_viewList.Count % _rowCount != 0)
			wrapListCount += 1;
		wrapListCount = Math.Max(wrapListCount, 1);
		
		Util.SetupWrapContentItem(_scrollView, _listRowObj, wrapListCount, UpdateList);
		// The delay lets the wrap content create its rows before FirstSelect collects their cards.
		this.Invoke("FirstSelect", 0.1f);
	}

	/// <summary>
	/// Re-gathers the cards from the rebuilt rows and selects the first entry of the sorted list.
	/// </summary>
	void FirstSelect()
	{
		_viewCharacterCardList.Clear();
		var cardScripts = _scrollView.gameObject.GetComponentsInChildren<CharacterCard>(true);
		foreach(var script in cardScripts)
			_viewCharacterCardList.Add(script);

		var targetData = _viewList[0];
		SelectInfo(targetData);
	}

	int SortByOrder(DesignCharacter a, DesignCharacter b)
	{
		int order = 0;
		order = a._order.CompareTo(b._order);
		return order;
	}
	
	/// <summary>
	/// Rebuilds _viewList from every album character, optionally limited to one job grade, then
	/// filtered by job type and sorted by ascending _order.
	/// </summary>
	void ChangeViewList()
	{
		_viewList.Clear();

		DesignCharacterJob jobDesign = null;
		Dictionary<int, DesignCharacter> dicCharacter = TableManager.Instance.GetDesignCharacter();
		foreach(var kvp in dicCharacter)
		{
			if(kvp.Value._isAlbum == false)
				continue;

			jobDesign = TableManager.Instance.GetDesignCharacterJob(kvp.Value._job);
			// A positive _useFunctionValue on the item restricts the list to characters whose
			// job's _jobGrade equals it. A value of 0 or less allows all grades.
			if(_designItem._useFunctionValue > 0)
			{
				if(_designItem._useFunctionValue != jobDesign._jobGrade)
					continue;
			}

			if(_filter == Filter.All)
			{
				_viewList.Add(kvp.Value);
				continue;
			}

			// Characters whose job type is not 1, 2 or 3 appear only under the All filter.
			if(_filter == Filter.Battle && jobDesign._type == 1)	// 전투
				_viewList.Add(kvp.Value);
			else if(_filter == Filter.Search && jobDesign._type == 2)
				_viewList.Add(kvp.Value);	// 탐색
			else if(_filter == Filter.Management && jobDesign._type == 3)
				_viewList.Add(kvp.Value);	// 관리
		}

		_viewList.Sort(SortByOrder);
	}

	/// <summary>
	/// Wrap-content callback that fills one row. Each card is renamed to its absolute list index,
	/// for example row 2 gives cards "12" to "17", and SelectObject later parses that name back
	/// into an index.
	/// </summary>
	void UpdateList(GameObject obj, int wrapIndex, int realIndex)
	{
		// A negative realIndex maps to the same row as its absolute value.
		int index = Mathf.Abs(realIndex);
		int viewStartIndex = index * _rowCount;
		obj.name = index.ToString();

		Transform card = null;
		for(int i = 0; i < _rowCount; ++i)
		{
			card = obj.transform.GetChild(i);
			card.name = Convert.ToString(viewStartIndex + i);

			DesignCharacter viewData = null;
			if(viewStartIndex + i < _viewList.Count)
			{
				viewData = _viewList[viewStartIndex + i];
				var cardScript = card.GetComponent<CharacterCard>();
				// Cards show a preview character at grade 1, level 1, built from the design index
				// alone.
				var newCharacter = new Character();
				newCharacter._designId = viewData._index;
				newCharacter._grade = 1;
				newCharacter._level = 1;
				newCharacter._isCondition = true;

				cardScript.setCard(newCharacter, BaseCard.CardType.Character_ChooseGet);
				card.gameObject.SetActive(true);
				// Reapplies the highlight so a recycled card shows whether it holds the current
				// selection.
				UpdateSelect(_curSelectID);
			}
			else
			{
				// Slots past the end of the list, such as the last row's remainder, are hidden.
				card.gameObject.SetActive(false);
			}
		}
	}

	void SelectObject(UIButton btn)
	{
		if(null == btn)
			return;

		// The button name is the list index written by UpdateList. An index past the end selects
		// nothing.
		int index = System.Convert.ToInt32(btn.name);
		DesignCharacter viewData = null;
		if(index < _viewList.Count)
			viewData = _viewList[index];
		
		if(viewData != null)
		{
			SelectInfo(viewData);
		}
	}

	/// <summary>
	/// Fills the detail panel for one character using its job, the job's grade and that grade's
	/// level-1 frame and background data, then rebuilds the spine model, stats and skill cards.
	/// </summary>
	void SelectInfo(DesignCharacter designCharacter)
	{
		_curSelectID = designCharacter._index;
		DesignCharacterJob job = TableManager.Instance.GetDesignCharacterJob(designCharacter._job);
		DesignCharacterGrade grade = TableManager.Instance.GetDesignCharacterGrade(job._jobGrade);
		DesignCharacterJobGrade jobGrade = TableManager.Instance.GetDesignCharacterJobGrade(job._jobGrade, 1);
		Transform infoRoot = base.transform.Find("CharacterInfo");

		UILabel findLabel = null;
		UISprite findSprite = null;
		UISprite callbackShow = null;
		Transform characterInfo = infoRoot.FindChild("Info");
		findLabel = characterInfo.FindChild("Name").GetComponent<UILabel>();
		// The grade's _nameLabel is placed before the name and closed by NGUI's "[-]" tag, giving
		// for example "LV1. " + label + name + "[-]".
		findLabel.text = "LV1. " + string.Format("{1}{0}[-]", TableManager.String(designCharacter._name), grade._nameLabel);

		findSprite = characterInfo.FindChild("TopLabel").FindChild("fame_icon").GetComponent<UISprite>();
		findSprite.atlas = ResManager.GetAtlas(jobGrade._jobGradeFrameFolder, jobGrade._jobGradeFrameAtlas);
		findSprite.spriteName = jobGrade._jobGradeFrame;
		
		findLabel = characterInfo.FindChild("TopLabel").FindChild("Job").GetComponent<UILabel>();
		findLabel.text = TableManager.String(job._name);
		
		findSprite = infoRoot.FindChild("CharacterBack").GetComponent<UISprite>();
		findSprite.atlas = ResManager.GetAtlas(jobGrade._jobGradeBackgroundFolder, jobGrade._jobGradeBackgroundAtlas);
		findSprite.spriteName = jobGrade._jobGradeBackground;
		// The background sprite is handed to the spine object's Init as its last argument.
		callbackShow = findSprite;

		Transform spinePosition = infoRoot.FindChild("SpinePosition");
		// Removes the previous character's spine before adding the new one, so only one model
		// stays under SpinePosition.
		Util.RemoveChild(spinePosition, true);
		GameObject findSpine = NGUITools.AddChild(spinePosition.gameObject, ResManager.GetObject("SpineData/", "Prefab_ObjectSpine"));
		findSpine.name = "CharacterSpine";
		ObjectSpine setData = findSpine.GetComponent<ObjectSpine>();
		setData.Init(designCharacter._spineFolder, designCharacter._spineData, ObjectSpine.Animation.victory, callbackShow);
		setData.SetRenderQValue(2);

		// Stats and skills are read from a fresh level-1, grade-1 character, matching the preview
		// shown on the cards.
		Character viewData = new Character();
		viewData._designId = _curSelectID;
		viewData._level = 1;
		viewData._grade = 1;

		Transform statInfo = characterInfo.FindChild("Stat");

		UILabel findName = null;
		UILabel findContents = null;
		findName = statInfo.FindChild("StatName1").GetComponent<UILabel>();
		findContents = findName.transform.FindChild("Stat1").GetComponent<UILabel>();
		// The three stat rows depend on job type: 1 shows HP, attack and defense; 2 shows
		// mobility, luck and search; 3 shows production, excavation and transport. Any other type
		// leaves the labels as they were.
		if(job._type == 1)
		{
			findName.text = TableManager.String(25004);
			// "N0" formats with group separators and no decimals, for example 12345 becomes
			// "12,345" in an English culture.
			findContents.text = string.Format("{0:N0}", viewData.getHpBase());
		}
		else if(job._type == 2)
		{
			findName.text = TableManager.String(25008);
			findContents.text = string.Format("{0:N0}", viewData.getMobilityBase());
		}
		else if(job._type == 3)
		{
			findName.text = TableManager.String(25011);
			findContents.text = string.Format("{0:N0}", viewData.getProduceBase());
		}
		
		findName = statInfo.FindChild("StatName2").GetComponent<UILabel>();
		findContents = findName.transform.FindChild("Stat2").GetComponent<UILabel>();
		if(job._type == 1)
		{
			// For battle jobs, attack type 1 gets one attack label and every other attack type
			// gets the second.
			if(designCharacter._attackType == 1)
				findName.text = TableManager.String(25005);
			else
				findName.text = TableManager.String(25006);

			findContents.text = string.Format("{0:N0}", viewData.getAttackBase());
		}
		else if(job._type == 2)
		{
			findName.text = TableManager.String(25009);
			findContents.text = string.Format("{0:N0}", viewData.getLuckyBase());
		}
		else if(job._type == 3)
		{
			findName.text = TableManager.String(25012);
			findContents.text = string.Format("{0:N0}", viewData.getExcavateBase());
		}
		
		findName = statInfo.FindChild("StatName3").GetComponent<UILabel>();
		findContents = findName.transform.FindChild("Stat3").GetComponent<UILabel>();
		if(job._type == 1)
		{
			findName.text = TableManager.String(25007);
			findContents.text = string.Format("{0:N0}", viewData.getDefenseBase());
		}
		else if(job._type == 2)
		{
			findName.text = TableManager.String(25010);
			findContents.text = string.Format("{0:N0}", viewData.getSearchBase());
		}
		else if(job._type == 3)
		{
			findName.text = TableManager.String(25013);
			findContents.text = string.Format("{0:N0}", viewData.getTransportBase());
		}
		
		DesignSkill designSkill = null;
		Transform skill = characterInfo.FindChild("Skill");
		UIGrid skillGrid = skill.FindChild("Grid").GetComponent<UIGrid>();
		Util.RemoveChild(skillGrid.transform, true);
		// Skill slots 1 to 5 are rebuilt from scratch each time; the old cards are removed first.
		for(int i = 1; i <= 5; ++i)
		{
			GameObject obj = NGUITools.AddChild(skillGrid.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard"));
			obj.name = string.Format("skillCard{0}", i + 1);
			SkillCard script = obj.GetComponent<SkillCard>();
			designSkill = viewData.getDesignSkill(i);
			script.setCard(designSkill, BaseCard.CardType.Skill_Normal, false, _skillToolTip);
		}
		skillGrid.Reposition();

		UpdateSelect(_curSelectID);
	}

	/// <summary>
	/// Highlights the card whose character design id matches, and clears all the others, including
	/// cards with no data.
	/// </summary>
	void UpdateSelect(int characterID)
	{
		foreach(var viewCard in _viewCharacterCardList)
		{
			if(viewCard._data == null)
			{
				viewCard.Select(false);
				continue;
			}

			viewCard.Select(viewCard._data._designId == characterID);
		}
	}
	
	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("Choose"))
		{
			// Choosing before any selection shows a message and keeps the popup open.
			if(_curSelectID == 0)
			{
				InstanceMsg.Instance.AddMsg(53650, InstanceMsg.Position.Top, 1f);
				return;
			}

			// The choice is passed to the mail popup with the storage and the button from
			// InitPopup. If that popup is not found, this popup still closes.
			var popupMail = PopupManager.Instance.GetPopupScript<PopupMail>(PopupManager.PopupType.Mail);
			if(popupMail != null)
			{
				popupMail.checkRequestChoose(_storage, _curSelectID, _btn);
			}

			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("All"))
		{
			// A filter change is allowed only when the item's condition is 0 (no restriction) or
			// equals that filter's value. Otherwise a message is shown.
			if(_designItem._useFunctionCondition == 0)
				ChangeList(Filter.All);
			else
			{
				InstanceMsg.Instance.AddMsg(53649, InstanceMsg.Position.Top, 1f);
			}
		}
		else if(btn.gameObject.name.Equals("Battle"))
		{
			if(_designItem._useFunctionCondition == 0 || _designItem._useFunctionCondition == 1)
				ChangeList(Filter.Battle);
			else
			{
				InstanceMsg.Instance.AddMsg(53649, InstanceMsg.Position.Top, 1f);
			}
		}
		else if(btn.gameObject.name.Equals("Search"))
		{
			if(_designItem._useFunctionCondition == 0 || _designItem._useFunctionCondition == 2)
				ChangeList(Filter.Search);
			else
			{
				InstanceMsg.Instance.AddMsg(53649, InstanceMsg.Position.Top, 1f);
			}
		}
		else if(btn.gameObject.name.Equals("Management"))
		{
			if(_designItem._useFunctionCondition == 0 || _designItem._useFunctionCondition == 3)
				ChangeList(Filter.Management);
			else
			{
				InstanceMsg.Instance.AddMsg(53649, InstanceMsg.Position.Top, 1f);
			}
		}
	}
}
