/*
 * Lets the player spend turn-shortening items or cash to cut the remaining turns of one world's
 * exploration. InitPopup builds a grid of item cards keyed by design id, plus a cash card under id
 * 2, wires the slider and selects the first table item. UpdateInformation works out how many turns
 * one unit removes and the most units worth spending. OnSliderChange and the Plus and Minus
 * buttons turn that into _sellCountValue and the before and after turn labels. Speed sends a
 * shorten request, or asks for the exploration result after a delay when no turns remain.
 * _isResultExplore then blocks every further button.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupSearchSpeedUp : PopupBase
{
	public PopupSearchSpeedUp()
	{
		
	}

	UIScrollView _scrollview;
	UIGrid _grid;
	World _world;

	UILabel _turnLeftBefore;
	UILabel _turnLeftAfter;

	UILabel _sellCount;
	UISlider _sellCountSlider;
	EventDelegate _buttonEvent;
	/// <summary>
	/// This is the number of units to spend. Whenever a maximum exists, it is kept between 1 and
	/// _selectedMaxItemCount.
	/// </summary>
	int _sellCountValue;

	/// <summary>
	/// Maps design id to card object, with key 2 as the cash card. Each card is also named with its
	/// id, which Message parses back on a grid tap.
	/// </summary>
	Dictionary<int, GameObject> _list = new Dictionary<int, GameObject>();
	int _selectedItemId;
	/// <summary>
	/// The number of turns removed by one unit of the selected item.
	/// </summary>
	int _selectedShortenExplore;
	long _selectedItemCount;
	/// <summary>
	/// This is min(ceil(remaining turns / turns per unit), units held). It caps the slider and the
	/// Plus button.
	/// </summary>
	int _selectedMaxItemCount;
	/// <summary>
	/// Set by Speed. Once true, Message ignores every button.
	/// </summary>
	public bool _isResultExplore = false;
	string _sellCountFormat = string.Empty;

	//--------------------------------------------------------------------------------
	public void InitPopup(int worldId)
	{
		_world = Global.Instance.GetInventory().GetWorld(worldId);
		_scrollview = base.transform.FindChild("ScrollView").GetComponent<UIScrollView>();
		_grid = _scrollview.transform.FindChild("Grid").GetComponent<UIGrid>();

		// 아이템 카드 리스트 생성
		GameObject itemPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
		_list.Clear();
		int firstItemId = 0;
		GameObject go = null;
		ItemCard itemCard = null;
		Item item = null;
		List<DesignItem> itemList = TableManager.Instance.GetItemListFromDetailType(6, 9);
		// A card is created for each returned item, showing the current inventory count.
		foreach(DesignItem itemData in itemList)
		{
			go = NGUITools.AddChild(_grid.gameObject, itemPrefab);
			go.name = string.Format("{0}", itemData._index);
			_list.Add(itemData._index, go);

			itemCard = go.GetComponent<ItemCard>();
			item = new Item();
			item._designId = itemData._index;
			item._count = Global.Instance.GetInventory().GetItemCount(itemData._index);
			item._isCondition = true;
			itemCard.setCard(item, BaseCard.CardType.Item_Normal);

			// firstItemId takes the first item with a positive index and is selected once the list
			// is built.
			if(1 > firstItemId)
			{
				firstItemId = itemData._index;
			}
		}

		// 캐시 아이템 카드 추가
		go = NGUITools.AddChild(_grid.gameObject, itemPrefab);
		go.name = string.Format("{0}", 2);
		_list.Add(2, go);

		itemCard = go.GetComponent<ItemCard>();
		item = new Item();
		item._designId = 2;
		item._count = Global.Instance._GameData._cash + Global.Instance._GameData._eventCash;
		item._isCondition = true;
		itemCard.setCard(item, BaseCard.CardType.Item_Normal);

		// Grid buttons are routed to Message, which recognises them by their parent being named
		// Grid.
		SceneDirector.BuildButtonMessage(_grid.gameObject, this, "Message");

		// Both checks count only table items, not the cash card. The grid is repositioned only for
		// two or more, and scrolling is enabled only for eleven or more.
		if(1 < itemList.Count)
		{
			_grid.Reposition();
		}
		_scrollview.ResetPosition();
		if(11 > itemList.Count)
		{
			_scrollview.enabled = false;
		}
		else
		{
			_scrollview.enabled = true;
		}

		Transform turnLeft = base.transform.FindChild("TurnLeft");
		_turnLeftBefore = turnLeft.FindChild("Before").GetComponent<UILabel>();
		_turnLeftAfter = turnLeft.FindChild("After").GetComponent<UILabel>();

		_sellCount = base.transform.FindChild("Count").FindChild("Label").GetComponent<UILabel>();
		_sellCountFormat = TableManager.String(51268);
		_sellCountSlider = base.transform.FindChild("Count").FindChild("Slider").GetComponent<UISlider>();
		// The delegate calls OnSliderChange with the slider as its argument. It is kept in
		// _buttonEvent so the handlers can detach it and add it again.
		_buttonEvent = new EventDelegate();
		_buttonEvent.Set(this, "OnSliderChange");
		_buttonEvent.parameters[0] = Util.MakeParameter(_sellCountSlider, typeof(UISlider));
		_sellCountSlider.onChange.Clear();
		_sellCountSlider.onChange.Add(_buttonEvent);

		// 첫번째 아이템 정보 갱신
		if(0 < firstItemId)
		{
			// With no table items, nothing is selected, _selectedItemId stays 0 and Speed is
			// rejected.
			this.UpdateInformation(firstItemId);
		}
	}

	// 슬라이더 조정
	//--------------------------------------------------------------------------------
	void OnSliderChange(UISlider slider)
	{
		int exploreTurn = Global.Instance.GetInventory().GetExploreTurn(_world._worldId, _world._charIdx);
		// Remaining turns = world total + explore turns − already shortened − scheduler total,
		// floored at 0. For example, 100 + 0 − 20 − 50 = 30.
		int worldTotalTurn = (int)(_world._totalTurn + exploreTurn) - (int)_world._shortenTurn - (int)Scheduler.Instance._data._totalTurn;
		worldTotalTurn = Math.Max(0, worldTotalTurn);

		// 시간 단축을 위해 필요한 아이템 개수
		if(0 < _selectedShortenExplore)
		{
			// With 30 turns left and 8 per unit, ceil(3.75) gives 4. If only 2 units are held, the
			// maximum becomes 2.
			_selectedMaxItemCount = (int)Math.Ceiling((double)worldTotalTurn / (double)_selectedShortenExplore);
			_selectedMaxItemCount = (int)Math.Min(_selectedMaxItemCount, _selectedItemCount);
		}

		_turnLeftBefore.text = string.Format(TableManager.String(51301), worldTotalTurn);

		// The handler is detached before writing slider.value so that the write does not call this
		// method again, and it is re-attached afterwards.
		_sellCountSlider.onChange.Clear();
		int sellItemCount = 0;
		if(0 < _selectedItemCount)
		{
			// The slider position is snapped to a whole count of at least 1. With a maximum of 4
			// and a value of 0.6, the count is 2 and the slider is reset to 0.5.
			sellItemCount = (int)(_selectedMaxItemCount * slider.value);
			sellItemCount = System.Math.Min(_selectedMaxItemCount, sellItemCount);
			sellItemCount = System.Math.Max(1, sellItemCount);
			slider.value = (float)sellItemCount / (float)_selectedMaxItemCount;
		}
		else
		{
			slider.value = 0f;
		}
		_sellCountSlider.onChange.Add(_buttonEvent);

		_sellCount.text = string.Format(_sellCountFormat, sellItemCount);
		_sellCountValue = sellItemCount;

		// Continuing the example, 30 − 8 × 2 leaves 14 turns, never less than 0.
		int calcTurn = worldTotalTurn - (_selectedShortenExplore * sellItemCount);
		calcTurn = Math.Max(0, calcTurn);

		_turnLeftAfter.text = string.Format(TableManager.String(51301), calcTurn);
	}

	// 아이템 정보 변경
	//--------------------------------------------------------------------------------
	public void UpdateInformation(int itemId = 0)
	{
		// The world is fetched again so the turn maths uses the latest inventory state.
		_world = Global.Instance.GetInventory().GetWorld(_world._worldId);

		// The highlight is removed from the previous selection before _selectedItemId can change.
		// A call with id 0 keeps the current selection.
		this.SelectItem(false);
		if(0 != itemId)
		{
			_selectedItemId = itemId;
		}

		// 없는 리소스인 경우
		if(false == this.ExistItem(_selectedItemId))
		{
			_selectedItemId = 0;
			_selectedShortenExplore = 0;
			_selectedItemCount = 0;
			_selectedMaxItemCount = 0;
			return;
		}

		// 단축 시간
		if(2 == _selectedItemId)
		{
			// 선택아이템이 캐쉬인 경우 단축 시간은 GameConfig에 지정된 시간
			_selectedShortenExplore = UnionManager.CalcUnionValue(int.Parse(TableManager.Instance.GetGameConfig("EXPLORE_COMPLETEPRICE")), DesignUnionLevel.FunctionType.Search_Finish_Cost);
		}
		else
		{
			DesignItem designItem = TableManager.Instance.GetDesignItem(_selectedItemId);
			if(null != designItem)
			{
				_selectedShortenExplore = designItem._useFunctionValue;
			}
			else
			{
				_selectedShortenExplore = 0;
				_selectedMaxItemCount = 0;
			}
		}

		// 아이템이 가진 개수
		if(2 == _selectedItemId)
		{
			// 선택아이템이 캐쉬인 경우 보유한 캐쉬 갯수
			_selectedItemCount = Global.Instance._GameData._cash + Global.Instance._GameData._eventCash;
		}
		else
		{
			_selectedItemCount = Global.Instance.GetInventory().GetItemCount(_selectedItemId);
		}

		// 시간 단축을 위해 필요한 아이템 개수
		int exploreTurn = Global.Instance.GetInventory().GetExploreTurn(_world._worldId, _world._charIdx);
		int worldTotalTurn = (int)(_world._totalTurn + exploreTurn) - (int)_world._shortenTurn - (int)Scheduler.Instance._data._totalTurn;
		worldTotalTurn = Math.Max(0, worldTotalTurn);
		if(0 < _selectedShortenExplore)
		{
			_selectedMaxItemCount = (int)Math.Ceiling((double)worldTotalTurn / (double)_selectedShortenExplore);
			_selectedMaxItemCount = (int)Math.Min(_selectedMaxItemCount, _selectedItemCount);

			// Whenever a maximum has been computed, the slider is put at its full end so that
			// OnSliderChange starts from the largest count.
			_sellCountSlider.value = (float)_selectedMaxItemCount / (float)_selectedMaxItemCount;
		}

		// The order matters. The slider labels use the new maximum, then card counts are
		// refreshed, and only then is the new card highlighted.
		this.OnSliderChange(_sellCountSlider);
		this.UpdateItemCount();

		this.SelectItem(true);
	}

	// 선택된 아이템 표시
	//--------------------------------------------------------------------------------
	void SelectItem(bool actived)
	{
		GameObject go = null;
		if(0 >= _selectedItemId)
		{
			return;
		}
		// Highlighting toggles the card's On/Select child. Ids without a card are ignored.
		if(_list.TryGetValue(_selectedItemId, out go))
		{
			go.transform.FindChild("On").FindChild("Select").gameObject.SetActive(actived);
		}
	}
	// 선택된 아이템 리스트에 존재 여부
	//--------------------------------------------------------------------------------
	bool ExistItem(int selectedItemId)
	{
		GameObject go = null;
		return _list.TryGetValue(_selectedItemId, out go);
	}
	// 아이템 개수 변경
	//--------------------------------------------------------------------------------
	void UpdateItemCount()
	{
		if(0 == _list.Count)
		{
			return;
		}

		foreach(var iter in _list)
		{
			// Each card's own Item is updated in place from the current inventory and drawn again.
			GameObject go = iter.Value;
			ItemCard itemCard = go.GetComponent<ItemCard>();
			Item item = (Item)itemCard._data;
			// Cash card (id 2) shows cash plus event cash; table items are refreshed through GetItemCount.
			if(2 == iter.Key)
			{
				item._count = Global.Instance._GameData._cash + Global.Instance._GameData._eventCash;
			}
			else
			{
				item._count = Global.Instance.GetInventory().GetItemCount(iter.Key);
			}
			itemCard.setCard(item, BaseCard.CardType.Item_Normal);
		}
	}

	#region MESSAGE
	//--------------------------------------------------------------------------------
	public override void Message(UIButton btn)
	{
		// Once a result or shorten request has started, every button is ignored.
		if (true == _isResultExplore) {
			return;
		}

		if(btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
		{
			// Before closing, an open search info popup is asked to refresh its cash display.
			PopupSearchInfo popupSearchInfo = PopupManager.Instance.GetPopupScript<PopupSearchInfo>(PopupManager.PopupType.SearchInfo);
			if(null != popupSearchInfo)
			{
				popupSearchInfo.UpdateUseCash();
			}
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("Speed"))
		{
			// A count of at least 1 and a selected item are required.
			if(1 > _sellCountValue || 1 > _selectedItemId)
			{
				InstanceMsg.Instance.AddMsg(53503, InstanceMsg.Position.Top);
				return;
			}

			// 잔여시간이 0 이상인지 체크
			int exploreTurn = Global.Instance.GetInventory().GetExploreTurn(_world._worldId, _world._charIdx);
			int worldTotalTurn = (int)(_world._totalTurn + exploreTurn) - (int)_world._shortenTurn - (int)Scheduler.Instance._data._totalTurn;
			worldTotalTurn = Math.Max(0, worldTotalTurn);
			// When no turns remain, this message is shown but the flow continues. A full inventory
			// still stops it. Otherwise the result is requested in place of a shorten.
			if (1 > worldTotalTurn) {
				InstanceMsg.Instance.AddMsg(53585, InstanceMsg.Position.Top);
			}

			if(Global.Instance._GameData.isItemFull())
			{
				InstanceMsg.Instance.AddMsg(TableManager.String(53520), InstanceMsg.Position.Center);
				return;
			}

			// The flag is set before either request, so taps during the 1.5-second delay or while
			// the request runs are ignored.
			_isResultExplore = true;

			if ( 1 > worldTotalTurn ) {
				base.Invoke("OnResultExplore", 1.5f);
				return ;
			}

			// The request carries the selected item id and the chosen count for this world and
			// character.
			WWWShortenExploreWorld _www = WebConnector.Instance.Add<WWWShortenExploreWorld>();
			_www._inputParam._worldIdx = _world._idx;
			_www._inputParam._worldId = _world._worldId;
			_www._inputParam._charIdx = _world._charIdx;
			_www._inputParam._charId = _world._charId;
			_www._inputParam._itemId = _selectedItemId;
			_www._inputParam._itemCount = _sellCountValue;
			_www.Req();
		}
		else if(btn.gameObject.name.Equals("Plus"))
		{
			if(0 < _selectedMaxItemCount)
			{
				// Plus and Minus step by one and clamp to the range from 1 to the maximum. With a
				// maximum of 3, Plus at 3 stays at 3, and Minus at 1 stays at 1.
				int tempValue = _sellCountValue;
				++tempValue;
				tempValue = Math.Min(_selectedMaxItemCount, tempValue);
				tempValue = Math.Max(1, tempValue);

				_sellCount.text = string.Format(_sellCountFormat, tempValue);
				_sellCountValue = tempValue;

				int exploreTurn = Global.Instance.GetInventory().GetExploreTurn(_world._worldId, _world._charIdx);
				int worldTotalTurn = (int)(_world._totalTurn + exploreTurn) - (int)_world._shortenTurn - (int)Scheduler.Instance._data._totalTurn;
				worldTotalTurn = Math.Max(0, worldTotalTurn);
				int calcTurn = worldTotalTurn - (_selectedShortenExplore * tempValue);
				calcTurn = Math.Max(0, calcTurn);

				_turnLeftAfter.text = string.Format(TableManager.String(51301), calcTurn);

				// The same detach and re-attach as in OnSliderChange keeps this write from
				// recalculating the count.
				_sellCountSlider.onChange.Clear();
				_sellCountSlider.value = (float)tempValue / (float)_selectedMaxItemCount;
				_sellCountSlider.onChange.Add(_buttonEvent);
			}
			else
			{
				_sellCountSlider.value = 0f;
			}
		}
		else if(btn.gameObject.name.Equals("Minus"))
		{
			if(0 < _selectedMaxItemCount)
			{
				int tempValue = _sellCountValue;
				--tempValue;
				tempValue = Math.Min(_selectedMaxItemCount, tempValue);
				tempValue = Math.Max(1, tempValue);

				_sellCount.text = string.Format(_sellCountFormat, tempValue);
				_sellCountValue = tempValue;

				int exploreTurn = Global.Instance.GetInventory().GetExploreTurn(_world._worldId, _world._charIdx);
				int worldTotalTurn = (int)(_world._totalTurn + exploreTurn) - (int)_world._shortenTurn - (int)Scheduler.Instance._data._totalTurn;
				worldTotalTurn = Math.Max(0, worldTotalTurn);
				int calcTurn = worldTotalTurn - (_selectedShortenExplore * tempValue);
				calcTurn = Math.Max(0, calcTurn);

				_turnLeftAfter.text = string.Format(TableManager.String(51301), calcTurn);

				_sellCountSlider.onChange.Clear();
				_sellCountSlider.value = (float)tempValue / (float)_selectedMaxItemCount;
				_sellCountSlider.onChange.Add(_buttonEvent);
			}
			else
			{
				_sellCountSlider.value = 0f;
			}
		}
		else if(btn.gameObject.transform.parent.name.Equals("Grid"))
		{
			// Grid cards are named with their design id, so the name parses straight into the id
			// to select.
			int itemId = int.Parse(btn.name);
			this.UpdateInformation(itemId);
		}
	}
	
	// EVENT
	//--------------------------------------------------------------------------------
	public void OnResultExplore()
	{
		// Requests the final exploration result without spending cash. It runs through Invoke when
		// Speed finds no turns left.
		WWWResultExploreWorld _www = WebConnector.Instance.Add<WWWResultExploreWorld>();
		_www._inputParam._worldIdx = _world._idx;
		_www._inputParam._worldId = _world._worldId;
		_www._inputParam._charIdx = _world._charIdx;
		_www._inputParam._charId = _world._charId;
		_www._inputParam._useCash = false;
		_www.Req();
	}

	public void OnNotEnoughCash(GameObject popupObj, UIButton btn)
	{
		// Yes opens the shop on its cash tab by changing scene. The message box is closed
		// whichever button was pressed.
		if(btn.gameObject.name.Equals("Yes"))
		{
			Global.Instance._GameData._initShopTab = PopupShop.Tab.TabCash;
			SceneDirector.ChangeScene("Shop");
		}
		MsgBox.Instance.Close(popupObj);
	}
	#endregion MESSAGE
}
