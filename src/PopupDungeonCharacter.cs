/*
 * Shows a popup for choosing which character fills one dungeon's single character slot, and
 * previews which resource and relic rewards that choice would unlock. InitPopup builds a scrolling
 * character list and a card for the current choice, preselects the character already in the slot,
 * then calls UpdateSelectCharacter. That method redraws the stat labels and rebuilds both reward
 * grids from design tables. SelectCharacter, UnSelectCard and RefreshList each change
 * _infoCharacter and then rerun UpdateSelectCharacter, so the card and grids are redrawn after
 * every change. Message sends clicks to the equipment, promotion and upgrade popups for the shown
 * card, or sends a deploy request when the chosen character differs from the slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupDungeonCharacter : PopupBase
{
	/// <summary>
	/// The dungeon being edited; a _charSlot1 above 0 is the idx of the character already assigned
	/// to it.
	/// </summary>
	public Dungeon _dungeon;
	DesignDungeon _designDungeon;
	CharacterList _listScript;

	/// <summary>
	/// Character being previewed; null means none is chosen, which blanks the labels and makes the
	/// reward checks use -1 as the character's stat.
	/// </summary>
	Character _infoCharacter = null;

	Transform _selectCharacterInfo = null;
	CharacterCard _selectCharacter = null;

	Transform _resourceForm;
	Transform _relicForm;

	/// <summary>
	/// Item cards spawned into the reward slots, kept so UpdateSelectCharacter can destroy them
	/// before rebuilding; without this, cards would stack up on every reselect.
	/// </summary>
	List<GameObject> _resourceList = new List<GameObject>();
	List<GameObject> _relicList = new List<GameObject>();
	
	CharacterCardToolTip _characterToolTip;
	
	/// <summary>
	/// When true, a Setting click that sends a deploy request leaves this popup open instead of
	/// closing it.
	/// </summary>
	public bool _isOpenDungeonList = false;
	
	public long _selectIdx = 0;
	
	/// <summary>
	/// Must run before any other method, because it creates the list, the selected card and the
	/// form transforms that the other methods use.
	/// </summary>
	public void InitPopup( Dungeon dungeon, bool isOpenDungeonList = false )
	{
		_dungeon = dungeon;
		_designDungeon = dungeon.GetDesignDungeon();
		_isOpenDungeonList = isOpenDungeonList;
		
		GameObject prefabList = ResManager.GetObject( "Prefab/Object/", "Prefab_ObjectList" );
		GameObject prefabCharacter = ResManager.GetObject( "Prefab/Object/", "Prefab_CharacterCard" );
		
		_characterToolTip = gameObject.AddComponent<CharacterCardToolTip>();
		
		GameObject obj = NGUITools.AddChild( transform.Find("PositionCharacterList").gameObject, prefabList );
		obj.name = "CharacterList";
		_listScript = obj.AddComponent<CharacterList>();
		_listScript._toolTipScript = _characterToolTip;
		// SelectCharacter is registered as the list's selection callback, and the dungeon idx is
		// passed to the list.
		_listScript.init( BaseCard.CardType.Character_Dungeon_SelectItem, 5, 1, new ObjectList.selectDelegate( SelectCharacter ), true, _dungeon._idx );
		
		UIPanel p = gameObject.GetComponent<UIPanel>();
		// Raises the list's scroll panel depth by this popup's depth so it stacks relative to the
		// popup; e.g. popup depth 10 and list depth 2 give 12, and the tooltip depth is then
		// raised by that same 12.
		_listScript.getScrollView().panel.depth = p.depth + _listScript.getScrollView().panel.depth;
		_listScript._toolTipScript._panelDepth += _listScript.getScrollView().panel.depth;
		
		_selectCharacterInfo = transform.FindChild("Character");
		
		GameObject objCard = NGUITools.AddChild( _selectCharacterInfo.FindChild("Card").gameObject, prefabCharacter );
		_selectCharacter = objCard.GetComponent<CharacterCard>();
		// Clicking the selected card routes to UnSelectCard.
		SceneDirector.BuildButtonMessage( objCard, this, "UnSelectCard" );
		
		_resourceForm = transform.FindChild( "Resource" );
		_relicForm = transform.FindChild( "Relic" );
		
		// Only an occupied slot (idx above 0) is highlighted in the list and loaded as the
		// preview; otherwise _infoCharacter stays null and the card shows empty.
		if( 0L < _dungeon._charSlot1 )
		{
			_listScript.SelectListFromObjectIdx( _dungeon._charSlot1 );
			_infoCharacter = Global.Instance.GetInventory().GetCharacterData( _dungeon._charSlot1 );
		}
		
		UpdateSelectCharacter();
	}
	
	/// <summary>
	/// Rebuilds every view that depends on _infoCharacter and the dungeon: selected card, job and
	/// stat labels, then the resource grid and the relic grid.
	/// </summary>
	void UpdateSelectCharacter()
	{
		_selectCharacter.setCard( _infoCharacter, BaseCard.CardType.Character_Dungeon_Selected, false );
		
		Transform t;
		UILabel label;
		
		label = _selectCharacterInfo.FindChild("Job").GetComponent<UILabel>();
		
		if( null == _infoCharacter )
		{
			label.text = string.Empty;
		}
		else
		{
			DesignCharacterJob data = TableManager.Instance.GetDesignCharacterJob( _infoCharacter.getDesignData()._job );
			label.text = string.Format( "{0}", TableManager.String( data._name ) );	
		}

		label = _selectCharacterInfo.Find("Stat1").GetComponent<UILabel>();
		label.text = null == _infoCharacter ? string.Empty : _infoCharacter.getProduce().ToString();
		
		label = _selectCharacterInfo.Find("Stat2").GetComponent<UILabel>();
		label.text = null == _infoCharacter ? string.Empty : _infoCharacter.getExcavate().ToString();
		
		label = _selectCharacterInfo.Find("Stat3").GetComponent<UILabel>();
		label.text = null == _infoCharacter ? string.Empty : _infoCharacter.getTransport().ToString();
		
		DesignResourceType dData = TableManager.Instance.GetResourceType( _designDungeon._resourceType );
		label = _resourceForm.FindChild("Type").GetComponent<UILabel>();
		label.text = TableManager.String( dData._name );
		
		label = _resourceForm.FindChild("Desc").GetComponent<UILabel>();
		label.text = TableManager.String( dData._description );
		
		t = _resourceForm.FindChild("Grid");
		
		// dungeonLevel is the resource stat at the current extension, and maxLevel is the stat at
		// the grade's highest extension; e.g. _resource 10, _growResource 5, _extend 2 and
		// _maxExtend 4 give 20 and 30.
		int dungeonLevel = _designDungeon._resource + _dungeon._extend * _designDungeon._growResource;
		DesignDungeonGrade dungeonGrade = TableManager.Instance.GetDungeonGrade( _designDungeon._dungeonGrade );
		int maxLevel = _designDungeon._resource + dungeonGrade._maxExtend * _designDungeon._growResource;
		// With no character this is -1, so every reward with a stat of 0 or more counts as beyond
		// the character.
		int producePoint = ( null != _infoCharacter ) ? _infoCharacter.getProduce() : -1;
		
		GameObject itemPrefab = ResManager.GetObject( "Prefab/Object/", "Prefab_ItemCard" );
		Transform isLearn = null;
		foreach( GameObject i in _resourceList )
		{
			GameObject.DestroyImmediate( i );
		}
		_resourceList.Clear();
		
		// Entry i goes into the child named Slot(i+1), so the grid needs at least as many Slot
		// children as the list has entries, or FindChild returns null.
		for( int i = 0; i < dData._resourceList.Count; ++i )
		{
			isLearn = t.FindChild( "Slot" + ( i + 1 ) );
			
			GameObject iObj = NGUITools.AddChild( isLearn.gameObject, itemPrefab );
			_resourceList.Add( iObj );
			ItemCard iCard = iObj.GetComponent<ItemCard>();
			Item infoItem = new Item();
			infoItem._designId = dData._resourceList[i]._itemId;
			infoItem._count = dData._resourceList[i]._itemCount;
			infoItem._isCondition = true;
			
			// Entries needing more than maxLevel can never be reached at this grade, so their slot
			// gets an empty card instead of the item.
			if( dData._resourceList[i]._stat <= maxLevel )
			{
				iCard.setCard( infoItem, BaseCard.CardType.Item_Dungeon );
				
				// Reachable entries above the current level or above the character's stat are
				// shown but prohibited, and the level reason takes priority; with dungeonLevel 20
				// and produce 15, stat 25 flags a level-up, stat 18 flags the character with 18,
				// and stat 12 stays normal.
				if( dData._resourceList[i]._stat > dungeonLevel || dData._resourceList[i]._stat > producePoint )
				{
					iCard.setProhibition( true );
					if( dData._resourceList[i]._stat > dungeonLevel )
					{
						iCard.setDungeonLevelUp( true );
					}
					else
					{
						iCard.setDungeonLevelUp( false );
						
						if( dData._resourceList[i]._stat > producePoint )
						{
							// The resource loop passes true as the first argument here; the relic
							// loop passes false with the same stat value.
							iCard.setCharacterProduce( true, dData._resourceList[i]._stat );
						}
						else
						{
							iCard.setCharacterProduce( true, -1 );
						}
					}
				}
			}
			else
			{
				iCard.setCard( null, BaseCard.CardType.Item_Dungeon );
			}
		}
		
		// The relic section repeats the resource logic with the relic base and growth values and
		// the character's excavate stat, reusing dungeonGrade and itemPrefab.
		DesignRelicType rData = TableManager.Instance.GetRelicType( _designDungeon._relicType );
		label = _relicForm.FindChild("Type").GetComponent<UILabel>();
		label.text = TableManager.String( rData._name );
		
		label = _relicForm.FindChild("Desc").GetComponent<UILabel>();
		label.text = TableManager.String( rData._description );
		
		t = _relicForm.FindChild("Grid");
		
		dungeonLevel = _designDungeon._relic + _dungeon._extend * _designDungeon._growRelic;
		maxLevel = _designDungeon._relic + dungeonGrade._maxExtend * _designDungeon._growRelic;
		producePoint = ( null != _infoCharacter ) ? _infoCharacter.getExcavate() : -1;
		
		foreach( GameObject i in _relicList )
		{
			GameObject.DestroyImmediate( i );
		}
		_relicList.Clear();
		
		for( int i = 0; i < rData._relicList.Count; ++i )
		{
			isLearn = t.FindChild( "Slot" + ( i + 1 ) );
			
			GameObject rObj = NGUITools.AddChild( isLearn.gameObject, itemPrefab );
			_relicList.Add( rObj );
			ItemCard rCard = rObj.GetComponent<ItemCard>();
			Item infoItem = new Item();
			infoItem._designId = rData._relicList[i]._itemId;
			infoItem._count = rData._relicList[i]._itemCount;
			infoItem._isCondition = true;
			
			if( rData._relicList[i]._stat <= maxLevel )
			{
				rCard.setCard( infoItem, BaseCard.CardType.Item_Dungeon );
				
				if( rData._relicList[i]._stat > dungeonLevel || rData._relicList[i]._stat > producePoint )
				{
					rCard.setProhibition( true );
					if( rData._relicList[i]._stat > dungeonLevel )
					{
						rCard.setDungeonLevelUp( true );
					}
					else
					{
						rCard.setDungeonLevelUp( false );
						
						if( rData._relicList[i]._stat > producePoint )
						{
							rCard.setCharacterProduce( false, rData._relicList[i]._stat );
						}
						else
						{
							rCard.setCharacterProduce( false, -1 );
						}
					}
				}
			}
			else
			{
				rCard.setCard( null, BaseCard.CardType.Item_Dungeon );
			}
		}
	}
	
	/// <summary>
	/// List callback; choosing the character already previewed (same _idx) clears the preview, so a
	/// second click toggles the selection off.
	/// </summary>
	public void SelectCharacter( UIButton btn, BaseObject data )
	{
		Character b = _infoCharacter;
		_infoCharacter = data as Character;
		
		if( null != b && b._idx == _infoCharacter._idx )
		{
			_infoCharacter = null;
		}
		
		UpdateSelectCharacter();
	}
	
	/// <summary>
	/// Clears the list's highlight and its selected dictionary together with _infoCharacter, so the
	/// list and the preview stay in step.
	/// </summary>
	void UnSelectCard( UIButton btn )
	{
		_listScript.UpdateSeletedCardState( false );
		_listScript.GetSelectedDictionary().Clear();
		_infoCharacter = null;
		
		UpdateSelectCharacter();
	}
	
	/// <summary>
	/// Rebuilds the list items; a selectIdx above 0 previews that character, otherwise the slot's
	/// stored character is loaded again.
	/// </summary>
	public void RefreshList( long selectIdx = 0 )
	{
		_listScript.initList();
	
		if( 0 < selectIdx )
		{
			_infoCharacter = Global.Instance.GetInventory().GetCharacterData( selectIdx );
			UpdateSelectCharacter();
		}
		else
		{
			_infoCharacter = Global.Instance.GetInventory().GetCharacterData( _dungeon._charSlot1 );
			UpdateSelectCharacter();
		}
	}
	
	/// <summary>
	/// Dispatches on the clicked button's GameObject name; the character actions read the character
	/// held by the selected card, not _infoCharacter.
	/// </summary>
	public override void Message ( UIButton btn ) 
	{
		Character selectChar = _selectCharacter._data as Character;
		if (btn.gameObject.name.Equals ("Close")) 
		{
			PopupManager.Instance.Close( gameObject, Define.PopupAnimation.Close );
		} 
		else if( btn.gameObject.name.Equals( "ItemEquipt" ) )
		{
			if( null != selectChar )
			{
				PopupItemEquip popup = PopupManager.Instance.Show<PopupItemEquip>( PopupManager.PopupType.ItemEquip, Define.PopupAnimation.Open );
				popup.InitPopup( selectChar );
			}
		}
		else if( btn.gameObject.name.Equals( "Promotion" ) )
		{
			if( null != selectChar )
			{
				// Promotion and Upgrade first check whether a next grade or level exists; if not,
				// a message box is shown and no popup opens.
				if( false == selectChar.isNextGrade() )
				{
					MsgBox.Instance.Show( MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String( 53533 ) );
					return;
				}

				PopupCharacterPromotion popup = PopupManager.Instance.Show<PopupCharacterPromotion>( PopupManager.PopupType.CharacterPromotion, Define.PopupAnimation.Open );
				popup.InitPopup( selectChar, selectChar.getNextGradeCharacter() );
			}
		}
		else if( btn.gameObject.name.Equals( "Upgrade" ) )
		{
			if( null != selectChar )
			{
				if( false == selectChar.isNextLevel() )
				{
					MsgBox.Instance.Show( MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String( 53532 ) );
					return;
				}

				PopupCharacterUpgrade popup = PopupManager.Instance.Show<PopupCharacterUpgrade>( PopupManager.PopupType.CharacterUpgrade, Define.PopupAnimation.Open );
				popup.InitPopup( selectChar );
			}
		}
		else if( btn.gameObject.name.Equals( "Setting" ) )
		{
			// An empty card leaves selectIdx at 0, so a deploy from an occupied slot sends 0 as
			// the new character.
			long selectIdx = 0;
			
			if( null != _selectCharacter && null != _selectCharacter._data )
			{
				selectIdx = _selectCharacter._data._idx;
			}
			
			// When the choice matches the slot, no request is sent and the popup just closes.
			if( selectIdx == _dungeon._charSlot1 )
			{
			}
			else
			{
				// While this dungeon's event is in its event time, the change is refused with a
				// message and the popup stays open.
				if( Global.Instance._GameData._inventory._dicDungeonEvent.ContainsKey( _dungeon._idx ) )
				{
					DungeonEvent dungeonEvent = Global.Instance._GameData._inventory._dicDungeonEvent[_dungeon._idx];
					if( dungeonEvent.isEventTime( true ) )
					{
						InstanceMsg.Instance.AddMsg( TableManager.String( 53545 ) );
						return;
					}
				}

				// The request resends the dungeon's existing monster slots unchanged with only the
				// character slot replaced; the popup does not wait for the response.
				WWWDeployDungeon reqSend = WebConnector.Instance.Add<WWWDeployDungeon>();
				reqSend._inputParam._dungeonIdx = _dungeon._idx;
				reqSend._inputParam._dungeonId = _dungeon._dungeonId;
				reqSend._inputParam._monSlot1 = _dungeon._monSlot1;
				reqSend._inputParam._monSlot2 = _dungeon._monSlot2;
				reqSend._inputParam._monSlot3 = _dungeon._monSlot3;
				reqSend._inputParam._charSlot1 = selectIdx;
				reqSend._reqButton = btn;
				reqSend.Req();

				if( _isOpenDungeonList )
				{
					return;
				}
			}
			
			PopupManager.Instance.Close( gameObject, Define.PopupAnimation.Close );
		}
	}
}
