/*
 * Shows a character encyclopedia listing every design character flagged for the album, six cards
 * per row in a recycled scroll grid. The list can be filtered by job type, and clicking a card
 * opens a detail popup. InitPopup builds a hidden template row and passes it to
 * Util.SetupWrapContentItem with UpdateList as the fill callback. ChangeList rebuilds the
 * filtered, _order-sorted _viewList and recomputes the row count. Opening the popup also sends a
 * mission and a union progress event.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupBookCharacter : PopupBase
{
	public enum Filter
	{
		All = 0,
		Battle,
		Search,
		Management,

		Max,
	}
	/// <summary>
	/// Starts at Max so that the first ChangeList(Filter.All) is not skipped by the same-filter
	/// guard.
	/// </summary>
	private Filter _filter = Filter.Max;
	private Transform _filterRoot;

	private int _rowCount = 6;
	private UIScrollView _scrollView;
	private GameObject _listRowObj;

	private List<DesignCharacter> _viewList = new List<DesignCharacter>();

	public void InitPopup()
	{
		_filterRoot = transform.FindChild("Filter");

		_scrollView = transform.FindChild("CharacterList").FindChild("ScrollView").GetComponent<UIScrollView>();

		GameObject cardObj = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
		// The template row is cloned from ScrollView/Col/Row and parented to the scroll view's
		// parent, then filled with _rowCount cards.
		_listRowObj = NGUITools.AddChild(_scrollView.transform.parent.gameObject, _scrollView.transform.FindChild("Col").FindChild("Row").gameObject);
		for (int i = 0; i < _rowCount; ++i)
		{
			NGUITools.AddChild(_listRowObj, cardObj);
		}
		
		UIGrid grid = _listRowObj.GetComponent<UIGrid>();
		grid.Reposition();
		
		// Card buttons in the template row send their clicks to SelectObject.
		SceneDirector.BuildButtonMessage(_listRowObj.gameObject, this, "SelectObject");
		
		_listRowObj.SetActive(false);

		ChangeList(Filter.All);

		// 도감 볼 캐릭터 미션 및 연합 진척
		WWWMissionProgress.SendProgress(DesignMission.Condition.Book_Character, 1, false);
		UnionManager.Instance.SendProgress(DesignUnion.Condition.Book_Character, 0, 1L, false);
	}

	public void ChangeList(Filter filter)
	{
		if (_filter == filter)
			return;

		_filter = filter;

		Transform tr = null;
		// Each filter's enum name must match a child under Filter that has On and Off children.
		for (Filter f = Filter.All; f < Filter.Max; ++f)
		{
			tr = _filterRoot.FindChild(f.ToString());
			tr.FindChild("On").gameObject.SetActive(_filter == f);
			tr.FindChild("Off").gameObject.SetActive(_filter != f);
		}

		ChangeViewList();
		// Rounds up to whole rows, so 13 characters need 3 rows. An empty list still gets 1 row.
		int max = _viewList.Count / _rowCount;
		if ((_viewList.Count % _rowCount) != 0)
			++max;
		max = Mathf.Max(max, 1);
		Util.SetupWrapContentItem(_scrollView, _listRowObj, max, UpdateList);
	}

	private int SortByOrder(DesignCharacter a, DesignCharacter b)
	{
		int result = 0;

		result = a._order.CompareTo(b._order);

		return result;
	}

	private void ChangeViewList()
	{
		_viewList.Clear();

		DesignCharacterJob characterJobData = null;

		Dictionary<int, DesignCharacter> tableData = TableManager.Instance.GetDesignCharacter();
		foreach (DesignCharacter data in tableData.Values)
		{
			if (data._isAlbum == false)
				continue;

			if (_filter == Filter.All)
			{
				_viewList.Add(data);
				continue;
			}

			// Only reached for the job filters; the character's job type decides which filter it
			// belongs to.
			characterJobData = TableManager.Instance.GetDesignCharacterJob(data._job);

			if (_filter == Filter.Battle && characterJobData._type == DesignCharacterJob.Type.Attak)
			{
				_viewList.Add(data);
			}
			else if (_filter == Filter.Search && characterJobData._type == DesignCharacterJob.Type.Support)
			{
				_viewList.Add(data);
			}
			else if (_filter == Filter.Management && characterJobData._type == DesignCharacterJob.Type.Management)
			{
				_viewList.Add(data);
			}
		}
		
		_viewList.Sort(SortByOrder);
	}

	private void UpdateList(GameObject obj, int wrapIndex, int realIndex)
	{
		// realIndex can be negative, so its absolute value is used. For example, row 2 fills cards
		// 12 to 17.
		int index = Mathf.Abs(realIndex);
		int curIndex = index * _rowCount;
		obj.name = index.ToString();
		
		Transform tr = null;
		for (int i = 0; i < _rowCount; ++i)
		{
			tr = obj.transform.GetChild(i);
			// Each card is named with its index in _viewList, which SelectObject parses back.
			tr.name = Convert.ToString(curIndex + i);
			
			DesignCharacter data = null;
			if (curIndex + i < _viewList.Count)
			{
				data = _viewList[curIndex + i];
	
				CharacterCard card = tr.GetComponent<CharacterCard>();
				
				// A display-only Character at grade 1 and level 1, built from the design index.
				Character obj2 = new Character();
				obj2._designId = data._index;
				obj2._grade = 1;
				obj2._level = 1;
				obj2._isCondition = true;
				
				card.setCard(obj2, BaseCard.CardType.Character_Normal, false);
				
				tr.gameObject.SetActive(true);					
			}
			else
			{
				tr.gameObject.SetActive(false);	
			}
		}
	}

	// Button Click Call 
	private void SelectObject(UIButton btn)
	{
		if (null == btn)
		{
			return;
		}
		
		// The clicked button's name is the list index set in UpdateList; an index past the list's
		// end opens nothing.
		int index = Convert.ToInt32(btn.name);
		DesignCharacter designCardData = null;
		if (index < _viewList.Count)
		{
			designCardData = _viewList[index];
		}
		
		if (designCardData != null)
		{
			PopupBookCharacterDetail popup = PopupManager.Instance.Show<PopupBookCharacterDetail>(PopupManager.PopupType.BookCharacterDetail, Define.PopupAnimation.Open);
			popup.InitPopup(designCardData._index);
		}
	}

	#region PopupBase implementation
	public override void Message (UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if (btn.gameObject.name.Equals("All"))
		{
			ChangeList(Filter.All);
		}
		else if (btn.gameObject.name.Equals("Battle"))
		{
			ChangeList(Filter.Battle);
		}
		else if (btn.gameObject.name.Equals("Search"))
		{
			ChangeList(Filter.Search);
		}
		else if (btn.gameObject.name.Equals("Management"))
		{
			ChangeList(Filter.Management);
		}
	}
	#endregion
}
