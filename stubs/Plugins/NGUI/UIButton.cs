// Stand-in for the NGUI widget kit: UIButton, a clickable widget with onClick delegates, state sprites and colours.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	public enum State
	{
		Normal,
		Hover,
		Pressed,
		Disabled,
	}

	// The button whose onClick is running.
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;

	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;

	GameObject _tweenTarget;
	string _normalSprite;
	Color _defaultColor = Color.white;
	bool _defaultColorSet = false;
	bool _isEnabled = true;
	State _state = State.Normal;

	// The object whose widget shows the state; the button itself unless set.
	public GameObject tweenTarget
	{
		get { return _tweenTarget != null ? _tweenTarget : gameObject; }
		set { _tweenTarget = value; }
	}

	public State state
	{
		get { return _state; }
		set { SetState(value); }
	}

	public string normalSprite
	{
		get { return _normalSprite; }
		set
		{
			_normalSprite = value;
			if (_state == State.Normal)
				ApplySprite(value);
		}
	}

	// The colour of the target widget in the normal state; taken from the widget until set.
	public Color defaultColor
	{
		get
		{
			if (!_defaultColorSet)
			{
				UIWidget w = tweenTarget.GetComponent<UIWidget>();
				if (w != null)
					_defaultColor = w.color;
				_defaultColorSet = true;
			}
			return _defaultColor;
		}
		set
		{
			_defaultColor = value;
			_defaultColorSet = true;
			if (_state == State.Normal)
				ApplyColor(value);
		}
	}

	public bool isEnabled
	{
		get { return enabled && _isEnabled; }
		set
		{
			if (_isEnabled == value)
				return;

			_isEnabled = value;
			SetState(value ? State.Normal : State.Disabled);
		}
	}

	public void SetState(State s)
	{
		// Read the widget colour before the first change overwrites it.
		Color normal = defaultColor;
		_state = s;

		switch (s)
		{
			case State.Normal:
				ApplySprite(_normalSprite);
				ApplyColor(normal);
				break;
			case State.Hover:
				ApplySprite(string.IsNullOrEmpty(hoverSprite) ? _normalSprite : hoverSprite);
				ApplyColor(hover);
				break;
			case State.Pressed:
				ApplySprite(string.IsNullOrEmpty(pressedSprite) ? _normalSprite : pressedSprite);
				ApplyColor(pressed);
				break;
			case State.Disabled:
				ApplySprite(string.IsNullOrEmpty(disabledSprite) ? _normalSprite : disabledSprite);
				ApplyColor(disabledColor);
				break;
		}
	}

	// A click: runs onClick with current set to this button, when the button is enabled.
	public void OnClick()
	{
		if (current != null || !isEnabled)
			return;

		current = this;
		try
		{
			EventDelegate.Execute(onClick);
		}
		finally
		{
			current = null;
		}
	}

	void ApplySprite(string sprite)
	{
		if (string.IsNullOrEmpty(sprite))
			return;

		UISprite sp = tweenTarget.GetComponent<UISprite>();
		if (sp != null)
			sp.spriteName = sprite;
	}

	void ApplyColor(Color c)
	{
		UIWidget w = tweenTarget.GetComponent<UIWidget>();
		if (w != null)
			w.color = c;
	}
}
