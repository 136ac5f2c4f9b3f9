/*
 * Plays a one-shot spine effect when a character or monster is obtained. When it finishes, the
 * popup closes itself and tells the waiting PopupCharacterGet to start its result animation.
 * InitPopup must be given that popup before the effect completes, or no result animation is
 * started.
 */
using UnityEngine;

//----------------------------------------------
// 캐릭터 얻었을 때 팝업이 뜨면서 보여주는 이펙트 팝업창
//----------------------------------------------
public class PopupCharacterGetFx : PopupBase
{

	////////////////////////////////////////////////////////
	//
	// 멤버변수
	PopupCharacterGet _popupCharacterGet;
	////////////////////////////////////////////////////////
	// 함수
	public void InitPopup(PopupCharacterGet popupCharacterGet)
	{
		_popupCharacterGet = popupCharacterGet;

		UISprite sprite = base.transform.FindChild("Background").GetComponent<UISprite>();

		// 이펙트
		GameObject spineObj = ResManager.GetObject("FxData/Character_Get/", "Prefab_Fx_Character_Get");
		GameObject backObj = NGUITools.AddChild(base.gameObject, spineObj);
		backObj.name = "FxCharacterGet";
		backObj.transform.localScale = new Vector3(360, 360, 360);
		Spine.Unity.SkeletonAnimation anim = backObj.GetComponent<Spine.Unity.SkeletonAnimation>();
		// The effect is set below to play once without looping, so Complete fires when it ends and
		// CompleteSpine runs.
		anim.state.Complete += CompleteSpine;
		
		anim.gameObject.AddComponent<SpineSoundAttach>();

		anim.state.ClearTrack(0);
		anim.state.SetAnimation(0, "idle", false);

		// 배경 이미지에 UI 렌더링 큐를 셋팅
		TargetRenderQChanger bgQueue = backObj.GetComponent<TargetRenderQChanger>();
		bgQueue.SetTarget(sprite, 1);
	}

	////////////////////////////////////////////////////////
	// virtual

	/// <summary>
	/// 메시지 받는 함수
	/// </summary>
	/// <param name="btn">이벤트가 발생한 버튼</param>
	public override void Message(UIButton btn)
	{ 

	}


	public void CompleteSpine(Spine.TrackEntry trackEntry)
	{
		// The effect popup closes first, then the result popup starts its delayed animation.
		PopupManager.Instance.Close(gameObject, Define.PopupAnimation.None);

		if (_popupCharacterGet != null)
		{
			_popupCharacterGet.ShowResult();
		}
	}
}
