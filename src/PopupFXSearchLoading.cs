using UnityEngine;

/// <summary>
/// Effect popup shown when a search is loading; it closes itself after _showTime seconds.
/// </summary>
public class PopupFXSearchLoading : PopupBase
{
	public float _showTime = 1.5f;

	public void InitPopup()
	{
		Invoke("ClosePopup", _showTime);
	}
}
