/*
 * Forwards trigger enter and exit events from colliders tagged Area: a CompTown on the collider
 * itself takes priority, otherwise a CompWorld on the collider's parent receives the event.
 */
using UnityEngine;

public class WorldAreaTrigger : MonoBehaviour
{
	void OnTriggerEnter( Collider col )
	{
		if( false == col.gameObject.tag.Equals("Area") )
		{
			return;
		}

		CompTown town = col.gameObject.GetComponent<CompTown>();
		if(null != town)
		{
			town.TriggerEnter();
			return ;
		}

		// Reached only when the area collider has no CompTown.
		CompWorld world = col.transform.parent.GetComponent<CompWorld>();
		if(null != world)
		{
			world.TriggerEnter();
			return ;
		}
	}
	
	void OnTriggerExit( Collider col )
	{
		if( false == col.gameObject.tag.Equals("Area") )
		{
			return;
		}
		
		CompTown town = col.gameObject.GetComponent<CompTown>();
		if(null != town)
		{
			town.TriggerExit();
			return ;
		}
		
		CompWorld world = col.transform.parent.GetComponent<CompWorld>();
		if(null != world)
		{
			world.TriggerExit();
			return ;
		}
	}
}
