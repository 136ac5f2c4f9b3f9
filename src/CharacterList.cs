/*
 * Builds the character list that the ObjectList base lays out. One of the init methods sets the
 * list mode and its target, then init fits the sort component and hands off to the base.
 * readViewList gathers held characters through collectList, which drops placed ones through isSkip
 * and, in enchant or honor vestiture mode, keeps only usable material; CharacterListSort then
 * sorts and filters them into _viewList. Sort and filter buttons reach Message, which reorders,
 * rebuilds the list and selects its first card. The sanctum and suppressor exceptions are read
 * each time collectList runs, so they must be set before the list is rebuilt.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Character list: the held characters, sorted and filtered by CharacterListSort. Placed characters
/// are left out when the list skips them (with the exceptions ObjectList keeps and the sanctum or
/// suppressor the list was opened for); the enchant and honor vestiture lists hold only the
/// characters that can be used as material.
/// </summary>
public class CharacterList : ObjectList
{
	/// <summary>
	/// Normal keeps every character that is not skipped; Enchant keeps only other characters of the
	/// target's design; HonorVestiture keeps characters that meet the vestiture's card need, other
	/// than its owner.
	/// </summary>
	private enum eListMode
	{
		Normal,
		Enchant,
		HonorVestiture,
	}

	protected CharacterListSort _SortScript;

	private eListMode _listMode = eListMode.Normal;
	private Character _enchantTarget = null;
	private long _honorBaseIdx = 0;
	private DesignHonorVestiture _designHonorVestiture = null;
	private long _notSkipSanctumIdx = 0;
	private long _notSkipSuppressorIdx = 0;
	private int _searchWorldId = 0;

	public override void init(BaseCard.CardType type, int countEachLine, int selectedCount, selectDelegate selectDelegate = null, bool isDeploySkip = false, long notSkipDungeonIdx = 0, long notSkipEssenceIdx = 0, long notSkipCampIdx = 0, long notSkipGuardpostIdx = 0)
	{
		_isDeploySkip = isDeploySkip;
		_notSkipDungeonIdx = notSkipDungeonIdx;
		_notSkipEssenceIdx = notSkipEssenceIdx;
		_notSkipCampIdx = notSkipCampIdx;
		_notSkipGuardpostIdx = notSkipGuardpostIdx;

		// Reuses the sort component already on the object, so a repeated init keeps a single
		// CharacterListSort and the sort it holds.
		_SortScript = gameObject.GetComponent<CharacterListSort>();
		if (_SortScript == null)
			_SortScript = gameObject.AddComponent<CharacterListSort>();

		_cellWidth = 105;
		_cellHeight = 130;

		base.init(type, countEachLine, selectedCount, selectDelegate, isDeploySkip, notSkipDungeonIdx, notSkipEssenceIdx, notSkipCampIdx, notSkipGuardpostIdx);

		// The sort, filter and Extend buttons under _TopButtonObj all report to Message.
		SceneDirector.BuildButtonMessage(_TopButtonObj, this, "Message");
	}

	/// <summary>Characters of the same kind as the target, to be used up in its enchant.</summary>
	public void initEnchantList(Character target, BaseCard.CardType type, int countEachLine, int selectedCount, selectDelegate selectDelegate)
	{
		_listMode = eListMode.Enchant;
		_enchantTarget = target;
		// Deploy skip is always on for enchant material, so placed characters are never offered to
		// be used up.
		init(type, countEachLine, selectedCount, selectDelegate, true);
	}

	/// <summary>Every held character, to receive an enchant item.</summary>
	public void initEnchantItemList(BaseCard.CardType type, int countEachLine, int selectedCount, selectDelegate selectDelegate, bool isDeploySkip)
	{
		// The mode is reset because the same list may have been opened in another mode before.
		_listMode = eListMode.Normal;
		init(type, countEachLine, selectedCount, selectDelegate, isDeploySkip);
	}

	/// <summary>Characters that meet the card need of the honor vestiture, other than its owner.</summary>
	public void initHonorVestitureList(long baseCharacterIdx, DesignHonorVestiture design, BaseCard.CardType type, int countEachLine, int selectedCount, selectDelegate selectDelegate, bool isDeploySkip)
	{
		_listMode = eListMode.HonorVestiture;
		_honorBaseIdx = baseCharacterIdx;
		_designHonorVestiture = design;
		init(type, countEachLine, selectedCount, selectDelegate, isDeploySkip);
	}

	public void SetNotSkipSanctumIdx(long idx)
	{
		_notSkipSanctumIdx = idx;
	}

	public void SetNotSkipSuppressorIdx(long idx)
	{
		_notSkipSuppressorIdx = idx;
	}

	public void SetSelectedCount(int count)
	{
		setSelectedCount(count);
	}

	/// <summary>The world whose search turns the search cards show.</summary>
	public void UpdateSearchTurn(int worldId)
	{
		_searchWorldId = worldId;
	}

	public int GetSearchWorldId()
	{
		return _searchWorldId;
	}

	/// <summary>Reads the characters from the inventory again, sorted and filtered as set.</summary>
	public void UpdateViewList(bool isInitList = true, bool initPos = true, bool isSelectedRelease = true)
	{
		// True rebuilds through the base initList with its position and selection options; false
		// only reads and sorts the view list again.
		if (isInitList)
			initList(initPos, isSelectedRelease);
		else
			readViewList();
	}

	protected override void readViewList()
	{
		// SortAndFilter works on _SortList, so _viewList takes the list after sorting and
		// filtering.
		_SortScript._SortList = collectList();
		_SortScript.SortAndFilter();
		_viewList = _SortScript._SortList;
	}

	public void onSortAndFilter(CharacterListSort.listFilter type = CharacterListSort.listFilter.max, bool isSelectedRelease = true, bool initPos = true)
	{
		// max stands for keeping the current filter.
		if (type != CharacterListSort.listFilter.max)
			_SortScript.filter(type);

		// The selection is released here when asked, so UpdateViewList is told not to release it
		// again.
		if (isSelectedRelease)
			releaseSeletedCard();

		UpdateViewList(true, initPos, false);
	}

	private List<BaseObject> collectList()
	{
		Inventory inventory = Global.Instance.GetInventory();
		List<BaseObject> list = new List<BaseObject>();

		foreach (Character character in inventory.getCharacterList(Inventory.CharacterListSort.None))
		{
			if (isSkip(inventory, character))
				continue;

			if (_listMode == eListMode.Enchant)
			{
				// Example: target idx 10 of design 5 keeps idx 11 of design 5, drops idx 10 itself
				// and any design 6; with no target every character is dropped.
				if (_enchantTarget == null || character._idx == _enchantTarget._idx || character._designId != _enchantTarget._designId)
					continue;
			}
			else if (_listMode == eListMode.HonorVestiture)
			{
				if (character._idx == _honorBaseIdx || isHonorVestitureStuff(character) == false)
					continue;
			}

			list.Add(character);
		}

		return list;
	}

	private bool isSkip(Inventory inventory, Character character)
	{
		// Without deploy skip every character passes, placed ones included.
		if (_isDeploySkip == false)
			return false;

		// The first placement found decides: a sanctum character is skipped unless it sits in the
		// sanctum the list allows (sanctum 7 with exception 7 is kept, with 0 it is skipped), and
		// a suppressor likewise.
		NewEssenceData sanctum = inventory.getCharacterSanctum(character._idx);
		if (sanctum != null)
			return sanctum._idx != _notSkipSanctumIdx;

		SuppressorData suppressor = inventory.GetCharacterSuppressor(character._idx);
		if (suppressor != null)
			return suppressor._idx != _notSkipSuppressorIdx;

		// Exploring characters are always skipped; other placements go to the base's isSkipDeploy.
		if (inventory.isCharacterExplore(character._idx))
			return true;

		return isSkipDeploy(character);
	}

	private bool isHonorVestitureStuff(Character character)
	{
		if (_designHonorVestiture == null)
			return false;

		// Example with value 3: CharacterGrade passes grade 3 and above, CharacterId needs design
		// id exactly 3, CharacterJobGrade needs the job row's grade of 3 or more; any other type
		// fails.
		int value = _designHonorVestiture._needCardValue;
		switch (_designHonorVestiture._needCardType)
		{
			case DesignHonorVestiture.eNeedCardType.CharacterGrade:
				return character._grade >= value;
			case DesignHonorVestiture.eNeedCardType.CharacterId:
				return character._designId == value;
			case DesignHonorVestiture.eNeedCardType.CharacterJobGrade:
				DesignCharacterJob job = TableManager.Instance.GetDesignCharacterJob(character.getDesignData()._job);
				return job != null && job._jobGrade >= value;
		}
		return false;
	}

	private void Message(UIButton btn)
	{
		string name = btn.gameObject.name;

		// Sort names are matched ignoring case, filter names below only with exact case.
		for (CharacterListSort.listSort sort = 0; sort < CharacterListSort.listSort.max; sort++)
		{
			if (name.Equals(sort.ToString(), System.StringComparison.OrdinalIgnoreCase))
			{
				_SortScript.Sort(sort);
				// Defaults re-read the list with the new order, release the selection and reset
				// the position.
				onSortAndFilter();
				FirstCardSelect();
				return;
			}
		}

		for (CharacterListSort.listFilter filter = 0; filter < CharacterListSort.listFilter.max; filter++)
		{
			if (name.Equals(filter.ToString()))
			{
				onSortAndFilter(filter);
				FirstCardSelect();
				return;
			}
		}

		if (name.Equals("Extend"))
		{
			extend("INVENTORY", Global.Instance._GameData._characterStorageMax, PopupBuySell.eType.characterInvenExtend);
		}
	}

	public override void UpdateInventoryCount()
	{
		// Example: a max of 50 with 53 characters listed gives 53 cells, while the label still
		// shows the count over 50.
		_cardMaxCount = Mathf.Max(Global.Instance._GameData.getCharacterInventoryMax(), _viewList.Count);
		_cardViewMaxCount = Global.Instance._GameData.getCharacterInventoryMax();

		Transform label = _TopButtonObj.transform.Find("ListCount/Label");
		if (label != null)
			label.GetComponent<UILabel>().text = string.Format("{0} / {1}", Global.Instance.GetInventory().GetCharacterCount(), _cardViewMaxCount);
	}

	protected override void loadPrefab()
	{
		_prefabCard = NGUITools.AddChild(gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard"));
		_prefabCard.SetActive(false);
	}

	protected override void checkNewMark()
	{
		foreach (BaseObject data in _viewList)
		{
			data._isNew = false;
		}
	}
}
