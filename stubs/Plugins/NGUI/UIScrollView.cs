// Stand-in for the NGUI widget kit: UIScrollView, a panel whose content moves; it keeps its start position to reset to.
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
		Custom,
	}

	public delegate void OnDragNotification();

	public Movement movement = Movement.Horizontal;
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
	public OnDragNotification onDragStarted;
	public OnDragNotification onDragFinished;

	UIPanel _panel;
	bool _hasStart = false;
	Vector3 _startPosition;
	Vector2 _startClipOffset;
	bool _pressed = false;

	public UIPanel panel
	{
		get
		{
			if (_panel == null)
				_panel = GetComponent<UIPanel>();
			return _panel;
		}
	}

	void Awake()
	{
		RememberStart();
	}

	// Keeps the position and clip offset that the content starts from, before anything moves it.
	public void RememberStart()
	{
		if (_hasStart)
			return;

		_hasStart = true;
		_startPosition = transform.localPosition;
		_startClipOffset = panel != null ? panel.clipOffset : Vector2.zero;
	}

	// Moves the content back to where it started.
	public void ResetPosition()
	{
		RememberStart();
		DisableSpring();
		transform.localPosition = _startPosition;
		if (panel != null)
			panel.clipOffset = _startClipOffset;
	}

	public void MoveRelative(Vector3 relative)
	{
		RememberStart();
		transform.localPosition += relative;
		if (panel != null)
		{
			Vector2 co = panel.clipOffset;
			co.x -= relative.x;
			co.y -= relative.y;
			panel.clipOffset = co;
		}
	}

	// Moves the content back inside the panel's clip area when it has been moved past its edge,
	// at once or springing there; false when it was inside already (or the panel does not clip).
	public bool RestrictWithinBounds(bool instant)
	{
		UIPanel p = panel;
		if (p == null || !p.hasClipping)
			return false;

		Vector2 min, max;
		if (!GetContentBounds(out min, out max))
			return false;

		Vector4 clip = p.baseClipRegion;
		float halfW = clip.z * 0.5f;
		float halfH = clip.w * 0.5f;
		float viewMinX = clip.x + p.clipOffset.x - halfW;
		float viewMaxX = clip.x + p.clipOffset.x + halfW;
		float viewMinY = clip.y + p.clipOffset.y - halfH;
		float viewMaxY = clip.y + p.clipOffset.y + halfH;

		Vector3 offset = Vector3.zero;
		if (movement != Movement.Vertical)
			offset.x = ConstrainOffset(min.x, max.x, viewMinX, viewMaxX);
		if (movement != Movement.Horizontal)
			offset.y = -ConstrainOffset(-max.y, -min.y, -viewMaxY, -viewMinY);

		if (offset.sqrMagnitude <= 0.01f)
			return false;

		if (instant)
			MoveRelative(offset);
		else
			SpringPanel.Begin(gameObject, transform.localPosition + offset, 13f);
		return true;
	}

	// How far content spanning [min, max] must move to sit in the view [viewMin, viewMax]: content
	// smaller than the view keeps to its start edge, larger content leaves no gap at either edge.
	static float ConstrainOffset(float min, float max, float viewMin, float viewMax)
	{
		if (max - min <= viewMax - viewMin)
			return viewMin - min;
		if (min > viewMin)
			return viewMin - min;
		if (max < viewMax)
			return viewMax - max;
		return 0f;
	}

	// The box round the widgets under the scroll view, in its own space (its scale taken as one).
	bool GetContentBounds(out Vector2 min, out Vector2 max)
	{
		min = new Vector2(float.MaxValue, float.MaxValue);
		max = new Vector2(float.MinValue, float.MinValue);
		bool found = false;

		foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
		{
			Vector3 pos = w.transform.localPosition;
			for (Transform t = w.transform.parent; t != null && t != transform; t = t.parent)
				pos += t.localPosition;

			Vector2 po = UIWidget.GetPivotOffset(w.pivot);
			float left = pos.x - po.x * w.width;
			float bottom = pos.y - po.y * w.height;
			min.x = Mathf.Min(min.x, left);
			min.y = Mathf.Min(min.y, bottom);
			max.x = Mathf.Max(max.x, left + w.width);
			max.y = Mathf.Max(max.y, bottom + w.height);
			found = true;
		}
		return found;
	}

	public void DisableSpring()
	{
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null)
			sp.enabled = false;
	}

	// A touch on the content begins (true) or ends (false) a drag.
	public void Press(bool pressed)
	{
		if (pressed)
		{
			if (_pressed)
				return;

			_pressed = true;
			DisableSpring();
			if (onDragStarted != null)
				onDragStarted();
		}
		else if (_pressed)
		{
			_pressed = false;
			if (onDragFinished != null)
				onDragFinished();
		}
	}
}
