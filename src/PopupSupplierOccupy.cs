/*
 * Shows an attack screen for a resource supplier and reacts to its buttons. InitPopup fills the
 * level, name, owner, drawn-amount slider, a buff skill card, five defender cards and the resource
 * figures from the Essence and its design data, then sets _initialize. After that, Update calls
 * UpdateInformation about once per second to refresh the remaining-time and shield labels. Message
 * either closes the popup, asks for confirmation before giving the supplier up (OnCancel sends the
 * request), or opens a battle popup. For a supplier with no owner, InitPopup writes default
 * defenders into the Essence's owner data, changing that shared object.
 */
using System;
using UnityEngine;

public class PopupSupplierOccupy : PopupBase
{
	/// <summary>
	/// Keeps Update from calling UpdateInformation before InitPopup has assigned _essence.
	/// </summary>
	private bool _initialize = false;

	protected SkillCardToolTip _skillToolTip;

	private Essence _essence;

	private UILabel _timeLabel;

	/// <summary>
	/// Whole-second value of Time.time at the last refresh. A value of -1 means no refresh has
	/// happened yet.
	/// </summary>
	private int prevSeconds = -1;

	public void InitPopup(Essence essence, Essence prevEssence, World prevWorld)
	{
		this._essence = essence;
		this._skillToolTip = base.gameObject.AddComponent<SkillCardToolTip>();
		// Offsets the tooltip's panel depth by this popup's UIPanel depth.
		this._skillToolTip._panelDepth += base.gameObject.GetComponent<UIPanel>().depth;
		// Warns when the previous world records a last owner that is neither the local user nor
		// the previous essence's owner. prevWorld is dereferenced whenever prevEssence is
		// non-null.
		if (prevEssence != null && 0 < prevWorld._findEssenceLastOwner && prevWorld._findEssenceLastOwner != Global.Instance._GameData._userId && prevWorld._findEssenceLastOwner != prevEssence._owner._userId)
		{
			InstanceMsg.Instance.AddMsg(102654, InstanceMsg.Position.Top, 1f);
		}
		DesignEssenceProduction designEssenceProduction = this._essence.GetDesignEssenceProduction();
		GameObject supplierPrefab = ResManager.GetObject("World/", "Prefab_AreaSupplier");
		GameObject supplierIcon = NGUITools.AddChild(base.transform.FindChild("SupplierIcon").gameObject, supplierPrefab);
		designEssenceProduction.UpdateIcon(supplierIcon.transform.FindChild("Supplier"));
		Transform supplierInfo = base.transform.FindChild("SupplierInfo");
		supplierInfo.FindChild("LV").GetComponent<UILabel>().text = string.Format(TableManager.String(102113), designEssenceProduction._level);
		supplierInfo.FindChild("Name").GetComponent<UILabel>().text = TableManager.String(designEssenceProduction._name);
		supplierInfo.FindChild("Owner").GetComponent<UILabel>().text = ((0 < essence._owner._userId) ? string.Format(TableManager.String(102103), this._essence._owner._userName) : TableManager.String(8201));
		this.UpdateInformation();
		// Drawn amount and ratio, for example max 1000 and remaining 250 give 750 and 0.75. The
		// ratio feeds both the label and the slider.
		long drawn = essence._maxEssence - essence._essence;
		float drawnRatio = (float)drawn / (float)essence._maxEssence;
		supplierInfo.FindChild("EssenceSum").FindChild("Label").GetComponent<UILabel>().text = string.Format(TableManager.String(102105), drawn, drawnRatio);
		supplierInfo.FindChild("Slider").GetComponent<UISlider>().value = drawnRatio;
		supplierInfo.FindChild("SliderLabel").GetComponent<UILabel>().text = string.Format(TableManager.String(66108), drawn, essence._maxEssence);
		// An unowned supplier gets its defense from design data: the first buff skill, plus
		// monsters for as many of the five slots as the list covers. A list of 3 fills slots 0-2,
		// and slots 3-4 get id 0, which shows as an empty character card below.
		if (this._essence._owner._userId == 0)
		{
			this._essence._owner._defSkill = designEssenceProduction._buffSkillList[0];
			// Assumes _defencer holds at least five entries. The display loop below makes the same
			// assumption.
			for (int i = 0; i < 5; i++)
			{
				int monsterId = 0;
				if (i + 1 <= designEssenceProduction._defenseMonsterList.Count)
				{
					monsterId = designEssenceProduction._defenseMonsterList[i];
				}
				this._essence._owner._defencer[i]._defSlot = 0L;
				this._essence._owner._defencer[i]._isMon = ((0 < monsterId) ? true : false);
				this._essence._owner._defencer[i]._isBlind = false;
				this._essence._owner._defencer[i]._charId = monsterId;
				this._essence._owner._defencer[i]._charGrade = 0;
				this._essence._owner._defencer[i]._charLv = 0;
				this._essence._owner._defencer[i]._charEnchantLv = 0;
			}
		}
		Transform characterInfo = base.transform.FindChild("CharacterInfo");
		UIGrid buffGrid = characterInfo.FindChild("DungeonBuff").FindChild("SkillCardPosition").FindChild("Grid").GetComponent<UIGrid>();
		// The buff card is added only when a level-1 skill exists for the owner's defense skill.
		DesignSkill level1Skill = TableManager.Instance.GetLevel1Skill(this._essence._owner._defSkill);
		if (level1Skill != null)
		{
			GameObject skillCardPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_SkillCard");
			GameObject buffCard = NGUITools.AddChild(buffGrid.gameObject, skillCardPrefab);
			SkillCard card = buffCard.GetComponent<SkillCard>();
			card.setCard(level1Skill, BaseCard.CardType.Skill_Normal, false, this._skillToolTip);
		}
		UIGrid characterGrid = characterInfo.FindChild("CharacterPosition").FindChild("Grid").GetComponent<UIGrid>();
		for (int j = 0; j < 5; j++)
		{
			EssenceDefencer essenceDefencer = this._essence._owner._defencer[j];
			// Grade 0 with a positive id means a monster. Every other case, including id 0, takes
			// the character-card branch.
			if (essenceDefencer._charGrade == 0 && 0 < essenceDefencer._charId)
			{
				GameObject monsterCardPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_MonsterCard");
				GameObject monsterCardObject = NGUITools.AddChild(characterGrid.gameObject, monsterCardPrefab);
				MonsterCard monsterCard = monsterCardObject.GetComponent<MonsterCard>();
				Monster monster = new Monster();
				monster._designId = essenceDefencer._charId;
				monster._enchantLevel = essenceDefencer._charEnchantLv;
				monster._isCondition = true;
				// A blind defender gets a card with no data, which is then hidden, so its identity
				// is never shown.
				if (essenceDefencer._isBlind)
				{
					monsterCard.setCard(null, BaseCard.CardType.Monster_Essence_Occupy_Selected, false, null);
					monsterCard.Hide(true);
				}
				else
				{
					monsterCard.setCard(monster, BaseCard.CardType.Monster_Essence_Occupy_Selected, false, null);
				}
			}
			else
			{
				GameObject characterCardPrefab = ResManager.GetObject("Prefab/Object/", "Prefab_CharacterCard");
				GameObject characterCardObject = NGUITools.AddChild(characterGrid.gameObject, characterCardPrefab);
				CharacterCard characterCard = characterCardObject.GetComponent<CharacterCard>();
				// An id below 1 produces an empty character card.
				if (1 > essenceDefencer._charId)
				{
					characterCard.setCard(null, BaseCard.CardType.Character_Normal, false, null);
				}
				else
				{
					Character character = new Character();
					character._designId = essenceDefencer._charId;
					character._grade = essenceDefencer._charGrade;
					character._level = essenceDefencer._charLv;
					character._enchantLevel = essenceDefencer._charEnchantLv;
					character._honorVestiture0 = essenceDefencer._honorVestiture0;
					character._honorVestiture1 = essenceDefencer._honorVestiture1;
					character._honorVestiture2 = essenceDefencer._honorVestiture2;
					character._honorVestiture3 = essenceDefencer._honorVestiture3;
					character._honorVestiture4 = essenceDefencer._honorVestiture4;
					character._honorVestiture5 = essenceDefencer._honorVestiture5;
					character._isCondition = true;
					if (essenceDefencer._isBlind)
					{
						characterCard.setCard(null, BaseCard.CardType.Character_Essence_Occupy_Selected, false, null);
						characterCard.Hide(true);
					}
					else
					{
						characterCard.setCard(character, BaseCard.CardType.Character_Essence_Occupy_Selected, false, null);
					}
				}
			}
		}
		characterGrid.Reposition();
		Transform essenceInfo = base.transform.FindChild("EssenceInfo");
		UISprite essenceIcon = essenceInfo.FindChild("Icon").GetComponent<UISprite>();
		essenceIcon.atlas = this._essence.GetEssenceAtlas();
		essenceIcon.spriteName = this._essence.GetEssenceSpriteName();
		essenceInfo.FindChild("KeepResource").FindChild("Label").GetComponent<UILabel>().text = string.Format("{0:N0}", essence._owner._manager._getEssence);
		// Occupy amount is floor(kept amount × plunder ratio from game config). For example, 12345
		// × 0.3 = 3703.5, which is shown as "3,703".
		essenceInfo.FindChild("OccupyResource").FindChild("Label").GetComponent<UILabel>().text = string.Format("{0:N0}", Math.Floor((double)((float)essence._owner._manager._getEssence * Convert.ToSingle(TableManager.Instance.GetGameConfig("ESSENSPRODUCTION_PLUNDERVALUE")))));
		// The static label uses the first text only when both the material and manager slot 1 are
		// positive.
		if (essence._owner._manager._setMaterial > 0L && essence._owner._manager._mngSlot1 > 0L)
		{
			essenceInfo.FindChild("StaticLabel").GetComponent<UILabel>().text = TableManager.String(102203);
		}
		else
		{
			essenceInfo.FindChild("StaticLabel").GetComponent<UILabel>().text = TableManager.String(102204);
		}
		this._initialize = true;
		Tutorial.CheckTutorial(DesignTutorial.Group.FindEssence, null);
	}

	private void Update()
	{
		if (!this._initialize)
		{
			return;
		}
		// Refreshes only when the truncated second has advanced by at least one. With prevSeconds
		// 12, time 12.9 is skipped and 13.0 refreshes.
		if (this.prevSeconds != -1 && 1 > (int)Math.Truncate((double)Time.time) - this.prevSeconds)
		{
			return;
		}
		this.prevSeconds = (int)Math.Truncate((double)Time.time);
		this.UpdateInformation();
	}

	public void UpdateInformation()
	{
		// Uses UTC shifted by nine hours as "now", so _limitTime and _protectionTime must be in
		// that same offset for the differences to be correct.
		DateTime now = DateTime.UtcNow.AddHours(9.0);
		TimeSpan timeLeft = this._essence._limitTime - now;
		string text = string.Empty;
		// Shows the coarsest unit that is at least 1. For example, 1 day 5 hours shows 1 day, and
		// 50 minutes shows 50 minutes. Under a minute, including past the limit, a fixed text is
		// used.
		if (1.0 <= timeLeft.TotalDays)
		{
			text = string.Format(TableManager.String(102106), (int)timeLeft.TotalDays);
		}
		else if (1.0 <= timeLeft.TotalHours)
		{
			text = string.Format(TableManager.String(102107), (int)timeLeft.TotalHours);
		}
		else if (1.0 <= timeLeft.TotalMinutes)
		{
			text = string.Format(TableManager.String(102108), (int)timeLeft.TotalMinutes);
		}
		else
		{
			text = TableManager.String(102109);
		}
		// The time label is looked up once and cached, while the shield label is found again on
		// each call.
		if (null == this._timeLabel)
		{
			Transform supplierInfo = base.transform.FindChild("SupplierInfo");
			this._timeLabel = supplierInfo.FindChild("TimeLabel").GetComponent<UILabel>();
		}
		this._timeLabel.text = text;
		UILabel shieldLabel = base.transform.FindChild("SupplierInfo").FindChild("ShieldLabel").FindChild("Label").GetComponent<UILabel>();
		TimeSpan shieldLeft = this._essence._protectionTime - DateTime.UtcNow.AddHours(9.0);
		// A negative remainder means the shield has expired. Under an hour the Minutes component
		// is used, and under a minute the Seconds component, so 45m30s shows 45.
		if (shieldLeft.TotalMilliseconds < 0.0)
		{
			shieldLabel.text = TableManager.String(102535);
		}
		else if (shieldLeft.TotalHours >= 1.0)
		{
			shieldLabel.text = string.Format(TableManager.String(102515), (int)shieldLeft.TotalHours);
		}
		else if (shieldLeft.TotalMinutes >= 1.0)
		{
			shieldLabel.text = string.Format(TableManager.String(102516), shieldLeft.Minutes);
		}
		else
		{
			shieldLabel.text = string.Format(TableManager.String(102517), shieldLeft.Seconds);
		}
	}

	public override void Message(UIButton btn)
	{
		// "No" and "Close" both just close the popup.
		if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(base.gameObject, Define.PopupAnimation.Close);
		}
		else if (btn.gameObject.name.Equals("Cancel"))
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 102656, new MsgBox.PopupMessage(this.OnCancel));
		}
		else if (btn.gameObject.name.Equals("Occupy"))
		{
			// Occupying is refused until five seconds after protection ends. For example,
			// protection ending at 12:00:00 still blocks a press at 12:00:03.
			if (this._essence._protectionTime.AddSeconds(5.0) >= DateTime.UtcNow.AddHours(9.0))
			{
				InstanceMsg.Instance.AddMsg(102308, InstanceMsg.Position.Top, 1f);
				return;
			}
			// Refused when the supplier holds less than 1 to plunder.
			if (1L > this._essence._owner._manager._getEssence)
			{
				InstanceMsg.Instance.AddMsg(53705, InstanceMsg.Position.Top, 1f);
				return;
			}
			// The battle popup is opened with this essence before this popup closes.
			PopupBattle popupBattle = PopupManager.Instance.Show<PopupBattle>(PopupManager.PopupType.Battle, Define.PopupAnimation.Open, true);
			popupBattle.InitPopup(Battle.BattleType.Battle_Occupy_Essence, this._essence);
			PopupManager.Instance.Close(base.gameObject, Define.PopupAnimation.Close);
		}
	}

	public void OnCancel(GameObject popupObj, UIButton btn)
	{
		// Only "Yes" sends the give-up request. The message box is closed on any button.
		if (btn.gameObject.name.Equals("Yes"))
		{
			World worldByEssenceIdx = Global.Instance.GetInventory().GetWorldByEssenceIdx(this._essence._idx);
			// The request is sent only if the inventory has a world holding this essence index. It
			// is marked as coming from a non-owner.
			if (worldByEssenceIdx != null)
			{
				WWWGiveUpEssence wWWGiveUpEssence = WebConnector.Instance.Add<WWWGiveUpEssence>();
				wWWGiveUpEssence._inputParam._worldIdx = worldByEssenceIdx._idx;
				wWWGiveUpEssence._inputParam._worldId = worldByEssenceIdx._worldId;
				wWWGiveUpEssence._inputParam._isEssenceOwner = false;
				wWWGiveUpEssence.Req();
			}
		}
		MsgBox.Instance.Close(popupObj);
	}
}
