using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Base of the card list screens (items, characters, monsters). A subclass fills _viewList from the
/// inventory; initList lays one card per slot in the grid of the scroll view, made from _prefabCard,
/// and a pressed card is selected (up to _selectedCount at once) and handed to the select delegate.
/// </summary>
public class ObjectList : MonoBehaviour
{
	public delegate void selectDelegate(UIButton btn, BaseObject data);

	protected GameObject _TopButtonObj = null;
	protected GameObject _prefabCard = null;
	protected List<BaseObject> _viewList = new List<BaseObject>();

	protected int _cardMaxCount = 0;			// cards laid in the grid
	protected int _cardViewMaxCount = 0;		// capacity shown in the count label
	protected int _cellWidth = 100;
	protected int _cellHeight = 100;

	public BaseCardToolTip _toolTipScript = null;
	public bool _isCheckNewMark = false;

	protected BaseCard.CardType _cardType = BaseCard.CardType.Card_None;
	protected int _countEachLine = 1;
	protected int _selectedCount = 1;
	protected selectDelegate _selectDelegate = null;
	protected bool _isDeploySkip = false;
	protected long _notSkipDungeonIdx = 0;
	protected long _notSkipEssenceIdx = 0;
	protected long _notSkipCampIdx = 0;
	protected long _notSkipGuardpostIdx = 0;

	protected UIScrollView _scrollView = null;
	protected UIGrid _grid = null;
	protected List<BaseCard> _cardList = new List<BaseCard>();
	protected Dictionary<long, BaseObject> _selectedDic = new Dictionary<long, BaseObject>();

	public ObjectList() { }

	public virtual void init(BaseCard.CardType type, int countEachLine, int selectedCount, selectDelegate selectDelegate = null, bool isDeploySkip = false, long notSkipDungeonIdx = 0, long notSkipEssenceIdx = 0, long notSkipCampIdx = 0, long notSkipGuardpostIdx = 0)
	{
		_cardType = type;
		_countEachLine = countEachLine;
		_selectedCount = selectedCount;
		_selectDelegate = selectDelegate;
		_isDeploySkip = isDeploySkip;
		_notSkipDungeonIdx = notSkipDungeonIdx;
		_notSkipEssenceIdx = notSkipEssenceIdx;
		_notSkipCampIdx = notSkipCampIdx;
		_notSkipGuardpostIdx = notSkipGuardpostIdx;

		_TopButtonObj = transform.Find("TopButton").gameObject;
		_scrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();
		_grid = _scrollView.transform.Find("Grid").GetComponent<UIGrid>();
		_grid.maxPerLine = countEachLine;
		_grid.cellWidth = _cellWidth;
		_grid.cellHeight = _cellHeight;

		if (_prefabCard == null)
			loadPrefab();

		initList();
	}

	protected virtual void loadPrefab()
	{
	}

	/// <summary>The card component for the list's card type, attached if the card object lacks it.</summary>
	protected BaseCard getCardComponent(GameObject cardObj)
	{
		if (_cardType < BaseCard.CardType.Character_Size)
			return getOrAdd<CharacterCard>(cardObj);
		if (_cardType < BaseCard.CardType.Monster_Size)
			return getOrAdd<MonsterCard>(cardObj);
		return getOrAdd<ItemCard>(cardObj);
	}

	private static T getOrAdd<T>(GameObject obj) where T : Component
	{
		T component = obj.GetComponent<T>();
		if (component == null)
			component = obj.AddComponent<T>();
		return component;
	}

	protected virtual void addComponent(BaseCard card)
	{
	}

	/// <summary>Reads _viewList anew from the inventory; a list that is handed its view list keeps it.</summary>
	protected virtual void readViewList()
	{
	}

	protected virtual bool selectValidation(UIButton btn)
	{
		return true;
	}

	protected virtual void checkNewMark()
	{
	}

	public virtual void UpdateInventoryCount()
	{
		if (_cardMaxCount < _viewList.Count)
			_cardMaxCount = _viewList.Count;
	}

	/// <summary>
	/// The top bar's "Extend", as ItemList's: no more once the purchased slots reach the keyPrefix's _EXTENDMAX
	/// (53514), not with cash plus event cash below its _EXTENDPRICE (60010, with the way to the shop), else
	/// PopupBuySell asks to buy.
	/// </summary>
	protected void extend(string keyPrefix, int storageMax, PopupBuySell.eType type)
	{
		int extendTotalCount = storageMax * int.Parse(TableManager.Instance.GetGameConfig(keyPrefix + "_EXTEND"));
		int maxCount = int.Parse(TableManager.Instance.GetGameConfig(keyPrefix + "_EXTENDMAX"));

		if (maxCount <= extendTotalCount)
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53514);
			return;
		}

		int extendprice = int.Parse(TableManager.Instance.GetGameConfig(keyPrefix + "_EXTENDPRICE"));
		if (Global.Instance._GameData._cash + Global.Instance._GameData._eventCash < extendprice)
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 60010, new MsgBox.PopupMessage(OnNotEnoughCashToExtend));
			return;
		}

		PopupBuySell popup = PopupManager.Instance.Show<PopupBuySell>(PopupManager.PopupType.BuySell, Define.PopupAnimation.Open, true);
		popup.InitPopup(type, extendprice, 2);
	}

	public void OnNotEnoughCashToExtend(GameObject popupObj, UIButton btn)
	{
		if (btn.gameObject.name.Equals("Yes"))
		{
			Global.Instance._GameData._initShopTab = PopupShop.Tab.TabCash;
			SceneDirector.ChangeScene("Shop");
		}
		MsgBox.Instance.Close(popupObj);
	}

	/// <summary>
	/// Reads the view list again and lays the cards from it: one card a slot up to _cardMaxCount, slots
	/// past the list get empty cards. Selected cards keep their mark unless isReleaseSelected clears the
	/// selection.
	/// </summary>
	public void initList(bool initPos = true, bool isReleaseSelected = true)
	{
		if (isReleaseSelected)
			_selectedDic.Clear();

		readViewList();

		_cardMaxCount = 0;
		UpdateInventoryCount();

		for (int i = 0; i < _cardMaxCount; i++)
		{
			BaseCard card;
			if (i < _cardList.Count)
			{
				card = _cardList[i];
			}
			else
			{
				GameObject cardObj = NGUITools.AddChild(_grid.gameObject, _prefabCard);
				card = getCardComponent(cardObj);
				card._ownerList = this;
				addComponent(card);
				UIButton btn = cardObj.GetComponent<UIButton>();
				EventDelegate ed = new EventDelegate(this, "OnCardSelect");
				ed.parameters[0] = Util.MakeParameter(btn, typeof(UIButton));
				btn.onClick.Add(ed);
				_cardList.Add(card);
			}

			card.gameObject.name = i.ToString();
			card.gameObject.SetActive(true);

			BaseObject data = i < _viewList.Count ? _viewList[i] : null;
			card.setCard(data, _cardType, false, _toolTipScript);
			card.Select(data != null && _selectedDic.ContainsKey(data._idx));
		}

		for (int i = _cardMaxCount; i < _cardList.Count; i++)
		{
			_cardList[i].gameObject.SetActive(false);
		}

		_grid.Reposition();

		if (initPos)
			_scrollView.ResetPosition();

		if (_isCheckNewMark)
		{
			checkNewMark();
			_isCheckNewMark = false;
		}
	}

	private void OnCardSelect(UIButton btn)
	{
		BaseCard card = btn.GetComponent<BaseCard>();
		if (card == null || card.getState() == false)
			return;

		if (selectValidation(btn) == false)
			return;

		long idx = card._data._idx;
		if (_selectedDic.ContainsKey(idx))
		{
			// A single-choice list keeps its choice; a multi-choice list toggles it off.
			if (_selectedCount > 1)
			{
				releaseSeletedCard(idx);
				if (_selectDelegate != null)
					_selectDelegate(btn, card._data);
			}
			return;
		}

		if (_selectedCount <= 1)
		{
			_selectedDic.Clear();
			UpdateSeletedCardState(false);
		}
		else if (_selectedDic.Count >= _selectedCount)
		{
			return;
		}

		_selectedDic.Add(idx, card._data);
		card.Select(true);

		if (_selectDelegate != null)
			_selectDelegate(btn, card._data);
	}

	/// <summary>Selects the first card that has data, as a press on it would.</summary>
	public void FirstCardSelect()
	{
		foreach (BaseCard card in _cardList)
		{
			if (card.gameObject.activeSelf && card.getState())
			{
				_selectedDic.Clear();
				OnCardSelect(card.GetComponent<UIButton>());
				return;
			}
		}
	}

	/// <summary>Marks the card of the object as selected, without calling the select delegate.</summary>
	public void SelectListFromObjectIdx(long idx)
	{
		if (idx < 1 || _selectedDic.ContainsKey(idx))
			return;

		foreach (BaseCard card in _cardList)
		{
			if (card._data != null && card._data._idx == idx)
			{
				_selectedDic.Add(idx, card._data);
				card.Select(true);
				return;
			}
		}

		BaseObject data = _viewList.Find(o => o._idx == idx);
		if (data != null)
			_selectedDic.Add(idx, data);
	}

	public void releaseSeletedCard(long idx)
	{
		if (_selectedDic.Remove(idx) == false)
			return;

		foreach (BaseCard card in _cardList)
		{
			if (card._data != null && card._data._idx == idx)
				card.Select(false);
		}
	}

	public void releaseSeletedCard()
	{
		_selectedDic.Clear();
		UpdateSeletedCardState(false);
	}

	/// <summary>Shows the selection marks of the selected cards, or clears every mark when false.</summary>
	public void UpdateSeletedCardState(bool isShow)
	{
		foreach (BaseCard card in _cardList)
		{
			card.Select(isShow && card._data != null && _selectedDic.ContainsKey(card._data._idx));
		}
	}

	public Dictionary<long, BaseObject> GetSelectedDictionary()
	{
		return _selectedDic;
	}

	public BaseObject GetSelectedDataFromIndex(int index)
	{
		if (index < 0 || index >= _selectedDic.Count)
			return null;

		return _selectedDic.Values.ElementAt(index);
	}

	public void setSelectedCount(int count)
	{
		_selectedCount = count;
	}

	public int GetViewListCount()
	{
		return _viewList.Count;
	}

	public UIScrollView getScrollView()
	{
		if (_scrollView == null)
			_scrollView = transform.Find("ScrollView").GetComponent<UIScrollView>();
		return _scrollView;
	}

	/// <summary>
	/// True when the object is placed somewhere and the list skips placed objects, unless it is
	/// placed in the dungeon, essence, camp or watch house the list was opened for.
	/// </summary>
	protected bool isSkipDeploy(Character character)
	{
		if (_isDeploySkip == false)
			return false;

		Inventory inventory = Global.Instance.GetInventory();
		if (inventory.isCharacterDeploy(character._idx) == false)
			return false;

		if (_notSkipDungeonIdx > 0 && inventory.getCharacterDungeon(character._idx) != null && inventory.getCharacterDungeon(character._idx)._idx == _notSkipDungeonIdx)
			return false;
		if (_notSkipEssenceIdx > 0 && inventory.getCharacterEssence(character._idx) != null && inventory.getCharacterEssence(character._idx)._idx == _notSkipEssenceIdx)
			return false;
		if (_notSkipCampIdx > 0 && inventory.getCharacterCamp(character._idx) != null && inventory.getCharacterCamp(character._idx)._campIdx == _notSkipCampIdx)
			return false;
		if (_notSkipGuardpostIdx > 0 && inventory.getCharacterGuardpost(character._idx) != null && inventory.getCharacterGuardpost(character._idx)._idx == _notSkipGuardpostIdx)
			return false;

		return true;
	}
}
