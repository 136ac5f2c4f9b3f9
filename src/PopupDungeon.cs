/*
 * Shows the details popup for one owned dungeon: its header (icon, name, grade, type, attribute,
 * level and stat star gauges) and two tab forms. The State form shows the three monster slots with
 * spine previews, adjusted stat bars and a state rating computed from total stat against dungeon
 * size. The Production form shows the assigned character and the resource and relic drop cards,
 * with reasons for any locked card. InitPopup must run first: it resolves the dungeon data, builds
 * the reusable cards once, fills both tabs and then switches to the requested one. Button presses
 * arrive through Message or through the card callbacks registered by method name.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupDungeon : PopupBase
{
	/// <summary>
	/// Size is not a real tab. It is the count of tabs and is also the value _curTab holds before
	/// any tab has been chosen.
	/// </summary>
	public enum Tab
	{					
		State		= 0,
		Production,
		
		Size,
	}
	
	private Dungeon					_dungeon						= null;
	private DesignDungeon			_designDungeon					= null; 
	private DesignDungeonGrade		_designDungeonGrade				= null;
	/// <summary>
	/// When set, closing this popup reopens the dungeon management list.
	/// </summary>
	public bool						_isOpenDungeonList				= false;

	public Tab						_curTab							= Tab.Size;
	
	private Transform				_stateForm						= null;
	private Transform				_productionForm					= null;

	private List<MonsterCard>		_monsterCard					= new List<MonsterCard>();
	private	CharacterCard			_characterCard					= null;
	
	/// <summary>
	/// The format fields start empty. On first use each one stores the label's designed text as a
	/// template, because that text is overwritten with the formatted value right after.
	/// </summary>
	private string					_formatDemand					= string.Empty;
	/// <summary>
	/// Slots 0 to 2 hold the bar templates for the three monster slots, and slot 3 holds the
	/// template for the dungeon style bar.
	/// </summary>
	private string[]				_formatBar						= new string[4];
	/// <summary>
	/// These lists track the item cards spawned into the Production grids, so the next refresh can
	/// destroy them before rebuilding.
	/// </summary>
	private List<GameObject>		_resourceList					= new List<GameObject>();
	private List<GameObject>		_relicList						= new List<GameObject>();
	
	private ItemCardDropToolTip		_itemDropToolTip				= null;
	private SkillCardToolTip		_skillToolTip					= null;
	private	PopupMonster			_popupMonster					= null;
	
	/// <summary>
	/// Resolves the dungeon by its inventory index. The dungeon and its design and grade rows must
	/// exist, because they are dereferenced without checks. The method can run again on the same
	/// popup; the character card and monster cards are created only on the first call and reused
	/// afterwards.
	/// </summary>
	public void InitPopup(long dungeonIdx, bool isOpenDungeonList, Tab tab = Tab.State)
	{
		_dungeon 					= Global.Instance.GetInventory().GetDungeon(dungeonIdx);
		_designDungeon				= _dungeon.GetDesignDungeon();
		_designDungeonGrade			= _designDungeon.GetDesignDungeonGrade();
		_isOpenDungeonList			= isOpenDungeonList;

		UISprite			sprite			= null;
		UILabel				label			= null;
		
		// 던전 정보
		sprite						= transform.FindChild("DungeonIcon").GetComponent<UISprite>();
		_designDungeon.SetDungeonIcon(sprite);
		
		label						= transform.FindChild("Name").GetComponent<UILabel>();
		label.text					= TableManager.String(_designDungeon._name);
		
		label						= transform.FindChild("Grade").GetComponent<UILabel>();
		label.text					= TableManager.String(_designDungeonGrade._name);
		
		label						= transform.FindChild("Type").GetComponent<UILabel>();
		label.text					= _designDungeon._dungeonType.ToString();

		sprite						= transform.FindChild("Attribute").FindChild("Icon").GetComponent<UISprite>();
		sprite.spriteName			= _designDungeon.GetAttributeSpriteName();

		UpdateDungeonInfo();
		
		// 폼
		_stateForm					= transform.FindChild("State");
		_productionForm				= transform.FindChild("Production");

		// 캐릭터 카드
		GameObject		cardPrefab		= null;
		GameObject		card			= null;
		
		// The card's click is bound to SelectCharacterCard by method name, so renaming that method
		// breaks the binding.
		if(null == _characterCard)
		{
			cardPrefab					= ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");

			Transform	character			= _productionForm.FindChild("Character");
			Transform	characterCard		= character.FindChild("Card");
			
			card						= NGUITools.AddChild(characterCard.gameObject, cardPrefab);
			_characterCard				= card.GetComponent<CharacterCard>();
			
			SceneDirector.BuildButtonMessage(card, this, "SelectCharacterCard");
		}

		// 스테이트
		cardPrefab				= ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
		MonsterCard	monsterCard	= null;
		
		Transform	monsterState			= _stateForm.FindChild("MonsterState");
		
		// Exactly three monster cards are created, under children named Monster1 to Monster3.
		// UpdateTab indexes _monsterCard 0 to 2 by the same slot order.
		if(1 > _monsterCard.Count)
		{
			for (int i = 0; i < 3; i++)
			{
				card						= NGUITools.AddChild(monsterState.FindChild("Monster" + (i + 1)).FindChild("Card").gameObject, cardPrefab);
				monsterCard					= card.GetComponent<MonsterCard>();
				
				SceneDirector.BuildButtonMessage(card, this, "SelectMonsterCard");
				_monsterCard.Add(monsterCard);
			}
		}
		
		// Adding the dungeon panel depth plus 5 to each tooltip's depth makes the tooltips draw
		// above this popup.
		_itemDropToolTip = gameObject.AddComponent<ItemCardDropToolTip>();
		_itemDropToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth+5;
		
		_skillToolTip = gameObject.AddComponent<SkillCardToolTip>();
		_skillToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth+5;

		// 탭 업데이트
		UpdateTab(Tab.State);
		// Both forms are filled here, even though ChangeTab then refreshes the chosen tab again.
		// This way the markers on the tab buttons, such as the production tab's NoCharacter and
		// WarningIcon, are correct whichever tab opens.
		UpdateTab(Tab.Production);
		
		ChangeTab(tab);
		
		if (false == Tutorial.IsTutorialComplete(DesignTutorial.Group.Dungeon))
		{
			Tutorial.SendTutorial(DesignTutorial.Group.Dungeon);
		}
		
		if (false == Tutorial.IsTutorialComplete(DesignTutorial.Group.DungeonManage))
		{
			Tutorial.CheckTutorial(DesignTutorial.Group.DungeonManage);
		}

		// The extend tutorial is checked only once the player owns at least six dungeons.
		if (false == Tutorial.IsTutorialComplete(DesignTutorial.Group.ExtendDungeon))
		{
			if(Global.Instance._GameData._inventory.GetDungeonCount() >= 6)
			{
				Tutorial.CheckTutorial(DesignTutorial.Group.ExtendDungeon);
			}
			
		}

		UpdateExtendAble();
		UpdateEvolutionAble();
		
		UpdateDungeonSkill();
		
		// The monster popup's spine is hidden while this popup is open. The Close branch of
		// Message shows it again.
		_popupMonster = PopupManager.Instance.GetPopupScript<PopupMonster>(PopupManager.PopupType.Monster);
		
		if( _popupMonster != null )
			_popupMonster.ShowSpine(false);
	}
		
	/// <summary>
	/// Lights the New marker on the LevelUp button when the next extend level has a design row and
	/// the inventory holds every required item count. Example: a requirement of 5 of one item with
	/// 4 in stock leaves the marker off. An active expedition always turns the marker off.
	/// </summary>
	private void UpdateExtendAble()
	{
		bool			isAble			= true;
		// A null row for _extend + 1 means there is no next level, so the check fails.
		DesignDungeonExtend designDungeonExtend = _designDungeon.GetDesignDungeonExtend(_dungeon._extend +1);
		if(designDungeonExtend!=null)
		{
			foreach(KeyValuePair<int,int> item in designDungeonExtend._needItemList)
			{
				if(item.Value > Global.Instance.GetInventory().GetItemCount(item.Key))
				{
					isAble = false;
					break;
				}
			}
		}else
		{
			isAble = false;
		}
		
		if(Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			isAble = false;	
		}
		
		if(isAble)
		{
			transform.FindChild("LevelUp").FindChild("New").gameObject.SetActive(true);
		}else
		{
			transform.FindChild("LevelUp").FindChild("New").gameObject.SetActive(false);
		}
	}
	
	// 던전 적용 스킬 보이기
	private void UpdateDungeonSkill()
	{
		// Clears the skill cards under the buff grid. When the grid then has no children, the
		// whole DungeonBuff block is hidden; otherwise the grid is laid out again.
		Transform	skillList	= transform.FindChild("State").FindChild("MonsterState").FindChild("DungeonBuff");
		UIGrid		skillPos	= skillList.FindChild("SkillCardPosition").FindChild("Grid").GetComponent<UIGrid>();
		
		Util.RemoveChild(skillPos.transform, true);
		
		if(skillPos.transform.childCount < 1)
			skillList.gameObject.SetActive(false);
		else
			skillPos.Reposition();
	}

	/// <summary>
	/// Static form of the extend check for a dungeon chosen by index. It uses the same rules but
	/// returns the result instead of touching the UI, so callers can test a dungeon without opening
	/// this popup.
	/// </summary>
	public static bool UpdateExtendAble(long idx)
	{
		Dungeon dungeon = Global.Instance._GameData._inventory.GetDungeon(idx);
		DesignDungeon designDungeon = dungeon.GetDesignDungeon();
		bool isAble = true;
		DesignDungeonExtend designDungeonExtend = designDungeon.GetDesignDungeonExtend(dungeon._extend +1);
		if(designDungeonExtend!=null)
		{
			foreach(KeyValuePair<int,int> item in designDungeonExtend._needItemList)
			{
				if(item.Value > Global.Instance.GetInventory().GetItemCount(item.Key))
				{
					isAble = false;
					break;
				}
			}
		}else
		{
			isAble = false;
		}
		
		if(Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			isAble = false;	
		}
		
		return isAble;
	}
	
	/// <summary>
	/// Lights the Evolution button's New marker when a remodel target can be afforded. Targets that
	/// the table cannot resolve are skipped. The first target that passes the honor, industry and
	/// item checks ends the search with true.
	/// </summary>
	private void UpdateEvolutionAble()
	{
		bool	isAble				= false;

		foreach(int designDung in _designDungeon._canRemodelingDungeonIdList)
		{
			DesignDungeon	remodelingDungeon	= TableManager.Instance.GetDungeon(designDung);
			
			if (null == remodelingDungeon)
			{
				continue;
			}
			
			// isAble is set to true for each target that resolves and is cleared by any failing
			// check. A failing honor or industry check breaks out of the outer loop with false. A
			// failing item check only leaves the inner loop, so the search moves on to the next
			// target.
			isAble						= true;

			// 명성도
			if (0 < remodelingDungeon._needHonor)
			{
				// The honor rank is looked up from the player's honor points, and its index is
				// compared with the target's required honor index.
				DesignHonor	honor	= TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
				if(honor._index < remodelingDungeon._needHonor)
				{
					isAble = false;
					break;
				}
			}
			
			// 진행업적
			if (0 < remodelingDungeon._needIndustryType)
			{
				// The industry must exist, be enabled and have reached the required level.
				Industry	industry	= Global.Instance.GetInventory().GetIndustry(remodelingDungeon._needIndustryType);
				if( null == industry || false == industry._isEnable || remodelingDungeon._needIndustryValue > industry._level)
				{
					isAble = false;
					break;
				}
			}
			
			// 재료아이템
			foreach (KeyValuePair<int, int> item in remodelingDungeon._needRemodelingItemList)
			{
				if ( item.Value > Global.Instance.GetInventory().GetItemCount(item.Key))
				{
					isAble = false;
					break;
				}
			}
			
			if(isAble)
			{
				break;
			}
		}
		
		// An active expedition overrides every result found above.
		if(Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			isAble = false;	
		}
		
		transform.FindChild("Evolution").FindChild("New").gameObject.SetActive(isAble);
	}

	/// <summary>
	/// Static form of the evolution check for a dungeon chosen by index. It follows the same loop
	/// and break rules as the instance method and returns the result.
	/// </summary>
	public static bool UpdateEvolutionAble(long idx)
	{
		Dungeon dungeon = Global.Instance._GameData._inventory.GetDungeon(idx);
		DesignDungeon designDungeon = dungeon.GetDesignDungeon();
		bool isAble = false;
		foreach(int designDung in designDungeon._canRemodelingDungeonIdList)
		{
			DesignDungeon	remodelingDungeon	= TableManager.Instance.GetDungeon(designDung);
			
			if (null == remodelingDungeon)
			{
				continue;
			}
			
			isAble = true;
			
			// 명성도
			if (0 < remodelingDungeon._needHonor)
			{
				DesignHonor	honor	= TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);
				if(honor._index < remodelingDungeon._needHonor)
				{
					isAble = false;
					break;
				}
			}
			
			// 진행업적
			if (0 < remodelingDungeon._needIndustryType)
			{
				Industry	industry	= Global.Instance.GetInventory().GetIndustry(remodelingDungeon._needIndustryType);
				if( null == industry || false == industry._isEnable || remodelingDungeon._needIndustryValue > industry._level)
				{
					isAble = false;
					break;
				}
			}
			
			// 재료아이템
			foreach (KeyValuePair<int, int> item in remodelingDungeon._needRemodelingItemList)
			{
				if ( item.Value > Global.Instance.GetInventory().GetItemCount(item.Key))
				{
					isAble = false;
					break;
				}
			}
			
			if(isAble)
			{
				break;
			}
		}
		
		if(Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			isAble = false;	
		}
		return isAble;
	}
	
	
	
	// 던전 정보 업데이트
	private void UpdateDungeonInfo()
	{	
		GameObject levelUp = transform.FindChild("LevelUp").gameObject;
		GameObject evolution = transform.FindChild("Evolution").gameObject;
		UILabel label = null;
		label						= transform.FindChild("Level").GetComponent<UILabel>();
		
		// Only dungeons whose design has an extend item type show an "extend / max" level and the
		// LevelUp button. Other dungeons show a fixed table string instead.
		if(_designDungeon._needExtendItemType > 0)
		{	
			label.text = string.Format("{0} / {1}", _dungeon._extend.ToString(), _designDungeonGrade._maxExtend);
			levelUp.SetActive(true);
		}else
		{
			levelUp.SetActive(false);
			label.text = TableManager.String(52093);
		}
		
		// The Evolution button is shown whenever the design lists any remodel targets, whether or
		// not they are affordable.
		if(_designDungeon._canRemodelingDungeonIdList.Count > 0)
		{
			evolution.SetActive(true);
		}else
		{
			evolution.SetActive(false);
		}
		
		// Each gauge receives the current extend level, the grade's max extend, and a base and
		// growth value for its stat.
		StarGauge starGauge = transform.FindChild("Size").FindChild("Gauge").GetComponent<StarGauge>();		
		starGauge.SetGauge(DesignDungeonStat.StatType.Size, _dungeon._extend, _designDungeonGrade._maxExtend, _designDungeon._size, _designDungeon._growSize);
		
		starGauge = transform.FindChild("Style").FindChild("Gauge").GetComponent<StarGauge>();
		starGauge.SetGauge(DesignDungeonStat.StatType.Style, _dungeon._extend, _designDungeonGrade._maxExtend, _designDungeon._style, _designDungeon._growStyle);
		
		starGauge = transform.FindChild("Resource").FindChild("Gauge").GetComponent<StarGauge>();
		starGauge.SetGauge(DesignDungeonStat.StatType.Resource, _dungeon._extend, _designDungeonGrade._maxExtend, _designDungeon._resource, _designDungeon._growResource);
		
		starGauge = transform.FindChild("Relic").FindChild("Gauge").GetComponent<StarGauge>();
		starGauge.SetGauge(DesignDungeonStat.StatType.Relic, _dungeon._extend, _designDungeonGrade._maxExtend, _designDungeon._relic, _designDungeon._growRelic);
	}

	/// <summary>
	/// Only State shows the state form. Any other value, including Size, shows the production form.
	/// The On and Off sprites of the two tab buttons are swapped to match, and the newly shown tab
	/// is refreshed.
	/// </summary>
	public void ChangeTab(Tab tab)
	{
		_curTab = tab;
		
		_stateForm.gameObject.SetActive(tab == Tab.State);
		transform.FindChild("TabState").FindChild("On").gameObject.SetActive(tab == Tab.State);
		transform.FindChild("TabState").FindChild("Off").gameObject.SetActive(tab != Tab.State);
		
		_productionForm.gameObject.SetActive(tab != Tab.State);
		transform.FindChild("TabProduction").FindChild("On").gameObject.SetActive(tab != Tab.State);
		transform.FindChild("TabProduction").FindChild("Off").gameObject.SetActive(tab == Tab.State);
		
		Log.Normal("ChageTab - " + _curTab.ToString());
		
		UpdateTab(_curTab);
	}
	
	/// <summary>
	/// Rebuilds the contents of one tab form from the current dungeon, inventory and tables. It can
	/// run repeatedly; spawned spines and item cards are cleared before new ones are added.
	/// </summary>
	private void UpdateTab(Tab tab)
	{
		UISprite			sprite			= null;
		UILabel				label			= null;
		Transform			form			= null;
		
		Log.Normal("UpdateTab - " + tab.ToString());
		
		if (Tab.State == tab)
		{
			form						= _stateForm.FindChild("State");
			
			Transform				monsterState		= _stateForm.FindChild("MonsterState");
			// The list holds the three slot ids in slot order. Slots without a monster fail the
			// inventory lookup and are skipped, or shown as empty.
			List<long>				monster				= new List<long>();
			monster.Add(_dungeon._monSlot1);
			monster.Add(_dungeon._monSlot2);
			monster.Add(_dungeon._monSlot3);
			
			int						totalStat			= 0;
			int[]					stat				= new int[monster.Count];
			int						maxStat				= 0;
			Monster					monsterData			= null;
			DesignMonster			stateMonster		= null;
			DesignMonsterConditionPenalty[]	penalty		= new DesignMonsterConditionPenalty[monster.Count];
			UIProgressBar			bar					= null;

			// 몬스터
			Transform monsterPos			= form.FindChild("MonsterPosition");
			GameObject monsterSpinePrefab	= ResManager.GetObject("SpineData/", "Prefab_ObjectSpine");
			ObjectSpine spine				= null;
			UILabel actionDesc				= form.FindChild("StateDesc").GetComponent<UILabel>();
			
			// 몬스터 스파인 셋팅
			for (int i = 0; i < monster.Count; i++)
			{
				// Each MonsterPosition child is emptied before a spine is added, so repeated
				// refreshes do not stack spines. This relies on the children being ordered to
				// match the slots.
				Util.RemoveChild(monsterPos.GetChild(i), true);
				monsterData		= Global.Instance.GetInventory().GetMonsterData(monster[i]);
				
				if (null == monsterData)
				{
					continue;
				}
				
				stateMonster							= monsterData.getDesignData();
				spine									= NGUITools.AddChild(monsterPos.GetChild(i).gameObject, monsterSpinePrefab).GetComponent<ObjectSpine>();
				spine.Init(stateMonster._spineFolder, stateMonster._spineData, ObjectSpine.Animation.idle, actionDesc);
				
				spine.gameObject.AddComponent<PopupDungeonMonsterSpine>();
			}
			
			
			// 스탯계산
			for (int i = 0; i < monster.Count; i++)
			{
				// stat[i] starts at 0, so an empty slot adds nothing to the total.
				stat[i]		= 0;
				monsterData	= Global.Instance.GetInventory().GetMonsterData(monster[i]);
				if (null == monsterData)
				{
					continue;
				}
				
				penalty[i]				= monsterData.GetDesignMonsterConditionPenalty(_dungeon);
				stateMonster			= monsterData.getDesignData();
				stat[i]					= stateMonster._maxAdventurerValue;
				if(Global.Instance._GameData._inventory.isPopularMonster(stateMonster._index))
				{
					stat[i]					+= stateMonster._maxAdventurerPopularValue;
				}
				// The penalty is scaled so that 10000 means 100%. Example: a base of 200 plus a
				// popular bonus of 50 gives 250, and a penalty of 8000 gives 250 * 8000 / 10000 =
				// 200; adding 0.005 and truncating keeps 200.
				stat[i]					= (int)Math.Truncate(stat[i] * penalty[i]._penalty / 10000d + 0.005d);
				totalStat				+= stat[i];

				if (maxStat < stat[i])
				{
					maxStat				= stat[i];
				}
			}

			// 스타일
			int			style			= _dungeon.GetStyle();
			// The dungeon's style counts toward the total and toward the largest bar value, just
			// like a monster's stat.
			totalStat					+= style;

			if (maxStat < style)
			{
				maxStat					= style;
			}

			// Bars are scaled against 1.3 times the largest value, so the largest bar is never
			// full. Example: a largest value of 200 gives 260, and that bar fills 200 / 260, about
			// 0.77.
			maxStat						= (int)(maxStat * 1.3); 
			
			bar							= form.FindChild("Dungeon").GetComponent<UIProgressBar>();
			bar.value					= (float)style / maxStat;
			label						= bar.transform.FindChild("Label").GetComponent<UILabel>();
			
			if (string.IsNullOrEmpty(_formatBar[3]))
			{
				_formatBar[3]			= label.text;
			}
			
			label.text					= string.Format(_formatBar[3], style.ToString());
			
			// 몬스터
			int		totalMonsterCnt		= 0;
			for (int i = 0; i < monster.Count; i++)
			{
				monsterData				= Global.Instance.GetInventory().GetMonsterData(monster[i]);
				bar						= form.FindChild("Monster" + (i + 1)).GetComponent<UIProgressBar>();
				// The card is set even when monsterData is null, which gives an empty slot its
				// empty-card look.
				_monsterCard[i].setCard(monsterData, BaseCard.CardType.Monster_Dungeon);
								
				if (null != monsterData)
				{					
					totalMonsterCnt++;
					stateMonster		= monsterData.getDesignData();

					bar.gameObject.SetActive(true);
					bar.value			= (float)stat[i] / maxStat;
					label				= bar.transform.FindChild("Name").GetComponent<UILabel>();
					label.text			= TableManager.String(stateMonster._name);

					label				= bar.transform.FindChild("Label").GetComponent<UILabel>();
					if (string.IsNullOrEmpty(_formatBar[i]))
					{
						_formatBar[i]	= label.text;
					}
					label.text			= string.Format(_formatBar[i], stat[i].ToString());
					
					// 몬스터 조건 
					sprite				= monsterState.FindChild("Monster" + (i + 1)).FindChild("ConditionIcon").GetComponent<UISprite>();
					sprite.enabled		= true;
					sprite.atlas		= ResManager.GetAtlas(penalty[i]._folder, penalty[i]._atlas);
					sprite.spriteName	= penalty[i]._image;

					label				= monsterState.FindChild("Monster" + (i + 1)).FindChild("Condition").GetComponent<UILabel>();
					label.text			= TableManager.String(penalty[i]._name);

					sprite				= monsterState.FindChild("Monster" + (i + 1)).FindChild("Background").GetComponent<UISprite>();
					sprite.enabled		= true;
					sprite.spriteName	= penalty[i].getCard();
					
					sprite				= monsterState.FindChild("Monster" + (i + 1)).FindChild("Background").FindChild("Tap").GetComponent<UISprite>();
					sprite.enabled		= true;
					sprite.spriteName	= penalty[i]._tabImage;
				}
				else
				{
					bar.gameObject.SetActive(false);	
					
					sprite				= monsterState.FindChild("Monster" + (i + 1)).FindChild("ConditionIcon").GetComponent<UISprite>();
					sprite.enabled		= false;
					
					label				= monsterState.FindChild("Monster" + (i + 1)).FindChild("Condition").GetComponent<UILabel>();
					label.text			= string.Empty;
					
					sprite				= monsterState.FindChild("Monster" + (i + 1)).FindChild("Background").GetComponent<UISprite>();
					sprite.enabled		= false;

					sprite				= monsterState.FindChild("Monster" + (i + 1)).FindChild("Background").FindChild("Tap").GetComponent<UISprite>();
					sprite.enabled		= false;
				}
			}

			// 총합 체크
			int			size			= _dungeon.GetSize();			
			// The state rating is the total stat as a percentage of dungeon size, truncated.
			// Example: a total of 450 with size 500 gives 90, which selects the dungeon state row.
			int			monsterStyleRate		= (int)(Math.Truncate((double)totalStat / size * 100 + 0.005d));
			DesignDungeonState	stateDesign		= TableManager.Instance.GetDungeonState(monsterStyleRate);

			label						= form.FindChild("State").GetComponent<UILabel>();
			label.text					= TableManager.String(stateDesign._name);
			
			// 스테이트 아이콘
			Transform	StateImg	= form.FindChild("StateImg");
			Util.ActiveChild(StateImg, false);

			// Every state icon is hidden first. With no monsters placed, state rows 2 and 3 show a
			// child with a "_1" suffix in place of the usual StateN icon.
			if (totalMonsterCnt < 1 && (stateDesign._index == 2 || stateDesign._index == 3))
			{
				StateImg.FindChild("State" + stateDesign._index + "_1").gameObject.SetActive(true);
			}
			else
			{
				StateImg.FindChild("State" + stateDesign._index).gameObject.SetActive(true);
			}
			
			label						= form.FindChild("StateDesc").GetComponent<UILabel>();
			label.text					= TableManager.String(stateDesign._desctiption);

			// 수요/크기
			label						= form.FindChild("Demand").GetComponent<UILabel>();
			// The Demand label's designed text is used as a two-value template, filled with the
			// total stat and the dungeon size.
			if (string.IsNullOrEmpty(_formatDemand))
			{
				_formatDemand			= label.text;
			}
			
			label.text					= string.Format(_formatDemand, totalStat, size);
		}
		else if (Tab.Production == tab)
		{
// 캐릭터
			form						= _productionForm.FindChild("Character");
			// Only the first character slot is read. A null character blanks the three stat labels
			// and enables the NoCharacter marker on the production tab button.
			Character character			= Global.Instance.GetInventory().GetCharacterData(_dungeon._charSlot1);
			transform.FindChild("TabProduction").FindChild("Off").FindChild("NoCharacter").gameObject.SetActive(character == null);			
			
			// 카드
			_characterCard.setCard(character, BaseCard.CardType.Character_Dungeon_Selected);
			
			// 캐릭터 스탯
			label						= form.FindChild("Stat1").GetComponent<UILabel>();
			label.text					= (character == null ? string.Empty : character.getProduce().ToString());
			label						= form.FindChild("Stat2").GetComponent<UILabel>();
			label.text					= (character == null ? string.Empty : character.getExcavate().ToString());
			label						= form.FindChild("Stat3").GetComponent<UILabel>();
			label.text					= (character == null ? string.Empty : character.getTransport().ToString());

			// 자원아이템
			form						= _productionForm.FindChild("Resource");
			DesignResourceType resourceType				= TableManager.Instance.GetResourceType(_designDungeon._resourceType);
			label						= form.FindChild("Type").FindChild("Label").GetComponent<UILabel>();
			label.text					= (resourceType == null ? string.Empty : TableManager.String(resourceType._name));
			label						= form.FindChild("Desc").GetComponent<UILabel>();
			label.text					= (resourceType == null ? string.Empty : TableManager.String(resourceType._description));

			form						= form.FindChild("Grid");
			
			int resource				= _dungeon.GetResource();
			int maxResource				= _dungeon.GetMaxResource();
			// This reads as "character is not null". Without a character, produce is -1, so every
			// entry with a stat of 0 or more is locked for lack of a producer.
			int produce					= (character == null == false ? character.getProduce() : -1);
			
			// Cards from the previous refresh are destroyed immediately, so the new cards can take
			// the same slots in this frame.
			foreach(GameObject item in _resourceList)
			{
				GameObject.DestroyImmediate(item);
			}
			_resourceList.Clear();
			
			GameObject		itemPrefab		= ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
			Transform		resourceSlot	= null;
			if(resourceType!=null)
			{
				// Entry i goes into the grid child SlotN, where N is i + 1, so the grid needs a
				// slot for every entry in the resource type's list.
				for(int i=0; i<resourceType._resourceList.Count; ++i)
				{
					resourceSlot			= form.FindChild("Slot"+(i+1));
					GameObject testObj = NGUITools.AddChild(resourceSlot.gameObject, itemPrefab);
					_resourceList.Add(testObj);
					ItemCard itemPiece		= testObj.GetComponent<ItemCard>();
					itemPiece.name			= "CardObj";
					
					Item item				= new Item();
					item._designId			= resourceType._resourceList[i]._itemId;
					item._count				= resourceType._resourceList[i]._itemCount;
					item._isCondition		= true;
					
					// Entries whose stat is above the dungeon's maximum resource show an empty
					// card. Entries within the maximum show the item, with the drop tooltip
					// attached only when no expedition is active.
					if(resourceType._resourceList[i]._stat <= maxResource)
					{
						if(Global.Instance._GameData._expeditionInfo._isExpedition)
						{
							itemPiece.setCard(item, BaseCard.CardType.Item_Dungeon);	
						}else
						{
							itemPiece.setCard(item, BaseCard.CardType.Item_Dungeon,  false, _itemDropToolTip);
						}						
						
						// A shown entry is locked when its stat is above either the dungeon's
						// current resource value or the character's produce. A shortfall in the
						// dungeon is flagged as a level-up need first; otherwise the character's
						// shortfall is flagged with the required stat.
						if(resourceType._resourceList[i]._stat > resource || resourceType._resourceList[i]._stat > produce)
						{
							itemPiece.setProhibition(true);						
														
							if(resourceType._resourceList[i]._stat > resource)
							{
								itemPiece.setDungeonLevelUp(true);								
							}else
							{
								itemPiece.setDungeonLevelUp(false);
								if(resourceType._resourceList[i]._stat > produce)
								{
									itemPiece.setCharacterProduce(true, resourceType._resourceList[i]._stat);									
								}else
								{
									itemPiece.setCharacterProduce(true, -1);
								}
							}
						}						
					}
					else
					{
						itemPiece.setCard(null, BaseCard.CardType.Item_Dungeon);
					}
				}
			}
			
			// 유물아이템
			form						= _productionForm.FindChild("Relic");
			DesignRelicType relicType					= TableManager.Instance.GetRelicType(_designDungeon._relicType);
			label						= form.FindChild("Type").FindChild("Label").GetComponent<UILabel>();
			label.text					= (relicType == null ? string.Empty : TableManager.String(relicType._name));
			label						= form.FindChild("Desc").GetComponent<UILabel>();
			label.text					= (relicType == null ? string.Empty : TableManager.String(relicType._description));
			
			form						= form.FindChild("Grid");
			resource					= _dungeon.GetRelic();
			maxResource					= _dungeon.GetMaxRelic();
			// The relic grid follows the same rules as the resource grid, but compares against the
			// relic values and the character's excavate stat. It passes false as the first
			// setCharacterProduce argument, where resources pass true.
			produce						= (character == null == false ? character.getExcavate() : -1);
			
			foreach(GameObject item in _relicList)
			{
				GameObject.DestroyImmediate(item);
			}
			_relicList.Clear();
			
			if(relicType != null)
			{
				for(int i=0; i<relicType._relicList.Count; ++i)
				{				
					resourceSlot			= form.FindChild("Slot"+(i+1));
					GameObject testObj = NGUITools.AddChild(resourceSlot.gameObject, itemPrefab);
					_relicList.Add(testObj);
					ItemCard itemPiece		= testObj.GetComponent<ItemCard>();
					itemPiece.name			= "CardObj";
					
					Item item			= new Item();
					item._designId		= relicType._relicList[i]._itemId;
					item._count			= relicType._relicList[i]._itemCount;
					item._isCondition	= true;
						
					if(relicType._relicList[i]._stat <= maxResource)
					{
						if(Global.Instance._GameData._expeditionInfo._isExpedition)
						{
							itemPiece.setCard(item, BaseCard.CardType.Item_Dungeon);	
						}else
						{
							itemPiece.setCard(item, BaseCard.CardType.Item_Dungeon,  false, _itemDropToolTip);	
						}
						
						if(relicType._relicList[i]._stat > resource || relicType._relicList[i]._stat > produce)
						{
							itemPiece.setProhibition(true);
							
														
							if(relicType._relicList[i]._stat > resource)
							{
								itemPiece.setDungeonLevelUp(true);								
							}else
							{
								itemPiece.setDungeonLevelUp(false);
								if(relicType._relicList[i]._stat > produce)
								{
									itemPiece.setCharacterProduce(false, relicType._relicList[i]._stat);									
								}else
								{
									itemPiece.setCharacterProduce(false, -1);
								}
							}
						}							
					}
					else
					{
						itemPiece.setCard(null, BaseCard.CardType.Item_Dungeon);
					}
				}
			}			

			GameObject ConnectGauge = _productionForm.Find("LimitGuage").gameObject;
			// 던전 예약(연결)
			if(_designDungeon._reserves > 0)
			{
				ConnectGauge.gameObject.SetActive(true);
				// The gauge shows the remaining reserves as a fraction of the limit. Example: 3 of
				// 8 gives 0.375, shown as 37 percent after the int cast.
				float value = (float)_dungeon._reservesRemain / (float)_dungeon._reservesLimit;
				
				label						= ConnectGauge.transform.Find("LimitLabel").GetComponent<UILabel>();
				label.text				= string.Format(TableManager.String(52094), (int)(value * 100));
				
				label						= ConnectGauge.transform.Find("Label").GetComponent<UILabel>();
				label.text				= string.Format("{0} / {1}", _dungeon._reservesRemain ,_dungeon._reservesLimit);
				
				UISlider slider					= ConnectGauge.transform.Find("Guage").GetComponent<UISlider>();				
				// The production tab's warning icon shows when the dungeon reports empty reserves.
				// It is always hidden for designs without reserves.
				slider.value = value;
				
				// 게이지가 0일때 버튼에 깜빡임 표시
				transform.Find("TabProduction").Find("WarningIcon").gameObject.SetActive(_dungeon.EmptyReserves());
			}else
			{
				ConnectGauge.gameObject.SetActive(false);
				
				// 게이지가 0일때 버튼에 깜빡임 표시
				transform.Find("TabProduction").Find("WarningIcon").gameObject.SetActive(false);
			}
		}
	}

	// 캐릭터 카드
	void SelectCharacterCard(UIButton btn)
	{
		// Character assignment is blocked during an expedition, with an on-screen message instead.
		// The character popup gets this dungeon object directly.
		if(Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			InstanceMsg.Instance.AddMsg(60484, InstanceMsg.Position.Top);
			return;
		}
		
		PopupDungeonCharacter popupObj = PopupManager.Instance.Show<PopupDungeonCharacter>(PopupManager.PopupType.DungeonCharacter, Define.PopupAnimation.Open, true);
		popupObj.InitPopup(_dungeon, false);
	}
	
	// 몬스터 카드
	void SelectMonsterCard(UIButton btn)
	{
		// Any of the three monster cards opens the same monster assignment popup for the dungeon.
		// Which card was pressed is not passed on.
		if(Global.Instance._GameData._expeditionInfo._isExpedition)
		{
			InstanceMsg.Instance.AddMsg(60484, InstanceMsg.Position.Top);
			return;
		}
		
		PopupDungeonMonster popupObj = PopupManager.Instance.Show<PopupDungeonMonster>(PopupManager.PopupType.DungeonMonster, Define.PopupAnimation.Open, true);
		popupObj.InitPopup(_dungeon, false);
	}

	/// <summary>
	/// Buttons are told apart by their object name, or, for the tab buttons, by their parent's
	/// name. Level up, evolution and delete each open a child popup with the dungeon index, and
	/// each is refused during an expedition.
	/// </summary>
	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close"))
		{
			if( _popupMonster != null )
				_popupMonster.ShowSpine(true);
			
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);

			// The dungeon list is reopened only when this popup was opened from it, as recorded in
			// InitPopup.
			if (_isOpenDungeonList)
			{
				PopupDungeonManage popupObj = PopupManager.Instance.Show<PopupDungeonManage>(PopupManager.PopupType.DungeonManage, Define.PopupAnimation.Open, true);
				popupObj.InitPopup();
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
				InstanceMsg.Instance.AddMsg(60484, InstanceMsg.Position.Top);
				return;
			}
			
			PopupDungeonLevelUp popupObj = PopupManager.Instance.Show<PopupDungeonLevelUp>(PopupManager.PopupType.DungeonLevelUp, Define.PopupAnimation.Open, true);
			popupObj.InitPopup(_dungeon._idx);
		}
		else if (btn.gameObject.name.Equals("Evolution"))
		{
			if(Global.Instance._GameData._expeditionInfo._isExpedition)
			{
				InstanceMsg.Instance.AddMsg(60484, InstanceMsg.Position.Top);
				return;
			}
			
			PopupDungeonRemodel popupObj = PopupManager.Instance.Show<PopupDungeonRemodel>(PopupManager.PopupType.DungeonRemodel, Define.PopupAnimation.Open, true);
			popupObj.InitPopup(_dungeon._idx);
		}
		else if (btn.gameObject.name.Equals("Delete"))
		{
			if (Global.Instance._GameData._expeditionInfo._isExpedition)
			{
				InstanceMsg.Instance.AddMsg(60484, InstanceMsg.Position.Top);
				return;
			}
			
			PopupDungeonDelete popupObj = PopupManager.Instance.Show<PopupDungeonDelete>(PopupManager.PopupType.DungeonDelete, Define.PopupAnimation.Open, true);
			popupObj.InitPopup(_dungeon._idx);	
		}
		else if (btn.gameObject.name.Equals("InfoBtn"))
		{
			// The visitor info popup is not blocked during an expedition, unlike the other
			// actions.
			PopupDungeonVisitorInfo popupObj = PopupManager.Instance.Show<PopupDungeonVisitorInfo>(PopupManager.PopupType.DungeonVisitorInfo, Define.PopupAnimation.Open, true);
			popupObj.InitPopup(_dungeon._idx);	
		}
	}
}
