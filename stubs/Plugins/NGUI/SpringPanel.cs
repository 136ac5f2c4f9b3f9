// Stand-in for the NGUI widget kit: SpringPanel, which eases a scroll view's content to a target position over the frames.
using UnityEngine;

public class SpringPanel : MonoBehaviour
{
	public delegate void OnFinished();

	public static SpringPanel current;

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null)
			sp = go.AddComponent<SpringPanel>();

		UIScrollView sv = go.GetComponent<UIScrollView>();
		if (sv != null)
			sv.RememberStart();

		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}

	void Update()
	{
		Vector3 before = transform.localPosition;
		Vector3 after = Vector3.Lerp(before, target, 1f - (float)System.Math.Exp(-strength * Time.deltaTime));
		bool done = (after - target).sqrMagnitude < 0.01f;
		if (done)
			after = target;

		transform.localPosition = after;

		// The clip region moves the other way, so the panel keeps showing the same screen area.
		UIPanel panel = GetComponent<UIPanel>();
		if (panel != null)
		{
			Vector2 co = panel.clipOffset;
			co.x -= after.x - before.x;
			co.y -= after.y - before.y;
			panel.clipOffset = co;
		}

		if (done)
		{
			enabled = false;
			if (onFinished != null)
			{
				current = this;
				onFinished();
				current = null;
			}
		}
	}
}
