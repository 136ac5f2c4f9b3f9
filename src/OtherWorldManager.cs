/*
 * Drives the other-world map screen. On Awake it finds the world hierarchy, registers every tile
 * component by its tile ID along with the town component, routes the world's buttons to Message,
 * and sets up the town icon and report badge. After that, callers refresh or animate tiles through
 * the ID dictionary, for example with UpdateWorldState, OpenRegionEffect and
 * AddNewEssenceProduction. Once the report has been set up, Update reruns UpdateReport about once
 * per second. Open effects queued in _opeenEffectList play 0.4 seconds after setup, and the list
 * is then emptied.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class OtherWorldManager : MonoBehaviour
{
    /// <summary>
    /// Local position of World captured at init; ResetWorldPosition puts World back here after
    /// pinching and scrolling have moved it.
    /// </summary>
    private Vector3 _worldResetPosition;
    private Transform _worldRoot;
    private Transform _world;
    private Transform _townReport;
    private UILabel _townReportLabel;
    private CompOtherWorldTown _compTown;
	private ScrollItem _worldScrollItem;
    /// <summary>
    /// Keyed by each tile's _tileID. Dictionary.Add throws on a duplicate key, so every tile under
    /// World needs a distinct ID.
    /// </summary>
    private Dictionary<int, CompOtherWorldTile> _dicCompOtherWorldList = new Dictionary<int, CompOtherWorldTile>();
	/// <summary>
	/// Tile IDs whose open effect should play. Other code fills this before the delayed OpenEffect
	/// call, which plays and clears the list.
	/// </summary>
	public List<int> _opeenEffectList = new List<int>();

	/// <summary>
	/// Whole second of Time.time at the last report refresh; -1 means none has happened yet.
	/// </summary>
	private int prevSeconds = -1;

	private bool isReportInit = false;

    private void Awake()
    {
        InitWorld();
    }

	void Update ()
	{
		// Passes at most once per whole-second step. For example, Time.time 3.9 and then 4.1
		// truncate to 3 and 4, so the second frame refreshes.
		if (prevSeconds == -1 || 1 <= (int)Math.Truncate(Time.time) - prevSeconds)
		{
			prevSeconds = (int)Math.Truncate(Time.time);
		}
		else
		{
			return;
		}

		// Only UpdateReport sets isReportInit, so the periodic refresh starts after InitWorld has
		// run it once.
		if (isReportInit) 
		{
			UpdateReport();	
		}
	}

    public void InitWorld()
    {
        _worldRoot = transform.FindChild("WorldRoot");
        _world = _worldRoot.FindChild("World");
        _worldScrollItem = _world.GetComponent<ScrollItem>();

        _worldResetPosition = _world.transform.localPosition;

        UISprite townIcon = _world.FindChild("Town").GetComponent<UISprite>();

        _townReport = _world.FindChild("Town").FindChild("Report");
        _townReportLabel = _townReport.FindChild("Label").GetComponent<UILabel>();

        // 월드의 버튼을 눌렀을 때 처리 해준다
        SceneDirector.BuildButtonMessage(_world.gameObject, this, "Message");

        // 월드에 필요한 설정들을 세팅한다
        SetupWorld();

        // 수도 아이콘 설정
        townIcon.atlas = ResManager.GetAtlas( _compTown._designOtherWorld._folder, _compTown._designOtherWorld._atlas );
        // Like the atlas line above, this reads _compTown, which is only assigned inside
        // SetupWorld, so SetupWorld must run first.
        townIcon.spriteName = _compTown._designOtherWorld._image;

        // 보고서
        UpdateReport();

		Invoke("OpenEffect", 0.4f);

        // A zero-delay Invoke still goes through Unity's scheduler instead of running inline, so
        // the reset and tile focus happen after InitWorld returns.
        Invoke( "ResetWorldPosition", 0.0f );
    }

    private void ResetWorldPosition()
    {
        // Re-enables pinch and scroll, restores the saved position, and sets a fixed scale of 1.02
        // on x and y before focusing a tile.
        _world.GetComponent<PinchZoom>().enabled = true;
        _world.GetComponent<ScrollItem>().enabled = true;
        _world.transform.localPosition = _worldResetPosition;
        _world.transform.localScale = new Vector3(1.02f,1.02f,1f);

        MoveFocusTile();
    }
    
    /// <summary>
    /// Button handler registered on World in InitWorld; it branches on the pressed object's name.
    /// </summary>
    private void Message( UIButton btn )
    {
        // 이벤트 처리

        if (btn.gameObject.name.Equals("Town"))
        {

            CompOtherWorldTown compTown = btn.gameObject.GetComponent<CompOtherWorldTown>();
            if (compTown != null)
            {
                DesignCity designCity = compTown.GetDesignCity();

                // 팝업 오픈 및 이벤트 처리 옵저버 생성
                PopupManager.PopupType _popupType = Util.FindEnumValue<PopupManager.PopupType>(designCity._popupbackPrefab);

                // _popupbackPrefab is parsed as a PopupType name; when FindEnumValue yields None,
                // no popup opens.
                if (_popupType != PopupManager.PopupType.None)
                {
                    PopupOtherWorldTown popup = PopupManager.Instance.Show<PopupOtherWorldTown>(_popupType, Define.PopupAnimation.Open);
                    popup.InitPopup(designCity._cityId);
                }
            }
        }
		else
		if (btn.gameObject.name.Equals("Report"))
		{
            //보고서를 받기전 인벤토리 체크 해준다.
            if (Global.Instance._GameData.isItemFull(0))
            {
				InstanceMsg.Instance.AddMsg(TableManager.String(53521), InstanceMsg.Position.Center, 1.0f);
                return;
            }

			// Queues the report request and hands it the pressed button along with the city's IDs.
			WWWReportOtherWorld wwwReport = WebConnector.Instance.Add<WWWReportOtherWorld>();

			wwwReport._inputParam._worldIdx = _compTown._cityInfo._worldIdx;
			wwwReport._inputParam._worldId = _compTown._cityInfo._worldId;
			wwwReport._inputParam._cityIdx = _compTown._cityInfo._worldIdx;
			wwwReport._inputParam._cityId = _compTown._cityInfo._cityId;

			wwwReport._reqButton = btn;
			wwwReport.Req();
		}



    }


	/// <summary>
	/// Returns a new list of the registered tile IDs, so callers can change the list without
	/// touching the dictionary.
	/// </summary>
	public List<int> GetCompWorldList()
	{
		List<int> returnList = new List<int>();

		foreach(int tempKey in _dicCompOtherWorldList.Keys)
		{
			returnList.Add(tempKey);
		}

		return returnList;
	}

	private void SetupWorld()
	{
		// 만들어진 도시 정보 세팅
		_compTown = _world.gameObject.GetComponentInChildren<CompOtherWorldTown>(true);
		// The town is looked up with inactive children included, and InitTown runs before any tile
		// is set up.
		_compTown.InitTown();

		
		// 타일 정보 세팅
		CompOtherWorldTile[] compTiles = _world.gameObject.GetComponentsInChildren<CompOtherWorldTile>(true);
		for (int index = 0; index < compTiles.Length; index++)
		{	
			// InitArea runs only for tiles whose InitIntersects returns true, but every tile is
			// registered either way.
			if (compTiles[index].InitIntersects())
			{
				compTiles[index].InitArea();
			}


            _dicCompOtherWorldList.Add(compTiles[index]._tileID, compTiles[index]);
		}
    }

	public void OpenEffect()
	{
		if (_opeenEffectList.Count == 0) return;

		CompOtherWorldTile findTile = null;

		foreach(int tempID in _opeenEffectList)
		{
			if (_dicCompOtherWorldList.TryGetValue(tempID, out findTile))
			{
				findTile.OpenEffect();
			}
		}

		// Clearing after the pass makes each queued ID play once; an ID with no matching tile is
		// dropped without effect.
		_opeenEffectList.Clear();
	}

	public void OpenRegionEffect(int tileID)
	{
		CompOtherWorldTile findWorldTile = null;
		if (_dicCompOtherWorldList.TryGetValue(tileID, out findWorldTile))
		{
			// Starts the tile's own OpenRegionEffect 0.2 seconds later through Invoke; an unknown
			// ID does nothing.
			findWorldTile.Invoke("OpenRegionEffect", 0.2f);
		}
	}

    //보고서 갱신
    public void UpdateReport()
    {
		CityInfoData cityInfoData = _compTown.GetCityInfo();
    
    	// With a report pending, the badge shows the city's reward count and is made visible.
    	// Otherwise it shows 0 and is hidden.
    	if(cityInfoData._isReport)
    	{
    		long reward = Global.Instance.GetInventory().GetCityReward(_compTown._cityInfo._cityId);
            _townReportLabel.text = string.Format("{0}",reward);
        
    		if(!_townReport.gameObject.activeSelf)
    			_townReport.gameObject.SetActive(true);
    	}
    	else
    	{
            _townReportLabel.text = string.Format("{0}", 0);
			if( _townReport.gameObject.activeSelf )
                _townReport.gameObject.SetActive(false);
    	}

		// Turns on the once-per-second refresh in Update.
		isReportInit = true;
    }

    //성 상태값 갱신
    public void UpdateTownState()
	{
		_compTown.UpdateState();
	}

    public void UpdateWorldState(int tileID = -1)
    {
        // The default of -1 refreshes every tile and then the report. Any other ID refreshes only
        // that tile and leaves the report alone.
        if (tileID == -1)
        {
            var weakEnum = _dicCompOtherWorldList.GetEnumerator();
            while (weakEnum.MoveNext())
            {
                var pair = weakEnum.Current;
                pair.Value.UpdateWorldInfo();
            }

            UpdateReport();
        }
        else
        {
            CompOtherWorldTile findWorldTile = null;
            if (_dicCompOtherWorldList.TryGetValue(tileID, out findWorldTile ))
            {
                findWorldTile.UpdateWorldInfo();
            }
        }


    }

    /// <summary>
    /// Returns null when no tile has that ID.
    /// </summary>
    public CompOtherWorldTile FindCompOtherWorldTile(int tileID)
    {
        CompOtherWorldTile finedTile = null;
        _dicCompOtherWorldList.TryGetValue(tileID, out finedTile);

        return finedTile;
    }


	private void MoveFocusTile()
	{
		// Scrolls to the stored focus tile, or to the town when no tile matches. The stored ID is
		// then reset to 0 so the next open falls back to the town.
		CompOtherWorldTile focusCompTile = FindCompOtherWorldTile( Global.Instance._GameData._focusOtherWorldTileID );

		if( focusCompTile != null )
		{
			Util.MoveScrollItem( _worldScrollItem, focusCompTile.transform, false, false );
		}
		else
		{
			Util.MoveScrollItem( _worldScrollItem, _compTown.transform, false, false );
		}

        Global.Instance._GameData._focusOtherWorldTileID = 0;
	}

	//성튜토리얼
	public void UpdateTownTouch(bool isShow)
	{
		// Returns early when called before SetupWorld has assigned the town.
		if (_compTown == null) return;
		_compTown.transform.Find("Tutorial").gameObject.SetActive(isShow);
	}

	//망루튜토리얼
	public void UpdateWatchHouseTouch(bool isShow)
	{
		foreach (CompOtherWorldTile tempTile in _dicCompOtherWorldList.Values)
		{
			tempTile.ShowTouchTutorial(isShow);
		}
	}

	public void AddNewEssenceProduction(int tileID, int itemID, long count)
	{
		CompOtherWorldTile targetTile = null;
		// An unknown tile ID is ignored.
		if( _dicCompOtherWorldList.TryGetValue( tileID, out targetTile ) )
		{
			targetTile.AddNewEssenceProduction(itemID, count);
		}
	}
}
