/// <summary>
/// The state numbers the server gives an explored world (World._state).
/// </summary>
public static class CharStateUtil
{
	public static class State
	{
		// Opened but not being explored: the conditions to explore it are shown.
		public const byte SEARCH_IDLE = 3;
	}
}
