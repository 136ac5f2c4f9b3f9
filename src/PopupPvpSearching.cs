using UnityEngine;

/// <summary>
/// Looking for a PVP opponent: the kind of match, its cost (nothing, a ticket or the given price in
/// gold) and, for a friendly match, the user asked. The server's opponent opens PopupPvpReady.
/// </summary>
public class PopupPvpSearching : PopupBase
{
	private PopupPvpReady.eMatchType _matchType;
	private PvpMatchingInput.eConsumeType _consumeType;

	public void InitPopup(PopupPvpReady.eMatchType matchType, PvpMatchingInput.eConsumeType consumeType, int price, int userId = 0)
	{
		_matchType = matchType;
		_consumeType = consumeType;

		transform.Find("MatchType").GetComponent<UILabel>().text = matchType.ToString();
		transform.Find("Price").GetComponent<UILabel>().text = consumeType == PvpMatchingInput.eConsumeType.money ? string.Format("{0:N0}", price) : string.Empty;
		transform.Find("Ticket").gameObject.SetActive(consumeType == PvpMatchingInput.eConsumeType.ticket);
		transform.Find("UserId").GetComponent<UILabel>().text = userId > 0 ? userId.ToString() : string.Empty;

		WWWPvpMatching www = WebConnector.Instance.Add<WWWPvpMatching>();
		www._inputParam._matchType = matchType;
		www._inputParam._consumeType = consumeType;
		www._inputParam._otherUserId = userId;
		www.Req();
	}

	public void OnMatching(PvpMatchingOutput enemy)
	{
		PopupManager.Instance.Close(gameObject, Define.PopupAnimation.None);

		PopupPvpReady popup = PopupManager.Instance.Show<PopupPvpReady>(PopupManager.PopupType.PvpReady, Define.PopupAnimation.Open, true);
		popup.InitPopup(_matchType, _consumeType, enemy);
	}
}
