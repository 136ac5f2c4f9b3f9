using UnityEngine;

/// <summary>
/// Effect popup shown when a quick expedition runs; it closes itself after _showTime seconds.
/// </summary>
public class PopupFXQuickExpedition : PopupBase
{
	public float _showTime = 1.5f;

	public void InitPopup()
	{
		Invoke("ClosePopup", _showTime);
	}
}
