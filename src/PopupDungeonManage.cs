/*
 * Shows every dungeon the player owns as rows in a scrollable grid, plus a detail panel for one
 * selected dungeon. InitPopup caches child objects and card components, updates the count label,
 * then calls InitDungeonList, which rebuilds the rows and passes the first row's button to
 * SelectDungeon. SelectDungeon moves the highlight and calls UpdateDungeonInfo, which fills the
 * monster, character and event views and then calls ChangeProduction to build the yield cards.
 * _selectDungeonIdx is the state shared by the card handlers, ChangeProduction and the MoveDungeon
 * button in Message. InitPopup must run first, because every cached field starts out null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupDungeonManage : PopupBase {
	/// <summary>
	/// Picks which yield tab ChangeProduction shows. Size is not a tab: it marks that no tab has
	/// been chosen yet, and UpdateDungeonInfo turns it into Resource.
	/// </summary>
	public enum Production {
		Resource,
		Relic,
		Size
	}

	GameObject							_prefab;
	UIScrollView						_scrollView;
	UIGrid								_grid;
	
	Transform							_dungeonInfoForm;
	
	GameObject							_moveDungeon;

	/// <summary>
	/// Dungeon index of the current selection. It starts at 0, and Message refuses MoveDungeon
	/// while it is below 1.
	/// </summary>
	long								_selectDungeonIdx			= 0;

	List<MonsterCard>					_monsterCard				= new List<MonsterCard>();
	CharacterCard						_characterCard;
	
	UILabel								_dungeonCountLabel;

	/// <summary>
	/// The "Sellect" highlight object of the selected row, kept so the next selection can hide it.
	/// </summary>
	GameObject							_prevDungeon;

	Production							_curProduction				= Production.Size;

	/// <summary>
	/// Template text for the Demand label, read from the first row ever built and reused for every
	/// later row and rebuild.
	/// </summary>
	string								_formatDemand				= string.Empty;

	public void InitPopup() {
		_prefab						= transform.FindChild("Prefab_Dungeon").gameObject;
		_scrollView					= transform.FindChild("ScrollView").GetComponent<UIScrollView>();
		_grid						= _scrollView.transform.FindChild("Grid").GetComponent<UIGrid>();

		_dungeonInfoForm			= transform.FindChild("DungeonInfo");

		_moveDungeon				= transform.FindChild("MoveDungeon").gameObject;
		_moveDungeon.SetActive(false);

		// Fills three monster slots, Monster1 to Monster3. Index i in _monsterCard must match slot
		// i because UpdateDungeonInfo writes _monSlot1..3 into _monsterCard[0..2].
		for(int i=0 ; i<3 ; ++i) {
			MonsterCard card		= _dungeonInfoForm.Find("MonsterInfo").FindChild("Monster" + (i + 1)).FindChild("Card").GetComponentInChildren<MonsterCard>();
			_monsterCard.Add(card);
			SceneDirector.BuildButtonMessage(card.gameObject, this, "onMonster");
		}
		_characterCard				= _dungeonInfoForm.Find("CharacterInfo").FindChild("Card").GetChild(0).GetComponent<CharacterCard>();
		SceneDirector.BuildButtonMessage(_characterCard.gameObject, this, "onCharacter");

		_dungeonCountLabel			= transform.FindChild("MaxDungeonCount").GetComponent<UILabel>();
		UpdateDungeonCount();

		InitDungeonList();
	}

	/// <summary>
	/// Opens the monster popup for the selected dungeon. It does nothing if the clicked object has
	/// no MonsterCard or if GetDungeonOnlyOwner finds no dungeon for _selectDungeonIdx.
	/// </summary>
	void onMonster(UIButton btn) {
		MonsterCard card = btn.gameObject.GetComponent<MonsterCard>();

		Dungeon targetDungeon = Global.Instance.GetInventory().GetDungeonOnlyOwner(_selectDungeonIdx);

		if(null == card) {
			return;
		}

		if(targetDungeon == null) {
			return;
		}

		PopupDungeonMonster popup = PopupManager.Instance.Show<PopupDungeonMonster>(PopupManager.PopupType.DungeonMonster);
		popup.InitPopup(targetDungeon, true/*FromDungeonManage*/);
	}

	/// <summary>
	/// Same flow as onMonster, but it opens the character popup and requires a CharacterCard on the
	/// clicked object.
	/// </summary>
	void onCharacter(UIButton btn) {
		CharacterCard card = btn.gameObject.GetComponent<CharacterCard>();

		Dungeon targetDungeon = Global.Instance.GetInventory().GetDungeonOnlyOwner(_selectDungeonIdx);

		if(null == card) {
			return;
		}

		if(targetDungeon == null) {
			return;
		}

		PopupDungeonCharacter popup = PopupManager.Instance.Show<PopupDungeonCharacter>(PopupManager.PopupType.DungeonCharacter);
		popup.InitPopup(targetDungeon, true);
	}

	public void UpdateDungeonCount() {
		if(null == _dungeonCountLabel) {
			return;
		}

		int count				= Global.Instance.GetInventory().GetDungeonCount();
		int max					= Global.Instance.GetInventory().GetMaxDungeonCount();
		// At or above the cap it uses string 52078, otherwise 52077. Both are formatted with count
		// then max; for example, 5 of 5 picks 52078 and 4 of 5 picks 52077.
		if(count >= max) {
			_dungeonCountLabel.text = string.Format(TableManager.String(52078), count, max);
		}
		else {
			_dungeonCountLabel.text = string.Format(TableManager.String(52077), count, max);
		}
	}
	
	public void InitDungeonList() {
		// Old rows are removed first, so each call rebuilds the list from scratch.
		Util.RemoveChild(_grid.transform);

		List<Dungeon> dungeonList			= Global.Instance.GetInventory().getDungeonList();
		// With no dungeons it hides the detail panel and move button and shows NoDungeon. It
		// returns before any selection, so _selectDungeonIdx keeps whatever value it had.
		if(dungeonList.Count == 0) {
			_dungeonInfoForm.gameObject.SetActive(false);
			_moveDungeon.gameObject.SetActive(false);
			transform.FindChild("NoDungeon").gameObject.SetActive(true);
			return;
		}

		transform.FindChild("NoDungeon").gameObject.SetActive(false);
		UISprite			sprite			= null;
		UILabel				label			= null;
		GameObject			objClone		= null;
		DesignDungeon		dataDungeon		= null;
		List<long>			monsterList		= new List<long>();
		int					score			= 0;
		Monster				inven			= null;
		DesignMonster		dataMonster		= null;
		DesignMonsterConditionPenalty	monInfo		= null;
		UIButton			btn				= null;
		foreach(Dungeon info in dungeonList) {
			dataDungeon						= info.GetDesignDungeon();
			DesignDungeonGrade dataGrade	= dataDungeon.GetDesignDungeonGrade();

			objClone						= NGUITools.AddChild(_grid.gameObject, _prefab);
			objClone.SetActive(true);
			// The row is named after the dungeon index. SelectDungeon parses it back with
			// long.Parse, so the name must stay numeric.
			objClone.name					= info._idx.ToString();

			// Only the first row's button is kept, so that row is selected automatically at the
			// end.
			if(null == btn) {
				btn							= objClone.GetComponent<UIButton>();
			}

			label							= objClone.transform.FindChild("Grade").GetComponent<UILabel>();
			label.text						= TableManager.String(dataGrade._name);
			sprite							= objClone.transform.FindChild("Attribute").GetComponent<UISprite>();
			sprite.spriteName				= dataDungeon.GetAttributeSpriteName();

			label							= objClone.transform.FindChild("Name").GetComponent<UILabel>();
			label.text						= TableManager.String(dataDungeon._name);

			// The Size, Style, Resource and Relic labels use their prefab text as a format string
			// with {0} as the value.
			label							= objClone.transform.FindChild("Size").GetComponent<UILabel>();
			label.text						= string.Format(label.text, info.GetSize().ToString());

			label							= objClone.transform.FindChild("Style").GetComponent<UILabel>();
			label.text						= string.Format(label.text, info.GetStyle().ToString());

			label							= objClone.transform.FindChild("Resource").GetComponent<UILabel>();
			label.text						= string.Format(label.text, info.GetResource().ToString());

			label							= objClone.transform.FindChild("Relic").GetComponent<UILabel>();
			label.text						= string.Format(label.text, info.GetRelic().ToString());

			label							= objClone.transform.FindChild("Extend").GetComponent<UILabel>();
			// Dungeons that need an extend item show the current extend against the grade maximum;
			// all others show fixed string 52093.
			if(dataDungeon._needExtendItemType > 0) {
				label.text					= string.Format(label.text, info._extend, dataGrade._maxExtend);
			}
			else {
				label.text					= TableManager.String(52093);
			}

			monsterList.Clear();
			monsterList.Add(info._monSlot1);
			monsterList.Add(info._monSlot2);
			monsterList.Add(info._monSlot3);
			score							= 0;

			// Each slot whose id yields a monster adds its adventurer value, plus the popular
			// bonus if the monster is popular, scaled by _penalty/10000. For example, 200+50 with
			// penalty 3333 gives 83.325, plus 0.005 is 83.33, truncated to 83. Slots with no
			// monster add nothing.
			for(int i=0 ; i<monsterList.Count ; ++i) {
				inven						= Global.Instance.GetInventory().GetMonsterData(monsterList[i]);
				if(inven == null) {
					continue;
				}
				monInfo						= inven.GetDesignMonsterConditionPenalty(info);
				dataMonster					= inven.getDesignData();

				int score_temp				= dataMonster._maxAdventurerValue;
				if(Global.Instance._GameData._inventory.isPopularMonster(dataMonster._index)) {
					score_temp				+= dataMonster._maxAdventurerPopularValue;
				}

				score						+= (int)System.Math.Truncate(score_temp * monInfo._penalty / 10000.0 + 0.005);
			}
			score							+= info.GetStyle();			// 던전에 배치된 상태값 합산

			int size						= info.GetSize();				// 던전 사이즈

			// Score as a truncated percentage of size. For example, score 150 and size 200 gives
			// 75, and that number selects the state whose name appears in Demand.
			int progress					= (int)System.Math.Truncate(((double)score / (double)size) * 100 + 0.005);

			DesignDungeonState dataState	= TableManager.Instance.GetDungeonState(progress);

			label							= objClone.transform.FindChild("Demand").GetComponent<UILabel>();
			if (string.IsNullOrEmpty(_formatDemand))
			{
				_formatDemand = label.text;
			}

			label.text						= string.Format(_formatDemand, score, size, TableManager.String(dataState._name));

			// Everything in this block is skipped during an expedition, including the event
			// overlays, remodel badges, warning icon and special marker, so those rows keep the
			// prefab's default visibility.
			if(!Global.Instance._GameData._expeditionInfo._isExpedition) {		// 원정 중엔 던전의 이벤트 상황 체크 하지 않음.
				if (Global.Instance._GameData._inventory._dicDungeonEvent.ContainsKey(info._idx)) {
					DungeonEvent		dungeonEvent	= Global.Instance._GameData._inventory._dicDungeonEvent[info._idx];
					
					// An active event replaces the Demand label with the overlay that matches the
					// event's subtype.
					if (dungeonEvent.isEventTime(true)) {
						objClone.transform.FindChild("Demand").gameObject.SetActive(false);
						
						if (dungeonEvent is DungeonEventAttacked)
							objClone.transform.FindChild("Attacked").gameObject.SetActive(true);
						
						else if (dungeonEvent is DungeonEventCollapse)
							objClone.transform.FindChild("Collapse").gameObject.SetActive(true);
						
						else if (dungeonEvent is DungeonEventStrike)
							objClone.transform.FindChild("Strike").gameObject.SetActive(true);
					}
				}

				// The New badge needs a next extend level, and every item it requires must be held
				// in at least the listed count. If there is no next level, the badge stays off.
				bool bIsEnableRemodelingToNext = true;

				DesignDungeonExtend dataExtend = dataDungeon.GetDesignDungeonExtend(info._extend + 1);

				if (null != dataExtend) {
					foreach (KeyValuePair<int, int> item in dataExtend._needItemList) {
						if (item.Value > Global.Instance.GetInventory().GetItemCount(item.Key)) {
							bIsEnableRemodelingToNext = false;
							break;
						}
					}
				}
				else {
					bIsEnableRemodelingToNext = false;
				}

				// New2 turns on when some remodel target passes its honor, industry and item
				// checks. A failed honor or industry check ends the search with false, while a
				// missing item only moves on to the next target.
				bool bIsEnableRemodelingNoramlToSpecial = false;
				//특별 던전으로 리모델링 가능할 경우 (캐릭터, 명예도, 산업, 아이템)
				foreach (int remoDungeonId in dataDungeon._canRemodelingDungeonIdList)
				{
					//리모델링 할 던전 정보 가져오기
					DesignDungeon remoDungeonInfo = TableManager.Instance.GetDungeon(remoDungeonId);

					if (null == remoDungeonInfo)
						continue;

					bIsEnableRemodelingNoramlToSpecial = true;
					//값 비교 해서 리모델링 할 수 있는지 판단하기 : 명예도, 산업타입 (산업), 아이템 (재료)
					if (0 < remoDungeonInfo._needHonor)
					{
						// Finds the honor row for the current honor points and compares that row's
						// index with the required honor.
						DesignHonor honorInfo = TableManager.Instance.GetDesignHonorByPoint(Global.Instance._GameData._honorPoint);

						if (honorInfo._index < remoDungeonInfo._needHonor)
						{
							bIsEnableRemodelingNoramlToSpecial = false;
							break;
						}
					}

					if (0 < remoDungeonInfo._needIndustryType)
					{
						Industry industry = Global.Instance.GetInventory().GetIndustry(remoDungeonInfo._needIndustryType);

						// The industry must exist and be enabled, and its level must be at least
						// _needIndustryValue.
						if ((null == industry) || !industry._isEnable || remoDungeonInfo._needIndustryValue > industry._level)
						{
							bIsEnableRemodelingNoramlToSpecial = false;
							break;
						}
					}

					foreach (KeyValuePair<int, int> item in remoDungeonInfo._needRemodelingItemList)
					{
						if (item.Value > Global.Instance.GetInventory().GetItemCount(item.Key))
						{
							bIsEnableRemodelingNoramlToSpecial = false;
							break;
						}
					}

					if (bIsEnableRemodelingNoramlToSpecial)
						break;
				}

				objClone.transform.FindChild("New").gameObject.SetActive(bIsEnableRemodelingToNext);
				objClone.transform.FindChild("New2").gameObject.SetActive(bIsEnableRemodelingNoramlToSpecial);

				//비어있는 공간이 있으며 던전에 공간이 있을 경우 경고 아이콘 표시
				if(0 < dataDungeon._reserves) {
					objClone.transform.FindChild("WarningIcon").gameObject.SetActive(info.EmptyReserves());
				} else {
					objClone.transform.FindChild("WarningIcon").gameObject.SetActive(false);
				}

				//특별 던전 여부 체크
				objClone.transform.FindChild("SpecialDungeon").gameObject.SetActive(dataDungeon._type == DesignDungeon.Type.Special ? true : false);
			}
		}
		
		// Lays out the new rows, then scrolls back to the start.
		_grid.Reposition();
		_scrollView.ResetPosition();

		// Scrolling is disabled below 12 rows and enabled at 12 or more.
		if(12 > dungeonList.Count) {
			_scrollView.enabled			= false;
		}
		else {
			_scrollView.enabled			= true;
		}
		
		// If the first row's dungeon is already the selected index, SelectDungeon returns without
		// touching the highlight or the detail panel.
		if(null != btn) {
			SelectDungeon(btn);
		}
	}

	/// <summary>
	/// Reads the dungeon index from the row name. Reselecting the same index is ignored; otherwise
	/// it moves the highlight, shows the move button and refreshes the details.
	/// </summary>
	void SelectDungeon(UIButton btn) {
		long selectidx		= long.Parse(btn.gameObject.name);
		if(_selectDungeonIdx == selectidx) {
			return;
		}

		if(null != _prevDungeon) {
			_prevDungeon.SetActive(false);
		}
		_prevDungeon		= btn.transform.FindChild("Sellect").gameObject;
		_prevDungeon.SetActive(true);

		_moveDungeon.SetActive(true);

		UpdateDungeonInfo(selectidx);
	}

	/// <summary>
	/// The index is stored before the lookup, so the selection changes even when no dungeon is
	/// found and the panel is left as it was.
	/// </summary>
	public void UpdateDungeonInfo(long dungeonIdx) {
		_selectDungeonIdx			= dungeonIdx;
		
		Dungeon	dungeon				= Global.Instance.GetInventory().GetDungeon(_selectDungeonIdx);
		if(dungeon == null) {
			return;
		}

		UISprite sprite				= null;
		UILabel label				= null;

		Transform monsterForm				= _dungeonInfoForm.FindChild("MonsterInfo");
		
		List<long> monsterList				= new List<long>();
		monsterList.Add(dungeon._monSlot1);
		monsterList.Add(dungeon._monSlot2);
		monsterList.Add(dungeon._monSlot3);
		Monster monster						= null;
		DesignMonsterConditionPenalty monInfo		= null;
		// Every slot gets setCard, even with a null monster. An occupied slot takes its condition
		// icon, name, card background and tab image from the penalty row; an empty slot has those
		// sprites disabled and the text cleared.
		for(int i=0 ; i<monsterList.Count ; ++i) {
			monster							= Global.Instance.GetInventory().GetMonsterData(monsterList[i]);
			_monsterCard[i].setCard(monster, BaseCard.CardType.Monster_DungeonList_Selected);

			if(monster != null) {
				monInfo						= monster.GetDesignMonsterConditionPenalty(dungeon);
				
				sprite						= monsterForm.FindChild("Monster" + (i+1)).FindChild("ConditionIcon").GetComponent<UISprite>();
				sprite.enabled				= true;
				sprite.spriteName			= monInfo._image;
				label						= monsterForm.FindChild("Monster" + (i+1)).FindChild("Condition").GetComponent<UILabel>();
				label.text					= TableManager.String(monInfo._name);
				
				sprite						= monsterForm.FindChild("Monster" + (i + 1)).FindChild("Background").GetComponent<UISprite>();
				sprite.enabled				= true;
				sprite.spriteName			= monInfo.getCard();
				sprite						= monsterForm.FindChild("Monster" + (i + 1)).FindChild("Background").FindChild("Tap").GetComponent<UISprite>();
				sprite.enabled				= true;
				sprite.spriteName			= monInfo._tabImage;
			}
			else {
				sprite						= monsterForm.FindChild("Monster" + (i+1)).FindChild("ConditionIcon").GetComponent<UISprite>();
				sprite.enabled				= false;
				label						= monsterForm.FindChild("Monster" + (i+1)).FindChild("Condition").GetComponent<UILabel>();
				label.text					= string.Empty;
				
				sprite						= monsterForm.FindChild("Monster" + (i + 1)).FindChild("Background").GetComponent<UISprite>();
				sprite.enabled				= false;
				sprite						= monsterForm.FindChild("Monster" + (i + 1)).FindChild("Background").FindChild("Tap").GetComponent<UISprite>();
				sprite.enabled				= false;
			}
		}

		Character character					= Global.Instance.GetInventory().GetCharacterData(dungeon._charSlot1);
		_characterCard.setCard(character, BaseCard.CardType.Character_Dungeon_Selected);

		// Keeps the tab the user last chose across selections and falls back to Resource the first
		// time.
		ChangeProduction(_curProduction == Production.Size ? Production.Resource : _curProduction);

		// The panel is shown here and hidden again below if the dungeon has an active event.
		_dungeonInfoForm.gameObject.SetActive(true);

		// All three overlays are cleared first, so an overlay from the previous selection cannot
		// linger.
		transform.FindChild("Attacked").gameObject.SetActive(false);
		transform.FindChild("Collapse").gameObject.SetActive(false);
		transform.FindChild("Strike").gameObject.SetActive(false);

		if(!Global.Instance._GameData._expeditionInfo._isExpedition) {		// 원정 도중에는 던전이 진행됨으로 이벤트 발생 조회 하지 않음.
			if (Global.Instance._GameData._inventory._dicDungeonEvent.ContainsKey(dungeonIdx)) {
				DungeonEvent			dungeonEvent	= Global.Instance._GameData._inventory._dicDungeonEvent[dungeonIdx];
				
				if (dungeonEvent.isEventTime(true)) {
					_dungeonInfoForm.gameObject.SetActive(false);

					Transform			trans			= null;
					UILabel				lbl				= null;
					
					if (dungeonEvent is DungeonEventAttacked) {
						trans	= transform.FindChild("Attacked");
						lbl		= trans.Find("TimeLabel").GetComponent<UILabel>();
						// Shows hours when at least one whole hour is left, otherwise minutes
						// clamped at 0. For example, 2h15m shows 2 hours and -5 minutes shows 0.
						// TimeSpan.Hours is only the hour component, so 1 day 3 hours shows 3.
						if(0 < dungeonEvent.getSpanTime().Hours) {
							lbl.text		= string.Format(TableManager.String(60704), dungeonEvent.getSpanTime().Hours);
						}
						else {
							lbl.text		= string.Format(TableManager.String(60705), Math.Max(0, dungeonEvent.getSpanTime().Minutes));
						}
					}
					else if (dungeonEvent is DungeonEventCollapse) {
						trans	= transform.FindChild("Collapse");
						lbl		= trans.Find("TimeLabel").GetComponent<UILabel>();
						if(0 < dungeonEvent.getSpanTime().Hours) {
							lbl.text		= string.Format(TableManager.String(60724), dungeonEvent.getSpanTime().Hours);
						}
						else {
							lbl.text		= string.Format(TableManager.String(60725), Math.Max(0, dungeonEvent.getSpanTime().Minutes));
						}
					}
					else if (dungeonEvent is DungeonEventStrike) {
						trans	= transform.FindChild("Strike");
						lbl		= trans.Find("TimeLabel").GetComponent<UILabel>();
						if(0 < dungeonEvent.getSpanTime().Hours) {
							lbl.text		= string.Format(TableManager.String(60745), dungeonEvent.getSpanTime().Hours);
						}
						else {
							lbl.text		= string.Format(TableManager.String(60746), Math.Max(0, dungeonEvent.getSpanTime().Minutes));
						}
					}

					trans.gameObject.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// Records the tab, then rebuilds the item cards in every production slot from the ItemCard
	/// prefab, after clearing each slot's old children.
	/// </summary>
	void ChangeProduction(Production production) {
		_curProduction						= production;

		Dungeon	dungeon						= Global.Instance.GetInventory().GetDungeon(_selectDungeonIdx);
		if(dungeon == null) {
			return;
		}

		Character character					= Global.Instance.GetInventory().GetCharacterData(dungeon._charSlot1);

		Transform formProduction			= _dungeonInfoForm.FindChild("CharacterInfo").FindChild("Production");
		for(int i=0 ; i<formProduction.childCount ; ++i) {																
			Util.RemoveChild(formProduction.GetChild(i));
		}

		DesignDungeon design				= dungeon.GetDesignDungeon();

		int nCurReserves					= 0;
		int nMaxReserves					= 0;
		int nCharacterOutput				= -1;

		Transform objectSlot				= null;

		UIButton btn						= null;
		GameObject obj						= ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
		
		GameObject objClone					= null;
		ItemCard card						= null;

		// The active tab button gets the yellow sprite and the other gets gray.
		if(_curProduction == Production.Resource) {
			btn								= _dungeonInfoForm.FindChild("CharacterInfo").FindChild("Resource").GetComponent<UIButton>();
			btn.normalSprite				= "smalltab-yellow";
			btn								= _dungeonInfoForm.FindChild("CharacterInfo").FindChild("Relic").GetComponent<UIButton>();
			btn.normalSprite				= "smalltab-gray";

			DesignResourceType	dataResource = TableManager.Instance.GetResourceType(design._resourceType);

			nCurReserves					= dungeon.GetResource();
			nMaxReserves					= dungeon.GetMaxResource();
			// With no character placed the output is -1, so any entry with a stat of 0 or more
			// counts as exceeding it.
			nCharacterOutput				= character == null ? -1 : character.getProduce();		// 캐릭터의 레벨 정보에 따른 생산량

			for(int i=0 ; i<dataResource._resourceList.Count ; ++i) {
				// Entry i goes into child Slot(i+1).
				objectSlot					= formProduction.FindChild("Slot" + (i+1));
				objClone					= NGUITools.AddChild(objectSlot.gameObject, obj);
				card						= objClone.GetComponent<ItemCard>();

				Item info					= new Item();
				info._designId				= dataResource._resourceList[i]._itemId;
				info._count					= dataResource._resourceList[i]._itemCount;
				info._isCondition			= true;

				// An entry whose stat exceeds the maximum reserves gets an empty card. Otherwise
				// the card is shown and prohibited if its stat exceeds the current reserves or the
				// character output. For example, with max 300, current 150 and output 200: stat
				// 100 is enabled, 180 gets the dungeon level-up flag, and 400 gets an empty card.
				if(dataResource._resourceList[i]._stat <= nMaxReserves) {
					card.setCard(info, BaseCard.CardType.Item_Dungeon);

					if(dataResource._resourceList[i]._stat > nCurReserves || dataResource._resourceList[i]._stat > nCharacterOutput) {
						card.setProhibition(true);
						// The reserves check wins when both limits are exceeded. Only when the
						// reserves suffice is the character limit reported, together with the
						// required stat.
						if(dataResource._resourceList[i]._stat > nCurReserves) {			// 던전 레벨이 낮은 경우
							card.setDungeonLevelUp(true);
						}
						else {
							card.setDungeonLevelUp(false);

							if(dataResource._resourceList[i]._stat > nCharacterOutput) {	// 캐릭터의 레벨이 낮은 경우
								card.setCharacterProduce(true, dataResource._resourceList[i]._stat);
							}
							else {		// 캐릭터가 배치되지 않은 경우.
								card.setCharacterProduce(true, -1);
							}
						}
					}
				}
				else {
					card.setCard(null, BaseCard.CardType.Item_Dungeon, false, null);
				}
			}
		}
		else if(_curProduction == Production.Relic) {
			btn								= _dungeonInfoForm.FindChild("CharacterInfo").FindChild("Resource").GetComponent<UIButton>();
			btn.normalSprite				= "smalltab-gray";
			btn								= _dungeonInfoForm.FindChild("CharacterInfo").FindChild("Relic").GetComponent<UIButton>();
			btn.normalSprite				= "smalltab-yellow";

			// Mirrors the Resource branch using relic reserves and the excavate value, passing
			// false as the first argument to setCharacterProduce.
			DesignRelicType dataRelic		= TableManager.Instance.GetRelicType(design._relicType);
			
			nCurReserves					= dungeon.GetRelic();
			nMaxReserves					= dungeon.GetMaxRelic();
			nCharacterOutput				= character == null ? -1 : character.getExcavate();

			for(int i=0 ; i<dataRelic._relicList.Count ; ++i) {
				objectSlot					= formProduction.FindChild("Slot" + (i+1));
				objClone					= NGUITools.AddChild(objectSlot.gameObject, obj);
				card						= objClone.GetComponent<ItemCard>();
				
				Item info					= new Item();
				info._designId				= dataRelic._relicList[i]._itemId;
				info._count					= dataRelic._relicList[i]._itemCount;
				info._isCondition			= true;
				
				if(dataRelic._relicList[i]._stat <= nMaxReserves) {
					card.setCard(info, BaseCard.CardType.Item_Dungeon);
					
					if(dataRelic._relicList[i]._stat > nCurReserves || dataRelic._relicList[i]._stat > nCharacterOutput) {
						card.setProhibition(true);
						if(dataRelic._relicList[i]._stat > nCurReserves) {
							card.setDungeonLevelUp(true);
						}
						else {
							card.setDungeonLevelUp(false);

							if(dataRelic._relicList[i]._stat > nCharacterOutput) {
								card.setCharacterProduce(false, dataRelic._relicList[i]._stat);
							}
							else {
								card.setCharacterProduce(false, -1);
							}
						}
					}
				}
				else {
					card.setCard(null, BaseCard.CardType.Item_Dungeon, false, null);
				}
			}
		}
	}

	/// <summary>
	/// Dispatches on the clicked object's name. Close and Exit both close the popup.
	/// </summary>
	public override void Message(UIButton btn) {
		if(btn.gameObject.name.Equals("Close")) {
			PopupManager.Instance.Close(this.gameObject);
		}
		else if(btn.gameObject.name.Equals("Exit")) {
			PopupManager.Instance.Close(this.gameObject);
		}
		else if(btn.gameObject.name.Equals("MoveDungeon")) {
			// Needs a selected dungeon; index 0 means none.
			if(_selectDungeonIdx < 1) {
				InstanceMsg.Instance.AddMsg("Select Dungeon!!!", InstanceMsg.Position.Center, 1.0f);
				return;
			}
			
			// Unlike the list and detail views, this event check does not look at the expedition
			// flag. An active event opens its event popup, and this popup stays open.
			if(Global.Instance._GameData._inventory._dicDungeonEvent.ContainsKey(_selectDungeonIdx)) {
				DungeonEvent			dungeonEvent	= Global.Instance._GameData._inventory._dicDungeonEvent[_selectDungeonIdx];
				
				if (dungeonEvent.isEventTime(true)) {
					Dungeon				eventDungeon	= Global.Instance.GetInventory().GetDungeon(_selectDungeonIdx);
					
					if (dungeonEvent is DungeonEventAttacked) {
						PopupDungeonEventAttacked	popup	= PopupManager.Instance.Show<PopupDungeonEventAttacked>(PopupManager.PopupType.DungeonEvent_Attacked);
						popup.InitPopup(eventDungeon);
					}
					else if (dungeonEvent is DungeonEventCollapse) {
						PopupDungeonEventCollapse	popup	= PopupManager.Instance.Show<PopupDungeonEventCollapse>(PopupManager.PopupType.DungeonEvent_Collapse);
						popup.InitPopup(eventDungeon);
					}
					else if (dungeonEvent is DungeonEventStrike) {
						PopupDungeonEventStrike		popup	= PopupManager.Instance.Show<PopupDungeonEventStrike>(PopupManager.PopupType.DungeonEvent_Strike);
						popup.InitPopup(eventDungeon);
					}
					
					return;
				}
			}
			
			// The index is copied to a local before Close, and only the local is used afterward.
			long selectidx	= _selectDungeonIdx;

			PopupManager.Instance.Close(this.gameObject);

			Dungeon	dungeon	= Global.Instance.GetInventory().GetDungeon(selectidx);
			DesignDungeon	design	= dungeon.GetDesignDungeon();

			// Normal and Special dungeons open PopupDungeon, and Fortress opens
			// PopupDungeonFortress, each on its State tab. For any other type the popup simply
			// closes.
			if(design._type == DesignDungeon.Type.Normal || design._type == DesignDungeon.Type.Special) {
				PopupDungeon popup	= PopupManager.Instance.Show<PopupDungeon>(PopupManager.PopupType.Dungeon);
				popup.InitPopup(selectidx, true, PopupDungeon.Tab.State);
			}
			else if(design._type == DesignDungeon.Type.Fortress) {
				PopupDungeonFortress popup	= PopupManager.Instance.Show<PopupDungeonFortress>(PopupManager.PopupType.DungeonFortress);
				popup.InitPopup(selectidx, true, PopupDungeonFortress.Tab.State);
			}
		}
		else if(btn.gameObject.name.Equals("Resource")) {
			ChangeProduction(Production.Resource);
		}
		else if(btn.gameObject.name.Equals("Relic")) {
			ChangeProduction(Production.Relic);
		}
		else if(btn.gameObject.transform.parent.gameObject.name.Equals("Grid")) {
			SelectDungeon(btn);
		}
	}

}
