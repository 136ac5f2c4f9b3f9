// Stand-in for the VoxelBusters utility library: string helpers.
namespace VoxelBusters.Utility
{
	public static class StringExtensions
	{
		// The string, or "null" for a missing one, for log lines.
		public static string GetPrintableString(this string value)
		{
			return value == null ? "null" : value;
		}
	}
}
