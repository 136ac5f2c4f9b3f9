/*
 * A button and submenu for the Google Play game services account: sign in, sign out and
 * achievements. init binds a GlobalSubMenu that starts hidden, and refreshUI shows either Sign or
 * SignOut depending on whether the user is authenticated. Signing in shows a login popup.
 * callBackIntegration closes that popup and, on success, stores the login and sends an integration
 * request of type 2. IntergrationAck handles the server reply: if the account is already linked it
 * asks whether to switch to that data, and Yes stores the IDs and returns to the Title scene.
 */
using UnityEngine;
using LitJson;
using static ConnectParamInput;

public class GoogleInfo : MonoBehaviour 
{
	GlobalSubMenu _subMenu;
		
	public void init(GameObject subMenu)
	{
		_subMenu = subMenu.GetComponent<GlobalSubMenu>();
		if(_subMenu == null)
		{
			_subMenu = subMenu.AddComponent<GlobalSubMenu>();
		}
		_subMenu.gameObject.SetActive(false);
		
		SceneDirector.BuildButtonMessage(_subMenu.gameObject, this, "Message");
		
		refreshUI();
	}
	
	public void refreshUI()
    {	
		if (null == _subMenu)
		{
			return;
		}		

		_subMenu.transform.FindChild("Sign").gameObject.SetActive(!GameServicesManager.Instance.IsAuthenticated());
		_subMenu.transform.FindChild("SignOut").gameObject.SetActive(GameServicesManager.Instance.IsAuthenticated());

	}
	
	/// <summary>
	/// NGUI calls OnPress on both press and release; the menu toggles only on release.
	/// </summary>
	void OnPress(bool isPressed)
	{
		if(isPressed == false)
		{
			_subMenu.ToggleMenu();
		}
	}
	
	void Message(UIButton btn)
	{
        if (btn.name.Equals("Sign"))
        {
            PopupPlatformLogin popup = PopupManager.Instance.Show<PopupPlatformLogin>(PopupManager.PopupType.PlatformLogin, Define.PopupAnimation.None, true);
            popup.InitPopup(0f);
			GameServicesManager.Instance.Login(callBackIntegration);
        }
        else if (btn.name.Equals("SignOut"))
        {
			GameServicesLogout();
		}
        else if (btn.name.Equals("Achievement"))
        {
			GameServicesManager.Instance.ShowAchievementsUI();
		}
    }


	void GameServicesLogout()
	{
		// LoginID is cleared before Logout, and refreshUI then reads the new authentication state
		// to swap Sign and SignOut.
		GameServicesManager.LoginID = string.Empty;
		GameServicesManager.Instance.Logout();
		refreshUI();
	}

    void callBackIntegration(LoginType loginType, LoginManager.LOGIN_STATE state)
	{
		PopupManager.Instance.Close(PopupManager.PopupType.PlatformLogin , Define.PopupAnimation.None);
        if (state == LoginManager.LOGIN_STATE.LOGIN_FAIL)
        {
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 54813);
        }
        else if (state == LoginManager.LOGIN_STATE.LOGIN_SUCCESS)
        {
            if (loginType == LoginType.GooglePlay)
            {
                // Only a Google Play login stores the services user ID. For any other type,
                // _intergrationID keeps its earlier value while the type is overwritten.
                Global.Instance._intergrationID = GameServicesManager.UserId;
            }
            Global.Instance._intergrationType = loginType;
            WWWIntergration req = WebConnector.Instance.Add<WWWIntergration>();
            req._inputParam._requestType = 2;
            
            req.Req();
        }
	}

	public void IntergrationAck(IntergrationParamOutput response)
	{
		// Both "already linked" results keep the server's base key as the guest ID to switch to.
		// That ID is applied only if the player answers Yes.
		if (response._result == WWWData.STATE.STATE_ALREADY_PLATFORM_INTERGRATION)
        {
			Global.Instance._intergrationChangeGuestID = response._baseKey; 
            if (Global.Instance._intergrationType == LoginType.GooglePlay)
            {
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 54811, IntergrationGooglePlus); //이전데이터 붙이기
            }
        }
        else if (response._result == WWWData.STATE.STATE_ALREADY_PLATFORM_INTERGRATION_SELF)
        {
			Global.Instance._intergrationChangeGuestID = response._baseKey;
            if (Global.Instance._intergrationType == LoginType.GooglePlay)
            {
                   MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 53602, IntergrationGooglePlusNew); //이전데이터 붙이기
            }
		}
		else
		{
            // For any other result, a Google Play login saves the ID as LoginID and shows message
            // 54812. refreshUI runs for every login type.
            if (Global.Instance._intergrationType == LoginType.GooglePlay)
            {
                GameServicesManager.LoginID = Global.Instance._intergrationID;
                MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 54812);
            }
			refreshUI();
		}
	}

    public void IntergrationGooglePlus(GameObject obj, UIButton btn)
    {
        if (btn.name.Equals("Yes"))
        {
            // Yes replaces the stored guest ID and last login with the pending ones, logs out of
            // Facebook and changes to the Title scene.
            Global.GuestID = Global.Instance._intergrationChangeGuestID;
            Global.LastLoginID = Global.Instance._intergrationID;
            Global.LastLoginType = LoginType.GooglePlay;
            GameServicesManager.LoginID = Global.Instance._intergrationID;

            FacebookManager.Instance.Logout(true);
            SceneDirector.ChangeScene("Title");
        }
        else if (btn.name.Equals("Close"))
        {
            // Declining signs out of game services and shows message 54813, the same message a
            // failed login shows.
            GameServicesLogout();
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 54813);
        }
        // The dialog closes whichever button was pressed.
        MsgBox.Instance.Close(obj);
    }

    /// <summary>
    /// Runs the same steps as IntergrationGooglePlus; only the prompt that leads here differs
    /// (53602 instead of 54811).
    /// </summary>
    public void IntergrationGooglePlusNew(GameObject obj, UIButton btn)
    {
        if (btn.name.Equals("Yes"))
        {
            Global.GuestID = Global.Instance._intergrationChangeGuestID;
            Global.LastLoginID = Global.Instance._intergrationID;
            Global.LastLoginType = LoginType.GooglePlay;
            GameServicesManager.LoginID = Global.Instance._intergrationID;

            FacebookManager.Instance.Logout(true);
            SceneDirector.ChangeScene("Title");
        }
        else if (btn.name.Equals("Close"))
        {
            GameServicesLogout();
            MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 54813);
        }
        MsgBox.Instance.Close(obj);
    }
}
