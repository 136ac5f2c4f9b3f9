using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The gold cost of raising a character by upgradeCount levels. The character given is the one a
/// level up, so the first step is priced at the level below it; each step costs the upgrade price
/// of its job grade and level.
/// </summary>
public class CheckConsumeCharacterUpgrade : CheckConsume
{
	public void init(Character nextLevelCharacter, PopupBase parentPopup, int upgradeCount)
	{
		clear();

		if (nextLevelCharacter != null)
		{
			DesignCharacterJob job = TableManager.Instance.GetDesignCharacterJob(nextLevelCharacter.getDesignData()._job);
			for (int i = 0; i < upgradeCount; i++)
			{
				_goldCondition += TableManager.Instance.GetUpgradePrice(job._jobGrade, nextLevelCharacter._level - 1 + i);
			}
		}

		updateItemCondition(parentPopup);
	}
}
