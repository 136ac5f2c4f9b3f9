/*
 * Creates one root object on first use and keeps it across scene loads. AddMsg loads the message
 * prefab once and caches it, then gives each message a new child panel whose depth rises by one,
 * so a later message draws over an earlier one.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Short messages that show for a while and go by themselves (InstanceMsgData plays them). Each message sits under
/// its own panel, over every popup.
/// </summary>
public class InstanceMsg : MonoBehaviour
{
	public enum Position
	{
		Top = 0,
		Center,
		Bottom,
	}

	private const int BaseDepth = 100000;

	private static InstanceMsg _instance = null;

	public static InstanceMsg Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject obj = new GameObject("InstanceMsgRoot");
				DontDestroyOnLoad(obj);
				_instance = obj.AddComponent<InstanceMsg>();
			}

			return _instance;
		}
	}

	private GameObject _prefab;
	private UIPanel _lastPanel;
	/// <summary>
	/// This value only grows: the first message gets depth 100001 and the tenth 100010, and the
	/// shown code never resets it.
	/// </summary>
	private int _depth = BaseDepth;

	public void AddMsg(string msg, Position position = Position.Center, float duration = 1f)
	{
		if (_prefab == null)
		{
			_prefab = ResManager.GetObject("Common/", "Prefab_InstanceMsg");
		}

		GameObject parent = NGUITools.AddChild(gameObject);
		parent.name = "InstanceMsg";
		_lastPanel = parent.AddComponent<UIPanel>();
		_lastPanel.depth = ++_depth;

		GameObject obj = NGUITools.AddChild(parent, _prefab);
		obj.transform.localPosition = GetPosition(position);

		InstanceMsgData data = obj.AddComponent<InstanceMsgData>();
		data.Open(msg, duration);
	}

	/// <summary>
	/// Looks the text up by its string id, then shows it as the text overload does.
	/// </summary>
	public void AddMsg(int stringId, Position position = Position.Center, float duration = 1f)
	{
		AddMsg(TableManager.String(stringId), position, duration);
	}

	/// <summary>
	/// The panel of the most recent message, or null before any AddMsg.
	/// </summary>
	public UIPanel getLastPanel()
	{
		return _lastPanel;
	}

	private Vector3 GetPosition(Position position)
	{
		// Top is 250 units up and Bottom 250 down; Center and any other value fall to the origin.
		if (position == Position.Top)
		{
			return new Vector3(0f, 250f, 0f);
		}
		else if (position == Position.Bottom)
		{
			return new Vector3(0f, -250f, 0f);
		}

		return Vector3.zero;
	}
}
