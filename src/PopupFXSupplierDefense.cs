using UnityEngine;

/// <summary>
/// Effect popup of an essence defended while the owner was away: the defence gained. It plays its
/// notice animation and closes itself when it ends.
/// </summary>
public class PopupFXSupplierDefense : PopupBase
{
	public void InitPopup(int getDefence)
	{
		transform.Find("Count").GetComponent<UILabel>().text = string.Format("{0:N0}", getDefence);

		AnimationSequence sequence = gameObject.AddComponent<AnimationSequence>();
		sequence.PlaySequence("Ani_Quick_Notice", AnimationEnd);
	}

	private void AnimationEnd(GameObject obj)
	{
		PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
	}

	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
	}
}
