/*
 * Shows a guard post placed on an other-world tile: its sprite and level, the tiles it scouts, its
 * find rates and exploration progress, its bonus jobs and its assigned character. InitPopup
 * creates the character card once, runs the tutorial checks and calls UpdateInfo. UpdateInfo calls
 * UpdateBottomInfo, which calls UpdateCharacterInfo, so calling UpdateInfo redraws everything from
 * fresh inventory data. The two later methods read _guardPost, which UpdateInfo sets, so
 * UpdateInfo must run first. The buttons open the character selection and upgrade popups for the
 * same guard post.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupWatchHouse : PopupBase
{
	/// <summary>
	/// Tile the popup was opened for. Its guard post index selects the guard post that UpdateInfo
	/// reads.
	/// </summary>
	public OtherWorldTile			_otherWorldTile = null;
	
	private DesignOtherWorldTile	_designOtherWorldTile = null;
	
	private GuardPost				_guardPost = null;
	private DesignGuardPost			_designGuardPost = null;
	private DesignGuardPostLevel	_designGuardPostLevel = null;
	/// <summary>
	/// Card created in InitPopup and reused by UpdateCharacterInfo to show the assigned character.
	/// </summary>
	private CharacterCard			_characterCard = null;
	

	/// <summary>
	/// 초기화
	/// </summary>	
	public void InitPopup( OtherWorldTile otherWorldTile )
	{
		_otherWorldTile = otherWorldTile;
		_designOtherWorldTile = _otherWorldTile.GetDesignOtherWorldTile();
		
		// The card is added under BottomInfo/Character/CardPosition. BuildButtonMessage sends its
		// clicks to SelectCharacterCard by name.
		GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
		GameObject go = NGUITools.AddChild(transform.Find("BottomInfo").Find("Character").Find("CardPosition").gameObject, prefab);
		go.name = "SelectedCard";
		_characterCard = go.GetComponent<CharacterCard>();
		SceneDirector.BuildButtonMessage(go, this, "SelectCharacterCard");

		UpdateInfo();
		
		// 여기서 신규튜토리얼도 체크한다.
		if ( !Tutorial.IsTutorialComplete( DesignTutorial.Group.TouchWatchHouse ) )
		{
			// While the TouchWatchHouse tutorial is incomplete, its step is reported and the
			// scene's watch-house touch state is turned off. The cast assumes the current scene is
			// an OtherWorldScene.
			Tutorial.SendTutorial( DesignTutorial.Group.TouchWatchHouse );
			
			OtherWorldScene otherWorldScene = SceneDirector.GetCurScene() as OtherWorldScene;
			otherWorldScene.GetOtherWorldManager().UpdateWatchHouseTouch( false );
		}
		// The FirstWatchHouse tutorial is checked each time InitPopup runs.
		Tutorial.CheckTutorial(DesignTutorial.Group.FirstWatchHouse);
	}
	
	public void UpdateInfo()
	{
		// 파수기지 정보
		_guardPost = Global.Instance.GetInventory().GetGuardPost( _otherWorldTile._guardpostIdx );
		// The guard post was read again from the inventory on the line above, so each call shows
		// current data; its design and level rows come from it.
		_designGuardPost = _guardPost.GetDesignGuardPost();
		_designGuardPostLevel = _guardPost.GetDesignGuardPostLevel();
		
		OtherWorldScene otherWorldScene = SceneDirector.GetCurScene() as OtherWorldScene;
		OtherWorldManager otherWorldManager = otherWorldScene.GetOtherWorldManager();
		
		// 파수기지
		GameObject prefabWatch = ResManager.GetObject("OtherWorld/Prefab/", "Prefab_OtherWorldWatchhouse");
		Transform positionWatch = transform.Find("WatchHouseCardPosition");
		// Old children are removed before the prefab is added, so repeated refreshes don't stack
		// watch-house objects.
		Util.RemoveChild( positionWatch, true );
		
		GameObject goWatchHouse = NGUITools.AddChild(positionWatch.gameObject, prefabWatch);
		goWatchHouse.name = "WatchHouse";
		
		UISprite watchHouseSprite = goWatchHouse.transform.Find("Watchhouse").GetComponent<UISprite>();
		watchHouseSprite.atlas = ResManager.GetAtlas( _designGuardPost._folder, _designGuardPost._atlas );
		watchHouseSprite.spriteName = _designGuardPost._image;
		
		
		UILabel watchHouseLabel = goWatchHouse.transform.Find("Name").GetComponent<UILabel>();
		watchHouseLabel.text = string.Format("Lv{0}. {1}", _guardPost._guardpostLevel, TableManager.String(_designGuardPost._name));
		
		
		// 정찰중인 구획
		GameObject prefabArea = ResManager.GetObject("OtherWorld/Prefab/", "Prefab_OtherWorldArea");
		
		Transform positionArea = transform.Find("AreaPosition");
		Transform positionArea10 = transform.Find("AreaPosition10");
		Transform tempPositionArea = null;
		
		// Five or fewer scouted tiles use the AreaPosition layout, and more use AreaPosition10;
		// for example, 3 tiles pick AreaPosition and 7 pick AreaPosition10.
		if ( _designGuardPost._groupTileList.Count <= 5 )
		{
			tempPositionArea = positionArea;
		}
		else
		{
			tempPositionArea = positionArea10;
		}
		
		// The loop runs over the layout's slots, not over the tile list, and indexes
		// _groupTileList with the same i. The list therefore needs at least as many entries as the
		// chosen layout has slots.
		for ( int i = 0 ; i < tempPositionArea.childCount ; ++i )
		{
			Transform tempPositionI = tempPositionArea.GetChild(i);
			Util.RemoveChild( tempPositionI, true );
			GameObject goOtherWorldArea = NGUITools.AddChild(tempPositionI.gameObject, prefabArea);
			goOtherWorldArea.name = "Area" + (i+1);
			
			OtherWorldTile ortPosition = Global.Instance.GetInventory().GetOtherWorldTile( _designGuardPost._groupTileList[i] );
			
			// A tile not found in the inventory shows the Off state.
			if ( ortPosition == null )
			{
				// 빈 구획
				goOtherWorldArea.transform.Find("Off").gameObject.SetActive(true);
				goOtherWorldArea.transform.Find("On").gameObject.SetActive(false);
			}
			else
			{
				goOtherWorldArea.transform.Find("Off").gameObject.SetActive(false);
				Transform areaOn = goOtherWorldArea.transform.Find("On");
				areaOn.gameObject.SetActive(true);
				
				// The sprite and label variables are reused here for the area's own image and
				// name.
				watchHouseSprite = areaOn.Find("TileImage").GetComponent<UISprite>();
				watchHouseLabel = areaOn.Find("Name").GetComponent<UILabel>();
				
				CompOtherWorldTile compOtherWorldTile = otherWorldManager.FindCompOtherWorldTile( _designGuardPost._groupTileList[i] );
				// If the scene has no component for this tile, the On state keeps the prefab's
				// default image and text.
				if ( compOtherWorldTile != null )
				{
					watchHouseSprite.atlas = compOtherWorldTile.GetTileSprite().atlas;
					watchHouseSprite.spriteName = compOtherWorldTile.GetTileSprite().spriteName;
					DesignOtherWorldTile designOtherWorldTile = compOtherWorldTile.GetDesignOtherWorldTile();
					watchHouseLabel.text = TableManager.String(designOtherWorldTile._name);
				}
			}
		}

		UpdateBottomInfo();
	}
	
	/// <summary>
	/// 현재 선택된 카드정보 갱신
	/// </summary>
	public void UpdateBottomInfo()
	{
		Transform bottomInfo = transform.Find("BottomInfo");
		
		//////////////////////////////////////////////////////////////////////// 1,
		Transform watchHouseInfo = bottomInfo.FindChild("Search");
		
		UILabel label;
		label = watchHouseInfo.Find("FindFortressLabel").GetComponent<UILabel>();
		// Each find rate is divided by 100 as a double before formatting, so a stored 1250 shows
		// as 12.5.
		label.text = string.Format( TableManager.String(105403), Global.Instance.GetInventory().GetFortressFindRate( _guardPost._idx, _guardPost._charIdx )/100d );
		
		label = watchHouseInfo.Find("FindSanctumLabel").GetComponent<UILabel>();
		label.text = string.Format( TableManager.String(105412), Global.Instance.GetInventory().GetSanctumFindRate( _guardPost._idx, _guardPost._charIdx )/100d );
		
		label = watchHouseInfo.Find("FindNewMapLabel").GetComponent<UILabel>();
		label.text = string.Format( TableManager.String(105404), Global.Instance.GetInventory().GetTileFindRate( _guardPost._idx, _guardPost._charIdx )/100d );
		
		label = watchHouseInfo.Find("SearchInfoLabel").GetComponent<UILabel>();
		// Explore points are the level's base value plus that value scaled by the assigned
		// character's bonus rate.
		label.text = string.Format( TableManager.String(105405), _designGuardPostLevel._explorePoint + ( _designGuardPostLevel._explorePoint * Global.Instance.GetInventory().GetGuardpostCharacterBonusRate( _guardPost._idx, _guardPost._charIdx ) ) );
		
		UISlider slider = watchHouseInfo.Find("Guage").GetComponent<UISlider>();
		// The gauge is filled by float division: 30 of 120 needed points gives 0.25.
		slider.value = (float)_guardPost._explorePoint/(float)_designGuardPost._needExplorePoint;
		
		label = watchHouseInfo.Find("GuageLabel").GetComponent<UILabel>();
		label.text = string.Format( TableManager.String(105406), _guardPost._explorePoint, _designGuardPost._needExplorePoint );
		
		// The world type comes from the tile's design type and supplies the icon and its name.
		DesignWorldType designWorldType = TableManager.Instance.GetWorldType( _designOtherWorldTile._type );
		UISprite typeImage = watchHouseInfo.Find("Type").GetComponent<UISprite>();
		typeImage.atlas = ResManager.GetAtlas( designWorldType._folder, designWorldType._atlas );
		typeImage.spriteName = designWorldType._image;
		
		label = watchHouseInfo.Find("Type").Find("Label").GetComponent<UILabel>();
		label.text = TableManager.String( designWorldType._name );
		
		string jobMsg = TableManager.String(105411);
		
		string addMsg = string.Empty;
		List<string> jobList = new List<string>();
		// Builds the bonus-job text: header string 105411, then the job names, with commas from
		// the second name on.
		for ( int i = 0 ; i < _designGuardPost._exploreBonusJob.Count ; ++i )
		{
			DesignCharacterJob designCharacterJob = TableManager.Instance.GetDesignCharacterJob(_designGuardPost._exploreBonusJob[i]);
			addMsg = TableManager.String(designCharacterJob._name);
			
			bool overlap = false;
			foreach( string jobName in jobList )
			{
				// Contains is a substring test, so a name is skipped when any name already listed
				// equals it or contains it.
				if ( jobName.Contains( addMsg ) == true )
				{
					overlap = true;
					break;
				}
			}
			
			if ( overlap == true )
				continue;
			
			if ( 0 < jobList.Count )
				jobMsg += ", ";
			
			jobMsg += TableManager.String(designCharacterJob._name);
			
			jobList.Add( addMsg );
		}
		label = watchHouseInfo.Find("JobLabel").GetComponent<UILabel>();
		label.text = jobMsg;
		
		//////////////////////////////////////////////////////////////////////// 2,
		UpdateCharacterInfo();
	}
	
	/// <summary>
	/// 캐릭터 선택
	/// </summary>
	public void UpdateCharacterInfo()
	{
		Transform characterInfo = transform.Find("BottomInfo").Find("Character");
		
		// The guard post's _charIdx picks the assigned character. When the inventory has none, the
		// card gets null and the three stat labels are left empty.
		Character character = Global.Instance.GetInventory().GetCharacterData( _guardPost._charIdx );
		
		_characterCard.setCard( character, BaseCard.CardType.Character_WatchHouse_Selected );
		
		UILabel label = null;
		label = characterInfo.FindChild("Stat1").GetComponent<UILabel>();
		label.text = ( character == null ? string.Empty : character.getMobility().ToString() );

		label = characterInfo.FindChild("Stat2").GetComponent<UILabel>();
		label.text = ( character == null ? string.Empty : character.getLucky().ToString() );
		
		label = characterInfo.FindChild("Stat3").GetComponent<UILabel>();
		label.text = ( character == null ? string.Empty : character.getSearch().ToString() );
	}
	
	/// <summary>
	/// Tapping the card opens the selection popup for this guard post.
	/// </summary>
	void SelectCharacterCard(UIButton btn)
	{
		PopupWatchHouseCharacter popupWatchHouse = PopupManager.Instance.Show<PopupWatchHouseCharacter>(PopupManager.PopupType.WatchHouseCharacter);
		popupWatchHouse.InitPopup( _guardPost._idx );
	}
	
	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close( gameObject, Define.PopupAnimation.Close );
		}
		else if(btn.gameObject.name.Equals("Upgrade"))
		{
			// At the maximum level, message 53514 is shown instead of the upgrade popup.
			if ( _guardPost.IsMaxUpgrade() == true )
			{
				// 최대 단계 입니다.
				InstanceMsg.Instance.AddMsg( 53514, InstanceMsg.Position.Top );
				return;
			}
			
			PopupWatchHouseUpgrade popupWatchHouseUpgrade = PopupManager.Instance.Show<PopupWatchHouseUpgrade>(PopupManager.PopupType.WatchHouseUpgrade);
			popupWatchHouseUpgrade.InitPopup( _guardPost._idx );
		}
	}
}
