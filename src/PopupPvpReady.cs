using UnityEngine;

/// <summary>
/// The PVP ready screen. eMatchType names the kinds of match: ranked PVP, a friend's or a guild
/// member's friendly match.
/// </summary>
public class PopupPvpReady : PopupBase
{
	public enum eMatchType
	{
		pvp,
		friend,
		guild_friendShip,
	}
}
