/*
 * Shows the options popup and applies its settings. InitPopup loads saved push, quality, sleep and
 * language values into fields and shows them on checkmark sprites, sliders and labels. Message
 * routes each button press by the pressed object's name, either toggling a field or starting a
 * Facebook, Google Play or Game Center login. Toggled values stay in the fields until CloseOption
 * writes them to game data, the Option store and the server, then applies frame rate and sleep
 * settings. A successful platform login sends an integration request, and IntergrationAck with the
 * Integration* handlers turns the reply into dialogs and, on confirmation, a restart at the Title
 * scene.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;

//-----------------------------------------------------------------------------
//  PopupOption
//-----------------------------------------------------------------------------
public class PopupOption : PopupBase
{
    /// <summary>
    /// Working copies of the settings. Message flips them and UpdateCheckOption shows them, but
    /// nothing is stored until CloseOption runs.
    /// </summary>
    private bool _pushEnable = true;
    private bool _pushWorldBossEnable = true;
    /// <summary>
    /// Volume sliders. Unlike the flags, they apply their value to SoundManager at once on every
    /// change.
    /// </summary>
    private UISlider _bgmSlider;
    private UISlider _seSlider;
    private bool _isPvpAutoSave = true;
    private bool _pushPubUpdate = true;
    private bool _pushSearchWorldComplete = true;
    private bool _pushFullReport = true;
    private bool _lowQuality = false;
    private bool _screenSleep = false;

    /// <summary>
    /// Checkmark sprites; each one is active exactly when its matching flag is true.
    /// </summary>
    private UISprite _spritePushEnable;
    private UISprite _spritePushWorldBossEnable;
    private UISprite _spritePushPubUpdate;
    private UISprite _spritePushSearchWorldComplete;
    private UISprite _spritePushFullReport;
    private UISprite _spriteLowQuality;
    private UISprite _spriteScreenSleep;

    /// <summary>
    /// Language chosen in the combo box. It only takes effect if it differs from Option.GetLanguage
    /// when the popup closes and the user confirms.
    /// </summary>
    Option.Language _curLanguage;

    /// <summary>
    /// Platform login buttons whose visibility and label text UpdatePlatformState sets for the
    /// running platform.
    /// </summary>
    private Transform _facebook;
    private Transform _googlePlay;
    private Transform _gameCenter;

    //-----------------------------------------------------------------------------
    // InitPopup
    //-----------------------------------------------------------------------------
    public void InitPopup()
    {
	    // The event and world boss push flags and PvP auto save come from game data, which
	    // CloseOption compares against to decide whether to send a server request.
	    _pushEnable = Global.Instance._GameData._pushEnable;
	    _pushWorldBossEnable = Global.Instance._GameData._pushWorldBossEnable;
	    _isPvpAutoSave = Global.Instance._GameData._isPvpAutoSave;
        // GetOption is given 1 for the push notices and 0 for low quality and screen sleep, and a
        // flag becomes true only when the returned value is exactly 1.
        _pushPubUpdate = (Option.GetOption(Option.OptionType.PushPubUpdate, 1) == 1) ? true : false;
        _pushSearchWorldComplete = (Option.GetOption(Option.OptionType.PushSearchWorldComplete, 1) == 1) ? true : false;
        _pushFullReport = (Option.GetOption(Option.OptionType.PushFullReport, 1) == 1) ? true : false;
        _lowQuality = (Option.GetOption(Option.OptionType.LowQuality, 0) == 1) ? true : false;
        _screenSleep = (Option.GetOption(Option.OptionType.ScreenSleep, 0) == 1) ? true : false;

        // Children are found by fixed names, so renaming a child in the prefab breaks this lookup.
        _bgmSlider = transform.FindChild("Music").FindChild("Slider").GetComponent<UISlider>();
        _seSlider = transform.FindChild("EffectSound").FindChild("Slider").GetComponent<UISlider>();
        _bgmSlider.value = SoundManager.Instance.GetBGMVolume();
        // The slider value is set before the handler is added, so loading it does not call
        // SetBGMVolume; after that, each slider move sets the BGM volume at once.
        EventDelegate.Add(_bgmSlider.onChange, OnBGMVolumChange);

        _seSlider.value = SoundManager.Instance.GetSEVolume();
        // The SE slider has two hooks: onChange applies the volume during the drag, and
        // onDragFinished plays one check sound when the drag ends.
        _seSlider.onDragFinished = OnSEVolumChangeFinish;
        EventDelegate.Add(_seSlider.onChange, OnSEVolumChange);

        // These sprite lookups must come before UpdateCheckOption, which dereferences every one of
        // them.
        _spritePushEnable = transform.FindChild("EventNotice").FindChild("Check").GetComponent<UISprite>();
        _spritePushWorldBossEnable = transform.FindChild("WorldBossNotice").FindChild("Check").GetComponent<UISprite>();
        _spritePushPubUpdate = transform.FindChild("PubNotice").FindChild("Check").GetComponent<UISprite>();
        _spritePushSearchWorldComplete = transform.FindChild("SearchNotice").FindChild("Check").GetComponent<UISprite>();
        _spritePushFullReport = transform.FindChild("ReportNotice").FindChild("Check").GetComponent<UISprite>();

        _spriteLowQuality = transform.FindChild("LowQuality").FindChild("Check").GetComponent<UISprite>();
        _spriteScreenSleep = transform.FindChild("ScreenSleep").FindChild("Check").GetComponent<UISprite>();

        UpdateCheckOption();

        // Version
        UILabel lblVersion = transform.FindChild("Version").FindChild("StaticLabel").GetComponent<UILabel>();
        lblVersion.text = PlayerSettings.GetBundleVersion();

        // Cash
        lblVersion = transform.Find("Cash").Find("Count").GetComponent<UILabel>();
        // N0 prints the count with group separators and no decimals, e.g. 1234567 becomes
        // 1,234,567 in an English culture.
        lblVersion.text = string.Format("{0:N0}", Global.Instance._GameData._cash);

        // Event Cash
        lblVersion = transform.Find("EventCash").Find("Count").GetComponent<UILabel>();
        lblVersion.text = string.Format("{0:N0}", Global.Instance._GameData._eventCash);		
		
        // All three transforms must be set before UpdatePlatformState, which reads each of them on
        // every platform.
        _facebook = transform.FindChild("FacebookLogin");
        _googlePlay = transform.FindChild("GoogleLogin");
        _gameCenter = transform.FindChild("AppleLogin");
        UpdatePlatformState();

        // Language
        _curLanguage = Option.GetLanguage();
        var comboBox = transform.FindChild("LanguageSetting").FindChild("List").GetComponent<SimpleComboBox>();
        UIButton languageButton = comboBox.transform.Find("DropDown").GetComponent<UIButton>();
        List<string> allData = new List<string>();
        // Adds one entry per Language value, starting at English, while its integer value is below
        // 3, and uses the enum names as the displayed text.
        for (Option.Language i = Option.Language.English; (int)i < 3; ++i)
           allData.Add(i.ToString());

        languageButton.isEnabled = true;
        // The combo box index is the Language value minus one, and SelectLanguage adds the one
        // back, so the two must stay in step.
        comboBox.InitComboBox(allData, SelectLanguage, (int)_curLanguage - 1);

        // The user code label is shown only when the game config entry LABEL_USERCODE is exactly
        // the string 1; any other value hides it.
        bool bShowUserCode = (TableManager.Instance.GetGameConfig("LABEL_USERCODE") == "1") ? true : false;
        lblVersion = transform.Find("UserCode").GetComponent<UILabel>();
        if (bShowUserCode == true)
        {
            lblVersion.gameObject.SetActive(true);
            lblVersion.text = Global.Instance.GetUserCode();
        }
        else
        {
            lblVersion.gameObject.SetActive(false);
        }
	}

    //-----------------------------------------------------------------------------
    //  OnBGMVolumChange
    //-----------------------------------------------------------------------------
    private void OnBGMVolumChange()
    {
        // The volume is applied live; CloseOption later calls SaveVolum.
        SoundManager.Instance.SetBGMVolume(_bgmSlider.value);
    }

    //-----------------------------------------------------------------------------
    //  OnSEVolumChange
    //-----------------------------------------------------------------------------
    private void OnSEVolumChange()
    {
        SoundManager.Instance.SetSEVolume(_seSlider.value);
    }

    //-----------------------------------------------------------------------------
    //  OnSEVolumChangeFinish
    //-----------------------------------------------------------------------------
    private void OnSEVolumChangeFinish()
    {
        // Runs when the drag is released, so the check sound plays once per drag instead of on
        // every value change.
        SoundManager.Instance.PlayCheckSE();
    }

    //-----------------------------------------------------------------------------
    // UpdateCheckOption
    //-----------------------------------------------------------------------------
    void UpdateCheckOption()
    {
        // Mirrors each flag onto its checkmark: a true flag activates the sprite's GameObject and
        // a false one hides it. Message calls this after every toggle.
        _spritePushEnable.gameObject.SetActive(_pushEnable);
        _spritePushWorldBossEnable.gameObject.SetActive(_pushWorldBossEnable);
        _spritePushPubUpdate.gameObject.SetActive(_pushPubUpdate);
        _spritePushSearchWorldComplete.gameObject.SetActive(_pushSearchWorldComplete);
        _spritePushFullReport.gameObject.SetActive(_pushFullReport);

        _spriteLowQuality.gameObject.SetActive(_lowQuality);
        _spriteScreenSleep.gameObject.SetActive(_screenSleep);

    }

    //-----------------------------------------------------------------------------
    // UpdatePlatformState
    //-----------------------------------------------------------------------------
    void UpdatePlatformState(bool bFacebookLogout = false)
    {
        // Sets which login buttons are visible and what their labels say. InitPopup,
        // GameServicesLogout, IntergrationAck and the integration handlers call it after the login
        // state changes.
        UILabel label = null;
        
        // On Android the Google Play button is always shown, and its label switches between two
        // string table entries depending on whether game services report authentication.
        if (Application.platform == RuntimePlatform.Android)
        {
            _googlePlay.gameObject.SetActive(true);
            _gameCenter.gameObject.SetActive(false);
            label = _googlePlay.FindChild("Label").GetComponent<UILabel>();

            if (GameServicesManager.Instance.IsAuthenticated())
            {
                label.text = TableManager.String(55020);
            }
            else
            {
                label.text = TableManager.String(55011);
            }
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _googlePlay.gameObject.SetActive(false);
            label = _gameCenter.FindChild("Label").GetComponent<UILabel>();

            // On iPhone the Game Center button is hidden once a LoginID is stored and shown with a
            // login label while LoginID is empty, so clearing LoginID before this call brings the
            // button back.
            if (GameServicesManager.LoginID.Length > 0)
            {
                _gameCenter.gameObject.SetActive(false);
            }
            else
            {
                _gameCenter.gameObject.SetActive(true);
                label.text = TableManager.String(55012);
            }
        }
        else
        {
            // Any other platform, including the editor, hides all three buttons. Only this branch
            // sets the Facebook button's visibility.
            _facebook.gameObject.SetActive(false);
            _googlePlay.gameObject.SetActive(false);
            _gameCenter.gameObject.SetActive(false);
        }

        // The Facebook label is set on every platform, even when the button is hidden.
        label = _facebook.FindChild("Label").GetComponent<UILabel>();
        // Passing true forces the logged-out text without consulting FacebookManager.IsLogin;
        // callers pass true right after calling FacebookManager's Logout.
        if (bFacebookLogout)
        {
            label.text = TableManager.String(55010);
        }
        else
        {
            if (FacebookManager.IsLogin)
            {
                label.text = TableManager.String(55019);
            }
            else
            {
                label.text = TableManager.String(55010);
            }
        }
    }

    //-----------------------------------------------------------------------------
    // SelectLanguage
    //-----------------------------------------------------------------------------
    public void SelectLanguage(int select)
    {
        // Stores the pending language only, e.g. select 1 gives Language value 2. CloseOption and
        // ChangeLanguage decide whether it is saved.
        _curLanguage = (Option.Language)(select+1);	
    }


    //-----------------------------------------------------------------------------
    // CloseOption
    //-----------------------------------------------------------------------------
    void CloseOption()
    {
	    // A server request is considered only when the event or world boss push flag differs from
	    // game data.
	    if((_pushEnable != Global.Instance._GameData._pushEnable) || (_pushWorldBossEnable != Global.Instance._GameData._pushWorldBossEnable))
	    {
            // The option request is sent only when a push device token exists; with an empty
            // token, the new flags are still written to game data below.
            if (PushHandler.Instance.GetDeviceToken().Length > 0)
            {
		        WWWOptionChange option = WebConnector.Instance.Add<WWWOptionChange>();
		        option._inputParam._pushEnable = (byte)(_pushEnable ? 1 : 0);
		        option._inputParam._pushWorldBossEnable = (byte)(_pushWorldBossEnable ? 1 : 0);
		        option.Req();
            }

            Global.Instance._GameData._pushEnable = _pushEnable;
            Global.Instance._GameData._pushWorldBossEnable = _pushWorldBossEnable;
            Global.Instance._GameData._isPvpAutoSave = _isPvpAutoSave;
	    }


        // The local options are written on every close as 1 or 0, whether or not they changed.
        Option.SetOption(Option.OptionType.PushPubUpdate, (_pushPubUpdate) ? 1 : 0);
        Option.SetOption(Option.OptionType.PushSearchWorldComplete, (_pushSearchWorldComplete) ? 1 : 0);
        Option.SetOption(Option.OptionType.PushFullReport, (_pushFullReport) ? 1 : 0);
        Option.SetOption(Option.OptionType.LowQuality, (_lowQuality) ? 1 : 0);
        Option.SetOption(Option.OptionType.ScreenSleep, (_screenSleep) ? 1 : 0);


        // Low quality caps the frame rate at 30, otherwise 60. The value is applied on close, not
        // when the checkbox is toggled.
        if (_lowQuality == true)
        {
             Application.targetFrameRate = 30;
        }
        else
        {
            Application.targetFrameRate = 60;
        }

        // When the screen sleep option is on, the screen never dims; otherwise the system setting
        // is used.
        if (_screenSleep == true)
        {
	        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }
        else
        {
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }


        // These sound steps run before the language check, so they happen whether or not a
        // language prompt follows.
        SceneDirector.GetCurScene().UpdateALLUIPlaySoundVolume(SoundManager.Instance.GetSEVolume());
        SoundManager.Instance.SaveVolum();

	    // Language
	    Option.Language lang = Option.GetLanguage();
        // If the language changed, the popup stays open behind a two-button dialog and this method
        // returns early; ChangeLanguage then closes both the dialog and the popup.
        if (_curLanguage != lang)
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, TableManager.String(53546), ChangeLanguage);

            return;
        }

	    // 팝업 닫기
	    PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
    }

    //-----------------------------------------------------------------------------
    // ChangeLanguage
    //-----------------------------------------------------------------------------
    void ChangeLanguage(GameObject obj, UIButton btn)
    {
        // Only a button named Yes stores the language and reloads the Title scene. Any other
        // button leaves the stored language unchanged, and in both cases the dialog and the popup
        // are closed.
        if (btn.gameObject.name.Equals("Yes"))
        {
            Option.SetLanguage(_curLanguage);
            SceneDirector.ChangeScene("Title");
        }
        MsgBox.Instance.Close(obj);
        PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
    }

    //-----------------------------------------------------------------------------
    // Message
    //-----------------------------------------------------------------------------
    public override void Message(UIButton btn)
    {
        // Dispatches on the pressed button's GameObject name, so these strings must match the
        // prefab. Close and OK both go through CloseOption, and names not listed here are ignored.
        if (btn.gameObject.name.Equals("Close") || btn.gameObject.name.Equals("OK"))
        {
            CloseOption();
	    }
        else if (btn.gameObject.name.Equals("EventNotice"))
        {
            // Toggle buttons only flip their field and refresh the checkmarks; saving waits for
            // CloseOption.
            _pushEnable = !_pushEnable;
            UpdateCheckOption();
        }
        else if (btn.gameObject.name.Equals("PubNotice"))
        {
            _pushPubUpdate = !_pushPubUpdate;
            UpdateCheckOption();
        }
        else if (btn.gameObject.name.Equals("SearchNotice"))
        {
            _pushSearchWorldComplete = !_pushSearchWorldComplete;
            UpdateCheckOption();
        }
        else if (btn.gameObject.name.Equals("ReportNotice"))
        {
            _pushFullReport = !_pushFullReport;
            UpdateCheckOption();
        }
        else if (btn.gameObject.name.Equals("WorldBossNotice"))
        {
            _pushWorldBossEnable = !_pushWorldBossEnable;
            UpdateCheckOption();
        }
        else if (btn.gameObject.name.Equals("LowQuality"))
        {
            _lowQuality = !_lowQuality;
            UpdateCheckOption();
        }
        else if (btn.gameObject.name.Equals("ScreenSleep"))
        {
            _screenSleep = !_screenSleep;
            UpdateCheckOption();
        }
        else if (btn.gameObject.name.Equals("FacebookLogin"))
        {
            // If Facebook is logged in, the press logs out and relabels at once. Otherwise a
            // PlatformLogin popup is shown and callBackIntegration receives the result.
            if (FacebookManager.IsLogin)
            {
                FacebookManager.Instance.Logout(false);
                UpdatePlatformState(true);
            }
            else
            {
                var popup = PopupManager.Instance.Show<PopupPlatformLogin>(PopupManager.PopupType.PlatformLogin);
                popup.InitPopup();

                // facebook
                FacebookManager.Instance.Login(callBackIntegration);
            }
        }
        else if (btn.gameObject.name.Equals("GoogleLogin"))
        {
            // Google Play logs out if already authenticated and shows a message. Otherwise it runs
            // the same popup and callback flow as Facebook.
            if (GameServicesManager.Instance.IsAuthenticated())
            {
                GameServicesLogout();

                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 54814);
            }
            else
            {
                var popup = PopupManager.Instance.Show<PopupPlatformLogin>(PopupManager.PopupType.PlatformLogin);
                popup.InitPopup();

                // gpgs
                GameServicesManager.Instance.Login(callBackIntegration);
            }
        }
        else if (btn.gameObject.name.Equals("AppleLogin"))
        {
            // Game Center has no logout branch here; the press always starts a login.
            var popup = PopupManager.Instance.Show<PopupPlatformLogin>(PopupManager.PopupType.PlatformLogin);
            popup.InitPopup();

            GameServicesManager.Instance.Login(callBackIntegration);
        }
        else if (btn.gameObject.name.Equals("Help"))
        {
            // The help page opens only on mobile platforms; elsewhere the press does nothing.
            if (Application.isMobilePlatform)
            {
                string url = TableManager.Instance.GetGameConfig("HELP_URL");
                HelpShiftManager.Instance.ShowUrl(url);
            }
        }
        else if (btn.gameObject.name.Equals("Cafe"))
        {
            string url = TableManager.Instance.GetGameConfig("LINK_GAMEHOME");
            // An empty LINK_GAMEHOME config value leaves the button without effect.
            if (url.Length > 0)
            {
                PopupUniWebView popup = PopupManager.Instance.Show<PopupUniWebView>(PopupManager.PopupType.WebView);
                popup.InitPopup(url, null);
            }
        }
        else if (btn.gameObject.name.Equals("Copy"))
        {
            // Copies the user code to the clipboard and shows a short notice at the top.
            UniClipboard.SetText(Global.Instance.GetUserCode());
            InstanceMsg.Instance.AddMsg(53722, InstanceMsg.Position.Top);
        }
    }

    //-----------------------------------------------------------------------------
    // GameServicesLogout
    //-----------------------------------------------------------------------------
    void GameServicesLogout()
    {
        // LoginID is cleared before UpdatePlatformState so that on iPhone the Game Center button
        // reappears.
        GameServicesManager.LoginID = string.Empty;
        GameServicesManager.Instance.Logout();
        UpdatePlatformState();
    }

    //-----------------------------------------------------------------------------
    // callBackIntegration
    //-----------------------------------------------------------------------------
    void callBackIntegration(global::ConnectParamInput.LoginType loginType, LoginManager.LOGIN_STATE state)
    {
        // The waiting PlatformLogin popup is closed for every result. States other than success or
        // failure do nothing else.
        PopupManager.Instance.Close(PopupManager.PopupType.PlatformLogin, Define.PopupAnimation.None);

        // On failure, a Facebook attempt is also logged out before the failure message is shown.
        if (state == LoginManager.LOGIN_STATE.LOGIN_FAIL)
        {
            if (loginType == global::ConnectParamInput.LoginType.Facebook)
            {
                FacebookManager.Instance.Logout(true);
            }
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 54813);
        }
        else if (state == LoginManager.LOGIN_STATE.LOGIN_SUCCESS)
        {
            // On success the platform's user ID and login type are stored in Global;
            // IntergrationAck reads the type back to choose its dialog.
            if (loginType == global::ConnectParamInput.LoginType.Facebook)
            {
                Global.Instance._intergrationID = FacebookManager.UserId;
            }
            else if (loginType == global::ConnectParamInput.LoginType.GooglePlay || loginType == global::ConnectParamInput.LoginType.GameCenter)
            {
                Global.Instance._intergrationID = GameServicesManager.UserId;
            }

            Global.Instance._intergrationType = loginType;

            WWWIntergration wwwInput = WebConnector.Instance.Add<WWWIntergration>();
            wwwInput._inputParam._requestType = 0;
            wwwInput.Req();
        }
    }

    //-----------------------------------------------------------------------------
    // IntergrationAck
    //-----------------------------------------------------------------------------
    public void IntergrationAck(IntergrationParamOutput response)
    {
        // For an already-integrated reply, the reply's _baseKey is kept as the guest ID to switch
        // to. A two-button dialog with the handler for the login type then asks for confirmation.
        if (response._result == WWWData.STATE.STATE_ALREADY_PLATFORM_INTERGRATION)
        {
            Global.Instance._intergrationChangeGuestID = response._baseKey;
            if (Global.Instance._intergrationType == global::ConnectParamInput.LoginType.Facebook)
            {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 54811, IntergrationFacebook);
            }
            else if (Global.Instance._intergrationType == global::ConnectParamInput.LoginType.GooglePlay)
            {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 54811, IntergrationGooglePlus);
            }
            else if (Global.Instance._intergrationType == global::ConnectParamInput.LoginType.GameCenter)
            {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 54811, IntergrationGameCenter);
            }
        }
        else if (response._result == WWWData.STATE.STATE_ALREADY_PLATFORM_INTERGRATION_SELF)
        {
            // For a same-account reply, only Google Play gets a dialog; for Facebook or Game
            // Center this branch stores the key and shows nothing.
            Global.Instance._intergrationChangeGuestID = response._baseKey;
            if (Global.Instance._intergrationType == global::ConnectParamInput.LoginType.GooglePlay)
            {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 53602, IntergrationGooglePlusNew);
            }
        }
        else
        {
            // Any other result is treated as success: a message is shown and the platform buttons
            // are refreshed.
            if (Global.Instance._intergrationType == global::ConnectParamInput.LoginType.Facebook)
            {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 54812);
            }
            else if (Global.Instance._intergrationType == global::ConnectParamInput.LoginType.GooglePlay)
            {
                // For Google Play and Game Center the stored LoginID is set to the integration ID,
                // so on iPhone UpdatePlatformState hides the Game Center button when that ID is
                // non-empty.
                GameServicesManager.LoginID = Global.Instance._intergrationID;
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 54812);
            }
            else if (Global.Instance._intergrationType == global::ConnectParamInput.LoginType.GameCenter)
            {
                GameServicesManager.LoginID = Global.Instance._intergrationID;
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 54812);
            }
            UpdatePlatformState();

        }
    }

    //-----------------------------------------------------------------------------
    // IntergrationGooglePlus
    //-----------------------------------------------------------------------------
    public void IntergrationGooglePlus(GameObject obj, UIButton btn)
    {
        // Yes switches the account. The guest ID from the reply becomes the login guest, the
        // Google Play ID is remembered as the last login, Facebook is logged out and the game
        // restarts at Title.
        if (btn.gameObject.name.Equals("Yes"))
        {
            Global.GuestID = Global.Instance._intergrationChangeGuestID;
            Global.LastLoginID = Global.Instance._intergrationID;
            Global.LastLoginType = global::ConnectParamInput.LoginType.GooglePlay;
            GameServicesManager.LoginID = Global.Instance._intergrationID;
            FacebookManager.Instance.Logout(true);

            SceneDirector.ChangeScene("Title");
        }
        else if (btn.gameObject.name.Equals("Close"))
        {
            // Close undoes the Google Play login and reports failure.
            GameServicesLogout();
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 54813);
        }
        // The dialog is closed for every button, including names other than Yes and Close.
        MsgBox.Instance.Close(obj);
    }

    //-----------------------------------------------------------------------------
    // IntergrationGooglePlusNew
    //-----------------------------------------------------------------------------
    public void IntergrationGooglePlusNew(GameObject obj, UIButton btn)
    {
        // Takes the same steps as IntergrationGooglePlus, but is reached from the same-account
        // reply.
        if (btn.gameObject.name.Equals("Yes"))
        {
            Global.GuestID = Global.Instance._intergrationChangeGuestID;
            Global.LastLoginID = Global.Instance._intergrationID;
            Global.LastLoginType = global::ConnectParamInput.LoginType.GooglePlay;
            GameServicesManager.LoginID = Global.Instance._intergrationID;
            FacebookManager.Instance.Logout(true);

            SceneDirector.ChangeScene("Title");
        }
        else if (btn.gameObject.name.Equals("Close"))
        {
            GameServicesLogout();
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 54813);
        }
        MsgBox.Instance.Close(obj);
    }

    //-----------------------------------------------------------------------------
    // IntergrationGameCenter
    //-----------------------------------------------------------------------------
    public void IntergrationGameCenter(GameObject obj, UIButton btn)
    {
        if (btn.gameObject.name.Equals("Yes"))
        {
            // Same switch as the Google Play handler, but it records Game Center as the last login
            // type.
            Global.GuestID = Global.Instance._intergrationChangeGuestID;
            Global.LastLoginID = Global.Instance._intergrationID;
            Global.LastLoginType = global::ConnectParamInput.LoginType.GameCenter;
            GameServicesManager.LoginID = Global.Instance._intergrationID;
            FacebookManager.Instance.Logout(true);

            SceneDirector.ChangeScene("Title");
        }
        else if (btn.gameObject.name.Equals("Close"))
        {
            // Close here clears LoginID and refreshes the buttons without calling the game
            // services Logout.
            GameServicesManager.LoginID = string.Empty;            
            UpdatePlatformState();
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 54813);
        }
        MsgBox.Instance.Close(obj);
    }

    //-----------------------------------------------------------------------------
    // IntergrationFacebook
    //-----------------------------------------------------------------------------
    public void IntergrationFacebook(GameObject obj, UIButton btn)
    {
        if (btn.gameObject.name.Equals("Yes"))
        {
            Global.GuestID = Global.Instance._intergrationChangeGuestID;
            // Yes logs out of game services before recording Facebook as the last login and
            // restarting at Title.
            GameServicesLogout();
            Global.LastLoginID = Global.Instance._intergrationID;
            Global.LastLoginType = global::ConnectParamInput.LoginType.Facebook;
            SceneDirector.ChangeScene("Title");
        }
        else if (btn.gameObject.name.Equals("Close"))
        {
            // Close logs out of Facebook and passes true so the label shows the logged-out text at
            // once.
            FacebookManager.Instance.Logout(true);
            UpdatePlatformState(true);
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 54813);
        }
        MsgBox.Instance.Close(obj);
    }

    //-----------------------------------------------------------------------------
    // callCreate
    //-----------------------------------------------------------------------------
    public void callCreate(GameObject obj, UIButton btn)
    {
        // Yes clears the guest ID, reinitialises WebConnector and restarts at Title; the dialog
        // closes for any button.
        if (btn.gameObject.name.Equals("Yes"))
        {
            Global.GuestID = string.Empty;
            WebConnector.Instance.init();
            SceneDirector.ChangeScene("Title");
        }
        MsgBox.Instance.Close(obj);

    }

}
