// Stand-in for the NGUI widget kit: UIPanel, the group that draws and clips widgets; it holds depth, alpha and clipping.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public int depth = 0;
	public float alpha = 1f;

	// Centre and size of the clip rectangle, and its offset as the content scrolls.
	public Vector4 baseClipRegion = Vector4.zero;
	public Vector2 clipOffset = Vector2.zero;

	public bool hasClipping
	{
		get { return baseClipRegion.z > 0f && baseClipRegion.w > 0f; }
	}

	// Size of the area the panel shows: its clip size, or the screen when it does not clip.
	public Vector2 GetViewSize()
	{
		if (hasClipping)
			return new Vector2(baseClipRegion.z, baseClipRegion.w);
		return new Vector2(Screen.width, Screen.height);
	}
}
