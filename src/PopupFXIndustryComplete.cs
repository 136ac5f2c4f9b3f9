using UnityEngine;

/// <summary>
/// Effect popup shown when an industry completes; it closes itself after _showTime seconds.
/// </summary>
public class PopupFXIndustryComplete : PopupBase
{
	public float _showTime = 1.5f;

	public void InitPopup()
	{
		Invoke("ClosePopup", _showTime);
	}
}
