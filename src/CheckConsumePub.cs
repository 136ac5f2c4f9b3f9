using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The cost of recruiting a character at the pub: the recruit items of its row for the pub's grade.
/// </summary>
public class CheckConsumePub : CheckConsume
{
	public void init(DesignCharacter designCharacter, int grade, PopupBase parentPopup)
	{
		clear();

		DesignCharacterRecruit recruit = designCharacter == null ? null : TableManager.Instance.GetCharacterRecruit(designCharacter._index, (byte)grade);
		if (recruit != null)
		{
			foreach (KeyValuePair<int, int> need in recruit._recruitItemList)
			{
				DesignItem designItem = TableManager.Instance.GetDesignItem(need.Key);
				if (designItem == null)
					continue;

				_listItemCondition.Add(new ItemConditionData { _designItem = designItem, _count = need.Value });
			}
		}

		updateItemCondition(parentPopup);
	}
}
