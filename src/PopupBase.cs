using UnityEngine;

/// <summary>
/// Base of every popup that PopupManager shows. PopupManager wires each button of the popup to Message (or to
/// GuideMessage for a guide button) and starts the open animation.
/// </summary>
public class PopupBase : MonoBehaviour
{
	protected bool _isOpen;

	// A popup without its own handling closes on its Close or Back button.
	public virtual void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close") || btn.gameObject.name.Equals("Back"))
		{
			ClosePopup();
		}
	}

	public void GuideMessage(UIButton btn)
	{
		AttachPopupGuide attach = btn.GetComponent<AttachPopupGuide>();
		if (attach != null)
		{
			PopupManager.Instance.Show(attach);
		}
	}

	public void OpenAnimation(Define.PopupAnimation openAnimation)
	{
		Log.Normal("popup " + gameObject.name);

		AnimationSequence anim = gameObject.GetComponent<AnimationSequence>();
		if (anim == null)
		{
			anim = gameObject.AddComponent<AnimationSequence>();
		}

		anim.PlaySequence(openAnimation.ToString(), OpenAnimationEnd);
	}

	// Shown at once, without the open animation.
	public void OpenOpenAnimationAnd()
	{
		Log.Normal("popup " + gameObject.name);
		OpenAnimationEnd(gameObject);
	}

	private void OpenAnimationEnd(GameObject obj)
	{
		_isOpen = true;
	}

	public virtual void ClosePopup()
	{
		PopupManager.Instance.Close(gameObject);
	}
}
