/*
 * Fills a character tooltip from the card's Character data. show loads the panel prefab and adds
 * an ItemCardToolTip component only on the first call. updateInfo then writes the name, grade and
 * job labels and three stat rows chosen by job type. It also creates five item and five skill
 * cards once and reuses them, fills them, and points grid button clicks at OnItemEquip and
 * SkillSlot. Choosing a skill card marks it as selected and shows its description. The popup
 * handlers all read the same _cardData and return early when it holds no Character.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterCardToolTip : BaseCardToolTip
{
	/// <summary>
	/// Set by updateInfo and read by SkillSlot, so SkillSlot needs at least one updateInfo call
	/// before it runs.
	/// </summary>
	private UILabel _skillDesc;
	
	/// <summary>
	/// Created in show next to the prefab load and handed to every equip card, so item cards open
	/// this nested tooltip.
	/// </summary>
	private ItemCardToolTip _itemToolTip;

	/// <summary>
	/// Filled once with five cards by updateInfo and reused on later refreshes instead of being
	/// rebuilt.
	/// </summary>
	private List<ItemCard> _equipList = new List<ItemCard>();
	private List<SkillCard> _skillList = new List<SkillCard>();

	public override void show()
	{
		// Reset on every show before base.show, whether or not the prefab was already loaded.
		_durationTime = 0.1f;
		// The null prefab check makes the AddComponent below run only once, so the GameObject
		// never gets a second ItemCardToolTip.
		if (_toolTipPrefab == null)
		{
			_toolTipPrefab = ResManager.GetObject("Prefab/", "Prefab_CharacterToolTip" );
			_itemToolTip = gameObject.AddComponent<ItemCardToolTip>();
		}

		base.show();
	}
	public override void updateInfo()
	{
		if( _cardData == null ) return;
		// Returns silently when the card holds any other data type, leaving the panel's previous
		// contents in place.
		if( _cardData._data is Character == false ) return;

		Character character = _cardData._data as Character;
		DesignCharacter designData = character.getDesignData();
		DesignCharacterJob designJob = TableManager.Instance.GetDesignCharacterJob(designData._job);
		DesignCharacterGrade designGrade = TableManager.Instance.GetDesignCharacterGrade(character._grade);

		if( designData == null  || designJob == null  || designGrade == null )
		{
			return;
		}

		Transform topLabelTrans     = _toolTipObj.transform.Find("Info").Find("TopLabel");
		Transform statTrans         = _toolTipObj.transform.Find("Info").Find("Stat");

		UILabel nameLabel  = topLabelTrans.Find("Name").GetComponent<UILabel>();
		UILabel gradeLabel = topLabelTrans.Find("Grade").GetComponent<UILabel>();
		UILabel jobLabel   = topLabelTrans.Find("Job").GetComponent<UILabel>();

		nameLabel.text  = string.Format("LV.{0} {1}",character._level, TableManager.String(designData._name));
		gradeLabel.text = string.Format("{0}",TableManager.String( designGrade._name ));
		jobLabel.text   = string.Format("{0}",TableManager.String( designJob._name ));

		UILabel statNameLabel = null; 
		UILabel statLabel = null;
		UILabel plusLabel = null;	
		// Each of the three stat rows is switched on and then filled by job type 1, 2 or 3. For
		// any other job type the row is still shown, but its labels keep whatever text they held
		// before.
		statNameLabel = statTrans.FindChild("StatName1").GetComponent<UILabel>();
		statNameLabel.gameObject.SetActive( true );
		statLabel = statNameLabel.transform.FindChild("Stat1").GetComponent<UILabel>();
		plusLabel = statNameLabel.transform.FindChild("PlusStat1").GetComponent<UILabel>();
		if( designJob._type == 1 )
		{
			statNameLabel.text = TableManager.String(25004);
			statLabel.text     = string.Format("{0:N0}",character.getHpBase());
			// Only a positive bonus over the base value is shown. For example, getHp 1200 with
			// base 1000 gives "+ 200", while a difference of 0 or less hides the plus label.
			int addValue = character.getHp() - character.getHpBase();
			if( 0 < addValue ) 
			{
				plusLabel.text = string.Format("+ {0:N0}",addValue);
				plusLabel.gameObject.SetActive( true );
			}
			else plusLabel.gameObject.SetActive( false );

		}
		else if( designJob._type == 2 )
		{
			statNameLabel.text = TableManager.String(25008);
			statLabel.text     = string.Format("{0:N0}",character.getMobilityBase());
			int addValue = character.getMobility() - character.getMobilityBase();
			if( 0 < addValue ) 
			{
				plusLabel.text = string.Format("+ {0:N0}",addValue);
				plusLabel.gameObject.SetActive( true );
			}
			else plusLabel.gameObject.SetActive( false );
		}
		else if( designJob._type == 3 )
		{
			statNameLabel.text = TableManager.String(25011);
			statLabel.text     = string.Format("{0:N0}",character.getProduceBase());
			int addValue = character.getProduce() - character.getProduceBase();
			if( 0 < addValue ) 
			{
				plusLabel.text = string.Format("+ {0:N0}",addValue);
				plusLabel.gameObject.SetActive( true );
			}
			else plusLabel.gameObject.SetActive( false );
		}

		statNameLabel = statTrans.FindChild("StatName2").GetComponent<UILabel>();
		statNameLabel.gameObject.SetActive( true );
		statLabel = statNameLabel.transform.FindChild("Stat2").GetComponent<UILabel>();
		plusLabel = statNameLabel.transform.FindChild("PlusStat2").GetComponent<UILabel>();
		if( designJob._type == 1 )
		{
			// The second row's name depends on the design attack type: value 1 picks one
			// string-table entry and any other value picks the other. The numbers shown are attack
			// in both cases.
			if( designData._attackType == 1 ) statNameLabel.text = TableManager.String(25005);
			else statNameLabel.text = TableManager.String(25006);
			statLabel.text     = string.Format("{0:N0}",character.getAttackBase());
			int addValue = character.getAttack() - character.getAttackBase();
			if( 0 < addValue ) 
			{
				plusLabel.text = string.Format("+ {0:N0}",addValue);
				plusLabel.gameObject.SetActive( true );
			}
			else plusLabel.gameObject.SetActive( false );
		}
		else if( designJob._type == 2 )
		{
			statNameLabel.text = TableManager.String(25009);
			statLabel.text     = string.Format("{0:N0}",character.getLuckyBase());
			int addValue = character.getLucky() - character.getLuckyBase();
			if( 0 < addValue ) 
			{
				plusLabel.text = string.Format("+ {0:N0}",addValue);
				plusLabel.gameObject.SetActive( true );
			}
			else plusLabel.gameObject.SetActive( false );
		}
		else if( designJob._type == 3 )
		{
			statNameLabel.text = TableManager.String(25012);
			statLabel.text     = string.Format("{0:N0}",character.getExcavateBase());
			int addValue = character.getExcavate() - character.getExcavateBase();
			if( 0 < addValue ) 
			{
				plusLabel.text = string.Format("+ {0:N0}",addValue);
				plusLabel.gameObject.SetActive( true );
			}
			else plusLabel.gameObject.SetActive( false );
		}

		statNameLabel = statTrans.FindChild("StatName3").GetComponent<UILabel>();
		statNameLabel.gameObject.SetActive( true );
		statLabel = statNameLabel.transform.FindChild("Stat3").GetComponent<UILabel>();
		plusLabel = statNameLabel.transform.FindChild("PlusStat3").GetComponent<UILabel>();
		if( designJob._type == 1 )
		{
			statNameLabel.text = TableManager.String(25007);
			statLabel.text     = string.Format("{0:N0}",character.getDefenseBase());
			int addValue = character.getDefense() - character.getDefenseBase();
			if( 0 < addValue ) 
			{
				plusLabel.text = string.Format("+ {0:N0}",addValue);
				plusLabel.gameObject.SetActive( true );
			}
			else plusLabel.gameObject.SetActive( false );
		}
		else if( designJob._type == 2 )
		{
			statNameLabel.text = TableManager.String(25010);
			statLabel.text     = string.Format("{0:N0}",character.getSearchBase());
			int addValue = character.getSearch() - character.getSearchBase();
			if( 0 < addValue ) 
			{
				plusLabel.text = string.Format("+ {0:N0}",addValue);
				plusLabel.gameObject.SetActive( true );
			}
			else plusLabel.gameObject.SetActive( false );
		}
		else if( designJob._type == 3 )
		{
			statNameLabel.text = TableManager.String(25013);
			statLabel.text     = string.Format("{0:N0}",character.getTransportBase());
			int addValue = character.getTransport() - character.getTransportBase();
			if( 0 < addValue ) 
			{
				plusLabel.text = string.Format("+ {0:N0}",addValue);
				plusLabel.gameObject.SetActive( true );
			}
			else plusLabel.gameObject.SetActive( false );
		}

		UIGrid itemGrid = _toolTipObj.transform.Find("Info").Find("Item").Find("Grid").GetComponent<UIGrid>();
		UIGrid skillGrid = _toolTipObj.transform.Find("Info").Find("Skill").Find("Grid").GetComponent<UIGrid>();

		_skillDesc = _toolTipObj.transform.Find("Info").Find("Skill").Find("SkillDesc").GetComponent<UILabel>();
		// Cleared here so the description stays empty if the first skill card turns out to have no
		// skill.
		_skillDesc.text = string.Empty;

		// Count is 0 only on the first update. Later updates reuse the same five children rather
		// than adding more.
		if( _equipList.Count < 1 )
		{
			for(int i = 0; i < 5; ++i )
			{
				GameObject obj = NGUITools.AddChild( itemGrid.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard" ) );
				obj.name = string.Format("itemCard{0}", i+1);
				ItemCard card = obj.GetComponent<ItemCard>();
				_equipList.Add(card);
			}
		}

		if( _skillList.Count < 1 )
		{
			for(int i = 0; i < 5; ++i )
			{
				GameObject obj = NGUITools.AddChild( skillGrid.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard" ) );
				obj.name = string.Format("skillCard{0}", i+1);
				SkillCard card = obj.GetComponent<SkillCard>();
				// Wired only when the card is created, so reused cards keep this delegate.
				card._cardValidDelegate = OnSkillEnchant;
				_skillList.Add(card);
			}
		}
		else
		{
			// On reuse, every selection is cleared before setSkillSlot reselects the first card.
			foreach(var card in _skillList)
			{
				card.Select(false);
			}
		}

		// Called after any new children are added so the grids lay them out.
		itemGrid.Reposition();
		skillGrid.Reposition();

		setEquipSlot(character);
		setSkillSlot(character);
		
		// The handlers are named by string, so renaming OnItemEquip or SkillSlot means changing
		// these strings as well.
		SceneDirector.BuildButtonMessage( itemGrid.gameObject, this, "OnItemEquip" );
		SceneDirector.BuildButtonMessage( skillGrid.gameObject, this, "SkillSlot" );

		// The depth is assigned, so every updateInfo call sets the item tooltip's depth to this
		// panel's depth plus 10; repeated refreshes keep it at that value.
		_itemToolTip._panelDepth = _panelDepth + 10;

		base.updateInfo();
	}

	private void setSkillSlot(Character data)
	{
		if( data != null )
		{
			// Starts at 1 because getDesignSkill is called with a 1-based slot index, while the
			// list itself is 0-based.
			int index = 1;
			foreach(var card in _skillList )
			{
				card.gameObject.SetActive( true );
				DesignSkill skill = null;
				
				skill = data.getDesignSkill(index, false);

				if( skill != null )
				{
					card.setCard(skill, BaseCard.CardType.Skill_CharacterInfo );
					int slot = data.getMaxSkillSlot();
					// Skills past the character's slot limit are still shown but marked
					// prohibited. With a limit of 3 and five skills, cards 4 and 5 get
					// setProhibition.
					if( index > slot )
					{
						card.setProhibition( true, -1 );
					}
				}
				else
				{
					card.setCard( null, BaseCard.CardType.Skill_CharacterInfo );	
				}

				++index;
			}

			// Selects the first card by default. _skillList always holds five cards here, because
			// updateInfo creates them before this call.
			SkillSlot( _skillList[0].GetComponent<UIButton>() );
		}
	}

	private void setEquipSlot( Character data )
	{
		// The null branch clears every card but leaves each card's active state as it was.
		if( data == null )
		{
			foreach(var card in _equipList)
			{
				card.setCard(null, BaseCard.CardType.Item_Character_Inventory_ToolTip, false, _itemToolTip);
			}
		}
		else
		{
			int maxItemSlot = data.getMaxItemSlot();

			// Unlike the skill loop, this index is 0-based and maps to _itemSlot1 through
			// _itemSlot5. With getMaxItemSlot 3, cards 0 to 2 show slots 1 to 3 and cards 3 and 4
			// are hidden.
			int index = 0;
			foreach(var card in _equipList)
			{
				if( index < maxItemSlot )
				{
					card.gameObject.SetActive( true );
					if( index == 0 ) card.setCard( data._itemSlot1, BaseCard.CardType.Item_Character_Inventory_ToolTip, false, _itemToolTip );
					else if( index == 1 ) card.setCard( data._itemSlot2, BaseCard.CardType.Item_Character_Inventory_ToolTip, false, _itemToolTip );
					else if( index == 2 ) card.setCard( data._itemSlot3, BaseCard.CardType.Item_Character_Inventory_ToolTip, false, _itemToolTip );
					else if( index == 3 ) card.setCard( data._itemSlot4, BaseCard.CardType.Item_Character_Inventory_ToolTip, false, _itemToolTip );
					else if( index == 4 ) card.setCard( data._itemSlot5, BaseCard.CardType.Item_Character_Inventory_ToolTip, false, _itemToolTip );
				}
				else
				{
					card.gameObject.SetActive( false );
				}

				++index;
			}
		}
	}

	private void SkillSlot(UIButton btn)
	{
		SkillCard card = btn.gameObject.GetComponent<SkillCard>();
		// Clicks on empty skill cards change nothing, so the current selection and description
		// stay in place.
		if( card != null && card._designSkill != null )
		{
			foreach(var c in _skillList)
			{
				// Exactly one card ends up selected: the clicked one, matched by reference.
				c.Select( card == c ? true : false );
			}
			
			_skillDesc.text = card._designSkill.FunctionDescription();
		}
	}

	public override void Message(UIButton btn)
	{
		Character data = _cardData._data as Character;
		if( data == null ) return;

		// The action is chosen by the clicked button's GameObject name, so button names in the
		// prefab must match these strings.
		if( btn.gameObject.name.Equals( "HonorVestiture" ) )
		{
			var popup = PopupManager.Instance.Show<PopupHonorVestiture>(PopupManager.PopupType.HonorVestiture, Define.PopupAnimation.Open);
			popup.InitPopup(data._idx);
		}
		else if( btn.gameObject.name.Equals( "Promotion" ) )
		{
			// When no next grade exists, a one-button message box appears and the promotion popup
			// is not opened.
			if( data.isNextGrade() == false )
			{
				MsgBox.Instance.Show( MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(53533), null );
				return;
			}

			var popup = PopupManager.Instance.Show<PopupCharacterPromotion>(PopupManager.PopupType.CharacterPromotion, Define.PopupAnimation.Open);
			popup.InitPopup( data, data.getNextGradeCharacter() );
		}
		else if( btn.gameObject.name.Equals( "Upgrade" ) )
		{
			// The same guard applies to upgrades: with no next level, a message box is shown
			// instead of the popup.
			if( data.isNextLevel() == false )
			{
				MsgBox.Instance.Show( MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(53532), null );
				return;
			}

			var popup = PopupManager.Instance.Show<PopupCharacterUpgrade>(PopupManager.PopupType.CharacterUpgrade, Define.PopupAnimation.Open);
			popup.InitPopup(data);
		}
	}

	/// <summary>
	/// Reached through the message set up on the item grid, so a click on any equip card opens the
	/// equip popup for the whole character.
	/// </summary>
	public void OnItemEquip(UIButton btn)
	{
		Character data = _cardData._data as Character;
		if( data == null ) return;
		
		var popup = PopupManager.Instance.Show<PopupItemEquip>(PopupManager.PopupType.ItemEquip, Define.PopupAnimation.Open);
		popup.InitPopup(data);
	}

	/// <summary>
	/// Assigned as each skill card's _cardValidDelegate and opens the skill enchant popup for the
	/// current character.
	/// </summary>
	public void OnSkillEnchant()
	{
		Character data = _cardData._data as Character;
		if( data == null ) return;

		var popup = PopupManager.Instance.Show<PopupEnchantSkill>(PopupManager.PopupType.EnchantSkill, Define.PopupAnimation.Open);
		popup.InitPopup(data);
	}

	public bool IsItemToolTip()
	{
		// Returns false before the first show, because _itemToolTip is only created there.
		if( _itemToolTip == null ) return false;
		return _itemToolTip._isActive;
	}
}
