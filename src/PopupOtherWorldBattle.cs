/*
 * Runs the pre-battle popup for an other-world tile. InitPopup resolves the tile, city, lord and
 * registration data, builds the enemy roster from either the tile's design defense list or the
 * live fortress data, and restores the player's last team from saved options. The team lives in
 * _selectList, which the bottom ObjectListBottom list, the four player slots and the slot unselect
 * buttons all edit through SelectCard, and each change redraws the slots. Both rosters are ordered
 * by SortByAvgStatA. Pressing BattleStart stores the skip choice, fills a web request with the
 * team and tile ids, hands it to Global and switches to the Battle scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupOtherWorldBattle : PopupBase
{
    /// <summary>
    /// Set in InitPopup; decides how enemies are built, whether the stage label and skip toggle
    /// show, and which request BattleStart sends.
    /// </summary>
    public Battle.BattleType _battleType;
    private UILabel _money = null;
    private UILabel _stage = null;

    /// <summary>
    /// Player's current picks; UpdateCharacterList sorts it in place so index i matches player slot
    /// i, and Message sends Characters and Monsters from it by _idx.
    /// </summary>
    public List<BaseObject> _selectList = new List<BaseObject>();
    /// <summary>
    /// Enemy roster filled by InitPopup; it is cleared at the start of each call so repeated calls
    /// don't stack enemies.
    /// </summary>
    public List<AliveObject> _monIdList = new List<AliveObject>();

    protected GameObject _prefabCard = null;
    protected GameObject _prefabMonsterCard = null;

    protected Transform _myForm = null;
    protected Transform _enemyForm = null;
    protected ObjectListBottom _characterList = null;
    protected CharacterCardToolTip _characterToolTip = null;
    protected MonsterCardToolTip _monsterToolTip = null;
    protected LordCardToolTip _lordToolTip = null;
    protected SkillCardToolTip _skillToolTip = null;

    /// <summary>
    /// Holds the stage label's original format text from the first fortress call, so later calls
    /// format the template rather than an already-filled string.
    /// </summary>
    private string _stageLabelFormat = string.Empty;
    private float _refreshTime = 1.0f;

    public long _infoID;

    private GameObject _battleSkip = null;
    private bool _isBattleSkip = false;

    /// <summary>
    /// Copies of the extra skill ids passed to InitPopup, kept even for ids that have no design
    /// skill and so get no card.
    /// </summary>
    public List<int> _player1AdditionSkillList = new List<int>();
    public List<int> _player2AdditionSkillList = new List<int>();

    private OtherWorldTile _otherWorldTile = null;
    private DesignOtherWorldTile _designOtherWorldTile = null;
    private DesignCity _designCity = null;
    private LordData _lordData = null;

    private RegistrationParam _registrationInfo = null;
    private FortressData _fort = null;

    private bool _init = false;

    private float _time = 0.0f;

    public bool _isBattleStart = false;

    /// <summary>
    /// Lord card in slot 4; created once by UpdateCharacterList and then kept, because only slots 0
    /// to 3 are cleared on redraw.
    /// </summary>
    private GameObject _lord = null;

    /// <summary>
    /// Sums getAvgStatA over every enemy in _monIdList; an empty roster yields 0, and enemies at
    /// 1200 and 800 give 2000.
    /// </summary>
    public int GetEnemyAttack()
    {
        int totalAttack = 0;

        foreach (AliveObject aliveObject in _monIdList)
        {
            totalAttack += aliveObject.getAvgStatA();
        }

        return totalAttack;
    }

    /// <summary>
    /// Order matters here: the tooltips exist before LoadBattleOption hands _characterToolTip to
    /// the bottom list, _registrationInfo is read before LoadBattleOption filters against it, and
    /// _monIdList is filled before UpdateEnemyList draws it.
    /// </summary>
    public void InitPopup(Battle.BattleType type, long infoID, List<int> player1AdditionSkillList = null, List<int> player2AdditionSkillList = null)
    {
        _battleType = type;
        _infoID = infoID;

        _characterToolTip = gameObject.AddComponent<CharacterCardToolTip>();
        _monsterToolTip  = gameObject.AddComponent<MonsterCardToolTip>();
        _skillToolTip = gameObject.AddComponent<SkillCardToolTip>();

        // The lord tooltip is a child object whose depth is raised by the popup panel depth plus
        // 5, so it draws over the popup's cards.
        _lordToolTip = NGUITools.AddChild<LordCardToolTip>(gameObject);
        _lordToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth + 5;

        _monIdList.Clear();

        _otherWorldTile = Global.Instance.GetInventory().GetOtherWorldTile((int)_infoID);
        _designOtherWorldTile = _otherWorldTile.GetDesignOtherWorldTile();
        _designCity = _otherWorldTile.GetDesignCity();
        _lordData = Global.Instance.GetInventory().GetOtherTownParam()._lordData;

        _registrationInfo = Global.Instance.GetInventory().GetRegistration(_otherWorldTile._worldId);

        // Open-region enemies come from the design table: each listed id becomes a fresh Monster
        // whose design enchant level is used for the monster and its skill level for all five
        // skill slots; no hp is set, and the stage label is hidden.
        if (Battle.BattleType.Battle_Other_Open_Region == type)
        {
            foreach (int monsterId in _designOtherWorldTile._defenseMonsterList)
            {
                DesignMonster designMon = TableManager.Instance.GetMonster(monsterId);
                Monster mon = new Monster();

                mon._designId = monsterId;
                mon._enchantLevel = designMon._enchantLevel;
                mon._isCondition = true;

                mon._skill1EnchantLevel = designMon._skillLevel;
                mon._skill2EnchantLevel = designMon._skillLevel;
                mon._skill3EnchantLevel = designMon._skillLevel;
                mon._skill4EnchantLevel = designMon._skillLevel;
                mon._skill5EnchantLevel = designMon._skillLevel;

                _monIdList.Add(mon);
            }

            transform.FindChild("StageLabel").gameObject.SetActive(false);
        }
        else if (Battle.BattleType.Battle_Other_Fortress == type || Battle.BattleType.Battle_Other_Fortress_Boss == type)
        {
            // Fortress enemies come from the fortress found by the tile's _fortIdx and carry each
            // monster's current _monsterHp. The label shows the fortress stage level, so a
            // template "Stage {0}" with _stageLevel 3 becomes "Stage 3".
            _fort = Global.Instance.GetInventory().GetFortress(_otherWorldTile._fortIdx);

            foreach (FortressMonsterData monsterData in _fort._fortressMonsterList)
            {
                DesignMonster designMon = TableManager.Instance.GetMonster(monsterData._monsterId);
                Monster mon = new Monster();

                mon._designId = monsterData._monsterId;
                mon._isCondition = true;
                mon._isBlind = false;
                mon._enchantLevel = designMon._enchantLevel;
                mon._hp = monsterData._monsterHp;

                mon._skill1EnchantLevel = designMon._skillLevel;
                mon._skill2EnchantLevel = designMon._skillLevel;
                mon._skill3EnchantLevel = designMon._skillLevel;
                mon._skill4EnchantLevel = designMon._skillLevel;
                mon._skill5EnchantLevel = designMon._skillLevel;

                _monIdList.Add(mon);
            }

            UILabel stageLabel = transform.FindChild("StageLabel").GetComponent<UILabel>();
            if (string.IsNullOrEmpty(_stageLabelFormat))
                _stageLabelFormat = stageLabel.text;
            stageLabel.text = string.Format(_stageLabelFormat, _fort._stageLevel);
            stageLabel.gameObject.SetActive(true);
        }

        _money = transform.FindChild("Money").FindChild("Count").GetComponent<UILabel>();

        _prefabCard = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard") as GameObject;
        _prefabMonsterCard = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard") as GameObject;
        _myForm = transform.FindChild("Character");
        _enemyForm = transform.FindChild("Monster");
        
		// Looked up before LoadBattleSkip, which shows or hides it.
		_battleSkip = transform.Find ("BattleSkip").gameObject;

        // Restores the saved team and draws the player slots and the bottom list before the
        // enemies, money and extra skills are drawn.
        LoadBattleOption();
        LoadBattleSkip();
        UpdateEnemyList();
        UpdateMoney();
        UpdateAdditionSkill(player1AdditionSkillList, player2AdditionSkillList);

        _skillToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth;

        // 거점 초기 상태 셋팅, 잠금.
        if (type == Battle.BattleType.Battle_Other_Open_Region)
        {
            OtherWorldTile otherWorldTile = Global.Instance.GetInventory().GetOtherWorldTile((int)_infoID);
            List<int> scenarioIdxList = TableManager.Instance.getScenarioListFromWorldID(otherWorldTile._worldId, otherWorldTile._tileId);

            if (scenarioIdxList != null)
            {
                DesignScenario designScenario = null;

                foreach (int scenarioIdx in scenarioIdxList)
                {
                    designScenario = TableManager.Instance.getScenarioLastStep(scenarioIdx);

                    if (designScenario == null)
                        continue;

                    if (designScenario._type != DesignScenario.Type.MonsterDefense)
                        continue;

                    if (true == Scenario.CheckScenario(scenarioIdx))
                    {
                        // 현재 거점 방어시 구간은 잠금만 체크하여 확인
                        break;
                    }
                }
            }
        }

        _init = true;
    }

    /// <summary>
    /// Fills the DungeonBuff grids of both sides with level-1 skill cards for the given ids; a null
    /// list just leaves that side without cards.
    /// </summary>
    private void UpdateAdditionSkill(List<int> player1AdditionSkillList, List<int> player2AdditionSkillList)
    {
        GameObject skillCard = ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard") as GameObject;

        Transform character = transform.FindChild("Character").FindChild("DungeonBuff");
        Transform monster = transform.FindChild("Monster").FindChild("DungeonBuff");

        UIGrid character_grid = character.FindChild("SkillCardPosition").FindChild("Grid").GetComponent<UIGrid>();
        UIGrid monster_grid = monster.FindChild("SkillCardPosition").FindChild("Grid").GetComponent<UIGrid>();

        // Old cards are removed first so repeated calls don't pile up cards.
        Util.RemoveChild(character_grid.transform);
        Util.RemoveChild(monster_grid.transform);

        _player1AdditionSkillList.Clear();
        if (null != player1AdditionSkillList)
        {
            foreach (int skillId in player1AdditionSkillList)
            {
                // The id is stored before the lookup, so ids with no design skill stay in the
                // public list even though no card is drawn for them.
                _player1AdditionSkillList.Add(skillId);

                DesignSkill designSkill = TableManager.Instance.GetLevel1Skill(skillId);

				if (null == designSkill)
                {
                    continue;
                }

                GameObject card = NGUITools.AddChild(character_grid.gameObject, skillCard);
                SkillCard data = card.GetComponent<SkillCard>();
                data.setCard(designSkill, BaseCard.CardType.Skill_Normal, false, _skillToolTip);
            }
        }

        // A side that ends with no cards has its whole buff panel hidden; otherwise the grid is
        // laid out again to place the new cards.
        if (character_grid.transform.childCount < 1)
        {
            character.gameObject.SetActive(false);
        }
        else
        {
            character_grid.Reposition();
        }

        _player2AdditionSkillList.Clear();
        if (null != player2AdditionSkillList)
        {
            foreach (int skillId in player2AdditionSkillList)
            {
                _player2AdditionSkillList.Add(skillId);

                DesignSkill designSkill = TableManager.Instance.GetLevel1Skill(skillId);

				if (null == designSkill)
                {
                    continue;
                }
                
                GameObject card = NGUITools.AddChild(monster_grid.gameObject, skillCard);
                SkillCard data = card.GetComponent<SkillCard>();
                data.setCard(designSkill, BaseCard.CardType.Skill_Normal, false, _skillToolTip);
            }
        }

        // Same rule for the enemy side's buff panel.
        if (monster_grid.transform.childCount < 1)
        {
            monster.gameObject.SetActive(false);
        }
        else
        {
            monster_grid.Reposition();
        }
    }

    private void Update()
    {
    }

    public void UpdateMoney()
    {
        // N0 adds digit grouping in the current culture with no decimals, so 1234567 gold shows as
        // 1,234,567 under an English culture.
        _money.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
    }

    /// <summary>
    /// Rebuilds the bottom selection list from scratch: the previous list is removed, and a fresh
    /// ObjectListBottom is created and bound to SelectCard, so ticking or unticking a card edits
    /// _selectList.
    /// </summary>
    protected void InitList()
    {
        Transform list = transform.FindChild("ObjectList");
        Util.RemoveChild(list, true);

        GameObject obj = NGUITools.AddChild(list.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectListBottom") as GameObject);
        _characterList = obj.GetComponent<ObjectListBottom>();
        _characterList._toolTipScript = _characterToolTip;
        _characterList.init(BaseCard.CardType.Character_Registration_BattleSelectItem, 4,
                             new ObjectListBottom.selectDelegate(SelectCard),
                             _registrationInfo, Inventory.CharacterListSort.Attack);
        // The button bar is shown with its Character and Monster tabs hidden, and its clicks are
        // routed to Message.
        _characterList.transform.Find("Button").gameObject.SetActive(true);
        _characterList.transform.Find("Button").Find("Character").gameObject.SetActive(false);
        _characterList.transform.Find("Button").Find("Monster").gameObject.SetActive(false);
        _monsterToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth + 5;

        SceneDirector.BuildButtonMessage(_characterList.transform.Find("Button").gameObject, this, "Message");

        // Re-ticks characters already in _selectList, which LoadBattleOption restores before
        // calling InitList, so the list matches the slots.
        foreach (BaseObject var in _selectList)
        {
            if (var is Character)
            {
                _characterList.Select(var._idx);
            }
        }
        // One above the popup panel depth, so the list draws over the popup.
        _characterList.ChangeDepth(transform.GetComponent<UIPanel>().depth + 1);
    }

    /// <summary>
    /// Restores this world's last team from a saved option holding comma-separated character
    /// indices keyed by world id. For example "12,,40" parses to 12 and 40 because empty entries
    /// are dropped; a non-numeric entry makes long.Parse throw.
    /// </summary>
    protected void LoadBattleOption()
    {
        string otherWorldCharOption = Option.GetOption("BattleOtherWorldCharList" + _otherWorldTile._worldId, string.Empty);

        _selectList.Clear();

        List<long> list = new List<long>();
        if (!string.IsNullOrEmpty(otherWorldCharOption))
        {
            string[] charIdx = otherWorldCharOption.Split(new char[]{ ',' }, System.StringSplitOptions.RemoveEmptyEntries);
            foreach (string idx in charIdx)
            {
                list.Add(long.Parse(idx));
            }
        }
	
        if (list.Count > 0)
        {
            // 선택되지 않은 데이터 이동
            for (int i = list.Count - 1; i >= 0; --i)
            {
                // Walking backwards keeps removals from shifting entries not yet visited. An index
                // is dropped when it is no longer in this world's registration character list, or
                // when the inventory has a waiting battle time for it.
                long CharIdx = list[i];

                // 파견 부대에서 보낸 부대는 삭제
                if (true == _registrationInfo._registrationData._characterList.Contains(CharIdx))
                {
                    // 정상
                }
                else
                {
                    list.Remove(CharIdx);
                }

                if (null != Global.Instance.GetInventory().GetWaitBattleTime(CharIdx))
                {
                    // 대기중일때는 해당 부대 삭제
                    list.Remove(CharIdx);
                }
            }

            // Indices the inventory can't resolve to an owned Character are skipped without a
            // message.
            foreach (long CharacterIndex in list)
            {
                Character obj = Global.Instance._GameData._inventory.GetCharacterDataOnlyOwner(CharacterIndex);
                if (null != obj)
                {
                    _selectList.Add(obj);
                }
            }
        }

        // The slots are drawn before the bottom list exists; InitList then ticks the same
        // characters in the list.
        UpdateCharacterList();
        InitList();
    }

    /// <summary>
    /// Only fortress and fortress-boss battles show the skip toggle, starting from the saved
    /// option, where "1" means on and any other value off.
    /// </summary>
    private void LoadBattleSkip()
    {
        _isBattleSkip = false;

        if (_battleType == Battle.BattleType.Battle_Other_Fortress ||
            _battleType == Battle.BattleType.Battle_Other_Fortress_Boss)
        {
            _battleSkip.SetActive(true);
            _isBattleSkip = (Option.GetOption(Option.OptionType.BattleSkip_Fortress, "0") == "1") ? true : false;
        }
        else
        {
            _battleSkip.SetActive(false);
        }

        UpdateBattleSkip();
    }

    private void UpdateBattleSkip()
    {
        // Skips the check mark while the toggle is hidden, including while the popup itself is
        // inactive, since activeInHierarchy also checks parents.
        if ((null == _battleSkip) || (_battleSkip.activeInHierarchy == false))
        {
            return;
        }

        Transform temp = _battleSkip.transform.Find("CheckOn");
        temp.gameObject.SetActive(_isBattleSkip);
    }

    /// <summary>
    /// Saves the toggle state to the option and copies it into Global's game data.
    /// </summary>
    private void SaveBattleSkip()
    {
        // LoadBattleSkip shows the toggle only for fortress types, so other battles return here
        // and leave the global flag as it was.
        if ((null == _battleSkip) || (_battleSkip.activeInHierarchy == false))
        {
            return;
        }

        if (_battleType == Battle.BattleType.Battle_Other_Fortress ||
            _battleType == Battle.BattleType.Battle_Other_Fortress_Boss)
        {
            Option.SetOption(Option.OptionType.BattleSkip_Fortress, _isBattleSkip ? "1" : "0");
            Global.Instance._GameData._isBattleSkip = _isBattleSkip;
        }
        else
        {
            Global.Instance._GameData._isBattleSkip = false;
        }
    }

    /// <summary>
    /// Returns the live list, not a copy; callers that change it change the popup's team.
    /// </summary>
    public List<BaseObject> getSelectList()
    {
        return _selectList;
    }
    
    /// <summary>
    /// Handles every button routed here by object name (Close, BattleStart and the skip CheckBox);
    /// other names do nothing.
    /// </summary>
    public override void Message(UIButton btn)
    {
        if( true == btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (true == btn.gameObject.name.Equals("BattleStart"))
        {
            // The skip choice is saved before the start guard and the team check, so it is stored
            // even when the start is refused.
            SaveBattleSkip();

            // 전투 시작중이면 무시
            if (_isBattleStart)
                return;

			// At least one pick is required; otherwise a table message is shown and the popup
			// stays open.
			if (_selectList.Count < 1)
			{
                InstanceMsg.Instance.AddMsg(TableManager.String(53515), InstanceMsg.Position.Center);
                return;
			}
					
			if (_battleType == Battle.BattleType.Battle_Other_Open_Region)
			{
                OtherWorldTile otherWorldTile = Global.Instance.GetInventory().GetOtherWorldTile((int)_infoID);
                CityInfoData cityData = Global.Instance.GetInventory().GetCityInfo(otherWorldTile._cityId);
				
				// The request is registered with WebConnector, filled from the tile and its city,
				// and stored in Global._battleWWWData before the scene switch.
				WWWBattleOtherOpenRegion www = WebConnector.Instance.Add<WWWBattleOtherOpenRegion>();
                www._inputParam._worldIdx = cityData._worldIdx;
                www._inputParam._worldId = otherWorldTile._worldId;
                www._inputParam._cityIdx = cityData._worldIdx;
                www._inputParam._cityId = otherWorldTile._cityId;
                www._inputParam._tileIdx = otherWorldTile._idx;
                www._inputParam._tileId = otherWorldTile._tileId;

                // Characters and Monsters go into separate index lists; any other object type is
                // left out.
                foreach (BaseObject var in _selectList)
				{
					if (var is Character)
					{
                        www._inputParam._charIdxList.Add(var._idx);
					}
					else  if (var is Monster)
					{
                        www._inputParam._monIdxList.Add(var._idx);
					}
				}
                www._inputParam._lordIdx = _lordData._lordIdx;
				
	            Global.Instance._GameData._isBattlePVE = true;
				Global.Instance._battleWWWData = www;
                SceneDirector.ChangeScene("Battle");
			}
            else if (_battleType == Battle.BattleType.Battle_Other_Fortress ||
                _battleType == Battle.BattleType.Battle_Other_Fortress_Boss)            
			{
                // Fortress runs are refused while the item or monster inventory is full. A message
                // shows, and the return skips the Close below, so the popup stays open.
                if (true == Global.Instance._GameData.isItemFull(0))
                {
                    InstanceMsg.Instance.AddMsg(62203, InstanceMsg.Position.Center, 1);
                    return;
                }

                if( true == Global.Instance._GameData.isMonsterFull() )
                {
                    InstanceMsg.Instance.AddMsg(53522, InstanceMsg.Position.Center, 1);
                    return;
                }

                OtherWorldTile otherWorldTile = Global.Instance.GetInventory().GetOtherWorldTile((int)_infoID);
                CityInfoData cityData = Global.Instance.GetInventory().GetCityInfo(otherWorldTile._cityId);

				WWWBattleFortress www = WebConnector.Instance.Add<WWWBattleFortress>();
                www._inputParam._worldIdx = cityData._worldIdx;
                www._inputParam._worldId = otherWorldTile._worldId;
                www._inputParam._cityIdx = cityData._worldIdx;
                www._inputParam._cityId = otherWorldTile._cityId;
                www._inputParam._tileIdx = otherWorldTile._idx;
                www._inputParam._tileId = otherWorldTile._tileId;
                www._inputParam._fortressIdx = otherWorldTile._fortIdx;
                www._inputParam._fortressId = otherWorldTile._fortId;
                www._inputParam._isboss = false;

                foreach (BaseObject var in _selectList)
				{
					if (var is Character)
					{
                        www._inputParam._charIdxList.Add(var._idx);
					}
					else  if (var is Monster)
					{
                        www._inputParam._monIdxList.Add(var._idx);
					}
				}
                www._inputParam._lordIdx = _lordData._lordIdx;

	            Global.Instance._GameData._isBattlePVE = true;
				Global.Instance._battleWWWData = www;
				SceneDirector.ChangeScene("Battle");
            }

            // Closes the popup after the scene change request in both battle branches.
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (true == btn.gameObject.name.Equals("CheckBox"))
        {
            // Toggling only updates the check mark; the choice is stored when BattleStart is
            // pressed.
            _isBattleSkip = !_isBattleSkip;

            UpdateBattleSkip();
        }
    }

    /// <summary>
    /// Draws the enemy roster into the five slots under Monster/Select, strongest first after
    /// sorting.
    /// </summary>
    protected virtual void UpdateEnemyList()
    {
        BaseCard card = null;
        GameObject obj = null;

        // 더 높은 전투력의 순서대로 정렬한다
        _monIdList.Sort(SortByAvgStatA);

        bool cardAdaptTooltip = true;

        for (int i = 0; i < 5; ++i)
        {
            // Slots past the end of the roster get null, and null is not a Monster, so they take
            // the character branch and show an empty character card; three enemies leave slots 3
            // and 4 empty.
            AliveObject data = _monIdList.Count > i ? _monIdList[i] : null;
            if (data is Monster)
            {
                // A blind Monster gets an empty card that is then hidden.
                obj = NGUITools.AddChild(_enemyForm.FindChild("Select").GetChild(i).gameObject, _prefabMonsterCard);
                card = obj.GetComponent<MonsterCard>();

                if (null == data)
                {
                    (card as MonsterCard).setCard(null, BaseCard.CardType.Monster_Battle_EnemyMonster);
                }
                else if ((data as Monster)._isBlind)
                {
                    (card as MonsterCard).setCard(null, BaseCard.CardType.Monster_Battle_EnemyMonster);
                    (card as MonsterCard).Hide(true);
                }
                else
                {
                    // Fortress enemies use the HpMonster card type, matching the _hp filled from
                    // fortress data; open-region enemies use the plain enemy type.
                    if (_battleType == Battle.BattleType.Battle_Other_Open_Region)
                    {
                        (card as MonsterCard).setCard(data as Monster, BaseCard.CardType.Monster_Battle_EnemyMonster, false, cardAdaptTooltip ? _monsterToolTip : null);
                    }
                    else
                    {
                        (card as MonsterCard).setCard(data as Monster, BaseCard.CardType.Monster_Battle_HpMonster, false, cardAdaptTooltip ? _monsterToolTip : null);
                    }
                }
            }
            else
            {
                obj = NGUITools.AddChild(_enemyForm.FindChild("Select").GetChild(i).gameObject, _prefabCard);
                card = obj.GetComponent<CharacterCard>();

                if (null == data)
                {
                    (card as CharacterCard).setCard(null, BaseCard.CardType.Character_Battle_Selected);
                }
                else if ((data as Character)._isBlind)
                {
                    (card as CharacterCard).setCard(null, BaseCard.CardType.Character_Battle_Selected);
                    (card as CharacterCard).Hide(true);
                }
                else
                {
                    (card as CharacterCard).setCard(data as Character, BaseCard.CardType.Character_Battle_Selected, false, cardAdaptTooltip ? _characterToolTip : null);
                }
            }
        }
    }

    /// <summary>
    /// Redraws the four player slots from _selectList; it returns early while the prefab or form is
    /// unset, as happens before InitPopup assigns them.
    /// </summary>
    protected virtual void UpdateCharacterList()
    {
        if (null == _prefabCard)
        {
            return;
        }

        if (null == _myForm)
        {
            return;
        }

        Transform selectRoot = _myForm.FindChild("Select");
        for (int i = 0; i < 4; ++i)
        {
            // Only slots 0 to 3 are cleared, which leaves the lord card in slot 4 in place.
            Util.RemoveChild(selectRoot.GetChild(i));
        }

        // Sorting here keeps _selectList in slot order, which UnSelectCard depends on.
        _selectList.Sort(SortByAvgStatA);

        GameObject obj = null;
        BaseCard card = null;

        for (int i = 0; i < 4; ++i)
        {
            BaseObject data = _selectList.Count > i ? _selectList[i] : null;
            // Every slot first gets an empty card. For a Character that card is destroyed and
            // replaced by a filled card named with its slot index and wired to UnSelectCard; a
            // Monster pick keeps the empty card.
            obj = NGUITools.AddChild(selectRoot.GetChild(i).gameObject, _prefabCard);
            card = obj.GetComponent<CharacterCard>();
            card.setCard(null, BaseCard.CardType.Character_Battle_Selected);

            if (data is Character)
            {
                Destroy(obj);

                obj = NGUITools.AddChild(selectRoot.GetChild(i).gameObject, _prefabCard);
                obj.name = i.ToString();
                card = obj.GetComponent<CharacterCard>();
                card.setCard(data, BaseCard.CardType.Character_Battle_Selected, false, _characterToolTip);

                SceneDirector.BuildButtonMessage(obj, this, "UnSelectCard");
            }
        }

        // The lord is built only once, from _lordData and the city's _lordId, with grade fixed at
        // 7, ten skill levels narrowed to byte and five active skill ids; UpdateLordCard refreshes
        // it later.
        if (null == _lord)
        {
            _lord = NGUITools.AddChild(selectRoot.GetChild(4).gameObject, _prefabCard);
            _lord.name = 4.ToString();
            card = _lord.GetComponent<CharacterCard>();

            Character character = new Character();
            character._designId = _designCity._lordId;
            character._grade = 7;
            character._level = _lordData._level;
            character._isCondition = true;
            character._skill1EnchantLevel = (byte)_lordData._skillLevel1;
            character._skill2EnchantLevel = (byte)_lordData._skillLevel2;
            character._skill3EnchantLevel = (byte)_lordData._skillLevel3;
            character._skill4EnchantLevel = (byte)_lordData._skillLevel4;
            character._skill5EnchantLevel = (byte)_lordData._skillLevel5;
            character._skill6EnchantLevel = (byte)_lordData._skillLevel6;
            character._skill7EnchantLevel = (byte)_lordData._skillLevel7;
            character._skill8EnchantLevel = (byte)_lordData._skillLevel8;
            character._skill9EnchantLevel = (byte)_lordData._skillLevel9;
            character._skill10EnchantLevel = (byte)_lordData._skillLevel10;

            List<int> activeSkillList = new List<int>();
            activeSkillList.Add(_lordData._activeSkillId1);
            activeSkillList.Add(_lordData._activeSkillId2);
            activeSkillList.Add(_lordData._activeSkillId3);
            activeSkillList.Add(_lordData._activeSkillId4);
            activeSkillList.Add(_lordData._activeSkillId5);

            character.SetActiveSkillList(activeSkillList);

            (card as CharacterCard).setCard(character, BaseCard.CardType.Character_Battle_Selected, false, _lordToolTip);
        }
    }

    /// <summary>
    /// Called by the bottom list on tick and untick, and by UnSelectCard. A new pick is refused
    /// once five are selected: a table message shows and the list is told to untick it, so list and
    /// selection agree. Every call redraws the slots.
    /// </summary>
    protected void SelectCard(BaseObject data, bool isSelect)
    {
        if (true == isSelect)
        {
            if (_selectList.Count >= 5)
            {
                string tip = TableManager.String(53526);
                InstanceMsg.Instance.AddMsg(tip, InstanceMsg.Position.Center);

                _characterList.UnSelect(data._idx);
            }
            else
            {
                _selectList.Add(data);
            }
        }
        else
        {
            // Remove does nothing when the object isn't in the list.
            _selectList.Remove(data);
        }
        UpdateCharacterList();
    }

    /// <summary>
    /// Slot cards are named by slot index, and UpdateCharacterList sorts the picks into slot order,
    /// so the name maps straight to _selectList[index]. Clicks during a list card animation and
    /// indices past the picks are ignored.
    /// </summary>
    protected void UnSelectCard(UIButton btn)
    {
        if (_characterList.IsCardAnimation())
        {
            return;
        }

        int index = int.Parse(btn.gameObject.name);
        if (index >= _selectList.Count)
        {
            return;
        }
        BaseObject data = _selectList[index];
        // The list is unticked first, then SelectCard removes the pick and redraws.
        _characterList.UnSelect(_selectList[index]._idx);
        SelectCard(data, false);
    }

    /// <summary>
    /// Comparison for List.Sort: non-Monsters come before Monsters, since false sorts before true,
    /// then higher getAvgStatA comes first. With two characters at 300 and 500, 500.CompareTo(300)
    /// is 1, so the 500 one comes first.
    /// </summary>
    protected int SortByAvgStatA(BaseObject a, BaseObject b)
    {
        int compare = 0;

        // 몬스터 후순위
        compare = (a is Monster).CompareTo(b is Monster);

        // 원본 전투력
        if (compare == 0)
        {
            compare = (b as AliveObject).getAvgStatA().CompareTo((a as AliveObject).getAvgStatA());
        }

        return compare;
    }

    /// <summary>
    /// Re-reads the lord data and rewrites, in place, the Character on the first card under Select
    /// whose data passes isLord, then resets that card; if there is no lord card, nothing changes.
    /// </summary>
    public void UpdateLordCard()
    {
        Transform selectRoot = _myForm.FindChild("Select");
        _lordData = Global.Instance.GetInventory().GetOtherTownParam()._lordData;
        // GetComponentsInChildren searches all slots, including slot 4 where UpdateCharacterList
        // places the lord.
        foreach (CharacterCard characterCard in selectRoot.GetComponentsInChildren<CharacterCard>())
        {
            if (!(characterCard._data is Character))
                continue;
            Character character = characterCard._data as Character;

            if (!character.isLord())
                continue;

            character._designId = _designCity._lordId;
            character._grade = 7;
            character._level = _lordData._level;
            character._isCondition = true;
            character._skill1EnchantLevel = (byte)_lordData._skillLevel1;
            character._skill2EnchantLevel = (byte)_lordData._skillLevel2;
            character._skill3EnchantLevel = (byte)_lordData._skillLevel3;
            character._skill4EnchantLevel = (byte)_lordData._skillLevel4;
            character._skill5EnchantLevel = (byte)_lordData._skillLevel5;
            character._skill6EnchantLevel = (byte)_lordData._skillLevel6;
            character._skill7EnchantLevel = (byte)_lordData._skillLevel7;
            character._skill8EnchantLevel = (byte)_lordData._skillLevel8;
            character._skill9EnchantLevel = (byte)_lordData._skillLevel9;
            character._skill10EnchantLevel = (byte)_lordData._skillLevel10;

            List<int> activeSkillList = new List<int>();
            activeSkillList.Add(_lordData._activeSkillId1);
            activeSkillList.Add(_lordData._activeSkillId2);
            activeSkillList.Add(_lordData._activeSkillId3);
            activeSkillList.Add(_lordData._activeSkillId4);
            activeSkillList.Add(_lordData._activeSkillId5);

            character.SetActiveSkillList(activeSkillList);

            characterCard.setCard(character, BaseCard.CardType.Character_Battle_Selected, false, _lordToolTip);
            // Stops after the first lord card.
            break;
        }
    }
}
