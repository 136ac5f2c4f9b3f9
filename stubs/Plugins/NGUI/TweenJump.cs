// Stand-in for the NGUI widget kit: TweenJump, a tween that moves an object from one point to another in arcs over a time.
using UnityEngine;

public class TweenJump : MonoBehaviour
{
	public delegate void OnFinished();

	public Vector3 from;
	public Vector3 to;
	public float duration = 1f;
	// Peak of each arc above the straight line.
	public float height = 0f;
	// Arcs made on the way; 0 moves in a straight line.
	public int jumpCount = 0;
	// Seconds waited before the move begins.
	public float delay = 0f;
	// Degrees turned about z over the move.
	public float rotation = 0f;
	public OnFinished onFinished;

	float _elapsed = 0f;
	float _startAngle = 0f;

	public float factor
	{
		get
		{
			if (duration <= 0f)
				return 1f;
			return Mathf.Clamp01((_elapsed - delay) / duration);
		}
	}

	public static TweenJump Begin(GameObject go, float duration, Vector3 from, Vector3 to, float height, int jumpCount, float delay, float rotation)
	{
		TweenJump tw = go.GetComponent<TweenJump>();
		if (tw == null)
			tw = go.AddComponent<TweenJump>();

		tw.duration = duration;
		tw.from = from;
		tw.to = to;
		tw.height = height;
		tw.jumpCount = jumpCount;
		tw.delay = delay;
		tw.rotation = rotation;
		tw.onFinished = null;
		tw._elapsed = 0f;
		tw._startAngle = go.transform.localEulerAngles.z;
		tw.enabled = true;
		tw.Sample(0f);
		return tw;
	}

	void Update()
	{
		_elapsed += Time.deltaTime;
		if (_elapsed < delay)
			return;

		float f = factor;
		Sample(f);

		if (f >= 1f)
		{
			enabled = false;
			if (onFinished != null)
				onFinished();
		}
	}

	void Sample(float f)
	{
		Vector3 pos = Vector3.Lerp(from, to, f);
		if (jumpCount > 0)
			pos.y += height * Mathf.Abs(Mathf.Sin(Mathf.PI * f * jumpCount));
		transform.localPosition = pos;

		if (rotation != 0f)
		{
			Vector3 euler = transform.localEulerAngles;
			euler.z = _startAngle + rotation * f;
			transform.localEulerAngles = euler;
		}
	}
}
