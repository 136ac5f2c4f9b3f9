using UnityEngine;

/// <summary>
/// Effect popup shown when an item is crafted; it closes itself after _showTime seconds.
/// </summary>
public class PopupFXItemCrafting : PopupBase
{
	public float _showTime = 1.5f;

	public void InitPopup()
	{
		Invoke("ClosePopup", _showTime);
	}
}
