/*
 * Drives the dimension tower auto-play overlay. CallReady starts a run through the battle popup
 * only when five or more units are selected. GotoBattle starts the next battle until AP runs out
 * or the chosen count is reached, then stops through CancelAuto. CancelAuto is static so it can be
 * called without an instance. It resets the global auto state, unticks the battle popup's auto
 * check, cancels this popup's pending Invoke calls and closes it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupDimensionTowerAuto : PopupBase
{
	public enum Type
	{
		Normal,
		Battle,
	}

	public void InitPopup(Type type)
	{
		// Hides every child, then shows only the one named after the type, "Normal" or "Battle".
		Util.ActiveChild(gameObject, false);

		transform.Find(type.ToString()).gameObject.SetActive(true);
	}

	void GotoBattle()
	{
		if(Global.Instance._GameData._dimensionAP <= 0) {
			CancelAuto(true);
		} else if(Global.Instance._GameData._autoCurDimensionPlayCount >= Global.Instance._GameData._autoDimensionPlayCount) {
			CancelAuto(true);
		} else {
			DimensionTowerScene scene = SceneDirector.GetCurScene() as DimensionTowerScene;
			if(scene != null) {
				scene.Invoke("BattleStart", 0f);
			}
		}
	}

	void CallReady()
	{
		PopupBattle popupBattle = PopupManager.Instance.GetPopupScript<PopupBattle>(PopupManager.PopupType.Battle);
		List<BaseObject> listData = popupBattle.getSelectList();
		int charCount = listData.Count;
		// With fewer than five selected, auto-play is cancelled without the summary popup and a
		// message explains why.
		if(charCount < 5) {
			CancelAuto(false);
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53609);
		} else {
			popupBattle.Invoke("OnAutoPlayDimension", 0f);
		}
	}

	public void ChangeBoostLabel(float boost)
	{
		UILabel text = transform.Find("Battle").Find("Boost").Find("Label").GetComponent<UILabel>();
		// The cast truncates, so a boost of 2.5 shows "x 2".
		text.text = string.Format("x {0}", (int)boost);
	}

	public static void CancelAuto(bool showMsg = true)
	{
		if(showMsg)
		{
			PopupDimensionTowerAutoEnd popup = PopupManager.Instance.Show<PopupDimensionTowerAutoEnd>(PopupManager.PopupType.DimensionTower_AutoEnd, Define.PopupAnimation.Open, true);
			popup.InitPopup(false);
		}
		
		Global.Instance._GameData.ResetAutoDimensionPlay();
		
		PopupBattle popupBattle = PopupManager.Instance.GetPopupScript<PopupBattle>(PopupManager.PopupType.Battle);
		if(popupBattle != null) {
			popupBattle._autoPlayCheck.SetActive(false);
		}

		PopupDimensionTowerAuto popup2 = PopupManager.Instance.GetPopupScript<PopupDimensionTowerAuto>(PopupManager.PopupType.DimensionTowerAuto);
		if(popup2 != null) {
			popup2.CancelInvoke();
			PopupManager.Instance.Close(popup2.gameObject, Define.PopupAnimation.None);
		}
	}

	void PauseAuto()
	{
		PopupDimensionTowerAutoEnd popup = PopupManager.Instance.Show<PopupDimensionTowerAutoEnd>(PopupManager.PopupType.DimensionTower_AutoEnd, Define.PopupAnimation.Open, true);
		popup.InitPopup(true);
	}

	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("Close"))
		{
			// Close does not cancel: it opens the summary in pause mode and leaves the auto-play
			// state untouched.
			PauseAuto();
		}
		else if(btn.gameObject.name.Equals("Boost"))
		{
			BattleScene scene = SceneDirector.GetCurScene() as BattleScene;
			if (scene != null) {
				scene.Invoke("Boost", 0f);
			}
		}
	}
}
