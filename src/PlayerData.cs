public class PlayerData
{
	// Attack types as getAttackType() returns them.
	public static class eAtackType
	{
		public const byte physics = 1;
		public const byte magic = 2;
	}
}
