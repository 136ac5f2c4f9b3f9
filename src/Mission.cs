using System;

/// <summary>
/// The player's progress of a mission, or of a mission group's completion reward (then
/// _missionId is the group id).
/// </summary>
[Serializable]
public class Mission
{
	public int _missionId;
	public long _curValue;
	public bool _isReward;

	[NonSerialized]
	public bool _isGroup;

	// The value to reach: the design row's mission value; a group is complete at 1.
	public long _maxValue
	{
		get
		{
			if (_isGroup)
			{
				return 1;
			}
			DesignMission design = TableManager.Instance.GetMission(_missionId);
			return (design == null) ? 1 : design._missionValue;
		}
	}

	public bool IsComplete()
	{
		return _isReward || _curValue >= _maxValue;
	}
}
