// Stand-in for the VoxelBusters native plugins: eNotificationRepeatInterval, how often a local notification repeats.
namespace VoxelBusters.NativePlugins
{
	public enum eNotificationRepeatInterval
	{
		NONE = 0,
		MINUTE,
		HOUR,
		DAY,
		WEEK,
		MONTH,
		YEAR,
	}
}
