/*
 * Builds a town report popup from inventory and table data. The static Calculation pass does the
 * data work: it spreads each dungeon's visitors within its capacity, totals them per town and
 * reads the stationed characters. From these it derives facility supply, demand, profit and
 * shortage state into the static _town, _dungeonList and _shortageFacilityList. InitPopup runs
 * that pass, then draws a supply/demand graph with an income total on one tab and a row per
 * visitor type on the other. UpdateAdventurer must run before UpdateTab, and Update re-evaluates
 * the facility scroll arrows every frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupTownStatInfo : PopupBase
{
    /// <summary>
    /// One visitor type and its head count; the same shape holds per-dungeon counts and town-wide
    /// totals.
    /// </summary>
    public class Adventurer
    {
        /// <summary>
        /// Visitor design id, also used as the dictionary key wherever the entry is stored.
        /// </summary>
        public int _index;
        /// <summary>
        /// Visitor count; UpdateAdventurer skips rows below 1, and the capping loops stop once the
        /// remaining allowance is below 1.
        /// </summary>
        public int _demand;
    }

    /// <summary>
    /// A dungeon record plus the visitors it keeps after its fill cap is applied.
    /// </summary>
    public class MyDungeon
    {
        public Dungeon _data = new Dungeon();
        /// <summary>
        /// Keyed by visitor id and filled once per Calculation pass, in ascending id order.
        /// </summary>
        public Dictionary<int, Adventurer> _adventurer = new Dictionary<int, Adventurer>();
    }

    /// <summary>
    /// Town-wide results of Calculation, held in the static _town, which IsActiveFacilitySpecial
    /// also reads.
    /// </summary>
    public class MyTown
    {
        /// <summary>
        /// All town facility records from the inventory; only type 1 entries with BuildType.Profit
        /// add supply to _facility.
        /// </summary>
        public List<Town> _data = new List<Town>();
        /// <summary>
        /// Characters from the town's ten slots in slot order; their skills raise facility supply
        /// and the income total.
        /// </summary>
        public List<BaseObject> _character = new List<BaseObject>();
        /// <summary>
        /// Visitor totals summed over every counted dungeon, keyed by visitor id.
        /// </summary>
        public Dictionary<int, Adventurer> _adventurer = new Dictionary<int, Adventurer>();
        /// <summary>
        /// Per facility id: supply after skill bonuses, visitor demand and profit; sorted by id, so
        /// graph columns and target lines follow id order.
        /// </summary>
        public SortedDictionary<int, FacilityReportTownPramOutPutData> _facility = new SortedDictionary<int, FacilityReportTownPramOutPutData>();
        /// <summary>
        /// Supply per facility id before character skill bonuses are added.
        /// </summary>
        public SortedDictionary<int, int> _facilityBaseSupply = new SortedDictionary<int, int>();

        /// <summary>
        /// Returns true only when, for every visitor id the facility needs, the static _town total
        /// reaches the required count. A missing visitor id fails, and an empty requirement list
        /// passes. Example: needs {7:3} with a town total of 2 gives false. It reads the static
        /// _town, so Calculation must have run first.
        /// </summary>
        public bool IsActiveFacilitySpecial(DesignFacility designFacility)
        {
            Adventurer adventurer = null;
            foreach (KeyValuePair<int, int> demand in designFacility._needAdventurer)
            {
                if (!PopupTownStatInfo._town._adventurer.TryGetValue(demand.Key, out adventurer))
                {
                    return false;
                }
                if (demand.Value > adventurer._demand)
                {
                    return false;
                }
            }
            return true;
        }
    }

    // 탭종류
    public enum eTab
    {
        none = 0,
        facility,           // 시설
        adventurer,         // 방문자
    }

    //그래프 최대 높이(픽셀)
    public const int _graphPixelSize = 300;
    
    //그래프에 들어갈 최대 그래프 값
    int _maxDemandPoint = 0;
    
    //포인트 1당 그래프 픽셀
    float _pointPixel = 0;

    /// <summary>
    /// Rebuilt on each Calculation with one entry per inventory dungeon; dungeons skipped for an
    /// active event stay in the list with an empty visitor map.
    /// </summary>
    public static List<MyDungeon> _dungeonList = null;
    /// <summary>
    /// Replaced with a new object by Calculation rather than cleared, so an older reference keeps
    /// the previous results.
    /// </summary>
    public static MyTown    _town = null;

    //부족한 시설들
    public static Dictionary<string, DesignFacilityState> _shortageFacilityList = null;

    //산출내용 Format
    string _profitFormat = string.Empty;

    Transform _facilityRoot = null;
    Transform _adventurerRoot = null;
    UIScrollView _advScrollView = null;

    /// <summary>
    /// Current tab; UpdateArrow hides both arrows unless this is facility.
    /// </summary>
    eTab _tab = eTab.facility;
    /// <summary>
    /// Scroll span of the facility graph, derived in InitPopup from the facility count.
    /// </summary>
    int _width = 0;

    /// <summary>
    /// Scroll view transform whose local x UpdateArrow compares against _basePos and _basePos -
    /// _width.
    /// </summary>
    Transform _background = null;
    GameObject _leftArrow = null;
    GameObject _rightArrow = null;
    /// <summary>
    /// Scroll x at the start end; _basePos - _width is treated as the far end.
    /// </summary>
    int _basePos = 6;

    public PopupTownStatInfo()
    {
    }

    public void InitPopup()
    {
        // Both roots are dereferenced without checks by UpdateTab and the update methods, so they
        // must exist in the prefab.
        _facilityRoot = transform.FindChild("ManageRoot");
        _adventurerRoot = transform.FindChild("VisitorRoot");
        // Calculation runs first so _town is fresh before the width and widgets are derived from
        // it.
        Calculation();

        _background = _facilityRoot.FindChild("ScrollView");
        // 120 per facility entry, minus 1150, plus 14; e.g. 12 entries give 1440 - 1150 + 14 =
        // 304. Below 10 entries the span is not used, because UpdateArrow hides the arrows.
        _width = (120 * (_town._facility.Count) - 1150) + 14;

        // Arrows are optional; UpdateArrow does nothing while either is missing.
        Transform arrow = _facilityRoot.FindChild("LeftArrow");
        if (null != arrow)
        {
            _leftArrow = arrow.gameObject;
        }

        arrow = _facilityRoot.FindChild("RightArrow");
        if (null != arrow)
        {
            _rightArrow = arrow.gameObject;
        }

        // UpdateAdventurer stores _advScrollView, which UpdateTab calls ResetPosition on, so this
        // order must be kept.
        UpdateFacility();
        UpdateAdventurer();
        UpdateTab(eTab.facility);

    }

    /// <summary>
    /// Each tab header has On and Off children toggled as a pair, and only the matching content
    /// root stays active.
    /// </summary>
    public void UpdateTab(eTab tab)
    {
        _tab = tab;

        // These header names must match the objects; Message routes clicks by the same parent
        // names.
        transform.FindChild( "InfoTab" ).FindChild( "On" ).gameObject.SetActive( _tab == eTab.facility );
        transform.FindChild( "InfoTab" ).FindChild( "Off" ).gameObject.SetActive( _tab != eTab.facility );

        _facilityRoot.gameObject.SetActive( _tab == eTab.facility );
        transform.FindChild( "VisitorTob" ).FindChild( "On" ).gameObject.SetActive( _tab == eTab.adventurer );
        transform.FindChild( "VisitorTob" ).FindChild( "Off" ).gameObject.SetActive( _tab != eTab.adventurer );

        _adventurerRoot.gameObject.SetActive( _tab == eTab.adventurer );
        _advScrollView.ResetPosition();
    }

    //시설 갱신하기
    public void UpdateFacility()
    {
        {
            //가장 큰 그래프 찾기
            _maxDemandPoint = 0;
            // Finds the graph scale over type 1 facilities, taking the larger of demand and
            // supply, then floors it at 10.
            foreach (var pair in _town._facility)
            {
                DesignFacility designFacility = TableManager.Instance.GetFacility(pair.Value._index);
                if (1 != designFacility._type) continue;
                if (_maxDemandPoint < pair.Value._demand) _maxDemandPoint = pair.Value._demand;
                if (_maxDemandPoint < pair.Value._supply) _maxDemandPoint = pair.Value._supply;
            }
            if (_maxDemandPoint < 10)
            {
                _maxDemandPoint = 10;
            }

            // Example: a peak of 60 gives 300 / 60 = 5 px per point; a peak of 4 is raised to 10,
            // giving 30 px.
            _pointPixel = (float)_graphPixelSize / (float)_maxDemandPoint;

            //그리기
            TargetLine prev = null;

            GameObject formTemplate = ResManager.GetObject("Prefab/Object/", "Prefab_FacilityProvideGraph");
            GameObject targetLineTemplate = ResManager.GetObject("Prefab/Object/", "Prefab_FacilityDemendGraph");

            UIScrollView scrollView = _facilityRoot.FindChild("ScrollView").GetComponent<UIScrollView>();
            UIGrid grid = scrollView.transform.FindChild("Grid").GetComponent<UIGrid>();

            foreach (var pair in _town._facility)
            {
                // Entries with neither supply nor demand get no column.
                if (1 > pair.Value._supply && 1 > pair.Value._demand) continue;

                DesignFacility designFacility = TableManager.Instance.GetFacility(pair.Value._index);
                if (1 != designFacility._type) continue;
                // The state sprite and label are chosen from the demand/supply pair.
                DesignFacilityState designState = TableManager.Instance.GetFacilityState(pair.Value._demand, pair.Value._supply);

                //Form 그리기
                GameObject formGO = NGUITools.AddChild(grid.gameObject, formTemplate);

                UILabel label = formGO.transform.FindChild("FacilityLabel").GetComponent<UILabel>();
                label.text = TableManager.String(designFacility._name);

                UISprite sprite = formGO.transform.FindChild("ProvideInfo").GetComponent<UISprite>();
                sprite.atlas = ResManager.GetAtlas(designState._folder, designState._atlas);
                sprite.spriteName = designState._image;

                label = sprite.transform.FindChild("Label").GetComponent<UILabel>();
                label.text = TableManager.String(designState._name);

                sprite = formGO.transform.FindChild("Icon").GetComponent<UISprite>();
                sprite.atlas = ResManager.GetAtlas(designFacility._folder, designFacility._atlas);
                sprite.spriteName = designFacility._image;

                Transform graphRoot = formGO.transform.FindChild("FacilityGraph");
                UISlider slider = graphRoot.FindChild("FacilitySlider").GetComponent<UISlider>();
                // Bar fill is supply over the same peak, so bars and markers share one scale; e.g.
                // supply 30 of peak 60 fills half.
                slider.value = (float)pair.Value._supply / (float)_maxDemandPoint;

                // An empty child at the demand height is the marker the target lines join; e.g.
                // demand 40 at 5 px per point sits at y 200.
                GameObject target = NGUITools.AddChild(graphRoot.gameObject);
                target.name = "demandPos";
                target.transform.localPosition = new Vector3(0.0f, _pointPixel * pair.Value._demand, 0.0f);

                //TargetLine 그리기
                GameObject targetLineGO = NGUITools.AddChild(grid.gameObject, targetLineTemplate);
                // Each new line starts pointing from its own marker to itself; the next column
                // re-targets it, so the lines chain marker to marker in column order.
                TargetLine temp = targetLineGO.GetComponent<TargetLine>();
                temp._formRoot = formGO.transform;
                temp._form = target.transform;

                temp._targetRoot = formGO.transform;
                temp._target = target.transform;

                if (null != prev)
                {
                    prev._targetRoot = formGO.transform;
                    prev._target = target.transform;
                }

                prev = temp;

            }

            // The last line has no following column and still points at itself, so it is
            // destroyed; the check uses the total entry count, not the number of drawn columns.
            if (null != prev && 1 != _town._facility.Count )
            {
                Destroy(prev.gameObject);
            }

            // The grid is enabled after all columns are added, then the view is reset to its
            // start.
            grid.enabled = true;
            scrollView.ResetPosition();

            // Fewer than 10 facility entries disables scrolling, matching the threshold in
            // UpdateArrow.
            if (10 > _town._facility.Count)
            {
                scrollView.enabled = false;
            }
            else
            {
                scrollView.enabled = true;
            }
        }

        //총 수입 갱신하기
        {
            // Each facility's profit is divided by the REPORT_GOLDBALANCE config value, passed
            // through the inventory's industry adjustment, then raised by each character's profit
            // skills.
            double totalProfit = 0;
            List<DesignSkillFunction> skillArray = new List<DesignSkillFunction>();
            foreach (var pair in _town._facility)
            {
                double baseTick = pair.Value._profit / (double)int.Parse( TableManager.Instance.GetGameConfig( "REPORT_GOLDBALANCE" ) );
                double tick = baseTick;
				// The adjusted value replaces tick, but every skill bonus below is still computed
				// from the unadjusted baseTick.
				tick = Global.Instance.GetInventory().CalcIndustryValueNoRound(baseTick, DesignIndustry.FunctionType.TownFacility, pair.Value._index);
				
                foreach (BaseObject baseObj in _town._character)
                {
                    Character character = baseObj as Character;

                    // 지정 시설의 이익
                    {
                        skillArray = Character.GetSkillExceptItem(character, DesignSkill.eSkill.deploy_facility_profit, 0);
                        // Non-item skills scale with the transport stat: value 1.5 with transport
                        // 40 on baseTick 10 adds 10 * 0.5 * 40 / 100 = 2.
                        foreach (DesignSkillFunction function in skillArray) tick += baseTick * (function.getValue() - 1) * character.getTransport() / 100;
                    }

                    // 무조건 이익
                    {
                        skillArray = Character.GetSkillByItem(character, DesignSkill.eSkill.deploy_facility_profit, 0);
                        // Item-granted skills add their whole (value - 1) share of baseTick with
                        // no stat scaling.
                        foreach (DesignSkillFunction function in skillArray) tick += baseTick * (function.getValue() - 1);
                    }

                    // 조건부 이익
                    {
                        skillArray = Character.GetSkillExceptItem(character, DesignSkill.eSkill.deploy_facility_profit_condition, pair.Value._index);
                        // The facility-specific variant divides by 20 instead of 100: the same 1.5
                        // and 40 on baseTick 10 add 10.
                        foreach (DesignSkillFunction function in skillArray) tick += baseTick * (function.getValue() - 1) * character.getTransport() / 20;
                    }

                    // 무조건 조건부 이익
                    {
                        skillArray = Character.GetSkillByItem(character, DesignSkill.eSkill.deploy_facility_profit_condition, pair.Value._index);
                        foreach (DesignSkillFunction function in skillArray) tick += baseTick * (function.getValue() - 1);
                    }
                }
                totalProfit += tick;
            }

            UILabel label = _facilityRoot.FindChild("Income").FindChild("NowProfit").GetComponent<UILabel>();
            // The label's first text is kept as the format template, so later refreshes format the
            // template rather than a previous result.
            if (string.IsNullOrEmpty(_profitFormat)) _profitFormat = label.text;
            label.text = string.Format(_profitFormat, totalProfit);
        }
    }

    //방문자 갱신하기
    public void UpdateAdventurer()
    {
        // Distinct facility ids the town has built, used to mark which of a visitor's wanted
        // facilities exist.
        List<int> list = new List<int>();
        List<Town> dataList = Global.Instance.GetInventory().GetTownFacilityList();
        foreach (Town data in dataList)
        {
            if (list.Contains(data._facilityId)) continue;
            list.Add(data._facilityId);
        }

        GameObject template = ResManager.GetObject("Prefab/Object/", "Prefab_VisitorInfoSet");

        UIScrollView scrollView = _adventurerRoot.FindChild("ScrollView").GetComponent<UIScrollView>();
        UIGrid grid = scrollView.transform.FindChild("VisitorInfoSet").GetComponent<UIGrid>();
        // Stored for UpdateTab, which resets it on every tab switch.
        _advScrollView = scrollView;

        // Sample sprites under Desc supply the atlas and sprite name for built and not-built
        // facility icons.
        UISprite hasSprite = _adventurerRoot.FindChild("Desc").FindChild("IsFacility").GetComponent<UISprite>();
        UISprite notSprite = _adventurerRoot.FindChild("Desc").FindChild("NoFacility").GetComponent<UISprite>();

        List<int> facilityArray = null;

        foreach (var pair in _town._adventurer)
        {
            // Visitor types with no visitors get no row.
            if (1 > pair.Value._demand) continue;

            DesignAdventurer designAdventurer = TableManager.Instance.GetAdventurer(pair.Key);
            GameObject go = NGUITools.AddChild(grid.gameObject, template);

            UILabel label = go.transform.FindChild("Name").GetComponent<UILabel>();
            label.text = TableManager.String(designAdventurer._name);

            label = go.transform.FindChild("Count").GetComponent<UILabel>();
            label.text = string.Format("{0}", pair.Value._demand);

            Transform facilitySetRoot = go.transform.FindChild("FacilitySet");
            // Slots follow the key order of _demandFacilityList; the row has slots named 1 to 6,
            // so only the first six facilities appear.
            facilityArray = new List<int>(designAdventurer._demandFacilityList.Keys);
            for (int i = 1; i <= 6; ++i)
			{
				Transform facilityRoot = facilitySetRoot.FindChild(string.Format("{0}", i));
				
				// Slots past the visitor's facility count are hidden.
				if (i <= facilityArray.Count)
				{
					facilityRoot.gameObject.SetActive(true);
				
					DesignFacility designFacility = TableManager.Instance.GetFacility(facilityArray[i - 1]);
				
					// A facility id absent from the built list gets the not-built sprite.
					if (list.Contains(designFacility._index))
					{
						UISprite sprite = facilityRoot.GetComponent<UISprite>(); 
						sprite.atlas = hasSprite.atlas;
						sprite.spriteName = hasSprite.spriteName;
					}
					else
					{
						UISprite sprite = facilityRoot.GetComponent<UISprite>();
						sprite.atlas = notSprite.atlas;
						sprite.spriteName = notSprite.spriteName;
					}
				
					label = facilityRoot.FindChild("Label").GetComponent<UILabel>();
					label.text = TableManager.String(designFacility._name);
				}
				else
				{
					facilityRoot.gameObject.SetActive( false );
				}
            }
        }
        // Enabled once all rows are added.
        grid.enabled = true;
    }

    /// <summary>
    /// 던전, 시설, 관광객 계산하기
    /// </summary>
    public static void Calculation()
    {
        //초기화
        if( null != _dungeonList )
        {
            // Old collections are cleared and dropped before rebuilding.
            _dungeonList.Clear();
            _dungeonList = null;
        }

        if( null != _town )
        {
            _town = null;
        }

        if( null != _shortageFacilityList )
        {
            _shortageFacilityList.Clear();
            _shortageFacilityList = null;
        }

        // One MyDungeon per inventory dungeon, in inventory order.
        _dungeonList = new List<PopupTownStatInfo.MyDungeon>();
        foreach (Dungeon dungeonData in Global.Instance._GameData._inventory.getDungeonList())
        {
            PopupTownStatInfo.MyDungeon dung = new MyDungeon();
            dung._data = dungeonData;
            _dungeonList.Add(dung);
        }

        _town = new PopupTownStatInfo.MyTown();
        _town._data.AddRange(Global.Instance.GetInventory().GetTownFacilityList());

        _shortageFacilityList = new Dictionary<string, DesignFacilityState>();

        {
            //던전 원본 관광객 계산하기
            foreach (PopupTownStatInfo.MyDungeon mydung in _dungeonList)
            {
                ///선정에 걸렸으면 포함시키지 않기.
                if (Global.Instance.GetInventory()._dicDungeonEvent.ContainsKey(mydung._data._idx))
                {
                    // A dungeon whose event is currently active adds no visitors at all.
                    DungeonEvent d = Global.Instance.GetInventory()._dicDungeonEvent[mydung._data._idx];
                    if (d.isEventTime(true)) continue;
                }

                DesignDungeon designDungeon = TableManager.Instance.GetDungeon(mydung._data._dungeonId);

                // full caps the visitors the dungeon finally keeps, and capacity caps what its own
                // list can add; both grow with _extend, e.g. size 10, growth 2 and extend 3 give
                // 16.
                int full = designDungeon._size + (designDungeon._growSize * mydung._data._extend);
                int tempFill = full;

                int capacity = designDungeon._style + designDungeon._growStyle * mydung._data._extend;

                SortedDictionary<int, Adventurer> adventurerList = new SortedDictionary<int, Adventurer>();
                //던전원본 1차 시설 설치하기
                int assignStyle = capacity;
                // Fills the dungeon's own visitors in table order until capacity runs out; e.g.
                // capacity 5 over {A:3, B:4} gives A 3 and B 2, and later entries get nothing.
                foreach (KeyValuePair<int, int> pair in designDungeon._adventurerList)
                {
                    if (1 > assignStyle) break;

                    Adventurer data = new Adventurer();
                    data._index = pair.Key;
                    if (pair.Value <= assignStyle)
                    {
                        data._demand = pair.Value;
                    }
                    else
                    {
                        data._demand = assignStyle;
                    }
                    assignStyle -= data._demand;
                    adventurerList.Add(data._index, data);
                }

                List<Monster> mobList = new List<Monster>();
                Monster mob = null;

                // A slot of 0 or an unknown monster is skipped, so mobList holds at most three
                // monsters.
                if( 0 < mydung._data._monSlot1 )
                {
                    mob = Global.Instance._GameData._inventory.GetMonsterData( mydung._data._monSlot1 );
                    if( null != mob ) mobList.Add( mob );
                }

                if( 0 < mydung._data._monSlot2 )
                {
                    mob = Global.Instance._GameData._inventory.GetMonsterData(mydung._data._monSlot2);
                    if (null != mob) mobList.Add(mob);
                }

                if( 0 < mydung._data._monSlot3 )
                {
                    mob = Global.Instance._GameData._inventory.GetMonsterData( mydung._data._monSlot3 );
                    if( null != mob ) mobList.Add( mob );
                }

                //버프 받아오기
                foreach (Monster data in mobList)
                {
                    if (null == data) continue;

                    DesignMonsterConditionPenalty designPenalty = data.GetDesignMonsterConditionPenalty(mydung._data);
                    DesignMonster designMonster = data.getDesignData();


                    //던전수용량
                    assignStyle = 0;

                    //원본
                    assignStyle = designMonster._maxAdventurerValue;

                    //펀시
                    if (Global.Instance.GetInventory().isPopularMonster(designMonster._index))
                    {
                        assignStyle += designMonster._maxAdventurerPopularValue;
                    }

                    //패널티
                    assignStyle = (int)System.Math.Truncate((assignStyle * designPenalty._penalty) / 10000.0 + 0.005);

                    //몹 원본 버프
                    {
                        // Monster visitors are added on top of any count already held for that id.
                        // The existing object is taken out and put back, so counts merge rather
                        // than replace.
                        foreach (KeyValuePair<int, int> pair in designMonster._adventurerList)
                        {
                            if (1 > assignStyle) break;

                            Adventurer data2 = new Adventurer();
                            data2._index = pair.Key;
                            data2._demand = 0;

                            if (adventurerList.ContainsKey(data2._index))
                            {
                                adventurerList.TryGetValue(pair.Key, out data2);
                                adventurerList.Remove(pair.Key);
                            }

                            if (pair.Value <= assignStyle)
                            {
                                data2._demand += pair.Value;
                                assignStyle -= pair.Value;
                            }
                            else
                            {
                                data2._demand += assignStyle;
                                assignStyle -= assignStyle;
                            }

                            adventurerList.Add(data2._index, data2);
                        }
                    }

                    //펀시면 펀시꺼 가져와서 가산하기
                    if (Global.Instance._GameData._inventory.isPopularMonster(designMonster._index) )
                    {
                        // A popular monster then spends whatever allowance remains on its popular
                        // visitor list, merged the same way.
                        foreach (KeyValuePair<int, int> pair in designMonster._popularAdventurerList)
                        {
                            if (1 > assignStyle) break;

                            Adventurer data2 = new Adventurer();
                            data2._index = pair.Key;
                            data2._demand = 0;

                            if (adventurerList.ContainsKey(data2._index))
                            {
                                adventurerList.TryGetValue(pair.Key, out data2);
                                adventurerList.Remove(pair.Key);
                            }

                            if (pair.Value <= assignStyle)
                            {
                                data2._demand += pair.Value;
                                assignStyle -= pair.Value;
                            }
                            else
                            {
                                data2._demand += assignStyle;
                                assignStyle -= assignStyle;
                            }

                            adventurerList.Add(data2._index, data2);
                        }
                    }
                }

                //계산 끝나면 적용시키기
                assignStyle = tempFill;
                // Merged counts are capped at full in ascending visitor id because adventurerList
                // is sorted; e.g. full 10 over {2:6, 5:7} keeps 6 for id 2 and 4 for id 5, and
                // later ids get nothing.
                foreach (KeyValuePair<int, Adventurer> pair in adventurerList)
                {
                    if (1 > assignStyle) break;

                    Adventurer data = new Adventurer();
                    data._index = pair.Key;
                    if (pair.Value._demand <= assignStyle)
                    {
                        data._demand = pair.Value._demand;
                    }
                    else
                    {
                        data._demand = assignStyle;
                    }
                    assignStyle -= data._demand;
                    // A fresh Adventurer holds the capped count, leaving adventurerList unchanged.
                    mydung._adventurer.Add(data._index, data);

                    Adventurer myTownData = new Adventurer();
                    myTownData._index = data._index;
                    myTownData._demand = 0;
                    // The town total adds this dungeon's capped count to earlier dungeons' counts
                    // for the same id.
                    if (_town._adventurer.ContainsKey(myTownData._index))
                    {
                        _town._adventurer.TryGetValue(myTownData._index, out myTownData);
                        _town._adventurer.Remove(myTownData._index);
                    }

                    myTownData._demand += data._demand;
                    _town._adventurer.Add(myTownData._index, myTownData);
                }
            }
        }

        //캐릭터 데이터 가져오기
        _town._character.Clear();

        // The ten town character slots are read in order; a slot of 0 or an id the inventory
        // cannot resolve is skipped.
        Character tempChar = null;

        if( 0 < Global.Instance._GameData._inventory.GetTownState( true )._charSlot1 )
        {
            tempChar = Global.Instance._GameData._inventory.GetCharacterData(Global.Instance._GameData._inventory.GetTownState(true)._charSlot1);
			if (null != tempChar)
				_town._character.Add( tempChar );
        }

        if( 0 < Global.Instance._GameData._inventory.GetTownState( true )._charSlot2 )
        {
            tempChar = Global.Instance._GameData._inventory.GetCharacterData( Global.Instance._GameData._inventory.GetTownState( true )._charSlot2 );
            if (null != tempChar)
                 _town._character.Add( tempChar );
        }

        if( 0 < Global.Instance._GameData._inventory.GetTownState( true )._charSlot3 )
        {
            tempChar = Global.Instance._GameData._inventory.GetCharacterData( Global.Instance._GameData._inventory.GetTownState( true )._charSlot3 );
            if (null != tempChar)
                _town._character.Add(tempChar);
        }

        if( 0 < Global.Instance._GameData._inventory.GetTownState( true )._charSlot4 )
        {
            tempChar = Global.Instance._GameData._inventory.GetCharacterData( Global.Instance._GameData._inventory.GetTownState( true )._charSlot4 );
            if (null != tempChar)
                _town._character.Add(tempChar);
        }

        if( 0 < Global.Instance._GameData._inventory.GetTownState( true )._charSlot5 )
        {
            tempChar = Global.Instance._GameData._inventory.GetCharacterData( Global.Instance._GameData._inventory.GetTownState( true )._charSlot5 );
            if (null != tempChar)
                _town._character.Add(tempChar);
        }

        if (0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot6)
        {
            tempChar = Global.Instance._GameData._inventory.GetCharacterData(Global.Instance._GameData._inventory.GetTownState(true)._charSlot6);
            if (null != tempChar)
                _town._character.Add(tempChar);
        }

        if (0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot7)
        {
            tempChar = Global.Instance._GameData._inventory.GetCharacterData(Global.Instance._GameData._inventory.GetTownState(true)._charSlot7);
            if (null != tempChar)
                _town._character.Add(tempChar);
        }

        if (0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot8)
        {
            tempChar = Global.Instance._GameData._inventory.GetCharacterData(Global.Instance._GameData._inventory.GetTownState(true)._charSlot8);
            if (null != tempChar)
                _town._character.Add(tempChar);
        }

        if (0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot9)
        {
            tempChar = Global.Instance._GameData._inventory.GetCharacterData(Global.Instance._GameData._inventory.GetTownState(true)._charSlot9);
            if (null != tempChar)
                _town._character.Add(tempChar);
        }

        if (0 < Global.Instance._GameData._inventory.GetTownState(true)._charSlot10)
        {
            tempChar = Global.Instance._GameData._inventory.GetCharacterData(Global.Instance._GameData._inventory.GetTownState(true)._charSlot10);
            if (null != tempChar)
                _town._character.Add(tempChar);
        }

        List<DesignSkillFunction> skillArray = new List<DesignSkillFunction>();

        //마을 시설 만들기
        {
            // Several buildings of one facility id add their first level supply values together;
            // e.g. supplies 5 and 8 give 13.
            for (int i = 0; i < _town._data.Count; ++i)
            {
                DesignFacility designFacility = TableManager.Instance.GetFacility(_town._data[i]._facilityId);
                if (1 != designFacility._type) continue;
                if (DesignFacility.BuildType.Profit != designFacility._buildType) continue;
            
                DesignFacilityLevel designFacilityLevel = TableManager.Instance.GetFacilityLevel( _town._data[i]._facilityId, _town._data[i]._level );
                FacilityReportTownPramOutPutData data = new FacilityReportTownPramOutPutData();
                data._index = _town._data[i]._facilityId;
                data._demand = 0;
                data._supply = designFacilityLevel._supply[0];
                data._profit = 0;
                // A repeat id is replaced by a new entry carrying the summed supply; demand and
                // profit are still 0 at this stage.
                if (_town._facility.ContainsKey(data._index))
                {
                    FacilityReportTownPramOutPutData temp = null;
                    _town._facility.TryGetValue(data._index, out temp);
                    _town._facility.Remove(data._index);
                    data._supply += temp._supply;
                    _town._facility.Add(data._index, data);
                }
                else
                {
                    _town._facility.Add(data._index, data);
                }
            }
        }

        //던전 원본 버프 적용하기
        foreach (KeyValuePair<int, PopupTownStatInfo.Adventurer> pair in _town._adventurer)
        {
            // Each visitor type adds per-visitor demand times its town count to every facility it
            // wants; e.g. 4 visitors needing 2 each add 8. An unbuilt facility still gets an entry
            // with supply 0.
            DesignAdventurer designAdv = TableManager.Instance.GetAdventurer(pair.Key);
            foreach (KeyValuePair<int, int> pair2 in designAdv._demandFacilityList)
            {
                FacilityReportTownPramOutPutData data = new FacilityReportTownPramOutPutData();
                data._index = pair2.Key;
                data._demand = pair2.Value * pair.Value._demand;
                data._supply = 0;
                data._profit = 0;
                if (_town._facility.ContainsKey(pair2.Key))
                {
                    // An existing entry is reused, so supply from the build step is kept.
                    _town._facility.TryGetValue(pair2.Key, out data);
                    _town._facility.Remove(pair2.Key);
                    data._demand += pair2.Value * pair.Value._demand;
                    _town._facility.Add(data._index, data);
                }
                else
                {
                    _town._facility.Add(data._index, data);
                }
            }
        }

        //시설 적용하기
        foreach (KeyValuePair<int, FacilityReportTownPramOutPutData> pair in _town._facility)
        {
            // All skill bonuses are computed from the pre-bonus supply in bonus, so they add up
            // rather than compound.
            double temp = pair.Value._supply;
            double bonus = temp;
            foreach (BaseObject forObj in _town._character)
            {
                if (null == forObj) continue;

                Character myCharacter = forObj as Character;
                if (null == myCharacter) continue;

                //지정 시설 적용
                {
                    skillArray = Character.GetSkillExceptItem(myCharacter, DesignSkill.eSkill.deploy_facility, 0);
                    // Non-item skills scale by produce over 100; e.g. supply 10, value 1.2 and
                    // produce 50 add 10 * 0.2 * 50 / 100 = 1.
                    foreach (DesignSkillFunction function in skillArray) temp += bonus * (function.getValue() - 1) * myCharacter.getProduce() / (double)(100);
                }

                //무조건 적용
                {
                    skillArray = Character.GetSkillByItem(myCharacter, DesignSkill.eSkill.deploy_facility, 0);
                    foreach (DesignSkillFunction function in skillArray) temp += bonus * (function.getValue() - 1);
                }

                //조건부 적용
                {
                    skillArray = Character.GetSkillExceptItem(myCharacter, DesignSkill.eSkill.deploy_facility_condition, pair.Value._index);
                    // The facility-specific variant divides by 20; the same numbers add 5.
                    foreach (DesignSkillFunction function in skillArray) temp += bonus * (function.getValue() - 1) * myCharacter.getProduce() / (double)(20);
                }

                //무조건 조건부 적용
                {
                    skillArray = Character.GetSkillByItem(myCharacter, DesignSkill.eSkill.deploy_facility_condition, pair.Value._index);
                    foreach (DesignSkillFunction function in skillArray) temp += bonus * (function.getValue() - 1);
                }
            }
            // Fractional supply is dropped, and this value feeds the graph, state lookup and
            // profit.
            pair.Value._supply = (int)System.Math.Truncate( temp );

            // Records the pre-bonus supply once per facility id.
            if (!_town._facilityBaseSupply.ContainsKey(pair.Value._index))
            {
                _town._facilityBaseSupply.Add(pair.Value._index, (int)bonus);
            }
        }

        //관광지 계산하기
        foreach (KeyValuePair<int, FacilityReportTownPramOutPutData> pair in _town._facility)
        {
            DesignFacility designFacility = TableManager.Instance.GetFacility(pair.Value._index);

            // Only type 1 facilities get a state or profit; other entries keep profit 0.
            if (designFacility._type != 1) continue;

            DesignFacilityState state = TableManager.Instance.GetFacilityState(pair.Value._demand, pair.Value._supply);

            // A state with a positive _stateDescription is listed as a shortage under the
            // facility's localized name.
            if (0 < state._stateDescription )
            {
                _shortageFacilityList.Add( TableManager.String( designFacility._name ), state );
            }

            // Profit counts only matched supply and demand; e.g. demand 8 and supply 5 with
            // _getMoney 30 give 150.
            int min = System.Math.Min(pair.Value._demand, pair.Value._supply);
            pair.Value._profit = min * designFacility._getMoney;
        }
    }

    /// <summary>
    /// 버튼 입력
    /// </summary>
    /// <param name="btn"></param>
    public override void Message(UIButton btn)
    {
        // Close buttons are matched by object name, and tab buttons by their parent's name.
        if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close") || btn.gameObject.name.Equals("OK") )
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.transform.parent.name.Equals("InfoTab"))
        {
            UpdateTab(eTab.facility);
        }
        else if (btn.transform.parent.name.Equals("VisitorTob"))
        {
            UpdateTab(eTab.adventurer);
        }
    }

    private void UpdateArrow()
    {
        // Does nothing until InitPopup has found the scroll view and both arrows.
        if( null == _background || null == _leftArrow || null == _rightArrow ) return;

        if (eTab.facility != _tab || 10 > _town._facility.Count)
        {
            _rightArrow.SetActive( false );
            _leftArrow.SetActive( false );
            return;
        }

        // The right arrow shows while x lies in (_basePos - _width, _basePos] and hides at or past
        // the far end; e.g. with _basePos 6 and _width 304, x 6 shows it and x -298 hides it.
        if (_basePos >= _background.localPosition.x)
        {
            if (_background.localPosition.x > _basePos - _width && !_rightArrow.activeSelf)
            {
                _rightArrow.SetActive(true);
            }
        }

        if (_basePos - _width >= _background.localPosition.x && _rightArrow.activeSelf)
        {
            _rightArrow.SetActive(false);
        }

        // The left arrow shows while x lies in [_basePos - _width, _basePos) and hides once x is
        // back at _basePos or beyond; x -298 shows it and x 6 hides it.
        if (_basePos > _background.localPosition.x)
        {
            if (_background.localPosition.x >= _basePos - _width && !_leftArrow.activeSelf)
            {
                _leftArrow.SetActive(true);
            }
        }

        if (_basePos <= _background.localPosition.x && _leftArrow.activeSelf)
        {
            _leftArrow.SetActive(false);
        }
    }

    /// <summary>
    /// Unity calls this every frame, so the arrows follow scrolling as it happens.
    /// </summary>
    void Update()
    {
        UpdateArrow();
    }
}
