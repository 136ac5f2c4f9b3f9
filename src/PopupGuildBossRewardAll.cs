using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The guild boss rewards received: one line a reward (boss, medals, rank and who found it).
/// </summary>
public class PopupGuildBossRewardAll : PopupBase
{
	public void InitPopup(List<GetGuildBossRewardPramOutPutData> rewardList)
	{
		int medal = 0;
		foreach (GetGuildBossRewardPramOutPutData reward in rewardList)
		{
			medal += reward._getMedal;
		}

		transform.Find("Count").GetComponent<UILabel>().text = rewardList.Count.ToString();
		transform.Find("Medal").GetComponent<UILabel>().text = string.Format("{0:N0}", medal);
	}
}
