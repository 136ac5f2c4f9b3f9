/*
 * Shows the dungeon book: a tabbed list of dungeons flagged _isAlbum, laid out five per row in a
 * recycling scroll view, with an info panel for the chosen dungeon. InitPopup builds the list and
 * panels once. filter then fills _viewList for a tab, InitList sizes the scroll content, and
 * UpdateList fills rows on demand, naming each card by its list position. A click reaches
 * SelectObject, which maps that name back to a dungeon, moves the highlight and calls
 * DungeonSelect to fill the info panel and, through ChangeProduction, the production slots.
 * _selectedDungeonId, _selectedObject and _curProduction carry the selection between these calls,
 * and Message routes every other button by its name.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PopupBookDungeon : PopupBase
{
    /// <summary>
    /// Each value is also an index into _FilterAscendingObject and _FilterAscendingBool, the name
    /// of the matching filter button, and the number passed to the table lookup in filter. max is
    /// the tab count (6) that sizes those loops.
    /// </summary>
    public enum listFilter
    {
        Fire = 0,
        Water,
        Forest,
        Sun,
        Moon,
        Special,
        max,
    }

    /// <summary>
    /// Table index of the dungeon shown in the info panel. 0 means nothing is selected, and
    /// DungeonSelect draws nothing for values below 1.
    /// </summary>
    private int _selectedDungeonId;

    private Transform _selectForm;

    private UIScrollView _scrollView;
    /// <summary>
    /// Template row cloned from Col/Row and filled with _rowCount dungeon cards. It stays hidden
    /// and is handed to the wrap-content helper, which builds the visible rows from it.
    /// </summary>
    protected GameObject _listRowObj;

    /// <summary>
    /// Dungeons of the current tab, in table order. A card's name is its position in this list,
    /// which is how SelectObject maps a clicked card back to its dungeon.
    /// </summary>
    protected List<DesignDungeon> _viewList = new List<DesignDungeon>();
    /// <summary>
    /// Cards per scroll row. The card cloning in InitPopup, the row count in InitList and the slot
    /// loop in UpdateList all depend on this one value.
    /// </summary>
    private int _rowCount = 5;

    public listFilter _Filter;

    private GameObject _nothing;

    /// <summary>
    /// One filter button per listFilter value, looked up by enum name in InitPopup. filter reads
    /// these, so it can only run after InitPopup has filled them.
    /// </summary>
    public GameObject[] _FilterAscendingObject = new GameObject[6];
    public bool[] _FilterAscendingBool = new bool[6];

    /// <summary>
    /// True when the popup is opened to pick a dungeon for expedition quick setting. It swaps the
    /// resource and find-info parts for the reward grid and the confirm button.
    /// </summary>
    private bool _isExpeditionQuickSetting;
    private GameObject _expeditionRewardPrefab;
    private UIGrid _expeditionRewardGrid;

    private GameObject _findInfo;
    private GameObject _levelUpInfo;
    private GameObject _evolutionInfo;
    private GameObject _quickExpeditionReward;
    private GameObject _quickExpeditionSetting;
    private GameObject _specialDungeonFindInfo;

    private ItemCardToolTip _itemToolTip;

    /// <summary>
    /// Set in InitPopup when the current rumor schedule holds a rumor of type 8. It only chooses
    /// the label text shown for special dungeons.
    /// </summary>
    private bool _checkSpecialDungeonRumor;

    /// <summary>
    /// The "Select" highlight of the card last clicked, kept so it can be switched off on the next
    /// click. It is reset to null when the tab changes.
    /// </summary>
    private GameObject _selectedObject;
    
    public void InitPopup(int dungeonId = 0, bool isExpeditionQuickSetting = false)
    {
        // Tooltip shared by the expedition reward cards built in DungeonSelect. Its depth is
        // raised by this panel's depth at the end of InitPopup.
        _itemToolTip = gameObject.AddComponent<ItemCardToolTip>();

        _isExpeditionQuickSetting = isExpeditionQuickSetting;

        _selectForm = transform.FindChild("Info");

        GameObject prefab;

        //던전 리스트 생성
        prefab = ResManager.GetObject("Prefab/Object/", "Prefab_BookDungeonList");
        Transform position = transform.FindChild("PositionList");
        GameObject listContent = NGUITools.AddChild(position.gameObject, prefab);
        _nothing = listContent.transform.FindChild("Nothing").gameObject;

        //스크롤뷰 세트 설정
        prefab = ResManager.GetObject("Prefab/Object/", "Prefab_BookDungeonSortSet");
        Transform topPosition = listContent.gameObject.transform.FindChild("TopButton").FindChild("PositionSortSet");
        GameObject scrollSortSet = NGUITools.AddChild(topPosition.gameObject, prefab);
        // Filter buttons are found by enum member name, so the children under Filter must be named
        // Fire, Water, Forest, Sun, Moon and Special.
        for (int i = 0; i < (int) listFilter.max; ++i)
        {
            GameObject go = scrollSortSet.transform.FindChild("Filter").FindChild(((listFilter) i).ToString()).gameObject;
            _FilterAscendingObject[i] = go;
        }

        // Sends the filter buttons to Message, whose tab branch parses the button name back into
        // listFilter.
        SceneDirector.BuildButtonMessage(scrollSortSet, this, "Message");

        prefab = ResManager.GetObject("Prefab/Object/", "Prefab_DungeonCard");
        
        _scrollView = listContent.transform.FindChild("ScrollView").GetComponent<UIScrollView>();
        _listRowObj = _scrollView.transform.FindChild("Col").FindChild("Row").gameObject;
        // The row found in the prefab is only a source; this clone becomes the template that
        // receives the cards.
        _listRowObj = NGUITools.AddChild(_scrollView.gameObject, _listRowObj);
        // Each template row gets _rowCount cards. UIDragScrollView is added where missing so that
        // dragging on a card still scrolls the list.
        for (int i = 0; i < _rowCount; ++i)
        {
            GameObject row = NGUITools.AddChild(_listRowObj, prefab);
            row.SetActive(true);

            UIDragScrollView dragScrollView = row.GetComponent<UIDragScrollView>();
            if (null == dragScrollView)
            {
                row.AddComponent<UIDragScrollView>();
            }
        }
        SceneDirector.BuildButtonMessage(_listRowObj.gameObject, this, "SelectObject");

        // Hidden because it only serves as a template. Reposition first lays its cards out in grid
        // order.
        _listRowObj.SetActive(false);
        UIGrid rows = _listRowObj.GetComponent<UIGrid>();
        rows.Reposition();

        UIPanel panel = gameObject.GetComponent<UIPanel>();
        // Offsets the clipped list's depth by the popup's depth so it keeps its layering above the
        // popup: a popup at 10 with a list panel at 2 gives 12.
        _scrollView.panel.depth = panel.depth + _scrollView.panel.depth;

        _levelUpInfo = transform.FindChild("LevelUpInfo").gameObject;
        _evolutionInfo = transform.FindChild("RevolutionInfo").gameObject;

        transform.FindChild("Info").FindChild("ResourceInfo").gameObject.SetActive(!_isExpeditionQuickSetting);

        _findInfo = transform.FindChild("FindInfo").gameObject;

        _quickExpeditionSetting = transform.FindChild("QuickExpeditionSetting").gameObject;

        _quickExpeditionReward = transform.FindChild("QuickExpeditionReward").gameObject;
        _expeditionRewardPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
        _expeditionRewardGrid = _quickExpeditionReward.transform.FindChild("ItemCard").FindChild("Grid").GetComponent<UIGrid>();

        _specialDungeonFindInfo = transform.FindChild("SpecialDungeonFindInfo").gameObject;

        _checkSpecialDungeonRumor = false;
        DesignRumorSchedule rumorSchedule = Global.Instance._GameData._curRumor._rumorSchedule;
        // Stops at the first rumor of type 8. Ids that return no rumor are skipped.
        foreach (int rumorId in rumorSchedule._rumorList)
        {
            DesignRumor rumor = TableManager.Instance.getRumor(rumorId);
            if(null != rumor && 8 == rumor._type)
            {
                _checkSpecialDungeonRumor = true;
                break;
            }
        }

        // With no id, the Fire tab opens and its first card is selected. Otherwise the tab holding
        // that dungeon opens and that dungeon is selected. The order filter, InitList, FirstSelect
        // matters because each step reads what the previous one built.
        if (0 == dungeonId)
        {
            filter(listFilter.Fire);
            InitList(true);
            FirstSelect();
        }
        else
        {
            DesignDungeon design = TableManager.Instance.GetDungeon(dungeonId);
            if(DesignDungeon.Type.Special == design._type)
            {
                filter(listFilter.Special);
            }
            else
            {
                // Attributes are one-based while the enum is zero-based: attribute 1 opens Fire
                // (0) and attribute 3 opens Forest (2).
                filter((listFilter)(design._attribute - 1));
            }

            InitList(true);
            FirstSelect(dungeonId);
        }

        int menuOpenValue = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_SUPPRESSOR"));
        DesignHonor gameDataDesign = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
        // The fortress shortcut shows only in quick-setting mode, and only once the honor grade
        // for the player's points has an index at least the MENUOPEN_SUPPRESSOR config value.
        // int.Parse throws if that config is not a number.
        transform.Find("GoFortress").gameObject.SetActive(menuOpenValue <= gameDataDesign._index && _isExpeditionQuickSetting);

        WWWMissionProgress.SendProgress(DesignMission.Condition.Book_Dungeon, 1);

        _itemToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth;
    }

    /// <summary>
    /// Shows the empty marker for an empty list and sizes the wrap content by row count. With
    /// initPos it rebuilds the rows from the template and scrolls back to the start; without it, it
    /// only refreshes the existing rows through UpdateList.
    /// </summary>
    public void InitList(bool initPos)
    {
        
        if (1 > _viewList.Count)
        {
            _nothing.SetActive(true);
        }
        else
        {
            _nothing.SetActive(false);
        }

        
        // Row count is a ceiling division. With 12 dungeons and 5 per row, 12 / 5 = 2, plus one
        // for the remainder of 2, gives 3 rows; 10 dungeons give exactly 2.
        int rowCount = _viewList.Count / _rowCount;
        if (_viewList.Count % _rowCount != 0)
        {
            rowCount++;
        }

        // An empty list still gets one row, whose slots UpdateList hides, so the wrap content has
        // an item to build.
        rowCount = System.Math.Max(rowCount, 1);

        if (initPos)
        {
            Util.SetupWrapContentItem(_scrollView,
                                      _listRowObj,
                                      rowCount,
                                      UpdateList);

            _scrollView.ResetPosition();
        }
        else
        {
            Util.UpdateWrapContentItem(_scrollView, rowCount, UpdateList);
        }
    }

    /// <summary>
    /// Called by the wrap content to fill one recycled row. realIndex is the logical row; wrapIndex
    /// is not read here.
    /// </summary>
    void UpdateList(GameObject obj, int wrapIndex, int realIndex)
    {

        // The absolute value is taken because realIndex can be negative. Row 2 with 5 per row
        // covers list positions 10 to 14.
        int row = Mathf.Abs(realIndex);
        int index = row * _rowCount;
        obj.name = row.ToString();


        Transform slot = null;
        for (int i = 0; i < _rowCount; ++i)
        {
            slot = obj.transform.GetChild(i);
            // Every slot is renamed to its list position, so SelectObject and FirstSelect can find
            // the dungeon from the name alone.
            slot.name = System.Convert.ToString(index + i);

            DesignDungeon design = null;
            if (index + i < _viewList.Count)
            {
                design = _viewList[index + i];

                UISprite icon = slot.FindChild("Icon").GetComponent<UISprite>();
                icon.atlas = ResManager.GetAtlas(design._folder, design._atlas);
                icon.spriteName = design._image;

                icon = slot.FindChild("Grade").GetComponent<UISprite>();

                // Grade 1 shows no grade badge. Higher grades show the grade sprite only for
                // normal and special dungeons; for any other type the badge object is hidden.
                if(1 == design._dungeonGrade)
                {
                    icon.enabled = false;
                }
                else
                {
                    icon.enabled = true;

                    if (DesignDungeon.Type.Normal == design._type ||
                        DesignDungeon.Type.Special == design._type)
                    {
                        DesignDungeonGrade designGrade = TableManager.Instance.GetDungeonGrade(design._dungeonGrade);
                        icon.atlas = ResManager.GetAtlas(designGrade._folder, designGrade._atlas);
                        icon.spriteName = designGrade._image;
                        icon.gameObject.SetActive(true);
                    }
                    else
                    {
                        icon.gameObject.SetActive(false);
                    }
                }

                UILabel label = slot.FindChild("Name").GetComponent<UILabel>();
                label.text = TableManager.String(design._name);

                // The highlight follows _selectedDungeonId, so recycled or redrawn rows keep the
                // right card marked.
                if (design._index == _selectedDungeonId)
                {
                    slot.FindChild("Select").gameObject.SetActive(true);
                }
                else
                {
                    slot.FindChild("Select").gameObject.SetActive(false);
                }

                slot.gameObject.SetActive(true);
            }
            else
            {
                // Slots past the end of the list are hidden, such as the last three of row 2 when
                // 12 dungeons are shown.
                slot.gameObject.SetActive(false);
            }
        }
    }

    public void FocusDungeon(Transform form)
    {
        Util.MoveScrollView(_scrollView, form, false, true);
    }

    /// <summary>
    /// btn is a card whose name UpdateList set to its list position, so the local named row holds
    /// that position. Names at or past the list length select nothing.
    /// </summary>
    void SelectObject(UIButton btn)
    {
        if (null == btn)
        {
            return;
        }

        int row = System.Convert.ToInt32(btn.name);
        int designListIndex = row;

        DesignDungeon design = null;
        if (designListIndex < _viewList.Count)
        {
            design = _viewList[designListIndex];
        }

        if (null != design)
        {
            // isFirst marks a selection made earlier without a clicked card, through FirstSelect's
            // fallback. Its highlight was drawn by UpdateList and is not held in _selectedObject,
            // so the list is redrawn after the new id is stored to clear it.
            bool isFirst = false;

            if (null != _selectedObject)
            {
                _selectedObject.SetActive(false);
            }
            else if (0 < _selectedDungeonId)
            {
                isFirst = true;
            }

            _selectedObject = btn.transform.FindChild("Select").gameObject;
            _selectedObject.SetActive(true);

            _selectedDungeonId = design._index;

            if (isFirst)
            {
                InitList(false);
            }

            // Fills the info panel for the chosen dungeon, then scrolls the card into view with
            // FocusDungeon.
            DungeonSelect(design._index);

            FocusDungeon(btn.transform);
        }
    }

    /// <summary>
    /// Selects either the first card or the card of dungeonId, and needs InitList to have built the
    /// rows first. An empty list leaves the selection as it was.
    /// </summary>
    public void FirstSelect(int dungeonId = 0)
    {
        if (0 == _viewList.Count)
        {
            return;
        }

        UIButton select = null;

        if (0 == dungeonId)
        {
            // The first slot of Col's first row holds list position 0 after InitList has reset the
            // scroll position.
            select = _scrollView.transform.Find("Col").GetChild(0).GetChild(0).GetComponent<UIButton>();
            SelectObject(select);
        }
        else
        {
            // dungeonId로 행을 유추해낸다 RealIndex * row count 
            int designListIndex = 0;
            // designListIndex ends at the dungeon's position in _viewList, or at the list length
            // if the id is not in this tab.
            foreach (DesignDungeon rowDesign in _viewList)
            {
                if(rowDesign._index == dungeonId)
                {
                    break;
                }

                ++designListIndex;
            }


            //톱 리스트 row index
            Transform trm = _scrollView.transform.Find("Col");

            UIWrapContentReBase wrapcon = trm.GetComponent<UIWrapContentReBase>();

            //클리핑해줄 Wdith 값
            int trmWidth = wrapcon.itemSize;

            //반복으로 돌아가는 row들의 대표 transform
            Transform col = null;
            // Only rows the wrap content has built carry slot names, so a dungeon far down the
            // list may not be among them.
            for (int i = 0; i < trm.childCount; i++)
            {
                col = trm.GetChild(i).Find(designListIndex.ToString());

                if (col != null)
                {
                    // 이 col이 가운데 element
                    select = col.GetComponent<UIButton>();
                    SelectObject(select);

                    break;
                }
            }

            // When no built slot carries that name, the info panel is still filled through
            // DungeonSelect but no card is highlighted. The next click then takes the isFirst path
            // in SelectObject.
            if(null == col)
            {
                DungeonSelect(dungeonId);
            }
        }
    }

    /// <summary>
    /// Marks the chosen tab as active and rebuilds _viewList for it. It does not touch the scroll
    /// view, so InitList must follow it.
    /// </summary>
    public void filter(listFilter mode)
    {
        _Filter = mode;

        //정렬 버튼 리셋
        for (int i = 0; i < _FilterAscendingBool.Count(); i++)
        {
            // The active tab shows On and has its UIButton disabled; every other tab shows Off and
            // keeps its button enabled.
            if (mode == (listFilter)i)
            {
                _FilterAscendingBool[i] = true;

                GameObject filterObj = _FilterAscendingObject[i];
                filterObj.transform.Find("On").gameObject.SetActive(true);
                filterObj.transform.Find("Off").gameObject.SetActive(false);

                UIButton btn = filterObj.gameObject.GetComponent<UIButton>();
                btn.enabled = false;
            }
            else
            {
                _FilterAscendingBool[i] = false;

                GameObject filterObj = _FilterAscendingObject[i];
                filterObj.transform.Find("On").gameObject.SetActive(false);
                filterObj.transform.Find("Off").gameObject.SetActive(true);

                UIButton btn = filterObj.gameObject.GetComponent<UIButton>();
                btn.enabled = true;
            }
        }

        _viewList.Clear();

        List<DesignDungeon> fireDungeonList = null;
        // The Special tab asks for Special-type dungeons and every other tab for Normal ones, each
        // passing the tab's enum value as the attribute.
        if(listFilter.Special == mode)
        {
            fireDungeonList = TableManager.Instance.GetDungeonListFromAttribute((int)mode, DesignDungeon.Type.Special);
        }
        else
        {
            fireDungeonList = TableManager.Instance.GetDungeonListFromAttribute((int)mode, DesignDungeon.Type.Normal);
        }
        
        // Only entries flagged _isAlbum are listed, in the order the table returns them.
        foreach (DesignDungeon design in fireDungeonList)
        {
            if(design._isAlbum)
            {
                _viewList.Add(design);
            }
        }
    }


    // 리모델링 재료가 있고 다음 리모델링이 있다면 리모델링 팝업으로 이동 시킨다.
    public void OnRevolutionAble(GameObject popupObj, UIButton btn)
    {
        if (btn.gameObject.name.Equals("Yes"))
        {
            PopupDungeonRemodel popupRemodel = PopupManager.Instance.Show<PopupDungeonRemodel>(PopupManager.PopupType.DungeonRemodel, Define.PopupAnimation.Open, true);
            popupRemodel.InitPopup(_selectedDungeonId);
        }
        MsgBox.Instance.Close(popupObj);
    }

    /// <summary>
    /// Dispatches the popup's buttons by GameObject name. The info buttons do nothing until a
    /// dungeon is selected.
    /// </summary>
    public override void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
        {
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("FindInfo"))
        {
            // 던전 획득정보 선택 이벤트
            if (0 < _selectedDungeonId)
            {
                Dictionary<int, DesignWorld> WorldList = TableManager.Instance.GetExploreDungeonFromDungeonIdToWorldList(_selectedDungeonId);
                // A dungeon found in at least one world opens the drop-info popup directly.
                if (0 < WorldList.Count)
                {
                    PopupBookDungeonDrop popup = PopupManager.Instance.Show<PopupBookDungeonDrop>(PopupManager.PopupType.BookDungeonDrop, Define.PopupAnimation.Open, true);
                    popup.InitPopup(_selectedDungeonId);
                }
                else
                {
                    //현재 던전의 낮은 단계에서 드랍되는지 검사 후 드랍 단계가 있으면 리모델링 하러가는 팝업 뛰움
                    bool revolutionAble = false;
                    // Walks back through earlier remodeling stages. For C, whose previous stage is
                    // B, whose previous stage is A, it checks B and then A, stopping at the first
                    // stage found in a world or at a dungeon whose previous id is 0.
                    int tempDungeonId = _selectedDungeonId;
                    while (true)
                    {
                        DesignDungeon design = TableManager.Instance.GetDungeon(tempDungeonId);
                        if (design._remodelingPrevDungeonId == 0)   // 진화 단계가 없으면 끝
                        {
                            break;
                        }
                        tempDungeonId = design._remodelingPrevDungeonId;
                        WorldList = TableManager.Instance.GetExploreDungeonFromDungeonIdToWorldList(tempDungeonId);
                        if (0 < WorldList.Count)
                        {
                            revolutionAble = true;
                            break;
                        }
                    }

                    // If an earlier stage can be found, the player is offered the remodel route
                    // through OnRevolutionAble; otherwise a centered notice shows for 1 second.
                    if (revolutionAble)
                    {
                        MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 62611, OnRevolutionAble);
                    }
                    else
                    {
                        InstanceMsg.Instance.AddMsg(62612, InstanceMsg.Position.Center, 1f);
                    }
                }
            }
        }
        else if (btn.gameObject.name.Equals("LevelUpInfo"))
        {
            if (0 < _selectedDungeonId)
            {
                PopupBookDungeonLevelUp popup = PopupManager.Instance.Show<PopupBookDungeonLevelUp>(PopupManager.PopupType.BookDungeonLevelUp, Define.PopupAnimation.Open, true);
                popup.InitPopup(_selectedDungeonId);
            }
        }
        else if (btn.gameObject.name.Equals("RevolutionInfo"))
        {
            if (0 < _selectedDungeonId)
            {
                PopupDungeonRemodel popup = PopupManager.Instance.Show<PopupDungeonRemodel>(PopupManager.PopupType.DungeonRemodel, Define.PopupAnimation.Open, true);
                popup.InitPopup(_selectedDungeonId);
            }
        }
        else if (btn.gameObject.name.Equals("Resource"))
        {
            ChangeProduction(PopupDungeonManage.Production.Resource);
        }
        else if (btn.gameObject.name.Equals("Relic"))
        {
            ChangeProduction(PopupDungeonManage.Production.Relic);
        }
        else if (btn.gameObject.name.Equals("Fire")    ||
                 btn.gameObject.name.Equals("Water")   ||
                 btn.gameObject.name.Equals("Forest")  ||
                 btn.gameObject.name.Equals("Sun")     ||
                 btn.gameObject.name.Equals("Moon")    ||
                 btn.gameObject.name.Equals("Special") )
        {
            // Changing tabs clears the selection first, so SelectObject does not treat the old id
            // as an untracked selection. The list is then rebuilt and its first card selected.
            _selectedObject = null;
            _selectedDungeonId = 0;
            // Enum.Parse works because these button names match listFilter members exactly.
            filter((listFilter)System.Enum.Parse(typeof(listFilter), btn.gameObject.name));
            InitList(true);
            FirstSelect();
        }
        else if(btn.gameObject.name.Equals("QuickExpeditionSetting"))
        {
            // Passes the selected id to the quick-setting popup that PopupManager already holds,
            // then closes this popup.
            PopupExpeditionQuickSetting popup = PopupManager.Instance.GetPopupScript<PopupExpeditionQuickSetting>(PopupManager.PopupType.ExpeditionQuickSetting);
            popup.SelectDungeon(_selectedDungeonId);
            PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
        }
        else if (btn.gameObject.name.Equals("GoFortress"))
        {
            PopupBookFortress popup = PopupManager.Instance.Show<PopupBookFortress>(PopupManager.PopupType.BookFortress, Define.PopupAnimation.Open, true);
            popup.InitPopup(0, true);
        }
    }


    /// <summary>
    /// Stores the id and fills the info panel: names, grade, attribute, four stat gauges, the
    /// production tab and the lower-left buttons. Ids below 1 are stored but nothing is drawn.
    /// </summary>
    public void DungeonSelect(int dungeonID)
    {
        _selectedDungeonId = dungeonID;

        if (1 > _selectedDungeonId)
        {
            return;
        }
        
        DesignDungeon design = TableManager.Instance.GetDungeon(_selectedDungeonId);
        DesignDungeonGrade designGrade = design.GetDesignDungeonGrade();

        UISprite sprite = null;
        UILabel label = null;

        //로고, 이름 세팅
        label = _selectForm.FindChild("TopLabel").FindChild("Name").GetComponent<UILabel>();
        label.text = TableManager.String(design._name);

        Transform trfInfomation = _selectForm.FindChild("Infomation");

        // 던전아이콘
        sprite = trfInfomation.FindChild("Icon").GetComponent<UISprite>();
        design.SetDungeonIcon(sprite);

        //이름
        label = trfInfomation.FindChild("Name").GetComponent<UILabel>();
        label.text = TableManager.String(design._name);

        //등급
        label = trfInfomation.FindChild("Grade").GetComponent<UILabel>();
        label.text = TableManager.String(designGrade._name);

        //속성
        sprite = trfInfomation.FindChild("Attribute").FindChild("Icon").GetComponent<UISprite>();
        sprite.spriteName = design.GetAttributeSpriteName();

        //그래프
        Transform graph = _selectForm.FindChild("Graph");
        // All four gauges are drawn at level 0, using the grade's maximum extension and each
        // stat's base and growth values.
        int level = 0;

        StarGauge gauge = graph.FindChild("Size").FindChild("Gauge").GetComponent<StarGauge>();
        gauge.SetGauge(DesignDungeonStat.StatType.Size, level, designGrade._maxExtend, design._size, design._growSize);
        
        gauge = graph.FindChild("Style").FindChild("Gauge").GetComponent<StarGauge>();
        gauge.SetGauge(DesignDungeonStat.StatType.Style, level, designGrade._maxExtend, design._style, design._growStyle);

        gauge = graph.FindChild("Resource").FindChild("Gauge").GetComponent<StarGauge>();
        gauge.SetGauge(DesignDungeonStat.StatType.Resource, level, designGrade._maxExtend, design._resource, design._growResource);

        gauge = graph.FindChild("Relic").FindChild("Gauge").GetComponent<StarGauge>();
        gauge.SetGauge(DesignDungeonStat.StatType.Relic, level, designGrade._maxExtend, design._relic, design._growRelic);

        //생산 정보
        Transform trfProduction = _selectForm.FindChild("ResourceInfo");
        // _curProduction starts at Size, which is shown as the Resource tab. The first selection
        // therefore opens Resource, and later selections keep whichever tab the player picked.
        ChangeProduction(_curProduction == PopupDungeonManage.Production.Size ? PopupDungeonManage.Production.Resource : _curProduction);

        //왼쪽 하단 부분 이벤트 관련
        if (design._type == DesignDungeon.Type.Normal)
        {
            // For normal dungeons, quick-setting mode replaces the find-info button with the
            // reward grid and the confirm button, and hides level-up and remodel info.
            _findInfo.SetActive(!_isExpeditionQuickSetting);
            _quickExpeditionSetting.SetActive(_isExpeditionQuickSetting);
            _quickExpeditionReward.SetActive(_isExpeditionQuickSetting);
            _specialDungeonFindInfo.SetActive(false);

            if (_isExpeditionQuickSetting)
            {
                // Old reward cards are removed before the grid is refilled from the visit items,
                // which are paired by position with _visitItemValue. Items missing from the table
                // are skipped.
                Util.RemoveChild(_expeditionRewardGrid.transform, false);

                for (int i = 0; i < design._visitItemTypeList.Count; i++)
                {
                    int itemDesignId = design._visitItemTypeList[i];
                    int itemValue = design._visitItemValue[i];

                    DesignItem itemDesign = TableManager.Instance.GetDesignItem(itemDesignId);
                    if (null == itemDesign)
                    {
                        continue;
                    }

                    GameObject rewardObj = NGUITools.AddChild(_expeditionRewardGrid.gameObject, _expeditionRewardPrefab);
                    ItemCard itemCard = rewardObj.GetComponent<ItemCard>();

                    Item item = new Item();
                    item._designId = itemDesignId;
                    item._count = itemValue;
                    item._isCondition = true;

                    itemCard.setCard(item, BaseCard.CardType.Item_Expedition_Reward, false, _itemToolTip);
                }

                _expeditionRewardGrid.Reposition();

                _levelUpInfo.SetActive(false);
                _evolutionInfo.SetActive(false);
            }
            else
            {
                // Outside quick setting, level-up info shows only when an extension item type is
                // set, and remodel info only when the dungeon lists dungeons it can be remodeled
                // into.
                if (0 < design._needExtendItemType)
                {
                    _levelUpInfo.SetActive(true);
                }
                else
                {
                    _levelUpInfo.SetActive(false);
                }

                if (0 < design._canRemodelingDungeonIdList.Count)
                {
                    _evolutionInfo.SetActive(true);
                }
                else
                {
                    _evolutionInfo.SetActive(false);
                }
            }
        }
        else if (design._type == DesignDungeon.Type.Special)
        {
            // Special dungeons never show find, level-up or remodel info. Outside quick setting
            // they show a text whose string depends on _checkSpecialDungeonRumor.
            _findInfo.SetActive(false);
            _levelUpInfo.SetActive(false);
            _evolutionInfo.SetActive(false);
            _quickExpeditionSetting.SetActive(_isExpeditionQuickSetting);
            _quickExpeditionReward.SetActive(_isExpeditionQuickSetting);
            _specialDungeonFindInfo.SetActive(!_isExpeditionQuickSetting);

            label = _specialDungeonFindInfo.transform.Find("Label").GetComponent<UILabel>();
            label.text = (_checkSpecialDungeonRumor)? TableManager.String(62616) : TableManager.String(62615);

            if(_isExpeditionQuickSetting)
            {
                // Fills the reward grid in the same way as for normal dungeons.
                Util.RemoveChild(_expeditionRewardGrid.transform, false);

                for (int i = 0; i < design._visitItemTypeList.Count; i++)
                {
                    int itemDesignId = design._visitItemTypeList[i];
                    int itemValue = design._visitItemValue[i];

                    DesignItem itemDesign = TableManager.Instance.GetDesignItem(itemDesignId);
                    if (null == itemDesign)
                    {
                        continue;
                    }

                    GameObject rewardObj = NGUITools.AddChild(_expeditionRewardGrid.gameObject, _expeditionRewardPrefab);
                    ItemCard itemCard = rewardObj.GetComponent<ItemCard>();

                    Item item = new Item();
                    item._designId = itemDesignId;
                    item._count = itemValue;
                    item._isCondition = true;

                    itemCard.setCard(item, BaseCard.CardType.Item_Expedition_Reward, false, _itemToolTip);
                }

                _expeditionRewardGrid.Reposition();
            }
        }
    }

    /// <summary>
    /// Production tab last shown. Its starting value, Size, is mapped to Resource by DungeonSelect.
    /// </summary>
    private PopupDungeonManage.Production _curProduction = PopupDungeonManage.Production.Size;
    /// <summary>
    /// Stores the tab, then redraws its slots for the selected dungeon. When the id matches no
    /// dungeon it returns after storing the tab.
    /// </summary>
    private void ChangeProduction(PopupDungeonManage.Production production)
    {
        _curProduction = production;

        DesignDungeon design = TableManager.Instance.GetDungeon(_selectedDungeonId);
        if (null == design)
        {
            return;
        }

        Transform trfProduction = _selectForm.FindChild("ResourceInfo").FindChild("Production");
        // Each slot's old item cards are removed before new ones are added.
        for (int i = 0; i < trfProduction.childCount; i++)
        {
            Util.RemoveChild(trfProduction.GetChild(i), true);
        }

        int curProduction = 0;
        int maxProduction = 0;
        Transform trfSlot = null;
        UIButton button = null;

        GameObject itemCardPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
        
        switch (_curProduction)
        {
            case PopupDungeonManage.Production.Resource:
                {
                    button = _selectForm.FindChild("ResourceInfo").FindChild("Resource").GetComponent<UIButton>();
                    // The active tab gets the yellow normal sprite and the other tab the gray one.
                    button.normalSprite = "smalltab-yellow";

                    button = _selectForm.FindChild("ResourceInfo").FindChild("Relic").GetComponent<UIButton>();
                    button.normalSprite = "smalltab-gray";
                    DesignResourceType resourceDesign = TableManager.Instance.GetResourceType(design._resourceType);

                    curProduction = design._resource;

                    DesignDungeonGrade designGrade = TableManager.Instance.GetDungeonGrade(design._dungeonGrade);
                    // Maximum production is the base plus full extension growth: base 10, maximum
                    // extension 5 and growth 2 give 10 + 5 * 2 = 20.
                    maxProduction = design._resource + designGrade._maxExtend * design._growResource;

                    for (int i = 0; i < resourceDesign._resourceList.Count; ++i)
                    {
                        // Entries go into Slot1, Slot2 and so on, one per entry of the resource
                        // type's list.
                        trfSlot = trfProduction.FindChild("Slot" + (i+1));
                        
                        GameObject itemCardObj = NGUITools.AddChild(trfSlot.gameObject, itemCardPrefab);
                        ItemCard itemCard = itemCardObj.GetComponent<ItemCard>();

                        Item item = new Item();
                        item._designId = resourceDesign._resourceList[i]._itemId;
                        item._count = resourceDesign._resourceList[i]._itemCount;
                        item._isCondition = true;

                        // Entries within maximum production get a card, marked with setProhibition
                        // when above the current value. With current 10 and maximum 20, stat 8
                        // shows plainly, 15 is prohibited and 25 gets an empty card.
                        if(resourceDesign._resourceList[i]._stat <= maxProduction)
                        {
                            itemCard.setCard(item, BaseCard.CardType.Item_Reward, false, null);

                            if (resourceDesign._resourceList[i]._stat > curProduction)
                            {
                                itemCard.setProhibition(true);
                            }
                        }
                        else
                        {
                            itemCard.setCard(null, BaseCard.CardType.Item_Reward, false, null);
                        }
                    }
                }
                break;
            case PopupDungeonManage.Production.Relic:
                {
                    button = _selectForm.FindChild("ResourceInfo").FindChild("Resource").GetComponent<UIButton>();
                    button.normalSprite = "smalltab-gray";

                    button = _selectForm.FindChild("ResourceInfo").FindChild("Relic").GetComponent<UIButton>();
                    button.normalSprite = "smalltab-yellow";
                    DesignRelicType relicDesign = TableManager.Instance.GetRelicType(design._relicType);
                    
                    curProduction = design._relic;

                    DesignDungeonGrade designGrade = TableManager.Instance.GetDungeonGrade(design._dungeonGrade);
                    // The Relic tab uses the same formula and slot rules, with the relic base and
                    // growth values.
                    maxProduction = design._relic + designGrade._maxExtend * design._growRelic;

                    for (int i = 0; i < relicDesign._relicList.Count; ++i)
                    {
                        trfSlot = trfProduction.FindChild("Slot" + (i + 1));

                        GameObject itemCardObj = NGUITools.AddChild(trfSlot.gameObject, itemCardPrefab);
                        ItemCard itemCard = itemCardObj.GetComponent<ItemCard>();

                        Item item = new Item();
                        item._designId = relicDesign._relicList[i]._itemId;
                        item._count = relicDesign._relicList[i]._itemCount;
                        item._isCondition = true;

                        if (relicDesign._relicList[i]._stat <= maxProduction)
                        {
                            itemCard.setCard(item, BaseCard.CardType.Item_Reward, false, null);

                            if (relicDesign._relicList[i]._stat > curProduction)
                            {
                                itemCard.setProhibition(true);
                            }
                        }
                        else
                        {
                            itemCard.setCard(null, BaseCard.CardType.Item_Reward, false, null);
                        }
                    }
                }
                break;
        }
    }
}
