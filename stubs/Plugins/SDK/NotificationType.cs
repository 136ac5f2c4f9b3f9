// Stand-in for the VoxelBusters native plugins: NotificationType, the ways a notification may alert the user.
using System;

namespace VoxelBusters.NativePlugins
{
	[Flags]
	public enum NotificationType
	{
		None = 0,
		Badge = 1 << 0,
		Sound = 1 << 1,
		Alert = 1 << 2,
	}
}
