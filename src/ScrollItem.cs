using UnityEngine;

/// <summary>
/// Lets a large map be dragged: while pressed, the object follows the drag. mStarted is true from
/// the first movement of a press until its release, so a release after a drag is not taken as a tap.
/// </summary>
public class ScrollItem : MonoBehaviour
{
	public bool mStarted = false;

	private bool _isPressed = false;

	public void Press(bool isPressed)
	{
		_isPressed = isPressed;

		if (isPressed == false)
			mStarted = false;
	}

	public void Drag(Vector2 delta)
	{
		if (_isPressed == false || enabled == false)
			return;

		mStarted = true;

		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(pos.x + delta.x, pos.y + delta.y, pos.z);
	}

	private void OnPress(bool isPressed)
	{
		Press(isPressed);
	}

	private void OnDrag(Vector2 delta)
	{
		Drag(delta);
	}
}
