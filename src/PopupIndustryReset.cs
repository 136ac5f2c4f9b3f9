/*
 * Confirmation dialog for a paid industry reset. It shows the reset number and price, and on Ok
 * hands the reset to the open PopupIndustry's OnReset before closing.
 */
using UnityEngine;

public class PopupIndustryReset : PopupBase
{
	public void InitPopup(int count, int price)
	{
		Transform tr = transform.FindChild("Price");
		UILabel label = tr.FindChild("Label1").GetComponent<UILabel>();
		
		label.text = string.Format(TableManager.String(61078), count);

		label = tr.FindChild("Label2").GetComponent<UILabel>();
		// Label2's own text is the format pattern, so it must still hold its placeholder when
		// InitPopup runs.
		label.text = string.Format(label.text, price);
	}

	public override void Message ( UIButton btn )
	{
		if (btn.gameObject.name.Equals ("No") || btn.gameObject.name.Equals ("Close")) 
		{
			PopupManager.Instance.Close ( gameObject , Define.PopupAnimation.Close );
		}
		else if( btn.gameObject.name.Equals("Ok") )
		{
			// If the industry popup has already closed, only this dialog closes.
			GameObject popup = PopupManager.Instance.GetPopup( PopupManager.PopupType.Industry );
			if( null != popup )
			{
				PopupIndustry script = popup.GetComponent<PopupIndustry>();
				script.OnReset();
			}

			PopupManager.Instance.Close ( gameObject , Define.PopupAnimation.Close );
		}
	}
}
