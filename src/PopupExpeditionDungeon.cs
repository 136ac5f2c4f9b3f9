/*
 * Shows the detail view for one expedition dungeon looked up by index. It covers the dungeon's
 * art, name, grade, type and attribute, the player's action points, growth gauges, buff skills,
 * the monsters in its three slots and its visit rewards. InitPopup fills these from game data and
 * then runs the four update methods in a fixed order. UpdateDungeonState must come first, because
 * it sets _designDungeonState, which UpdateRewardInfo reads to mark rewards prohibited. Close can
 * reopen the dungeon list, and Ready hands the occupied slot monsters and the buff skills to the
 * battle popup.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PopupExpeditionDungeon : PopupBase
{
    #region Members08
	private Dungeon _dungeon;
	private DesignDungeon _designDungeon;
	private DesignDungeonGrade _designDungeonGrade;
	private DesignDungeonState _designDungeonState;
	/// <summary>
	/// When true, closing this popup reopens the dungeon list.
	/// </summary>
	public bool _isOpenDungeonList;
	private ItemCardToolTip _itemToolTip = null;
	private SkillCardToolTip _skillToolTip = null;
	#endregion
    #region Methods07
	public void InitPopup(long dungeonIdx, bool isOpenDungeonList = false)
	{
		// The tooltips are added as components so every card built below can share them. Their
		// depth is offset by the panel depth at the end of InitPopup.
		_itemToolTip = this.gameObject.AddComponent<ItemCardToolTip>();
		_skillToolTip = this.gameObject.AddComponent<SkillCardToolTip>();

		_dungeon = Global.Instance._GameData._expeditionInfo.GetDungeon(dungeonIdx);
		_designDungeon = _dungeon.GetDesignDungeon();
		_designDungeonGrade = _designDungeon.GetDesignDungeonGrade();

		//background design
		UISprite background = transform.FindChild("DungeonIcon").GetComponent<UISprite>();
        _designDungeon.SetDungeonIcon(background, null);
        _isOpenDungeonList = isOpenDungeonList;

		UILabel ticket = transform.Find("Ticket").Find("Count").GetComponent<UILabel>();
		ticket.text = string.Format("{0:N0}" , Global.Instance._GameData._actionPoint);

		UILabel name = transform.FindChild("Name").GetComponent<UILabel>();
		name.text = TableManager.String(_designDungeon._name);

		UILabel grade = transform.FindChild("Grade").GetComponent<UILabel>();
		grade.text = TableManager.String(_designDungeonGrade._name);;

		UILabel type = transform.FindChild("Type").GetComponent<UILabel>();
		type.text = _designDungeon._dungeonType.ToString();

		UISprite icon = transform.FindChild("Attribute").FindChild("Icon").GetComponent<UISprite>();
		icon.spriteName = _designDungeon.GetAttributeSpriteName();

		// Order matters: UpdateDungeonState sets _designDungeonState before UpdateRewardInfo reads
		// its visit item count.
		UpdateDungeonState();
		UpdateDungeonInfo();
		UpdateMonsterInfo();
		UpdateRewardInfo();

		// Adds this popup's panel depth to each tooltip's own depth, so the tooltips are layered
		// relative to this panel.
		_itemToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth;
		_skillToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth;
    }
    
	private void UpdateRewardInfo()
	{
		Transform state = transform.Find("State").Find("State");

		UIGrid grid = state.Find("Item").Find("Grid").GetComponent<UIGrid>();

		GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
		// _visitItemTypeList and _visitItemValue are read as parallel lists by the same index, so
		// the value list needs at least as many entries as the type list.
		for(int i = 0; i < _designDungeon._visitItemTypeList.Count; i++)
		{
            int itemDesignID = _designDungeon._visitItemTypeList[i];
			int itemValue = _designDungeon._visitItemValue[i];

			DesignItem designItem = TableManager.Instance.GetDesignItem(itemDesignID);
			if(designItem == null)
				continue;

			GameObject obj = NGUITools.AddChild(grid.gameObject, prefab);
			ItemCard card = obj.GetComponent<ItemCard>();

			Item item = new Item();
			item._designId = itemDesignID;
			item._count = itemValue;
			item._isCondition = true;

			card.setCard(item, BaseCard.CardType.Item_Expedition_Reward, false, _itemToolTip);
				
			// Rewards at or past the state's visit item count are marked prohibited. With a count
			// of 2, the third and later entries are. The index also counts entries skipped for
			// lacking a design entry.
			if(i >= _designDungeonState._visitItemCount)
			{
				card.setProhibition(true);
			}
		}

		grid.Reposition();
	}

	private void UpdateMonsterInfo()
	{
		Transform monsterState = transform.Find("State").Find("MonsterState");
		UIGrid monsterGrid = monsterState.Find("Monster").Find("Grid").GetComponent<UIGrid>();
		UILabel battlePoint = monsterState.Find("BattlePoint").GetComponent<UILabel>();

		GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");

		List<long> monsterList = new List<long>();
		// Only slots with a positive id are kept, so the occupied slots are packed to the front in
		// slot order.
		if(_dungeon._monSlot1 > 0)
			monsterList.Add(_dungeon._monSlot1);
		if(_dungeon._monSlot2 > 0)
			monsterList.Add(_dungeon._monSlot2);
		if(_dungeon._monSlot3 > 0)
			monsterList.Add(_dungeon._monSlot3);

		int statValue = 0;
		// Exactly three cards are built every time. Positions past the occupied slots get an empty
		// card.
		for(int i = 0; i < 3; i++)
		{
            GameObject obj = NGUITools.AddChild(monsterGrid.gameObject, prefab);
            MonsterCard card = obj.GetComponent<MonsterCard>();

            if (i >= monsterList.Count)
			{
                card.setCard(null, BaseCard.CardType.Monster_Expedition_Duegon);
				continue;
			}

			Monster monster = Global.Instance._GameData._expeditionInfo.GetMonsterData(monsterList[i]);
			if(monster != null)
			{
				// Battle point is the sum of getAvgStatA over slot monsters found in the
				// expedition data. A monster that isn't found adds nothing but still gets a card
				// with a null monster.
				statValue += monster.getAvgStatA();
			}

			card.setCard(monster, BaseCard.CardType.Monster_Expedition_Duegon, false, null);
		}

		battlePoint.text = string.Format("{0}", statValue);

		monsterGrid.Reposition();
	}

	private void UpdateDungeonInfo()
	{
		UILabel condition = null;
		GameObject prefab = ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard");;

		Transform buff = transform.FindChild("State").FindChild("MonsterState").FindChild("DungeonBuff");
		UIGrid grid = buff.FindChild("SkillCardPosition").FindChild("Grid").GetComponent<UIGrid>();
		// Old skill cards are cleared first, so a repeated call does not stack them.
		Util.RemoveChild(grid.transform, true);

		condition = transform.FindChild("Level").GetComponent<UILabel>();
		// Dungeons that use an extend item show the current extend over the grade's maximum, such
		// as "3 / 5". Others show a fixed string.
		if(_designDungeon._needExtendItemType > 0)
		{
			condition.text = string.Format("{0} / {1}",  _dungeon._extend.ToString(), _designDungeonGrade._maxExtend);
		}
		else
		{
			condition.text = TableManager.String(52093);
		}

		StarGauge star = transform.FindChild("Size").FindChild("Gauge").GetComponent<StarGauge>();
		// Each gauge gets the current and maximum extend, plus one stat's base value and its
		// growth.
		star.SetGauge(DesignDungeonStat.StatType.Size, _dungeon._extend, _designDungeonGrade._maxExtend, _designDungeon._size, _designDungeon._growSize);
		star = transform.FindChild("Style").FindChild("Gauge").GetComponent<StarGauge>();
		star.SetGauge(DesignDungeonStat.StatType.Style, _dungeon._extend, _designDungeonGrade._maxExtend, _designDungeon._style, _designDungeon._growStyle);
		star = transform.FindChild("Resource").FindChild("Gauge").GetComponent<StarGauge>();
		star.SetGauge(DesignDungeonStat.StatType.Resource, _dungeon._extend, _designDungeonGrade._maxExtend, _designDungeon._resource, _designDungeon._growResource);
		star = transform.FindChild("Relic").FindChild("Gauge").GetComponent<StarGauge>();
		star.SetGauge(DesignDungeonStat.StatType.Relic, _dungeon._extend, _designDungeonGrade._maxExtend, _designDungeon._relic, _designDungeon._growRelic);

		foreach(int skillId in _designDungeon._buffSkillList)
		{
			DesignSkill designSkill = TableManager.Instance.GetLevel1Skill(skillId);
			if(designSkill == null)
				continue;

			GameObject obj = NGUITools.AddChild(grid.gameObject, prefab);
            SkillCard card = obj.GetComponent<SkillCard>();
            card.setCard(designSkill, BaseCard.CardType.Skill_Normal, false, _skillToolTip);
        }

        // The buff section is hidden when no buff skill has a level-1 design entry.
        if(grid.transform.childCount < 1)
		{
			buff.gameObject.SetActive(false);
		}
		else
		{
			grid.Reposition();
		}
	}

	private void UpdateDungeonState()
	{
		Transform state = transform.Find("State").Find("State");

		UILabel text = state.Find("State").GetComponent<UILabel>();

		List<long> monsterList = new List<long>();
		if(_dungeon._monSlot1 > 0)
			monsterList.Add(_dungeon._monSlot1);
		if(_dungeon._monSlot2 > 0)
			monsterList.Add(_dungeon._monSlot2);
		if(_dungeon._monSlot3 > 0)
			monsterList.Add(_dungeon._monSlot3);

		int value = 0;
		int[] monsterAssembling = new int[monsterList.Count];
		int maxMonsterAssembling = 0;
		Monster monster = null;
		DesignMonster designMonster = null;
		DesignMonsterConditionPenalty[] monsterPenalty = new DesignMonsterConditionPenalty[monsterList.Count];
		// A monster's contribution is its max adventurer value, plus the popular bonus if the
		// inventory marks it popular. That total is scaled by its condition penalty in
		// ten-thousandths. A slot whose monster isn't found contributes 0.
		for(int i = 0; i < monsterList.Count; i++)
		{
			monsterAssembling[i] = 0;
			monster = Global.Instance._GameData._expeditionInfo.GetMonsterData(monsterList[i]);
			if(monster == null)
				continue;

			monsterPenalty[i] = monster.GetDesignMonsterConditionPenalty(_dungeon);

            designMonster = monster.getDesignData();
            monsterAssembling[i] = designMonster._maxAdventurerValue;
            if (Global.Instance._GameData._inventory.isPopularMonster(designMonster._index))
            {
                monsterAssembling[i] += designMonster._maxAdventurerPopularValue;
            }
			
			// For a value of 200 at a penalty of 7500: 200 × 7500 / 10000 = 150, and 150.005
			// truncates to 150. The added 0.005 only raises results lying within 0.005 below a
			// whole number.
			monsterAssembling[i] = (int)Math.Truncate(((double)(monsterAssembling[i] * monsterPenalty[i]._penalty)) / 10000 + 0.005);
			value += monsterAssembling[i];

			if(maxMonsterAssembling < monsterAssembling[i])
				maxMonsterAssembling = monsterAssembling[i];
		}
		
		// The dungeon's style value is added on top of the monster total.
		int styleSize = _dungeon.GetStyle();
		value += styleSize;

		if(maxMonsterAssembling < styleSize)
			maxMonsterAssembling = styleSize;

		maxMonsterAssembling = (int)(maxMonsterAssembling * 1.3);
		int dungeonSize = _dungeon.GetSize();

		// Fill percent of the dungeon: a monster total of 250 plus style 50, over a size of 400,
		// gives 75. That percent picks the state row whose name is shown.
		int percent = (int)Math.Truncate((((double)value / (double)dungeonSize) * 100) + 0.005);

		_designDungeonState = TableManager.Instance.GetDungeonState(percent);
		text.text = string.Format(TableManager.String(62109) ,TableManager.String(_designDungeonState._name));
	}
    #endregion
    #region Callback06
    public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
			// The list is reopened only when this popup was opened from it.
			if(_isOpenDungeonList)
			{
				PopupExpeditionDungeonList popup = PopupManager.Instance.Show<PopupExpeditionDungeonList>(PopupManager.PopupType.ExpeditionDungeonList, Define.PopupAnimation.Open, true);
				popup.InitPopup();
			}
		}
		else if(btn.gameObject.name.Equals("Ready"))
        {
			// Ready closes this popup first, then opens the battle popup. It passes the occupied
			// slot ids, cast to int, along with the dungeon's buff skills.
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
			PopupBattle popup = PopupManager.Instance.Show<PopupBattle>(PopupManager.PopupType.Battle, Define.PopupAnimation.Open, true);

			List<int> monsterList = new List<int>();
			if(_dungeon._monSlot1 > 0)
				monsterList.Add((int)_dungeon._monSlot1);
			if(_dungeon._monSlot2 > 0)
				monsterList.Add((int)_dungeon._monSlot2);
			if(_dungeon._monSlot3 > 0)
				monsterList.Add((int)_dungeon._monSlot3);

			popup.InitPopup(0, monsterList, Battle.BattleType.Battle_Expedition, _dungeon._idx, 0, 0, (short)0, 0, null, _designDungeon._buffSkillList);
		}
	}
    #endregion
}
