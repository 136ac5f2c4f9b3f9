using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The item book: the album's items, filtered by kind as the item list's sort set is (ItemListSort.listFilter: All,
/// then one item type each), six per scroll row. The chosen item is shown with its description and how many the
/// player holds. InitPopup(0) opens on the first item, another id on that item among its kind.
/// </summary>
public class PopupBookItem : PopupBase
{
	private int _rowCount = 6;
	private ItemListSort.listFilter _filter;
	private Transform _filterRoot;
	private UIScrollView _scrollView;
	private GameObject _listRowObj;

	private List<DesignItem> _viewList = new List<DesignItem>();

	public void InitPopup(int itemId)
	{
		_filterRoot = transform.FindChild("Filter");

		// One row is cloned from the template and given _rowCount cards; the wrap content copies it.
		_scrollView = transform.FindChild("ItemList").FindChild("ScrollView").GetComponent<UIScrollView>();
		_listRowObj = NGUITools.AddChild(_scrollView.transform.parent.gameObject, _scrollView.transform.FindChild("Col").FindChild("Row").gameObject);
		GameObject cardObj = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
		for (int i = 0; i < _rowCount; ++i)
		{
			NGUITools.AddChild(_listRowObj, cardObj);
		}
		_listRowObj.GetComponent<UIGrid>().Reposition();
		SceneDirector.BuildButtonMessage(_listRowObj, this, "SelectObject");
		_listRowObj.SetActive(false);

		// The filter's values after All are the item types.
		ChangeList((itemId < 1) ? ItemListSort.listFilter.All : (ItemListSort.listFilter)TableManager.Instance.GetDesignItem(itemId)._type);
		if (0 < itemId)
		{
			Select(itemId);
		}
	}

	public void ChangeList(ItemListSort.listFilter filter)
	{
		_filter = filter;
		for (ItemListSort.listFilter f = ItemListSort.listFilter.All; f < ItemListSort.listFilter.max; ++f)
		{
			Transform tr = _filterRoot.FindChild(f.ToString());
			tr.FindChild("On").gameObject.SetActive(_filter == f);
			tr.FindChild("Off").gameObject.SetActive(_filter != f);
		}

		_viewList = TableManager.Instance.GetItemList().FindAll(data => _filter == ItemListSort.listFilter.All || data._type == (int)_filter);
		// At least one row, e.g. 13 items give 3 rows.
		int max = Mathf.Max((_viewList.Count + _rowCount - 1) / _rowCount, 1);
		Util.SetupWrapContentItem(_scrollView, _listRowObj, max, UpdateList);

		transform.FindChild("Info").gameObject.SetActive(0 < _viewList.Count);
		if (0 < _viewList.Count)
		{
			Select(_viewList[0]._index);
		}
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
				tr.GetComponent<ItemCard>().setCard(_viewList[curIndex + i], BaseCard.CardType.Item_Normal, false);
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

	private void Select(int itemId)
	{
		DesignItem design = TableManager.Instance.GetDesignItem(itemId);
		Transform info = transform.FindChild("Info");
		info.FindChild("Name").GetComponent<UILabel>().text = TableManager.String(design._name);
		info.FindChild("Description").GetComponent<UILabel>().text = TableManager.String(design._description);
		info.FindChild("Count").GetComponent<UILabel>().text = string.Format("{0:N0}", Global.Instance.GetInventory().GetItemCount(itemId));
	}

	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if (btn.transform.parent == _filterRoot)
		{
			ChangeList((ItemListSort.listFilter)Enum.Parse(typeof(ItemListSort.listFilter), btn.gameObject.name));
		}
	}
}
