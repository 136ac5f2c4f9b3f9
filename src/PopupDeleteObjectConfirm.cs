/*
 * Lists one message row for each check type it is given, asks the player to confirm a delete, and
 * reports the answer through the stored callback.
 */
using UnityEngine;


public class PopupDeleteObjectConfirm : PopupBase
{	
	public delegate void ConfirmDeleage (bool result);
	ConfirmDeleage	_callBack = null;
	
	public void InitPopup(ConfirmDeleage del, object[] checkType)
	{
		_callBack = del;

		UIGrid grid = this.transform.FindChild("Grid").GetComponent<UIGrid>();
		GameObject obj = this.transform.FindChild("MsgClone").gameObject;
		UILabel label = null;

		//Info를 등록한 체크포인터들의 메시지틀 출력.
		for(int i =0; i < checkType.Length; i++)
		{
			CheckDeleteObject.eCheckType type = (CheckDeleteObject.eCheckType)checkType[i];
			
			// none and size are not messages, so they add no row.
			if(type == CheckDeleteObject.eCheckType.none || type == CheckDeleteObject.eCheckType.size)
				continue;

			label = NGUITools.AddChild(grid.gameObject, obj).GetComponent<UILabel>();
			// The check type's numeric value is used directly as the string table id for the row's
			// text.
			label.text = TableManager.String((int)type);
		}
		
		grid.Reposition();

		// If no row was added, for example when the only types are none and size, the popup
		// reports true and closes without waiting for a button.
		if(grid.transform.childCount < 1)
		{
			//출력할 정보가 없으면 그냥 실행해 버린다!.
			_callBack(true);
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		}

		// Each row is a copy of MsgClone and is switched on here, whatever state the template is
		// in.
		foreach(Transform tr in grid.transform)
		{
			tr.gameObject.SetActive(true);
		}
	}
	
	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("Close"))
		{
			// Closing counts as a refusal.
			_callBack(false);
		}
		else if(btn.gameObject.name.Equals("Yes"))
		{
			_callBack(true);
		}
		
		// Any other button also closes the popup, and the callback is not called.
		PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
	}
}
