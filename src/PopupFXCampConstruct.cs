/*
 * Plays the camp-built effect: InitPopup writes the camp name into the middle notice line, blanks
 * the other two lines, sets the camp icon and starts the "Ani_CampBuild" sequence. When the
 * sequence ends, AnimationEnd opens the camp info popup for the camp's world id and then closes
 * this popup, so _worldCamp must still refer to the camp at that point.
 */
using UnityEngine;

public class PopupFXCampConstruct : PopupBase 
{
	/// <summary>
	/// Stored for AnimationEnd, which needs the camp's _worldId after the animation.
	/// </summary>
	WorldCamp _worldCamp = null;

	public void InitPopup(WorldCamp worldCamp)
	{
		_worldCamp = worldCamp;

		DesignWorldCamp designWorldCamp = TableManager.Instance.GetDesignWorldCamp(worldCamp._campId);

		UILabel noticeLabel1 = transform.FindChild("text_line_mid").FindChild("Label1").GetComponent<UILabel>();
		UILabel noticeLabel3 = transform.FindChild("text_line_mid").FindChild("Label3").GetComponent<UILabel>();
		noticeLabel1.text = string.Empty;
		noticeLabel3.text = string.Empty;

		UILabel noticeLabel2 = transform.FindChild("text_line_mid").FindChild("Label2").GetComponent<UILabel>();        
		noticeLabel2.text = string.Format(TableManager.String(66001), TableManager.String(designWorldCamp._name));

		UISprite campIcon = transform.FindChild("back").FindChild("IconPosition").GetComponent<UISprite>();
		campIcon.atlas = ResManager.GetAtlas(designWorldCamp._folder, designWorldCamp._atlas);
		campIcon.spriteName = designWorldCamp._image;

		AnimationSequence sequence = gameObject.AddComponent<AnimationSequence>();
		sequence.PlaySequence("Ani_CampBuild", AnimationEnd);
	}
	
	private void AnimationEnd(GameObject obj)
	{
		// The camp info popup is opened before this one closes.
		PopupCampInfo popup = PopupManager.Instance.Show<PopupCampInfo>(PopupManager.PopupType.CampInfo);
		popup.InitPopup(_worldCamp._worldId);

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
