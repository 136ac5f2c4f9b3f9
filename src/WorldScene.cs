using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// World-map scene: builds the menu, top bar, area trigger and world prefab, then on entry claims pending boss
/// rewards and plays queued effects one at a time (as OtherWorldScene does for the other worlds).
/// </summary>
public class WorldScene : SceneBase
{
	public enum ShowEffect
	{
		HonorChange,
		GetMonster,
		MissMonster,
		CharacterUpgrade_Tutorial,
		CharacterPromotion2_Tutorial,
		PVP_Open,
		BattleSkip,
		Suppressor_Tutorial,
		Industry_Tutorial,
		OpenRegion,
	}

	// The area trigger's world-space bounds; CompWorld tests the world colliders against them.
	public static Bounds _worldTriggerBounds;

	private WorldManager _worldManager;

	// The player's own menu, or during an expedition the visited user's (the other is null).
	public GlobalMenu _globalMenu;

	public GlobalFriendMenu _globalFriendMenu;

	public GlobalTop _globalTop;

	public List<ShowEffect> _effectList = new List<ShowEffect>();

	private float _updateTime11seconds;

	public override void InitScene()
	{
		InitSceneStart();

		// Leaving an expedition (its Back, or its battle) ends expedition mode here, as in OtherWorldScene.
		if (Global.Instance._GameData._expeditionInfo._isExpeditionChange)
		{
			Global.Instance._GameData._expeditionInfo._isExpeditionExit = false;
			Global.Instance._GameData._expeditionInfo._isExpeditionChange = false;
			Global.Instance._GameData._expeditionInfo._isExpedition = false;
		}

		GameObject original;
		if (Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			original = ResManager.GetObject("World/", "Prefab_GlobalFriendMenu");
			GameObject friendMenuObj = NGUITools.AddChild(_root, original);
			friendMenuObj.name = "GlobalFriendMenu";
			_globalFriendMenu = friendMenuObj.AddComponent<GlobalFriendMenu>();
		}
		else
		{
			original = ResManager.GetObject("World/", "Prefab_GlobalMenu");
			GameObject menuObj = NGUITools.AddChild(_root, original);
			menuObj.name = "GlobalMenu";
			_globalMenu = menuObj.AddComponent<GlobalMenu>();
		}

		original = ResManager.GetObject("World/", "Prefab_GlobalTop");
		GameObject topObj = NGUITools.AddChild(_root, original);
		topObj.name = "GlobalTop";
		_globalTop = topObj.AddComponent<GlobalTop>();

		original = ResManager.GetObject("World/", "Prefab_WorldAreaTrigger");
		GameObject triggerObj = NGUITools.AddChild(_root, original);
		triggerObj.name = "AreaTrigger";
		_worldTriggerBounds = triggerObj.GetComponent<BoxCollider>().bounds;

		original = ResManager.GetObject("World/", "Prefab_World");
		GameObject worldObj = NGUITools.AddChild(_root, original);
		worldObj.name = "World";
		_worldManager = worldObj.AddComponent<WorldManager>();

		InitSceneEnd();
	}

	public override void EnterScene()
	{
		EnterSceneStart();

		SoundManager.Instance.PlayBGM(Sound.BGM___BG_Lobby);
		UpdateTopInfo();
		Global.Instance.GetInventory().CheckNewStorage();
		CheckNewIndustryPoint();
		CheckDungeonEvent();
		CheckGeneralStore();
		CheckBossCount();
		CheckEffect();
		CheckNewUnion();

		// A finished boss battle is reported once.
		if (Global.Instance._isBossBattle)
		{
			Global.Instance._isBossBattle = false;
			WWWGetGuildBossHistory history = WebConnector.Instance.Add<WWWGetGuildBossHistory>();
			history._inputParam._bossIdx = Global.Instance._battleBossIdx;
			history._inputParam._bossId = Global.Instance._battleBossId;
			history.Req();
			Global.Instance._battleBossIdx = 0L;
			Global.Instance._battleBossId = 0;
		}

		// The reward of a killed boss goes to its finder as a world boss reward, to the others as a guild boss reward.
		if (0 < Global.Instance._bossIdx)
		{
			if (Global.Instance._GameData.isItemFull(0))
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 60486);
			}
			else if (Global.Instance._GameData._userId == Global.Instance._finderUserId)
			{
				WWWGetWorldBossReward reward = WebConnector.Instance.Add<WWWGetWorldBossReward>();
				reward._inputParam._bossIdx = Global.Instance._bossIdx;
				reward.Req();
			}
			else
			{
				WWWGetGuildBossReward reward = WebConnector.Instance.Add<WWWGetGuildBossReward>();
				reward._inputParam._bossIdx = Global.Instance._bossIdx;
				reward.Req();
			}
			Global.Instance._bossIdx = 0L;
			Global.Instance._finderUserId = 0;
		}

		ShowStoredNotice();

		// A player whom the connect reply gave no name names himself first.
		if (string.IsNullOrEmpty(Global.Instance._GameData._userName))
		{
			PopupNameInput popup = PopupManager.Instance.Show<PopupNameInput>(PopupManager.PopupType.NameInput);
			popup.InitPopup();
		}

		WebConnector.Instance.SendCalcSchedule();

		EnterSceneEnd();
	}

	public override void ExitScene()
	{
		// The map is shown again where the player left it.
		if (_worldManager != null)
		{
			Global.Instance._GameData._lastWorldPos = _worldManager.GetWorldPosition();
			Global.Instance._GameData._lastWorldScale = _worldManager.GetWorldScale();
		}

		base.ExitScene();
	}

	private void Update()
	{
		_updateTime11seconds += Time.deltaTime;
		if (Global.Instance._isBackToLogin)
		{
			return;
		}

		// The guild boss reward count is polled about every 11 seconds.
		if (_updateTime11seconds > 11f)
		{
			CheckBossCount();
			_updateTime11seconds = 0f;
		}
	}

	// The mission and union notices kept while another scene was shown appear now, once.
	private void ShowStoredNotice()
	{
		foreach (MissionQuickNoticeData data in Global.Instance._GameData._missionQuickNoticeData)
		{
			QuickNotice.AddMission(data._missionID, data._isGroup);
		}
		Global.Instance._GameData._missionQuickNoticeData.Clear();

		foreach (UnionQuickNoticeData data in Global.Instance._GameData._unionNotiDataList)
		{
			QuickNotice.AddUnion(data._type, data._unionId);
		}
		Global.Instance._GameData._unionNotiDataList.Clear();
	}

	public void ShowGlobalMenu(bool isShow)
	{
		_globalMenu.gameObject.SetActive(isShow);
	}

	// The menu's marks: there are none while an expedition shows the visited user's menu.
	public void CheckNewIndustryPoint()
	{
		if (_globalMenu != null)
		{
			_globalMenu.checkNewIndustryPoint();
		}
	}

	public void CheckDungeonEvent()
	{
		if (_globalMenu != null)
		{
			_globalMenu.checkSuddenDungeon();
		}
	}

	public void CheckGeneralStore()
	{
		if (_globalMenu != null)
		{
			_globalMenu.checkGeneralStore();
		}
	}

	public void CheckBossCount()
	{
		// Guild ids below 1 mean no guild.
		if (1 > Global.Instance._GameData._guildId)
		{
			return;
		}

		WWWGetGuildBossRewardCount www = WebConnector.Instance.Add<WWWGetGuildBossRewardCount>();
		www.Req();
	}

	public void CheckNewUnion()
	{
		if (_globalMenu != null)
		{
			_globalMenu.UpdateUnionIconNew();
		}
	}

	public void UpdateBossCount(short rewardCount, short bossCount, short myBossCount)
	{
		if (_globalMenu != null)
		{
			_globalMenu.updateBossCount(rewardCount, bossCount, myBossCount);
		}
	}

	public void UpdateTopInfo()
	{
		if (_globalTop != null)
		{
			_globalTop.UpdateTop();
		}
	}

	public WorldManager GetWorldManager()
	{
		return _worldManager;
	}

	#region Effect
	// The caught monsters show first, before what is queued.
	public void AddEffectTop_GetMonster()
	{
		_effectList.Insert(0, ShowEffect.GetMonster);
	}

	private void CheckEffect()
	{
		if (Global.Instance._GameData._worldMapTopInstanceMsg > 0)
		{
			InstanceMsg.Instance.AddMsg(Global.Instance._GameData._worldMapTopInstanceMsg, InstanceMsg.Position.Top, 1f);
			Global.Instance._GameData._worldMapTopInstanceMsg = 0;
		}
		if (Global.Instance._GameData._isHonorChange)
		{
			_effectList.Add(ShowEffect.HonorChange);
		}
		// Monsters caught in the battle just played.
		if (Global.Instance._GameData._getMonsterIDList.Count > 0)
		{
			_effectList.Add(ShowEffect.GetMonster);
		}
		// A monster missed in the battle just played, offered again through an ad.
		if (Global.Instance._GameData._missMonster && 0 < Global.Instance._GameData._missMonsterId)
		{
			_effectList.Add(ShowEffect.MissMonster);
		}
		if (Global.Instance._GameData._worldOpenRegionID > 0)
		{
			_effectList.Add(ShowEffect.OpenRegion);
		}
		// A dungeon destroyed by force in the battle just played shows what it left.
		if (Global.Instance._GameData._coercionCancelOccupyDungeonWin)
		{
			Global.Instance._GameData._coercionCancelOccupyDungeonWin = false;
			PopupDungeonDestroyReward popup = PopupManager.Instance.Show<PopupDungeonDestroyReward>(PopupManager.PopupType.DungeonDestroyReward);
			popup.InitPopup(false, Global.Instance._GameData._coercionCancelOccupyDungeonID);
		}
		// The expedition battle just played shows its rewards, and on a win the turns its dungeon's visit skips.
		if (Global.Instance._GameData._isExepdition)
		{
			Global.Instance._GameData._isExepdition = false;
			BattleExpeditionParamOutput battle = Global.Instance._battleData as BattleExpeditionParamOutput;
			Dungeon dungeon = Global.Instance._GameData._expeditionInfo.GetDungeon(battle._dungeonIdx);
			PopupExpeditionBattleResult popup = PopupManager.Instance.Show<PopupExpeditionBattleResult>(PopupManager.PopupType.ExpeditionBattleResult);
			popup.InitPopup(battle._win != 2 ? dungeon.GetDesignDungeon()._visitSkipTurn : 0);
		}

		Invoke("NextEffect", 0.3f);
	}

	// Popups call this on close to move the queue on; it does nothing in another scene.
	public static void NextShowEffect()
	{
		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		if (null != worldScene)
		{
			worldScene.Invoke("NextEffect", 0.1f);
		}
	}

	public void NextEffect()
	{
		if (_effectList.Count == 0)
		{
			return;
		}

		ShowEffect showEffect = _effectList[0];
		_effectList.RemoveAt(0);

		if (showEffect == ShowEffect.HonorChange)
		{
			PopupRankUp popupRankUp = PopupManager.Instance.Show<PopupRankUp>(PopupManager.PopupType.RankUp, Define.PopupAnimation.None, false);
			popupRankUp.HonorChange(Global.Instance._GameData._isFirstHonorUp);
			Global.Instance._GameData._isFirstHonorUp = false;
			Global.Instance._GameData._isHonorChange = false;
		}
		else if (showEffect == ShowEffect.GetMonster)
		{
			PopupMonsterGet popup = PopupManager.Instance.Show<PopupMonsterGet>(PopupManager.PopupType.MonsterGet, Define.PopupAnimation.None, true);
			popup.InitPopup();
		}
		else if (showEffect == ShowEffect.MissMonster)
		{
			PopupMonsterGetAds popup = PopupManager.Instance.Show<PopupMonsterGetAds>(PopupManager.PopupType.MonsterGet_Ads, Define.PopupAnimation.None, true);
			popup.InitPopup();
		}
		else if (showEffect == ShowEffect.PVP_Open)
		{
			_globalMenu.ShowPVPOpen();
		}
		else if (showEffect == ShowEffect.OpenRegion)
		{
			_worldManager.OpenRegionEffect(Global.Instance._GameData._worldOpenRegionID);
			Global.Instance._GameData._worldOpenRegionID = 0;
			Invoke("NextEffect", 0.2f);
		}
		else
		{
			DesignTutorial.Group group = GetEffectTutorial(showEffect);
			if (!Tutorial.CheckTutorial(group, EndEffectTutorial))
			{
				Invoke("NextEffect", 0.1f);
			}
		}
	}

	private static DesignTutorial.Group GetEffectTutorial(ShowEffect showEffect)
	{
		switch (showEffect)
		{
			case ShowEffect.CharacterUpgrade_Tutorial:
				return DesignTutorial.Group.CharacterUpgrade;
			case ShowEffect.CharacterPromotion2_Tutorial:
				return DesignTutorial.Group.CharacterPromotion2;
			case ShowEffect.BattleSkip:
				return DesignTutorial.Group.BattleSkip;
			case ShowEffect.Suppressor_Tutorial:
				return DesignTutorial.Group.SuppressorTutorial;
			case ShowEffect.Industry_Tutorial:
				return DesignTutorial.Group.Industry;
		}

		return DesignTutorial.Group.Max;
	}

	private void EndEffectTutorial(DesignTutorial.Group group)
	{
		Invoke("NextEffect", 0.1f);
	}
	#endregion

	public override bool AndroidBackButton()
	{
		if (PopupManager.Instance.CloseTopPopup())
		{
			return true;
		}

		return false;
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
