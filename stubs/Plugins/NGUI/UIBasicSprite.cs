// Stand-in for the NGUI widget kit: UIBasicSprite, the base of sprites and textures (draw type and fill).
using UnityEngine;

public class UIBasicSprite : UIWidget
{
	public enum Type
	{
		Simple,
		Sliced,
		Tiled,
		Filled,
		Advanced,
	}

	public enum FillDirection
	{
		Horizontal,
		Vertical,
		Radial90,
		Radial180,
		Radial360,
	}

	protected Type _type = Type.Simple;
	protected float _fillAmount = 1f;

	public FillDirection fillDirection = FillDirection.Radial360;

	public Type type
	{
		get { return _type; }
		set { _type = value; }
	}

	public float fillAmount
	{
		get { return _fillAmount; }
		set { _fillAmount = Mathf.Clamp01(value); }
	}
}
