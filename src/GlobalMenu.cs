/*
 * Drives the main world HUD: it wires every child button of the menu to one name-based dispatcher,
 * shows or hides badges and shortcut buttons, and plays the animations for switching between
 * normal and quick expedition. Awake finds the child objects by path, applies the honor-based
 * unlocks, builds the mission icons and runs the first refresh. Update then refreshes the cheap
 * indicators at most once per whole second and recomputes dungeon health every ten minutes.
 * Methods called from outside (boss counts, sudden dungeon, store, login event, tutorials) update
 * the same cached objects. While the player is on an expedition, most report and event buttons
 * stay hidden or are not refreshed.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Spine;
using Spine.Unity;
using System.Text;
using Facebook.Unity;

public class GlobalMenu : MonoBehaviour
{
    Transform _subMenus = null;
	Transform _formSuddenEvent = null;	// 실시간 던전형 확률 이벤트(던전)
	Transform _formGeneralStore = null;	// 실시간 떠돌이 상인 이벤트(상점)
	GameObject _fastSearchTutorial2 = null;
	GameObject _expeditionTutorial2 = null;
	UILabel    _labelBossRewardCount = null;
	GameObject _objBossCount = null;
	GameObject _objMyBossCount = null;
	Transform _missionIconRoot = null;
	GameObject _characterGachaFree = null;
	
	UILabel _scheduleLabel = null;
	GoogleInfo _googleInfo = null;
	
	GameObject _searchReport = null;	// 수색 보고서
	UILabel _searchReportCount = null;

	GameObject _btnExpedition = null;
	GameObject _btnQuickExpedition = null;
	GameObject _btnExpeditionChange = null;

	GameObject _dungeonNoGoodMenu = null;
	GameObject _dungeonNoGoodSubMenu = null;

	GameObject _boxEventMenu = null;
	/// <summary>
	/// Captured once in Awake as UTC shifted by nine hours. Both the box-event visibility check and
	/// the box-event popup use this fixed moment, not the current time.
	/// </summary>
	DateTime _checkBoxEventTime;

	GameObject _monsterReport = null;
	
	/// <summary>
	/// True from the start of the expedition-mode switch animation until its Complete callback.
	/// While it is set, a second switch is ignored, and the Expedition and QuickExpedition buttons
	/// do nothing.
	/// </summary>
	bool _showFxExpeditionChange = false;
	SkeletonAnimation _fxExpeditionChange = null;
	/// <summary>
	/// Created on the first mode switch and reused afterwards, so every secondary switch effect is
	/// parented under one object.
	/// </summary>
	GameObject _fxExpeditionChange1Root = null;
	
	/// <summary>
	/// Holds the turn count passed to ShowFxExpedition until the animation's "effect" event hands
	/// it to the report popup. It is then reset to 0.
	/// </summary>
	int _expeditionQuickAddTurn = 0;
	SkeletonAnimation _fxExpedition = null;

	/// <summary>
	/// Number of guild boss rewards waiting to be claimed. It is set by updateBossCount and cleared
	/// locally as soon as a claim request is sent.
	/// </summary>
	short _bossRewardCount = 0;
    public short _bossCount = 0;
    public short _myBossCount = 0;

	/// <summary>
	/// Format string taken from the boss count label's text in Awake. Every later update formats
	/// into this cached pattern instead of the label's current text, which by then has already been
	/// replaced.
	/// </summary>
	string _bossRewardCountFormat = System.String.Empty;
	
	/// <summary>
	/// Truncated Time.time of the last Update that did work; -1 means no Update has run yet.
	/// </summary>
	int prevSeconds = -1;
	/// <summary>
	/// Truncated Time.time of the last dungeon state calculation; -1 forces a calculation on the
	/// first Update.
	/// </summary>
	int prevCalcDungeonStateSeconds = -1;
	/// <summary>
	/// Set by CalcDungeonState and shown by UpdateDungeonState. It is public, so other code can
	/// read or set it between the ten-minute recalculations.
	/// </summary>
	public bool isDungeonStateNoGood = false;

	/// <summary>
	/// Suddenly active dungeon event count seen by the previous checkSuddenDungeon call. It starts
	/// at -1 so that the first call always counts as a change and refreshes the town state.
	/// </summary>
	int prevActiveDungeonEventCount = -1;
	/// <summary>
	/// Awake resolves child objects by hierarchy path, so renaming or moving any of these children
	/// makes the lookups fail at startup.
	/// </summary>
	void Awake()
	{
		// Routes clicks on the buttons under this object to Message, which branches on the
		// button's GameObject name. The mission icons, created later in InitMissionInfo, are wired
		// separately to MissionMessage.
		SceneDirector.BuildButtonMessage(gameObject, this, "Message");		
		
		Transform background = transform.FindChild("Background");
        this._subMenus = background.FindChild("SubMenus");
        this._formSuddenEvent = background.FindChild("SuddenEvent");
        this._formGeneralStore = background.FindChild("Seller");
		
		this.transform.FindChild("DevelopTest").gameObject.SetActive(Application.isEditor);
		this._scheduleLabel = background.FindChild("Schedule").FindChild("Label").GetComponent<UILabel>();
		this._scheduleLabel.transform.parent.gameObject.SetActive(Application.isEditor);
		
		this._labelBossRewardCount = background.FindChild("Menus").FindChild("Guild").FindChild("BossCount").GetComponent<UILabel>();
		// The field starts empty, so the first Awake takes the label's authored text as the format
		// pattern before updateBossCount overwrites that text.
		if(string.IsNullOrEmpty(this._bossRewardCountFormat))
		this._bossRewardCountFormat = this._labelBossRewardCount.text;

		this._objBossCount = background.FindChild("Menus").FindChild("Guild").FindChild("NewBoss").gameObject;
		this._objMyBossCount = background.FindChild("Menus").FindChild("Guild").FindChild("MyBoss").gameObject;
        
		_missionIconRoot = background.FindChild("Mission");
		_characterGachaFree = background.FindChild("Menus").FindChild("Shop").FindChild("Free").gameObject;
		
		this._googleInfo = background.FindChild("Google").gameObject.AddComponent<GoogleInfo>();
		
		_fastSearchTutorial2 = background.FindChild("FastSearch").FindChild("Tutorial2").gameObject;
		_expeditionTutorial2 = background.FindChild("Expedition").FindChild("Tutorial2").gameObject;
		
		// The PvP unlock level is read as an honor index from the config table. int.Parse throws
		// if the config value is missing or not numeric.
		int openHnr = int.Parse( TableManager.Instance.GetGameConfig( "MENUOPEN_PVP" ));
		DesignHonor curHnr = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
		UIButton btnPvp = background.FindChild("Pvp").GetComponent<UIButton>();
		
		// The current honor index is compared directly against the configured index. For example,
		// with an unlock index of 5, a player at index 4 gets a disabled button with the lock
		// label, and a player at index 5 gets an enabled button.
		btnPvp.isEnabled = curHnr._index >= openHnr ? true : false;
		GameObject objLock = btnPvp.transform.FindChild("Lock").gameObject;
		
		if( curHnr._index < openHnr)
		{
			DesignHonor honor = TableManager.Instance.GetDesignHonor( openHnr );	
			objLock.SetActive(true);
			UILabel label = objLock.transform.FindChild("Label").GetComponent<UILabel>();
			label.text = string.Format(TableManager.String(50011), TableManager.String(honor._name) + " " + TableManager.String(honor._subName));
		}
		else
		{
			objLock.SetActive(false);
		}
		
		_searchReport = background.Find("SearchReport").gameObject;
		_searchReportCount = _searchReport.transform.Find("LimitCount").GetComponent<UILabel>();
		
		_monsterReport = background.Find("MonsterReport").gameObject;
		
		_googleInfo.gameObject.SetActive(true);
		_googleInfo.init(_googleInfo.transform.FindChild("Menu").gameObject);
		// Runs after _googleInfo is set up but before the expedition buttons are cached. It only
		// needs _missionIconRoot, which is assigned earlier in Awake.
		InitMissionInfo();

		_btnExpedition = background.FindChild("Expedition").gameObject;
		_btnQuickExpedition = background.FindChild("QuickExpedition").gameObject;
		_btnExpeditionChange = background.FindChild("ExpeditionChange").gameObject;
		
		_dungeonNoGoodMenu = background.FindChild("Menus").FindChild("Domain").FindChild("NoGood").gameObject;
        _dungeonNoGoodSubMenu = background.FindChild("SubMenus").FindChild("Domain").FindChild("Dungeon").FindChild("NoGood").gameObject;

		_boxEventMenu = background.FindChild("BoxEvent").gameObject;
		// Fixed offset of nine hours from UTC. Other time checks in this class (schedule label,
		// mission windows, free gacha) use the same offset.
		_checkBoxEventTime = DateTime.UtcNow.AddHours(9);

		// 친구 보상받기 버튼
		{
			// The friend reward button is shown only when the config value is exactly the string
			// "1".
			bool enableFriendReward = (TableManager.Instance.GetGameConfig("BUTTON_FRIEND") == "1" ? true : false);
			background.FindChild("Menus").Find("Friends").gameObject.SetActive(enableFriendReward);
		}
		
		// 캠프탈환 보고서 처리
		Global.Instance._GameData._isCheckCampReport = (Option.GetOption( Option.OptionType.CheckCampReport, 0 ) == 1 ? true : false);
		
		// 게임 가이드 버튼		
		{
			// Help shows only when the configured guide level is positive and the current honor
			// index is at or below it. For example, with a guide level of 5, index 3 shows the
			// button and index 6 hides it; a guide level of 0 always hides it.
			int guideLevel = int.Parse(TableManager.Instance.GetGameConfig("BUTTON_GUIDELEVEL"));
			GameObject objHelp = background.Find("Help").gameObject;
			if(guideLevel > 0)
			{
				objHelp.SetActive( (guideLevel >= curHnr._index ? true : false) );
			} else
			{
				objHelp.SetActive(false);
			}
		}
		
		// 원정 중이면 숨김
		if(!Global.Instance._GameData._expeditionInfo._isExpedition){		
			// These refreshes run once here. UpdateMonsterReport and the search ticket count are
			// also refreshed every second from Update; the login event, quick expedition and box
			// event buttons change only when their Update method is called again.
			UpdateSearchReport();			
			UpdateMonsterReport();
			UpdateLoginEvent();
			UpdateExpeditionQuick();
			UpdateBoxEvent();
		}
	}

	/// <summary>
	/// The throttle compares whole seconds of Time.time, not elapsed time. With a last run at 3.7
	/// (stored as 3), a frame at 3.9 is skipped, but a frame at 4.0 runs, because 4 - 3 = 1.
	/// </summary>
	void Update()
	{
        // On the first frame, prevSeconds is -1, so the first pass always runs and records the
        // current second.
        if (prevSeconds == -1 || (int)Math.Truncate(Time.time) - prevSeconds >= 1)
        {
            prevSeconds = (int)Math.Truncate(Time.time);
        }
        else
        {
            return;
        }
		
		// 원정 중이면 숨김
		if(!Global.Instance._GameData._expeditionInfo._isExpedition){
			UpdateCharacterGachaFree();
			
			UpdateSchedule();
			UpdateSearchReportCount();			
			UpdateMonsterReport();
		}
		
		// Dungeon state is recalculated at most every 600 whole seconds. UpdateDungeonState below
		// still runs each second, so it re-applies the last result and picks up external changes
		// to isDungeonStateNoGood.
		if( prevCalcDungeonStateSeconds == -1 || (int)Math.Truncate(Time.time) - prevCalcDungeonStateSeconds >= 600) //10분
		{
			prevCalcDungeonStateSeconds = (int)Math.Truncate(Time.time);
			CalcDungeonState();
		}
		UpdateDungeonState();		
		
	}

	/// <summary>
	/// Editor-only debug readout of the scheduler's year, cycle, month and turn fields, plus the
	/// time elapsed since the scheduler's last change, measured against UTC+9.
	/// </summary>
	void UpdateSchedule()
    {
        if (Application.isEditor == false)
            return;

        if (null == this._scheduleLabel)
            return;

		
        DateTime _utcCurrent = DateTime.UtcNow.AddHours(9);
        TimeSpan _remainTime = _utcCurrent - Scheduler.Instance._data._lastChangeTime;

        this._scheduleLabel.text = string.Format("{0}y {1}c {2}m {3}t = {4}tt, {5}, {6}, {7}", Scheduler.Instance._data._year, Scheduler.Instance._data._cycle, Scheduler.Instance._data._month, Scheduler.Instance._data._turn, Scheduler.Instance._data._totalTurn, Scheduler._turnPivotTime, Scheduler.Instance._data._lastChangeTime, _remainTime);
    }

	/// <summary>
	/// A missing sub-menu name is ignored. A found child must carry GlobalSubMenu, or the next call
	/// fails.
	/// </summary>
	void ToggleMenu( string menu )
	{
		Transform menuTrans = this._subMenus.FindChild(menu);
		if ( menuTrans == null )
			return;

		GlobalSubMenu subMenu = menuTrans.GetComponent<GlobalSubMenu>();
		subMenu.ToggleMenu();
	}

	void HideToggleMenu( string menu )
	{
		Transform menuTrans = this._subMenus.FindChild(menu);
		if ( menuTrans == null )
			return;

		GlobalSubMenu subMenu = menuTrans.GetComponent<GlobalSubMenu>();
		subMenu.HideMenu();
	}
	
	/// <summary>
	/// Dispatches on the clicked button's GameObject name. Renaming a button in the scene silently
	/// stops its branch from matching, and names with no branch do nothing.
	/// </summary>
	void Message( UIButton btn )
	{
		if( btn.gameObject.name.Equals("Domain") )
		{
			// Domain and Control sub-menus exclude each other: the other one is hidden before the
			// selected one is toggled.
			this.HideToggleMenu("Control");
			this.ToggleMenu(btn.gameObject.name);
		}
		else if( btn.gameObject.name.Equals("Control") )
		{
			this.HideToggleMenu("Domain");			
			this.ToggleMenu(btn.gameObject.name);
			
			Transform menuTrans = this._subMenus.FindChild(btn.gameObject.name);

			if ( menuTrans != null )
			{
				// The Industry lock is recomputed each time Control is clicked, so honor gained
				// since the last click is reflected.
				Transform lockMenuTrans = menuTrans.FindChild("Industry").FindChild("Lock");
				DesignHonor honor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
				int openIndex = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_INDUSTRY"));
				DesignHonor openHnr = TableManager.Instance.GetDesignHonor(openIndex);
				
				if(openHnr ==null)
				{
					lockMenuTrans.gameObject.SetActive(false);
				}else
				{
					UILabel label = lockMenuTrans.FindChild("Label").GetComponent<UILabel>();	
					label.text = string.Format(TableManager.String(50046), string.Format("{0} {1}", TableManager.String( openHnr._name ), TableManager.String( openHnr._subName )));		
					// The lock is shown only while the player's honor index is below the unlock
					// honor's index. If no unlock honor is found, the lock is hidden.
					lockMenuTrans.gameObject.SetActive( (honor._index < openHnr._index) );
				}
				// The Industry caption shows only when its lock is hidden, so exactly one of the
				// caption and the lock is visible.
				menuTrans.FindChild ("Industry").FindChild ("Label").gameObject.SetActive(!lockMenuTrans.gameObject.activeSelf);
				CheckOpenMenuUnion(menuTrans);
				
			}
		}
		else if(  btn.gameObject.name.Equals("Pvp") )
		{
			PopupPvp popupPvp = PopupManager.Instance.Show<PopupPvp>(PopupManager.PopupType.Pvp, Define.PopupAnimation.Open);
			popupPvp.InitPopup();
		}
		else if(  btn.gameObject.name.Equals("Guild") )
		{
			// The guild request is sent first. It is not held back when the boss reward claim
			// below is refused for a full inventory.
			var wwwGetGuildId = WebConnector.Instance.Add<WWWGetGuildId>();
			wwwGetGuildId._inputParam._isOpenGuild = true;
			wwwGetGuildId._reqButton = btn;
			wwwGetGuildId.Req();

			// Claims boss rewards only when updateBossCount has reported at least one. A full
			// inventory shows a message and skips the claim.
			if(0 < this._bossRewardCount)
			{
				if(Global.Instance._GameData.isItemFull(0))
				{
					MsgBox.Instance.Show( MsgBox.MSGBOXTYPE.MsgBox_One, 60486 );
					return;
				}

				var newWWW = WebConnector.Instance.Add<WWWGetGuildBossReward>();
				newWWW._inputParam._bossIdx = 0;
				newWWW.Req();
				// The counter and badge are cleared as soon as the request is sent, before any
				// reply, so repeated clicks do not send a second claim.
				_bossRewardCount = 0;
				this._labelBossRewardCount.gameObject.SetActive(false);				
			}
		}
		else if(  btn.gameObject.name.Equals("Auction") )
		{
			PopupAuction popupAuction = PopupManager.Instance.Show<PopupAuction>(PopupManager.PopupType.Auction, Define.PopupAnimation.Open);
			popupAuction.InitPopup( PopupAuction.eTab.sell );
		}
		else if(  btn.gameObject.name.Equals("Shop") )
		{
			SceneDirector.ChangeScene ("Shop");
		}
		else if(  btn.gameObject.name.Equals("Menu") )
		{
			PopupMenu popupMenu = PopupManager.Instance.Show<PopupMenu>(PopupManager.PopupType.Menu, Define.PopupAnimation.Open, false);
			popupMenu.InitPopup();
		}
		else if(  btn.gameObject.name.Equals("Friends") )
		{
			PopupFriends popupFriends = PopupManager.Instance.Show<PopupFriends>(PopupManager.PopupType.Friends, Define.PopupAnimation.Open);
			popupFriends.InitPopup();
		}
		else if(  btn.gameObject.name.Equals("FastSearch") )
		{
			PopupFastSearch popupFastSearch = PopupManager.Instance.Show<PopupFastSearch>(PopupManager.PopupType.FastSearch, Define.PopupAnimation.None, false);
			popupFastSearch.InitPopup();
		}
		else if(  btn.gameObject.name.Equals("Rumor") )
		{
			var www = WebConnector.Instance.Add<WWWGetRumor>();
			www._reqButton = btn;
			www.Req(GetRumorParamInput.eType.eOpen);
		}
		else if( btn.gameObject.name.Equals("Expedition") )	// 원정 일반
		{
			// Opens the normal expedition popup only in normal mode and only when no mode-switch
			// animation is playing.
			if(!_showFxExpeditionChange && !Global.Instance._GameData._isQuickExpedition)
			{
				PopupExpedition popup = PopupManager.Instance.Show<PopupExpedition>(PopupManager.PopupType.Expedition, Define.PopupAnimation.Open);
				popup.InitPopup();
			}
		}
		else if( btn.gameObject.name.Equals("QuickExpedition") )	// 원정 빠름
		{
			if(!_showFxExpeditionChange && Global.Instance._GameData._isQuickExpedition)
			{
				// Unless the player has stored the ExpeditionQuickWarning option as 1, the warning
				// popup is shown first; otherwise the quick expedition request goes out directly.
				bool mem = (Option.GetOption( Option.OptionType.ExpeditionQuickWarning, 0) == 1);
				if(!mem)
				{
					PopupExpeditionQuickWarning pup = PopupManager.Instance.Show<PopupExpeditionQuickWarning>(PopupManager.PopupType.ExpeditionQuickWarning, Define.PopupAnimation.Open);
					pup.InitPopup();
				}else
				{
					OnExpeditionQuick(btn);
				}
			}
		}
		else if( btn.gameObject.name.Equals("ExpeditionChange") )	// 원정 변경
		{
			if(!_showFxExpeditionChange)
			{
				// The first press of the mode switch runs the ExpeditionQuick tutorial instead of
				// switching. EndTutorial then hides the button's tutorial marker.
				if(!Tutorial.IsTutorialComplete(DesignTutorial.Group.ExpeditionQuick))
				{
					Tutorial.CheckTutorial(DesignTutorial.Group.ExpeditionQuick, new Tutorial.TutorialEndDelegate(EndTutorial));
				}
				else
				{
					ShowFxExpeditionChange( !Global.Instance._GameData._isQuickExpedition );
				}
			}
		}
		else if( btn.gameObject.name.Equals("Setting") )
		{
			PopupExpeditionQuickSetting popup = PopupManager.Instance.Show<PopupExpeditionQuickSetting>(PopupManager.PopupType.ExpeditionQuickSetting, Define.PopupAnimation.Open);
			popup.InitPopup();
		}
		else if( btn.gameObject.name.Equals("Search") )
		{
			
            PopupSearch popupSearch = PopupManager.Instance.Show<PopupSearch>(PopupManager.PopupType.Search, Define.PopupAnimation.Open);	
			popupSearch.InitPopup(-1);
		}
		else if( btn.gameObject.name.Equals("Town") )
		{
			SceneDirector._loadingType = SceneDirector.LoadingType.Fade;				
						
			SceneDirector.ChangeScene("Town");
		}
		else if( btn.gameObject.name.Equals("Dungeon") )
		{
			PopupDungeonManage popup = PopupManager.Instance.Show<PopupDungeonManage>(PopupManager.PopupType.DungeonManage, Define.PopupAnimation.Open);
			popup.InitPopup();
		}
		else if( btn.gameObject.name.Equals("Supplier") )
		{
			PopupSupplierManage popup = PopupManager.Instance.Show<PopupSupplierManage>(PopupManager.PopupType.SupplierManage, Define.PopupAnimation.Open);
			popup.InitPopup();
		}
		else if( btn.gameObject.name.Equals("Inventory") )
		{
			PopupCharacterInfo popup = PopupManager.Instance.Show<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo, Define.PopupAnimation.Open);
			popup.InitPopup();
		}
		else if( btn.gameObject.name.Equals("Monster") )
		{
			PopupMonster popup = PopupManager.Instance.Show<PopupMonster>(PopupManager.PopupType.Monster, Define.PopupAnimation.Open);
			popup.InitPopup();
		}
		else if( btn.gameObject.name.Equals("Item") )
		{
			PopupItemInfo popup = PopupManager.Instance.Show<PopupItemInfo>(PopupManager.PopupType.ItemInfo, Define.PopupAnimation.Open);
			popup.InitPopup();
		}
		else if( btn.gameObject.name.Equals("Industry") )
		{
			DesignHonor honor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
			int openIndex = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_INDUSTRY"));
			DesignHonor openHnr = TableManager.Instance.GetDesignHonor(openIndex);
			if(honor._index >= openHnr._index)
			{
				PopupIndustry popup = PopupManager.Instance.Show<PopupIndustry>(PopupManager.PopupType.Industry, Define.PopupAnimation.Open);
				popup.InitPopup();
			}
		}
		else if( btn.gameObject.name.Equals("Union") )
		{
			DesignHonor honor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
			int openIndex = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_UNION"));
			DesignHonor openHnr = TableManager.Instance.GetDesignHonor(openIndex);
			if(honor._index >= openHnr._index)
			{
				PopupUnion_New popup = PopupManager.Instance.Show<PopupUnion_New>(PopupManager.PopupType.Union_New, Define.PopupAnimation.Open);
				popup.InitPopup();
			}
		}
		else if( btn.gameObject.name.Equals("Mail") )
		{
			PopupMail popup = PopupManager.Instance.Show<PopupMail>(PopupManager.PopupType.Mail, Define.PopupAnimation.Open);
			popup.InitPopup();
		}
        else if (btn.gameObject.name.Equals("SuddenEvent"))
        {
            checkSuddenDungeon();

			PopupDungeonManage popup = PopupManager.Instance.Show<PopupDungeonManage>(PopupManager.PopupType.DungeonManage, Define.PopupAnimation.Open);
			popup.InitPopup();
		}
		else if (btn.gameObject.name.Equals("Seller"))
		{
			checkGeneralStore();

			PopupGeneralStore popup = PopupManager.Instance.Show<PopupGeneralStore>(PopupManager.PopupType.GeneralStore, Define.PopupAnimation.Open);
			popup.InitPopup();
		}
		else if (btn.gameObject.name.Equals("SearchReport"))
		{
			// Checks run in this order: a full inventory blocks with a message, an unfinished
			// tutorial starts it, and no tickets offers a trip to the shop. Only when all pass is
			// the report popup opened.
			if(Global.Instance._GameData.isItemFull(0))
			{
				InstanceMsg.Instance.AddMsg( TableManager.String(51506), InstanceMsg.Position.Top );
				return;
			}
			
			// EndTutorial hides the SearchReport tutorial marker once this tutorial finishes.
			if(!Tutorial.IsTutorialComplete(DesignTutorial.Group.SearchReport))
			{
				Tutorial.CheckTutorial(DesignTutorial.Group.SearchReport, new Tutorial.TutorialEndDelegate(EndTutorial));
				return;
			}

			// With zero or fewer exploration tickets, a two-button box shows the minutes part of
			// the remaining recovery time and the maximum recovery minutes. Its Yes button goes
			// through GotoShopEtc.
			if(Global.Instance._GameData._exploreActionPoint <= 0)
			{
				// 탐색 티켓 충전 팝업 처리
				int maxRecoveryMinute = int.Parse(TableManager.GameConfig("EXPLORE_GETREPORT"));
				// The configured recovery minutes are adjusted by the union level bonus for search
				// report tickets before they are shown.
				maxRecoveryMinute = UnionManager.CalcUnionValue( maxRecoveryMinute, DesignUnionLevel.FunctionType.SearchReport_Ticket_Time);				
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, string.Format( TableManager.String(51508), Global.Instance._GameData._exploreActionPointRemainTime.Minutes, maxRecoveryMinute ), GotoShopEtc);
				return;	
			}
			// The search report data is cleared before the popup opens, so the popup starts from
			// empty data.
			Global.Instance._searchReportDataManager.Clear();
			PopupSearchReport popupSearchReport = PopupManager.Instance.Show<PopupSearchReport>(PopupManager.PopupType.SearchReport, Define.PopupAnimation.Open);	
			popupSearchReport.InitPopup();
		}
		else if( btn.gameObject.name.Equals("DailyLoginEvent") )
		{
			PopupDailyLoginEvent ppDailyLoginEvent = PopupManager.Instance.Show<PopupDailyLoginEvent>(PopupManager.PopupType.DailyLoginEvent, Define.PopupAnimation.Open);	
			ppDailyLoginEvent.InitPopup();
		}
		else if( btn.gameObject.name.Equals("DevelopTest") )
		{
			PopupDevelopTest popup = PopupManager.Instance.Show<PopupDevelopTest>(PopupManager.PopupType.DevelopTest, Define.PopupAnimation.Open);
			popup.InitPopup();
		}
		else if( btn.gameObject.name.Equals("BoxEvent") )
		{
			PopupEventBox pup = PopupManager.Instance.Show<PopupEventBox>(PopupManager.PopupType.EventBox, Define.PopupAnimation.Open);
			// Passes the time captured in Awake, the same moment UpdateBoxEvent used to decide
			// whether this button is visible.
			pup.InitPopup(_checkBoxEventTime);
		}
		else if( btn.gameObject.name.Equals("MonsterReport") )		// 드레이크 보고서 팝업 오픈
		{
			PopupMonsterReport ppMonsterReport = PopupManager.Instance.Show<PopupMonsterReport>(PopupManager.PopupType.MonsterReport, Define.PopupAnimation.Open);
			ppMonsterReport.InitPopup();
		}
		else if( btn.gameObject.name.Equals("Help") )
		{	
			// The FAQ opens only on mobile platforms; elsewhere the Help button does nothing.
			if(Application.isMobilePlatform)
			{
				HelpShiftManager.Instance.ShowFaq(string.Empty);	
			}
		}
	}
	
	/// <summary>
	/// Sends the quick expedition request after two checks: enough action points against
	/// EXPLOREWORLD_NEEDTICKET, and an inventory that is not full. The button is optional so that
	/// code outside Message can call it without one.
	/// </summary>
	public void OnExpeditionQuick( UIButton btn = null )
	{
		if( Global.Instance._GameData._actionPoint < Convert.ToInt32(TableManager.Instance.GetGameConfig("EXPLOREWORLD_NEEDTICKET")) )
		{
			InstanceMsg.Instance.AddMsg (62201, InstanceMsg.Position.Top);
			return;
		}
		else if(Global.Instance._GameData.isItemFull(0))
		{
			InstanceMsg.Instance.AddMsg (53562, InstanceMsg.Position.Top);
			return;
		}
		
		// Opens the InteractionWait popup. EventFxExpedition closes it, along with the quick
		// expedition warning, when the effect animation reaches its "effect" event.
		PopupManager.Instance.Show<PopupInteractionWait>(PopupManager.PopupType.InteractionWait, Define.PopupAnimation.None, false);
		
		var www = WebConnector.Instance.Add<WWWExpeditionQuick>();
		
		if(null != btn)
		{
			www._reqButton = btn;
		}
		
		www.Req();
	}
	

	// message box callback
	public void GotoShopEtc(GameObject popupObj, UIButton btn)
	{
		// Only a button named "Yes" leads to the shop, with its initial tab set to the ETC tab
		// first. Any button closes the message box.
		if( btn.name.Equals("Yes") ) 
		{
			Global.Instance._GameData._initShopTab = PopupShop.Tab.TabETC;
			SceneDirector.ChangeScene("Shop");
		}
		
		MsgBox.Instance.Close( popupObj );
	}
	
	/// <summary>
	/// During an expedition only the switch button is hidden; the normal and quick buttons are left
	/// as they were.
	/// </summary>
	public void UpdateExpeditionQuick()
	{
		if(Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			_btnExpeditionChange.SetActive(false);
			return;
		}
		
		int mOpen = int.Parse( TableManager.Instance.GetGameConfig( "MENUOPEN_QUICKVISIT" ));
		DesignHonor curHnr = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
		
		
		if(curHnr._index >= mOpen)
		{
			_btnExpeditionChange.SetActive(true);	
			_btnExpeditionChange.transform.Find("Tutorial").gameObject.SetActive(!Tutorial.IsTutorialComplete(DesignTutorial.Group.ExpeditionQuick));
		}else
		{
			_btnExpeditionChange.SetActive(false);	
		}
		
		// Exactly one of the normal and quick expedition buttons is visible, chosen by the current
		// mode flag.
		_btnExpedition.SetActive(!Global.Instance._GameData._isQuickExpedition);
		_btnQuickExpedition.SetActive(Global.Instance._GameData._isQuickExpedition);
	}
	
	/// <summary>
	/// Starts the animated switch: "In" leads to quick mode and "Out" to normal mode. The mode flag
	/// itself changes only when the animation completes, in EndFxExpeditionChange.
	/// </summary>
	public void ShowFxExpeditionChange( bool IsExpeditionQuick )
	{
		// Re-entry guard: while a switch is animating, further calls are ignored.
		if(_showFxExpeditionChange)
			return;
		
		_showFxExpeditionChange = true;

		UISprite _bg = base.transform.Find("Background").Find("Background").GetComponent<UISprite>();
		
		GameObject fxPrefab = ResManager.GetObject("FxData/QuickExpedition/", "Prefab_FX_QuickExpedition_Change");
		GameObject fxObj = NGUITools.AddChild(base.transform.FindChild("Background").gameObject, fxPrefab);
		fxObj.name = "FX_QuickExpedition_Change";
		fxObj.transform.localPosition = new Vector3(430, 35.4f, 0f);
		_fxExpeditionChange = fxObj.GetComponent<SkeletonAnimation>();
		
		// The Complete handler is attached to a freshly created skeleton, so handlers do not pile
		// up across switches.
		_fxExpeditionChange.state.Complete += ((TrackEntry trackEntry) => {EndFxExpeditionChange(trackEntry);});
		_fxExpeditionChange.state.ClearTracks();
		_fxExpeditionChange.state.SetAnimation(0, IsExpeditionQuick ? "In" : "Out" , false);
		
		TargetRenderQChanger trChanger = fxObj.GetComponent<TargetRenderQChanger>();
		trChanger.SetTarget( _bg, 2 );
		
		// Both expedition buttons are hidden during the animation. EndFxExpeditionChange shows the
		// correct one again.
		_btnExpedition.SetActive(false);
		_btnQuickExpedition.SetActive(false);

		// The secondary effect root is created once and reused. Each switch adds a new effect
		// child under it, with its render queue tied to the background sprite.
		if(null == _fxExpeditionChange1Root)
		{
			_fxExpeditionChange1Root = NGUITools.AddChild(base.transform.FindChild("Background").gameObject );
			_fxExpeditionChange1Root.name = "Root_FX_QuickExpedition_Change1";
		}

		GameObject fxPrefab1 = ResManager.GetObject("FxData/QuickExpedition/", "Prefab_FX_QuickExpedition_Change1");
		GameObject fxObj1 = NGUITools.AddChild(_fxExpeditionChange1Root, fxPrefab1);
		fxObj1.name = "FX_QuickExpedition_Change1";
		fxObj1.transform.localPosition = new Vector3(430, 35.4f, 0f);
		AnimationSequence seq1 = fxObj1.AddComponent<AnimationSequence>();		
		seq1.PlaySequence("FxDestroy");

		TargetRenderQChanger[] trChangers = fxObj1.GetComponentsInChildren<TargetRenderQChanger>();
		for(int i = 0 ; i < trChangers.Length ; i++)
		{
			trChangers[i].SetTarget(_bg, 3);	
		}
	}
	
	/// <summary>
	/// Called when the switch animation finishes. The name of the finished animation decides the
	/// new mode; any other animation name leaves the mode unchanged but still ends the switch.
	/// </summary>
	public void EndFxExpeditionChange(TrackEntry trackEntry)
	{
		if(!_showFxExpeditionChange)
			return;
		
		// "In" sets quick mode and "Out" sets normal mode. These names match the ones passed to
		// SetAnimation in ShowFxExpeditionChange.
		if(trackEntry.Animation.Name.Equals("In"))
		{
			Global.Instance._GameData._isQuickExpedition = true;
		}else if(trackEntry.Animation.Name.Equals("Out"))
		{
			Global.Instance._GameData._isQuickExpedition = false;
		}

		_btnExpedition.SetActive(!Global.Instance._GameData._isQuickExpedition);
		_btnQuickExpedition.SetActive(Global.Instance._GameData._isQuickExpedition);

		GameObject.DestroyImmediate(_fxExpeditionChange.gameObject);
		_fxExpeditionChange = null; 
		_showFxExpeditionChange = false;
		
	}
	
	/// <summary>
	/// Plays the quick expedition effect under this menu's parent and stores addTurn for the report
	/// popup opened at the animation's "effect" event.
	/// </summary>
	public void ShowFxExpedition( int addTurn )
	{
		this._expeditionQuickAddTurn = addTurn;
		
		GameObject fxPrefab = ResManager.GetObject("FxData/QuickExpedition/", "Prefab_FX_QuickExpedition");
		GameObject fxObj = NGUITools.AddChild(base.transform.parent.gameObject, fxPrefab);
		fxObj.name = "FX_QuickExpedition";
		_fxExpedition = fxObj.GetComponent<SkeletonAnimation>();
		_fxExpedition.state.Complete += ((TrackEntry trackEntry) => {EndFxExpedition(trackEntry);});
		// Two spine events are handled: "effect" opens the report, and "Sound_Key" plays the
		// sound. Other event names are ignored.
		_fxExpedition.state.Event += ((TrackEntry trackEntry, Spine.Event e) => {EventFxExpedition(trackEntry, e);});
		_fxExpedition.state.ClearTracks();
		_fxExpedition.state.SetAnimation(0, "in", false);
	}
	
	/// <summary>
	/// Destroys the effect once its animation completes and clears the reference.
	/// </summary>
	public void EndFxExpedition(TrackEntry trackEntry)
	{
		GameObject.DestroyImmediate(_fxExpedition.gameObject);
		_fxExpedition = null;
	}
	
	/// <summary>
	/// On "effect", the waiting and warning popups are closed before the report popup opens, and
	/// the stored turn count is reset to 0 after it is passed on.
	/// </summary>
	public void EventFxExpedition(TrackEntry trackEntry, Spine.Event e)
	{
		if(e.Data.Name.Equals("effect"))
		{
			PopupManager.Instance.Close(PopupManager.PopupType.InteractionWait, Define.PopupAnimation.Close);
			PopupManager.Instance.Close(PopupManager.PopupType.ExpeditionQuickWarning, Define.PopupAnimation.Close);
			PopupExpeditionReport popup = PopupManager.Instance.Show<PopupExpeditionReport>(PopupManager.PopupType.ExpeditionReport, Define.PopupAnimation.Open);
			popup.InitPopup( _expeditionQuickAddTurn );	
			_expeditionQuickAddTurn = 0;
		}else if(e.Data.Name.Equals("Sound_Key"))
		{
			SoundManager.Instance.PlaySE(Sound.SE___QuickExpedition);
		}
	}
	
	/// <summary>
	/// Only the SearchReport and ExpeditionQuick tutorials have markers here; other groups are
	/// ignored.
	/// </summary>
	void EndTutorial(DesignTutorial.Group group)
	{
		if(group == DesignTutorial.Group.SearchReport)
		{
			_searchReport.transform.Find("Tutorial").gameObject.SetActive(false);
		}
		else if(group == DesignTutorial.Group.ExpeditionQuick)
		{
			_btnExpeditionChange.transform.Find("Tutorial").gameObject.SetActive(false);	
		}
	}
	
	/// <summary>
	/// Mission icon click handler. The icon's GameObject name is the mission group id set in
	/// InitMissionInfo.
	/// </summary>
	void MissionMessage( UIButton btn )
	{
		// int.Parse throws if an icon is renamed to a non-numeric name.
		int missionGroupIdx = int.Parse(btn.gameObject.name);
		GameObject objNotice = btn.transform.FindChild("Notice").gameObject;
		// The first click on a visible beginner notice hides it and stores the flag together with
		// the user id. InitMissionInfo shows the notice again only for a different user.
		if(objNotice.activeInHierarchy)
		{
			objNotice.SetActive(false);
			Option.SetOption(Option.OptionType.BeginnerMission, 1);
			Option.SetOption(Option.OptionType.BeginnerMissionUserID, Global.Instance._GameData._userId);
		}
		
		DesignMissionGroup missionGroup = TableManager.Instance.GetMissionGroup( missionGroupIdx );
		PopupMission popup = null;
		PopupManager.PopupType popupType = PopupManager.PopupType.Mission;
		// Beginner and daily groups open their own popup types; every other type falls back to the
		// general mission popup.
		if(missionGroup._type == DesignMissionGroup.MissionType.Beginner)
		popupType = PopupManager.PopupType.MissionBeginner;
		else if(missionGroup._type == DesignMissionGroup.MissionType.Daily)
		popupType = PopupManager.PopupType.MissionDaily;
		popup = PopupManager.Instance.Show<PopupMission>(popupType, Define.PopupAnimation.Open);	
		popup.InitPopup( missionGroupIdx );
	}
	/// <summary>
	/// Marks Mail as new when any storage's current last index exceeds the one saved in PlayerPrefs
	/// for this user.
	/// </summary>
	public void checkNewStorage()
	{
		long normal, auction, master;
		Global.Instance.GetInventory().getCurrentStorageLastIdx(out normal, out auction, out master);

		// Each saved index is read as a string keyed by prefix plus user id. An empty string
		// counts as "0", and negative values are clamped to 0. Convert.ToInt64 throws on a
		// non-numeric saved value.
		long lastViewNormal = Math.Max(0, Convert.ToInt64(PlayerPrefs.GetString("nomralStorageLastIdx" + Global.Instance._GameData._userId.ToString()).Length > 0 ? PlayerPrefs.GetString("nomralStorageLastIdx" + Global.Instance._GameData._userId.ToString()) : "0")); 
		long lastViewAuction = Math.Max(0, Convert.ToInt64(PlayerPrefs.GetString("auctionStorageLastIdx" + Global.Instance._GameData._userId.ToString()).Length > 0 ? PlayerPrefs.GetString("auctionStorageLastIdx" + Global.Instance._GameData._userId.ToString()) : "0")); 
		long lastViewMaster = Math.Max(0, Convert.ToInt64(PlayerPrefs.GetString("masterStorageLastIdx" + Global.Instance._GameData._userId.ToString()).Length > 0 ? PlayerPrefs.GetString("masterStorageLastIdx" + Global.Instance._GameData._userId.ToString()) : "0")); 

		// For example, a normal storage index of 120 against a saved 118 marks Mail as new, even
		// when the auction and master indices are unchanged.
		bool isNew = normal > lastViewNormal || auction > lastViewAuction || master > lastViewMaster;
		base.transform.FindChild("Background").FindChild("Menus").Find("Mail").Find("New").gameObject.SetActive(isNew);
	}
	
	/// <summary>
	/// Mirrors the new-industry-point flag onto both the Control menu badge and the Industry
	/// sub-menu badge.
	/// </summary>
	public void checkNewIndustryPoint()
	{
		base.transform.FindChild("Background").FindChild("Menus").FindChild("Control").FindChild("New").gameObject.SetActive(Global.Instance._GameData._newIndustryPoint);
		base.transform.FindChild("Background").FindChild("SubMenus").FindChild("Control").FindChild("Industry").FindChild("New").gameObject.SetActive(Global.Instance._GameData._newIndustryPoint);
	}

	/// <summary>
	/// Shows the Rumor button only while the current rumor has a schedule.
	/// </summary>
	public void checkRumor()
	{
		GameObject rumorBtn = base.transform.FindChild("Background").FindChild("Rumor").gameObject;

		if(Global.Instance._GameData._curRumor._rumorSchedule == null)
		{
			rumorBtn.SetActive(false);
		}
		else
		{
			rumorBtn.SetActive(true);
		}
	}

    /// <summary>
    /// Counts dungeon events that are active now for dungeons the player owns, shows their number
    /// on the sudden event button, and refreshes the affected world and town states.
    /// </summary>
    public void checkSuddenDungeon()
    {
        Inventory inven = Global.Instance.GetInventory();

		List<DungeonEvent> suddenList = new List<DungeonEvent>();

        foreach (DungeonEvent dungeonEvent in Global.Instance._GameData._inventory._dicDungeonEvent.Values)
        {
			Dungeon myDungeon = Global.Instance.GetInventory().GetDungeon(dungeonEvent._dungeonIdx);
			// An event counts only when its dungeon exists in the player's inventory and
			// isEventTime(false) returns true.
			if( myDungeon != null && dungeonEvent.isEventTime(false) )
			{				
				suddenList.Add(dungeonEvent);
			}
        }

		UILabel countLabel = _formSuddenEvent.transform.Find("Label").GetComponent<UILabel>();

		// The count label is written only when at least one event is active; with none, the button
		// is hidden at the end anyway.
		if(suddenList.Count > 0)
		{
			_formSuddenEvent.gameObject.SetActive(Global.Instance._GameData._inventory._dicDungeonEvent.Count > 0);
			countLabel.text = string.Format("{0}", suddenList.Count);
		}

		// DungeonEvent Check를 해주는 일반월드의 경우 월드 State를 갱신
		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		if(worldScene != null)
		{
			WorldManager curWorldScene =  worldScene.GetWorldManager();
			if(curWorldScene != null)
			{
				// In a world scene with a manager, the world state is refreshed for each active
				// event's dungeon world; a dungeon missing from the inventory is skipped.
				foreach(DungeonEvent list in suddenList)
				{
					Dungeon target = inven.GetDungeon(list._dungeonIdx);
					if(target == null)
						continue;

					curWorldScene.UpdateWorldState(target._worldId);
				}
			}
		}
		// This final visibility call overrides the earlier one, so the button shows exactly when
		// at least one event is active.
		_formSuddenEvent.gameObject.SetActive(suddenList.Count > 0);

		//이벤트 존재 여부가 바뀌면 타운 State 갱신 (급습 활성화, 비활성화)
		if(prevActiveDungeonEventCount != suddenList.Count)
		{	
			// The count is stored even outside a world scene, so a later change in a world scene
			// is still compared against the last value seen.
			prevActiveDungeonEventCount = suddenList.Count;
			if(worldScene != null)
			{
				WorldManager curWorldScene = worldScene.GetWorldManager();
				curWorldScene.UpdateTownState();
			}
		}
	}
	/// <summary>
	/// Shows the wandering merchant button while its event is active, labelled with the remaining
	/// time.
	/// </summary>
	public void checkGeneralStore()
	{
		GeneralStore shop = Global.Instance._GameData._inventory._generalStore;

		_formGeneralStore.gameObject.SetActive(shop.isEventTime());
		if(_formGeneralStore.gameObject.activeInHierarchy) {
			UILabel label = _formGeneralStore.Find("Label").GetComponent<UILabel>();
			// Uses the hours component of the span. For example, 2h15m shows the hours string with
			// 2, and 0h40m shows the minutes string with 40. A negative span falls to the minutes
			// string, clamped to 0.
			if(shop.getSpanTime().Hours > 0) {
				label.text = string.Format(TableManager.String(62007), shop.getSpanTime().Hours);
			}
			else {
				label.text = string.Format(TableManager.String(62008), Math.Max(0, shop.getSpanTime().Minutes));
			}
		}
	}

    /// <summary>
    /// Stores the three counts and sets the badges: reward count above 0 shows the reward label,
    /// unclaimed bosses (total minus mine) show NewBoss, and own bosses show MyBoss.
    /// </summary>
    public void updateBossCount(short rewardCount, short bossCount, short myBossCount)
    {
		this._bossRewardCount = rewardCount;
        this._bossCount = bossCount;
        this._myBossCount = myBossCount;
        
		// The cached format from Awake is reused, so the label text is always rebuilt from the
		// authored pattern.
		this._labelBossRewardCount.text = string.Format(this._bossRewardCountFormat, this._bossRewardCount);

		// 뱃지 처리
		if(0 < rewardCount && !this._labelBossRewardCount.gameObject.activeSelf)
		{
			this._labelBossRewardCount.gameObject.SetActive(true);
		}
		else if(1 > rewardCount && this._labelBossRewardCount.gameObject.activeSelf)
		{
			this._labelBossRewardCount.gameObject.SetActive(false);
		}

        // For example, 5 bosses with 3 of them mine gives a difference of 2, so NewBoss shows;
        // MyBoss also shows, because 3 is above 0.
        if(0 < this._bossCount - this._myBossCount && !this._objBossCount.activeSelf)
        {
			this._objBossCount.SetActive(true);
        }
        else if(1 > this._bossCount - this._myBossCount && this._objBossCount.activeSelf)
        {
            this._objBossCount.SetActive(false);
        }

        if(0 < this._myBossCount && !this._objMyBossCount.activeSelf)
        {
			this._objMyBossCount.SetActive(true);
        }
        else if(1 > this._myBossCount && this._objMyBossCount.activeSelf)
        {
            this._objMyBossCount.SetActive(false);
        }
    }

	/// <summary>
	/// Rebuilds up to four mission shortcut icons from the mission group table. It clears existing
	/// icons first, so calling it again reflects claimed rewards, honor gains and time windows.
	/// </summary>
	public void InitMissionInfo()
	{
		// Removes old icons first, because UpdateMissionIconNew walks every child and parses its
		// name as a group id.
		Util.RemoveChild(_missionIconRoot, true);
		
		// Mission start and end times are compared against UTC shifted by nine hours.
		DateTime _utcCurrent = DateTime.UtcNow.AddHours(9.0);
		int unlockHnr = int.Parse( TableManager.Instance.GetGameConfig( "DAILY_MISSION_HONOR" ));
		DesignHonor curHnr = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
		
		GameObject origin = ResManager.GetObject( "Prefab/Object/", "Prefab_MissionIcon" );
		GameObject missionIcon = null;
		int idx = 0;
		UILabel lblName = null;
		UISprite iconSprite = null;
		
		Dictionary<int, DesignMissionGroup> group = TableManager.Instance.GetMissionGroupList();
		foreach( DesignMissionGroup missionGroup in group.Values )
		{
			// Daily groups are skipped until the honor index reaches the DAILY_MISSION_HONOR
			// config value.
			if( (int)missionGroup._type == (int)DesignMissionGroup.MissionType.Daily && curHnr._index < unlockHnr)
			continue;
			
			// Non-daily groups disappear once every reward in them has been claimed; daily groups
			// stay regardless.
			if( (int)missionGroup._type != (int)DesignMissionGroup.MissionType.Daily )
			{
				if(Global.Instance.GetInventory().CheckAllMissionGroupReward(missionGroup._id))
					continue;
			}
			// A group that names a prerequisite group appears only after all rewards of that
			// prerequisite are claimed.
			if(missionGroup._needMissionComplete> 0 && !Global.Instance.GetInventory().CheckAllMissionGroupReward(missionGroup._needMissionComplete))
			continue;

			// Both window edges are exclusive of out-of-range times; a group whose start equals
			// the current time is shown.
			if(missionGroup._startTime > _utcCurrent)
			continue;
			if(missionGroup._endTime < _utcCurrent)
			continue;
			
			// Which four groups appear depends on the dictionary's enumeration order, because the
			// loop stops at the fourth accepted group.
			missionIcon = NGUITools.AddChild( _missionIconRoot.gameObject, origin );
			// The name carries the group id; MissionMessage and UpdateMissionIconNew parse it
			// back.
			missionIcon.name = missionGroup._id.ToString();
			
			// Four fixed slots; idx never exceeds 3 here, because the loop breaks at 4.
			if( idx == 0)
				missionIcon.transform.localPosition = new Vector3( 35, 185, 0 );
			else if (idx == 1)
				missionIcon.transform.localPosition = new Vector3( 106, 193, 0 );
			else if (idx == 2)
				missionIcon.transform.localPosition = new Vector3( 166, 228, 0 );
			else if (idx == 3)
				missionIcon.transform.localPosition = new Vector3( 207, 292, 0 );

			lblName = missionIcon.transform.FindChild("Name").GetComponent<UILabel>();
			lblName.text = TableManager.String(missionGroup._name);
			
			iconSprite = missionIcon.GetComponent<UISprite>();
			iconSprite.atlas = ResManager.GetAtlas( missionGroup._buttonFolder, missionGroup._buttonAtlas );
			iconSprite.spriteName = missionGroup._buttonImage;

			if(missionGroup._type == DesignMissionGroup.MissionType.Beginner)
			{
				// The beginner notice is hidden only if the stored flag is 1 and was stored for
				// this same user id; otherwise it shows.
				int uid = Option.GetOption( Option.OptionType.BeginnerMissionUserID, 0 );
				bool bFirst = (Option.GetOption( Option.OptionType.BeginnerMission, 0) == 1 ? true : false);
				if(bFirst && uid != Global.Instance._GameData._userId)
					bFirst = false;
				if(!bFirst)
				{
					missionIcon.transform.FindChild("Notice").gameObject.SetActive(true);
				}
			}
			
			idx++;
			
			if(idx >= 4)
				break;
		}
		
		// Wires the newly created icons to MissionMessage, then sets their New badges.
		SceneDirector.BuildButtonMessage(_missionIconRoot.gameObject, this, "MissionMessage");
		UpdateMissionIconNew();
	}

	/// <summary>
	/// Sets each mission icon's New badge from whether its group has a claimable reward.
	/// </summary>
	public void UpdateMissionIconNew()
	{		
		int missionGroupIdx = 0;
		Transform trParent = null;
		
		for(int i = 0 ; i < _missionIconRoot.transform.childCount ; i++)
		{
			trParent = _missionIconRoot.transform.GetChild(i);
			// Relies on every child of the root being an icon named with a numeric group id, as
			// InitMissionInfo creates them.
			missionGroupIdx = int.Parse(trParent.name);
			trParent.FindChild("New").gameObject.SetActive( Global.Instance.GetInventory().CheckMissionGroupReward( missionGroupIdx, -1 ) );
		}
	}

    /// <summary>
    /// Below the union unlock honor, this returns without touching the badges. Otherwise the
    /// union-established flag drives both the Control badge and the Union badge.
    /// </summary>
    public void UpdateUnionIconNew()
    {
		int openIndex = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_UNION"));

		DesignHonor openHnr = TableManager.Instance.GetDesignHonor(openIndex);
		DesignHonor honor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
		if(honor._index < openHnr._index)
			return;

		Transform menuTrans = this._subMenus.FindChild("Control");
		
        Transform unionTrans = menuTrans.FindChild("Union");

		// Writes the same Control New badge that checkNewIndustryPoint sets, so the last of the
		// two calls decides it.
		base.transform.FindChild("Background").FindChild("Menus").FindChild("Control").FindChild("New").gameObject.SetActive(Global.Instance._GameData._isEstablishUnion);
		unionTrans.FindChild("New").gameObject.SetActive(Global.Instance._GameData._isEstablishUnion);
	}
	
	/// <summary>
	/// Shows the search report button once the MENUOPEN_EXPLOREREPORT honor is reached and at least
	/// one report exists.
	/// </summary>
	public void UpdateSearchReport()
	{
		if(null == _searchReport)
			return;
		
		// 원정 중이면 숨김
		if(Global.Instance._GameData._expeditionInfo._isExpedition){
			_searchReport.SetActive(false);
			return;
		}
					
		int openHnr = int.Parse( TableManager.Instance.GetGameConfig( "MENUOPEN_EXPLOREREPORT" ));					
		DesignHonor curHnr = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
		
	
		if(curHnr._index >= openHnr)
		{
			// Reports are the completed search worlds plus, while the camp report is unchecked,
			// the completed camps. For example, 2 worlds and 1 camp show 3.
			int reportCount = Global.Instance.GetInventory().GetSearchCompleteWorldList().Count;
			
			// 캠프 탈환 보고서를 확인하지 않은 상태라면
			if(!Global.Instance._GameData._isCheckCampReport)
			{			
				reportCount += Global.Instance.GetInventory().GetCompleteWorldCampList().Count;	
			} 
			
			// 보고서가 하나라도 있으면 표시
			if( reportCount > 0 )
			{
				_searchReport.SetActive(true);
				
				UILabel lblCount = _searchReport.transform.Find("ReportCount").GetComponent<UILabel>();
				lblCount.text = reportCount.ToString();							
				// The ticket count is refreshed here because the button has just become active,
				// which UpdateSearchReportCount requires.
				UpdateSearchReportCount();
				
				// 아직 튜토리얼을 보지 않았으면
				_searchReport.transform.Find("Tutorial").gameObject.SetActive(!Tutorial.IsTutorialComplete(DesignTutorial.Group.SearchReport));
				
			}else // 없으면 보이지 않게 함
			{
				_searchReport.SetActive(false);
			}
			
		}else // 없으면 보이지 않게 함
		{
			_searchReport.SetActive(false);
		}
	}
	
	/// <summary>
	/// Shows the remaining exploration tickets in red at zero or below and in white otherwise. An
	/// inactive button is left untouched.
	/// </summary>
	private void UpdateSearchReportCount()
	{
		if(null == _searchReport)
			return;
		
		// Skipped while the button is hidden, so the ticket count is only written for a visible
		// report button.
		if( !_searchReport.activeInHierarchy )
			return;
		
		_searchReportCount.text = Global.Instance._GameData._exploreActionPoint.ToString();
		
		if(Global.Instance._GameData._exploreActionPoint <= 0)
		{
			_searchReportCount.color = Color.red;
		}else
		{
			_searchReportCount.color = Color.white;		
		}
	}
	
	
	/// <summary>
	/// Shows the FastSearch tutorial marker until that tutorial is complete.
	/// </summary>
	public void UpdateFastSearchTutorial()
	{
		bool show = Tutorial.IsTutorialComplete(DesignTutorial.Group.FastSearch);
		base.transform.FindChild("Background").FindChild("FastSearch").FindChild("Tutorial").gameObject.SetActive(!show);
	}
	
	/// <summary>
	/// After the FastSearch tutorial, and only at honor index 10 or below, points the player to
	/// either fast search or expedition, depending on free characters and searchable worlds.
	/// </summary>
	public void CheckFastSearchAfterTutorial()
	{
		bool show = Tutorial.IsTutorialComplete(DesignTutorial.Group.FastSearch);
		
		// Before the tutorial is complete, both follow-up hints are hidden.
		if(!show)
		{
			_fastSearchTutorial2.SetActive(false);
			_expeditionTutorial2.SetActive(false);
			return;
		}
		
		DesignHonor curHnr = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
		
		if(curHnr == null)
			return;
		
		// Above honor index 10, both hints are hidden.
		if(curHnr._index <= 10)
		{
			List<BaseObject> availList = new List<BaseObject>();
			availList.AddRange(Global.Instance.GetInventory().getCharacterList(Inventory.CharacterListSort.Search));
			
			// The loop runs in reverse, so removing an element does not skip the next one.
			// Characters that are deployed or exploring are dropped.
			for(int i = availList.Count - 1 ; i >= 0 ; i--)
			{
				BaseObject baseObj = availList[i];
				if(Global.Instance._GameData._inventory.isCharacterDeploy(baseObj._idx, 0, 0, 0, 0, true))
				{
					availList.Remove(baseObj);
				}else if(Global.Instance._GameData._inventory.isCharacterExplore(baseObj._idx))
				{
					availList.Remove(baseObj);
				}
			}
			
			// Iterates over a copy, because removing from the list being enumerated would throw.
			// Only characters with a Resident job remain.
			foreach(BaseObject baseObj in new List<BaseObject>(availList))
			{
				DesignCharacter character = TableManager.Instance.GetDesignCharacter(baseObj._designId);
				DesignCharacterJob job = TableManager.Instance.GetDesignCharacterJob( character._job );
				// Characters whose job type is not Resident are removed.
				if( job._type != (int)DesignCharacterJob.JobType.Resident )
				{
					availList.Remove(baseObj);
				}
			}
			
			int availSendExpedition = availList.Count;
			
			int curWorldCount = Global.Instance.GetInventory().GetSearchWorldCount();
			int maxWorldCount = Global.Instance.GetInventory().GetMaxSearchWorldCount();
			int availSearchWorld = 0;
			
			// Outside a world scene, neither hint is changed.
			WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
			if(worldScene != null)
			{
				World myWorld = null;
				DesignWorld myDesWorld = null;
				
				List<int> completeWorldList = worldScene.GetWorldManager().GetCompWorldList();
				
				foreach(int completeWorld in completeWorldList)
				{
					// World id 1 is never counted as searchable.
					if( completeWorld == 1 )	// 성이 캠프라면 스킵
						continue;
					
					myWorld = Global.Instance.GetInventory().GetWorld( completeWorld );
					myDesWorld = TableManager.Instance.GetWorld( completeWorld );
					
					// DB에 저장되어 있지 않은(등급이 낮은) 완주 월드이면
					if( myWorld != null ) {
						// 수색 중이라면
						if( myWorld._charIdx > 0 )
							continue;
						
						// A completed world already stored in the inventory counts when no
						// character is assigned to search it.
						availSearchWorld++;
					}
					else {
						// 해금 가능 월드라면
						if( Global.Instance.GetInventory().PossibleSearchWorld(completeWorld) == true )
						{
							// 몬스터 거점월드라면
							if( myDesWorld.IsMonsterDefense() )
								continue;
							
							availSearchWorld++;
						}
					}
				}
				
				// With free characters, fast search is hinted when a searchable world exists and
				// the search slots are not full; otherwise the expedition hint is shown. The two
				// conditions are exact opposites.
				if(availSendExpedition > 0)
				{
					if(availSearchWorld > 0 && curWorldCount < maxWorldCount)
					{
						_fastSearchTutorial2.SetActive(true);
					}else
					{
						_fastSearchTutorial2.SetActive(false);
					}

					if(availSearchWorld == 0 || curWorldCount >= maxWorldCount)
					{
						_expeditionTutorial2.SetActive(true);
					}else
					{
						_expeditionTutorial2.SetActive(false);
					}
				}
				else
				{
					// With no free residents, only the expedition hint is shown.
					_fastSearchTutorial2.SetActive(false);
					_expeditionTutorial2.SetActive(true);
				}
			}
		}else
		{
			_fastSearchTutorial2.SetActive(false);
			_expeditionTutorial2.SetActive(false);
		}
	}
	
	
	/// <summary>
	/// Shows the free gacha badge when any gacha with a free cooldown has never been used for free,
	/// or when its cooldown has passed.
	/// </summary>
	private void UpdateCharacterGachaFree()
	{
		bool isFree = false;
		DateTime _utcCurrent = DateTime.UtcNow.AddHours(9.0);
		
		List<DesignCharacterGacha> gachaList = TableManager.Instance.getGachaList();
		GetGachaCharacterFreeTimeParamOutputData _data = null;
		foreach(DesignCharacterGacha gacha in gachaList)
		{
			// A cooldown of 0 means the gacha has no free draw, so it is skipped.
			if( gacha._freeSaleCoolTime == 0 )
				continue;
			
			_data = Global.Instance.GetInventory().GetCharacterGachaFreeTime(gacha._index);
			
			// No stored free-draw time means the free draw has never been used, which counts as
			// available.
			if(_data == null)
			{
				isFree = true;
				break;
			}
			
			// The buy time is treated as milliseconds from 1970-01-01 and compared with UTC+9. For
			// example, with a buy time 3 hours before now and a cooldown of 7200 seconds, 10800 ≥
			// 7200, so the badge shows.
			DateTime baseTime = new DateTime(1970, 1, 1).AddMilliseconds(_data._buyTime);
			TimeSpan gap = _utcCurrent - baseTime;
		
			int saleCoolTime = gacha._freeSaleCoolTime;
			// The cooldown is first adjusted by the union level bonus for free gacha time.
			saleCoolTime = UnionManager.CalcUnionValue( saleCoolTime, DesignUnionLevel.FunctionType.Free_Gacha_Time );
			if( gap.TotalSeconds >= saleCoolTime )
			{
				isFree = true;
				break;
			}
		}

		_characterGachaFree.SetActive(isFree);
	}
	
	/// <summary>
	/// Forwards to the GoogleInfo panel, but only while it is active in the hierarchy.
	/// </summary>
	public void refreshPlatformUI()
	{
		if(null == _googleInfo)
			return;
		
		if(!_googleInfo.gameObject.activeInHierarchy)
			return;
		
		_googleInfo.refreshUI();
		
		
	}
	
	/// <summary>
	/// Passes the response to the GoogleInfo panel only while the panel exists and is active.
	/// </summary>
	public void IntergrationAck( IntergrationParamOutput response  )
	{
		if(null == _googleInfo)
			return;

		if(!_googleInfo.gameObject.activeInHierarchy)
			return;
		
		_googleInfo.IntergrationAck(response);
	}
	
	/// <summary>
	/// Closes all popups, then plays the PvP unlock effect on the Pvp button. EndPVPOpen runs when
	/// the sequence ends.
	/// </summary>
	public void ShowPVPOpen()
	{
		PopupManager.Instance.SetCloseAllPopup();
		
		GameObject fxPrefab = ResManager.GetObject("FxData/", "Prefab_FX_RankingOpen");
		GameObject fxObj = NGUITools.AddChild(this.transform.FindChild("Background").FindChild("Pvp").gameObject, fxPrefab);
		fxObj.name = "PVPOpenEffect";
		AnimationSequence seq = fxObj.AddComponent<AnimationSequence>();
		seq.PlaySequence("Ani_FX_RankingOpen", new AnimationSequence.AnimationSequenceDelegate(EndPVPOpen));
	}
	
	private void EndPVPOpen(GameObject obj)
	{
		// When CheckTutorial returns false, the next queued effect starts at once. The delegate
		// passed in, EndEffectTutorial, also moves on to the next effect.
		if(!Tutorial.CheckTutorial( DesignTutorial.Group.PVP_Open, new Tutorial.TutorialEndDelegate(EndEffectTutorial) ))
		{
			WorldScene.NextShowEffect();
		}
	}
	
	private void EndEffectTutorial( DesignTutorial.Group group )
	{
		WorldScene.NextShowEffect();
	}
	
	/// <summary>
	/// Hides the daily login button when no login event is configured or it is complete; otherwise
	/// shows its name and refreshes the New badge. During an expedition it returns without changes.
	/// </summary>
	public void UpdateLoginEvent()
	{
		if(Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			return;	
		}
		
		DesignLoginEvent loginEvent = TableManager.Instance.GetLoginEvent(Global.Instance.GetInventory()._loginEventID);
		
		GameObject dailyLoginEvent = base.transform.Find("Background").Find("DailyLoginEvent").gameObject;
		
		if(loginEvent == null)
		{
			dailyLoginEvent.SetActive(false);
		}else
		{
			// A completed event returns before the New badge refresh, so that badge is left as it
			// was.
			if(Global.Instance.GetInventory().CheckLoginEventComplete())
			{
				dailyLoginEvent.SetActive(false);
				return;
			}
			dailyLoginEvent.SetActive(true);
			UILabel name = dailyLoginEvent.transform.Find("Name").GetComponent<UILabel>();
			name.text = TableManager.String(loginEvent._buttonName);
			
		}
		
		UpdateLoginEventNew();
	}
	
	/// <summary>
	/// Sets the login event New badge from whether a reward can be claimed; it is skipped during an
	/// expedition.
	/// </summary>
	public void UpdateLoginEventNew()
	{
		if(Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			return;	
		}
		
		GameObject dailyLoginEventNew = base.transform.Find("Background").Find("DailyLoginEvent").Find("New").gameObject;
		
		dailyLoginEventNew.SetActive(Global.Instance.GetInventory().CheckLoginEventReward());
		
	}
	
	/// <summary>
	/// Same lock logic as the Industry entry in Message, applied to the Union entry with the
	/// MENUOPEN_UNION config and an extra static caption.
	/// </summary>
	private void CheckOpenMenuUnion(Transform findSubMenu)
	{
		Transform lockMenuTrans = findSubMenu.FindChild("Union").FindChild("Lock");
		int openIndex = int.Parse(TableManager.Instance.GetGameConfig("MENUOPEN_UNION"));
		DesignHonor openHnr = TableManager.Instance.GetDesignHonor(openIndex);
		
		DesignHonor honor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
		// When the unlock honor is missing, the lock is hidden; otherwise it shows while the
		// player's honor index is below the unlock index.
		if(openHnr ==null)
		{
			lockMenuTrans.gameObject.SetActive(false);
		}else
		{
			UILabel label = lockMenuTrans.FindChild("Label").GetComponent<UILabel>();
			label.text = string.Format(TableManager.String(50046), string.Format("{0} {1}", TableManager.String( openHnr._name ), TableManager.String( openHnr._subName )));
			UILabel staticLabel = lockMenuTrans.FindChild("StaticLabel").GetComponent<UILabel>();		
			staticLabel.text = string.Format(TableManager.String(50038));
			lockMenuTrans.gameObject.SetActive( (honor._index < openHnr._index) );
		}
		findSubMenu.FindChild ("Union").FindChild ("Label").gameObject.SetActive (!lockMenuTrans.gameObject.activeSelf);
	}
	
	/// <summary>
	/// The flag is set when any owned dungeon's state index differs from Normal. An empty dungeon
	/// list leaves it false.
	/// </summary>
	public void CalcDungeonState()
	{
		isDungeonStateNoGood = false;
		
		List<Dungeon> dungeons = Global.Instance.GetInventory().getDungeonList();
		foreach(Dungeon dungeon in dungeons)
		{
			DesignDungeonState ds = dungeon.GetDungeonState();
			if(ds._index != (int)Define.DungeonStateIndex.Normal)
			{
				isDungeonStateNoGood = true;
			}			
		}
	}
	
	/// <summary>
	/// Shows or hides the NoGood markers on both the main Domain menu and the Dungeon sub-menu from
	/// the flag.
	/// </summary>
	public void UpdateDungeonState()
	{
		if(null == _dungeonNoGoodMenu || null == _dungeonNoGoodSubMenu)
			return;
		
		if(isDungeonStateNoGood)
		{
			_dungeonNoGoodMenu.SetActive(true);
			_dungeonNoGoodSubMenu.SetActive(true);
		}
		else
		{
			_dungeonNoGoodMenu.SetActive(false);
			_dungeonNoGoodSubMenu.SetActive(false);
		}
	}

	/// <summary>
	/// During an expedition the box event button is hidden.
	/// </summary>
	public void UpdateBoxEvent()
	{
		if(Global.Instance._GameData._expeditionInfo._isExpedition) {
			_boxEventMenu.SetActive(false);
			return;
		}
		
		// Existence is checked against the time captured in Awake, so an event that starts later
		// is not picked up until this object is created again.
		_boxEventMenu.SetActive(TableManager.Instance.isExistBoxEvent(_checkBoxEventTime));
	}

	/// <summary>
	/// Counts worlds with a found monster report and shows that count on the button; it stays
	/// hidden during an expedition or while the sudden event button is visible.
	/// </summary>
	public void UpdateMonsterReport()
	{
		if(null == _monsterReport)
			return;
		
		// 원정 중이면 숨김
		if(Global.Instance._GameData._expeditionInfo._isExpedition){
			_monsterReport.SetActive(false);
			return;
		}
		
		// 급습메뉴가 열려있으면 숨김
		if( null != _formSuddenEvent &&  _formSuddenEvent.gameObject.activeSelf )
		{
			// The sudden event button and the monster report button are never shown together; the
			// sudden event button takes priority.
			_monsterReport.SetActive(false);
			return;
		}
		
		// 데이타 갯수 체크
		int reportCount = 0;
		// A world counts only when it has no boss, a nonzero monster id and remaining time above
		// zero seconds.
		foreach( World world in Global.Instance.GetInventory().GetWorldList() )
		{
			// 보스몬스터가 있으면 건너뜀
			if( world._findBossMonsterIdx > 0 )
				continue;
						
			// 몬스터 아이디가 없으면 건너뜀
			if( world._findMonsterId == 0 )
				continue;
			
			// 남은 시간이 없으면 건너뜀
			if( world._findMonsterRemain.TotalSeconds <= 0 )
				continue;		
			
			reportCount++;
		}
		
		// 없으면 보이지 않게 함
		if(reportCount == 0)
		{
			// With no reports, the button is hidden; otherwise it is shown with the count.
			_monsterReport.SetActive(false);
			return;
		}
		
		// 보고서가 하나라도 있으면 표시
		if( reportCount > 0 )
		{
			_monsterReport.SetActive(true);				
			UILabel label = _monsterReport.transform.Find("Label").GetComponent<UILabel>();
			label.text = string.Format("{0}", reportCount);
		}		
	}
}
