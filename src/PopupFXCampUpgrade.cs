/*
 * Plays the camp-upgrade notice: InitPopup formats the camp name into a single label and plays
 * "Ani_Quick_Notice". The popup closes when that sequence ends, or earlier on No or Close.
 */
using UnityEngine;

public class PopupFXCampUpgrade : PopupBase 
{
	public void InitPopup(int campId)
	{
		DesignWorldCamp designWorldCamp = TableManager.Instance.GetDesignWorldCamp(campId);

		UILabel noticeLabel = transform.FindChild("text_line_mid").FindChild("Label").GetComponent<UILabel>();        
		noticeLabel.text = string.Format(TableManager.String(66002), TableManager.String(designWorldCamp._name));

		AnimationSequence sequence = gameObject.AddComponent<AnimationSequence>();
		sequence.PlaySequence("Ani_Quick_Notice", AnimationEnd);
	}
	
	private void AnimationEnd(GameObject obj)
	{
		
		PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
	}

	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
	}
}
