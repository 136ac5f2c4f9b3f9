/*
 * Runs the pub facility popup, which lists recruitable characters as cards, shows the stats and
 * skills of the selected one, and lets the player recruit it, refresh the list (free when the
 * timer is due, for cash, or by watching an ad) or open the facility upgrade. InitPopup must run
 * first: it fills the header and then either asks the server for a new list or builds the cards
 * through PubUpdate, and finally sets _initialize so Update starts checking the ad button once per
 * second. PubUpdate, Message and UpdateInformation share the selection state in _selectedSlot and
 * _selectedSlotButton, where slot 0 means nothing is selected. The isAds flag is set when an ad
 * starts and is cleared by OnAds, OnAdsRefresh or OnAdsFail.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupPub : PopupBase {

	/// <summary>
	/// Detail panel shown while a valid character is selected.
	/// </summary>
	Transform		_infoOn;
	/// <summary>
	/// Panel shown when the list has characters but none is selected.
	/// </summary>
	Transform		_infoOff;
	/// <summary>
	/// Panel shown when the pub has no characters at all.
	/// </summary>
	GameObject		_NoComming;

	/// <summary>
	/// Card objects built by PubUpdate; they are destroyed and cleared on each rebuild.
	/// </summary>
	List<GameObject>_pubList = new List<GameObject>();
	/// <summary>
	/// Skill card objects built by UpdateInformation for the five skill positions; they are
	/// destroyed on each reselection.
	/// </summary>
	List<GameObject>_selectedSkillList = new List<GameObject>();
	/// <summary>
	/// Pub slot of the selected character; 0 means no selection, and valid slots are compared as
	/// positive numbers.
	/// </summary>
	int				_selectedSlot;
	UIButton		_selectedSlotButton;
	/// <summary>
	/// Enlarged preview card in the detail panel; it is replaced on every UpdateInformation.
	/// </summary>
	GameObject		_selectedCard;

	CheckConsumePub	_checkConsumeScript;

	GameObject		_ads;

	bool			_initialize;

	/// <summary>
	/// Cached config threshold in seconds; -1 means the value has not been read yet.
	/// </summary>
	int				isEnableAdsButtonSeconds = -1;
	/// <summary>
	/// Whole second of Time.time at the last Update pass; -1 before the first pass.
	/// </summary>
	int				prevSeconds = -1;

	UILabel			_moneyLabel;
	UILabel			_cashLabel;
	/// <summary>
	/// Stays false until the first PubUpdate, so the ad button is not evaluated before the list
	/// exists.
	/// </summary>
	bool			isAdsButtonUpdate;

	SkillCardToolTip	_skillToolTip;

	/// <summary>
	/// True while an ad is in progress; it blocks a second ad and closing the popup.
	/// </summary>
	bool isAds = false;

	public PopupPub() {
	}

	/// <summary>
	/// _initialize stays false for the whole setup, so Update does nothing until every label and
	/// panel reference is assigned.
	/// </summary>
	public void InitPopup() {

		_initialize = false;

		DesignFacility designFacility = TableManager.Instance.GetFacilityPub();
		Town	townFacility = Global.Instance.GetInventory().GetTownFacility(designFacility._index);

		UILabel label = transform.FindChild("Title").FindChild("Label").GetComponent<UILabel>();
		label.text = TableManager.String(designFacility._name);
		
		UISprite facilityIcon = transform.FindChild("TopInfo").FindChild("FacilityIcon").GetComponent<UISprite>();
		facilityIcon.atlas = ResManager.GetAtlas(designFacility._folder, designFacility._atlas);
		facilityIcon.spriteName = designFacility._image;
		label = transform.FindChild("TopInfo").FindChild("FacilityIcon").FindChild("Label").GetComponent<UILabel>();
		label.text = TableManager.String(designFacility._name);
		
		_checkConsumeScript = transform.Find("Infomation").Find("On").Find("Resource").Find("ConsumeCondition").GetComponent<CheckConsumePub>();
		label = transform.FindChild("TopInfo").FindChild("Level").FindChild("Label").GetComponent<UILabel>();
		label.text = string.Format("{0}", townFacility._level);
		
		// Both info panels start hidden and NoComming starts shown; PubUpdate or UpdateInformation
		// later picks the right panel.
		_infoOn = transform.FindChild("Infomation").FindChild("On");
		_infoOn.gameObject.SetActive(false);
		_infoOff = transform.FindChild("Infomation").FindChild("Off");
		_infoOff.gameObject.SetActive(false);
		
		_NoComming = transform.FindChild("Infomation").FindChild("NoComming").gameObject;
		_NoComming.SetActive(true);

		_ads = transform.FindChild("Ads").gameObject;

		// When a refresh is due, the list is not built here. A free server refresh (_useCash
		// false) is requested instead, and the label shows the refreshing text until the response
		// arrives.
		if(Global.Instance._GameData._inventory.isPubUpdate()) {
			label = transform.FindChild("TopInfo").FindChild("RefrashLabel").GetComponent<UILabel>();
			label.text = string.Format(TableManager.String(52602));

			WWWChangePub wwwChangePub = WebConnector.Instance.Add<WWWChangePub>();
			wwwChangePub._inputParam._useCash = false;
			wwwChangePub.Req();
		}
		else {
			PubUpdate();
		}

		// The money labels are found after the list is set up; PubUpdate and UpdateInformation do
		// not use them.
		_moneyLabel = transform.Find("Money").Find("Count").GetComponent<UILabel>();
		_cashLabel = transform.Find("Cash").Find("Count").GetComponent<UILabel>();

		UpdateMoneyInfo();

		_initialize = true;
	}

	/// <summary>
	/// The cash label shows paid and event cash combined. N0 adds group separators with no
	/// decimals, so 12345 shows as "12,345" under an English culture.
	/// </summary>
	public void UpdateMoneyInfo() {

		_moneyLabel.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
		_cashLabel.text = string.Format("{0:N0}", Global.Instance._GameData._cash + Global.Instance._GameData._eventCash);
	}

	public void OnPubLevelUp( ) {
		
		DesignFacility designFacility = TableManager.Instance.GetFacilityPub();
		Town	townFacility = Global.Instance.GetInventory().GetTownFacility(designFacility._index);
		
		UILabel label = transform.FindChild("TopInfo").FindChild("Level").FindChild("Label").GetComponent<UILabel>();
		label.text = string.Format("{0}", townFacility._level);
	}

	/// <summary>
	/// Shows the ad refresh button only when the time left before the next free refresh is at or
	/// below the configured number of seconds. With a threshold of 3600, 45 minutes left (2700 s)
	/// shows it and 2 hours left (7200 s) hides it. An overdue refresh gives a negative span, which
	/// also shows it.
	/// </summary>
	public void UpdateAdsButton( ) {

		if(isAdsButtonUpdate == false) {
			return;
		}

		if(isEnableAdsButtonSeconds < 0) {
			isEnableAdsButtonSeconds = int.Parse(TableManager.GameConfig("ADS_PUB_REFRESH_1HOUR"));
		}
		
		DateTime	nextPubUpdate = Global.Instance._GameData._inventory.getNextPubUpdate();
		// The current UTC time is shifted by 9 hours before subtracting, so the next refresh time
		// is compared on that offset clock.
		TimeSpan	timespan = nextPubUpdate - DateTime.UtcNow.AddHours(9d);
		
		// SetActive is called only when the state actually changes.
		if(isEnableAdsButtonSeconds >= timespan.TotalSeconds) {
			if(_ads.activeSelf == false) {
				_ads.SetActive(true);
			}
		}
		else {
			if(_ads.activeSelf == true) {
				_ads.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Throttles the ad button check to once per whole second of Time.time. With prevSeconds 10, a
	/// frame at 10.9 truncates to 10 and returns, while a frame at 11.0 gives a difference of 1,
	/// stores 11 and runs the check.
	/// </summary>
	void Update() {

		if (!_initialize) {
			return;
		}
		
		if (prevSeconds == -1 || (int)System.Math.Truncate(Time.time) - prevSeconds >= 1) {
			prevSeconds = (int)System.Math.Truncate(Time.time);
		}
		else {
			return;
		}

		UpdateAdsButton ();
	}

	/// <summary>
	/// Rebuilds the character list from the inventory. With isFirstSelect true, the first card in
	/// dictionary order becomes the selection; with false, nothing is selected after the rebuild.
	/// </summary>
	public void PubUpdate(bool isFirstSelect = true) {

		DateTime	nextPubUpdate = Global.Instance._GameData._inventory.getNextPubUpdate();
		TimeSpan	timespan = nextPubUpdate - DateTime.UtcNow.AddHours(9d);

		UILabel label = transform.FindChild("TopInfo").FindChild("RefrashLabel").GetComponent<UILabel>();
		// Picks the refresh label by time left. At 1 minute or less (including overdue) it shows
		// the refreshing text. Up to 60 minutes it passes the fractional TotalMinutes (for example
		// 30.5). Above that it passes TotalHours.
		if(1 >= timespan.TotalMinutes) {
			label.text = string.Format(TableManager.String(52602));
		}
		else if(60 >= timespan.TotalMinutes) {
			label.text = string.Format(TableManager.String(52601), timespan.TotalMinutes);
		}
		else {
			label.text = string.Format(TableManager.String(52531), timespan.TotalHours);
		}

		foreach(GameObject go in _pubList) {
			GameObject.Destroy(go);
		}
		_pubList.Clear();

		// The selection is reset because the old buttons are destroyed just above, so
		// _selectedSlotButton would point at a destroyed object.
		_selectedSlot = 0;
		_selectedSlotButton = null;

		{
			// The tooltip component is added only once per popup. Its depth is offset by this
			// panel's depth so it draws above the popup.
			if (null == _skillToolTip) {
				_skillToolTip = gameObject.AddComponent<SkillCardToolTip>();
				UIPanel panel = gameObject.GetComponent<UIPanel>();
				_skillToolTip._panelDepth += panel.depth;
			}
		}

		GameObject obj = ResManager.GetObject( "Prefab/Object/", "Prefab_CharacterCard");
		Transform list = transform.FindChild("CharacterList").FindChild("Grid");

		Dictionary<int, PubCharacter> _characterList = Global.Instance._GameData._inventory.GetPubCharacterList();

		foreach(KeyValuePair<int, PubCharacter> _char in _characterList) {

			GameObject newObj = NGUITools.AddChild( list.gameObject, obj );
			_pubList.Add(newObj);
			
			// The card is named after its slot number because Message parses the button name back
			// into the slot when the card is clicked.
			newObj.name = string.Format("{0}", _char.Value._slot);
			CharacterCard card = newObj.GetComponent<CharacterCard>();
			Character newC = new Character();
			newC._designId = _char.Value._id;
			newC._grade = _char.Value._grade;
			newC._level = 1;
			newC._isCondition = true;
			card.setCard(newC, BaseCard.CardType.Character_Pub, false);
			
			UIButton btn = newObj.GetComponent<UIButton>();
			// Every card click is routed to Message with the card's own button as the parameter.
			EventDelegate ed = new EventDelegate(this, "Message");
			ed.parameters[0] = Util.MakeParameter(btn, typeof(UIButton));	
			btn.onClick.Add(ed);

			if (isFirstSelect) {
				// _selectedSlot was reset to 0 above, so this deselect happens only if a selection
				// already exists when the loop reaches here.
				if (_selectedSlot != 0) {
					card = _selectedSlotButton.transform.GetComponent<CharacterCard>();
					card.Select(false);
				}
				_selectedSlot = _char.Value._slot;
				_selectedSlotButton = btn;
				card = _selectedSlotButton.transform.GetComponent<CharacterCard>();
				card.Select(true);
				UpdateInformation();
				isFirstSelect = false;
			}
		}

		// Chooses between NoComming for an empty pub and the unselected panel; UpdateInformation
		// below may then switch to the detail panel.
		if(1 > _pubList.Count) {
			_NoComming.SetActive(true);
			_infoOff.gameObject.SetActive(false);
		}
		else {
			_NoComming.SetActive(false);
			_infoOff.gameObject.SetActive(true);
		}

		// Enabling the grid makes it lay out the newly added cards.
		UIGrid uiGrid = list.GetComponent<UIGrid>();
		uiGrid.enabled = true;

		// Runs even after the in-loop call, so the empty-list and no-selection panel states are
		// also applied.
		UpdateInformation();

		// Enables the ad button check from this point on and applies it at once instead of waiting
		// for the next Update tick.
		isAdsButtonUpdate = true;
		UpdateAdsButton();
	}

	/// <summary>
	/// Fills the detail panel for _selectedSlot by building a level-1 Character from the pub
	/// entry's design id and grade, so the stats and skills reflect that preview character.
	/// </summary>
	public void UpdateInformation() {

		if(_selectedSlot == 0) {
			_infoOn.gameObject.SetActive(false);
			if(1 > _pubList.Count) {
				_NoComming.SetActive(true);
				_infoOff.gameObject.SetActive(false);
			}
			else {
				_NoComming.SetActive(false);
				_infoOff.gameObject.SetActive(true);
			}
			return;
		}

		PubCharacter _pub = Global.Instance._GameData._inventory.GetPub(_selectedSlot);
		// The selected slot no longer exists in the inventory, so the selection is cleared and the
		// unselected panel is shown.
		if(null == _pub) {
			_selectedSlot = 0;
			_selectedSlotButton = null;
			_infoOn.gameObject.SetActive(false);
			_NoComming.SetActive(false);
			_infoOff.gameObject.SetActive(true);
			return;
		}

		DesignCharacter designCharacter = TableManager.Instance.GetDesignCharacter(_pub._id);
		DesignCharacterJob designJob = TableManager.Instance.GetDesignCharacterJob(designCharacter._job);

		UILabel label = _infoOn.FindChild("Name").FindChild("Label").GetComponent<UILabel>();
		label.text = TableManager.String(designCharacter._name);

		GameObject obj = ResManager.GetObject( "Prefab/Object/", "Prefab_CharacterCard");
		Transform list = _infoOn.FindChild("CharacterInfo").FindChild("CharacterCard");
		if(null != _selectedCard) {
			GameObject.Destroy(_selectedCard);
		}
		GameObject newObj = NGUITools.AddChild( list.gameObject, obj );
		_selectedCard = newObj;
		newObj.name = string.Format("{0}", _selectedSlot);
		CharacterCard card = newObj.GetComponent<CharacterCard>();
		Character newC = new Character();
		newC._designId = _pub._id;
		newC._grade = _pub._grade;
		newC._level = 1;
		newC._isCondition = true;
		card.setCard(newC, BaseCard.CardType.Character_Pub, false);

		Transform statInfo = _infoOn.FindChild("Stat");
		UILabel statName = null;
		UILabel stat = null;
		UILabel plusStat = null;
		statName = statInfo.FindChild("StatName1").GetComponent<UILabel>();
		statName.gameObject.SetActive(true);
		stat = statName.transform.FindChild("Stat1").GetComponent<UILabel>();
		plusStat = statName.transform.FindChild("PlusStat1").GetComponent<UILabel>();
		// Each of the three stat rows changes with the job type: type 1 uses the HP, attack and
		// defense getters, type 2 mobility, lucky and search, and type 3 produce, excavate and
		// transport. For any other type, a row's labels keep whatever text they had. The bonus is
		// the total minus the base value and is written only when positive.
		if(1 == designJob._type) {
			statName.text = TableManager.String(25004);
			stat.text = string.Format("{0:N0}", newC.getHpBase());
			int hp = newC.getHp() - newC.getHpBase();
			if(0 < hp) {
				plusStat.text = string.Format("+ {0:N0}", hp);
			}
			plusStat.gameObject.SetActive(false);
		}
		else if(2 == designJob._type) {
			statName.text = TableManager.String(25008);
			stat.text = string.Format("{0:N0}", newC.getMobilityBase());
			int mobility = newC.getMobility() - newC.getMobilityBase();
			if(0 < mobility) {
				plusStat.text = string.Format("+ {0:N0}", mobility);
			}
			plusStat.gameObject.SetActive(false);
		}
		else if(3 == designJob._type) {
			statName.text = TableManager.String(25011);
			stat.text = string.Format("{0:N0}", newC.getProduceBase());
			int produce = newC.getProduce() - newC.getProduceBase();
			if(0 < produce) {
				plusStat.text = string.Format("+ {0:N0}", produce);
			}
			plusStat.gameObject.SetActive(false);
		}

		statName = statInfo.FindChild("StatName2").GetComponent<UILabel>();
		statName.gameObject.SetActive(true);
		stat = statName.transform.FindChild("Stat2").GetComponent<UILabel>();
		plusStat = statName.transform.FindChild("PlusStat2").GetComponent<UILabel>();
		if(1 == designJob._type) {
			// For job type 1, the second row's title depends on the design attack type: 1 gets one
			// string and every other value gets another.
			if(1 == designCharacter._attackType) {
				statName.text = TableManager.String(25005);
			}
			else {
				statName.text = TableManager.String(25006);
			}
			stat.text = string.Format("{0:N0}", newC.getAttackBase());
			int attack = newC.getAttack() - newC.getAttackBase();
			if(0 < attack) {
				plusStat.text = string.Format("+ {0:N0}", attack);
			}
			plusStat.gameObject.SetActive(false);
		}
		else if(2 == designJob._type) {
			statName.text = TableManager.String(25009);
			stat.text = string.Format("{0:N0}", newC.getLuckyBase());
			int lucky = newC.getLucky() - newC.getLuckyBase();
			if(0 < lucky) {
				plusStat.text = string.Format("+ {0:N0}", lucky);
			}
			plusStat.gameObject.SetActive(false);
		}
		else if(3 == designJob._type) {
			statName.text = TableManager.String(25012);
			stat.text = string.Format("{0:N0}", newC.getExcavateBase());
			int excavate = newC.getExcavate() - newC.getExcavateBase();
			if(0 < excavate) {
				plusStat.text = string.Format("+ {0:N0}", excavate);
			}
			plusStat.gameObject.SetActive(false);
		}
		
		statName = statInfo.FindChild("StatName3").GetComponent<UILabel>();
		statName.gameObject.SetActive(true);
		stat = statName.transform.FindChild("Stat3").GetComponent<UILabel>();
		plusStat = statName.transform.FindChild("PlusStat3").GetComponent<UILabel>();
		if(1 == designJob._type) {
			statName.text = TableManager.String(25007);
			stat.text = string.Format("{0:N0}", newC.getDefenseBase());
			int defence = newC.getDefense() - newC.getDefenseBase();
			if(0 < defence) {
				plusStat.text = string.Format("+ {0:N0}", defence);
			}
			plusStat.gameObject.SetActive(false);
		}
		else if(2 == designJob._type) {
			statName.text = TableManager.String(25010);
			stat.text = string.Format("{0:N0}", newC.getSearchBase());
			int search = newC.getSearch() - newC.getSearchBase();
			if(0 < search) {
				plusStat.text = string.Format("+ {0:N0}", search);
			}
			plusStat.gameObject.SetActive(false);
		}
		else if(3 == designJob._type) {
			statName.text = TableManager.String(25013);
			stat.text = string.Format("{0:N0}", newC.getTransportBase());
			int transport = newC.getTransport() - newC.getTransportBase();
			if(0 < transport) {
				plusStat.text = string.Format("+ {0:N0}", transport);
			}
			plusStat.gameObject.SetActive(false);
		}

		// Old skill cards are destroyed before new ones are added, so the five positions never
		// stack duplicates.
		foreach(GameObject go in _selectedSkillList) {
			GameObject.Destroy(go);
		}
		_selectedSkillList.Clear();

		List<Transform> skillList = new List<Transform>();
		list = _infoOn.FindChild("Skill").FindChild("SkillSet").FindChild("Position1");
		skillList.Add(list);
		list = _infoOn.FindChild("Skill").FindChild("SkillSet").FindChild("Position2");
		skillList.Add(list);
		list = _infoOn.FindChild("Skill").FindChild("SkillSet").FindChild("Position3");
		skillList.Add(list);
		list = _infoOn.FindChild("Skill").FindChild("SkillSet").FindChild("Position4");
		skillList.Add(list);
		list = _infoOn.FindChild("Skill").FindChild("SkillSet").FindChild("Position5");
		skillList.Add(list);

		int i = 0;
		obj = ResManager.GetObject( "Prefab/Object/", "Prefab_SkillCard");
		foreach(Transform li in skillList) {
			// i runs from 1 to 5, matching the skill index passed to getDesignSkill for Position1
			// to Position5.
			i = i + 1;
			newObj = NGUITools.AddChild( li.gameObject, obj );
			_selectedSkillList.Add(newObj);

			SkillCard iCard = newObj.GetComponent<SkillCard>();
			if (null == iCard) {
				iCard = newObj.AddComponent<SkillCard>();
			}

			DesignSkill designSkill = newC.getDesignSkill( i );
			if(null != designSkill) {
				iCard.setCard(designSkill, BaseCard.CardType.Skill_Normal, false, _skillToolTip);
				int maxSkillSlot = newC.getMaxSkillSlot();
				// A skill at an index above the character's skill slot count is still shown but
				// marked as prohibited. With 3 slots, skills 4 and 5 are marked.
				if(i > maxSkillSlot) {
					iCard.setProhibition(true, -1);
				}
			}
			else {
				// An empty position gets a blank card without a tooltip.
				iCard.setCard(null, BaseCard.CardType.Skill_Normal, false, null);
			}
		}

		// The consume check is set up for this character and grade; Message later calls check()
		// before a recruit.
		_checkConsumeScript.init(designCharacter, _pub._grade, this);
		_infoOn.gameObject.SetActive(true);
		_infoOff.gameObject.SetActive(false);
	}

	/// <summary>
	/// Handles every button in the popup and tells them apart by GameObject name. Character cards
	/// are recognized by their parent being named "Grid".
	/// </summary>
	public override void Message(UIButton btn) {
		
		if(btn.gameObject.name.Equals("Close")) {
			
			// Closing is ignored while an ad is in progress, so the ad callbacks still have a live
			// popup.
			if(isAds) {
				return;
			}
			
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("CharacterGetBtn")) {

			// Before the confirmation box opens, a recruit needs three things: a selected slot, a
			// roster that is not full, and a completed consume check.
			if(1 > _selectedSlot) {
				InstanceMsg.Instance.AddMsg(TableManager.String(53528), InstanceMsg.Position.Center, 1.0f);
				return;
			}

			if(Global.Instance._GameData.isCharacterFull()) {
				InstanceMsg.Instance.AddMsg(TableManager.String(52740), InstanceMsg.Position.Center, 1.0f);
				return;
			}
			
			CheckConsume.eResult result = _checkConsumeScript.check();
			if(CheckConsume.eResult.result_Completed != result) {
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(53503));
				return;
			}
			
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, TableManager.String(53508), OnGet);
		}
		else if(btn.transform.parent.name.Equals("Grid")) {
			int slot = int.Parse(btn.gameObject.name);
			// Clicking the card that is already selected does nothing. Otherwise the old card is
			// deselected and the detail panel is rebuilt for the new slot.
			if(slot != _selectedSlot) {
				CharacterCard card = null;
				if(_selectedSlot != 0) {
					card = _selectedSlotButton.transform.GetComponent<CharacterCard>();
					card.Select(false);
				}
				_selectedSlot = slot;
				_selectedSlotButton = btn;
				card = _selectedSlotButton.transform.GetComponent<CharacterCard>();
				card.Select(true);
				UpdateInformation();
			}
		}
		else if(btn.gameObject.name.Equals("Upgrade")) {
			
			DesignFacility designFacility = TableManager.Instance.GetFacilityPub();
			Town	townFacility = Global.Instance.GetInventory().GetTownFacility(designFacility._index);
			
			// At or above the facility's maximum level, a message is shown instead of the upgrade
			// popup.
			if (TableManager.Instance.GetFacilityMaxLevel(designFacility._index) <= townFacility._level) {
				InstanceMsg.Instance.AddMsg(53554, InstanceMsg.Position.Top, 1.0f);
				return;
			}
			
			PopupFacilityUpgrade	upgradePopup;
			upgradePopup = PopupManager.Instance.Show<PopupFacilityUpgrade>(PopupManager.PopupType.FacilityUpgrade);
			upgradePopup.InitPopup(townFacility._slot);
		}
		else if(btn.gameObject.name.Equals("Refrash")) {
			
			PopupBuySell	buySell;
			buySell = PopupManager.Instance.Show<PopupBuySell>(PopupManager.PopupType.BuySell);
			// Opens the purchase popup for a paid refresh, priced from the PUB_RESETPRICE config.
			buySell.InitPopup(PopupBuySell.eType.pubRefresh, int.Parse(TableManager.Instance.GetGameConfig("PUB_RESETPRICE")), 2);
		}
		else if(btn.gameObject.name.Equals("Ads")) {

			// isAds is set before the ad is shown, so repeated taps cannot start a second ad.
			if(isAds) {
				return;
			}
			
			isAds = true;

			AdsIntegration.Instance.Show(AdsIntegration.eType.pub_refresh_1hour, OnAds);
		}
	}

	/// <summary>
	/// Confirmation callback for the ad-not-shown message; it still sends the type 5 ad request and
	/// then closes the box.
	/// </summary>
	public void OnAdsNotShow(GameObject popupObj, UIButton btn) {	
		WWWPlayAds wwwPlayAds = WebConnector.Instance.Add<WWWPlayAds>();
		wwwPlayAds._inputParam._type = 5;
		wwwPlayAds.Req();
		
		MsgBox.Instance.Close(popupObj);
	}

	/// <summary>
	/// Ad result callback. 0 clears isAds and shows a message. 2 shows a message whose confirmation
	/// goes to OnAdsNotShow. Any other value sends the type 5 ad request. In the last two cases
	/// isAds stays set until OnAdsRefresh or OnAdsFail runs.
	/// </summary>
	public void OnAds(int isShow) {

		if(0 == isShow) {
			isAds = false;
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53603);
			return;
		}
		else if(2 == isShow) {
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 53604, OnAdsNotShow);
			return;
		}
		
		WWWPlayAds wwwPlayAds = WebConnector.Instance.Add<WWWPlayAds>();
		wwwPlayAds._inputParam._type = 5;
		wwwPlayAds.Req();
	}
	
	/// <summary>
	/// Rebuilds the list after an ad refresh and clears isAds so the ad and close buttons work
	/// again.
	/// </summary>
	public void OnAdsRefresh() {
		PubUpdate ();
		UpdateAdsButton ();

		isAds = false;
	}

	public void OnAdsFail() {
		isAds = false;
	}

	/// <summary>
	/// Paid refresh path. If a free refresh is already due, only a message is shown. If paid plus
	/// event cash is below PUB_RESETPRICE, a box offers the cash shop. Otherwise a refresh with
	/// _useCash true is requested.
	/// </summary>
	public void OnUseCash() {
		
		UpdateMoneyInfo ();

		if (Global.Instance._GameData._inventory.isPubUpdate ()) {
			InstanceMsg.Instance.AddMsg (TableManager.String (53560), InstanceMsg.Position.Center, 1.0f);
			return;
		}

		if (int.Parse (TableManager.Instance.GetGameConfig ("PUB_RESETPRICE")) > (Global.Instance._GameData._cash + Global.Instance._GameData._eventCash)) {

			MsgBox.Instance.Show (MsgBox.MSGBOXTYPE.MsgBox_Two, 60010, OnNotEnoughCash);
			return;
		}

		UILabel msgC = transform.FindChild ("TopInfo").FindChild ("RefrashLabel").GetComponent<UILabel> ();
		msgC.text = string.Format (TableManager.String (52602));

		WWWChangePub wwwChangePub = WebConnector.Instance.Add<WWWChangePub> ();
		wwwChangePub._inputParam._useCash = true;
		wwwChangePub.Req ();
	}

	/// <summary>
	/// Only "Yes" goes to the shop's cash tab; the box is closed for either answer.
	/// </summary>
	public void OnNotEnoughCash(GameObject popupObj, UIButton btn) {
		
		if(btn.gameObject.name.Equals("Yes")) {
			Global.Instance._GameData._initShopTab = PopupShop.Tab.TabCash;
			SceneDirector.ChangeScene("Shop");
		}
		
		MsgBox.Instance.Close(popupObj);
	}

	/// <summary>
	/// Sends the recruit request only on "Yes". The (byte) cast keeps just the low 8 bits of the
	/// slot.
	/// </summary>
	void OnGet(GameObject popupObj, UIButton btn) {

		if(btn.gameObject.name.Equals("Yes")) {
			WWWGachaPubCharacter wwwGachaPubCharacter = WebConnector.Instance.Add<WWWGachaPubCharacter>();
			wwwGachaPubCharacter._inputParam._slot = (byte)_selectedSlot;
			wwwGachaPubCharacter.Req();
		}

		MsgBox.Instance.Close(popupObj);
	}
}
