/*
 * Creates, stacks and closes NGUI popups under a single lazily built "PopupRoot" object. Show
 * loads a prefab named after the popup type, wraps it in an optional blocking parent with a dark
 * backdrop, and assigns a panel depth that places it above the popups already open. It wires every
 * button to the popup script and a scene handler, and records the popup in _list keyed by type.
 * Close plays an optional animation, destroys the object (or its parent), and then schedules an
 * asset unload. _list is shared by depth calculation, back-button handling and lookups, so each
 * type can have at most one open popup at a time.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PopupManager : MonoBehaviour 
{

	/// <summary>
	/// Depth given to the first popup when none are open; later popups step up from here in
	/// increments of 50.
	/// </summary>
	private const int BaseDepth = 5000;

	/// <summary>
	/// The member name is part of the prefab name, so PopupType.Shop loads "Prefab_Popup_Shop", and
	/// renaming a member changes which prefab is loaded. None is the default "no skip" value in
	/// CheckOpenPopup, and Max is what GetPopupType returns for an object not in _list.
	/// </summary>
	public enum PopupType
	{
		None = 0,
		LicenceAgreement,
		NameInput,
		Option,	

		// Creature
		Search,
		SearchDropInfo,
		SearchCharacter,
		FastSearch,
		SearchInfo,
		SearchResult,
		FindMonster,
		SearchSpeedUp,
		SearchReport,

		CharacterInfo,
		CharacterUpgrade,
		CharacterPromotion,
		CharacterCombine,
		CharacterGachaResult,
		Character10GachaResult,
		CharacterGet,
		CharacterGetFx,
		CharacterSell,
		CharacterSellConfirm,
		CharacterChooseGet,
		CharacterEnchantItem,

		Monster,
		MonsterGet,
		MonsterGet_Ads,
		MonsterChooseGet,

		// Dungeon
		Dungeon,
		DungeonManage,
		DungeonCharacter,
		DungeonMonster,
		DungeonOccupy,
		DungeonOccupyCharacter,
		DungeonLevelUp,
		DungeonDelete,
		DungeonRemodel,
		DungeonVisitorInfo,
		DungeonDestroy,
		DungeonDestroyReward,
		DungeonFortress,
		DungeonFortressOccupy,

		// Build
		TownLevelUp,
		Facility,
		Facility2,
		Pub,
		Report,

		ItemDivide,
		ItemEquip,
		ItemInfo,
		ItemSell,
		ItemUpgrade,
		ItemEnchant_MsgBox,
		ItemUpgrade_Select,
		ItemChooseGet,

		//Battle
		Battle,
		BattleStart,
		BattleResult,
		BattleResult_DamageMeter,

		// Market
		BuySell,
		Mail,
		MailGet,
		MailGetAll,

		Auction,
		AuctionGrade,
		AuctionFilter,
		AuctionEquipFilter,
		AuctionSell,

		// Pvp
		Rumor,
		Pvp,
		PvpGradeInfo,
		PvpRanking,
		PvpReady,
		PvpReward,
		PvpSearching,
		PvpPartyChange,
		PvpRecord,
		PvpRecordParty,
		PvpAuto,

		// Rankup
		LevelUp,
		RankUp,

		// Shop
		Shop,
		ShopConfirm,
		ShopPackageConfirm,
		ShopGatchaConfirm,
		ShopMonthlyConfirm,

		// Guild
		Guild,
		GuildBossDropInfo,
		GuildBossKill,
		GuildBossRecord,
		GuildBossRewardAll,
		GuildCreate,
		GuildDetail,
		GuildNation,
		GuildNewMember,
		GuildSearch,
		GuildRanking,
		GuildVote,

		// Dungeon Event
		DungeonEvent_Attacked,
		DungeonEvent_Collapse,
		DungeonEvent_Strike,

		FX_DungeonEvent_Attacked,
		FX_DungeonEvent_Collapse,
		FX_DungeonEvent_Strike,

		// Common Building
		FX_GeneralStore_Appear,
		FX_Industry_Complete,
		FX_Item_Crafting,
		FX_Scroll_Crafting,
		FX_Monster_Closeness,
		FX_CharacterEnchant,
		Fx_Expedition_Nametag,
		FX_ItemEnchant,
		FX_Special_Dungeon,

		// General Store
		Industry,
		IndustryDetail,
		IndustryReset,
		GeneralStore,

		// Expedition
		Expedition,
		ExpeditionBattleResult,
		ExpeditionDungeon,
		ExpeditionDungeonList,

		// Common
		Guide,
		DevelopBattle,
		DevelopBattle8,
		Menu,

		// Book
		BookDungeon,
		BookDungeonDrop,
		BookDungeonLevelUp,
		BookItem,
		BookMonster,
		BookMonsterDetail,
		BookMonsterDrop,
		BookCharacter,
		BookCharacterDetail,

		// Fortress
		BookFortress,

		PvpGetReward,

		//Facility
		FacilityInfo,
		FacilityInfo_Special,
		FacilityUpgrade,
		FacilityShop,
		TownCharacter,
		TownStatInfo,

		FX_FacilityUpgrade,
		FX_FacilityBuild_Complete,
		FX_FacilityDemolish,
		FX_SkillEnchant,

		// External
		CheckNet,
		Lock,

		// Sns
		IncomeRanking,
		Friends,

		Mission,			// MissionDaily + MissionBeginner
		MissionBeginner,	// 초보자 미션
		MissionDaily,		// 일일 미션
		MissionRewardGet,	// 보상 획득

		DeleteObjectConfirm,//set과 cancle이 있는 팝업중에서 cancle간주 될 항목 선택 시 체크용

		Enchant,
		EnchantSkill,

		Supplier,

		SupplierOccupy,
		SupplierCharacter,
		SupplierDefenseParty,

		SupplierFuel,
		SupplierFuelConfirm,

		SupplierBuff,

		SupplierGet,
		SupplierManage,
		SupplierShieldShop,

		FX_SupplierDefense,
		SupplierOld,

		// 게임내 pause
		GamePause,

		// WebView
		WebView,
		WebView_Start,

		// Tutorial
		TutorialRewardGet,

		// PlatformLogin
		PlatformLogin,
		
		// Develop
		DevelopTest,
		DevelopTestInput,
		DevelopLordTestInput,

		// Dimension
		DimensionFail,
		DimensionRewardGet,
		DimensionTower_AutoCount,
		DimensionTower_AutoEnd,
		DimensionTowerAuto,
		DimensionTower_SkipReward,

		// Interaction
		InteractionWait,

		// DailyLoginEvent
		DailyLoginEvent,
		DailyLoginEventGetReward,

		// Union
		Union,
		UnionDetail,
		UnionMake,
		FX_UnionInvest_Complete,
		FX_UnionEstablish_Complete,

		// 검색 예외 처리
		FX_Search_Loading,

		// Dimension Cube
		DimensionCubeBattle,
		DimensionCubeReward,
		DimensionCubeDropInfo,
		
		// Camp
		CampShop,
		CampCharacter,
		CampInfo,
		CampUpgrade,
		CampReport,
		FX_CampConstruct,
		FX_CampUpgrade,
		FX_CampDemolish,

		// 스탯 툴 팁
		BattleStatToolTip,

		// 인풋 문자열
		Input,

		// 레벨 랭킹
		LevelRanking,

		// 원정
		ExpeditionAgainWarning,
		ExpeditionQuickWarning,
		ExpeditionReport,
		FX_QuickExpedition,
		ExpeditionQuickSetting,

		// 승급 증표 사용
		UsePromotionItem,

		// 시뮬레이터 외부 입력
		SimulatorInput,

		// 이벤트 업적
		EventBox,
		EventBoxReward,

		// 일기장 옵션 세팅 팝업
		SearchReportOption,
		SearchReportGreeting,

		// 명예 훈장
		HonorVestiture,
		HonorVestiturePromotion,
		HonorVestitureStuffCharacter,
		HonorVestitureStuffMonster,
		Fx_HonorVestiture,

		SearchReportSkipResult,
		MonsterReport,

		// 연출 스킵
		Fx_Battle_Skip01,
		
		Union_New,

		// Suppressor
		Suppressor,
		SuppressorCharacter,
		SuppressorFuel,
		SuppressorFuelRefund,
		FX_Suppressor_Demolish,
		SuppressorUpgrade,

		// Alchemy
		Alchemy,
		AlchemyFuel,
		AlchemySelectItem,
		AlchemyUpgrade,
		AlchemyWarning,

		// 손님 모드 로그인 팝업
		GuestLogin,

		// WorldMap_2
		WorldMap,

		// Fortress
		Fortress,
		FortressBattleReward,
		FortressGetMonster,

		// Lord
		LordInfo,
		LordLVUP,
		LordSkillEnchant,

		// OtherWorld
		OtherWorldBattle,
		OtherWorldBattle_Boss,
		OtherWorldRegistration,
		OtherWorldRegistrationUpgrade,
		OtherWorldReport,
		OtherWorldTradeCenter,
		OtherWorldTradeCenterUpgrade,
		WatchHouse,
		WatchHouseCharacter,
		WatchHouseUpgrade,
		FX_Fortress_Neutralization,

		// Sanctum
		Sanctum,
		SanctumJoin,
		SacntumCharacter,
		// OtherWorld Town
		OtherWorldTown_Keibeon,
		OtherWorldTown_Winfred,
		OtherWorldTown_Kordo,

		Max
	};

	private static PopupManager _instance = null;

	public static PopupManager Instance
	{
		get
		{

			// On first access this builds the manager as a child of the scene object named "Root",
			// then creates its backdrop texture and loads its animation clips. Every later call
			// returns that same component.
			if(_instance == null) {
				GameObject instanceObject = NGUITools.AddChild(GameObject.Find("Root"));
				instanceObject.name = "PopupRoot";
				_instance = instanceObject.AddComponent<PopupManager>();
				_instance.InitPopupManager();
			}

			return _instance;
		}
	}

	private Texture2D _backgroundTexture;

	/// <summary>
	/// Cache of loaded prefabs filled by GetPopupPrefab; only prefabs that were actually found are
	/// stored here.
	/// </summary>
	public Dictionary<PopupType, GameObject> _prefabList = new Dictionary<PopupType, GameObject>();	// 팝업 프리팹 리스트
	/// <summary>
	/// Guide prefab cache keyed by prefab name rather than by type, because many guides can share
	/// the same prefab.
	/// </summary>
	public Dictionary<string, GameObject> _guidePrefabList = new Dictionary<string, GameObject>();		// 팝업 프리팹 리스트

	/// <summary>
	/// Popups that are open now, one GameObject per type; Show replaces an existing entry of the
	/// same type, and each Close overload removes the entry.
	/// </summary>
	public Dictionary<PopupType, GameObject> _list = new Dictionary<PopupType, GameObject>();	// 팝업 리스트
	/// <summary>
	/// Countdown in seconds set by SetCloseAllPopup; while it is zero or less, Update does nothing.
	/// </summary>
	private float _allCloseTime;

	private void Update()
	{
		// With a value of 0.5, the countdown reaches zero within about half a second of frames,
		// resets to exactly 0 so it stops counting, and then closes everything once.
		if(_allCloseTime > 0f) {
			_allCloseTime -= Time.deltaTime;
			if(_allCloseTime <= 0f) {
				_allCloseTime = 0;
				CloseAllPopup();
			}
		}
	}

	private void InitPopupManager()
	{
		// A 1x1 texture used as the stretched backdrop of locked popups; its colour and alpha come
		// from the UITexture settings in Show.
		_backgroundTexture = new Texture2D(1, 1, TextureFormat.RGBA32, false, false);

		PreLoadPopupAnimation();
	}

	private AnimationClip[] _animationList;

	private void PreLoadPopupAnimation()
	{
		// Each index is cast to Define.PopupAnimation, so clip i is named "Popup_" plus the enum
		// name for i. SetupPopupAnimation later registers the clip under the bare enum name, which
		// is the name passed to PlaySequence on close.
		_animationList = new AnimationClip[3];
		for(int i = 0; i < 3; i++) {
			_animationList[i] = ResManager.GetAnimationClip("Common/Animation/", "Popup_" + ((Define.PopupAnimation)i).ToString());
		}
	}

	// 팝업 프리팹 가져오기
	private GameObject GetPopupPrefab(PopupType popup)
	{
		// Folders are searched in the order Popup/, Common/, OtherWorld/Popup/, and the first
		// match wins. A prefab that is missing in all three is not cached, so the search runs
		// again on the next request and null is returned.
		string strPrefabName = "Prefab_Popup_" + popup.ToString();

		GameObject popupObj = null;
		if(!_prefabList.TryGetValue(popup, out popupObj)) {

			popupObj =	ResManager.GetObject("Popup/", strPrefabName);

			// 공용폴더 검색
			if(popupObj == null) {
				popupObj = ResManager.GetObject("Common/", strPrefabName);
			}

			// OtherWorld 폴더 검색
			if(popupObj == null) {
				popupObj = ResManager.GetObject("OtherWorld/Popup/", strPrefabName);
			}

			// 리스트에 추가
			if(null != popupObj) {
				_prefabList.Add(popup, popupObj);
			}
		}

		// 리스트에 있으면 그 오브젝트를 생성, 프리팹 매니저로 가져오기
		return popupObj;
	}

	// 가이드 팝업 가져옴
	private GameObject GetGuidePopupPrefab(AttachPopupGuide attach)
	{
		// Default prefab for text guides; a guide of type Popup names its own prefab instead.
		string strPrefabName = "Prefab_Popup_GuideText";

		DesignGuide guide = attach.GetDesignGuide();
		if(guide == null) {
			return null;
		}

		if(guide._type == DesignGuide.GuideType.Popup) {
			strPrefabName = guide._popup;
		}

		GameObject popupObj = null;
		if(!_guidePrefabList.TryGetValue(strPrefabName, out popupObj)) {
			popupObj =	ResManager.GetObject("Popup/", strPrefabName);
			if(popupObj == null) {
				return null;
			}

			_guidePrefabList.Add(strPrefabName, popupObj);
		}

		// 리스트에 있으면 그 오브젝트를 생성, 프리팹 매니저로 가져오기
		return popupObj;
	}

	/// <summary>
	/// Steps are ordered so that the depth is fixed before any objects are built, the popup's own
	/// panel exists before SetupInteraction offsets its child panels from it, and the old popup of
	/// the same type is closed before the new one is added to _list, which would otherwise throw on
	/// a duplicate key.
	/// </summary>
	public T Show<T>(PopupType type, Define.PopupAnimation openAnimation = Define.PopupAnimation.Open, bool isLock = true) where T : PopupBase
	{
		GameObject popupParentObj = null;
		UIPanel popupParentPanel = null;

		// Fixed depths from ForcePopupDepth take priority; -1 means the popup is stacked above the
		// others.
		int depth = ForcePopupDepth(type);
		if(depth == -1) {
			depth = GetNextPopupDepth();
		}

		// A locked popup sits under its own parent, whose collider and backdrop catch touches
		// aimed at anything behind it. The parent's panel is one below the popup, so the backdrop
		// draws beneath the popup but above earlier popups.
		if(isLock) {
			// 팝업 베이스 생성
			popupParentObj = NGUITools.AddChild(base.gameObject);
			popupParentObj.name = "Popup_" + type.ToString() + "_Parent";
			BoxCollider col = popupParentObj.AddComponent<BoxCollider>();
			col.size = new Vector3(1280 * 2f, 720 * 2f);

			// 팝업 배경 생성
			UITexture back = NGUITools.AddWidget<UITexture>(popupParentObj, -10);
			back.gameObject.name = "BackgroundAlpha";
			back.width = 1284;
			back.height = 724;
			back.mainTexture = _instance._backgroundTexture;
			back.type = UIBasicSprite.Type.Sliced;
			back.depth = -10;
			back.color = Color.black;
			// The Lock type gets an invisible backdrop, so it still blocks input without dimming
			// the screen.
			back.alpha = (type == PopupType.Lock) ? 0 : 0.85f;
			back.transform.localScale = new Vector3(2f, 2f, 1f);

			// 팝업 baase clipping panel depth 설정
			popupParentPanel = popupParentObj.GetComponent<UIPanel>();
			if(popupParentPanel == null) {
				popupParentPanel = popupParentObj.AddComponent<UIPanel>();
			}
			popupParentPanel.depth = depth - 1;
		} else {
			// An unlocked popup is placed directly under the manager and tagged "Untagged", so
			// CloseAnimationEnd destroys only the popup and not the manager.
			popupParentObj = this.gameObject;
		}

		// 팝업 추가
		GameObject popupSrcObj = GetPopupPrefab(type);
		GameObject popupObj = NGUITools.AddChild(popupParentObj, popupSrcObj);
		popupObj.name = type.ToString();
		// The "PopupLock" tag is how Close and CloseAnimationEnd know that a backdrop parent
		// exists and must be destroyed.
		popupObj.tag = (isLock) ? "PopupLock" : "Untagged";
		T popup = popupObj.AddComponent<T>();

		// 팝업 depth를 clipping panel depth + 1로 설정
		popupParentPanel = popupObj.GetComponent<UIPanel>();
		if(popupParentPanel == null) {
			popupParentPanel = popupObj.AddComponent<UIPanel>();
		}
		popupParentPanel.depth = depth;

		// 팝업 오픈시 애니메이션 처리
		SetupPopupAnimation(popupObj);				// 팝업에 애니메이션 정보 셋팅
		SetupInteraction(popup, popupObj);			// 팝업에 터치 이벤트 셋팅
		UpdateSoundVolume(popupObj);				// 팝업의 사운드 볼륨 업데이트

		// 기존에 같은 타입의 팝업이 있으면 강제로 닫음
		if(_list.ContainsKey(type)) {
			Close(_list[type], Define.PopupAnimation.None);
		}

		// 팝업 목록에 추가
		_list.Add(type, popupObj);
		// Popups that carry IsEffectPopup skip the open animation and, in Close, the close
		// animation and close sound.
		bool isEffect = (null != popupObj.GetComponent<IsEffectPopup>()) ? true : false;

		// 팝업 오픈 애니메이션 실행
		if((openAnimation != Define.PopupAnimation.None) && !isEffect) {
			popup.OpenAnimation(openAnimation);
		} else {
			popup.OpenOpenAnimationAnd();
		}

		// Failures from analytics are swallowed so that logging can never stop a popup from
		// opening.
		try
		{
			AnalyticsIntegration.Instance.LogScreen(string.Format("{0} - {1}", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, type.ToString()));
		}
		catch { }

		// This runs after the popup is already in _list, so the InteractionWait popup it may open
		// is stacked above the Search popup.
		CheckIntergrationWait(type);

		ResManager.Instance.CancelUnloadUnusedAssets();

		return popup;
	}

	/// <summary>
	/// 가이드 팝업 보여줌
	/// </summary>
	public PopupGuide Show(AttachPopupGuide attach, bool isLock = true)
	{
		GameObject popupParentObj = null;
		UIPanel popupParentPanel = null;

		// If no guide data or no prefab exists, null is returned before any objects are created.
		GameObject popupSrcObj = GetGuidePopupPrefab(attach);
		if(popupSrcObj == null) {
			return null;
		}

		int depth = GetNextPopupDepth();

		if(isLock) {
			// 팝업 베이스 생성
			popupParentObj = NGUITools.AddChild(base.gameObject);
			popupParentObj.name = "Popup_Guide_Parent";
			BoxCollider col = popupParentObj.AddComponent<BoxCollider>();
			// Unlike Show<T>, this collider is not doubled, and the backdrop is not scaled up.
			col.size = new Vector3(1280, 720);

			// 팝업 배경 생성
			UITexture back = NGUITools.AddWidget<UITexture>(popupParentObj, -10);
			back.gameObject.name = "BackgroundAlpha";
			back.width = 1284;
			back.height = 724;
			back.mainTexture = _instance._backgroundTexture;
			back.type = UIBasicSprite.Type.Sliced;
			back.depth = -10;
			back.color = Color.black;
			back.alpha = 0.85f;

			// 팝업 baase clipping panel depth 설정
			popupParentPanel = popupParentObj.GetComponent<UIPanel>();
			if(popupParentPanel == null) {
				popupParentPanel = popupParentObj.AddComponent<UIPanel>();
			}
			popupParentPanel.depth = depth - 1;
		} else {
			popupParentObj = this.gameObject;
		}

		// 팝업 추가
		GameObject popupObj = NGUITools.AddChild(popupParentObj, popupSrcObj);
		popupObj.name = "PopupGuide";
		popupObj.tag = (isLock) ? "PopupLock" : "Untagged";
		PopupGuide popup = popupObj.AddComponent<PopupGuide>();
		
		// 팝업 depth를 depth + 1로 설정
		popupParentPanel = popupObj.GetComponent<UIPanel>();
		if(popupParentPanel == null) {
			popupParentPanel = popupObj.AddComponent<UIPanel>();
		}
		popupParentPanel.depth = depth;

		// 팝업 오픈시 애니메이션 처리
		SetupPopupAnimation(popupObj);				// 팝업에 애니메이션 정보 셋팅
		SetupInteraction(popup, popupObj);			// 팝업에 터치 이벤트 셋팅
		UpdateSoundVolume(popupObj);				// 팝업의 사운드 볼륨 업데이트

		// 기존에 같은 타입의 팝업이 있으면 강제로 닫음
		if(_list.ContainsKey(PopupType.Guide)) {
			Close(_list[PopupType.Guide], Define.PopupAnimation.None);
		}

		// 팝업 목록에 추가
		_list.Add(PopupType.Guide, popupObj);

		// 가이드 팝업의 초기화
		popup.InitPopup(attach);

		// 팝업 오픈 애니메이션 실행
		popup.OpenAnimation(Define.PopupAnimation.Open);

		return popup;
	}

	public void SetCloseAllPopup()
	{
		_allCloseTime = 0.5f;
	}

	public void CloseAllPopup()
	{
		// Close removes entries from _list, so the loop runs over a copy; enumerating _list while
		// removing from it would throw.
		Dictionary<PopupType, GameObject> popupList = new Dictionary<PopupType, GameObject>();

		foreach(KeyValuePair<PopupType, GameObject> popup in _list) {
			popupList.Add(popup.Key, popup.Value);
		}

		foreach(GameObject popup in popupList.Values) {
			Close(popup, Define.PopupAnimation.None);
		}
	}

	/// <summary>
	/// If the type is not open, GetPopup returns null and the call does nothing.
	/// </summary>
	public void Close(PopupType popup, Define.PopupAnimation closeAnimation = Define.PopupAnimation.Close)
	{
		Close(GetPopup(popup), closeAnimation);
	}
	public void Close(GameObject popup, Define.PopupAnimation closeAnimation = Define.PopupAnimation.Close)
	{
		if(null == popup) {
			return;
		}

		// This must be looked up before the entry is removed; for an object not in _list it is
		// Max, and removing Max changes nothing.
		PopupType popupType = GetPopupType(popup);

		bool isEffect = (null != popup.GetComponent<IsEffectPopup>()) ? true : false;

		// Spine objects are hidden at once so that they do not stay visible while the popup
		// animates out.
		ObjectSpine[] spines = popup.GetComponentsInChildren<ObjectSpine>(true);
		foreach(ObjectSpine spine in spines) {
			spine.gameObject.SetActive(false);
		}

		// 팝업 이펙트 애니메이션 없이 강제 삭제
		if((closeAnimation == Define.PopupAnimation.None) || isEffect) {
			CloseAnimationEnd(popup);
		} else {
			ImmediatelyDestroyEffect(popup);

			AnimationSequence anim = popup.AddComponent<AnimationSequence>();
			anim.PlaySequence(closeAnimation.ToString(), CloseAnimationEnd);

			// The dark backdrop is removed immediately so the screen brightens while the popup is
			// still animating away; the parent itself is destroyed later.
			if(popup.tag.Equals("PopupLock")) {
				Transform closeAlpha = popup.transform.parent.FindChild("BackgroundAlpha");
				if(null != closeAlpha) {
					GameObject.DestroyImmediate(closeAlpha.gameObject);
				}
			}
		}

		_list.Remove(popupType);

		if(!isEffect) {
			// 팝업 닫음 사운드
			SoundManager.Instance.PlaySE(Sound.SE___UI_PopupClose);
		}
	}
	/// <summary>
	/// Same as the animated branch of the enum overload, but it takes a clip name directly and
	/// always animates, even for effect popups.
	/// </summary>
	public void Close(GameObject popup, string closeAni)
	{
		if(null == popup) {
			return;
		}

		bool isEffect = (null != popup.GetComponent<IsEffectPopup>()) ? true : false;

		ImmediatelyDestroyEffect(popup);

		PopupType popupType = GetPopupType(popup);

		AnimationSequence anim = popup.AddComponent<AnimationSequence>();
		anim.PlaySequence(closeAni, CloseAnimationEnd);

		if(popup.tag.Equals("PopupLock")) {
			GameObject.DestroyImmediate(popup.transform.parent.FindChild("BackgroundAlpha").gameObject);
		}

		_list.Remove(popupType);

		if(!isEffect) {
			// 팝업 닫음 사운드
			SoundManager.Instance.PlaySE(Sound.SE___UI_PopupClose);
		}
	}

	/// <summary>
	/// For locked popups the parent is destroyed, which takes the collider, the backdrop and the
	/// popup with it. A short delay is given before unloading so the Destroy calls can take effect
	/// first.
	/// </summary>
	private void CloseAnimationEnd(GameObject obj)
	{
		if(obj != null) {
			// 팝업 삭제
			if(obj.tag.Equals("PopupLock")) {
				GameObject.Destroy(obj.transform.parent.gameObject);
			} else {
				GameObject.Destroy(obj);
			}
		}

		Invoke("UnloadUnusedAssets", 0.2f);
	}

	private void UnloadUnusedAssets()
	{
		ResManager.UnloadUnusedAssets();
	}

	/// <summary>
	/// Returns true only if it triggered a button. The top popup is the one whose panel depth is
	/// highest; a popup with panel depth 0 or lower is never picked because the search starts at 0.
	/// </summary>
	public bool CloseTopPopup()
	{
		if(_list.Count == 0) {
			return false;
		}

		int depth = 0;
		GameObject topPopup = null;
		UIPanel panel = null;

		foreach(KeyValuePair<PopupType, GameObject> popup in _list) {
			panel = popup.Value.GetComponent<UIPanel>();
			if(depth < panel.depth) {
				topPopup = popup.Value;
				depth = panel.depth;
			}
		}

		if(topPopup != null) {

			UIButton[] buttons = topPopup.GetComponentsInChildren<UIButton>();
			if(buttons.Length == 0) {
				return false;
			}

			// Back 버튼이 있다면 Back 버튼 호출
			foreach(UIButton button in buttons) {
				if(!button.gameObject.activeInHierarchy) {
					continue;
				}

				if(button.gameObject.name.Equals("Back")) {
					button.onClick[0].Execute();
					return true;
				}
			}

			// Close 버튼이 있다면 Close 버튼 호출
			foreach(UIButton button in buttons) {
				if(button.gameObject.name.Equals("Close")) {
					button.onClick[0].Execute();
					return true;
				}
			}
		}

		return false;
	}
	
	// 강제로 팝업 뎁스를 설정해준다.
	public int ForcePopupDepth(PopupType type)
	{
		// These types get fixed depths instead of stacking. Because GetNextPopupDepth skips them,
		// a fixed-depth popup that is open does not push later normal popups upward.
		if(type == PopupType.CheckNet) {
			return 200000;
		} else if(type == PopupType.ExpeditionBattleResult) {
			return 4000;
		} else if(type == PopupType.GamePause) {
			return 4000;
		} else if(type == PopupType.PvpAuto) {
			return 7000;
		} else if(type == PopupType.DimensionTowerAuto) {
			return 7000;
		} else if(type == PopupType.DimensionTower_AutoEnd) {
			return 7001;
		} else if(type == PopupType.WebView ||
				type == PopupType.WebView_Start) {
			return 300000;
		}

		return -1;
	}

	private void CheckIntergrationWait(PopupType type)
	{
		// Opening Search also opens an InteractionWait popup without a lock and without animation,
		// passing it 0.5. Opening InteractionWait itself does not trigger this again.
		if(type == PopupType.Search) {
			// 검색중 터치
			PopupInteractionWait wait = Instance.Show<PopupInteractionWait>(PopupType.InteractionWait, Define.PopupAnimation.None, false);
			wait.InitPopup(0.5f);
		}
	}

	public int GetNextPopupDepth()
	{
		if(_list.Count == 0) {
			return BaseDepth;
		}

		// Example: with no popups open the result is 5000. With normal popups at 5000 and 5050 it
		// is 5100. With only CheckNet open at 200000, that popup is skipped, the depth stays at
		// 4950, and the result is 5000.
		int depth = (BaseDepth - 50);
		int forceDepth = 0;
		foreach(KeyValuePair<PopupType, GameObject> popup in _list) {
			forceDepth = ForcePopupDepth(popup.Key);
			if(forceDepth != -1) {
				continue;
			}

			UIPanel panel = popup.Value.GetComponent<UIPanel>();
			if(depth < panel.depth) {
				depth = panel.depth;
			}
		}

		return depth + 50;
	}

	// 팝업 여부 체크, skip은 건너뛸 팝업
	public bool CheckOpenPopup(PopupType skipPopup = PopupType.None)
	{
		// With exactly one popup open and that popup being skipPopup, the result is false, so the
		// skipped popup alone does not count as "a popup is open".
		if((skipPopup != PopupType.None) && (_list.Count == 1)) {
			return IsOpenPopup(skipPopup) ? false : true;
		}

		return (_list.Count >= 1) ? true : false;
	}

	// 팝업이 오픈 되어있는지 체크
	public bool IsOpenPopup(PopupType popup)
	{
		return (GetPopup(popup) != null) ? true : false;
	}

	public GameObject GetPopup(PopupType popup)
	{
		if(!_list.ContainsKey(popup)) {
			return null;
		}

		return _list[popup];
	}

	public T GetPopupScript<T>(PopupType type) where T : PopupBase
	{
		GameObject popup = GetPopup(type);
		if(popup == null) {
			return null;
		}

		return popup.GetComponent<T>();
	}

	public PopupType GetPopupType(GameObject popup)
	{
		foreach(KeyValuePair<PopupType, GameObject> pair in _list) {
			if(popup == pair.Value) {
				return pair.Key;
			}
		}

		// Max stands for "not managed here"; callers such as Close pass it straight to
		// _list.Remove.
		return PopupType.Max;
	}

	void SetupPopupAnimation(GameObject popupObj)
	{
		if(popupObj.GetComponent<Animation>() == null) {
			popupObj.AddComponent<Animation>();
		}

		for(int i = 0; i < _animationList.Length; i++) {
			if(_animationList[i] == null) {
				continue;
			}

			// Each clip is registered under the enum name for its index, so names like Open or
			// Close can be played by name. Slots whose clip failed to load are skipped.
			popupObj.GetComponent<Animation>().AddClip(_animationList[i], ((Define.PopupAnimation)i).ToString());
		} 		
	}

	void SetupInteraction(PopupBase popupBase, GameObject popupObj)
	{
		// 팝업안의 모든 버튼에 이벤트 연결
		UIButton[] buttons = popupObj.GetComponentsInChildren<UIButton>(true);
		EventDelegate ed;

		AttachPopupGuide attachPopupGuide = null;	// 가이드 연결 여부 체크

		foreach(UIButton button in buttons) {

			ed = new EventDelegate();

			attachPopupGuide = button.GetComponent<AttachPopupGuide>();
			if(attachPopupGuide != null) {
				// 자신이 가이드면 guide 리시버 함수 실행
				ed.Set(popupBase, "GuideMessage");

				// 리워드로 설정
				if(!Global.Instance.GetInventory().IsRewardGuide(attachPopupGuide._id)) {
					// 색 변경
					DesignGuide guideData = attachPopupGuide.GetDesignGuide();
					if(guideData._rewardType == 1) {
						button.normalSprite = "resourceicon-gold";
					} else {
						button.normalSprite = "resourceicon-gem";
					}

					button.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);

					GameObject fxPrefab = ResManager.GetObject("FxData/", "Prefab_Fx_GuideReward");
					GameObject effect = NGUITools.AddChild(button.gameObject, fxPrefab);

					RenderQChanger[] changers = effect.GetComponentsInChildren<RenderQChanger>(true);
					TargetRenderQChanger targetRenderQ = null;

					foreach(RenderQChanger changer in changers) {
						targetRenderQ = changer.gameObject.AddComponent<TargetRenderQChanger>();
						targetRenderQ.SetTarget(button.tweenTarget.GetComponent<UISprite>(), 1);
					}
				}
			} else {
				// sendMessage 함수와 이벤트 매칭
				ed.Set(popupBase, "Message");
			}

			// 이벤트의 인자값에 자신의 object를 셋팅
			ed.parameters[0] = Util.MakeParameter(button, typeof(UIButton));

			button.onClick.Add(ed);

			// 버튼 클릭시 사운드 타입 셋팅, 가이드 셋팅
			ed = new EventDelegate();
			ed.Set(SceneDirector.Instance, "ButtonMsg");

			// 이벤트의 인자값에 자신의 object를 셋팅
			ed.parameters[0] = Util.MakeParameter(button, typeof(UIButton));

			// sendMessage 함수와 이벤트 매칭
			button.onClick.Add(ed);
		}

		// 팝업 depth 셋팅 (팝업 내부 패널들의 depth 설정)
		int popupDepth = popupObj.GetComponent<UIPanel>().depth;
		UIPanel[] panels = popupObj.GetComponentsInChildren<UIPanel>(true);
		foreach(UIPanel panel in panels) {
			if(panel.gameObject == popupObj) {
				continue;
			}

			panel.depth = popupDepth + panel.depth;
		}

		// 버튼 사운드 셋팅
		SoundManager.Instance.UpdateButtonSound(popupObj);
	}
	
	void UpdateSoundVolume(GameObject popupObj)
	{
		// Inactive sources are included, so sounds that are enabled later also start at the
		// current effect volume.
		AudioSource[] audios = popupObj.GetComponentsInChildren<AudioSource>(true);
		foreach(AudioSource audio in audios) {
			audio.volume = SoundManager.Instance.GetSEVolume();
		}
	}
	// 이펙트 바로 삭제
	void ImmediatelyDestroyEffect(GameObject popup)
	{
		// Only ParticleSystem components on active objects are destroyed, and their GameObjects
		// remain.
		ParticleSystem[] effect = popup.GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem obj in effect) {
			GameObject.Destroy(obj);
		}
	}
}
