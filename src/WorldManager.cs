/*
 * Drives the world map: Awake calls InitWorld, which caches the map transforms, wires button
 * clicks to Message, registers every CompWorld by world id and initializes the town, dimension
 * tower, cube and other-world objects. The id dictionary is the shared state the many Update and
 * effect methods use to reach one world or all of them. Each frame refreshes the town report
 * marker and, outside expeditions, asks the server to recalculate suppressors at most once per
 * minute. Delayed Invoke calls restore the saved map position and play queued open effects after
 * setup.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class WorldManager : MonoBehaviour
{
	/// <summary>
	/// Position applied by ResetWorldPosition; starts as the map's scene position and can be
	/// replaced by SetWorldPosition before that runs.
	/// </summary>
	private Vector3 _worldResetPosition;
	
	private Transform _worldRoot;
	private Transform _world;

	private Transform _townReport;
	private GameObject _townReportProgress;
	private UISprite _townReportProgressSprite;
	private GameObject _townReportComplete;

	private CompTown _compTown;
	/// <summary>
	/// Every CompWorld found under the map, keyed by its _worldID; filled once in SetupWorld.
	/// </summary>
	private Dictionary<int, CompWorld> _dicCompWorldList = new Dictionary<int, CompWorld>();

	private CompDimensionTower _compDimensionTower = null;
	private CompDimensionCube _compDimensionCube = null;

	private CompGoOtherWorld _compGoOtherWorld = null;

	/// <summary>
	/// Set at the end of UpdateReport, so Update only refreshes the report after the first full
	/// update.
	/// </summary>
	private bool isReportInit = false;

	/// <summary>
	/// World ids waiting for an open effect; OpenEffect plays and empties them.
	/// </summary>
	public List<int> _opeenEffectList = new List<int>();
	
	void Awake()
	{
		InitWorld();

		// InitWorld has already scheduled ResetWorldPosition, so storing the saved position here
		// before it fires moves the map there; expeditions keep the scene position and scale.
		if (false == Global.Instance._GameData._expeditionInfo._isExpedition && Vector3.zero != Global.Instance._GameData._lastWorldPos)
			SetWorldPosition(Global.Instance._GameData._lastWorldPos);
		if (false == Global.Instance._GameData._expeditionInfo._isExpedition && 0 < Global.Instance._GameData._lastWorldScale)
			SetWorldScale(Global.Instance._GameData._lastWorldScale);
	}

	private int prevCampCheckSeconds = -1;
	/// <summary>
	/// Truncated Time.time of the last suppressor request; -1 means none has been sent.
	/// </summary>
	private int prevSuppressorCheckSeconds = -1;
	void Update()
	{
		if (isReportInit)
		{
			UpdateReport();
		}


		//국가기관 수색 업데이트요청
		RequestUpdateSuppressor();
	}

	public void InitWorld()
	{
		_worldRoot = transform.FindChild("WorldRoot");

		_world = _worldRoot.FindChild("World");

		// Captured before anything moves the map so ResetWorldPosition can restore it.
		_worldResetPosition = _world.transform.localPosition;

		_townReport = _world.FindChild("Town").FindChild("Report");

		_townReportProgress = _townReport.FindChild("Progress").gameObject;
		_townReportProgressSprite = _townReportProgress.transform.FindChild("Foreground").GetComponent<UISprite>();
		_townReportComplete = _townReport.FindChild("Complete").gameObject;

		SceneDirector.BuildButtonMessage(_world.gameObject, this,"Message");

		SetupWorld();
		// Runs once here so the report state is correct before the first frame and isReportInit
		// becomes true.
		UpdateReport();

		// Both run later: ResetWorldPosition at 0.1 s re-enables pinch and scroll and then places
		// the map, and OpenEffect at 0.4 s plays effects queued in _opeenEffectList.
		Invoke("OpenEffect", 0.4f);

		Invoke ("ResetWorldPosition", 0.1f);
	}

	void ResetWorldPosition()
	{
		_world.GetComponent<PinchZoom>().enabled = true;
		_world.GetComponent<ScrollItem>().enabled = true;
		_world.transform.localPosition = _worldResetPosition;
	}

	/// <summary>
	/// Receives clicks from buttons under the map and dispatches on the button's GameObject name;
	/// unmatched names do nothing.
	/// </summary>
	void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("Town"))
		{
			SceneDirector._loadingType = SceneDirector.LoadingType.Fade;
			SceneDirector.ChangeScene( Define.eScene.Town.ToString() );
		}
		else if(btn.gameObject.name.Equals("Report"))
		{
			// Reporting is refused during an expedition or with a full bag, each with its own
			// message.
			if (Global.Instance._GameData._expeditionInfo._isExpedition)
			{
				InstanceMsg.Instance.AddMsg(60485, InstanceMsg.Position.Top);
				return;
			}
			//보고 할건데 가방 꽉차있으면 못하게 막는다 WWW
			if(Global.Instance._GameData.isItemFull(0))
			{
				InstanceMsg.Instance.AddMsg(TableManager.String(53521), InstanceMsg.Position.Center);
				return;
			}
			// The static flag is cleared before the request, and the clicked button is handed to
			// it.
			WWWReportTown.isTownChange = false;
			WWWReportTown www = WebConnector.Instance.Add<WWWReportTown>();	
			www._reqButton = btn;
			www.Req();
		}
		else if(btn.gameObject.name.Equals("OpenDimensionTower"))
		{
			Tutorial. SendTutorial(DesignTutorial.Group.DimensionTower_Open);
		}
		else if(btn.gameObject.name.Equals("DimensionTower"))
		{
			SceneDirector._loadingType = SceneDirector.LoadingType.Fade;
			SceneDirector.ChangeScene( Define.eScene.DimensionTower.ToString() );
		}
		else if(btn.gameObject.name.Equals("OpenDimensionCube"))
		{
			Tutorial. SendTutorial(DesignTutorial.Group.DimensionCube_Open);
		}
		else if(btn.gameObject.name.Equals("DimensionCube"))
		{
			SceneDirector._loadingType = SceneDirector.LoadingType.Fade;
			SceneDirector.ChangeScene( Define.eScene.DimensionCube.ToString() );
		}
		else if(btn.gameObject.name.Equals("OpenGoOtherWorld"))
		{
			Tutorial. SendTutorial(DesignTutorial.Group.GoOtherWorld_Open);
		}
		else if(btn.gameObject.name.Equals("GoOtherWorld"))
		{
			//0703 익스는 못들어가게
			if(!Global.Instance._GameData._expeditionInfo._isExpedition)
			{
				//다른월드로 가는 팝업 UI 호출
				PopupWorldMap worldMap = PopupManager.Instance.Show<PopupWorldMap>(PopupManager.PopupType.WorldMap);
				worldMap.InitPopup();
			}
		}
	}

	/// <summary>
	/// Returns a new list of the registered world ids, so callers can change it without touching
	/// the dictionary.
	/// </summary>
	public List<int> GetCompWorldList()
	{
		List<int> worldList = new List<int>();
		foreach(int worldId in _dicCompWorldList.Keys)
		{
			worldList.Add(worldId);
		}
		return worldList;
	}

	void SetupWorld()
	{
		_compTown = _world.gameObject.GetComponentInChildren<CompTown>();
		_compTown.InitTown( _worldRoot.FindChild("Ray").gameObject);

		CompWorld[] findWorlds = _world.gameObject.GetComponentsInChildren<CompWorld>();
		for(int i = 0; i < findWorlds.Length; ++i)
		{
			// Only worlds whose InitIntersects returns true get InitArea, but every found world is
			// registered; a repeated _worldID makes Dictionary.Add throw.
			if( findWorlds[i].InitIntersects() )
			{
				findWorlds[i].InitArea();
			}
			_dicCompWorldList.Add(findWorlds[i]._worldID, findWorlds[i]);	
		}

		//수호석 (차원의 틈)
		_compDimensionTower = _world.gameObject.GetComponentInChildren<CompDimensionTower>(true);
		_compDimensionTower.InitDimensionTower();

		//신전 (큐브)
		_compDimensionCube = _world.gameObject.GetComponentInChildren<CompDimensionCube>(true);
		_compDimensionCube.InitDimensionCube();

		_compGoOtherWorld = _world.gameObject.GetComponentInChildren<CompGoOtherWorld>(true);
		_compGoOtherWorld.InitGoOtherWorld();
	}

	public void OpenEffect()
	{
		if(0 == _opeenEffectList.Count)
		{
			return ;
		}

		// Ids with no registered world are skipped, and the list is cleared afterward so each
		// queued effect plays once.
		CompWorld world = null;
		foreach(int worldID in _opeenEffectList)
		{
			if(_dicCompWorldList.TryGetValue(worldID, out world))
			{
				world.OpenEffect();
			}
		}
		_opeenEffectList.Clear();
	}

	public void OpenRegionEffect(int worldID)
	{
		CompWorld world = null;
		if(_dicCompWorldList.TryGetValue(worldID, out world))
		{
			world.OpenRegionEffect();
		}
	}

	/// <summary>
	/// Returns only the x scale, since SetWorldScale keeps x and y equal; 0 before InitWorld has
	/// found the map.
	/// </summary>
	public float GetWorldScale()
	{
		if(null == _world)
		{
			return 0f;
		}
		return _world.localScale.x;
	}

	public void SetWorldScale(float scale)
	{
		if(null == _world)
		{
			return ;
		}
		_world.localScale = new Vector3(scale, scale, 1f);
	}

	public Vector3 GetWorldPosition()
	{
		if(null == _world)
		{
			return Vector3.zero;
		}
		return _world.localPosition;
	}
	
	/// <summary>
	/// Only stores the position; it reaches the map when ResetWorldPosition runs, so a later call
	/// shows no change until the next reset.
	/// </summary>
	public void SetWorldPosition(Vector3 pos)
	{
		_worldResetPosition = pos;
	}
	
	public void UpdateReport()
	{		
		// Turns elapsed since the town state's recorded turn; for example scheduler turn 150 and
		// town turn 100 give 50.
		long max = Scheduler.Instance._data._totalTurn - Global.Instance._GameData._inventory.GetTownState( true )._totalTurn;
		// int.Parse throws if the config value is not a whole number, and it is parsed on every
		// call, which Update makes each frame.
		int maxTurn = int.Parse( TableManager.Instance.GetGameConfig("REPORT_MAKETURN") );
		
		// The report marker shows only outside an expedition, once at least REPORT_MAKETURN turns
		// have passed and with at least one dungeon; otherwise it is hidden.
		if( false == Global.Instance._GameData._expeditionInfo._isExpedition && maxTurn <= max && 0 < Global.Instance.GetInventory().GetDungeonCount() )
		{
			int reportMaxTurn = int.Parse( TableManager.Instance.GetGameConfig("REPORT_MAXTURN") );
			
			// The activeSelf checks avoid calling SetActive every frame when nothing changed.
			if(false == _townReport.gameObject.activeSelf)
			{
				_townReport.gameObject.SetActive(true);
			}
			
			// At or past REPORT_MAXTURN the complete marker replaces the progress bar.
			if(max >= reportMaxTurn)
			{
				if(false == _townReportComplete.activeSelf)
				{
					_townReportComplete.SetActive(true);
				}
				
				if(true == _townReportProgress.activeSelf)
				{
					_townReportProgress.SetActive(false);
				}
			}
			else
			{
				if(true == _townReportComplete.activeSelf)
				{
					_townReportComplete.SetActive(false);
				}
				
				if(false == _townReportProgress.activeSelf)
				{
					_townReportProgress.SetActive(true);
				}
			}
			
			if(true == _townReportProgress.activeSelf)
			{
				// Fill is the share of REPORT_MAXTURN reached, clamped to 0..1; with 50 of 200
				// turns it is 0.25.
				float fill = (float)max / (float)reportMaxTurn;
				fill = System.Math.Min(1f, fill);
				fill = System.Math.Max(0f, fill);
				_townReportProgressSprite.fillAmount = fill;
			}
		}
		else
		{
			if(_townReport.gameObject.activeSelf)
			{
				_townReport.gameObject.SetActive(false);
			}
		}

		isReportInit = true;
	}
	
	public void UpdateTownState()
	{
		_compTown.UpdateState();
		_compTown.UpdateTownNew();
		_compTown.UpdateIncome();
	}
	
	/// <summary>
	/// -1 refreshes every world and the report; any other id refreshes only that world if it is
	/// registered, and unknown ids are ignored.
	/// </summary>
	public void UpdateWorldState(int worldID = -1)
	{
		if(-1 == worldID)
		{
			foreach(KeyValuePair<int, CompWorld> pair in _dicCompWorldList)
			{
				pair.Value.UpdateWorldInfo();
			}
			
			UpdateReport();
		}
		else
		{
			CompWorld targetWorld = null;
			if(_dicCompWorldList.TryGetValue(worldID, out targetWorld))
			{
				targetWorld.UpdateWorldInfo();
			}
		}

		// Tutorial markers are refreshed after each update until the search-complete tutorial is
		// done.
		if(false == Tutorial.IsTutorialComplete(DesignTutorial.Group.SearchComplete))
		{
			UpdateSearchCompleteTutorial();
		}
	}
	
	/// <summary>
	/// Refreshes only worlds whose data has a dungeon index above 0; with -1, worlds without data
	/// are skipped.
	/// </summary>
	public void UpdateWorldDungeonState(int worldID = -1)
	{
		if(-1 == worldID)
		{
			foreach(KeyValuePair<int, CompWorld> pair in _dicCompWorldList)
			{
				if(null == pair.Value._world)
				{
					continue;
				}
				
				if( 0 < pair.Value._world._dungeonIdx )
				{
					pair.Value.UpdateWorldInfo();
				}
			}
		}
		else
		{
			CompWorld targetWorld = null;
			if(_dicCompWorldList.TryGetValue(worldID, out targetWorld))
			{
				if( 0 < targetWorld._world._dungeonIdx )
				{
					targetWorld.UpdateWorldInfo();
				}
			}
		}
	}
	
	public CompWorld FindCompWorld(int worldID)
	{
		CompWorld findCompWorld = null;
		
		_dicCompWorldList.TryGetValue(worldID, out findCompWorld);
		
		return findCompWorld;
	}
	
	public void UpdateWorldBossState(int worldID, GetGuildTabBossPramOutPutData data)
	{
		CompWorld targetWorld = null;
		if(_dicCompWorldList.TryGetValue(worldID, out targetWorld))
		{
			targetWorld.UpdateBossState(data);
		}
	}
	
	public void UpdateWorldEssenceState(int worldID)
	{
		CompWorld targetWorld = null;
		if(_dicCompWorldList.TryGetValue(worldID, out targetWorld))
		{
			targetWorld.UpdateEssenceState();
		}
	}

	public void AddWorldEssenceGetFx(int worldID, long getEssence)
	{
		CompWorld targetWorld = null;
		if(_dicCompWorldList.TryGetValue(worldID, out targetWorld))
		{
			targetWorld.AddEssenceGetFx(getEssence);
		}
	}

	public void AddWorldEssenceDefenceGetFx(int worldID, int nCount, int nGetMoney )
	{
		CompWorld targetWorld = null;
		if(_dicCompWorldList.TryGetValue(worldID, out targetWorld))
		{
			targetWorld.AddEssenceDefenceGetFx(nCount, nGetMoney );
		}
	}
	
	/// <summary>
	/// Refreshes essence only on worlds where an essence was found and the current user is its last
	/// owner; -1 checks all worlds with data.
	/// </summary>
	public void UpdateWorldEssence(int worldID = -1)
	{
		if(-1 == worldID)
		{
			foreach(KeyValuePair<int, CompWorld> pair in _dicCompWorldList)
			{
				if(null == pair.Value._world)
				{
					continue;
				}
				
				if( 0 < pair.Value._world._findEssenceIdx && (Global.Instance._GameData._userId == pair.Value._world._findEssenceLastOwner) )
				{
					pair.Value.UpdateEssence();
				}
			}
		}
		else
		{
			CompWorld targetWorld = null;
			if(_dicCompWorldList.TryGetValue(worldID, out targetWorld))
			{
				if( 0 < targetWorld._world._findEssenceIdx && (Global.Instance._GameData._userId == targetWorld._world._findEssenceLastOwner))
				{
					targetWorld.UpdateEssence();
				}
			}
		}
	}

	/// <summary>
	/// Refreshes the world, then shows nCount floating rewards at the dungeon's, or failing that
	/// the fortress's, VisitorRewardPosition; it stops if neither is present.
	/// </summary>
	public void UpdateDungeonExpedition(int worldID, int nCount, int nGetMoney )
	{
		CompWorld targetWorld = null;
		if(_dicCompWorldList.TryGetValue(worldID, out targetWorld))
		{
			targetWorld.UpdateWorldInfo();

			Transform parent = targetWorld.transform.Find("DungeonPosition").Find("Dungeon");
			if( null == parent )
			{
				parent = targetWorld.transform.Find("DungeonPosition").Find("Fortress");
			}

			if( null == parent )
			{
				return;
			}

			Transform rewardPosition = parent.Find("Dungeon").Find("VisitorRewardPosition");

			// Clears earlier children at the reward position before spawning.
			Util.RemoveChild( rewardPosition, true );

			for( int i=0; i<nCount; ++i )
			{
				GameObject prefab = NGUITools.AddChild(rewardPosition.gameObject, ResManager.GetObject("Prefab/Object/","Prefab_ExpeditionVisitorReward"));
				// After AddChild places the prefab at the reward position it is moved under the
				// world transform, which keeps its world position by default.
				prefab.transform.parent = targetWorld.transform;

				UILabel label = prefab.transform.Find("Reward").Find("Label").GetComponent<UILabel>();
				// Each label shows an equal integer share: 1000 over 3 rewards shows +333 each. N0
				// adds digit grouping, and nCount 0 skips the loop, so no division happens.
				label.text = string.Format( "+{0:N0}", nGetMoney / nCount );

				AnimationSequence seq = prefab.transform.Find("Reward").gameObject.AddComponent<AnimationSequence>();
				// Starts are staggered by 0.1 s per reward, and EndAni destroys the parent of the
				// object it is given.
				seq.PlaySequence("Ani_ExpeditionVisitorReward", 0.1f * i, EndAni );
			}
		}
	}

	/// <summary>
	/// -1 walks the inventory's world list and handles only worlds with a nonzero camp id; another
	/// id handles that world if registered. Each handled world shows its camp and requests a camp
	/// state update.
	/// </summary>
	public void UpdateWorldCamp(int worldID = -1)
	{
		CompWorld targetWorld = null;
		if(-1 == worldID)
		{
			foreach( World world in Global.Instance.GetInventory().GetWorldList() )
			{
				if( 0L == world._campId ) continue;

				if(_dicCompWorldList.TryGetValue(world._worldId, out targetWorld))
				{
					ShowCamp(targetWorld);
					targetWorld.RequestUpdateCampState();
				}
			}
		}
		else
		{
			if(_dicCompWorldList.TryGetValue(worldID, out targetWorld))
			{
				ShowCamp(targetWorld);
				targetWorld.RequestUpdateCampState();
			}
		}
	}

	// The camp's icon is made, filled or hidden from the camp data (outside an expedition, as UpdateState shows it).
	private void ShowCamp(CompWorld targetWorld)
	{
		if (false == Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			targetWorld.UpdateCamp();
		}
	}
	
	private void EndAni(GameObject obj)
	{
		Destroy( obj.transform.parent.gameObject );
	}

	/// <summary>
	/// Shows each dungeon's tutorial marker until the dungeon tutorial is complete, skipping worlds
	/// not yet initialized.
	/// </summary>
	public void UpdateDungeonTutorial()
	{
		bool isComplete = Tutorial.IsTutorialComplete(DesignTutorial.Group.Dungeon);

		List<Dungeon> dungeonList = Global.Instance.GetInventory().getDungeonList();
		CompWorld world = null;
		GameObject root = null;
		foreach( Dungeon dungeon in dungeonList )
		{
			world = FindCompWorld(dungeon._worldId);
			if( false == world.IsInitialize() ) continue;

			root = world.GetDungeonRoot();
			root.transform.FindChild("Dungeon").FindChild("Tutorial").gameObject.SetActive(!isComplete);
		}
	}

	/// <summary>
	/// Markers are first hidden on every initialized world; while the tutorial is incomplete they
	/// are shown again only where the world has a character index above 0 and GetLeftTurn returns 0
	/// or less.
	/// </summary>
	public void UpdateSearchCompleteTutorial()
	{
		if( Global.Instance._GameData._expeditionInfo._isExpedition )
		{
			return;
		}

		bool isComplete = Tutorial.IsTutorialComplete(DesignTutorial.Group.SearchComplete);

		GameObject root = null;
		GameObject characterSearching = null, monsterSearching = null, bossSearching = null;
		foreach( KeyValuePair<int, CompWorld> pair in _dicCompWorldList )
		{
			if( false == pair.Value.IsInitialize() )
			{
				continue;
			}

			root = pair.Value.GetETCRoot();

			characterSearching = root.transform.FindChild("SearchCharacter").FindChild("Searching").FindChild("Tutorial").gameObject;
			characterSearching.SetActive(false);

			monsterSearching = root.transform.FindChild("Monster&Search").FindChild("Searching").FindChild("Tutorial").gameObject;
			monsterSearching.SetActive(false);

			bossSearching = root.transform.FindChild("Boss&Search").FindChild("Searching").FindChild("Tutorial").gameObject;
			bossSearching.SetActive(false);

			if( isComplete )
			{
				continue;
			}

			if( null == pair.Value.GetWorld() )
			{
				continue;
			}

			if( 0 < pair.Value.GetWorld()._charIdx )
			{
				int leftTime = pair.Value.GetLeftTurn();
				if( 0 < leftTime )
				{
					continue;
				}
			}
			else
			{
				continue;
			}

			characterSearching.SetActive(true);
			monsterSearching.SetActive(true);
			bossSearching.SetActive(true);
		}
	}

	/// <summary>
	/// Shows the monster defense tutorial marker on each initialized world until that tutorial is
	/// complete; does nothing during an expedition.
	/// </summary>
	public void UpdateMonsterDefenseTutorial()
	{
		if( Global.Instance._GameData._expeditionInfo._isExpedition )
		{
			return;
		}
		
		bool isComplete = Tutorial.IsTutorialComplete(DesignTutorial.Group.MonsterDefense);

		GameObject root = null;
		GameObject monsterDefense = null;
		foreach( KeyValuePair<int, CompWorld> pair in _dicCompWorldList )
		{
			if( false == pair.Value.IsInitialize() )
			{
				continue;
			}

			root = pair.Value.GetETCRoot();
			monsterDefense = root.transform.FindChild("MonsterDefense").FindChild("Tutorial").gameObject;
			monsterDefense.SetActive(!isComplete);
		}
	}

	public void OpenDimensionTower()
	{
		if( null == _compDimensionTower )
			return;

		_compDimensionTower.OpenDimensionTower();
	}

	public void OpenDimensionCube()
	{
		if( null == _compDimensionCube )
			return;

		_compDimensionCube.OpenDimensionCube();
	}

	public void OpenGoOtherWorld()
	{
		if( null == _compGoOtherWorld )
			return;

		_compGoOtherWorld.OpenGoOtherWorld();
	}

	/// <summary>
	/// Opens the search report popup only when at least one report is stored.
	/// </summary>
	public void UpdateSearchReport()
	{
		if(0 == Global.Instance._searchReportDataManager.Count)
		{
			return ;
		}

		PopupSearchReport reportSearch = PopupManager.Instance.Show<PopupSearchReport>(PopupManager.PopupType.SearchReport, Define.PopupAnimation.Open);
		reportSearch.InitPopup();
	}

	public void UpdateOtherWorldNew()
	{
		if( null == _compGoOtherWorld )
			return;
		_compGoOtherWorld.UpdateOtherWorldNew();
	}


	/// <summary>
	/// Requests a suppressor recalculation on the first eligible frame and then once at least 60
	/// whole seconds have passed; for example a first request at 12.7 s stores 12, so the next is
	/// sent once Time.time reaches 72.
	/// </summary>
	public void RequestUpdateSuppressor()
	{
		//익스는 제외
		if (Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			return;
		}

		//53591 싸우는 중이면 리턴
		if(true == Global.Instance._isBackToLogin)
		{
			return;
		}

		//6.05 국가기관이 아예 없는경우 요청하지 않도록 처리
		if(0 == Global.Instance.GetInventory().GetWorldSuppressorList().Count)
			return;

		//처음엔 무조건 호출
		if (-1 == prevSuppressorCheckSeconds)
		{
			prevSuppressorCheckSeconds = (int)System.Math.Truncate(Time.time);
			WWWCalcSuppressor www = WebConnector.Instance.Add<WWWCalcSuppressor>();		
			www.Req();
		}
		else
		{
			if (60 <= (int)System.Math.Truncate(Time.time) - prevSuppressorCheckSeconds)
			{
				prevSuppressorCheckSeconds = (int)System.Math.Truncate(Time.time);
				WWWCalcSuppressor www = WebConnector.Instance.Add<WWWCalcSuppressor>();		
				www.Req();
			}
		}

	}

}
