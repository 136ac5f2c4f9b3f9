using UnityEngine;

/// <summary>
/// Reports a horizontal swipe: a press and release (mouse or first touch) that moved sideways by at
/// least _minDistance screen pixels.
/// </summary>
public class SlideTouchInput : MonoBehaviour
{
	public enum Direction
	{
		Left,
		Right,
	}

	public delegate void SlideDelegate(Direction direction);

	public float _minDistance = 50f;

	private SlideDelegate _delegate;
	private bool _isPressed = false;
	private Vector3 _startPos;

	public void SetDelegate(SlideDelegate slideDelegate)
	{
		_delegate = slideDelegate;
	}

	private void Update()
	{
		bool pressed;
		Vector3 pos;

		if (Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			pressed = touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled;
			pos = touch.position;
		}
		else
		{
			pressed = Input.GetMouseButton(0);
			pos = Input.mousePosition;
		}

		if (pressed && _isPressed == false)
		{
			_startPos = pos;
		}
		else if (pressed == false && _isPressed)
		{
			float distance = pos.x - _startPos.x;
			if (_delegate != null && Mathf.Abs(distance) >= _minDistance)
				_delegate(distance < 0 ? Direction.Left : Direction.Right);
		}

		_isPressed = pressed;
	}
}
