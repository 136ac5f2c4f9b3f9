/*
 * Sets up SmartBeat crash reporting with an app key picked from a table keyed by platform prefix
 * and region. Initialize initializes the SDK when a key is found, then turns on screenshots and
 * logging. Pause state is forwarded to SmartBeat, and a user id can be attached.
 */
using UnityEngine;
using System.Collections.Generic;
using SmartBeat;

public class SmartBeatCrashReportIntegration : MonoBehaviour
{
    Dictionary<string, string> APP_KEY_LIST = new Dictionary<string, string> ();
    string region = "default";

    public void Initialize() {
        region = "global";

        // Dictionary.Add rejects duplicate keys, so calling Initialize a second time on the same
        // component would throw here.
        APP_KEY_LIST.Add("and_default", "YOUR_SMARTBEAT_APP_KEY_AND_DEFAULT");
        APP_KEY_LIST.Add("ios_default", "YOUR_SMARTBEAT_APP_KEY_IOS_DEFAULT");
        APP_KEY_LIST.Add("and_japan", "YOUR_SMARTBEAT_APP_KEY_AND_JAPAN");
        APP_KEY_LIST.Add("ios_japan", "YOUR_SMARTBEAT_APP_KEY_IOS_JAPAN");
        APP_KEY_LIST.Add("and_global", "YOUR_SMARTBEAT_APP_KEY_AND_GLOBAL");
        APP_KEY_LIST.Add("ios_global", "YOUR_SMARTBEAT_APP_KEY_IOS_GLOBAL");

        string appkey = string.Empty;
        // The key is always built with the "and_" prefix; with region set to "global" above, it
        // looks up "and_global".
        APP_KEY_LIST.TryGetValue("and_" + region, out appkey);

        if (appkey.Length > 0)
        {
            SmartBeat.SmartBeat.init(appkey);
        }

        // The logging features are enabled whether or not an app key was found.
        init();
    }

    void init() {
        SmartBeat.SmartBeat.enableScreenshot ();        
        SmartBeat.SmartBeat.enableLog();
        SmartBeat.SmartBeat.enableDebugLog ("LogTag");
        SmartBeat.SmartBeat.enableLogRedirect ("Unity");
    }

    void OnApplicationPause(bool pauseStatus) {
        SmartBeat.SmartBeat.onPause(pauseStatus);
    }

    public void StartSession () { 
    }

    public void LogUserId (string userId) {
        SmartBeat.SmartBeat.setUserId(userId);
    }
}
