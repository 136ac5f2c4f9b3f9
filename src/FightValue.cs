/// <summary>
/// Value types of a fight function's value groups (slot 0 of each group), as FightFunctionBuff.eType
/// numbers them.
/// </summary>
public class FightValue
{
	public enum FIGHT_VALUE
	{
		NONE = 0,
		SPEED = 2,
	}
}
