/*
 * Builds and runs the tower floor-selection screen for whichever dimension type the global game
 * data holds. InitScene creates the root prefab and tooltips once. EnterScene then fills the top
 * bar, groups other players by floor, builds one DimensionFloor per table row and schedules the
 * post-entry effect queue. CheckEffect fills _effectList from global flags, and NextEffect shows
 * and removes one entry per call; the static NextShowEffect lets other code advance it. Selecting
 * a floor rebuilds the right-hand panel that StartBtn, SkipBtn and BattleStart read through
 * _selectFloor and _advantageSkill.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

// 魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ弴ｿｼ魹ｽ
public class DimensionTowerScene : SceneBase
{
	// Asset魹ｽﾎｷ魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ
	public GameObject _dimensionTowerRoot = null;

	// 魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ
	public static UISprite _spineTarget = null;

	// 魹ｽﾟｰ魹ｽ 魹ｽ炳ｽ
	public enum ShowEffect
	{
		HonorChange,
		TowerResult,
		OpenFloor,
	}
	
	/// <summary>
	/// Used as a first-in, first-out queue: CheckEffect appends in the fixed order HonorChange,
	/// TowerResult, OpenFloor, and NextEffect handles index 0 and then removes it.
	/// </summary>
	public List<ShowEffect> _effectList = new List<ShowEffect>();

	// Gold魹ｽ魹ｽ ﾇ･魹ｽ魹ｽ
	private UILabel _money = null;

	// AP 魹ｽ魹ｽ ﾇ･魹ｽ魹ｽ
	private UILabel _ticket = null;

	// AP 魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ ﾇ･魹ｽ魹ｽ
	private UILabel _ticketTime = null;

	// 魹ｽﾓｴ魹ｽ 魹ｽ魹ｽ魹ｽﾌｽ魹ｽ ﾄｨ魹ｽ魹ｽ
	private UIScrollView _scrollView = null;

	// 魹ｽﾓｴ魹ｽ 魹ｽ魹ｽ魹ｽ魹ｽ
	private UIGrid _grid = null;

	// 魹ｽ魹ｽ 魹ｽ魹ｽ魹ｽ魹ｽ
	private Dictionary<int, DimensionFloor> _floorList = new Dictionary<int, DimensionFloor>();

	// 魹ｽ魹ｽ 魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ
	private Transform _floorInfo = null;

	// ﾄｳ魹ｽ魹ｽ魹ｽ魹ｽ 魹ｽ魹ｽ魹ｽ魹ｽ 魹ｽ魹ｽ魹ｽ魹ｽ
	private GameObject _prefabFriendSet = null;

	// 魹ｽ魹ｽ魹ｽ魹ｽ ﾄｨ魹ｽ魹ｽ
	private UIScrollView _friendScrollView = null;

	// 魹ｽ魹ｽ魹ｽ魹ｽ 魹ｽ魹ｽ魹ｽ魹ｽ
	private UIGrid _friendGrid = null;
	
	// 魹ｽ魹ｽ魹ｽ魹ｽ ﾄｿ魹ｽ魹ｽ魹ｽ魹ｽ
	private Dictionary<int, List<GetDimensionGuildListPramOutPutData>> _nameList = new Dictionary<int, List<GetDimensionGuildListPramOutPutData>>();

	// 魹ｽ魹ｽ魹ｽ魹ｽ
	private GameObject _reward = null;
	
	// 魹ｽﾟｰ魹ｽ 魹ｽﾑｾ魹ｽ魹ｽ魹ｽ 魹ｽ魹ｽ魹ｽ魹ｽ魹ｽﾌｴ魹ｽ 魹ｽ魹ｽ魹ｽ魹ｽ 魹ｽﾌｹ魹ｽ魹ｽ魹ｽ ﾅｬ魹ｽ魹ｽ魹ｽ魹ｽ 
	private GameObject _skipBtn = null;
	
	// Skill 魹ｽ魹ｽ魹ｽ魹ｽﾆｾ 
	private SkillCardToolTip _skillToolTip = null;

	// Item 魹ｽ魹ｽ魹ｽ魹ｽﾆｾ 
	private ItemCardToolTip _itemToolTip = null;

	// 魹ｽﾌｺ魹ｽﾆｮ 魹ｽ魹ｽ 
	private DesignDimensionEvent _designDimensionEvent = null;
	/// <summary>
	/// Assigned only in EnterScene when the current type is not Event; while it is null,
	/// UpdateEventTowerTime returns at once, so no countdown is drawn on the event tower.
	/// </summary>
	private UILabel _eventTowerTime = null;

	// 魹ｽﾊｱ魹ｽ魹ｽ魹ｽ
	private bool _init = false;
	/// <summary>
	/// Update adds Time.deltaTime here, and once the sum passes _refreshTime (one second) it
	/// redraws the top bar and the event countdown and resets the sum to zero.
	/// </summary>
	private float _time = 0.0f;
	private float _refreshTime = 1.0f;

	// 魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ 魹ｽ魹ｽ 魹ｽ魹ｽ魹ｽ魹ｽ
	private DimensionFloor _selectFloor = null;

	// 魹ｽ魹ｽ緻ｳ魹ｽ魹ｽ 魹ｽ魹ｽ魹ｽﾐｱ魹ｽ
	private int _advantageSkill = 0;

	//---------------------------------------------------------------------------------------------------
	// 魹ｽﾊｱ魹ｽﾈｭ
	//---------------------------------------------------------------------------------------------------
	public override void InitScene()
	{
		InitSceneStart();

		GameObject prefab = ResManager.GetObject( "DimensionTower/", "Prefab_DimensionTowerScene" );
		_dimensionTowerRoot = NGUITools.AddChild( _root, prefab );
		_dimensionTowerRoot.name = "DimensionTowerScene";

		// ﾄｳ魹ｽ魹ｽ魹ｽ魹ｽ 魹ｽ魹ｽ魹ｽ魹ｽ ﾇｮ魹ｽ魹ｽ魹ｽ魹ｽ
		_prefabFriendSet = ResManager.GetObject( "DimensionTower/", "Prefab_DimensionFriendSet" );
		// Kept in a static field; InitFloor gives it to the top decoration's TargetRenderQChanger
		// components, and SelectFloor gives it to each monster ObjectSpine as their render-queue
		// target.
		_spineTarget = _dimensionTowerRoot.transform.Find( "TopInfo" ).Find( "Background" ).GetComponent<UISprite>();

		SceneDirector.BuildButtonMessage( _dimensionTowerRoot, this, "Message" );
		
		_skillToolTip = _dimensionTowerRoot.gameObject.AddComponent<SkillCardToolTip>();
		// The skill tooltip's depth is raised by a fixed 20000 here, while the item tooltip's
		// depth is raised later in SelectFloor by the TopInfo panel depth.
		_skillToolTip._panelDepth += 20000;
		
		_itemToolTip = _dimensionTowerRoot.AddComponent<ItemCardToolTip>();
		
		// _reward and _skipBtn are always toggled opposite each other in SelectFloor: a cleared
		// floor shows the skip button, and an uncleared floor shows the first-clear reward.
		_reward = _dimensionTowerRoot.transform.Find( "RightInfo" ).Find( "Reward" ).gameObject;
		_skipBtn = _dimensionTowerRoot.transform.Find( "RightInfo" ).Find( "SkipBtn" ).gameObject;

		InitSceneEnd();
	}


	//---------------------------------------------------------------------------------------------------
	// 魹ｽ魹ｽ魹ｽ魹ｽ ﾇ･魹ｽ魹ｽ
	//---------------------------------------------------------------------------------------------------
	public override void EnterScene()
	{
		EnterSceneStart();

		// 魹ｽ魹ｽ魹ｽ忍ｵ｡魹ｽ魹ｽ
		SoundManager.Instance.PlayBGM( Sound.BGM___BG_Lobby );
		
		// May be null when the table has no event row; every later use checks for null, which
		// keeps the default title and background and hides the event tower button.
		_designDimensionEvent = TableManager.Instance.FindDimensionEvent();
		
		UILabel title		= _dimensionTowerRoot.transform.Find( "TopInfo" ).Find( "Title" ).GetComponent<UILabel>();
		UISprite resource 	= _dimensionTowerRoot.transform.Find( "TopInfo" ).Find( "Ticket" ).GetComponent<UISprite>();
		// Only dm1 and Event swap the ticket icon; any other type keeps the prefab's sprite.
		if( Global.Instance._GameData._curDimensionType == DesignDimension.Type.dm1 )
		{
			resource.spriteName = "resourceicon-dkey";
		}
		
		if( Global.Instance._GameData._curDimensionType == DesignDimension.Type.Event )
		{
			resource.spriteName = "resourceicon-eventdkey";
			if( null != _designDimensionEvent )
				title.text = TableManager.String( _designDimensionEvent._name );
		}

		// 魹ｽ憙｣ｽ魹ｽ魹ｽ魹ｽ魹ｽﾇｸ魹ｽ魹ｽ魹ｽ
		_money = _dimensionTowerRoot.transform.Find( "TopInfo" ).Find( "Gold" ).Find( "Count" ).GetComponent<UILabel>();
		_ticket = _dimensionTowerRoot.transform.Find( "TopInfo" ).Find( "Ticket" ).Find( "Count" ).GetComponent<UILabel>();
		_ticketTime = _dimensionTowerRoot.transform.Find( "TopInfo" ).Find( "Ticket" ).Find( "Time" ).GetComponent<UILabel>();

		// 魹ｽ魹ｽ魹ｽ魹ｽ ﾇ･魹ｽ魹ｽ魹ｽﾏｱ魹ｽ
		_floorInfo = _dimensionTowerRoot.transform.Find( "RightInfo" );

		// 魹ｽ魹ｽ魹ｽ魹ｽ 魹ｽ魹ｽ魹ｽ魹ｽ 魹ｽ魹ｽ魹ｽ魹ｽﾈｭ
		_friendScrollView = _floorInfo.Find( "FriendsInfo" ).Find( "ScrollView" ).GetComponent<UIScrollView>();
		_friendGrid = _friendScrollView.transform.Find( "Grid" ).GetComponent<UIGrid>();

		// 魹ｽ魹ｽ魹ｽ魹ｽﾆｮ魹ｽ魹ｽ 魹ｽ魹ｽ魹ｽ 魹ｽ魹ｽ魹ｽﾘｳ魹ｽ魹ｽ魹ｽ
		if( Global.Instance._GameData._curDimensionType == DesignDimension.Type.Event )
		{
			_floorInfo.Find( "FriendsInfo" ).gameObject.SetActive( false );
		}
		
		// 魹ｽ魹ｽ魹ｽ魹ｽ 魹ｽ魹ｽ魹ｽﾚｵ魹ｽ 魹ｽ豬｣
		List<GetDimensionGuildListPramOutPutData> list = null;
		// Groups guild members by floor, skipping the local user by name. Keys are element._floor
		// + 1 so they match the stage numbers used by _floorList and SelectFloor; for example, a
		// member with _floor 4 is listed under stage 5. An existing list is fetched, removed and
		// re-added after the append, so each key ends up with one list holding all of its members.
		foreach( GetDimensionGuildListPramOutPutData element in Global.Instance._GameData._dimensionGuildList )
		{
			if( element._name.Equals( Global.Instance._GameData._userName ) )
				continue;
			
			if( _nameList.ContainsKey( element._floor + 1 ) )
			{
				_nameList.TryGetValue( element._floor + 1, out list );
				_nameList.Remove( element._floor + 1 );
			}
			else
			{
				list = new List<GetDimensionGuildListPramOutPutData>();
			}
			
			list.Add( element );
			_nameList.Add( element._floor + 1, list );
		}

		// Must come after the three top-bar labels above are found, because UpdateTopInfo writes
		// to them.
		UpdateTopInfo();

		// 魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ 魹ｽ魹ｽ魹ｽ魹ｽ
		InitFloor();
		
		Transform eventTower = _dimensionTowerRoot.transform.Find( "TopInfo" ).Find( "EventTowerButton" );
		Transform basicTower = _dimensionTowerRoot.transform.Find( "TopInfo" ).Find( "BasicTowerButton" );
		
		// The event button shows only on the dm1 tower and only when an event row exists; the
		// basic tower button shows only on the Event tower.
		eventTower.gameObject.SetActive( Global.Instance._GameData._curDimensionType == DesignDimension.Type.dm1 );
		if( null == _designDimensionEvent )
			eventTower.gameObject.SetActive( false );

		basicTower.gameObject.SetActive( Global.Instance._GameData._curDimensionType == DesignDimension.Type.Event );

		// On the Event tower the scene background is replaced with the event's own atlas sprite.
		if( Global.Instance._GameData._curDimensionType != DesignDimension.Type.Event )
		{
			_eventTowerTime = eventTower.Find( "TimeLabel" ).GetComponent<UILabel>();		
			UpdateEventTowerTime();
		}
		else
		{
			if( null != _designDimensionEvent )
			{
				resource	= _dimensionTowerRoot.transform.Find( "Background" ).GetComponent<UISprite>();
				resource.atlas = ResManager.GetAtlas( _designDimensionEvent._folder, _designDimensionEvent._atlas );
				resource.spriteName = _designDimensionEvent._image;
			}
		}

		// CheckEffect runs after 0.4 s, later than the 0.1 s FirstSelectFloor that InitFloor
		// scheduled, so a floor is already selected before the first effect appears.
		Invoke( "CheckEffect", 0.4f );

		Tutorial.CheckTutorial( DesignTutorial.Group.DimensionTower_First, null );

		// Update stays inert until this point, after every label it refreshes has been found.
		_init = true;
		
		// When auto-play is on, the auto popup opens here; CheckEffect and NextEffect later look
		// it up to decide between showing results and continuing the battle loop.
		if( true == Global.Instance._GameData._isAutoDimensionPlay )
		{
			PopupDimensionTowerAuto popup = PopupManager.Instance.Show<PopupDimensionTowerAuto>( PopupManager.PopupType.DimensionTowerAuto, Define.PopupAnimation.None, false );
			popup.InitPopup( PopupDimensionTowerAuto.Type.Normal );
		}

		EnterSceneEnd();
	}


	//---------------------------------------------------------------------------------------------------
	// 魹ｽ魹ｽ魹ｽ魹ｽ
	//---------------------------------------------------------------------------------------------------
	public void CheckEffect()
	{
		if( Global.Instance._GameData._isHonorChange )
		{
			_effectList.Add( ShowEffect.HonorChange );
		}

		// When a run result is pending and the auto popup is open, the reward list is dropped
		// without a result popup; otherwise a TowerResult entry is queued. _isDimension is cleared
		// either way, so each result is handled once.
		if( Global.Instance._GameData._isDimension )
		{
			PopupDimensionTowerAuto popupScript = PopupManager.Instance.GetPopupScript<PopupDimensionTowerAuto>( PopupManager.PopupType.DimensionTowerAuto );
			if( null != popupScript )
			{
				Global.Instance._GameData._dimensionRewardList.Clear();
			}
			else
			{
				_effectList.Add( ShowEffect.TowerResult );
			}

			Global.Instance._GameData._isDimension = false;
		}

		// A positive _openDimensionFloor queues the unlock effect; OpenFloorEffect or a failed
		// ShowResult sets it back to zero.
		if( 0 < Global.Instance._GameData._openDimensionFloor )
		{
			_effectList.Add( ShowEffect.OpenFloor );
		}

		Invoke( "NextEffect", 0.2f );
	}


	//---------------------------------------------------------------------------------------------------
	// 魹ｽﾚｵ魹ｽ魹ｽ
	//---------------------------------------------------------------------------------------------------
	public void NextEffect()
	{
		// An empty queue ends the chain; if the auto popup is open, its GotoBattle method is
		// invoked after 2 s to continue the auto loop.
		if( 0 == _effectList.Count )
		{
			PopupDimensionTowerAuto popupScript = PopupManager.Instance.GetPopupScript<PopupDimensionTowerAuto>( PopupManager.PopupType.DimensionTowerAuto );
			if( null != popupScript )
			{
				popupScript.Invoke( "GotoBattle", 2.0f );
			}
			return;
		}

		// Only the head entry is handled per call; nothing here schedules the next one, so the
		// queue advances only when NextEffect is called again, for example through NextShowEffect.
		ShowEffect effect = _effectList[0];

		switch( effect )
		{
		case ShowEffect.HonorChange :
			PopupRankUp popup = PopupManager.Instance.Show<PopupRankUp>( PopupManager.PopupType.RankUp, Define.PopupAnimation.None, false );
			// The first-honor flag is handed to the popup and both honor flags are then cleared,
			// so the rank-up popup shows once.
			popup.HonorChange( Global.Instance._GameData._isFirstHonorUp );
			Global.Instance._GameData._isFirstHonorUp = false;
			Global.Instance._GameData._isHonorChange = false;
			break;
		case ShowEffect.TowerResult :
			ShowResult();
			break;
		case ShowEffect.OpenFloor :
			OpenFloorEffect();
			break;			
		}

		_effectList.RemoveAt( 0 );
	}


	//---------------------------------------------------------------------------------------------------
	// ﾅｸ魹ｽ魹ｽ魹ｽ魹ｽ 魹ｽ魹ｽ魹ｽ魹ｽ 魹ｽﾐｱ箙｡魹ｽ魹ｽ 魹ｽ魹ｽ魹ｽ魹ｽ 魹ｽﾚｵ魹ｽ魹ｽﾖｱ魹ｽ
	//---------------------------------------------------------------------------------------------------
	public static void NextShowEffect()
	{
		// Does nothing when the active scene is not a DimensionTowerScene, so it can be called
		// from anywhere without a scene check.
		DimensionTowerScene script = SceneDirector.GetCurScene() as DimensionTowerScene;
		if( null != script )
		{
			script.Invoke( "NextEffect", 0.1f );
		}
	}


	//---------------------------------------------------------------------------------------------------
	// 魹ｽ魹ｽ魹ｽ魹ｽ
	//---------------------------------------------------------------------------------------------------
	public void ShowResult()
	{
		// 魹ｽ魹ｽ魹ｽ魹ｽ
		if( 1 > Global.Instance._GameData._dimensionRewardList.Count )
		{
			// An empty reward list counts as a failure; zeroing _openDimensionFloor here means an
			// OpenFloor entry queued after this one finds nothing to open.
			Global.Instance._GameData._openDimensionFloor = 0;

			PopupDimensionFail popup = PopupManager.Instance.Show<PopupDimensionFail>( PopupManager.PopupType.DimensionFail, Define.PopupAnimation.Open, true );
			popup.InitPopup();
		}
		// 魹ｽ魹ｽ魹ｽ魹ｽ
		else
		{
			PopupDimensionRewardGet popup = PopupManager.Instance.Show<PopupDimensionRewardGet>( PopupManager.PopupType.DimensionRewardGet, Define.PopupAnimation.Open, true );
			// On success the popup receives the first-clear flag; after either popup, both that
			// flag and the reward list are reset.
			popup.InitPopup( Global.Instance._GameData._dimensionFirstFloor );
		}

		Global.Instance._GameData._dimensionFirstFloor = false;
		Global.Instance._GameData._dimensionRewardList.Clear();
	}


	//---------------------------------------------------------------------------------------------------
	// 魹ｽ魹ｽ 魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ 魹ｽ魹ｽ魹ｽ魹ｽ 魹ｽﾞｱ魹ｽ
	//---------------------------------------------------------------------------------------------------
	public List<GetDimensionGuildListPramOutPutData> GetFloorFriends( short floor )
	{
		// Returns the stored list object itself for a floor with members, or a new empty list
		// otherwise, so the result is never null; the short floor is widened to the int key.
		List<GetDimensionGuildListPramOutPutData> list = null;
		if( _nameList.ContainsKey( floor ) )
		{
			_nameList.TryGetValue( floor, out list );
		}
		else
		{
			list = new List<GetDimensionGuildListPramOutPutData>();
		}
		
		return list;
	}



	#region 魹ｽ魹ｽ魹ｽﾌｾ魹ｽ
	//---------------------------------------------------------------------------------------------------
	// 魹ｽ魹ｽ魹ｽ魹ｽ 魹ｽ魹ｽ魹ｽ魹ｽ
	//---------------------------------------------------------------------------------------------------
	private void InitFloor()
	{
		// All children of Effect are first passed to Util.ActiveChild with false, and then only
		// the child named after the type plus "_effect" is activated; for example, the Event type
		// enables "Event_effect".
		Transform effectParent = _dimensionTowerRoot.transform.Find( "Effect" );
		Util.ActiveChild( effectParent, false );
		effectParent.Find( Global.Instance._GameData._curDimensionType.ToString() + "_effect" ).gameObject.SetActive( true );

		// 魹ｽﾓｴ魹ｽ 魹ｽ魹ｽ魹ｽﾌｽ魹ｽ ﾄｨ魹ｽ魹ｽ
		_scrollView = _dimensionTowerRoot.transform.Find( "Tower" ).Find( "ScrollView" ).GetComponent<UIScrollView>();

		// 魹ｽﾓｴ魹ｽ 魹ｽ魹ｽ魹ｽ魹ｽ
		_grid = _scrollView.transform.Find( "Grid" ).GetComponent<UIGrid>();

		// 魹ｽ魹ｽ魹ｽ魹ｽ 魹ｽ魹ｽ魹ｽ魹ｽ
		GameObject prefabTopFloor = null;
		GameObject prefabBottomFloor = null;

		// Types other than dm1 and Event leave both decoration prefabs null.
		if( Global.Instance._GameData._curDimensionType == DesignDimension.Type.dm1 )
		{
			prefabTopFloor = ResManager.GetObject( "DimensionTower/", "Prefab_TowerDeco" );
			prefabBottomFloor = ResManager.GetObject( "DimensionTower/", "Prefab_Tower_End" );
		}
		else if( Global.Instance._GameData._curDimensionType == DesignDimension.Type.Event )
		{
			prefabTopFloor = ResManager.GetObject( "DimensionTower/", "Prefab_TowerDeco_1" );
			prefabBottomFloor = ResManager.GetObject( "DimensionTower/", "Prefab_Tower_End_1" );
		}
		
		GameObject prefab = ResManager.GetObject( "DimensionTower/", "Prefab_TowerSet" );
		GameObject Set = null;

		DimensionFloor script = null;

		// 魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ 魹ｽﾞｱ魹ｽ
		Dictionary<short, DesignDimension> list = TableManager.Instance.GetDimensionList( Global.Instance._GameData._curDimensionType );

		Set = NGUITools.AddChild( _grid.gameObject, prefabTopFloor );
		Set.name = "DecoTop";
		
		// Includes inactive children (true) and applies only to the top decoration, pointing each
		// changer at _spineTarget with an offset of -1.
		TargetRenderQChanger[] changer = Set.GetComponentsInChildren<TargetRenderQChanger>( true );
		for( int loop = 0; loop < changer.Length; ++loop )
			changer[loop].SetTarget( _spineTarget, -1 );

		// One DimensionFloor per table row, keyed by _stage in _floorList; Dictionary.Add throws
		// if two rows share a stage.
		foreach( DesignDimension element in list.Values )
		{
			Set = NGUITools.AddChild( _grid.gameObject, prefab );
			Set.name = "Floor" + element._stage;
			script = Set.AddComponent<DimensionFloor>();
			script.InitFloor( element );
			_floorList.Add( element._stage, script );
		}

		Set = NGUITools.AddChild( _grid.gameObject, prefabBottomFloor );
		Set.name = "DecoBottom";

		// The grid is repositioned only after the top decoration, all floors and the bottom
		// decoration are added, and then the scroll view is reset to match.
		_grid.Reposition();
		_scrollView.ResetPosition();

		Invoke( "FirstSelectFloor", 0.1f );
	}


	private void FirstSelectFloor()
	{
		DimensionFloor floor = null;
		
		// Zero means no remembered floor, so the default is one above the highest cleared floor.
		// The value is then clamped to the floor count; with 30 floors and floor 30 cleared, 31
		// becomes 30.
		if( 0 == Global.Instance._GameData._lastDimensionFloor )
		{
			Global.Instance._GameData._lastDimensionFloor = Global.Instance._GameData._dimensionLastFloor + 1;
		}

		if( Global.Instance._GameData._lastDimensionFloor > _floorList.Count )
		{
			Global.Instance._GameData._lastDimensionFloor = _floorList.Count;		
		}
		
 		// The lookup assumes stages run from 1 to Count; if it misses, nothing is selected and
 		// StartBtn and SkipBtn stay ignored because _selectFloor remains null.
 		if( _floorList.TryGetValue( Global.Instance._GameData._lastDimensionFloor, out floor ) )
 		{
 			SelectFloor( floor );
 		}
	}


	//---------------------------------------------------------------------------------------------------
	// 魹ｽﾟｰ魹ｽ ﾇ･魹ｽ魹ｽ ﾄｳ魹ｽ魹ｽ 魹ｽ魹ｽ魹ｽ魹ｽ
	//---------------------------------------------------------------------------------------------------
	private void Update()
	{
		// Skips refreshing until EnterScene has found every label.
		if( false == _init )
			return;

		_time += Time.deltaTime;
		if( _time > _refreshTime )
		{
			UpdateTopInfo();
			UpdateEventTowerTime();
			_time = 0.0f;
		}
	}


	//---------------------------------------------------------------------------------------------------
	// 魹ｽ魹ｽ魹ｽ茱ｽ ﾇ･魹ｽ魹ｽ ﾈｱ魹ｽ魹ｽ 魹ｽ魹ｽﾈ｣
	//---------------------------------------------------------------------------------------------------
	public void UpdateTopInfo()
	{
		// 魹ｽ憙｣ｽ魹ｽ魹ｽ魹ｽ魹ｽﾇｸ魹ｽ魹ｽ魹ｽ
		_money.text = string.Format( "{0:N0}", Global.Instance._GameData._gold );

		int ap = Global.Instance._GameData._dimensionAP;
		// The ticket cap is parsed from the config string on every refresh; int.Parse throws if
		// the value is not numeric.
		int maxab = int.Parse( TableManager.GameConfig( "DIMENSION_MAXTICKET" ) );
		
		// AP 魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ ﾇ･魹ｽ魹ｽ
		if( ap < maxab )
		{
			_ticket.text = string.Format( "{0} [519BFFFF]/ {1}", ap, maxab );
			_ticketTime.text = string.Format( "{0:00}:{1:00}", Global.Instance._GameData._dimensionAPRemainTime.Minutes, Global.Instance._GameData._dimensionAPRemainTime.Seconds );
		}
		else
		{
			_ticket.text = string.Format( "[519BFFFF] {0} / {1}", ap, maxab );
			_ticketTime.text = TableManager.String( 64317 );
		}		
	}


	//---------------------------------------------------------------------------------------------------
	// 魹ｽ魹ｽ 魹ｽ魹ｽ魹ｽ魹ｽ 魹ｽ魹ｽ魹ｽ魹ｽ魹ｽﾘｼ魹ｽ 魹ｽﾟｰ魹ｽ ﾇ･魹ｽ魹ｽ魹ｽﾏｱ魹ｽ
	//---------------------------------------------------------------------------------------------------
	public void SelectFloor( DimensionFloor dimensionFloor )
	{
		// Stored for StartBtn, SkipBtn and BattleStart; only the matching floor gets Select(true),
		// and every other floor is deselected.
		_selectFloor = dimensionFloor;

		// 魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ 魹ｽ魹ｽ魹ｽ魹ｽ
		foreach( DimensionFloor element in _floorList.Values )
		{
			element.Select( element == dimensionFloor ? true : false );
		}

		Transform parent = null;
		UILabel label = null;

		// 魹ｽ魹ｽ魹ｽ魹ｽ 魹ｽ魹ｽ魹ｽ魹ｽ表魹ｽ魹ｽ 魹ｽﾖｾ魹ｽ魹ｽ魹ｽ
		label = _floorInfo.Find( "FloorLabel" ).GetComponent<UILabel>();
		label.text = string.Format(TableManager.String(64306),  dimensionFloor._designDimension._stage );

		// 魹ｽ魹ｽ魹ｽ魹ｽ 魹ｽ魹ｽ魹ｽ魹ｽ 魹ｽ魹ｽ魹ｽ魹ｽ
		int count = 0;
		// The friend list is rebuilt from _nameList for this stage, and count is the number of
		// rows added, which is zero when the stage has no key.
		Util.RemoveChild( _friendGrid.transform, true );

		if( _nameList.ContainsKey( dimensionFloor._designDimension._stage ) )
		{
			GameObject prefab = null;
			List<GetDimensionGuildListPramOutPutData> list = null;
			_nameList.TryGetValue( dimensionFloor._designDimension._stage, out list );
			foreach( GetDimensionGuildListPramOutPutData element in list )
			{
				prefab = NGUITools.AddChild( _friendGrid.gameObject, _prefabFriendSet );
				label = prefab.transform.Find( "Name" ).GetComponent<UILabel>();
				label.text = element._name;
				count++;
			}
		}

		// 魹ｽ魹ｽ魹ｽ魹ｽ 魹ｽ魹ｽ魹ｽ魹ｽ
		parent = _floorInfo.Find( "FriendsInfo" );
		label = parent.Find( "Count" ).GetComponent<UILabel>();
		label.text = count.ToString();

		_friendGrid.Reposition();
		_friendScrollView.ResetPosition();

		// 魹ｽﾟｰ魹ｽ 魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ
		parent = _floorInfo.Find( "MonsterInfo" );

		// 魹ｽ魹ｽ魹ｽ魹ｽ 魹ｽ魹ｽ魹ｽ魹ｽ
		UIGrid buffGrid = parent.FindChild( "BuffGrid" ).GetComponent<UIGrid>();
		Util.RemoveChild( buffGrid.transform, true );

		GameObject prefab2 = ResManager.GetObject( "Prefab/Object/", "Prefab_SkillCard" );
		// Adds one skill card per defense skill id that has a level-1 table row and skips ids
		// without one; the grid is hidden when no card was added.
		foreach( int element in _selectFloor._designDimension._defenseSkillID )
		{
			DesignSkill skill = TableManager.Instance.GetLevel1Skill( element );
			if( null == skill )
			{
				continue;
			}

			GameObject card = NGUITools.AddChild( buffGrid.gameObject, prefab2 );
			SkillCard script = card.GetComponent<SkillCard>();
			script.setCard( skill, BaseCard.CardType.Skill_Normal, false, _skillToolTip );
		}

		if( buffGrid.transform.childCount < 1 )
		{
			buffGrid.gameObject.SetActive( false );
		}
		else
		{
			buffGrid.gameObject.SetActive( true );
			buffGrid.Reposition();
		}

		// 魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ魹ｽﾒｾ魹ｽ魹ｽ魹ｽ
		label = parent.Find( "Desc" ).GetComponent<UILabel>();
		// A desc id of zero or less leaves the description empty.
		if( 0 < dimensionFloor._designDimension._desc )
		{
			label.text = TableManager.String( dimensionFloor._designDimension._desc );
		}
		else
		{
			label.text = string.Empty;
		}

		// 魹ｽ魹ｽ魹ｽ魹ｽ 魹ｽ魹ｽ魹ｽ魹ｽ
		parent = parent.Find( "SpinePosition" );

		GameObject spinePrefab = ResManager.GetObject( "SpineData/", "Prefab_ObjectSpine" );
		DesignMonster monster = null;
		ObjectSpine mosterSpine = null;
		// Monster i goes into child slot i of SpinePosition, which is cleared first, so the slot
		// count must be at least the monster count for GetChild to succeed.
		for( int loop = 0; loop < dimensionFloor._designDimension._monsterList.Count; ++loop )
		{
			Util.RemoveChild( parent.GetChild( loop ), true );

			monster = TableManager.Instance.GetMonster( dimensionFloor._designDimension._monsterList[ loop ] );
			if( null == monster )
			{
				continue;
			}

			mosterSpine = NGUITools.AddChild( parent.GetChild( loop ).gameObject, spinePrefab ).GetComponent<ObjectSpine>();
			mosterSpine.Init( monster._spineFolder, monster._spineData, ObjectSpine.Animation.idle, _spineTarget );
			mosterSpine.SetRenderQValue( -10 );
			mosterSpine.gameObject.AddComponent<PopupDungeonMonsterSpine>();
		}


		// 魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ 魹ｽﾟｰ魹ｽ魹ｽ魹ｽ
		short maxFail = 0;
		GetDimensionFloorListPramOutPutData floorData = new GetDimensionFloorListPramOutPutData();

		if( Global.Instance._GameData._dimensionFloorList.TryGetValue( dimensionFloor._designDimension._stage, out floorData ) )
		{
			maxFail = floorData._fail;
		}

		parent = _floorInfo.Find( "FailInfo" );
		label = parent.Find( "Count" ).GetComponent<UILabel>();
		label.text = maxFail.ToString();

		label = parent.Find( "FailSkillDesc" ).GetComponent<UILabel>();
		_advantageSkill = TableManager.Instance.GetDimensionAdvantageSkill( maxFail );
		if( 0 < _advantageSkill )
		{
			// The description shown is that of level 1 of the advantage skill.
			DesignSkill skill = TableManager.Instance.GetSkill( _advantageSkill, 1 );
			label.text = skill.FunctionDescription();
		}
		else
		{
			label.text = string.Empty;
		}

		// 魹ｽ魹ｽ魹ｽ魹ｽ 魹ｽﾟｰ魹ｽ魹ｽ魹ｽ
		parent = _reward.transform.Find( "ItemCard" );
		Util.RemoveChild( parent, true );

		int itemType = dimensionFloor._designDimension._firstRewardType;
		long itemValue = dimensionFloor._designDimension._firstRewardValue;

		bool isClear = false;

		// ﾅｬ魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ 魹ｽ魹ｽ魹ｽ魹ｽ 魹ｽﾙｸ魹ｽ魹ｽ魹ｽ魹ｽ 魹ｽﾙｸ魹ｽ魹ｽ魹ｽ
		if( Global.Instance._GameData._dimensionLastFloor >= dimensionFloor._designDimension._stage )
		{
			isClear = true;
		}

		if( true == isClear )
		{
			itemType = dimensionFloor._designDimension._rewardType;
			itemValue = dimensionFloor._designDimension._rewardValue;
		}

		// An item type of zero or less leaves the reward slot empty.
		if( 0 < itemType )
		{
			GameObject prefab3 = ResManager.GetObject( "Prefab/Object/", "Prefab_ItemCard" );
			GameObject card = NGUITools.AddChild( parent.gameObject, prefab3 );
			ItemCard script = card.GetComponent<ItemCard>();

			Item item = new Item();
			item._designId = itemType;
			item._count = itemValue;
			item._isCondition = true;

			_itemToolTip._panelDepth += _dimensionTowerRoot.transform.Find( "TopInfo" ).GetComponent<UIPanel>().depth;
			
			script.setCard( item, BaseCard.CardType.Item_Normal, false, _itemToolTip );
		}

		label = _reward.transform.Find( "Label" ).GetComponent<UILabel>();
		if( true == isClear )
		{
			label.text = TableManager.String( 64315 );
		}
		else
		{
			label.text = TableManager.String( 64310 );
		}

		// Ability 魹ｽﾖｰ魹ｽ
		_floorInfo.Find( "Clear" ).gameObject.SetActive( isClear );

		// SkipBtn魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ 魹ｽ魹ｽ魹ｽ魹ｽ ﾇ･魹ｽ魹ｽ魹ｽﾏｱ魹ｽ
		_skipBtn.SetActive( isClear );
		_reward.SetActive( !( isClear ) );
	}


	//---------------------------------------------------------------------------------------------------
	// 魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ 魹ｽﾟｰ魹ｽ
	//---------------------------------------------------------------------------------------------------
	public void OpenFloorEffect()
	{
		// 魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ魹ｽﾈｾ魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ
		if( 0 == Global.Instance._GameData._openDimensionFloor )
			return;

		DimensionFloor script = null;

		// Plays the unlock animation only if that floor exists, and clears the pending value in
		// both cases so it is not replayed.
		if( _floorList.TryGetValue( Global.Instance._GameData._openDimensionFloor, out script ) )
		{
			script.OpenEffect();
		}

		Global.Instance._GameData._openDimensionFloor = 0;
	}

	#endregion

	

	#region 魹ｽﾗｼ魹ｽ
	//---------------------------------------------------------------------------------------------------
	// 魹ｽﾞｼ魹ｽ魹ｽ魹ｽ
	//---------------------------------------------------------------------------------------------------
	private void Message( UIButton btn )
	{
		// Closing resets the remembered floor and the tower type to dm1 before returning to World,
		// so the next visit opens the basic tower with the default floor.
		if( btn.gameObject.name.Equals("Close") )
		{
			Global.Instance._GameData._lastDimensionFloor = 0;
			Global.Instance._GameData._curDimensionType = DesignDimension.Type.dm1;
			SceneDirector._loadingType = SceneDirector.LoadingType.Fade;
			SceneDirector.ChangeScene("World");
		}
		else if( btn.gameObject.name.Equals("StartBtn") )
		{
			if( null == _selectFloor )
				return;
			
			BattleStart();
		}
		else if( btn.gameObject.name.Equals( "SkipBtn" ) )
		{
			if( null == _selectFloor )
				return;

			// Skipping needs at least one ticket; otherwise the message 53694 is shown and no
			// popup opens.
			if( 1 > Global.Instance._GameData._dimensionAP )
			{
				InstanceMsg.Instance.AddMsg( 53694, InstanceMsg.Position.Top, 1.0f );
				return;
			}

			PopupDimensionTowerAutoCount popup = PopupManager.Instance.Show<PopupDimensionTowerAutoCount>( PopupManager.PopupType.DimensionTower_AutoCount, Define.PopupAnimation.Open, true );
			popup.InitPopup( _selectFloor._designDimension._id, PopupDimensionTowerAutoCount.Type.Skip );
		}
		else if( btn.gameObject.name.Equals( "EventTowerButton" ) )
		{
			// An expired event shows the end message and keeps the current scene; OnEndEventTower
			// then handles the switch.
			if( CheckEndEventTower() )
				return;

			// Switching reloads this same scene with the other type; the remembered floor is reset
			// so FirstSelectFloor picks the default again.
			Global.Instance._GameData._lastDimensionFloor = 0;

			// 魹ｽ魹ｽ魹ｽﾌｺ魹ｽﾆｮ 魹ｽ魹ｽ 魹ｽ魹ｽﾈｯ
			Global.Instance._GameData._curDimensionType = DesignDimension.Type.Event;
			SceneDirector._loadingType = SceneDirector.LoadingType.Fade;
			SceneDirector.ChangeScene("DimensionTower");
		}
		else if( btn.gameObject.name.Equals( "BasicTowerButton" ) )
		{
			Global.Instance._GameData._lastDimensionFloor = 0;

			// 魹ｽ魹ｽ魹ｽﾌｺ魹ｽﾆｮ 魹ｽ魹ｽ 魹ｽ魹ｽﾈｯ
			Global.Instance._GameData._curDimensionType = DesignDimension.Type.dm1;
			SceneDirector._loadingType = SceneDirector.LoadingType.Fade;
			SceneDirector.ChangeScene("DimensionTower");
		}
	}

	
	//---------------------------------------------------------------------------------------------------
	// ﾅｸ魹ｽﾓｿ魹ｽ魹ｽ魹ｽ 魹ｽﾎｿ魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ 魹ｽ魹ｽ魹ｽ魹ｽﾈｭ魹ｽ魹ｽ 魹ｽﾑｾ魹ｽﾝｱ魹ｽ( ﾆｴ魹ｽ魹ｽ魹ｽﾙｵ魹ｽ 魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ 魹ｽ魹ｽ魹ｽ魹ｽ魹ｽﾐｾ魹ｽ魹ｽ魹ｽ魹ｽ. )
	//---------------------------------------------------------------------------------------------------
	private void BattleStart()
	{
		PopupBattle popup = PopupManager.Instance.Show<PopupBattle>( PopupManager.PopupType.Battle, Define.PopupAnimation.Open, true );
		
		// The monster ids are copied into a new list; the advantage skill is passed as a
		// one-element list, or null when there is none, and the defense skills are always passed.
		List<int> list = new List<int>();
		list.AddRange( _selectFloor._designDimension._monsterList );		

		if( 0 < _advantageSkill )
		{
			List<int> skill = new List<int>();
			skill.Add( _advantageSkill );
			popup.InitPopup( _selectFloor._designDimension._id, list, Battle.BattleType.Battle_DimensionTower, 0, 0, 0, 0, 0, skill, _selectFloor._designDimension._defenseSkillID );
		}
		else
		{
			popup.InitPopup( _selectFloor._designDimension._id, list, Battle.BattleType.Battle_DimensionTower, 0, 0, 0, 0, 0, null, _selectFloor._designDimension._defenseSkillID );
		}
	}


	//---------------------------------------------------------------------------------------------------
	// 魹ｽﾈｵ魹ｽ魹ｽﾌｵ魹ｽ 魹ｽﾚｷ魹ｽ魹ｽ魹ｽ魹ｽﾆｰ ﾃｳ魹ｽ魹ｽ.
	//---------------------------------------------------------------------------------------------------
	public override bool AndroidBackButton()
	{
		// Runs the Close button's first onClick delegate, so the back key follows the same path as
		// tapping Close, and returns true.
		UIButton button = _dimensionTowerRoot.transform.Find( "TopInfo" ).FindChild( "Close" ).GetComponent<UIButton>();
		button.onClick[0].Execute();
		return true;
	}

	private void UpdateEventTowerTime()
	{
		if( null == _eventTowerTime )
			return;

		if( null == _designDimensionEvent )
		{
			_eventTowerTime.transform.parent.gameObject.SetActive( false );
		}
		else
		{
			_eventTowerTime.transform.parent.gameObject.SetActive( true );

			// The current time is taken as UTC plus 9 hours, and _endDate is compared on that
			// basis. Over 86400 s shows whole days, over 3600 s whole hours, and over 60 s whole
			// minutes: 90000 s shows 1 with string 59906, and 7200 s shows 2 with string 59907.
			// Anything else, including a negative difference, shows 0 minutes.
			System.DateTime curTime = System.DateTime.UtcNow.AddHours( 9 );
			System.TimeSpan diff = _designDimensionEvent._endDate - curTime;
			if( diff.TotalSeconds > 86400 )
				_eventTowerTime.text = string.Format( TableManager.String( 59906 ), (int)(diff.TotalSeconds/86400) );
			else if( diff.TotalSeconds > 3600 )
				_eventTowerTime.text = string.Format( TableManager.String( 59907 ), (int)(diff.TotalSeconds/3600) );
			else if( diff.TotalSeconds > 60 )
				_eventTowerTime.text = string.Format( TableManager.String( 59908 ), (int)(diff.TotalSeconds/60) );
			else
				_eventTowerTime.text = string.Format( TableManager.String( 59908 ), 0 );
		}
	}
	
	public bool CheckEndEventTower()
	{
		// Returns false when there is no event row, which lets the caller proceed.
		if( null == _designDimensionEvent )
			return false;

		System.DateTime curTime = System.DateTime.UtcNow.AddHours( 9 );
		// Past the end date, the message box 53695 opens with OnEndEventTower as its callback, and
		// true tells the caller to stop.
		if( curTime > _designDimensionEvent._endDate )
		{
			// 魹ｽﾏｴ魹ｽ魹ｽ魹ｽ ﾄｫ魹ｽ魹ｽ魹ｽ魹ｽﾆｰ魹ｽ魹ｽ 魹ｽﾊｿ魹ｽ魹ｽ魹ｽ魹ｽ魹ｽ
			MsgBox.Instance.Show( MsgBox.MSGBOXTYPE.MsgBox_One, 53695, OnEndEventTower );
			return true;
		}
		
		return false;
	}

	public void OnEndEventTower( GameObject popupObj, UIButton btn )
	{
		// Called from the end-of-event message box: it resets to the dm1 tower, reloads this
		// scene, and then closes the box.
		Global.Instance._GameData._lastDimensionFloor = 0;
		Global.Instance._GameData._curDimensionType = DesignDimension.Type.dm1;
		SceneDirector._loadingType = SceneDirector.LoadingType.Fade;
		SceneDirector.ChangeScene("DimensionTower");
		
		MsgBox.Instance.Close( popupObj );
	}


	#endregion



	#region ﾈ｣ﾃ｢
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
	#endregion
}
