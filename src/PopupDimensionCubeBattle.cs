/*
 * Sets up a party-selection popup for a dimension cube battle on a given weekday and level. It
 * shows the target monster with its skills, loads a saved party, and lets the player pick
 * characters from a bottom list. _selectList is the shared state: the bottom list's SelectCard
 * callback and the party cards' UnSelectCard both edit it, then redraw the party grid. Pressing
 * Occupy runs a chain of checks; once they pass, it fills a battle request from the list, stores
 * it globally and switches to the Battle scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupDimensionCubeBattle : PopupBase
{
	public short _level = 1;
	UILabel _money;

	protected GameObject _prefabCard = null;			// 캐릭터 프리팹카드

	protected Transform _myForm = null;					// 내 캐릭터 파티
	protected Transform _enemyForm = null;				// 적 몬스터 파티

	protected UIGrid _myCharacterGrid = null;					// 내 캐릭터 그리드.
	protected ObjectListBottom _characterList;			// 캐릭터 리스트.
	protected CharacterCardToolTip _characterToolTip;	// 캐릭터 툴팁
	protected SkillCardToolTip _skillToolTip;

	public DayOfWeek _dayOfWeek = DayOfWeek.Monday;
	public int _monsterID;

	/// <summary>
	/// Party being assembled. Only Character entries get cards or go into the battle request, and
	/// SelectCard refuses new picks once it holds eight.
	/// </summary>
	protected List<BaseObject> _selectList = new List<BaseObject>();

	/// <summary>
	/// Set once a battle request is built and never cleared in this class, so any later Occupy or
	/// Yes press on the same popup does nothing.
	/// </summary>
	public bool _isBattleStart = false;

	/// <summary>
	/// Order matters. LoadBattleOption fills _selectList before UpdateCharacterList draws it and
	/// before InitList marks those characters as selected. The prefab and form lookups must also
	/// come before UpdateCharacterList, which returns early while either is null.
	/// </summary>
	public void InitPopup(DayOfWeek dayOfWeek, short level, int monsterID)
	{
		DimensionCubeScene.ShopSpine(false);
		
		_dayOfWeek = dayOfWeek;
		_level = level;
		_monsterID = monsterID;
		
		_characterToolTip = gameObject.AddComponent<CharacterCardToolTip>();
		_skillToolTip = gameObject.AddComponent<SkillCardToolTip>();
		// Adds this popup's panel depth to the skill tooltip's own depth value.
		_skillToolTip._panelDepth += gameObject.GetComponent<UIPanel>().depth;

		LoadBattleOption();

		_money = transform.FindChild("Money").FindChild("Count").GetComponent<UILabel>();
		
		_prefabCard = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
		
		_myForm = transform.FindChild("Character");
		_myCharacterGrid = _myForm.FindChild("CharacterCard").GetComponent<UIGrid>();
		_enemyForm = transform.FindChild("Monster");
		
		UpdateEnemyList();
		UpdateCharacterList();
		
		InitList();
		
		UpdateMoney();
	}

	public void UpdateMoney()
	{
		_money.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
	}

	void InitList()
	{
		GameObject obj = NGUITools.AddChild(transform.FindChild("ObjectList").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_ObjectListBottom"));
		_characterList = obj.GetComponent<ObjectListBottom>();
		_characterList._toolTipScript = _characterToolTip;
		// Pow(2, 3) evaluates to 8, the same count as the party cap in SelectCard, and SelectCard
		// receives every pick and unpick from the list.
		_characterList.init(BaseCard.CardType.Character_Battle_SelectItem, (int)Mathf.Pow(2, 3), new ObjectListBottom.selectDelegate(SelectCard), Inventory.CharacterListSort.Attack, true);
		_characterList.transform.Find("Button").gameObject.SetActive(true);
		_characterList.transform.Find("Button").Find("Character").gameObject.SetActive(false);
		_characterList.transform.Find("Button").Find("Monster").gameObject.SetActive(false);
		SceneDirector.BuildButtonMessage(_characterList.transform.Find("Button").gameObject, this, "Message");

		// Preloaded party members start out marked as selected in the bottom list.
		foreach(BaseObject listData in _selectList)
		{
			if(listData is Character)
			{
				_characterList.Select(listData._idx);
			}
		}

		_characterList.ChangeDepth(transform.GetComponent<UIPanel>().depth + 1);
	}

	/// <summary>
	/// Restores the saved party from a comma-separated list of character indices. It prefers a
	/// weekday key (Monday, DayOfWeek value 1, reads "BattleDemensionCubeCharList_1") and falls
	/// back to the shared key when that is empty.
	/// </summary>
	void LoadBattleOption()
	{
		string textData = string.Empty;
		string dayOption = string.Format("{0}_{1}", Option.OptionType.BattleDemensionCubeCharList.ToString(), (int)_dayOfWeek);
		textData = Option.GetOption(dayOption, string.Empty);
		if (string.IsNullOrEmpty(textData))
		{
			textData = Option.GetOption(Option.OptionType.BattleDemensionCubeCharList, string.Empty);
		}
		List<long> idxList = new List<long>();
		if(!string.IsNullOrEmpty(textData))
		{
			// Empty entries from doubled or trailing commas are dropped; a non-numeric entry makes
			// long.Parse throw.
			string[] charFormData = textData.Split(",".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
			foreach(string charFormIdx in charFormData)
			{
				idxList.Add(long.Parse(charFormIdx));
			}
		}

		if(0 < idxList.Count)
		{
			// Walks backwards so a removal does not shift entries still to be checked; characters
			// deployed elsewhere or out exploring are dropped.
			for(int i=idxList.Count-1; i>=0; --i)
			{
				long charIdx = idxList[i];

				if(Global.Instance._GameData._inventory.isCharacterDeploy(charIdx, 0L, 0L, 0L, 0L, false))
				{
					idxList.Remove(charIdx);
				}
				else if(Global.Instance._GameData._inventory.isCharacterExplore(charIdx))
				{
					idxList.Remove(charIdx);
				}
			}
		}

		foreach(long charIdx in idxList)
		{
			// Indices that yield no owned character are skipped.
			Character charData = Global.Instance._GameData._inventory.GetCharacterDataOnlyOwner(charIdx);
			if(charData!=null)
			{
				_selectList.Add(charData);
			}
		}
	}
	
	public List<BaseObject> getSelectList()
	{
		return _selectList;
	}

	/// <summary>
	/// Occupy checks run in a fixed order. First comes the cube check on UTC shifted forward nine
	/// hours, which offers a reset prompt. Then a full inventory, then an empty party, then a party
	/// under eight, which asks for confirmation with the count and continues in OnBattle. A full
	/// party of eight starts at once.
	/// </summary>
	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("Close"))
		{
			DimensionCubeScene.ShopSpine(true);
			PopupManager.Instance.Close(this.gameObject, Define.PopupAnimation.Close);
		}
		else if(btn.gameObject.name.Equals("Occupy"))
		{
			Global.Instance._GameData._isBattleSkip = false;

			if(Global.Instance._GameData.CheckGetDimentionCube(System.DateTime.UtcNow.AddHours(9)))
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, 64518, new MsgBox.PopupMessage(OnResetCube));
			}
			else if(Global.Instance._GameData.isItemFull(0))
			{
				InstanceMsg.Instance.AddMsg(TableManager.String(55702), InstanceMsg.Position.Center, 1f);
			}
			else if(_selectList.Count < 1)
			{
				InstanceMsg.Instance.AddMsg(TableManager.String(53618), InstanceMsg.Position.Top, 1f);
			}
			else if(_selectList.Count < 8)
			{
				MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, string.Format(TableManager.String(53617), _selectList.Count), new MsgBox.PopupMessage(OnBattle));
			}
			else
			{
				if(_isBattleStart)
					return;

				_isBattleStart = true;
				
				WWWBattleDimensionCube data = WebConnector.Instance.Add<WWWBattleDimensionCube>();
				data._inputParam._dayOfWeek = _dayOfWeek;
				data._inputParam._level = _level;
				// Only Character entries are sent, in the sorted order UpdateCharacterList left
				// the list in.
				foreach(BaseObject character in _selectList)
				{
					if(character is Character)
					{
						data._inputParam._charIdxList.Add(character._idx);
					}
				}
				Global.Instance._GameData._isBattlePVE = true;
				// The request is kept on Global rather than sent with Req() here, and then the
				// Battle scene is loaded.
				Global.Instance._battleWWWData = data;
				SceneDirector.ChangeScene("Battle");
			}


		}
	}

	/// <summary>
	/// Confirmation callback for a party under eight. Yes builds the same request that Occupy
	/// builds for a full party, and the message box closes whichever button was pressed.
	/// </summary>
	public void OnBattle(GameObject popupObj, UIButton btn)
	{
		if(btn.gameObject.name.Equals("Yes"))
		{
			if(_isBattleStart)
				return;
			
			_isBattleStart = true;
			
			WWWBattleDimensionCube data = WebConnector.Instance.Add<WWWBattleDimensionCube>();
			data._inputParam._dayOfWeek = _dayOfWeek;
			data._inputParam._level = _level;
			foreach(BaseObject character in _selectList)
			{
				if(character is Character)
				{
					data._inputParam._charIdxList.Add(character._idx);
				}
			}
			Global.Instance._GameData._isBattlePVE = true;
			Global.Instance._battleWWWData = data;
			SceneDirector.ChangeScene("Battle");
		}
		
		MsgBox.Instance.Close(popupObj);
	}

	/// <summary>
	/// Returns with nothing built if the monster id is not in the table. Otherwise it shows the
	/// monster's victory animation and a card for each of its five skill slots that has a level-one
	/// skill.
	/// </summary>
	private void UpdateEnemyList()
	{
		DesignMonster monster = TableManager.Instance.GetMonster(_monsterID);
		if(monster == null)	return;
		
		UISprite spriteBackground = transform.Find("Background").GetComponent<UISprite>();
		GameObject spinePrefab = ResManager.GetObject("SpineData/", "Prefab_ObjectSpine");
		ObjectSpine objSpineEnemy = null;
		objSpineEnemy = NGUITools.AddChild(_enemyForm.Find("SpinePosition").gameObject, spinePrefab).GetComponent<ObjectSpine>();
		objSpineEnemy.Init(monster._spineFolder, monster._spineData, ObjectSpine.Animation.victory, spriteBackground);
		objSpineEnemy.SetRenderQValue(1);
		
		UIGrid enemySkillGrid = _enemyForm.Find("SkillSet").GetComponent<UIGrid>();
		// Clears old skill cards so a repeat call does not stack them.
		Util.RemoveChild(enemySkillGrid.transform, true);
		GameObject skillPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard");
		int[] skillList = {monster._skill1, monster._skill2, monster._skill3, monster._skill4, monster._skill5};
		foreach (int id in skillList)
		{
			DesignSkill skill = TableManager.Instance.GetLevel1Skill(id);
			if(skill == null) continue;

			GameObject card = NGUITools.AddChild(enemySkillGrid.gameObject, skillPrefab);
			SkillCard skillCard = card.GetComponent<SkillCard>();
			skillCard.setCard(skill, BaseCard.CardType.Skill_Normal, false, _skillToolTip);
		}
		enemySkillGrid.Reposition();
	}
	
	/// <summary>
	/// 캐릭터 리스트 업데이트.
	/// </summary>
	private void UpdateCharacterList()
	{
		if (null == _prefabCard) return;
		if (null == _myForm) return;
		
		Util.RemoveChild(_myCharacterGrid.transform, true);	// 현재 그리드에 있던 캐릭터 카드 다 지워주기.
		
		_selectList.Sort(SortByAvgStatA);

		// Draws up to eight slots. Each card is named after its index in the sorted list, which
		// UnSelectCard reads back, so the sort must come first; non-Character entries leave gaps
		// in the names.
		for(int i = 0; i < 8; i++)
		{
			BaseObject listData = _selectList.Count > i ? _selectList[i] : null;
			if(!(listData is Character))
				continue;

			GameObject card = NGUITools.AddChild(_myCharacterGrid.gameObject, _prefabCard);
			card.name = i.ToString();
			CharacterCard cardScript = card.GetComponent<CharacterCard>();
			cardScript.setCard(listData, BaseCard.CardType.Character_Battle_Selected, false, _characterToolTip);
			SceneDirector.BuildButtonMessage(card, this, "UnSelectCard");
		}

		_myCharacterGrid.Reposition();
	}
	
	/// <summary>
	/// At eight members a new pick is refused with a message and undone in the bottom list. Every
	/// call redraws the party grid.
	/// </summary>
	private void SelectCard(BaseObject data, bool isSelect)
	{
		if(isSelect)
		{
			if(8 <= _selectList.Count)
			{
				InstanceMsg.Instance.AddMsg(TableManager.String(53526), InstanceMsg.Position.Center, 1f);
				_characterList.UnSelect(data._idx);
			}
			else
			{
				_selectList.Add(data);
			}
		}
		else
		{
			_selectList.Remove(data);
		}

		UpdateCharacterList();
	}
	
	/// <summary>
	/// 캐릭터 보유자산 클릭시 리스트에서 삭제.
	/// </summary>
	/// <param name="btn">요청한 버튼.</param>
	void UnSelectCard(UIButton btn)
	{
		// Ignores taps while the bottom list is animating a card.
		if(_characterList.IsCardAnimation())
			return;
		
		// The card's name is its index in _selectList, as set in UpdateCharacterList; a stale
		// index past the end is ignored.
		int index = Convert.ToInt32(btn.gameObject.name);
		
		if(index >= _selectList.Count)
			return;

		BaseObject listData = _selectList[index];
		// Unselects in the bottom list first, then removes through SelectCard so the grid is
		// redrawn.
		_characterList.UnSelect(_selectList[index]._idx);
		// 보유자산 캐릭터 카드 클릭 시 delete.
		SelectCard(listData, false);
	}

	/// <summary>
	/// Descending by average stat A: with a at 50 and b at 70, 70.CompareTo(50) is 1, so b sorts
	/// first.
	/// </summary>
	int SortByAvgStatA(BaseObject a, BaseObject b)
	{
		int value = (b as AliveObject).getAvgStatA().CompareTo((a as AliveObject).getAvgStatA());
		return value;
	}

	/// <summary>
	/// Reset prompt callback: shows a wait popup, sends the cube request and closes the message box
	/// without starting a battle.
	/// </summary>
	public void OnResetCube(GameObject popupObj, UIButton btn)
	{
		PopupManager.Instance.Show<PopupInteractionWait>(PopupManager.PopupType.InteractionWait, Define.PopupAnimation.None);
		WWWGetDimensionCube data = WebConnector.Instance.Add<WWWGetDimensionCube>();
		data.Req();
		
		MsgBox.Instance.Close(popupObj);
	}
}
