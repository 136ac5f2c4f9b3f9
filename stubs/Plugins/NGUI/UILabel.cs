// Stand-in for the NGUI widget kit: UILabel, a widget that shows text.
using UnityEngine;

public class UILabel : UIWidget
{
	public enum Effect
	{
		None,
		Shadow,
		Outline,
		Outline8,
	}

	string _text = string.Empty;

	public int fontSize = 16;
	public Effect effectStyle = Effect.None;
	public Color effectColor = Color.black;
	public bool autoResizeBoxCollider = false;

	public string text
	{
		get { return _text; }
		set { _text = value ?? string.Empty; }
	}
}
