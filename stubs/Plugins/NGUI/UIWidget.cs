// Stand-in for the NGUI widget kit: UIWidget, the base of drawn widgets; it holds depth, size, colour and pivot.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	protected Color _color = Color.white;
	protected Pivot _pivot = Pivot.Center;
	protected int _width = 100;
	protected int _height = 100;
	protected int _depth = 0;

	public virtual Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public float alpha
	{
		get { return _color.a; }
		set
		{
			Color c = color;
			c.a = value;
			color = c;
		}
	}

	public Pivot pivot
	{
		get { return _pivot; }
		set { _pivot = value; }
	}

	public int depth
	{
		get { return _depth; }
		set { _depth = value; }
	}

	public int width
	{
		get { return _width; }
		set { _width = Mathf.Max(2, value); }
	}

	public int height
	{
		get { return _height; }
		set { _height = Mathf.Max(2, value); }
	}

	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}

	// A plain widget has no source size, so only its position is snapped to whole pixels.
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		transform.localPosition = pos;
	}

	// Fraction of the width (x, from the left) and height (y, from the bottom) where the pivot sits.
	public static Vector2 GetPivotOffset(Pivot pv)
	{
		Vector2 v = Vector2.zero;

		if (pv == Pivot.Top || pv == Pivot.Center || pv == Pivot.Bottom)
			v.x = 0.5f;
		else if (pv == Pivot.TopRight || pv == Pivot.Right || pv == Pivot.BottomRight)
			v.x = 1f;

		if (pv == Pivot.Left || pv == Pivot.Center || pv == Pivot.Right)
			v.y = 0.5f;
		else if (pv == Pivot.TopLeft || pv == Pivot.Top || pv == Pivot.TopRight)
			v.y = 1f;

		return v;
	}
}
