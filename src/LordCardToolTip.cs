/*
 * Fills a tooltip for a lord character card and handles that tooltip's buttons. show loads the
 * tooltip prefab once and then defers to the base class, while updateInfo reads the Character held
 * in _cardData. updateInfo writes its name, level and three stats, builds a pool of ten skill
 * cards on its first run, and passes the character to setSkillSlot. setSkillSlot marks each card
 * against the active skill ids in the inventory's lord data and then selects the first card
 * through SkillSlot. Message opens the lord info popup, or the level-up popup once the next level
 * exists and the guard post requirement is met.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections.Generic;

public class LordCardToolTip : BaseCardToolTip
{
	/// <summary>
	/// Looked up again on every updateInfo call and cleared there; SkillSlot fills it with the
	/// selected skill's description.
	/// </summary>
	private UILabel _skillDesc = null;

	/// <summary>
	/// Filled once with ten cards and reused afterwards; position in the list is the 1-based skill
	/// slot number minus one.
	/// </summary>
	private List<SkillCard> _skillList = new List<SkillCard>();

	public LordCardToolTip()
	{
	}

	///////////////////////////////////////////////////////
	public override void show()
	{
		_durationTime = 0.1f;
		// The prefab is loaded only on the first show and kept in the field for later calls.
		if (_toolTipPrefab == null)
		{
			_toolTipPrefab = ResManager.GetObject("OtherWorld/Prefab/", "Prefab_LordToolTip");
		}

		base.show();
	}

	public override void updateInfo()
	{
		if (_cardData == null)
		{
			return;
		}

		// Only Character data is shown; any other data type leaves the tooltip untouched and skips
		// base.updateInfo.
		if (_cardData._data is Character == false)
		{
			return;
		}

		// 이름, 레벨
		Character lordCh = (Character)_cardData._data;
		DesignCharacter lordDesignCh = lordCh.getDesignData();

		DesignCharacterJob jobData = TableManager.Instance.GetDesignCharacterJob(lordDesignCh._job);
		DesignCharacterGrade gradeData = TableManager.Instance.GetDesignCharacterGrade(lordCh._grade);
		// If any table lookup fails, the method returns before any label is written and without
		// calling base.updateInfo.
		if (lordDesignCh == null || jobData == null || gradeData == null)
		{
			return;
		}

		Transform topLabel = _toolTipObj.transform.Find("Info").Find("TopLabel");
		Transform stat = _toolTipObj.transform.Find("Info").Find("Stat");

		UILabel name = topLabel.Find("Name").GetComponent<UILabel>();
		name.text = string.Format("LV.{0} {1}", lordCh._level, TableManager.String(lordDesignCh._name));

		// 스탯
		UILabel statName = null;
		UILabel statNum = null;
		UILabel statPlusNum = null;

		// 체력 (장비값 보정)
		statName = stat.FindChild("StatName1").GetComponent<UILabel>();
		statName.gameObject.SetActive(true);
		statNum = statName.transform.FindChild("Stat1").GetComponent<UILabel>();
		statPlusNum = statName.transform.FindChild("PlusStat1").GetComponent<UILabel>();

		statName.text = TableManager.String(25004);
		// The label shows the base value only; the equipment bonus goes to a separate plus label.
		statNum.text = string.Format("{0:N0}", lordCh.getHpBase());

		// The bonus is the total minus the base. For example, getHp 1250 with getHpBase 1000 shows
		// "1,000" and "+ 250", while a zero or negative difference hides the plus label.
		int statPlusValue = lordCh.getHp() - lordCh.getHpBase();
		if (0 < statPlusValue)
		{
			statPlusNum.text = string.Format("+ {0:N0}", statPlusValue);
			statPlusNum.gameObject.SetActive(true);
		}
		else
		{
			statPlusNum.gameObject.SetActive(false);
		}

		// 공격 (장비값 보정)
		statName = stat.FindChild("StatName2").GetComponent<UILabel>();
		statName.gameObject.SetActive(true);
		statNum = statName.transform.FindChild("Stat2").GetComponent<UILabel>();
		statPlusNum = statName.transform.FindChild("PlusStat2").GetComponent<UILabel>();

		// An _attackType of 1 selects string 25005 for this row, and any other value selects
		// 25006.
		if (lordDesignCh._attackType == 1)
		{
			statName.text = TableManager.String(25005);
		}
		else
		{
			statName.text = TableManager.String(25006);
		}

		statNum.text = string.Format("{0:N0}", lordCh.getAttackBase());

		statPlusValue = lordCh.getAttack() - lordCh.getAttackBase();
		if (0 < statPlusValue)
		{
			statPlusNum.text = string.Format("+ {0:N0}", statPlusValue);
			statPlusNum.gameObject.SetActive(true);
		}
		else
		{
			statPlusNum.gameObject.SetActive(false);
		}

		// 방어 (장비값 보정)
		statName = stat.FindChild("StatName3").GetComponent<UILabel>();
		statName.gameObject.SetActive(true);
		statNum = statName.transform.FindChild("Stat3").GetComponent<UILabel>();
		statPlusNum = statName.transform.FindChild("PlusStat3").GetComponent<UILabel>();

		statName.text = TableManager.String(25007);
		statNum.text = string.Format("{0:N0}", lordCh.getDefenseBase());

		statPlusValue = lordCh.getDefense() - lordCh.getDefenseBase();
		if (0 < statPlusValue)
		{
			statPlusNum.text = string.Format("+ {0:N0}", statPlusValue);
			statPlusNum.gameObject.SetActive(true);
		}
		else
		{
			statPlusNum.gameObject.SetActive(false);
		}

		// Grid Setting
		UIGrid itemGrid = _toolTipObj.transform.Find("Info").Find("Item").Find("Grid").GetComponent<UIGrid>();
		UIGrid skillGrid = _toolTipObj.transform.Find("Info").Find("Skill").Find("Grid").GetComponent<UIGrid>();
		_skillDesc = _toolTipObj.transform.Find("Info").Find("Skill").Find("SkillDesc").GetComponent<UILabel>();
		_skillDesc.text = string.Empty;

		// Cards are created only while the pool is empty, so later calls just clear selection and
		// the grid stays at ten cards.
		if (_skillList.Count < 1)
		{
			for (int i = 0; i < 10; ++i)
			{
				GameObject card = NGUITools.AddChild(skillGrid.gameObject, ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard"));
				card.name = string.Format("skillCard{0}", (i + 1));
				SkillCard skillCard = card.GetComponent<SkillCard>();

				_skillList.Add(skillCard);
			}
		}
		else
		{
			foreach (SkillCard skillCard in _skillList)
			{
				skillCard.Select(false);
			}
		}

		// Called after cards may have been added, so the new children get laid out.
		itemGrid.Reposition();
		skillGrid.Reposition();

		setEquipSlot(lordCh);
		setSkillSlot(lordCh);

		SceneDirector.BuildButtonMessage(skillGrid.gameObject, this, "SkillSlot");
		base.updateInfo();
	}

	private void setSkillSlot(Character data)
	{
		if (data != null)
		{
			// The slot number starts at 1; it is passed to getDesignSkill and compared against
			// getMaxSkillSlot.
			int idx = 1;
			DesignCharacter lordDesignCh = data.getDesignData();
			LordData lordData = Global.Instance.GetInventory().GetOtherTownParam()._lordData;
			if (lordData == null)
			{
				// Without lord data, the cards keep the cleared state left by updateInfo and no
				// first card is selected.
				return;
			}
			foreach (SkillCard skillCard in _skillList)
			{
				skillCard.gameObject.SetActive(true);
				DesignSkill designSkill = null;

				designSkill = data.getDesignSkill(idx, false);

				if (designSkill != null)
				{
					skillCard.setCard(designSkill, BaseCard.CardType.Skill_Lord, false, null);

					int maxSkillSlot = data.getMaxSkillSlot();
					// A skill counts as in use when its index matches any of the five active skill
					// ids.
					if (skillCard._designSkill._index == lordData._activeSkillId1 || skillCard._designSkill._index == lordData._activeSkillId2 ||
						skillCard._designSkill._index == lordData._activeSkillId3 ||
						skillCard._designSkill._index == lordData._activeSkillId4 ||
						skillCard._designSkill._index == lordData._activeSkillId5)
					{
						skillCard.setUse(true);
					}
					else
					{
						skillCard.setUse(false);
					}
					// Filled slots past the character's limit are marked prohibited. With
					// getMaxSkillSlot 3, for example, slots 4 to 10 that hold a skill get this
					// mark.
					if (idx > maxSkillSlot)
					{
						skillCard.setProhibition(true, -1);
					}
				}
				else
				{
					// Slots without a skill are still reset with a null skill, so no data from an
					// earlier character remains on them.
					skillCard.setCard(null, BaseCard.CardType.Skill_Lord, false, null);
				}

				++idx;
			}
			// Selects slot 1 so its description appears. If slot 1 has no skill, SkillSlot does
			// nothing and the description stays empty.
			SkillSlot(_skillList[0].GetComponent<UIButton>());
		}

	}

	private void setEquipSlot(Character data)
	{
	}

	/// <summary>
	/// Only a card holding a skill changes the selection; clicks on empty cards keep the current
	/// highlight and text.
	/// </summary>
	private void SkillSlot(UIButton btn)
	{
		SkillCard card = btn.gameObject.GetComponent<SkillCard>();
		if (card != null)
		{
			if (card._designSkill != null)
			{
				foreach (SkillCard skillCard in _skillList)
				{
					// Exactly one card ends up selected: the clicked one.
					skillCard.Select(card == skillCard ? true : false);
				}
				_skillDesc.text = card._designSkill.FunctionDescription();
			}
		}
	}

	public override void Message(UIButton btn)
	{
		// A non-Character payload yields null here and the message is ignored.
		Character data = _cardData._data as Character;
		if (data == null)
		{
			return;
		}

		if (btn.gameObject.name.Equals("LordInfo"))
		{
			PopupLordInfo popup = PopupManager.Instance.Show<PopupLordInfo>(PopupManager.PopupType.LordInfo, Define.PopupAnimation.Open, true);
			popup.InitPopup(Global.Instance._GameData._otherWorldCityID);
		}
		else if (btn.gameObject.name.Equals("Upgrade"))
		{
			LordData lord = Global.Instance.GetInventory().GetOtherTownParam()._lordData;
			if (lord == null)
			{
				return;
			}

			DesignLordLevel.LordData data_ = TableManager.Instance.getDesignLordLevel(lord._lordId, lord._level);

			DesignLordLevel.LordData nextData = TableManager.Instance.getDesignLordLevel(lord._lordId, lord._level + 1);

			// A missing row for the next level is treated as max level: message 53532 is shown and
			// no popup opens.
			if (nextData == null)
			{
				InstanceMsg.Instance.AddMsg(53532, InstanceMsg.Position.Top, 1f);
				return;
			}

			//거점 요구조건확인

			int totalCount = Global.Instance.GetInventory().GetGuardPostCount(Global.Instance._GameData._otherWorldID);

			// Compares guard posts owned in the current other world with the next level's
			// requirement. For example, 4 owned against 5 needed shows message 104406.
			bool bguardpostCondition = totalCount >= nextData._needGuardPost;

			if (bguardpostCondition == false)
			{
				InstanceMsg.Instance.AddMsg(104406, InstanceMsg.Position.Top, 1f);
				return;
			}

			PopupLordLVUP popup = PopupManager.Instance.Show<PopupLordLVUP>(PopupManager.PopupType.LordLVUP, Define.PopupAnimation.Open, true);
			popup.InitPopup(Global.Instance._GameData._otherWorldCityID);
		}
	}
}
