using UnityEngine;

/// <summary>
/// Short input blocker that closes itself once its timer runs out.
/// </summary>
public class PopupLock : PopupBase
{
	private float _autoCloseTime = 0.0f;
	
	public PopupLock() {}
	
	//////////////////////////////////////////////////////////////////////////

	void Update()
	{
		if(_autoCloseTime > 0.0f)
        {
			_autoCloseTime -= Time.deltaTime;

			// At or below zero, so the close happens on the first frame that reaches or overshoots; zero
			// or less at start never closes.
			if(_autoCloseTime <= 0.0f)
            {
				_autoCloseTime = 0.0f;
				ClosePopup();
			}
		}
	}
	
	public void InitPopup(float autoCloseTime = 0.2f)
	{
		_autoCloseTime = autoCloseTime;
	}
	
	private void ClosePopup()
	{
		PopupManager.Instance.Close(gameObject, Define.PopupAnimation.None);
	}
}
