/*
 * Registers the app for badge, alert and sound notifications, requests a remote push token and
 * hands it to Helpshift, and schedules local reminders when the app is paused. The component is
 * created on first access to Instance, so Awake runs then and sets up Helpshift and the
 * notification types, while OnEnable and OnDisable attach and detach handlers on the plugin's
 * static events. RegisterPush stores a callback and asks for remote registration. When
 * registration finishes, the token is kept and RegisterEnd runs 0.2 s later to cancel pending
 * local notifications, clear shown ones and then call the callback. On each pause outside the
 * editor, LocalPush rebuilds the set of reminders from game state and the player's options.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using VoxelBusters.NativePlugins;
using VoxelBusters.Utility;
using Helpshift;

public class PushHandler : MonoBehaviour
{
	public enum HandlerDelegateType { InitializeEnd }
	public delegate void GameHandlerDelegate();
	static private PushHandler _instance = null;
	/// <summary>
	/// The first access adds this component to the SceneDirector's GameObject, so
	/// SceneDirector.Instance must already exist, and Awake runs during that first access.
	/// </summary>
	static public PushHandler Instance
	{
		get{
			if(_instance == null) {
				_instance = SceneDirector.Instance.gameObject.AddComponent<PushHandler>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Holds only the callback from the latest RegisterPush call, because RegisterPush assigns it
	/// rather than adding to it.
	/// </summary>
	public event PushHandler.GameHandlerDelegate _delegate;
	/// <summary>
	/// Stays empty until the registration event arrives, so GetDeviceToken returns an empty string
	/// before then.
	/// </summary>
	public string _deviceToken = string.Empty;

	void Awake()
	{
		HelpShiftManager.Instance.Init();
		NPBinding.NotificationService.RegisterNotificationTypes( NotificationType.Badge | NotificationType.Alert | NotificationType.Sound );
	}

	void OnEnable()
	{
		NotificationService.DidFinishRegisterForRemoteNotificationEvent		+= DidFinishRegisterForRemoteNotificationEvent;
		NotificationService.DidLaunchWithLocalNotificationEvent				+= DidLaunchWithLocalNotificationEvent;
		NotificationService.DidLaunchWithRemoteNotificationEvent			+= DidLaunchWithRemoteNotificationEvent;
		NotificationService.DidReceiveLocalNotificationEvent				+= DidReceiveLocalNotificationEvent;
		NotificationService.DidReceiveRemoteNotificationEvent				+= DidReceiveRemoteNotificationEvent;
	}


	/// <summary>
	/// Mirrors OnEnable so the static events drop their references to this component while it is
	/// disabled.
	/// </summary>
	void OnDisable ()
	{
		NotificationService.DidFinishRegisterForRemoteNotificationEvent		-= DidFinishRegisterForRemoteNotificationEvent;
		NotificationService.DidLaunchWithLocalNotificationEvent				-= DidLaunchWithLocalNotificationEvent;
		NotificationService.DidLaunchWithRemoteNotificationEvent			-= DidLaunchWithRemoteNotificationEvent;
		NotificationService.DidReceiveLocalNotificationEvent				-= DidReceiveLocalNotificationEvent;
		NotificationService.DidReceiveRemoteNotificationEvent				-= DidReceiveRemoteNotificationEvent;
	}
	
	public void RegisterPush(GameHandlerDelegate del)
	{
		_delegate = del;
		NPBinding.NotificationService.RegisterForRemoteNotifications();
	}

	public string GetDeviceToken()
	{
		return _deviceToken;
	}

	/// <summary>
	/// The delay is counted from local DateTime.Now, so a value of 120 fires about two minutes
	/// after the call. Each call gets a fresh GUID as its Android tag, and the returned id is only
	/// logged.
	/// </summary>
	public void AddLocalPush(string title, string msg, long second)
	{
		IDictionary _customData = new Dictionary<string, string>();

		_customData[@"data"] = @"custom data";

		// IOS platform specific properties
		CrossPlatformNotification.iOSSpecificProperties _iOSProperties = new CrossPlatformNotification.iOSSpecificProperties();

		_iOSProperties.HasAction	= true;
		_iOSProperties.AlertAction	= @"alert action";

		// ANDROID platform specific properties
		CrossPlatformNotification.AndroidSpecificProperties _androidProperties = new CrossPlatformNotification.AndroidSpecificProperties();
		
		_androidProperties.ContentTitle = title;
		_androidProperties.TickerText = msg;		
		_androidProperties.LargeIcon = "pushicon.png";
		// Assign unique tag to each notification, in order to reference it at later time
		_androidProperties.Tag      = System.Guid.NewGuid().ToString();       // Setting random ID

		// GENERAL PROPERTIES
		// Setting iOS and Android specific notification properties
		var notification = new CrossPlatformNotification();
		// Setting cross platform properties
		notification.AlertBody	= msg;			// Alert body
		notification.FireDate	= DateTime.Now.AddSeconds(second);
		notification.RepeatInterval = eNotificationRepeatInterval.NONE;	// Notification does not repeat
		notification.SoundName	= "PushAlert.wav";	// Set reminder sound

		notification.UserInfo		= _customData;		// Setting custom data
		notification.iOSProperties	= _iOSProperties;	// Setting iOS specific notification properties
		notification.AndroidProperties = _androidProperties;    // Setting android specific notification properties


		string id = NPBinding.NotificationService.ScheduleLocalNotification(notification);
		Log.Normal("ADD LocalPush ID : " + id);
	}

	public void CancelLocalPush(string pushID)
	{
		// Cancels scheduled notification
		NPBinding.NotificationService.CancelLocalNotification(pushID);
	}

	/// <summary>
	/// Any exception is swallowed so that LocalPush and RegisterEnd carry on with their remaining
	/// steps.
	/// </summary>
	public void CancelAllLocalPush()
	{
		try {
			NPBinding.NotificationService.CancelAllLocalNotification();
		} catch(Exception) {
		}
	}

	public void ClearPush()
	{
		NPBinding.NotificationService.ClearNotifications();		
	}

	/// <summary>
	/// Reached only through the string-based Invoke in the registration handler, so renaming it
	/// silently stops the callback. Old notifications are cancelled and cleared before the caller's
	/// delegate runs.
	/// </summary>
	private void RegisterEnd()
	{
		CancelAllLocalPush();
		ClearPush();

		if (_delegate != null)
			_delegate ();


	}
	#region Notification Events 
	
	void DidLaunchWithLocalNotificationEvent (CrossPlatformNotification _notification)
	{
		Log.Normal("Application did launch with local notification.");
		CancelAllLocalPush();
	}
	
	void DidLaunchWithRemoteNotificationEvent (CrossPlatformNotification _notification)
	{
		Log.Normal("Application did launch with remote notification.");

		ClearPush();
	}
	
	void DidReceiveLocalNotificationEvent (CrossPlatformNotification _notification)
	{
		Log.Normal("Application received local notification.");
	}
	
	void DidReceiveRemoteNotificationEvent (CrossPlatformNotification _notification)
	{
		Log.Normal("Application received remote notification.");

		InstanceMsg.Instance.AddMsg(_notification.AlertBody, InstanceMsg.Position.Center, 1.0f);
	}
	
	/// <summary>
	/// The token is stored and forwarded whether or not error is set.
	/// </summary>
	void DidFinishRegisterForRemoteNotificationEvent (string deviceToken, string error)
	{
		_deviceToken = deviceToken;

		if (!Application.isEditor)
			Log.Normal(string.Format("Request to register for remote notification finished. Error = {0}.", error.GetPrintableString()));

		Log.Normal("DeviceToken = " + _deviceToken);
		HelpshiftSdk.getInstance().registerDeviceToken(_deviceToken);
		// Runs RegisterEnd 0.2 s later by method name on this component.
		this.Invoke("RegisterEnd", 0.2f);
	}

	
	#endregion
	void OnApplicationPause(bool pauseStatus)
	{
		if(Application.isEditor) return;
		
		// A true pauseStatus means the app is going to the background, which is when reminders get
		// scheduled.
		if(pauseStatus) {
			LocalPush();
		}
		
	}
		
	public void LocalPush()
	{
		// Cancelling first means each pause replaces the earlier reminders. If the tables are not
		// loaded or there is no user name yet, the method returns and nothing is scheduled.
		CancelAllLocalPush();
		if(!TableManager.Instance._isLoaded) return;
		if(Global.Instance._GameData._userName.Length == 0) return;

		// An option defaults to 1 when unset, so each reminder is on unless the player changed it.
		bool pubOn = (Option.GetOption(Option.OptionType.PushPubUpdate, 1) == 1) ? true : false;
		bool searchWorldOn = (Option.GetOption(Option.OptionType.PushSearchWorldComplete, 1) == 1) ? true : false;
		bool fullReportOn = (Option.GetOption(Option.OptionType.PushFullReport, 1) == 1) ? true : false;

		if(pubOn)
		{
			DateTime dur = Global.Instance._GameData._inventory.getNextPubUpdate();
			TimeSpan t = dur - DateTime.UtcNow.AddHours(9);//시간이 사용자 시간인데 로컬은 UTC이므로 강제로 +9해줌
			
			// Fractions are truncated. If the next update is 600.7 s away, second is 600 and the
			// push fires 660 s from now; an update already due gives less than 1 and no push.
			long second = (long) t.TotalSeconds;
			if(second >= 1)
			{
				AddLocalPush(TableManager.String(56101), TableManager.String(56001), second + 60);
			}
		}

		if(searchWorldOn)
		{
			long second = Global.Instance.GetInventory().FindLongSearchWorld();
			if(second >= 1)
			{
				AddLocalPush(TableManager.String(56102), TableManager.String(56002), second + 60);
			}
		}

		if(fullReportOn)
		{
			// Turns elapsed since the town state's turn count. For example, with REPORT_MAXTURN
			// 10, 4 elapsed turns and SCHEDULE_TURNTIME 300, time is 6 and second is 1800, so the
			// push fires at 1860 s. Once elapsed turns reach the maximum, second is 0 or less and
			// nothing is scheduled.
			long turn = Scheduler.Instance._data._totalTurn - Global.Instance._GameData._inventory.GetTownState(true)._totalTurn;
			// long.Parse and int.Parse throw if these config values are not numeric, and the throw
			// ends LocalPush before it finishes.
			long reportMaxTurn = long.Parse(TableManager.Instance.GetGameConfig("REPORT_MAXTURN"));

			int time = (int)(reportMaxTurn - turn);

			long second = time * int.Parse(TableManager.Instance.GetGameConfig("SCHEDULE_TURNTIME"));

			if(second >= 1)
			{
				AddLocalPush(TableManager.String(56103), TableManager.String(56003), second + 60);
			}

		}
	}

	static void HandleNotificationOpened(OSNotificationOpenedResult result) {
	}
}
