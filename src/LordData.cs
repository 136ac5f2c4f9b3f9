using System;

/// <summary>
/// The lord of a city in the other world: level, the five active skills and the ten skill levels.
/// </summary>
[Serializable]
public class LordData
{
	public long _lordIdx;
	public int _lordId;
	public int _level;
	public int _activeSkillId1;
	public int _activeSkillId2;
	public int _activeSkillId3;
	public int _activeSkillId4;
	public int _activeSkillId5;
	public int _skillLevel1;
	public int _skillLevel2;
	public int _skillLevel3;
	public int _skillLevel4;
	public int _skillLevel5;
	public int _skillLevel6;
	public int _skillLevel7;
	public int _skillLevel8;
	public int _skillLevel9;
	public int _skillLevel10;
}
