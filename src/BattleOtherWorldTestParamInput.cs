using System.Collections.Generic;

/// <summary>
/// Other-world test battle input: like the test PVP battle, with the lord that leads player 1.
/// </summary>
public class BattleOtherWorldTestParamInput : BattleSimulationParamInput
{
	public List<long> _charIdxList2 = new List<long>();
	public List<long> _monIdxList2 = new List<long>();
	public LordData _lordData = new LordData();
}
