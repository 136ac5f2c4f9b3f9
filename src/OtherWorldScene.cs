/*
 * Builds and runs the other-world map scene. InitScene instantiates the menu, top bar, area
 * trigger and the world prefab chosen by the current other-world id. EnterScene refreshes the UI,
 * settles pending boss requests and queues pending effects into _effectList. NextEffect then plays
 * those effects one at a time from the front of the list. Some effects schedule the next step
 * themselves; popup effects do not, and the chain continues only when NextEffect is invoked again,
 * for example through the static NextShowEffect. A delayed CheckTutorial runs alongside, and its
 * completion callback also calls NextEffect.
 */
using System.Collections.Generic;
using UnityEngine;

public class OtherWorldScene : SceneBase
{
	public enum ShowEffect
	{
		HonorChange,
		FortressReward,
		NewEvent,
		OpenRegion,
		GetFortressMonster,
		OpenFortress
	}

	/// <summary>
	/// Static, so it keeps the area trigger's world-space bounds from the last InitScene after this
	/// scene instance is gone.
	/// </summary>
	public static Bounds _worldTriggerBounds;

	private OtherWorldManager _worldManager;

	public OtherWorldGlobalMenu _globalMenu;

	public OtherWorldGlobalTop _globalTop;

	/// <summary>
	/// A FIFO queue: CheckEffect appends to it, and NextEffect shows and removes index 0.
	/// </summary>
	public List<ShowEffect> _effectList = new List<ShowEffect>();

	private DesignOtherWorld _designOtherWorld;

	/// <summary>
	/// Frame-time accumulators. Update resets each one when it passes its threshold (2, 7 and 11
	/// seconds).
	/// </summary>
	private float _updateTime;

	private float _updateTime7seconds;

	private float _updateTime11seconds;

	public override void InitScene()
	{
		InitSceneStart();
		// Coming back from an expedition change clears all three expedition flags, so a later
		// scene does not see a stale expedition state.
		if (Global.Instance._GameData._expeditionInfo._isExpeditionChange)
		{
			Global.Instance._GameData._expeditionInfo._isExpeditionExit = false;
			Global.Instance._GameData._expeditionInfo._isExpeditionChange = false;
			Global.Instance._GameData._expeditionInfo._isExpedition = false;
		}
		// A one-shot flag: it is cleared before the ranking popup opens, so the popup reopens only
		// if the flag is set again.
		if (Global.Instance._GameData._isOtherWorldFromLevelRanking)
		{
			Global.Instance._GameData._isOtherWorldFromLevelRanking = false;
			PopupManager.Instance.Show<PopupLevelRanking>(PopupManager.PopupType.LevelRanking).InitPopup();
		}
		// Kept for the whole scene: later code reads its prefab folder, prefab name and id (for
		// the scenario lookup and the tutorial group).
		_designOtherWorld = TableManager.Instance.getOtherWorld(Global.Instance._GameData._otherWorldID);
		GameObject original = ResManager.GetObject("OtherWorld/", "Prefab_OtherWorldGlobalMenu");
		GameObject menuObj = NGUITools.AddChild(_root, original);
		menuObj.name = "GlobalMenu";
		_globalMenu = menuObj.AddComponent<OtherWorldGlobalMenu>();
		original = ResManager.GetObject("OtherWorld/", "Prefab_OtherWorldGlobalTop");
		GameObject topObj = NGUITools.AddChild(_root, original);
		topObj.name = "GlobalTop";
		_globalTop = topObj.AddComponent<OtherWorldGlobalTop>();
		original = ResManager.GetObject("OtherWorld/", "Prefab_OtherWorldAreaTrigger");
		GameObject triggerObj = NGUITools.AddChild(_root, original);
		triggerObj.name = "AreaTrigger";
		// The collider's bounds are read after AddChild, so they are in world space under _root.
		// They are stored before the world object is created.
		BoxCollider component = triggerObj.GetComponent<BoxCollider>();
		_worldTriggerBounds = component.bounds;
		// Which map is built depends on the design row for _otherWorldID. OtherWorldManager is
		// added to the new instance and kept for effect and tutorial calls.
		original = ResManager.GetObject(_designOtherWorld._prefabFolder, _designOtherWorld._prefabName);
		GameObject worldObj = NGUITools.AddChild(_root, original);
		worldObj.name = "World";
		_worldManager = worldObj.AddComponent<OtherWorldManager>();
		InitSceneEnd();
	}

	public override void EnterScene()
	{
		EnterSceneStart();
		SoundManager.Instance.PlayBGM(Sound.BGM___BG_Lobby);
		UpdateTopInfo();
		Global.Instance.GetInventory().CheckNewStorage();
		CheckNewIndustryPoint();
		CheckBossCount();
		// This only queues effects and schedules the first NextEffect 0.3 s later. The
		// CheckTutorial call below runs after 0.1 s.
		CheckEffect();
		CheckNewUnion();
		// After a boss battle, the saved boss idx and id are sent in a history request, then
		// zeroed so the request is not sent again.
		if (Global.Instance._isBossBattle)
		{
			Global.Instance._isBossBattle = false;
			WWWGetGuildBossHistory wWWGetGuildBossHistory = WebConnector.Instance.Add<WWWGetGuildBossHistory>();
			wWWGetGuildBossHistory._inputParam._bossIdx = Global.Instance._battleBossIdx;
			wWWGetGuildBossHistory._inputParam._bossId = Global.Instance._battleBossId;
			wWWGetGuildBossHistory.Req();
			Global.Instance._battleBossIdx = 0L;
			Global.Instance._battleBossId = 0;
		}
		if (0 < Global.Instance._bossIdx)
		{
			// When the item check fails, only a message is shown and no reward request is sent.
			// The boss index is still cleared below, so that reward is not retried on the next
			// entry.
			if (Global.Instance._GameData.isItemFull(0))
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 60486);
			}
			else if (Global.Instance._GameData._userId == Global.Instance._finderUserId)
			{
				WWWGetWorldBossReward wWWGetWorldBossReward = WebConnector.Instance.Add<WWWGetWorldBossReward>();
				wWWGetWorldBossReward._inputParam._bossIdx = Global.Instance._bossIdx;
				wWWGetWorldBossReward.Req();
			}
			else
			{
				WWWGetGuildBossReward wWWGetGuildBossReward = WebConnector.Instance.Add<WWWGetGuildBossReward>();
				wWWGetGuildBossReward._inputParam._bossIdx = Global.Instance._bossIdx;
				wWWGetGuildBossReward.Req();
			}
			Global.Instance._bossIdx = 0L;
			Global.Instance._finderUserId = 0;
		}
		WebConnector.Instance.SendCalcSchedule();
		Invoke("CheckTutorial", 0.1f);
		EnterSceneEnd();
	}

	public override void ExitScene()
	{
		base.ExitScene();
	}

	public override bool AndroidBackButton()
	{
		// The world id is cleared before the Close button's first onClick handler runs. This
		// requires that Background/Close exists and has at least one handler.
		Global.Instance._GameData._otherWorldID = 0;
		UIButton component = _globalMenu.transform.Find("Background/Close").GetComponent<UIButton>();
		component.onClick[0].Execute();
		return true;
	}

	private void Update()
	{
		// The timers keep adding time even while back-to-login is pending. The 11 s timer can
		// therefore already be past its limit and fire on the first frame after that flag clears.
		_updateTime += Time.deltaTime;
		_updateTime7seconds += Time.deltaTime;
		_updateTime11seconds += Time.deltaTime;
		if (Global.Instance._isBackToLogin)
		{
			return;
		}
		if (_updateTime > 2f)
		{
			_updateTime = 0f;
		}
		if (_updateTime7seconds > 7f)
		{
			_updateTime7seconds = 0f;
		}
		// Every 11 seconds the guild boss reward count is polled again.
		if (_updateTime11seconds > 11f)
		{
			CheckBossCount();
			_updateTime11seconds = 0f;
		}
	}

	public void ShowGlobalMenu(bool isShow)
	{
		_globalMenu.gameObject.SetActive(isShow);
	}

	public void CheckNewStorage()
	{
		_globalMenu.checkNewStorage();
	}

	public void CheckNewIndustryPoint()
	{
		_globalMenu.checkNewIndustryPoint();
	}

	public void CheckBossCount()
	{
		// A guild id below 1 means the user is not in a guild, so no request is sent.
		if (1 > Global.Instance._GameData._guildId)
		{
			return;
		}
		WWWGetGuildBossRewardCount wWWGetGuildBossRewardCount = WebConnector.Instance.Add<WWWGetGuildBossRewardCount>();
		wWWGetGuildBossRewardCount.Req();
	}

	public void CheckNewUnion()
	{
		_globalMenu.UpdateUnionIconNew();
	}

	public void UpdateBossCount(short rewardCount, short bossCount, short myBossCount)
	{
		_globalMenu.updateBossCount(rewardCount, bossCount, myBossCount);
	}

	public void UpdateTopInfo()
	{
		_globalTop.UpdateTop();
	}

	public OtherWorldManager GetOtherWorldManager()
	{
		return _worldManager;
	}

	private void CheckEffect()
	{
		// The top message is shown at once and cleared. It is not part of the queued sequence.
		if (Global.Instance._GameData._worldMapTopInstanceMsg > 0)
		{
			InstanceMsg.Instance.AddMsg(Global.Instance._GameData._worldMapTopInstanceMsg, InstanceMsg.Position.Top, 1f);
			Global.Instance._GameData._worldMapTopInstanceMsg = 0;
		}
		// The queue order is set by these checks: HonorChange, GetFortressMonster, FortressReward,
		// NewEvent, OpenRegion, OpenFortress. This is not the enum order. The honor flag is
		// cleared only when its effect is shown; the new-event flag is cleared here when it is
		// queued.
		if (Global.Instance._GameData._isHonorChange)
		{
			_effectList.Add(ShowEffect.HonorChange);
		}
		if (Global.Instance._GameData._fortressGetMonsterList.Count > 0)
		{
			_effectList.Add(ShowEffect.GetFortressMonster);
		}
		if (Global.Instance._GameData._fortressRewardList.Count > 0)
		{
			_effectList.Add(ShowEffect.FortressReward);
		}
		if (Global.Instance._GameData._otherWorldIsNew)
		{
			Global.Instance._GameData._otherWorldIsNew = false;
			_effectList.Add(ShowEffect.NewEvent);
		}
		if (Global.Instance._GameData._worldOpenRegionID > 0)
		{
			_effectList.Add(ShowEffect.OpenRegion);
		}
		if (Global.Instance._GameData._openfortressIdx > 0)
		{
			_effectList.Add(ShowEffect.OpenFortress);
		}
		// This runs even when nothing was queued, so a pending region id with an empty queue still
		// reaches the scenario check in NextEffect.
		Invoke("NextEffect", 0.3f);
	}

	/// <summary>
	/// Static entry point: it defers NextEffect by 0.1 s, and only when the current scene is an
	/// OtherWorldScene.
	/// </summary>
	public static void NextShowEffect()
	{
		OtherWorldScene otherWorldScene = SceneDirector.GetCurScene() as OtherWorldScene;
		if (null != otherWorldScene)
		{
			otherWorldScene.Invoke("NextEffect", 0.1f);
		}
	}

	public void NextEffect()
	{
		// When the queue is empty, one region-open scenario check runs and then the region id is
		// cleared. This keeps it from running again on later empty calls.
		if (_effectList.Count == 0)
		{
			if (Global.Instance._GameData._worldOpenRegionID <= 0)
			{
				return;
			}
			List<int> scenarioListFromWorldID = TableManager.Instance.getScenarioListFromWorldID((int)_designOtherWorld._id, Global.Instance._GameData._worldOpenRegionID);
			if (scenarioListFromWorldID != null)
			{
				foreach (int item in scenarioListFromWorldID)
				{
					DesignScenario scenarioLastStep = TableManager.Instance.getScenarioLastStep(item);
					// The loop stops at the first scenario whose last step is a MonsterBattle and
					// for which CheckScenario returns true. Scenarios after it are not checked.
					if (scenarioLastStep != null && scenarioLastStep._type == DesignScenario.Type.MonsterBattle && Scenario.CheckScenario(item, null))
					{
						break;
					}
				}
			}
			Global.Instance._GameData._worldOpenRegionID = 0;
			return;
		}
		// Removal happens at the end of this method. Because every continuation is delayed by
		// Invoke, index 0 is already gone when the next call runs.
		ShowEffect showEffect = _effectList[0];
		if (showEffect == ShowEffect.HonorChange)
		{
			PopupRankUp popupRankUp = PopupManager.Instance.Show<PopupRankUp>(PopupManager.PopupType.RankUp, Define.PopupAnimation.None, false);
			popupRankUp.HonorChange(Global.Instance._GameData._isFirstHonorUp);
			Global.Instance._GameData._isFirstHonorUp = false;
			Global.Instance._GameData._isHonorChange = false;
		}
		else if (showEffect == ShowEffect.GetFortressMonster)
		{
			PopupFortressGetMonster popupFortressGetMonster = PopupManager.Instance.Show<PopupFortressGetMonster>(PopupManager.PopupType.FortressGetMonster);
			popupFortressGetMonster.InitPopup();
		}
		else if (showEffect == ShowEffect.FortressReward)
		{
			PopupFortressBattleReward popupFortressBattleReward = PopupManager.Instance.Show<PopupFortressBattleReward>(PopupManager.PopupType.FortressBattleReward);
			popupFortressBattleReward.InitPopup();
		}
		else if (showEffect == ShowEffect.NewEvent)
		{
			// Message and region effects reschedule NextEffect after 0.2 s. The popup branches do
			// not, and wait for an outside NextEffect call.
			InstanceMsg.Instance.AddMsg(53686, InstanceMsg.Position.Top, 3f);
			Invoke("NextEffect", 0.2f);
		}
		else if (showEffect == ShowEffect.OpenRegion)
		{
			_worldManager.OpenRegionEffect(Global.Instance._GameData._worldOpenRegionID);
			Invoke("NextEffect", 0.2f);
		}
		else if (showEffect == ShowEffect.OpenFortress)
		{
			PopupFortress popupFortress = PopupManager.Instance.Show<PopupFortress>(PopupManager.PopupType.Fortress);
			popupFortress.InitPopup(Global.Instance._GameData._openfortressIdx);
			// The fortress index is cleared after the popup receives it. This stops a later
			// CheckEffect from queueing OpenFortress again.
			Global.Instance._GameData._openfortressIdx = 0L;
		}
		_effectList.RemoveAt(0);
	}

	public void CheckTutorial()
	{
		// The tutorial group is 500 plus the world id; for example world 3 gives group 503. If no
		// tutorial starts, the touch hints are checked at once.
		DesignTutorial.Group arg = (DesignTutorial.Group)(500 + (int)_designOtherWorld._id);
		if (!Tutorial.CheckTutorial(arg, EndEffectTutorial))
		{
			CheckTutorialTouch();
		}
	}

	private void EndEffectTutorial(DesignTutorial.Group group)
	{
		// Only groups 501 to 504 also refresh the touch hints. Every group resumes the effect
		// queue after 0.1 s.
		if ((int)group > 500 && (int)group < 506)
		{
			CheckTutorialTouch();
		}
		Invoke("NextEffect", 0.1f);
	}

	public void CheckTutorialTouch()
	{
		// The town touch hint comes first; the watch-house hint is enabled only after the town
		// tutorial is complete.
		if (!Tutorial.IsTutorialComplete(DesignTutorial.Group.TouchOtherWorldTown))
		{
			_worldManager.UpdateTownTouch(true);
		}
		else if (!Tutorial.IsTutorialComplete(DesignTutorial.Group.TouchWatchHouse))
		{
			_worldManager.UpdateWatchHouseTouch(true);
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
