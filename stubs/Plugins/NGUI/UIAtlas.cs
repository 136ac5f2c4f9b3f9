// Stand-in for the NGUI widget kit: UIAtlas, a named set of sprites that UISprite draws from.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name))
			return null;

		foreach (UISpriteData data in spriteList)
		{
			if (data.name == name)
				return data;
		}
		return null;
	}

	public List<string> GetListOfSprites()
	{
		List<string> names = new List<string>();
		foreach (UISpriteData data in spriteList)
			names.Add(data.name);
		return names;
	}
}
