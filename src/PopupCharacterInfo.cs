/*
 * Shows one character's details in a popup and lets the player manage that character. InitPopup
 * must run first: it builds the scrolling character list, a hidden spine card, three tooltip
 * components, and five equipment and five skill cards. Picking a character in the list calls
 * SelectCharacter, which stores it in _infoCharacter and redraws everything through
 * UpdateCharacterInfo. That method fills the labels, three stats chosen by job, a status link, the
 * background art, the animation and both slot rows. Buttons reach Message by GameObject name and
 * open other popups, or send requests that withdraw the character from its current assignment; a
 * click on the status link goes to moveUrl.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupCharacterInfo : PopupBase {

	/// <summary>
	/// Created on the list prefab in InitPopup, with SelectCharacter registered as its callback, so
	/// a selection in this list is what drives the whole info panel.
	/// </summary>
	CharacterList	_listScript;

	/// <summary>
	/// The character on display. When it is null, UpdateCharacterInfo clears the panel, and the
	/// button handlers that check it do nothing.
	/// </summary>
	Character		_infoCharacter	= null;

	/// <summary>
	/// Spine view created inactive in InitPopup. UpdateCharacterInfo turns it on only for a
	/// selected character, and ShowSpine hides it before some other popups open.
	/// </summary>
	ObjectSpine		_InfoCard		= null;

	/// <summary>
	/// Tooltip components added to this popup's own GameObject in InitPopup and passed to the cards
	/// in setCard. Their _panelDepth values are raised there so they draw above this popup and its
	/// list.
	/// </summary>
	ItemCardToolTip			_itemToolTip	= null;
	SkillCardToolTip		_skillToolTip	= null;
	UISprite				_sellIcon		= null;
	PopupBattleStatToolTip	_battleStatToolTip = null;

	/// <summary>
	/// Set true just before the essence withdrawal request in Message. It is reset to false in
	/// InitPopup and when the type-8 status link is followed.
	/// </summary>
	public	bool			_isEssenceChange = false;

	/// <summary>
	/// Each list holds the five cards built in InitPopup, in grid order. A card's position in the
	/// list is its slot number minus one.
	/// </summary>
	List<ItemCard> 		_equipList 		= new List<ItemCard>();
	List<SkillCard> 	_skillList		= new List<SkillCard>();

	/// <summary>
	/// Does the one-time setup. The order matters: the slot cards, tooltips and _sellIcon must
	/// exist before the first UpdateCharacterInfo call, and _listScript must exist before
	/// OnSellBack schedules FirstCardSelect on it.
	/// </summary>
	public void InitPopup() {
		GameObject CardListObj = NGUITools.AddChild( transform.Find("PositionList").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectList") );		
		CardListObj.name = "CharacterList";

		// Starts inactive so no animation shows until UpdateCharacterInfo has a character to draw.
		GameObject tmpCard = NGUITools.AddChild( transform.Find("Info").Find("PositionCharacterCard").gameObject, ResManager.GetObject("SpineData/", "Prefab_ObjectSpine") );
		tmpCard.name = "CharacterSpine";
		tmpCard.SetActive( false );
		_InfoCard = tmpCard.GetComponent<ObjectSpine>();

		_itemToolTip = gameObject.AddComponent<ItemCardToolTip>();
		_skillToolTip = gameObject.AddComponent<SkillCardToolTip>();
		_battleStatToolTip = gameObject.AddComponent<PopupBattleStatToolTip>();
		// Adds this popup's panel depth plus 5 to the tooltip's own depth so it renders above the
		// popup. For example, a popup depth of 10 and a starting tooltip depth of 0 give 15.
		_battleStatToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth + 5;

		UIGrid itemGrid = transform.Find("Info").Find("Item").Find("Grid").GetComponent<UIGrid>();
		UIGrid skillGrid = transform.Find("Info").Find("Skill").Find("Grid").GetComponent<UIGrid>();

		// All five item cards send their clicks to onEquip, so any slot opens the same equipment
		// popup for the shown character.
		for (int i = 0; i < 5; i++) {
			GameObject ItemCard = NGUITools.AddChild( itemGrid.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard") );
			ItemCard.name = string.Format("itemCard{0}", i+1);
			ItemCard card = ItemCard.GetComponent<ItemCard>();
			_equipList.Add( card );
			SceneDirector.BuildButtonMessage( ItemCard, this, "onEquip" );
		}

		// All five skill cards send their clicks to onSkillEnchant in the same way.
		for (int i = 0; i < 5; i++) {
			GameObject SkillCard = NGUITools.AddChild( skillGrid.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard") );
			SkillCard.name = string.Format("skillCard{0}", i+1);
			SkillCard card = SkillCard.GetComponent<SkillCard>();
			_skillList.Add( card );
			SceneDirector.BuildButtonMessage( SkillCard, this, "onSkillEnchant" );
		}

		_listScript = CardListObj.AddComponent<CharacterList>();
		// Registers SelectCharacter as the selection callback. The other arguments are passed as
		// they stand.
		_listScript.init( BaseCard.CardType.Character_Inventory_SelectItem, 5, 1, SelectCharacter, false );
		_listScript._isCheckNewMark = true;

		UIPanel panel = gameObject.GetComponent<UIPanel>();
		// Offsets the list's scroll panel by this popup's depth so the list draws above the popup;
		// a popup at 10 and a list at 2 give 12. The two tooltips then add this result, which
		// keeps them above the list as well.
		_listScript.getScrollView().panel.depth = panel.depth + _listScript.getScrollView().panel.depth;
		_skillToolTip._panelDepth += _listScript.getScrollView().panel.depth;
		_itemToolTip._panelDepth += _listScript.getScrollView().panel.depth;

		_sellIcon = transform.FindChild("Sell").GetComponent<UISprite>();

		// _infoCharacter is still null at this point, so this call clears every label and slot.
		// OnSellBack then lays out the panel for an empty or non-empty inventory and, when there
		// are characters, schedules the first card's selection.
		UpdateCharacterInfo();
		OnSellBack();
		_isEssenceChange = false;
	}	

	/// <summary>
	/// The list callback. If data is not a Character, the `as` cast gives null and the panel is
	/// cleared.
	/// </summary>
	public void SelectCharacter(UIButton btn, BaseObject data) {
		_infoCharacter = data as Character;
		UpdateCharacterInfo ();
	}

	/// <summary>
	/// Callback for the status TextLink. It receives the "type,idx" text written inside the
	/// [url=...] markup in UpdateCharacterInfo. Empty fields are dropped and fields after the
	/// second are ignored, and a missing idx stays 0. byte.Parse and long.Parse throw on text that
	/// is not a number, and byte.Parse also throws on values above 255. For example, "2,345" gives
	/// type 2 and idx 345.
	/// </summary>
	void moveUrl(string url) {
		if (url == null)		return;
		if (url.Length < 1)		return;

		string[] strParam = url.Split(new string[] { "," }, System.StringSplitOptions.RemoveEmptyEntries);
		byte type = 0;
		long idx = 0;
		for (int i = 0; i < strParam.Length; i++)
		{
			if (i == 0)
			{
				type = byte.Parse(strParam[0]);
			}
			else if (i == 1)
			{
				idx = long.Parse(strParam[1]);
			}
		}

		
		// Type 1 treats idx as a world table index and opens the search popup, but only if the
		// world exists. The world-exploration status link writes the world id here.
		if (type == 1)
		{
			DesignWorld curWorld = TableManager.Instance.GetWorld( (int)idx );
			if (curWorld != null) {
				PopupSearch popup = PopupManager.Instance.Show<PopupSearch>( PopupManager.PopupType.Search, Define.PopupAnimation.Open );
				popup.InitPopup( curWorld._index );
			}
		}
		else if (type == 2 || type == 6)
		{
			// Types 2 and 6 treat idx as an inventory dungeon index. The dungeon's design type
			// picks the popup: Normal and Special share the dungeon popup, Fortress opens its own,
			// and any other design type opens nothing.
			Dungeon curDungeon = Global.Instance.GetInventory().GetDungeon( idx );
			DesignDungeon designDungeon = curDungeon.GetDesignDungeon();
			if (designDungeon._type == DesignDungeon.Type.Normal || designDungeon._type == DesignDungeon.Type.Special)
			{
				PopupDungeon popup = PopupManager.Instance.Show<PopupDungeon>( PopupManager.PopupType.Dungeon, Define.PopupAnimation.Open );
				popup.InitPopup( idx, false, PopupDungeon.Tab.State );
			}
			else if (designDungeon._type == DesignDungeon.Type.Fortress)
			{
				PopupDungeonFortress popup = PopupManager.Instance.Show<PopupDungeonFortress>( PopupManager.PopupType.DungeonFortress, Define.PopupAnimation.Open );
				popup.InitPopup( idx, false, PopupDungeonFortress.Tab.State );
			}
		}
		else if (type == 5)
		{
			// Type 5 treats idx as a facility id, and the facility's design type chooses among the
			// alchemy, extended alchemy and general facility popups.
			DesignFacility curFacility = TableManager.Instance.GetFacility( (int)idx );
			if (curFacility._type == (int)Facility.Type.Alchemy)
			{
				PopupAlchemy popup = PopupManager.Instance.Show<PopupAlchemy>( PopupManager.PopupType.Alchemy, Define.PopupAnimation.Open );
				popup.InitPopup( (int)idx );
			}
			else if (curFacility._type == (int)Facility.Type.AlchemyEx)
			{
				PopupFacility2 popup = PopupManager.Instance.Show<PopupFacility2>( PopupManager.PopupType.Facility2, Define.PopupAnimation.Open );
				popup.InitPopup( (int)idx );
			}
			else
			{
				PopupFacility popup = PopupManager.Instance.Show<PopupFacility>( PopupManager.PopupType.Facility, Define.PopupAnimation.Open );
				popup.InitPopup( (int)idx );
			}
		}
		else if (type == 7)
		{
			PopupPvp popup = PopupManager.Instance.Show<PopupPvp>( PopupManager.PopupType.Pvp, Define.PopupAnimation.Open );
			popup.InitPopup();
		}
		else if (type == 8)
		{
			// Type 8 requests essence data for idx with _openPopup set. The request object opens
			// the result, and this method opens nothing itself.
			_isEssenceChange = false;
			WWWGetEssence www = WebConnector.Instance.Add<WWWGetEssence>();
			www._inputParam._idxList.Add( idx );
			www._inputParam._openPopup = true;
			www.isCreateIndicator = true;
			www.Req();
		}
		else if (type == 10)
		{
			// Type 10 casts idx to a shop tab, stores it in game data and then loads the Shop
			// scene. For example, "10,2" stores tab value 2.
			Global.Instance._GameData._initShopTab = (PopupShop.Tab)(int)idx;
			SceneDirector.ChangeScene( "Shop" );
		}
		else if (type == 0)
		{
			// Type 0 is what the town status link writes (as "0,0"), so following it returns to
			// the Town scene with a fade.
			SceneDirector._loadingType = SceneDirector.LoadingType.Fade;
			SceneDirector.ChangeScene( "Town" );
		}
		else if (type == 11)
		{
			// Type 11 resets the last dimension floor to 0 and stores the dimension's type from
			// the table before it loads the tower scene.
			DesignDimension dimension = TableManager.Instance.GetDimension( (int)idx );
			Global.Instance._GameData._lastDimensionFloor = 0;
			Global.Instance._GameData._curDimensionType = dimension._type;
			SceneDirector._loadingType = SceneDirector.LoadingType.Fade;
			SceneDirector.ChangeScene( "DimensionTower" );
		}
		else if (type == 12)
		{
			SceneDirector._loadingType = SceneDirector.LoadingType.Fade;
			SceneDirector.ChangeScene( "DimensionCube" );
		}
		else if (type == 13)
		{
			// Types 13 and 14 pass idx on to their popups. The camp and suppressor status links
			// write a world id here.
			PopupCampInfo popup = PopupManager.Instance.Show<PopupCampInfo>( PopupManager.PopupType.CampInfo, Define.PopupAnimation.Open );
			popup.InitPopup( (int)idx );
		}
		else if (type == 14)
		{
			PopupSuppressor popup = PopupManager.Instance.Show<PopupSuppressor>( PopupManager.PopupType.Suppressor, Define.PopupAnimation.Open );
			popup.InitPopup( (int)idx );
		}
	}

	/// <summary>
	/// Redraws the whole panel from _infoCharacter. Pass a nonzero deleteIdx after a character is
	/// removed: if it matches the shown character, the selection is dropped first and the panel is
	/// cleared. The default of 0 skips this check. Every UI node is looked up again on each call.
	/// </summary>
	public void UpdateCharacterInfo( long deleteIdx = 0 ) {
		if (deleteIdx != 0 && _infoCharacter != null && _infoCharacter._idx == deleteIdx)
		{
			_infoCharacter = null;
		}

		Transform pubLabel = transform.Find("Info").Find("TopLabel").transform;
		Transform statUI = transform.Find("Info").Find("Stat").transform;

		UILabel nameLbl = pubLabel.Find("Name").GetComponent<UILabel>();
		UILabel gradeLbl = pubLabel.Find("Grade").GetComponent<UILabel>();
		UILabel jobLbl = pubLabel.Find("Job").GetComponent<UILabel>();
		UILabel ingLbl = pubLabel.Find("Ing").GetComponent<UILabel>();
		UILabel endLbl = pubLabel.Find("Location").GetComponent<UILabel>();
		UILabel enchant2Label = pubLabel.Find("Enchant2Label").GetComponent<UILabel>();

		// The TextLink component is added, and moveUrl registered on it, only on the first call.
		// Later calls reuse the component they find.
		TextLink textLink = endLbl.gameObject.GetComponent<TextLink>();
		if (null == textLink)
		{
			textLink = endLbl.gameObject.AddComponent<TextLink>();
			textLink._callback = moveUrl;
		}

		UIButton upgradeBtn = transform.Find("Upgrade").GetComponent<UIButton>();
		UIButton promotionBtn = transform.Find("Promotion").GetComponent<UIButton>();
		UIButton sellBtn = transform.Find("Sell").GetComponent<UIButton>();
		UIButton cancelBtn = pubLabel.Find("CancelBtn").GetComponent<UIButton>();
		// Hidden up front. Each status check below turns it back on only when the character turns
		// out to be busy somewhere.
		cancelBtn.gameObject.SetActive( false );

		UISprite tmpBack = transform.FindChild("Info").FindChild("CharacterBack").GetComponent<UISprite>();
		UISprite tmpFrame = transform.FindChild("Info").FindChild("FameTag").GetComponent<UISprite>();

		if (_infoCharacter == null) {
			_sellIcon.spriteName = string.Empty;

			nameLbl.text = string.Empty;
			gradeLbl.text = string.Empty;
			jobLbl.text = string.Empty;
			ingLbl.gameObject.SetActive( false );
			endLbl.text = string.Empty;
			enchant2Label.text = string.Empty;

			statUI.FindChild ("StatName1").gameObject.SetActive (false);
			statUI.FindChild ("StatName2").gameObject.SetActive (false);
			statUI.FindChild ("StatName3").gameObject.SetActive (false);

			// These buttons are disabled by turning off the component, so they stay visible.
			upgradeBtn.enabled = false;
			promotionBtn.enabled = false;
			sellBtn.enabled = false;
			cancelBtn.gameObject.SetActive( false );

			tmpBack.gameObject.SetActive( false );
			tmpFrame.gameObject.SetActive( false );

			_InfoCard.gameObject.SetActive( false );
		}
		else {
			// The job row comes from the design character. The grade row and the job-grade row
			// (the second supplies the background and frame art) are keyed by the character's
			// current grade.
			DesignCharacter designCharacter = TableManager.Instance.GetDesignCharacter(_infoCharacter._designId);
			DesignCharacterJob designJob = TableManager.Instance.GetDesignCharacterJob(designCharacter._job);
			DesignCharacterGrade designGrade = TableManager.Instance.GetDesignCharacterGrade( _infoCharacter._grade );
			DesignCharacterJobGrade designJobGrade = TableManager.Instance.GetDesignCharacterJobGrade( designJob._jobGrade, _infoCharacter._grade );

			DesignCharacterRecruit designRecruit = TableManager.Instance.GetCharacterRecruit(_infoCharacter._designId, (byte)_infoCharacter._grade);
			TownState town = Global.Instance.GetInventory()._townState;

			// The sale currency comes from the recruit row for this design and grade, and is 1
			// (gold) when there is no row. Values 201 to 210 subtract 200 and compare the result
			// with the Item.Type colours, so 203 is matched against item type 3. Any other value
			// clears the icon.
			int itemType = designRecruit != null ? designRecruit._saleItemType : 1;
			if (itemType == 1) {
				_sellIcon.spriteName = "resourceicon-gold";
			}
			else if (itemType == 2) {
				_sellIcon.spriteName = "resourceicon-gem";
			}
			else if (itemType > 200 && itemType < 211 ) {
				if (itemType - 200 == (int)Item.Type.Red)				_sellIcon.spriteName = "gem-red";
				else if (itemType - 200 == (int)Item.Type.Green)		_sellIcon.spriteName = "gem-green";
				else if (itemType - 200 == (int)Item.Type.Corom)		_sellIcon.spriteName = "gem-crom";
				else if (itemType - 200 == (int)Item.Type.Purple)		_sellIcon.spriteName = "gem-purple";
				else if (itemType - 200 == (int)Item.Type.Blue)			_sellIcon.spriteName = "gem-blue";
			}
			else {
				_sellIcon.spriteName = string.Empty;
			}

			// Produces, for example, "LV.12. " followed by the character's localized name.
			nameLbl.text = string.Format( "LV.{0}. {1}", _infoCharacter._level,  TableManager.String(designCharacter._name) );
			gradeLbl.text = TableManager.String(designGrade._name);
			jobLbl.text = TableManager.String(designJob._name);
			// The table string is used as a format string, with the enchant level filled in as
			// {0}.
			enchant2Label.text = string.Format(TableManager.String(52695), _infoCharacter._enchantLevel);

			UILabel sLabel = null;
			UILabel sValue = null;
			UILabel spValue = null;

			// Three stat rows follow the same pattern. The job type (1, 2 or 3) picks the stat,
			// the row shows its base value, and a "+ bonus" label appears only when the total is
			// above the base. A base of 1200 with a total of 1350 shows "1,200" and "+ 150", with
			// separators from the current culture.
			sLabel = statUI.FindChild ("StatName1").GetComponent<UILabel> ();
			sLabel.gameObject.SetActive (true);
			sValue = sLabel.transform.FindChild("Stat1").GetComponent<UILabel>();
			spValue = sLabel.transform.FindChild("PlusStat1").GetComponent<UILabel>();

			if (designJob._type == 1) {
				sLabel.text = TableManager.String(25004);							// HP
				sValue.text = string.Format( "{0:N0}", _infoCharacter.getHpBase() );
				int plusStat = _infoCharacter.getHp() - _infoCharacter.getHpBase();
				if (plusStat > 0) {
					spValue.text = string.Format( "+ {0:N0}", plusStat );
					spValue.gameObject.SetActive( true );
				}
				else {
					spValue.gameObject.SetActive( false );
				}
			}
			else if (designJob._type == 2) {
				sLabel.text = TableManager.String(25008);							// 기동성
				sValue.text = string.Format( "{0:N0}", _infoCharacter.getMobilityBase() );
				int plusStat = _infoCharacter.getMobility() - _infoCharacter.getMobilityBase();
				if (plusStat > 0) {
					spValue.text = string.Format( "+ {0:N0}", plusStat );
					spValue.gameObject.SetActive( true );
				}
				else {
					spValue.gameObject.SetActive( false );
				}
			}
			else if (designJob._type == 3) {
				sLabel.text = TableManager.String(25011);							// 생산력
				sValue.text = string.Format( "{0:N0}", _infoCharacter.getProduceBase() );
				int plusStat = _infoCharacter.getProduce() - _infoCharacter.getProduceBase();
				if (plusStat > 0) {
					spValue.text = string.Format( "+ {0:N0}", plusStat );
					spValue.gameObject.SetActive( true );
				}
				else {
					spValue.gameObject.SetActive( false );
				}
			}

			sLabel = statUI.FindChild ("StatName2").GetComponent<UILabel> ();
			sLabel.gameObject.SetActive (true);
			sValue = sLabel.transform.FindChild("Stat2").GetComponent<UILabel>();
			spValue = sLabel.transform.FindChild("PlusStat2").GetComponent<UILabel>();

			if (designJob._type == 1) {
				// For job type 1 the label depends on the design attack type: Long uses one string
				// and every other attack type uses the other.
				if (designCharacter._attackType == (int)Character.eAttackType.Long)		sLabel.text = TableManager.String(25005);		// 원거리 공격력
				else																	sLabel.text = TableManager.String(25006);		// 근거리 공격력
				sValue.text = string.Format( "{0:N0}", _infoCharacter.getAttackBase() );
				int plusStat = _infoCharacter.getAttack() - _infoCharacter.getAttackBase();
				if (plusStat > 0) {
					spValue.text = string.Format( "+ {0:N0}", plusStat );
					spValue.gameObject.SetActive( true );
				}
				else {
					spValue.gameObject.SetActive( false );
				}
			}
			else if (designJob._type == 2) {
				sLabel.text = TableManager.String(25009);							// 행운
				sValue.text = string.Format( "{0:N0}", _infoCharacter.getLuckyBase() );
				int plusStat = _infoCharacter.getLucky() - _infoCharacter.getLuckyBase();
				if (plusStat > 0) {
					spValue.text = string.Format( "+ {0:N0}", plusStat );
					spValue.gameObject.SetActive( true );
				}
				else {
					spValue.gameObject.SetActive( false );
				}
			}
			else if (designJob._type == 3) {
				sLabel.text = TableManager.String(25012);							// 채굴력
				sValue.text = string.Format( "{0:N0}", _infoCharacter.getExcavateBase() );
				int plusStat = _infoCharacter.getExcavate() - _infoCharacter.getExcavateBase();
				if (plusStat > 0) {
					spValue.text = string.Format( "+ {0:N0}", plusStat );
					spValue.gameObject.SetActive( true );
				}
				else {
					spValue.gameObject.SetActive( false );
				}
			}

			sLabel = statUI.FindChild ("StatName3").GetComponent<UILabel> ();
			sLabel.gameObject.SetActive (true);
			sValue = sLabel.transform.FindChild("Stat3").GetComponent<UILabel>();
			spValue = sLabel.transform.FindChild("PlusStat3").GetComponent<UILabel>();

			if (designJob._type == 1) {
				sLabel.text = TableManager.String(25007);							// 방어력
				sValue.text = string.Format( "{0:N0}", _infoCharacter.getDefenseBase() );
				int plusStat = _infoCharacter.getDefense() - _infoCharacter.getDefenseBase();
				if (plusStat > 0) {
					spValue.text = string.Format( "+ {0:N0}", plusStat );
					spValue.gameObject.SetActive( true );
				}
				else {
					spValue.gameObject.SetActive( false );
				}
			}
			else if (designJob._type == 2) {
				sLabel.text = TableManager.String(25010);							// 수색력
				sValue.text = string.Format( "{0:N0}", _infoCharacter.getSearchBase() );
				int plusStat = _infoCharacter.getSearch() - _infoCharacter.getSearchBase();
				if (plusStat > 0) {
					spValue.text = string.Format( "+ {0:N0}", plusStat );
					spValue.gameObject.SetActive( true );
				}
				else {
					spValue.gameObject.SetActive( false );
				}
			}
			else if (designJob._type == 3) {
				sLabel.text = TableManager.String(25013);							// 운반력
				sValue.text = string.Format( "{0:N0}", _infoCharacter.getTransportBase() );
				int plusStat = _infoCharacter.getTransport() - _infoCharacter.getTransportBase();
				if (plusStat > 0) {
					spValue.text = string.Format( "+ {0:N0}", plusStat );
					spValue.gameObject.SetActive( true );
				}
				else {
					spValue.gameObject.SetActive( false );
				}
			}

			Transform statDetail = statUI.Find ("StatDetail");
			// The StatDetail On control is active only for job type 1. Clicking it is handled in
			// Message and opens the battle stat tooltip.
			bool result = 1 == designJob._type;
			statDetail.Find ("On").gameObject.SetActive (result);
			statDetail.Find ("Off").gameObject.SetActive (!result);


			// The status checks run in a fixed order: town, dungeon, world exploration, essence,
			// camp, sanctum, guard post, suppressor. Each later check runs only while ingLbl is
			// still inactive, so the first match wins. activeInHierarchy also needs every parent
			// of ingLbl to be active.
			ingLbl.gameObject.SetActive( false );
			endLbl.text = string.Empty;

			// 파견 체크
			if (town._charSlot1 == _infoCharacter._idx ||
				town._charSlot2 == _infoCharacter._idx ||
				town._charSlot3 == _infoCharacter._idx ||
				town._charSlot4 == _infoCharacter._idx ||
				town._charSlot5 == _infoCharacter._idx ||
				town._charSlot6 == _infoCharacter._idx ||
				town._charSlot7 == _infoCharacter._idx ||
				town._charSlot8 == _infoCharacter._idx ||
				town._charSlot9 == _infoCharacter._idx ||
				town._charSlot10 == _infoCharacter._idx)
			{
				// A town assignment links "0,0", which moveUrl turns into a return to the Town
				// scene.
				DesignTown curTown = TableManager.Instance.GetTown( town._townId );

				ingLbl.text = TableManager.String(52710);
				ingLbl.gameObject.SetActive( true );
				endLbl.text = string.Format( "[u][url={0},{1}]{2}[/url][/u]", 0, 0, TableManager.String(curTown._name) );
				cancelBtn.gameObject.SetActive( true );
			}

			// 탐험중 체크
			if (! ingLbl.gameObject.activeInHierarchy) {
				// A dungeon assignment links type 2 with the inventory dungeon index, which
				// reopens that dungeon's popup.
				Dungeon curDungeon = Global.Instance.GetInventory().getCharacterDungeon( _infoCharacter._idx );
				if (curDungeon != null) {
					DesignDungeon designDungeon = curDungeon.GetDesignDungeon();

					ingLbl.text = TableManager.String(52710);
					ingLbl.gameObject.SetActive( true );
					endLbl.text = string.Format( "[u][url={0},{1}]{2}[/url][/u]", 2, curDungeon._idx, TableManager.String(designDungeon._name) );
					cancelBtn.gameObject.SetActive( true );
				}
			}

			// 월드 탐험중 체크
			if (! ingLbl.gameObject.activeInHierarchy) {
				// A world exploration links type 1 with the world id.
				World curWorld = Global.Instance.GetInventory().getCharacterExplore( _infoCharacter._idx );
				if (curWorld != null) {
					DesignWorld designWorld = curWorld.GetDesignWorld();

					ingLbl.text = TableManager.String(52742);
					ingLbl.gameObject.SetActive( true );
					endLbl.text = string.Format("[u][url={0},{1}]{2}[/url][/u]", 1, curWorld._worldId, TableManager.String(designWorld._name));
					cancelBtn.gameObject.SetActive( true );
				}
			}

			// 정령 체크
			if (!ingLbl.gameObject.activeInHierarchy)
			{
				// An essence assignment links type 8 with the essence index, which asks the server
				// for that essence.
				Essence curEssence = Global.Instance.GetInventory().getCharacterEssence( _infoCharacter._idx );
				if (curEssence != null) {
					DesignEssenceProduction data = curEssence.GetDesignEssenceProduction();
					ingLbl.text = TableManager.String(52710);
					ingLbl.gameObject.SetActive( true );
					endLbl.text = string.Format("[u][url={0},{1}]{2}[/url][/u]", 8, curEssence._idx, TableManager.String(data._name));
					cancelBtn.gameObject.SetActive( true );
				}
			}

			// 캠프 체크
			if (!ingLbl.gameObject.activeInHierarchy)
			{
				WorldCamp camp = Global.Instance.GetInventory().getCharacterCamp(_infoCharacter._idx);
				if (camp != null)
				{
					ingLbl.text = TableManager.String(52710);
					ingLbl.gameObject.SetActive(true);

					World world = Global.Instance.GetInventory().GetWorld(camp._worldId);
					DesignWorldCamp dCamp = TableManager.Instance.GetDesignWorldCamp(camp._campId);

					// The camp link carries the camp's world id, not the camp id, because moveUrl
					// passes it straight to the camp popup.
					endLbl.text = string.Format("[u][url={0},{1}]{2}[/url][/u]", 13, world._worldId, TableManager.String(dCamp._name));
					cancelBtn.gameObject.SetActive(true);
				}
			}

			// 성소 체크
			if (!ingLbl.gameObject.activeInHierarchy)
			{
				NewEssenceData charSanctum = Global.Instance.GetInventory().getCharacterSanctum(_infoCharacter._idx);
				if (charSanctum != null)
				{
					ingLbl.text = TableManager.String(52710);
					ingLbl.gameObject.SetActive(true);
					DesignNewEssenceProduction dSanctum = TableManager.Instance.getNewEssenceProduction(charSanctum._essenceId);
					// Sanctum and guard post assignments show only a name with no url markup, so
					// no link can be clicked.
					endLbl.text = string.Format("{0}", TableManager.String(dSanctum._name));
					cancelBtn.gameObject.SetActive(true);
				}
			}

			// 초소 체크
			if (!ingLbl.gameObject.activeInHierarchy)
			{
				GuardPost charActiveSlot = Global.Instance.GetInventory().getCharacterGuardpost(_infoCharacter._idx);
				if (charActiveSlot != null)
				{
					ingLbl.text = TableManager.String(52710);
					ingLbl.gameObject.SetActive(true);

					DesignGuardPost dGuardPost = charActiveSlot.GetDesignGuardPost();

					endLbl.text = string.Format("{0}", TableManager.String(dGuardPost._name));
					cancelBtn.gameObject.SetActive(true);
				}
			}
			// PVP 억제기 체크
			if (!ingLbl.gameObject.activeInHierarchy)
			{
				SuppressorData suppressor = Global.Instance.GetInventory().GetCharacterSuppressor(_infoCharacter._idx);
				if (suppressor != null)
				{
					ingLbl.text = TableManager.String(52710);
					ingLbl.gameObject.SetActive(true);
					// The suppressor status uses a fixed table string as its text and links type
					// 14 with the world id.
					endLbl.text = string.Format("[u][url={0},{1}]{2}[/url][/u]", 14, suppressor._worldId, TableManager.String(106521));
					cancelBtn.gameObject.SetActive(true);
				}
			}

			upgradeBtn.enabled = true;
			promotionBtn.enabled = true;
			sellBtn.enabled = true;

			tmpBack.gameObject.SetActive( true );
			tmpBack.atlas = ResManager.GetAtlas(designJobGrade._jobGradeBackgroundFolder, designJobGrade._jobGradeBackgroundAtlas);
			tmpBack.spriteName = designJobGrade._jobGradeBackground;

			tmpFrame.gameObject.SetActive( true );
			tmpFrame.atlas = ResManager.GetAtlas(designJobGrade._jobGradeFrameFolder, designJobGrade._jobGradeFrameAtlas);
			tmpFrame.spriteName = designJobGrade._jobGradeFrame;

			_InfoCard.gameObject.SetActive( true );
			// Starts the character's spine with the victory animation, using tmpBack as passed,
			// and then sets render value 6 as given.
			_InfoCard.Init(designCharacter._spineFolder, designCharacter._spineData, ObjectSpine.Animation.victory, tmpBack );
			_InfoCard.SetRenderQValue(6);
		}	

		// Runs for both branches, so a null character also resets the slot rows.
		setEquipSlot (_infoCharacter);
		setSkillSlot (_infoCharacter);
	}

	/// <summary>
	/// Fills the skill cards in order, asking the character for skills 1 to 5. With null it only
	/// reactivates the cards and leaves their content as it was. A card that has a skill but lies
	/// beyond getMaxSkillSlot is marked as prohibited. For example, with a maximum of 3, cards 4
	/// and 5 are marked if they hold skills. Empty skill slots get a null card with no tooltip.
	/// </summary>
	void setSkillSlot( Character data ) {
		if (data == null) {
			foreach (SkillCard card in _skillList) {
				card.gameObject.SetActive( true );
			}
		}
		else {
			int index = 1;
			foreach (SkillCard card in _skillList) {
				card.gameObject.SetActive( true );
				DesignSkill ds = null;
				ds = _infoCharacter.getDesignSkill(index, false);
				if (ds != null) {
					card.setCard(ds, BaseCard.CardType.Skill_CharacterInfo, false, _skillToolTip);

					// 스킬 슬롯 개수를 넘는 카드는 비활성화
					int skillSlotCount = data.getMaxSkillSlot();
					if (index > skillSlotCount)
					{
						card.setProhibition(true);
					}

				}
				else {
					card.setCard(null, BaseCard.CardType.Skill_CharacterInfo, false, null);
				}
				index++;
			}
		}
	}

	/// <summary>
	/// With null, all five cards are cleared. Otherwise only the first getMaxItemSlot cards are
	/// shown, and list index 0 to 4 maps to _itemSlot1 to _itemSlot5. For example, a maximum of 3
	/// hides cards 4 and 5. A maximum above 5 still shows five, because the list holds no more
	/// cards.
	/// </summary>
	void setEquipSlot( Character data ) {
		if (data == null) {
			foreach (ItemCard card in _equipList) {
				card.setCard (null, BaseCard.CardType.Item_Character_Inventory, false, _itemToolTip);
			}
		}
		else {
			int itemSlotCount = data.getMaxItemSlot();
			int index = 0;
			foreach (ItemCard card in _equipList) {
				if (index < itemSlotCount)
				{
					card.gameObject.SetActive(true);
					if (index == 0)
					{
						card.setCard(data._itemSlot1, BaseCard.CardType.Item_Character_Inventory, false, _itemToolTip);
					}
					else if (index == 1)
					{
						card.setCard(data._itemSlot2, BaseCard.CardType.Item_Character_Inventory, false, _itemToolTip);
					}
					else if (index == 2)
					{
						card.setCard(data._itemSlot3, BaseCard.CardType.Item_Character_Inventory, false, _itemToolTip);
					}
					else if (index == 3)
					{
						card.setCard(data._itemSlot4, BaseCard.CardType.Item_Character_Inventory, false, _itemToolTip);
					}
					else if (index == 4)
					{
						card.setCard(data._itemSlot5, BaseCard.CardType.Item_Character_Inventory, false, _itemToolTip);
					}
				}
				else
				{
					card.gameObject.SetActive(false);
				}
				index++;
			}
		}
	}

	/// <summary>
	/// Gives callers the list as its ObjectList base, for example so it can be rebuilt with
	/// initList.
	/// </summary>
	public ObjectList getCharacterList() {
		return _listScript;
	}

	/// <summary>
	/// Message calls this with false before opening the Combine, Upgrade, Promotion, Sell and
	/// HonorVestiture popups.
	/// </summary>
	public void ShowSpine( bool isShow ) {
		_InfoCard.gameObject.SetActive( isShow );
	}

	/// <summary>
	/// Reloads the list view, sorts and filters it with the max filter, and then selects the first
	/// card.
	/// </summary>
	public void UpdateCharacterList() {
		_listScript.UpdateViewList();
		_listScript.onSortAndFilter(CharacterListSort.listFilter.max, true);
		_listScript.FirstCardSelect();
	}

	/// <summary>
	/// Dispatches on the clicked GameObject's name, and names that match no branch do nothing. Only
	/// clicks that reach the end are logged; branches that return early skip the log.
	/// </summary>
	public override void Message( UIButton btn ) {
		if (btn.gameObject.name.Equals("Close") || btn.gameObject.name.Equals("Exit")) {
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if (btn.gameObject.name.Equals("Combine")) {
			ShowSpine( false );

			PopupCharacterCombine popup = PopupManager.Instance.Show<PopupCharacterCombine>( PopupManager.PopupType.CharacterCombine, Define.PopupAnimation.Open );
			popup.InitPopup();
		}
		else if (btn.gameObject.name.Equals("Upgrade")) {
			// Upgrade and Promotion show a single-button message instead of their popups when the
			// character cannot advance. Promotion also passes the next-grade character it will
			// become.
			if (! _infoCharacter.isNextLevel()) {
				MsgBox.Instance.Show( MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(53532) );
				return;
			}

			ShowSpine( false );

			PopupCharacterUpgrade popup = PopupManager.Instance.Show<PopupCharacterUpgrade>( PopupManager.PopupType.CharacterUpgrade, Define.PopupAnimation.Open );
			popup.InitPopup( _infoCharacter );
		}
		else if (btn.gameObject.name.Equals("Promotion")) {
			if (! _infoCharacter.isNextGrade()) {
				MsgBox.Instance.Show( MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(53533) );
				return;
			}
			
			ShowSpine( false );

			PopupCharacterPromotion popup = PopupManager.Instance.Show<PopupCharacterPromotion>( PopupManager.PopupType.CharacterPromotion, Define.PopupAnimation.Open );
			popup.InitPopup( _infoCharacter, _infoCharacter.getNextGradeCharacter() );
		}
		else if (btn.gameObject.name.Equals("Sell")) {
			ShowSpine( false );

			PopupCharacterSell popup = PopupManager.Instance.Show<PopupCharacterSell>( PopupManager.PopupType.CharacterSell, Define.PopupAnimation.Open );
			popup.InitPopup();
		}
		else if (btn.gameObject.name.Equals("Enchant")) {
			if (null == _InfoCard || _infoCharacter == null)
				return;

			// If the character cannot be enchanted further, a short toast appears at the top
			// instead of the enchant popup.
			if (_infoCharacter.isNextEnchant() == true)
			{
				PopupEnchant popup = PopupManager.Instance.Show<PopupEnchant>(PopupManager.PopupType.Enchant, Define.PopupAnimation.Open);
				popup.InitPopup(_infoCharacter);
			}
			else
			{
				InstanceMsg.Instance.AddMsg( 53567, InstanceMsg.Position.Top, 1.0f);
			}
		}
		else if (btn.gameObject.name.Equals("CancelBtn")) {
			// Withdraws the shown character from whichever assignment holds it. Assignments are
			// checked in the order town, dungeon, world, essence, camp, sanctum, guard post,
			// suppressor, and each sends its own request. If none holds the character, the list
			// and panel are refreshed instead.
			if (_infoCharacter != null) {
				TownState town = Global.Instance.GetInventory()._townState;
				if (town._charSlot1 == _infoCharacter._idx ||
					town._charSlot2 == _infoCharacter._idx ||
					town._charSlot3 == _infoCharacter._idx ||
					town._charSlot4 == _infoCharacter._idx ||
					town._charSlot5 == _infoCharacter._idx ||
					town._charSlot6 == _infoCharacter._idx ||
					town._charSlot7 == _infoCharacter._idx ||
					town._charSlot8 == _infoCharacter._idx ||
					town._charSlot9 == _infoCharacter._idx ||
					town._charSlot10 == _infoCharacter._idx )
				{
					// Resends the town deployment with every occupied slot except this character.
					// Empty (0) slots are skipped. For example, slots 5, 9 and 0 with character 9
					// send only [5].
					WWWDeployTown www = WebConnector.Instance.Add<WWWDeployTown>();
					www._inputParam._townId = town._townId;
					if (0 < town._charSlot1 && town._charSlot1 != _infoCharacter._idx)
						www._inputParam._charList.Add( town._charSlot1 );
					if (0 < town._charSlot2 && town._charSlot2 != _infoCharacter._idx)
						www._inputParam._charList.Add( town._charSlot2 );
					if (0 < town._charSlot3 && town._charSlot3 != _infoCharacter._idx)
						www._inputParam._charList.Add( town._charSlot3 );
					if (0 < town._charSlot4 && town._charSlot4 != _infoCharacter._idx)
						www._inputParam._charList.Add( town._charSlot4 );
					if (0 < town._charSlot5 && town._charSlot5 != _infoCharacter._idx)
						www._inputParam._charList.Add( town._charSlot5 );
					if (0 < town._charSlot6 && town._charSlot6 != _infoCharacter._idx)
						www._inputParam._charList.Add( town._charSlot6 );
					if (0 < town._charSlot7 && town._charSlot7 != _infoCharacter._idx)
						www._inputParam._charList.Add( town._charSlot7 );
					if (0 < town._charSlot8 && town._charSlot8 != _infoCharacter._idx)
						www._inputParam._charList.Add( town._charSlot8 );
					if (0 < town._charSlot9 && town._charSlot9 != _infoCharacter._idx)
						www._inputParam._charList.Add( town._charSlot9 );
					if (0 < town._charSlot10 && town._charSlot10 != _infoCharacter._idx)
						www._inputParam._charList.Add( town._charSlot10 );

					www._reqButton = btn;
					www.Req();

					DesignTown curTown = TableManager.Instance.GetTown( town._townId );
					InstanceMsg.Instance.AddMsg( string.Format(TableManager.String(52741), TableManager.String(curTown._name)), InstanceMsg.Position.Center, 1.0f );
				}
				else {
					// 던전 또는 탐험월드
					Dungeon curDungeon = Global.Instance._GameData._inventory.getCharacterDungeon( _infoCharacter._idx );
					if (curDungeon != null) {
						// While an event is running in that dungeon, withdrawal is refused with a
						// message and no request is sent.
						if (Global.Instance._GameData._inventory._dicDungeonEvent.ContainsKey(curDungeon._idx))
						{
							DungeonEvent dEvent = Global.Instance._GameData._inventory._dicDungeonEvent[curDungeon._idx];
							if (dEvent.isEventTime())
							{
								InstanceMsg.Instance.AddMsg( TableManager.String(53545), InstanceMsg.Position.Center, 1.0f);
								return;
							}
						}

						// Resends the dungeon setup with its monster slots unchanged and the
						// character slot set to 0.
						WWWDeployDungeon www = WebConnector.Instance.Add<WWWDeployDungeon>();
						www._inputParam._dungeonIdx = curDungeon._idx;
						www._inputParam._dungeonId = curDungeon._dungeonId;
						www._inputParam._monSlot1 = curDungeon._monSlot1;
						www._inputParam._monSlot2 = curDungeon._monSlot2;
						www._inputParam._monSlot3 = curDungeon._monSlot3;
						www._inputParam._charSlot1 = 0;							
						www._reqButton = btn;
						www.Req();

						DesignDungeon dungeon = TableManager.Instance.GetDungeon( curDungeon._dungeonId )
							;
						InstanceMsg.Instance.AddMsg( string.Format(TableManager.String(52741), TableManager.String(dungeon._name)), InstanceMsg.Position.Center, 1.0f );
					}
					else {
						// 월드 탐험 체크
						World curWorld = Global.Instance._GameData._inventory.getCharacterExplore( _infoCharacter._idx );
						if (curWorld != null) {
							// Cancels the exploration using the world record's own character
							// fields rather than _infoCharacter.
							WWWCancelExploreWorld www = WebConnector.Instance.Add<WWWCancelExploreWorld>();
							www._inputParam._worldIdx = curWorld._idx;
							www._inputParam._worldId = curWorld._worldId;
							www._inputParam._charIdx = curWorld._charIdx;
							www._inputParam._charId = curWorld._charId;			
							www._reqButton = btn;
							www.Req();
						}
						else {
							// 정령 체크
							Essence essence = Global.Instance.GetInventory().getCharacterEssence(_infoCharacter._idx);
							if (essence != null)
							{
								DesignEssenceProduction curEssence = essence.GetDesignEssenceProduction();
								// 정령이 위치한 월드 찾기
								curWorld = Global.Instance.GetInventory().GetWorldByEssenceIdx(essence._idx);

								// If no world holds this essence, the player gets a message and
								// the list and panel are rebuilt instead of sending a request.
								if (curWorld == null)
								{
									MsgBox.Instance.Show( MsgBox.MSGBOXTYPE.MsgBox_One, 102307);
									getCharacterList().initList();
									UpdateCharacterInfo();
									return;
								}

								_isEssenceChange = true;
								WWWDeployEssence www = WebConnector.Instance.Add<WWWDeployEssence>();
								www._inputParam._worldIdx = curWorld._idx;
								www._inputParam._worldId = curWorld._worldId;
								// 매니저 정령장이면...
								www._inputParam._isManager = (essence._owner._manager._mngSlot1 == _infoCharacter._idx) ? true : false;
								// 수비 슬롯
								int i = 0;
								// Copies at most five defender entries into the request. The entry
								// that is this character (not a monster, same index) becomes an
								// empty non-monster slot, and the rest are copied unchanged. Array
								// positions with no entry are not written.
								foreach (EssenceDefencer ed in essence._owner._defencer)
								{
									if (i >= 5) break;

									if (ed._isMon == false && ed._defSlot == _infoCharacter._idx)
									{
										www._inputParam._isMon[i] = false;
										www._inputParam._defSlot[i] = 0;
									}
									else
									{
										www._inputParam._isMon[i] = ed._isMon;
										www._inputParam._defSlot[i] = ed._defSlot;
									}

									i++;
								}

								// 정령장 slot
								www._inputParam._mngSlot1 = (essence._owner._manager._mngSlot1 == _infoCharacter._idx) ? 0 : essence._owner._manager._mngSlot1;

								www._reqButton = btn;
								www.Req();

								InstanceMsg.Instance.AddMsg( string.Format(TableManager.String(52741), TableManager.String(curEssence._name)), InstanceMsg.Position.Center, 1.0f );
							}
							else
							{
								// 성소 체크
								NewEssenceData charSanctum = Global.Instance.GetInventory().getCharacterSanctum(_infoCharacter._idx);
								// 캠프 체크
								WorldCamp camp = Global.Instance.GetInventory().getCharacterCamp(_infoCharacter._idx);
								// Camp and sanctum are both looked up, but the camp is tested
								// first, so a character in both is removed from the camp only.
								if (camp != null)
								{
									WWWChangeCharacterWorldCamp www = WebConnector.Instance.Add<WWWChangeCharacterWorldCamp>();
									www._inputParam._campId = camp._campId;
									www._inputParam._campIdx = camp._campIdx;
									www._inputParam._characterIdx = 0;						// 제거
									www._inputParam._worldId = camp._worldId;
									www._reqButton = btn;
									www.Req();
								}
								else if (charSanctum != null)
								{
									WWWDeployNewEssence www = WebConnector.Instance.Add<WWWDeployNewEssence>();
									www._inputParam._slot = charSanctum._myEssence._slot;
									www._inputParam._newEssenceIdx = charSanctum._idx;
									www._inputParam._newEssenceId = charSanctum._essenceId;
									www._inputParam._charIdx = 0;						// 제거
									www._inputParam._charId = 0;
									www._reqButton = btn;
									www.Req();
								}
								else
								{
									// 초소 체크
									GuardPost charActiveSlot = Global.Instance.GetInventory().getCharacterGuardpost(_infoCharacter._idx);
									if (charActiveSlot != null)
									{
										WWWDeployGuardpost www = WebConnector.Instance.Add<WWWDeployGuardpost>();
										www._inputParam._worldId = charActiveSlot._worldId;
										www._inputParam._cityId = charActiveSlot._cityId;
										www._inputParam._tileId = charActiveSlot._tileId;
										www._inputParam._guardpostIdx = charActiveSlot._idx;
										www._inputParam._guardpostId = charActiveSlot._guardpostId;
										www._inputParam._charIdx = 0;						// 제거
										www._inputParam._charId = 0;
										www._reqButton = btn;
										www.Req();
									}
									else
									{
										SuppressorData suppressor = Global.Instance.GetInventory().GetCharacterSuppressor(_infoCharacter._idx);

										if (suppressor != null)
										{
											// The suppressor is not withdrawn at once. A
											// two-button confirmation opens, and
											// WarningSuppressorEmptyDeploy sends the request on
											// Yes.
											MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 53712, WarningSuppressorEmptyDeploy);
										}
										else
										{
											// The character is in none of the assignments, so the
											// list is rebuilt and the panel redrawn.
											getCharacterList().initList();
											UpdateCharacterInfo();
										}
									}
								}
							}
						}
					}
				}
			}
		}
		else if (btn.gameObject.name.Equals("BookCharacter")) {
			if (null == _InfoCard || _infoCharacter == null)
				return;

			PopupBookCharacterDetail popup = PopupManager.Instance.Show<PopupBookCharacterDetail>( PopupManager.PopupType.BookCharacterDetail, Define.PopupAnimation.Open );
			popup.InitPopup( _infoCharacter._designId );
		}
		else if(btn.gameObject.name.Equals("On"))
		{
			// Shows the battle stat tooltip for the current character; this control is active only
			// for job type 1.
			_battleStatToolTip.show(_infoCharacter);
		}
		else if(btn.gameObject.name.Equals("HonorVestiture"))
		{
			if (null == _InfoCard || _infoCharacter == null)
				return;

			ShowSpine( false );
			PopupHonorVestiture popup = PopupManager.Instance.Show<PopupHonorVestiture>( PopupManager.PopupType.HonorVestiture, Define.PopupAnimation.Open );
			popup.InitPopup( _infoCharacter._idx );
		}

		Log.Normal( btn.name );
	}

	/// <summary>
	/// Handler for all five item cards. It opens the equipment popup for the character and does
	/// nothing when none is selected.
	/// </summary>
	void onEquip(UIButton btn) {
		if (_infoCharacter != null) {
			PopupItemEquip popup = PopupManager.Instance.Show<PopupItemEquip>( PopupManager.PopupType.ItemEquip, Define.PopupAnimation.Open );
			popup.InitPopup( _infoCharacter );
		}
	}

	/// <summary>
	/// Handler for all five skill cards. It needs both the spine card and a selected character.
	/// </summary>
	void onSkillEnchant(UIButton btn) {
		if (null == _InfoCard || _infoCharacter == null)
			return;

		PopupEnchantSkill popup = PopupManager.Instance.Show<PopupEnchantSkill>( PopupManager.PopupType.EnchantSkill, Define.PopupAnimation.Open);
		popup.InitPopup( _infoCharacter );
	}

	/// <summary>
	/// Switches the layout on the inventory's character count. With none it shows NoCharacter and
	/// hides Info and the seven action buttons. Otherwise it reverses that and uses Unity's Invoke
	/// to call FirstCardSelect on the list after 0.21 seconds.
	/// </summary>
	public void OnSellBack() {
		if (1 > Global.Instance.GetInventory().getCharacterList( Inventory.CharacterListSort.None ).Count) {
			transform.FindChild("NoCharacter").gameObject.SetActive( true );
			transform.FindChild("Info").gameObject.SetActive( false );

			transform.FindChild("Sell").gameObject.SetActive( false );
			transform.FindChild("Upgrade").gameObject.SetActive( false );
			transform.FindChild("Promotion").gameObject.SetActive( false );
			transform.FindChild("Enchant").gameObject.SetActive( false );
			transform.FindChild("HonorVestiture").gameObject.SetActive( false );
			transform.FindChild("BookCharacter").gameObject.SetActive( false );
			transform.FindChild("Combine").gameObject.SetActive( false );
		}
		else {
			transform.FindChild("NoCharacter").gameObject.SetActive( false );
			transform.FindChild("Info").gameObject.SetActive( true );

			transform.FindChild("Sell").gameObject.SetActive( true );
			transform.FindChild("Upgrade").gameObject.SetActive( true );
			transform.FindChild("Promotion").gameObject.SetActive( true );
			transform.FindChild("Enchant").gameObject.SetActive( true );
			transform.FindChild("HonorVestiture").gameObject.SetActive( true );
			transform.FindChild("BookCharacter").gameObject.SetActive( true );
			transform.FindChild("Combine").gameObject.SetActive( true );

			_listScript.Invoke("FirstCardSelect", 0.21f);
		}
	}

	/// <summary>
	/// Confirmation callback for withdrawing from a suppressor. Only the Yes button sends the
	/// request, and it looks the suppressor up again at that moment, sending nothing if it is gone.
	/// The message box closes whichever button was pressed.
	/// </summary>
	void WarningSuppressorEmptyDeploy(GameObject popupObj, UIButton btn)
	{
		if (btn.gameObject.name.Equals("Yes"))
		{
			SuppressorData suppressor = Global.Instance.GetInventory().GetCharacterSuppressor(_infoCharacter._idx);

			if (suppressor != null)
			{
				WWWDeploySuppressor www = WebConnector.Instance.Add<WWWDeploySuppressor>();
				www._inputParam._idx	  = suppressor._idx;
				www._inputParam._suppressorId = suppressor._suppressorId;
				www._inputParam._worldIdx = suppressor._worldIdx;
				www._inputParam._worldId = suppressor._worldId;
				// A character index of 0 sends the suppressor with no character, as the other
				// withdrawal requests do.
				www._inputParam._characterIdx = 0;
				www.Req();
			}
		}

		MsgBox.Instance.Close(popupObj);
	}
}
