using UnityEngine;

/// <summary>
/// Shows a web page (a notice, a promotion): its address; the title given, if any.
/// </summary>
public class PopupUniWebView : PopupBase
{
	public void InitPopup(string url, string title = null)
	{
		transform.Find("Url").GetComponent<UILabel>().text = url;
		if (title != null)
			transform.Find("Title").GetComponent<UILabel>().text = title;
	}
}
