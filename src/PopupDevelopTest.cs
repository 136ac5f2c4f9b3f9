using UnityEngine;

/// <summary>
/// The developer's test menu.
/// </summary>
public class PopupDevelopTest : PopupBase
{
	public void InitPopup()
	{
		Util.ActiveChild(gameObject, true);
	}
}
