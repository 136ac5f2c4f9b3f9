/*
 * Wraps the Helpshift SDK in a lazily created singleton that survives scene loads. Init must run
 * before the FAQ, single FAQ and conversation screens will open; until then those calls do
 * nothing. Slash-separated URLs are split into a type and an id, and ShowWithUrlMeta maps the type
 * to one of those screens. The inbox screen goes through HelpshiftCampaigns and does not depend on
 * Init.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Helpshift;
using Helpshift.Campaigns;

class HelpShiftInitData
{
    public string _app_key = string.Empty;
    public string _domain = string.Empty;
    public string _app_id = string.Empty;
};

public class UrlMeta
{
    public string _type = string.Empty;                 //contact, help, sections, publish
    public string _id = string.Empty;
}

public class HelpShiftManager : MonoBehaviour
{
    private Helpshift.HelpshiftSdk _helpShift = null;

    static private HelpShiftManager instance = null;
    /// <summary>
    /// The first access creates a GameObject named HelpShiftManager, attaches this component to it
    /// and marks it to persist across scene loads.
    /// </summary>
    static public HelpShiftManager Instance
    {
        get {
            if (instance == null) {
                GameObject obj = new GameObject("HelpShiftManager");
                instance = obj.AddComponent<HelpShiftManager>();
                DontDestroyOnLoad(obj);
            }
            return instance;
        }
    }

    public void Init()
    {
        // Repeated calls are ignored once the SDK instance has been obtained.
        if (_helpShift != null) {
            return;
        }

        _helpShift = Helpshift.HelpshiftSdk.getInstance();
        Dictionary<string, object> unityCallbackObjectConfig = new Dictionary<string, object>();
        unityCallbackObjectConfig.Add("unityGameObject", "helpshiftObject");
        unityCallbackObjectConfig.Add("enableInAppNotification", "yes");
        unityCallbackObjectConfig.Add("notificationIcon", "icon");
        unityCallbackObjectConfig.Add("largeNotificationIcon", "large_icon");
        unityCallbackObjectConfig.Add("notificationSound", "notificaton_sound");

        // Install uses the data from CreateInitDataAOS.
        HelpShiftInitData initData = CreateInitDataAOS();
        _helpShift.install(initData._app_key, initData._domain, initData._app_id, unityCallbackObjectConfig);	
    }

    // FAQ 페이지 표시
    public void ShowFaq(string publishid = "")
    {
        if (_helpShift != null)
        {
            Dictionary<string, object> config = new Dictionary<string, object>();
            // A non-empty id opens that FAQ section; an empty id opens the full FAQ list.
            if (publishid.Length > 0)
            {
                _helpShift.showFAQSection(publishid, config);
            }
            else
            {
                _helpShift.showFAQs(config); 
            }
        }
    }

    // 개별 게시물 페이지 표시
    public void ShowSingleFaq(string publishid)
    {
        if(_helpShift != null)
        {
            Dictionary<string, object> config = new Dictionary<string, object>();
            // An empty id opens nothing.
            if (publishid.Length > 0)
            {
                _helpShift.showSingleFAQ(publishid, config);
            }
        }
    }

    // 질문 페이지 표시
    public void ShowConversation(string userName, string userId = "")
    {
        if (_helpShift != null)
        {
            Dictionary<string, object> config = new Dictionary<string, object>();
            // Only the name is set; the email is passed as null.
            _helpShift.setNameAndEmail(userName, null);

            //gamer id 추가
            if(userId.Length > 0)
            {
                // The game user id is sent as a custom issue field under "userid", with the value
                // array {"sl", userId}.
                Dictionary<string, string[]> tags = new Dictionary<string, string[]>();
                tags.Add("userid", new string[] { "sl", userId });
                config.Add("hs-custom-issue-field", tags);
            }

            _helpShift.showConversation(config); 
        }
    }

    // 인앱푸시 표시
    public void ShowInbox()
    {
        // userId is read here but not passed to the inbox call.
        long userId = Global.Instance._GameData._userId;

        Dictionary<string, object> config = new Dictionary<string, object>();
        HelpshiftCampaigns hpc = HelpshiftCampaigns.getInstance();
        hpc.ShowInbox(config);
    }

    #region helpshift api key

    HelpShiftInitData CreateInitDataAOS()
    {
        HelpShiftInitData initData = new HelpShiftInitData();
        initData._app_key = "YOUR_HELPSHIFT_APP_KEY";
        initData._domain = "support.example";
        initData._app_id = "YOUR_HELPSHIFT_ANDROID_APP_ID";
        return initData;
    }

	HelpShiftInitData CreateInitDataIOS()
	{
		HelpShiftInitData initData = new HelpShiftInitData();
		initData._app_key = "YOUR_HELPSHIFT_APP_KEY";
		initData._domain = "support.example";
		initData._app_id = "YOUR_HELPSHIFT_IOS_APP_ID";
		return initData;
	}

    #endregion

    /// <summary>
    /// Splits on '/' and keeps the first two parts: "sections/12/x" gives type "sections" and id
    /// "12", while "help" gives type "help" and an empty id.
    /// </summary>
    public UrlMeta ParserUrl(string url)
    {
        UrlMeta meta = new UrlMeta();

        // An empty url returns a meta whose type and id are both empty strings.
        if (url.Length == 0)
        {
            return meta;
        }

        string[] result = url.Split('/');
        if (result == null)
        {
            return meta;
        }

        for(int i=0; i<result.Length; i++)
        {
            if(i == 0)
            {
                meta._type = result[0];
            }
            else if(i == 1)
            {
                meta._id = result[1];
            }
        }

        return meta;
    }

    public void ShowUrl(string url) {
        if (url.Length == 0)
        {
            return;
        }
        UrlMeta meta = ParserUrl(url);
        ShowWithUrlMeta(meta);
    }

    /// <summary>
    /// Matching is exact and case-sensitive; any other type, including an empty one, only logs a
    /// warning.
    /// </summary>
    public void ShowWithUrlMeta(UrlMeta urlMeta)
    {
        if (urlMeta == null)
        {
            return;
        }

        if (urlMeta._type == "contact")        //contact
        {
            string userName = Global.Instance._GameData._userName;
            long gameUserId = Global.Instance._GameData._userId;

            // For "contact", the conversation is opened with the stored game user name and id, not
            // with the id from the URL.
            ShowConversation(userName, gameUserId.ToString());            
        }
        else if (urlMeta._type == "help")      //help
        {
            ShowFaq();
        }
        else if (urlMeta._type == "sections")  //sections
        {
            ShowFaq(urlMeta._id);
        }
        else if (urlMeta._type == "publish")   //publish
        {
            ShowSingleFaq(urlMeta._id);
        }else
        {
            Log.Warning("Not Found Type UrlMeta HelpshiftManager (" + urlMeta._type + ")");
        }

    }

}
