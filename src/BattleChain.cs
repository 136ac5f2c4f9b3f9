using UnityEngine;

/// <summary>
/// Chain effect between two units: it keeps its start on one transform, turns and stretches toward
/// the other, and removes itself when its time is up.
/// </summary>
public class BattleChain : MonoBehaviour
{
	private Transform _from = null;
	private Transform _to = null;

	public void SetChain(Transform from, Transform to, float time)
	{
		_from = from;
		_to = to;
		UpdateChain();
		Invoke("EndChain", time);
	}

	void Update()
	{
		UpdateChain();
	}

	private void UpdateChain()
	{
		// Either end may be destroyed while the chain is still shown.
		if (null == _from || null == _to)
		{
			return;
		}

		Vector3 start = _from.position;
		Vector3 end = _to.position;
		transform.position = start;

		Vector3 dir = end - start;
		float length = Vector3.Distance(start, end);
		transform.rotation = Quaternion.Euler(0f, 0f, Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg);
		transform.localScale = new Vector3(length, 1f, 1f);
	}

	private void EndChain()
	{
		Destroy(gameObject);
	}
}
