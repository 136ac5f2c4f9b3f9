using UnityEngine;

/// <summary>
/// The PVP screen: the player's rank point and tickets, and the ranked match paid with a ticket
/// ("Ticket") or with the gold price of the player's rank ("Gold", confirmed through PopupBuySell).
/// </summary>
public class PopupPvp : PopupBase
{
	public void InitPopup()
	{
		transform.Find("RankPoint").GetComponent<UILabel>().text = string.Format("{0:N0}", Global.Instance._GameData._curPvpInfo._rankPoint);
		transform.Find("Ticket/Count").GetComponent<UILabel>().text = Global.Instance._GameData._pvpActionPoint.ToString();
		transform.Find("Gold/Price").GetComponent<UILabel>().text = string.Format("{0:N0}", GetGoldPrice());
	}

	private int GetGoldPrice()
	{
		return TableManager.Instance.getRankByPoint(Global.Instance._GameData._curPvpInfo._rankPoint)._goldPlayPrice;
	}

	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Ticket"))
		{
			if (Global.Instance._GameData._pvpActionPoint < 1)
			{
				InstanceMsg.Instance.AddMsg(53503, InstanceMsg.Position.Center, 1.0f);
				return;
			}

			PopupPvpSearching popup = PopupManager.Instance.Show<PopupPvpSearching>(PopupManager.PopupType.PvpSearching, Define.PopupAnimation.Open, true);
			popup.InitPopup(PopupPvpReady.eMatchType.pvp, PvpMatchingInput.eConsumeType.ticket, 0);
		}
		else if (btn.gameObject.name.Equals("Gold"))
		{
			PopupBuySell popup = PopupManager.Instance.Show<PopupBuySell>(PopupManager.PopupType.BuySell, Define.PopupAnimation.Open, true);
			popup.InitPopup(PopupBuySell.eType.goldMatching, GetGoldPrice(), 1);
		}
		else
		{
			base.Message(btn);
		}
	}
}
