using UnityEngine;

/// <summary>
/// The battle pause: "Resume" (or Close) closes it and hands back to the battle through the given
/// callback.
/// </summary>
public class PopupGamePause : PopupBase
{
	public delegate void EndPauseDelegate();

	private EndPauseDelegate _endPause = null;

	public void InitPopup(EndPauseDelegate endPause)
	{
		_endPause = endPause;
	}

	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Resume") || btn.gameObject.name.Equals("Close"))
		{
			ClosePopup();

			if (_endPause != null)
				_endPause();
		}
	}
}
