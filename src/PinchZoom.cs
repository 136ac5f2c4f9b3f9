using UnityEngine;

/// <summary>
/// Zooms its object with two fingers: the scale follows the change of distance between the touches,
/// kept between _minScale and _maxScale.
/// </summary>
public class PinchZoom : MonoBehaviour
{
	public float _minScale = 0.5f;
	public float _maxScale = 1.5f;

	private bool _isScaling = false;
	private float _startDistance = 0f;
	private float _startScale = 1f;

	public bool IsScaling()
	{
		return _isScaling;
	}

	private void Update()
	{
		if (Input.touchCount < 2)
		{
			_isScaling = false;
			return;
		}

		float distance = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);

		if (_isScaling == false)
		{
			_isScaling = true;
			_startDistance = distance;
			_startScale = transform.localScale.x;
			return;
		}

		if (_startDistance <= 0f)
			return;

		float scale = Mathf.Clamp(_startScale * distance / _startDistance, _minScale, _maxScale);
		transform.localScale = new Vector3(scale, scale, 1f);
	}
}
