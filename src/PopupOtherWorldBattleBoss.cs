/*
 * Shows the pre-battle setup for attacking a fortress boss on an other-world tile: the player's
 * chosen characters, a fixed lord card, the boss monster with its health and skills, extra skills
 * granted to the player, and a battle-skip toggle. InitPopup must run first, because it loads the
 * tile, fortress, registration and lord data that every later method reads. It also restores the
 * last saved team from options and builds the picker list. Clicks in the picker go through
 * SelectCard and clicks on slots go through UnSelectCard; both edit _selectList and redraw the
 * slots. The Occupy button saves the skip choice, checks the team, packs it into a fortress battle
 * request and switches to the Battle scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupOtherWorldBattleBoss : PopupBase
{
	public Battle.BattleType _battleType;

	private UILabel _money;
	private UILabel _stage;

    protected GameObject _prefabCard;
    protected GameObject _prefabMonsterCard;
    protected Transform _myForm;
    protected Transform _enemyForm;

    protected ObjectListBottom _characterList;
	protected CharacterCardToolTip _characterToolTip;
    protected MonsterCardToolTip _monsterToolTip;
    protected LordCardToolTip _lordToolTip;
	protected SkillCardToolTip _skillToolTip;
	
	public long _infoID;
	
	/// <summary>
	/// Monsters whose average stat feeds GetEnemyAttack; InitPopup clears it on every call.
	/// </summary>
	public List<AliveObject> _monIdList = new List<AliveObject>();
    public List<int> _player1AdditionSkillList = new List<int>();
	/// <summary>
	/// The current team. UpdateCharacterList re-sorts it on each redraw, so its positions match the
	/// slot names that UnSelectCard reads.
	/// </summary>
	public List<BaseObject> _selectList = new List<BaseObject>();

	GameObject _battleSkip;
	bool _isBattleSkip;

	OtherWorldTile _otherWorldTile;
	DesignOtherWorldTile _designOtherWorldTile;
	DesignCity _designCity;

	LordData _lordData;
	RegistrationParam _registrationInfo;
	FortressData _fort;

	bool _init = false;
	float _time = 0f;
	public bool _isBattleStart = false;

	/// <summary>
	/// Holds the stage label's original text as a format template, so later InitPopup calls format
	/// from the template and not from text that was already filled in.
	/// </summary>
	private string _stageLabelFormat = string.Empty;

	private float _refreshTime = 1f;

	/// <summary>
	/// Lord card in slot 4. It is created once and kept across redraws, because UpdateCharacterList
	/// only clears slots 0 to 3.
	/// </summary>
	private GameObject _lord = null;

	/// <summary>
	/// Sums getAvgStatA over _monIdList; an empty list gives 0.
	/// </summary>
	public int GetEnemyAttack()
	{
		int enemyAttack = 0;
		foreach(AliveObject obj in _monIdList)
			enemyAttack += obj.getAvgStatA();

		return enemyAttack;
	}

	/// <summary>
	/// Order matters here. The tile, fortress, registration and lord data, the prefabs and the form
	/// transforms must all be set before LoadBattleOption runs. UpdateCharacterList returns early
	/// without _prefabCard or _myForm, and InitList needs _registrationInfo and _characterToolTip.
	/// </summary>
	public void InitPopup(Battle.BattleType type, long infoID, List<int> player1AdditionSkillList = null, List<int> player2AdditionSkillList = null) {
		_battleType = type;
		_infoID = infoID;
		_characterToolTip = this.gameObject.AddComponent<CharacterCardToolTip>();
        _monsterToolTip = this.gameObject.AddComponent<MonsterCardToolTip>();
		_skillToolTip = this.gameObject.AddComponent<SkillCardToolTip>();
        _lordToolTip = NGUITools.AddChild<LordCardToolTip>(gameObject);
        // Raises the lord tooltip's panel depth by this popup's panel depth plus 5, so the tooltip
        // draws above the popup.
        _lordToolTip._panelDepth += (this.gameObject.GetComponent<UIPanel>().depth + 5);
		_monIdList.Clear();
		
		_otherWorldTile = Global.Instance.GetInventory().GetOtherWorldTile((int)_infoID);
		_designOtherWorldTile = _otherWorldTile.GetDesignOtherWorldTile();
		_designCity = _otherWorldTile.GetDesignCity();

		_lordData = Global.Instance.GetInventory().GetOtherTownParam()._lordData;
		_fort = Global.Instance.GetInventory().GetFortress(_otherWorldTile._fortIdx);
		_registrationInfo = Global.Instance.GetInventory().GetRegistration(_otherWorldTile._worldId);

		UILabel stageLabel = this.transform.FindChild("StageLabel").GetComponent<UILabel>();
		// Only the first call captures the template; for example, a template holding {0} with
		// stage level 3 puts 3 in its place.
		if(string.IsNullOrEmpty(_stageLabelFormat))
			_stageLabelFormat = stageLabel.text;
		stageLabel.text = string.Format(_stageLabelFormat, _fort._stageLevel);
		stageLabel.gameObject.SetActive(true);

        _money = this.transform.FindChild("Money").FindChild("Count").GetComponent<UILabel>();

        _prefabCard = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
		_prefabMonsterCard = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
		
		_myForm = this.transform.FindChild("Character");
		_enemyForm = this.transform.FindChild("Monster");

		_battleSkip = this.transform.Find("BattleSkip").gameObject;

		LoadBattleOption();
		LoadBattleSkip();
		
        UpdateEnemyList();
        UpdateMoney();
		UpdateAdditionSkill(player1AdditionSkillList, player2AdditionSkillList);
		
		_skillToolTip._panelDepth += this.gameObject.GetComponent<UIPanel>().depth;

		_init = true;
    }
	
	/// <summary>
	/// Rebuilds the extra skill cards under Character/DungeonBuff from player1AdditionSkillList.
	/// Every id is copied into _player1AdditionSkillList, even ids with no level-1 skill design,
	/// but only ids with a design get a card. When no card is created, which includes a null list,
	/// the whole DungeonBuff block is hidden; otherwise the grid is laid out.
	/// </summary>
	void UpdateAdditionSkill(List<int> player1AdditionSkillList, List<int> player2AdditionSkillList) {
		GameObject skillCardPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard");
		Transform dungeonBuff = this.transform.FindChild("Character").FindChild("DungeonBuff");
		UIGrid grid = dungeonBuff.FindChild("SkillCardPosition").FindChild("Grid").GetComponent<UIGrid>();
		// Clears cards left from an earlier call so they are not duplicated.
		Util.RemoveChild(grid.transform, true);
		
		_player1AdditionSkillList.Clear();
		if (player1AdditionSkillList != null) {
			foreach (int skillId in player1AdditionSkillList) {
				_player1AdditionSkillList.Add(skillId);
				DesignSkill skillInfo = TableManager.Instance.GetLevel1Skill(skillId);
				if (skillInfo == null)
					continue;
				
				GameObject skillObj = NGUITools.AddChild(grid.gameObject, skillCardPrefab);
				SkillCard skillCard = skillObj.GetComponent<SkillCard>();
				skillCard.setCard(skillInfo, BaseCard.CardType.Skill_Normal, false, _skillToolTip);
			}
		}
		
		if (grid.transform.childCount < 1) {
			dungeonBuff.gameObject.SetActive(false);
		}
		else
			grid.Reposition();
    }

	void Update() {
	}

	public void UpdateMoney()
	{
		// N0 prints the gold with group separators and no decimals; for example, 1234567 shows as
		// 1,234,567 in an English culture.
		_money.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
	}
	
	/// <summary>
	/// Replaces the bottom character picker with a fresh ObjectListBottom. The new list covers the
	/// characters of _registrationInfo, sorted by attack, with 4 passed as its count and SelectCard
	/// as the click callback.
	/// </summary>
	protected void InitList() {
		Transform objectList = this.transform.FindChild("ObjectList");
		Util.RemoveChild(objectList, true);
		
		GameObject itemList = NGUITools.AddChild(objectList.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectListBottom"));
		_characterList = itemList.GetComponent<ObjectListBottom>();
		_characterList._toolTipScript = _characterToolTip;

		_characterList.init(BaseCard.CardType.Character_Registration_BattleSelectItem, 4, SelectCard, _registrationInfo, Inventory.CharacterListSort.Attack);
		// Shows the button bar but hides its Character and Monster buttons; clicks on the bar
		// arrive in Message.
		_characterList.transform.Find("Button").gameObject.SetActive(true);
		_characterList.transform.Find("Button").Find("Character").gameObject.SetActive(false);
		_characterList.transform.Find("Button").Find("Monster").gameObject.SetActive(false);
		SceneDirector.BuildButtonMessage(_characterList.transform.Find("Button").gameObject, this, "Message");

		// Marks the restored team as selected in the new list so the picker and the slots agree;
		// monsters are not marked.
		foreach(BaseObject obj in _selectList) {
			if (obj is Character) {
				_characterList.Select(obj._idx);
			}
		}
		
		// Puts the list one depth step above this popup's panel.
		_characterList.ChangeDepth(base.transform.GetComponent<UIPanel>().depth + 1);
	}

	/// <summary>
	/// Restores the last team for this world from a comma-separated id string saved under a key
	/// that ends in the world id.
	/// </summary>
	protected void LoadBattleOption() {
		string tmpBattleCharList = Option.GetOption("BattleOtherWorldCharList" + _otherWorldTile._worldId, string.Empty);
		
		_selectList.Clear();
		List<long> characterList = new List<long>();

		if (!string.IsNullOrEmpty(tmpBattleCharList)) {
			string[] split = tmpBattleCharList.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
			foreach (string tmp in split) {
				// long.Parse throws on any entry that is not a number.
				characterList.Add(long.Parse(tmp));
			}
		}

		if (0 < characterList.Count) {
			// Walks from the end so that removals do not shift entries still to be visited. An id
			// is dropped when it is no longer in the registration's character list, or when the
			// inventory holds a wait-battle time for it.
			for (int i = characterList.Count - 1; i >= 0; --i) {
				long charIdx = characterList[i];
				if (!_registrationInfo._registrationData._characterList.Contains(charIdx))
					characterList.Remove(charIdx);
				if (Global.Instance.GetInventory().GetWaitBattleTime(charIdx) != null)
					characterList.Remove(charIdx);
			}
			foreach (long charIdx in characterList) {
				// Ids the player does not own give null and are skipped.
				Character character = Global.Instance._GameData._inventory.GetCharacterDataOnlyOwner(charIdx);
				if (character != null) {
					_selectList.Add(character);
				}
			}
		}
		
		// Slots are drawn first; the picker is built afterwards so it can mark the entries in
		// _selectList.
		UpdateCharacterList ();
		InitList ();
	}
	
	/// <summary>
	/// The skip toggle exists only for the two fortress battle types, where its state comes from
	/// the saved option ("1" means on). For any other type it is hidden and off.
	/// </summary>
	void LoadBattleSkip() {
		_isBattleSkip = false;
		if (_battleType == Battle.BattleType.Battle_Other_Fortress || _battleType == Battle.BattleType.Battle_Other_Fortress_Boss) {
			_battleSkip.SetActive(true);
			_isBattleSkip = Option.GetOption(Option.OptionType.BattleSkip_Fortress, "0") == "1" ? true : false;
		}
		else
			_battleSkip.SetActive(false);
		
		UpdateBattleSkip();
	}
	
	/// <summary>
	/// Returns when the toggle is missing or hidden, so only a visible toggle shows its CheckOn
	/// mark.
	/// </summary>
	void UpdateBattleSkip() {
		if (null == _battleSkip)
			return;
		
		if (!_battleSkip.activeInHierarchy)
			return;
		
		_battleSkip.transform.Find("CheckOn").gameObject.SetActive(_isBattleSkip);
	}
	
	/// <summary>
	/// For the fortress types, writes the choice to the option and to
	/// Global.Instance._GameData._isBattleSkip; for other types it forces the global flag off. When
	/// the toggle is hidden, this returns first and leaves the global flag as it was.
	/// </summary>
	void SaveBattleSkip() {
		if (null == _battleSkip)
			return;
		
		if (!_battleSkip.activeInHierarchy)
			return;
		
		if (_battleType == Battle.BattleType.Battle_Other_Fortress || _battleType == Battle.BattleType.Battle_Other_Fortress_Boss) {
			Option.SetOption(Option.OptionType.BattleSkip_Fortress, _isBattleSkip ? "1" : "0");
			Global.Instance._GameData._isBattleSkip = _isBattleSkip;
		}
		else
			Global.Instance._GameData._isBattleSkip = false;
    }

	public List<BaseObject> getSelectList()
	{
		return _selectList;
	}
	
	/// <summary>
	/// Routes button clicks by object name: Close, Occupy to start the battle, and CheckBox to flip
	/// battle skip.
	/// </summary>
	public override void Message(UIButton btn) {
		if (btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		}
		else if (btn.gameObject.name.Equals("Occupy"))
		{
			// Saving runs before every guard below, so the skip choice is stored even when the
			// start is refused.
			SaveBattleSkip();
			
			if (_isBattleStart)
				return;
			
			if (_selectList.Count < 1) {
				// 편성 인원수 체크
				InstanceMsg.Instance.AddMsg(53515, InstanceMsg.Position.Center);
				return;
			}
			
			if (Global.Instance._GameData.isItemFull(0)) {
				InstanceMsg.Instance.AddMsg(62203, InstanceMsg.Position.Center);
				return;
			}

			OtherWorldTile otherWorldTile = Global.Instance.GetInventory().GetOtherWorldTile((int)_infoID);
			CityInfoData cityInfo = Global.Instance.GetInventory().GetCityInfo(otherWorldTile._cityId);

			// The request is filled in here but not sent with Req. Instead it is stored in
			// Global.Instance._battleWWWData and the Battle scene is loaded.
			WWWBattleFortress req = WebConnector.Instance.Add<WWWBattleFortress>();
			req._inputParam._worldIdx = cityInfo._worldIdx;
			req._inputParam._worldId = otherWorldTile._worldId;
			req._inputParam._cityIdx = cityInfo._worldIdx;
			req._inputParam._cityId = otherWorldTile._cityId;
			req._inputParam._tileIdx = otherWorldTile._idx;
			req._inputParam._tileId = otherWorldTile._tileId;
			req._inputParam._fortressIdx = otherWorldTile._fortIdx;
			req._inputParam._fortressId = otherWorldTile._fortId;
			req._inputParam._isboss = true;

			// Characters and monsters from the team go into separate index lists; entries of any
			// other type are left out.
			foreach (BaseObject obj in _selectList) {
				if (obj is Character) {
					req._inputParam._charIdxList.Add(obj._idx);
				}
				else if (obj is Monster) {
					req._inputParam._monIdxList.Add(obj._idx);
				}
			}
			req._inputParam._lordIdx = _lordData._lordIdx;

			Global.Instance._GameData._isBattlePVE = true;
			Global.Instance._battleWWWData = req;
			SceneDirector.ChangeScene("Battle");

			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		}
		else if (btn.gameObject.name.Equals("CheckBox"))
		{
			_isBattleSkip = !_isBattleSkip;
			UpdateBattleSkip();
		}
	}
	
	/// <summary>
	/// Shows only the first entry of the fortress's monster list, so an empty list throws. When the
	/// monster id has no table row, nothing is drawn.
	/// </summary>
	protected virtual void UpdateEnemyList()
	{
		var fortData = _fort._fortressMonsterList[0];
		
		var monster = TableManager.Instance.GetMonster(fortData._monsterId);
		if(monster == null)
			return;
		
		UISprite BG = this.transform.Find("Background").GetComponent<UISprite>();
		
		GameObject mon = ResManager.GetObject("SpineData/", "Prefab_ObjectSpine");
		ObjectSpine spine = null;
		
		spine = NGUITools.AddChild(_enemyForm.Find("SpinePosition").gameObject, mon).GetComponent<ObjectSpine>();
		spine.Init(monster._spineFolder, monster._spineData, ObjectSpine.Animation.victory, BG);
		spine.SetRenderQValue(1);
		
		UISlider hp = _enemyForm.FindChild("HP").FindChild("Guage").GetComponent<UISlider>();
		// The gauge fill is the fortress monster's remaining HP divided by the table HP scaled by
		// the HP_BALANCE config value. For example, 500 remaining with table HP 1000 and
		// HP_BALANCE 2 gives 500 / 2000 = 0.25.
		hp.value =  (float) fortData._monsterHp / (float)(monster._hp * System.Convert.ToDouble(TableManager.Instance.GetGameConfig("HP_BALANCE")));
		
		UIGrid skillSet = _enemyForm.Find("SkillSet").GetComponent<UIGrid>();
		Util.RemoveChild(skillSet.transform, true);
		
		GameObject skillPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard");
		
		// Up to five skill cards; ids with no level-1 skill design are skipped.
		List<int> skillIdList = new List<int>();
		skillIdList.Add(monster._skill1);
		skillIdList.Add(monster._skill2);
		skillIdList.Add(monster._skill3);
		skillIdList.Add(monster._skill4);
		skillIdList.Add(monster._skill5);
		
		foreach(var skillId in skillIdList) {
			DesignSkill designSkill = TableManager.Instance.GetLevel1Skill(skillId);
			if (designSkill == null)
				continue;

			GameObject skillObj = NGUITools.AddChild(skillSet.gameObject, skillPrefab);
			SkillCard skillCard = skillObj.GetComponent<SkillCard>();
			
			skillCard.setCard(designSkill, BaseCard.CardType.Skill_Normal, false, _skillToolTip);
		}
		
		skillSet.Reposition();
	}

	/// <summary>
	/// Redraws the four team slots from _selectList and, on the first call only, the lord card in
	/// slot 4. It returns early if InitPopup has not yet set the prefab and the form.
	/// </summary>
	protected virtual void UpdateCharacterList()
	{
		if (null == _prefabCard)
			return;
		
		if (null == _myForm)
			return;

		Transform cardSpot = _myForm.FindChild("Select");
		
		for (int i = 0; i < 4; i++)
			Util.RemoveChild(cardSpot.GetChild(i), true);
		
		// Sorting here keeps the displayed order equal to the list order, which UnSelectCard
		// depends on.
		_selectList.Sort(SortByAvgStatA);
		
		GameObject obj = null;
		BaseCard card = null;

		for (int i = 0; i < 4; i++) {
			BaseObject data = _selectList.Count > i ? _selectList[i] : null;
			
			// Each slot first gets an empty placeholder card. For a Character, the placeholder is
			// destroyed and replaced by a filled card named with the slot index and wired to
			// UnSelectCard. Monsters and empty positions keep the placeholder.
			obj = NGUITools.AddChild(cardSpot.GetChild(i).gameObject, _prefabCard);
			card = obj.GetComponent<CharacterCard>();
			card.setCard(null, BaseCard.CardType.Character_Battle_Selected, false, null);

			if (data is Character) {
				GameObject.Destroy(obj);
                
				obj = NGUITools.AddChild(cardSpot.GetChild(i).gameObject, _prefabCard);
				obj.name = i.ToString();
				card = obj.GetComponent<CharacterCard>();
				card.setCard(data, BaseCard.CardType.Character_Battle_Selected, false, _characterToolTip);
				SceneDirector.BuildButtonMessage(obj, this, "UnSelectCard");
				continue;
            }
        }

        // Built from the city's lord design id and the current _lordData, with the grade fixed at
        // 7 and the skill levels cast to byte. UpdateLordCard refreshes it later.
        if (null == _lord)
        {
            _lord = NGUITools.AddChild(cardSpot.GetChild(4).gameObject, _prefabCard);
            _lord.name = 4.ToString();
            card = _lord.GetComponent<CharacterCard>();
            {
                Character newLordChar = new Character();
                newLordChar._designId = _designCity._lordId;
                newLordChar._grade = 7;
                newLordChar._level = _lordData._level;
                newLordChar._isCondition = true;
                newLordChar._skill1EnchantLevel = (byte)(_lordData._skillLevel1);
                newLordChar._skill2EnchantLevel = (byte)(_lordData._skillLevel2);
                newLordChar._skill3EnchantLevel = (byte)(_lordData._skillLevel3);
                newLordChar._skill4EnchantLevel = (byte)(_lordData._skillLevel4);
                newLordChar._skill5EnchantLevel = (byte)(_lordData._skillLevel5);
                newLordChar._skill6EnchantLevel = (byte)(_lordData._skillLevel6);
                newLordChar._skill7EnchantLevel = (byte)(_lordData._skillLevel7);
                newLordChar._skill8EnchantLevel = (byte)(_lordData._skillLevel8);
                newLordChar._skill9EnchantLevel = (byte)(_lordData._skillLevel9);
                newLordChar._skill10EnchantLevel = (byte)(_lordData._skillLevel10);

                List<int> lordSkill = new List<int>();
                lordSkill.Add(_lordData._activeSkillId1);
                lordSkill.Add(_lordData._activeSkillId2);
                lordSkill.Add(_lordData._activeSkillId3);
                lordSkill.Add(_lordData._activeSkillId4);
                lordSkill.Add(_lordData._activeSkillId5);

                newLordChar.SetActiveSkillList(lordSkill);
                card.setCard(newLordChar, BaseCard.CardType.Character_Battle_Selected, false, _lordToolTip);
            }
        }
    }
	
	/// <summary>
	/// Callback from the picker. Adding is refused once there are five members: a message shows and
	/// the picker's selection is undone. In every case the slots are redrawn afterwards.
	/// </summary>
	protected void SelectCard(BaseObject data, bool isSelect)
	{
		if (isSelect)
        {
            if (_selectList.Count >= 5)
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(53526), InstanceMsg.Position.Center);
                _characterList.UnSelect(data._idx);
            }
            else
            {
                _selectList.Add(data);
            }
		}
		else
        {
			_selectList.Remove(data);
		}

		UpdateCharacterList();
	}
	
	/// <summary>
	/// Slot click handler. The button's name is the slot index set in UpdateCharacterList, so a
	/// button named "2" removes _selectList[2]. Clicks during the picker's card animation, or on
	/// indices past the end of the list, are ignored. The picker entry is unselected first, then
	/// SelectCard removes the entry and redraws.
	/// </summary>
	protected void UnSelectCard(UIButton btn)
	{
		if (_characterList.IsCardAnimation())
			return;
		
		int tmpInema = int.Parse(btn.gameObject.name);
		
		if (tmpInema >= _selectList.Count)
			return;
		
		BaseObject tempData = _selectList[tmpInema];
		_characterList.UnSelect(_selectList[tmpInema]._idx);
		SelectCard(tempData, false);
	}

	/// <summary>
	/// Comparison for List.Sort. Non-monsters come before monsters (false sorts before true), and
	/// within each group a higher getAvgStatA comes first. For example, characters with 500 and 300
	/// order as 500 then 300, and a monster follows both.
	/// </summary>
	protected int SortByAvgStatA(BaseObject a, BaseObject b)
	{
		int result = 0;
		result = (a as Monster != null).CompareTo(b as Monster != null);
		if(result == 0)
			result = (b as AliveObject).getAvgStatA().CompareTo((a as AliveObject).getAvgStatA()); 
		return result;
	}

    /// <summary>
    /// Reloads _lordData, rewrites the first lord character found among the slot cards in place,
    /// then resets that card. Nothing happens if no slot holds a lord.
    /// </summary>
    public void UpdateLordCard()
    {
        Transform cardSpot = _myForm.FindChild("Select");
        _lordData = Global.Instance.GetInventory().GetOtherTownParam()._lordData;
        foreach (CharacterCard card in cardSpot.GetComponentsInChildren<CharacterCard>())
        {
            if (null != card._data && card._data is Character)
            {
                Character character = card._data as Character;
                if (character.isLord())
                {
                    character._designId = _designCity._lordId;
                    character._grade = 7;
                    character._level = _lordData._level;
                    character._isCondition = true;
                    character._skill1EnchantLevel = (byte)(_lordData._skillLevel1);
                    character._skill2EnchantLevel = (byte)(_lordData._skillLevel2);
                    character._skill3EnchantLevel = (byte)(_lordData._skillLevel3);
                    character._skill4EnchantLevel = (byte)(_lordData._skillLevel4);
                    character._skill5EnchantLevel = (byte)(_lordData._skillLevel5);
                    character._skill6EnchantLevel = (byte)(_lordData._skillLevel6);
                    character._skill7EnchantLevel = (byte)(_lordData._skillLevel7);
                    character._skill8EnchantLevel = (byte)(_lordData._skillLevel8);
                    character._skill9EnchantLevel = (byte)(_lordData._skillLevel9);
                    character._skill10EnchantLevel = (byte)(_lordData._skillLevel10);

                    List<int> lordSkill = new List<int>();
                    lordSkill.Add(_lordData._activeSkillId1);
                    lordSkill.Add(_lordData._activeSkillId2);
                    lordSkill.Add(_lordData._activeSkillId3);
                    lordSkill.Add(_lordData._activeSkillId4);
                    lordSkill.Add(_lordData._activeSkillId5);

                    character.SetActiveSkillList(lordSkill);
                    card.setCard(character, BaseCard.CardType.Character_Battle_Selected, false, _lordToolTip);
                    break;
                }
            }
        }
    }
}
