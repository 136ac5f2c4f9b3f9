namespace Define
{
	// The clip order matters: PopupManager loads clip i as "Popup_" + (PopupAnimation)i.
	public enum PopupAnimation
	{
		Open = 0,
		Close,
		None,
	}

	public enum SaleType
	{
		None = 0,
		Gold,
		Gem,
		Cash,
	}

	public enum SceneType
	{
		Title = 0,
		Login,
		Intro,
		World,
		Town,
		Shop,
		Battle,
		Gatcha,
		DimensionTower,
		DimensionCube,
		OtherWorld,
		Test,
	}

	public enum eScene
	{
		Title = 0,
		Login,
		Intro,
		World,
		Town,
		Shop,
		Battle,
		Gatcha,
		DimensionTower,
		DimensionCube,
		OtherWorld,
		Test,
	}

	// Character attack types as the design data holds them: 1 physical, 2 magic.
	public enum CharacterAttackType
	{
		None = 0,
		Physics,
		Magic,
	}

	public enum CharacterJobType
	{
		None = 0,
		Battle,
		Explorer,
		Support,
	}

	public enum DungeonStateIndex
	{
		Normal = 5,
		Damaged = 2,
		Collapse = 3,
	}

	// Request types of WWWGetWorldBoss (its _reqType is a byte): BATTLE, a tap on the boss, opens its popup; NORMAL is the map's poll.
	public static class WWWMonsterStateType
	{
		public const byte BATTLE = 0;
		public const byte NORMAL = 1;
	}
}
