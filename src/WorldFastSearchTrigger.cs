/*
 * Classifies the world whose FastSearchArea collider this object enters and hands it to the parent
 * CompFastSearch; leaving any such area clears the selection.
 */
using UnityEngine;

public class WorldFastSearchTrigger : MonoBehaviour
{
	void OnTriggerEnter( Collider col )
	{
		if( false == col.gameObject.tag.Equals("FastSearchArea") )
		{
			return;
		}

		CompWorld world = col.transform.parent.GetComponent<CompWorld>();
		if(null != world)
		{
			CompFastSearch.SelectWorldType selectWorldType = CompFastSearch.SelectWorldType.None;
			// Checks run in priority order, and each later check applies only while the type is
			// still None.
			if (world._worldID == 1)	// 마을
				selectWorldType = CompFastSearch.SelectWorldType.Town;

			if (selectWorldType == CompFastSearch.SelectWorldType.None && world._isPossibleSearchWorld == -1)	// 수색 불가능 지역
				selectWorldType = CompFastSearch.SelectWorldType.ImPossibleSearchWorld;


			// 몬스터 방어전
			if (selectWorldType == CompFastSearch.SelectWorldType.None && world._world == null)
			{
				DesignWorld designWorld = TableManager.Instance.GetWorld( world._worldID );
				if ( designWorld.IsMonsterDefense() )
					selectWorldType = CompFastSearch.SelectWorldType.MonsterDefence;
			}
			else if (selectWorldType == CompFastSearch.SelectWorldType.None)
			{
				if (0 < world._world._charIdx)
					selectWorldType = CompFastSearch.SelectWorldType.SearchCharacter;
				else if (0 < world._world._campId)
					selectWorldType = CompFastSearch.SelectWorldType.Camp;
				else if (0 < world._world._suppressorIdx)
					selectWorldType = CompFastSearch.SelectWorldType.Suppressor;
			}

			CompFastSearch compFastSearch = gameObject.GetComponentInParent<CompFastSearch>();
			compFastSearch.SelectWorld(world, selectWorldType);
		}
	}
	
	void OnTriggerExit( Collider col )
	{
		if( false == col.gameObject.tag.Equals("FastSearchArea") )
		{
			return;
		}
		
		CompFastSearch compFastSearch = gameObject.GetComponentInParent<CompFastSearch>();
		compFastSearch.SelectWorld( null, CompFastSearch.SelectWorldType.None);
	}
}
