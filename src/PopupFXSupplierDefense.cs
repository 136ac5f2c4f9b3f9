using UnityEngine;

/// <summary>
/// Effect popup of an essence defended: the defence gained.
/// </summary>
public class PopupFXSupplierDefense : PopupBase
{
	public void InitPopup(int getDefence)
	{
		transform.Find("Count").GetComponent<UILabel>().text = string.Format("{0:N0}", getDefence);
	}
}
