using System.Collections.Generic;

/// <summary>
/// Test PVP battle input: player 1 is the usual party, player 2 is a second party of the user's own
/// characters and monsters.
/// </summary>
public class BattleTestParamInput : BattleSimulationParamInput
{
	public List<long> _charIdxList2 = new List<long>();
	public List<long> _monIdxList2 = new List<long>();
}
