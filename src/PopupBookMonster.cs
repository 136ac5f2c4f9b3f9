using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The monster book: the album's monsters of one fight type (the sort set's filter buttons "1" to "5", as
/// PopupMonsterChooseGet reads the same list and sort set prefabs), six per scroll row. The chosen monster is shown
/// with its spine and how many the player holds; BookInfo opens its detail over the book, and ShowSpine shows the
/// monster animation again once that detail closes.
/// </summary>
public class PopupBookMonster : PopupBase
{
	private const int _fightTypeCount = 5;

	private int _rowCount = 6;
	private int _filterFightType;
	private int _selectedId;
	private Transform _filterRoot;
	private UIScrollView _scrollView;
	private GameObject _listRowObj;
	private GameObject _spinePosition;

	private List<DesignMonster> _viewList = new List<DesignMonster>();

	public void InitPopup()
	{
		_spinePosition = transform.FindChild("SpinePosition").gameObject;

		GameObject listObj = NGUITools.AddChild(transform.FindChild("PositionList").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_BookMonsterList"));
		GameObject sortSet = NGUITools.AddChild(listObj.transform.FindChild("TopButton").FindChild("PositionSortSet").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_BookMonsterSortSet"));
		_filterRoot = sortSet.transform.FindChild("Filter");
		SceneDirector.BuildButtonMessage(sortSet, this, "Message");

		// One row is cloned from the template and given _rowCount cards; the wrap content copies it.
		_scrollView = listObj.transform.FindChild("ScrollView").GetComponent<UIScrollView>();
		_listRowObj = NGUITools.AddChild(_scrollView.transform.parent.gameObject, _scrollView.transform.FindChild("Col").FindChild("Row").gameObject);
		GameObject cardObj = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
		for (int i = 0; i < _rowCount; ++i)
		{
			NGUITools.AddChild(_listRowObj, cardObj);
		}
		_listRowObj.GetComponent<UIGrid>().Reposition();
		SceneDirector.BuildButtonMessage(_listRowObj, this, "SelectObject");
		_listRowObj.SetActive(false);

		ChangeList(1);
	}

	public void ChangeList(int fightType)
	{
		_filterFightType = fightType;
		for (int i = 1; i <= _fightTypeCount; ++i)
		{
			Transform tr = _filterRoot.FindChild(i.ToString());
			tr.FindChild("On").gameObject.SetActive(i == _filterFightType);
			tr.FindChild("Off").gameObject.SetActive(i != _filterFightType);
		}

		_viewList = TableManager.Instance.GetMonsterListFromAlbum().FindAll(data => data._fightType == _filterFightType);
		// At least one row, e.g. 13 monsters give 3 rows.
		int max = Mathf.Max((_viewList.Count + _rowCount - 1) / _rowCount, 1);
		Util.SetupWrapContentItem(_scrollView, _listRowObj, max, UpdateList);

		transform.FindChild("Info").gameObject.SetActive(0 < _viewList.Count);
		_spinePosition.SetActive(0 < _viewList.Count);
		Select((0 < _viewList.Count) ? _viewList[0]._index : 0);
	}

	private void UpdateList(GameObject obj, int wrapIndex, int realIndex)
	{
		int curIndex = Mathf.Abs(realIndex) * _rowCount;
		obj.name = Mathf.Abs(realIndex).ToString();

		for (int i = 0; i < _rowCount; ++i)
		{
			Transform tr = obj.transform.GetChild(i);
			// The card's name is its list index, which SelectObject reads back.
			tr.name = Convert.ToString(curIndex + i);
			tr.gameObject.SetActive(curIndex + i < _viewList.Count);
			if (curIndex + i < _viewList.Count)
			{
				tr.GetComponent<MonsterCard>().setCard(_viewList[curIndex + i], BaseCard.CardType.Monster_Normal, false);
			}
		}
	}

	private void SelectObject(UIButton btn)
	{
		int index = Convert.ToInt32(btn.name);
		if (index < _viewList.Count)
		{
			Select(_viewList[index]._index);
		}
	}

	private void Select(int monsterId)
	{
		_selectedId = monsterId;
		if (_selectedId < 1)
		{
			return;
		}

		DesignMonster design = TableManager.Instance.GetMonster(_selectedId);
		Transform info = transform.FindChild("Info");
		UILabel name = info.FindChild("Name").GetComponent<UILabel>();
		name.text = string.Format("LV.{0} {1}", design._level, TableManager.String(design._name));
		info.FindChild("Grade").GetComponent<UILabel>().text = TableManager.String(TableManager.Instance.GetMonsterGrade(design._grade)._name);

		int count = 0;
		foreach (Monster monster in Global.Instance.GetInventory().getMonsterList(Inventory.MonsterListSort.None, 0, 0))
		{
			if (monster._designId == _selectedId)
			{
				count += monster._count;
			}
		}
		info.FindChild("Count").GetComponent<UILabel>().text = string.Format("{0:N0}", count);

		Util.RemoveChild(_spinePosition.transform, true);
		GameObject spineObj = NGUITools.AddChild(_spinePosition, ResManager.GetObject("SpineData/", "Prefab_ObjectSpine"));
		spineObj.name = "SpineMonster";
		ObjectSpine spine = spineObj.GetComponent<ObjectSpine>();
		spine.Init(design._spineFolder, design._spineData, ObjectSpine.Animation.victory, name);
		spine.SetRenderQValue(1);
	}

	public void ShowSpine()
	{
		_spinePosition.SetActive(true);
	}

	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if (btn.gameObject.name.Equals("BookInfo"))
		{
			if (_selectedId < 1)
			{
				return;
			}

			// The detail shows its own spine over the book's until it closes.
			_spinePosition.SetActive(false);
			PopupBookMonsterDetail popup = PopupManager.Instance.Show<PopupBookMonsterDetail>(PopupManager.PopupType.BookMonsterDetail, Define.PopupAnimation.Open, true);
			popup.InitPopup(_selectedId);
		}
		else if (btn.transform.parent.name.Equals("Filter"))
		{
			// The filter buttons are named by fight type.
			ChangeList(int.Parse(btn.gameObject.name));
		}
	}
}
