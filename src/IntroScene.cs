/*
 * Plays an intro animation when the scene is entered, speeds it up while the player holds on it,
 * then runs the intro tutorial, a second animation, and finally switches to the World scene.
 * EnterScene loads the intro prefab and starts its sequence, and Update reads the play flag each
 * frame to set the time scale. EndIntro clears that flag and resets time, then StartIntroTutorial
 * removes the intro and passes EndTutorial to the tutorial system, whose callback starts the
 * second animation that ends in the scene change.
 */
using UnityEngine;

public class IntroScene : SceneBase {
    /// <summary>
    /// True only from EnterScene until EndIntro; Update does nothing while it is false.
    /// </summary>
    private bool _isIntroScenePlay;
    private GameObject _introScene;
    private GameObject _touching;

    public IntroScene() {}

    public override void InitScene() {
        InitSceneStart();
        SceneDirector.BuildButtonMessage(_root, this, "Message");
        InitSceneEnd();
    }

    public override void EnterScene() {
        EnterSceneStart();

        SoundManager.Instance.PlayBGM(Sound.BGM___BG_Intro);

        GameObject prefab = ResManager.GetObject("Intro/", "Prefab_IntroScene");
        _introScene = NGUITools.AddChild(_root, prefab);
        _introScene.name = "IntroScene";
        // Indicator shown while a press is speeding up the intro.
        _touching = _introScene.transform.FindChild("Touching").gameObject;

        AnimationSequence ani = _introScene.AddComponent<AnimationSequence>();
        ani.PlaySequence("Ani_Intro", new AnimationSequence.AnimationSequenceDelegate(EndIntro));

        _isIntroScenePlay = true;

        EnterSceneEnd();
    }

    void Update() {
        if (_isIntroScenePlay == false) return;

        // The editor reads the left mouse button; devices read the first touch.
        if(Application.isEditor) {
            if(Input.GetMouseButton(0)) {
                // Only a press whose last UI hit is the object renamed "IntroScene" above speeds
                // playback; the return skips the reset at the end of Update.
                if(null != UICamera.lastHit.collider && UICamera.lastHit.collider.gameObject.name.Equals("IntroScene")) {
                    if(Application.isEditor) {
                        Time.timeScale = 8.0f;
                    }
                    else {
                        Time.timeScale = 7.0f;
                    }

                    if(_touching.activeInHierarchy == false) {
                        _touching.SetActive(true);
                    }
                    return;
                }
            }
        }
        else {
            if(Input.touchCount > 0) {
                if(Input.GetTouch(0).phase != TouchPhase.Ended) {
                    // An ended or cancelled touch falls through to the reset, so letting go
                    // restores normal speed.
                    if(Input.GetTouch(0).phase != TouchPhase.Canceled && null != UICamera.lastHit.collider && UICamera.lastHit.collider.gameObject.name.Equals("IntroScene")) {
                        if(Application.isEditor) {
                            Time.timeScale = 8.0f;
                        }
                        else {
                            Time.timeScale = 7.0f;
                        }

                        if(_touching.activeInHierarchy == false) {
                            _touching.SetActive(true);
                        }
                        return;
                    }
                }
            }
        }

        // Any frame without a qualifying press restores normal speed and hides the indicator.
        Time.timeScale = 1.0f;
        if(_touching.activeInHierarchy == true) {
            _touching.SetActive(false);
        }
    }

    private void EndIntro(GameObject obj) {
        AnalyticsIntegration.Instance.LogFirstTimeExperience("intro_complete");
        
        _isIntroScenePlay = false;
        _touching.SetActive(false);
        // Resets time in case the sequence ended while sped up, so the delayed call below runs at
        // normal speed.
        Time.timeScale = 1.0f;

        Invoke("StartIntroTutorial", 0.1f);
    }

    private void StartIntroTutorial() {
        SoundManager.Instance.PlayBGM(Sound.BGM___BG_Lobby);

        Destroy(_introScene);

        // EndTutorial receives the finished group when the tutorial reports completion.
        Tutorial.CheckTutorial(DesignTutorial.Group.Intro, new Tutorial.TutorialEndDelegate(EndTutorial));
    }

    private void EndTutorial(DesignTutorial.Group group) {
        // Only completion of the Intro group continues to the second animation.
        if (group == DesignTutorial.Group.Intro) {
            _root.transform.FindChild("BG").gameObject.SetActive(false);
            
            SoundManager.Instance.StopSound();
            
            GameObject prefab = ResManager.GetObject("Intro2/", "Prefab_Popup_Intro2");
            GameObject obj = NGUITools.AddChild(_root, prefab);

            AnimationSequence ani = obj.AddComponent<AnimationSequence>();
            ani.PlaySequence("Ani_Intro2", new AnimationSequence.AnimationSequenceDelegate(EndIntro2));
        }
    }

    private void EndIntro2(GameObject obj) {
        SceneDirector.ChangeScene("World");
    }

    private void ShowSkip() {
        _root.transform.FindChild("Skip").gameObject.SetActive(true);
    }

    private void Message(UIButton btn) {
        if (btn.gameObject.name.Equals("Skip")) {

        }
    }

    public override void InitSceneStart() {base.InitSceneStart();}
    public override void InitSceneEnd() {base.InitSceneEnd();}
    public override void EnterSceneStart() {base.EnterSceneStart();}
    public override void EnterSceneEnd() {base.EnterSceneEnd();}
}
