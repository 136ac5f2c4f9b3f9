// Stand-in for the NGUI widget kit: UISprite, a widget that shows a named sprite of an atlas.
using UnityEngine;

public class UISprite : UIBasicSprite
{
	UIAtlas _atlas;
	string _spriteName;

	public UIAtlas atlas
	{
		get { return _atlas; }
		set { _atlas = value; }
	}

	public string spriteName
	{
		get { return _spriteName; }
		set { _spriteName = value; }
	}

	public UISpriteData GetAtlasSprite()
	{
		return _atlas != null ? _atlas.GetSprite(_spriteName) : null;
	}

	// Takes the size of the sprite in its atlas, when the atlas lists it.
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();

		UISpriteData data = GetAtlasSprite();
		if (data != null && data.width > 0 && data.height > 0)
			SetDimensions(data.width, data.height);
	}
}
