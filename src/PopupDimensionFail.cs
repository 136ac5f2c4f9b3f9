/*
 * Shows a fixed table message and, on No or Close, triggers the tower scene's next effect and
 * closes.
 */
using System;
using UnityEngine;

public class PopupDimensionFail : PopupBase
{
	public void InitPopup()
	{
		transform.FindChild("Label").GetComponent<UILabel>().text = TableManager.String(64314);
	}

	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
		{
			DimensionTowerScene.NextShowEffect();
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		}
	}
}
