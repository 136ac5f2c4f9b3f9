using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The cost of a production in a facility: the items of the production row, check(count) for count
/// crafts. Equipment (item type 1) spent as material is picked piece by piece: GetSelectEquipList
/// holds the design ids still to pick (one entry a piece), SelectEquip moves a pick into the result
/// lists, which keep picks in the same order for ids and idxs.
/// </summary>
public class CheckConsumeFacility : CheckConsume
{
	private List<int> _selectEquipList = new List<int>();
	private List<int> _selectEquipResultIdList = new List<int>();
	private List<long> _selectEquipResultIdxList = new List<long>();

	public void init(DesignProduction production, PopupBase parentPopup)
	{
		clear();

		_selectEquipList.Clear();
		_selectEquipResultIdList.Clear();
		_selectEquipResultIdxList.Clear();

		if (production != null)
		{
			foreach (KeyValuePair<int, int> need in production._needItemList)
			{
				DesignItem designItem = TableManager.Instance.GetDesignItem(need.Key);
				if (designItem == null)
					continue;

				_listItemCondition.Add(new ItemConditionData { _designItem = designItem, _count = need.Value });

				if (designItem._type == 1)
				{
					for (int i = 0; i < need.Value; i++)
					{
						_selectEquipList.Add(designItem._index);
					}
				}
			}
		}

		updateItemCondition(parentPopup);
	}

	/// <summary>The check for craftCount crafts: every need counted craftCount times.</summary>
	public eResult check(int craftCount)
	{
		if (craftCount < 1)
			craftCount = 1;

		for (int i = 1; i <= _listItemCondition.Count; ++i)
		{
			eResult result = checkItemSlot(i, craftCount);
			if (result != eResult.result_Completed)
				return result;
		}

		return eResult.result_Completed;
	}

	/// <summary>True while some equipment to spend is still to be picked.</summary>
	public bool isEquipChoicePopup()
	{
		return _selectEquipList.Count > 0;
	}

	public List<int> GetSelectEquipList()
	{
		return _selectEquipList;
	}

	public List<int> GetSelectEquipResultIdList()
	{
		return _selectEquipResultIdList;
	}

	public List<long> GetSelectEquipResultIdxList()
	{
		return _selectEquipResultIdxList;
	}

	public void SelectEquip(int designId, long itemIdx)
	{
		if (_selectEquipList.Remove(designId) == false)
			return;

		_selectEquipResultIdList.Add(designId);
		_selectEquipResultIdxList.Add(itemIdx);
	}
}
