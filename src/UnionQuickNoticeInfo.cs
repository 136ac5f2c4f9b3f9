using UnityEngine;

/// <summary>
/// Quick notice of a union (one that can now be founded, or has grown): its image and name,
/// shown for three seconds after its show animation; "GotoUnion" opens the union screen.
/// </summary>
public class UnionQuickNoticeInfo : MonoBehaviour
{
	private bool _isClose = false;

	public void InitInfo(int type, int unionId)
	{
		DesignUnion design = TableManager.Instance.GetDesignUnion(unionId);
		Transform root = transform.FindChild("Root");

		if (design != null)
		{
			UISprite image = root.FindChild("Image").GetComponent<UISprite>();
			image.atlas = ResManager.GetAtlas(design._folder, design._atlas);
			image.spriteName = design._image;

			root.FindChild("Desc").GetComponent<UILabel>().text = TableManager.String(design._name);
		}

		SceneDirector.BuildButtonMessage(gameObject, this, "Message");

		AnimationSequence anim = gameObject.AddComponent<AnimationSequence>();
		anim.PlaySequence("Ani_MissionQuickNotice_Show", EndShow);
	}

	private void EndShow(GameObject obj)
	{
		Invoke("ClosePopup", 3.0f);
	}

	private void ClosePopup()
	{
		if (_isClose == true)
			return;

		_isClose = true;

		AnimationSequence anim = gameObject.AddComponent<AnimationSequence>();
		anim.PlaySequence("Ani_MissionQuickNotice_Close", EndClose);
	}

	private void EndClose(GameObject obj)
	{
		Destroy(this.gameObject);
		QuickNotice.Remove(gameObject);
	}

	private void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close"))
		{
			ClosePopup();
		}
		else if (btn.gameObject.name.Equals("GotoUnion"))
		{
			PopupUnion_New popup = PopupManager.Instance.Show<PopupUnion_New>(PopupManager.PopupType.Union_New, Define.PopupAnimation.Open);
			popup.InitPopup();
			ClosePopup();
		}
	}
}
