/// <summary>
/// The DesignMonster._isBoss value of a boss found on the world map.
/// </summary>
public static class DESIGN_MONETER_BOSS
{
	public const DesignMonster.BossType _YES = DesignMonster.BossType.WorldBoss;
}
