using UnityEngine;

/// <summary>
/// One weekday cube of the dimension cube screen. It sits in one of the five slots of
/// DimensionCubeScene (slot 1 is the front) and moves one slot on each slide; leaving the front fires
/// Block_Out at once, reaching it fires Ready_In when the move ends.
/// </summary>
public class CompDimensionCubeSpine : MonoBehaviour
{
	public enum MoveEvent
	{
		Ready_In,
		Block_Out,
	}

	public delegate void CubeAnimationDelegate(MoveEvent moveEvent, System.DayOfWeek dayOfWeek);

	private const int _slotCount = 5;
	private const float _moveTime = 0.3f;

	private int _slot;
	private System.DayOfWeek _dayOfWeek;
	private CubeAnimationDelegate _callBack;

	public void InitDimensionCube(int slot, System.DayOfWeek dayOfWeek, UITexture bgTexture, CubeAnimationDelegate callBack)
	{
		_slot = slot;
		_dayOfWeek = dayOfWeek;
		_callBack = callBack;

		// The cube is drawn just above the screen's background texture.
		TargetRenderQChanger changer = gameObject.GetComponent<TargetRenderQChanger>();
		if (changer == null)
			changer = gameObject.AddComponent<TargetRenderQChanger>();
		changer.SetTarget(bgTexture, 1);

		UpdateTransform();
	}

	public void MovePosition(bool isLeft)
	{
		int oldSlot = _slot;

		_slot += isLeft ? -1 : 1;
		if (_slot < 1)
			_slot = _slotCount;
		else if (_slot > _slotCount)
			_slot = 1;

		UpdateTransform();

		if (oldSlot == 1 && _callBack != null)
			_callBack(MoveEvent.Block_Out, _dayOfWeek);

		if (_slot == 1)
			Invoke("MoveEnd", _moveTime);
	}

	private void MoveEnd()
	{
		if (_callBack != null)
			_callBack(MoveEvent.Ready_In, _dayOfWeek);
	}

	private void UpdateTransform()
	{
		transform.localPosition = DimensionCubeScene.GetCubePos(_slot);
		transform.localScale = DimensionCubeScene.GetCubeScale(_slot);
	}
}
