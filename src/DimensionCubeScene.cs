/*
 * Runs a screen where the player picks one of five weekday cubes (Monday to Friday) and a
 * difficulty level, reviews its rewards and requirements, and starts a battle. InitScene creates
 * the prefab root and fills the slot position and scale tables. EnterScene then finds the widgets
 * under that root, hooks up slide input and calls MakeCube, which loads last-played data from
 * options, builds one cube component per weekday and selects a cube. The selection state
 * (_dayOfWeek, _level, _selectCubeInfo) is shared by SelectCube, the button handler, the
 * battle-start checks and the per-frame reset countdown. Cube components report finished moves
 * back through callBackCubeAnimationEnd, which changes the selection.
 */
using UnityEngine;
using System.Collections.Generic;

public class DimensionCubeScene : SceneBase 
{
    /// <summary>
    /// Root of the instantiated scene prefab; every widget lookup below is a path under it, so
    /// InitScene must run before EnterScene.
    /// </summary>
    public GameObject _dimensionCubeRoot;                   
    private UILabel _money;                                 // 재화표시
    private UISprite _mark;                                 // 큐브마크 
    private UILabel _name;                                  // 큐브이름
    private UILabel _resetTime;                             // 리셋시간
    private UILabel _resetTimeDesc;                         // 리셋시간설명
    private UISprite _conditionBack;                        // 조건배경
    private UILabel _difficultyLabel;                       // 난이도
    private UILabel _condition;                             // 도전자격
    private UILabel _playCount;                             // 도전횟수
    private UILabel _playCountBtn;                          // 도전횟수버튼
    private UISprite _spineTarget;                          // 스파인출력할 대상
    public Transform _spineForm;                            // 스파인위치
    private UILabel _description;                           // 스테이지설명
    private UIGrid _rewardGrid;                             // 리워드리스트
    private UIButton _startBtn;                             // 시작버튼
    private GameObject _selectInfo;                         // 선택한큐브정보
    private UILabel _selectName;                            // 선택한큐브이름
    private UISprite _selectMark;                           // 선택한큐브 마크
    /// <summary>
    /// Levels of the selected weekday's cube keyed by level; null until the first SelectCube, and
    /// UpdateResetTime uses that null as its "nothing selected yet" guard.
    /// </summary>
    private Dictionary<short, DesignCube> _selectCubeInfo;  // 선택한큐브정보
    private GameObject _prefabChoose;                       // 선택이펙트

    /// <summary>
    /// Queue of post-entry popups, consumed from the front by NextEffect one entry per call.
    /// </summary>
    public List<ShowEffect> _effectList = new List<ShowEffect>();
    
    /// <summary>
    /// Kept between 1 and DesignCube._cubeMaxLevel by the LevelUp/LevelDown handlers, and reset to
    /// 1 or the last played level whenever a cube moves into the selected slot.
    /// </summary>
    private short _level = 1;                               // 선택한큐브의레벨
    private System.DayOfWeek _dayOfWeek = System.DayOfWeek.Monday;          // 선택한큐브의요일
    /// <summary>
    /// Filled once in MakeCube with one component per weekday; Dictionary.Add would throw on a
    /// duplicate key if MakeCube ran a second time on the same scene.
    /// </summary>
    private Dictionary<System.DayOfWeek, CompDimensionCubeSpine> _cubeSpineList = new Dictionary<System.DayOfWeek, CompDimensionCubeSpine>();
    /// <summary>
    /// Keys 1 to 5 are display slots, read through the static GetCubePos by code outside this
    /// class.
    /// </summary>
    public Dictionary<int, Vector3> _cubePosTable = new Dictionary<int, Vector3>();         // 위치테이블
    public Dictionary<int, Vector3> _cubeScaleTable = new Dictionary<int, Vector3>();       // 스케일테이블
    private System.DayOfWeek _lastPlayWeek = System.DayOfWeek.Monday;                       // 마지막으로플레이했던요일
    /// <summary>
    /// Last played cube id per weekday Monday to Friday, 0 when nothing was stored, filled by
    /// LoadPlayData.
    /// </summary>
    private Dictionary<System.DayOfWeek, int> _lastPlayData = new Dictionary<System.DayOfWeek, int>(); // 마지막으로플레이했던
    /// <summary>
    /// True only during the first SelectCube made from EnterScene, so the monster spine is skipped
    /// on entry and shown on later selections.
    /// </summary>
    private bool _firstIn = true;                           // 첫진입여부
    
    void Update()
    {
        // Refreshes the countdown every frame; it does nothing until a cube has been selected.
        UpdateResetTime();
    }

    public override void InitScene()
    {
        InitSceneStart();

        // 메인배경
        GameObject prefab = ResManager.GetObject("DimensionCube/", "Prefab_DimensionCubeScene");
        _dimensionCubeRoot = NGUITools.AddChild(_root, prefab);
        _dimensionCubeRoot.name = "DimensionCubeScene";
        
        _prefabChoose = ResManager.GetObject("DimensionCube/", "Prefab_DimensionCubeChoose");
        // Routes clicks on buttons under the root to Message, which dispatches on the clicked
        // object's name.
        SceneDirector.BuildButtonMessage(_dimensionCubeRoot, this, "Message");

        // 큐브위치테이블(5개가보일때를기준)
        _cubePosTable.Add(1, new Vector3(0, 0, 0));
        _cubePosTable.Add(2, new Vector3(270, 134, 0));
        _cubePosTable.Add(3, new Vector3(127, 255, 0));
        _cubePosTable.Add(4, new Vector3(-101, 255, 0));
        _cubePosTable.Add(5, new Vector3(-270, 134, 0));

        // 큐브스케일테이블
        _cubeScaleTable.Add(1, new Vector3(1f, 1f, 1f));
        _cubeScaleTable.Add(2, new Vector3(1f, 1f, 1f));
        _cubeScaleTable.Add(3, new Vector3(0.8f, 0.8f, 1f));
        _cubeScaleTable.Add(4, new Vector3(0.8f, 0.8f, 1f));
        _cubeScaleTable.Add(5, new Vector3(1f, 1f, 1f));

        InitSceneEnd();
    }
    
    public override void EnterScene()
    {
        EnterSceneStart();

        SoundManager.Instance.PlayBGM(Sound.BGM___BG_Lobby);

        // Find returns null for a missing child, so a renamed prefab node fails here with a
        // NullReferenceException rather than later.
        _money = _dimensionCubeRoot.transform.Find("TopInfo").Find("Gold").Find("Count").GetComponent<UILabel>();

        // 정보출력UI
        Transform tfInfo = _dimensionCubeRoot.transform.Find("RightInfo").Find("RightTopInfo").Find("Title");
        _mark = tfInfo.Find("CubeMark").GetComponent<UISprite>();
        _name = tfInfo.Find("CubeLabel").GetComponent<UILabel>();
        _resetTime = tfInfo.Find("TimeLabel").Find("Time").GetComponent<UILabel>();
        _resetTimeDesc = tfInfo.Find("TimeLabel").GetComponent<UILabel>();
        
        // 컨디션UI
        Transform tfCondition = _dimensionCubeRoot.transform.Find("RightInfo").Find("RightTopInfo").Find("Condition");
        _conditionBack = tfCondition.Find("Background").GetComponent<UISprite>();
        _difficultyLabel = tfCondition.Find("DifficultyLabel").GetComponent<UILabel>();
        _condition = tfCondition.Find("ConditionLabel").GetComponent<UILabel>();
        _playCount = tfCondition.Find("CountLabel").GetComponent<UILabel>();

        _spineTarget = _dimensionCubeRoot.transform.Find("RightInfo").Find("Background").GetComponent<UISprite>();
        _spineForm = _dimensionCubeRoot.transform.Find("RightInfo").Find("SpinePosition");

        // 릴리즈UI
        _description = _dimensionCubeRoot.transform.Find("RightInfo").Find("Desc").GetComponent<UILabel>();
        _rewardGrid = _dimensionCubeRoot.transform.Find("RightInfo").Find("Reward").Find("ItemCard").GetComponent<UIGrid>();
        _startBtn = _dimensionCubeRoot.transform.Find("RightInfo").Find("StartBtn").GetComponent<UIButton>();
        _playCountBtn = _startBtn.transform.Find("Count").GetComponent<UILabel>();

        // 선택UI
        _selectInfo = _dimensionCubeRoot.transform.Find("LeftInfo").Find("SelectInfo").gameObject;
        _selectMark = _selectInfo.transform.Find("CubeMark").GetComponent<UISprite>();
        _selectName = _selectInfo.transform.Find("CubeName").GetComponent<UILabel>();

        // 슬라이딩
        SlideTouchInput slide = gameObject.AddComponent<SlideTouchInput>();
        slide.SetDelegate(callBackSlideTouchInputDelegate);

        // UI 갱신
        UpdateTopInfo();

        // 큐브
        MakeCube();
        // Invoke calls by method name after 0.4 s; CheckEffect then schedules NextEffect another
        // 0.2 s later, so the popups appear after the cubes are built.
        Invoke("CheckEffect", 0.4f);

        Tutorial.CheckTutorial(DesignTutorial.Group.DimensionCube_First, null);
        // Cleared only after MakeCube, so the SelectCube call made inside MakeCube still sees the
        // first-entry value.
        _firstIn = false;

        // Shows the reward popup when a cube battle id is still pending from a previous play.
        ShowResult();
        EnterSceneEnd();
    }

    /// <summary>
    /// Reads the last played weekday, stored as the integer value of DayOfWeek, and one cube id per
    /// weekday under keys built from the enum name, such as "DimensionCube_Play_Monday"; int.Parse
    /// throws if a stored value is not numeric.
    /// </summary>
    private void LoadPlayData()
    {
        // Cleared first because the Add calls below would throw on keys left from an earlier load.
        _lastPlayData.Clear();
        string data = Option.GetOption("DimensionCube_Play_Week", string.Empty);
        if (!string.IsNullOrEmpty(data)) _lastPlayWeek = (System.DayOfWeek)int.Parse(data);
        else _lastPlayWeek = System.DayOfWeek.Monday;   // 데이터가없었으면월요일로한다

        // Walks the enum values Monday (1) through Friday (5), so exactly five entries are added.
        for (System.DayOfWeek i = System.DayOfWeek.Monday; i <= System.DayOfWeek.Friday; i++)
        {
            data = Option.GetOption("DimensionCube_Play_" + i, string.Empty);
            if (!string.IsNullOrEmpty(data)) _lastPlayData.Add(i, int.Parse(data));
            else _lastPlayData.Add(i, 0);    // 데이터가없었으면 0으로초기화
        }
    }

    //---------------------------------------------------------------------------------------------
    // 큐브만들기
    //---------------------------------------------------------------------------------------------
    private void MakeCube()
    {
        // 마지막으로플레이한요일정보를로드한다(월~금)
        LoadPlayData();

        // 2D스프라이트값이NULL이라서스프라이트가붙지않던버그가있었음으로별도로세팅해준다.
        UITexture bgTexture = _dimensionCubeRoot.transform.Find("Background").GetComponent<UITexture>();
        // The same texture object is handed to every cube component in the loop below.
        bgTexture.mainTexture = ResManager.GetTexture2D("BattleBG/", "BattleBG_05");
        
        Transform cubeInfo = _dimensionCubeRoot.transform.Find("LeftInfo");

        // 마지막으로플레이한큐브를얻어온다.
        System.DayOfWeek dayOfWeek = _lastPlayWeek;
        _level = 1;
        
        int cubeID = 0;
        // TryGetValue leaves cubeID at 0 when the weekday has no entry; when the table returns a
        // design for the id, its weekday and level replace the defaults.
        _lastPlayData.TryGetValue(dayOfWeek, out cubeID);
        DesignCube design = TableManager.Instance.GetCube(cubeID);
        if (design != null)
        {
            dayOfWeek = design._dayOfWeek;
            _level = design._level;
        }

        // 요일정보 5개를만든다(보여지는원리로인하여 5개만만들어낸다)
        Dictionary<System.DayOfWeek, int> weekList = new Dictionary<System.DayOfWeek, int>();
        for (int i = 1; i <= 5; i++)
        {
            weekList.Add(dayOfWeek, i);
            // After five steps through the five-day cycle, dayOfWeek is back on the starting day,
            // and that is the day SelectCube receives at the end.
            dayOfWeek = dayOfWeek + 1;
            if (dayOfWeek == System.DayOfWeek.Saturday) dayOfWeek = System.DayOfWeek.Monday;
        }

        // 요일별큐브만들기
        int level = 0;
        CompDimensionCubeSpine cubeSpine = null;
        for (System.DayOfWeek week = System.DayOfWeek.Monday; week <= System.DayOfWeek.Friday; week++)
        {
            weekList.TryGetValue(week, out level);
            // (int)week is 1 to 5, so this finds children "CubePosition1" to "CubePosition5" under
            // LeftInfo.
            cubeSpine = cubeInfo.Find("CubePosition" + (int)week).gameObject.AddComponent<CompDimensionCubeSpine>();
            cubeSpine.InitDimensionCube(level, week, bgTexture, new CompDimensionCubeSpine.CubeAnimationDelegate(callBackCubeAnimationEnd));
            _cubeSpineList.Add(week, cubeSpine);
        }

        // 마지막으로플레이한큐브선택
        SelectCube(dayOfWeek);
    }
    
    //---------------------------------------------------------------------------------------------
    // 큐브선택
    //---------------------------------------------------------------------------------------------
    private void SelectCube(System.DayOfWeek dayOfWeek)
    {
        // 선택한큐브정보변경
        _dayOfWeek = dayOfWeek;
        // _dayOfWeek changes even if the level lookup below fails, in which case the UI keeps
        // showing the previous selection.
        _selectCubeInfo = TableManager.Instance.GetCubeList(_dayOfWeek);

        // 레벨정보읽기
        DesignCube design = null; 
        if (_selectCubeInfo.TryGetValue(_level, out design) == false) return;
        
        // UI반영
        _mark.spriteName = DesignCube.GetCubeMarkName(_dayOfWeek);
        _name.text = TableManager.String(design._name);
        UpdateResetTime();
        _description.text = TableManager.String(design._desc);

        // 보상리스트
        Item item = null;
        ItemCard itemCard = null;
        GameObject prefabCard = ResManager.GetObject( "Prefab/Object/","Prefab_ItemCard");
        // Clears the old cards first so reselecting does not pile up rewards in the grid.
        Util.RemoveChild(_rewardGrid.transform, true);
        // Each reward entry is item design id to count, shown as a normal item card.
        foreach (KeyValuePair<int, int> reward in design._rewardList)
        {
            item = new Item();
            item._designId = reward.Key;
            item._count = reward.Value;
            item._isCondition = true;
            
            itemCard = NGUITools.AddChild(_rewardGrid.gameObject, prefabCard).GetComponent<ItemCard>();
            itemCard.setCard(item, BaseCard.CardType.Item_Normal, false, null);
        }

        // Two hidden "?" cards are appended after the real rewards; clicking either opens the drop
        // info popup through SelectRandomIcon.
        for (int i = 0; i < 2; i++)
        {
            itemCard = NGUITools.AddChild(_rewardGrid.gameObject, prefabCard).GetComponent<ItemCard>();
            itemCard.setHiddonItem();
            SceneDirector.BuildButtonMessage ( itemCard.gameObject, this,"SelectRandomIcon");
        }
        // The grid is repositioned only after all cards are added, so the layout covers the hidden
        // cards too.
        _rewardGrid.Reposition();

        // Turns the button back on after a Block_Out event disabled it during a move.
        _startBtn.enabled = true;
        
        // 선택UI노출
        _selectInfo.SetActive(true);
        _selectMark.spriteName = DesignCube.GetCubeMarkName(_dayOfWeek);
        _selectName.text = TableManager.String(design._name);

        // 이펙트붙이기
        AttachChooseEffect();

        // 컨디션색상적용
        _conditionBack.color = Util.GetColor(100f, 187f, 21f);

        // The honor row comes from the cube's required honor; the lookup result is dereferenced
        // directly.
        DesignHonor honor = TableManager.Instance.GetDesignHonor(design._neddHonor);
        string honorName = string.Format("{0} {1}", TableManager.String(honor._name), TableManager.String(honor._subName));
        _difficultyLabel.text = string.Format(TableManager.String(64509), _level);
        _condition.text = string.Format(TableManager.String(64519), honorName);

        // The daily ticket cap comes from the game config as text; short.Parse throws on a
        // non-numeric value.
        short cubeCondition = short.Parse(TableManager.Instance.GetGameConfig("CUBE_DAILYTICKET"));
        // Shows remaining attempts over the cap, for example "2/3" with two attempts left and a
        // cap of 3.
        _playCount.text = string.Format(TableManager.String(64510), Global.Instance._GameData._dimensionCubeAP, cubeCondition);
        _playCountBtn.text = string.Format("{0}/{1}", Global.Instance._GameData._dimensionCubeAP, cubeCondition); 

        // 스파인
        Util.RemoveChild(_spineForm, true);
        if(!_firstIn)
        {
            DesignMonster monster = TableManager.Instance.GetMonster(design._monsterID);
            if ( monster != null )
            {
                GameObject prefabObjectSpine = ResManager.GetObject("SpineData/", "Prefab_ObjectSpine");
                ObjectSpine objectSpine = null;
                objectSpine = NGUITools.AddChild(_spineForm.gameObject, prefabObjectSpine).GetComponent<ObjectSpine>();
                objectSpine.Init(monster._spineFolder, monster._spineData, ObjectSpine.Animation.victory, _spineTarget);
                objectSpine.SetRenderQValue(1);

                // 완료되었을때
                if(Global.Instance._GameData._dimensionCompleteList.Contains((int)design._dayOfWeek))
                {
                    _spineForm.localScale = new Vector3(3f, 3f, 1f);
                    objectSpine.SetDeath(false);
                }
                else
                {
                    _spineForm.localScale = new Vector3(0.5f, 0.5f, 1f);
                }
            }
        }
    }

    //---------------------------------------------------------------------------------------------
    // 물음표아이콘클릭시출력되는보상들중에서랜덤으로하나만받을수있음
    //---------------------------------------------------------------------------------------------
    private void SelectRandomIcon(UIButton btn)
    {
        DesignCube design = null;
        if (_selectCubeInfo.TryGetValue(_level, out design) == false) return;
        
        PopupDimensionCubeDropInfo popup = PopupManager.Instance.Show<PopupDimensionCubeDropInfo>(PopupManager.PopupType.DimensionCubeDropInfo, Define.PopupAnimation.Open, true);
        popup.InitPopup(design);
    }

    //---------------------------------------------------------------------------------------------
    // 큐브이동
    //---------------------------------------------------------------------------------------------
    private void MoveCube(bool isLeft)
    {
        // Every cube moves itself; the new selection arrives later through
        // callBackCubeAnimationEnd rather than here.
        foreach (CompDimensionCubeSpine cubeSpine in _cubeSpineList.Values)
        {
            cubeSpine.MovePosition(isLeft);
        }
    }

    //---------------------------------------------------------------------------------------------
    // 리셋타임갱신
    //---------------------------------------------------------------------------------------------
    private void UpdateResetTime()
    {
        if (_selectCubeInfo == null) return;

        // Counts down to the next midnight in UTC+9, independent of the device's time zone.
        System.DateTime today = System.DateTime.UtcNow.AddHours(+9);
        System.DateTime resetTime = today.AddDays(1);
        // Rebuilding from year, month and day drops the time of day, giving midnight of the
        // following day.
        resetTime = new System.DateTime(resetTime.Year, resetTime.Month, resetTime.Day);
        System.TimeSpan stopwatch = resetTime - today;

        // 1시간을초과할때, 그렇지않으면분으로..
        if (stopwatch.TotalSeconds > 3600)
        {
            _resetTime.text = string.Format("{0}", (int)(stopwatch.TotalSeconds / 3600));
            _resetTimeDesc.text = TableManager.String(64502);
        }
        else
        {
            _resetTime.text = string.Format("{0}", (int)(stopwatch.TotalSeconds / 60));
            _resetTimeDesc.text = TableManager.String(64503);
        }
    }

    //---------------------------------------------------------------------------------------------
    // 타워관련이펙트출력여부검사
    //---------------------------------------------------------------------------------------------
    public enum ShowEffect
    {
        HonorChange         // 명예도성공여부
    }
    /// <summary>
    /// Queues the honor popup only when the global flag is set, then lets NextEffect show the
    /// queue.
    /// </summary>
    public void CheckEffect()
    {
        if (Global.Instance._GameData._isHonorChange) _effectList.Add(ShowEffect.HonorChange);

        Invoke("NextEffect", 0.2f);
    }

    /// <summary>
    /// Shows the popup for the front entry and removes it, one entry per call; an empty queue makes
    /// this a no-op.
    /// </summary>
    public void NextEffect()
    {
        if (_effectList.Count == 0) 
        {
            return;
        }

        ShowEffect showEffect = _effectList[0];
        switch (showEffect)
        {
            case ShowEffect.HonorChange:
            {
                PopupRankUp popup = PopupManager.Instance.Show<PopupRankUp>(PopupManager.PopupType.RankUp, Define.PopupAnimation.None, false);
                popup.HonorChange(Global.Instance._GameData._isFirstHonorUp);
                // Clearing the global flags stops the same honor change from being queued again on
                // the next entry.
                Global.Instance._GameData._isFirstHonorUp = false;
                Global.Instance._GameData._isHonorChange = false;
                break;
            }
        }
        _effectList.RemoveAt(0);
    }

    /// <summary>
    /// Looks up the current scene as DimensionTowerScene and invokes NextEffect on it after 0.1 s;
    /// when the current scene is any other type, nothing happens.
    /// </summary>
    public static void NextShowEffect ()
    {
        DimensionTowerScene _dimensionScene = SceneDirector.GetCurScene () as DimensionTowerScene;
        if(_dimensionScene != null )
        {
            _dimensionScene.Invoke ( "NextEffect" , 0.1f );
        }
    }

    //---------------------------------------------------------------------------------------------
    // 결과처리
    //---------------------------------------------------------------------------------------------
    public void ShowResult()
    {
        // A positive id means a cube battle result is waiting; it is reset to 0 so the popup shows
        // only once.
        if (Global.Instance._GameData._playDimensionCubeID > 0)
        {
            PopupDimensionCubeReward popup = PopupManager.Instance.Show<PopupDimensionCubeReward>(PopupManager.PopupType.DimensionCubeReward, Define.PopupAnimation.None, true);
            popup.InitPopup();

            Global.Instance._GameData._playDimensionCubeID = 0;
        }
    }

    //---------------------------------------------------------------------------------------------
    // 재화갱신
    //---------------------------------------------------------------------------------------------
    public void UpdateTopInfo()
    {
        // "N0" adds group separators without decimals, for example 1234567 as "1,234,567" under a
        // culture that uses commas.
        _money.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
    }

    //---------------------------------------------------------------------------------------------
    // 뒤로가기버튼
    //---------------------------------------------------------------------------------------------
    public override bool AndroidBackButton()
    {
        // Runs the first click handler registered on the Close button instead of duplicating the
        // scene change, then returns true.
        UIButton close_Btn = _dimensionCubeRoot.transform.Find("TopInfo").FindChild("Close").GetComponent<UIButton>();
        close_Btn.onClick[0].Execute();
        return true;
    }

    //---------------------------------------------------------------------------------------------
    // 버튼처리
    //---------------------------------------------------------------------------------------------
    private void Message(UIButton btn)
    {

        if (btn.gameObject.name.Equals("Close"))
        {
            SceneDirector._loadingType = SceneDirector.LoadingType.Fade;
            SceneDirector.ChangeScene("World");
        }
        else if (btn.gameObject.name.Equals("StartBtn"))
        {
            BattleStart();
        }
        // 큐브이동(좌)
        else if (btn.gameObject.name.Equals("Left"))
        {
            MoveCube(false);
        }
        // 큐브이동(우)
        else if (btn.gameObject.name.Equals("Right"))
        {
            MoveCube(true);
        }
        // 레벨업
        else if (btn.gameObject.name.Equals("LevelUp"))
        {
            // The level is clamped to the maximum, and when it is already there the method returns
            // without reselecting; at max 5, level 5 stays 5.
            short level = (short)(_level + 1);
            if (level > DesignCube._cubeMaxLevel) level = DesignCube._cubeMaxLevel;
            if (_level == level) return;
            _level = level;

            SelectCube(_dayOfWeek);
        }
        // 레벨다운
        else if (btn.gameObject.name.Equals("LevelDown"))
        {
            // The same clamp at the bottom: level 1 stays 1 and nothing is redrawn.
            short level = (short)(_level - 1);
            if (level < 1) level = 1;
            if (_level == level) return;
            _level = level;

            SelectCube(_dayOfWeek);
        }
        // 드랍아이템정보
        else if (btn.gameObject.name.Equals("DropInfoBtn"))
        {
            // 선택한큐브정보읽기
            DesignCube design = null;
            if (_selectCubeInfo.TryGetValue(_level, out design) == false) return;

            PopupDimensionCubeDropInfo popup = PopupManager.Instance.Show<PopupDimensionCubeDropInfo>(PopupManager.PopupType.DimensionCubeDropInfo, Define.PopupAnimation.Open, true);
            popup.InitPopup(design);
        }
    }

    /// <summary>
    /// Checks run in order: already completed, honor requirement, remaining attempts; only when all
    /// pass does the battle popup open.
    /// </summary>
    private void BattleStart()
    {
        // 선택한큐브정보읽기
        DesignCube design = null;
        if (_selectCubeInfo.TryGetValue(_level, out design) == false) return;

        // 이미완료한경우
        if(Global.Instance._GameData._dimensionCompleteList.Contains((int)design._dayOfWeek))
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 64524);
            return;
        }

        // 조건검사(명예도)
        DesignHonor userHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
        DesignHonor cubeHonor = TableManager.Instance.GetDesignHonor(design._neddHonor);
        // Honor ranks are compared by table index; a user index below the cube's required index
        // blocks the start with a message naming the required rank.
        if (userHonor._index < cubeHonor._index)
        {
            InstanceMsg.Instance.AddMsg(string.Format(TableManager.String(53615), TableManager.String(cubeHonor._name), TableManager.String(cubeHonor._subName)) ,InstanceMsg.Position.Top, 1f);
            return;
        }

        // 조건검사(도전가능횟수)
        if (Global.Instance._GameData._dimensionCubeAP <= 0)
        {
            // With no attempts left, a two-button box opens and its answer is handled by
            // GotoBattle.
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 64565, new MsgBox.PopupMessage(GotoBattle));
            return;
        }

        // 조건검사(대상몬스터)
        PopupDimensionCubeBattle popup = PopupManager.Instance.Show<PopupDimensionCubeBattle>(PopupManager.PopupType.DimensionCubeBattle, Define.PopupAnimation.Open, true);
        popup.InitPopup(_dayOfWeek, _level, design._monsterID);
    }

    /// <summary>
    /// "Yes" opens the battle popup for the current weekday and level; the message box is closed
    /// whatever button was pressed.
    /// </summary>
    public void GotoBattle(GameObject popupObj, UIButton btn)
    {
        if (btn.gameObject.name.Equals("Yes"))
        {
            // 선택한큐브정보읽기
            DesignCube design = null;
            if (_selectCubeInfo.TryGetValue(_level, out design) == false) return;

            PopupDimensionCubeBattle popup = PopupManager.Instance.Show<PopupDimensionCubeBattle>(PopupManager.PopupType.DimensionCubeBattle, Define.PopupAnimation.Open, true);
            popup.InitPopup(_dayOfWeek, _level, design._monsterID);
        }
        MsgBox.Instance.Close(popupObj);
    }
    
    //---------------------------------------------------------------------------------------------
    // 위치및스케일변경
    //---------------------------------------------------------------------------------------------
    public static Vector3 GetCubePos(int index)
    {
        Vector3 pos = Vector3.zero;
        DimensionCubeScene scene = SceneDirector.GetCurScene() as DimensionCubeScene;
        if (scene != null)
        {
            scene._cubePosTable.TryGetValue(index, out pos);
        }
        return pos;
    }

    /// <summary>
    /// Vector3.one is returned only when the current scene is not this type; a missing slot index
    /// makes TryGetValue overwrite it with Vector3.zero.
    /// </summary>
    public static Vector3 GetCubeScale(int index)
    {
        Vector3 scale = Vector3.one;
        DimensionCubeScene scene = SceneDirector.GetCurScene() as DimensionCubeScene;
        if (scene != null)
        {
            scene._cubeScaleTable.TryGetValue(index, out scale);
        }
        return scale;
    }

    //---------------------------------------------------------------------------------------------
    // 큐브이동종료시에선택변경시켜준다.
    //---------------------------------------------------------------------------------------------
    private void callBackCubeAnimationEnd(CompDimensionCubeSpine.MoveEvent moveEvent, System.DayOfWeek dayOfWeek)
    {
        if (moveEvent == CompDimensionCubeSpine.MoveEvent.Ready_In)
        {
            // 레벨을초기화해준다
            _level = 1;

            // 클리어된큐브가있다면마지막클리어된큐브를선택한다.
            int cubeID = 0;
            _lastPlayData.TryGetValue(dayOfWeek, out cubeID);
            DesignCube design = TableManager.Instance.GetCube(cubeID);
            if (design != null) _level = design._level;
            
            SelectCube(dayOfWeek);
        }
        else if(moveEvent == CompDimensionCubeSpine.MoveEvent.Block_Out)
        {
            _selectInfo.SetActive(false);
            _startBtn.enabled = false;
        }
    }

    //---------------------------------------------------------------------------------------------
    // 슬라이딩이벤트처리
    //--------------------------------------------------------------------------------------------
    private void callBackSlideTouchInputDelegate(SlideTouchInput.Direction direction)
    {
        // A left swipe passes true to MoveCube, the opposite of the Left button, which passes
        // false.
        MoveCube(direction == SlideTouchInput.Direction.Left ? true : false);    // 좌
    }

    //---------------------------------------------------------------------------------------------
    // 선택이펙트
    //---------------------------------------------------------------------------------------------
    private void AttachChooseEffect()
    {
        // Removes the previous effect, then gives every RenderQChanger in the new copy, inactive
        // ones included, a TargetRenderQChanger tied to the panel background with a value of 10,
        // and plays the choose animation on it.
        UISprite bg = _selectInfo.transform.Find("BG").GetComponent<UISprite>();
        Transform fxChoose = _selectInfo.transform.Find("FxChoose");
        Util.RemoveChild(fxChoose, true);
        GameObject prefabEffect = NGUITools.AddChild(fxChoose.gameObject, _prefabChoose);

        RenderQChanger[] changers = prefabEffect.GetComponentsInChildren<RenderQChanger>(true);
        TargetRenderQChanger target = null;
        foreach (RenderQChanger changer in changers)
        {
            target = changer.gameObject.AddComponent<TargetRenderQChanger>();
            target.SetTarget(bg, 10);
        }

        AnimationSequence anim = prefabEffect.AddComponent<AnimationSequence>();
        anim.PlaySequence("Ani_DimensionCube_Choose");
    }

    //---------------------------------------------------------------------------------------------
    // 상점진입시처리
    //---------------------------------------------------------------------------------------------
    public static void ShopSpine(bool isShow)
    {
        DimensionCubeScene scene = SceneDirector.GetCurScene() as DimensionCubeScene;
        if (scene != null)
        {
            scene._spineForm.gameObject.SetActive(isShow);
        }
    }

    /// <summary>
    /// These four overrides only call the base implementation.
    /// </summary>
    public override void InitSceneStart()
    {
        base.InitSceneStart();
    }
    public override void InitSceneEnd()
    {
        base.InitSceneEnd();
    }

    public override void EnterSceneStart()
    {
        base.EnterSceneStart();
    }
    public override void EnterSceneEnd()
    {
        base.EnterSceneEnd();
    }

}
