using System.Collections.Generic;

/// <summary>
/// Request for the forced occupy-cancel battle on a world's found dungeon.
/// </summary>
public class BattleCoercionCancelOccupyDungeonParamInput : BattleSimulationParamInput
{
	public long											_worldIdx;				// world index
	public int											_worldId;				// world id
	public int											_findDungeonId;			// find dungeon id
	/// <summary>
	/// Echoed back in the output as _closeAds.
	/// </summary>
	public long											_closeAds;				// is now closs ads?
} // end public class BattleCoercionCancelOccupyDungeonParamInput : BattleSimulationParamInput

/// <summary>
/// Result carrying gold, items, world data and any monsters gained.
/// </summary>
public class BattleCoercionCancelOccupyDungeonParamOutput : BattleSimulationParamOutput
{
	public long											_worldIdx;				// world index
	public int											_worldId;				// world id
	public long											_gold;					// user gold
	public long											_closeAds;				// is now closs ads?

	public List<Item>									_itemList = new List<Item>();
	/// <summary>
	/// World data holding the double time fields that are turned into DateTime values as in the
	/// capture handler.
	/// </summary>
	public GetWorldPramOutPutData						_data = new GetWorldPramOutPutData();
	public List<BattleOpenRegionMonsterPramOutPutData>	_listMonData = new List<BattleOpenRegionMonsterPramOutPutData>();
} // end public class BattleCoercionCancelOccupyDungeonParamOutput : BattleSimulationParamOutput
