/*
 * Holds one world exploration result together with flags for whether a dungeon, monster or essence
 * was found.
 */
using UnityEngine;

public class SearchReportData
{
	public ResultExploreWorldParamOutput	_output;
	
	public bool _findDungeon;
	public bool _findMonster;
	public bool _findEssence;

	public SearchReportData()
	{
	}

	public void Set(ResultExploreWorldParamOutput output, bool findDungeon, bool findMonster, bool findEssence)
	{
		_output = output;

		_findDungeon = findDungeon;
		_findMonster = findMonster;
		_findEssence = findEssence;
	}
}
