using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The PVP ranking: the ranking lines last received (kept in _listData until replaced), one a row.
/// </summary>
public class PopupPvpRanking : PopupBase
{
	public static List<string> _listData = null;

	public void InitPopup()
	{
		UILabel label = transform.Find("List").GetComponent<UILabel>();
		label.text = _listData == null ? string.Empty : string.Join("\n", _listData);
	}
}
