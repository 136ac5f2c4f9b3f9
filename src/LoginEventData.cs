using System;

/// <summary>
/// The reward of one day of a login event (a row of DesignLoginEvent._rewardData).
/// </summary>
[Serializable]
public class LoginEventData
{
	public byte _day;
	public int _rewardType;
	public int _rewardValue;
}
