/*
 * Runs a popup where the player picks one item, either from the inventory list or from one of the
 * five equip slots of an owned character, and reports the choice through a SelectDelegate.
 * InitPopup builds the inventory list, the info card and the character grids, then opens the
 * Inventory tab. Inventory clicks come back through SelectItem. Equip clicks go through
 * ChangeCharacterTab, then SelectCharacter, then SelectCharacterItem. Each path records its choice
 * in _curSelectItem or in _equipCharacterIdx and _equipCharacterItemSlot, and UpdateItemInfo draws
 * the chosen item. When Select is pressed, Message checks those fields, calls the delegate and
 * closes the popup.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupItemUpgradeSelect : PopupBase
{
	/// <summary>
	/// Callback for the chosen item. For an inventory item it gets the item idx, with 0, 0 and null
	/// for the equip arguments. For an equipped item it gets 0 as the item idx, the character idx,
	/// a 1-based slot and the Item itself.
	/// </summary>
	public delegate void SelectDelegate( SelectType selectType, long selectItemIdx, long equipCharacterIdx, byte equipCharacterItemSlot, Item equipItem );
	/// <summary>
	/// BaseSelect hides the Equip tab and enforces the enchant cap on Select. MaterialSelect
	/// refuses to open the Equip tab. FacilityMaterial hides both tab buttons.
	/// </summary>
	public enum SelectType
	{
		BaseSelect,
		MaterialSelect,
		MagicSelect,
		FacilityMaterial,
	}
	/// <summary>
	/// ChangeTab walks from Inventory up to Max and finds the tab buttons by ToString, so each
	/// value in between needs a child of that exact name under "Tab".
	/// </summary>
	public enum Tab
	{
		None,
		Inventory,
		Equip,
		Max,
	}
	/// <summary>
	/// ChangeCharacterTab walks from Attack up to Max and finds children of "Filter" by these
	/// names.
	/// </summary>
	public enum TabCharacter
	{
		None,
		Attack,
		Search,
		Deploy,
		Max,
	}

	// 변수.
	private Tab					_curTab					= Tab.None;
	private TabCharacter		_curTabCharacter		= TabCharacter.None;

	GameObject					_prefabCharacterCard	= null;
	GameObject					_prefabItemCard			= null;

	GameObject					_inventoryRoot			= null;
	GameObject					_equipRoot				= null;

	/// <summary>
	/// Set by InitPopup. It picks the notice text and the hidden tabs, and decides whether the
	/// enchant check runs on Select.
	/// </summary>
	SelectType					_selectType				= SelectType.BaseSelect;
	SelectDelegate				_selectDelegate			= null;
	ItemCardToolTip				_itemToolTip			= null;

	// 인벤토리.
	ItemList					_itemList				= null;
	/// <summary>
	/// Item card in the "Info" panel that UpdateItemInfo redraws for whichever item is chosen.
	/// </summary>
	ItemCard					_InfoCard				= null;
	

	// 장착.
	UIScrollView				_characterScrollView	= null;
	UIGrid						_characterGrid			= null;
	UIGrid						_characterItemGrid		= null;

	/// <summary>
	/// Characters shown under the current character tab, after the job-type and fight-type filters.
	/// </summary>
	List<BaseObject>			_characterViewList		= new List<BaseObject>();
	List<CharacterCard>			_characterCardList		= new List<CharacterCard>();

	/// <summary>
	/// Filled by SelectCharacter with _itemSlot1 to _itemSlot5 in order, so index i holds slot i+1.
	/// SelectItem empties it.
	/// </summary>
	List<Item>					_equipCharacterItemList	= new List<Item>();
	List<ItemCard>				_equipItemCardList		= new List<ItemCard>();

	/// <summary>
	/// Set only by an inventory pick. SelectCharacter sets it back to null.
	/// </summary>
	Item						_curSelectItem			= null;
	Character					_curSelectCharacter		= null;
	/// <summary>
	/// Nonzero only after an equipped item is clicked. Message uses this to choose which delegate
	/// form to call.
	/// </summary>
	long						_equipCharacterIdx		= 0;
	/// <summary>
	/// 0-based index into _equipCharacterItemList. Message adds 1 before passing it on.
	/// </summary>
	byte						_equipCharacterItemSlot	= 0;

	Transform					_jobButton				= null;							// 탭 이벤트 처리를 하는 트랜스폼
	/// <summary>
	/// Fight type selected with the job buttons. 0 means no filter, and it applies only on the
	/// Attack tab.
	/// </summary>
	byte						_filterFightType		= 0;							// 접전타입 필터

	// 기타 변수 :
	UILabel						_noticeLabel			= null;

	/// <summary>
	/// Every field must be set before the final ChangeTab call, because that call reads
	/// _inventoryRoot and _equipRoot. _curTab starts at None, so the call is not skipped by
	/// ChangeTab's same-tab check.
	/// </summary>
	public void	InitPopup( SelectType selectType, SelectDelegate del, List<long> filterIdxList = null, int filterID = 0 )
	{
		_selectType				= selectType;
		_selectDelegate			= del;
		_prefabCharacterCard	= ResManager.GetObject( "Prefab/Object/" , "Prefab_CharacterCard" );
		_prefabItemCard			= ResManager.GetObject( "Prefab/Object/" , "Prefab_ItemCard" );

		_inventoryRoot			= transform.Find("InventoryRoot").gameObject;
		_equipRoot				= transform.Find("EquipRoot").gameObject;

		// 아이템 툴팁 세팅.
		_itemToolTip						= gameObject.AddComponent<ItemCardToolTip>();

		GameObject listObj					= NGUITools.AddChild( _inventoryRoot.transform.Find("PositionList").gameObject, ResManager.GetObject( "Prefab/Object/" , "Prefab_ItemList" ));
		listObj.name						= "ItemList";
		_itemList							= listObj.AddComponent<ItemList>();
		// The filter list is cleared first, so only the ids passed to this call apply.
		_itemList._filterIdxList.Clear();
		if ( filterIdxList != null )
		{
			_itemList._filterIdxList.AddRange( filterIdxList );
		}
		_itemList._filterItemID				= filterID;
		_itemList._toolTipScript			= _itemToolTip;
		// SelectItem is passed as the callback that ItemList invokes when an inventory card is
		// clicked.
		_itemList.init(BaseCard.CardType.Item_Inventory_SelectItem, 7, 1, SelectItem, false );
		_itemList.onSortAndFilter( ItemListSort.listFilter.Equip, true, true );
		_itemList.transform.Find("TopButton").Find("ListCount").gameObject.SetActive( false );
		_itemList.transform.Find("TopButton").Find("PositionSortSet").Find("SortObj").Find("Filter").gameObject.SetActive( false );

		UIPanel popupPanel					= gameObject.GetComponent<UIPanel>();
		// The list's panel depth is raised by the popup's depth, so NGUI draws the list above the
		// popup. The tooltip's depth is then raised by the list's new depth.
		_itemList.getScrollView().panel.depth			+= popupPanel.depth;
		_itemList._toolTipScript._panelDepth			+= _itemList.getScrollView().panel.depth;
		
		// 선택된 아이템 카드.
		GameObject cardObj					= NGUITools.AddChild( transform.Find("Info").Find("PositionCard").gameObject, _prefabItemCard );
		cardObj.name						= "ItemCard";
		_InfoCard							= cardObj.GetComponent<ItemCard>();

		_characterScrollView				= _equipRoot.transform.Find("CharacterList").Find("ScrollView").GetComponent<UIScrollView>();
		_characterGrid						= _characterScrollView.transform.Find("Grid").GetComponent<UIGrid>();
		_characterItemGrid					= _equipRoot.transform.Find("Item").Find("Grid").GetComponent<UIGrid>();

		_noticeLabel						= base.transform.FindChild("NoticeLabel").GetComponent<UILabel>();
		// Each select type sets its own notice string and hides the tabs it does not allow.
		if ( _selectType == SelectType.BaseSelect )
		{
			_noticeLabel.text				= TableManager.String( 56578 );
			transform.FindChild("Tab").FindChild("Equip").gameObject.SetActive( false );
		}
		else if ( _selectType == SelectType.MaterialSelect )
		{
			_noticeLabel.text				= TableManager.String( 56579 );
		}
		else if ( _selectType == SelectType.MagicSelect )
		{
			_noticeLabel.text				= TableManager.String( 56580 );
		}
		else if ( _selectType == SelectType.FacilityMaterial)
		{
			_noticeLabel.text				= TableManager.String( 53697 );
			transform.FindChild("Tab").FindChild("Equip").gameObject.SetActive( false );
			transform.FindChild("Tab").FindChild("Inventory").gameObject.SetActive( false );
		}

		_jobButton							= _equipRoot.transform.Find( "JobButton" );
		// Clicks on the fight-type buttons under JobButton are routed to JubMessage.
		SceneDirector.BuildButtonMessage(_jobButton.gameObject, this, "JubMessage");

		ChangeTab( Tab.Inventory );
	}

	private void	ChangeTab( Tab tab )
	{
		// Clicking the tab that is already open does nothing, so its list is not rebuilt.
		if ( _curTab == tab )
			return;

		_curTab							= tab;

		Transform tabT					= transform.FindChild("Tab");
		Transform buttonT				= null;
		for ( Tab setTab = Tab.Inventory; setTab < Tab.Max; setTab++ )
		{
			buttonT						= tabT.FindChild( setTab.ToString() );
			buttonT.FindChild("On").gameObject.SetActive( setTab == _curTab );
			buttonT.FindChild("Off").gameObject.SetActive( setTab != _curTab );
		}

		_inventoryRoot.SetActive( _curTab == Tab.Inventory );
		_equipRoot.SetActive( _curTab == Tab.Equip );

		if ( _curTab == Tab.Inventory )
		{
			UpdateInventoryInfo();
		}
		else if ( _curTab == Tab.Equip )
		{
			UpdateEquipInfo();
		}
	}

	/// <summary>
	/// Unlike ChangeTab, there is no same-tab check, which lets JubMessage call this with the
	/// current tab to rebuild the list.
	/// </summary>
	private void	ChangeCharacterTab( TabCharacter tab )
	{
		_curTabCharacter				= tab;

		Transform tabT					= _equipRoot.transform.FindChild("Filter");
		Transform buttonT				= null;
		for ( TabCharacter setTab = TabCharacter.Attack; setTab < TabCharacter.Max; setTab++ )
		{
			buttonT						= tabT.FindChild( setTab.ToString() );
			buttonT.FindChild("On").gameObject.SetActive( setTab == _curTabCharacter );
			buttonT.FindChild("Off").gameObject.SetActive( setTab != _curTabCharacter );
		}

		_characterViewList.Clear();

		// The defaults match Attack, so a value outside the three tabs falls back to the Attack
		// sort and job type.
		Inventory.CharacterListSort tabToSort		= Inventory.CharacterListSort.Attack;
		DesignCharacterJob.eType tabToType		= DesignCharacterJob.eType.Attack;
		if ( _curTabCharacter == TabCharacter.Attack )
		{
			tabToSort							= Inventory.CharacterListSort.Attack;
			tabToType							= DesignCharacterJob.eType.Attack;
		}
		else if ( _curTabCharacter == TabCharacter.Search )
		{
			tabToSort							= Inventory.CharacterListSort.Search;
			tabToType							= DesignCharacterJob.eType.Search;
		}
		else if ( _curTabCharacter == TabCharacter.Deploy )
		{
			tabToSort							= Inventory.CharacterListSort.Deploy;
			tabToType							= DesignCharacterJob.eType.Deploy;
		}

		// 공격탭인 경우에만 보임
		_jobButton.gameObject.SetActive( _curTabCharacter == TabCharacter.Attack );

		_characterViewList.AddRange(Global.Instance.GetInventory().getCharacterList(tabToSort));

		// The loop runs over a copy because removing items from the list being enumerated would
		// throw.
		foreach ( var item in new List<BaseObject>(_characterViewList) )
		{
			// 탭에 해당하는 캐릭터만 출력한다.
			DesignCharacter			characterData	= TableManager.Instance.GetDesignCharacter(item._designId);
			DesignCharacterJob		jobData			= TableManager.Instance.GetDesignCharacterJob(characterData._job);

			// 필터링.
			if ( _curTabCharacter == TabCharacter.Attack )
			{
				// Example: with _filterFightType 2, a character whose _fightType is 1 is dropped
				// here before the job check.
				if ( _filterFightType != 0 && characterData._fightType != _filterFightType )
				{
					_characterViewList.Remove( item );
					continue;
				}
			}

			// 캐릭터 타입에 맞지않는건 지운다.
			if ( ( int )tabToType != jobData._type )
			{
				// Drops characters whose job type in the design table differs from the tab's job
				// type.
				_characterViewList.Remove( item );
			}
		}

		Transform infoT						= base.transform.Find( "Info" );
		Transform noItemT					= base.transform.Find( "NoItem" );
		// The info panel stays hidden until a character's equipped item is clicked.
		noItemT.gameObject.SetActive( true );
		infoT.gameObject.SetActive( false );

		// 스크롤뷰에 카드 생성
		Util.RemoveChild( _characterGrid.transform, true );
		// The slot grid is emptied as well, so slots from the previous character are not left on
		// screen.
		Util.RemoveChild( _characterItemGrid.transform, true );

		ChangeTab();
		
		_characterCardList.Clear();
		int cardIndex						= 0;
		GameObject cardObj;
		CharacterCard cardCharacter;
		foreach( BaseObject data in _characterViewList )
		{
			// 카드 생성.
			cardObj							= NGUITools.AddChild( _characterGrid.gameObject, _prefabCharacterCard );
			// Cards are named by their index, which lets the lookup for "0" below find the first
			// card.
			cardObj.name					= cardIndex.ToString();
			cardCharacter					= cardObj.GetComponent<CharacterCard>();
			cardCharacter.setCard( data as Character, BaseCard.CardType.Character_ItemUpgrade_SelectItem );
			_characterCardList.Add(cardCharacter);

			// send event.
			SceneDirector.BuildButtonMessage( cardObj, this, "SelectCharacter" );
			cardIndex++;
		}

		_characterGrid.Reposition();
		_characterScrollView.ResetPosition();

		// 0번 선택 유도.
		Transform firstT					= _characterGrid.transform.FindChild( "0" );
		if ( null != firstT )
		{
			SelectCharacter( firstT.GetComponent<UIButton>() );
		}
	}

	void	UpdateInventoryInfo()
	{
		Transform infoT						= base.transform.Find( "Info" );
		Transform noItemT					= base.transform.Find( "NoItem" );

		// With no visible items the NoItem panel is shown. Otherwise the info panel is shown and
		// ItemList's FirstCardSelect is called by name 0.21 seconds later through Unity's Invoke.
		if ( 0 >= _itemList.GetViewListCount() )
		{
			noItemT.gameObject.SetActive( true );
			infoT.gameObject.SetActive( false );
		}
		else
		{
			noItemT.gameObject.SetActive( false );
			infoT.gameObject.SetActive( true );

			_itemList.Invoke( "FirstCardSelect", 0.21f );
		}

		_itemList.getScrollView().ResetPosition();
	}

	/// <summary>
	/// Clears the slot grid, then rebuilds from the Attack tab. _filterFightType is kept from
	/// earlier visits.
	/// </summary>
	void	UpdateEquipInfo()
	{
		ChangeTab();

		Util.RemoveChild( _characterItemGrid.transform, true );
		ChangeCharacterTab( TabCharacter.Attack );
	}

	/// <summary>
	/// Shows NoItem and hides Info. It is used whenever the current choice is dropped.
	/// </summary>
	void	ChangeTab( )
	{
		Transform infoT			= base.transform.Find( "Info" );
		Transform noItemT		= base.transform.Find( "NoItem" );
		noItemT.gameObject.SetActive( true );
		infoT.gameObject.SetActive( false );
	}

	public void	SelectItem( UIButton btn, BaseObject data )
	{
		// 인벤토리에서 선택.
		_equipCharacterIdx			= 0;
		_equipCharacterItemSlot		= 0;

		_equipCharacterItemList.Clear();

		_curSelectItem						= data as Item;
		UpdateItemInfo( _curSelectItem );
	}

	public void SelectCharacter( UIButton btn )
	{
		// The previous choice is cleared before the new character is read.
		ChangeTab( );

		// 착용에서 선택.

		// 캐릭터 선택.
		_curSelectItem				= null;
		_equipCharacterIdx			= 0;
		_equipCharacterItemSlot		= 0;
		CharacterCard card			= btn.gameObject.GetComponent<CharacterCard>();
		_curSelectCharacter			= Global.Instance.GetInventory().GetCharacterDataOnlyOwner(card._data._idx);
		// If the owner lookup fails, the method returns before the card highlights and slot cards
		// are updated.
		if ( null == _curSelectCharacter )
		{
			return;
		}
		foreach ( CharacterCard chaCard in _characterCardList )
		{
			chaCard.Select( chaCard == card );
		}

		// 아이템 장착 업데이트.
		// 아이템.
		_equipCharacterItemList.Clear();
		_equipCharacterItemList.Add( _curSelectCharacter._itemSlot1 );
		_equipCharacterItemList.Add( _curSelectCharacter._itemSlot2 );
		_equipCharacterItemList.Add( _curSelectCharacter._itemSlot3 );
		_equipCharacterItemList.Add( _curSelectCharacter._itemSlot4 );
		_equipCharacterItemList.Add( _curSelectCharacter._itemSlot5 );

		_equipItemCardList.Clear();
		Util.RemoveChild( _characterItemGrid.transform, true );
		ItemCard cardItem				= null;
		for( int i = 0; i < _equipCharacterItemList.Count; i++ )
		{
			cardItem					= NGUITools.AddChild( _characterItemGrid.gameObject, _prefabItemCard ).GetComponent<ItemCard>();
			// The slot index is stored as the card's name. SelectCharacterItem parses it back with
			// byte.Parse.
			cardItem.gameObject.name	= i.ToString();
			cardItem.setCard( _equipCharacterItemList[i], BaseCard.CardType.Item_Upgrade_Select );			
			_equipItemCardList.Add(cardItem);

			SceneDirector.BuildButtonMessage( cardItem.gameObject, this, "SelectCharacterItem" );
		}
		_characterItemGrid.Reposition();
	}

	public void SelectCharacterItem( UIButton btn )
	{
		// Example: clicking the card named "3" gives slot 3, which is list index 3, which is
		// _itemSlot4. Message then passes 4 as the slot.
		byte itemSlot					= byte.Parse(btn.gameObject.name);
		ItemCard card					= btn.gameObject.GetComponent<ItemCard>();

		// An empty slot has design id 0 and cannot be chosen.
		if ( card._data._designId == 0 )
			return;

		Transform infoT					= base.transform.Find( "Info" );
		Transform noItemT				= base.transform.Find( "NoItem" );

		noItemT.gameObject.SetActive( false );
		infoT.gameObject.SetActive( true );

		// 선택 표시.
		foreach( ItemCard item in _equipItemCardList )
		{
			item.Select( item == card );
		}

		// Storing the character idx makes _equipCharacterIdx nonzero, which makes Message take the
		// equipped-item branch.
		_equipCharacterIdx				= _curSelectCharacter._idx;
		_equipCharacterItemSlot			= ( byte )itemSlot;
		UpdateItemInfo( _equipCharacterItemList[itemSlot] );
	}

	/// <summary>
	/// setCard runs first because getState is read afterwards to decide whether the labels are
	/// filled or blanked.
	/// </summary>
	void	UpdateItemInfo( Item itemData )
	{
		// 선택된 아이템 카드.
		_InfoCard.setCard( itemData, BaseCard.CardType.Item_Inventory_Selected );

		// 상단.
		Transform TopT					= this.transform.Find( "Info" ).Find( "TopLabel" ).transform;
		Transform downT					= this.transform.Find( "Info" ).Find( "ItemDescInfo" ).transform;
		UILabel nameLabel				= TopT.Find( "Name" ).GetComponent<UILabel>();
		UILabel gradeLabel				= TopT.Find( "Grade" ).Find( "Label" ).GetComponent<UILabel>();
		UILabel mainTypeLabel			= TopT.Find( "MainType" ).Find( "Label" ).GetComponent<UILabel>();
		UILabel subTypelabel			= TopT.Find( "SubType" ).Find( "Label" ).GetComponent<UILabel>();
		GameObject sellObj				= TopT.Find( "SellInfo" ).gameObject;
		UILabel auctionLabel			= TopT.Find( "AuctionInfo" ).GetComponent<UILabel>();

		UIScrollView descEquip			= downT.Find( "Equip" ).GetComponent<UIScrollView>();
		UILabel equipLabel				= descEquip.transform.Find( "Label" ).GetComponent<UILabel>();

		sellObj.SetActive( false );
		auctionLabel.gameObject.SetActive(false);

		// When getState is false, every text label is blanked.
		if ( false == _InfoCard.getState() )
		{
			nameLabel.text			= string.Empty;
			gradeLabel.text			= string.Empty;
			mainTypeLabel.text		= string.Empty;
			subTypelabel.text		= string.Empty;
			equipLabel.text			= string.Empty;
		}
		else
		{
			// 이름.
			DesignItem designEquip			= itemData.getDesignData();
			DesignItemGrade designGrade		= TableManager.Instance.GetDesignItemGrade( designEquip._grade );
			DesignItemType designType		= TableManager.Instance.GetDesignItemType( designEquip._type, designEquip._detailType );
			if ( null == designEquip )
				return;
			if ( null == designGrade )
				return;
			if ( null == designType )
				return;

			nameLabel.text					= itemData.getName();
			gradeLabel.text					= TableManager.String( designGrade._name );
			mainTypeLabel.text				= TableManager.String( designType._mainLanguageId );
			subTypelabel.text				= TableManager.String( designType._subLanguageId );
			equipLabel.text					= TableManager.Instance.GetEquipAbilityLanguage( itemData, false );
			
			descEquip.ResetPosition();

			// 판매 정보 on/off.
			if ( 0 == designEquip._salePrice )
			{
				sellObj.SetActive( true );
			}

			// 경매 정보 on/off.
			if ( 0 == designEquip._banAuction )
			{
				auctionLabel.gameObject.SetActive(false);
			}
			else
			{
				auctionLabel.gameObject.SetActive(true);

				if ( 1 == designEquip._banAuction || itemData._isAttribution )
					auctionLabel.text	= TableManager.String( 52555 );					// 귀속되어서 경매 불가.
				else if ( 2 == designEquip._banAuction )
					auctionLabel.text	= TableManager.String( 52607 );
				else if ( 3 == designEquip._banAuction )
					auctionLabel.text	= TableManager.String( 52608 );
			}					
		}
	}

	/// <summary>
	/// Close, Exit and Select are matched by the button's own name. The tab and filter buttons are
	/// matched by the name of the button's parent.
	/// </summary>
	public override void	Message( UIButton btn )
	{
		if ( btn.gameObject.name.Equals("Close") ||  btn.gameObject.name.Equals("Exit") )
		{
			PopupManager.Instance.Close( this.gameObject, Define.PopupAnimation.Close );
		}
		else if ( btn.gameObject.name.Equals("Select") )
		{
			if ( SelectType.BaseSelect == _selectType )
			{
				// 장착되지 않은 아이템 검사
				if ( null != _curSelectItem )
				{
					byte maxLevel		= TableManager.Instance.GetMaxItemEnchantLevel( _curSelectItem._designId );
					// An item already at its design's maximum enchant level is refused. The popup
					// stays open so another item can be chosen.
					if ( _curSelectItem._enchantLevel >= maxLevel )
					{
						// 제련창에서 남은 제련격수가 없습니다.
						InstanceMsg.Instance.AddMsg(53635, InstanceMsg.Position.Top, 1.0f);

						return;
					}
				}
				else if ( _equipCharacterItemSlot < _equipCharacterItemList.Count )
				{
					// Reached when no inventory item is chosen and the slot list is filled; with no
					// equipped item chosen either, slot 0 of the list is read.
					Item itemData		= _equipCharacterItemList[ _equipCharacterItemSlot ];
					byte maxLevel		= TableManager.Instance.GetMaxItemEnchantLevel( itemData._designId );
					if ( itemData._enchantLevel >= maxLevel )
					{
						// 제련창에서 남은 제련격수가 없습니다.
						InstanceMsg.Instance.AddMsg(53635, InstanceMsg.Position.Top, 1.0f);

						return;
					}
				}
			}

			if ( null != _selectDelegate )
			{
				// Example: after clicking slot card "2" of a character with idx 15, the call is
				// delegate(type, 0, 15, 3, item). After an inventory pick, the call is
				// delegate(type, itemIdx, 0, 0, null).
				if ( 0 < _equipCharacterIdx )
				{
					_selectDelegate( _selectType, 0, _equipCharacterIdx, ( byte )( _equipCharacterItemSlot + 1 ), _equipCharacterItemList[ _equipCharacterItemSlot ] );
				}
				else
				{
					_selectDelegate( _selectType, ( null != _curSelectItem ) ? _curSelectItem._idx : 0, 0, 0, null );
				}
			}

			// The popup closes after Select even when no delegate was given.
			PopupManager.Instance.Close( this.gameObject, Define.PopupAnimation.Close );
		}
		else if ( null != btn.transform.parent )
		{
			if ( btn.transform.parent.name.Equals("Inventory") )
			{
				ChangeTab( Tab.Inventory );
			}
			else if ( btn.transform.parent.name.Equals("Equip") )
			{
				// MaterialSelect shows a message and stays on the current tab.
				if ( SelectType.MaterialSelect == _selectType )
				{
					// 현재 재료 선택단계에서는 착용 아이템을 선택할수 없습니다.
					InstanceMsg.Instance.AddMsg(53658, InstanceMsg.Position.Top, 1.0f);
					return;
				}

				ChangeTab( Tab.Equip );
			}
			else if ( btn.transform.parent.name.Equals("Attack") )
			{
				ChangeCharacterTab( TabCharacter.Attack );
			}
			else if ( btn.transform.parent.name.Equals("Search") )
			{
				ChangeCharacterTab( TabCharacter.Search );
			}
			else if ( btn.transform.parent.name.Equals("Deploy") )
			{
				ChangeCharacterTab( TabCharacter.Deploy );
			}
		}
	}

	/// <summary>
	/// The parent's name is the filter: "All" maps to 0 and any other name is parsed as a byte,
	/// which throws FormatException if it is not a number.
	/// </summary>
	void JubMessage( UIButton btn )
	{
		if ( null == btn.transform.parent )
			return;

		string filterName				= btn.transform.parent.gameObject.name;
		byte filterType					= 0;
		if ( filterName.Equals( "All" ) )
		{
			filterType					= 0;
		}
		else
		{
			filterType					= byte.Parse( filterName );
		}

		// Choosing the filter that is already active does nothing.
		if ( _filterFightType == filterType )
			return;
		_filterFightType				= filterType;

		// 스타일 변경.
		Transform buttonT				= null;
		// Child i is lit when the filter equals i, so the children of JobButton must be ordered by
		// fight type with "All" at index 0. Example: filter 2 lights child 2.
		for ( int i = 0; i < _jobButton.childCount; i++ )
		{
			buttonT						= _jobButton.GetChild(i);
			buttonT.Find("On").gameObject.SetActive( _filterFightType == i ? true : false );
			buttonT.Find("Off").gameObject.SetActive( _filterFightType != i ? true : false );
		}

		// 리스트 다시 뿌림.
		ChangeCharacterTab( _curTabCharacter );
	}
}
