using System;
using UnityEngine;

/// <summary>
/// What the fuel popups share: how many of the fuel item to put in, at most _maxCount (Minus and Plus change
/// it), and Yes, which refuses when there is none to put in and else sends them.
/// </summary>
public abstract class PopupFuel : PopupBase
{
	protected int _itemId;
	protected long _maxCount;
	protected long _count;

	protected void UpdateCount()
	{
		transform.Find("Count").GetComponent<UILabel>().text = string.Format("{0:N0}", _count);
	}

	protected abstract void SendFuel(UIButton btn);

	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if (btn.gameObject.name.Equals("Minus"))
		{
			_count = Math.Min(_maxCount, Math.Max(1, _count - 1));
			UpdateCount();
		}
		else if (btn.gameObject.name.Equals("Plus"))
		{
			_count = Math.Min(_maxCount, _count + 1);
			UpdateCount();
		}
		else if (btn.gameObject.name.Equals("Yes"))
		{
			// Nothing held to put in.
			if (_count < 1)
			{
				InstanceMsg.Instance.AddMsg(53625, InstanceMsg.Position.Top, 1.0f);
				return;
			}
			SendFuel(btn);
		}
	}
}
