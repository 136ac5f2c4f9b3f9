/*
 * Runs a lasting singleton that stacks message boxes. Show builds a parent with a full-screen
 * collider, puts the box prefab under it and sets its depth. It then routes the box's buttons to
 * OnButton and records the box with its type and callback. OnButton finds the box that holds the
 * pressed button and calls its callback, and Close drops the record and destroys the parent along
 * with the box. The recorded type also sets which button names ChangeLabelButton relabels.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Message boxes over every popup: MsgBox_One has the button "Yes", MsgBox_Two "Yes" and "Close". A press calls the
/// box's callback with the box and the button; a box without a callback closes on any press.
/// </summary>
public class MsgBox : MonoBehaviour
{
	public enum MSGBOXTYPE
	{
		MsgBox_One = 0,
		MsgBox_Two,
	}

	public delegate void PopupMessage(GameObject popupObj, UIButton btn);

	// Over the stacked popups, under CheckNet (200000).
	private const int BaseDepth = 150000;

	private static MsgBox _instance = null;

	public static MsgBox Instance
	{
		get
		{
			// Made on first use, on its own object that survives scene loads, so the boxes under
			// it outlive the scene that opened them.
			if (_instance == null)
			{
				GameObject obj = new GameObject("MsgBoxRoot");
				DontDestroyOnLoad(obj);
				_instance = obj.AddComponent<MsgBox>();
			}

			return _instance;
		}
	}

	private class BoxInfo
	{
		public MSGBOXTYPE _type;
		public PopupMessage _callback;
	}

	/// <summary>
	/// Keyed by the box object, not its parent. Close reaches the parent through the box's
	/// transform.
	/// </summary>
	private Dictionary<GameObject, BoxInfo> _boxList = new Dictionary<GameObject, BoxInfo>();

	private static string[] GetButtonNames(MSGBOXTYPE type)
	{
		if (type == MSGBOXTYPE.MsgBox_One)
		{
			return new string[] { "Yes" };
		}

		return new string[] { "Yes", "Close" };
	}

	public GameObject Show(MSGBOXTYPE type, string msg, PopupMessage callback = null, Define.PopupAnimation openAnimation = Define.PopupAnimation.Open)
	{
		GameObject prefab = ResManager.GetObject("Common/", "Prefab_" + type.ToString());

		// The parent holds a full-screen collider, so nothing under the box takes a touch.
		GameObject parent = NGUITools.AddChild(gameObject);
		parent.name = type.ToString() + "_Parent";
		BoxCollider col = parent.AddComponent<BoxCollider>();
		col.size = new Vector3(1280 * 2f, 720 * 2f);

		GameObject box = NGUITools.AddChild(parent, prefab);
		box.name = type.ToString();

		UIPanel panel = box.GetComponent<UIPanel>();
		if (panel == null)
		{
			panel = box.AddComponent<UIPanel>();
		}
		// Each open box lifts the next one by two. Example: a box shown while two are open gets
		// depth 150004, above both.
		panel.depth = BaseDepth + _boxList.Count * 2;

		UILabel label = box.transform.FindChild("Message").GetComponent<UILabel>();
		label.text = msg;

		foreach (string name in GetButtonNames(type))
		{
			box.transform.FindChild(name).GetComponent<UIButton>();
		}
		SceneDirector.BuildButtonMessage(box, this, "OnButton");

		BoxInfo info = new BoxInfo();
		info._type = type;
		info._callback = callback;
		_boxList.Add(box, info);

		if (openAnimation != Define.PopupAnimation.None)
		{
			AnimationSequence anim = box.AddComponent<AnimationSequence>();
			anim.PlaySequence(openAnimation.ToString(), null);
		}

		Log.Normal("msgbox " + msg);

		return box;
	}

	public GameObject Show(MSGBOXTYPE type, int stringId, PopupMessage callback = null, params object[] args)
	{
		string msg = TableManager.String(stringId);
		// The string is formatted only when arguments are given. This overload always opens with
		// the default animation.
		if (args != null && args.Length > 0)
		{
			msg = string.Format(msg, args);
		}

		return Show(type, msg, callback);
	}

	private void OnButton(UIButton btn)
	{
		foreach (KeyValuePair<GameObject, BoxInfo> pair in _boxList)
		{
			// Entries whose box was destroyed are passed over. Only the first box that holds the
			// button handles the press.
			if (pair.Key == null || !btn.transform.IsChildOf(pair.Key.transform))
			{
				continue;
			}

			if (pair.Value._callback != null)
			{
				// The callback owns the closing and gets the box to pass to Close.
				pair.Value._callback(pair.Key, btn);
			}
			else
			{
				Close(pair.Key);
			}
			return;
		}
	}

	public void Close(GameObject box)
	{
		if (box == null || !_boxList.ContainsKey(box))
		{
			return;
		}

		_boxList.Remove(box);
		Destroy(box.transform.parent.gameObject);

		SoundManager.Instance.PlaySE(Sound.SE___UI_PopupClose);
	}

	public bool IsMsgBoxOpen()
	{
		return _boxList.Count > 0;
	}

	// The labels come from the common strings, which are loaded before the design tables.
	public void ChangeLabelButton(GameObject box, params int[] stringIds)
	{
		BoxInfo info = null;
		if (box == null || !_boxList.TryGetValue(box, out info))
		{
			return;
		}

		string[] names = GetButtonNames(info._type);
		// Ids map to button names in order, and extra ids are ignored. Example: for MsgBox_Two,
		// ids a and b label Yes and Close.
		for (int i = 0; i < names.Length && i < stringIds.Length; i++)
		{
			UILabel label = box.transform.FindChild(names[i]).GetComponentInChildren<UILabel>(true);
			if (label != null)
			{
				label.text = TableManager.CommonString(stringIds[i]);
			}
		}
	}
}
