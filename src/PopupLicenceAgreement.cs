/*
 * Asks the player to accept a services policy and a personal policy by toggling two check buttons;
 * two more buttons open the policy pages on mobile. Every press goes through Message, which
 * toggles a flag or opens a page and then calls CheckAgree to redraw the checks. Once both flags
 * are true, CheckAgree saves the policy version, starts login outside the editor, closes the popup
 * and logs completion; after that, _allAgree makes Message ignore any further press. InitPopup
 * must run first, because it finds the check sprites that CheckAgree uses.
 */
using System;
using UnityEngine;

public class PopupLicenceAgreement : PopupBase
{
    short _policyVersion = 0;
    private bool _allAgree = false;

    private bool _agreeServicesPolicy = false;
    private bool _agreePersonalPolicy = false;

	private UISprite _servicesPolicyCheck = null;
	private UISprite _personalPolicyCheck = null;

    public PopupLicenceAgreement() { }

    public void InitPopup(short policyVersion)
	{
        _policyVersion = policyVersion;

		_servicesPolicyCheck = transform.FindChild("LeftButton").FindChild("CheckBack").FindChild("Check").GetComponent<UISprite>();
		_personalPolicyCheck = transform.FindChild("RightButton").FindChild("CheckBack").FindChild("Check").GetComponent<UISprite>();

		AnalyticsIntegration.Instance.LogFirstTimeExperience("terms_try");
    }

    private void CheckAgree()
    {
		_servicesPolicyCheck.gameObject.SetActive(_agreeServicesPolicy);
		_personalPolicyCheck.gameObject.SetActive(_agreePersonalPolicy);

		if (_agreeServicesPolicy && _agreePersonalPolicy)
        {
            _allAgree = true;

			// The version is saved as text, so version 3 is stored as "3".
			Option.SetOption(Option.OptionType.ServicesPolicy, _policyVersion.ToString());

			if( UnityEngine.Application.isEditor == false )
			{
				LoginScene scene = SceneDirector.GetCurScene() as LoginScene;
				// StartLogin is invoked 0.2 seconds later, and the cast needs the current scene to
				// be a LoginScene.
				scene.Invoke("StartLogin", 0.2f);
			}
			
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
			AnalyticsIntegration.Instance.LogFirstTimeExperience("terms_complete");
		}
    }

    public override void Message(UIButton btn)
    {
        if (_allAgree) return;

        if (btn.gameObject.name.Equals("LeftButton"))
        {
			_agreeServicesPolicy = !_agreeServicesPolicy;
		}
        else if (btn.gameObject.name.Equals("RightButton"))
		{
			_agreePersonalPolicy = !_agreePersonalPolicy;
		}
		else if (btn.gameObject.name.Equals("Button1"))
		{
			if( Application.isMobilePlatform )
			{
				// A configured URL is shown directly; when none is set, the FAQ view opens
				// instead.
				string url = TableManager.GameConfig("SERVICES_URL");
				if(string.IsNullOrEmpty(url))
				{
            		string index = TableManager.GameConfig("SERVICES_ID");
					
					int serviceIndex = 1;
					if( string.IsNullOrEmpty(index) == false )
					{
            			serviceIndex = int.Parse(index);
					}
					
					if( Application.isMobilePlatform )
					{
                		HelpShiftManager.Instance.ShowFaq(string.Empty);
					}
				}
				else
				{
					if( Application.isMobilePlatform )
					{
						HelpShiftManager.Instance.ShowUrl(url);						
					}
				}
			}
		}
		else if (btn.gameObject.name.Equals("Button2"))
		{
			if( Application.isMobilePlatform )
			{
				string url = TableManager.GameConfig("PERSONAL_URL");
				if(string.IsNullOrEmpty(url))
				{
            		string index = TableManager.GameConfig("PERSONAL_ID");
					
					int faqIdx = 1;
					if( string.IsNullOrEmpty(index) == false )
					{
            			faqIdx = int.Parse(index);
					}
				}
				else
				{
					if( Application.isMobilePlatform )
					{
						HelpShiftManager.Instance.ShowUrl(url);						
					}
				}
			}
		}
        CheckAgree();
    }
}
