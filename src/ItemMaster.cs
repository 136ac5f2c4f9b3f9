/// <summary>
/// Item kinds (DesignItem._type) that can be equipped.
/// </summary>
public class ItemMaster
{
	public enum eMainType
	{
		weapon = 1,
		cloth,
		accessory1,
		accessory2,
		accessory3,
		accessory4,
	}
}
