using UnityEngine;

/// <summary>
/// Base of the card tool tips. BaseCard fills _cardData and calls show() once a hold is long enough,
/// and keeps _time refilled while the finger is down. The tool tip follows the finger while it moves;
/// once released it stays put, and the next press outside it closes it after _time has run out.
/// </summary>
public class BaseCardToolTip : MonoBehaviour
{
	public BaseCard _cardData = null;

	public GameObject _toolTipPrefab = null;
	public GameObject _toolTipObj = null;

	public int _panelDepth = 0;

	public float _durationTime = 0.5f;
	public float _time = 0f;

	public bool _isActive = false;
	public bool _isMove = false;
	public bool _pressState = false;

	private bool _isBlock = false;

	public virtual void show()
	{
		if (_isBlock == true)
			return;

		if (_toolTipObj == null)
		{
			if (_toolTipPrefab == null)
				return;

			_toolTipObj = NGUITools.AddChild(gameObject, _toolTipPrefab);
			_toolTipObj.name = _toolTipPrefab.name;
			SceneDirector.BuildButtonMessage(_toolTipObj, this, "Message");
		}

		UIPanel panel = _toolTipObj.GetComponent<UIPanel>();
		if (panel != null)
			panel.depth = _panelDepth;

		_toolTipObj.SetActive(true);
		_isActive = true;
		_time = _durationTime;

		updateInfo();
	}

	public virtual void updateInfo()
	{
		UIGrid[] grids = _toolTipObj.GetComponentsInChildren<UIGrid>(true);
		foreach (UIGrid grid in grids)
		{
			grid.Reposition();
		}
	}

	public virtual void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close"))
			hide();
	}

	public void hide()
	{
		_isActive = false;
		_isMove = false;

		if (_toolTipObj != null)
			_toolTipObj.SetActive(false);
	}

	/// <summary>
	/// Blocks the tool tip (and closes it) while something else owns the press, such as a dragged card
	/// copy or a pending request.
	/// </summary>
	public void forceBlock(bool isBlock)
	{
		_isBlock = isBlock;

		if (isBlock == true)
			hide();
	}

	protected virtual void Update()
	{
		if (_isActive == false)
			return;

		if (_pressState == true)
		{
			if (_isMove == true)
			{
				if (Input.touchCount > 0)
					updatePosition(Input.GetTouch(0).position);
				else
					updatePosition(Input.mousePosition);
			}
			return;
		}

		_isMove = false;

		if (_time > 0f)
		{
			_time -= Time.deltaTime;
			return;
		}

		if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
		{
			GameObject pressed = UICamera.hoveredObject;
			if (pressed == null || pressed.transform.IsChildOf(_toolTipObj.transform) == false)
				hide();
		}
	}

	/// <summary>Puts the tool tip at the screen point, in the world space of the UI camera.</summary>
	protected void updatePosition(Vector3 screenPos)
	{
		if (_toolTipObj == null || UICamera.mainCamera == null)
			return;

		Vector3 pos = UICamera.mainCamera.ScreenToWorldPoint(screenPos);
		pos.z = _toolTipObj.transform.position.z;
		_toolTipObj.transform.position = pos;
	}
}
