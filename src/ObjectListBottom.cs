/*
 * Builds a bottom strip of selectable cards. One init gathers held monsters or characters from the
 * inventory and drops placed ones when asked. The other takes only the characters in a
 * registration. Both hand the list to initCards, which rebuilds the card objects. Selection is a
 * set of object indexes that OnCardSelect changes through Select and UnSelect, reporting each
 * change to the delegate. StartCardAnimation sets a flag that blocks presses until a timed call
 * clears it.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The card strip at the bottom of the party screens: the held characters (or monsters, for a
/// monster card type), best first by the given stat. A press on a card toggles its selection and
/// tells the owner, who may undo it with UnSelect (for example when the party is full). Cards slide
/// in when the strip is shown; presses wait until that ends.
/// </summary>
public class ObjectListBottom : MonoBehaviour
{
	public delegate void selectDelegate(BaseObject data, bool isSelect);

	private const float _cardAnimationTime = 0.3f;

	public BaseCardToolTip _toolTipScript = null;

	private BaseCard.CardType _cardType = BaseCard.CardType.Card_None;
	private int _maxCount = 1;
	private selectDelegate _selectDelegate = null;
	private List<BaseObject> _viewList = new List<BaseObject>();
	private List<BaseCard> _cardList = new List<BaseCard>();
	private HashSet<long> _selectedIdx = new HashSet<long>();
	private UIScrollView _scrollView = null;
	private bool _isCardAnimation = false;

	public void init(BaseCard.CardType type, int maxCount, selectDelegate selectDelegate, Inventory.CharacterListSort sort, bool isDeploySkip, long notSkipDungeonIdx = 0, long notSkipEssenceIdx = 0, long notSkipCampIdx = 0, long notSkipGuardpostIdx = 0)
	{
		Inventory inventory = Global.Instance.GetInventory();
		List<BaseObject> list = new List<BaseObject>();

		// Card types between Character_Size and Monster_Size are monster types. Anything else
		// lists characters.
		if (type > BaseCard.CardType.Character_Size && type < BaseCard.CardType.Monster_Size)
		{
			// Only the attack sort carries over to monsters. Any other character sort gives
			// MonsterListSort.None.
			Inventory.MonsterListSort monsterSort = sort == Inventory.CharacterListSort.Attack ? Inventory.MonsterListSort.Attack : Inventory.MonsterListSort.None;
			foreach (Monster monster in inventory.getMonsterList(monsterSort, 0, 0))
			{
				if (isDeploySkip && isMonsterSkip(inventory, monster, notSkipDungeonIdx, notSkipEssenceIdx))
					continue;
				list.Add(monster);
			}
		}
		else
		{
			foreach (Character character in inventory.getCharacterList(sort))
			{
				if (isDeploySkip && isCharacterSkip(inventory, character, notSkipDungeonIdx, notSkipEssenceIdx, notSkipCampIdx, notSkipGuardpostIdx))
					continue;
				list.Add(character);
			}
		}

		initCards(type, maxCount, selectDelegate, list);
	}

	/// <summary>The characters registered for the other world battle, best first by the given stat.</summary>
	public void init(BaseCard.CardType type, int maxCount, selectDelegate selectDelegate, RegistrationParam registration, Inventory.CharacterListSort sort)
	{
		List<BaseObject> list = new List<BaseObject>();

		// A missing registration or missing registration data gives an empty strip. The character
		// sort still orders the characters that are kept.
		if (registration != null && registration._registrationData != null)
		{
			foreach (Character character in Global.Instance.GetInventory().getCharacterList(sort))
			{
				if (registration._registrationData._characterList.Contains(character._idx))
					list.Add(character);
			}
		}

		initCards(type, maxCount, selectDelegate, list);
	}

	private bool isCharacterSkip(Inventory inventory, Character character, long notSkipDungeonIdx, long notSkipEssenceIdx, long notSkipCampIdx, long notSkipGuardpostIdx)
	{
		// Exploring or sanctum characters are skipped with no exception. The dungeon, essence,
		// camp and watch house exceptions apply only to placed characters.
		if (inventory.isCharacterExplore(character._idx) || inventory.isCharacterSanctum(character._idx))
			return true;

		if (inventory.isCharacterDeploy(character._idx) == false)
			return false;

		Dungeon dungeon = inventory.getCharacterDungeon(character._idx);
		if (dungeon != null && dungeon._idx == notSkipDungeonIdx)
			return false;
		Essence essence = inventory.getCharacterEssence(character._idx);
		if (essence != null && essence._idx == notSkipEssenceIdx)
			return false;
		WorldCamp camp = inventory.getCharacterCamp(character._idx);
		if (camp != null && camp._campIdx == notSkipCampIdx)
			return false;
		GuardPost guardPost = inventory.getCharacterGuardpost(character._idx);
		if (guardPost != null && guardPost._idx == notSkipGuardpostIdx)
			return false;

		return true;
	}

	private bool isMonsterSkip(Inventory inventory, Monster monster, long notSkipDungeonIdx, long notSkipEssenceIdx)
	{
		// Same rule as MonsterList's: the dungeon decides when there is one, else the essence,
		// else the monster stays.
		Dungeon dungeon = inventory.getMonsterDungeon(monster._idx);
		if (dungeon != null)
			return dungeon._idx != notSkipDungeonIdx;

		Essence essence = inventory.getMonsterEssence(monster._idx);
		if (essence != null)
			return essence._idx != notSkipEssenceIdx;

		return false;
	}

	private void initCards(BaseCard.CardType type, int maxCount, selectDelegate selectDelegate, List<BaseObject> list)
	{
		_cardType = type;
		_maxCount = maxCount;
		_selectDelegate = selectDelegate;
		_viewList = list;
		// A new list starts with nothing selected.
		_selectedIdx.Clear();

		_scrollView = getScrollView();
		UIGrid grid = _scrollView.transform.Find("Grid").GetComponent<UIGrid>();

		bool isMonster = type > BaseCard.CardType.Character_Size && type < BaseCard.CardType.Monster_Size;
		GameObject prefab = ResManager.GetObject("Prefab/Object/", isMonster ? "Prefab_MonsterCard" : "Prefab_CharacterCard");

		// Old cards are destroyed and rebuilt on every init rather than reused, so BaseCard
		// references do not carry across an init.
		foreach (BaseCard card in _cardList)
		{
			Destroy(card.gameObject);
		}
		_cardList.Clear();

		for (int i = 0; i < _viewList.Count; i++)
		{
			GameObject cardObj = NGUITools.AddChild(grid.gameObject, prefab);
			cardObj.name = i.ToString();

			BaseCard card;
			if (isMonster)
				card = cardObj.GetComponent<MonsterCard>() ?? cardObj.AddComponent<MonsterCard>();
			else
				card = cardObj.GetComponent<CharacterCard>() ?? cardObj.AddComponent<CharacterCard>();

			card.setCard(_viewList[i], _cardType, false, _toolTipScript);
			card.Select(false);

			UIButton btn = cardObj.GetComponent<UIButton>();
			EventDelegate ed = new EventDelegate(this, "OnCardSelect");
			ed.parameters[0] = Util.MakeParameter(btn, typeof(UIButton));
			btn.onClick.Add(ed);

			_cardList.Add(card);
		}

		grid.Reposition();
		_scrollView.ResetPosition();
	}

	private void OnCardSelect(UIButton btn)
	{
		// Presses during the slide-in are dropped.
		if (_isCardAnimation)
			return;

		BaseCard card = btn.GetComponent<BaseCard>();
		if (card == null || card.getState() == false)
			return;

		BaseObject data = card._data;
		// A press on a selected card unselects it and reports false.
		if (_selectedIdx.Contains(data._idx))
		{
			UnSelect(data._idx);
			if (_selectDelegate != null)
				_selectDelegate(data, false);
			return;
		}

		// A strip that takes one card gives up the previous one for the new one.
		if (_maxCount == 1 && _selectedIdx.Count > 0)
		{
			// The set is copied because UnSelect removes from it, and changing a HashSet while
			// enumerating it throws.
			foreach (long idx in new List<long>(_selectedIdx))
			{
				// Looked up before UnSelect. An idx missing from the view list, such as one set
				// through Select from outside, is unselected without a report.
				BaseObject prev = _viewList.Find(o => o._idx == idx);
				UnSelect(idx);
				if (_selectDelegate != null && prev != null)
					_selectDelegate(prev, false);
			}
		}

		// When more than one card is allowed, no count check is made here, so the owner has to
		// undo any extra choice.
		Select(data._idx);
		if (_selectDelegate != null)
			_selectDelegate(data, true);
	}

	public void Select(long idx)
	{
		setSelect(idx, true);
	}

	public void UnSelect(long idx)
	{
		setSelect(idx, false);
	}

	private void setSelect(long idx, bool isSelect)
	{
		// Adding an idx already present or removing a missing one leaves the set as it is, and the
		// card marks still follow.
		if (isSelect)
			_selectedIdx.Add(idx);
		else
			_selectedIdx.Remove(idx);

		foreach (BaseCard card in _cardList)
		{
			if (card._data != null && card._data._idx == idx)
				card.Select(isSelect);
		}
	}

	public void SetMaxCount(int maxCount)
	{
		_maxCount = maxCount;
	}

	public void StartCardAnimation()
	{
		_isCardAnimation = true;
		// Cancelling first makes a repeated call restart the full 0.3 s wait, so an earlier timer
		// cannot end it early.
		CancelInvoke("EndCardAnimation");
		Invoke("EndCardAnimation", _cardAnimationTime);
	}

	private void EndCardAnimation()
	{
		_isCardAnimation = false;
	}

	public bool IsCardAnimation()
	{
		return _isCardAnimation;
	}

	public void ChangeDepth(int depth)
	{
		getScrollView().panel.depth = depth;
	}

	public UIScrollView getScrollView()
	{
		if (_scrollView == null)
			_scrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();
		return _scrollView;
	}
}
