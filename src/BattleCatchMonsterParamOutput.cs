using System.Collections.Generic;

/// <summary>
/// Monster capture battle request tied to a world's monster event.
/// </summary>
public class BattleCatchMonsterParamInput : BattleSimulationParamInput
{
	public long												_worldIdx;					// world index
	public int												_worldId;					// world id
	public int												_monsterId;					// monster id
	public long												_monsterEventIdx;			// monster event idx
	public int												_monsterEventId;			// monster event id
} // end public class BattleCatchMonsterParamInput : BattleSimulationParamInput

public class BattleCatchMonsterParamOutput : BattleSimulationParamOutput
{
	public long												_worldIdx;					// world index
	public int												_worldId;					// world id
	/// <summary>
	/// Shown only when the battle produced no monster.
	/// </summary>
	public PresentBook										_presentBook;				// 선물 책
	/// <summary>
	/// When true, the missed monster's id is recorded so it can be offered again.
	/// </summary>
	public bool												_isAds;						// 광고 유무
	public long												_monsterEventIdx;			// monster event idx
	public int												_monsterEventId;			// monster event id

	/// <summary>
	/// Whole world data; its double time fields are turned into DateTime in Ack.
	/// </summary>
	public GetWorldPramOutPutData							_data = new GetWorldPramOutPutData();
	public List<BattleOpenRegionMonsterPramOutPutData>		_listMonData = new List<BattleOpenRegionMonsterPramOutPutData>();
	public List<Item>										_itemList = new List<Item>();
} // end public class BattleCatchMonsterParamOutput : BattleSimulationParamOutput
