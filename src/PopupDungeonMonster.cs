/*
 * Lets the player pick up to three monsters for a dungeon's slots and shows the effect live. It
 * shows demand bars, condition icons, attribute reactions, pairwise relation arrows, town income
 * and visitor count. InitPopup loads the current slots into _selectList, builds the cards and the
 * bottom monster list, and saves the slots in _prevMonIdx. SelectCard (the list callback) and
 * UnSelectCard (the card button) change _selectList, copy it into the dungeon's _monSlot fields,
 * then call UpdateState and UpdateIncome to redraw. Message puts the saved slots back before
 * acting, so a changed selection leaves the popup only through a WWWDeployDungeon request.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupDungeonMonster : PopupBase
{
	/// <summary>
	/// Its _monSlot fields are overwritten on every selection change, so the income and state
	/// calculations see the trial selection; Message restores them from _prevMonIdx.
	/// </summary>
	public Dungeon _dungeon;
	/// <summary>
	/// Position i matches card i and the "Monster{i+1}" children; null marks an empty slot, and
	/// empty slots are not compacted when one is cleared.
	/// </summary>
	BaseObject[]	_selectList = new BaseObject[3];
	/// <summary>
	/// Created in InitPopup; each card object is named with its index so UnSelectCard can map a
	/// click back to its slot.
	/// </summary>
	MonsterCard[] _monsterCard = new MonsterCard[3];
	Transform _stateForm;
	Transform _monsterForm;
	Transform _arrowForm;
	ObjectListBottom _objectList;
	MonsterCardToolTip _monsterToolTip;
	/// <summary>
	/// When true, Setting with a changed selection sends the request but leaves this popup open.
	/// </summary>
	public bool _isOpenDungeonList = false;

	GameObject _income;
	UILabel _incomeLabel;
	UILabel _visitorLabel;
	/// <summary>
	/// Guards UpdateIncome, which needs the labels found in InitPopup.
	/// </summary>
	bool isInit = false;
	/// <summary>
	/// Filled from the label's original text once, because later the label holds formatted text and
	/// not the pattern; _formatDemand and _formatBar work the same way.
	/// </summary>
	string _incomeFormat = string.Empty;
	/// <summary>
	/// Slot ids as they were when the popup opened; the baseline for restoring and for detecting a
	/// change.
	/// </summary>
	long[] _prevMonIdx = new long[3];

	/// <summary>
	/// Reset at the start of every Message and set true only when Detail sends a deploy request.
	/// </summary>
	public bool _isOpenDungeonDetail = false;

	string _formatDemand = string.Empty;
	/// <summary>
	/// Entries 0 to 2 hold the monster bar patterns and entry 3 the dungeon bar pattern.
	/// </summary>
	string[] _formatBar = new string[4];

	public void InitPopup(Dungeon dungeon, bool isOpenDungeonList = false)
	{
		_dungeon = dungeon;
		_isOpenDungeonList = isOpenDungeonList;

		// Each slot id is resolved through the inventory; whatever comes back, null included, is
		// stored as the slot's selection.
		BaseObject m = Global.Instance.GetInventory().GetMonsterData(_dungeon._monSlot1);
		_selectList[0] = m;
		m = Global.Instance.GetInventory().GetMonsterData(_dungeon._monSlot2);
		_selectList[1] = m;
		m = Global.Instance.GetInventory().GetMonsterData(_dungeon._monSlot3);
		_selectList[2] = m;

		DesignDungeon ddd = _dungeon.GetDesignDungeon();
		UISprite us = transform.FindChild("DungeonIcon").GetComponent<UISprite>();
		ddd.SetDungeonIcon(us);

		UILabel ul = transform.FindChild ("DungeonName").GetComponent<UILabel> ();
		DesignWorld world = TableManager.Instance.GetWorld (_dungeon._worldId);
		DesignWorldType wt = TableManager.Instance.GetWorldType (world._type);
		ul.text = string.Format ("{0} : {1}", TableManager.String(wt._name), TableManager.String(ddd._name));

		us = transform.FindChild("Attribute").GetComponent<UISprite>();
		us.spriteName = ddd.GetAttributeSpriteName();

		_stateForm = transform.FindChild("State");
		_monsterForm = transform.FindChild("MonsterState");
		_arrowForm = transform.FindChild("Arrow");

		GameObject objPrefab = ResManager.GetObject ("Prefab/Object/", "Prefab_MonsterCard");
		GameObject obj = null;
		MonsterCard card = null;

		// The card's object name is set to its slot index, which UnSelectCard parses back with
		// int.Parse.
		for( int i=0; i<3; ++i )
		{
			obj = NGUITools.AddChild (_monsterForm.FindChild ("Monster"+(i+1)).FindChild ("Card").gameObject, objPrefab);
			obj.name = i.ToString();
			card = obj.GetComponent<MonsterCard>();
			SceneDirector.BuildButtonMessage( obj, this, "UnSelectCard" );//Button -> Card
			_monsterCard[i] = card;
		}

		// Shared with the bottom list through _toolTipScript below.
		_monsterToolTip = this.gameObject.AddComponent<MonsterCardToolTip>();


		GameObject objParent = transform.FindChild ("ObjectList").gameObject;
		GameObject monsterListObj = NGUITools.AddChild(objParent, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectListBottom"));
		_objectList = monsterListObj.GetComponent<ObjectListBottom> ();
		_objectList._toolTipScript = _monsterToolTip;
		// SelectCard is handed over as the callback that receives list selections and
		// deselections.
		_objectList.init (BaseCard.CardType.Monster_Dungeon_SelectItem, 3, SelectCard, Inventory.CharacterListSort.None, true, _dungeon._idx);
		// Marks monsters already deployed here as selected in the list so they match the filled
		// slots.
		foreach (BaseObject md in _selectList)
		{
			if (md != null)
			{
				_objectList.Select (md._idx);
			}
		}

		// One above this panel's depth so the list draws over the popup.
		_objectList.ChangeDepth (transform.GetComponent<UIPanel> ().depth + 1);

		Transform tr = transform.FindChild("Income");
		_income = tr.gameObject;
		_incomeLabel = tr.FindChild("Income").FindChild("label").GetComponent<UILabel>();

		if (string.IsNullOrEmpty(_incomeFormat))
		{
			_incomeFormat = _incomeLabel.text;
		}

		_visitorLabel = tr.FindChild("Visitor").FindChild("Label").GetComponent<UILabel> ();

		// Saved after the UI is built and before any selection change can touch the dungeon slots.
		_prevMonIdx [0] = _dungeon._monSlot1;
		_prevMonIdx [1] = _dungeon._monSlot2;
		_prevMonIdx [2] = _dungeon._monSlot3;

		// Set before the two updates below so UpdateIncome does not return early.
		isInit = true;

		UpdateState();
		UpdateIncome();
	}
	public void UpdateIncome()
	{
		if (!isInit)
			return;
		// Refreshes PopupTownStatInfo._town, which every loop below reads.
		PopupTownStatInfo.Calculation();
		double fTotalValue = 0;

		List<DesignSkillFunction> dsfcList = new List<DesignSkillFunction>();
		foreach (KeyValuePair<int,FacilityReportTownPramOutPutData> f in PopupTownStatInfo._town._facility)
		{
			// Facility profit is divided by the REPORT_GOLDBALANCE config value, e.g. profit 5000
			// with balance 100 gives income 50.
			double income = ((double)f.Value._profit / int.Parse (TableManager.Instance.GetGameConfig ("REPORT_GOLDBALANCE")));
			double profit = income;
			//시종 산업 스킬 상승 계산
			profit = Global.Instance.GetInventory().CalcIndustryValueNoRound(income, DesignIndustry.FunctionType.TownFacility, f.Value._index);

			//시종 시설 스킬 상승 계산
			foreach (BaseObject cData in PopupTownStatInfo._town._character)
			{
				Character c = cData as Character;

				//장비에서 나오는 만큼
				dsfcList = Character.GetSkillExceptItem (c, DesignSkill.eSkill.deploy_facility_profit, 0 );
				// Each skill adds (value − 1) of the base income scaled by transport/100: value
				// 1.2, income 50, transport 50 gives 50×0.2×50/100 = 5.
				foreach (DesignSkillFunction func in dsfcList)
				{
					profit += (income * (func.getValue () - 1f)) * c.getTransport () / 100f;
				}

				//장비로 인한 고정값 상승
				dsfcList = Character.GetSkillByItem (c,DesignSkill.eSkill.deploy_facility_profit, 0 );
				foreach (DesignSkillFunction func in dsfcList)
				{
					// Item-based bonuses add the full (value − 1) share with no transport scaling:
					// value 1.2 on income 50 adds 10.
					profit += (income * (func.getValue () - 1f));
				}

				//장비에서 나오는 만큼 조건부
				dsfcList = Character.GetSkillExceptItem (c, DesignSkill.eSkill.deploy_facility_profit_condition, f.Value._index);
				foreach (DesignSkillFunction func in dsfcList)
				{
					// The conditional form scales by transport/20, five times the unconditional
					// one: 50×0.2×50/20 = 25.
					profit += (income * (func.getValue () - 1f)) * c.getTransport () / 20f;
				}

				//장비로 인한 고정값 상승 조건부
				dsfcList = Character.GetSkillByItem (c, DesignSkill.eSkill.deploy_facility_profit_condition, f.Value._index);
				foreach (DesignSkillFunction func in dsfcList)
				{
					profit += (income * (func.getValue () - 1f));
				}
			}
			// All bonuses are computed from the base income, not from the industry-adjusted
			// profit, so they add rather than compound.
			fTotalValue += profit;
		}

		// The unrounded double is passed to the cached format, so the pattern decides how it is
		// displayed.
		_incomeLabel.text = string.Format(_incomeFormat, fTotalValue);

		int visitor = 0;
		// Visitor count is the sum of every adventurer type's demand in the refreshed town stats.
		foreach (KeyValuePair<int, PopupTownStatInfo.Adventurer> d in PopupTownStatInfo._town._adventurer)
		{
			visitor += d.Value._demand;
		}
		_visitorLabel.text = string.Format(TableManager.String(52652),  visitor);
	}
	public void UpdateState()
	{
		UISprite us = null;
		UILabel ul = null;

		int total = 0;
		int[] arrDemand = new int[3];
		int max = 0;
		Monster m = null;
		Monster m2 = null;
		DesignMonster dm = null;
		DesignMonsterConditionPenalty[] um = new DesignMonsterConditionPenalty[3];
		byte[] monsterState = new byte[3];

		UIProgressBar ub = null;

		// Slot ids with 0 for empty slots, passed to each monster's penalty lookup so it can
		// depend on its slot partners.
		List<long> list = new List<long> ();
		list.Add(_selectList[0] != null && 0 < _selectList[0]._idx ? _selectList[0]._idx : 0);
		list.Add(_selectList[1] != null && 0 < _selectList[1]._idx ? _selectList[1]._idx : 0);
		list.Add(_selectList[2] != null && 0 < _selectList[2]._idx ? _selectList[2]._idx : 0);

		for(int i=0; i<3; ++i)
		{
			arrDemand[i] = 0;
			monsterState[i] = 0;

			if (_selectList[i] == null)
				continue;

			m = _selectList [i] as Monster;
			um[i] = m.GetDesignMonsterConditionPenalty(_dungeon, list);

			dm = m.getDesignData ();
			// Base demand, plus the popular bonus when the inventory marks this monster design as
			// popular.
			arrDemand [i] = dm._maxAdventurerValue;
			if (Global.Instance._GameData._inventory.isPopularMonster (dm._index))
				arrDemand [i] += dm._maxAdventurerPopularValue;

			// Scaled by _penalty/10000, then 0.005 is added before truncating. 120 with penalty
			// 8500 gives 102.0 → 102, and 101.996 is lifted to 102. A value like 101.5 still
			// truncates to 101.
			arrDemand [i] = (int)System.Math.Truncate(arrDemand[i] * um[i]._penalty / 10000.0 + 0.005);


			total += arrDemand[i];
			if (max < arrDemand [i])
				max = arrDemand[i];

			// State 1 means the monster shares the dungeon's attribute.
			if (_dungeon.GetDesignDungeon ()._attribute == dm._attribute) {
				monsterState [i] = 1;
			}
			DesignAttribute at = TableManager.Instance.GetAttribute (_dungeon.GetDesignDungeon ()._attribute);
			// State 2 means the monster has the dungeon attribute's _winAttribute; checked after
			// state 1 and overrides it.
			if (at._winAttribute == dm._attribute) {
				monsterState [i] = 2;
			}
		}

		// The dungeon's own style value is added to the total demand and competes for the bar
		// maximum.
		int maxDungeon =_dungeon.GetStyle();
		total += maxDungeon;

		if (max < maxDungeon)
			max = maxDungeon;
		// Adds 30% headroom so the longest bar does not fill completely: a largest value of 100
		// becomes 130, so that bar shows about 0.77.
		max = (int)(max * 1.3);

		ub = _stateForm.FindChild ("Dungeon").GetComponent<UIProgressBar> ();
		ub.value = (float)maxDungeon / (float)max;
		ul = ub.transform.FindChild ("Label").GetComponent<UILabel> ();

		if( string.IsNullOrEmpty(_formatBar[3]))
		{
			_formatBar[3] = ul.text;
		}
		ul.text = string.Format( _formatBar[3], maxDungeon.ToString() );

		DesignMonster dmn = null;
		int idx = 0;
		int idx2 = 0;
		// idx2 is the next slot cyclically (0→1, 1→2, 2→0), so the three iterations cover the
		// pairs 1–2, 2–3 and 3–1 once each.
		for(int i=0; i<3; ++i)
		{
			m = _selectList [i] as Monster;

			idx = i;

			if( idx == 0 )
			{
				idx2 = 1;
			}
			else if( idx == 1 )
			{
				idx2 = 2;
			}
			else
			{
				idx2 = 0;
			}

			m2 = _selectList[ idx2 ] as Monster;

			ub = _stateForm.FindChild ("Monster" + (i + 1)).GetComponent<UIProgressBar> ();
			if (m == null)
			{
				// dmn is never assigned, so an empty slot's card is given a null DesignMonster.
				_monsterCard[i].setCard (dmn, BaseCard.CardType.Monster_Dungeon_Selected);
			}
			else
			{
				_monsterCard[i].setCard (m, BaseCard.CardType.Monster_Dungeon_Selected);
			}
			if (m != null)
			{
				dm = m.getDesignData ();

				ub.gameObject.SetActive (true);
				// Bars share the same scaled maximum as the dungeon bar, so lengths are
				// comparable.
				ub.value = (float)arrDemand [i] / (float)max;
				ul = ub.transform.FindChild ("Name").GetComponent<UILabel> ();
				ul.text = TableManager.String(dm._name);
				ul = ub.transform.FindChild ("Label").GetComponent<UILabel> ();
				if( string.IsNullOrEmpty(_formatBar[i]))
				{
					_formatBar[i] = ul.text;
				}

				ul.text = string.Format( _formatBar[i], arrDemand [i].ToString() );

				us = _monsterForm.FindChild("Monster" + (i+1)).FindChild("ConditionIcon").GetComponent<UISprite>();
				us.enabled = true;
				// Condition icon, number and card sprite all come from the penalty entry found in
				// the first loop.
				us.spriteName = um[i]._image;

				ul = _monsterForm.FindChild("Monster" + (i+1)).FindChild("Condition").GetComponent<UILabel>();
				ul.text = um[i]._index.ToString();

				us = _monsterForm.FindChild("Monster" + (i+1)).FindChild("Card").GetComponent<UISprite>();
				us.enabled = true;
				us.spriteName = um[i].getCard(); 

				// Good is shown for state 1, Bad for state 2, and neither otherwise.
				if (monsterState [i] == 1) {
					_monsterForm.FindChild ("Monster" + (i + 1)).FindChild ("Saying").FindChild ("Good").gameObject.SetActive (true);
					_monsterForm.FindChild ("Monster" + (i + 1)).FindChild ("Saying").FindChild ("Bad").gameObject.SetActive (false);
				}
				else if(monsterState [i] == 2) {
					_monsterForm.FindChild ("Monster" + (i + 1)).FindChild ("Saying").FindChild ("Good").gameObject.SetActive (false);
					_monsterForm.FindChild ("Monster" + (i + 1)).FindChild ("Saying").FindChild ("Bad").gameObject.SetActive (true);
				}
				else {
					_monsterForm.FindChild ("Monster" + (i + 1)).FindChild ("Saying").FindChild ("Good").gameObject.SetActive (false);
					_monsterForm.FindChild ("Monster" + (i + 1)).FindChild ("Saying").FindChild ("Bad").gameObject.SetActive (false);
				}
			}
			else
			{
				ub.gameObject.SetActive (false);

				us = _monsterForm.FindChild("Monster" + (i+1)).FindChild("ConditionIcon").GetComponent<UISprite>();
				us.enabled = false;
				ul = _monsterForm.FindChild("Monster" + (i+1)).FindChild("Condition").GetComponent<UILabel>();
				ul.text = string.Empty;

				us = _monsterForm.FindChild("Monster" + (i+1)).FindChild("Card").GetComponent<UISprite>();
				us.enabled = false;

				_monsterForm.FindChild ("Monster" + (i + 1)).FindChild ("Saying").FindChild ("Good").gameObject.SetActive (false);
				_monsterForm.FindChild ("Monster" + (i + 1)).FindChild ("Saying").FindChild ("Bad").gameObject.SetActive (false);
			}

			// 몬스터 간의 연계 화살표표시
			if (m != null && m2 != null)
			{
				// Arrows are named "{from}to{to}"; for i = 2 this sets "3to1" from monster 3's
				// relation to monster 1, and "1to3" below the other way round.
				us = _arrowForm.FindChild( string.Format("{0}to{1}", idx + 1, idx2 + 1 ) ).GetComponent<UISprite>();
				us.enabled = true;
				us.spriteName = m.CheckMonsterRelationConditionToArrow(m2._designId);

				us = _arrowForm.FindChild( string.Format("{0}to{1}", idx2 + 1, idx + 1 ) ).GetComponent<UISprite>();
				us.enabled = true;
				us.spriteName = m2.CheckMonsterRelationConditionToArrow(m._designId);
			}
			else
			{
				// If either monster of the pair is missing, both arrows between them are hidden.
				us = _arrowForm.FindChild( string.Format("{0}to{1}", idx + 1, idx2 + 1 ) ).GetComponent<UISprite>();
				us.enabled = false;

				us = _arrowForm.FindChild( string.Format("{0}to{1}", idx2 + 1, idx + 1 ) ).GetComponent<UISprite>();
				us.enabled = false;
			}
		}

		int siz = _dungeon.GetSize();
		// Total demand as a percent of dungeon size with the same 0.005 nudge: total 150 on size
		// 200 gives 75, which selects the dungeon state entry.
		int stateCnt = (int)System.Math.Truncate((double)total / (double)siz * 100 + 0.005);	// 던전 수요%에 반올림
		DesignDungeonState d = TableManager.Instance.GetDungeonState( stateCnt );
		ul = _stateForm.FindChild("State").GetComponent<UILabel>();
		ul.text = TableManager.String(d._name);

		ul = _stateForm.FindChild ("Demand").GetComponent<UILabel> ();
		if( string.IsNullOrEmpty(_formatDemand) )
		{
			_formatDemand = ul.text;
		}
		ul.text = string.Format( _formatDemand, total, siz );
	}
	void UnSelectCard(UIButton btn)
	{
		// Clicks are ignored while the list is animating a card.
		if (_objectList.IsCardAnimation()) return;
		int idx = int.Parse( btn.name );

		// Clicking an empty slot's card does nothing.
		if( _monsterCard[idx]._data == null)
			return;

		// The id is taken before the slot is cleared so the list can be told which monster to
		// deselect.
		long m_idx = _selectList [idx]._idx;
		_selectList [idx] = null;

		// The dungeon slots mirror _selectList so the redraws below see the trial selection.
		_dungeon._monSlot1 = _selectList[0] == null ? 0 : _selectList[0]._idx;
		_dungeon._monSlot2 = _selectList[1] == null ? 0 : _selectList[1]._idx;
		_dungeon._monSlot3 = _selectList[2] == null ? 0 : _selectList[2]._idx;

		_objectList.UnSelect (m_idx);

		UpdateState ();
		UpdateIncome();
	}

	public void SelectCard(BaseObject data, bool isSelect)
	{
		if( isSelect )
		{
			// A new pick fills the first empty slot; with all three full the loop finds none and
			// the pick is not stored.
			for( int i=0; i<3; ++i)
			{
				if( _selectList[i] == null )
				{
					_selectList[i] = data;
					break;
				}
			}
		}
		else{
			// A deselection clears the slot whose id matches, leaving a gap that the next pick
			// fills.
			for( int i=0; i<3; ++i)
			{
				if( _selectList[i] == null )
					continue;
				if( data._idx == _selectList[i]._idx )
				{
					_selectList[i] = null;
					break;
				}
			}
		}

		_dungeon._monSlot1 = _selectList[0] == null ? 0 : _selectList[0]._idx;
		_dungeon._monSlot2 = _selectList[1] == null ? 0 : _selectList[1]._idx;
		_dungeon._monSlot3 = _selectList[2] == null ? 0 : _selectList[2]._idx;
		UpdateState();
		UpdateIncome();
	}

	public override void Message (UIButton btn)
	{
		// Cleared first so only a Detail press that sends a request leaves it true.
		_isOpenDungeonDetail = false;
		if (btn.gameObject.name.Equals ("Close")) {
			// Close discards the trial selection by restoring the slots saved at open.
			_dungeon._monSlot1 = _prevMonIdx [0];
			_dungeon._monSlot2 = _prevMonIdx [1];
			_dungeon._monSlot3 = _prevMonIdx [2];
			PopupManager.Instance.Close( this.gameObject, Define.PopupAnimation.Close );
		} else if (btn.gameObject.name.Equals ("Setting")) {
			// The slots are restored before comparing, so the test below asks whether the
			// selection differs from what was deployed at open.
			_dungeon._monSlot1 = _prevMonIdx [0];
			_dungeon._monSlot2 = _prevMonIdx [1];
			_dungeon._monSlot3 = _prevMonIdx [2];
			if (_dungeon._monSlot1 == (_selectList[0] == null ? 0 : _selectList[0]._idx)
				&& _dungeon._monSlot2 == (_selectList[1] == null ? 0 : _selectList[1]._idx)
				&& _dungeon._monSlot3 == (_selectList[2] == null ? 0 : _selectList[2]._idx)) {
			} else {

				// While this dungeon's event is active, a changed selection is refused with a
				// message and the popup stays open.
				if (Global.Instance._GameData._inventory._dicDungeonEvent.ContainsKey (_dungeon._idx))
				{
					DungeonEvent de = Global.Instance._GameData._inventory._dicDungeonEvent[_dungeon._idx];
					if (de.isEventTime (true)) {
						InstanceMsg.Instance.AddMsg (TableManager.String(53545), InstanceMsg.Position.Center);
						return;
					}
				}
				// The request carries the new selection and the dungeon's unchanged character
				// slot; the pressed button is passed along with it.
				WWWDeployDungeon wdd = WebConnector.Instance.Add<WWWDeployDungeon> ();
				wdd._inputParam._dungeonIdx = _dungeon._idx;
				wdd._inputParam._dungeonId = _dungeon._dungeonId;
				wdd._inputParam._monSlot1 = _selectList [0] == null ? 0 : _selectList [0]._idx;
				wdd._inputParam._monSlot2 = _selectList [1] == null ? 0 : _selectList [1]._idx;
				wdd._inputParam._monSlot3 = _selectList [2] == null ? 0 : _selectList [2]._idx;
				wdd._inputParam._charSlot1 = _dungeon._charSlot1;
				wdd._reqButton = btn;
				wdd.Req ();

				// Opened from the dungeon list, the popup stays open after the request; otherwise
				// it closes below, as it does when nothing changed.
				if (_isOpenDungeonList)
					return;
			}
			PopupManager.Instance.Close (this.gameObject, Define.PopupAnimation.Close);
		} else if (btn.gameObject.name.Equals ("Detail")) {
			_dungeon._monSlot1 = _prevMonIdx [0];
			_dungeon._monSlot2 = _prevMonIdx [1];
			_dungeon._monSlot3 = _prevMonIdx [2];
			// As in Setting, the slots are restored to the values captured at open before
			// comparing, so the request is sent only when the selection differs from them.
			if (_dungeon._monSlot1 == (_selectList[0] == null ? 0 : _selectList[0]._idx)
				&& _dungeon._monSlot2 == (_selectList[1] == null ? 0 : _selectList[1]._idx)
				&& _dungeon._monSlot3 == (_selectList[2] == null ? 0 : _selectList[2]._idx)) {
				// With an unchanged selection the visitor info popup opens directly for this
				// dungeon.
				PopupDungeonVisitorInfo p = PopupManager.Instance.Show<PopupDungeonVisitorInfo> (PopupManager.PopupType.DungeonVisitorInfo, Define.PopupAnimation.Open, true);
				p.InitPopup (_dungeon._idx);
			} else {
				// Marks that Detail sent a deploy request; this popup stays open and returns
				// below.
				_isOpenDungeonDetail = true;
				if (Global.Instance._GameData._inventory._dicDungeonEvent.ContainsKey (_dungeon._idx))
				{
					DungeonEvent de = Global.Instance._GameData._inventory._dicDungeonEvent[_dungeon._idx];
					if (de.isEventTime (true)) {
						InstanceMsg.Instance.AddMsg (TableManager.String(53545), InstanceMsg.Position.Center);
						return;
					}
				}
				WWWDeployDungeon wdd = WebConnector.Instance.Add<WWWDeployDungeon> ();
				wdd._inputParam._dungeonIdx = _dungeon._idx;
				wdd._inputParam._dungeonId = _dungeon._dungeonId;
				wdd._inputParam._monSlot1 = _selectList [0] == null ? 0 : _selectList [0]._idx;
				wdd._inputParam._monSlot2 = _selectList [1] == null ? 0 : _selectList [1]._idx;
				wdd._inputParam._monSlot3 = _selectList [2] == null ? 0 : _selectList [2]._idx;
				wdd._inputParam._charSlot1 = _dungeon._charSlot1;
				wdd._reqButton = btn;
				wdd.Req ();

				return;
			}

		}
	}
}
