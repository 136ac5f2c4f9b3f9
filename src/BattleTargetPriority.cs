/// <summary>
/// Entries of DesignFightFunction._targetPriorityList, applied in list order by
/// BattleObjectSort.SortByPriority; Self makes the caster the only target.
/// </summary>
public enum BattleTargetPriority : byte
{
	None = 0,
	Near = 1,
	Far = 2,
	LowHp = 3,
	HighHp = 4,
	FightType = 5,
	Self = 6,
}
