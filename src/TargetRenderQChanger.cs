using UnityEngine;

/// <summary>
/// Draws its object relative to an NGUI widget: the render queue is the widget's queue (NGUI starts
/// at 3000 and adds the widget depth) plus an offset, so a negative offset draws below the widget.
/// In Add mode the offset follows the widget every frame; in Change mode it is set once.
/// </summary>
public class TargetRenderQChanger : MonoBehaviour
{
	public enum Mode
	{
		Add,
		Change,
	}

	private const int _startingRenderQueue = 3000;

	public Mode _mode = Mode.Add;

	private UIWidget _target;
	private int _addValue;

	public void SetTarget(UIWidget target, int addValue)
	{
		_target = target;
		_addValue = addValue;

		Apply();
	}

	private void LateUpdate()
	{
		if (_mode == Mode.Add)
			Apply();
	}

	private void Apply()
	{
		if (_target == null)
			return;

		RenderQChanger changer = gameObject.GetComponent<RenderQChanger>();
		if (changer == null)
			changer = gameObject.AddComponent<RenderQChanger>();

		int renderQueue = _startingRenderQueue + _target.depth + _addValue;
		if (changer._renderQueue != renderQueue)
			changer.SetRenderQueue(renderQueue);
	}
}
