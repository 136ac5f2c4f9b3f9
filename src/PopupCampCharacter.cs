/*
 * Runs the popup for picking which character is stationed at one world camp and sending that
 * choice to the server. InitPopup builds a character list whose selection callback is
 * SelectCharacter, and a detail card whose tap routes to UnSelectCard. Both store the chosen
 * character in _infoCharacter and redraw through UpdateCharacterInfo. Message then reads
 * _infoCharacter to confirm the placement, or to open equip, promotion or upgrade popups for it.
 * The camp's design row is loaded in InitPopup before either display method runs, because both
 * read its required explore stat.
 */
using UnityEngine;

public class PopupCampCharacter : PopupBase
{
    /// <summary>
    /// List of owned characters; its selection callback is SelectCharacter, and several methods
    /// here re-init, sort or clear its selection.
    /// </summary>
    CharacterList _listScript;
	/// <summary>
	/// Character shown in the detail panel and sent on confirm; null means no character is chosen
	/// and confirm will clear the camp's slot.
	/// </summary>
	Character _infoCharacter;
	/// <summary>
	/// Card shown in the detail panel; UpdateCharacterInfo fills it with the chosen character or
	/// empties it with null.
	/// </summary>
	CharacterCard _infoCard;
	Transform _charRoot;

	/// <summary>
	/// Camp being edited; its ids and index go into every change request.
	/// </summary>
	WorldCamp _worldCamp;
	/// <summary>
	/// Design row for the camp; its _needExploreStat is the bar a character's combined stats must
	/// reach.
	/// </summary>
	DesignWorldCamp _designWorldCamp;
	
	/// <summary>
	/// Must run once before any other method, since it creates the list, the card and the camp data
	/// that the rest use.
	/// </summary>
	public void InitPopup (WorldCamp worldCamp)
	{
		_worldCamp = worldCamp;

		GameObject objList = NGUITools.AddChild(base.transform.Find("PositionCharacterList").gameObject,ResManager.GetObject("Prefab/Object/", "Prefab_ObjectList"));
		objList.name = "CharacterList";

		_charRoot = base.transform.Find("Character");
		// The card object is named CharacterSpine, which is also a button name Message matches,
		// and its tap is also routed to UnSelectCard.
		GameObject objSpine = NGUITools.AddChild(_charRoot.Find("Card").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard"));
		objSpine.name = "CharacterSpine";
		SceneDirector.BuildButtonMessage(objSpine, this, "UnSelectCard");
		_infoCard = objSpine.GetComponent<CharacterCard>();

		_listScript = objList.AddComponent<CharacterList>();  // 스크립트를 오브젝트에 컴포넌트 씌운다.
	   _listScript.init(BaseCard.CardType.Character_Camp_SelectItem, 5, 1, SelectCharacter, true, 0, 0, _worldCamp._campIdx);
		_listScript._isCheckNewMark = true;

		UIPanel panel = this.gameObject.GetComponent<UIPanel>();
		// Stacks the list's scroll panel above this popup by adding the popup depth to the list
		// panel's own depth; e.g. popup 10 and list 2 gives 12.
		_listScript.getScrollView().panel.depth = panel.depth + _listScript.getScrollView().panel.depth;

		// Loaded before UpdateCampInfo and UpdateCharacterInfo, which both read it.
		_designWorldCamp = TableManager.Instance.GetDesignWorldCamp( _worldCamp._campId );

		UpdateCampInfo();

		// 배정된 캐릭터 정보 표시
		if( _worldCamp._characterIdx > 0 )
		{
			// A camp with a character already placed starts with that character highlighted in the
			// list and shown in the detail panel; with index 0 the panel starts empty.
			_listScript.SelectListFromObjectIdx(_worldCamp._characterIdx);
			_infoCharacter = Global.Instance.GetInventory().GetCharacterData(_worldCamp._characterIdx);
		}
		UpdateCharacterInfo(_infoCharacter);
	}


	/// <summary>
	/// Dispatches on the pressed button's object name, so the names must match the prefab exactly.
	/// </summary>
	public override void Message (UIButton btn)
	{
		if( btn.gameObject.name.Equals( "No" ) || btn.gameObject.name.Equals( "Close" ) )
		{
			PopupManager.Instance.Close( base.gameObject, Define.PopupAnimation.Close);
		}
		// 캐릭터 확정
		else if( btn.gameObject.name.Equals( "Setting" ) )
		{
			// With nothing chosen, the request sends zero for character, world index and design
			// id, which unassigns the camp.
			if( _infoCharacter == null  )
			{
				// 배정 캐릭터 없을 경우 재건만 가능하도록...
				WWWChangeCharacterWorldCamp www = WebConnector.Instance.Add<WWWChangeCharacterWorldCamp>();
				www._inputParam._campId = _worldCamp._campId;
				www._inputParam._campIdx = _worldCamp._campIdx;
				www._inputParam._characterIdx = 0; 
				www._inputParam._worldId = _worldCamp._worldId;
				www._inputParam._worldIdx = 0;
				www._inputParam._charId = 0;
				www.Req();
			}
			else
			{
				// Combined explore stat is mobility plus luck plus search; e.g. 10 + 5 + 8 = 23
				// against a need of 25 shows the warning and sends nothing.
				int exploreStat = _infoCharacter.getMobility() + _infoCharacter.getLucky() + _infoCharacter.getSearch();
				if( exploreStat < _designWorldCamp._needExploreStat )
				{
					InstanceMsg.Instance.AddMsg(TableManager.String(53628), InstanceMsg.Position.Center, 1.0f);
				}
				else
				{
					World w = Global.Instance.GetInventory().GetWorld( _worldCamp._worldId );
					WWWChangeCharacterWorldCamp www = WebConnector.Instance.Add<WWWChangeCharacterWorldCamp>();
					www._inputParam._campId = _worldCamp._campId;
					www._inputParam._campIdx = _worldCamp._campIdx;
					www._inputParam._characterIdx = _infoCharacter._idx;
					www._inputParam._worldId = _worldCamp._worldId;
					// The world index comes from the inventory's World for this camp's world id,
					// not from the camp itself.
					www._inputParam._worldIdx = w._idx;
					www._inputParam._charId = _infoCharacter._designId;
					www.Req();
				}
			}
		}
		// 선택한 캐릭터 선택 해제
		else if( btn.gameObject.name.Equals( "CharacterSpine" ) )
		{
			// Only releases the list highlight here; the detail panel is updated through the
			// list's callbacks, if at all.
			if( _infoCharacter != null)
			{
				long seletedIdx = _infoCharacter._idx;
				_listScript.releaseSeletedCard( seletedIdx );
			}
		}
		// 장비
		else if( btn.gameObject.name.Equals( "ItemEquipt" ))
		{
			if( _infoCharacter != null)
			{
				PopupItemEquip popup = PopupManager.Instance.Show<PopupItemEquip>(PopupManager.PopupType.ItemEquip, Define.PopupAnimation.Open, true );
				popup.InitPopup( _infoCharacter );
			}

		}
		// 승급
		else if( btn.gameObject.name.Equals( "Promotion" ))
		{
			if( _infoCharacter != null)
			{
				// When no higher grade exists, a one-button message box is shown and the promotion
				// popup is never opened.
				if( _infoCharacter.isNextGrade() == false )
				{
					MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(53533), null, Define.PopupAnimation.Open);
					return;
				}

				PopupCharacterPromotion popup = PopupManager.Instance.Show<PopupCharacterPromotion>(PopupManager.PopupType.CharacterPromotion, Define.PopupAnimation.Open, true );
				popup.InitPopup( _infoCharacter, _infoCharacter.getNextGradeCharacter() );
			}
		}
		// 강화
		else if( btn.gameObject.name.Equals( "Upgrade" ))
		{
			if( _infoCharacter != null)
			{
				// Same guard for leveling: no next level means a message and no upgrade popup.
				if( _infoCharacter.isNextLevel() == false )
				{
					MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(53532), null, Define.PopupAnimation.Open);
					return;
				}

				PopupCharacterUpgrade popup = PopupManager.Instance.Show<PopupCharacterUpgrade>(PopupManager.PopupType.CharacterUpgrade, Define.PopupAnimation.Open, true);
				popup.InitPopup(_infoCharacter);
			}
		}
	}

	public void UpdateCharacterList()
	{
		// Reloads the list, applies the max filter with sorting, then selects the first card, so
		// the detail panel follows whatever ends up first.
		_listScript.UpdateViewList( false, false, false );
		_listScript.onSortAndFilter( CharacterListSort.listFilter.max, true, true );
		_listScript.FirstCardSelect();
	}

	void UpdateCampInfo()
	{
		// 탐사 정보
		Transform campPosition = base.transform.Find("Camp").FindChild("CampPosition");
		// Old camp item children are removed first so repeated calls don't stack duplicate icons.
		Util.RemoveChild(campPosition, true);
		GameObject itemObject = ResManager.GetObject("Prefab/Object/", "Prefab_CampItem");
		GameObject campObj = NGUITools.AddChild(campPosition.gameObject, itemObject);
		Transform campIcon = campObj.transform.FindChild("CampIcon");
		
		UISprite icon = campIcon.GetComponentInChildren<UISprite>();
		icon.atlas = ResManager.GetAtlas(_designWorldCamp._folder, _designWorldCamp._atlas);
		icon.spriteName = _designWorldCamp._image;
		
		UILabel nameLabel = campIcon.transform.FindChild("Name").GetComponent<UILabel>();
		nameLabel.text = TableManager.String(_designWorldCamp._name);
		UILabel levelLabel = campIcon.transform.FindChild("Lv").GetComponent<UILabel>();
		levelLabel.text = "" + _worldCamp._level;

		// 배치 조건
		UILabel label = base.transform.Find("Camp").FindChild("Label").GetComponent<UILabel>();
		// Shows the required combined explore stat that Message and UpdateCharacterInfo check
		// against.
		label.text = string.Format( TableManager.String(51658), _designWorldCamp._needExploreStat );
	}

	public void UpdateCharacterInfo(Character infoCharacter)
	{
		// 캐릭터 정보
		if(infoCharacter == null)
		{
			 // With no character, only the stat value and bonus labels are hidden; the row
			 // captions stay visible, and the card is reset to empty.
			 _charRoot.FindChild("StaticLabel1").FindChild("Stat1").gameObject.SetActive(false);
			 _charRoot.FindChild("StaticLabel1").FindChild("PlusStat1").gameObject.SetActive(false);
			 _charRoot.FindChild("StaticLabel2").FindChild("Stat2").gameObject.SetActive(false);
			 _charRoot.FindChild("StaticLabel2").FindChild("PlusStat2").gameObject.SetActive(false);
			 _charRoot.FindChild("StaticLabel3").FindChild("Stat3").gameObject.SetActive(false);
			 _charRoot.FindChild("StaticLabel3").FindChild("PlusStat3").gameObject.SetActive(false);
			 _charRoot.FindChild("StaticLabel4").FindChild("Stat3").gameObject.SetActive(false);
			 _infoCard.setCard(null, BaseCard.CardType.Character_Camp_Selected, false, null);
		}
		else
		{
			DesignCharacter designChar = TableManager.Instance.GetDesignCharacter( infoCharacter._designId );
			// Job design row; its _type decides whether the three explore stat rows get filled.
			DesignCharacterJob designJobInfo = TableManager.Instance.GetDesignCharacterJob( designChar._job );

			UILabel staticLabel;
			UILabel stat;
			UILabel plusStat;

			// 기동력
			staticLabel  = _charRoot.FindChild("StaticLabel1").GetComponent<UILabel>();
			// Each row and its labels are switched on before the job check, so for a job type
			// other than 2 the row is visible but keeps whatever text it held before.
			staticLabel.gameObject.SetActive(true);
			stat = staticLabel.transform.FindChild("Stat1").GetComponent<UILabel>();
			stat.gameObject.SetActive(true);
			plusStat = staticLabel.transform.FindChild("PlusStat1").GetComponent<UILabel>();
			plusStat.gameObject.SetActive(true);

			if( designJobInfo._type == 2 ) // 탐험 스탯
			{
				staticLabel.text  = TableManager.String(25008);
				stat.text  = string.Format( "{0:N0}",  infoCharacter.getMobilityBase() );
				// Bonus is the total minus the base value; e.g. mobility 12 with base 10 shows
				// base "10" and "+ 2", while a bonus of 0 or less hides the bonus label.
				int statValue = infoCharacter.getMobility() - infoCharacter.getMobilityBase();
				if( 0 < statValue )
				{
					plusStat.text  = string.Format( "+ {0:N0}", statValue );
					plusStat.gameObject.SetActive(true);
				}
				else
					plusStat.gameObject.SetActive(false);
			}

			// 운
			staticLabel  = _charRoot.FindChild("StaticLabel2").GetComponent<UILabel>();
			staticLabel.gameObject.SetActive(true);
			stat = staticLabel.transform.FindChild("Stat2").GetComponent<UILabel>();
			stat.gameObject.SetActive(true);
			plusStat = staticLabel.transform.FindChild("PlusStat2").GetComponent<UILabel>();
			plusStat.gameObject.SetActive(true);
			
			if( designJobInfo._type == 2 ) // 탐험 스탯
			{
				staticLabel.text  = TableManager.String(25009);
				stat.text  = string.Format( "{0:N0}", infoCharacter.getLuckyBase() );

				// Same base-plus-bonus split as mobility, applied to luck.
				int statValue = infoCharacter.getLucky() - infoCharacter.getLuckyBase();
				if( 0 < statValue )
				{
					plusStat.text  = string.Format( "+ {0:N0}", statValue );
					plusStat.gameObject.SetActive(true);
				}
				else
					plusStat.gameObject.SetActive(false);
			}

			// 탐색력
			staticLabel  = _charRoot.FindChild("StaticLabel3").GetComponent<UILabel>();
			staticLabel.gameObject.SetActive(true);
			stat = staticLabel.transform.FindChild("Stat3").GetComponent<UILabel>();
			stat.gameObject.SetActive(true);
			plusStat = staticLabel.transform.FindChild("PlusStat3").GetComponent<UILabel>();
			plusStat.gameObject.SetActive(true);
			
			if( designJobInfo._type == 2 ) // 탐험 스탯
			{
				staticLabel.text  = TableManager.String(25010);
				stat.text  = string.Format( "{0:N0}", infoCharacter.getSearchBase() );

				// Same base-plus-bonus split, applied to search.
				int statValue = infoCharacter.getSearch() - infoCharacter.getSearchBase();
				if( 0 < statValue )
				{
					plusStat.text  = string.Format( "+ {0:N0}", statValue );
					plusStat.gameObject.SetActive(true);
				}
				else
					plusStat.gameObject.SetActive(false);
			}
			
			// 탐험력
			staticLabel  = _charRoot.FindChild("StaticLabel4").GetComponent<UILabel>();
			// The fourth row reuses a child named Stat3 under StaticLabel4, matching the name
			// hidden in the empty case.
			stat = staticLabel.transform.FindChild("Stat3").GetComponent<UILabel>();
		
			// Uses the same sum as Message's confirm check, so a red value here means confirm
			// would be refused; e.g. 23 against a need of 25 is red, and 25 is not.
			int exploreStat = infoCharacter.getMobility() + infoCharacter.getLucky() + infoCharacter.getSearch();
			if( exploreStat < _designWorldCamp._needExploreStat )
				stat.text  = string.Format( "[FF0000]{0:N0}",  exploreStat );
			else
				stat.text  = string.Format( "{0:N0}",  exploreStat );

			stat.gameObject.SetActive(true);

			// The detail card mirrors the chosen character in the selected-camp card style.
			_infoCard.setCard(infoCharacter, BaseCard.CardType.Character_Camp_Selected, false, null);
		}
	}

	/// <summary>
	/// An explicit selectIdx above 0 wins; otherwise the panel falls back to the character
	/// currently assigned to the camp.
	/// </summary>
	public void RefreshList(long selectIdx=0)
	{
		// 캠프 리스트에서 지정해제된 캐릭터 정보 표시
		_listScript.initList();
		// Camp info is redrawn too, since the camp's level may have changed along with its
		// assignment.
		UpdateCampInfo();

		if( selectIdx > 0 )
			_infoCharacter = Global.Instance.GetInventory().GetCharacterData(selectIdx);
		else
			_infoCharacter = Global.Instance.GetInventory().GetCharacterData(_worldCamp._characterIdx);
		UpdateCharacterInfo( _infoCharacter );
	}


	public void SelectCharacter(UIButton btn, BaseObject data)
	{
		Character prevInfo = _infoCharacter;
		_infoCharacter = data as Character;
		// Tapping the character already shown toggles it off; e.g. selecting index 42 twice leaves
		// the panel empty.
		if( prevInfo != null && prevInfo._idx == _infoCharacter._idx )  // 선택된걸 누르면 빈공간 표시
			_infoCharacter = null;

		UpdateCharacterInfo (_infoCharacter);
	}


	void UnSelectCard( UIButton btn )
	{
		// 칼드등록 제한 땜시 보냄
		_listScript.UpdateSeletedCardState( false );

		// 선택 되어 잇는 카드 초기화
		_listScript.GetSelectedDictionary().Clear();

		// Selection state in the list is reset and its dictionary emptied first, then the panel is
		// cleared, so the list and panel agree that nothing is chosen.
		_infoCharacter = null;
		UpdateCharacterInfo( null );
	}
}
