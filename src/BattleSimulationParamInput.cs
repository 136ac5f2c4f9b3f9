using System.Collections.Generic;

/// <summary>
/// Input shared by every battle request: the battle type, the chosen party, and for battles run on
/// the client the result that the client worked out (win, time, seed, action count).
/// </summary>
public class BattleSimulationParamInput : WWWParamInput
{
	public Battle.BattleType _battleType = Battle.BattleType.Battle_None;
	public List<long> _charIdxList = new List<long>();
	public List<long> _monIdxList = new List<long>();
	public long _lordIdx;

	// Filled by WWWBattleLoader.CalcBattle for client battles.
	public byte _player1Win;
	public byte _player2Win;
	public double _time;
	public int _startFightRandomSeed;
	public int _listCount;
}
