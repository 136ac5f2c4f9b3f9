// Stand-in for the NGUI widget kit: UIWrapContent, which lines up a scroll view's items and fills each one for its list index.
using System.Collections.Generic;
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
	// go: the item; wrapIndex: its place among the items; realIndex: the list index it shows.
	public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

	// Distance between items along the scroll direction.
	public int itemSize = 100;
	// Items whose list index falls outside minIndex..maxIndex are hidden.
	public bool cullContent = true;
	// Range of list indices shown; equal values mean no limit. Vertical lists count down from 0.
	public int minIndex = 0;
	public int maxIndex = 0;
	public bool hideInactive = false;
	public OnInitializeItem onInitializeItem;

	protected Transform _trans;
	protected UIPanel _panel;
	protected UIScrollView _scroll;
	protected bool _horizontal = false;
	protected bool _firstTime = true;
	protected List<Transform> _children = new List<Transform>();

	protected virtual void Start()
	{
		SortBasedOnScrollMovement();
		WrapContent();
		_firstTime = false;
	}

	// Finds the scroll view above; its movement says whether items run across or down.
	protected bool CacheScrollView()
	{
		_trans = transform;
		_panel = gameObject.GetComponentInParent<UIPanel>();
		_scroll = _panel != null ? _panel.GetComponent<UIScrollView>() : null;
		if (_scroll == null)
			return false;

		_horizontal = _scroll.movement == UIScrollView.Movement.Horizontal;
		return true;
	}

	void CollectChildren()
	{
		_children.Clear();
		for (int i = 0; i < _trans.childCount; ++i)
		{
			Transform t = _trans.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf)
				_children.Add(t);
		}
	}

	// Orders the items by their place along the scroll direction and lines them up from the origin.
	public virtual void SortBasedOnScrollMovement()
	{
		if (!CacheScrollView())
			return;

		CollectChildren();
		if (_horizontal)
			_children.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
		else
			_children.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
		ResetChildPositions();
	}

	protected virtual void ResetChildPositions()
	{
		for (int i = 0; i < _children.Count; ++i)
		{
			Transform t = _children[i];
			t.localPosition = _horizontal ? new Vector3(i * itemSize, 0f, 0f) : new Vector3(0f, -i * itemSize, 0f);
			WrapItem(t, i);
		}
	}

	// Fills every item for the list index its place gives; items past the range are hidden.
	public virtual void WrapContent()
	{
		if (_trans == null && !CacheScrollView())
			return;

		for (int i = 0; i < _children.Count; ++i)
			WrapItem(_children[i], i);
	}

	void WrapItem(Transform t, int index)
	{
		int realIndex = RealIndex(t);
		bool inRange = minIndex == maxIndex || (minIndex <= realIndex && realIndex <= maxIndex);

		if (cullContent)
			t.gameObject.SetActive(inRange);
		if (inRange)
			UpdateItem(t, index);
	}

	protected int RealIndex(Transform item)
	{
		return _horizontal ? Mathf.RoundToInt(item.localPosition.x / itemSize) : Mathf.RoundToInt(item.localPosition.y / itemSize);
	}

	protected virtual void UpdateItem(Transform item, int index)
	{
		if (onInitializeItem != null)
			onInitializeItem(item.gameObject, index, RealIndex(item));
	}
}
