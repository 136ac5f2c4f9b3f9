namespace TbdasDefine
{
	// The server keeps Korean time; times from it and the day and week changes are in this zone.
	public static class ServerTime
	{
		public const double UtcOffsetHours = 9.0;
	}
}
