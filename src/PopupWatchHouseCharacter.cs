/*
 * Lets the player choose which character to deploy at a guard post, and previews what that choice
 * gives. InitPopup builds a scrolling character list and a card for the current choice, then
 * preselects the character already deployed. Picking in the list, or tapping the card to clear it,
 * changes _infoCharacter and calls UpdateCharacterInfo. That method redraws the character stats
 * and the card, and on both of its branches ends by calling UpdateWatchHouseInfo for the guard
 * post preview. Setting sends WWWDeployGuardpost with the chosen character, or with zeros when
 * none is chosen. The other buttons open equipment, upgrade and promotion popups for the chosen
 * character.
 */
using System;
using UnityEngine;

public class PopupWatchHouseCharacter : PopupBase
{
	/// <summary>
	/// Index of the guard post being edited. It is also passed to the list and to the rate lookups.
	/// </summary>
	public long						_guardPostIdx = 0;
	
	private GuardPost				_guardPost = null;
	private DesignGuardPost			_designGuardPost = null;
	private DesignGuardPostLevel	_designGuardPostLevel = null;
	
	private CharacterList			_listScript = null;
	
	/// <summary>
	/// The chosen character, or null when none is chosen. The stat rows, the card, the preview and
	/// the Setting request all depend on it.
	/// </summary>
	private Character				_infoCharacter = null;
	private CharacterCard			_infoCard = null;
	
	private Transform				_charRoot = null;
	
	/// <summary>
	/// The three format strings are taken from the labels' prefab text the first time they are
	/// needed, then kept. Formatting overwrites that text, so without the cache the format would be
	/// lost on the next refresh.
	/// </summary>
	private string					strTileRateFormat = string.Empty;
	private string					strFortRateFormat = string.Empty;
	private string					strSanctumRateFormat = string.Empty;
	

	/// <summary>
	/// 초기화
	/// </summary>	
	public void InitPopup( long guardPostIdx )
	{
		_guardPostIdx = guardPostIdx;
		_guardPost = Global.Instance.GetInventory().GetGuardPost( _guardPostIdx );
		_designGuardPost = _guardPost.GetDesignGuardPost();
		_designGuardPostLevel = _guardPost.GetDesignGuardPostLevel();
		
		GameObject goList = NGUITools.AddChild( transform.Find("PositionCharacterList").gameObject, ResManager.GetObject( "Prefab/Object/", "Prefab_ObjectList" ) );
		goList.name = "CharacterList";
		_listScript = goList.AddComponent<CharacterList>();
		// SelectCharacter is the list's selection callback, and the guard post index is passed
		// through to the list.
		_listScript.init( BaseCard.CardType.Character_WatchHouse_SelectItem, 5, 1, SelectCharacter, true, 0, 0, 0, _guardPostIdx );
		_listScript._isCheckNewMark = true;
		
		_charRoot = transform.Find("Character");
		
		// 선택된 카드
		GameObject cardPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
		GameObject go = NGUITools.AddChild(_charRoot.Find("Card").gameObject, cardPrefab);
		go.name = "CharacterCard";
		SceneDirector.BuildButtonMessage(go, this, "UnSelectCard");
		_infoCard = go.GetComponent<CharacterCard>();

		UIPanel panel = this.gameObject.GetComponent<UIPanel>();
		// The list's scroll-view panel depth is offset by the popup's panel depth; for example,
		// popup depth 10 and list depth 2 give 12, which keeps the list layered with the popup.
		_listScript.getScrollView().panel.depth = panel.depth + _listScript.getScrollView().panel.depth;

		// When a character is already deployed, it is highlighted in the list and chosen, so the
		// popup opens showing it. Otherwise nobody is chosen. Both branches end in
		// UpdateWatchHouseInfo, which UpdateCharacterInfo calls last.
		if ( 0 < _guardPost._charIdx )
		{
			_listScript.SelectListFromObjectIdx( _guardPost._charIdx );
			// 해당 캐릭터를 선택한 상태로 보여지게 해준다.
			_infoCharacter = Global.Instance.GetInventory().GetCharacterData( _guardPost._charIdx );

			UpdateCharacterInfo();
		}
		else
		{
			UpdateWatchHouseInfo();
			UpdateCharacterInfo();
		}
	}
	
	public void SelectCharacter( UIButton btn, BaseObject data )
	{
		// The list calls this on each tap. Tapping the character already chosen clears the choice,
		// and any other tap chooses the tapped one. When a previous choice exists, data must be a
		// Character, since its _idx is read.
		Character oldData = _infoCharacter;
		
		_infoCharacter = data as Character;
		
		if ( oldData != null && oldData._idx == _infoCharacter._idx )
		{
			_infoCharacter = null;
		}
		
		UpdateCharacterInfo();
	}
	
	void UnSelectCard( UIButton btn )
	{
		// Clears both the list's selected visuals and its selected set, so the list and
		// _infoCharacter agree that nothing is chosen.
		_listScript.UpdateSeletedCardState(false);
		_listScript.GetSelectedDictionary().Clear();
		
		_infoCharacter = null;
		
		UpdateCharacterInfo();
	}
	
	/// <summary>
	/// 파수기지 정보 갱신
	/// </summary>
	void UpdateWatchHouseInfo()
	{
		Transform watchHouse = transform.Find("WatchHouse");
		
		// 파수기지
		GameObject prefabWatch = ResManager.GetObject("OtherWorld/Prefab/", "Prefab_OtherWorldWatchhouse");
		Transform positionWatch = watchHouse.Find("WatchHouseCardPosition");
		// Removing the old child before adding keeps refreshes from stacking watch-house objects.
		Util.RemoveChild( positionWatch, true );
		GameObject goWatchHouse = NGUITools.AddChild(positionWatch.gameObject, prefabWatch);
		goWatchHouse.name = "WatchHouse";
		
		UISprite watchHouseSprite = goWatchHouse.transform.Find("Watchhouse").GetComponent<UISprite>();
		watchHouseSprite.atlas = ResManager.GetAtlas( _designGuardPost._folder, _designGuardPost._atlas );
		watchHouseSprite.spriteName = _designGuardPost._image;
		
		UILabel watchHouseLabel = goWatchHouse.transform.Find("Name").GetComponent<UILabel>();
		watchHouseLabel.text = string.Format("Lv{0}. {1}", _guardPost._guardpostLevel, TableManager.String(_designGuardPost._name));
		
		UILabel label = watchHouse.Find("Label").GetComponent<UILabel>();
		// Shows the total stat the guard post requires. UpdateCharacterInfo and Setting compare
		// the character's stat sum with this same value.
		label.text = string.Format( TableManager.String(51658), _designGuardPost._needExploreStat );
		
		// Without a chosen character, the four preview rows below are hidden. With one, they
		// preview values for that character, not for the deployed one.
		bool isCharacterSelect = !( null == _infoCharacter );
		
		watchHouse = transform.Find("Info");
		
		// 기본 예상 탐색력
		GameObject stat1 = watchHouse.Find("StaticLabel1").gameObject;
		if ( isCharacterSelect == false )
		{
			stat1.SetActive(false);
		}
		else
		{
			label = stat1.transform.Find("Stat1").GetComponent<UILabel>();
			// N0 formats with group separators and no decimals; for example, 12000 shows as 12,000
			// under an English culture.
			label.text = string.Format( "{0:N0}", _designGuardPostLevel._explorePoint );
			
			label = stat1.transform.Find("PlusStat1").GetComponent<UILabel>();
			// The bonus preview is the level's base explore points multiplied by this character's
			// bonus rate for this guard post.
			label.text = string.Format( "+ {0:N0}", _designGuardPostLevel._explorePoint *  Global.Instance.GetInventory().GetGuardpostCharacterBonusRate( _guardPostIdx, _infoCharacter._idx ) );
			stat1.SetActive(true);
		}
		
		
		// 자원지 발견 확률
		GameObject stat2 = watchHouse.Find("StaticLabel2").gameObject;
		if ( isCharacterSelect == false )
		{
			stat2.SetActive(false);
		}
		else
		{
			label = stat2.transform.Find("Stat2").GetComponent<UILabel>();
			if ( string.IsNullOrEmpty( strFortRateFormat ) == true )
			{
				strFortRateFormat = label.text;
			}
			// Rates are divided by 100 as doubles, so a stored 350 shows as 3.5 through the cached
			// format.
			label.text = string.Format( strFortRateFormat, Global.Instance.GetInventory().GetFortressFindRate( _guardPostIdx, _infoCharacter._idx )/100d );
			stat2.SetActive(true);
		}
		
		
		// 구역 발견 확률
		GameObject stat3 = watchHouse.Find("StaticLabel3").gameObject;
		if ( isCharacterSelect == false )
		{
			stat3.SetActive(false);
		}
		else
		{
			label = stat3.transform.Find("Stat3").GetComponent<UILabel>();
			if ( string.IsNullOrEmpty( strTileRateFormat ) == true )
			{
				strTileRateFormat = label.text;
			}
			label.text = string.Format( strTileRateFormat, Global.Instance.GetInventory().GetTileFindRate( _guardPostIdx, _infoCharacter._idx )/100d );
			stat3.SetActive(true);
		}
		
		
		// 성소
		GameObject stat4 = watchHouse.Find("StaticLabel4").gameObject;
		if ( isCharacterSelect == false )
		{
			stat4.SetActive(false);
		}
		else
		{
			// The label on StaticLabel4 itself gets its title string, and its Stat4 child gets the
			// sanctum rate.
			UILabel stat4Label = stat4.transform.GetComponent<UILabel>();
			stat4Label.text = TableManager.String(105604);
			
			label = stat4.transform.Find("Stat4").GetComponent<UILabel>();
			if ( string.IsNullOrEmpty( strSanctumRateFormat ) == true )
			{
				strSanctumRateFormat = label.text;
			}
			label.text = string.Format( strSanctumRateFormat, Global.Instance.GetInventory().GetSanctumFindRate( _guardPostIdx, _infoCharacter._idx )/100d );
			stat4.SetActive(true);
		}
		
	}
	
	/// <summary>
	/// 캐릭터
	/// </summary>
	public void UpdateCharacterInfo()
	{
		// With no choice, the value and bonus labels are hidden and the card is cleared.
		// StaticLabel4's value label is the child named Stat3.
		if ( _infoCharacter == null )
		{
			_charRoot.FindChild("StaticLabel1").FindChild("Stat1").gameObject.SetActive(false);
			_charRoot.FindChild("StaticLabel1").FindChild("PlusStat1").gameObject.SetActive(false);
			
			_charRoot.FindChild("StaticLabel2").FindChild("Stat2").gameObject.SetActive(false);
			_charRoot.FindChild("StaticLabel2").FindChild("PlusStat2").gameObject.SetActive(false);
			
			_charRoot.FindChild("StaticLabel3").FindChild("Stat3").gameObject.SetActive(false);
			_charRoot.FindChild("StaticLabel3").FindChild("PlusStat3").gameObject.SetActive(false);
			
			_charRoot.FindChild("StaticLabel4").FindChild("Stat3").gameObject.SetActive(false);

			_infoCard.setCard( null, BaseCard.CardType.Character_WatchHouse_Selected );
		}
		else
		{
			DesignCharacter designChar = TableManager.Instance.GetDesignCharacter( _infoCharacter._designId );
			DesignCharacterJob designCharacterJob = TableManager.Instance.GetDesignCharacterJob( designChar._job );
			
			UILabel statLabel = null;
			UILabel label = null;
			UILabel label2 = null;
			
			statLabel = _charRoot.FindChild("StaticLabel1").GetComponent<UILabel>();
			statLabel.gameObject.SetActive(true);
			label = statLabel.transform.FindChild("Stat1").GetComponent<UILabel>();
			label.gameObject.SetActive(true);
			label2 = statLabel.transform.FindChild("PlusStat1").GetComponent<UILabel>();
			label2.gameObject.SetActive(true);
			
			// Titles and values are filled only for job type 2. For other job types, the rows are
			// shown but their texts keep whatever they held before.
			if ( designCharacterJob._type == 2 )
			{
				statLabel.text = TableManager.String( 25008 ); // 이동력
				
				label.text = string.Format( "{0:N0}", _infoCharacter.getMobilityBase() );
	
				// The bonus is the derived stat minus its base, and it is shown only when
				// positive; mobility 15 on a base of 12 shows + 3.
				int plusStat = _infoCharacter.getMobility() - _infoCharacter.getMobilityBase();
				
				if ( 0 < plusStat )
				{
					label2.text = string.Format("+ {0:N0}", plusStat );
					label2.gameObject.SetActive(true);
				}
				else
				{
					label2.gameObject.SetActive(false);
				}
			}
			
			statLabel = _charRoot.FindChild("StaticLabel2").GetComponent<UILabel>();
			statLabel.gameObject.SetActive(true);
			label = statLabel.transform.FindChild("Stat2").GetComponent<UILabel>();
			label.gameObject.SetActive(true);
			label2 = statLabel.transform.FindChild("PlusStat2").GetComponent<UILabel>();
			label2.gameObject.SetActive(true);
			
			if ( designCharacterJob._type == 2 )
			{
				statLabel.text = TableManager.String( 25009 ); // 행운
				
				label.text = string.Format( "{0:N0}", _infoCharacter.getLuckyBase() );
	
				int plusStat = _infoCharacter.getLucky() - _infoCharacter.getLuckyBase();
				
				if ( 0 < plusStat )
				{
					label2.text = string.Format("+ {0:N0}", plusStat );
					label2.gameObject.SetActive(true);
				}
				else
				{
					label2.gameObject.SetActive(false);
				}
			}
			
			
			statLabel = _charRoot.FindChild("StaticLabel3").GetComponent<UILabel>();
			statLabel.gameObject.SetActive(true);
			label = statLabel.transform.FindChild("Stat3").GetComponent<UILabel>();
			label.gameObject.SetActive(true);
			label2 = statLabel.transform.FindChild("PlusStat3").GetComponent<UILabel>();
			label2.gameObject.SetActive(true);
			
			if ( designCharacterJob._type == 2 )
			{
				statLabel.text = TableManager.String( 25010 ); // 탐색력
				
				label.text = string.Format( "{0:N0}", _infoCharacter.getSearchBase() );
				
				int plusStat = _infoCharacter.getSearch() - _infoCharacter.getSearchBase();
				
				if ( 0 < plusStat )
				{
					label2.text = string.Format("+ {0:N0}", plusStat );
					label2.gameObject.SetActive(true);
				}
				else
				{
					label2.gameObject.SetActive(false);
				}
			}
			
			
			statLabel = _charRoot.FindChild("StaticLabel4").GetComponent<UILabel>();
			
			label = statLabel.transform.FindChild("Stat3").GetComponent<UILabel>();
			
			// Sum of the three derived stats, compared with the guard post's required stat. A
			// total of 40 against a requirement of 50 is shown with NGUI's [FF0000] red colour
			// tag.
			int totalStat = _infoCharacter.getMobility() + _infoCharacter.getLucky() + _infoCharacter.getSearch();
			if ( totalStat < _designGuardPost._needExploreStat )
			{
				label.text = string.Format( "[FF0000]{0:N0}", totalStat );
			}
			else
			{
				label.text = string.Format( "{0:N0}", totalStat );
			}
			label.gameObject.SetActive(true);

			_infoCard.setCard( _infoCharacter, BaseCard.CardType.Character_WatchHouse_Selected );
		}

		// Runs on both branches, so each character change also refreshes the guard post preview.
		UpdateWatchHouseInfo();
	}
	
	
	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close( gameObject, Define.PopupAnimation.Close );
		}
		else if(btn.gameObject.name.Equals("ItemEquipt"))
		{
			if ( _infoCharacter != null )
			{
				PopupItemEquip popupCharEquip = PopupManager.Instance.Show<PopupItemEquip>(PopupManager.PopupType.ItemEquip);
				popupCharEquip.InitPopup(_infoCharacter);
			}
		}
		else if(btn.gameObject.name.Equals("Upgrade"))
		{
			if ( _infoCharacter != null )
			{
				// A character that can't level further gets message 53532 instead of the upgrade
				// popup. Promotion below does the same with isNextGrade and message 53533.
				if ( false == _infoCharacter.isNextLevel() )
				{
					MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One,TableManager.String(53532));
					return;
				}
				
				PopupCharacterUpgrade popupCharacterUpgrade = PopupManager.Instance.Show<PopupCharacterUpgrade>(PopupManager.PopupType.CharacterUpgrade);
				popupCharacterUpgrade.InitPopup(_infoCharacter);
			}
		}
		else if(btn.gameObject.name.Equals("Promotion"))
		{
			if ( _infoCharacter != null )
			{
				if ( false == _infoCharacter.isNextGrade() )
				{
					MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One,TableManager.String(53533));
					return;
				}
				
				PopupCharacterPromotion popupCharacterPromotion = PopupManager.Instance.Show<PopupCharacterPromotion>(PopupManager.PopupType.CharacterPromotion);
				popupCharacterPromotion.InitPopup(_infoCharacter, _infoCharacter.getNextGradeCharacter() );
			}
		}
		else if(btn.gameObject.name.Equals("Setting"))
		{
			// With nothing chosen, the deploy request is sent with character index and id 0, and
			// no stat check is made.
			if ( _infoCharacter == null )
			{
				WWWDeployGuardpost www = WebConnector.Instance.Add<WWWDeployGuardpost>();
			
				www._inputParam._worldId = _guardPost._worldId;
				www._inputParam._cityId = _guardPost._cityId;
				www._inputParam._tileId = _guardPost._tileId;
				
				www._inputParam._guardpostIdx = _guardPost._idx;
				www._inputParam._guardpostId = _guardPost._guardpostId;
				www._inputParam._charIdx = 0;
				www._inputParam._charId = 0;
			
				www.Req();
				return;
			}
			
			// The same total-stat test as the red display: a total below _needExploreStat shows
			// message 53628 and sends nothing.
			int totalStat = _infoCharacter.getMobility() + _infoCharacter.getLucky() + _infoCharacter.getSearch();
			if ( totalStat < _designGuardPost._needExploreStat )
			{
				// 배치 실패
				InstanceMsg.Instance.AddMsg( TableManager.String(53628), InstanceMsg.Position.Center );
			}
			else
			{
				// Sends the chosen character's index and design id, along with the guard post's
				// world, city, tile, index and id.
				WWWDeployGuardpost www = WebConnector.Instance.Add<WWWDeployGuardpost>();
			
				www._inputParam._worldId = _guardPost._worldId;
				www._inputParam._cityId = _guardPost._cityId;
				www._inputParam._tileId = _guardPost._tileId;
				
				www._inputParam._guardpostIdx = _guardPost._idx;
				www._inputParam._guardpostId = _guardPost._guardpostId;
				www._inputParam._charIdx = _infoCharacter._idx;
				www._inputParam._charId = _infoCharacter._designId;
			
				www.Req();
			}
		}
	}
}
