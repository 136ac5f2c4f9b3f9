// Stand-in for the VoxelBusters native plugins: CrossPlatformNotification, a notification's text, time, sound, data and platform settings.
using System;
using System.Collections;

namespace VoxelBusters.NativePlugins
{
	public class CrossPlatformNotification
	{
		public class iOSSpecificProperties
		{
			public string AlertAction { get; set; }
			public bool HasAction { get; set; }
		}

		public class AndroidSpecificProperties
		{
			public string ContentTitle { get; set; }
			public string TickerText { get; set; }
			public string Tag { get; set; }
			public string LargeIcon { get; set; }
		}

		public string AlertBody { get; set; }
		public DateTime FireDate { get; set; }
		public eNotificationRepeatInterval RepeatInterval { get; set; }
		public IDictionary UserInfo { get; set; }
		public string SoundName { get; set; }
		public iOSSpecificProperties iOSProperties { get; set; }
		public AndroidSpecificProperties AndroidProperties { get; set; }
	}
}
