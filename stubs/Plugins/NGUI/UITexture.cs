// Stand-in for the NGUI widget kit: UITexture, a widget that shows a whole texture.
using UnityEngine;

public class UITexture : UIBasicSprite
{
	Texture _mainTexture;

	public Texture mainTexture
	{
		get { return _mainTexture; }
		set { _mainTexture = value; }
	}

	// Takes the size of its texture.
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();

		if (_mainTexture != null && _mainTexture.width > 0 && _mainTexture.height > 0)
			SetDimensions(_mainTexture.width, _mainTexture.height);
	}
}
