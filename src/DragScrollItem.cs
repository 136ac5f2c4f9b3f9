using UnityEngine;

/// <summary>
/// Put on a widget inside a ScrollItem (such as a button on the map), so that dragging on the widget
/// drags the map too.
/// </summary>
public class DragScrollItem : MonoBehaviour
{
	private ScrollItem _scrollItem = null;

	private ScrollItem GetScrollItem()
	{
		if (_scrollItem == null)
			_scrollItem = NGUITools.FindInParents<ScrollItem>(gameObject);
		return _scrollItem;
	}

	private void OnPress(bool isPressed)
	{
		ScrollItem scrollItem = GetScrollItem();
		if (scrollItem != null)
			scrollItem.Press(isPressed);
	}

	private void OnDrag(Vector2 delta)
	{
		ScrollItem scrollItem = GetScrollItem();
		if (scrollItem != null)
			scrollItem.Drag(delta);
	}
}
