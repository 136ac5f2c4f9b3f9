/*
 * Builds and refreshes an NGUI popup for one owned dungeon. It shows a header, a State tab
 * comparing monster and dungeon appeal against dungeon size, and a Production tab with the
 * assigned character, resource and relic cards and a reserves gauge. InitPopup must run first: it
 * caches the dungeon and its design rows, creates the reusable cards, fills both tabs and then
 * selects the starting tab. ChangeTab and Message drive later refreshes and open sub-popups, and
 * most actions are refused with a message during an expedition. The static UpdateExtendAble and
 * UpdateEvolutionAble overloads repeat the badge checks by dungeon index so callers can run them
 * without this popup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupDungeonFortress : PopupBase
{
	/// <summary>
	/// Set by InitPopup and read by every refresh method, so ChangeTab or UpdateTab called before
	/// InitPopup has no dungeon to read.
	/// </summary>
	Dungeon			_dungeon;
	DesignDungeon		_designDungeon;
	DesignDungeonGrade	_designDungeonGrade;

	/// <summary>
	/// ChangeTab only tests for State, so any other value, Size included, shows the production
	/// form; UpdateTab does nothing for Size.
	/// </summary>
	public enum Tab : int
	{
		State = 0,
		Production,
		Size,
	}

	/// <summary>
	/// When true, closing this popup reopens the dungeon management list.
	/// </summary>
	public bool _isOpenDungeonList = false;

	// container
	Transform		_stateForm;
	/// <summary>
	/// Both forms are looked up in InitPopup before any card is created under them or any tab is
	/// filled.
	/// </summary>
	Transform		_productionForm;

	// data
	public Tab	_curTab = Tab.Size;
	/// <summary>
	/// Created once and reused on later InitPopup calls; a click on it routes to
	/// SelectCharacterCard.
	/// </summary>
	CharacterCard	_characterCard;
	/// <summary>
	/// Index 0..2 matches monster slots 1..3 of the dungeon and the Monster1..Monster3 children of
	/// the MonsterState form.
	/// </summary>
	List<MonsterCard> _monsterCard = new List<MonsterCard>();
	ItemCardDropToolTip _itemDropToolTip;
	SkillCardToolTip _skillToolTip;
	PopupMonster _popupMonster;

	/// <summary>
	/// Holds the Demand label's original text as a format string. Because label.text is overwritten
	/// with the formatted result, caching it on first use lets later refreshes format the template
	/// again instead of already formatted text.
	/// </summary>
	string _formatDemand = string.Empty;

	/// <summary>
	/// Item card objects created by the Production refresh; they are destroyed and the lists
	/// cleared before new cards are added, so slots do not pile up cards across refreshes.
	/// </summary>
	List<GameObject>	_resourceList = new List<GameObject>();
	List<GameObject>	_relicList = new List<GameObject>();

	/// <summary>
	/// Cached bar label templates, kept like _formatDemand: indices 0..2 hold the monster bars and
	/// index 3 holds the dungeon bar.
	/// </summary>
	string[]	_formatBar= new string[4];

	/// <summary>
	/// Looks up the dungeon by index, fills the header, builds the cards and tooltips, fills both
	/// tabs, selects the starting tab, then fires tutorials and updates the level-up, evolution and
	/// skill displays.
	/// </summary>
	public void InitPopup(long dungeonIdx, bool isOpenDungeonList, Tab tab = Tab.State)
	{
		_dungeon = Global.Instance.GetInventory().GetDungeon(dungeonIdx);
		_designDungeon = _dungeon.GetDesignDungeon();
		_designDungeonGrade = _designDungeon.GetDesignDungeonGrade();

		_isOpenDungeonList = isOpenDungeonList;

		// frame
		UISprite	sprite = null;
		UILabel		label = null;

		sprite = transform.FindChild("DungeonIcon").GetComponent<UISprite>();
		_designDungeon.SetDungeonIcon(sprite, null);
		
		label = transform.FindChild("Name").GetComponent<UILabel>();
		label.text = TableManager.String(_designDungeon._name);

		label = transform.FindChild("Grade").GetComponent<UILabel>();
		label.text = TableManager.String(_designDungeonGrade._name);

		sprite = transform.FindChild("Attribute").FindChild("Icon").GetComponent<UISprite>();
		sprite.spriteName = _designDungeon.GetAttributeSpriteName();

		// The header's level, evolution and visitor parts depend only on the cached design rows,
		// so they are filled before the tab forms are touched.
		UpdateDungeonInfo();

		_stateForm = transform.FindChild("State");
		_productionForm = transform.FindChild("Production");

		// create prefab (character)
		GameObject obj = null;
		GameObject card = null;
		// Guarded so that repeated InitPopup calls on the same popup reuse the existing character
		// card.
		if (null == _characterCard)
		{
			obj = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");

			Transform	form = _productionForm.FindChild("Character");
			Transform	parent = form.FindChild("Card");

			card = NGUITools.AddChild(parent.gameObject, obj);
			_characterCard = card.GetComponent<CharacterCard>();
			SceneDirector.BuildButtonMessage(card, this, "SelectCharacterCard");
		}

		// create prefab (monster)
		obj = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");

		MonsterCard monsterCard = null;
		Transform	monsterForm = _stateForm.FindChild("MonsterState");

		// The three monster cards are created only while the list is empty, one under each
		// MonsterN/Card child, and each routes its click to SelectMonsterCard.
		if (0 >= _monsterCard.Count)
		{
			for (int i=0; i<3; ++i)
			{
				card = NGUITools.AddChild(monsterForm.FindChild("Monster" + (i+1)).FindChild("Card").gameObject, obj);
				monsterCard = card.GetComponent<MonsterCard>();
				SceneDirector.BuildButtonMessage(card, this, "SelectMonsterCard");
				_monsterCard.Add(monsterCard);
			}
		}

		_itemDropToolTip = gameObject.AddComponent<ItemCardDropToolTip>();
		// Adds the popup panel's depth plus 5 to the tooltip's own depth so the tooltip draws
		// above this popup.
		_itemDropToolTip._panelDepth = _itemDropToolTip._panelDepth + gameObject.GetComponent<UIPanel>().depth + 5;

		_skillToolTip = gameObject.AddComponent<SkillCardToolTip>();
		_skillToolTip._panelDepth = _skillToolTip._panelDepth + gameObject.GetComponent<UIPanel>().depth + 5;

		// update
		UpdateTab(Tab.State);
		UpdateTab(Tab.Production);

		// initial tab
		ChangeTab(tab);

		// send dungeon tutorial
		if (false == Tutorial.IsTutorialComplete(DesignTutorial.Group.Dungeon))
		{
			Tutorial.SendTutorial(DesignTutorial.Group.Dungeon);
		}

		// send dungeon manage tutorial
		if (false == Tutorial.IsTutorialComplete(DesignTutorial.Group.DungeonManage))
		{
			Tutorial.CheckTutorial(DesignTutorial.Group.DungeonManage, null);
		}


		// send extend dungeon tutorial
		if (false == Tutorial.IsTutorialComplete(DesignTutorial.Group.ExtendDungeon) &&
			Global.Instance._GameData._inventory.GetDungeonCount() >= 6)
		{
			Tutorial.CheckTutorial(DesignTutorial.Group.ExtendDungeon, null);
		}


		// Both badge checks read the inventory as it stands now, so they are recomputed on each
		// InitPopup.
		UpdateExtendAble();
		UpdateEvolutionAble();

		// 던전 스킬 업데이트
		UpdateDungeonSkill();


		// 몬스터 스파인 끄기
		_popupMonster = PopupManager.Instance.GetPopupScript<PopupMonster>(PopupManager.PopupType.Monster);
		// The monster popup's spine is hidden while this popup is open, and the Close branch of
		// Message turns it back on.
		if(_popupMonster != null)
		    _popupMonster.ShowSpine(false);
	}

	/// <summary>
	/// Shows the LevelUp "New" badge only when a next extend level exists (_extend + 1 has a design
	/// row) and every needed item count is held, and never during an expedition. For example, a
	/// need of 3 of item 5 with only 2 held clears the badge.
	/// </summary>
	void UpdateExtendAble()
	{
		bool	flag = true;

		// A null row means no further extend level is defined, which counts as not extendable.
		DesignDungeonExtend designDungeonExtend = _designDungeon.GetDesignDungeonExtend(_dungeon._extend + 1);
		if (null != designDungeonExtend)
		{
			foreach (KeyValuePair<int, int> pair in designDungeonExtend._needItemList)
			{
				if (pair.Value > Global.Instance.GetInventory().GetItemCount(pair.Key))
				{
					flag = false;
					break;
				}
			}
		}
		else
		{
			flag = false;
		}

		// 원정 중이면 업그레이드 표시 안함
		if(Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			flag = false;
		}
		if (flag)
		{
			transform.FindChild("LevelUp").FindChild("New").gameObject.SetActive(true);
		}
		else
		{
			transform.FindChild("LevelUp").FindChild("New").gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Clears the DungeonBuff skill grid; when the grid has no children afterwards, the whole
	/// DungeonBuff panel is hidden, otherwise the grid is laid out again.
	/// </summary>
	void UpdateDungeonSkill()
	{
		Transform	skillRoot = transform.FindChild("State").FindChild("MonsterState").FindChild("DungeonBuff");
		UIGrid grid = skillRoot.FindChild("SkillCardPosition").FindChild("Grid").GetComponent<UIGrid>();
		Util.RemoveChild(grid.transform, true);
		if (grid.transform.childCount < 1)
		    skillRoot.gameObject.SetActive(false);
        else
            grid.Reposition();
	}

	/// <summary>
	/// Same test as the instance method, for a dungeon looked up by index, but it returns the
	/// result instead of setting a badge.
	/// </summary>
	public static bool UpdateExtendAble(long idx)
	{
		bool flag = true;

        Dungeon dungeon = Global.Instance._GameData._inventory.GetDungeon(idx);

		DesignDungeon	designDungeon = dungeon.GetDesignDungeon();
		DesignDungeonExtend designDungeonExtend = designDungeon.GetDesignDungeonExtend(dungeon._extend + 1);
		if (null != designDungeonExtend)
		{
			foreach (KeyValuePair<int, int> pair in designDungeonExtend._needItemList)
			{
				if (pair.Value > Global.Instance.GetInventory().GetItemCount(pair.Key))
				{
					flag = false;
					break;
				}
			}
		}
		else
		{
			flag = false;
		}

        // 원정 중이면 업그레이드 표시 안함
        if (Global.Instance._GameData._expeditionInfo._isExpedition)
        {
            flag = false;
        }

		return flag;
	}

	// 상위 던전 진화 개방
	void UpdateEvolutionAble()
	{
		bool flag = false;

		foreach (var designId in _designDungeon._canRemodelingDungeonIdList)
		{
			DesignDungeon tDesignDungeon = TableManager.Instance.GetDungeon(designId);
			if (tDesignDungeon == null)
				continue;

			flag = true;

			// 우선 실적은 기여 포인트 체크.
			if (tDesignDungeon._needHonor > 0)
			{
				// The honor row is chosen from the player's current honor points; its index is the
				// level compared with the target's needed honor.
				DesignHonor tDesignHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
				if (tDesignHonor._index < tDesignDungeon._needHonor)
				{
					flag = false;
					break;
				}
			}

			// 개방조건인 자원장리 레벨을 체크한다.
			if (tDesignDungeon._needIndustryType > 0)
			{
				Industry tIndustry = Global.Instance.GetInventory().GetIndustry(tDesignDungeon._needIndustryType);
				// The required industry must exist, be enabled, and have a level at least
				// _needIndustryValue.
				if (tIndustry == null || tIndustry._isEnable == false || tDesignDungeon._needIndustryValue > tIndustry._level)
				{
					flag = false;
					break;
				}
			}

			foreach (KeyValuePair<int, int> pair in tDesignDungeon._needRemodelingItemList)
			{
				if (pair.Value > Global.Instance.GetInventory().GetItemCount(pair.Key))
				{
					flag = false;
					break;
				}
			}

			if (flag == true)
				break;
		}

		if(Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			flag = false;
		}

		transform.FindChild("Evolution").FindChild("New").gameObject.SetActive(flag);
	}
	/// <summary>
	/// Static form of the evolution check for a dungeon looked up by index, with the same order of
	/// checks and the same early exits; it returns the result instead of setting a badge.
	/// </summary>
	public static bool UpdateEvolutionAble(long idx)
	{
		Dungeon dungeon = Global.Instance._GameData._inventory.GetDungeon(idx);
		DesignDungeon designDungeon = dungeon.GetDesignDungeon();

		bool flag = false;

		foreach (var designId in designDungeon._canRemodelingDungeonIdList)
		{
			DesignDungeon tDesignDungeon = TableManager.Instance.GetDungeon(designId);
			if (tDesignDungeon == null)
				continue;

			flag = true;

			// 우선 실적은 기여 포인트 체크.
			if (tDesignDungeon._needHonor > 0)
			{
				DesignHonor tDesignHonor = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
				if (tDesignHonor._index < tDesignDungeon._needHonor)
				{
					flag = false;
					break;
				}
			}

			// 개방조건인 자원장리 레벨을 체크한다.
			if (tDesignDungeon._needIndustryType > 0)
			{
				Industry tIndustry = Global.Instance.GetInventory().GetIndustry(tDesignDungeon._needIndustryType);
				if (tIndustry == null || tIndustry._isEnable == false || tDesignDungeon._needIndustryValue > tIndustry._level)
				{
					flag = false;
					break;
				}
			}

			foreach (KeyValuePair<int, int> pair in tDesignDungeon._needRemodelingItemList)
			{
				if (pair.Value > Global.Instance.GetInventory().GetItemCount(pair.Key))
				{
					flag = false;
					break;
				}
			}

			if (flag == true)
				break;
		}

		// 원정 중이면 진화 표시 안함
		if(Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			flag = false;
		}

		return flag;
	}

	/// <summary>
	/// Fills the header parts that come from design data and rebuilds the visitor grid.
	/// </summary>
	void UpdateDungeonInfo()
	{
		// update object
		GameObject levelUp = transform.FindChild("LevelUp").gameObject;
		GameObject evolution = transform.FindChild("Evolution").gameObject;

		UILabel label = null;
		UISprite sprite = null;

		label = transform.FindChild("Level").GetComponent<UILabel>();
		// The "extend / max" text and the LevelUp button appear only when the design has an extend
		// item type; otherwise LevelUp is hidden and a fixed string is shown.
		if (_designDungeon._needExtendItemType > 0)
		{
			label.text = string.Format("{0} / {1}", _dungeon._extend.ToString(), _designDungeonGrade._maxExtend);
			levelUp.SetActive(true);
		}
		else
		{
			levelUp.SetActive(false);
			label.text = TableManager.String(52093);
		}

		// Evolution is offered only when the design lists at least one remodel target.
		if (_designDungeon._canRemodelingDungeonIdList.Count > 0)
		{
			evolution.SetActive(true);
		}
		else
		{
			evolution.SetActive(false);
		}


		// config visitor
		UIGrid visitorGrid = transform.Find("VisitorInfo").Find("Grid").GetComponent<UIGrid>();
		// The grid is emptied first so that repeated calls do not stack visitor entries.
		Util.RemoveChild(visitorGrid.transform, true);

		GameObject obj = ResManager.GetObject("Prefab/Object/", "Prefab_FacilitySpecialVisitor");

		DesignAdventurer designAdventurer = null;
		GameObject visitor = null;
		UISpriteAnimation anim = null;
		// Adds one visitor entry per adventurer pair. The key selects the adventurer row and names
		// the object, and the value is shown as the count; the icon animation restarts with that
		// adventurer's image prefix.
		foreach (KeyValuePair<int, int> pair in _designDungeon._adventurerList)
		{
			designAdventurer = TableManager.Instance.GetAdventurer(pair.Key);

			visitor = NGUITools.AddChild(visitorGrid.gameObject, obj);
			visitor.name = pair.Key.ToString();

			label = visitor.transform.Find("Count").Find("Label").GetComponent<UILabel>();
			label.text = string.Format("{0}", pair.Value);

			label = visitor.transform.Find("Name").Find("Label").GetComponent<UILabel>();
			label.text = TableManager.String(designAdventurer._name);

			sprite = visitor.transform.Find("Icon").GetComponent<UISprite>();
			sprite.atlas = ResManager.GetAtlas(designAdventurer._folder, designAdventurer._atlas);

			anim = sprite.gameObject.GetComponent<UISpriteAnimation>();
			anim.namePrefix = designAdventurer._image;
			anim.ResetToBeginning();
		}

		visitorGrid.Reposition();
	}

	/// <summary>
	/// Stores the tab and toggles the forms and the tab On/Off sprites as exact opposites, so one
	/// form is always visible, then refreshes the chosen tab.
	/// </summary>
	public void ChangeTab(Tab tab)
	{
		_curTab = tab;

		// 상태
		_stateForm.gameObject.SetActive(tab == Tab.State);
		transform.FindChild("TabState").FindChild("On").gameObject.SetActive(tab == Tab.State);
		transform.FindChild("TabState").FindChild("Off").gameObject.SetActive(tab != Tab.State);

		// 생산
		_productionForm.gameObject.SetActive(tab != Tab.State);
		transform.FindChild("TabProduction").FindChild("On").gameObject.SetActive(tab != Tab.State);
		transform.FindChild("TabProduction").FindChild("Off").gameObject.SetActive(tab == Tab.State);

		// update
		Log.Normal("ChageTab - " + _curTab.ToString());

		UpdateTab(_curTab);
	}

	/// <summary>
	/// Refreshes one tab from the cached dungeon. For State, it rebuilds the monster spines,
	/// computes each slot's appeal value, draws the bars relative to the largest value, and derives
	/// the dungeon state from total appeal over size. For Production, it fills the character stats,
	/// the resource and relic cards, and the reserves gauge.
	/// </summary>
	void UpdateTab(Tab tab)
	{
		UISprite sprite = null;
		UILabel label = null;
		Transform subTransform = null;

		Log.Normal("UpdateTab - " + tab.ToString());

		if (Tab.State == tab)
		{
			// container
			subTransform = _stateForm.FindChild("State");

			Transform	monsterForm = _stateForm.FindChild("MonsterState");

			// create list
			List<long> _monsterList = new List<long>();
			// The three dungeon slots are read in a fixed order, so list index i always pairs with
			// MonsterN child i + 1, _monsterCard[i] and _formatBar[i].
			_monsterList.Add(_dungeon._monSlot1);
			_monsterList.Add(_dungeon._monSlot2);
			_monsterList.Add(_dungeon._monSlot3);

			// calc size, spirit
			int				tempTotal = 0, monsterMaxCount = 0;
			int[]			value = new int[_monsterList.Count];
			Monster			tFromInvenMonster = null;
			DesignMonster	designMonster = null;
			DesignMonsterConditionPenalty[]		pnt = new DesignMonsterConditionPenalty[_monsterList.Count];	// 기본 몬스터, 상태패널티
			UIProgressBar	progressBar = null;

			// spine
			Transform	monsterPosition = subTransform.FindChild("MonsterPosition");
			GameObject prefab = ResManager.GetObject("SpineData/", "Prefab_ObjectSpine");
			ObjectSpine objectSpine = null;

			UILabel title = subTransform.FindChild("StateDesc").GetComponent<UILabel>();
			for (int i = 0; i < _monsterList.Count; ++i){
				// Each slot's spine position is cleared first; a new spine is added only when the
				// slot holds a monster found in the inventory.
				Util.RemoveChild(monsterPosition.GetChild(i), true);
				tFromInvenMonster = Global.Instance.GetInventory().GetMonsterData(_monsterList[i]);
				if (tFromInvenMonster == null){
					continue;
				}
				designMonster = tFromInvenMonster.getDesignData();
				objectSpine = NGUITools.AddChild(monsterPosition.GetChild(i).gameObject, prefab).GetComponent<ObjectSpine>();
				objectSpine.Init(designMonster._spineFolder, designMonster._spineData, ObjectSpine.Animation.idle, title);
                objectSpine.gameObject.AddComponent<PopupDungeonMonsterSpine>();
   
			}

			for (int i = 0; i < _monsterList.Count; ++i)
			{
				// Empty slots keep value 0 and a null penalty; later code reads pnt[i] only for
				// occupied slots.
				value[i] = 0;

				tFromInvenMonster = Global.Instance.GetInventory().GetMonsterData(_monsterList[i]);
				if (tFromInvenMonster == null)
				{
					continue;
				}

                // 상태 패널티
                pnt[i] = tFromInvenMonster.GetDesignMonsterConditionPenalty(_dungeon);

				designMonster = tFromInvenMonster.getDesignData();


				// The base value, plus the popular bonus when this monster is popular, is scaled
				// by the condition penalty in units of 1/10000 and truncated after adding 0.005.
				// Example: 120 + 30 = 150 at penalty 8000 gives 150 * 8000 / 10000 + 0.005 =
				// 120.005, which becomes 120.
				value[i] = designMonster._maxAdventurerValue;

				if (Global.Instance._GameData._inventory.isPopularMonster(designMonster._index))
					value[i] += designMonster._maxAdventurerPopularValue;
				value[i] = (int)System.Math.Truncate(value[i] * pnt[i]._penalty / 10000.0 + 0.005);
				tempTotal += value[i];

				if (monsterMaxCount < value[i])
				{
					monsterMaxCount = value[i];
				}
			}

			int dungeonStyle = _dungeon.GetStyle();
			// The dungeon's own style counts toward the total and also competes for the largest
			// bar value.
			tempTotal += dungeonStyle;
			if (monsterMaxCount < dungeonStyle) {
				monsterMaxCount = dungeonStyle;
			}

			// 게이지
			monsterMaxCount = (int)(monsterMaxCount * 1.3);

			// 던전
			progressBar = subTransform.FindChild("Dungeon").GetComponent<UIProgressBar>();
			progressBar.value = (float)dungeonStyle / monsterMaxCount;

			label = progressBar.transform.FindChild("Label").GetComponent<UILabel>();
			if (string.IsNullOrEmpty(_formatBar[3]))
				_formatBar[3] = label.text;
			label.text = string.Format(_formatBar[3], dungeonStyle.ToString());

			// 몬스터
			int monsterCountFromDungeon = 0;
			// Each monster card is set even for empty slots; for an empty slot the bar, condition
			// icon, label and background are hidden or cleared.
			for (int i = 0; i < _monsterList.Count; ++i)
			{
				tFromInvenMonster = Global.Instance.GetInventory().GetMonsterData(_monsterList[i]);
				progressBar = subTransform.FindChild("Monster" + (i + 1)).GetComponent<UIProgressBar>();

				_monsterCard[i].setCard(tFromInvenMonster, BaseCard.CardType.Monster_Dungeon, false, null);

				if (tFromInvenMonster != null)
				{
					monsterCountFromDungeon ++;

					designMonster = tFromInvenMonster.getDesignData();
					progressBar.gameObject.SetActive(true);
					progressBar.value = (float)value[i] / monsterMaxCount;

					label = progressBar.transform.FindChild("Name").GetComponent<UILabel>();
					label.text = TableManager.String(designMonster._name);

					label = progressBar.transform.FindChild("Label").GetComponent<UILabel>();
					if (string.IsNullOrEmpty(_formatBar[i]))
						_formatBar[i] = label.text;
					label.text = string.Format(_formatBar[i], value[i].ToString());

                    // 상태창의 컨디션 표시
					sprite = monsterForm.FindChild("Monster" + (i + 1)).FindChild("ConditionIcon").GetComponent<UISprite>();
					sprite.enabled = true;
					sprite.atlas = ResManager.GetAtlas(pnt[i]._folder, pnt[i]._atlas);
					sprite.spriteName = pnt[i]._image;

					label = monsterForm.FindChild("Monster" + (i + 1)).FindChild("Condition").GetComponent<UILabel>();
					label.text = TableManager.String(pnt[i]._name);

					sprite = monsterForm.FindChild("Monster" + (i + 1)).FindChild("Background").GetComponent<UISprite>();
					sprite.enabled = true;
					sprite.spriteName = pnt[i].getCard();

					sprite = monsterForm.FindChild("Monster" + (i + 1)).FindChild("Background").FindChild("Tap").GetComponent<UISprite>();
					sprite.enabled = true;
					sprite.spriteName = pnt[i]._tabImage; 
				}
				else
				{
					progressBar.gameObject.SetActive(false);

					sprite = monsterForm.FindChild("Monster" + (i + 1)).FindChild("ConditionIcon").GetComponent<UISprite>();
					sprite.enabled = false;

					label = monsterForm.FindChild("Monster" + (i + 1)).FindChild("Condition").GetComponent<UILabel>();
					label.text = string.Empty;

					sprite = monsterForm.FindChild("Monster" + (i + 1)).FindChild("Background").GetComponent<UISprite>();
					sprite.enabled = false;

					sprite = monsterForm.FindChild("Monster" + (i + 1)).FindChild("Background").FindChild("Tap").GetComponent<UISprite>();
					sprite.enabled = false;
				}	
			}

			// 상태
			int tempSize = _dungeon.GetSize();
			int tempProp = (int)System.Math.Truncate(tempTotal / (double)tempSize * 100 + 0.005);
			DesignDungeonState tempDesignDungeonState = TableManager.Instance.GetDungeonState(tempProp);

			label = subTransform.FindChild("State").GetComponent<UILabel>();
			label.text = TableManager.String(tempDesignDungeonState._name);

			Transform image = subTransform.FindChild("StateImg");

			// Every state image is hidden before exactly one is turned on.
			Util.ActiveChild(image, false);
			// 처음에는 몬스터 상태를 체크해서 들고온다.
			if(monsterCountFromDungeon < 1){
				// With no monsters in the dungeon, states 2 and 3 use their "_1" image variant;
				// every other case uses the plain State{index} image.
				if (tempDesignDungeonState._index == 2 || tempDesignDungeonState._index == 3){
					image.FindChild("State" + tempDesignDungeonState._index + "_1").gameObject.SetActive(true);
				}
				else{
					image.FindChild("State" + tempDesignDungeonState._index).gameObject.SetActive(true);
				}
			}else{
				image.FindChild("State" + tempDesignDungeonState._index).gameObject.SetActive(true);
			}

			label = subTransform.FindChild("StateDesc").GetComponent<UILabel>();
			label.text = TableManager.String(tempDesignDungeonState._desctiption);

			label = subTransform.FindChild("Demand").GetComponent<UILabel>();
			if (string.IsNullOrEmpty(_formatDemand))
				_formatDemand = label.text;
			// The Demand label shows total appeal against dungeon size through the cached
			// template.
			label.text = string.Format(_formatDemand, tempTotal, tempSize);

		} else if (Tab.Production == tab) {

			// 캐릭터
			subTransform = _productionForm.FindChild("Character");

			// Only the first character slot drives the production view; without a character, the
			// stat labels are blank and the NoCharacter marker on the Off tab is shown.
			Character	character = Global.Instance.GetInventory().GetCharacterData(_dungeon._charSlot1);

			transform.FindChild("TabProduction").FindChild("Off").FindChild("NoCharacter").gameObject.SetActive(character == null);

			_characterCard.setCard(character, BaseCard.CardType.Character_Dungeon_Selected, false, null);

			label = subTransform.FindChild("Stat1").GetComponent<UILabel>();
			label.text = (character == null) ? string.Empty : character.getProduce().ToString();

			label = subTransform.FindChild("Stat2").GetComponent<UILabel>();
			label.text = (character == null) ? string.Empty : character.getExcavate().ToString();

			label = subTransform.FindChild("Stat3").GetComponent<UILabel>();
			label.text = (character == null) ? string.Empty : character.getTransport().ToString();

			// 자원
			subTransform = _productionForm.FindChild("Resource");

			DesignResourceType	designResourceType = TableManager.Instance.GetResourceType(_designDungeon._resourceType);

			label = subTransform.FindChild("Type").FindChild("Label").GetComponent<UILabel>();
			label.text = TableManager.String(designResourceType._name);

			label = subTransform.FindChild("Desc").GetComponent<UILabel>();
			label.text = TableManager.String(designResourceType._description);

			subTransform = subTransform.FindChild("Grid");

			int			dungeonLevel = _dungeon.GetResource();
			int			dungeonGrade = _dungeon.GetMaxResource();
			// A missing character counts as level -1, so any entry with a stat of 0 or more
			// exceeds it and is marked prohibited.
			int			characterLevel = (character == null) ? -1 : character.getProduce();
			GameObject	obj = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
			GameObject	card = null;

			foreach (GameObject go in _resourceList)
                DestroyImmediate(go);
            _resourceList.Clear();

			Transform	slotTransform = null;

			// Each resource entry fills Slot1, Slot2 and so on. Entries above the dungeon's
			// maximum get an empty card. Entries within the maximum show the item, with the drop
			// tooltip attached only outside expeditions.
			for (int i = 0; i < designResourceType._resourceList.Count; ++i)
			{
				slotTransform = subTransform.FindChild("Slot" + (i + 1));

				card = NGUITools.AddChild(slotTransform.gameObject, obj);
				_resourceList.Add(card);

				ItemCard	itemCard = card.GetComponent<ItemCard>();
				itemCard.name = "CardObj";

				Item item = new Item();
				item._designId = designResourceType._resourceList[i]._itemId;
				item._count = designResourceType._resourceList[i]._itemCount;
				item._isCondition = true;

				if (designResourceType._resourceList[i]._stat <= dungeonGrade)
				{
					if (Global.Instance._GameData._expeditionInfo._isExpedition)
						itemCard.setCard(item, BaseCard.CardType.Item_Dungeon, false, null);
					else
						itemCard.setCard(item, BaseCard.CardType.Item_Dungeon, false, _itemDropToolTip);

					// A shown entry whose stat is above the current dungeon level or the
					// character's produce stat is marked prohibited. The dungeon-level hint takes
					// precedence over the character hint. Example: stat 3 with dungeon level 2
					// flags a dungeon level-up; stat 3 with dungeon level 4 and produce 2 flags
					// the character need of 3.
					if (designResourceType._resourceList[i]._stat > dungeonLevel ||
							designResourceType._resourceList[i]._stat > characterLevel)
					{
						
						itemCard.setProhibition(true);

						if (designResourceType._resourceList[i]._stat > dungeonLevel)
						{
							itemCard.setDungeonLevelUp(true);
						}
						else
						{
							itemCard.setDungeonLevelUp(false);
							
							if (designResourceType._resourceList[i]._stat > characterLevel)
								itemCard.setCharacterProduce(true, designResourceType._resourceList[i]._stat);
							else
								itemCard.setCharacterProduce(true, -1);
						}
					}
				}
				else
				{
					itemCard.setCard(null, BaseCard.CardType.Item_Dungeon, false, null);
				}
			}

			// 유물
			subTransform = _productionForm.FindChild("Relic");

			DesignRelicType designRelicType = TableManager.Instance.GetRelicType(_designDungeon._relicType);

			label = subTransform.FindChild("Type").FindChild("Label").GetComponent<UILabel>();
			label.text = TableManager.String(designRelicType._name);
            										
			label = subTransform.FindChild("Desc").GetComponent<UILabel>();
			label.text = TableManager.String(designRelicType._description);

			subTransform = subTransform.FindChild("Grid");

			// Relics follow the same rules as resources, but use the relic level and maximum and
			// the character's excavate stat, and pass false as the first argument of
			// setCharacterProduce where resources pass true.
			dungeonLevel = _dungeon.GetRelic();
			dungeonGrade = _dungeon.GetMaxRelic();
			characterLevel = (character == null) ? -1 : character.getExcavate();

			foreach (GameObject go in _relicList)
				DestroyImmediate(go);
			_relicList.Clear();

			for (int i = 0; i < designRelicType._relicList.Count; ++i)
			{
				slotTransform = subTransform.FindChild("Slot" + (i + 1));
				
				card = NGUITools.AddChild(slotTransform.gameObject, obj);
				_relicList.Add(card);

				ItemCard itemCard = card.GetComponent<ItemCard>();
				itemCard.name = "CardObj";
										
				Item item = new Item();
				item._designId = designRelicType._relicList[i]._itemId;
				item._count = designRelicType._relicList[i]._itemCount;
				item._isCondition = true;

				if (designRelicType._relicList[i]._stat <= dungeonGrade)
				{
					if (Global.Instance._GameData._expeditionInfo._isExpedition)
						itemCard.setCard(item, BaseCard.CardType.Item_Dungeon, false, null);
					else
						itemCard.setCard(item, BaseCard.CardType.Item_Dungeon, false, _itemDropToolTip);

					if (designRelicType._relicList[i]._stat > dungeonLevel ||
							designRelicType._relicList[i]._stat > characterLevel)
					{
						itemCard.setProhibition(true);

						if (designRelicType._relicList[i]._stat > dungeonLevel)
						{
							itemCard.setDungeonLevelUp(true);
						}
						else
						{
							itemCard.setDungeonLevelUp(false);

							if (designRelicType._relicList[i]._stat > characterLevel)
								itemCard.setCharacterProduce(false, designRelicType._relicList[i]._stat);
							else
								itemCard.setCharacterProduce(false, -1);
						}
					}
				}
				else
				{
					itemCard.setCard(null, BaseCard.CardType.Item_Dungeon, false, null);
				}
			}

			// reserves
			subTransform = _productionForm.Find("LimitGuage");
			// The reserves gauge appears only for designs with reserves. Its ratio is remain over
			// limit, shown as a truncated percent; example: 30 / 120 gives 0.25 and 25. The
			// production tab's warning icon shows when the reserves are empty.
			if (_designDungeon._reserves > 0)
			{
				subTransform.gameObject.SetActive(true);

				float value = _dungeon._reservesRemain / (float)_dungeon._reservesLimit;

				label = subTransform.Find("LimitLabel").GetComponent<UILabel>();
				label.text = string.Format(TableManager.String(52094), (int)(value * 100));

				label = subTransform.Find("Label").GetComponent<UILabel>();
				label.text = string.Format("{0} / {1}", _dungeon._reservesRemain, _dungeon._reservesLimit);

				UISlider slider = subTransform.Find("Guage").GetComponent<UISlider>();
				slider.value = value;

				transform.Find("TabProduction").Find("WarningIcon").gameObject.SetActive(_dungeon.EmptyReserves());
			}
			else
			{
				subTransform.gameObject.SetActive(false);
				transform.Find("TabProduction").Find("WarningIcon").gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Refused during an expedition with message 60484 shown at the top for 1 second; otherwise
	/// opens the character assignment popup for this dungeon.
	/// </summary>
	void SelectCharacterCard(UIButton btn)
	{
		if(Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			InstanceMsg.Instance.AddMsg(60484, InstanceMsg.Position.Top, 1.0f);
			return;
		}

		PopupDungeonCharacter popup = PopupManager.Instance.Show<PopupDungeonCharacter>(PopupManager.PopupType.DungeonCharacter);
		popup.InitPopup(_dungeon, false);
	}
	/// <summary>
	/// Refused during an expedition the same way; otherwise opens the monster assignment popup for
	/// this dungeon.
	/// </summary>
	void SelectMonsterCard(UIButton btn)
	{
		if(Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			InstanceMsg.Instance.AddMsg(60484, InstanceMsg.Position.Top, 1.0f);
			return;
		}

		PopupDungeonMonster popup = PopupManager.Instance.Show<PopupDungeonMonster>(PopupManager.PopupType.DungeonMonster);
		popup.InitPopup(_dungeon, false);
	}

	// message
	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close"))
		{
			// 몬스터 스파인 켜기
			if(_popupMonster != null)
			    _popupMonster.ShowSpine(true);

			// Closing restores the monster popup's spine first, then reopens the dungeon
			// management list when this popup was opened from it.
			PopupManager.Instance.Close(gameObject);

			if (_isOpenDungeonList == true)
			{
				PopupDungeonManage popup = PopupManager.Instance.Show<PopupDungeonManage>(PopupManager.PopupType.DungeonManage);
				popup.InitPopup();
			}
		}
		else if (btn.transform.parent.gameObject.name.Equals("TabState"))
		{
			ChangeTab(Tab.State);
		}
		else if (btn.transform.parent.gameObject.name.Equals("TabProduction"))
		{
			ChangeTab(Tab.Production);
		}
		else if (btn.gameObject.name.Equals("LevelUp"))
		{
			if(Global.Instance._GameData._expeditionInfo._isExpedition)
			{
				InstanceMsg.Instance.AddMsg(60484, InstanceMsg.Position.Top, 1.0f);
				return;
			}

			PopupDungeonLevelUp popup = PopupManager.Instance.Show<PopupDungeonLevelUp>(PopupManager.PopupType.DungeonLevelUp);
			popup.InitPopup(_dungeon._idx);
		}
		else if (btn.gameObject.name.Equals("Evolution"))		// 던전 진화
		{
			if(Global.Instance._GameData._expeditionInfo._isExpedition)
			{
				InstanceMsg.Instance.AddMsg(60484, InstanceMsg.Position.Top, 1.0f);
				return;
			}

			PopupDungeonRemodel popup = PopupManager.Instance.Show<PopupDungeonRemodel>(PopupManager.PopupType.DungeonRemodel);
			popup.InitPopup(_dungeon._idx);
		}
		else if (btn.gameObject.name.Equals("Delete"))
		{
			if(Global.Instance._GameData._expeditionInfo._isExpedition)
			{
				InstanceMsg.Instance.AddMsg(60484, InstanceMsg.Position.Top, 1.0f);
				return;
			}

			PopupDungeonDelete popup = PopupManager.Instance.Show<PopupDungeonDelete>(PopupManager.PopupType.DungeonDelete);
			popup.InitPopup(_dungeon._idx);
		}
		else if (btn.gameObject.name.Equals("InfoBtn"))
		{
			PopupDungeonVisitorInfo popup = PopupManager.Instance.Show<PopupDungeonVisitorInfo>(PopupManager.PopupType.DungeonVisitorInfo);
			popup.InitPopup(_dungeon._idx);
		}
	}
}
