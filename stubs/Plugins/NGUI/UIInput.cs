// Stand-in for the NGUI widget kit: UIInput, a text field that shows its value (or default text) in its label.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	// The input whose onChange or onSubmit is running.
	public static UIInput current;
	// The input that has the keyboard focus.
	public static UIInput selection;

	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	// Most characters the value keeps; 0 means no limit.
	public int characterLimit = 0;

	UILabel _label;
	string _value = string.Empty;
	string _defaultText;

	public UILabel label
	{
		get
		{
			if (_label == null)
				_label = GetComponentInChildren<UILabel>();
			return _label;
		}
		set
		{
			_label = value;
			_defaultText = null;
		}
	}

	// Shown while the value is empty; the label's own text until set.
	public string defaultText
	{
		get
		{
			if (_defaultText == null)
				_defaultText = label != null ? label.text : string.Empty;
			return _defaultText;
		}
		set
		{
			_defaultText = value ?? string.Empty;
			UpdateLabel();
		}
	}

	public string value
	{
		get { return _value; }
		set
		{
			string v = value ?? string.Empty;
			if (characterLimit > 0 && v.Length > characterLimit)
				v = v.Substring(0, characterLimit);

			if (_value == v)
				return;

			_value = v;
			UpdateLabel();
			Execute(onChange);
		}
	}

	public bool isSelected
	{
		get { return selection == this; }
		set
		{
			if (value)
				selection = this;
			else if (selection == this)
				selection = null;
		}
	}

	void Awake()
	{
		// Keep the label's text as the default before a value replaces it.
		if (_defaultText == null && label != null)
			_defaultText = label.text;
	}

	// The player pressed enter: runs onSubmit.
	public void Submit()
	{
		Execute(onSubmit);
	}

	void UpdateLabel()
	{
		string shown = _value.Length > 0 ? _value : defaultText;
		if (label != null)
			label.text = shown;
	}

	void Execute(List<EventDelegate> list)
	{
		if (current != null)
			return;

		current = this;
		try
		{
			EventDelegate.Execute(list);
		}
		finally
		{
			current = null;
		}
	}
}
