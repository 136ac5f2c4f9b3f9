using UnityEngine;

/// <summary>
/// Looking for a PVP opponent: the kind of match, its cost (nothing, a ticket or the given price in
/// gold) and, for a friendly match, the user asked.
/// </summary>
public class PopupPvpSearching : PopupBase
{
	public void InitPopup(PopupPvpReady.eMatchType matchType, PvpMatchingInput.eConsumeType consumeType, int price, int userId = 0)
	{
		transform.Find("MatchType").GetComponent<UILabel>().text = matchType.ToString();
		transform.Find("Price").GetComponent<UILabel>().text = consumeType == PvpMatchingInput.eConsumeType.money ? string.Format("{0:N0}", price) : string.Empty;
		transform.Find("Ticket").gameObject.SetActive(consumeType == PvpMatchingInput.eConsumeType.ticket);
		transform.Find("UserId").GetComponent<UILabel>().text = userId > 0 ? userId.ToString() : string.Empty;
	}
}
