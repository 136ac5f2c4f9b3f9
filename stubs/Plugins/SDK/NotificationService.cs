// Stand-in for the VoxelBusters native plugins: NotificationService, local and remote notifications; it keeps the scheduled ones.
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

		// There is no push service on the desktop, so registering for remote notifications ends with this error.
		public const string RemoteNotAvailable = "Remote notifications are not available on this platform.";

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
			IsRegisteredForRemote = false;
			if (DidFinishRegisterForRemoteNotificationEvent != null)
				DidFinishRegisterForRemoteNotificationEvent(string.Empty, RemoteNotAvailable);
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
