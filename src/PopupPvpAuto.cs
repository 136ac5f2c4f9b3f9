using UnityEngine;

/// <summary>
/// Overlay shown during PVP auto-play, like the tower's: the Normal or Battle part, and the battle
/// speed. "Close" ends auto-play; "Boost" changes the battle speed.
/// </summary>
public class PopupPvpAuto : PopupBase
{
	public enum Type
	{
		Normal,
		Battle,
	}

	public void InitPopup(Type type)
	{
		Util.ActiveChild(gameObject, false);

		// Only the child named after the type is shown.
		transform.Find(type.ToString()).gameObject.SetActive(true);
	}

	public void ChangeBoostLabel(float boost)
	{
		UILabel text = transform.Find("Battle").Find("Boost").Find("Label").GetComponent<UILabel>();
		text.text = string.Format("x {0}", (int)boost);
	}

	/// <summary>
	/// Static so any screen can end auto-play: it resets the auto state and, when isClosePopup is
	/// set, closes the overlay, cancelling its pending calls first.
	/// </summary>
	public static void CancelAuto(bool isClosePopup = true)
	{
		Global.Instance._GameData.ResetAutoPVP();

		if (isClosePopup == false)
			return;

		PopupPvpAuto popup = PopupManager.Instance.GetPopupScript<PopupPvpAuto>(PopupManager.PopupType.PvpAuto);
		if (popup != null)
		{
			popup.CancelInvoke();
			PopupManager.Instance.Close(popup.gameObject, Define.PopupAnimation.None);
		}
	}

	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close"))
		{
			CancelAuto(true);
		}
		else if (btn.gameObject.name.Equals("Boost"))
		{
			BattleScene scene = SceneDirector.GetCurScene() as BattleScene;
			if (scene != null)
				scene.Invoke("Boost", 0f);
		}
	}
}
