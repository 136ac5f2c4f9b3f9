// Stand-in for the DynamicOTA SDK: the game names only its namespace (in a using), so it holds no public type.
namespace DynamicOTA
{
	internal static class NamespaceHolder
	{
	}
}
