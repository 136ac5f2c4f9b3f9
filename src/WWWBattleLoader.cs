/*
 * Prepares the battle scene's data in one of two ways: it simulates the battle on the device, or
 * it replays a battle the server has already decided. Init first works out the battle type. It
 * takes it from the concrete type of Global.Instance._battleWWWData, or, when there is no request
 * object, from the type already stored in Global.Instance._battleData. For battles that are not
 * server battles, CalcBattle runs at once and keeps its result in _clientOutput. After loading,
 * CompletedLoad either copies that result into the shared _battleData or rebuilds the server
 * battle, checks it against the server and writes the replay back.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

public class WWWBattleLoader : WWWLoader
{
    /// <summary>
    /// Set by Init and read by Init, CalcBattle and CompletedLoad to choose between the local and
    /// server paths and whether AddData runs.
    /// </summary>
    private Battle.BattleType _battleType;
    /// <summary>
    /// Output of the last local simulation; SetClientData copies from it, so it holds data only
    /// after CalcBattle has returned true.
    /// </summary>
    private BattleSimulationParamOutput _clientOutput;
    public WWWBattleLoader()
    {
    }
    /// <summary>
    /// Adds this loader to WebConnector's loader list; the Contains check keeps a second Awake from
    /// adding a duplicate entry.
    /// </summary>
    void Awake()
    {
        if (WebConnector.Instance._WWWLoader.Contains(this) == false)
        {
            WebConnector.Instance._WWWLoader.Add(this);
        }
    }

    /// <summary>
    /// The battle type must be known before the server-battle test, and a failed local simulation
    /// returns before base.Init, so nothing is loaded then. The retry limit is set to zero first.
    /// </summary>
    public override void Init()
    {
        _retryMaxCount = 0;

        // A request object takes priority; without one, the type already in the shared battle
        // output is reused.
        if (null != Global.Instance._battleWWWData)
        {
            this.setBattleType();
        }
        else
        {
            _battleType = Global.Instance._battleData._battleType;
        }

        // CalcBattle runs only for non-server battles because && short-circuits. It returns false
        // for every type but the two test types, so those also reach the popup.
        if (false == Battle.isServerBattle(_battleType) && CalcBattle() == false)
        {
            // An existing network-check popup in a scene-change block or timed state means nothing
            // more is shown and Init stops.
            PopupCheckNet checkNet = PopupManager.Instance.GetPopupScript<PopupCheckNet>(PopupManager.PopupType.CheckNet);

            if (null != checkNet)
            {
                if (checkNet.getState() == PopupCheckNet.eState.ChangeScene_Block)
                {
                    return;
                }
                if (checkNet.getState() == PopupCheckNet.eState.ChangeScene_Time)
                {
                    return;
                }
            }

            // Otherwise a network-check popup is opened in the scene-change state and Init returns
            // without calling base.Init.
            checkNet = PopupManager.Instance.Show<PopupCheckNet>(PopupManager.PopupType.CheckNet, Define.PopupAnimation.Open, true);
            checkNet.InitPopup(PopupCheckNet.eState.ChangeScene, null, string.Empty, 0, 3, string.Empty, WWWErrorCode.CODE.NONE);
            return;
        }

        // For both boss monster types and essence occupation, AddData is not called here, so
        // _LoadDataList keeps whatever it already held when base.Init runs.
        if (_battleType != Battle.BattleType.Battle_BossMonster_Klaudteron
            && _battleType != Battle.BattleType.Battle_BossMonster_Ashwood
            && _battleType != Battle.BattleType.Battle_Occupy_Essence)
        {
            this.AddData();
        }
        base.Init();
    }

    /// <summary>
    /// Replaces the load list with the single battle request kept in
    /// Global.Instance._battleWWWData.
    /// </summary>
    public override void AddData()
    {
        _LoadDataList.Clear();
        _LoadDataList.Add(Global.Instance._battleWWWData);
    }

    /// <summary>
    /// When WWWBattleTest._isOnlyServerData is set, neither the local result copy nor the server
    /// replay happens.
    /// </summary>
    public override void CompletedLoad()
    {
        if (WWWBattleTest._isOnlyServerData == true)
        {
            return;
        }

        if (Battle.isServerBattle(_battleType))
        {
            this.SetServerData();
        }
        else
        {
            this.SetClientData();
        }
    }

    /// <summary>
    /// Matches the request's exact runtime type, so a subclass of one of these request types
    /// matches nothing and leaves _battleType as it was.
    /// </summary>
    private void setBattleType()
    {
        if (typeof(WWWBattleBossMonster) == Global.Instance._battleWWWData.GetType())
        {
            WWWBattleBossMonster battleData = Global.Instance._battleWWWData as WWWBattleBossMonster;
            // Boss ids from 501 through 600 inclusive give the Klaudteron type; any other id, such
            // as 450 or 601, gives Ashwood.
            if(battleData._inputParam._bossId >= 501 && battleData._inputParam._bossId <= 600)
            {
                _battleType = Battle.BattleType.Battle_BossMonster_Klaudteron;
            }
            else
            {
                _battleType = Battle.BattleType.Battle_BossMonster_Ashwood;
            }
        }
        else if (typeof(WWWBattleCatchMonster) == Global.Instance._battleWWWData.GetType())
        {
            _battleType = Battle.BattleType.Battle_Catch_Monster;
        }
        else if (typeof(WWWBattleDungeonEventAttacked) == Global.Instance._battleWWWData.GetType())
        {
            _battleType = Battle.BattleType.Battle_DungeonEventAttacked;
        }
        else if (typeof(WWWBattleExpedition) == Global.Instance._battleWWWData.GetType())
        {
            _battleType = Battle.BattleType.Battle_Expedition;
        }
        else if (typeof(WWWBattleOccupyDungeon) == Global.Instance._battleWWWData.GetType())
        {
            _battleType = Battle.BattleType.Battle_Occupy_Dungeon;
        }
        else if (typeof(WWWBattleOccupyEssence) == Global.Instance._battleWWWData.GetType())
        {
            _battleType = Battle.BattleType.Battle_Occupy_Essence;
        }
        else if (typeof(WWWBattleOpenRegion) == Global.Instance._battleWWWData.GetType())
        {
            _battleType = Battle.BattleType.Battle_Open_Region;
        }
        else if (typeof(WWWBattlePvp) == Global.Instance._battleWWWData.GetType())
        {
            _battleType = Battle.BattleType.Battle_PVP;
        }
        else if (typeof(WWWBattlePvpFriendShip) == Global.Instance._battleWWWData.GetType())
        {
            _battleType = Battle.BattleType.Battle_PVP_FriendShip;
        }
        else if( typeof( WWWBattleTest ) == Global.Instance._battleWWWData.GetType() )
        {
            _battleType = Battle.BattleType.Battle_PVP_TEST;
        }
        else if( typeof( WWWBattleOtherWorldTest ) == Global.Instance._battleWWWData.GetType() )
        {
            _battleType = Battle.BattleType.Battle_Other_TEST;
        }
        else if (typeof(WWWBattleDimension) == Global.Instance._battleWWWData.GetType())
        {
            _battleType = Battle.BattleType.Battle_DimensionTower;
        }
        else if (typeof(WWWBattleDimensionCube) == Global.Instance._battleWWWData.GetType())
        {
            _battleType = Battle.BattleType.Battle_DimensionCube;
        }
        else if (typeof(WWWBattleCoercionCancelOccupyDungeon) == Global.Instance._battleWWWData.GetType())
        {
            _battleType = Battle.BattleType.Battle_CoercionCancelOccupyDungeon;
        }
        else if (typeof(WWWBattleOtherOpenRegion) == Global.Instance._battleWWWData.GetType())
        {
            _battleType = Battle.BattleType.Battle_Other_Open_Region;
        }
        else if (typeof(WWWBattleFortress) == Global.Instance._battleWWWData.GetType())
        {

            WWWBattleFortress battleData = Global.Instance._battleWWWData as WWWBattleFortress;
            // Fortress requests split on _isboss into the boss and non-boss fortress types.
            if (battleData._inputParam._isboss)
            {
                _battleType = Battle.BattleType.Battle_Other_Fortress_Boss;
            }
            else
            {
                _battleType = Battle.BattleType.Battle_Other_Fortress;
            }
         }
    }

    /// <summary>
    /// Runs the test simulation once, or 100 times when WWWBattleTest._isBattle100 is set, each run
    /// on a fresh Battle. Only the two test types are built; any other type, or a failed Start,
    /// returns false. After the loop, the last run's output goes into _clientOutput, and its
    /// winner, time, seed and action count are written onto the request's input parameters.
    /// </summary>
    public bool CalcBattle()
    {
        int repeatCnt = 1;
        if (WWWBattleTest._isBattle100)
        {
            repeatCnt = 100;
        }

        Battle battleSimulation = null;
        BattleSimulationParamInput param = null;

        int winCount = 0;
        int loseCount = 0;
        int drawCount = 0;

        for (int cal = 0; cal < repeatCnt; cal++)
        {
            battleSimulation = null;
            param = null;

            // Player 1 is filled by SetOwnerObject; player 2 comes from the second character and
            // monster index lists. Both sides read their units from the user's own inventory.
            if (_battleType == Battle.BattleType.Battle_PVP_TEST)
            {
                param = (Global.Instance._battleWWWData as WWWBattleTest)._inputParam;
                battleSimulation = new BattlePvpTest();

                this.SetOwnerObject(battleSimulation, param);

                foreach (long charIdx in (param as BattleTestParamInput)._charIdxList2)
                {
                    BattleObject bo = new BattleObject();
                    Character charData = Global.Instance._GameData._inventory.GetCharacterDataOnlyOwner(charIdx).Copy();
                    bo._data = charData;
                    battleSimulation.getPlayer2()._battleObjectList.Add(bo);
                }

                foreach (long monIdx in (param as BattleTestParamInput)._monIdxList2)
                {
                    BattleObject bo = new BattleObject();
                    Monster monData = Global.Instance._GameData._inventory.GetMonsterDataOnlyOwner(monIdx).Copy();
                    bo._data = monData;
                    battleSimulation.getPlayer2()._battleObjectList.Add(bo);
                }

                battleSimulation.Initialize(0, string.Empty, 0, 0, 0, 0, 0, string.Empty, 0, 0, 0, 0, 0, 0);
            }
            else if (_battleType == Battle.BattleType.Battle_Other_TEST)
            {
                param = (Global.Instance._battleWWWData as WWWBattleOtherWorldTest)._inputParam;
                battleSimulation = new BattleOtherTest();

                this.SetOwnerObject(battleSimulation, param);

                foreach (long charIdx in (param as BattleOtherWorldTestParamInput)._charIdxList2)
                {
                    BattleObject bo = new BattleObject();
                    Character charData = Global.Instance._GameData._inventory.GetCharacterDataOnlyOwner(charIdx).Copy();
                    bo._data = charData;
                    battleSimulation.getPlayer2()._battleObjectList.Add(bo);
                }

                foreach (long monIdx in (param as BattleOtherWorldTestParamInput)._monIdxList2)
                {
                    BattleObject bo = new BattleObject();
                    Monster monData = Global.Instance._GameData._inventory.GetMonsterDataOnlyOwner(monIdx).Copy();
                    bo._data = monData;
                    battleSimulation.getPlayer2()._battleObjectList.Add(bo);
                }
                battleSimulation.Initialize(0, string.Empty, 0, 0, 0, 0, 0, string.Empty, 0, 0, 0, 0, 0, 0);
            }
            else
            {
                return false;
            }

            if (battleSimulation.Start() == false)
            {
                return false;
            }

            // Player 1's _win is tallied as 0 draw, 1 win, 2 loss; any other value counts as none.
            // Example: 100 runs with 58 ones, 37 twos and 5 zeros give win 58, lose 37, draw 5.
            if (battleSimulation.getPlayer1()._win == 0)
            {
                drawCount++;
            }
            else if (battleSimulation.getPlayer1()._win == 1)
            {
                winCount++;
            }
            else if (battleSimulation.getPlayer1()._win == 2)
            {
                loseCount++;
            }
        }

        // The tallies cover every run and are stored only in 100-run mode; the fields set below
        // reflect only the last run.
        if (WWWBattleTest._isBattle100)
        {
            WWWBattleTest._isBattle100WinCount = winCount;
            WWWBattleTest._isBattle100LoseCount = loseCount;
            WWWBattleTest._isBattle100DrawCount = drawCount;
        }

        // setResponseData fills the output from the last simulation, whose winners, time, seed and
        // action count are then copied onto the request parameters.
        _clientOutput = new BattleSimulationParamOutput();
        _clientOutput.setResponseData(battleSimulation);
        param._player1Win = battleSimulation._player1._win;
        param._player2Win = battleSimulation._player2._win;
        param._time = (double)_clientOutput._time;
        param._startFightRandomSeed = _clientOutput._startFightRandomSeed;
        param._listCount = _clientOutput._listData.Count;

        Debug.Log("fightRandomSeed : " + param._startFightRandomSeed);

        return true;
    }

    /// <summary>
    /// Fills player 1 in a fixed order: owned characters, then the lord when _lordIdx is positive,
    /// then owned monsters. That order is the units' order in _battleObjectList.
    /// </summary>
    private void SetOwnerObject(Battle battleSimulation, BattleSimulationParamInput param)
    {
        foreach (long charIdx in param._charIdxList)
        {
            BattleObject bo = new BattleObject();
            Character charData = Global.Instance._GameData._inventory.GetCharacterDataOnlyOwner(charIdx).Copy();
            bo._data = charData;
            battleSimulation.getPlayer1()._battleObjectList.Add(bo);
        }

        if (0 < param._lordIdx)
        {
            List<int> activeSkillIdList = new List<int>();
            List<byte> enchantList = new List<byte>();
            LordData _lordData = null;
            // Other-world tests carry their own lord data; every other battle takes the lord from
            // the inventory's other-town parameters.
            if (battleSimulation is BattleOtherTest)
            {
                BattleOtherWorldTestParamInput testParam = (BattleOtherWorldTestParamInput)param;
                _lordData = testParam._lordData;
            }
            else
            {
                _lordData = Global.Instance.GetInventory().GetOtherTownParam()._lordData;
            }

            BattleObject bo = new BattleObject();
            // Ten skill levels are narrowed to bytes and later copied to the ten enchant levels in
            // the same order.
            enchantList.Add((byte)_lordData._skillLevel1);
            enchantList.Add((byte)_lordData._skillLevel2);
            enchantList.Add((byte)_lordData._skillLevel3);
            enchantList.Add((byte)_lordData._skillLevel4);
            enchantList.Add((byte)_lordData._skillLevel5);
            enchantList.Add((byte)_lordData._skillLevel6);
            enchantList.Add((byte)_lordData._skillLevel7);
            enchantList.Add((byte)_lordData._skillLevel8);
            enchantList.Add((byte)_lordData._skillLevel9);
            enchantList.Add((byte)_lordData._skillLevel10);


            activeSkillIdList.Clear();
            activeSkillIdList.Add(_lordData._activeSkillId1);
            activeSkillIdList.Add(_lordData._activeSkillId2);
            activeSkillIdList.Add(_lordData._activeSkillId3);
            activeSkillIdList.Add(_lordData._activeSkillId4);
            activeSkillIdList.Add(_lordData._activeSkillId5);


            // The lord becomes a new Character with grade 7 and the lord's level, index, design
            // id, five active skill ids and ten enchant levels.
            Character data = new Character();
            data._grade = 7;
            data._level = _lordData._level;
            bo._data = data;
            bo._data._idx = _lordData._lordIdx;
            bo._data._designId = _lordData._lordId;
            // data and bo._data are the same object here, so setting skills through either name
            // has the same effect.
            data.SetActiveSkillList(activeSkillIdList);
            bo._data._skill1EnchantLevel = enchantList[0];
            bo._data._skill2EnchantLevel = enchantList[1];
            bo._data._skill3EnchantLevel = enchantList[2];
            bo._data._skill4EnchantLevel = enchantList[3];
            bo._data._skill5EnchantLevel = enchantList[4];
            bo._data._skill6EnchantLevel = enchantList[5];
            bo._data._skill7EnchantLevel = enchantList[6];
            bo._data._skill8EnchantLevel = enchantList[7];
            bo._data._skill9EnchantLevel = enchantList[8];
            bo._data._skill10EnchantLevel = enchantList[9];
            battleSimulation.getPlayer1()._battleObjectList.Add(bo);
        }

        foreach (long monIdx in param._monIdxList)
        {
            BattleObject bo = new BattleObject();
            Monster monData = Global.Instance._GameData._inventory.GetMonsterDataOnlyOwner(monIdx).Copy();
            bo._data = monData;
            battleSimulation.getPlayer1()._battleObjectList.Add(bo);
        }
    }

    /// <summary>
    /// Copies the local result into the shared battle output field by field. Lists are assigned,
    /// not copied, so the output shares them with _clientOutput. Nothing happens when there is no
    /// shared output.
    /// </summary>
    public void SetClientData()
    {
        if (Global.Instance._battleData != null)
        {
            BattleSimulationParamOutput outData = Global.Instance._battleData;

            outData._player1TotalMaxHp = _clientOutput._player1TotalMaxHp;
            outData._player2TotalMaxHp = _clientOutput._player2TotalMaxHp;
            outData._initPlayer1ObjectList = _clientOutput._initPlayer1ObjectList;
            outData._initPlayer2ObjectList = _clientOutput._initPlayer2ObjectList;
            outData._player1AdditionSkillList = _clientOutput._player1AdditionSkillList;
            outData._player2AdditionSkillList = _clientOutput._player2AdditionSkillList;
            outData._time = _clientOutput._time;
            outData._startFightRandomSeed = _clientOutput._startFightRandomSeed;
            outData._player1Obj = _clientOutput._player1Obj;
            outData._player2Obj = _clientOutput._player2Obj;
            outData._win = _clientOutput._win;
            outData._listData = _clientOutput._listData;
            outData._battleDamageMeter = _clientOutput._battleDamageMeter;
        }
    }

    /// <summary>
    /// Rebuilds the server's battle on the client. It picks the Battle subclass for the type,
    /// restores order, seed and both players, recreates each unit at its slot with its hp, and
    /// calls Start. If the replay disagrees with the server, a WWWCheckBattle request carrying both
    /// sides is queued. Finally the output is turned so the user is player 1 and given the replayed
    /// actions, time and damage meter.
    /// </summary>
    public void SetServerData()
    {
        if (Global.Instance._battleData != null)
        {
            BattleSimulationParamOutput outData = Global.Instance._battleData;

            Battle battleSimulation = null;

            // Unit size ratios stay 1.0 unless the dimension cube sets them below.
            decimal player1Ratio = 1.0m;
            decimal player2Ratio = 1.0m;

            if (outData._battleType == Battle.BattleType.Battle_Catch_Monster)
            {
                battleSimulation = new BattleCatchMonster();
            }
            else if (outData._battleType == Battle.BattleType.Battle_Occupy_Dungeon)
            {
                battleSimulation = new BattleOccupyDungeon();
            }
            else if (outData._battleType == Battle.BattleType.Battle_Open_Region)
            {
                battleSimulation = new BattleOpenRegion();
            }
            else if (outData._battleType == Battle.BattleType.Battle_DungeonEventAttacked)
            {
                battleSimulation = new BattleDungeonEventAttacked();
            }
            else if (outData._battleType == Battle.BattleType.Battle_Expedition)
            {
                battleSimulation = new BattleExpedition();
            }
            else if (outData._battleType == Battle.BattleType.Battle_BossMonster_Klaudteron)
            {
                battleSimulation = new BattleBossMonster();
            }
            else if (outData._battleType == Battle.BattleType.Battle_BossMonster_Ashwood)
            {
                battleSimulation = new BattleBossMonster();
            }
            else if (outData._battleType == Battle.BattleType.Battle_PVP)
            {
                battleSimulation = new BattlePvp();
                // The rewards depend on how the match was paid for, which the request carries.
                WWWBattlePvp pvp = Global.Instance._battleWWWData as WWWBattlePvp;
                if (pvp != null)
                    (battleSimulation as BattlePvp)._matchingConsumeType = pvp._inputParam._matchingConsumeType;
            }
            else if (outData._battleType == Battle.BattleType.Battle_PVP_TEST)
            {
                battleSimulation = new BattlePvpTest();
            }
            else if (outData._battleType == Battle.BattleType.Battle_Other_TEST)
            {
                battleSimulation = new BattleOtherTest();
            }
            else if (outData._battleType == Battle.BattleType.Battle_PVP_FriendShip)
            {
                battleSimulation = new BattlePvpFriendShip();
            }
            else if (outData._battleType == Battle.BattleType.Battle_Occupy_Essence)
            {
                battleSimulation = new BattleOccupyEssence();
            }
            else if (outData._battleType == Battle.BattleType.Battle_DimensionTower)
            {
                battleSimulation = new BattleDimensionTower();
            }
            else if (outData._battleType == Battle.BattleType.Battle_DimensionCube)
            {
                battleSimulation = new BattleDimensionCube();

                // Parsed with the invariant culture, so a config value like "1.5" reads as 1.5 on
                // any device locale; a parsed 0 falls back to 1.0.
                player1Ratio = decimal.Parse(TableManager.Instance.GetGameConfig("DIMENSIONCUBESIZERATIO_USER"), CultureInfo.InvariantCulture);
                if(player1Ratio == 0)
                {
                    player1Ratio = 1.0m;
                }

                player2Ratio = decimal.Parse(TableManager.Instance.GetGameConfig("DIMENSIONCUBESIZERATIO_ENEMY"), CultureInfo.InvariantCulture);
                if (player2Ratio == 0)
                {
                    player2Ratio = 1.0m;
                }
            }
            else if(outData._battleType == Battle.BattleType.Battle_CoercionCancelOccupyDungeon)
            {
                battleSimulation = new BattleCoercionCancelOccupyDungeon();
            }

            else if (outData._battleType == Battle.BattleType.Battle_Other_Open_Region)
            {
                battleSimulation = new BattleOtherOpenRegion();
            }

            else if(outData._battleType == Battle.BattleType.Battle_Other_Fortress)
            {
                battleSimulation = new BattleFortress();
            }

            else if (outData._battleType == Battle.BattleType.Battle_Other_Fortress_Boss)
            {
                battleSimulation = new BattleFortressBoss();
            }



            // Order, type and seed come from the server output rather than being chosen on the
            // client.
            battleSimulation._order = outData._order;
            battleSimulation._battleType = outData._battleType;
            battleSimulation._startFightRandomSeed = outData._startFightRandomSeed;

            // Each player is linked to the battle and to the other side as its enemy, and gets the
            // server's industry and union data, user id and addition skills.
            battleSimulation._player1 = battleSimulation.getPlayer1();
            battleSimulation._player1._battle = battleSimulation;
            battleSimulation._player1._industryDataList.AddRange(outData._player1Obj._industryDataList);
            battleSimulation._player1._unionDataList.AddRange(outData._player1Obj._unionDataList);
            battleSimulation._player1._enemyPlayer = battleSimulation.getPlayer2();
            battleSimulation._player1._userId = outData._player1;
            battleSimulation._player1._additionSkillList = outData._player1AdditionSkillList;
            battleSimulation._initPlayer1ObjectList.AddRange(outData._initPlayer1ObjectList);

            battleSimulation._player2 = battleSimulation.getPlayer2();
            battleSimulation._player2._battle = battleSimulation;
            battleSimulation._player2._industryDataList.AddRange(outData._player2Obj._industryDataList);
            battleSimulation._player2._unionDataList.AddRange(outData._player2Obj._unionDataList);
            battleSimulation._player2._enemyPlayer = battleSimulation.getPlayer1();
            battleSimulation._player2._userId = outData._player2;
            battleSimulation._player2._additionSkillList = outData._player2AdditionSkillList;
            battleSimulation._initPlayer2ObjectList.AddRange(outData._initPlayer2ObjectList);

            // Character or monster data whose design id is 0 is set to null before the unit is
            // rebuilt.
            foreach (BattleObject bo in outData._initPlayer1ObjectList)
            {
                if (bo._characterData != null && bo._characterData._designId == 0)
                {
                    bo._characterData = null;
                }
                if (bo._monsterData != null && bo._monsterData._designId == 0)
                {
                    bo._monsterData = null;
                }

                // A new BattleObject is built, but it shares the server object's _data, so the
                // size ratio set below also changes the data inside
                // outData._initPlayer1ObjectList.
                BattleObject battleObject = new BattleObject();
                battleObject._slot = bo._slot;
                battleObject._data = bo._data;
                battleObject._player = battleSimulation.getPlayer1();

                battleObject._data._sizeRatio = player1Ratio;

                // Characters get the owning player's industry and union lists and monsters only
                // the union list; these are the same list objects, not copies.
                if (battleObject._data is Character)
                {
                    battleObject._characterData._industryDataList = battleObject._player._industryDataList;
                    battleObject._characterData._unionDataList = battleObject._player._unionDataList;
                }
                else if (battleObject._data is Monster)
                {
                    battleObject._monsterData._unionDataList = battleObject._player._unionDataList;
                }

                battleObject._player._battle = battleSimulation;
                battleObject._player._enemyPlayer = battleSimulation.getPlayer2();
                battleObject.initialize(battleSimulation._battleType, battleObject._player);
                // initializePosition takes the side (1 here, 2 in the next loop), the unit's slot
                // and that side's unit count.
                battleObject.initializePosition(1, battleObject._slot, outData._initPlayer1ObjectList.Count);
                // Set after both initialize calls, so the server's hp is the last value written.
                battleObject._curHp = bo._curHp;

                // The computed move speed is written onto the server's object, not the new one.
                bo._moveSpeed = (decimal)battleObject._data.getMoveSpeed();

                battleSimulation.getPlayer1()._battleObjectList.Add(battleObject);
            }

            // Same steps for player 2, using player2Ratio, side 2 and player 1 as the enemy.
            foreach (BattleObject bo in outData._initPlayer2ObjectList)
            {
                if (bo._characterData != null && bo._characterData._designId == 0)
                {
                    bo._characterData = null;
                }
                if (bo._monsterData != null && bo._monsterData._designId == 0)
                {
                    bo._monsterData = null;
                }

                BattleObject battleObject = new BattleObject();
                battleObject._slot = bo._slot;
                battleObject._data = bo._data;
                battleObject._player = battleSimulation.getPlayer2();

                battleObject._data._sizeRatio = player2Ratio;

                if (battleObject._data is Character)
                {
                    battleObject._characterData._industryDataList = battleObject._player._industryDataList;
                    battleObject._characterData._unionDataList = battleObject._player._unionDataList;
                }
                else if (battleObject._data is Monster)
                {
                    battleObject._monsterData._unionDataList = battleObject._player._unionDataList;
                }

                battleObject._player._battle = battleSimulation;
                battleObject._player._enemyPlayer = battleSimulation.getPlayer1();
                battleObject.initialize(battleSimulation._battleType, battleObject._player);
                battleObject.initializePosition(2, battleObject._slot, outData._initPlayer2ObjectList.Count);
                battleObject._curHp = bo._curHp;
                bo._moveSpeed = (decimal)battleObject._data.getMoveSpeed();
                battleSimulation.getPlayer2()._battleObjectList.Add(battleObject);
            }

            // If Start fails, the output is left as the server sent it and no check request is
            // made.
            if (battleSimulation.Start() == false)
            {
                Log.Normal("battleSimulateion failed");
                return;
            }
            // Any earlier check request is destroyed first, so WWWCheckBattle.www holds at most
            // one.
            if (null != WWWCheckBattle.www)
            {
                Destroy(WWWCheckBattle.www);
                WWWCheckBattle.www = null;
            }

            // A mismatch is reported when the winners differ or the action list counts differ by
            // more than 100. Example: 1200 server entries against 1050 client entries differ by
            // 150 and are reported. The server's _win is the user's, who is player 2 when _order is set.
            if (System.Math.Abs(outData._listDataCount - battleSimulation._listData.Count) > 100 || outData._win != (battleSimulation._order ? battleSimulation._player2 : battleSimulation._player1)._win)
            {
                WWWCheckBattle.www = WebConnector.Instance.Add<WWWCheckBattle>();
                WWWCheckBattle.www._inputParam._battleTypeServer = outData._battleType;
                WWWCheckBattle.www._inputParam._player1Server = outData._player1;
                WWWCheckBattle.www._inputParam._player2Server = outData._player2;
                WWWCheckBattle.www._inputParam._winServer = outData._win;
                WWWCheckBattle.www._inputParam._timeServer = outData._time;
                WWWCheckBattle.www._inputParam._startFightRandomSeedServer = outData._startFightRandomSeed;
                WWWCheckBattle.www._inputParam._initPlayer1ObjectListServer = outData._initPlayer1ObjectList;
                WWWCheckBattle.www._inputParam._initPlayer2ObjectListServer = outData._initPlayer2ObjectList;
                WWWCheckBattle.www._inputParam._listDataCountServer = outData._listDataCount;

                // The client side of the report comes from a fresh output built from the replay,
                // while the unit lists sent are the replay's live lists.
                BattleSimulationParamOutput tempOutData = new BattleSimulationParamOutput();
                tempOutData._userId = outData._player1;
                tempOutData.setResponseData(battleSimulation);

                WWWCheckBattle.www._inputParam._battleTypeClient = tempOutData._battleType;
                WWWCheckBattle.www._inputParam._player1Client = tempOutData._player1;
                WWWCheckBattle.www._inputParam._player2Client = tempOutData._player2;
                WWWCheckBattle.www._inputParam._winClient = tempOutData._win;
                WWWCheckBattle.www._inputParam._timeClient = tempOutData._time;
                WWWCheckBattle.www._inputParam._startFightRandomSeedClient = tempOutData._startFightRandomSeed;
                WWWCheckBattle.www._inputParam._initPlayer1ObjectListClient = battleSimulation.getPlayer1()._battleObjectList;
                WWWCheckBattle.www._inputParam._initPlayer2ObjectListClient = battleSimulation.getPlayer2()._battleObjectList;
                WWWCheckBattle.www._inputParam._listDataCountClient = tempOutData._listDataCount;

            }

            // When _order is set, the user is player 2 on the server, so ids, names, total max hp
            // and initial unit lists swap to make the user player 1. Example: player ids 10 and 20
            // become 20 and 10. The replay's unit lists are crossed to match.
            if (battleSimulation._order == true)
            {
                int tmpIdx = outData._player1;
                outData._player1 = outData._player2;
                outData._player2 = tmpIdx;

                string tmpName = outData._player1Name;
                outData._player1Name = outData._player2Name;
                outData._player2Name = tmpName;

                decimal tmpMaxHp = outData._player1TotalMaxHp;
                outData._player1TotalMaxHp = outData._player2TotalMaxHp;
                outData._player2TotalMaxHp = tmpMaxHp;

                List<BattleObject> tmpPlayer1 = outData._initPlayer1ObjectList;
                outData._initPlayer1ObjectList = outData._initPlayer2ObjectList;
                outData._initPlayer2ObjectList = tmpPlayer1;

                outData._player1Obj._battleObjectList = battleSimulation._player2._battleObjectList;
                outData._player2Obj._battleObjectList = battleSimulation._player1._battleObjectList;
            }
            else
            {
                outData._player1Obj._battleObjectList = battleSimulation._player1._battleObjectList;
                outData._player2Obj._battleObjectList = battleSimulation._player2._battleObjectList;
            }

            // The replay's time, damage meter and actions replace the server's; the action list is
            // cleared and refilled, so outData keeps its own list object.
            outData._time = battleSimulation._time;
            outData._battleDamageMeter = battleSimulation._battleDamageMeter;
            outData._listData.Clear();
            outData._listData.AddRange(battleSimulation._listData);
        }
    }

}
