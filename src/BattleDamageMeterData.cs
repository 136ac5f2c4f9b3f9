/// <summary>
/// Running totals for one slot of attack dealt, damage taken and healing done, each kept with and
/// without overkill.
/// </summary>
public class BattleDamageMeterData
{
	public int _attack;
	public int _damage;
	public int _heal;

	public int _attackNotOver;
	public int _damageNotOver;
	public int _healNotOver;
}
