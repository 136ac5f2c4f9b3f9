/*
 * Shows an unowned dungeon found in a world before the player takes it. InitPopup fills the header
 * and four stat gauges at zero extend, builds the defending monster cards with their summed
 * attack, opens the resource tab, and runs a tutorial check chosen by dungeon type.
 * ChangeProduction rebuilds the item slots for the resource or relic table; InitPopup calls it,
 * and so do the two tab buttons through Message. Message routes every button by its GameObject
 * name. Occupy opens a battle against the dungeon's default monsters, while Cancel shows a
 * confirmation box whose answer lands in OnOccupyCancel, which sends the cancel request.
 */
using UnityEngine;

public class PopupDungeonOccupy : PopupBase
{
	/// <summary>
	/// Production tab selector; only Resource and Relic are ever drawn here, and Size serves as the
	/// starting value of _curProduction.
	/// </summary>
	public enum Production
	{
		Resource,
		Relic,
		Size,
	}

	/// <summary>
	/// _worldId is the id passed in, and _world is the inventory entry it resolves to; the cancel
	/// and destroy requests send the world's _idx alongside that id.
	/// </summary>
	private World		_world		= null;
	private int			_worldId	= 0;	
	
	private Transform	_itemInfo	= null;
	private ItemCardDropToolTip _itemDropToolTip	= null;
	/// <summary>
	/// Starts at Size so the first ChangeProduction(Resource) call from InitPopup is not swallowed
	/// by the same-tab early return.
	/// </summary>
	private Production	_curProduction = Production.Size;

	private DesignDungeon _designDungeon = null;

	private SkillCardToolTip _skillToolTip = null;

	/// <summary>
	/// The world may be absent from the inventory, leaving _world null; Occupy, Cancel and Destroy
	/// then do nothing.
	/// </summary>
	public void InitPopup(int worldId, int dungeonID)
	{
		_worldId = worldId;
		_world = Global.Instance.GetInventory().GetWorld(_worldId);

		_designDungeon = TableManager.Instance.GetDungeon(dungeonID);
		DesignDungeonGrade designDungeonGrade = _designDungeon.GetDesignDungeonGrade();

		UISprite sprite = null;
		UILabel  label = null;

		// 던전 아이콘
		sprite = transform.FindChild("DungeonIcon").GetComponent<UISprite>();
		_designDungeon.SetDungeonIcon(sprite);
		
		// 이름
		label = transform.FindChild("Name").GetComponent<UILabel>();
		label.text = TableManager.String(_designDungeon._name);
		
		// 계급
		label = transform.FindChild("Grade").GetComponent<UILabel>();
		label.text = TableManager.String(designDungeonGrade._name);
		
		sprite = transform.FindChild("Attribute").FindChild("Icon").GetComponent<UISprite>();
		sprite.spriteName = _designDungeon.GetAttributeSpriteName();

		StarGauge starGauge = transform.FindChild("Size").FindChild("Gauge").GetComponent<StarGauge>();
		// Each gauge gets 0 as its second argument, where the remodel popup passes the owned
		// dungeon's extend; here nothing is owned yet.
		starGauge.SetGauge(DesignDungeonStat.StatType.Size
						   , 0
						   , designDungeonGrade._maxExtend				// 최대 진화 수치
						   , _designDungeon._size						// 등급 수치
						   , _designDungeon._growSize					// 수치
						   );
		starGauge = transform.FindChild("Style").FindChild("Gauge").GetComponent<StarGauge>();
		starGauge.SetGauge(DesignDungeonStat.StatType.Style
						   , 0
						   , designDungeonGrade._maxExtend				// 최대 진화 수치
						   , _designDungeon._style						// 등급 수치
						   , _designDungeon._growStyle					// 수치
						   );
		starGauge = transform.FindChild("Resource").FindChild("Gauge").GetComponent<StarGauge>();
		starGauge.SetGauge(DesignDungeonStat.StatType.Resource
						   , 0
						   , designDungeonGrade._maxExtend				// 최대 진화 수치
						   , _designDungeon._resource					// 등급 수치
						   , _designDungeon._growResource				// 수치
					  	   );
		starGauge = transform.FindChild("Relic").FindChild("Gauge").GetComponent<StarGauge>();
		starGauge.SetGauge(DesignDungeonStat.StatType.Relic
						   , 0
						   , designDungeonGrade._maxExtend				// 최대 진화 수치
						   , _designDungeon._relic						// 등급 수치
						   , _designDungeon._growRelic					// 수치
						   );

		_itemDropToolTip = gameObject.AddComponent<ItemCardDropToolTip>();
		// The tooltip depth is raised by this popup's panel depth plus 5 so it renders above the
		// popup's own widgets.
		_itemDropToolTip._panelDepth += (gameObject.GetComponent<UIPanel>().depth + 5);

		_itemInfo = transform.FindChild ("ItemInfo");
		// Must run after _itemInfo and _itemDropToolTip are set, because ChangeProduction reads
		// both.
		ChangeProduction(Production.Resource);



		// 몬스터 정보
		Transform monsterRoot = transform.FindChild("MonsterInfo");
		label = monsterRoot.FindChild ("Attack").GetComponent<UILabel>();

		GameObject prefabMonsterCard = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
		Transform monster = monsterRoot.FindChild ("Monster");
		MonsterCard monsterCard = null;
		DesignMonster desingMonster = null;
		GameObject cardObject = null;

		// Monster slots are named Monster1, Monster2 and so on, so i starts at 1 and the prefab
		// needs one slot per entry in _defaultMonsterList.
		int i = 1;
		int sumMonsterAttack = 0;
		// Each default monster is built as a fresh Monster from its design id alone; the design's
		// enchant and skill levels are copied in only when positive.
		foreach(int designId in _designDungeon._defaultMonsterList)
		{
			Monster monsterData = new Monster ();
			monsterData._designId = designId;
			monsterData._isCondition = true;
			
			desingMonster = monsterData.getDesignData ();
			if ((null != desingMonster) && (0 < desingMonster._enchantLevel))
			{
				monsterData._enchantLevel = desingMonster._enchantLevel;
			}
			// One design skill level is applied to all five skill slots.
			if ((null != desingMonster) && (0 < desingMonster._skillLevel))
			{
				monsterData._skill1EnchantLevel = desingMonster._skillLevel;
				monsterData._skill2EnchantLevel = desingMonster._skillLevel;
				monsterData._skill3EnchantLevel = desingMonster._skillLevel;
				monsterData._skill4EnchantLevel = desingMonster._skillLevel;
				monsterData._skill5EnchantLevel = desingMonster._skillLevel;
			}

			cardObject = NGUITools.AddChild (monster.FindChild ("Monster" + i).gameObject, prefabMonsterCard);	
			monsterCard = cardObject.GetComponent<MonsterCard>();
			monsterCard.setCard (monsterData, BaseCard.CardType.Monster_DugeonOccupy);

			// The Attack label ends up as the sum of getAvgStatA over every default monster; an
			// empty list shows 0.
			sumMonsterAttack += monsterData.getAvgStatA ();
			i++;
		}

		label.text = sumMonsterAttack.ToString ();




		// 스킬말풍선 
		if(null == _skillToolTip)
		{
			_skillToolTip = gameObject.AddComponent<SkillCardToolTip>();
			UIPanel panel2 = gameObject.GetComponent<UIPanel>();
			_skillToolTip._panelDepth += panel2.depth;
		}

		// 스킬 버프 정보
		Transform skillBuffInfo = transform.FindChild("MonsterInfo").FindChild("DungeonBuff");
		
		UIGrid grid = skillBuffInfo.FindChild("SkillCardPosition").FindChild("Grid").GetComponent<UIGrid>();
		// The grid is cleared and nothing is added back, so the buff section is hidden when the
		// grid reports no children and laid out again otherwise.
		Util.RemoveChild(grid.transform, true);
		if(grid.transform.childCount < 1)
		{
			skillBuffInfo.gameObject.SetActive(false);
		}
		else
		{
			grid.Reposition();
		}

		// 튜토리얼 ( 타입에 따라 연습 별도로 세팅 )
		if(DesignDungeon.Type.Normal == _designDungeon._type || DesignDungeon.Type.Special == _designDungeon._type)
		{
			Tutorial.CheckTutorial(DesignTutorial.Group.FindDungeon);
		}
		else
		{
			Tutorial.CheckTutorial(DesignTutorial.Group.FindDungeonFortress);			
		}
	}

	/// <summary>
	/// Rebuilds the Production slots for one tab, returning at once if that tab is already current,
	/// so repeating the same tab does no work.
	/// </summary>
	private void ChangeProduction(Production production)
	{
		if(_curProduction == production)
		{
			return;
		}
		
		_curProduction = production;
		
		Transform itemRoot = _itemInfo.FindChild("Production");
		// Clears the cards under each slot so the new tab's cards are not stacked on the old ones.
		for(int i=0; i<itemRoot.childCount; i++)
		{
			Util.RemoveChild(itemRoot.GetChild(i), true);
		}
		
		int	itemStat			= 0;
		int	dungeonStat			= 0;
		
		Transform slot			= null;
		
		UIButton	 button		= null;
		UILabel      label		= null;
		
		GameObject prefabItemCard = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
		if(Production.Resource == _curProduction)
		{
			button = _itemInfo.FindChild("Resource").GetComponent<UIButton>();
			button.normalSprite = "tab-on";
			
			label = button.transform.FindChild("Label").GetComponent<UILabel>();
			label.color = new Color(1.0f, 1.0f, 1.0f);
			
			button = _itemInfo.FindChild("Relic").GetComponent<UIButton>();
			button.normalSprite = "tab-off";
			
			label = button.transform.FindChild("Label").GetComponent<UILabel>();
			label.color = new Color(0.5019608f, 0.5019608f, 0.5019608f);
			
			// 지금 표시하고 있는 던전
			DesignResourceType resourceType = TableManager.Instance.GetResourceType (_designDungeon._resourceType);
			itemStat = _designDungeon._resource;
			// 최대 확장 던전
			DesignDungeonGrade dungeonGrade = TableManager.Instance.GetDungeonGrade(_designDungeon._dungeonGrade);
			// dungeonStat is the stat at full extension, base plus maxExtend times grow: resource
			// 3, maxExtend 5 and growResource 2 give 13, while itemStat stays 3.
			dungeonStat = _designDungeon._resource + dungeonGrade._maxExtend * _designDungeon._growResource;
			
			// Slots are looked up as Slot1 to SlotN, so the prefab needs at least as many slots as
			// the resource list has entries.
			for(int i = 0; i < resourceType._resourceList.Count; ++i)
			{
				slot = itemRoot.FindChild ("Slot" + (i + 1));
				GameObject cardObject = NGUITools.AddChild (slot.gameObject, prefabItemCard);
				ItemCard itemCard = cardObject.GetComponent<ItemCard>();
				
				Item itemData = new Item();
				itemData._designId = resourceType._resourceList[i]._itemId;
				itemData._count = resourceType._resourceList[i]._itemCount;
				itemData._isCondition = true;

				// Three cases per entry: a stat above the full-extension value gets an empty card;
				// a stat within reach but above the current value gets a card with prohibition and
				// the level-up flag; otherwise a plain card. With itemStat 3 and dungeonStat 13,
				// stats 2, 8 and 20 give plain, level-up and empty.
				if(resourceType._resourceList[i]._stat <= dungeonStat)
				{
					itemCard.setCard(itemData, BaseCard.CardType.Item_DungeonOccupy, false, _itemDropToolTip);
					if(resourceType._resourceList[i]._stat > itemStat)
					{
						itemCard.setProhibition(true, -1);
					}
					
					if(resourceType._resourceList[i]._stat > itemStat)
					{
						itemCard.setDungeonLevelUp(true);
					}
					else
					{
						itemCard.setDungeonLevelUp(false);
					}
				}
				else
				{
					itemCard.setCard(null, BaseCard.CardType.Item_DungeonOccupy);
				}
			}
		}
		else if(Production.Relic == _curProduction)
		{
			button = _itemInfo.FindChild("Resource").GetComponent<UIButton>();
			button.normalSprite = "tab-off";
			
			label = button.transform.FindChild("Label").GetComponent<UILabel>();
			label.color = new Color(0.5019608f, 0.5019608f, 0.5019608f);
			
			button = _itemInfo.FindChild("Relic").GetComponent<UIButton>();
			button.normalSprite = "tab-on";
			
			label = button.transform.FindChild("Label").GetComponent<UILabel>();
			label.color = new Color(1.0f, 1.0f, 1.0f);
			
			// 지금 표시하고 있는 던전
			DesignRelicType relicType = TableManager.Instance.GetRelicType (_designDungeon._relicType);
			itemStat = _designDungeon._relic;
			// 최대 확장 던전
			DesignDungeonGrade dungeonGrade = TableManager.Instance.GetDungeonGrade(_designDungeon._dungeonGrade);
			
			// Same rule as the resource tab, using the relic base and growRelic.
			dungeonStat = _designDungeon._relic + dungeonGrade._maxExtend * _designDungeon._growRelic;
			
			for(int i = 0; i < relicType._relicList.Count; ++i)
			{
				slot = itemRoot.FindChild ("Slot" + (i + 1));
				GameObject cardObject = NGUITools.AddChild (slot.gameObject, prefabItemCard);
				ItemCard itemCard = cardObject.GetComponent<ItemCard>();
				
				Item itemData = new Item();
				itemData._designId = relicType._relicList[i]._itemId;
				itemData._count = relicType._relicList[i]._itemCount;
				itemData._isCondition = true;

				if(relicType._relicList[i]._stat <= dungeonStat)
				{
					itemCard.setCard(itemData, BaseCard.CardType.Item_DungeonOccupy, false, _itemDropToolTip);

					if(relicType._relicList[i]._stat > itemStat)
					{
						itemCard.setProhibition(true, -1);
					}
					
					if(relicType._relicList[i]._stat > itemStat)
					{
						itemCard.setDungeonLevelUp(true);
					}
					else
					{
						itemCard.setDungeonLevelUp(false);
					}
				}
				else
				{
					itemCard.setCard(null, BaseCard.CardType.Item_DungeonOccupy);
				}
			}

		}
	}
	
	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals ("Close"))
		{
			WorldScene curWorldScene = SceneDirector.GetCurScene () as WorldScene;
			// Unity's Invoke runs the world manager's OpenEffect by name 0.4 seconds later, while
			// this popup closes with its animation.
			curWorldScene.GetWorldManager().Invoke("OpenEffect", 0.4f);
			
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if (btn.gameObject.name.Equals ("Occupy"))
		{
			if(null == _world)
			{
				return;
			}
			
			// Occupying is refused with a top message once the owned dungeon count reaches the
			// inventory maximum; equality already blocks.
			int dungeonCount = Global.Instance.GetInventory().GetDungeonCount();
			int maxDungeonCount = Global.Instance.GetInventory().GetMaxDungeonCount();
			if(dungeonCount >= maxDungeonCount)
			{
				InstanceMsg.Instance.AddMsg(TableManager.String (53543), InstanceMsg.Position.Top);
				return;
			}

			// 전투 팝업 진입
			PopupBattle popup = PopupManager.Instance.Show<PopupBattle>(PopupManager.PopupType.Battle, Define.PopupAnimation.Open, true);
			// The battle uses the same default monster list shown as cards in InitPopup.
			popup.InitPopup(_worldId
			                , _designDungeon._defaultMonsterList
			                , Battle.BattleType.Battle_Occupy_Dungeon
			                , _designDungeon._index
							);
		}
		else if (btn.gameObject.name.Equals ("Cancel"))
		{
			// 안전지대
			if(null == _world)
			{
				return;
			}
			
			// 메시지 박스
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 53530, new MsgBox.PopupMessage(OnOccupyCancel));
		}
		else if (btn.gameObject.name.Equals ("Resource"))
		{
			ChangeProduction(Production.Resource);
		}
		else if (btn.gameObject.name.Equals ("Relic"))
		{
			ChangeProduction(Production.Relic);
		}
		else if(btn.gameObject.name.Equals("DungeonBook"))
		{
			PopupBookDungeon popup = PopupManager.Instance.Show<PopupBookDungeon>(PopupManager.PopupType.BookDungeon, Define.PopupAnimation.Open, true);
			popup.InitPopup(_designDungeon._index, false);
		}
		else if(btn.gameObject.name.Equals("Destroy"))
		{
			if(null == _world)
			{
				return;
			}
			
			PopupDungeonDestroy popup = PopupManager.Instance.Show<PopupDungeonDestroy>(PopupManager.PopupType.DungeonDestroy, Define.PopupAnimation.Open, true);
			// Destroy needs both the world's _idx and _worldId, which is why it also requires
			// _world.
			popup.InitPopup(_world._idx, _worldId, _designDungeon._index);
		}
	}

	/// <summary>
	/// Confirmation callback: only the Yes button sends the cancel request, and the box is closed
	/// whichever button was pressed.
	/// </summary>
	public void OnOccupyCancel(GameObject obj, UIButton btn)
	{		
		if(btn.gameObject.name.Equals("Yes"))
		{
			WWWCancelOccupyDungeon www = WebConnector.Instance.Add<WWWCancelOccupyDungeon>();
			
			www._inputParam._worldIdx = _world._idx;
			www._inputParam._worldId = _worldId;

			// When _dungeonAdsList has no entry for this world, TryGetValue leaves _closeAds at
			// its type's default value.
			Global.Instance._GameData._dungeonAdsList.TryGetValue(_worldId, out www._inputParam._closeAds);

			www.Req();
		}

		MsgBox.Instance.Close (obj);
	}
}
