using System.Collections.Generic;

/// <summary>
/// Asks the server for a PVP opponent: a ranked one (paid with a ticket or gold, not one of the
/// last opponents) or the friend or guild member named.
/// </summary>
public class PvpMatchingInput : WWWParamInput
{
	/// <summary>
	/// How a PVP match is paid for: none (friend and guild matches), a ticket, or gold.
	/// </summary>
	public enum eConsumeType
	{
		none = 0,
		ticket,
		money,
	}

	public PopupPvpReady.eMatchType _matchType;
	public eConsumeType _consumeType;
	public int _otherUserId;
	public List<long> _exceptUserIdList = new List<long>();
}
