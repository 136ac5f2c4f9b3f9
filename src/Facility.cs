/// <summary>
/// Kinds of town facility (DesignFacility._type) that open their own popups.
/// </summary>
public class Facility
{
	public enum Type
	{
		Alchemy = 8,
		AlchemyEx = 11,
	}
}
