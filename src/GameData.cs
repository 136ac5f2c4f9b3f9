/*
 * Holds the client's game state for the current player: currencies, action points, storage
 * expansion counts, PvP, expedition, dimension and visiting-world data. Several currency setters
 * refresh the active scene's top bar, and gold, accumulated cash and accumulated real money also
 * log an analytics cohort whenever the value moves into a different bracket. The PvP, dimension,
 * auction and explore AP getters add or apply recovery that Util computes from a stored start
 * time, so what they return depends on the clock. Init clears most transient fields, and
 * SetExpeditionInfo fills _expeditionInfo one step per call, switching to the World scene from
 * step 8.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class GameData
{
    public GameData()
    {
    }
    // common
    public int _userId;
    public string _userName;
    /// <summary>
    /// Assigning this field directly skips every side effect of the _gold setter, including the
    /// cohort log, scene refresh and mission progress.
    /// </summary>
    public long gold;               // 게임머니
    /// <summary>
    /// The setter buckets the old and the new amount into the same brackets and logs COHORT_2 only
    /// when the bracket changes. Example: 90000 to 120000 moves from bracket 5 to 10 and logs
    /// "gold_10"; 60000 to 95000 stays in 5 and logs nothing. Exactly 50000 already counts as
    /// bracket 5, because only values below 50000 give 0.
    /// </summary>
    public long _gold
    {
        get { return gold; }
        set
        {
            // This check guards only the cohort logging; the store, scene refresh and gain check
            // below run even when the same value is assigned again.
            if (gold != value)
            {
                int iOldCohort = 0;
                if (gold < 50000) { iOldCohort = 0; }
                else if (gold <= 100000) { iOldCohort = 5; }
                else if (gold <= 300000) { iOldCohort = 10; }
                else if (gold <= 500000) { iOldCohort = 30; }
                else if (gold <= 1000000) { iOldCohort = 50; }
                else if (gold <= 3000000) { iOldCohort = 100; }
                else if (gold <= 5000000) { iOldCohort = 300; }
                else if (gold <= 10000000) { iOldCohort = 500; }
                else if (gold <= 30000000) { iOldCohort = 1000; }
                else if (gold <= 50000000) { iOldCohort = 3000; }
                else if (gold > 50000000) { iOldCohort = 5000; }

                int iNewCohort = 0;
                if (value < 50000) { iNewCohort = 0; }
                else if (value <= 100000) { iNewCohort = 5; }
                else if (value <= 300000) { iNewCohort = 10; }
                else if (value <= 500000) { iNewCohort = 30; }
                else if (value <= 1000000) { iNewCohort = 50; }
                else if (value <= 3000000) { iNewCohort = 100; }
                else if (value <= 5000000) { iNewCohort = 300; }
                else if (value <= 10000000) { iNewCohort = 500; }
                else if (value <= 30000000) { iNewCohort = 1000; }
                else if (value <= 50000000) { iNewCohort = 3000; }
                else if (value > 50000000) { iNewCohort = 5000; }

                if (iOldCohort != iNewCohort)
                {
                    AnalyticsIntegration.Instance.LogCustomCohort((int)CohortVariable.COHORT_2, "gold_" + iNewCohort.ToString());
                }
            }

            // The value is stored before the scenes refresh, so any read of _gold during
            // UpdateTopInfo returns the new amount.
            gold = value;

            
            // Gold refreshes both the world and the other-world top bar, while the other currency
            // setters refresh only WorldScene.
            WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
            if (worldScene != null)
            {
                worldScene.UpdateTopInfo();
            }
            OtherWorldScene otherWorldScene = SceneDirector.GetCurScene() as OtherWorldScene;
            if (otherWorldScene != null)
            {
                otherWorldScene.UpdateTopInfo();
            }

            // _beforeMoney remembers the gold last seen here, so only increases are reported.
            // Example: _beforeMoney 1000 and gold set to 1500 sends 500 as Get_Gold progress;
            // setting 800 afterwards sends nothing and just moves _beforeMoney to 800.
            if (_beforeMoney != gold)
            {
                if (_beforeMoney < gold)
                {
                    // The gain is a long difference narrowed to int for the progress call.
                    int getMoney = (int)(gold - _beforeMoney);
                    WWWMissionProgress.SendProgress(DesignMission.Condition.Get_Gold, getMoney, false);
                    // 연맹퀘스트 : 캐쉬소유
                    UnionManager.Instance.CheckHave_Gold(Global.Instance._GameData._gold);
                }

                // Updated on increases and decreases alike, so the next gain is measured from the
                // latest balance.
                _beforeMoney = gold;
            }
        }
    }
    /// <summary>
    /// Cash changes refresh only the WorldScene top bar and are not bucketed for analytics.
    /// </summary>
    int cash;
    public int _cash
    {
        get { return cash; }
        set
        {
            cash = value;

            WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
            if (worldScene != null)
            {
                worldScene.UpdateTopInfo();
            }
        }
    }
    int eventCash;
    public int _eventCash
    {
        get { return eventCash; }
        set
        {
            eventCash = value;

            WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
            if (worldScene != null)
            {
                worldScene.UpdateTopInfo();
            }
        }
    }
    /// <summary>
    /// Public backing field; writing it directly bypasses the cohort logging in _accumCash.
    /// </summary>
    public int accumCash;
    /// <summary>
    /// Brackets: below 10000 gives 0, then 1, 3, 5, 10, 30, 50, 100, 300, 500 at the upper limits
    /// 30000 through 10000000, and 1000 above 10000000. Example: 25000 to 40000 moves from 1 to 3
    /// and logs "cash_3" under COHORT_3.
    /// </summary>
    public int _accumCash
    {
        get { return accumCash; }
        set
        {
            if (accumCash != value)
            {
                int iOldCohort = 0;
                if (accumCash < 10000) { iOldCohort = 0; }
                else if (accumCash <= 30000) { iOldCohort = 1; }
                else if (accumCash <= 50000) { iOldCohort = 3; }
                else if (accumCash <= 100000) { iOldCohort = 5; }
                else if (accumCash <= 300000) { iOldCohort = 10; }
                else if (accumCash <= 500000) { iOldCohort = 30; }
                else if (accumCash <= 1000000) { iOldCohort = 50; }
                else if (accumCash <= 3000000) { iOldCohort = 100; }
                else if (accumCash <= 5000000) { iOldCohort = 300; }
                else if (accumCash <= 10000000) { iOldCohort = 500; }
                else if (accumCash > 10000000) { iOldCohort = 1000; }

                int iNewCohort = 0;
                if (value < 10000) { iNewCohort = 0; }
                else if (value <= 30000) { iNewCohort = 1; }
                else if (value <= 50000) { iNewCohort = 3; }
                else if (value <= 100000) { iNewCohort = 5; }
                else if (value <= 300000) { iNewCohort = 10; }
                else if (value <= 500000) { iNewCohort = 30; }
                else if (value <= 1000000) { iNewCohort = 50; }
                else if (value <= 3000000) { iNewCohort = 100; }
                else if (value <= 5000000) { iNewCohort = 300; }
                else if (value <= 10000000) { iNewCohort = 500; }
                else if (value > 10000000) { iNewCohort = 1000; }

                if (iOldCohort != iNewCohort)
                {
                    AnalyticsIntegration.Instance.LogCustomCohort((int)CohortVariable.COHORT_3, "cash_" + iNewCohort.ToString());
                }
            }

            accumCash = value;
        }
    }
    int accumRealMoney;
    /// <summary>
    /// Uses the same brackets and the same COHORT_3 slot as _accumCash; only the "realMoney_"
    /// prefix of the logged value tells the two apart.
    /// </summary>
    public int _accumRealMoney
    {
        get { return accumRealMoney; }
        set
        {
            if (accumRealMoney != value)
            {
                int iOldCohort = 0;
                if (accumRealMoney < 10000) { iOldCohort = 0; }
                else if (accumRealMoney <= 30000) { iOldCohort = 1; }
                else if (accumRealMoney <= 50000) { iOldCohort = 3; }
                else if (accumRealMoney <= 100000) { iOldCohort = 5; }
                else if (accumRealMoney <= 300000) { iOldCohort = 10; }
                else if (accumRealMoney <= 500000) { iOldCohort = 30; }
                else if (accumRealMoney <= 1000000) { iOldCohort = 50; }
                else if (accumRealMoney <= 3000000) { iOldCohort = 100; }
                else if (accumRealMoney <= 5000000) { iOldCohort = 300; }
                else if (accumRealMoney <= 10000000) { iOldCohort = 500; }
                else if (accumRealMoney > 10000000) { iOldCohort = 1000; }

                int iNewCohort = 0;
                if (value < 10000) { iNewCohort = 0; }
                else if (value <= 30000) { iNewCohort = 1; }
                else if (value <= 50000) { iNewCohort = 3; }
                else if (value <= 100000) { iNewCohort = 5; }
                else if (value <= 300000) { iNewCohort = 10; }
                else if (value <= 500000) { iNewCohort = 30; }
                else if (value <= 1000000) { iNewCohort = 50; }
                else if (value <= 3000000) { iNewCohort = 100; }
                else if (value <= 5000000) { iNewCohort = 300; }
                else if (value <= 10000000) { iNewCohort = 500; }
                else if (value > 10000000) { iNewCohort = 1000; }

                if (iOldCohort != iNewCohort)
                {
                    AnalyticsIntegration.Instance.LogCustomCohort((int)CohortVariable.COHORT_3, "realMoney_" + iNewCohort.ToString());
                }
            }

            accumRealMoney = value;
        }
    }
    short actionPoint;                      // AP
    /// <summary>
    /// Like cash, an AP change refreshes only the WorldScene top bar.
    /// </summary>
    public short _actionPoint
    {        
        get { return actionPoint;  }
        set
        {
            actionPoint = value;

            WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
            if (worldScene != null)
            {
                worldScene.UpdateTopInfo();
            }
        }
    }
    
    [NonSerialized]            
    short pvpActionPoint;                   // PvP AP현재값
    /// <summary>
    /// The getter returns the stored base plus the recovery that Util derives from
    /// _pvpActionPointUpdateTime; the base is not updated, so every read recomputes the sum. The
    /// inputs are read through Global.Instance._GameData, not this instance. The setter stores only
    /// the base.
    /// </summary>
    public short _pvpActionPoint            // PvP AP 현재값 + AP회복
    {
        get
        {
            short resultAP = 0;
            DateTime resultTime = new DateTime();
            Util.getPvpActionPointTime(Global.Instance._GameData._pvpActionPointUpdateTime, Global.Instance._GameData.pvpActionPoint, ref resultAP, ref resultTime);

            return (short)(pvpActionPoint + resultAP);
        }
        set { pvpActionPoint = value; }
    }
    public DateTime _pvpActionPointUpdateTime; // PvP Ap가 회복되기 시작한 시간
    /// <summary>
    /// Makes the same Util call as _pvpActionPoint but returns its TimeSpan and discards the
    /// recovered AP and time.
    /// </summary>
    public TimeSpan _pvpActionPointRemainTime // PvP AP 회복 남은시간
    {
        get {
            short resultAP = 0;
            DateTime resultTime = new DateTime();                    
            return Util.getPvpActionPointTime(Global.Instance._GameData._pvpActionPointUpdateTime, Global.Instance._GameData.pvpActionPoint, ref resultAP, ref resultTime); 
        }
    }

    [NonSerialized]
    short dimensionAP;          // dimension AP 현재값
    /// <summary>
    /// Follows the PvP AP pattern: stored base plus recovery computed from _dimensionAPUpdateTime
    /// via the global GameData, recomputed on every read.
    /// </summary>
    public short _dimensionAP       // dimension AP 현재값 + AP회복
    {
        get
        {
            short resultAP = 0;
            DateTime resultTime = new DateTime();
            Util.getDimensionAPTime(Global.Instance._GameData._dimensionAPUpdateTime, Global.Instance._GameData.dimensionAP, ref resultAP, ref resultTime);

            return (short)(dimensionAP + resultAP);
        }
        set { dimensionAP = value; }
    }
    public DateTime _dimensionAPUpdateTime; // dimension AP가 회복되기 시작한 시간
    /// <summary>
    /// Remaining recovery time from the same Util call as _dimensionAP; the ref outputs are
    /// discarded.
    /// </summary>
    public TimeSpan _dimensionAPRemainTime // dimension AP 회복 남은시간
    {
        get
        {
            short resultAP = 0;
            DateTime resultTime = new DateTime();
            return Util.getDimensionAPTime(Global.Instance._GameData._dimensionAPUpdateTime, Global.Instance._GameData.dimensionAP, ref resultAP, ref resultTime);
        }
    }
    public short _dimensionLastFloor;       // 차원의 틈 마지막 층수

    public bool _isGeneralStoreRefresh;
    public DateTime _createTime;
    public DateTime _lastLogoutTime;
    // inventory
    public short _characterStorageMax;          // 인벤토리 캐릭터 확장 횟수
    public short _monsterStorageMax;            // 인벤토리 몬스터 확장 횟수
    public short _itemStorageMax;               // 인벤토리 아이템 확장 횟수

    public int honorPoint;
    public int _honorPoint
    {
        get { return honorPoint; }
        set
        {
            honorPoint = value;

            WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
            if (worldScene != null)
            {
                worldScene.UpdateTopInfo();
            }
        }
    }
    public int _maxHonorPoint;
    public int _industryPoint;
    public int _maxIndustryPoint;
    public int _guildId;
    public string _guildName;
    public bool _isEstablishUnion;      // 연맹 의결권을 가지고 있는가?
    [NonSerialized]
    short auctionActionPoint;               // 경매장 AP
    /// <summary>
    /// Unlike the other AP getters, this one writes back: when Util reports a positive resultAP,
    /// that value replaces the stored AP rather than being added to it, and the update time moves
    /// to resultTime. Example: stored 2 with resultAP 3 returns 3 and keeps 3. With resultAP 0 the
    /// stored value is returned unchanged.
    /// </summary>
    public short _auctionActionPoint
    {
        get
        {
            short resultAP = 0;
            DateTime resultTime = new DateTime();
            Util.getAuctionActionPointTime(Global.Instance._GameData._auctionActionPointUpdateTime, Global.Instance._GameData.auctionActionPoint, ref resultAP, ref resultTime);

            if (0 <resultAP)
            {
                auctionActionPoint = resultAP;
                _auctionActionPointUpdateTime = resultTime;
            }

            return auctionActionPoint; 
        }
        set { auctionActionPoint = value; }
    }
    public DateTime _auctionActionPointUpdateTime;
    /// <summary>
    /// Computes the remaining time from the stored fields without writing them back, so reading
    /// _auctionActionPoint first can change what this returns.
    /// </summary>
    public TimeSpan _auctionActionPointRemainTime
    {
        get
        {
            short resultAP = 0;
            DateTime resultTime = new DateTime();

            TimeSpan ts = Util.getAuctionActionPointTime(Global.Instance._GameData._auctionActionPointUpdateTime, Global.Instance._GameData.auctionActionPoint, ref resultAP, ref resultTime);
            return ts;
        }
    }
        [NonSerialized]
    int exploreActionPoint;                 // 캐릭터 탐험 AP
    /// <summary>
    /// An int counterpart of the PvP AP pattern: stored base plus recovery computed from
    /// _exploreActionPointUpdateTime on each read.
    /// </summary>
    public int _exploreActionPoint
    {
        get
        {
            int resultAP = 0;
            DateTime resultTime = new DateTime();
            Util.getExploreAPTime(Global.Instance._GameData._exploreActionPointUpdateTime, Global.Instance._GameData.exploreActionPoint, ref resultAP, ref resultTime);

            return exploreActionPoint + resultAP;
        }
        set 
        {
            exploreActionPoint = value;
        }
    }    
    public DateTime _exploreActionPointUpdateTime;
    public TimeSpan _exploreActionPointRemainTime
    {
        get
        {
            int resultAP = 0;
            DateTime resultTime = new DateTime();

            return Util.getExploreAPTime(Global.Instance._GameData._exploreActionPointUpdateTime, Global.Instance._GameData.exploreActionPoint, ref resultAP, ref resultTime);
        }
    }
    [NonSerialized]
    short industryActionPoint;              // 산업 AP
    public short _industryActionPoint
    {
        get { return industryActionPoint; }
        set { industryActionPoint = value; }
    }
    [NonSerialized]
    bool pushEnable;                        // PUSH Enable
    public bool _pushEnable
    {
        get { return pushEnable; }
        set { pushEnable = value; }
    }
    public byte _pvpRefreshCount; // PvP 새로고침 횟수
    public PresentBook _presentBook; //선물 목록
    public Currency _currency = new Currency();
    // x2 battle bg sound
    public bool _isBattlePVE = true;
    public bool _pushWorldBossEnable = true;                        // World Boss PUSH Enable
    public bool _isPvpAutoSave = true;

    /// <summary>
    /// The constructor argument sets only the initial capacity; the queue can still grow past five
    /// entries.
    /// </summary>
    public Queue<long> _pvpMatchingQueue = new Queue<long>(5);

    // inventory
    public Inventory _inventory = new Inventory();

    // 기타정보
    public curRumor _curRumor = new curRumor();

    // pvp
    public DateTime _getPvpRankTime = new DateTime();
    public PvpInfo _prevPvpInfo = new PvpInfo();
    public PvpInfo _curPvpInfo = new PvpInfo();

    public PvpParty _pvpParty = new PvpParty();

    // 기타
    public bool _isGuest;                    // 방문 모드
    public long _otherWorldIdx;             // 방문하는 세계의 IDX
    public int _otherWorldID;             // 방문하는 곳의 EXCEL ID
    public long _otherWorldCityIdx;        // 방문할 도시의 IDX
    public int _otherWorldCityID;        // 방문할 도시의 EXCEL ID
    public int _focusOtherWorldTileID; // 방문할 타일의 TILE ID
    public List<FortressReward> _fortressRewardList = new List<FortressReward>();     // 요새 점령시 받는 보상
    public List<BattleOpenRegionMonsterPramOutPutData> _fortressGetMonsterList = new List<BattleOpenRegionMonsterPramOutPutData>();     // 요새 점령시 받는 몬스터

    public long _openfortressIdx;       // 열린 요새 주인공
    public int _fortressNeutralizationID;   // 열린 요새 타일 ID

    public bool _otherWorldIsNew;           // 방문하는 유저가 처음 방문 유무    
    public PopupMonsterGet.eType _getMonsterType;
    public bool _missMonster;
    public int _missMonsterId;
    public long _occupyDungeonIdx;       // 전투후 탐험점령이 있을시 점령 이벤트로 넘어가는 던전 IDX
    public int _occupyEssenceId;      // 전투후 탐험점령이 있을시 점령에 사용된 정수 IDX
    public long _occupyEssenceCount;      // 전투후 탐험점령이 있을시 점령에 사용된 정수 갯수    
    public long _occupyEssenceIdx;    // 전투후 탐험점령이 있을시 점령에 사용된 정수 IDX

    public long _effectAfterOccupyDungeonIdx; // 전투 후 구덩이 이펙트가 생성된 던전 Idx. 씬 넘어가서 구덩이에 이펙트 붙임.

    public bool _isNextWorldSceneShowEffect;    // 다음 세계맵 씬에서 몬스터 획득 연출 출력 유무

    public long _dungeonEventAttackedIdx;   // 유저가 공격당한 던전 이펙트 출력 위치

    public int _worldOpenRegionID;     // 열린 서킷 ID
    public List<int> _getMonsterIDList = new List<int>();    // 서버에서 전투중 얻은 몬스터 ID List

    // 가챠
    public int _gachaId;            // 뽑기 Index    
    public List<long> _gachaResultList = new List<long>();      // 뽑기 결과 리스트
    public PopupShop.Tab _initShopTab = PopupShop.Tab.TabCharacterGacha;    // 인게임 상점 진입시 시작 할 탭

    // Expedition
    public bool _isHonorChange;
    public bool _isFirstHonorUp;
    public int _prevHonorPoint;
    public bool _isRankChange;
    public int _prevRankPoint;
    public int _curRankPoint;
    public int _worldMapTopInstanceMsg;
    public bool _isWorldPvpPopup;

    public bool _isExepdition;
    
    public List<ExpeditionReward> _rewardList = new List<ExpeditionReward>();
    public bool _isExpeditionQuick;
    public string _expeditionQuick_userName = string.Empty;
    public int _expeditionQuick_dungeonId;
    public int _expeditionQuick_honorPoint;
    public string _aosPublicKey = string.Empty;
    public string _aosPayLoad = string.Empty;
    
    public bool _newIndustryPoint;
    public ExpeditionInfo _expeditionInfo = new ExpeditionInfo();
    public int _isWorldGuildDetailPopup;
    
    public bool _isOtherWorldFromIncomeRanking;
    public bool _isOtherWorldFromLevelRanking;
    public bool _isFirstWorld = true;

    public long _beforeMoney;
    public bool _isBattleLoseTutorial;

    /// <summary>
    /// Besides this instance, Init also resets Global.Instance._isBackToLogin,
    /// WWWExploreWorld._prevExplore and the UnionManager singleton. Gold, cash, action points,
    /// storage counts and the PvP info are not touched and keep their values.
    /// </summary>
    public void Init()
    {
        Global.Instance._isBackToLogin = false;
        WWWExploreWorld._prevExplore = false;
        _userId = 0;
        _userName = string.Empty;
        _inventory.Clear();        
        _expeditionInfo.Clear();
        _getMonsterType = PopupMonsterGet.eType.none;
        _getMonsterIDList.Clear();
        _missMonster = false;
        _missMonsterId = 0;
        // _presentBook is left null after Init, so readers must handle a missing present list.
        _presentBook = null;
        // 전투 정수 초기화
	    _occupyDungeonIdx = 0;
	    _occupyEssenceId = 0;
	    _occupyEssenceCount = 0;
        _occupyEssenceIdx = 0;
        _effectAfterOccupyDungeonIdx = 0;
        _isNextWorldSceneShowEffect = false;
        _dungeonEventAttackedIdx = 0;

        _worldOpenRegionID = 0;

        // 가챠리스트 초기화
        _gachaId = 0;
        _gachaResultList.Clear();

        // 인게임 상점 initial 탭 초기화
        _initShopTab = PopupShop.Tab.TabCharacterGacha;

        // Expedition 초기화
        _isHonorChange = false;
        _isFirstHonorUp = false;
        _prevHonorPoint = 0;
        _isRankChange = false;
        _prevRankPoint = 0;
        _curRankPoint = 0;
        _worldMapTopInstanceMsg = 0;
        _isWorldPvpPopup = false;

        _isExepdition = false;
        _rewardList.Clear();
        _isExpeditionQuick = false;
        _expeditionQuick_dungeonId = 0;
        _expeditionQuick_userName = string.Empty;
        _expeditionQuick_honorPoint = 0;
        _newIndustryPoint = false;
        
        _isOtherWorldFromIncomeRanking = false;
        _isOtherWorldFromLevelRanking = false;

        _isFirstWorld = true;

        // With _beforeMoney at 0, the next increase of _gold reports the whole balance as a gain.
        // For example, setting 20000 sends 20000 as Get_Gold progress.
        _beforeMoney = 0;
        _isBattleLoseTutorial = false;

        // Restores the same values the field initializers give, so the world view starts as it did
        // at construction.
        _lastWorldScale = -1;
        _lastWorldPos = Vector3.zero;

        _lastDimensionFloor = 0;
        _openDimensionFloor = 0;
        _isDimension = false;
        _dimensionFirstFloor = false;
        _dimensionRewardList.Clear();
        _curDimensionType = DesignDimension.Type.dm1;

        // PVP 연습전
        ResetAutoPVP();
        // 차원의 틈 자동진행
        ResetAutoDimensionPlay();

        _playDimensionCubeID = 0;
        _dimensionCubeAP = 0;
        _dimensionCompleteList.Clear();
        _dimensionCubeCheckTime = new DateTime();
        _dimensionCubeRewardList.Clear();

        _coercionCancelOccupyDungeonID = 0;
        _coercionCancelOccupyDungeonWin = false;

        // 간이탐험광고 초기화
        _dungeonAdsList.Clear();

        // 몬스터 이벤트 초기화
        _monsterEventList.Clear();
        _isQuickExpedition = false;
        _lstExpeditionQuickDungeonId.Clear();

        // 연맹
        UnionManager.Instance.clear();
        //강제점령 초기화
        _isGuest = false;
        _otherWorldIdx = 0;
        _otherWorldID = 0;
        _otherWorldCityIdx = 0;
        _otherWorldCityID = 0;
        _focusOtherWorldTileID = 0;

        // 요새
        _openfortressIdx = 0;       // 열린 요새 주인공
        _fortressNeutralizationID = 0;   // 열린 요새 타일 ID        
        _fortressRewardList.Clear();     // 요새 점령시 받는 보상
        _fortressGetMonsterList.Clear(); // 요새 점령시 받는 몬스터

        _otherWorldIsNew = false;

        // 이벤트: 미스틱스킨 타일에 숨겨진 보상 획득
        _randomboxEventOpenList.Clear();

        // 탐험: 전투 스킵 기능 추가
        _isBattleSkip = false;

        // 던전 몬스터 필터
        _dungeonMonsterConditionFilter = 0;
        _dungeonMonsterAttributeFilter = 0;

        // 마법 부여 초기화
        _enchantItemFailList.Clear();
    }
    /// <summary>
    /// The capacity is the configured default plus one configured extension per purchase. Example:
    /// default 100, extension 10 and _characterStorageMax 3 give 130. Convert.ToInt16 throws if a
    /// config value cannot be converted or if the sum leaves the short range.
    /// </summary>
    public short getCharacterInventoryMax()
    {
        short inventoryMax = System.Convert.ToInt16(TableManager.Instance.GetGameConfig("INVENTORY_DEFAULT"));
        short extendMax = System.Convert.ToInt16(TableManager.Instance.GetGameConfig("INVENTORY_EXTEND"));

        short result = System.Convert.ToInt16(inventoryMax + (extendMax * _characterStorageMax));
        return result;
    }
	/// <summary>
	/// Returns true when the current count plus addCount would reach or exceed the capacity.
	/// Example: max 130, 125 held and addCount 5 gives 130 &gt;= 130, so true; addCount 4 gives
	/// false.
	/// </summary>
	public bool isCharacterFull(int addCount = 0)
	{
		int max = getCharacterInventoryMax();
		int count = _inventory.GetCharacterCount() + addCount;
		if(count >= max)
		{
			return true;
		}
		return false;
	}
    /// <summary>
    /// Same formula as the character capacity, using the monster config keys and
    /// _monsterStorageMax.
    /// </summary>
    public short getMonsterInventoryMax()
    {
        short inventoryMax = System.Convert.ToInt16(TableManager.Instance.GetGameConfig("MONSTERINVENTORY_DEFAULT"));
        short extendMax = System.Convert.ToInt16(TableManager.Instance.GetGameConfig("MONSTERINVENTORY_EXTEND"));

        short result = System.Convert.ToInt16(inventoryMax + (extendMax * _monsterStorageMax));
        return result;
    }
	/// <summary>
	/// Same test as isCharacterFull, against the monster count and capacity.
	/// </summary>
	public bool isMonsterFull(int addCount = 0)
	{
		int max = getMonsterInventoryMax();
		int count = _inventory.GetMonsterCount() + addCount;
		if(count >= max)
		{
			return true;
		}
		return false;
	}
    /// <summary>
    /// Same formula, using the item config keys and _itemStorageMax.
    /// </summary>
    public short getItemInventoryMax()
    {
        short inventoryMax = System.Convert.ToInt16(TableManager.Instance.GetGameConfig("ITEMINVENTORY_DEFAULT"));
        short extendMax = System.Convert.ToInt16(TableManager.Instance.GetGameConfig("ITEMINVENTORY_EXTEND"));

        short result = System.Convert.ToInt16(inventoryMax + (extendMax * _itemStorageMax));
        return result;
    }
	/// <summary>
	/// Same test, against the item count and capacity.
	/// </summary>
	public bool isItemFull(int addCount = 0)
	{
		int max = getItemInventoryMax();
		int count = _inventory.GetItemCount() + addCount;
		if(count >= max)
		{
			return true;
		}
		return false;
	}

    /// <summary>
    /// Each response carries one step, matched by value rather than by the order of the branches: 1
    /// sets the owner, 2 the characters, 3 the monsters, 4 the worlds, 5 the dungeons and events, 6
    /// the towns, 7 the town state and 8 the industries. Steps with no branch store nothing. The
    /// response type is applied only once the step reaches 8.
    /// </summary>
    public void SetExpeditionInfo(GetWorldUserParamOutput response)
    {
        byte step = response._step;
        byte type = response._type;
        if (step == 1)
        {
            _expeditionInfo._userId = response._otherUserId;
            _expeditionInfo._userName = response._userName;
            _expeditionInfo._honorPoint = response._honorPoint;
        }
        else if (step == 2)
        {
            _expeditionInfo.setCharacterListData(response._charList);
        }
        else if (step == 3)
        {
            _expeditionInfo.setMonsterListData(response._monList);
        }
        else if (step == 4)
        {
            _expeditionInfo.setWorldListData(response._worldList);
        }
        else if (step == 6)
        {
            _expeditionInfo.setTownListData(response._townList);
        }
        else if (step == 7)
        {
            _expeditionInfo._townState.SetTownState(response._townState);
        }
        else if (step == 5)
        {
            // Merges the three event kinds into one list in a fixed order: attacked first, then
            // collapse, then strike. The dungeon list is set before this list.
            List<DungeonEvent> list = new List<DungeonEvent>();
            foreach (DungeonEventAttacked attacked in response._attackedList)
            {
                list.Add(attacked);
            }
            foreach (DungeonEventCollapse collapse in response._collapseList)
            {
                list.Add(collapse);
            }
            foreach (DungeonEventStrike strike in response._strikeList)
            {
                list.Add(strike);
            }
            _expeditionInfo.setDungeonListData(response._dungeonList);
            _expeditionInfo.setDungeonEventListData(list);
        }
        else if (step == 8)
        {
            _expeditionInfo.setIndustryListData(response._industryList);
        }

        // Any step of 8 or more, including values with no data branch, marks the expedition as
        // active and changes to the World scene, so step 8 has to arrive last.
        if (step >= 8)
        {
            _expeditionInfo._isExpedition = true;
            _expeditionInfo._type = (ExpeditionInfo.eType)type;
            SceneDirector.ChangeScene("World");
        }
    }


    //////////////////////////////////////////////
    // 미션 빠른 공지
    public List<MissionQuickNoticeData> _missionQuickNoticeData = new List<MissionQuickNoticeData>();

    // 공급소 빠른 공지
    public List<SupplierQuickNoticeData> _supplierQuickNoticeData = new List<SupplierQuickNoticeData>();

    // 연맹 빠른 공지
    public List<UnionQuickNoticeData> _unionNotiDataList = new List<UnionQuickNoticeData>();

    // World ( scale, vector )
    public float _lastWorldScale = -1;
    public Vector3 _lastWorldPos = Vector3.zero;

    // Rumor
    public class curRumor
    {
        public DesignRumorSchedule _rumorSchedule;        
        public DateTime _RecvDate = new DateTime();
    }

    /// <summary>
    /// The setters cast these to int for LogCustomCohort; gold uses COHORT_2, while accumulated
    /// cash and real money both use COHORT_3.
    /// </summary>
    public enum CohortVariable
    {
        COHORT_1 = 0,
        COHORT_2 = 1,
        COHORT_3 = 2,
    }

    //차원의 틈
    public List<Item> _dimensionRewardList = new List<Item>();
    public Dictionary<short, GetDimensionFloorListPramOutPutData> _dimensionFloorList = new Dictionary<short, GetDimensionFloorListPramOutPutData>();
    public List<GetDimensionGuildListPramOutPutData> _dimensionGuildList = new List<GetDimensionGuildListPramOutPutData>();
    public DesignDimension.Type _curDimensionType = DesignDimension.Type.dm1;
    /// <summary>
    /// Cleared by ResetAutoDimensionPlay, which Init calls.
    /// </summary>
    public Dictionary<int, Item> _sumDimensionRewardList = new Dictionary<int, Item>();
    public List<int> _dimensionCompleteList = new List<int>();
    public int _lastDimensionFloor;
    public int _openDimensionFloor;
    
    // 강제점령 - 강제점령 포기시 사용정보 처리
    public int _coercionCancelOccupyDungeonID;
    public bool _coercionCancelOccupyDungeonWin;

    public List<Item> _dimensionCubeRewardList = new List<Item>();

    // CalendarNoticeTime
    public DateTime _getNoticeTime = new DateTime(1970, 1, 1);

    public bool _isDimension;
    public bool _dimensionFirstFloor;

    //경매장 필터정보
    public AuctionFilter _auctionFilter = new AuctionFilter();

    // 탐험 광고
    public Dictionary<int, long> _dungeonAdsList = new Dictionary<int, long>();

    // 몬스터 이벤트
    public Dictionary<int, MonsterEventData> _monsterEventList = new Dictionary<int, MonsterEventData>();

    // 자동출진 정보
    public List<int> _lstExpeditionQuickDungeonId = new List<int>();
    
    // 자동전투
    public bool _isQuickExpedition;
    
    // 자동 PVP
    public bool _isAutoPVP;
    public bool _isAutoPVPStart;
    public int _autoPVPCount;
    public int _autoPVPWinCount;
    public int _autoPVPLoseCount;
    public int _autoPVPDrawCount;
    /// <summary>
    /// Init calls this, so an automatic PvP run stops with zeroed counters at each Init.
    /// </summary>
    public void ResetAutoPVP()
    {
        _isAutoPVP = false;
        _isAutoPVPStart = false;
        _autoPVPCount = 0;
        _autoPVPWinCount = 0;
        _autoPVPLoseCount = 0;
        _autoPVPDrawCount = 0;

        
    }

    // 차원의틈 자동진행
    public bool _isCheckDimensionPlay;
    public bool _isAutoDimensionPlay;
    public int _autoDimensionPlayCount;
    public int _autoCurDimensionPlayCount;

    public int _playDimensionCubeID;
    public int _dimensionCubeAP;
    public DateTime _dimensionCubeCheckTime;
    /// <summary>
    /// Clears the automatic dimension counters and the summed reward dictionary together; Init
    /// calls it as well.
    /// </summary>
    public void ResetAutoDimensionPlay()
    {
        _isCheckDimensionPlay = false;
        _isAutoDimensionPlay = false;
        _autoDimensionPlayCount = 0;
        _autoCurDimensionPlayCount = 0;
        _sumDimensionRewardList.Clear();        
    }
    /// <summary>
    /// Compares calendar dates only and drops the time of day. Example: a check at 23:50 and a
    /// current time of 00:10 the next day give one day, so true, although only 20 minutes passed.
    /// The same day or an earlier curTime gives false. After Init the check time is the default
    /// DateTime, so any current date returns true.
    /// </summary>
    public bool CheckGetDimentionCube(DateTime curTime)
    {
        DateTime newCurTime = new DateTime(curTime.Year, curTime.Month, curTime.Day);
        DateTime cubeTime = new DateTime(_dimensionCubeCheckTime.Year, _dimensionCubeCheckTime.Month, _dimensionCubeCheckTime.Day);

        TimeSpan ts = newCurTime - cubeTime;

        if (ts.Days > 0)
            return true;

        return false;
    }

    //  x2 숨겨진 아이템 상자 보상, 던전에서 몬스터 발견 관련 리소스.
    //  Client
    public bool GetEventMonsterData(int worldId, out MonsterEventData eventData)
    {
        MonsterEventData data = null;
        World world = Global.Instance.GetInventory().GetWorld(worldId);
        if (Global.Instance._GameData._monsterEventList.TryGetValue(worldId, out data))
        {
            DesignMonsterEventGroup designMonsterEvent = null;
            TableManager.Instance.GetMonsterEventGroup(data._eventId, ref designMonsterEvent);
            
            // 몬스터 이벤트가 스폰된 몬스터와 실 데이터 몬스터가 다른경우 제거
            if ( world._findMonsterId != designMonsterEvent._monsterId )
            {
                _monsterEventList.Remove(worldId);
                eventData = null;
                return false;
            }
            eventData = data;
            return true;
        }
        eventData = null;
        return false;
    }

    // 탐험: 전투 스킵
    public bool _isBattleSkip;
    public bool _isCheckCampReport;

    // 던전 몬스터 필터
    public byte _dungeonMonsterConditionFilter;
    public byte _dungeonMonsterAttributeFilter;

    // 마법 부여 실패 리스트
    public Dictionary<long, EnchantItemFailListPramOutPutData> _enchantItemFailList = new Dictionary<long, EnchantItemFailListPramOutPutData>();

    // 아이템 상자 보상 획득 리스트
    public Dictionary<int, RandomboxEventPramOutPutData> _randomboxEventOpenList = new Dictionary<int, RandomboxEventPramOutPutData>();
}
