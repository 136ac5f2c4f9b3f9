/*
 * Data-only record of one dimension stage: a Type and a stage number, monster and defense skill id
 * lists, a first reward and a reward, each given as type and value, and floor sprite fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DesignDimension
{
	public enum Type
	{
		Event,
		dm1,
	}

	public List<int>			_defenseSkillID = new List<int>();
	public int			_desc;
	public int			_firstRewardType;
	public int			_firstRewardValue;
	public string			_floorAtlas;
	public string			_floorFolder;
	public string			_floorImage;
	public int			_id;
	public List<int>			_monsterList = new List<int>();
	public int			_rewardType;
	public int			_rewardValue;
	public short			_stage;
	public Type			_type;
}
