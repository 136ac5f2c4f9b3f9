/*
 * Builds the post-battle damage-meter popup with two scroll lists: the left one for the first
 * side's starting objects and the right one for the second side's. Each row shows a Spine portrait
 * and three sliders for attack, damage and heal. Both entry points read the BattleDamageMeter from
 * the scene's battle data, choose a boss or normal right-row prefab, fill both grids and then hide
 * the scene's own Spine objects. Closing through Message shows them again. InitPopup and
 * InitPopupFix differ in how they detect a boss battle and in which heal value they display.
 */
using UnityEngine;

public class PopupBattleResultDamageMeter : PopupBase
{
	#region PopupBase implementation

	/// <summary>
	/// Kept so that Message can call ShowSpine(true) on the same scene that InitPopup or
	/// InitPopupFix hid.
	/// </summary>
	private BattleScene _battleScene;

	public void InitPopup(BattleScene battleScene)
	{
		// The scene is stored before the null check, so the Close button still works even when no
		// rows are built.
		_battleScene = battleScene;
		
		BattleDamageMeter dmData = _battleScene._battleData._battleDamageMeter;
		// Without meter data the popup stays empty, and the scene's Spine objects are never
		// hidden.
		if (dmData == null)
			return;

		// Must run before any slider is set, because every slider ratio below divides by
		// _userMaxValue or _enemyMaxValue of this same object.
		dmData.CalcMaxValue();

		GameObject prefabListRow = ResManager.GetObject("Prefab/Object/", "Prefab_BattleResult_DamageMeter_L");
		GameObject prefabListRightRow = null;
		GameObject prefabSpine = ResManager.GetObject("SpineData/", "Prefab_ObjectSpine");
		// One background sprite is fetched here and passed to every portrait's Init on both sides.
		UISprite bgSprite = transform.Find("Background").Find("BG2").GetComponent<UISprite>();

		// 보스 몬스터의 경우 표시 방법을 변경한다
		bool isBossMonster = false;
		// These four battle types always use the boss layout for the right list, whatever objects
		// it contains.
		if (dmData._battleType == Battle.BattleType.Battle_BossMonster_Klaudteron ||
		    dmData._battleType == Battle.BattleType.Battle_BossMonster_Ashwood ||
		    dmData._battleType == Battle.BattleType.Battle_DimensionCube ||
		    dmData._battleType == Battle.BattleType.Battle_Other_Fortress_Boss)
		{
			isBossMonster = true;
		}
		else if (dmData._battleType == Battle.BattleType.Battle_Other_Open_Region)
		{
			// 보스몹이 표시되는 배틀
			foreach (BattleGameObject battleGameObj in _battleScene._player2ObjectList)
			{
				// The scan walks the live _player2ObjectList, not the _initPlayer2ObjectList used
				// for the rows. It stops at the first monster whose design data is OtherWorldBoss,
				// and characters fail the is-check and are skipped.
				if (battleGameObj._battleObj._data is Monster)
				{
					DesignMonster designData = (battleGameObj._battleObj._data as Monster).getDesignData();
					if (designData._isBoss == DesignMonster.BossType.OtherWorldBoss)
					{
						isBossMonster = true;
						break;
					}
				}
			}			
		}
		
		// Only the right-side prefab depends on the boss flag; the left side always uses the
		// normal L prefab.
		if (isBossMonster)
		{
			prefabListRightRow = ResManager.GetObject("Prefab/Object/", "Prefab_BattleResult_BossDamageMeter_R");
		}
		else
		{
			prefabListRightRow = ResManager.GetObject("Prefab/Object/", "Prefab_BattleResult_DamageMeter_R");
		}

		// These locals are shared by both loops and overwritten for each row.
		GameObject objListRow = null;
		BattleDamageMeterData instData = null;

		string foldName = string.Empty;
		string spineName = string.Empty;
		
		UISlider slider = null;
		UILabel sliderLabel = null;
		
		UIScrollView leftListScrollView = transform.Find("LeftScrollView").GetComponent<UIScrollView>();
		UIGrid leftListGrid = leftListScrollView.transform.Find("Grid").GetComponent<UIGrid>();
		
		// 왼쪽 유저 데이타
		foreach (BattleObject battleObj in _battleScene._battleData._initPlayer1ObjectList)
		{
			// The row is added before its meter data is looked up. An object with no data still
			// gets a row and a portrait, and its sliders keep the prefab's defaults.
			objListRow = NGUITools.AddChild(leftListGrid.gameObject, prefabListRow);
			objListRow.name = battleObj._data._idx.ToString();
			
			// Neither branch runs if the object is neither a Character nor a Monster. Its portrait
			// then reuses the previous row's folder and spine name, or empty strings on the first
			// row.
			if (battleObj._data is Character)
			{
				DesignCharacter designData = (battleObj._data as Character).getDesignData();
				foldName = designData._spineFolder;
				spineName = designData._spineData;
			}
			else if (battleObj._data is Monster)
			{
				DesignMonster designData = (battleObj._data as Monster).getDesignData();
				foldName = designData._spineFolder;
				spineName = designData._spineData;
			}

			// 스파인
			ObjectSpine objectSpine = NGUITools.AddChild(objListRow.transform.FindChild("SpinePosition").gameObject, prefabSpine).GetComponent<ObjectSpine>();
			objectSpine.Init(foldName, spineName, ObjectSpine.Animation.idle, bgSprite);
			objectSpine.SetRenderQValue(1);
			// Only left-side portraits are flipped; the right-side ones keep the prefab's default
			// orientation.
			objectSpine.SetFlipX(true);
			
			// true selects the first side's data, and the lookup is keyed by the object's slot.
			instData = dmData.GetData(true, battleObj._slot);
			if (instData == null)
				continue;
			
			// 공격력
			slider = objListRow.transform.Find("Slider1").GetComponent<UISlider>();
			// The cast to float avoids integer division. For example, attack 5000 with
			// _userMaxValue 20000 gives a slider value of 0.25.
			slider.value = (float)instData._attack / dmData._userMaxValue;
			sliderLabel = slider.transform.Find("Thumb").Find("Label").GetComponent<UILabel>();
			// N0 adds group separators and drops decimals, so 12345 is shown as "12,345" under a
			// culture that uses commas.
			sliderLabel.text = string.Format("{0:N0}", instData._attack);
			
			// 가한피해
			slider = objListRow.transform.Find("Slider2").GetComponent<UISlider>();
			// All three sliders on a side share one maximum, so bar lengths can be compared across
			// stats and across rows.
			slider.value = (float)instData._damage / dmData._userMaxValue;
			sliderLabel = slider.transform.Find("Thumb").Find("Label").GetComponent<UILabel>();
			sliderLabel.text = string.Format("{0:N0}", instData._damage);
			
			// 일반 공격으로 준 회복 값
			slider = objListRow.transform.Find("Slider3").GetComponent<UISlider>();
			// InitPopup shows _healNotOver here, while InitPopupFix shows _heal.
			slider.value = (float)instData._healNotOver / dmData._userMaxValue;
			sliderLabel = slider.transform.Find("Thumb").Find("Label").GetComponent<UILabel>();
			sliderLabel.text = string.Format("{0:N0}", instData._healNotOver);
		}
		// Reposition lays out all the children added above, and ResetPosition then moves the
		// scroll view back to its starting position.
		leftListGrid.Reposition();
		leftListScrollView.ResetPosition();
		
		UIScrollView rightListScrollView = transform.Find("RightScrollView").GetComponent<UIScrollView>();
		UIGrid rightListGrid = rightListScrollView.transform.Find("Grid").GetComponent<UIGrid>();
		
		// 오른쪽 유저 데이타
		foreach (BattleObject battleObj in _battleScene._battleData._initPlayer2ObjectList)
		{
			objListRow = NGUITools.AddChild(rightListGrid.gameObject, prefabListRightRow);
			objListRow.name = battleObj._data._idx.ToString();
			
			if (battleObj._data is Character)
			{
				DesignCharacter designData = (battleObj._data as Character).getDesignData();
				foldName = designData._spineFolder;
				spineName = designData._spineData;
			}
			else if (battleObj._data is Monster)
			{
				DesignMonster designData = (battleObj._data as Monster).getDesignData();
				foldName = designData._spineFolder;
				spineName = designData._spineData;
			}

			// 스파인
			ObjectSpine objectSpine = NGUITools.AddChild(objListRow.transform.FindChild("SpinePosition").gameObject, prefabSpine).GetComponent<ObjectSpine>();
			objectSpine.Init(foldName, spineName, ObjectSpine.Animation.idle, bgSprite);
			objectSpine.SetRenderQValue(1);

			
			// false selects the second side, and its sliders are scaled by _enemyMaxValue instead
			// of the first side's maximum.
			instData = dmData.GetData(false, battleObj._slot);
			if (instData == null)
				continue;
			
			// 공격력
			slider = objListRow.transform.Find("Slider1").GetComponent<UISlider>();
			slider.value = (float)instData._attack / dmData._enemyMaxValue;
			sliderLabel = slider.transform.Find("Thumb").Find("Label").GetComponent<UILabel>();
			sliderLabel.text = string.Format("{0:N0}", instData._attack);
			
			// 가한피해
			slider = objListRow.transform.Find("Slider2").GetComponent<UISlider>();
			slider.value = (float)instData._damage / dmData._enemyMaxValue;
			sliderLabel = slider.transform.Find("Thumb").Find("Label").GetComponent<UILabel>();
			sliderLabel.text = string.Format("{0:N0}", instData._damage);
			
			// 일반 공격으로 준 회복 값
			slider = objListRow.transform.Find("Slider3").GetComponent<UISlider>();
			slider.value = (float)instData._healNotOver / dmData._enemyMaxValue;
			sliderLabel = slider.transform.Find("Thumb").Find("Label").GetComponent<UILabel>();
			sliderLabel.text = string.Format("{0:N0}", instData._healNotOver);
		}
		
		// In the boss layout, the right list's content is centred in its scroll view rather than
		// using the default pivot.
		if (isBossMonster)
			rightListScrollView.contentPivot = UIWidget.Pivot.Center;
		
		rightListGrid.Reposition();
		rightListScrollView.ResetPosition();
		// Hides the scene's Spine objects while the popup is open; the Close button restores them.
		_battleScene.ShowSpine(false);
	}

	/// <summary>
	/// Same two-list layout as InitPopup, but the boss prefab is chosen from the battle type alone,
	/// with no monster scan, and the heal sliders show _heal.
	/// </summary>
	public void InitPopupFix(BattleScene battleScene)
	{
		_battleScene = battleScene;
		
		BattleDamageMeter dmData = _battleScene._battleData._battleDamageMeter;
		if (dmData == null)
			return;
		
		dmData.CalcMaxValue();
		
		GameObject prefabListRow = ResManager.GetObject("Prefab/Object/", "Prefab_BattleResult_DamageMeter_L");
		// No initializer is needed because both branches below assign it.
		GameObject prefabListRightRow;
		GameObject prefabSpine = ResManager.GetObject("SpineData/", "Prefab_ObjectSpine");
		UISprite bgSprite = transform.Find("Background").Find("BG2").GetComponent<UISprite>();
		
		// 보스 몬스터의 경우 표시 방법을 변경한다
		if (dmData._battleType == Battle.BattleType.Battle_BossMonster_Klaudteron ||
		    dmData._battleType == Battle.BattleType.Battle_BossMonster_Ashwood ||
		    dmData._battleType == Battle.BattleType.Battle_DimensionCube ||
		    dmData._battleType == Battle.BattleType.Battle_Other_Fortress_Boss)
		{
			prefabListRightRow = ResManager.GetObject("Prefab/Object/", "Prefab_BattleResult_BossDamageMeter_R");
		}
		else
		{
			prefabListRightRow = ResManager.GetObject("Prefab/Object/", "Prefab_BattleResult_DamageMeter_R");
		}
		
		GameObject objListRow = null;
		BattleDamageMeterData instData = null;
		
		string foldName = string.Empty;
		string spineName = string.Empty;
		
		UISlider slider = null;
		UILabel sliderLabel = null;
		
		// 왼쪽 유저 데이타 /////////////////////////////////////////////////////////////////////////////
		{
			UIScrollView leftListScrollView = transform.Find("LeftScrollView").GetComponent<UIScrollView>();
			UIGrid leftListGrid = leftListScrollView.transform.Find("Grid").GetComponent<UIGrid>();
			
			foreach (BattleObject battleObj in _battleScene._battleData._initPlayer1ObjectList)
			{
				objListRow = NGUITools.AddChild(leftListGrid.gameObject, prefabListRow);
				objListRow.name = battleObj._data._idx.ToString();
				
				if (battleObj._data is Character)
				{
					DesignCharacter designData = (battleObj._data as Character).getDesignData();
					foldName = designData._spineFolder;
					spineName = designData._spineData;
				}
				else if (battleObj._data is Monster)
				{
					DesignMonster designData = (battleObj._data as Monster).getDesignData();
					foldName = designData._spineFolder;
					spineName = designData._spineData;
				}
				
				// 스파인
				ObjectSpine objectSpine = NGUITools.AddChild(objListRow.transform.FindChild("SpinePosition").gameObject, prefabSpine).GetComponent<ObjectSpine>();
				objectSpine.Init(foldName, spineName, ObjectSpine.Animation.idle, bgSprite);
				objectSpine.SetRenderQValue(1);
				objectSpine.SetFlipX(true);
				
				instData = dmData.GetData(true, battleObj._slot);
				
				if (instData == null)
					continue;
				
				// 공격력
				slider = objListRow.transform.Find("Slider1").GetComponent<UISlider>();
				slider.value = (float)instData._attack / dmData._userMaxValue;
				sliderLabel = slider.transform.Find("Thumb").Find("Label").GetComponent<UILabel>();
				sliderLabel.text = string.Format("{0:N0}", instData._attack);
				
				// 가한피해
				slider = objListRow.transform.Find("Slider2").GetComponent<UISlider>();
				slider.value = (float)instData._damage / dmData._userMaxValue;
				sliderLabel = slider.transform.Find("Thumb").Find("Label").GetComponent<UILabel>();
				sliderLabel.text = string.Format("{0:N0}", instData._damage);
				
				// 일반 공격으로 준 회복 값
				slider = objListRow.transform.Find("Slider3").GetComponent<UISlider>();
				slider.value = (float)instData._heal / dmData._userMaxValue;
				sliderLabel = slider.transform.Find("Thumb").Find("Label").GetComponent<UILabel>();
				sliderLabel.text = string.Format("{0:N0}", instData._heal);
			}
			leftListGrid.Reposition();
			leftListScrollView.ResetPosition();
		}
		
		// 오른쪽 유저 데이타 /////////////////////////////////////////////////////////////////////////////
		{
			UIScrollView rightListScrollView = transform.Find("RightScrollView").GetComponent<UIScrollView>();
			UIGrid rightListGrid = rightListScrollView.transform.Find("Grid").GetComponent<UIGrid>();
			
			foreach (BattleObject battleObj in _battleScene._battleData._initPlayer2ObjectList)
			{
				objListRow = NGUITools.AddChild(rightListGrid.gameObject, prefabListRightRow);
				objListRow.name = battleObj._data._idx.ToString();
				
				if (battleObj._data is Character)
				{
					DesignCharacter designData = (battleObj._data as Character).getDesignData();
					foldName = designData._spineFolder;
					spineName = designData._spineData;
				}
				else if (battleObj._data is Monster)
				{
					DesignMonster designData = (battleObj._data as Monster).getDesignData();
					foldName = designData._spineFolder;
					spineName = designData._spineData;
				}
				
				// 스파인
				ObjectSpine objectSpine = NGUITools.AddChild(objListRow.transform.FindChild("SpinePosition").gameObject, prefabSpine).GetComponent<ObjectSpine>();
				objectSpine.Init(foldName, spineName, ObjectSpine.Animation.idle, bgSprite);
				objectSpine.SetRenderQValue(1);
				
				
				instData = dmData.GetData(false, battleObj._slot);
				if (instData == null)
					continue;
				
				// 공격력
				slider = objListRow.transform.Find("Slider1").GetComponent<UISlider>();
				slider.value = (float)instData._attack / dmData._userMaxValue;
				sliderLabel = slider.transform.Find("Thumb").Find("Label").GetComponent<UILabel>();
				sliderLabel.text = string.Format("{0:N0}", instData._attack);
				
				// 가한피해
				slider = objListRow.transform.Find("Slider2").GetComponent<UISlider>();
				slider.value = (float)instData._damage / dmData._userMaxValue;
				sliderLabel = slider.transform.Find("Thumb").Find("Label").GetComponent<UILabel>();
				sliderLabel.text = string.Format("{0:N0}", instData._damage);
				
				// 일반 공격으로 준 회복 값
				slider = objListRow.transform.Find("Slider3").GetComponent<UISlider>();
				slider.value = (float)instData._heal / dmData._userMaxValue;
				sliderLabel = slider.transform.Find("Thumb").Find("Label").GetComponent<UILabel>();
				sliderLabel.text = string.Format("{0:N0}", instData._heal);
			}
			
			// Reads the type from _battleScene._battleData rather than from dmData, and tests the
			// same four types used to pick the prefab.
			if (_battleScene._battleData._battleType == Battle.BattleType.Battle_BossMonster_Klaudteron ||
			    _battleScene._battleData._battleType == Battle.BattleType.Battle_BossMonster_Ashwood ||
			    _battleScene._battleData._battleType == Battle.BattleType.Battle_DimensionCube ||
			    _battleScene._battleData._battleType == Battle.BattleType.Battle_Other_Fortress_Boss)
				rightListScrollView.contentPivot = UIWidget.Pivot.Center;
			
			rightListGrid.Reposition();
			rightListScrollView.ResetPosition();			
		}
		
		_battleScene.ShowSpine(false);
	}

	public override void Message(UIButton btn)
	{
		// Only the Close button is handled: it re-shows the scene's Spine objects and closes the
		// popup without animation.
		if (btn.gameObject.name.Equals("Close"))
		{
			_battleScene.ShowSpine(true);
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.None);
		}
	}
	
	#endregion PopupBase implementation
}
