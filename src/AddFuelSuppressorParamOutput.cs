using System.Collections.Generic;

/// <summary>
/// Request for fuelling one suppressor, named by index and id, with the listed inventory items.
/// </summary>
public class AddFuelSuppressorParamInput : WWWParamInput
{
	public long							_idx;				// suppssor index
	public int							_suppressorId;		// suppressor 아이디

	public List<Item>					_listData = new List<Item>();	// 인벤토리에 들어있는 정보
} // end public class AddFuelSuppressorParamInput : WWWParamInput

/// <summary>
/// Response holding the updated suppressor and the changed items.
/// </summary>
public class AddFuelSuppressorParamOutput : WWWParamOutput
{
	public SuppressorData				_data = new SuppressorData();		// suppressor 정보
	public List<Item>					_itemList = new List<Item>();
} // end public class AddFuelSuppressorParamOutput : WWWParamOutput
