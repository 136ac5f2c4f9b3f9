/*
 * Passes trigger enter and exit from colliders tagged "Area" to the CompOtherWorldTile on the
 * collider's parent. The tile counts the overlapping colliders to decide whether to show or hide
 * itself.
 */
using UnityEngine;

public class OtherWorldAreaTrigger : MonoBehaviour
{
	void OnTriggerEnter(Collider col) 
	{
		if(!col.gameObject.tag.Equals("Area"))
			return;

		CompOtherWorldTile worldSpot = col.transform.parent.GetComponent<CompOtherWorldTile>();
		if(worldSpot != null)
		{
			worldSpot.TriggerEnter();
			return;
		}
	}

	void OnTriggerExit(Collider col) 
	{
		if(!col.gameObject.tag.Equals("Area"))
			return;

		CompOtherWorldTile worldSpot = col.transform.parent.GetComponent<CompOtherWorldTile>();
		if(worldSpot != null)
		{
			worldSpot.TriggerExit();
			return;
		}
	}
}
