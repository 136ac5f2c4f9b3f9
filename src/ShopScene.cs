/*
 * Opens the shop popup on entry and runs delayed login-time reward checks. The starting tab comes
 * from game data and is reset after use. Queued mission notices are replayed and cleared, and the
 * in-app billing setup gets the stored key and payload.
 */
using System;
using UnityEngine;

public class ShopScene : SceneBase
{
	public override void InitScene()
	{
		InitSceneStart();

		InitSceneEnd();
	}

	public override void EnterScene()
	{
		EnterSceneStart();

		SoundManager.Instance.ResumeSound();

		PopupShop popup = PopupManager.Instance.Show<PopupShop>(PopupManager.PopupType.Shop, Define.PopupAnimation.Open);
		popup.InitPopup(Global.Instance._GameData._initShopTab);
		// The tab is reset after the popup is initialised, so the next entry opens on character
		// gacha unless something sets _initShopTab again.
		Global.Instance._GameData._initShopTab = PopupShop.Tab.TabCharacterGacha;
		AndroidBilling.GetInstance().InAppInit(Global.Instance._GameData._aosPublicKey, Global.Instance._GameData._aosPayLoad);
		if (0 < Global.Instance._GameData._missionQuickNoticeData.Count)
		{
			foreach (MissionQuickNoticeData quickNoticeData in Global.Instance._GameData._missionQuickNoticeData)
			{
				QuickNotice.AddMission(quickNoticeData._missionID, quickNoticeData._isGroup);
			}
			// Cleared after replay, so each queued notice is shown once.
			Global.Instance._GameData._missionQuickNoticeData.Clear();
		}

		Invoke("CheckLoginEvent", 0.1f);

		EnterSceneEnd();
	}

	private void CheckLoginEvent()
	{
		// All three checks use one timestamp, UTC plus nine hours. Each request is sent on its
		// own, so any combination of the three can fire.
		DateTime currentDateTime = DateTime.UtcNow.AddHours(9d);

		if (true == Global.Instance.GetInventory().CheckGetLoginEvent(currentDateTime))
		{
			WWWGetLoginEvent www = WebConnector.Instance.Add<WWWGetLoginEvent>();
			www.Req();
		}

		if (true == Global.Instance.GetInventory().CheckGetMonthly(currentDateTime))
		{
			WWWGetMonthly www = WebConnector.Instance.Add<WWWGetMonthly>();
			// The monthly request is the only one sent with _isReqChangeScene set.
			www._inputParam._isReqChangeScene = true;
			www.Req();
		}

		if (true == Global.Instance._GameData.CheckGetDimentionCube(currentDateTime))
		{
			WWWGetDimensionCube www2 = WebConnector.Instance.Add<WWWGetDimensionCube>();
			www2.Req();
		}
	}

	public override void InitSceneStart()
	{
		base.InitSceneStart();
	}

	public override void InitSceneEnd()
	{
		base.InitSceneEnd();
	}

	public override void EnterSceneStart()
	{
		base.EnterSceneStart();
	}

	public override void EnterSceneEnd()
	{
		base.EnterSceneEnd();
	}
}
