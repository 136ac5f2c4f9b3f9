/// <summary>
/// DesignFightFunction._rangeType: Self hits the main target only; the others also hit every unit
/// within _range around it (BattleObject.isRangeSkillBoundary): 1 centred, 2 toward smaller x, 3
/// toward larger x.
/// </summary>
public enum BattleRangeType : byte
{
	Self = 0,
	EnemyLeft = 2,
	EnemyRight = 3,
}
