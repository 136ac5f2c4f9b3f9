using UnityEngine;

/// <summary>
/// The one text input that chat and notice writing share; the submit action is set by whoever opens it.
/// </summary>
public class InstanceInput : MonoBehaviour
{
	private static InstanceInput _instance = null;

	public static InstanceInput Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject obj = new GameObject("InstanceInput");
				DontDestroyOnLoad(obj);
				_instance = obj.AddComponent<InstanceInput>();
				_instance._input = obj.AddComponent<UIInput>();
			}

			return _instance;
		}
	}

	private UIInput _input;

	public UIInput GetInput()
	{
		return _input;
	}

	public void Reset()
	{
		_input.value = string.Empty;
		_input.onSubmit.Clear();
	}

	public void SetOnSubmit(EventDelegate action)
	{
		_input.onSubmit.Clear();
		_input.onSubmit.Add(action);
	}

	public void Select()
	{
		_input.isSelected = true;
	}

	public string GetString()
	{
		return _input.value;
	}
}
