// Stand-in for the NGUI widget kit: UIGrid, which lays out its children in rows and columns of fixed cells.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public delegate void OnReposition();

	public enum Arrangement
	{
		Horizontal,
		Vertical,
		CellSnap,
	}

	public enum Sorting
	{
		None,
		Alphabetic,
		Horizontal,
		Vertical,
		Custom,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	// Cells in a line before the next line starts; 0 keeps one line.
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	// Positions are set at once here; the flag is kept for the callers that set it.
	public bool animateSmoothly = false;
	// Children that are not active take no cell.
	public bool hideInactive = true;
	public OnReposition onReposition;
	public System.Comparison<Transform> onCustomSort;

	// The grid lays itself out on its first frame and whenever it is enabled again, then rests.
	protected virtual void Start()
	{
		Reposition();
		enabled = false;
	}

	protected virtual void Update()
	{
		Reposition();
		enabled = false;
	}

	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		Transform t = transform;
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform child = t.GetChild(i);
			if (!hideInactive || child.gameObject.activeSelf)
				list.Add(child);
		}

		switch (sorting)
		{
			case Sorting.Alphabetic:
				list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
				break;
			case Sorting.Horizontal:
				list.Sort((a, b) => a.localPosition.x.CompareTo(b.localPosition.x));
				break;
			case Sorting.Vertical:
				list.Sort((a, b) => b.localPosition.y.CompareTo(a.localPosition.y));
				break;
			case Sorting.Custom:
				if (onCustomSort != null)
					list.Sort(onCustomSort);
				break;
		}
		return list;
	}

	public Transform GetChild(int index)
	{
		List<Transform> list = GetChildList();
		return (index >= 0 && index < list.Count) ? list[index] : null;
	}

	// Places each child in its cell: along a line by cellWidth (Horizontal) or cellHeight (Vertical),
	// maxPerLine to a line, lines going down (Horizontal) or right (Vertical). The pivot sets which
	// point of the whole block sits on the grid's origin.
	public virtual void Reposition()
	{
		List<Transform> list = GetChildList();

		int col = 0;
		int line = 0;
		int maxCol = 0;
		int maxLine = 0;

		foreach (Transform t in list)
		{
			Vector3 pos = t.localPosition;

			if (arrangement == Arrangement.CellSnap)
			{
				if (cellWidth > 0f)
					pos.x = Mathf.Round(pos.x / cellWidth) * cellWidth;
				if (cellHeight > 0f)
					pos.y = Mathf.Round(pos.y / cellHeight) * cellHeight;
			}
			else if (arrangement == Arrangement.Horizontal)
			{
				pos.x = cellWidth * col;
				pos.y = -cellHeight * line;
			}
			else
			{
				pos.x = cellWidth * line;
				pos.y = -cellHeight * col;
			}
			t.localPosition = pos;

			maxCol = Mathf.Max(maxCol, col);
			maxLine = Mathf.Max(maxLine, line);

			if (++col >= maxPerLine && maxPerLine > 0)
			{
				col = 0;
				++line;
			}
		}

		if (pivot != UIWidget.Pivot.TopLeft && arrangement != Arrangement.CellSnap)
		{
			Vector2 po = UIWidget.GetPivotOffset(pivot);
			float right = (arrangement == Arrangement.Horizontal ? maxCol : maxLine) * cellWidth;
			float bottom = (arrangement == Arrangement.Horizontal ? maxLine : maxCol) * cellHeight;
			float fx = Mathf.Lerp(0f, right, po.x);
			float fy = Mathf.Lerp(-bottom, 0f, po.y);

			foreach (Transform t in list)
			{
				Vector3 pos = t.localPosition;
				pos.x -= fx;
				pos.y -= fy;
				t.localPosition = pos;
			}
		}

		if (onReposition != null)
			onReposition();
	}
}
