/*
 * Plays back a battle whose outcome is already computed. InitScene takes the simulation output
 * from Global, settles honor and industry points and builds the battle UI; EnterScene then spawns
 * one BattleGameObject per unit and opens the start popup. Once BattleStart sets _isStart, Update
 * advances a clock each frame and consumes the timestamped events in _battleData._listData,
 * dispatching attack, move, jump and buff events to the matching unit views. When the clock is
 * past the simulated end, no events remain and the end slow motion has run out, or when skip is
 * pressed, battleEnd plays win and lose poses and ShowBattleResult opens the result popup.
 * Time.timeScale is shared state, set by boost, pause, slow motion and battleEnd.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BattleScene : SceneBase
{
    /// <summary>
    /// These statics are reachable without a BattleScene reference. InitScene overwrites them each
    /// time the battle UI is built; the battle skip path returns before that and leaves them
    /// unchanged.
    /// </summary>
    public static Shaking _shaking = null;
    public static GameObject _effectScreenRoot;
    public static GameObject _effectScreenSelfRoot;
    public static UITexture _spineTarget;
    public static BattleLog _battleLog;

    /// <summary>
    /// Instance of Prefab_BattleScene under _root. It stays null on the battle skip path, which is
    /// why ShowSpine checks it before use.
    /// </summary>
    private GameObject _battleRoot;
    /// <summary>
    /// Unit views for each side, filled by initializeGameObject in data order with null entries
    /// skipped. getBattleGameObject searches both lists to map an event's BattleObject to its view
    /// by side and slot.
    /// </summary>
    public List<BattleGameObject> _player1ObjectList = new List<BattleGameObject>();
    public List<BattleGameObject> _player2ObjectList = new List<BattleGameObject>();

    /// <summary>
    /// Simulation result taken from Global in InitScene. Its _listData is consumed destructively:
    /// every get*Format method removes each event it returns, so each event fires once, and an
    /// emptied list is one of the end conditions in Update.
    /// </summary>
    public BattleSimulationParamOutput _battleData;

    private UILabel _timeLabel;
    private UILabel _player1HpLabel;
    private UILabel _player2HpLabel;
    private UISlider _player1HpSlider;
    private UISlider _player2HpSlider;

    /// <summary>
    /// Playback clock in simulated seconds, counting up from zero. An event fires once its _time,
    /// or a move's _moveStartTime, is at or below this value.
    /// </summary>
    private decimal _time;
    /// <summary>
    /// The countdown shown in seconds. The displayed clock counts down from
    /// it, while _time counts up separately and drives the events.
    /// </summary>
    private decimal _battleTime = 90.0m;
    /// <summary>
    /// The normal playback rate. CheckEndSlow compares against exactly 1.0 to
    /// tell whether the end slow motion has already started. Any other starting value would skip
    /// the trigger.
    /// </summary>
    private decimal _slowTimeValue = 1.0m;
    /// <summary>
    /// The amount of deltaTime that must pass in slow motion before
    /// Update lets the battle end.
    /// </summary>
    private decimal _slowTimeSeconds = 0.5m;

    /// <summary>
    /// _isStart gates Update and pausing; BattleStart sets it and Update clears it when the battle
    /// ends. _isSkip is set by the skip button and makes the next Update end the battle.
    /// </summary>
    private bool _isStart = false;
    private bool _isSkip = false;

    /// <summary>
    /// Speed multiplier written to Time.timeScale. It is loaded from the BattleBoost option, cycled
    /// between 1 and 2 by Boost, and reapplied when a pause ends.
    /// </summary>
    private float _boost = 1f;

    // 데미지 텍스트 오브젝트
    public GameObject _prefabDamageLabel;                   // 피격시 데미지 텍스트 오브젝트
    public GameObject _prefabCriticalLabel;                 // 피격시 데미지 텍스트 오브젝트 (크리티컬)
    public GameObject _prefabHealLabel;                 // 회복 텍스트 오브젝트
    public GameObject _prefabHealCriticalLabel;                 // 회복 텍스트 오브젝트 (크리티컬)

    // 어비스 증가 효과
    public List<int> _player1AdditionSkillList;
    /// <summary>
    /// Both lists are the ones held by _battleData, assigned in InitScene and drawn as skill cards
    /// by UpdateAdditionSkill.
    /// </summary>
    public List<int> _player2AdditionSkillList;

    /// <summary>
    /// _skillToolTip is shared by every skill card built in UpdateAdditionSkill. _isShowBossAlert
    /// delays the real start until the boss alert animation completes, and _bossAlertObj holds that
    /// animation so CompleteBossAlert can destroy it.
    /// </summary>
    private SkillCardToolTip _skillToolTip = null;
    private bool _isShowBossAlert = false;
    private GameObject _bossAlertObj = null;

    /// <summary>
    /// Runs before EnterScene. The honor and industry bookkeeping below runs for skipped battles as
    /// well; only the UI construction after the skip check depends on the battle being played back.
    /// </summary>
    public override void InitScene()
    {
        InitSceneStart();

        _battleData = Global.Instance._battleData;

        // 명예등급 체크
        DesignHonor curLevel = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
        DesignHonor level = TableManager.Instance.GetDesignHonorByPoint(_battleData._curHonorPoint);
        Global.Instance._GameData._prevHonorPoint = Global.Instance._GameData._honorPoint;
        // The industry values are copied only inside this branch. _isHonorChange is only set here
        // and never cleared in this class, so a true value already in _GameData also enters the
        // cohort block below.
        if (curLevel != level)
        {
            Global.Instance._GameData._isHonorChange = true;

            // 정복시련 - 최초 명예 승급 
            int prevLevelIndex = Global.Instance._GameData._maxHonorPoint;
            int curLevelIndex = _battleData._maxHonorPoint;
            DesignHonor maxlevel = TableManager.Instance.GetDesignHonorByPoint(prevLevelIndex);
            DesignHonor maxcurlevel = TableManager.Instance.GetDesignHonorByPoint(curLevelIndex);
            // Both the row index and the raw maximum point must rise. For example, a maximum of
            // 480 moving to 520 counts only if the two points fall in rows with different indexes,
            // and the row of 520 has the higher one.
            if (maxlevel._index < maxcurlevel._index && prevLevelIndex < curLevelIndex)
            {
                Global.Instance._GameData._isFirstHonorUp = true;
                AnalyticsIntegration.Instance.LogFirstTimeExperience(string.Format("first_honor_levelup_{0}", level._index.ToString()));
            }

            // Flags the industry point as new only when the battle raised it; the stored value is
            // then replaced either way.
            if (Global.Instance._GameData._industryPoint < _battleData._curindustryPoint)
            {
                Global.Instance._GameData._newIndustryPoint = true;
            }
            Global.Instance._GameData._industryPoint = _battleData._curindustryPoint;
            Global.Instance._GameData._maxIndustryPoint = _battleData._maxindustryPoint;
        }

        // Groups honor row indexes into cohort buckets: five rows per bucket while index minus one
        // is at most 50, ten rows per bucket above that. Index 13 gives (12 / 5) * 5 + 1 = 11, and
        // index 60 gives (59 / 10) * 10 + 1 = 51.
        if (Global.Instance._GameData._isHonorChange)
        {
            int prevIndex = 0;
            if (50 >= curLevel._index - 1)
            {
                prevIndex = ((curLevel._index - 1) / 5) * 5 + 1;
            }
            else
            {
                prevIndex = ((curLevel._index - 1) / 10) * 10 + 1;
            }

            int curIndex = 0;
            if (50 >= level._index - 1)
            {
                curIndex = ((level._index - 1) / 5) * 5 + 1;
            }
            else
            {
                curIndex = ((level._index - 1) / 10) * 10 + 1;
            }

            // A cohort event is logged only when the bucket changes. For example, 13 to 14 stays
            // in bucket 11 and logs nothing, while 15 to 16 moves from bucket 11 to bucket 16 and
            // logs level_16.
            if (prevIndex != curIndex)
            {
                AnalyticsIntegration.Instance.LogCustomCohort(0, string.Format("level_{0}", curIndex));
            }
        }

        // These writes come after all comparisons, because curLevel had to be read from the old
        // values first.
        Global.Instance._GameData._maxHonorPoint = _battleData._maxHonorPoint;
        Global.Instance._GameData._honorPoint = _battleData._curHonorPoint;

        // 전투 스킵이면 바로 끝낸다.
        if (Global.Instance._GameData._isBattleSkip)
        {
            InitSceneEnd();
            return;
        }

        GameObject objBattleScene = ResManager.GetObject("Battle/", "Prefab_BattleScene");
        _battleRoot = NGUITools.AddChild(_root, objBattleScene);
        // Routes the prefab's buttons to the Message method, which tells them apart by GameObject
        // name.
        SceneDirector.BuildButtonMessage(_battleRoot, this, "Message");

        _skillToolTip = _battleRoot.AddComponent<SkillCardToolTip>();
        // Raises the tooltip's panel depth by 20000 above its default, so its panel sorts after
        // the battle UI panels.
        _skillToolTip._panelDepth += 20000;

        _battleLog = _battleRoot.transform.FindChild("BattleLog").GetComponent<BattleLog>();

        _shaking = UICamera.mainCamera.gameObject.GetComponent<Shaking>();
        _shaking.Freeze(true, false, true);

        // Falls back to 1 when no BattleBoost option is stored. The value is applied to
        // Time.timeScale only in BattleStart, so the start popup runs at the speed already in
        // effect.
        _boost = Option.GetOption(Option.OptionType.BattleBoost, 1);

        // 에비스 증가 효과
        _player1AdditionSkillList = _battleData._player1AdditionSkillList;
        _player2AdditionSkillList = _battleData._player2AdditionSkillList;

        // Picks the background: PVP always uses BattleBG_02. PVE checks expedition first, then the
        // two dimension battle types, and uses BattleBG_01 otherwise.
        _spineTarget = _battleRoot.transform.Find("Background").GetComponent<UITexture>();
        if (Global.Instance._GameData._isBattlePVE == false)
        {
            _spineTarget.mainTexture = ResManager.GetTexture2D("BattleBG/", "BattleBG_02");
        }
        else
        {
            if (Global.Instance._GameData._expeditionInfo._isExpedition)
            {
                _spineTarget.mainTexture = ResManager.GetTexture2D("BattleBG/", "BattleBG_03");
            }
            else if (_battleData._battleType == Battle.BattleType.Battle_DimensionTower)
            {
                _spineTarget.mainTexture = ResManager.GetTexture2D("BattleBG/", "BattleBG_04");
            }
            else if (_battleData._battleType == Battle.BattleType.Battle_DimensionCube)
            {
                _spineTarget.mainTexture = ResManager.GetTexture2D("BattleBG/", "BattleBG_05");
                // Only the cube background is tinted, by the cube's weekday. Saturday, Sunday or a
                // missing cube leave the texture's color unchanged.
                DesignCube cube = TableManager.Instance.GetCube(Global.Instance._GameData._playDimensionCubeID);
                if (cube != null)
                {
                    if (cube._dayOfWeek == DayOfWeek.Monday)
                    {
                        _spineTarget.color = Util.GetColor(203f, 144f, 255f);
                    }
                    else if (cube._dayOfWeek == DayOfWeek.Tuesday)
                    {
                        _spineTarget.color = Util.GetColor(221f, 165f, 160f);
                    }
                    else if (cube._dayOfWeek == DayOfWeek.Wednesday)
                    {
                        _spineTarget.color = Util.GetColor(148f, 198f, 255f);
                    }
                    else if (cube._dayOfWeek == DayOfWeek.Thursday)
                    {
                        _spineTarget.color = Util.GetColor(166f, 177f, 111f);
                    }
                    else if (cube._dayOfWeek == DayOfWeek.Friday)
                    {
                        _spineTarget.color = Util.GetColor(255f, 234f, 164f);
                    }
                }
            }
            else
            {
                _spineTarget.mainTexture = ResManager.GetTexture2D("BattleBG/", "BattleBG_01");
            }
        }

        // 보스 경고
        if (_battleData._battleType == Battle.BattleType.Battle_Other_Fortress_Boss)
        {
            // Makes BattleStart play the boss alert first and start the battle only after the
            // alert completes.
            _isShowBossAlert = true;
        }

        _effectScreenRoot = _battleRoot.transform.Find("EffectScreen").gameObject;
        _effectScreenSelfRoot = _battleRoot.transform.Find("EffectScreenSelf").gameObject;

        Transform topTransform = _battleRoot.transform.Find("BattleTopInfo");
        UILabel label1P = topTransform.Find("Player1").Find("Label").GetComponent<UILabel>();
        UILabel label2P = topTransform.Find("Player2").Find("Label").GetComponent<UILabel>();
        // The Slow and Pause buttons are shown only when running in the editor.
        topTransform.Find("Menu").Find("Slow").gameObject.SetActive(Application.isEditor);
        topTransform.Find("Menu").Find("Pause").gameObject.SetActive(Application.isEditor);

        // 전투 스킵 버튼 체크
        short battleSkip = System.Convert.ToInt16(TableManager.Instance.GetGameConfig("BATTLESKIP"));
        DesignHonor honor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
        if ((Math.Max(1, (int)honor._honorLevel) - 1) * 10 + honor._subHonorLevel >= battleSkip)
        {
            topTransform.Find("Menu").Find("BattleSkipBtn").gameObject.SetActive(true);
        }
        else
        {
            topTransform.Find("Menu").Find("BattleSkipBtn").gameObject.SetActive(false);
        }

        _player1HpLabel = topTransform.Find("Player1").Find("Hp").Find("Label").GetComponent<UILabel>();
        _player2HpLabel = topTransform.Find("Player2").Find("Hp").Find("Label").GetComponent<UILabel>();
        _timeLabel = topTransform.Find("Time").Find("Label").GetComponent<UILabel>();
        // Shows the starting countdown as minutes and seconds; the default 90 gives "01 : 30".
        _timeLabel.text = string.Format("{0:00} : {1:00}", Mathf.FloorToInt((float)_battleTime / 60), ((float)_battleTime % 60));
        _player1HpSlider = topTransform.Find("Player1").Find("Hp").GetComponent<UISlider>();
        _player2HpSlider = topTransform.Find("Player2").Find("Hp").GetComponent<UISlider>();
  
        // The four label prefabs are found by child name in the battle prefab.
        _prefabDamageLabel = _battleRoot.transform.Find("DamageLabel").gameObject;
        _prefabCriticalLabel = _battleRoot.transform.Find("CriticalDamageLabel").gameObject;
        _prefabHealLabel = _battleRoot.transform.Find("Heal").gameObject;
        _prefabHealCriticalLabel = _battleRoot.transform.Find("CriticalHeal").gameObject;

        // 엠블럼
        UISprite emblem = topTransform.Find("Player1").Find("Emblem").GetComponent<UISprite>();
        // The player 1 emblem uses the post-battle honor row.
        level.AddGradeIcon(emblem);
        emblem = topTransform.Find("Player2").Find("Emblem").GetComponent<UISprite>();
        // In PVE the opponent name is replaced with a table string and gets a monster icon. In PVP
        // the opponent's own honor row supplies the icon, and the emblem is left unchanged if no
        // row is found.
        if (Global.Instance._GameData._isBattlePVE)
        {
			_battleData._player2Name = TableManager.String(50033);
            level.AddMonsterIcon(emblem);
        }
        else
        {
            DesignHonor level2 = TableManager.Instance.GetDesignHonorByPoint(_battleData._player2Obj._curHonorPoint);
            if (level2 != null)
            {
                level2.AddGradeIcon(emblem);
            }
        }

		label1P.text = _battleData._player1Name;
        label2P.text = _battleData._player2Name;

        InitSceneEnd();
    }

    public override void EnterScene()
    {
        EnterSceneStart();

        // Reports the accumulated win, loss and draw counts when that test mode is on. For
        // example, 30 wins, 15 losses and 5 draws log a win rate of 30 / 50 * 100 = 60.
        if (WWWBattleTest._isBattle100 && (WWWBattleTest._isBattle100WinCount + WWWBattleTest._isBattle100LoseCount + WWWBattleTest._isBattle100DrawCount) > 0)
        {
            Debug.Log("************************************************************");
            Debug.Log("Battle_100 : win "+ WWWBattleTest._isBattle100WinCount + ", lose "+ WWWBattleTest._isBattle100LoseCount + ", draw "+ WWWBattleTest._isBattle100DrawCount + ", winPer "+ ((float)WWWBattleTest._isBattle100WinCount / (WWWBattleTest._isBattle100WinCount + WWWBattleTest._isBattle100LoseCount + WWWBattleTest._isBattle100DrawCount) * 100f));
            Debug.Log("************************************************************");

            InstanceMsg.Instance.AddMsg("승리 "+ WWWBattleTest._isBattle100WinCount + "회 / 패배 "+ WWWBattleTest._isBattle100LoseCount + "회 / 무승부 "+ WWWBattleTest._isBattle100DrawCount + "회", InstanceMsg.Position.Top, 600);
        }

        // battle BGM
        SoundManager.Instance.PlayBGM(Sound.BGM___BG_Battle);

        // 전투 스킵이면 바로 끝낸다.
        if (Global.Instance._GameData._isBattleSkip)
        {
            // For a skipped battle only the result popup is shown, 0.2 seconds later. No unit
            // views exist, and Update stays idle because _isStart is never set.
            Invoke("ShowBattleResult", 0.2f);
            EnterSceneEnd();
            return;
        }

        //------------- initialize BattleGameObject
        initializeGameObject();

        //------------- initialize HP
        updateTotalHp();

        // battle start effect
        BattleStartEffect();

        // Runs after the unit views and HP bars are set up. It only builds the skill card grids
        // from the addition skill lists.
        UpdateAdditionSkill();

        // preLoad skill effect
        GameObject PreLoadRoot = _battleRoot.transform.FindChild("PreLoadRoot").gameObject;
        // Instantiates every skill effect prefab that has a non-empty name under PreLoadRoot, so
        // each is loaded once before the fight uses it.
        GameObject tempObj = null;
        Dictionary<int, DesignSkillEffect> list = TableManager.Instance.getSkillEffectList();
        foreach (KeyValuePair<int, DesignSkillEffect> skillEffect in list)
        {
            if(skillEffect.Value._effectName.Length == 0)
            {
                continue;
            }

            tempObj = ResManager.GetObject(skillEffect.Value._effectFolder, skillEffect.Value._effectName);
            if (tempObj != null)
            {
                // 보이진 않지만 사전 로드시킨다. 
                NGUITools.AddChild(PreLoadRoot, tempObj);
            }
        }

        // The preloaded copies are removed one second later.
        Invoke("ClearPreLoadSkillEffect", 1f);

        // The auto play popups are switched to their battle mode so they stay up over the fight.
        // battleEnd switches the PVP popup back to Normal.
        if (Global.Instance._GameData._isAutoPVP)
        {
            PopupPvpAuto popup = PopupManager.Instance.Show<PopupPvpAuto>(PopupManager.PopupType.PvpAuto, Define.PopupAnimation.None);
            popup.InitPopup(PopupPvpAuto.Type.Battle);
        }

        if (Global.Instance._GameData._isAutoDimensionPlay)
        {
            PopupDimensionTowerAuto popup = PopupManager.Instance.Show<PopupDimensionTowerAuto>(PopupManager.PopupType.DimensionTowerAuto, Define.PopupAnimation.None);
            popup.InitPopup(PopupDimensionTowerAuto.Type.Battle);
        }

        // Draws the boost label from the value loaded in InitScene, before BattleStart applies it.
        SetBoostLabel();

        EnterSceneEnd();
    }

    /// <summary>
    /// Destroys all children of PreLoadRoot that EnterScene added for preloading.
    /// </summary>
    private void ClearPreLoadSkillEffect()
    {
        // preLoad skill effect
        Transform PreLoadRoot = _battleRoot.transform.FindChild("PreLoadRoot");
        Util.RemoveChild(PreLoadRoot, true);
    }

    /// <summary>
    /// Ascending float comparison used to sort the copy of lane offsets.
    /// </summary>
    private int sortPosY(float a, float b)
    {
        return a.CompareTo(b);
    }

    /// <summary>
    /// Maps a lane offset to a draw depth using the ascending sorted list. Depth starts at count +
    /// 1 and drops by one per entry, so the lowest offset gets the highest depth. With sorted
    /// offsets -36, -12, 0, 24, 48, the value -36 gets 6 and 48 gets 2. An offset not in the list
    /// gets 1.
    /// </summary>
    private int GetDepthFromPosY(List<float> list, float posY)
    {
        int index = list.Count + 1;
        foreach (float posZ in list)
        {
            if(posZ == posY)
            {
                return index;
            }
            --index;
        }

        return 1;
    }

    /// <summary>
    /// Builds one view per non-null BattleObject for each side under "pivot", giving each a lane
    /// offset and a draw depth.
    /// </summary>
    private void initializeGameObject()
    {
        GameObject pivot = _battleRoot.transform.Find("pivot").gameObject;
        GameObject bottomPlayer1T = _battleRoot.transform.Find("BattleBottomInfo").Find("Player1").gameObject;
        GameObject bottomPlayer2T = _battleRoot.transform.Find("BattleBottomInfo").Find("Player2").gameObject;

        // Prepares the data objects of both sides before any view reads them.
        foreach (BattleObject temp in _battleData._initPlayer1ObjectList)
        {
            BattleGameObject.initDataBattleObject(temp);
        }

        foreach (BattleObject temp in _battleData._initPlayer2ObjectList)
        {
            BattleGameObject.initDataBattleObject(temp);
        }


        List<float> listPlayer1Pos = new List<float>();
        List<float> listP1Copy = new List<float>();
        // Dimension cube battles shift every lane by 40.
        float spaceZ = 0;
        if(_battleData._battleType == Battle.BattleType.Battle_DimensionCube)
        {
            spaceZ = 40;
        }
        // Lane spacing is 12 for up to five units and shrinks by one per extra unit, down to a
        // floor of 2. Seven units give 12 - (7 - 5) = 10, and seventeen or more give 2.
        float posZ = 12f;
        posZ -= Math.Max(5, _battleData._initPlayer1ObjectList.Count) - 5;
        posZ = Math.Max(2, posZ);
        for (int i = 0; i < _battleData._initPlayer1ObjectList.Count; i++)
        {
            float posY = 0;

            // Alternates units around zero with growing distance. With spacing 12, indexes 0 to 4
            // get 0, -12, 24, -36, 48.
            posY = posZ * i * (i % 2 == 0 ? 1 : -1);

            listPlayer1Pos.Add(posY);
        }
        // The sorted copy serves only as the depth lookup; listPlayer1Pos keeps data order so
        // index i still matches unit i.
        listP1Copy.AddRange(listPlayer1Pos);
        listP1Copy.Sort(new Comparison<float>(sortPosY));

        // ------ 2p ---------
        List<float> listPlayer2Pos = new List<float>();
        List<float> listP2Copy = new List<float>();

        posZ = 12f;
        posZ -= Math.Max(5, _battleData._initPlayer2ObjectList.Count) - 5;
        posZ = Math.Max(2, posZ);
        for (int i = 0; i < _battleData._initPlayer2ObjectList.Count; i++)
        {
            float posY = 0;

            posY = posZ * i * (i % 2 == 0 ? 1 : -1);

            listPlayer2Pos.Add(posY);
        }
        listP2Copy.AddRange(listPlayer2Pos);
        listP2Copy.Sort(new Comparison<float>(sortPosY));

        GameObject objBattle = ResManager.GetObject("Prefab/Object/", "Prefab_BattleObject");

        GameObject obj = null;
        BattleGameObject battleObj = null;
        // Uses i as the position index even when a null entry is skipped, so a unit keeps the lane
        // of its data slot. The full list count, nulls included, is passed to initialize.
        for (int i = 0; i < _battleData._initPlayer1ObjectList.Count; i++)
        {
            BattleObject battleObject = _battleData._initPlayer1ObjectList[i];
            if(battleObject == null)
            {
                continue;
            }

            obj = NGUITools.AddChild(pivot, objBattle);
            
            battleObj = obj.GetComponent<BattleGameObject>();
            battleObj.initialize(battleObject, i, listPlayer1Pos[i] + spaceZ, GetDepthFromPosY(listP1Copy, listPlayer1Pos[i]), _battleData._initPlayer1ObjectList.Count);

            _player1ObjectList.Add(battleObj);
        }

        for (int i = 0; i < _battleData._initPlayer2ObjectList.Count; i++)
        {
            BattleObject battleObject = _battleData._initPlayer2ObjectList[i];
            if (battleObject == null)
            {
                continue;
            }

            obj = NGUITools.AddChild(pivot, objBattle);
            battleObj = obj.GetComponent<BattleGameObject>();
            battleObj.initialize(battleObject, i, listPlayer2Pos[i] + spaceZ, GetDepthFromPosY(listP2Copy, listPlayer2Pos[i]), _battleData._initPlayer2ObjectList.Count);

            _player2ObjectList.Add(battleObj);
        }
    }

    /// <summary>
    /// Shows or hides every unit view at once by toggling their shared parent. It does nothing when
    /// the battle UI was never built.
    /// </summary>
    public void ShowSpine(bool isShow)
    {
        if(_battleRoot == null)
        {
            return;
        }

		GameObject pivot = _battleRoot.transform.Find("pivot").gameObject;
        pivot.SetActive(isShow);
    }

    /// <summary>
    /// Opens the start popup and hands it this scene. Update stays idle until BattleStart sets
    /// _isStart.
    /// </summary>
    private void BattleStartEffect()
    {
        PopupBattleStart popup = PopupManager.Instance.Show<PopupBattleStart>(PopupManager.PopupType.BattleStart, Define.PopupAnimation.None);
        popup.InitPopup(this);
    }

    /// <summary>
    /// The first call with a pending boss alert only plays the alert. CompleteBossAlert clears the
    /// flag and calls this again, which then starts playback and applies the boost speed.
    /// </summary>
    private void BattleStart()
    {
        if(_isShowBossAlert)
        {
            ShowBossAlert();
            return;
        }

        _isStart = true;
        Time.timeScale = _boost;
        SetBoostLabel();
    }

    private void ShowBossAlert()
    {
        GameObject objBossAlert = ResManager.GetObject("FxData/Boss_Alert/", "Prefab_Fx_Boss_Alert");
        _bossAlertObj = NGUITools.AddChild(_effectScreenRoot, objBossAlert);
        Spine.Unity.SkeletonAnimation skeletonAnimation = _bossAlertObj.GetComponent<Spine.Unity.SkeletonAnimation>();
        // The handler runs when a track animation completes; the "in" animation is set without
        // looping, so it completes once.
        skeletonAnimation.state.Complete += CompleteBossAlert;
        skeletonAnimation.state.ClearTrack(0);
        skeletonAnimation.state.SetAnimation(0, "in", false);
        TargetRenderQChanger renderQChanger = _bossAlertObj.GetComponent<TargetRenderQChanger>();
        // Ties the alert's render queue to the background texture with an offset of 20.
        renderQChanger.SetTarget(_spineTarget, 20);
        SoundManager.Instance.PlaySE(Sound.SE___Boss_Alarm);
    }

    /// <summary>
    /// Called by the Spine animation state on completion. It destroys the alert and schedules
    /// BattleStart with Invoke rather than calling it inside the animation callback.
    /// </summary>
    public void CompleteBossAlert(Spine.TrackEntry trackEntry)
    {
        _isShowBossAlert = false;
        if (_bossAlertObj != null)
        {
            UnityEngine.Object.Destroy(_bossAlertObj);
            _bossAlertObj = null;
        }
        Invoke("BattleStart", 0f);
    }

    /// <summary>
    /// Does nothing before BattleStart. Each frame it either plays back the events due by _time or
    /// ends the battle, then redraws the countdown and advances both clocks.
    /// </summary>
    private void Update()
    {
        if (!_isStart)
        {
            return;
        }

        // Playback continues while any one holds: the clock has not passed the simulated end time,
        // events remain, or the end slow motion time is not used up. Pressing skip overrides all
        // three.
        if (!_isSkip && ((_time <= _battleData._time || _battleData._listData.Count > 0 || _slowTimeSeconds >= 0.0m) ))
        {
            // CheckEndSlow runs first, so the frame that reaches the end window already uses the
            // slowed rate. Attacks are applied before moves and buffs, and the HP bars are
            // refreshed last from the updated data.
            CheckEndSlow();

            UpdateAction();
            UpdateMove();
            UpdateBuff();
            updateTotalHp();
        }
        else
        {
            // Clearing _isStart stops later frames from scheduling battleEnd again.
            _isStart = false;
            Invoke("battleEnd", 0.1f);
        }

        // From 60 seconds up, the label shows minutes and seconds; below that, only the seconds,
        // as in "00 : 45".
        if (_battleTime >= 60.0m)
        {
            _timeLabel.text = string.Format("{0:00} : {1:00}", Mathf.FloorToInt((float)_battleTime / 60), ((float)_battleTime % 60));
        }
        else
        {
            _timeLabel.text = string.Format("00 : {0:00}", _battleTime);
        }
        // Both clocks advance by deltaTime times _slowTimeValue. With deltaTime 0.02 that is 0.02
        // at normal rate and 0.006 once the slow motion sets it to 0.3. The countdown never grows,
        // because negative deltaTime is clamped to zero.
        _battleTime -= (decimal)Math.Max(0, Time.deltaTime) * _slowTimeValue;
        _time += ((decimal)Time.deltaTime * _slowTimeValue);
    }

    private void UpdateMove()
    {
        updateMoveData(_player1ObjectList);
        updateMoveData(_player2ObjectList);
    }
    /// <summary>
    /// For each unit, first takes its due move events, then its due jump events, and finally moves
    /// the view by the frame's deltaTime.
    /// </summary>
    private void updateMoveData(List<BattleGameObject> objList)
    {
        foreach (BattleGameObject tempObj in objList)
        {
            //==================================================  Move
            foreach (BattleActionFormat temp in getMoveFormat(_time, tempObj))
            {
                if (temp == null)
                {
                    continue;
                }

                BattleGameObject actionObj = getBattleGameObject(temp._actionObject);
                if (null == actionObj || null == tempObj)
                {
                    continue;
                }

                // Event values are passed to the view as they are, with the event's type2 cast to
                // the move type enum.
                tempObj.move((BattleActionFormat.ACTION_TYPE_1_MOVE_TYPE_2)temp._type2, temp._value1, temp._value2, temp._value3, temp._actionObject, _time);
            }

            //==================================================  Jump
            foreach (BattleActionFormat temp in getJumpFormat(_time, tempObj))
            {
                if (temp == null)
                {
                    continue;
                }

                BattleGameObject actionObj = getBattleGameObject(temp._actionObject);
                if (null == actionObj || null == tempObj)
                {
                    continue;
                }

                // A jump also copies the event's data snapshot onto the view before moving it; the
                // plain move path does not.
                actionObj.setBattleObjectData(temp._actionObject);
                tempObj.move((BattleActionFormat.ACTION_TYPE_1_MOVE_TYPE_2)temp._type2, temp._value1, temp._value2, temp._value3, temp._actionObject, _time);
            }

            //==================================================  실제 움직임
            tempObj.movePosition((decimal)Time.deltaTime);
        }
    }

    /// <summary>
    /// Applies the buff events due by _time, in time and reference count order. type2 values 1 to 4
    /// start or end a buff or a debuff, as the log tags below show. Each start adds a timed skill
    /// effect and each end removes the one for the same fight function.
    /// </summary>
    private void UpdateBuff()
    {
        DesignSkill skillData = null;

        foreach (BattleActionFormat temp in getBuffFormat(_time))
        {
            BattleGameObject actionObj = getBattleGameObject(temp._actionObject);
            if (null == actionObj || temp == null)
            {
                continue;
            }

            actionObj.setBattleObjectData(temp._actionObject);

            foreach (BattleObject targetB in temp._objectList)
            {
                BattleGameObject targetObj = getBattleGameObject(targetB);
                if (null == targetObj || targetB == null)
                {
                    continue;
                }
                targetObj.setBattleObjectData(targetB);
                string tag = targetObj._battleObj._isPlayer1 ? "[P1]" : "[P2]";

                // The skill row is looked up by _value1 with _value4 as a byte level; targets with
                // no matching skill are skipped.
                skillData = TableManager.Instance.GetSkill(temp._value1, (byte)temp._value4);
                if (skillData == null)
                {
                    continue;
                }

                // A missing fight function returns from the whole method, so the other buff events
                // fetched this frame, already removed from _listData, are not applied.
                DesignFightFunction funcData = TableManager.Instance.GetDesignFightFunction(temp._value5);
                if(funcData == null)
                {
                    return;
                }

                string skillName = TableManager.String(skillData._name);

                if (temp._type2 == 1)
                {
					_battleLog.setString(targetObj._battleObj._isPlayer1, string.Format("[{0}/{1}/{2}][BUFF START] : [[FFFF00]{3}[-]/{4}]", (targetObj._battleObj._isPlayer1) ? "P1" : "P2", targetObj._battleObj._data.getName(), targetObj._battleObj._slot, skillName, funcData._index));
                    targetObj.CreateSkillEffect(DesignSkillEffect.EffectTimming.Time, funcData);
                }
                else if (temp._type2 == 2)
                {
					_battleLog.setString(targetObj._battleObj._isPlayer1, string.Format("[{0}/{1}/{2}][BUFF END] : [[FFFF00]{3}[-]/{4}]", (targetObj._battleObj._isPlayer1) ? "P1" : "P2", targetObj._battleObj._data.getName(), targetObj._battleObj._slot, skillName, funcData._index));
                    targetObj.RemoveSkillEffect(funcData);
                }
                else if (temp._type2 == 3)
                {
					_battleLog.setString(targetObj._battleObj._isPlayer1, string.Format("[{0}/{1}/{2}][DEBUFF START] : [[FFFF00]{3}[-]/{4}]", (targetObj._battleObj._isPlayer1) ? "P1" : "P2", targetObj._battleObj._data.getName(), targetObj._battleObj._slot, skillName, funcData._index));
                    targetObj.CreateSkillEffect(DesignSkillEffect.EffectTimming.Time, funcData);
                }
                else if (temp._type2 == 4)
                {
					_battleLog.setString(targetObj._battleObj._isPlayer1, string.Format("[{0}/{1}/{2}][DEBUFF END] : [[FFFF00]{3}[-]/{4}]", (targetObj._battleObj._isPlayer1) ? "P1" : "P2", targetObj._battleObj._data.getName(), targetObj._battleObj._slot, skillName, funcData._index));
                    targetObj.RemoveSkillEffect(funcData);
                }
            }
        }
    }

    /// <summary>
    /// Plays back every attack event due by _time, in time and reference count order. Events whose
    /// acting unit has no view are skipped.
    /// </summary>
    private void UpdateAction()
    {
        foreach (BattleActionFormat formatData in getAttackFormat(_time))
        {
            BattleGameObject actionBattleObj = getBattleGameObject(formatData._actionObject);
            if(null == actionBattleObj || formatData == null)
            {
                continue;
            }
            updateActionData(actionBattleObj, formatData);
        }
    }

    /// <summary>
    /// Animates the acting unit, then each target, choosing the path by the event's attack type,
    /// and adds buff and debuff log lines and damage labels. The view's data is replaced with the
    /// event's snapshot, so HP shown afterwards comes from the event.
    /// </summary>
    private void updateActionData(BattleGameObject actionObject, BattleActionFormat format)
    {
        // HP is captured before setBattleObjectData replaces the view's data, so the heal of the
        // acting unit is measured from its previous HP.
        int beforeHP = 0;
        if(actionObject._battleObj != null)
        {
			beforeHP = actionObject._battleObj._curHp;
        }
        else
        {
            beforeHP = format._actionObject._curHp;
        }
        
        
		actionObject.setBattleObjectData(format._actionObject);
      
        byte fightType = actionObject._battleObj._data.getFightType();
        // _value2 equal to 1 marks a critical hit; any other value is a normal hit.
        bool critical = (format._value2 == 1) ? true : false;
        Vector3 actionObjectPos = actionObject.transform.localPosition;

        // value1 => 스킬숙련도(aptitdue), value2 => 치명타여부(critical), value3 => 지속 값
        float distance = 0;
        // The attack distance passed to the actor is the farthest target. For example, targets 100
        // and 250 units away give 250.
        float tempDistance = 0;
        foreach (BattleObject targetB in format._objectList)
        {
            BattleGameObject targetObj = getBattleGameObject(targetB);
            tempDistance = Vector3.Distance(actionObjectPos, targetObj.transform.localPosition);
            if (tempDistance > distance)
            {
                distance = tempDistance;
            }
        }

        int totalDamage = 0;
        int totalHeal = 0;

        BattleActionFormat.ACTION_TYPE_1_ATTACK_TYPE_2 formatType = (BattleActionFormat.ACTION_TYPE_1_ATTACK_TYPE_2)format._type2;
        
        DesignFightFunction designFunc = null;
        // The fight function row is only loaded for skill attacks. The buff and debuff branches
        // log index 0 when it is null.
        if(formatType == BattleActionFormat.ACTION_TYPE_1_ATTACK_TYPE_2.ACTION_TYPE_1_ATTACK_TYPE_2_SKILL)
        {
            designFunc = TableManager.Instance.GetDesignFightFunction(format._value5);
        }

        //ACTION_TYPE_1_ATTACK_TYPE_2_NORMAL, ACTION_TYPE_1_ATTACK_TYPE_2_SKILL, ACTION_TYPE_1_ATTACK_TYPE_2_BUFF, ACTION_TYPE_1_ATTACK_TYPE_2_DEBUFF
        if (formatType == BattleActionFormat.ACTION_TYPE_1_ATTACK_TYPE_2.ACTION_TYPE_1_ATTACK_TYPE_2_NORMAL)
        {
            // The actor's call uses true and the real distance; each target's call below uses
            // false and distance 0, with its HP change.
            actionObject.normalAttack(_time, true, fightType, distance, critical);
        }
        else if (formatType == BattleActionFormat.ACTION_TYPE_1_ATTACK_TYPE_2.ACTION_TYPE_1_ATTACK_TYPE_2_SKILL)
        {
            actionObject.skill(_time, true, fightType, distance, format._value1, (byte)format._value4, format._value5, critical, format._value3);

            // For fight function type 7, the actor's own heal comes from the absolute value of
            // _value3, limited to the room left below its maximum HP.
            if(designFunc != null && designFunc._type == 7 )
            {
                totalHeal += CalcHealValue(beforeHP, format._actionObject._maxHp, Math.Abs(format._value3));
            }
        }
        else if (formatType == BattleActionFormat.ACTION_TYPE_1_ATTACK_TYPE_2.ACTION_TYPE_1_ATTACK_TYPE_2_BUFF)
        {
        }
        else if (formatType == BattleActionFormat.ACTION_TYPE_1_ATTACK_TYPE_2.ACTION_TYPE_1_ATTACK_TYPE_2_DEBUFF)
        {
        }

        // Each target's HP is captured before its snapshot is applied, just as for the actor
        // above.
        foreach (BattleObject targetB in format._objectList)
        {
            BattleGameObject targetObj = getBattleGameObject(targetB);
            if (targetObj._battleObj != null)
            {
                beforeHP = targetObj._battleObj._curHp;
            }
            else
            {
                beforeHP = targetB._curHp;
            }
            targetObj.setBattleObjectData(targetB);
            string tag = targetObj._battleObj._isPlayer1 ? "[P1]" : "[P2]";

            // A positive change counts as damage and a negative one as healing; the log strings
            // color them the same way.
            float changeHp = targetB._changeHpAmount;

            //ACTION_TYPE_1_ATTACK_TYPE_2_NORMAL, ACTION_TYPE_1_ATTACK_TYPE_2_SKILL, ACTION_TYPE_1_ATTACK_TYPE_2_BUFF, ACTION_TYPE_1_ATTACK_TYPE_2_DEBUFF
            if (formatType == BattleActionFormat.ACTION_TYPE_1_ATTACK_TYPE_2.ACTION_TYPE_1_ATTACK_TYPE_2_NORMAL)
            {
                targetObj.normalAttack(_time, false, fightType, 0, critical, changeHp);
                if (changeHp > 0)
                {
                    totalDamage += (int)Math.Abs(changeHp);
                }
                else if (changeHp < 0)
                {
                    totalHeal += CalcHealValue(beforeHP, targetB._maxHp, (int)Math.Abs(changeHp));
                }
            }
            else if (formatType == BattleActionFormat.ACTION_TYPE_1_ATTACK_TYPE_2.ACTION_TYPE_1_ATTACK_TYPE_2_SKILL)
            {
                targetObj.skill(_time, false, fightType, 0, format._value1, (byte)format._value4, format._value5, critical, changeHp);

                // Fight function type 4 is left out of the damage and heal sums; all other skill
                // types count.
                if (designFunc != null && designFunc._type != 4)
                {
                    if (changeHp > 0)
                    {
                        totalDamage += (int)Math.Abs(changeHp);
                    }
                    else if (changeHp < 0)
                    {
                        totalHeal += CalcHealValue(beforeHP, targetB._maxHp, (int)Math.Abs(changeHp));
                    }
                }
            }
            else if (formatType == BattleActionFormat.ACTION_TYPE_1_ATTACK_TYPE_2.ACTION_TYPE_1_ATTACK_TYPE_2_BUFF)
            {
                // 지원 이상
                FightFunctionBuff.eType func = (FightFunctionBuff.eType)format._value1;
                // A non-negative change is prefixed with a red color tag and a negative one with a
                // green tag.
                string changeHpStr = changeHp >= 0 ? "[FF0000]" + changeHp.ToString() : "[66FF00]" + changeHp.ToString();
                if (designFunc != null)
                {
                    _battleLog.setString(targetB._isPlayer1, string.Format("[{0}/{1}/{2}][ACTION BUFF] : [[FFFF00]{5}[-]/{6}] [데미지] {3} {4}",
                        (targetB._isPlayer1) ? "P1" : "P2", targetB._data.getName(),
                        targetB._slot, changeHpStr, critical ? "[크리티컬] " : string.Empty, designFunc._index, func.ToString()));
                }
                else
                {
                    _battleLog.setString(targetB._isPlayer1, string.Format("[{0}/{1}/{2}][ACTION BUFF] : [[FFFF00]{5}[-]/{6}] [데미지] {3} {4}",
                        (targetB._isPlayer1) ? "P1" : "P2", targetB._data.getName(),
                        targetB._slot, changeHpStr, critical ? "[크리티컬] " : string.Empty, 0, func.ToString()));
                }

                if (changeHp > 0)
                {
                    totalDamage += (int)Math.Abs(changeHp);
                }
                else if (changeHp < 0)
                {
                    totalHeal += CalcHealValue(beforeHP, targetB._maxHp, (int)Math.Abs(changeHp));
                }
                // Buff and debuff hits draw their number here. For normal and skill hits, no label
                // call appears in this method.
                targetObj.createDamageLabel(false, changeHp);
            }
            else if (formatType == BattleActionFormat.ACTION_TYPE_1_ATTACK_TYPE_2.ACTION_TYPE_1_ATTACK_TYPE_2_DEBUFF)
            {
                FightFunctionDeBuff.eType func = (FightFunctionDeBuff.eType)format._value1;
                string changeHpStr = changeHp >= 0 ? "[FF0000]" + changeHp.ToString() : "[66FF00]" + changeHp.ToString();
                if (designFunc != null)
                {
                    _battleLog.setString(targetB._isPlayer1, string.Format("[{0}/{1}/{2}][ACTION DEBUFF] : [[FFFF00]{5}[-]/{6}] [데미지] {3} {4}",
                        (targetB._isPlayer1) ? "P1" : "P2", targetB._data.getName(),
                        targetB._slot, changeHpStr, critical ? "[크리티컬] " : string.Empty, designFunc._index, func.ToString()));
                }
                else
                {
                    _battleLog.setString(targetB._isPlayer1, string.Format("[{0}/{1}/{2}][ACTION DEBUFF] : [[FFFF00]{5}[-]/{6}] [데미지] {3} {4}",
                        (targetB._isPlayer1) ? "P1" : "P2", targetB._data.getName(),
                        targetB._slot, changeHpStr, critical ? "[크리티컬] " : string.Empty, 0, func.ToString()));
                }

                if (changeHp > 0)
                {
                    totalDamage += (int)Math.Abs(changeHp);
                }
                else if (changeHp < 0)
                {
                    totalHeal += CalcHealValue(beforeHP, targetB._maxHp, (int)Math.Abs(changeHp));
                }
                targetObj.createDamageLabel(false, changeHp);
            }
        }

        // For fight function type 11, only the first target gets the chain effect, drawn back to
        // the actor with a 0.5 value.
        if(formatType == BattleActionFormat.ACTION_TYPE_1_ATTACK_TYPE_2.ACTION_TYPE_1_ATTACK_TYPE_2_SKILL && designFunc != null && designFunc._type == 11)
        {
            foreach (BattleObject targetB in format._objectList)
            {
                BattleGameObject targetObj = getBattleGameObject(targetB);
                targetObj.CreateChainEffect(actionObject.transform, 0.5f);
                break;
            }
        }
    }

    /// <summary>
    /// Returns the part of a heal that fits below maximum HP. With 900 of 1000 HP and a heal of
    /// 250, the overflow is max(1150, 1000) - 1000 = 150, so 100 is returned. With 500 HP and a
    /// heal of 200 there is no overflow and 200 is returned.
    /// </summary>
    private int CalcHealValue(int beforeHP, int objMaxHP, int heal)
    {
        int overHeal = Math.Max(beforeHP + heal, objMaxHP) - objMaxHP;
        int getHeal = heal - overHeal;
        return getHeal;
    }

    /// <summary>
    /// Removes and returns the events of _type1 3 that are due by the given time, sorted by
    /// sortBattleFormat.
    /// </summary>
    private List<BattleActionFormat> getBuffFormat(decimal time)
    {
        List<BattleActionFormat> list = new List<BattleActionFormat>();
        // The loop walks a copy because matches are removed from _listData itself during the pass.
        foreach (BattleActionFormat temp in new List<BattleActionFormat>(_battleData._listData))
        {
            if (temp == null)
            {
                continue;
            }

            if (temp._time <= time  && temp._type1 == 3)
            {
                list.Add(temp);
                _battleData._listData.Remove(temp);
            }
        }
        list.Sort(new Comparison<BattleActionFormat>(sortBattleFormat));
        return list;
    }

    private List<BattleActionFormat> getAttackFormat(decimal time)
    {
        List<BattleActionFormat> list = new List<BattleActionFormat>();
        foreach (BattleActionFormat temp in new List<BattleActionFormat>(_battleData._listData))
        {
            if (temp._time <= time && temp._type1 == 2)
            {
                list.Add(temp);
                _battleData._listData.Remove(temp);
            }
        }
        list.Sort(new Comparison<BattleActionFormat>(sortBattleFormat));
        return list;
    }

    /// <summary>
    /// Orders events by _time, and events at the same time by the acting object's _refCount,
    /// ascending.
    /// </summary>
    private int sortBattleFormat(BattleActionFormat a, BattleActionFormat b)
    {
        int result = 0;

        result = a._time.CompareTo(b._time);
        if (result == 0)
        {
            result = a._actionObject._refCount.CompareTo(b._actionObject._refCount);
        }

        return result;
    }

    /// <summary>
    /// Move events, _type1 1 with _type2 1 or 2, are due by the acting object's _moveStartTime
    /// rather than the event's _time. Only events for this unit's side and slot are removed and
    /// returned.
    /// </summary>
    private List<BattleActionFormat> getMoveFormat(decimal time, BattleGameObject battleGameObject)
    {
        List<BattleActionFormat> list = new List<BattleActionFormat>();
        foreach (BattleActionFormat temp in new List<BattleActionFormat>(_battleData._listData))
        {
            if (temp._actionObject._moveStartTime <= time && temp._type1 == 1)
            {
                if(temp._type2 != 1 && temp._type2 != 2)
                {
                    continue;
                }

                if (battleGameObject._battleObj._slot == temp._actionObject._slot && battleGameObject._battleObj._isPlayer1 == temp._actionObject._isPlayer1)
                {
                    list.Add(temp);
                    _battleData._listData.Remove(temp);
                }
            }
        }
        list.Sort(new Comparison<BattleActionFormat>(sortBattleFormat));
        return list;
    }

    /// <summary>
    /// Jump events, _type1 1 with _type2 3, use the event's own _time, unlike moves. Matches are
    /// limited to this unit's side and slot.
    /// </summary>
    private List<BattleActionFormat> getJumpFormat(decimal time, BattleGameObject battleGameObject)
    {
        List<BattleActionFormat> list = new List<BattleActionFormat>();
        foreach (BattleActionFormat temp in new List<BattleActionFormat>(_battleData._listData))
        {
            if (temp._time <= time && temp._type1 == 1)
            {
                if (temp._type2 != 3)
                {
                    continue;
                }
                if (battleGameObject._battleObj._slot == temp._actionObject._slot && battleGameObject._battleObj._isPlayer1 == temp._actionObject._isPlayer1)
                {
                    list.Add(temp);
                    _battleData._listData.Remove(temp);
                }
            }
        }
        list.Sort(new Comparison<BattleActionFormat>(sortBattleFormat));
        return list;
    }

    /// <summary>
    /// Prepares the data object, then returns the first view on either side with the same side flag
    /// and slot. Returns null when none matches.
    /// </summary>
    private BattleGameObject getBattleGameObject(BattleObject obj)
    {
        BattleGameObject.initDataBattleObject(obj);
        foreach (BattleGameObject battleObjectList in _player1ObjectList)
        {
            if(battleObjectList._battleObj._isPlayer1 == obj._isPlayer1 && battleObjectList._battleObj._slot == obj._slot)
            {
                return battleObjectList;
            }
        }
        foreach (BattleGameObject battleObject in _player2ObjectList)
        {
            if (battleObject._battleObj._isPlayer1 == obj._isPlayer1 && battleObject._battleObj._slot == obj._slot)
            {
                return battleObject;
            }
        }
        return null;
    }

    /// <summary>
    /// Fills both HP bars with current total over maximum total. Because getPlayerTotalHp marks
    /// units at zero HP as dead, deaths are triggered from here as well.
    /// </summary>
    private void updateTotalHp()
    {
        int player1C = getPlayerTotalHp(1);
        int player2C = getPlayerTotalHp(2);

        int player1Total = getPlayerTotalMaxHp(1);
        int player2Total = getPlayerTotalMaxHp(2);

        _player1HpSlider.value = (float)player1C / (float)player1Total;
        _player2HpSlider.value = (float)player2C / (float)player2Total;

        _player1HpLabel.text = string.Format("{0} / {1}", player1C, player1Total);
        _player2HpLabel.text = string.Format("{0} / {1}", player2C, player2Total);
    }

    /// <summary>
    /// The parameter picks the side: 1 means player 1 and any other value means player 2. Units
    /// already dead are skipped, and a unit at zero or lower HP has death called and adds nothing.
    /// </summary>
    private int getPlayerTotalHp(int slot)
    {
        decimal totalHp = 0;

        List<BattleGameObject> objList = null;
        if(slot == 1)
        {
            objList = _player1ObjectList;
        }
        else
        {
            objList = _player2ObjectList;
        }

        foreach (BattleGameObject battleObj in objList)
        {
            if (battleObj._isDeath)
            {
                continue;
            }
            BattleObject obj = battleObj._battleObj;
            if (obj != null)
            {
                if (obj._curHp <= 0)
                {
                    battleObj.death();
                }
                else
                {
                    totalHp += obj._curHp;
                }
            }
        }

        return (int)totalHp;
    }

    /// <summary>
    /// The maximum includes dead units, so the bar falls as units die. For example, 1200 HP left
    /// out of 3000 fills the bar to 0.4.
    /// </summary>
    private int getPlayerTotalMaxHp(int slot)
    {
        decimal totalHp = 0;

        List<BattleGameObject> objList = null;
        if (slot == 1)
        {
            objList = _player1ObjectList;
        }
        else
        {
            objList = _player2ObjectList;
        }

        foreach (BattleGameObject battleObj in objList)
        {
            BattleObject obj = battleObj._battleObj;
            if (obj != null)
            {
                totalHp += obj._maxHp;
            }
        }

        return (int)totalHp;
    }

    /// <summary>
    /// Restores normal speed, clears every unit's target effects, and poses the survivors. _win 1
    /// makes player 1 win, 2 makes player 2 win, and any other value makes both sides play the lose
    /// pose. The result popup follows 1.5 seconds later.
    /// </summary>
    private void battleEnd()
    {
        PopupPvpAuto popup = PopupManager.Instance.GetPopupScript<PopupPvpAuto>(PopupManager.PopupType.PvpAuto);
        if (popup != null)
        {
            popup.InitPopup(PopupPvpAuto.Type.Normal);
        }

        // Normal speed is set again here because both boost and the end slow motion change
        // Time.timeScale.
        Time.timeScale = 1;
        if (_battleData._win == 1)
        {
            SoundManager.Instance.PlaySE(Sound.SE_BGOff___Battle_Win);
        }

        foreach (BattleGameObject obj in _player1ObjectList)
        {
            obj.RemoveAllTargetEffect();
            if (obj._isDeath)
            {
                continue;
            }
            if (_battleData._win == 1)
            {
                obj._objectSpine.SetWin();
            }
            else
            {
                obj._objectSpine.SetLose();
            }
        }

        foreach (BattleGameObject obj in _player2ObjectList)
        {
            obj.RemoveAllTargetEffect();
            if (obj._isDeath)
            {
                continue;
            }
            if (_battleData._win == 2)
            {
                obj._objectSpine.SetWin();
            }
            else
            {
                obj._objectSpine.SetLose();
            }
        }


        Invoke("ShowBattleResult", 1.5f);
    }

    private void ShowBattleResult()
    {
        // 스킵 체크
        Global.Instance._GameData._isBattleSkip = false;

        // show result
        PopupBattleResult popup = PopupManager.Instance.Show<PopupBattleResult>(PopupManager.PopupType.BattleResult, Define.PopupAnimation.None, true);
        // Opens the result popup with this scene and the win value. The skip flag was cleared just
        // above, so the next battle is not skipped by default.
        popup.InitPopup(this, _battleData._win);

        // Union progress is checked from player 1's units, except for the two test battle types
        // and Battle_None.
        if (_battleData._battleType != Battle.BattleType.Battle_PVP_TEST && _battleData._battleType != Battle.BattleType.Battle_Other_TEST && _battleData._battleType != Battle.BattleType.Battle_None)
        {
            CheckBattleResultUnionList(_player1ObjectList, _battleData._win == 1 ? true : false);
        }
    }

    /// <summary>
    /// Starts the end slow motion once, then uses up its time. While the rate is 1.0, it checks
    /// whether the clock is within 0.1 seconds of the simulated end: with an end time of 42.0 it
    /// triggers once _time reaches 41.9. It then sets the rate and Time.timeScale to 0.3 and adds
    /// the slow effect. Later calls only subtract the unscaled-by-rate deltaTime from
    /// _slowTimeSeconds, so Update can end the battle after about 0.5 seconds of deltaTime.
    /// </summary>
    void CheckEndSlow()
    {
        if (_slowTimeValue != 1.0m)
        {
            _slowTimeSeconds -= (decimal)Time.deltaTime;

            return;
        }

        if (_time + 0.1m >= _battleData._time)
        {
            _slowTimeValue = 0.3m;
            Time.timeScale = (float)_slowTimeValue;

            GameObject fxSlow = ResManager.GetObject("FxData/", "Prefab_Fx_BattleEndSlow");
            NGUITools.AddChild(_battleRoot, fxSlow);
        }
    }
    private void goWorldScene()
    {
        SceneDirector.ChangeScene("World");
    }

    private void goDimensionTowerScene()
    {
        SceneDirector.ChangeScene("DimensionTower");
    }

    private void goDimensionCubeScene()
    {
        SceneDirector.ChangeScene("DimensionCube");
    }

    /// <summary>
    /// Handles the battle prefab's buttons, which InitScene routes here, by comparing the pressed
    /// GameObject's name.
    /// </summary>
    private void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Test"))
        {

        }
        else if (btn.gameObject.name.Equals("BattleSkipBtn"))
        {
            // Update sees this flag on the next frame and ends the battle, even if events remain.
            _isSkip = true;
        }
        else if (btn.gameObject.name.Equals("Boost"))
        {
            Boost();
        }
        else if (btn.gameObject.name.Equals("Slow"))
        {
            // The label is drawn with a speed of 1 before _boost is set to 0.
            Time.timeScale = 0.1f;
            _boost = 1f;
            SetBoostLabel();
            _boost = 0;
        }
        else if (btn.gameObject.name.Equals("Pause"))
        {
            // Toggles between a stopped game and the current boost speed.
            if(Time.timeScale == 0)
            {
                Time.timeScale = _boost;
            }
            else
            {
                Time.timeScale = 0;
            }
        }
    }

    // 배속 여부 관련 --------------
    private void Boost()
    {
        // Cycles the speed between 1 and 2: 1 becomes 2, and 2 becomes 3, which wraps back to 1.
        _boost++;

        if (_boost > 2f)
        {
            _boost = 1f;
        }

        // The speed is stored as a whole number, so InitScene reads it back for the next battle.
        int boostTemp = (int)Math.Truncate((double)_boost);
        Option.SetOption(Option.OptionType.BattleBoost, boostTemp);

        Time.timeScale = _boost;
        SetBoostLabel();
    }

    /// <summary>
    /// Writes the boost as a whole number, such as "x 2", and passes it to whichever auto play
    /// popups are open.
    /// </summary>
    private void SetBoostLabel()
    {
        Transform bottomTransform = _battleRoot.transform.Find("BattleTopInfo").FindChild("Menu");
        Transform boostObj = bottomTransform.Find("Boost");
        if (null != boostObj)
        {
            UILabel boostLabel = boostObj.Find("Label").GetComponent<UILabel>();
            boostLabel.text = string.Format("x {0}", (int)_boost);
        }

        PopupPvpAuto popup = PopupManager.Instance.GetPopupScript<PopupPvpAuto>(PopupManager.PopupType.PvpAuto);
        if (popup != null)
            popup.ChangeBoostLabel(_boost);

        PopupDimensionTowerAuto popupDT = PopupManager.Instance.GetPopupScript<PopupDimensionTowerAuto>(PopupManager.PopupType.DimensionTowerAuto);
        if(popupDT != null)
        {
            popupDT.ChangeBoostLabel(_boost);
        }
    }

    /// <summary>
    /// Rebuilds the two addition skill card grids from the stored ID lists. A side whose grid ends
    /// up empty has its whole DungeonBuff panel hidden.
    /// </summary>
    private void UpdateAdditionSkill()
    {
        GameObject obj = ResManager.GetObject("Prefab/Object/", string.Format("Prefab_{0}", "SkillCard"));

        Transform bottomTransform = _battleRoot.transform.Find("BattleTopInfo");
        Transform player1Info = bottomTransform.Find("Player1").FindChild("DungeonBuff");
        Transform player2Info = bottomTransform.Find("Player2").FindChild("DungeonBuff");

        UIGrid grid1 = player1Info.FindChild("SkillCardPosition").FindChild("Grid").GetComponent<UIGrid>();
        UIGrid grid2 = player2Info.FindChild("SkillCardPosition").FindChild("Grid").GetComponent<UIGrid>();

        // Removes any cards already in the grids before new ones are added.
        Util.RemoveChild(grid1.transform, true);
        Util.RemoveChild(grid2.transform, true);

        foreach (int id in _player1AdditionSkillList)
        {
            // Each ID is looked up at skill level 1; IDs with no row get no card.
            DesignSkill skill = TableManager.Instance.GetLevel1Skill(id);
            if (skill == null)
            {
                continue;
            }
            // new Skill Set
            GameObject obj2 = NGUITools.AddChild(grid1.gameObject, obj);

            SkillCard card = obj2.GetComponent<SkillCard>();
            card.setCard(skill, BaseCard.CardType.Skill_Normal, false, _skillToolTip);
        }
        if (grid1.transform.childCount < 1)
        {
            player1Info.gameObject.SetActive(false);
        }
        else
        {
            grid1.Reposition();
        }

        foreach (int id in _player2AdditionSkillList)
        {
            DesignSkill skill = TableManager.Instance.GetLevel1Skill(id);
            if (skill == null)
            {
                continue;
            }
            // new Skill Set
            GameObject obj2 = NGUITools.AddChild(grid2.gameObject, obj);

            SkillCard card = obj2.GetComponent<SkillCard>();
            card.setCard(skill, BaseCard.CardType.Skill_Normal, false, _skillToolTip);
        }
        if(grid2.transform.childCount < 1)
        {
            player2Info.gameObject.SetActive(false);
        }
        else
        {
            grid2.Reposition();
        }
    }


    //----------------------------------------------------------------------------
    // Life cycle
    //----------------------------------------------------------------------------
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
        // In loop test mode, a new test request is started and the Battle scene is reloaded as a
        // PVP battle right after it was entered.
        base.EnterSceneEnd();

        if (WWWBattleTest._isLoop)
        {
            WWWBattleTest www = WebConnector.Instance.Add<WWWBattleTest>();
            www.LoopReq();
            Global.Instance._GameData._isBattlePVE = false;
            Global.Instance._battleWWWData = www;
            SceneDirector.Instance.ForceChangeScene("Battle");
            return;
        }
    }

    /// <summary>
    /// Only acts while the battle is playing and no pause popup is already open; the popup opens
    /// 0.1 seconds later.
    /// </summary>
    public override void PauseScene()
    {
        if (_isStart)
        {
            GameObject deckPopup = PopupManager.Instance.GetPopup(PopupManager.PopupType.GamePause);
            if (null != deckPopup)
            {
                return;
            }

            Invoke("OnPause", 0.1f);
        }
    }

    /// <summary>
    /// Opens the pause popup with EndGamePause as its callback and stops the game by setting
    /// Time.timeScale to 0.
    /// </summary>
    private void OnPause()
    {
        PopupGamePause popup = PopupManager.Instance.Show<PopupGamePause>(PopupManager.PopupType.GamePause, Define.PopupAnimation.None, true);
        popup.InitPopup(EndGamePause);
        Time.timeScale = 0f;
    }

    public override void ExitScene()
    {
        base.ExitScene();

        //	서버 피매칭 탈주자인지 확인하기위해
        if ( null != WWWCheckBattle.www )
        {
            // Sends the check request only when a WWWCheckBattle instance is present.
            WWWCheckBattle.www.Req();
        }
    }

    /// <summary>
    /// Resumes at the current boost speed.
    /// </summary>
    private void EndGamePause()
    {
        Time.timeScale = _boost;
    }

    /// <summary>
    /// Returns true at once and handles the press 0.1 seconds later in BackButton.
    /// </summary>
    public override bool AndroidBackButton()
    {
        Invoke("BackButton", 0.1f);
        return true;
    }

    /// <summary>
    /// Toggles pausing: without a pause popup it pauses, but only during playback; with one it
    /// resumes and closes that popup.
    /// </summary>
    private void BackButton()
    {
        GameObject pausePopup = PopupManager.Instance.GetPopup(PopupManager.PopupType.GamePause);
        if (null == pausePopup)
        {
            if (_isStart)
            {
                OnPause();
            }
        }
        else
        {
            EndGamePause();
            PopupManager.Instance.Close(pausePopup, Define.PopupAnimation.None);
        }
    }

    /// <summary>
    /// Checks two union conditions from the surviving units of one side: a win with a total
    /// remaining HP of 1000 or less, and exactly one unit counted as a healer together with exactly
    /// one other unit. A character counts as a healer when its job image is "jobicon-healer", and a
    /// monster when its fight type is 5. Like getPlayerTotalHp, it calls death on units found at
    /// zero HP.
    /// </summary>
    bool CheckBattleResultUnionList(List<BattleGameObject> playerObjectList, bool isWin)
    {
        decimal totalHp = 0;

        // 롤 체크
        int healerCount = 0;
        int otherCount = 0;
        foreach (BattleGameObject battleObj in playerObjectList)
        {
            if (battleObj._isDeath)
            {
                continue;
            }
            BattleObject obj = battleObj._battleObj;
            if (obj != null)
            {
                if (obj._curHp <= 0)
                {
                    battleObj.death();
                }
                else
                {
                    totalHp += obj._curHp;
                }
            }

            if (obj._characterData != null)
            {
                if (obj._characterData.getDesignCharacterJob()._image.Equals("jobicon-healer"))
                {
                    ++healerCount;
                }
                else
                {
                    ++otherCount;
                }
            }

            if(obj._monsterData != null)
            {
                if(obj._monsterData.getDesignData()._fightType == 5)
                {
                    ++healerCount;
                }
                else
                {
                    ++otherCount;
                }
            }
        }

        // For example, a win with 950 total HP left sends the remaining HP progress.
        if (totalHp <= 1000 && isWin)
        {
            UnionManager.Instance.SendProgress(DesignUnion.Condition.Battle_Remain_Hp);
        }

        if (healerCount == 1 && otherCount == 1)
        {
            UnionManager.Instance.SendProgress(DesignUnion.Condition.Battle_Remain_Healer_One);
        }
        // The return value is always true.
        return true;
    }
}
