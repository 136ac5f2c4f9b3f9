using System.Collections.Generic;

/// <summary>
/// Request for fuelling the alchemy facility with the listed items.
/// </summary>
public class AddFuelAlchemyFacilityParamInput : WWWParamInput
{
	public GetTownPramOutPutData		_data = new GetTownPramOutPutData();
	public List<Item>					_itemList = new List<Item>();
}// end public class AddFuelAlchemyFacilityParamInput : WWWParamInput
	

/// <summary>
/// The server returns the whole town and the changed items, both applied as they arrive.
/// </summary>
public class AddFuelAlchemyFacilityParamOutput : WWWParamOutput
{
	public GetTownPramOutPutData		_data = new GetTownPramOutPutData();
	public List<Item>					_itemList = new List<Item>();
} // end public class AddFuelAlchemyFacilityParamOutput : WWWParamOutput
