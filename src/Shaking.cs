using UnityEngine;

/// <summary>
/// Shakes its object (a camera) for a while by up to the given power around its rest position; the
/// frozen axes stay still.
/// </summary>
public class Shaking : MonoBehaviour
{
	private bool _freezeX = false;
	private bool _freezeY = false;
	private bool _freezeZ = false;

	private Vector3 _restPosition;
	private float _remainTime = 0f;
	private float _power = 0f;

	public void Freeze(bool freezeX, bool freezeY, bool freezeZ)
	{
		_freezeX = freezeX;
		_freezeY = freezeY;
		_freezeZ = freezeZ;
	}

	public void StartShaking(float time, float power)
	{
		if (_remainTime <= 0f)
			_restPosition = transform.localPosition;

		_remainTime = Mathf.Max(_remainTime, time);
		_power = Mathf.Max(_remainTime > time ? _power : 0f, power);
	}

	private void Update()
	{
		if (_remainTime <= 0f)
			return;

		_remainTime -= Time.deltaTime;

		if (_remainTime <= 0f)
		{
			transform.localPosition = _restPosition;
			_power = 0f;
			return;
		}

		Vector3 offset = new Vector3(
			_freezeX ? 0f : Random.Range(-_power, _power),
			_freezeY ? 0f : Random.Range(-_power, _power),
			_freezeZ ? 0f : Random.Range(-_power, _power));
		transform.localPosition = _restPosition + offset;
	}
}
