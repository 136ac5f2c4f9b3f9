using UnityEngine;

/// <summary>
/// The record of a guild boss: its hp left, the damage the helpers did and the player's help count.
/// OnBattleCancel shows the record again when a battle started from it is cancelled.
/// </summary>
public class PopupGuildBossRecord : PopupBase
{
	private GetGuildBossHistoryParamOutput _record = null;

	public void InitPopup(GetGuildBossHistoryParamOutput record)
	{
		_record = record;

		transform.Find("Hp").GetComponent<UILabel>().text = string.Format("{0:N0}", record._hp);
		transform.Find("HelpHp").GetComponent<UILabel>().text = string.Format("{0:N0}", record._sumHelpHp);
		transform.Find("HelpCount").GetComponent<UILabel>().text = record._myHelpCount.ToString();
		transform.Find("Battle").gameObject.SetActive(record._alreadyBattle == false);
	}

	public void OnBattleCancel()
	{
		if (_record != null)
			InitPopup(_record);
	}
}
