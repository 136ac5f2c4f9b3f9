/*
 * Drives the pre-battle lineup popup: it shows the enemy side, lets the player pick up to five
 * characters and monsters from two bottom lists, and builds the battle request for the current
 * battle type when a start button is pressed. One of the two InitPopup overloads must run first.
 * Each fills the UI references, the enemy list _monIdList and the addition skill rows, then sets
 * _init so Update starts refreshing gold and dimension tickets. Picks flow through SelectCard and
 * SelectMonsterCard into _selectList, which UpdateCharacterList sorts and redraws. For boss and
 * PVP battles, five saved party slots are read from and written to Option through
 * LoadBattleOption, UpdatePartySlot and SaveParty, and _isPartySlotModify drives the save button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static Battle;

public class PopupBattle : PopupBase
{
    /// <summary>
    /// Party slot indices: slot1 to slot5 (0 to 4) match the child objects named "1" to "5" under
    /// PartySave, save (5) is the Save button, and max (6) sizes the _partyOn and _partyOff arrays.
    /// </summary>
    protected enum ePartySlot
    {
        slot1 = 0,
        slot2,
        slot3,
        slot4,
        slot5,
        save,
        max,
    }
    /// <summary>
    /// Set by InitPopup and read throughout to decide which panels, options and request types
    /// apply.
    /// </summary>
    public Battle.BattleType _battleType;
    public Essence _essence;
    private UILabel _money;
    private UILabel _ticket;
    private UILabel _ticketTime;
    /// <summary>
    /// The player's lineup of Character and Monster objects. SelectCard and SelectMonsterCard cap
    /// it at five, and UpdateCharacterList re-sorts it with SortByAvgStatA on every redraw, so its
    /// order matches the on-screen slot order.
    /// </summary>
    public List<BaseObject> _selectList = new List<BaseObject>();
    /// <summary>
    /// Enemy side shown by UpdateEnemyList; for essence battles it can hold Character objects as
    /// well as Monster objects.
    /// </summary>
    public List<AliveObject> _monIdList = new List<AliveObject>();
    /// <summary>
    /// Copies of the id lists last passed to UpdateAdditionSkill, kept even for ids that have no
    /// level-1 skill design.
    /// </summary>
    public List<int> _player1AdditionSkillList = new List<int>();
    public List<int> _player2AdditionSkillList = new List<int>();
    protected GameObject _prefabCard;
    protected GameObject _prefabMonsterCard;
    protected Transform _myForm;
    protected Transform _enemyForm;
    /// <summary>
    /// Both bottom lists are recreated by InitList each time UpdateBattleOption runs.
    /// </summary>
    protected ObjectListBottom _characterList;
    protected ObjectListBottom _monsterList;
    protected CharacterCardToolTip _characterToolTip;
    protected MonsterCardToolTip _monsterToolTip;
    protected CheckConsume _checkConsumeScript;
    protected SkillCardToolTip _skillToolTip;
    public int _worldId;
    public Int64 _dungeonIdx;
    public Int64 _bossIdx;
    public int _monsterId;
    public Int16 _helpCount;
    /// <summary>
    /// Compared with the local user id. For boss battles it decides whether the resource cost panel
    /// is shown and whether starting opens a purchase popup instead of sending a request.
    /// </summary>
    public int _finderUserId;
    public int _dimensionId;
    /// <summary>
    /// Event monster data found for the world at init. It is sent with catch-monster requests, and
    /// a positive _monsterEventId makes UpdateEnemyList mark event monsters.
    /// </summary>
    private Int64 _monsterEventIdx;
    private int _monsterEventId;
    private Transform _dimensionTower;
    public GameObject _autoPlayCheck;
    protected Transform _partySave;
    /// <summary>
    /// Per-slot On and Off objects, filled only by the first InitPopup overload. The Off objects of
    /// the numbered slots are the buttons Message routes to UpdatePartySlot, and the Save slot's
    /// Off object triggers SaveParty.
    /// </summary>
    protected GameObject[] _partyOn = new GameObject[(int)ePartySlot.max];
    protected GameObject[] _partyOff = new GameObject[(int)ePartySlot.max];
    /// <summary>
    /// Seconds between UpdateMoney refreshes in Update.
    /// </summary>
    private float _refreshTime = 1f;
    private GameObject _battleSkip;
    private bool _isBattleSkip;
    /// <summary>
    /// Set at the end of either InitPopup. Update does nothing until then, so UpdateMoney never
    /// runs before _money and _dimensionTower are found.
    /// </summary>
    private bool _init;
    private float _time;
    /// <summary>
    /// True when the lineup differs from what is stored for the current slot; while true, the save
    /// slot shows its Off object, the clickable save button.
    /// </summary>
    protected bool _isPartySlotModify;
    /// <summary>
    /// Slot currently shown. It starts at slot1 and is replaced by the stored last slot for boss
    /// and PVP battles.
    /// </summary>
    protected ePartySlot _lastPartySlot;
    /// <summary>
    /// Lineups per slot as comma-separated inventory idx strings; an empty string means nothing is
    /// saved for that slot and "0" means an empty side was saved.
    /// </summary>
    protected string[] _strPartyCharSlot = new string[5];
    protected string[] _strPartyMonSlot = new string[5];
    /// <summary>
    /// Keeps repeated presses from sending a second boss, essence or dimension request.
    /// </summary>
    public bool _isBattleStart;

    /// <summary>
    /// Sums getAvgStatA over every enemy in _monIdList, and an empty list gives 0. For example,
    /// enemies at 120, 95 and 300 give 515, which UpdateEnemyList writes into the enemy Attack
    /// label.
    /// </summary>
    public int GetEnemyAttack()
    {
        int attack = 0;

        foreach (AliveObject alive in _monIdList)
            attack += alive.getAvgStatA();

        return attack;
    }

    /// <summary>
    /// Sets up the popup for every battle type except essence occupation, which is closed at once
    /// because it needs the Essence overload. The optional arguments are stored as-is for the start
    /// requests. Order matters: the prefabs and forms must be found before LoadBattleOption runs,
    /// because that path reaches UpdateCharacterList, which returns early while _prefabCard or
    /// _myForm is null.
    /// </summary>
    public void InitPopup(int worldId, List<int> monIdList, Battle.BattleType type, Int64 dungeonIdx = 0, Int64 bossIdx = 0, int monsterId = 0, Int16 helpCount = 0, int finderUserId = 0, List<int> player1AdditionSkillList = null, List<int> player2AdditionSkillList = null)
    {
        if(type == Battle.BattleType.Battle_Occupy_Essence)
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
            return;
        }

        // The dimension tower labels and auto-play check are looked up for every type, because
        // UpdateMoney reads _dimensionTower on each refresh even when the panel is hidden.
        _dimensionTower = transform.FindChild("DimensionTower");
        _ticket = _dimensionTower.Find("DimensionTowerTicket").Find("Count").GetComponent<UILabel>();
        _ticketTime = _dimensionTower.Find("DimensionTowerTicket").Find("Time").GetComponent<UILabel>();
        // The shown cost of 1 matches the start check, which needs at least one dimension ticket.
        _dimensionTower.Find("DimensionTowerStart").Find("Cost").GetComponent<UILabel>().text = "1";

        // Event dimensions swap both the ticket counter icon and the start button icon to the
        // event key sprite.
        if (type == Battle.BattleType.Battle_DimensionTower && Global.Instance._GameData._curDimensionType == DesignDimension.Type.Event)
        {
            UISprite ticket = _dimensionTower.Find("DimensionTowerTicket").GetComponent<UISprite>();
            ticket.spriteName = "resourceicon-eventdkey";
            ticket = _dimensionTower.Find("DimensionTowerStart").Find("ButtonImg").Find("Icon").GetComponent<UISprite>();
            ticket.spriteName = "resourceicon-eventdkey";
        }
        // The check mark mirrors the global _isCheckDimensionPlay flag, which ChangeAutoPlay
        // toggles.
        _autoPlayCheck = _dimensionTower.Find("AutoPlay").Find("CheckOn").gameObject;
        _autoPlayCheck.SetActive(Global.Instance._GameData._isCheckDimensionPlay);

        _battleType = type; 

        _partySave = transform.FindChild( "PartySave" );
        // Only boss and PVP battles use saved party slots, so the slot bar is shown for those
        // types alone.
        if( _battleType == Battle.BattleType.Battle_BossMonster_Ashwood ||
            _battleType == Battle.BattleType.Battle_BossMonster_Klaudteron ||
            _battleType == Battle.BattleType.Battle_PVP )
        {
            _partySave.gameObject.SetActive( true );
        }
        else
        {
            _partySave.gameObject.SetActive( false );
        }
        
        // Fills _partyOn and _partyOff for indices 0 to 5. The children named "1" to "5" go to
        // slot1 to slot5 and the Save child goes to index 5, whose On object starts visible
        // because nothing has been modified yet.
        for( int i = 0; i <= (int)ePartySlot.save; ++i )
        {
            ePartySlot partySlot = (ePartySlot)i;
            if( partySlot == ePartySlot.save )
            {
                Transform saveSlot = _partySave.FindChild( "Save" );
                _partyOn[i] = saveSlot.FindChild( "On" ).gameObject;
                _partyOff[i] = saveSlot.FindChild( "Off" ).gameObject;
                _partyOn[i].SetActive( true );
                _partyOff[i].SetActive( false );
                continue;
            }

            Transform partySlotNum = _partySave.FindChild( string.Format( "{0}", i +1 ) );
            _partyOn[i] = partySlotNum.FindChild( "On" ).gameObject;
            _partyOff[i] = partySlotNum.FindChild( "Off" ).gameObject;
        }

        // For the dimension tower the worldId argument is a dimension id and _worldId keeps its
        // prior value. The tower panel replaces the Occupy start button.
        if ( type == Battle.BattleType.Battle_DimensionTower)
        {
            _dimensionId = worldId;
            _dimensionTower.gameObject.SetActive(true);
            transform.FindChild("Occupy").gameObject.SetActive(false);
        }
        else
        {
            _worldId = worldId;
            _dimensionTower.gameObject.SetActive(false);
            transform.FindChild("Occupy").gameObject.SetActive(true);
        }
        _dungeonIdx = dungeonIdx;
        _bossIdx = bossIdx;
        _monsterId = monsterId;
        _helpCount = helpCount;
        _finderUserId = finderUserId;

        // Tooltip components are added here, before LoadBattleOption builds the card lists that
        // receive them.
        _characterToolTip = gameObject.AddComponent<CharacterCardToolTip>();
        _monsterToolTip = gameObject.AddComponent<MonsterCardToolTip>();
        _skillToolTip = gameObject.AddComponent<SkillCardToolTip>();

        // Expedition enemies come from the stored expedition data by idx, and any that are not
        // found are skipped. Every other type builds a fresh Monster from each design id.
        _monIdList.Clear();

        if (type == Battle.BattleType.Battle_Expedition)
        {
            foreach (int monsterIdx in monIdList)
            {
                Monster curMonster = Global.Instance._GameData._expeditionInfo.GetMonsterData(monsterIdx);

                if (curMonster != null)
                {
                    curMonster._isCondition = true;
                    _monIdList.Add(curMonster);
                }
            }
        }
        else
        {
            MonsterEventData evtData = null;
            DesignMonsterEventGroup evtGroupData = null;
            // When the world has an event monster, its idx and event id are kept for the catch
            // request and for marking event monsters in UpdateEnemyList.
            if (Global.Instance._GameData.GetEventMonsterData(worldId, out evtData))
            {
                _monsterEventIdx = evtData._idx;
                _monsterEventId = evtData._eventId;
                TableManager.Instance.GetMonsterEventGroup(evtData._eventId, ref evtGroupData);
            }
            // By default every enemy takes its enchant and skill levels from the design of
            // _monsterId; occupy and coercion-cancel dungeons look up each enemy's own design
            // instead. For example, a design with _enchantLevel 3 and _skillLevel 2 gives each
            // enemy enchant 3 and all five skill enchant levels 2. A design that is not found, or
            // zero levels, leaves the defaults.
            DesignMonster monsterData = TableManager.Instance.GetMonster(_monsterId);

            foreach (int monsterIdx in monIdList)
            {
                Monster setMonster = new Monster();
                setMonster._designId = monsterIdx;
                setMonster._enchantLevel = 0;
                setMonster._isCondition = true;

                if (type == Battle.BattleType.Battle_Occupy_Dungeon ||
                    type == Battle.BattleType.Battle_CoercionCancelOccupyDungeon)
                {
                    monsterData = TableManager.Instance.GetMonster(monsterIdx);
                }

                if (monsterData != null && monsterData._enchantLevel > 0)
                {
                    setMonster._enchantLevel = monsterData._enchantLevel;
                }

                if (monsterData != null && monsterData._skillLevel > 0)
                {
                    setMonster._skill1EnchantLevel = monsterData._skillLevel;
                    setMonster._skill2EnchantLevel = monsterData._skillLevel;
                    setMonster._skill3EnchantLevel = monsterData._skillLevel;
                    setMonster._skill4EnchantLevel = monsterData._skillLevel;
                    setMonster._skill5EnchantLevel = monsterData._skillLevel;
                }

                _monIdList.Add(setMonster);
            }
        }

        _money = transform.FindChild("Money").FindChild("Count").GetComponent<UILabel>();
        _prefabCard = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
        _prefabMonsterCard = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
        _myForm = transform.FindChild("Character");
        _enemyForm = transform.FindChild("Monster");
        _battleSkip = transform.Find("BattleSkip").gameObject;

        // LoadBattleOption fills _selectList and the bottom lists, LoadBattleSkip sets the skip
        // check box, and UpdateEnemyList draws the enemy slots; all three need the references
        // found just above.
        LoadBattleOption();
        LoadBattleSkip();
        UpdateEnemyList();
        // Decides whether an entry cost applies. Dungeon event attacks, and boss battles joined
        // from another user's find, hide the resource panel and leave _checkConsumeScript null, so
        // Message skips the cost check. Expeditions show their own ticket cost instead.
        if (_battleType == Battle.BattleType.Battle_DungeonEventAttacked)
        {
            transform.Find("Resource").gameObject.SetActive(false);
        }
        else if (_battleType == Battle.BattleType.Battle_Expedition)
        {
            transform.Find("Resource").gameObject.SetActive(false);
            transform.Find("Occupy").gameObject.SetActive(false);
            transform.Find("ExpeditionStart").gameObject.SetActive(true);
            UILabel costTXT = transform.Find("ExpeditionStart").Find("Cost").GetComponent<UILabel>();
            // The ticket cost comes from the EXPLOREWORLD_NEEDTICKET config and turns red when
            // _actionPoint is below it; for example, a cost of 5 with 3 points shows red.
            costTXT.text = string.Format("{0:N0}", Convert.ToInt32(TableManager.Instance.GetGameConfig("EXPLOREWORLD_NEEDTICKET")));

            if (Global.Instance._GameData._actionPoint < Convert.ToInt32(TableManager.Instance.GetGameConfig("EXPLOREWORLD_NEEDTICKET")))
            {
                costTXT.color = Color.red;
            }
            else
            {
                costTXT.color = Color.white;
            }
        }
        else if ((_battleType == Battle.BattleType.Battle_BossMonster_Ashwood ||
            _battleType == Battle.BattleType.Battle_BossMonster_Klaudteron) &&
            _finderUserId != Global.Instance._GameData._userId)
        {
            transform.Find("Resource").gameObject.SetActive(false);
        }
        else
        {
            // All remaining types, including boss battles started by their finder, use
            // CheckConsumeBattle. Message later casts _checkConsumeScript back to it for the
            // finder's purchase popup.
            _checkConsumeScript = transform.Find("Resource").Find("ConsumeCondition").GetComponent<CheckConsumeBattle>();
            ((CheckConsumeBattle)_checkConsumeScript).init(_battleType, _worldId, this, _monsterId, _helpCount);
            transform.Find("Resource").Find("ConsumeCondition").gameObject.SetActive(true);
        }
        UpdateMoney();
        UpdateAdditionSkill(player1AdditionSkillList, player2AdditionSkillList);

        // Adds this popup's panel depth to the skill tooltip depth so skill tooltips draw above
        // the popup.
        _skillToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth;

        // Walks the world's scenarios and calls Scenario.CheckScenario on each one whose last step
        // is of MonsterDefense type, stopping at the first call that returns true.
        List<int> scenarioList = TableManager.Instance.getScenarioListFromWorldID(0, _worldId);
        if(scenarioList != null)
        {
            DesignScenario scenario = null;
            foreach (int id in scenarioList)
            {
                scenario = TableManager.Instance.getScenarioLastStep(id);
                if (scenario == null)
                    continue;

                if (scenario._type != DesignScenario.Type.MonsterDefense)
                    continue;

                if (Scenario.CheckScenario(id) == true)
                {
                    break;
                }
            }
        }


        // From here on, Update may refresh gold and tickets.
        _init = true;

        // If the dimension tower auto popup is open, its CallReady method is invoked by name two
        // seconds later.
        PopupDimensionTowerAuto autoPopup = PopupManager.Instance.GetPopupScript<PopupDimensionTowerAuto>(PopupManager.PopupType.DimensionTowerAuto);
        if (autoPopup != null)
            autoPopup.Invoke("CallReady", 2f);
    }

    /// <summary>
    /// Sets up the popup for essence occupation only; any other type closes it at once. The enemy
    /// side comes from the essence production table when the essence has no owner, and from the
    /// owner's five defencers otherwise. This path fills neither the party slot arrays nor
    /// _battleSkip. UpdatePartySlot and OnPartySlotModify touch those arrays only for boss and PVP
    /// types, and the skip methods return while _battleSkip is null.
    /// </summary>
    public void InitPopup(
        Battle.BattleType type,
        Essence essence
    )
    {
        if (type != Battle.BattleType.Battle_Occupy_Essence)
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
            return;
        }

        // These lookups are needed even though the tower panel ends up hidden, because UpdateMoney
        // reads _dimensionTower.activeSelf on each refresh.
        _dimensionTower = transform.FindChild("DimensionTower");
        _ticket = _dimensionTower.Find("DimensionTowerTicket").Find("Count").GetComponent<UILabel>();
        _ticketTime = _dimensionTower.Find("DimensionTowerTicket").Find("Time").GetComponent<UILabel>();
        _dimensionTower.Find("DimensionTowerStart").Find("Cost").GetComponent<UILabel>().text = "1";
        _autoPlayCheck = _dimensionTower.Find("AutoPlay").Find("CheckOn").gameObject;
        _autoPlayCheck.SetActive(Global.Instance._GameData._isCheckDimensionPlay);
        _dimensionTower.gameObject.SetActive(false);
        transform.FindChild("Occupy").gameObject.SetActive(true);

        _battleType = type;

        _partySave = transform.FindChild("PartySave");
        _partySave.gameObject.SetActive(false);

        DesignEssenceProduction production = essence.GetDesignEssenceProduction();

        // An unowned essence (_userId 0) gets default defenders written into the shared Essence
        // object: the first buff skill becomes the defence skill, and up to five monster ids come
        // from the production list, with id 0 and _isMon false for slots beyond the list. For
        // example, three production monsters fill defencers 0 to 2 and leave 3 and 4 empty.
        // _buffSkillList needs at least one entry and _defencer at least five, or the indexers
        // throw.
        if (essence._owner._userId == 0)
        {
            essence._owner._defSkill = production._buffSkillList[0];
            for (int i = 0; i < 5; ++i)
            {
                int monsterId = 0;
                if ((i + 1) <= production._defenseMonsterList.Count)
                    monsterId = production._defenseMonsterList[i];

                essence._owner._defencer[i]._defSlot = 0;
                essence._owner._defencer[i]._isMon = 0 < monsterId ? true : false;
                essence._owner._defencer[i]._isBlind = false;
                essence._owner._defencer[i]._charId = monsterId;
                essence._owner._defencer[i]._charGrade = 0;
                essence._owner._defencer[i]._charLv = 0;
                essence._owner._defencer[i]._charEnchantLv = 0;
            }
        }

        _essence = essence;

        _characterToolTip = gameObject.AddComponent<CharacterCardToolTip>();
        _monsterToolTip = gameObject.AddComponent<MonsterCardToolTip>();
        _skillToolTip = gameObject.AddComponent<SkillCardToolTip>();

        _money = transform.FindChild("Money").FindChild("Count").GetComponent<UILabel>();
        _prefabCard = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
        _prefabMonsterCard = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
        _myForm = transform.FindChild("Character");
        _enemyForm = transform.FindChild("Monster");

        List<AliveObject> setObjList = new List<AliveObject>();
        // An unowned essence sends every production monster as an enemy. For an owned one, a
        // defencer with grade 0 and a positive id becomes a Monster, a positive grade becomes a
        // Character carrying level, enchant and honor values, and slots with id 0 are skipped, so
        // fewer than five enemies can result.
        if (_essence._owner._userId == 0)
        {
            foreach (int monsterIdx in production._defenseMonsterList)
            {
                Monster setMonster = new Monster();
                setMonster._designId = monsterIdx;
                setMonster._enchantLevel = 0;
                setMonster._isCondition = true;
                setObjList.Add(setMonster);
            }
        }
        else
        {
            for (int i = 0; i < 5; ++i)
            {
                EssenceDefencer defencer = _essence._owner._defencer[i];
                if (defencer._charGrade == 0 && 0 < defencer._charId)
                {
                    Monster setMonster = new Monster();
                    setMonster._designId = defencer._charId;
                    setMonster._enchantLevel = defencer._charEnchantLv;
                    setMonster._isCondition = true;
                    setMonster._isBlind = defencer._isBlind;
                    setObjList.Add(setMonster);
                }
                else if (0 < defencer._charId)
                {
                    Character setCharacter = new Character();
                    setCharacter._designId = defencer._charId;
                    setCharacter._grade = defencer._charGrade;
                    setCharacter._level = defencer._charLv;
                    setCharacter._enchantLevel = defencer._charEnchantLv;
                    setCharacter._isCondition = true;
                    setCharacter._isBlind = defencer._isBlind;
                    setCharacter._honorVestiture0 = defencer._honorVestiture0;
                    setCharacter._honorVestiture1 = defencer._honorVestiture1;
                    setCharacter._honorVestiture2 = defencer._honorVestiture2;
                    setCharacter._honorVestiture3 = defencer._honorVestiture3;
                    setCharacter._honorVestiture4 = defencer._honorVestiture4;
                    setCharacter._honorVestiture5 = defencer._honorVestiture5;
                    setObjList.Add(setCharacter);
                }
            }
        }

        foreach (AliveObject alive in setObjList)
            _monIdList.Add(alive);

        LoadBattleOption();
        UpdateEnemyList();

        // The consume panel is used only when the production's need item type and value are both
        // above zero; otherwise the resource panel is hidden and _checkConsumeScript stays null.
        if (0 < production._needItemType && 0 < production._needItemValue)
        {
            _checkConsumeScript = transform.Find("Resource").Find("ConsumeCondition").GetComponent<CheckConsumeEssenceOccupy>();
            ((CheckConsumeEssenceOccupy)_checkConsumeScript).init(this, _essence._essenceId);
            transform.Find("Resource").Find("ConsumeCondition").gameObject.SetActive(true);
        }
        else
        {
            transform.Find("Resource").gameObject.SetActive(false);
        }

        UpdateMoney();

        // The owner's defence skill shows on the enemy buff row, while the player row gets an
        // empty list and is hidden.
        List<int> skillList = new List<int>();
        skillList.Add(_essence._owner._defSkill);
        UpdateAdditionSkill(new List<int>(), skillList);
        _skillToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth;
        _init = true;
    }

    /// <summary>
    /// Rebuilds both buff rows from scratch. Old skill cards are removed, each id is recorded in
    /// the matching field, and only ids with a level-1 skill design get a card. A row with no cards
    /// is hidden; otherwise its grid is repositioned. A null list counts as empty. For example, ids
    /// 7 and 9, where only 7 has a design, store both ids but show one card.
    /// </summary>
    private void UpdateAdditionSkill(List<int> player1AdditionSkillList, List<int> player2AdditionSkillList)
    {
        GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard");

        Transform player1BuffTrans = transform.FindChild("Character").FindChild("DungeonBuff");
        Transform player2BuffTrans = transform.FindChild("Monster").FindChild("DungeonBuff");
        UIGrid player1BuffGrid = player1BuffTrans.FindChild("SkillCardPosition").FindChild("Grid").GetComponent<UIGrid>();
        UIGrid player2BuffGrid = player2BuffTrans.FindChild("SkillCardPosition").FindChild("Grid").GetComponent<UIGrid>();

        Util.RemoveChild(player1BuffGrid.transform, true);
        Util.RemoveChild(player2BuffGrid.transform, true);

        _player1AdditionSkillList.Clear();
        if (player1AdditionSkillList != null)
        {
            foreach (int idx in player1AdditionSkillList)
            {
                _player1AdditionSkillList.Add(idx);

                DesignSkill designData = TableManager.Instance.GetLevel1Skill(idx);
                if (designData == null)
                    continue;

                GameObject obj = NGUITools.AddChild(player1BuffGrid.gameObject, prefab);
                SkillCard card = obj.GetComponent<SkillCard>();
                card.setCard(designData, BaseCard.CardType.Skill_Normal, false, _skillToolTip);
            }
        }

        if (player1BuffGrid.transform.childCount < 1)
            player1BuffTrans.gameObject.SetActive(false);
        else
            player1BuffGrid.Reposition();

        _player2AdditionSkillList.Clear();
        if (player2AdditionSkillList != null)
        {
            foreach (int idx in player2AdditionSkillList)
            {
                _player2AdditionSkillList.Add(idx);

                DesignSkill designData = TableManager.Instance.GetLevel1Skill(idx);
                if (designData == null)
                    continue;

                GameObject obj = NGUITools.AddChild(player2BuffGrid.gameObject, prefab);
                SkillCard card = obj.GetComponent<SkillCard>();
                card.setCard(designData, BaseCard.CardType.Skill_Normal, false, _skillToolTip);
            }
        }

        if (player2BuffGrid.transform.childCount < 1)
            player2BuffTrans.gameObject.SetActive(false);
        else
            player2BuffGrid.Reposition();
    }

    /// <summary>
    /// Once initialized, refreshes money and tickets when more than _refreshTime seconds have
    /// accumulated. Resetting _time to 0 drops the overshoot, so after a refresh at 1.02 s the next
    /// one comes a full second later.
    /// </summary>
    private void Update()
    {
        if (_init == false)
            return;

        _time += Time.deltaTime;
        if(_time > _refreshTime)
        {
            UpdateMoney();
            _time = 0;
        }
    }

    /// <summary>
    /// Shows gold with thousands separators, then shows the ticket count against
    /// DIMENSION_MAXTICKET, but only while the dimension tower panel is active. Below the maximum,
    /// the count carries an NGUI color tag and the recharge timer shows as mm:ss; for example, 3 of
    /// 5 with 4 min 7 s left gives "3 [519BFFFF]/ 5" and "04:07". At or above the maximum, the
    /// whole count is tagged and table string 64317 replaces the timer. int.Parse throws if the
    /// config value is not a number.
    /// </summary>
    public void UpdateMoney()
    {
        _money.text =  string.Format("{0:N0}", Global.Instance._GameData._gold);

        if (_dimensionTower.gameObject.activeSelf == false)
            return;

        int ap = Global.Instance._GameData._dimensionAP;
        int maxAP = int.Parse(TableManager.GameConfig("DIMENSION_MAXTICKET"));
        if( ap < maxAP )
        {
            _ticket.text = string.Format("{0} [519BFFFF]/ {1}", ap, maxAP);
            _ticketTime.text = string.Format("{0:00}:{1:00}", Global.Instance._GameData._dimensionAPRemainTime.Minutes, Global.Instance._GameData._dimensionAPRemainTime.Seconds);
        }
        else
        {
            _ticket.text = string.Format("[519BFFFF] {0} / {1}", ap, maxAP);
            _ticketTime.text = TableManager.String(64317);
        }
    }

    /// <summary>
    /// Rebuilds the two bottom pick lists under ObjectList: a character list wired to SelectCard
    /// and a monster list wired to SelectMonsterCard, with only the boolean argument differing
    /// between PVP and other types. Each list's Button shows the switch to the other list and
    /// routes to Message, and the monster list starts hidden. Entries already in _selectList are
    /// then marked selected by idx, so this must run after _selectList is filled. Both lists get
    /// the popup's depth plus one so they draw above it.
    /// </summary>
    protected void InitList()
    {
        Transform objectList = transform.FindChild("ObjectList");
        Util.RemoveChild(objectList, true);

        GameObject obj = NGUITools.AddChild(objectList.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectListBottom"));
        _characterList = obj.GetComponent<ObjectListBottom>();
        _characterList._toolTipScript = _characterToolTip;
        if (_battleType != Battle.BattleType.Battle_PVP)
        {
            _characterList.init(BaseCard.CardType.Character_Battle_SelectItem, 5, SelectCard, Inventory.CharacterListSort.Attack, true, 0, 0, 0, 0);
        }
        else
        {
            _characterList.init(BaseCard.CardType.Character_Battle_SelectItem, 5, SelectCard, Inventory.CharacterListSort.Attack, false, 0, 0, 0, 0);
        }
        _characterList.transform.Find("Button").gameObject.SetActive(true);
        _characterList.transform.Find("Button").Find("Character").gameObject.SetActive(false);
        _characterList.transform.Find("Button").Find("Monster").gameObject.SetActive(true);
        SceneDirector.BuildButtonMessage(_characterList.transform.Find("Button").gameObject, this, "Message");

        obj = NGUITools.AddChild(objectList.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectListBottom"));
        _monsterList = obj.GetComponent<ObjectListBottom>();
        _monsterList._toolTipScript = _monsterToolTip;
        if (_battleType != Battle.BattleType.Battle_PVP)
        {
            _monsterList.init(BaseCard.CardType.Monster_Battle_Ready, 1, SelectMonsterCard, Inventory.CharacterListSort.Attack, true, 0, 0, 0, 0);
        }
        else
        {
            _monsterList.init(BaseCard.CardType.Monster_Battle_Ready, 1, SelectMonsterCard, Inventory.CharacterListSort.Attack, false, 0, 0, 0, 0);
        }
            
        _monsterList.gameObject.SetActive(false);
        _monsterList.transform.Find("Button").gameObject.SetActive(true);
        _monsterList.transform.Find("Button").Find("Monster").gameObject.SetActive(false);
        _monsterList.transform.Find("Button").Find("Character").gameObject.SetActive(true);
        SceneDirector.BuildButtonMessage(_monsterList.transform.Find("Button").gameObject, this, "Message");
        
        foreach (BaseObject select in _selectList)
        {
            if (select is Character)
            {
                _characterList.Select(select._idx);
            }
            else if (select is Monster)
            {
                _monsterList.Select(select._idx);
            }
        }

        _characterList.ChangeDepth(transform.GetComponent<UIPanel>().depth + 1);
        _monsterList.ChangeDepth(transform.GetComponent<UIPanel>().depth + 1);
    }

    /// <summary>
    /// Only boss and PVP types track modification. The save slot's On object hides and its Off
    /// object, the clickable save button, shows. Setting the flag again changes nothing, so callers
    /// may call this more than once.
    /// </summary>
    protected void OnPartySlotModify() // 편성 슬롯이 수정시에 호출
    {
        if( _battleType != Battle.BattleType.Battle_BossMonster_Ashwood &&
            _battleType != Battle.BattleType.Battle_BossMonster_Klaudteron &&
            _battleType != Battle.BattleType.Battle_PVP )
            return;

        _isPartySlotModify = true;
        _partyOn[(int)ePartySlot.save].SetActive( !_isPartySlotModify );
        _partyOff[(int)ePartySlot.save].SetActive( _isPartySlotModify ); // 저장 버튼 활성 처리.
    }
    /// <summary>
    /// Makes partySlot current. For boss and PVP it shows the On object of that slot and the Off
    /// buttons of the other four, keeping Save on its On state. It then passes the slot's stored
    /// strings to UpdateBattleOption.
    /// </summary>
    protected void UpdatePartySlot( ePartySlot partySlot ) // 편성 슬롯별 처리.
    {
        if( (int)partySlot > (int)ePartySlot.slot5 ) // 편성 슬롯(0~4)이 아니라면(세이브 버튼) 처리하지 않음.
            return;

        _lastPartySlot = partySlot;
        if( _battleType == Battle.BattleType.Battle_BossMonster_Ashwood ||
            _battleType == Battle.BattleType.Battle_BossMonster_Klaudteron ||
            _battleType == Battle.BattleType.Battle_PVP )
        {
            // 버튼 숫자 변경 처리
            for( int i = 0; i < (int)ePartySlot.max; ++i )
            {
                ePartySlot curPartySlot = (ePartySlot)i;
                if( curPartySlot == ePartySlot.save )
                {
                    _partyOn[i].SetActive(true);
                    _partyOff[i].SetActive(false);
                    continue;
                }

                _partyOn[i].SetActive( _lastPartySlot == curPartySlot );
                _partyOff[i].SetActive( _lastPartySlot != curPartySlot );
            }
        }

        string strCharIdxList = _strPartyCharSlot[(int)_lastPartySlot]; //해당 슬롯의 옵션 불러오기.
        string strMonIdxList = _strPartyMonSlot[(int)_lastPartySlot];

        // Both strings empty means this slot was never saved, since SaveParty writes "0" for an
        // empty side, so UpdateBattleOption is asked to fall back to the general last-lineup
        // options.
        bool isPrevPartyUse = false;
        if( string.IsNullOrEmpty( strCharIdxList ) && string.IsNullOrEmpty( strMonIdxList ) )
        {
            isPrevPartyUse = true;
        }

        // A saved "0" becomes an empty list; it is not a fallback request.
        if( strCharIdxList.Equals( "0" ) )
            strCharIdxList = string.Empty;
        if( strMonIdxList.Equals( "0" ) )
            strMonIdxList = string.Empty;

        UpdateBattleOption( strCharIdxList, strMonIdxList, isPrevPartyUse );
    }

    /// <summary>
    /// Replaces _selectList from comma-separated inventory idx strings and redraws both the lineup
    /// and the bottom lists. With isPrevPartyUse, non-PVP types read characters from the
    /// BattleCharList option, and types other than PVP and boss also read monsters from
    /// BattleMonList. Finding either one marks the lineup as modified at the end, so the save
    /// button offers to store it. long.Parse throws on any entry that is not a number.
    /// </summary>
    protected void UpdateBattleOption( string strCharIdxList, string strMonIdxList, bool isPrevPartyUse )
    {
        _selectList.Clear();

        bool isPrevParty = false; // 이전 편성 값을 가져오는 것인지.
        if( isPrevPartyUse && _battleType != Battle.BattleType.Battle_PVP )
        {
            strCharIdxList = Option.GetOption( Option.OptionType.BattleCharList, string.Empty );
            if( string.IsNullOrEmpty( strCharIdxList ) == false )
            {
                isPrevParty = true;
            }
        }

        List<Int64> characterList = new List<long>();
        if( string.IsNullOrEmpty( strCharIdxList ) == false )
        {
            // Empty entries are dropped, so "12,,34" gives idx 12 and 34.
            string[] strIdxList = strCharIdxList.Split( new string[] { "," }, StringSplitOptions.RemoveEmptyEntries );
            foreach( string strIdx in strIdxList )
            {
                characterList.Add( long.Parse( strIdx ) );
            }
        }

        if( isPrevPartyUse && _battleType != Battle.BattleType.Battle_PVP &&
            _battleType != Battle.BattleType.Battle_BossMonster_Ashwood && 
            _battleType != Battle.BattleType.Battle_BossMonster_Klaudteron )
        {
            strMonIdxList = Option.GetOption( Option.OptionType.BattleMonList, string.Empty );
            if( string.IsNullOrEmpty( strMonIdxList ) == false )
            {
                isPrevParty = true;
            }
        }

        List<Int64> monsterList = new List<long>();
        if( string.IsNullOrEmpty( strMonIdxList ) == false )
        {
            string[] strIdxList = strMonIdxList.Split( new string[] { "," }, StringSplitOptions.RemoveEmptyEntries );
            foreach( string strIdx in strIdxList )
            {
                monsterList.Add( long.Parse( strIdx ) );
            }
        }

        if (0 < characterList.Count)
        {
            // Outside PVP and boss battles, characters already deployed or exploring are taken out
            // of the lineup.
            if (_battleType != Battle.BattleType.Battle_PVP &&
                _battleType != Battle.BattleType.Battle_BossMonster_Ashwood &&
                _battleType != Battle.BattleType.Battle_BossMonster_Klaudteron)
            {
                for (int i = characterList.Count - 1; i >= 0; --i)
                {
                    long idx = characterList[i];

                    if (Global.Instance._GameData._inventory.isCharacterDeploy(idx))
                    {
                        characterList.Remove(idx);
                        continue;
                    }

                    if (Global.Instance._GameData._inventory.isCharacterExplore(idx))
                    {
                        characterList.Remove(idx);
                        continue;
                    }
                }
            }

            // An idx the player no longer owns gives null and is skipped.
            foreach (long idx in characterList)
            {
                Character character = Global.Instance._GameData._inventory.GetCharacterDataOnlyOwner(idx);
                if (character != null)
                    _selectList.Add(character);
            }
        }

        if (0 < monsterList.Count)
        {
            // Monsters already deployed are dropped unless the battle is PVP.
            if (_battleType != Battle.BattleType.Battle_PVP)
            {
                for (int i = monsterList.Count - 1; i >= 0; --i)
                {
                    long idx = monsterList[i];
                    if (Global.Instance._GameData._inventory.isMonsterDeploy(idx))
                    {
                        monsterList.Remove(idx);
                        continue;
                    }
                }
            }

            foreach (long idx in monsterList)
            {
                Monster monster = Global.Instance._GameData._inventory.GetMonsterDataOnlyOwner(idx);
                if (monster != null)
                    _selectList.Add(monster);
            }
        }
        else if (!Tutorial.IsTutorialComplete(DesignTutorial.Group.BattleMonster))
        {
            List<BaseObject> tmpSelectList = new List<BaseObject>();
            tmpSelectList.AddRange(Global.Instance._GameData._inventory.getMonsterList(Inventory.MonsterListSort.Attack, 1, 1));
            foreach (BaseObject select in tmpSelectList)
            {
                DesignMonster designData = (select as Monster).getDesignData();

                if (designData._grade >= 4)
                {
                    Tutorial.CheckTutorial(DesignTutorial.Group.BattleMonster);
                    break;
                }
            }
        }

        // UpdateCharacterList sorts _selectList before InitList marks those entries in the new
        // bottom lists.
        UpdateCharacterList();
        InitList();

        if (isPrevParty)
            OnPartySlotModify();
    }

    /// <summary>
    /// Resets all five slot strings, loads them for the battle type and applies _lastPartySlot. The
    /// dimension tower keeps one lineup in slot 0, boss slots use keys like
    /// BattleBossCharList_{bossId}_{slot}, and PVP uses keys like BattlePvpAttackCharList_{slot}.
    /// Other types leave every slot empty, so UpdatePartySlot falls back to the last-lineup
    /// options. A stored last slot outside 0 to 4 is ignored and the current value is kept.
    /// </summary>
    protected void LoadBattleOption()
    {
        for( int i = 0; i <= (int)ePartySlot.slot5; ++i ) // 옵션을 로드해 오기 전에 옵션을 저장할 변수를 초기화시킨다.
        {
            _strPartyCharSlot[i] = string.Empty;
            _strPartyMonSlot[i] = string.Empty;
        }

        if( _battleType == Battle.BattleType.Battle_DimensionTower )
        {
            _strPartyCharSlot[0] = Option.GetOption( Option.OptionType.BattleDimensionCharList, string.Empty );
            _strPartyMonSlot[0] = Option.GetOption( Option.OptionType.BattleDimensionMonList, string.Empty );
        }
        else if( _battleType == Battle.BattleType.Battle_BossMonster_Ashwood || _battleType == Battle.BattleType.Battle_BossMonster_Klaudteron )
        {
            int lastSlotOpt = Option.GetOption( Option.OptionType.BattleBossLastSlot, 0 );
            if( lastSlotOpt >= (int)ePartySlot.slot1 && lastSlotOpt <= (int)ePartySlot.slot5 )
            {
                _lastPartySlot = (ePartySlot)lastSlotOpt;
            }

            // The boss level is subtracted from _monsterId to build the key, so an id of 1005 with
            // level 5 reads the keys for 1000; SaveParty applies the same rule.
            int bossId = _monsterId;
            var bossMonster = TableManager.Instance.getBossMonster( _monsterId );
            if( bossMonster != null )
            {
                bossId = bossId - bossMonster._level;
            }

            for (int i = (int)ePartySlot.slot1; i <= (int)ePartySlot.slot5; ++i)
            {
                _strPartyCharSlot[i] = Option.GetOption(string.Format("{0}_{1}_{2}", Option.OptionType.BattleBossCharList.ToString(), bossId, i), string.Empty);
                _strPartyMonSlot[i] = Option.GetOption(string.Format("{0}_{1}_{2}", Option.OptionType.BattleBossMonList.ToString(), bossId, i), string.Empty);
            }
        }
        else if( _battleType == Battle.BattleType.Battle_PVP )
        {
            int lastSlotOpt = Option.GetOption( Option.OptionType.BattlePvpAttackLastSlot, 0 );
            if( lastSlotOpt >= (int)ePartySlot.slot1 && lastSlotOpt <= (int)ePartySlot.slot5 )
            {
                _lastPartySlot = (ePartySlot)lastSlotOpt;
            }

            for (int i = (int)ePartySlot.slot1; i <= (int)ePartySlot.slot5; ++i)
            {
                _strPartyCharSlot[i] = Option.GetOption(string.Format("{0}_{1}", Option.OptionType.BattlePvpAttackCharList.ToString(), i), string.Empty);
                _strPartyMonSlot[i] = Option.GetOption(string.Format("{0}_{1}", Option.OptionType.BattlePvpAttackMonList.ToString(), i), string.Empty);
            }
        }
        UpdatePartySlot( _lastPartySlot );
    }

    /// <summary>
    /// For boss and PVP battles, stores the current lineup in the options of _lastPartySlot and
    /// clears the modified state; other types only reset the save button. The last used slot is
    /// stored even when nothing changed. Each side is written as a comma-separated idx list that
    /// skips idx below 1, with "0" for an empty side; for example, characters 12 and 34 and no
    /// monsters give "12,34" and "0". The same strings also go to BattleLastCharList and
    /// BattleLastMonList.
    /// </summary>
    public void SaveParty()
    {
        if(_battleType != Battle.BattleType.Battle_BossMonster_Ashwood &&
            _battleType != Battle.BattleType.Battle_BossMonster_Klaudteron &&
            _battleType != Battle.BattleType.Battle_PVP)
        {
            _isPartySlotModify = false;
            _partyOn[(int)ePartySlot.save].SetActive( !_isPartySlotModify);
            _partyOff[(int)ePartySlot.save].SetActive( _isPartySlotModify);
            return;
        }

        if (_battleType == Battle.BattleType.Battle_BossMonster_Ashwood || _battleType == Battle.BattleType.Battle_BossMonster_Klaudteron)
        {
            Option.SetOption(Option.OptionType.BattleBossLastSlot, (int)_lastPartySlot);
        }
        else if( _battleType == Battle.BattleType.Battle_PVP )
        {
            Option.SetOption(Option.OptionType.BattlePvpAttackLastSlot, (int)_lastPartySlot);
        }

        // Nothing changed since the last load or save, so only the button state is refreshed.
        if (_isPartySlotModify == false)
        {
            _isPartySlotModify = false;
            _partyOn[(int)ePartySlot.save].SetActive(!_isPartySlotModify);
            _partyOff[(int)ePartySlot.save].SetActive(_isPartySlotModify);
            return;
        }            

        string charSaveIdx = string.Empty;
        string monSaveIdx = string.Empty;

        foreach (BaseObject select in _selectList)
        {
            if (select._idx < 1)
                continue;

            if (select is Character ) // 캐릭터
            {
                if(string.IsNullOrEmpty(charSaveIdx))
                    charSaveIdx = string.Format("{0}", select._idx);
                else
                    charSaveIdx = string.Format("{0},{1}", charSaveIdx, select._idx);
                continue;
            }
                
            if (select is Monster )
            {
                if (string.IsNullOrEmpty(monSaveIdx))
                    monSaveIdx = string.Format("{0}", select._idx);
                else
                    monSaveIdx = string.Format("{0},{1}", monSaveIdx, select._idx);
            }
        }

        if (string.IsNullOrEmpty(charSaveIdx))
            charSaveIdx = string.Format("{0}", 0);

        if (string.IsNullOrEmpty( monSaveIdx ))
            monSaveIdx = string.Format("{0}", 0);

        // Keeps the in-memory slot in step with the stored options, so switching back to this slot
        // shows the saved lineup.
        _strPartyCharSlot[(int)_lastPartySlot] = charSaveIdx;
        _strPartyMonSlot[(int)_lastPartySlot] = monSaveIdx;

        if( _battleType == Battle.BattleType.Battle_BossMonster_Ashwood || _battleType == Battle.BattleType.Battle_BossMonster_Klaudteron )
        {
            int bossId = _monsterId;
            var bossMonster = TableManager.Instance.getBossMonster( _monsterId );
            if( bossMonster != null )
            {
                bossId = bossId - bossMonster._level;
            }

            Option.SetOption(string.Format("{0}_{1}_{2}", Option.OptionType.BattleBossCharList.ToString(), bossId, (int)_lastPartySlot), charSaveIdx);
            Option.SetOption(string.Format("{0}_{1}_{2}", Option.OptionType.BattleBossMonList.ToString(), bossId, (int)_lastPartySlot), monSaveIdx);
            Option.SetOption(Option.OptionType.BattleLastCharList, charSaveIdx);
            Option.SetOption(Option.OptionType.BattleLastMonList, monSaveIdx);
        }
        else
        {
            // Only PVP reaches this branch, because the other non-boss types returned at the
            // start.
            Option.SetOption(string.Format("{0}_{1}", Option.OptionType.BattlePvpAttackCharList.ToString(), (int)_lastPartySlot), charSaveIdx);
            Option.SetOption(string.Format("{0}_{1}", Option.OptionType.BattlePvpAttackMonList.ToString(), (int)_lastPartySlot), monSaveIdx);
            Option.SetOption(Option.OptionType.BattleLastCharList, charSaveIdx);
            Option.SetOption(Option.OptionType.BattleLastMonList, monSaveIdx);
        }

        _isPartySlotModify = false;
        _partyOn[(int)ePartySlot.save].SetActive( !_isPartySlotModify );
        _partyOff[(int)ePartySlot.save].SetActive( _isPartySlotModify );
    }

    /// <summary>
    /// Flips the global dimension auto-play flag and its check mark. When the flag is set and auto
    /// play is not running, Message opens the auto-count popup instead of starting.
    /// </summary>
    private void ChangeAutoPlay()
    {
        Global.Instance._GameData._isCheckDimensionPlay = !Global.Instance._GameData._isCheckDimensionPlay;
        _autoPlayCheck.SetActive(Global.Instance._GameData._isCheckDimensionPlay);
    }

    /// <summary>
    /// Only boss battles show the skip box, reading BattleSkip_BossMonster, where "1" means on. For
    /// other types the box is hidden and _isBattleSkip stays false.
    /// </summary>
    private void LoadBattleSkip()
    {
        _isBattleSkip = false;
        if (_battleType == Battle.BattleType.Battle_BossMonster_Ashwood || _battleType == Battle.BattleType.Battle_BossMonster_Klaudteron)
        {
            _battleSkip.SetActive(true);
            _isBattleSkip = Option.GetOption(Option.OptionType.BattleSkip_BossMonster, "0") == "1" ? true:false; 
        }
        else
        {
            _battleSkip.SetActive(false);
        }

        UpdateBattleSkip();
    }

    /// <summary>
    /// Returns while the box is absent or inactive, which covers the essence path, where
    /// _battleSkip is never found, and all non-boss types.
    /// </summary>
    private void UpdateBattleSkip()
    {
        if (null == _battleSkip)
            return;

        if (false == _battleSkip.activeInHierarchy)
            return;

        _battleSkip.transform.Find("CheckOn").gameObject.SetActive(_isBattleSkip);
    }

    /// <summary>
    /// Runs when a start button is pressed. For boss battles it stores the toggle both in the
    /// options and in the global _isBattleSkip; an absent or inactive box leaves both untouched.
    /// </summary>
    private void SaveBattleSkip()
    {
        if (null == _battleSkip)
            return;

        if (false == _battleSkip.activeInHierarchy)
            return;

        if (_battleType == Battle.BattleType.Battle_BossMonster_Ashwood || _battleType == Battle.BattleType.Battle_BossMonster_Klaudteron)
        {
            Option.SetOption(Option.OptionType.BattleSkip_BossMonster, _isBattleSkip? "1":"0");
            //로드된 값에도 저장
            Global.Instance._GameData._isBattleSkip = _isBattleSkip;
        }
        else
        {
            Global.Instance._GameData._isBattleSkip = false;
        }        
    }

    public List<BaseObject> getSelectList()
    {
        return _selectList;
    }

    public Int64 getBossIdx()
    {
        return _bossIdx;
    }

    public int getBossId()
    {
        return _monsterId;
    }

    public int getFindUserId()
    {
        return _finderUserId;
    }

    /// <summary>
    /// Dispatches button presses by the pressed object's name: Close, the Character/Monster list
    /// switch, the three start buttons, AutoPlay, the party slot Off buttons and the skip CheckBox.
    /// </summary>
    public override void Message( UIButton btn )
    {
        if( btn.gameObject.name.Equals("Close") ) // 취소
        {
            // Leaving asks the world manager to run OpenEffect after 0.4 s and tells an open guild
            // boss record popup that the battle was cancelled.
            WorldScene scene = SceneDirector.GetCurScene() as WorldScene;
            if (scene != null)
                scene.GetWorldManager().Invoke("OpenEffect", 0.4f);

            PopupGuildBossRecord popup;
            popup = PopupManager.Instance.GetPopupScript<PopupGuildBossRecord>(PopupManager.PopupType.GuildBossRecord);
            if (null != popup)
                popup.OnBattleCancel();

            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
            return;

        }
        else if( btn.gameObject.name.Equals("Character") || btn.gameObject.name.Equals("Monster"))// 변경
        {
            // Swaps which bottom list is visible and replays its card animation; both switch
            // buttons route here.
            if (_monsterList.gameObject.activeInHierarchy == true)
            {
                _monsterList.gameObject.SetActive(false);
                _characterList.gameObject.SetActive(true);
                _characterList.StartCardAnimation();
            }
            else
            {
                _characterList.gameObject.SetActive(false);
                _monsterList.gameObject.SetActive(true);
                _monsterList.StartCardAnimation();
            }
            return;
        }
        else if (btn.gameObject.name.Equals("Occupy")
            || btn.gameObject.name.Equals("ExpeditionStart")
            || btn.gameObject.name.Equals("DimensionTowerStart")) // 점령
        {
            // The skip choice is saved first, so it persists even if a later check stops the
            // start.
            SaveBattleSkip();

            if (_selectList.Count < 1)
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(53515), InstanceMsg.Position.Center, 1.0f);
                return;
            }

            // A null consume script means this type has no entry cost to check here.
            if(_checkConsumeScript != null )
            {
                // Any result other than result_Completed means the entry cost is not met. Boss battles show
                // their own message.
                CheckConsume.eResult result = _checkConsumeScript.check();
                if ( result != CheckConsume.eResult.result_Completed)
                {
                    if( _battleType == BattleType.Battle_BossMonster_Ashwood || _battleType == BattleType.Battle_BossMonster_Klaudteron)
                    {
                        MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(60412));
                    }else
                    {
                        MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(53503));
                    }
                    return;
                }
            }


            // Choosing any monster while the BattleMonster tutorial is incomplete reports that
            // tutorial.
            if (!Tutorial.IsTutorialComplete(DesignTutorial.Group.BattleMonster))
            {
                foreach (BaseObject select in _selectList)
                {
                    if (select is Monster)
                    {
                        Tutorial.SendTutorial(DesignTutorial.Group.BattleMonster);
                        break;
                    }
                }
            }

            // The scene-changing branches share one pattern: create the request with
            // WebConnector.Instance.Add, split _selectList into character and monster idx lists,
            // store the request in Global.Instance._battleWWWData with _isBattlePVE set, and
            // switch to the Battle scene. A world not in the inventory sends world idx 0, and
            // _closeAds gets its default value when the world has no ads entry.
            if (_battleType == Battle.BattleType.Battle_Occupy_Dungeon)
            {
                World world = Global.Instance._GameData._inventory.GetWorld(_worldId);

                WWWBattleOccupyDungeon param = WebConnector.Instance.Add<WWWBattleOccupyDungeon>();
                param._inputParam._worldIdx = world == null ? 0 : world._idx;
                param._inputParam._worldId = _worldId;
                param._inputParam._findDungeonId = (int)_dungeonIdx;
                Global.Instance._GameData._dungeonAdsList.TryGetValue(_worldId, out param._inputParam._closeAds);

                foreach (BaseObject select in _selectList)
                {
                    if (select is Character)
                    {
                        param._inputParam._charIdxList.Add(select._idx);
                    }
                    else if (select is Monster)
                    {
                        param._inputParam._monIdxList.Add(select._idx);
                    }
                }

                PopupManager.Instance.Close(PopupManager.PopupType.DungeonOccupy, Define.PopupAnimation.Close);
                PopupManager.Instance.Close(PopupManager.PopupType.DungeonFortressOccupy, Define.PopupAnimation.Close);

                Global.Instance._GameData._isBattlePVE = true;
                Global.Instance._battleWWWData = param;
                SceneDirector.ChangeScene("Battle");
            }
            else if (_battleType == Battle.BattleType.Battle_CoercionCancelOccupyDungeon)
            {
                World world = Global.Instance._GameData._inventory.GetWorld(_worldId);

                WWWBattleCoercionCancelOccupyDungeon param = WebConnector.Instance.Add<WWWBattleCoercionCancelOccupyDungeon>();
                param._inputParam._worldIdx = world == null ? 0 : world._idx;
                param._inputParam._worldId = _worldId;
                param._inputParam._findDungeonId = (int)_dungeonIdx;
                Global.Instance._GameData._dungeonAdsList.TryGetValue(_worldId, out param._inputParam._closeAds);

                foreach (BaseObject select in _selectList)
                {
                    if (select is Character)
                    {
                        param._inputParam._charIdxList.Add(select._idx);
                    }
                    else if (select is Monster)
                    {
                        param._inputParam._monIdxList.Add(select._idx);
                    }
                }

                PopupManager.Instance.Close(PopupManager.PopupType.DungeonOccupy, Define.PopupAnimation.Close);
                PopupManager.Instance.Close(PopupManager.PopupType.DungeonFortressOccupy, Define.PopupAnimation.Close);
                PopupManager.Instance.Close(PopupManager.PopupType.DungeonDestroy, Define.PopupAnimation.Close);

                Global.Instance._GameData._isBattlePVE = true;
                Global.Instance._battleWWWData = param;
                SceneDirector.ChangeScene("Battle");
            }
            else if (_battleType == Battle.BattleType.Battle_Catch_Monster)
            {
                // Catching is refused while the monster inventory is full; the event idx and id
                // captured in InitPopup go with the request.
                if(Global.Instance._GameData.isMonsterFull(0) == true)
                {
                    InstanceMsg.Instance.AddMsg(TableManager.String(53522), InstanceMsg.Position.Center, 1.0f);
                    return;
                }

                World world = Global.Instance._GameData._inventory.GetWorld(_worldId);

                WWWBattleCatchMonster param = WebConnector.Instance.Add<WWWBattleCatchMonster>();
                param._inputParam._worldIdx = world == null ? 0 : world._idx;
                param._inputParam._worldId = _worldId;
                param._inputParam._monsterId = _monsterId;
                param._inputParam._monsterEventIdx = _monsterEventIdx;
                param._inputParam._monsterEventId = _monsterEventId;
                foreach (BaseObject select in _selectList)
                {
                    if (select is Character)
                    {
                        param._inputParam._charIdxList.Add(select._idx);
                    }
                    else if (select is Monster)
                    {
                        param._inputParam._monIdxList.Add(select._idx);
                    }
                }
                PopupManager.Instance.Close(PopupManager.PopupType.FindMonster, Define.PopupAnimation.Close);

                Global.Instance._GameData._isBattlePVE = true;
                Global.Instance._battleWWWData = param;
                SceneDirector.ChangeScene("Battle");
            }
            else if (_battleType == Battle.BattleType.Battle_Open_Region)
            {
                World world = Global.Instance._GameData._inventory.GetWorld(_worldId);

                WWWBattleOpenRegion param = WebConnector.Instance.Add<WWWBattleOpenRegion>();
                param._inputParam._worldIdx = world == null ? 0 : world._idx;
                param._inputParam._worldId = _worldId;
                foreach (BaseObject select in _selectList)
                {
                    if (select is Character)
                    {
                        param._inputParam._charIdxList.Add(select._idx);
                    }
                    else if (select is Monster)
                    {
                        param._inputParam._monIdxList.Add(select._idx);
                    }
                }

                PopupManager.Instance.Close(PopupManager.PopupType.Search, Define.PopupAnimation.Close);

                Global.Instance._GameData._isBattlePVE = true;
                Global.Instance._battleWWWData = param;
                SceneDirector.ChangeScene("Battle");
            }
            else if (_battleType == Battle.BattleType.Battle_DungeonEventAttacked)
            {
                // If the dungeon event exists but its time has passed, the popup closes, message
                // 60708 shows, and the dungeon popup matching its type reopens on the State tab.
                // An event not in the dictionary does not block the request.
                if (Global.Instance._GameData._inventory._dicDungeonEvent.ContainsKey(_dungeonIdx) == true)
                {
                    DungeonEvent dungeon = Global.Instance._GameData._inventory._dicDungeonEvent[_dungeonIdx];
                    if (dungeon.isEventTime(true) == false)
                    {
                        PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
                        InstanceMsg.Instance.AddMsg(60708, InstanceMsg.Position.Top, 1.0f);

                        DesignDungeon designDungeon = TableManager.Instance.GetDungeon(dungeon._dungeonId);
                        if (designDungeon._type == DesignDungeon.Type.Normal ||
                            designDungeon._type == DesignDungeon.Type.Special)
                        {
                            PopupDungeon popupDungeon = PopupManager.Instance.Show<PopupDungeon>(PopupManager.PopupType.Dungeon);
                            popupDungeon.InitPopup(_dungeonIdx, false, PopupDungeon.Tab.State);
                        }
                        else if (designDungeon._type == DesignDungeon.Type.Fortress)
                        {
                            PopupDungeonFortress popupFortress = PopupManager.Instance.Show<PopupDungeonFortress>(PopupManager.PopupType.DungeonFortress);
                            popupFortress.InitPopup(_dungeonIdx, false, PopupDungeonFortress.Tab.State);
                        }
                        return;
                    }
                }

                WWWBattleDungeonEventAttacked param = WebConnector.Instance.Add<WWWBattleDungeonEventAttacked>();
                param._inputParam._dungeonIdx = _dungeonIdx;

                // Enemies are sent as design indexes. This foreach casts each entry to Monster,
                // which holds for this type because InitPopup built only Monster objects.
                foreach (Monster monster in _monIdList)
                {
                    param._inputParam._enemyMonsterIDList.Add(monster.getDesignData()._index);
                }

                foreach (BaseObject select in _selectList)
                {
                    if (select is Character)
                    {
                        param._inputParam._charIdxList.Add(select._idx);
                    }
                    else if (select is Monster)
                    {
                        param._inputParam._monIdxList.Add(select._idx);
                    }
                }

                PopupManager.Instance.Close(PopupManager.PopupType.Search, Define.PopupAnimation.Close);

                Global.Instance._GameData._isBattlePVE = true;
                Global.Instance._battleWWWData = param;
                SceneDirector.ChangeScene("Battle");
            }
            else if (_battleType == Battle.BattleType.Battle_Expedition)
            {
                // Outside an active expedition the press does nothing and the popup stays open.
                // Expedition enemies are sent by their idx.
                if(Global.Instance._GameData._expeditionInfo._isExpedition == false)
                {
                    return;
                }
                WWWBattleExpedition param = WebConnector.Instance.Add<WWWBattleExpedition>();
                param._inputParam._dungeonIdx = _dungeonIdx;
                param._inputParam._dungeonId = Global.Instance._GameData._expeditionInfo.GetDungeon(_dungeonIdx)._dungeonId;

                foreach (AliveObject monster in _monIdList)
                {
                    param._inputParam._enemyMonsterIDList.Add(monster._idx);
                }

                foreach (BaseObject select in _selectList)
                {
                    if (select is Character)
                    {
                        param._inputParam._charIdxList.Add(select._idx);
                    }
                    else if (select is Monster)
                    {
                        param._inputParam._monIdxList.Add(select._idx);
                    }
                }

                PopupManager.Instance.Close(PopupManager.PopupType.Search, Define.PopupAnimation.Close);

                Global.Instance._GameData._isBattlePVE = true;
                Global.Instance._battleWWWData = param;
                SceneDirector.ChangeScene("Battle");
            }
            else if (_battleType == BattleType.Battle_BossMonster_Ashwood || 
                _battleType == BattleType.Battle_BossMonster_Klaudteron)
            {
                // Boss battles send the request directly with Req and do not switch scenes here.
                // Starting is blocked once a start was sent or while the item inventory is full.
                // The boss's finder gets a purchase popup with the consume script's gold condition
                // instead of a request.
                if (_isBattleStart == true)
                {
                    return;
                }

                if(Global.Instance._GameData.isItemFull(0) == true)
                {
                    InstanceMsg.Instance.AddMsg(TableManager.String(55702), InstanceMsg.Position.Center, 1.0f);
                    return;
                }
                if (_finderUserId == Global.Instance._GameData._userId)
                {
                    PopupBuySell popup = PopupManager.Instance.Show<PopupBuySell>(PopupManager.PopupType.BuySell);
                    popup.InitPopup(PopupBuySell.eType.battleBossMonster, ((CheckConsumeBattle)_checkConsumeScript).getGoldCondition(), 1);
                    return;
                }

                // The flag is set before SaveParty and the request, so later presses send nothing
                // more; SaveParty stores the lineup used for this fight.
                _isBattleStart = true;
                SaveParty();

                WWWBattleBossMonster param = WebConnector.Instance.Add<WWWBattleBossMonster>();
                param._inputParam._bossIdx = _bossIdx;
                param._inputParam._bossId = _monsterId;
                param._inputParam._finderUserId = _finderUserId;
                foreach (BaseObject select in _selectList)
                {
                    if (select is Character)
                    {
                        param._inputParam._charIdxList.Add(select._idx);
                    }
                    else if (select is Monster)
                    {
                        param._inputParam._monIdxList.Add(select._idx);
                    }
                }

                param.Req();
            }
            else if (_battleType == Battle.BattleType.Battle_Occupy_Essence)
            {
                // Essence battles also call Req directly. The flag is set before the world lookup.
                // When the essence's world is no longer in the inventory, message 102307 shows and
                // OnUpdateEssence closes this popup and the supplier popups.
                if (_isBattleStart == true)
                {
                    return;
                }

                _isBattleStart = true;
                World world = Global.Instance.GetInventory().GetWorldByEssenceIdx(_essence._idx);
                if (world == null)
                {
                    MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 102307, OnUpdateEssence);
                    return;
                }

                WWWBattleOccupyEssence param = WebConnector.Instance.Add<WWWBattleOccupyEssence>();
                param._inputParam._essenceUserId = _essence._owner._userId;
                param._inputParam._worldIdx = world._idx;
                param._inputParam._worldId = world._worldId;
                foreach (BaseObject select in _selectList)
                {
                    if (select is Character)
                    {
                        param._inputParam._charIdxList.Add(select._idx);
                    }
                    else if (select is Monster)
                    {
                        param._inputParam._monIdxList.Add(select._idx);
                    }
                }

                param.Req();
            }
            else if (_battleType == Battle.BattleType.Battle_DimensionTower)
            {
                // Dimension starts check these in order: an ended event tower, a start already
                // sent, a full item inventory, zero tickets (showing the recharge time), pending
                // auto play (opening the auto-count popup), and a lineup under five (asking for
                // confirmation through OnBattleDimension). The request is built only after all of
                // them pass.
                if (Global.Instance._GameData._curDimensionType == DesignDimension.Type.Event)
                {
                    DimensionTowerScene scene = SceneDirector.GetCurScene() as DimensionTowerScene;
                    if(scene != null)
                    {
                        if (scene.CheckEndEventTower())
                            return;
                    }
                }
                if (_isBattleStart == true)
                {
                    return;
                }

                if (Global.Instance._GameData.isItemFull(0) == true)
                {
                    MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 62203);
                    return;
                }

                if (1 > Global.Instance._GameData._dimensionAP)
                {
                    string chargeMsg = string.Format(TableManager.String(64311), Global.Instance._GameData._dimensionAPRemainTime.Minutes, Global.Instance._GameData._dimensionAPRemainTime.Seconds);
                    MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, chargeMsg);
                    return;
                }

                if (Global.Instance._GameData._isAutoDimensionPlay == false && Global.Instance._GameData._isCheckDimensionPlay == true)
                {
                    PopupDimensionTowerAutoCount popup = PopupManager.Instance.Show<PopupDimensionTowerAutoCount>(PopupManager.PopupType.DimensionTower_AutoCount);
                    popup.InitPopup(_dimensionId, PopupDimensionTowerAutoCount.Type.Auto);
                    return;
                }

                if (5 > _selectList.Count)
                {
                    MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, string.Format(TableManager.String(58504), _selectList.Count), OnBattleDimension);
                    return;
                }

                _isBattleStart = true;
                WWWBattleDimension param = WebConnector.Instance.Add<WWWBattleDimension>();
                param._inputParam._dimensionId = _dimensionId;

                foreach (BaseObject select in _selectList)
                {
                    if (select is Character)
                    {
                        param._inputParam._charIdxList.Add(select._idx);
                    }
                    else if (select is Monster)
                    {
                        param._inputParam._monIdxList.Add(select._idx);
                    }
                }

                // The stage of the chosen dimension is kept as the last floor before the scene
                // changes.
                DesignDimension designDimension = TableManager.Instance.GetDimension(_dimensionId);
                Global.Instance._GameData._lastDimensionFloor = designDimension._stage;

                Global.Instance._GameData._isBattlePVE = true;
                Global.Instance._battleWWWData = param;
                SceneDirector.ChangeScene("Battle");
            }

            // Closes the popup after any start branch that did not return, including those that
            // already changed scene or sent a request.
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("AutoPlay"))
        {
            ChangeAutoPlay();
        }
        else if(btn.gameObject.name.Equals("Off")) // 편성 슬롯 변경
        {
            if( _battleType == Battle.BattleType.Battle_BossMonster_Ashwood ||
                _battleType == Battle.BattleType.Battle_BossMonster_Klaudteron ||
                _battleType == Battle.BattleType.Battle_PVP ) // 정해진 배틀 타입일때만 편성 슬롯을 사용.
            {
                // The parent object's name is "Save" or "1" to "5", the same names used when
                // _partyOn was filled.
                string parentName = btn.transform.parent.name;
                if( parentName.Equals("Save") ) // 세이브 버튼 처리.
                {
                    SaveParty();
                    return;
                }

                int partySlotIndex = int.Parse( parentName ) -1 ; // 1 ~ 5 숫자로 이미 설정을 하였기에 -1 을 하여 배열 및 enum 인덱스로 사용.
                if( partySlotIndex < 0 || partySlotIndex > (int)ePartySlot.slot5 )
                    return;

                ePartySlot toPartySlot = (ePartySlot)partySlotIndex;
                UpdatePartySlot( toPartySlot );
            }
        }
        else if( btn.gameObject.name.Equals("CheckBox"))
        {
            // The toggle is only shown here; SaveBattleSkip stores it when a start button is
            // pressed.
            _isBattleSkip = !_isBattleSkip;
            UpdateBattleSkip();
        }
    }

    /// <summary>
    /// Presses the dimension start button through Message, so it runs the same checks as a manual
    /// press.
    /// </summary>
    private void OnAutoPlayDimension()
    {
        UIButton objStart = _dimensionTower.Find("DimensionTowerStart").GetComponent<UIButton>();
        if(objStart != null)
        {
            Message(objStart);
        }
    }

    /// <summary>
    /// MsgBox callback for starting a dimension battle with fewer than five units. Yes sends the
    /// same request as the full-lineup path unless one was already sent, and the box closes for any
    /// answer.
    /// </summary>
    public void OnBattleDimension(GameObject popupObj, UIButton btn)
    {
        if (btn.gameObject.name.Equals("Yes"))
        {
            if (_isBattleStart == true)
            {
                return;
            }

            _isBattleStart = true;
            WWWBattleDimension param = WebConnector.Instance.Add<WWWBattleDimension>();
            param._inputParam._dimensionId = _dimensionId;

            foreach (BaseObject select in _selectList)
            {
                if (select is Character)
                {
                    param._inputParam._charIdxList.Add(select._idx);
                }
                else if (select is Monster)
                {
                    param._inputParam._monIdxList.Add(select._idx);
                }
            }

            DesignDimension designDimension = TableManager.Instance.GetDimension(_dimensionId);
            Global.Instance._GameData._lastDimensionFloor = designDimension._stage;

            Global.Instance._GameData._isBattlePVE = true;
            Global.Instance._battleWWWData = param;
            SceneDirector.ChangeScene("Battle");
        }
        MsgBox.Instance.Close(popupObj);
    }

    /// <summary>
    /// MsgBox callback for when the essence's world is not found: closes this battle popup, both
    /// supplier popups and the box.
    /// </summary>
    public void OnUpdateEssence(GameObject popupObj, UIButton btn)
    {
        PopupManager.Instance.Close(PopupManager.PopupType.Battle, Define.PopupAnimation.Close);
        PopupManager.Instance.Close(PopupManager.PopupType.SupplierOccupy, Define.PopupAnimation.Close);
        PopupManager.Instance.Close(PopupManager.PopupType.SupplierOld, Define.PopupAnimation.Close);
        MsgBox.Instance.Close(popupObj);
    }

    /// <summary>
    /// Writes the enemy total attack, sorts _monIdList and adds a card under each of the five enemy
    /// slots. Monster entries get a monster card; everything else, including empty slots, gets a
    /// character card. Blind entries get an empty card set to hidden, and tooltips are left out for
    /// essence, expedition and PVP battles.
    /// </summary>
    protected virtual void UpdateEnemyList()
    {
        UILabel attackLabel = _enemyForm.FindChild("Attack").GetComponent<UILabel>();
        attackLabel.text = GetEnemyAttack().ToString();

        BaseCard card = null;
        GameObject obj = null;

        // The sort puts characters before monsters and orders each kind by descending average
        // stat, so slot i shows the i-th entry of that order.
        _monIdList.Sort(SortByAvgStatA);

        bool isToolTipEnable = true;
        if (_battleType == Battle.BattleType.Battle_Occupy_Essence || _battleType == Battle.BattleType.Battle_Expedition || _battleType == BattleType.Battle_PVP)
            isToolTipEnable = false;

        for (int i = 0; i < 5; ++i)
        {
            AliveObject obj1 = _monIdList.Count > i ? _monIdList[i] : null;

            if (obj1 is Monster)
            {
                obj = NGUITools.AddChild(_enemyForm.FindChild("Select").GetChild(i).gameObject, _prefabMonsterCard);
                card = obj.GetComponent<MonsterCard>();

                if (obj1 == null)
                {
                    (card as MonsterCard).setCard(null, BaseCard.CardType.Monster_Battle_EnemyMonster);
                }
                else if ((obj1 as Monster)._isBlind)
                {
                    (card as MonsterCard).setCard(null, BaseCard.CardType.Monster_Battle_EnemyMonster);
                    (card as MonsterCard).Hide(true);
                }
                else
                {
                    (card as MonsterCard).setCard(obj1 as Monster, BaseCard.CardType.Monster_Battle_EnemyMonster, false, isToolTipEnable ? _monsterToolTip : null);
                    // For event monsters, SetMonsterEvent receives the event group and whether
                    // this monster's design id is the group's event monster.
                    if (_monsterEventId > 0)
                    {
                        DesignMonsterEventGroup evtData = null;
                        if (TableManager.Instance.GetMonsterEventGroup(_monsterEventId, ref evtData))
                        {
                            (card as MonsterCard).SetMonsterEvent(evtData, evtData._monsterId == obj1._designId);
                        }
                    }
                }
            }
            else
            {
                obj = NGUITools.AddChild(_enemyForm.FindChild("Select").GetChild(i).gameObject, _prefabCard);
                card = obj.GetComponent<CharacterCard>();

                if (obj1 == null)
                {
                    (card as CharacterCard).setCard(null, BaseCard.CardType.Character_Battle_Selected);
                }
                else if ((obj1 as Character)._isBlind)
                {
                    (card as CharacterCard).setCard(null, BaseCard.CardType.Character_Battle_Selected);
                    (card as CharacterCard).Hide(true);
                }
                else
                {
                    (card as CharacterCard).setCard(obj1 as Character, BaseCard.CardType.Character_Battle_Selected, false, isToolTipEnable ? _characterToolTip : null);
                }
            }
        }
    }

    /// <summary>
    /// Redraws the five lineup slots from _selectList and totals their average stats into the
    /// Attack label. Each slot first gets an empty character card; a Character replaces it with a
    /// filled card named by its list index, which the unselect handlers parse back. A Monster card
    /// always goes under the fifth slot, and the slot's empty card is destroyed only when the
    /// lineup is full. Returns early until InitPopup has found _prefabCard and _myForm.
    /// </summary>
    protected virtual void UpdateCharacterList()
    {
        if (null == _prefabCard)
            return;

        if (null == _myForm)
            return;

        UILabel attackLabel = null;
        int attack = 0;

        attackLabel = _myForm.FindChild("Attack").GetComponent<UILabel>();

        Transform character = _myForm.FindChild("Select");
        for (int i = 0; i < 5; ++i)
            Util.RemoveChild(character.GetChild(i), true);

        // Sorting first keeps list indexes equal to slot positions, which the card names rely on.
        // Monsters sort last, so with four characters and one monster the monster sits at index 4,
        // its empty card is destroyed, and its card goes into the fifth slot.
        _selectList.Sort(SortByAvgStatA);

        for (int i = 0; i < 5; ++i)
        {
            BaseObject select = _selectList.Count > i ? _selectList[i] : null;
            if (select != null)
                attack += (select as AliveObject).getAvgStatA();

            GameObject obj = NGUITools.AddChild(character.GetChild(i).gameObject, _prefabCard);
            BaseCard card = obj.GetComponent<CharacterCard>();
            card.setCard(null, BaseCard.CardType.Character_Battle_Selected);

            if (select is Character)
            {
                Destroy(obj);
                obj = NGUITools.AddChild(character.GetChild(i).gameObject, _prefabCard);

                obj.name = i.ToString();
                card = obj.GetComponent<CharacterCard>();
                card.setCard(select, BaseCard.CardType.Character_Battle_Selected, false, _characterToolTip);
                SceneDirector.BuildButtonMessage(obj, this, "UnSelectCard");
            }
            else if (select is Monster)
            {
                if (_selectList.Count == 5)
                {
                    Destroy(obj);
                }

                obj = NGUITools.AddChild(character.GetChild(4).gameObject, _prefabMonsterCard);

                obj.name = i.ToString();
                card = obj.GetComponent<MonsterCard>();
                card.setCard(select, BaseCard.CardType.Monster_BattleScene, false, _monsterToolTip);
                SceneDirector.BuildButtonMessage(obj, this, "UnSelectMonsterCard");
            }
        }

        attackLabel.text = attack.ToString();
    }

    /// <summary>
    /// Callback from the character list. An add to a lineup of five is refused with message 53526,
    /// and the card is unselected in the list again so the list and lineup stay in step; a refused
    /// add does not mark the party as modified. Removing an object that is not in the lineup
    /// changes nothing but still redraws.
    /// </summary>
    protected void SelectCard(BaseObject data, bool isSelect)
    {
        bool isModify = true;

        if( isSelect )
        {
            if (_selectList.Count >= 5)
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(53526), InstanceMsg.Position.Center, 1f);
                _characterList.UnSelect(data._idx);
                isModify = false;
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

        if( isModify )
            OnPartySlotModify();
    }

    /// <summary>
    /// Handles a tap on a lineup card. It is ignored while the list animates; otherwise the card's
    /// name gives the _selectList index, and an index past the end is ignored. Unselecting in the
    /// list and removing through SelectCard keep the bottom list and the lineup in step.
    /// </summary>
    protected void UnSelectCard(UIButton btn)
    {
        if (_characterList.IsCardAnimation())
            return;

        int index = int.Parse(btn.gameObject.name);

        if (index >= _selectList.Count)
            return;

        BaseObject data = _selectList[index];
        _characterList.UnSelect(_selectList[index]._idx);
        SelectCard(data, false);

        OnPartySlotModify(); // 편성에서 일부 카드가 빠지면 편성이 바뀌기에 자동으로 편성을 수정함.
    }
    /// <summary>
    /// Monster-list counterpart of SelectCard; the cap of five counts characters and monsters
    /// together.
    /// </summary>
    protected void SelectMonsterCard(BaseObject data, bool isSelect)
    {
        bool isModify = true;

        if( isSelect )
        {
            if (_selectList.Count >= 5)
            {
                InstanceMsg.Instance.AddMsg(TableManager.String(53526), InstanceMsg.Position.Center, 1f);
                _monsterList.UnSelect(data._idx);
                isModify = false;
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

        if( isModify )
            OnPartySlotModify();
    }

    /// <summary>
    /// Monster counterpart of UnSelectCard, using the index stored in the monster card's name.
    /// </summary>
    protected void UnSelectMonsterCard(UIButton btn)
    {
        if (_monsterList.IsCardAnimation())
            return;

        int index = int.Parse(btn.gameObject.name);

        if (index >= _selectList.Count)
            return;

        BaseObject data = _selectList[index];
        _monsterList.UnSelect(_selectList[index]._idx);
        SelectMonsterCard(data, false);

        OnPartySlotModify(); // 편성에서 일부 카드가 빠지면 편성이 바뀌기에 자동으로 편성을 수정함.
    }

    /// <summary>
    /// Comparison for List.Sort. bool.CompareTo orders false before true, so characters come before
    /// monsters, and within a kind b's average stat is compared with a's to get descending order.
    /// For example, characters at 300 and 500 plus one monster sort as 500, 300, then the monster.
    /// Every entry must be an AliveObject.
    /// </summary>
    protected int SortByAvgStatA(BaseObject a, BaseObject b)
    {
        int sort = 0;

        sort = (a is Monster).CompareTo(b is Monster);
        if (sort == 0)
            sort = (b as AliveObject).getAvgStatA().CompareTo((a as AliveObject).getAvgStatA());

        return sort;
    }
}
