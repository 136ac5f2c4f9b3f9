/*
 * Runs one scripted tutorial group at a time as an overlay on a persistent UI object.
 * CheckTutorial filters and prepares the game, then StartTutorial loads the group's steps from the
 * table, and NextTutorial draws each step in turn. A step advances on a tap on the overlay once it
 * is unlocked. When no step remains, or the player confirms a skip, EndTutorial records
 * completion, runs the caller's delegate and destroys the object. Because IsTutorial only checks
 * whether the singleton exists, creating it through Instance and destroying it in RemoveTutorial
 * mark the start and end of a running tutorial.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Tutorial : MonoBehaviour
{
    public delegate void TutorialEndDelegate(DesignTutorial.Group group);

    /// <summary>
    /// Called with the group in EndTutorial, before the object is destroyed; it may be null.
    /// </summary>
    TutorialEndDelegate _tutorialCallback;
    /// <summary>
    /// When true, EndTutorial skips recording the group on the server.
    /// </summary>
    bool _isMissionTutorial;
    /// <summary>
    /// Step number within _curTutorial. It is 0 before the first NextTutorial, which increments it
    /// before each lookup, so the table's steps are read from 1 upward.
    /// </summary>
    int _curStep;
    int _curGroup;
    Dictionary<int, DesignTutorial> _curTutorial;
    BoxCollider _tutorialCollider;
    Animation _tutorialAnimation;
    GameObject _tutorialObject;
    static Tutorial _instance = null;
    /// <summary>
    /// Countdown set after each step is drawn. Taps are ignored until it drops to zero, 0.2 seconds
    /// later.
    /// </summary>
    float _touchTime;
    /// <summary>
    /// Starts locked so Update ignores input until NextTutorial sets the lock from the step's
    /// prefab.
    /// </summary>
    bool _isLock = true;
    Spine.Unity.SkeletonAnimation _curSpine;
    /// <summary>
    /// _curSpineData and _curSkinData remember what the reused spine under spineRoot shows, so
    /// later steps can skip reloading it. An empty value means nothing is loaded.
    /// </summary>
    string _curSpineData = string.Empty;
    string _curSkinData = string.Empty;
    // Tutorial Instance
    public static Tutorial Instance
    {
        get
        {
            // Building the instance creates the overlay from a prefab and keeps it across scene
            // loads. From then on, IsTutorial reports true until RemoveTutorial runs.
            if (_instance == null)
            {
                GameObject resModel = ResManager.GetObject("Tutorial/", "Prefab_TutorialRoot");
                GameObject uiObj = NGUITools.AddChild(null, resModel);
                uiObj.name = "Tutorial";
                _instance = uiObj.AddComponent<Tutorial>();
                DontDestroyOnLoad(uiObj);
            }
            return _instance;
        }
    }

    // Check Tutorial
    public static bool CheckTutorial(DesignTutorial.Group group, TutorialEndDelegate del = null)
    {
        // Each of these checks returns false without starting anything: during an expedition,
        // while a tutorial object already exists, when the group is already complete, or for
        // DungeonManage when the player has no monsters.
        if (Global.Instance._GameData._expeditionInfo._isExpedition)
            return false;

        if (IsTutorial())
            return false;

        if (IsTutorialComplete(group))
            return false;

        if (group == DesignTutorial.Group.DungeonManage)
        {
            if(Global.Instance.GetInventory().GetMonsterCount() < 1)
            {
                return false;
            }
        }

        // Any running auto PVP or auto tower play is cancelled before the overlay appears.
        if (Global.Instance._GameData._isAutoPVP) PopupPvpAuto.CancelAuto(true);
        if (Global.Instance._GameData._isAutoDimensionPlay) PopupDimensionTowerAuto.CancelAuto(true);


        // Only these seven groups close every open popup first. Other groups start on top of
        // whatever popups are showing.
        if ( group == DesignTutorial.Group.Industry
            || group == DesignTutorial.Group.CharacterUpgrade
            || group == DesignTutorial.Group.CharacterPromotion2
            || group == DesignTutorial.Group.PVP_Open
            || group == DesignTutorial.Group.TownExtendAble
            || group == DesignTutorial.Group.Union
            || group == DesignTutorial.Group.Camp)
        {
            PopupManager.Instance.SetCloseAllPopup();
        }

        WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
        if (worldScene != null) worldScene._globalTop.HideHonorInfo();

        OtherWorldScene otherWorldScene = SceneDirector.GetCurScene() as OtherWorldScene;
        if (otherWorldScene != null) otherWorldScene._globalTop.HideHonorInfo();


        // Set Tutorial Info
        Instance.StartTutorial( (int)group, del );

        // True means StartTutorial has run. The delegate fires only later, from EndTutorial.
        return true;
    }

    public static void SendTutorial(DesignTutorial.Group group)
    {
        // A group that is already complete is neither added to the inventory nor sent again.
        if (IsTutorialComplete(group) == true)
            return;

        // The group is added to the inventory before the request is sent, not when a reply comes
        // back.
        Global.Instance.GetInventory().AddTutorial((int)group);

        WWWTutorial www = WebConnector.Instance.Add<WWWTutorial>();
        www._inputParam._tutorialGroup = (int)group;
        www.Req();
    }

    public static void ResetTutorial(DesignTutorial.Group group = DesignTutorial.Group.Max)
    {
        // Local tutorial data is cleared, then the server is asked to reset the given group, or
        // Max when none is given.
        Option.ClearTutorialData();

        WWWTutorialReset www = WebConnector.Instance.Add<WWWTutorialReset>();
        www._inputParam._tutorialGroup = (int)group;
        www.Req();
    }

    public static bool IsTutorial()
    {
        // The existence of the singleton is the only test, so merely reading Instance makes this
        // return true.
        if (_instance != null)
            return true;

        return false;
    }

    public static bool IsTutorialComplete(DesignTutorial.Group group)
    {
        return Global.Instance.GetInventory().IsTutorialComplete(group);
    }

    void Update()
    {
        // Input is ignored while a step with a TutorialAction holds the lock.
        if (_isLock)
            return;

        // After each step, the 0.2 second countdown runs down first. The frame that reaches zero
        // still returns without reading input.
        if (_touchTime > 0f)
        {
            _touchTime -= Time.deltaTime;
            if (_touchTime < 0f) _touchTime = 0f;
            return;
        }

        // The editor reads a mouse release and devices read the first touch ending. Either way,
        // the last UI raycast must have hit the overlay named TutorialObject.
        if (Application.isEditor)
        {
            if (Input.GetMouseButtonUp(0) && null != UICamera.lastHit.collider && UICamera.lastHit.collider.gameObject.name.Equals("TutorialObject"))
            {
                NextTutorial();
            }
        }
        else
        {
            if (Input.touchCount > 0)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Ended && null != UICamera.lastHit.collider && UICamera.lastHit.collider.gameObject.name.Equals("TutorialObject"))
                {
                    NextTutorial();
                }
            }
        }
    }

    public void StartTutorial(int group, TutorialEndDelegate del, bool isMissionTutorial = false)
    {
        // The attempt is logged before anything else, so even a group with no table data is
        // logged.
        AnalyticsIntegration.Instance.LogFirstTimeExperience(string.Format("tutorial_try_{0}", group.ToString()));

        _isMissionTutorial = isMissionTutorial;
        _tutorialCallback = del;
        _curGroup = group;
        _curTutorial = TableManager.Instance.getTutorial(group);

        // With no table data, the tutorial ends almost at once. Invoke calls EndTutorial by name
        // after 0.01 seconds, so renaming that method breaks this call.
        if (_curTutorial == null)
        {
            Invoke("EndTutorial", 0.01f);
            return;
        }

        GameObject tutorialObj = ResManager.GetObject("Tutorial/", "Prefab_Tutorial");
        _tutorialObject = NGUITools.AddChild(this.gameObject, tutorialObj);
        // This name must stay TutorialObject, because Update matches taps against it.
        _tutorialObject.name = "TutorialObject";

        SceneDirector.BuildButtonMessage(_tutorialObject, this, "Message");

        _tutorialAnimation = _tutorialObject.GetComponent<Animation>();
        _tutorialCollider = _tutorialObject.GetComponent<BoxCollider>();

        // Resetting to 0 makes the following NextTutorial call show step 1.
        _curStep = 0;
        NextTutorial();
    }

    public void NextTutorial()
    {
        // Clear Action
        TutorialAction action = null;
        // The previous step's TutorialAction is told to stop before its prefab is removed, so the
        // scene input it turned off is turned back on.
        Transform root = _tutorialObject.transform.FindChild("PrefabRoot");
        if (root.childCount > 0)
        {
            action = root.GetChild(0).GetComponent<TutorialAction>();
            if (action != null)
            {
                action.Action(false);
            }
        }

        _curStep = _curStep + 1;

        DesignTutorial data = null;
        // A missing step number ends the group. Steps must therefore be numbered without gaps,
        // because entries after a gap are never shown.
        if (_curTutorial.TryGetValue(_curStep, out data) == false)
        {
            Invoke("EndTutorial", 0.01f);
            return;
        }

        UISprite background = _tutorialObject.transform.FindChild("Background").GetComponent<UISprite>();

        // Set Objects
        Transform leftCharacter = _tutorialObject.transform.FindChild("LeftCharacter");
        Transform rightCharacter = _tutorialObject.transform.FindChild("RightCharacter");
        Transform leftText = _tutorialObject.transform.FindChild("Left");
        Transform rightText = _tutorialObject.transform.FindChild("Right");
        Transform noneText = _tutorialObject.transform.FindChild("Nothing");
        Transform spineRoot = _tutorialObject.transform.FindChild("SpineRoot");

        // All text panels and character sprites are hidden first, and only the ones chosen below
        // are shown again.
        leftText.gameObject.SetActive(false);
        rightText.gameObject.SetActive(false);
        noneText.gameObject.SetActive(false);
        leftCharacter.gameObject.SetActive(false);
        rightCharacter.gameObject.SetActive(false);

        UILabel messageLabel = null;
        Transform characterTransform = null;
        Transform messageTransform = null;

        // Top placement shows no text panel at all. Otherwise the panel follows the character's
        // side, and Nothing uses the centred panel.
        if (data._descLocation == DesignTutorial.DescLocation.Top)
        {
            messageTransform = null;
        }
        else if (data._characterPosition == DesignTutorial.CharacterPosition.Left ||
            data._characterPosition == DesignTutorial.CharacterPosition.MonsterLeft)
        {
            messageTransform = leftText;
        }
        else if (data._characterPosition == DesignTutorial.CharacterPosition.Right ||
                data._characterPosition == DesignTutorial.CharacterPosition.MonsterRight ||
                data._characterPosition == DesignTutorial.CharacterPosition.BossRight)
        {
            messageTransform = rightText;
        }
        else if (data._characterPosition == DesignTutorial.CharacterPosition.Nothing)
        {
            messageTransform = noneText;
        }

        // Left and MonsterLeft use the left sprite, the three right-side positions use the right
        // sprite, and Nothing uses no sprite.
        if (data._characterPosition == DesignTutorial.CharacterPosition.Left ||
            data._characterPosition == DesignTutorial.CharacterPosition.MonsterLeft)
        {
            characterTransform = leftCharacter;
        }
        else if (data._characterPosition == DesignTutorial.CharacterPosition.Right ||
            data._characterPosition == DesignTutorial.CharacterPosition.MonsterRight ||
            data._characterPosition == DesignTutorial.CharacterPosition.BossRight)
        {
            characterTransform = rightCharacter;
        }
        else if (data._characterPosition == DesignTutorial.CharacterPosition.Nothing)
        {
            characterTransform = null;
        }

        // The previous step's prefab is removed only here, after its action was stopped above.
        Util.RemoveChild(root);
        action = null;

        // Duplicate prefab
        GameObject prefabObj = null;
        // An empty prefab name leaves the step without an action, which keeps the step advanceable
        // by tapping.
        if (data._prefab.Length > 0)
        {
            GameObject tutorialPrefab = ResManager.GetObject("Tutorial/", data._prefab);
            prefabObj = NGUITools.AddChild(root.gameObject, tutorialPrefab);
            prefabObj.name = "TutorialPrefab";

            action = prefabObj.GetComponent<TutorialAction>();
            if (action != null)
            {
                // Action(true) turns off scene scrolling and zoom while this step is shown.
                action.Action(true);
            }
        }

        // Character
        if (characterTransform != null)
        {
            characterTransform.gameObject.SetActive(true);

            UISprite character = characterTransform.GetComponent<UISprite>();
            character.spriteName = data._characterImage;

            // When the step has spine data, the flat sprite is hidden and the animated character
            // is shown instead.
            character.enabled = (data._spineData.Length > 0) ? false : true;

            if (data._spineData.Length > 0)
            {
                // A spine inside the step prefab is used first. Otherwise the spine under
                // spineRoot is reused when the spine data matches, or rebuilt from the NPC prefab
                // when it does not.
                if (prefabObj != null)
                {
                    _curSpine = prefabObj.GetComponentInChildren<Spine.Unity.SkeletonAnimation>();
                }
                else
                {
                    if (_curSpineData.Length > 0 && _curSpineData == data._spineData)
                    {
                        if (spineRoot.childCount > 0)
                        {
                            _curSpine = spineRoot.GetChild(0).GetComponent<Spine.Unity.SkeletonAnimation>();
                        }
                    }
                    else
                    {
                        Util.RemoveChild(spineRoot);
                        GameObject npcPrefab = ResManager.GetObject("NPC/", "Prefab_ObjectNPC");
                        GameObject inst = NGUITools.AddChild(spineRoot.gameObject, npcPrefab);
                        _curSpine = inst.GetComponent<Spine.Unity.SkeletonAnimation>();

                        Spine.Unity.SkeletonDataAsset skeleton = ResManager.GetSkeletonDataAsset(data._spineFolder, data._spineData);
                        _curSpine.skeletonDataAsset = skeleton;
                        _curSpine.state.ClearTracks();

                        _curSpineData = data._spineData;
                    }
                }


                // An empty skin name falls back to normal.
                if (data._characterSkin.Length == 0)
                {
                    _curSpine.initialSkinName = "normal";
                }
                else
                {
                    _curSpine.initialSkinName = data._characterSkin;
                }

                // An empty _curSkinData means this spine has not been initialized yet. After that,
                // it is initialized again only when the skin changes, and each time its render
                // queue is reset and tied to the background with 3.
                if (_curSkinData.Length == 0)
                {
                    _curSkinData = _curSpine.initialSkinName;
                    _curSpine.Initialize(true);
                    RenderQChanger renderQChanger = _curSpine.gameObject.GetComponent<RenderQChanger>();
                    renderQChanger.InitRenderQueue();

                    TargetRenderQChanger targetRenderQChanger = _curSpine.gameObject.GetComponent<TargetRenderQChanger>();
                    targetRenderQChanger.SetTarget(background, 3);

                }
                else
                {
                    if (_curSkinData.Equals(_curSpine.initialSkinName) == false)
                    {
                        _curSkinData = _curSpine.initialSkinName;
                        _curSpine.Initialize(true);
                        RenderQChanger renderQChanger = _curSpine.gameObject.GetComponent<RenderQChanger>();
                        renderQChanger.InitRenderQueue();

                        TargetRenderQChanger targetRenderQChanger = _curSpine.gameObject.GetComponent<TargetRenderQChanger>();
                        targetRenderQChanger.SetTarget(background, 3);
                    }
                }

                // Removing the handler before adding it keeps exactly one CompleteSpine handler
                // when the same spine is reused across steps.
                _curSpine.state.Complete -= CompleteSpine;
                _curSpine.state.Complete += CompleteSpine;

                // An empty animation name means idle, and only idle loops. The track is replaced
                // only when the name differs from the animation already playing.
                string currentAnimation = data._spineAnimation;
                if (currentAnimation.Length == 0)
                {
                    currentAnimation = "idle";
                }

                if (_curSpine.AnimationName.Equals(currentAnimation) == false)
                {
                    _curSpine.state.ClearTrack(0);
                    _curSpine.state.SetAnimation(0, currentAnimation, currentAnimation.Equals("idle") ? true : false);
                }

                // Position and scale are reset here and set again below by placement and side.
                // Combinations not listed below keep this default.
                spineRoot.localPosition = Vector3.zero;
                spineRoot.localScale = Vector3.one;
            }
            else
            {
                // With no spine data or no character, the spine and its cached names are cleared,
                // so the next spine step rebuilds it from the NPC prefab.
                Util.RemoveChild(spineRoot);
                _curSpineData = string.Empty;
                _curSkinData = string.Empty;
                _curSpine = null;
            }
        }
        else
        {
            Util.RemoveChild(spineRoot);
            _curSpineData = string.Empty;
            _curSkinData = string.Empty;
            _curSpine = null;
        }
        // The name label is filled only when a character is shown.
        if (messageTransform != null)
        {
            messageTransform.gameObject.SetActive(true);

            messageLabel = messageTransform.FindChild("Message").GetComponent<UILabel>();
            messageLabel.text = TableManager.String(data._languageID);

            if (data._characterPosition != DesignTutorial.CharacterPosition.Nothing)
            {
                messageLabel = messageTransform.FindChild("Name").GetComponent<UILabel>();
                messageLabel.text = TableManager.String(data._name);
            }
        }

        // Each placement sets the sprite height, the text panel height and the spine position. A
        // negative x scale mirrors the spine, which is applied for Right and MonsterLeft.
        if (data._descLocation == DesignTutorial.DescLocation.Top)
        {
            if (characterTransform != null)
                characterTransform.localPosition = new Vector3(characterTransform.localPosition.x, 100f, characterTransform.localPosition.z);

            if (messageTransform != null)
                messageTransform.localPosition = new Vector3(0f, 231f, 0f);

            if (data._characterPosition == DesignTutorial.CharacterPosition.Left)
            {
                spineRoot.localPosition = new Vector3(-520, -158, 0.0f);
                spineRoot.localScale = new Vector3(data._characterScale, data._characterScale, 1.0f);
            }
            else if (data._characterPosition == DesignTutorial.CharacterPosition.Right)
            {
                spineRoot.localPosition = new Vector3(520, -158, 0.0f);
                spineRoot.localScale = new Vector3(-data._characterScale, data._characterScale, 1.0f);
            }
            else if (data._characterPosition == DesignTutorial.CharacterPosition.BossRight)
            {

                spineRoot.localPosition = new Vector3(490,-350,0.0f);
                spineRoot.localScale = new Vector3(data._characterScale, data._characterScale, 1.0f);
            }
            else if (data._characterPosition == DesignTutorial.CharacterPosition.MonsterRight)
            {
                spineRoot.localPosition = new Vector3(498, -195, 0.0f);
                spineRoot.localScale = new Vector3(data._characterScale, data._characterScale, 1.0f);
            }
            else if (data._characterPosition == DesignTutorial.CharacterPosition.MonsterLeft)
            {
                spineRoot.localPosition = new Vector3(-498, -195, 0.0f);
                spineRoot.localScale = new Vector3(-data._characterScale, data._characterScale, 1.0f);
            }
        }
        else if (data._descLocation == DesignTutorial.DescLocation.Center)
        {
            if (characterTransform != null)
                characterTransform.localPosition = new Vector3(characterTransform.localPosition.x, 0f, characterTransform.localPosition.z);

            if (messageTransform != null)
                messageTransform.localPosition = new Vector3(0f, 0f, 0f);

            if (data._characterPosition == DesignTutorial.CharacterPosition.Left)
            {
                spineRoot.localPosition = new Vector3(-520, -258, 0.0f);
                spineRoot.localScale = new Vector3(data._characterScale, data._characterScale, 1.0f);
            }
            else if (data._characterPosition == DesignTutorial.CharacterPosition.Right)
            {
                spineRoot.localPosition = new Vector3(520, -258, 0.0f);
                spineRoot.localScale = new Vector3(-data._characterScale, data._characterScale, 1.0f);
            }
            else if (data._characterPosition == DesignTutorial.CharacterPosition.BossRight)
            {

                spineRoot.localPosition = new Vector3(490, -350, 0.0f);
                spineRoot.localScale = new Vector3(data._characterScale, data._characterScale, 1.0f);
            }
            else if (data._characterPosition == DesignTutorial.CharacterPosition.MonsterRight)
            {
                spineRoot.localPosition = new Vector3(498, -195, 0.0f);
                spineRoot.localScale = new Vector3(data._characterScale, data._characterScale, 1.0f);
            }
            else if (data._characterPosition == DesignTutorial.CharacterPosition.MonsterLeft)
            {
                spineRoot.localPosition = new Vector3(-498, -195, 0.0f);
                spineRoot.localScale = new Vector3(-data._characterScale, data._characterScale, 1.0f);
            }
        }
        else if (data._descLocation == DesignTutorial.DescLocation.Bottom)
        {
            if (characterTransform != null)
                characterTransform.localPosition = new Vector3(characterTransform.localPosition.x, -172f, characterTransform.localPosition.z);

            if (messageTransform != null)
                messageTransform.localPosition = new Vector3(0f, -231f, 0f);

            if (data._characterPosition == DesignTutorial.CharacterPosition.Left)
            {
                spineRoot.localPosition = new Vector3(-520, -430, 0.0f);
                spineRoot.localScale = new Vector3(data._characterScale, data._characterScale, 1.0f);
            }
            else if (data._characterPosition == DesignTutorial.CharacterPosition.Right)
            {
                spineRoot.localPosition = new Vector3(520, -430, 0.0f);
                spineRoot.localScale = new Vector3(-data._characterScale, data._characterScale, 1.0f);
            }
            //타워 보스전 튜토리얼
            else if (data._characterPosition == DesignTutorial.CharacterPosition.BossRight)
            {

                spineRoot.localPosition = new Vector3(490, -350, 0.0f);
                spineRoot.localScale = new Vector3(data._characterScale, data._characterScale, 1.0f);
            }
            else if (data._characterPosition == DesignTutorial.CharacterPosition.MonsterRight)
            {
                spineRoot.localPosition = new Vector3(498, -195, 0.0f);
                spineRoot.localScale = new Vector3(data._characterScale, data._characterScale, 1.0f);
            }
            else if (data._characterPosition == DesignTutorial.CharacterPosition.MonsterLeft)
            {
                spineRoot.localPosition = new Vector3(-498, -195, 0.0f);
                spineRoot.localScale = new Vector3(-data._characterScale, data._characterScale, 1.0f);
            }
        }

        // Skip Button
        GameObject obj = _tutorialObject.transform.FindChild("Skip").gameObject;
        // Steps not marked as skippable move the skip button off screen to 2000, 2000, except in
        // the editor.
        if (data._isSkip == true || Application.isEditor == true)
            obj.transform.localPosition = new Vector3(582f, 326f, 0f);
        else
            obj.transform.localPosition = new Vector3(2000f, 2000f, 0f);

        // Touch Screen
        obj = _tutorialObject.transform.FindChild("TouchScreen").gameObject;
        obj.SetActive(data._isTouchScreen);

        obj = _tutorialObject.transform.FindChild("Background").gameObject;
        obj.SetActive(data._isBackground);

        // A step with a TutorialAction is locked and its overlay collider turned off, so taps
        // cannot advance it. It moves on only through SetLock or a direct NextTutorial call.
        SetLock((action != null) ? true : false);
        _tutorialCollider.enabled = (action == null) ? true : false;

        if (data._animation.Length > 0)
        {
            _tutorialAnimation.Play(data._animation);
        }

        // Starts the 0.2 second tap delay that Update checks.
        _touchTime = 0.2f;
    }

    private void EndTutorial()
    {
        // Mission tutorials end without recording anything on the server.
        if (_isMissionTutorial == false)
        {
            SendTutorial((DesignTutorial.Group)_curGroup);

            // 튜토리얼 끝났을 때 캐릭터 승급 튜토리얼 최초에만 뜨도록
            if ((int)DesignTutorial.Group.CharacterPromotion == _curGroup)           // 승급 튜토리얼 끝났을 때 승급 재료 튜토리얼이 나오기 전에 서버에 저장
                SendTutorial(DesignTutorial.Group.CharacterPromotion2);
            else if ((int)DesignTutorial.Group.Dungeon == _curGroup)            // 던전 튜토리얼 끝났을 때 승급 튜토리얼이 나오기 전에 서버에 저장
                SendTutorial(DesignTutorial.Group.CharacterPromotion);
        }

        // The callback runs before RemoveTutorial, while IsTutorial still reports true. Because of
        // this, a tutorial started from the callback through CheckTutorial is refused.
        if (_tutorialCallback != null)
        {
            _tutorialCallback((DesignTutorial.Group)_curGroup);
        }

        RemoveTutorial();
    }

    public void RemoveTutorial()
    {
        // Destroys the shared instance rather than necessarily this component, and clears the
        // field so the next Instance access builds a new overlay.
        if (_instance != null)
        {
            Destroy(_instance.gameObject);
            _instance = null;
        }
    }

    public void SetLock(bool isLock)
    {
        _isLock = isLock;
    }

    void Message(UIButton btn)
    {
        if (btn.gameObject.name.Equals("Skip"))
        {
            // Skip asks for confirmation, and OnSkip receives the answer.
            MsgBox.Instance.Show( MsgBox.MSGBOXTYPE.MsgBox_Two, "Is Skip??", OnSkip );
        }
    }

    public void OnSkip(GameObject popupObj, UIButton btn)
    {
        if (btn.gameObject.name.Equals("Yes"))
        {
            // Yes ends the tutorial after 0.2 seconds by calling EndTutorial by name. The box
            // closes for either answer.
            Invoke("EndTutorial", 0.2f);
        }

        MsgBox.Instance.Close(popupObj);
    }

    public void CompleteSpine(Spine.TrackEntry trackEntry)
    {
        string state = trackEntry.Animation.Name;
        // When a non-idle animation finishes, the return to looping idle is deferred through
        // Invoke rather than done inside the Spine event.
        if (state.Equals("idle") == false)
        {
            Invoke("ClearSpineAnimation", 0f);
        }
    }

    void ClearSpineAnimation()
    {
        // A later step may have cleared the spine before this runs, so it is checked for null.
        if (_curSpine != null)
        {
            _curSpine.state.ClearTrack(0);
            _curSpine.state.SetAnimation(0, "idle", true);
        }
    }
}
