/*
 * Plays a numbered sequence of dialogue steps for one scenario group through a singleton component
 * that is created on first access and destroyed when a sequence ends. StartScenario loads the
 * group's step table, reports the group to the server and instantiates Prefab_Scenario. Each
 * NextScenario call then shows the next step: a balloon, a character sprite or one reusable Spine
 * figure, an optional step prefab whose TutorialAction takes over input, the skip button and a
 * clip. Taps advance the steps. A missing step, a confirmed skip or an empty table leads to
 * EndScenario, which grants the last step's reward, runs the callback and destroys the singleton.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine;

public class Scenario : MonoBehaviour 
{
    public delegate void ScenarioEndDelegate(int group);

    static Scenario _instance      = null;
    /// <summary>
    /// First access creates a child object named Scenario under the current scene's root and adds
    /// this component to it; the instance stays until EndScenario destroys it and clears the field.
    /// </summary>
    public static Scenario Instance
    {
        get
        {
            if (null == _instance)
            {
                SceneBase curScene      = SceneDirector.GetCurScene();
                GameObject objInstance  = NGUITools.AddChild(curScene._root);
                objInstance.name        = "Scenario";
                _instance               = objInstance.AddComponent<Scenario>();
            }

            return _instance;
        }
    }

    ScenarioEndDelegate _scenarioCallback;
    /// <summary>
    /// Key of the step on screen; it is 0 before the first NextScenario, which pre-increments it so
    /// the first step shown is key 1.
    /// </summary>
    int _curStep;
    int _curGroup;
    Dictionary<int, DesignScenario> _curScenario;
    BoxCollider _scenarioCollider;
    Animation _scenarioAnimation;
    GameObject _scenarioObject;

    /// <summary>
    /// Seconds left before a tap is accepted; reset to 0.2 at the end of every NextScenario.
    /// </summary>
    float _touchTime;

    SkeletonAnimation _curSpine;
    /// <summary>
    /// Starts true so Update ignores input until the first step has been set up and SetLock
    /// releases it.
    /// </summary>
    bool        _isLock = true;

    /// <summary>
    /// Spine data name of the figure under SpineRoot, empty when there is none; lets consecutive
    /// steps with the same data reuse the figure instead of rebuilding it.
    /// </summary>
    string      _curSpineData = string.Empty;

    /// <summary>
    /// Starts the group and returns true only when no expedition is active, no Scenario instance
    /// exists and the inventory does not mark the group complete; otherwise it returns false and
    /// the callback never runs.
    /// </summary>
    public static bool CheckScenario(int group, ScenarioEndDelegate del = null)
    {
        if (true == Global.Instance._GameData._expeditionInfo._isExpedition)
        {
            return false;
        }

        if (true == Scenario.IsScenario())
        {
            return false;
        }

        if (true == Scenario.IsScenarioComplete(group))
        {
            return false;
        }

        Scenario.Instance.StartScenario(group, del);

        return true;
    }

    /// <summary>
    /// Queues a WWWScenario request carrying the group id unless the inventory already marks the
    /// group complete.
    /// </summary>
    public static void SendScenario(int group)
    {
        if (true == Scenario.IsScenarioComplete(group))
        {
            return;
        }
        
        WWWScenario scenario = WebConnector.Instance.Add<WWWScenario>();
        scenario._inputParam._scenarioID = group;
        scenario.Req();
    }

    /// <summary>
    /// True whenever the singleton exists, so merely reading Scenario.Instance makes this true
    /// until EndScenario runs.
    /// </summary>
    public static bool IsScenario()
    {
        if (null != _instance)
        {
            return true;
        }

        return false;
    }

    public static bool IsScenarioComplete(int group)
    {
        return Global.Instance.GetInventory().IsScenarioComplete(group);
    }

    /// <summary>
    /// Checks run in order: lock, then debounce, then input. The editor reacts to a left mouse
    /// release and devices to the first touch ending. Either path advances only when NGUI's last
    /// hit collider belongs to the object named ScenarioObject.
    /// </summary>
    void Update()
    {
        if (true == _isLock)
        {
            return;
        }

        // The countdown frame returns even when the timer reaches zero, so input is read one frame
        // later; at 60 frames per second the 0.2 seconds take about 12 frames.
        if (0 < _touchTime)
        {
            _touchTime -= Time.deltaTime;
            if (0 > _touchTime)
            {
                _touchTime = 0;
            }

            return;
        }

        if (true == Application.isEditor)
        {
            if (Input.GetMouseButtonUp(0))
            {
                if (null != UICamera.lastHit.collider)
                {
                    if (true == UICamera.lastHit.collider.gameObject.name.Equals("ScenarioObject"))
                    {
                        NextScenario();
                    }
                }
            }
        }
        else
        {
            if (0 < Input.touchCount)
            {
                if (TouchPhase.Ended == Input.GetTouch(0).phase)
                {
                    if (null != UICamera.lastHit.collider)
                    {
                        if (true == UICamera.lastHit.collider.gameObject.name.Equals("ScenarioObject"))
                        {
                            NextScenario();
                        }
                    }
                }
            }
        }
    }

    // 시나리오용 집중 모드 진입. 시나리오 끝나면 알아서 풀릴 것.
    public void StartScenario(int group, ScenarioEndDelegate del)
    {
        // Any running tutorial is removed before the scenario builds its UI.
        if (true == Tutorial.IsTutorial())
        {
            Tutorial.Instance.RemoveTutorial();
        }

        // For group 7 this logs the event scenario_try_7.
        AnalyticsIntegration.Instance.LogFirstTimeExperience(string.Format("scenario_try_{0}", group.ToString()));

        _scenarioCallback = del;
        _curGroup = group;
        _curScenario = TableManager.Instance.getScenario(group);

        // Sent before the table check, so a group with no step table is still reported.
        SendScenario(_curGroup);

        // With no table the sequence ends through a 0.01 second Invoke rather than a direct call,
        // so the callback and destruction happen after this method has returned.
        if (null == _curScenario)
        {
            Invoke("EndScenario", 0.01f);
            return;
        }
        GameObject obj = ResManager.GetObject("Scenario/", "Prefab_Scenario");
        _scenarioObject = NGUITools.AddChild(this.gameObject, obj);
        _scenarioObject.name = "ScenarioObject";
        
        SceneDirector.BuildButtonMessage(_scenarioObject, this, "Message");

        _scenarioAnimation = _scenarioObject.GetComponent<Animation>();
        _scenarioCollider = _scenarioObject.GetComponent<BoxCollider>();
        _curStep = 0;
        
        NextScenario();
    }
    
    public void NextScenario()
    {
        // If the previous step's prefab has a TutorialAction, it is told to finish with
        // Action(false) before the step number moves on; the prefab object itself is removed
        // further down.
        TutorialAction action = null;
        
        Transform prefabRoot = _scenarioObject.transform.FindChild("PrefabRoot");
        if (0 < prefabRoot.childCount)
        {
            action = prefabRoot.GetChild(0).GetComponent<TutorialAction>();
            if (null != action)
            {
                action.Action(false);
            }
        }

        ++_curStep;

        DesignScenario step = null;
        // Steps must be numbered contiguously from 1: with keys 1, 2 and 4, the lookup for 3 fails
        // after step 2 and the sequence ends there.
        if (false == _curScenario.TryGetValue(_curStep, out step))
        {
            Invoke("EndScenario", 0.01f);
            return;
        }
        
        // All of these children are looked up by name and must exist in Prefab_Scenario.
        UISprite skipButton = _scenarioObject.transform.FindChild("Skip").GetComponent<UISprite>();

        Transform leftCharater = _scenarioObject.transform.FindChild("LeftCharacter");
        Transform rightCharater = _scenarioObject.transform.FindChild("RightCharacter");

        Transform leftScenarioBalloon = _scenarioObject.transform.FindChild("Left");
        Transform rightScenarioBalloon = _scenarioObject.transform.FindChild("Right");
        Transform nothingScenarioBalloon = _scenarioObject.transform.FindChild("Nothing");

        Transform spineRoot = _scenarioObject.transform.FindChild("SpineRoot");


        // Every balloon and both character sprites are hidden each step; only the ones chosen
        // below are shown again.
        leftScenarioBalloon.gameObject.SetActive(false);
        rightScenarioBalloon.gameObject.SetActive(false);
        nothingScenarioBalloon.gameObject.SetActive(false);
        leftCharater.gameObject.SetActive(false);
        rightCharater.gameObject.SetActive(false);

        UILabel label = null;
        Transform scenarioTransform = null;  
        Transform characterTransform = null; 

        // DescLocation None shows no balloon. Otherwise Left and MonsterLeft use the left balloon,
        // Right, MonsterRight and BossRight use the right one, and Nothing uses the Nothing
        // balloon. A position not listed here leaves none.
        if (DesignScenario.DescLocation.None == step._descLocation)
        {
            scenarioTransform = null;
        }
        else if (DesignScenario.CharacterPosition.Left == step._characterPosition || DesignScenario.CharacterPosition.MonsterLeft == step._characterPosition )
        {
            scenarioTransform = leftScenarioBalloon;
        }
        else if (DesignScenario.CharacterPosition.Right == step._characterPosition || DesignScenario.CharacterPosition.MonsterRight == step._characterPosition || DesignScenario.CharacterPosition.BossRight == step._characterPosition)
        {
            scenarioTransform = rightScenarioBalloon;
        }
        else if (DesignScenario.CharacterPosition.Nothing == step._characterPosition)
        {
            scenarioTransform = nothingScenarioBalloon;
        }        

        // The character sprite follows the same position groups but ignores DescLocation, so a
        // step with no balloon can still show a character.
        if (DesignScenario.CharacterPosition.Left == step._characterPosition || DesignScenario.CharacterPosition.MonsterLeft == step._characterPosition)
        {
            characterTransform = leftCharater;
        }
        else if (DesignScenario.CharacterPosition.Right == step._characterPosition || DesignScenario.CharacterPosition.MonsterRight == step._characterPosition || DesignScenario.CharacterPosition.BossRight == step._characterPosition)
        {
            characterTransform = rightCharater;
        }
        else if (DesignScenario.CharacterPosition.Nothing == step._characterPosition)
        {
            characterTransform = null;
        }                        
        
        // 이전 것은 죽인다. (프리펩)
        Util.RemoveChild(prefabRoot, true);        
        action = null;
        GameObject createPrefab = null;
        // A step prefab is created only when the step names one; its TutorialAction, if any, gets
        // Action(true) and later keeps input locked for this step.
        if (0 < step._prefab.Length)     
        {
            GameObject prefabObj = ResManager.GetObject("Scenario/", step._prefab);
            createPrefab = NGUITools.AddChild(prefabRoot.gameObject, prefabObj);
            createPrefab.name = "ScenarioPrefab";
            action = createPrefab.GetComponent<TutorialAction>();
            if (null != action)
            {
                action.Action(true);
            }
        }
        
        if (null != characterTransform)
        {
            characterTransform.gameObject.SetActive(true);

            UISprite characterSprite = characterTransform.GetComponent<UISprite>();
            // The sprite name is always set, but the sprite renders only when the step has no
            // Spine data, so a Spine figure replaces it.
            characterSprite.spriteName = step._characterImage;
            characterSprite.enabled = 0 == step._spineData.Length ? true : false;

            // The figure comes from one of three sources. The first is a SkeletonAnimation inside
            // this step's prefab. The second is the existing figure under SpineRoot, when its data
            // name matches the stored one. Otherwise a freshly built Prefab_ObjectNPC is used.
            if (0 < step._spineData.Length)
            {
                // 지금 쓰고 있는 것이 시나리오 내 포함된 것이면...
                if (null != createPrefab)
                {
                    _curSpine = createPrefab.GetComponentInChildren<SkeletonAnimation>();
                }
                else if (0 < _curSpineData.Length && _curSpineData == step._spineData)
                {
                    if (0 < spineRoot.childCount)
                    {
                        _curSpine = spineRoot.GetChild(0).GetComponent<SkeletonAnimation>();
                    }
                }
                // 스파인도 계속 생성/삭제 시키자 (갯수는 최대 1개)
                else
                {
                    // The old figure is removed before the new one is added, keeping at most one
                    // child under SpineRoot so the reuse branch can read child 0.
                    Util.RemoveChild(spineRoot, true);

                    GameObject spineObj = ResManager.GetObject("NPC/", "Prefab_ObjectNPC");
                    GameObject spineObject = NGUITools.AddChild(spineRoot.gameObject, spineObj);
                    _curSpine = spineObject.GetComponent<SkeletonAnimation>();
                    SkeletonDataAsset skeletonDataAsset = ResManager.GetSkeletonDataAsset(step._spineFolder, step._spineData);
                    _curSpine.skeletonDataAsset = skeletonDataAsset;
                    // Tracks are cleared and the skin set before Initialize(true) rebuilds the
                    // skeleton from the new data asset.
                    _curSpine.state.ClearTracks();
                    _curSpine.initialSkinName = "normal";
                    _curSpine.Initialize(true);

                    TargetRenderQChanger targetRenderQChanger = spineObject.GetComponent<TargetRenderQChanger>();
                    targetRenderQChanger.SetTarget(skipButton, 1);

                    _curSpineData = step._spineData;
                }

                RenderQChanger panel = _curSpine.gameObject.GetComponent<RenderQChanger>();
                panel.InitRenderQueue();

                // Removing before adding keeps a single CompleteSpine handler when the same figure
                // is reused across steps.
                _curSpine.state.Complete -= CompleteSpine;
                _curSpine.state.Complete += CompleteSpine;
                string animationName = step._spineAnimation;
                if (0 == animationName.Length)
                {
                    animationName = "idle";
                }
                // The track restarts only when the name changes, so a figure reused with the same
                // animation keeps playing without a jump.
                if (false == _curSpine.AnimationName.Equals(animationName))
                {
                    _curSpine.state.ClearTrack(0);
                    _curSpine.state.SetAnimation(0, animationName, true);
                }

                //Position / Argumentation
                spineRoot.localPosition = Vector3.zero;
                // Origin and unit scale are the default; the DescLocation block below overwrites
                // them for the listed positions, so with DescLocation None the figure stays here.
                spineRoot.localScale = Vector3.one;
            }
            else
            {
                // Clearing the name makes the next Spine step build a new figure rather than look
                // for one to reuse.
                Util.RemoveChild(spineRoot, true);

                _curSpineData = string.Empty;
            }
        }
        else
        {
            Util.RemoveChild(spineRoot, true);

            _curSpineData = string.Empty;
        }

        if (null != scenarioTransform)
        {
            // The message always comes from the step's language id; the speaker name is filled in
            // only for positions other than Nothing.
            scenarioTransform.gameObject.SetActive(true);

            label = scenarioTransform.FindChild("Message").GetComponent<UILabel>();
            label.text = TableManager.String(step._languageID);

            if (DesignScenario.CharacterPosition.Nothing != step._characterPosition)
            {
                label = scenarioTransform.FindChild("Name").GetComponent<UILabel>();
                label.text = TableManager.String(step._name);
            }
        }

        // Character Localation.
        if (DesignScenario.DescLocation.Top == step._descLocation)
        {
            // Each DescLocation sets the character sprite's height, the balloon's height and the
            // Spine root. Left and Right figures move with it to -158, -258 or -430 in height,
            // while BossRight, MonsterRight and MonsterLeft keep one spot in all three. A negative
            // X scale mirrors Right and MonsterLeft figures. For Right at Bottom with scale 0.8,
            // the root ends at (520, -430, 0) with scale (-0.8, 0.8, 1).
            if (null != characterTransform)
            {
                characterTransform.localPosition = new Vector3(characterTransform.localPosition.x, 100, characterTransform.localPosition.z);
            }
            if (null != scenarioTransform)
            {
                scenarioTransform.localPosition = new Vector3(0, 231f,0);
            }
            if (DesignScenario.CharacterPosition.Left == step._characterPosition)
            {
                spineRoot.localPosition = new Vector3(-520, -158, 0);
                spineRoot.localScale = new Vector3(step._characterScale, step._characterScale, 1);
            }
            else if (DesignScenario.CharacterPosition.Right == step._characterPosition)
            {
                spineRoot.localPosition = new Vector3(520, -158, 0);
                spineRoot.localScale = new Vector3(-step._characterScale, step._characterScale, 1);
            }
            else if (DesignScenario.CharacterPosition.BossRight == step._characterPosition)
            {
                spineRoot.localPosition = new Vector3(490, -350, 0);
                spineRoot.localScale = new Vector3(step._characterScale, step._characterScale, 1);
            }
            else if (DesignScenario.CharacterPosition.MonsterRight == step._characterPosition)
            {
                spineRoot.localPosition = new Vector3(498, -195, 0);
                spineRoot.localScale = new Vector3(step._characterScale, step._characterScale, 1);
            }
            else if (DesignScenario.CharacterPosition.MonsterLeft == step._characterPosition)
            {
                spineRoot.localPosition = new Vector3(-498, -195, 0);
                spineRoot.localScale = new Vector3(-step._characterScale, step._characterScale, 1);
            }
        }
        else if (DesignScenario.DescLocation.Center == step._descLocation)
        {
            if (null != characterTransform)
            {
                characterTransform.localPosition = new Vector3(characterTransform.localPosition.x, 0, characterTransform.localPosition.z);
            }
            if (null != scenarioTransform)
            {
                scenarioTransform.localPosition = new Vector3(0, 0f, 0);
            }
            if (DesignScenario.CharacterPosition.Left == step._characterPosition)
            {
                spineRoot.localPosition = new Vector3(-520, -258, 0);
                spineRoot.localScale = new Vector3(step._characterScale, step._characterScale, 1);
            }
            else if (DesignScenario.CharacterPosition.Right == step._characterPosition)
            {
                spineRoot.localPosition = new Vector3(520, -258, 0);
                spineRoot.localScale = new Vector3(-step._characterScale, step._characterScale, 1);
            }
            else if (DesignScenario.CharacterPosition.BossRight == step._characterPosition)
            {
                spineRoot.localPosition = new Vector3(490, -350, 0);
                spineRoot.localScale = new Vector3(step._characterScale, step._characterScale, 1);
            }
            else if (DesignScenario.CharacterPosition.MonsterRight == step._characterPosition)
            {
                spineRoot.localPosition = new Vector3(498, -195, 0);
                spineRoot.localScale = new Vector3(step._characterScale, step._characterScale, 1);
            }
            else if (DesignScenario.CharacterPosition.MonsterLeft == step._characterPosition)
            {
                spineRoot.localPosition = new Vector3(-498, -195, 0);
                spineRoot.localScale = new Vector3(-step._characterScale, step._characterScale, 1);
            }
        }
        else if (DesignScenario.DescLocation.Bottom == step._descLocation)
        {
            if (null != characterTransform)
            {
                characterTransform.localPosition = new Vector3(characterTransform.localPosition.x, -172, characterTransform.localPosition.z);
            }
            if (null != scenarioTransform)
            {
                scenarioTransform.localPosition = new Vector3(0, -231f, 0);
            }

            if (DesignScenario.CharacterPosition.Left == step._characterPosition)
            {
                spineRoot.localPosition = new Vector3(-520, -430, 0);
                spineRoot.localScale = new Vector3(step._characterScale, step._characterScale, 1);
            }
            else if (DesignScenario.CharacterPosition.Right == step._characterPosition)
            {
                spineRoot.localPosition = new Vector3(520, -430, 0);
                spineRoot.localScale = new Vector3(-step._characterScale, step._characterScale, 1);
            }
            else if (DesignScenario.CharacterPosition.BossRight == step._characterPosition)
            {
                spineRoot.localPosition = new Vector3(490, -350, 0);
                spineRoot.localScale = new Vector3(step._characterScale, step._characterScale, 1);
            }
            else if (DesignScenario.CharacterPosition.MonsterRight == step._characterPosition)
            {
                spineRoot.localPosition = new Vector3(498, -195, 0);
                spineRoot.localScale = new Vector3(step._characterScale, step._characterScale, 1);
            }
            else if (DesignScenario.CharacterPosition.MonsterLeft == step._characterPosition)
            {
                spineRoot.localPosition = new Vector3(-498, -195, 0);
                spineRoot.localScale = new Vector3(-step._characterScale, step._characterScale, 1);
            }
        }

        GameObject skipObject = _scenarioObject.transform.FindChild("Skip").gameObject;
        // When skipping is not allowed the button is moved far off to (2000, 2000) rather than
        // deactivated.
        if (true == step._isSkip)
        {
            skipObject.transform.localPosition = new Vector3(582f, 326f, 0f);
        }
        else
        {
            skipObject.transform.localPosition = new Vector3(2000f, 2000f, 0f);
        }

        skipObject = _scenarioObject.transform.FindChild("TouchScreen").gameObject;
        skipObject.SetActive(step._isTouchScreen);

        skipObject = _scenarioObject.transform.FindChild("Background").gameObject;
        skipObject.SetActive(step._isBackground);

        // A step prefab with a TutorialAction locks input and disables the collider, so taps
        // cannot advance that step; otherwise input is unlocked and the collider enabled.
        SetLock(null != action ? true : false);
        _scenarioCollider.enabled = null == action ? true : false;

        if (0 < step._animation.Length)
        {
            _scenarioAnimation.Play(step._animation);
        }

        _touchTime = 0.2f;
    }
    
    /// <summary>
    /// Runs through Invoke by method name, so renaming it breaks every delayed end. The reward
    /// popup uses the group's last step, whichever step was on screen. After the callback the
    /// object is destroyed and the field cleared, so IsScenario turns false and the next Instance
    /// access builds a new one.
    /// </summary>
    void EndScenario()
    {
        DesignScenario designScenario = TableManager.Instance.getScenarioLastStep( _curGroup ) ;
		if( designScenario != null)
		{
			if( 0 < designScenario._rewardID )
			{
				Item item = new Item();
				item._designId = designScenario._rewardID;
				item._count = designScenario._rewardValue;
				item._isCondition = true;
				PopupTutorialRewardGet popup = PopupManager.Instance.Show<PopupTutorialRewardGet>(PopupManager.PopupType.TutorialRewardGet, Define.PopupAnimation.Open, true);
				popup.InitPopup( item, 0, 0, 0, 0 );
			}
		}

        if (null != _scenarioCallback)
        {
            _scenarioCallback(_curGroup);
        }

        if (null != _instance)
        {
            Destroy(_instance.gameObject);
            _instance = null;
        }
    }

    public void SetLock(bool isLock)
    {
        _isLock = isLock;
    }

    /// <summary>
    /// Receives clicks routed by BuildButtonMessage; only the Skip button opens a two-button
    /// confirmation whose answer goes to OnSkip.
    /// </summary>
    private void Message(UIButton btn)
    {
        if (true == btn.gameObject.name.Equals("Skip"))
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, "Is Skip??", OnSkip);
        }
    }

    /// <summary>
    /// Yes ends the sequence after 0.01 seconds; any answer closes the box.
    /// </summary>
    public void OnSkip(GameObject popupObj, UIButton btn)
    {
        if (true == btn.gameObject.name.Equals("Yes"))
        {
            Invoke("EndScenario", 0.01f);
        }

        MsgBox.Instance.Close(popupObj);
    }

    /// <summary>
    /// Looping tracks report Complete at the end of each loop. A non-idle animation therefore plays
    /// through once and is then swapped back to idle, while idle completions are ignored.
    /// </summary>
    public void CompleteSpine(TrackEntry trackEntry)
    {
        string spineAnimationName = trackEntry.Animation.Name;
        if( false == spineAnimationName.Equals("idle"))
        {
            Invoke("ClearSpineAnimation", 0.01f);
        }
    }

    void ClearSpineAnimation()
    {
        if (null != _curSpine)
        {
            _curSpine.state.ClearTrack(0);
            _curSpine.state.SetAnimation(0, "idle", true);
        }
    }
}
