/*
 * Shows a popup for one essence supplier. InitPopup fills the supplier info, the defender cards,
 * the hide toggles, the production figures and the manager card from the Essence and the
 * inventory, and Update then refreshes the expiry and shield countdowns at most once per second
 * through UpdateInformation. UpdateSkill, UpdateBlind and UpdateFuel each re-read the essence from
 * the inventory and redraw one section; if the essence is gone or no longer the user's, they show
 * a message whose callback closes the supplier popups. Message routes button presses by the name
 * of the button, its parent or its grandparent to sub-popups or web requests. The cached labels
 * and toggles and _cntBlind are shared by InitPopup, UpdateBlind and Message, so InitPopup must
 * run before the others.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupSupplier : PopupBase
{
    /// <summary>
    /// Set near the end of InitPopup; Update does nothing until it is true.
    /// </summary>
    private bool _initialize = false;
	
	protected SkillCardToolTip _skillToolTip;
	private SkillCard _skillCard;
	private UILabel _blindCount = null;
	private UILabel _materialCount = null;
	private GameObject _noFuel;
	/// <summary>
	/// Hide toggle objects for each defender slot, indexed 0 to 4; in each pair the active one
	/// matches that slot's _isBlind.
	/// </summary>
	private GameObject[] _blindOn = new GameObject[5];
	private GameObject[] _blindOff = new GameObject[5];
    private Essence _essence;
	private UILabel _timeLabel = null;
	/// <summary>
	/// Number of hidden defenders, recounted in InitPopup and UpdateBlind; Message compares it with
	/// _maxBlind before another slot may be hidden.
	/// </summary>
	private byte _cntBlind = 0;
	/// <summary>
	/// Whole-second value of Time.time at the last refresh, or -1 before the first one.
	/// </summary>
	private int prevSeconds = -1;

    public void InitPopup(Essence essence, Essence prevEssence, World prevWorld)
    {
        _essence = essence;

		_skillToolTip = gameObject.AddComponent<SkillCardToolTip>();
		// Offsets the tooltip's panel depth by this popup's panel depth, so the tooltip is layered
		// relative to this popup.
		_skillToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth;

		DesignEssenceProduction designEssence = _essence.GetDesignEssenceProduction();

		GameObject iconObj = ResManager.GetObject("World/", "Prefab_AreaSupplier");

		GameObject node = NGUITools.AddChild(transform.FindChild("SupplierIcon").gameObject, iconObj);
		designEssence.UpdateIcon(node.transform.FindChild("Supplier"));

		Transform supplierInfo = transform.FindChild("SupplierInfo");
		supplierInfo.FindChild("LV").GetComponent<UILabel>().text = string.Format(TableManager.String(102113), designEssence._level);
		supplierInfo.FindChild("Name").GetComponent<UILabel>().text = TableManager.String(designEssence._name);
		supplierInfo.FindChild("Show").FindChild("Label").GetComponent<UILabel>().text = TableManager.String(designEssence._shareDescription);

		// Fills both countdowns now so they show before Update's first tick.
		UpdateInformation();

		// Example: _maxEssence 1000 and _essence 250 give 750 and a rate of 0.75, used for the
		// text, the slider and the slider label; a _maxEssence of 0 makes the float division yield
		// NaN or infinity rather than throw.
		long infectiousEssence = _essence._maxEssence - _essence._essence;
		float rate = (float)infectiousEssence/(float)_essence._maxEssence;

		supplierInfo.FindChild("EssenceSum").FindChild("Label").GetComponent<UILabel>().text = string.Format(TableManager.String(102105), infectiousEssence, rate);
		supplierInfo.FindChild("Slider").GetComponent<UISlider>().value = rate;
		supplierInfo.FindChild("SliderLabel").GetComponent<UILabel>().text = string.Format(TableManager.String(66108), infectiousEssence, _essence._maxEssence);

		Transform characterInfo = transform.FindChild("CharacterInfo");

		UIGrid skillGrid = characterInfo.FindChild("Buff").FindChild("SkillCardPosition").FindChild("Grid").GetComponent<UIGrid>();

		// The skill card is built only when a level-1 skill exists for _defSkill; otherwise
		// _skillCard stays null and UpdateSkill creates it later.
		DesignSkill designSkill = TableManager.Instance.GetLevel1Skill(_essence._owner._defSkill);
		if(designSkill != null)
		{
			GameObject cardPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard");
			GameObject cardObj = NGUITools.AddChild(skillGrid.gameObject, cardPrefab);
            _skillCard = cardObj.GetComponent<SkillCard>();
            _skillCard.setCard(designSkill, BaseCard.CardType.Skill_Normal, false, _skillToolTip);
		}

        UIGrid definedGrid = characterInfo.FindChild("CharacterPosition").FindChild("Grid").GetComponent<UIGrid>();
		// Builds exactly five defender cards named 1 to 5. A Master-grade defender with a positive
		// id gets a monster card, every other slot a character card, and a missing inventory entry
		// still gets an empty card.
		for (int i=0 ; i<5 ; i++)
		{
			EssenceDefencer defencer = _essence._owner._defencer[i];
			if(defencer._charGrade == MonsterCardTable.eGrade.Master && defencer._charId > 0)
			{
				// Inventory data is looked up by the defender's _defSlot, not by _charId.
				Monster monster = Global.Instance.GetInventory().GetMonsterData((sbyte)defencer._defSlot);
                GameObject card2 = NGUITools.AddChild(definedGrid.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard"));
                card2.name = string.Format("{0}", i+1);
                MonsterCard card = card2.GetComponent<MonsterCard>();
				
				if(monster == null)
				{
					card.setCard(null, BaseCard.CardType.Character_Essence_Selected, false, null);
				}
				else
				{
					card.setCard(monster, BaseCard.CardType.Monster_Essence_Selected, false, null);
				}
				
				// Hidden is applied to every monster card, but to a character card only when the
				// slot holds a character.
				card.Hidden(defencer._isBlind);
			}
			else
			{
                GameObject card2 = NGUITools.AddChild(definedGrid.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard"));
                card2.name = string.Format("{0}", i+1);
                CharacterCard card = card2.GetComponent<CharacterCard>();

				if(defencer._charId < 1)
				{
					card.setCard(null, BaseCard.CardType.Character_Essence_Selected, false, null);
				}
				else
				{
					Character chDefense = Global.Instance.GetInventory().GetCharacterData((sbyte)defencer._defSlot);
					if(chDefense == null)
					{
						card.setCard(null, BaseCard.CardType.Character_Essence_Selected, false, null);
					}
					else
					{
						card.setCard(chDefense, BaseCard.CardType.Character_Essence_Selected, false, null);
					}
					
					card.Hidden(defencer._isBlind);
				}
			}
		}
		// Layout runs once all five cards exist. BuildButtonMessage then wires the cards to
		// Message, where the grandparent name CharacterPosition opens the defence party popup.
		definedGrid.Reposition();
        SceneDirector.BuildButtonMessage(definedGrid.gameObject, this, "Message");

		_cntBlind = 0;

		// Caches the On and Off objects of each HideBtn slot for UpdateBlind and counts the hidden
		// slots; for example, slots 2 and 4 hidden give _cntBlind 2.
		for (int i=0 ; i<5 ; i++)
		{
			EssenceDefencer defencer = _essence._owner._defencer[i];
			Transform node1 = characterInfo.FindChild("HideBtn").FindChild(string.Format("{0}", i+1));
			_blindOn[i] = node1.FindChild("On").gameObject;
			_blindOn[i].SetActive(defencer._isBlind);
			
			_blindOff[i] = node1.FindChild("Off").gameObject;
			_blindOff[i].SetActive(!defencer._isBlind);

			if(defencer._isBlind)
			{
				_cntBlind++;
			}
		}
		
		_blindCount = characterInfo.FindChild("HideCount").FindChild("Label").GetComponent<UILabel>();
		// Shows the hidden count against the owner's _maxBlind, the same pair Message compares.
		_blindCount.text = string.Format(TableManager.String(102505), _cntBlind, _essence._owner._maxBlind);

		Character character = Global.Instance.GetInventory().GetCharacterData(_essence._owner._manager._mngSlot1);
		long celTime = 0;
		long celCount = 0;
		long celAmount = 0;
		
		if(character != null)
		{
			// Production time: baseTime minus produce divided by timeBalanceBase, truncated and
			// floored at 10; for example, 600 - 200/2 = 500.
			double baseTime = double.Parse(TableManager.Instance.GetGameConfig("ESSENCE_MAKETIMEVALUE"));
			double timeBalanceBase = double.Parse(TableManager.Instance.GetGameConfig("ESSENCE_MAKETIMESTATBALANCE"));
			double timeValue = baseTime - (character.getProduce()/timeBalanceBase);
			celTime = (long)Math.Truncate(timeValue);
			celTime = Math.Max(10, celTime);
			// prevTime keeps the unmodified base, so each skill's reduction is computed from it
			// and not from the running total. With base 500, a skill value of 0.9 removes
			// trunc(500*0.1) = 50, giving 450, and a second such skill removes another 50. The
			// floor of 10 applies only before these reductions.
			long prevTime = celTime;
			
			List<DesignSkillFunction> listSkill = Character.GetSkill(character, DesignSkill.eSkill.deploy_essence_production_time_condition, essence.GetDesignEssenceProduction()._type);
			foreach(DesignSkillFunction function in listSkill)
			{
				celTime -= (long)Math.Truncate(prevTime*(1f -function.getValue()));
			}
			
			// The industry adjustment is applied as a delta: the gap between the base and
			// CalcIndustryValue's result for that base is subtracted from celTime.
			long adjValue = prevTime;
			adjValue = character.CalcIndustryValue((int)adjValue, DesignIndustry.FunctionType.Essence_Production_Time);
			celTime -= prevTime - adjValue;
			
			double balanceBase = double.Parse(TableManager.Instance.GetGameConfig("ESSENCE_MAKEMAXSTATBALANCE"));
			double balanceDeg = double.Parse(TableManager.Instance.GetGameConfig("ESSENCE_MAKEMAXCHARACTERBALANCE"));
			// Accumulation cap: ((1000 + transport) / balanceBase) ^ balanceDeg, truncated; for
			// example, transport 200, base 12 and exponent 1 give 100. prevTime is reused as this
			// step's base.
			double maxValue = Math.Pow((1000 + character.getTransport()) / balanceBase, balanceDeg);
			celCount = (long)Math.Truncate(maxValue);
			prevTime = celCount;
			
			listSkill = Character.GetSkill(character, DesignSkill.eSkill.deploy_essence_production_accum_condition, essence.GetDesignEssenceProduction()._type);
			foreach(DesignSkillFunction function in listSkill)
			{
				// Each skill adds base times (value - 1), always from the same base, so values 1.2
				// and 1.1 on base 100 give 100 + 20 + 10 = 130.
				celCount += (long)Math.Truncate(prevTime*(function.getValue() -1f));
			}
			
			adjValue = prevTime;
			adjValue = character.CalcIndustryValue((int)adjValue, DesignIndustry.FunctionType.Essence_Production_Accum);
			celCount += adjValue - prevTime;
			
			double baseAmount = double.Parse(TableManager.Instance.GetGameConfig("ESSENCE_MAKESTATBALANCE"));
			double balanceBase1 = double.Parse(TableManager.Instance.GetGameConfig("ESSENCE_MAKECHARACTERBALANCE"));
			// The amount follows the same pattern, using excavate, its own config values, the
			// count-condition skills and the count industry delta.
			double value = Math.Pow((1000 + character.getExcavate()) / baseAmount, balanceBase1);
			celAmount = (long)Math.Truncate(value);
			prevTime = celAmount;
			
			listSkill = Character.GetSkill(character, DesignSkill.eSkill.deploy_essence_production_count_condition, essence.GetDesignEssenceProduction()._type);
			foreach(DesignSkillFunction function in listSkill)
			{
				celAmount += (long)Math.Truncate(prevTime*(function.getValue() -1f));
			}
			
			adjValue = prevTime;
			adjValue = character.CalcIndustryValue((int)adjValue, DesignIndustry.FunctionType.Essence_Production_Count);
			celAmount += adjValue - prevTime;
		}

		// Production
		Transform essenceInfo = transform.FindChild("EssenceInfo");
		// With no manager character found, all three figures stay 0.
		essenceInfo.FindChild("TimeLabel").GetComponent<UILabel>().text = string.Format(TableManager.String(102507), celTime);
		essenceInfo.FindChild("AmountLabel").GetComponent<UILabel>().text = string.Format(TableManager.String(102508), celAmount);
		
		_noFuel = essenceInfo.FindChild("NoFuel").gameObject;
		Transform fuel = essenceInfo.FindChild("Fuel");
		_materialCount = fuel.FindChild("Label").GetComponent<UILabel>();
		// _materialCount and _noFuel are cached here for UpdateFuel.
		_materialCount.text = string.Format("{0:N0}", _essence._owner._manager._setMaterial);

		Transform characterPosition = essenceInfo.FindChild("CharacterPosition");
		GameObject node12 = NGUITools.AddChild(characterPosition.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard"));
		node12.name = string.Format("{0}", 1);
		CharacterCard card12 = node12.GetComponent<CharacterCard>();

		if(character == null)
		{
			card12.setCard(null, BaseCard.CardType.Character_Essence_Selected, false, null);
		}
		else
		{
			// Builds a new Character that holds only the design id, grade, level and enchant
			// level, with _isCondition set, and passes it to the card instead of the inventory
			// object.
			Character showObj = new Character();
			showObj._designId = character._designId;
			showObj._grade = character._grade;
			showObj._level = character._level;
			showObj._enchantLevel = character._enchantLevel;
			showObj._isCondition = true;
			card12.setCard(showObj, BaseCard.CardType.Character_Essence_Selected, false, null);
		}

		// This card's parent is CharacterPosition itself, so Message sends it to the character
		// popup rather than the defence party popup.
		SceneDirector.BuildButtonMessage(characterPosition.gameObject, this, "Message");
		
		_initialize = true;
		
		// Zero or negative material shows the NoFuel marker; SetActive is called only when the
		// state changes.
		if(0 >= _essence._owner._manager._setMaterial)
		{
			if(_noFuel.activeSelf == false) _noFuel.SetActive(true);
		}
		else
		{
			if(_noFuel.activeSelf == true) _noFuel.SetActive(false);
		}
		
		if(null != prevEssence)
		{
			// A positive _getDefence on the previous essence opens the defence effect popup.
			if(0 < prevEssence._owner._getDefence)
			{
				PopupFXSupplierDefense popup = PopupManager.Instance.Show<PopupFXSupplierDefense>(PopupManager.PopupType.FX_SupplierDefense);
				popup.InitPopup(prevEssence._owner._getDefence);
			}
		}

		// The pending index is cleared before the defence party popup is shown, so the popup opens
		// once for each value that is set.
		if(0 < Global.Instance._GameData._occupyEssenceIdx)
		{
			Global.Instance._GameData._occupyEssenceIdx = 0;
			PopupSupplierDefenseParty popup = PopupManager.Instance.Show<PopupSupplierDefenseParty>(PopupManager.PopupType.SupplierDefenseParty);
			popup.InitPopup(_essence, true);
		}

		Tutorial.CheckTutorial(DesignTutorial.Group.FirstEssence);
	}

	// Update is called once per frame
	void Update ()
	{
		if(!_initialize || _essence == null)
			return;

		// Limits refreshes to once per whole second of Time.time; the first call after setup
		// always refreshes.
		if ( (prevSeconds == -1) || ( (int)Math.Truncate(Time.time) - prevSeconds >= 1 ))
		{
			prevSeconds = (int)Math.Truncate(Time.time);
		}
		else
			return;

		UpdateInformation();
	}

	/// <summary>
	/// Optionally swaps in a new essence, then redraws both countdowns; _essence must already be
	/// set, either earlier or by the argument.
	/// </summary>
	public void UpdateInformation(Essence essence = null)
	{
		if(null != essence)
		{
			_essence = essence;
		}

		DateTime currentTime = DateTime.UtcNow.AddHours(9);
		TimeSpan tsExpired = _essence._limitTime - currentTime;
		string timeStr = string.Empty;
		// Picks the largest whole unit: 1.9 days shows 1 in the day format, 50 minutes uses the
		// minute format, and under one minute shows a fixed string with no number.
		if (tsExpired.TotalDays >= 1)
			timeStr = string.Format(TableManager.String(102106), (int)tsExpired.TotalDays);
		else if(tsExpired.TotalHours >= 1)
			timeStr = string.Format(TableManager.String(102107), (int)tsExpired.TotalHours);
		else if(tsExpired.TotalMinutes >= 1)
			timeStr = string.Format(TableManager.String(102108), (int)tsExpired.TotalMinutes);
		else
			timeStr = TableManager.String(102109);

		// The time label is looked up once and cached; the shield label below is looked up on
		// every call.
		if(null == _timeLabel)
		{
			Transform supplierInfo = transform.FindChild("SupplierInfo");
			_timeLabel = supplierInfo.FindChild("TimeLabel").GetComponent<UILabel>();
		}

		_timeLabel.text = timeStr;

		UILabel m_ShieldTime = transform.FindChild("SupplierInfo").FindChild("ShieldLabel").FindChild("Label").GetComponent<UILabel>();
		TimeSpan dttp = _essence._protectionTime - DateTime.UtcNow.AddHours(9);
		// An expired shield shows a fixed string. Under one hour the Minutes and Seconds
		// components equal the remaining totals, so 45 minutes 30 seconds shows 45.
		if (dttp.TotalMilliseconds < 0)
			m_ShieldTime.text = TableManager.String(102535);
		else if (dttp.TotalHours >= 1)
			m_ShieldTime.text = string.Format(TableManager.String(102515), (int)dttp.TotalHours);
		else if (dttp.TotalMinutes >= 1)
			m_ShieldTime.text = string.Format(TableManager.String(102516), dttp.Minutes);
		else
			m_ShieldTime.text = string.Format(TableManager.String(102517), dttp.Seconds);


	}

	public void UpdateSkill()
	{
		// The world is found from the current index before _essence is replaced by the inventory's
		// current record for the same index.
		World world = Global.Instance.GetInventory().GetWorldByEssenceIdx(_essence._idx);
		
		_essence = Global.Instance.GetInventory().GetEssence(_essence._idx);
		// If the essence is missing, the world is missing or the owner is no longer this user, the
		// message's callback closes the supplier popups, and a refresh request is sent when the
		// world is known.
		if ( _essence == null || world == null || Global.Instance._GameData._userId != _essence._owner._userId )
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, OnUpdateEssence );
			
			if (world != null)
			{
				WWWUpdateEssence www = WebConnector.Instance.Add<WWWUpdateEssence>();
				www._inputParam._worldIdx = (byte)world._idx;
				www._inputParam._worldId = (byte)world._worldId;
				
				www.Req();
			}
			return;
		}

		DesignSkill designSkill = TableManager.Instance.GetLevel1Skill(_essence._owner._defSkill);
		if(designSkill != null)
		{
			// Creates the skill card on demand when InitPopup had no skill to show.
			if(_skillCard == null)
			{
				UIGrid skillGrid = transform.FindChild("CharacterInfo").FindChild("Buff").FindChild("SkillCardPosition").FindChild("Grid").GetComponent<UIGrid>();
				GameObject cardPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard");
				_skillCard = NGUITools.AddChild(skillGrid.gameObject, cardPrefab).GetComponent<SkillCard>();
			}
			_skillCard.setCard(designSkill, BaseCard.CardType.Skill_Normal, false, _skillToolTip);
		}
	}
	/// <summary>
	/// Runs the same ownership check as UpdateSkill, then re-syncs the cached hide toggles and the
	/// hidden count label.
	/// </summary>
	public void UpdateBlind()
	{
		World world = Global.Instance.GetInventory().GetWorldByEssenceIdx(_essence._idx);
		
		_essence = Global.Instance.GetInventory().GetEssence(_essence._idx);
		if ( _essence == null || world == null || Global.Instance._GameData._userId != _essence._owner._userId )
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, OnUpdateEssence );
			
			if (world != null)
			{
				WWWUpdateEssence www = WebConnector.Instance.Add<WWWUpdateEssence>();
				www._inputParam._worldIdx = (byte)world._idx;
				www._inputParam._worldId = (byte)world._worldId;
				
				www.Req();
			}
			return;
		}

		_cntBlind = 0;
		
		for (int i=0 ; i<5 ; i++)
		{
			EssenceDefencer defencer = _essence._owner._defencer[i];
			_blindOn[i].SetActive(defencer._isBlind);
			_blindOff[i].SetActive(!defencer._isBlind);
			
			if(defencer._isBlind)
			{
				_cntBlind++;
			}
		}
		_blindCount.text = string.Format(TableManager.String(102505), _cntBlind, _essence._owner._maxBlind);
	}

	/// <summary>
	/// Runs the same ownership check, then redraws the material count with thousands separators and
	/// sets the NoFuel marker.
	/// </summary>
	public void UpdateFuel()
	{
		World world = Global.Instance.GetInventory().GetWorldByEssenceIdx(_essence._idx);
		
		_essence = Global.Instance.GetInventory().GetEssence(_essence._idx);
		if ( _essence == null || world == null || Global.Instance._GameData._userId != _essence._owner._userId )
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, OnUpdateEssence );
			
			if (world != null)
			{
				WWWUpdateEssence www = WebConnector.Instance.Add<WWWUpdateEssence>();
				www._inputParam._worldIdx = (byte)world._idx;
				www._inputParam._worldId = (byte)world._worldId;
				
				www.Req();
			}
			return;
		}

		_materialCount.text = string.Format("{0:N0}", _essence._owner._manager._setMaterial);
		
		if(0 >= _essence._owner._manager._setMaterial)
		{
			if(_noFuel.activeSelf == false) _noFuel.SetActive(true);
		}
		else
		{
			if(_noFuel.activeSelf == true) _noFuel.SetActive(false);
		}
	}
	
	/// <summary>
	/// Callback for when the essence can no longer be shown: it closes every supplier popup type,
	/// then the message box.
	/// </summary>
	public void OnUpdateEssence(GameObject popupObj, UIButton btn)
	{
		PopupManager.Instance.Close(PopupManager.PopupType.Supplier);
		PopupManager.Instance.Close(PopupManager.PopupType.SupplierOld);
		PopupManager.Instance.Close(PopupManager.PopupType.SupplierBuff);
		PopupManager.Instance.Close(PopupManager.PopupType.SupplierFuel);
		
		MsgBox.Instance.Close(popupObj);
	}
	
	/// <summary>
	/// Requests one more hide slot for this essence; with no world it only shows the message.
	/// </summary>
	public void SendExtendHide()
	{
		World world = Global.Instance.GetInventory().GetWorldByEssenceIdx(_essence._idx);
		if ( world == null )
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, OnUpdateEssence );
		}
		else
		{
			WWWExtendEssenceHide www = WebConnector.Instance.Add<WWWExtendEssenceHide>();		
			www._inputParam._worldIdx = (byte)world._idx;
			www._inputParam._worldId = (byte)world._worldId;
			www._inputParam._essenceId = _essence._essenceId;
			
			www.Req();
		}
	}
	
	/// <summary>
	/// Checks run in order, so matches on the button's own name (No, Close, Cancel) win over
	/// routing by parent or grandparent name.
	/// </summary>
	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(gameObject);
		}
		else if(btn.gameObject.name.Equals("Cancel"))
		{
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 102656, OnCancel);
		}
		else if(btn.transform.parent.name.Equals("Buff"))
		{
            PopupSupplierBuff popup = PopupManager.Instance.Show<PopupSupplierBuff>(PopupManager.PopupType.SupplierBuff, Define.PopupAnimation.Open, true);
			popup.InitPopup(_essence);
		}
		else if(btn.transform.parent.parent.name.Equals("HideBtn"))
		{
			// The slot number comes from the parent name (1 to 5) and is sent unchanged. Pressing
			// On means the slot is hidden now, so only a press on Off is limited: _cntBlind 2 with
			// _maxBlind 2 shows a notice and sends nothing.
			int index = int.Parse(btn.transform.parent.name);
			
			bool check = (btn.transform.name == "On" ? true : false);
			
			if(!check && _cntBlind >= _essence._owner._maxBlind)
			{
				InstanceMsg.Instance.AddMsg(102652, InstanceMsg.Position.Top);
				return;
			}
			
			World world = Global.Instance.GetInventory().GetWorldByEssenceIdx(_essence._idx);
			if ( world == null )
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, OnUpdateEssence );
			}
			else
			{
				WWWHideEssenceDefencer www = WebConnector.Instance.Add<WWWHideEssenceDefencer>();
				www._inputParam._worldIdx = (byte)world._idx;
				www._inputParam._worldId = (byte)world._worldId;
				www._inputParam._slot = (byte)index;
				www._reqButton = btn;
				
				www.Req();
			}
		}
		else if(btn.transform.parent.name.Equals("HideCount"))
		{
			DesignEssenceProduction designEssence = _essence.GetDesignEssenceProduction();
			// An extension needs a price for the current limit and a limit below 5; for example,
			// _maxBlind 2 with four prices reads index 1.
			if(designEssence._hiddenExtendPrice.Count < _essence._owner._maxBlind || 5 <= _essence._owner._maxBlind)
			{
				InstanceMsg.Instance.AddMsg(102658, InstanceMsg.Position.Top);
				return;
			}
			int price = designEssence._hiddenExtendPrice[_essence._owner._maxBlind-1];
			
			PopupBuySell popup = PopupManager.Instance.Show<PopupBuySell>(PopupManager.PopupType.BuySell, Define.PopupAnimation.Open, true);
			popup.InitPopup(PopupBuySell.eType.extendEssenceHide, price, 1);
		}
		else if(btn.transform.parent.parent.name.Equals("CharacterPosition"))
		{
			// A grandparent named CharacterPosition is the defender grid under CharacterInfo.
			PopupSupplierDefenseParty popup = PopupManager.Instance.Show<PopupSupplierDefenseParty>(PopupManager.PopupType.SupplierDefenseParty, Define.PopupAnimation.Open, true);
			popup.InitPopup(_essence, false);
		}
        else if (btn.transform.parent.name.Equals("CharacterPosition"))
        {
            PopupSupplierCharacter popup = PopupManager.Instance.Show<PopupSupplierCharacter>(PopupManager.PopupType.SupplierCharacter, Define.PopupAnimation.Open, true);
            popup.InitPopup(_essence);
        }
		else if(btn.gameObject.name.Equals("FuelBtn"))
		{
			PopupSupplierFuel popup = PopupManager.Instance.Show<PopupSupplierFuel>(PopupManager.PopupType.SupplierFuel, Define.PopupAnimation.Open, true);
			popup.InitPopup(_essence);
		}

        else if (btn.gameObject.name.Equals("Shield"))
        {
            PopupSupplierShieldShop popup = PopupManager.Instance.Show<PopupSupplierShieldShop>(PopupManager.PopupType.SupplierShieldShop, Define.PopupAnimation.Open, true);
            popup.InitPopup(_essence);
        }
    }

	public void OnCancel(GameObject popupObj, UIButton btn)
	{
		// Only Yes sends the give-up request; either answer closes the box.
		if(btn.gameObject.name.Equals("Yes"))
		{
			World world = Global.Instance.GetInventory().GetWorldByEssenceIdx(_essence._idx);
			if(world != null)
			{
				WWWGiveUpEssence www = WebConnector.Instance.Add<WWWGiveUpEssence>();
				www._inputParam._worldIdx = (byte)world._idx;
				www._inputParam._worldId = (byte)world._worldId;
				www._inputParam._isEssenceOwner = true;

				www.Req();
			}
		}
		
		MsgBox.Instance.Close(popupObj);
	}
}
