/*
 * Presents a queue of obtained characters or monsters one at a time. The public InitPopup appends
 * results to a static list shared by every instance and shows its head. Closing removes the head
 * and opens a fresh popup for the next entry. Each entry may first show a PopupCharacterGetFx
 * effect, which calls ShowResult when it finishes. ShowResult then plays the character or monster
 * result animation after a short delay.
 */
using UnityEngine;
using System.Collections.Generic;

//----------------------------------------------
// 캐릭터 얻었을 때의 팝업. 
//----------------------------------------------
public class PopupCharacterGet : PopupBase
{
	////////////////////////////////////////////////////////
	//
	// 멤버 변수

	static List<BaseObject> _resultList = new List<BaseObject>();
	BaseObject _curBaseObject;

	/// <summary>
	/// Stays -1 for monsters. Only the character branch sets it, and only playAni reads it.
	/// </summary>
	int _jobGrade = -1;
	////////////////////////////////////////////////////////
	// 함수
	public void InitPopup(List<BaseObject> resultList, bool isEffectShow = true)
	{
		// Because the list is static, entries still queued from an earlier call stay ahead of the
		// new ones, and the popup shows whatever is at the head.
		_resultList.AddRange(resultList);
		InitPopup(_resultList[0], isEffectShow);
	}

	void InitPopup(BaseObject data, bool isEffectShow = true)
	{
		_curBaseObject = data;

		// Anything that is not a Character is taken as a Monster.
		if (_curBaseObject is Character)
		{
			DesignCharacter designData = (_curBaseObject as Character).getDesignData();

			UILabel labelName = base.transform.Find("Label").GetComponent<UILabel>();

			GameObject spineObj = NGUITools.AddChild(base.transform.Find("PositionResult").gameObject, ResManager.GetObject("SpineData/", "Prefab_ObjectSpine"));
			spineObj.name = "CharacterSpine";
			ObjectSpine objectSpine = spineObj.GetComponent<ObjectSpine>();

			DesignCharacterGrade designGrade = TableManager.Instance.GetDesignCharacterGrade((_curBaseObject as Character)._grade);

			if (designGrade != null)
			{
				labelName.text = string.Format("{1}{0}[-]", TableManager.String(designData._name), designGrade._nameLabel);
			}
			objectSpine.Init(designData._spineFolder, designData._spineData, ObjectSpine.Animation.idle, labelName);

			DesignCharacterJob job = TableManager.Instance.GetDesignCharacterJob(designData._job);
			_jobGrade = job._jobGrade;
		}
		else
		{
			DesignMonster monsterData = (_curBaseObject as Monster).getDesignData();

			UILabel labelName = base.transform.Find("Label").GetComponent<UILabel>();

			GameObject monsterObj = NGUITools.AddChild(base.transform.Find("PositionResult").gameObject, ResManager.GetObject("SpineData/", "Prefab_ObjectSpine"));
			monsterObj.name = "CharacterSpine";
			ObjectSpine objectSpine = monsterObj.GetComponent<ObjectSpine>();

			DesignMonsterGrade designGrade = TableManager.Instance.GetMonsterGrade(monsterData._grade);
			if (designGrade != null)
			{
				labelName.text = string.Format("{1}{0}[-]", TableManager.String(monsterData._name), designGrade._nameLabel);
			}
			objectSpine.Init(monsterData._spineFolder, monsterData._spineData, ObjectSpine.Animation.idle, labelName);
		}

		// With the effect, the result waits for PopupCharacterGetFx to call ShowResult. Without
		// it, the result animation is scheduled at once.
		if (isEffectShow)
		{
			PopupCharacterGetFx fxHandler = PopupManager.Instance.Show<PopupCharacterGetFx>(PopupManager.PopupType.CharacterGetFx, Define.PopupAnimation.None);
			fxHandler.InitPopup(this);
		}
		else
		{
			ShowResult();
		}
	}

	void playAni()
	{
		AnimationSequence sequnce = this.gameObject.AddComponent<AnimationSequence>();
		sequnce.PlaySequence("Ani_CharacterGachaResult_" + _jobGrade, AnimationEnd);
	}

	void AnimationEnd(GameObject obj)
	{
	}

	void playAniMonster()
	{
		AnimationSequence sequnce = this.gameObject.AddComponent<AnimationSequence>();
	    sequnce.PlaySequence("Ani_MonsterGachaResult", AnimationEnd);
	}

	public void ShowResult()
	{
		if (_curBaseObject is Character)
		{
			// Invoke takes the method name as a string, so renaming playAni or playAniMonster
			// requires changing these strings too.
			Invoke("playAni", .3f);
		}
		else
		{
			Invoke("playAniMonster", .3f);
		}
	}


	////////////////////////////////////////////////////////
	// virtual

	/// <summary>
	/// 메시지 받는 함수
	/// </summary>
	/// <param name="btn">이벤트가 발생한 버튼</param>
	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close"))
		{   
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);

			// The head is removed only after this popup closes, so _resultList[0] then holds the
			// next entry, shown in a new popup with its effect.
			_resultList.RemoveAt(0);

			if (_resultList.Count > 0)
			{
				PopupCharacterGet popupCharacterGet = PopupManager.Instance.Show<PopupCharacterGet>(PopupManager.PopupType.CharacterGet, Define.PopupAnimation.None);
				popupCharacterGet.InitPopup(_resultList[0], true);
			}
		}
	}
}
