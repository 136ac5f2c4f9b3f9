using System.Collections.Generic;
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

	// Battle opens the fight with this boss: through the guild popup the record was shown from, or, for a
	// world boss found on the map, from the record itself in the same way.
	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Battle") == false)
			return;

		PopupGuild guild = PopupManager.Instance.GetPopupScript<PopupGuild>(PopupManager.PopupType.Guild);
		if (guild != null)
		{
			guild.OnBattle(_record._bossIdx);
			return;
		}

		Battle.BattleType battleType = (_record._bossId >= 501 && _record._bossId <= 600) ? Battle.BattleType.Battle_BossMonster_Klaudteron : Battle.BattleType.Battle_BossMonster_Ashwood;
		PopupBattle popup = PopupManager.Instance.Show<PopupBattle>(PopupManager.PopupType.Battle);
		popup.InitPopup(0, new List<int> { _record._bossId }, battleType, 0, _record._bossIdx, _record._bossId, _record._myHelpCount, _record._finder);
	}

	public void OnBattleCancel()
	{
		if (_record != null)
			InitPopup(_record);
	}
}
