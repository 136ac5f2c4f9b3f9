using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The mail rewards taken all at once: the items and the gold, cash, action point and event cash
/// received.
/// </summary>
public class PopupMailGetAll : PopupBase
{
	public void InitPopup(List<Item> itemList, long gold, long cash, long actionPoint, long eventCash)
	{
		transform.Find("ItemCount").GetComponent<UILabel>().text = itemList == null ? "0" : itemList.Count.ToString();
		transform.Find("Gold").GetComponent<UILabel>().text = string.Format("{0:N0}", gold);
		transform.Find("Cash").GetComponent<UILabel>().text = string.Format("{0:N0}", cash);
		transform.Find("ActionPoint").GetComponent<UILabel>().text = string.Format("{0:N0}", actionPoint);
		transform.Find("EventCash").GetComponent<UILabel>().text = string.Format("{0:N0}", eventCash);
	}
}
