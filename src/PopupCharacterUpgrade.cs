/*
 * Shows a character's current stats beside its next-level stats and sends single or multi-level
 * upgrade requests. InitPopup must run first: it creates both card prefabs, caches the consume
 * checkers and money labels, then calls initData, which either prepares both cost checks or, when
 * no next level exists, hides the costs and shows the AfterInfoMax panel. Message handles the
 * button clicks, checking level and materials before it sends a WWWUpgradeCharacter request, and
 * _lockBtn blocks further requests until UpdateLevel clears it. UpdateLevel recomputes the
 * next-level data, reruns initData and plays a level-up effect.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 캐릭터 강화 팝업
/// </summary>
public class PopupCharacterUpgrade : PopupBase
{
	/// <summary>
	/// _beforeCard holds the current character and _afterCard its next-level copy, or the same data
	/// when there is no next level. Both are created and filled in InitPopup.
	/// </summary>
	public CharacterCard _beforeCard = null;
	public CharacterCard _afterCard = null;

	/// <summary>
	/// Added to this popup in InitPopup and handed to each skill card in setSkillSlot.
	/// </summary>
	private SkillCardToolTip _skillToolTip = null;

	/// <summary>
	/// Both checkers are initialised in initData, this one with an upgrade count of 1 and the multi
	/// one with GetMultiUpgradeMaxValue, and Message queries the one that matches the clicked
	/// button.
	/// </summary>
	private CheckConsumeCharacterUpgrade _checkConsumeScript = null;
	private CheckConsumeCharacterUpgrade _checkConsumeMultiScript = null;

	private UILabel _moneyLabel = null; // 골드
	private UILabel _cashLabel = null; // 캐쉬

	/// <summary>
	/// Button whose upgrade request is pending. While it is non-null, Message ignores both upgrade
	/// buttons, and only UpdateLevel sets it back to null.
	/// </summary>
	private UIButton _lockBtn = null;
	//-----------------------------------------------------------------------
	// Constructor
	//-----------------------------------------------------------------------
	public PopupCharacterUpgrade()
	{
	}

	//-----------------------------------------------------------------------
	// Method
	//-----------------------------------------------------------------------
	public void InitPopup(Character data)
	{
		// Before
		{
			// The card prefab is added under BeforeInfo/PositionCharacterCard; the after card is
			// built the same way under AfterInfo.
			GameObject result = NGUITools.AddChild(base.transform.Find("BeforeInfo").Find("PositionCharacterCard").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard"));
			result.name = "BeforeCharacterCard"; // 프리팹 이름 변경은 여기서만 하자!
			_beforeCard = result.GetComponent<CharacterCard>();
		}

		// After
		{
			GameObject result = NGUITools.AddChild(base.transform.Find("AfterInfo").Find("PositionCharacterCard").gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard"));
			result.name = "AfterCharacterCard"; // 프리팹 이름 변경은 여기서만 하자!
			_afterCard = result.GetComponent<CharacterCard>();
		}

		_beforeCard._data = data;
		// This is provisional: initData replaces it with the current data when isNextLevel is
		// false.
		_afterCard._data = data.getNextLevelCharacter();

		_skillToolTip = base.gameObject.AddComponent<SkillCardToolTip>();
		UIPanel uiPanel = base.gameObject.GetComponent<UIPanel>();
		// The tooltip depth is offset by the popup panel's depth, so a _panelDepth of 5 on a panel
		// at depth 20 ends up at 25 and draws above the popup.
		_skillToolTip._panelDepth += uiPanel.depth;

		_checkConsumeScript = base.transform.Find("Upgrade").Find("ConsumeCondition").GetComponent<CheckConsumeCharacterUpgrade>();
		_checkConsumeMultiScript = base.transform.Find("UpgradeMulti").Find("ConsumeCondition").GetComponent<CheckConsumeCharacterUpgrade>();

		_moneyLabel = base.transform.Find("Money").Find("Count").GetComponent<UILabel>();
		_cashLabel = base.transform.Find("Cash").Find("Count").GetComponent<UILabel>();
		// The labels must be cached before UpdateMoneyInfo, which writes to them, and initData
		// needs the cards and both checkers assigned above.
		UpdateMoneyInfo();
		initData();
	}

	/// <summary>
	/// Called from InitPopup and UpdateLevel. It refreshes both info panels, then takes one of two
	/// branches: with a next level it fills both consume checkers and the multi-upgrade label; at
	/// max level it hides the cost labels and both consume conditions and shows AfterInfoMax.
	/// </summary>
	private void initData()
	{
		// 최대강화 레벨 인지 확인
		if (!(_beforeCard._data as Character).isNextLevel())
		{
			// Without a next level the after panel shows the same character, so both panels
			// display identical stats.
			_afterCard._data = _beforeCard._data; // 최대레벨일 경우 after 정보 없음
		}
		// Before
		UpdateCharacterInfo(base.transform.Find("BeforeInfo"), _beforeCard);
		// After
		UpdateCharacterInfo(base.transform.Find("AfterInfo"), _afterCard);

		// AfterInfoMax is active only in the max-level branch, and the Close handler in Message
		// reads that to decide whether to start a tutorial.
		GameObject result = base.transform.Find("AfterInfoMax").gameObject;
		
		UILabel multiUpgrade = base.transform.Find("UpgradeMulti").Find("Label").GetComponent<UILabel>();
		// 최대강화 레벨인지 확인
		if ((_beforeCard._data as Character).isNextLevel())
		{
			// 소비아이템 체크
			// 강화시 소비되는 비용
			_checkConsumeScript.init(_afterCard._data as Character, this, 1);

			// The count is formatted into the table string as {0}: a character at level 3 with max
			// level 8 shows 5.
			int descUpgradeCount = GetMultiUpgradeMaxValue();
			multiUpgrade.text = string.Format(TableManager.String(50547), descUpgradeCount);

			// 다중강화 비용
			_checkConsumeMultiScript.init(_afterCard._data as Character, this, descUpgradeCount);

			result.SetActive(false);
		}
		else
		{
			base.transform.FindChild("CostLabel").gameObject.SetActive(false);
			base.transform.FindChild("CostLabel2").gameObject.SetActive(false);
			multiUpgrade.text = TableManager.String(50529);

			result.SetActive(true);
			// Label2 under AfterInfoMax stays visible only when isNextGrade is true.
			if (!(_beforeCard._data as Character).isNextGrade())
			{
				result.transform.FindChild("Label2").gameObject.SetActive(false);
			}
			base.transform.FindChild("Upgrade").FindChild("ConsumeCondition").gameObject.SetActive(false);
			base.transform.FindChild("UpgradeMulti").FindChild("ConsumeCondition").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Fills one info panel (BeforeInfo or AfterInfo) from a card. It sets up the card, writes
	/// name, grade, job and level, then three stat rows whose stats are chosen by the job type 1, 2
	/// or 3. Each row shows the base value and, when the total is above the base, the difference in
	/// its plus label; otherwise the plus label is hidden.
	/// </summary>
	public void UpdateCharacterInfo(Transform parentForm, CharacterCard cardData)
	{
		Character characterData = cardData._data as Character;
		// 카드 초기화
		cardData.setCard(characterData, BaseCard.CardType.Character_Upgrade);
		// 상단 텍스트 Name, Rarity, Level
		Transform topTrans = parentForm.Find("TopLabel");
		// 기본 스텟
		Transform statTrans = parentForm.Find("Stat");

		// 이름
		UILabel nameLabel = topTrans.Find("Name").GetComponent<UILabel>();
		// 등급
		UILabel gradeLabel = topTrans.Find("Grade").GetComponent<UILabel>();
		// 직책
		UILabel jobLabel = topTrans.Find("Job").GetComponent<UILabel>();
		// 레벨
		UILabel levelLabel = topTrans.Find("Level").GetComponent<UILabel>();

		// The job row comes from the character's design row, while the grade row comes from the
		// character's own grade; they supply the name strings and the job type that picks the
		// stats.
		DesignCharacter dCharacterData = TableManager.Instance.GetDesignCharacter(characterData._designId);
		DesignCharacterJob dCharacterJob = TableManager.Instance.GetDesignCharacterJob(dCharacterData._job);
		DesignCharacterGrade dCharacterGrade = TableManager.Instance.GetDesignCharacterGrade(characterData._grade);

		nameLabel.text = cardData._data.getName();
		gradeLabel.text = string.Format("{0}", TableManager.String(dCharacterGrade._name));
		jobLabel.text = string.Format("{0}", TableManager.String(dCharacterJob._name));
		levelLabel.text = string.Format("{0}", characterData._level);

		UILabel statNameLabel = null;
		UILabel statLabel = null;
		UILabel statPlusLabel = null;

		// Stat 1
		statNameLabel = statTrans.FindChild("StatName1").GetComponent<UILabel>();
		statNameLabel.gameObject.SetActive(true);

		statLabel = statNameLabel.transform.FindChild("Stat1").GetComponent<UILabel>();
		statPlusLabel = statNameLabel.transform.FindChild("PlusStat1").GetComponent<UILabel>();
		// If the job type is not 1, 2 or 3, the row is still activated but its texts keep whatever
		// they held before.
		if (dCharacterJob._type == 1)
		{
			statNameLabel.text = TableManager.String(25004); // 체력
			statLabel.text = string.Format("{0:N0}", characterData.getHpBase());
			// Bonus is total minus base: getHp 1200 with getHpBase 1000 shows "+ 200", and a zero
			// or negative difference hides the label.
			int balanceValue = characterData.getHp() - characterData.getHpBase();
			if (0 < balanceValue)
			{
				statPlusLabel.text = string.Format("+ {0:N0}", balanceValue);
				statPlusLabel.gameObject.SetActive(true);
			}
			else
			{
				statPlusLabel.gameObject.SetActive(false);
			}
		}
		else if (dCharacterJob._type == 2)
		{
			statNameLabel.text = TableManager.String(25008); // 기동력
			statLabel.text = string.Format("{0:N0}", characterData.getMobilityBase());
			int balanceValue = characterData.getMobility() - characterData.getMobilityBase();
			if (0 < balanceValue)
			{
				statPlusLabel.text = string.Format("+ {0:N0}", balanceValue);
				statPlusLabel.gameObject.SetActive(true);
			}
			else
			{
				statPlusLabel.gameObject.SetActive(false);
			}
		}
		else if (dCharacterJob._type == 3)
		{
			statNameLabel.text = TableManager.String(25011); // 생산성
			statLabel.text = string.Format("{0:N0}", characterData.getProduceBase());
			int balanceValue = characterData.getProduce() - characterData.getProduceBase();
			if (0 < balanceValue)
			{
				statPlusLabel.text = string.Format("+ {0:N0}", balanceValue);
				statPlusLabel.gameObject.SetActive(true);
			}
			else
			{
				statPlusLabel.gameObject.SetActive(false);
			}
		}

		// Stat 2
		statNameLabel = statTrans.FindChild("StatName2").GetComponent<UILabel>();
		statNameLabel.gameObject.SetActive(true);

		statLabel = statNameLabel.transform.FindChild("Stat2").GetComponent<UILabel>();
		statPlusLabel = statNameLabel.transform.FindChild("PlusStat2").GetComponent<UILabel>();
		if (dCharacterJob._type == 1)
		{
			// Only for job type 1 does the row name depend on the attack type; either way the
			// values shown are the attack values.
			if (dCharacterData._attackType == 1)
			{
				statNameLabel.text = TableManager.String(25005); // 공격력
			}
			else
			{
				statNameLabel.text = TableManager.String(25006); // 명중력
			}
			statLabel.text = string.Format("{0:N0}", characterData.getAttackBase());
			int balanceValue = characterData.getAttack() - characterData.getAttackBase();
			if (0 < balanceValue)
			{
				statPlusLabel.text = string.Format("+ {0:N0}", balanceValue);
				statPlusLabel.gameObject.SetActive(true);
			}
			else
			{
				statPlusLabel.gameObject.SetActive(false);
			}
		}
		else if (dCharacterJob._type == 2)
		{
			statNameLabel.text = TableManager.String(25009); // 행운
			statLabel.text = string.Format("{0:N0}", characterData.getLuckyBase());
			int balanceValue = characterData.getLucky() - characterData.getLuckyBase();
			if (0 < balanceValue)
			{
				statPlusLabel.text = string.Format("+ {0:N0}", balanceValue);
				statPlusLabel.gameObject.SetActive(true);
			}
			else
			{
				statPlusLabel.gameObject.SetActive(false);
			}
		}
		else if (dCharacterJob._type == 3)
		{
			statNameLabel.text = TableManager.String(25012); // 채굴력
			statLabel.text = string.Format("{0:N0}", characterData.getExcavateBase());
			int balanceValue = characterData.getExcavate() - characterData.getExcavateBase();
			if (0 < balanceValue)
			{
				statPlusLabel.text = string.Format("+ {0:N0}", balanceValue);
				statPlusLabel.gameObject.SetActive(true);
			}
			else
			{
				statPlusLabel.gameObject.SetActive(false);
			}
		}

		// Stat 3
		statNameLabel = statTrans.FindChild("StatName3").GetComponent<UILabel>();
		statNameLabel.gameObject.SetActive(true);

		statLabel = statNameLabel.transform.FindChild("Stat3").GetComponent<UILabel>();
		statPlusLabel = statNameLabel.transform.FindChild("PlusStat3").GetComponent<UILabel>();
		if (dCharacterJob._type == 1)
		{
			statNameLabel.text = TableManager.String(25007); // 방어력
			statLabel.text = string.Format("{0:N0}", characterData.getDefenseBase());
			int balanceValue = characterData.getDefense() - characterData.getDefenseBase();
			if (0 < balanceValue)
			{
				statPlusLabel.text = string.Format("+ {0:N0}", balanceValue);
				statPlusLabel.gameObject.SetActive(true);
			}
			else
			{
				statPlusLabel.gameObject.SetActive(false);
			}
		}
		else if (dCharacterJob._type == 2)
		{
			statNameLabel.text = TableManager.String(25010); // 조사력
			statLabel.text = string.Format("{0:N0}", characterData.getSearchBase());
			int balanceValue = characterData.getSearch() - characterData.getSearchBase();
			if (0 < balanceValue)
			{
				statPlusLabel.text = string.Format("+ {0:N0}", balanceValue);
				statPlusLabel.gameObject.SetActive(true);
			}
			else
			{
				statPlusLabel.gameObject.SetActive(false);
			}
		}
		else if (dCharacterJob._type == 3)
		{
			statNameLabel.text = TableManager.String(25013); // 수송력
			statLabel.text = string.Format("{0:N0}", characterData.getTransportBase());
			int balanceValue = characterData.getTransport() - characterData.getTransportBase();
			if (0 < balanceValue)
			{
				statPlusLabel.text = string.Format("+ {0:N0}", balanceValue);
				statPlusLabel.gameObject.SetActive(true);
			}
			else
			{
				statPlusLabel.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Dispatches on the clicked button's GameObject name. Close re-shows the character info
	/// popup's spine, may start a tutorial, and closes. Upgrade and UpgradeMulti share the same
	/// guards and request, differing only in the checker and the upgrade count.
	/// </summary>
	public override void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close"))
		{
			PopupCharacterInfo popupInfo = PopupManager.Instance.GetPopupScript<PopupCharacterInfo>(PopupManager.PopupType.CharacterInfo);
			if (popupInfo != null)
			{
				popupInfo.ShowSpine(true);
			}

			// CharacterPromotion is checked only while CharacterPromotionCheck is incomplete and
			// the max-level panel is active.
			if (!Tutorial.IsTutorialComplete(DesignTutorial.Group.CharacterPromotionCheck))
			{
				GameObject parentForm = base.transform.Find("AfterInfoMax").gameObject;
				if (parentForm != null && parentForm.activeInHierarchy)
				{
					Tutorial.CheckTutorial(DesignTutorial.Group.CharacterPromotion);
				}
			}

			PopupManager.Instance.Close(base.gameObject, Define.PopupAnimation.Close);
		}
		else if (btn.gameObject.name.Equals("Upgrade"))
		{
			// No next level: show a message and send nothing.
			if (!(_beforeCard._data as Character).isNextLevel())
			{
				InstanceMsg.Instance.AddMsg(53532, InstanceMsg.Position.Top, 1f);
				return;
			}

			// 재료조건 확인
			if (_afterCard.getState() == true)
			{
				if (CheckConsume.eResult.result_Completed != _checkConsumeScript.check())
				{
					MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(53503));
					return;
				}
			}

			// With a request already pending the click is dropped without feedback; the guard
			// follows the level and material checks, so those messages can still appear.
			if (null != _lockBtn) return;
			_lockBtn = btn;

			WWWUpgradeCharacter www = WebConnector.Instance.Add<WWWUpgradeCharacter>();
			// The request carries the current index, design id, level and grade, not the
			// next-level values.
			www._inputParam._idx = _beforeCard._data._idx;
			www._inputParam._characterId = _beforeCard._data._designId;
			www._inputParam._level = (_beforeCard._data as Character)._level;
			www._inputParam._grade = (_beforeCard._data as Character)._grade;
			www._inputParam._upgradeCount = 1;
			www._reqButton = btn;
			www.Req();
		}
		else if (btn.gameObject.name.Equals("UpgradeMulti"))
		{
			if (!(_beforeCard._data as Character).isNextLevel())
			{
				InstanceMsg.Instance.AddMsg(53532, InstanceMsg.Position.Top, 1f);
				return;
			}

			// 재료조건 확인
			if (_afterCard.getState() == true)
			{
				if (CheckConsume.eResult.result_Completed != _checkConsumeMultiScript.check())
				{
					MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_One, TableManager.String(53503));
					return;
				}
			}

			if (null != _lockBtn) return;
			_lockBtn = btn;

			WWWUpgradeCharacter www = WebConnector.Instance.Add<WWWUpgradeCharacter>();
			www._inputParam._idx = _beforeCard._data._idx;
			www._inputParam._characterId = _beforeCard._data._designId;
			www._inputParam._level = (_beforeCard._data as Character)._level;
			www._inputParam._grade = (_beforeCard._data as Character)._grade;
			// The same value initData gave the multi checker, so the checked cost and the
			// requested count match for an unchanged level.
			www._inputParam._upgradeCount = GetMultiUpgradeMaxValue();
			www._reqButton = btn;
			www.Req();
		}
		// Reached after Close, after a sent request, or for an unmatched name; the early returns
		// above skip it.
		Log.Normal(btn.name);
	}

	/// <summary>
	/// Slots count from 1. With null data each card is only activated; otherwise slot n gets
	/// getDesignSkill(n), is marked prohibited when n exceeds getMaxSkillSlot, and is cleared when
	/// there is no skill. With a max of 2 and three skills, the third card is prohibited.
	/// </summary>
	private void setSkillSlot(Character data, List<SkillCard> skillList)
	{
		if (data == null)
		{
			foreach (SkillCard card in skillList)
			{
				card.gameObject.SetActive(true);
			}
		}
		else
		{
			int slotCnt = 1;
			foreach (SkillCard card in skillList)
			{
				card.gameObject.SetActive(true);
				DesignSkill skillData = null;

				skillData = data.getDesignSkill(slotCnt);
				if (skillData != null)
				{
					card.setCard(skillData, BaseCard.CardType.Skill_Normal, false, _skillToolTip);

					int maxCnt = data.getMaxSkillSlot();
					if (slotCnt > maxCnt)
					{
						card.setProhibition(true);
					}
				}
				else
				{
					card.setCard(null, BaseCard.CardType.Skill_Normal);
				}

				slotCnt += 1;
			}
		}
	}

	/// <summary>
	/// Slots count from 0 and only indices below getMaxItemSlot are shown, mapped to _itemSlot1
	/// through _itemSlot5. With a max of 3, cards 0 to 2 show slots 1 to 3 and the rest are hidden.
	/// With null data every card is cleared but its active state is left alone.
	/// </summary>
	private void setEquipSlot(Character data, List<ItemCard> itemList)
	{
		if (data == null)
		{
			foreach (ItemCard card in itemList)
			{
				card.setCard(null, BaseCard.CardType.Item_Normal);
			}
		}
		else
		{
			int slotCnt = 0;

			int maxCnt = data.getMaxItemSlot();
			foreach (ItemCard card in itemList)
			{
				if (slotCnt < maxCnt)
				{
					card.gameObject.SetActive(true);

					if (slotCnt == 0)
					{
						card.setCard(data._itemSlot1, BaseCard.CardType.Item_Normal);
					}
					else if (slotCnt == 1)
					{
						card.setCard(data._itemSlot2, BaseCard.CardType.Item_Normal);
					}
					else if (slotCnt == 2)
					{
						card.setCard(data._itemSlot3, BaseCard.CardType.Item_Normal);
					}
					else if (slotCnt == 3)
					{
						card.setCard(data._itemSlot4, BaseCard.CardType.Item_Normal);
					}
					else if (slotCnt == 4)
					{
						card.setCard(data._itemSlot5, BaseCard.CardType.Item_Normal);
					}
				}
				else
				{
					card.gameObject.SetActive(false);
				}

				slotCnt += 1;
			}
		}
	}

	public void UpdateLevel()
	{
		// 캐릭터 데이터 갱신
		_afterCard._data = (_beforeCard._data as Character).getNextLevelCharacter();

		initData();

		UILabel afterNameLabel = base.transform.Find("AfterInfo").Find("TopLabel").Find("Name").GetComponent<UILabel>();

		GameObject fxData = ResManager.GetObject("FxData/", "Prefab_FxCharacter_Levelup2");
			
		// The effect is placed beside the after card, and every RenderQChanger inside it gets a
		// TargetRenderQChanger aimed at the after panel's name label with the value 10.
		GameObject evolutionEffect = NGUITools.AddChild(_afterCard.transform.parent.gameObject, fxData);

		RenderQChanger[] rqc = evolutionEffect.GetComponentsInChildren<RenderQChanger>();

		TargetRenderQChanger afterNameLabelRQC = null;

		for (int i = 0; i < rqc.Length; i++)
		{
			afterNameLabelRQC = rqc[i].gameObject.AddComponent<TargetRenderQChanger>();
			afterNameLabelRQC.SetTarget(afterNameLabel, 10);
		}

		AnimationSequence ani = evolutionEffect.AddComponent<AnimationSequence>();
		ani.PlaySequence("FxDestroy");

		// Releasing the lock here is what lets the next Upgrade or UpgradeMulti click send a
		// request.
		_lockBtn = null;
	}

	public void UpdateMoneyInfo()
	{
		_moneyLabel.text = string.Format("{0:N0}", Global.Instance._GameData._gold);
		// Cash shows _cash plus _eventCash, so 1000 and 500 display as "1,500" with the N0 group
		// separator.
		_cashLabel.text = string.Format("{0:N0}", Global.Instance._GameData._cash + Global.Instance._GameData._eventCash);
	}

	/// <summary>
	/// 다중강화의 강화레벨값을 구함. 최대 10
	/// (MAX레벨 -  현재 레벨) 이 10미만일때 (MAX레벨 -  현재 레벨)
	/// </summary>
	/// <returns></returns>
	private int GetMultiUpgradeMaxValue()
	{
		int maxLevel = (_beforeCard._data as Character).getMaxLevel();
		int currentLevel = (_beforeCard._data as Character).getLevel();

		// The count is capped at 10 and by the levels left: level 95 of 100 gives min(105, 100) -
		// 95 = 5, and level 100 of 100 gives 0. initData calls it only when isNextLevel is true.
		return Mathf.Min(currentLevel + 10, maxLevel) - currentLevel;
	}
}
