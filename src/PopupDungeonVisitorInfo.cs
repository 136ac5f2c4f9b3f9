/*
 * Shows which adventurer types a dungeon attracts and how many, as a combined view, one view per
 * stored monster and a dungeon-only view. InitPopup reads the dungeon and its three monster slots,
 * builds the monster cards, fills the header with the demand total and dungeon state, collects the
 * built facilities, then opens the combined tab. ChangeTab is the one path for switching views: it
 * highlights the chosen tab, has Calculation rebuild _curAdventurerList for that tab, and
 * recreates one row per adventurer with positive demand. Card clicks and header buttons all lead
 * into ChangeTab.
 */
using System.Collections.Generic;
using System;

using UnityEngine;


public class PopupDungeonVisitorInfo : PopupBase
{
    /// <summary>
    /// Monster1 to Monster3 are consecutive, so slot index i (0 to 2) maps to Monster1 + i in both
    /// InitPopup and SelectMonsterCard.
    /// </summary>
    public enum Tab
    {
        SumVisitor,             // 모든 마물의 요구사항을 합친 전체 방문자
        Monster1,               // 1번 보관함에 들어있는 마물이 요구하는 방문자
        Monster2,               // 2번 보관함에 들어있는 마물이 요구하는 방문자
        Monster3,               // 3번 보관함에 들어있는 마물이 요구하는 방문자
        BasicVisitor,           // 마물과 관계없이 던전만의 능력치로 요구하는 방문자
        /// <summary>
        /// Not a real tab. It is the starting value of _curTab, so the first ChangeTab call is
        /// never skipped by the same-tab check.
        /// </summary>
        Max
    }

    private Dungeon                                 _dungeon                    = null;
    private DesignDungeon                           _designDungeon              = null;
    private Transform                               _topInfo                    = null;
    private GameObject                              _prefabVisitorInfoSet       = null;
    private UIScrollView                            _scrollView                 = null;
    private UIGrid                                  _grid                       = null;
    /// <summary>
    /// Used only as sprite templates: ChangeTab copies their atlas and sprite name onto each
    /// facility slot to show whether it is built.
    /// </summary>
    private UISprite                                _isFacility                 = null;
    private UISprite                                _noFacility                 = null;

    private Tab                                     _curTab                     = Tab.Max;
    /// <summary>
    /// Format string for the Demand label, which takes the total demand and the dungeon size.
    /// </summary>
    private string                                  _formatDemand               = string.Empty;
    private List<int>                               _facilityList               = new List<int>();      // 현재 건설되어 있는 시설 목록
    /// <summary>
    /// Rebuilt by Calculation on every tab change. Keyed by adventurer index, so rows come out in
    /// ascending index order whatever order the demand tables use.
    /// </summary>
    private SortedDictionary<int, PopupTownStatInfo.Adventurer> _curAdventurerList  = new SortedDictionary<int, PopupTownStatInfo.Adventurer>();
    
    /// <summary>
    /// Filled in InitPopup with one highlight object per tab. Dictionary.Add throws on a repeated
    /// key, so InitPopup must run only once per popup.
    /// </summary>
    Dictionary<Tab, GameObject>                     _selectObject               = new Dictionary<Tab, GameObject>();
    
    public PopupDungeonVisitorInfo() { }

    // 초기화
    public void InitPopup(long dungeonIdx)
    {
        // Everything below needs the dungeon to exist. The design data and widgets cached here are
        // reused by ChangeTab and Calculation.
        _dungeon            = Global.Instance.GetInventory().GetDungeon(dungeonIdx);
        _designDungeon      = _dungeon.GetDesignDungeon();
        _topInfo            = transform.FindChild("TopInfo");
        _prefabVisitorInfoSet = ResManager.GetObject("Prefab/Object/", "Prefab_VisitorInfoSet");
        _scrollView         = transform.FindChild("BottomInfo").FindChild("ScrollView").GetComponent<UIScrollView>();
        _grid               = _scrollView.transform.FindChild("VisitorInfoSet").GetComponent<UIGrid>();
        _isFacility         = transform.FindChild("BottomInfo").FindChild("Desc").FindChild("IsFacility").GetComponent<UISprite>();
        _noFacility         = transform.FindChild("BottomInfo").FindChild("Desc").FindChild("NoFacility").GetComponent<UISprite>();

        UILabel label       = null;
        UISprite icon       = null;
        UIButton button     = null;

        // 마물
        List<long> monIdx           = new List<long> { _dungeon._monSlot1, _dungeon._monSlot2, _dungeon._monSlot3 };
        int sumBonus                = 0;
        // Per-slot demand after the penalty. It stays 0 for an empty slot, so sumBonus counts only
        // placed monsters.
        int[] monBonus              = new int[monIdx.Count];
        GameObject original         = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
        Monster monData             = null;
        DesignMonster designData    = null;
        DesignMonsterConditionPenalty[] penalty     = new DesignMonsterConditionPenalty[monIdx.Count];
        Transform cardParent        = null;
        // Every slot gets a card, empty or not, so all three card positions and their highlight
        // objects always exist.
        for (int i = 0; i < monIdx.Count; ++i )
        {
            monBonus[i]         = 0;
            monData             = Global.Instance.GetInventory().GetMonsterData(monIdx[i]);
            cardParent          = _topInfo.FindChild("Card" + (i + 1)).FindChild("PositionCard" + (i + 1));
            GameObject cardobj  = NGUITools.AddChild(cardParent.gameObject, original);
            // The card is named by its slot index (0, 1 or 2). SelectMonsterCard parses this name
            // back to choose Monster1 + index.
            cardobj.name        = i.ToString();

            MonsterCard card    = cardobj.GetComponent<MonsterCard>();
            card.setCard(monData, BaseCard.CardType.Monster_Dungeon_VisitorInfo, false);
            SceneDirector.BuildButtonMessage(cardobj, this, "SelectMonsterCard");

            // 선택될 시에 노출될 오브젝트를 저장
            _selectObject.Add((Tab)(Tab.Monster1 + i), cardobj.transform.FindChild("On").FindChild("Select").gameObject);

            // 마물을 배치하지 않았다면 계산 할 필요 없음
            if (null == monData)
                continue;

            // 마물 상태에 대한 페널티 수치
            penalty[i]          = monData.GetDesignMonsterConditionPenalty(_dungeon);

            // 수요에 대한 계산
            designData          = monData.getDesignData();
            monBonus[i]         = designData._maxAdventurerValue;

            // 인기에 따른 보너스
            if (Global.Instance._GameData._inventory.isPopularMonster(designData._index))
                monBonus[i]     += designData._maxAdventurerPopularValue;
            
            // The penalty is on a 10000 scale, and 0.005 is added before truncating. Example: base
            // 100 plus a popular bonus of 20 with penalty 8500 gives 120 * 8500 / 10000 = 102.0,
            // which truncates to 102.
            monBonus[i]         = (int)System.Math.Truncate(monBonus[i] * penalty[i]._penalty / 10000d + 0.005);

            // 켠디션 패널티가 적용된 수요 수치
            sumBonus            += monBonus[i];
        }

        // 던전의 스타일에 대한 계산
        int style               = _dungeon.GetStyle();
        // The dungeon's style is added to the monsters' total. The state ratio below is sumBonus /
        // size * 100, truncated: sumBonus 150 with size 200 gives 75, the value passed to
        // GetDungeonState.
        sumBonus                += style;

        // 던전의 전체 레벨에 대한 계산
        int size                = _dungeon.GetSize();

        // (요구 수치 / 던전 레벨) * 100
        int state               = (int)System.Math.Truncate((double)sumBonus / (double)size * 100d + 0.005);

        // 던전 상태
        DesignDungeonState designState      = TableManager.Instance.GetDungeonState(state);

        // 방문자 관련 정보들..
        label                   = _topInfo.FindChild("State").GetComponent<UILabel>();
        label.text              = TableManager.String(designState._name);
        
        label                   = _topInfo.FindChild("Demand").GetComponent<UILabel>();
        // Read only while the cache is empty, so later calls still format from the original
        // placeholders and not from text that was already formatted.
        if (string.IsNullOrEmpty(_formatDemand))
            _formatDemand       = label.text;
        label.text              = string.Format(_formatDemand, sumBonus, size);
        
        cardParent              = _topInfo.FindChild("SumVisitor");
        // The combined and dungeon-only tabs use fixed header objects. Their Select children join
        // the monster cards' highlights in _selectObject.
        _selectObject.Add(Tab.SumVisitor, cardParent.FindChild("Select").gameObject);
        button                  = cardParent.GetComponent<UIButton>();
        icon                    = cardParent.FindChild("DungeonIcon").GetComponent<UISprite>();
        // SetDungeonIcon fills the combined tab's icon and its button from the dungeon's design
        // data.
        _designDungeon.SetDungeonIcon(icon, button);

        cardParent              = _topInfo.FindChild("BasicVisitor");
        _selectObject.Add(Tab.BasicVisitor, cardParent.FindChild("Select").gameObject);

        // 현재 건설 되어 있는 시설들..
        // TownStatInfo의 _facilityList를 활용해도 되나, 마물에 대한 수요를 계산할 필요가 없이 시설정보만 필요함...
        List<Town> townFacilityList     = Global.Instance.GetInventory().GetTownFacilityList();
        // Town entries can repeat a facility id, so only the first of each id is kept. ChangeTab
        // only checks membership in this list.
        foreach (Town town in townFacilityList)
        {
            // 이미 존재하는 시설은 넣지 않음..
            if (_facilityList.Contains(town._facilityId))
                continue;

            _facilityList.Add(town._facilityId);
        }

        // Must come last, because it relies on _selectObject, _facilityList and the widgets set
        // above.
        ChangeTab(Tab.SumVisitor);
    }

    /// <summary>
    /// Rebuilds the visitor list for the chosen tab. Choosing the tab already shown does nothing,
    /// so repeated clicks cause no rebuild.
    /// </summary>
    public void ChangeTab(Tab tab)
    {
        // 이전과 같은 화면이기에 갱신시킬 필요가 없음.
        if (_curTab == tab)
            return;

        _curTab         = tab;

        // 선택 됨을 갱신
        foreach(KeyValuePair<Tab, GameObject> kEy in _selectObject)
            kEy.Value.SetActive(_curTab == kEy.Key);

        // 계산 처리
        Calculation();

        // 리스트 리셋..
        Util.RemoveChild(_grid.transform, true);

        // 리스트 추가
        List<int> facilityIdList        = null;
        // Entries whose demand is below 1, for instance from a zero value in a demand table, get
        // no row.
        foreach (KeyValuePair<int, PopupTownStatInfo.Adventurer> kEy in _curAdventurerList)
        {
            // 요구량이 없으면 패스..
            if (1 > kEy.Value._demand)
                continue;

            DesignAdventurer designAdventurer   = TableManager.Instance.GetAdventurer(kEy.Key);

            // 리스트 추가
            GameObject newobj   = NGUITools.AddChild(_grid.gameObject, _prefabVisitorInfoSet);

            // 방문자 이름
            UILabel label       = newobj.transform.FindChild("Name").GetComponent<UILabel>();
            label.text          = TableManager.String(designAdventurer._name);

            // 방문자 지원 수요
            label               = newobj.transform.FindChild("Count").GetComponent<UILabel>();
            label.text          = string.Format("{0}", kEy.Value._demand);

            // 시설 리스트 처리
            Transform setParent = newobj.transform.FindChild("FacilitySet");
            // Facility ids are the keys of the adventurer's demand table, taken in that
            // dictionary's enumeration order.
            facilityIdList      = new List<int>(designAdventurer._demandFacilityList.Keys);
            // The row prefab has six facility slots named 1 to 6. Slots beyond the adventurer's
            // facility count are hidden, and facilities past the sixth are not shown.
            for (int i = 1; i <= 6; i++)
            {
                Transform facility  = setParent.FindChild(string.Format("{0}", i));

                if (i <= facilityIdList.Count)
                {
                    facility.gameObject.SetActive(true);

                    // facilityIdList is 0-based while slot names start at 1, hence i - 1.
                    DesignFacility designFacility   = TableManager.Instance.GetFacility(facilityIdList[(i - 1)]);
                    
                    // 현재 건설 되어있는 시설인지 체크
                    if ( _facilityList.Contains(designFacility._index) )
                    {
                        // Built facilities take the look of the IsFacility sprite, and the rest
                        // take that of NoFacility.
                        UISprite initIcon       = facility.GetComponent<UISprite>();
                        initIcon.atlas          = _isFacility.atlas;
                        initIcon.spriteName     = _isFacility.spriteName;
                    }
                    else
                    {
                        UISprite setIcon        = facility.GetComponent<UISprite>();
                        setIcon.atlas           = _noFacility.atlas;
                        setIcon.spriteName      = _noFacility.spriteName;                        
                    }

                    label       = facility.FindChild("Label").GetComponent<UILabel>();
                    label.text  = TableManager.String(designFacility._name);                        
                }
                else
                {
                    facility.gameObject.SetActive(false);
                }
            }
        }

        // Runs after all rows are added, so the grid lays them out in one pass; the scroll view
        // then returns to its start.
        _grid.Reposition();
        _scrollView.ResetPosition();
    }

    // 탭에 대한 처리..
    private void Calculation()
    {
        // Cleared first so a tab switch never carries demand over from the previous view.
        _curAdventurerList.Clear();

        // 기본 방문자 계산 처리
        int basicDemand     = _designDungeon._style + _designDungeon._growStyle * _dungeon._extend;        // 기본 수요
        // Dungeon-only capacity grows with the dungeon's extend count: style 10, growStyle 5 and
        // extend 2 give 20.
        int basicSize       = basicDemand;                                                                  // 전체 크기
        int curSize         = basicSize;

        // The dungeon's own demand appears in the combined tab and the dungeon-only tab, never in
        // a single-monster tab.
        if (_curTab == Tab.BasicVisitor || _curTab == Tab.SumVisitor)
        {
            // Capacity is handed out greedily in table order, and each adventurer gets its table
            // value or whatever capacity is left. Example: capacity 20 over values 8, 15 and 6
            // gives 8, then 12, then the loop stops because nothing remains.
            foreach (KeyValuePair<int, int> kEy in _designDungeon._adventurerList)
            {
                // 이미 던전에 대한 모든 수요가 채워 졌다면 더 이상 처리하지 않음
                if (1 > curSize)
                    break;

                PopupTownStatInfo.Adventurer newInfo    = new PopupTownStatInfo.Adventurer();
                newInfo._index          = kEy.Key;

                // 수요량 > 기준량
                if (kEy.Value <= curSize)
                    newInfo._demand     = kEy.Value;
                // 수요량 <= 기준량
                else
                    newInfo._demand     = curSize;

                // curSize only falls, and the check above ends the loop once it drops below 1.
                curSize                 -= newInfo._demand;

                _curAdventurerList.Add(newInfo._index, newInfo);
            }
        }

        // 기본 방문자만 확인하는 경우라면 아래 계산 할 필요 없음
        if (_curTab == Tab.BasicVisitor)
            return;

        // 마물에 대한 계산
        List<Monster> monList           = new List<Monster>();
        // A slot id of 0 or less means an empty slot and is skipped. The combined tab collects
        // every placed monster, while a monster tab takes only its own slot.
        if (_curTab == Tab.SumVisitor)
        {
            if (0 < _dungeon._monSlot1)
                monList.Add( Global.Instance._GameData._inventory.GetMonsterData(_dungeon._monSlot1) );
            if (0 < _dungeon._monSlot2)
                monList.Add( Global.Instance._GameData._inventory.GetMonsterData(_dungeon._monSlot2) );
            if (0 < _dungeon._monSlot3)
                monList.Add( Global.Instance._GameData._inventory.GetMonsterData(_dungeon._monSlot3) );
        }
        else if (_curTab == Tab.Monster1)
        {
            if (0 < _dungeon._monSlot1)
                monList.Add(Global.Instance._GameData._inventory.GetMonsterData(_dungeon._monSlot1));
        }
        else if (_curTab == Tab.Monster2)
        {
            if (0 < _dungeon._monSlot2)
                monList.Add(Global.Instance._GameData._inventory.GetMonsterData(_dungeon._monSlot2));
        }
        else if (_curTab == Tab.Monster3)
        {
            if (0 < _dungeon._monSlot3)
                monList.Add(Global.Instance._GameData._inventory.GetMonsterData(_dungeon._monSlot3));
        }

        // Each monster has its own capacity, separate from the dungeon's. On the combined tab its
        // demand is added on top of the dungeon's entries for the same adventurer.
        foreach (Monster monster in monList)
        {
            // 존재하지 않는다면 패스
            if (null == monster)
                continue;

            DesignMonsterConditionPenalty penalty       = monster.GetDesignMonsterConditionPenalty(_dungeon);
            DesignMonster monData   = monster.getDesignData();
            // Each monster's capacity is its base value, plus the popular bonus if it is popular,
            // scaled by the condition penalty with the same rounding as InitPopup, so the totals
            // match the header.
            curSize                 = 0;

            // 수요에 대한 계산
            curSize                 = monData._maxAdventurerValue;

            // 인기에 따른 보너스
            if (Global.Instance._GameData._inventory.isPopularMonster(monData._index))
                curSize             += monData._maxAdventurerPopularValue;

            // 마물 상태에 대한 패널티 적용
            curSize                 = (int)System.Math.Truncate(curSize * penalty._penalty / 10000d + 0.005);

            // 기본 수요에 대한 리스트
            foreach ( KeyValuePair<int, int> kEy in monData._adventurerList )
            {
                // 모든 수요가 채워졌다면 패스
                if (1 > curSize)
                    break;

                // A fresh entry with demand 0 is used unless the adventurer already has one. In
                // that case the existing entry is taken out and its demand is increased.
                PopupTownStatInfo.Adventurer newInfo    = new PopupTownStatInfo.Adventurer();
                newInfo._index                          = kEy.Key;
                newInfo._demand                         = 0;

                // 이미 있는 정보인 경우라면.. Remove Add
                if (_curAdventurerList.ContainsKey(newInfo._index))
                {
                    _curAdventurerList.TryGetValue(kEy.Key, out newInfo);
                    // Removed so the Add below can reinsert the key, because SortedDictionary.Add
                    // throws on a duplicate key.
                    _curAdventurerList.Remove(kEy.Key);
                }

                // 수요량 > 기준량
                if (kEy.Value <= curSize)
                {
                    // Same greedy rule as the dungeon part: the full table value if it fits,
                    // otherwise the remaining capacity, which then drops to 0 and ends the loop.
                    newInfo._demand     += kEy.Value;
                    curSize             -= kEy.Value;
                }
                // 수요량 <= 기준량
                else
                {
                    newInfo._demand     += curSize;
                    curSize             -= curSize;
                }

                _curAdventurerList.Add(newInfo._index, newInfo);
            }

            // 인기 수요에 대한 리스트
            if (Global.Instance._GameData._inventory.isPopularMonster(monData._index))
            {
                // Popular entries draw on the same remaining capacity as the base list, so they
                // only receive what the base list left over. Example: capacity 30 (20 base + 10
                // popular) and a base list totalling 25 leaves 5 for this list.
                foreach (KeyValuePair<int, int> kEy in monData._popularAdventurerList)
                {
                    // 모든 수요가 채워졌다면 패스
                    if (1 > curSize)
                        break;

                    PopupTownStatInfo.Adventurer newInfo    = new PopupTownStatInfo.Adventurer();
                    newInfo._index                          = kEy.Key;
                    newInfo._demand                         = 0;

                    // 이미 있는 정보인 경우라면.. Remove Add
                    if (_curAdventurerList.ContainsKey(newInfo._index))
                    {
                        _curAdventurerList.TryGetValue(kEy.Key, out newInfo);
                        _curAdventurerList.Remove(kEy.Key);
                    }

                    // 수요량 > 기준량
                    if (kEy.Value <= curSize)
                    {
                        newInfo._demand     += kEy.Value;
                        curSize             -= kEy.Value;
                    }
                    // 수요량 <= 기준량
                    else
                    {
                        newInfo._demand     += curSize;
                        curSize             -= curSize;
                    }

                    _curAdventurerList.Add(newInfo._index, newInfo);
                }
            }
        }
    }

    /// <summary>
    /// Click handler for the monster cards wired in InitPopup. The card's name is its slot index.
    /// </summary>
    void SelectMonsterCard(UIButton btn)
    {
        int idx             = int .Parse(btn.gameObject.name);

        ChangeTab(Tab.Monster1 + idx);
    }

    /// <summary>
    /// Routes the header buttons by object name. Monster cards go through SelectMonsterCard
    /// instead.
    /// </summary>
    public override void Message(UIButton btn)
    {
        /// 닫기
        if (btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        /// 총 방문자
        else if (btn.gameObject.name.Equals("SumVisitor"))
        {
            ChangeTab(Tab.SumVisitor);   
        }
        /// 기본 방문자
        else if (btn.gameObject.name.Equals("BasicVisitor"))
        {
            ChangeTab(Tab.BasicVisitor);
        }
    }
}
