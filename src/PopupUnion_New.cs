using UnityEngine;

/// <summary>
/// The unions: how many are founded and how many can be founded now; "Union" opens the founded unions' list,
/// "MakeUnion" the founding list.
/// </summary>
public class PopupUnion_New : PopupBase
{
	public void InitPopup()
	{
		transform.Find("Established").GetComponent<UILabel>().text = UnionManager.Instance.GetEstablishedUnionList().Count.ToString();
		transform.Find("CanEstablish").GetComponent<UILabel>().text = UnionManager.Instance.GetCanEstablishUnionList().Count.ToString();
	}

	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Union"))
		{
			PopupUnion popup = PopupManager.Instance.Show<PopupUnion>(PopupManager.PopupType.Union, Define.PopupAnimation.Open, true);
			popup.InitPopup();
		}
		else if (btn.gameObject.name.Equals("MakeUnion"))
		{
			PopupUnionMake popup = PopupManager.Instance.Show<PopupUnionMake>(PopupManager.PopupType.UnionMake, Define.PopupAnimation.Open, true);
			popup.InitPopup();
		}
		else
		{
			base.Message(btn);
		}
	}
}
