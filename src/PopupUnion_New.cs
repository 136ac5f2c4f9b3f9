using UnityEngine;

/// <summary>
/// The unions: how many are founded and how many can be founded now.
/// </summary>
public class PopupUnion_New : PopupBase
{
	public void InitPopup()
	{
		transform.Find("Established").GetComponent<UILabel>().text = UnionManager.Instance.GetEstablishedUnionList().Count.ToString();
		transform.Find("CanEstablish").GetComponent<UILabel>().text = UnionManager.Instance.GetCanEstablishUnionList().Count.ToString();
	}
}
