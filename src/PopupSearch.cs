/*
 * A popup that lists searchable structures in a scroll view, shows details for the one the player
 * picks, and turns button presses into follow-up popups or server requests. InitPopup must run
 * first: it rebuilds the scroll from a prefab, caches the child UI objects, and calls SetupWorld
 * to fill the structure dictionary by world ID. Selecting a structure goes through
 * SelectArea(select), which moves the highlight and hides every AreaInfo child. The parameterless
 * SelectArea then rebuilds the panel and its buttons from inventory and table data. Message reads
 * _selectWorld and _checkCondition, both set during selection, to decide whether Search may
 * proceed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupSearch : PopupBase {

	/// <summary>
	/// Instance of the scroll prefab, recreated on every InitPopup; the structure dictionary and
	/// selection all point into it.
	/// </summary>
	GameObject _searchWorldRoot = null;															//	구조물 부모

	/// <summary>
	/// Keyed by each CompSearchWorld's _worldID and filled by SetupWorld; Dictionary.Add throws if
	/// two structures in the prefab share an ID.
	/// </summary>
	Dictionary<int,CompSearchWorld> _dicSearchWorldList = new Dictionary<int,CompSearchWorld>();//	구조물 리스트
	Transform _areaInfo = null;																	//	선택된 구조물 정보
	GameObject _search = null;																	//	탐색 버튼
	GameObject _dropInfo = null;
	GameObject _searchCancel = null;
	GameObject _searchComplete = null;
	GameObject _cantSearch = null;
	GameObject _selectCharacter = null;// 탐색 선택에 필요한 캐릭터가 있을때
	GameObject _imPossibleSearch = null;
	GameObject _campPosition = null;																// 캠프가 있을때
	GameObject _noSelect = null;																// 구조물이 선택 되지 않았을때

	UILabel _worldGroup = null;
	/// <summary>
	/// Holds the WorldGroup label's original text for use as a format template, because SelectArea
	/// overwrites that text.
	/// </summary>
	string _worldGroupFormat;

	CompSearchWorld _selectWorld = null;														//	선택된 구조물
	UILabel _searchCountLabel = null;															//	탐색수량
	UILabel _minimumTurn = null;																//	최소소요시간

	string _formatConditionCount = string.Empty;												// 조건 포맷
	string _formatCondition = string.Empty;														// 조건 포맷
	/// <summary>
	/// Number of required conditions (honor, intimacy) not yet met; 0 lets the Search button path
	/// through Message.
	/// </summary>
	int _checkCondition = 0;																	// 조건 충족을 체크

	/// <summary>
	/// selectWorldID of -1 opens with nothing selected; an ID missing from the dictionary makes no
	/// selection call at all.
	/// </summary>
	public void InitPopup( int selectWorldID ) {
		//	구조물 리스트
		if( _searchWorldRoot != null ) {
			Destroy( _searchWorldRoot );
			_searchWorldRoot = null;
		}
		// townID is fixed, so the prefab loaded is always the one suffixed with 1.
		int townID = 1; // 현재 맵에 알맞는 구조물이 있는 곳을 선택
		GameObject scrollObj = ResManager.GetObject("World/","Prefab_Search_World_" + townID);
		GameObject scroll = transform.FindChild("SearchWorld").gameObject;
		_searchWorldRoot = NGUITools.AddChild( scroll, scrollObj );
		_searchWorldRoot.name = "SearchWorldRoot_" + townID;
		// Hooks the freshly created structure buttons to this popup under the name "Message",
		// which is how area taps reach Message.
		SceneDirector.BuildButtonMessage( _searchWorldRoot, this, "Message" );
		
		UIPanel parent = gameObject.GetComponent<UIPanel>();
		UIPanel child = _searchWorldRoot.GetComponent<UIPanel>();
		// The child panel depth is offset by the popup's, e.g. parent 10 and child 2 give 12; it
		// runs once per new instance, so it doesn't accumulate.
		child.depth = parent.depth + child.depth;
		
		_areaInfo = transform.FindChild("AreaInfo");
		_search = transform.FindChild("Search").gameObject;
		_dropInfo = transform.FindChild("DropInfoBtn").gameObject;
		_searchCancel = transform.FindChild("SearchCancel").gameObject;
		_searchComplete = transform.FindChild("SearchComplete").gameObject;
		_cantSearch = transform.FindChild("CantSearch").gameObject;
		_selectCharacter = transform.FindChild("SelectCharacter").gameObject;
		_imPossibleSearch = transform.FindChild( "ImPossibleSearchBtn" ).gameObject;
		_campPosition = _areaInfo.FindChild( "Normal" ).FindChild( "CampPosition" ).gameObject;
		_noSelect = _areaInfo.FindChild( "NoSellect" ).gameObject;
		
		_worldGroup = _areaInfo.FindChild("WorldGroup").GetComponent<UILabel>();
		// Captured only while empty, so a later reopen keeps the original template instead of a
		// filled-in string.
		if(string.IsNullOrEmpty(_worldGroupFormat))
		{
			_worldGroupFormat = _worldGroup.text;
		}
		
		_searchCountLabel = transform.FindChild("SearchCountLabel").GetComponent<UILabel>();
		_minimumTurn = _areaInfo.FindChild("MinimumTurn").GetComponent<UILabel>();
		
		SetupWorld();
		
		if( selectWorldID != -1 ) {
			CompSearchWorld selectCompSearchWorld = null;
			if( _dicSearchWorldList.TryGetValue( selectWorldID, out selectCompSearchWorld ) ) {
				SelectArea( selectCompSearchWorld );	
			}
		} else {
			// SelectArea(null) hides all AreaInfo children, including NoSellect and WorldGroup, so
			// the placeholder is switched back on here.
			SelectArea( null );

			if( _noSelect.activeSelf == false ) {
				_noSelect.SetActive(true);
			}
			if( _worldGroup.gameObject.activeSelf == true ) {
				_worldGroup.gameObject.SetActive(false);
			}
		}
		
		// Runs after selection so the count label and camp buttons reflect the final state.
		UpdateSearchCount();
		CheckCampLevel();

		// Reports one showing of this popup toward the Search_Popup_Show mission condition.
		WWWMissionProgress.SendProgress(DesignMission.Condition.Search_Popup_Show, 1, false, 0);
	}

	/// <summary>
	/// Returns early when the label isn't cached yet, so calls before InitPopup do nothing; a
	/// reached or exceeded limit, e.g. 3 of 3, uses string 51015 instead of 51013.
	/// </summary>
	public void UpdateSearchCount() {
		if( null == _searchCountLabel ) {
			return;
		}
		
		var searchCount = Global.Instance.GetInventory().GetSearchWorldCount();
		var maxSearchCount = Global.Instance.GetInventory().GetMaxSearchWorldCount();
		
		if( searchCount >= maxSearchCount) {
			_searchCountLabel.text = string.Format( TableManager.String(51015), searchCount, maxSearchCount );	
		} else {
			_searchCountLabel.text = string.Format( TableManager.String(51013), searchCount, maxSearchCount );	
		}
		
		//	상단 데이터 업데이트
		WorldScene worldScene = SceneDirector.GetCurScene() as WorldScene;
		// The top info is refreshed only when the current scene is a WorldScene.
		if(worldScene != null)
		{
			worldScene.UpdateTopInfo();
		}
	}

	/// <summary>
	/// Fills the town header from the current town state and registers every structure in the
	/// scroll. The town's saved name wins, and the table name is the fallback when it is empty.
	/// </summary>
	private void SetupWorld() {
		//	구조물
		var tableData = TableManager.Instance.GetTown( Global.Instance._GameData._inventory.GetTownState(true)._townId );
		Transform townRoot = _searchWorldRoot.transform.FindChild("Scroll").FindChild("Town");

		UISprite townIcon = townRoot.GetComponent<UISprite>();
		townIcon.atlas = ResManager.GetAtlas( tableData._folder, tableData._atlas );
		townIcon.spriteName = tableData._image;

		UILabel townLabel = townRoot.FindChild("Info").FindChild("Label").GetComponent<UILabel>();
		townLabel.text = Global.Instance.GetInventory().GetTownState(true)._townName;
		if(string.IsNullOrEmpty(townLabel.text))
		{
			townLabel.text = TableManager.String(tableData._name);
		}


		// true includes inactive children, so hidden structures are registered too.
		CompSearchWorld[] searchWorldList = _searchWorldRoot.GetComponentsInChildren<CompSearchWorld>(true);
		GameObject areaPrefab = _searchWorldRoot.transform.FindChild("Prefab_AreaState").gameObject;
		GameObject essenceIconPrefab = _searchWorldRoot.transform.FindChild("Prefab_EssenceIcon").gameObject;
		// Cleared first because the dictionary field outlives each rebuilt scroll.
		_dicSearchWorldList.Clear();
		for( int i=0 ; i<searchWorldList.Length ; ++i ) {
			// Each structure builds its area display from the two template objects inside the
			// prefab.
			searchWorldList[i].InitArea( areaPrefab, essenceIconPrefab );
			_dicSearchWorldList.Add( searchWorldList[i]._worldID, searchWorldList[i] );
		}

		// _campPosition belongs to the popup, not the rebuilt scroll, so the camp item is added
		// only the first time.
		if( _campPosition.transform.childCount == 0 ) {
			GameObject color = ResManager.GetObject( "Prefab/Object/", "Prefab_CampItem" );
			var sObj = NGUITools.AddChild( _campPosition, color );
			sObj.name = "Camp";
		}
	}
	
	/// <summary>
	/// Hides every action button first, so each branch below turns on only the ones it needs; with
	/// nothing selected the panel stays empty.
	/// </summary>
	public void SelectArea() {
		_search.SetActive(false);
		_dropInfo.SetActive(false);
		_searchCancel.SetActive( false );
		_cantSearch.SetActive(false);
		_selectCharacter.SetActive( false );
		_searchComplete.SetActive(false);
		_searchCancel.SetActive(false);
		_imPossibleSearch.SetActive(false);
		_campPosition.SetActive(false);

		if( _selectWorld == null ) {
			return;	
		}

		if( _noSelect.activeSelf == true ) {
			_noSelect.SetActive(false);
		}
		if( _worldGroup.gameObject.activeSelf == false ) {
			_worldGroup.gameObject.SetActive(true);
		}

		// A null result is treated as a structure the player has no record for yet, and the "new
		// structure" paths below follow from that.
		World explorerWorld = Global.Instance.GetInventory().GetWorld( _selectWorld._worldID );
		var worldTableData = _selectWorld.GetDesignWorld();

		var worldGroup = TableManager.Instance.GetWorldGroup(worldTableData._group);
		if(null != _worldGroup)
		{
			_worldGroup.text = string.Format(_worldGroupFormat, TableManager.String(worldGroup._name));
		}
		
		Transform monsterRoot = null;
		Transform normalRoot = null;
		
		Transform infoRoot = null;
		Transform conditionRoot = null;
		Transform intimacyRoot = null;
		Transform stabilityRoot = null;
		Transform descRoot = null;
		
		UISprite img = null;
		UILabel txt = null;

		// Called after _selectWorld changes so the camp lock/open buttons match the new selection.
		CheckCampLevel();
		int exploreMinTurn = worldTableData._exploreMinTurn;

		// Both thresholds test the table value, but the second bonus is computed from the already
		// reduced number: a table value of 60 loses the 30 bonus first, then the 60 bonus is taken
		// from that remainder; the int casts truncate each bonus.
		if(30 <= worldTableData._exploreMinTurn)
		{
			exploreMinTurn -= (int)UnionManager.CalcUnionBonusValue( exploreMinTurn, DesignUnionLevel.FunctionType.Search_Turn_30 );
		}
		if( 60 <= worldTableData._exploreMinTurn )
		{
			exploreMinTurn -= (int)UnionManager.CalcUnionBonusValue( exploreMinTurn, DesignUnionLevel.FunctionType.Search_Turn_60 );
		}
		_minimumTurn.text = string.Format( TableManager.String( 51056 ), exploreMinTurn);
		// The minimum-turn label is hidden only for unexplored monster-defense structures, the
		// same case handled by the monster branch below.
		if( explorerWorld == null && worldTableData.IsMonsterDefense() ) {
			if( _minimumTurn.gameObject.activeSelf == true ) {
				_minimumTurn.gameObject.SetActive(false);
			}
		} else {
			if( _minimumTurn.gameObject.activeSelf == false ) {
				_minimumTurn.gameObject.SetActive(true);
			}
		}
		
		if( explorerWorld == null && worldTableData.IsMonsterDefense() ) {
			monsterRoot = _areaInfo.FindChild("Monster");
			monsterRoot.gameObject.SetActive( true );
			
			txt = monsterRoot.FindChild("Name").FindChild("Label").GetComponent<UILabel>();
			txt.text = TableManager.String(worldTableData._name);
			
			GameObject cardRootObj = monsterRoot.FindChild("Grid").gameObject;
			GameObject cardObj = ResManager.GetObject("Prefab/Object/","Prefab_MonsterCard");
			MonsterCard monsterCardComponet = null;

			// Five fixed slots named Monster1 to Monster5; slot i shows list entry i-1, e.g. three
			// monsters show slots 1-3 and hide 4-5, and entries past the fifth are not shown.
			for( int i=1 ; i<=5 ; ++i ) {
				GameObject emptyCard = cardRootObj.transform.Find("Monster"+i).gameObject;
				if( i <= worldTableData._defenseMonsterList.Count ) {
					Transform monsterCardParent = emptyCard.transform.Find("CardObj");
		            // The card is created once per slot and found again by the name "CardObj" on
		            // later selections.
		            if (null == monsterCardParent)
					{
						monsterCardParent = (NGUITools.AddChild( emptyCard, cardObj )).transform;
			            monsterCardParent.name = "CardObj";
					}
					int monsterID = worldTableData._defenseMonsterList[i-1];
					
					monsterCardComponet = monsterCardParent.GetComponent<MonsterCard>();
					monsterCardComponet.setCard( TableManager.Instance.GetMonster(monsterID), BaseCard.CardType.Monster_DefenseRegion );
					
					emptyCard.SetActive(true);
				} else {
					emptyCard.SetActive(false);
				}
			}
			
			if( Global.Instance.GetInventory().PossibleSearchWorld( _selectWorld._worldID ) ) {
				// The character button appears only when the selected structure's object has
				// children; drop info is offered whenever searching is possible.
				_selectCharacter.SetActive( _selectWorld.transform.childCount > 0 );
				_dropInfo.SetActive(true);
			} else {
				_imPossibleSearch.SetActive( true );
			}
		} else {
			normalRoot = _areaInfo.FindChild("Normal");
			normalRoot.gameObject.SetActive( true );
			
			img = normalRoot.FindChild("Image").GetComponent<UISprite>();
			img.atlas = worldTableData.GetWorldAtlas();
			img.spriteName = worldTableData._imgae;
			// MakePixelPerfect resets the sprite to its native size, and the scale then halves it.
			img.MakePixelPerfect();
			img.transform.localScale = new Vector3( 0.5f, 0.5f, 1 );
			
			txt = normalRoot.FindChild("Name").FindChild("Label").GetComponent<UILabel>();
			txt.text = TableManager.String(worldTableData._name);
			
			//	타입
			DesignWorldType worldType = TableManager.Instance.GetWorldType(worldTableData._type);
			
			img = normalRoot.FindChild("Type").GetComponent<UISprite>();
			img.atlas = ResManager.GetAtlas( worldType._folder, worldType._atlas );
			img.spriteName = worldType._image;
			
			txt = normalRoot.FindChild("Type").FindChild("Label").GetComponent<UILabel>();
			txt.text = TableManager.String(worldType._name);
			
			
			infoRoot = normalRoot.Find("Info");
			conditionRoot = normalRoot.Find("Condition");
			intimacyRoot = normalRoot.Find("Intimacy");
			stabilityRoot = normalRoot.Find("Stability");
			descRoot = normalRoot.Find("Desc");

			//	캠프 첨가 조건 확인
			WorldCamp worldCamp = Global.Instance.GetInventory().GetWorldCamp( _selectWorld._worldID );
			DesignHonor playerHonor = TableManager.Instance.GetDesignHonorByPoint( Global.Instance._GameData._honorPoint );
			// Counts each required condition, keeps the total in originalCheckCondition, then
			// decrements for each one met. For example, with both required and only honor met, the
			// total is 2, one is left, and the label shows 1 of 2 in red.
			_checkCondition = 0;

			//	조건 정보 구하기
			if( 0 < worldTableData._needHonor ) {
				_checkCondition++;
			}
			if( 0 < worldTableData._needIntimacyType ) {
				_checkCondition++;
			}
			int originalCheckCondition = _checkCondition;
			
			//	필요 명성
			string needHonorConditionInfo = string.Empty;
			if( 0 < worldTableData._needHonor ) {
				var tDesignHonor = TableManager.Instance.GetDesignHonor(worldTableData._needHonor);
				// Compares honor indices, not points; an unmet requirement is wrapped in NGUI red
				// color markup.
				if( playerHonor._index < worldTableData._needHonor ) {
					needHonorConditionInfo = string.Format( "[ff0000]{0} {1}[-]", TableManager.String( tDesignHonor._name ), TableManager.String( tDesignHonor._subName ) );
				} else {
					needHonorConditionInfo = string.Format( "{0} {1}", TableManager.String( tDesignHonor._name ), TableManager.String( tDesignHonor._subName ) );
					_checkCondition--;
				}
			}
			//	필요 친밀도
			string needInimacyConditionInfo = string.Empty;
			if( 0 < worldTableData._needIntimacyType ) {
				//	해당 구조물의 리스트를 가져온다
				World needInimacy = Global.Instance.GetInventory().GetWorld( worldTableData._needIntimacyType );
				DesignWorld needWorldTable = TableManager.Instance.GetWorld( worldTableData._needIntimacyType );
				// The required structure's intimacy level comes from its stored intimacy, or from
				// 0 when the player has no record of it. The condition is met when that level
				// reaches _needIntimacyValue.
				int iimacyID = TableManager.Instance.GetIntimacyID( worldTableData._needIntimacyType, needInimacy != null ? needInimacy._intimacy : 0 );
				if( worldTableData._needIntimacyValue > iimacyID ) {
					needInimacyConditionInfo = string.Format( "[ff0000]{0}[-]", TableManager.String( needWorldTable._name ) + " " +  TableManager.Instance.GetIntimacyString( worldTableData._needIntimacyValue ) );
				} else {
					needInimacyConditionInfo = string.Format( "{0}", TableManager.String( needWorldTable._name ) + " " +  TableManager.Instance.GetIntimacyString( worldTableData._needIntimacyValue ) );
					_checkCondition--;
				}
			}
			//	필요 스테이터스
			string needMobilityConditonInfo = string.Empty;
			// The mobility requirement is only displayed; it never changes _checkCondition.
			if( 0 < worldTableData._needMobilityStat ) {
				needMobilityConditonInfo = string.Format( TableManager.String( 51014 ), worldTableData._needMobilityStat );
			}


			// int.Parse throws if the config value isn't an integer; the stability row appears
			// only when the player's honor index reaches it.
			int iSuppressorValue = int.Parse( TableManager.Instance.GetGameConfig( "MENUOPEN_SUPPRESSOR" ) );

			if( explorerWorld == null ) {
				//	새로운 구조물에 대한 조건
				conditionRoot.gameObject.SetActive( true );
				intimacyRoot.gameObject.SetActive( true );
				descRoot.gameObject.SetActive(false);

				// A new structure always shows intimacy level 1 with an intimacy value of 0.
				int value = 1; // 1단계
				txt = intimacyRoot.FindChild("Desc").GetComponent<UILabel>();
				txt.text = TableManager.Instance.GetIntimacyString(value);
				
				txt = intimacyRoot.FindChild("Label").GetComponent<UILabel>();
				UISlider guage = intimacyRoot.FindChild("Guage").GetComponent<UISlider>();
				
				TableManager.Instance.ChangeIntimacyValue( _selectWorld._worldID, 0, txt, guage );

				stabilityRoot.gameObject.SetActive( iSuppressorValue <= playerHonor._index );
				txt = stabilityRoot.FindChild("Desc").GetComponent<UILabel>();
				txt.text = string.Format( TableManager.String(106530),  0 );
				// The first suppressor threshold is the target; an empty list leaves max at 0,
				// which shows "Max" and a full gauge.
				int max = 0;
				if( 0 < worldTableData._needSuppressorValueList.Count ) {
					max = worldTableData._needSuppressorValueList[0];
				}
				txt = stabilityRoot.FindChild("Label").GetComponent<UILabel>();
				if( max == 0 ) {
					txt.text = "Max";
				} else {
					txt.text = string.Format( "{0} / {1}", 0, max );
				}

				guage = stabilityRoot.FindChild("Guage").GetComponent<UISlider>();
				if( max == 0 ) {
					guage.value = 1;
				} else {
					guage.value = 0 / (float)max;
				}
				
				txt = conditionRoot.FindChild("ConditionCount").GetComponent<UILabel>();
				if(string.IsNullOrEmpty(_formatConditionCount))
				{
					_formatConditionCount = txt.text;
				}
				// Green with string 50305 when everything is met, red with 50306 otherwise; the
				// arguments are met count and total.
				if( 0 == _checkCondition ) {
					txt.text = string.Format( "[00C42F]{0}[-]", string.Format( _formatConditionCount, TableManager.String( 50305 ), originalCheckCondition - _checkCondition, originalCheckCondition ) );
				} else {
					txt.text = string.Format( "[FF0000]{0}[-]", string.Format( _formatConditionCount, TableManager.String( 50306 ), originalCheckCondition - _checkCondition, originalCheckCondition ) );
				}
				//	조건 달성 정보
				txt = conditionRoot.FindChild("Honor").GetComponent<UILabel>();
				if(string.IsNullOrEmpty(_formatCondition))
				{
					_formatCondition = txt.text;
				}
				// Cleared so the lines below can be joined with newlines, with no leading newline
				// before the first one.
				txt.text = string.Empty;
				//	필요 명성
				if( 0 < worldTableData._needHonor ) {
					if(string.IsNullOrEmpty(txt.text)) {
						txt.text = string.Format( "{0}", string.Format( _formatCondition, TableManager.String( 50302 ), needHonorConditionInfo ) );
					} else {
						txt.text = string.Format( "{0}\n{1}", txt.text, string.Format( _formatCondition, TableManager.String( 50302 ), needHonorConditionInfo ) );
					}
				}
				//	필요 친밀도
				if( 0 < worldTableData._needIntimacyType ) {
					if(string.IsNullOrEmpty(txt.text)) {
						txt.text = string.Format( "{0}", string.Format( _formatCondition, TableManager.String( 50307 ), needInimacyConditionInfo ) );
					} else {
						txt.text = string.Format( "{0}\n{1}", txt.text, string.Format( _formatCondition, TableManager.String( 50307 ), needInimacyConditionInfo ) );
					}
				}
				//	조건이 없어도 표시되는 스테이터스 조건
				if( 0 < worldTableData._needMobilityStat ) {
					if(string.IsNullOrEmpty(txt.text)) {						
						txt.text = string.Format( "{0}", needMobilityConditonInfo );
					} else {
						txt.text = string.Format( "{0}\n{1}", txt.text, needMobilityConditonInfo );
					}
				}
				// An existing camp takes precedence: UpdateCampInfo shows the camp and the Search
				// button regardless of the condition count.
				if( worldCamp != null ) {
					UpdateCampInfo( worldCamp );
				} else if( Global.Instance.GetInventory().PossibleSearchWorld( _selectWorld._worldID ) ) {
					// With conditions unmet, the CantSearch button is shown instead and its label
					// set to language entry 50508.
					if( _checkCondition == 0 ) {
						_search.SetActive( true );
					} else {
						LanguageApply languageApply = _cantSearch.transform.FindChild( "Label" ).GetComponent<LanguageApply>();
						languageApply._languageID = 50508;
						languageApply.Apply();
						_cantSearch.SetActive( true );
					}
					_dropInfo.SetActive(true);
				} else {
					_imPossibleSearch.SetActive( true );
				}
				normalRoot.FindChild("Searching").gameObject.SetActive( false );

			} else {
				// Only state 3 rebuilds the condition block, the same way as for a new structure
				// but without the mobility line. Any other state resets _checkCondition to 0 and
				// shows the description instead.
				if( explorerWorld._state == 3 ) {
					txt = conditionRoot.FindChild("ConditionCount").GetComponent<UILabel>();
					if(string.IsNullOrEmpty(_formatConditionCount))
					{
						_formatConditionCount = txt.text;
					}
					if( 0 == _checkCondition ) {
						txt.text = string.Format( "[00C42F]{0}[-]", string.Format( _formatConditionCount, TableManager.String( 50305 ), originalCheckCondition - _checkCondition, originalCheckCondition ) );
					} else {
						txt.text = string.Format( "[FF0000]{0}[-]", string.Format( _formatConditionCount, TableManager.String( 50306 ), originalCheckCondition - _checkCondition, originalCheckCondition ) );
					}
					//	조건 달성 정보
					txt = conditionRoot.FindChild("Honor").GetComponent<UILabel>();
					if(string.IsNullOrEmpty(_formatCondition))
					{
						_formatCondition = txt.text;
					}
					txt.text = string.Empty;
					//	필요 명성
					if( 0 < worldTableData._needHonor ) {
						if(string.IsNullOrEmpty(txt.text)) {
							txt.text = string.Format( "{0}", string.Format( _formatCondition, TableManager.String( 50302 ), needHonorConditionInfo ) );
						} else {
							txt.text = string.Format( "{0}\n{1}", txt.text, string.Format( _formatCondition, TableManager.String( 50302 ), needHonorConditionInfo ) );
						}
					}
					//	필요 친밀도
					if( 0 < worldTableData._needIntimacyType ) {
						if(string.IsNullOrEmpty(txt.text)) {
							txt.text = string.Format( "{0}", string.Format( _formatCondition, TableManager.String( 50307 ), needInimacyConditionInfo ) );
						} else {
							txt.text = string.Format( "{0}\n{1}", txt.text, string.Format( _formatCondition, TableManager.String( 50307 ), needInimacyConditionInfo ) );
						}
					}
					conditionRoot.gameObject.SetActive( true );
					descRoot.gameObject.SetActive(false);
				} else {
					_checkCondition = 0;
					conditionRoot.gameObject.SetActive( false );
					descRoot.gameObject.SetActive(true);
				}
				//	탐색중인 구조물
				intimacyRoot.gameObject.SetActive( true );
				
				// Here the intimacy level comes from the record's own stored intimacy.
				int value = TableManager.Instance.GetIntimacyID( explorerWorld._worldId, explorerWorld._intimacy );

				txt = intimacyRoot.FindChild("Desc").GetComponent<UILabel>();
				txt.text = TableManager.Instance.GetIntimacyString(value);
				
				txt = intimacyRoot.FindChild("Label").GetComponent<UILabel>();
				UISlider guage = intimacyRoot.FindChild("Guage").GetComponent<UISlider>();
				
				TableManager.Instance.ChangeIntimacyValue( explorerWorld._worldId, explorerWorld._intimacy, txt, guage );

				stabilityRoot.gameObject.SetActive( iSuppressorValue <= playerHonor._index );
				txt = stabilityRoot.FindChild("Desc").GetComponent<UILabel>();
				txt.text = string.Format( TableManager.String(106530), explorerWorld._stabilityLevel );
				// The threshold is indexed by the current stability level. With thresholds 100 and
				// 200, level 1 at 50 points shows "50 / 200" and a gauge of 0.25. Level 2 runs
				// past the list and shows "Max".
				int max = 0;
				if( explorerWorld._stabilityLevel < worldTableData._needSuppressorValueList.Count ) {
					max = worldTableData._needSuppressorValueList[explorerWorld._stabilityLevel];
				}
				txt = stabilityRoot.FindChild("Label").GetComponent<UILabel>();
				if( max == 0 ) {
					txt.text = "Max";
				} else {
					txt.text = string.Format( "{0} / {1}", explorerWorld._stabilityPoint, max );
				}

				guage = stabilityRoot.FindChild("Guage").GetComponent<UISlider>();
				if( max == 0 ) {
					guage.value = 1;
				} else {
					guage.value = explorerWorld._stabilityPoint / (float)max;
				}
				
				//	설명
				UILabel desc = descRoot.GetComponent<UILabel>();
				
				// A positive character index marks the structure as being searched, which selects
				// Complete or Cancel instead of Search.
				if( 0 < explorerWorld._charIdx ) {
					//	탐색중
					normalRoot.FindChild("Searching").gameObject.SetActive( true );
					txt = normalRoot.FindChild("Searching").FindChild("Label").GetComponent<UILabel>();
					
					Character characterData = Global.Instance.GetInventory().GetCharacterData( explorerWorld._charIdx );
					DesignCharacter designCharacterTable = TableManager.Instance.GetDesignCharacter(characterData._designId);
					int exploringTurn = Global.Instance.GetInventory().GetExploreTurn( explorerWorld._worldId, explorerWorld._charIdx );
					// Remaining turns equal the record's total turn plus the character's explore
					// turn, minus the shortened turns and the scheduler's current total turn. For
					// example, 100 + 20 − 5 − 110 leaves 5 turns and shows Cancel; any result
					// below 1 is clamped to 0 and shows Complete.
					int turnCount = (int)(explorerWorld._totalTurn + exploringTurn - explorerWorld._shortenTurn - Scheduler.Instance._data._totalTurn);
					turnCount = Mathf.Max(0, turnCount);
					if( turnCount < 1 ) {
						txt.text = TableManager.String(51251);
						desc.text = TableManager.String(51053);
						_searchComplete.SetActive( true );
					} else {
						txt.text = string.Format( TableManager.String(51008), TableManager.String(designCharacterTable._name), turnCount );
						desc.text = TableManager.String(51052);
						_searchCancel.SetActive( true );
					}
				} else if( worldCamp != null ) {
					UpdateCampInfo( worldCamp );
				} else {
					desc.text = TableManager.String(51051);
					normalRoot.FindChild("Searching").gameObject.SetActive( false );
					// Same Search/CantSearch choice as for a new structure, driven by the count
					// left from the condition block.
					if( _checkCondition == 0 ) {
						_search.SetActive(true);
					} else {
						LanguageApply languageApply = _cantSearch.transform.FindChild( "Label" ).GetComponent<LanguageApply>();
						languageApply._languageID = 50508;
						languageApply.Apply();
						_cantSearch.SetActive( true );
					}
				}
				// Drop info is offered for every recorded structure, whatever its search state.
				_dropInfo.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Moves the highlight from the old structure to the new one and scrolls it into view. It then
	/// hides every AreaInfo child, so the Monster or Normal section and the NoSellect/WorldGroup
	/// pair start off before the rebuild.
	/// </summary>
	private void SelectArea( CompSearchWorld select ) {
		if( _selectWorld != null ) {
			_selectWorld.Select( false );	
		}
		_selectWorld = select;
		if( _selectWorld != null ) {
			_selectWorld.Select( true );
			UIScrollView scrollView = _searchWorldRoot.GetComponent<UIScrollView>();
			Util.MoveScrollView( scrollView, _selectWorld.transform, true, true );
		}
		
		for( int i=0 ; i<_areaInfo.childCount ; ++i ) {
			_areaInfo.GetChild(i).gameObject.SetActive(false);
		}
		SelectArea();
	}

	/// <summary>
	/// Area taps are recognised by the "SearchArea" tag; everything else is matched by button
	/// object name.
	/// </summary>
	public override void Message( UIButton btn ) {
		if( btn.gameObject.tag.Equals( "SearchArea" ) ) {
			CompSearchWorld compSearchWorld = btn.gameObject.GetComponent<CompSearchWorld>();
			SelectArea( compSearchWorld );
		} else if( btn.gameObject.name.Equals( "Close" ) ) {
			PopupManager.Instance.Close( gameObject, Define.PopupAnimation.Close );	
		} else if( btn.gameObject.name.Equals( "Search" ) ) {
			// Search is refused in order for no selection, unmet conditions, an existing camp, and
			// an existing suppressor; only then does the character popup open.
			if( _selectWorld == null ) {
				InstanceMsg.Instance.AddMsg( "Please Select World!!!", InstanceMsg.Position.Center, 1);
				return;	
			}

			if( _checkCondition != 0 ) {
				InstanceMsg.Instance.AddMsg( TableManager.String( 53504 ), InstanceMsg.Position.Center, 1);
				return;	
			}

			if( Global.Instance.GetInventory().GetWorldCamp( _selectWorld._worldID ) != null ) {
				InstanceMsg.Instance.AddMsg( TableManager.String( 53634 ), InstanceMsg.Position.Center, 1);
				return;	
			}

			if( Global.Instance.GetInventory().GetWorldSuppressor( _selectWorld._worldID ) != null ) {
				InstanceMsg.Instance.AddMsg( TableManager.String( 53711 ), InstanceMsg.Position.Center, 1);
				return;	
			}

			PopupSearchCharacter popupSearchCharacter = PopupManager.Instance.Show<PopupSearchCharacter>( PopupManager.PopupType.SearchCharacter, Define.PopupAnimation.Open, true );
			popupSearchCharacter.InitPopup( _selectWorld );		
			
		} else if( btn.gameObject.name.Equals( "DropInfoBtn" ) || btn.gameObject.name.Equals( "ImPossibleSearchBtn" ) ) {
			PopupSearchDropInfo popupSearchDropInfo = PopupManager.Instance.Show<PopupSearchDropInfo>( PopupManager.PopupType.SearchDropInfo, Define.PopupAnimation.Open, true );
			popupSearchDropInfo.InitPopup( _selectWorld );
		} else if( btn.gameObject.name.Equals( "SearchCancel" ) ) {
			// Asks for confirmation first; the request is sent from OnSearchCancel.
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, TableManager.String(53677), OnSearchCancel);		
		} else if( btn.gameObject.name.Equals( "SelectCharacter" ) ) {
			var region = TableManager.Instance.GetWorld( _selectWorld._worldID );
			PopupBattle popupBattle = PopupManager.Instance.Show<PopupBattle>( PopupManager.PopupType.Battle, Define.PopupAnimation.Open, true );
			List<int> monsterIDList = new List<int>();

			monsterIDList = region._defenseMonsterList;

			// Opens a battle of type Battle_Open_Region against the structure's defense monsters,
			// passing its buff skills along.
			popupBattle.InitPopup( _selectWorld._worldID, monsterIDList, Battle.BattleType.Battle_Open_Region, 0, 0, 0, 0, 0, null, region._buffSkillList );

		} else if( btn.gameObject.name.Equals( "SearchComplete" ) ) {
			// A full inventory blocks the completion request before anything is sent.
			if( Global.Instance._GameData.isItemFull( 0 ) ) {
				InstanceMsg.Instance.AddMsg( TableManager.String(53520), InstanceMsg.Position.Center, 1);
				return;	
			}

			var world  = Global.Instance.GetInventory().GetWorld( _selectWorld._worldID );
			//	탐색완료 처리
			WWWResultExploreWorld req = WebConnector.Instance.Add<WWWResultExploreWorld>();
			// The request carries the stored record's index, world ID and assigned character, with
			// cash and explore AP turned off; the pressed button is attached to the request.
			req._inputParam._worldIdx = world._idx;
			req._inputParam._worldId = world._worldId;
			req._inputParam._charIdx = world._charIdx;
			req._inputParam._charId = world._charId;
			req._inputParam._useCash = false;
			req._inputParam._useExploreAP = false;
			req._reqButton = btn;
			req.Req();

		} else if( btn.gameObject.name.Equals( "Camp" ) ) {
			PopupCampShop popupCampShop = PopupManager.Instance.Show<PopupCampShop>( PopupManager.PopupType.CampShop, Define.PopupAnimation.Open, true );
			popupCampShop.InitPopup( _selectWorld._worldID );
		}
	}

	/// <summary>
	/// Only the "Yes" button sends the cancel request; the message box is closed for either answer.
	/// </summary>
	private void OnSearchCancel(GameObject popupObj, UIButton btn) {
		if( btn.gameObject.name.Equals( "Yes" ) ) {
			var world  = Global.Instance.GetInventory().GetWorld( _selectWorld._worldID );

			//	탐색취소	
			WWWCancelExploreWorld req = WebConnector.Instance.Add<WWWCancelExploreWorld>();
			req._inputParam._worldIdx = world._idx;
			req._inputParam._worldId = world._worldId;
			req._inputParam._charIdx = world._charIdx;
			req._inputParam._charId = world._charId;
			req._reqButton = btn;

			req.Req();

		}
		
		MsgBox.Instance.Close( popupObj );
	}

	void CheckCampLevel() {
		// During an expedition it returns at once, leaving both camp buttons as they already were.
		if( Global.Instance._GameData._expeditionInfo._isExpedition == true ) {
			return;	
		}

		//	캠프 레벨 체크해서 사용여부 체크
		var lockTrans = gameObject.transform.FindChild("CampLock"); // 캠프 사용 불가능
		var openTrans = gameObject.transform.FindChild("Camp"); // 캠프를  만들 수 있다.

		// Both buttons are hidden first, so each early return below leaves neither shown.
		lockTrans.gameObject.SetActive(false);
		openTrans.gameObject.SetActive(false);

		//캠프를 만들 수 있는 곳을 선택 하지 않은 상황이라면
		if(_selectWorld == null)
		{
			return;
		}
		//캠프를 만들 수 있는 곳이 아니라면
		if(Global.Instance.GetInventory().PossibleSearchWorld(_selectWorld._worldID) == false)
		{
			return;
		}

		//캠프를 만들 수 있는 레벨이 아니라면
		var iCampLevel = int.Parse(TableManager.Instance.GetGameConfig( "MENUOPEN_CAMP" ));
		var dCampHonor = TableManager.Instance.GetDesignHonor(iCampLevel);
		var dMyCampHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);

		// Compares honor indices: if the config maps to index 5 and the player is at 3, the lock
		// shows the required honor's name and sub-name; otherwise the open button appears.
		if(dMyCampHonor._index < dCampHonor._index) 
		{
			lockTrans.gameObject.SetActive(true);
			UILabel uiCampLock = lockTrans.GetComponentInChildren<UILabel>();
			uiCampLock.text = string.Format(TableManager.String(51055), TableManager.String(dCampHonor._name), TableManager.String(dCampHonor._subName));
		}
		else
		{
			openTrans.gameObject.SetActive(true);
			UILabel uiCampOpen = openTrans.GetComponentInChildren<UILabel>();
			uiCampOpen.text = TableManager.String(65501);
		}
	}

	/// <summary>
	/// Relies on SetupWorld having added the "Camp" child under _campPosition. It fills that
	/// child's icon, name and level, blanks the description, and turns on the camp display and
	/// Search button.
	/// </summary>
	public void UpdateCampInfo( WorldCamp worldCamp ) {
		if( worldCamp == null ) {
			return;	
		}
		
		DesignWorldCamp designWorldCampTable = TableManager.Instance.GetDesignWorldCamp( worldCamp._campId );
		Transform campTrans = _campPosition.transform.FindChild("Camp").FindChild("CampIcon");
		UISprite firstPosIcon = campTrans.FindChild("Icon").GetComponent<UISprite>();
		firstPosIcon.atlas = ResManager.GetAtlas( designWorldCampTable._folder, designWorldCampTable._atlas );
		firstPosIcon.spriteName = designWorldCampTable._image;
		
		UILabel firstPosName = campTrans.FindChild("Name").GetComponent<UILabel>();
		firstPosName.text = TableManager.String( designWorldCampTable._name );
		
		UILabel firstPosLv = campTrans.FindChild("Lv").GetComponent<UILabel>();
		firstPosLv.text = "" + worldCamp._level;

		Transform normalTrans = _areaInfo.FindChild("Normal");
		Transform normalDescTrans = normalTrans.FindChild("Desc");
		UILabel desc = normalDescTrans.GetComponent<UILabel>();
		desc.text = "";
		_campPosition.SetActive( true );
		_search.SetActive( true );
		normalTrans.FindChild("Searching").gameObject.SetActive( false );
	}
}
