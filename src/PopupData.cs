/*
 * A popup with no setup that closes when its No or Close button is pressed.
 */
using UnityEngine;

public class PopupData : PopupBase
{
	public void InitPopup()
	{

	}

	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		}
	}
}
