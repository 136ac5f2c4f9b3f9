using UnityEngine;

/// <summary>
/// Effect popup shown when a general store appears; it closes itself after _showTime seconds.
/// </summary>
public class PopupFXGeneralStoreAppear : PopupBase
{
	public float _showTime = 1.5f;

	public void InitPopup()
	{
		Invoke("ClosePopup", _showTime);
	}
}
