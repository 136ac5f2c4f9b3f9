// Stand-in for the VoxelBusters native plugins: NotificationService, local and remote notifications; registering hands a device token made for the run, and it keeps the scheduled notifications.
using System;
using System.Collections.Generic;

namespace VoxelBusters.NativePlugins
{
	public class NotificationService
	{
		public delegate void RegisterForRemoteNotificationCompletion(string deviceToken, string error);
		public delegate void ReceivedNotificationResponse(CrossPlatformNotification notification);

		public static event RegisterForRemoteNotificationCompletion DidFinishRegisterForRemoteNotificationEvent;
		// No notification arrives on the desktop, so these are never raised.
#pragma warning disable 67
		public static event ReceivedNotificationResponse DidLaunchWithLocalNotificationEvent;
		public static event ReceivedNotificationResponse DidLaunchWithRemoteNotificationEvent;
		public static event ReceivedNotificationResponse DidReceiveLocalNotificationEvent;
		public static event ReceivedNotificationResponse DidReceiveRemoteNotificationEvent;
#pragma warning restore 67

		// The device token that registering hands the app, made once for the run.
		static readonly string s_deviceToken = Guid.NewGuid().ToString("N");

		readonly Dictionary<string, CrossPlatformNotification> _scheduled = new Dictionary<string, CrossPlatformNotification>();
		int _lastId = 0;

		public NotificationType RegisteredTypes { get; private set; }
		public bool IsRegisteredForRemote { get; private set; }

		// Scheduled notifications by the id ScheduleLocalNotification gave.
		public Dictionary<string, CrossPlatformNotification> ScheduledNotifications
		{
			get { return _scheduled; }
		}

		public void RegisterNotificationTypes(NotificationType types)
		{
			RegisteredTypes = types;
		}

		public void RegisterForRemoteNotifications()
		{
			IsRegisteredForRemote = true;
			if (DidFinishRegisterForRemoteNotificationEvent != null)
				DidFinishRegisterForRemoteNotificationEvent(s_deviceToken, null);
		}

		public string ScheduleLocalNotification(CrossPlatformNotification notification)
		{
			string id = (++_lastId).ToString();
			_scheduled[id] = notification;
			return id;
		}

		public void CancelLocalNotification(string notificationID)
		{
			if (notificationID != null)
				_scheduled.Remove(notificationID);
		}

		public void CancelAllLocalNotification()
		{
			_scheduled.Clear();
		}

		// Removes delivered notifications from the notification bar; the desktop has none to show.
		public void ClearNotifications()
		{
		}
	}
}
