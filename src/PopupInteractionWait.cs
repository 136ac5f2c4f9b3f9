/*
 * Waiting popup that closes itself after the given seconds; zero or less keeps it open.
 */
using UnityEngine;

public class PopupInteractionWait : PopupBase
{
	public void InitPopup(float autuCloseTime)
	{
		if (autuCloseTime > 0.0f) {
			Invoke ("ClosePopup", autuCloseTime);
		}
	}

	private void ClosePopup()
	{
		PopupManager.Instance.Close( gameObject , Define.PopupAnimation.None );
	}	
}
