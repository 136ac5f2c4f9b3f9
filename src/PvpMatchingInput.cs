/// <summary>
/// How a PVP match is paid for: none (friend and guild matches), a ticket, or gold.
/// </summary>
public class PvpMatchingInput : WWWParamInput
{
	public enum eConsumeType
	{
		none = 0,
		ticket,
		money,
	}
}
