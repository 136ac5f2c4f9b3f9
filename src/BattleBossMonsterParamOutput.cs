/// <summary>
/// Boss battle request; the battle type is picked from _bossId in Req.
/// </summary>
public class BattleBossMonsterParamInput : BattleSimulationParamInput
{
	public long					_bossIdx;			// missionKillMonster
	public int					_bossId;			// 몬스터 아이디
	public int					_finderUserId;		// 보스 등록자
	public byte					_lastPartySlot;		// 마지막 파티 슬롯
} // end public class BattleBossMonsterParamInput : BattleSimulationParamInput

/// <summary>
/// Boss battle result; _hp below 1 means the boss died in this battle.
/// </summary>
public class BattleBossMonsterParamOutput : BattleSimulationParamOutput
{
	/// <summary>
	/// Lets the server reject a second attack on the same boss instance.
	/// </summary>
	public long					_bossIdx;			// 중복 공략 방지를 위한 idx
	public int					_bossId;			// Boss Monster Id
	public int					_finderUserId;		// 보스 등록자

	public long					_gold;				// 획득한 골드
	public long					_hp;				// 최종 몬스터 HP
} // end public class BattleBossMonsterParamOutput : BattleSimulationParamOutput
