/*
 * Counts references to the attached game object. RemoveRef destroys the object, renaming it first,
 * and returns true once the count reaches zero or below.
 */
using UnityEngine;

public class BattleSkillEffectRef : MonoBehaviour
{
	public int _refCount;

	public void AddRef()
	{
		_refCount++;
	}

	public bool RemoveRef()
	{
		_refCount--;

		if (_refCount <= 0){
			name = name + " Destroy";
			Destroy(gameObject);

			return true;
		}

		return false;
	}
}
