/*
 * Shows a town facility's details: its icon, level and name, its description, the adventurers tied
 * to it, and its supply, profit and demand figures. InitPopup builds the fixed parts once and then
 * calls OnFacilityInfoLevelUp. That method recalculates the town report held by PopupTownStatInfo
 * and derives each figure from it. Money figures are divided by the REPORT_GOLDBALANCE config,
 * adjusted for industry, then raised by skills of every character in the report, and each label
 * shows the base and the bonus separately.
 */
using System.Collections.Generic;
using Define;
using UnityEngine;

public class PopupFacilityInfo : PopupBase
{
	/// <summary>
	/// Together with _slot, selects the owned Town record used throughout.
	/// </summary>
	private int _facilityId;

	private short _slot;

	/// <summary>
	/// Each format is copied from its label's own text the first time. Later refreshes reuse the
	/// saved copy because the label text has been overwritten with the formatted result.
	/// </summary>
	private string _provideFormat = string.Empty;

	private string _profitFormat = string.Empty;

	private string _demandSumFormat = string.Empty;

	private string _demandFormat = string.Empty;

	private string _nowProfitFormat = string.Empty;

	/// <summary>
	/// Run once per popup. It adds the card named icon, which OnFacilityInfoLevelUp looks up by
	/// that name, and one visitor entry per adventurer linked to the facility.
	/// </summary>
	public void InitPopup(int facilityId, short slot)
	{
		_facilityId = facilityId;
		_slot = slot;
		DesignFacility facility = TableManager.Instance.GetFacility(_facilityId);
		if (facility._canDemolish)
		{
			base.transform.FindChild("Demolish").gameObject.SetActive(true);
		}
		else
		{
			base.transform.FindChild("Demolish").gameObject.SetActive(false);
		}
		Transform iconPosition = base.transform.FindChild("Iconposition");
		GameObject original = ResManager.GetObject("Prefab/Object/", "Prefab_FacilityCard");
		GameObject iconCard = NGUITools.AddChild(iconPosition.gameObject, original);
		iconCard.name = "icon";
		UISprite iconSprite = iconCard.transform.FindChild("Icon").GetComponent<UISprite>();
		iconSprite.atlas = ResManager.GetAtlas(facility._folder, facility._atlas);
		iconSprite.spriteName = facility._image;
		OnFacilityInfoLevelUp();
		UILabel label = base.transform.FindChild("Description").GetComponent<UILabel>();
		label.text = TableManager.String(facility._description);
		UIGrid visitorGrid = base.transform.FindChild("FacilityVisitor").FindChild("Grid").GetComponent<UIGrid>();
		GameObject original2 = ResManager.GetObject("Prefab/Object/", "Prefab_FacilityVisitor");
		List<DesignAdventurer> adventurerEachFacility = TableManager.Instance.GetAdventurerEachFacility(_facilityId);
		foreach (DesignAdventurer item in adventurerEachFacility)
		{
			GameObject visitor = NGUITools.AddChild(visitorGrid.gameObject, original2);
			label = visitor.transform.FindChild("Label").GetComponent<UILabel>();
			// The visitor prefab's label text serves as the format, filled with the adventurer's
			// name.
			label.text = string.Format(label.text, TableManager.String(item._name));
		}
		visitorGrid.enabled = true;
	}

	public void OnFacilityInfoLevelUp()
	{
		// Calculation refreshes the static town report that the rest of this method reads.
		PopupTownStatInfo.Calculation();
		DesignFacility facility = TableManager.Instance.GetFacility(_facilityId);
		Town townFacility = Global.Instance.GetInventory().GetTownFacility(_slot, _facilityId);
		DesignFacilityLevel facilityLevel = TableManager.Instance.GetFacilityLevel(townFacility._facilityId, townFacility._level);
		FacilityReportTownPramOutPutData report = null;
		int baseSupply = 0;
		// If the facility has no report entry, report stays null and demand and current profit
		// fall back to zero further down.
		PopupTownStatInfo._town._facility.TryGetValue(townFacility._facilityId, out report);
		PopupTownStatInfo._town._facilityBaseSupply.TryGetValue(townFacility._facilityId, out baseSupply);
		Transform iconPosition = base.transform.FindChild("Iconposition");
		Transform iconCard = iconPosition.FindChild("icon");
		UILabel label = iconCard.transform.FindChild("Name").GetComponent<UILabel>();
		label.text = $"{string.Format(TableManager.String(66301), townFacility._level)} {TableManager.String(facility._name)}";
		label = base.transform.FindChild("Provide").GetComponent<UILabel>();
		if (string.IsNullOrEmpty(_provideFormat))
		{
			_provideFormat = label.text;
		}
		// Provide shows the first supply value for the current level.
		label.text = string.Format(_provideFormat, facilityLevel._supply[0]);
		double profit = facility._getMoney;
		// For example, _getMoney 500 with REPORT_GOLDBALANCE 100 gives a base of 5.0. A config
		// value that is not an integer makes int.Parse throw.
		profit /= (double)int.Parse(TableManager.Instance.GetGameConfig("REPORT_GOLDBALANCE"));
		// baseValue keeps the base before industry and skill bonuses, so the labels show base and
		// bonus separately.
		double baseValue = profit;
		profit = Global.Instance.GetInventory().CalcIndustryValueNoRound(baseValue, DesignIndustry.FunctionType.TownFacility, _facilityId);
		// For each character, deploy_facility_profit skills and their condition variant for this
		// facility's index add bonuses. Skills not from items scale with transport, divided by 100
		// for the plain skill and by 20 for the condition skill; item skills add the full (value -
		// 1) share. Example: base 5, skill value 1.2 and transport 50 give 5 * 0.2 * 50 / 100 =
		// 0.5.
		List<DesignSkillFunction> list = new List<DesignSkillFunction>();
		foreach (BaseObject item in PopupTownStatInfo._town._character)
		{
			Character character = item as Character;
			list = Character.GetSkillExceptItem(character, DesignSkill.eSkill.deploy_facility_profit, 0);
			foreach (DesignSkillFunction item2 in list)
			{
				profit += baseValue * (item2.getValue() - 1.0) * character.getTransport() / 100.0;
			}
			list = Character.GetSkillByItem(character, DesignSkill.eSkill.deploy_facility_profit, 0);
			foreach (DesignSkillFunction item3 in list)
			{
				profit += baseValue * (item3.getValue() - 1.0);
			}
			list = Character.GetSkillExceptItem(character, DesignSkill.eSkill.deploy_facility_profit_condition, facility._index);
			foreach (DesignSkillFunction item4 in list)
			{
				profit += baseValue * (item4.getValue() - 1.0) * character.getTransport() / 20.0;
			}
			list = Character.GetSkillByItem(character, DesignSkill.eSkill.deploy_facility_profit_condition, facility._index);
			foreach (DesignSkillFunction item5 in list)
			{
				profit += baseValue * (item5.getValue() - 1.0);
			}
		}
		label = base.transform.FindChild("Profit").GetComponent<UILabel>();
		if (string.IsNullOrEmpty(_profitFormat))
		{
			_profitFormat = label.text;
		}
		label.text = string.Format(_profitFormat, baseValue, profit - baseValue);
		// Starts from the report's base supply, 0 when the facility has none, and uses the same
		// skill pattern with produce in place of transport. The condition skills here truncate
		// each bonus toward zero, e.g. 2.7 adds 2.
		double demandSum = baseSupply;
		// baseValue is reused as the supply base from the stat report.
		baseValue = demandSum;
		foreach (BaseObject item6 in PopupTownStatInfo._town._character)
		{
			Character character2 = item6 as Character;
			list = Character.GetSkillExceptItem(character2, DesignSkill.eSkill.deploy_facility, 0);
			foreach (DesignSkillFunction item7 in list)
			{
				demandSum += baseValue * (item7.getValue() - 1.0) * character2.getProduce() / 100.0;
			}
			list = Character.GetSkillByItem(character2, DesignSkill.eSkill.deploy_facility, 0);
			foreach (DesignSkillFunction item8 in list)
			{
				demandSum += baseValue * (item8.getValue() - 1.0);
			}
			list = Character.GetSkillExceptItem(character2, DesignSkill.eSkill.deploy_facility_condition, facility._index);
			foreach (DesignSkillFunction item9 in list)
			{
				demandSum += (int)System.Math.Truncate(baseValue * (item9.getValue() - 1.0) * character2.getProduce() / 20.0);
			}
			list = Character.GetSkillByItem(character2, DesignSkill.eSkill.deploy_facility_condition, facility._index);
			foreach (DesignSkillFunction item10 in list)
			{
				demandSum += (int)System.Math.Truncate(baseValue * (item10.getValue() - 1.0));
			}
		}
		label = base.transform.FindChild("DemendSum").GetComponent<UILabel>();
		if (string.IsNullOrEmpty(_demandSumFormat))
		{
			_demandSumFormat = label.text;
		}
		label.text = string.Format(_demandSumFormat, baseValue, demandSum - baseValue);
		label = base.transform.FindChild("Demend").GetComponent<UILabel>();
		if (string.IsNullOrEmpty(_demandFormat))
		{
			_demandFormat = label.text;
		}
		label.text = string.Format(_demandFormat, (report != null) ? report._demand : 0);
		// Current profit repeats the profit pipeline on the report's actual profit. The industry
		// lookup uses the report's index, or the facility id when there is no report.
		double nowProfit = (report != null) ? report._profit : 0;
		nowProfit /= (double)int.Parse(TableManager.Instance.GetGameConfig("REPORT_GOLDBALANCE"));
		baseValue = nowProfit;
		nowProfit = Global.Instance.GetInventory().CalcIndustryValueNoRound(baseValue, DesignIndustry.FunctionType.TownFacility, (report != null) ? report._index : _facilityId);
		foreach (BaseObject item11 in PopupTownStatInfo._town._character)
		{
			Character character3 = item11 as Character;
			list = Character.GetSkillExceptItem(character3, DesignSkill.eSkill.deploy_facility_profit, 0);
			foreach (DesignSkillFunction item12 in list)
			{
				nowProfit += baseValue * (item12.getValue() - 1.0) * character3.getTransport() / 100.0;
			}
			list = Character.GetSkillByItem(character3, DesignSkill.eSkill.deploy_facility_profit, 0);
			foreach (DesignSkillFunction item13 in list)
			{
				nowProfit += baseValue * (item13.getValue() - 1.0);
			}
			list = Character.GetSkillExceptItem(character3, DesignSkill.eSkill.deploy_facility_profit_condition, facility._index);
			foreach (DesignSkillFunction item14 in list)
			{
				nowProfit += baseValue * (item14.getValue() - 1.0) * character3.getTransport() / 20.0;
			}
			list = Character.GetSkillByItem(character3, DesignSkill.eSkill.deploy_facility_profit_condition, facility._index);
			foreach (DesignSkillFunction item15 in list)
			{
				nowProfit += baseValue * (item15.getValue() - 1.0);
			}
		}
		label = base.transform.FindChild("NowProfit").GetComponent<UILabel>();
		if (string.IsNullOrEmpty(_nowProfitFormat))
		{
			_nowProfitFormat = label.text;
		}
		label.text = string.Format(_nowProfitFormat, baseValue, nowProfit - baseValue);
	}

	public override void Message(UIButton btn)
	{
		// No and Close both close the popup.
		if (btn.gameObject.name.Equals("No") || btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(base.gameObject, PopupAnimation.Close);
		}
		else if (btn.gameObject.name.Equals("Demolish"))
		{
			MsgBox.Instance.Show(MsgBox.MSGBOXTYPE.MsgBox_Two, 53555, OnDemolish);
		}
		else if (btn.gameObject.name.Equals("Upgrade"))
		{
			Town townFacility = Global.Instance.GetInventory().GetTownFacility(_slot, _facilityId);
			if (TableManager.Instance.GetFacilityMaxLevel(_facilityId) <= townFacility._level)
			{
				InstanceMsg.Instance.AddMsg(53554, InstanceMsg.Position.Top);
				return;
			}
			PopupFacilityUpgrade popupFacilityUpgrade = PopupManager.Instance.Show<PopupFacilityUpgrade>(PopupManager.PopupType.FacilityUpgrade);
			// The upgrade popup gets the slot here, with 0 for both the facility id and the item
			// id.
			popupFacilityUpgrade.InitPopup(_slot, 0, 0);
		}
	}

	public void OnDemolish(GameObject popupObj, UIButton btn)
	{
		// Only Yes sends the demolish request, built from the record found by slot and facility
		// id. The box is closed after the request is sent or for any other answer.
		if (btn.gameObject.name.Equals("Yes"))
		{
			Town townFacility = Global.Instance.GetInventory().GetTownFacility(_slot, _facilityId);
			if (townFacility == null || townFacility._idx == 0)
			{
				return;
			}
			WWWDestoryFacility wWWDestoryFacility = WebConnector.Instance.Add<WWWDestoryFacility>();
			wWWDestoryFacility._inputParam._data._idx = townFacility._idx;
			wWWDestoryFacility._inputParam._data._slot = townFacility._slot;
			wWWDestoryFacility._inputParam._data._facilityId = townFacility._facilityId;
			wWWDestoryFacility._inputParam._data._level = townFacility._level;
			wWWDestoryFacility.Req();
		}
		MsgBox.Instance.Close(popupObj);
	}
}
