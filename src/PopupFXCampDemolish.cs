/*
 * Plays the camp-demolished effect: InitPopup writes the camp name into the middle notice line,
 * blanks the other two lines, sets the camp icon and plays "Ani_CampDestroy". The popup closes
 * itself when the sequence ends or when No or Close is pressed. Unlike the build effect, it opens
 * no follow-up popup.
 */
using UnityEngine;

public class PopupFXCampDemolish : PopupBase 
{
	public void InitPopup(int campId)
	{
		DesignWorldCamp designWorldCamp = TableManager.Instance.GetDesignWorldCamp(campId);

		UILabel noticeLabel1 = transform.FindChild("text_line_mid").FindChild("Label1").GetComponent<UILabel>();
		UILabel noticeLabel3 = transform.FindChild("text_line_mid").FindChild("Label3").GetComponent<UILabel>();
		noticeLabel1.text = string.Empty;
		noticeLabel3.text = string.Empty;

		UILabel noticeLabel2 = transform.FindChild("text_line_mid").FindChild("Label2").GetComponent<UILabel>();        
		noticeLabel2.text = string.Format(TableManager.String(66003), TableManager.String(designWorldCamp._name));

		UISprite campIcon = transform.FindChild("back").FindChild("IconPosition").GetComponent<UISprite>();
		campIcon.atlas = ResManager.GetAtlas(designWorldCamp._folder, designWorldCamp._atlas);
		campIcon.spriteName = designWorldCamp._image;

		// AnimationEnd is passed as the finish callback, so the popup closes on its own.
		AnimationSequence sequence = gameObject.AddComponent<AnimationSequence>();
		sequence.PlaySequence("Ani_CampDestroy", AnimationEnd);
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
