// Stand-in for the NGUI widget kit: UIProgressBar, a value from 0 to 1 (in steps if set) that tells onChange when it changes.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public enum FillDirection
	{
		LeftToRight,
		RightToLeft,
		BottomToTop,
		TopToBottom,
	}

	public delegate void OnDragFinished();

	// The bar whose onChange is running.
	public static UIProgressBar current;

	public List<EventDelegate> onChange = new List<EventDelegate>();
	public OnDragFinished onDragFinished;
	public FillDirection fillDirection = FillDirection.LeftToRight;
	// Values the bar can take, evenly spaced from 0 to 1; 0 or 1 means any value.
	public int numberOfSteps = 0;

	float _value = 1f;
	bool _started = false;

	public float value
	{
		get
		{
			if (numberOfSteps > 1)
				return Mathf.Round(_value * (numberOfSteps - 1)) / (numberOfSteps - 1);
			return _value;
		}
		set
		{
			float before = this.value;
			_value = Mathf.Clamp01(value);

			// Changes tell onChange once the bar has started, as the engine's widgets do.
			if (_started && before != this.value)
				NotifyChange();
		}
	}

	protected virtual void Start()
	{
		_started = true;
		NotifyChange();
	}

	void NotifyChange()
	{
		if (current != null || !gameObject.activeInHierarchy)
			return;

		current = this;
		try
		{
			EventDelegate.Execute(onChange);
		}
		finally
		{
			current = null;
		}
	}
}
