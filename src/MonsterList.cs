/*
 * Builds the monster card list on top of ObjectList. init readies a MonsterListSort component and
 * the cell size, then the base init lays out the grid, and that calls readViewList. readViewList
 * gathers monsters through collectList, applying the placement skip and the enchant or honor
 * vestiture rule, then hands them to the sort component. Top bar buttons reach Message by their
 * object names and pick a sort, a filter or the storage extend. The two special entry points set
 * the list mode before init, since init fills the list right away.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Monster list: the held monsters, sorted and filtered by MonsterListSort (or in inventory order
/// when sorting is off). Placed monsters are left out when the list skips them, except those in the
/// dungeon or essence the list was opened for; the enchant and honor vestiture lists hold only the
/// monsters that can be used as material.
/// </summary>
public class MonsterList : ObjectList
{
	private enum eListMode
	{
		Normal,
		Enchant,
		HonorVestiture,
	}

	protected MonsterListSort _SortScript;

	/// <summary>
	/// Set by the init entry points. Normal lists every held monster that passes the placement
	/// skip.
	/// </summary>
	private eListMode _listMode = eListMode.Normal;
	private Monster _enchantTarget = null;
	private DesignHonorVestiture _designHonorVestiture = null;
	/// <summary>
	/// When false, readViewList keeps inventory order and skips the attribute filter too, since
	/// both happen in SortAndFilter.
	/// </summary>
	private bool _isSort = true;

	public override void init(BaseCard.CardType type, int countEachLine, int selectedCount, selectDelegate selectDelegate = null, bool isDeploySkip = false, long notSkipDungeonIdx = 0, long notSkipEssenceIdx = 0, long notSkipCampIdx = 0, long notSkipGuardpostIdx = 0)
	{
		_isDeploySkip = isDeploySkip;
		_notSkipDungeonIdx = notSkipDungeonIdx;
		_notSkipEssenceIdx = notSkipEssenceIdx;

		// Must exist before base.init, whose initList calls readViewList and so reads _SortScript.
		_SortScript = gameObject.GetComponent<MonsterListSort>();
		if (_SortScript == null)
			_SortScript = gameObject.AddComponent<MonsterListSort>();

		// Set before base.init, which copies them into the grid.
		_cellWidth = 105;
		_cellHeight = 130;

		base.init(type, countEachLine, selectedCount, selectDelegate, isDeploySkip, notSkipDungeonIdx, notSkipEssenceIdx, notSkipCampIdx, notSkipGuardpostIdx);

		// Comes after base.init, which looks up _TopButtonObj.
		SceneDirector.BuildButtonMessage(_TopButtonObj, this, "Message");
	}

	/// <summary>Monsters of the same kind as the target, to be used up in its enchant.</summary>
	public void initEnchantList(Monster target, BaseCard.CardType type, int countEachLine, int selectedCount, selectDelegate selectDelegate)
	{
		_listMode = eListMode.Enchant;
		_enchantTarget = target;
		// Placed monsters are skipped here, with both exception indexes left at 0.
		init(type, countEachLine, selectedCount, selectDelegate, true);
	}

	/// <summary>Monsters that meet the card need of the honor vestiture.</summary>
	public void initHonorVestitureList(DesignHonorVestiture design, BaseCard.CardType type, int countEachLine, int selectedCount, selectDelegate selectDelegate, bool isDeploySkip)
	{
		_listMode = eListMode.HonorVestiture;
		_designHonorVestiture = design;
		init(type, countEachLine, selectedCount, selectDelegate, isDeploySkip);
	}

	public void ChangeCardType(BaseCard.CardType type)
	{
		_cardType = type;
		// Keeps the scroll position and the current selection while the cards are laid again.
		initList(false, false);
	}

	public void SetIsDeploySkip(bool isDeploySkip)
	{
		_isDeploySkip = isDeploySkip;
	}

	public void SetIsSort(bool isSort)
	{
		_isSort = isSort;
	}

	public void onSortAndFilter(MonsterListSort.listFilter type = MonsterListSort.listFilter.max, bool isSelectedRelease = true, bool initPos = true)
	{
		// listFilter.max means no filter change, so the current filter stays.
		if (type != MonsterListSort.listFilter.max)
			_SortScript.filter(type);

		if (isSelectedRelease)
			releaseSeletedCard();

		initList(initPos, false);
	}

	protected override void readViewList()
	{
		_SortScript._SortList = collectList();
		if (_isSort)
		{
			_SortScript.SortAndFilter();
		}
		_viewList = _SortScript._SortList;
	}

	private List<BaseObject> collectList()
	{
		Inventory inventory = Global.Instance.GetInventory();
		List<BaseObject> list = new List<BaseObject>();

		foreach (Monster monster in inventory.getMonsterList(Inventory.MonsterListSort.None, 0, 0))
		{
			if (_isDeploySkip && isSkipDeploy(inventory, monster))
				continue;

			if (_listMode == eListMode.Enchant)
			{
				// A null target empties the list. The target itself and monsters of another design
				// id are left out.
				if (_enchantTarget == null || monster._idx == _enchantTarget._idx || monster._designId != _enchantTarget._designId)
					continue;
			}
			else if (_listMode == eListMode.HonorVestiture)
			{
				if (isHonorVestitureStuff(monster) == false)
					continue;
			}

			list.Add(monster);
		}

		return list;
	}

	private bool isSkipDeploy(Inventory inventory, Monster monster)
	{
		// The dungeon is checked first, and the essence only for a monster in no dungeon. Example:
		// a monster in dungeon 7 stays when the list was opened with notSkipDungeonIdx 7, and is
		// skipped when it was opened with 0.
		Dungeon dungeon = inventory.getMonsterDungeon(monster._idx);
		if (dungeon != null)
			return dungeon._idx != _notSkipDungeonIdx;

		Essence essence = inventory.getMonsterEssence(monster._idx);
		if (essence != null)
			return essence._idx != _notSkipEssenceIdx;

		return false;
	}

	private bool isHonorVestitureStuff(Monster monster)
	{
		if (_designHonorVestiture == null)
			return false;

		int value = _designHonorVestiture._needCardValue;
		// Grade is a minimum: a need value of 3 (Hero) accepts Hero, Legend and Master monsters.
		// Any other need type leaves the monster out.
		switch (_designHonorVestiture._needCardType)
		{
			case DesignHonorVestiture.eNeedCardType.MonsterGrade:
				return monster.getDesignData()._grade >= value;
			case DesignHonorVestiture.eNeedCardType.MonsterId:
				return monster._designId == value;
		}
		return false;
	}

	private void Message(UIButton btn)
	{
		string name = btn.gameObject.name;

		// Sort names match the button name ignoring case, but filter names must match exactly. A
		// sort press flips that mode's direction, keeps the filter, clears the selection and
		// selects the first card.
		for (MonsterListSort.listSort sort = 0; sort < MonsterListSort.listSort.max; sort++)
		{
			if (name.Equals(sort.ToString(), System.StringComparison.OrdinalIgnoreCase))
			{
				_SortScript.Sort(sort);
				onSortAndFilter();
				FirstCardSelect();
				return;
			}
		}

		for (MonsterListSort.listFilter filter = 0; filter < MonsterListSort.listFilter.max; filter++)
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
			extend("MONSTERINVENTORY", Global.Instance._GameData._monsterStorageMax, PopupBuySell.eType.monsterInvenExtend);
		}
	}

	public override void UpdateInventoryCount()
	{
		// The grid always has at least the inventory capacity in slots, and more when the view
		// list is longer. Example: capacity 50 with 12 monsters left after a filter gives 12 cards
		// and 38 empty slots. The label counts every held monster, not the filtered list.
		_cardMaxCount = Mathf.Max(Global.Instance._GameData.getMonsterInventoryMax(), _viewList.Count);
		_cardViewMaxCount = Global.Instance._GameData.getMonsterInventoryMax();

		Transform label = _TopButtonObj.transform.Find("ListCount/Label");
		if (label != null)
			label.GetComponent<UILabel>().text = string.Format("{0} / {1}", Global.Instance.GetInventory().GetMonsterCount(), _cardViewMaxCount);
	}

	protected override void loadPrefab()
	{
		// The template card stays an inactive child, and initList clones it for each slot.
		_prefabCard = NGUITools.AddChild(gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard"));
		_prefabCard.SetActive(false);
	}

	protected override void checkNewMark()
	{
		// Runs once per initList while _isCheckNewMark is set, and clears the new flag of every
		// listed monster.
		foreach (BaseObject data in _viewList)
		{
			data._isNew = false;
		}
	}
}
