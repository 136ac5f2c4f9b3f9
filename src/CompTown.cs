/*
 * Controls the town icon on the world map: its art and name, "new" markers for the pub and
 * upgrade, an income and visitor readout, and a ray animation. InitTown must run first; it caches
 * every child widget, sets isInit and then fills the view. The Update methods return early until
 * then. TriggerEnter and TriggerExit show or hide the icon, and Update uses the sprite's enabled
 * flag to refresh markers once per second only while the icon is visible.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CompTown : MonoBehaviour
{
	private int prevSeconds = -1;
	private UISprite _townSprite;
	private UIButton _townButton;
	private GameObject _infoRoot;
	private UILabel _townLabel;
	private GameObject _pubNew;
	private GameObject _upgradeNew;
	/// <summary>
	/// Holds the income label's authored text as a format string, captured once in InitTown before
	/// UpdateIncome overwrites the label.
	/// </summary>
	private string _incomeFormat = string.Empty;
	private GameObject _income;
	private UILabel _incomeLabel;
	private UILabel _visitorLabel;
	private GameObject _facilitySpecialNoVisitor;
	private GameObject _rayObject;
	private Animation _rayAnimation;
	private bool isInit = false;
	
	/// <summary>
	/// Relies on InitTown having set _townSprite. Exits while the town is hidden, then uses the
	/// same whole-second throttle as the other map tiles.
	/// </summary>
	void Update()
	{
		if (false == _townSprite.enabled)
			return;
		
		if( prevSeconds == -1 ||
			1 <= (int)System.Math.Truncate(Time.time) - prevSeconds)
		{
			prevSeconds = (int)System.Math.Truncate(Time.time);
		}
		else
		{
			return;
		}
		
		UpdateTownNew();
	}
	
	public void InitTown(GameObject rayObject)
	{
		_rayObject = rayObject;
		_rayAnimation = _rayObject.GetComponent<Animation>();
		_rayObject.SetActive(false);
		
		_townSprite = this.gameObject.GetComponent<UISprite>();
		_townButton = this.gameObject.GetComponent<UIButton>();
		_infoRoot = this.transform.FindChild("Info").gameObject;
		_townLabel = _infoRoot.transform.FindChild("Label").GetComponent<UILabel>();
		_pubNew = this.transform.FindChild("PubNew").gameObject;
		_upgradeNew = this.transform.FindChild("UpgradeNew").gameObject;
		_income = this.transform.FindChild("Income").gameObject;
		Transform incomeTransform = _income.transform;
		_incomeLabel = incomeTransform.FindChild("Income").FindChild("label").GetComponent<UILabel>();
		if (string.IsNullOrEmpty(_incomeFormat))
		{
			_incomeFormat = _incomeLabel.text;
		}
		_visitorLabel = incomeTransform.FindChild("Visitor").FindChild("Label").GetComponent<UILabel>();
		_facilitySpecialNoVisitor = this.transform.Find("NoVisitor").gameObject;
		
		PlayRayAnimation();
		
		// The flag is set before the Update calls below because each of them returns early while
		// it is false.
		isInit = true;
		UpdateState();
		UpdateTownNew();
		UpdateIncome();
	}
	
	public void UpdateState()
	{
		if(false == isInit)
		{
			return;
		}
		int townId = Global.Instance.GetInventory().GetTownState(true)._townId;
		
		DesignTown townSetting = TableManager.Instance.GetTown(townId);
		_townSprite.atlas = ResManager.GetAtlas(townSetting._folder, townSetting._atlas);
		_townSprite.spriteName = townSetting._image;
		_townButton.normalSprite = townSetting._image;
		_townLabel.text = Global.Instance.GetInventory().GetTownState(true)._townName;
		// A custom town name from the inventory wins; when it is empty, the table's localized
		// default name is used.
		if(string.IsNullOrEmpty(_townLabel.text))
		{
			_townLabel.text = TableManager.String(townSetting._name);
		}
	}
	
	public void UpdateTownNew()
	{
		if(false == isInit)
		{
			return;
		}
		
		if (Global.Instance._GameData._inventory.isPubUpdate())
		{
			_pubNew.SetActive(true);
		}
		else
		{
			_pubNew.SetActive(false);
		}
		
		if (TownScene.ExtendAble())
		{
			_upgradeNew.SetActive(true);
		}
		else
		{
			_upgradeNew.SetActive(false);
		}
	}
	
	public void UpdateIncome()
	{
		if(false == isInit)
		{
			return;
		}
		// Fills PopupTownStatInfo._town, which the facility, character and adventurer loops below
		// read.
		PopupTownStatInfo.Calculation();
		
		double income = 0.0;
		List<DesignSkillFunction> info = new List<DesignSkillFunction>();
		foreach (KeyValuePair<int, FacilityReportTownPramOutPutData> pair in PopupTownStatInfo._town._facility)
		{
			// Raw facility profit is divided by the REPORT_GOLDBALANCE config value. The industry
			// adjustment then replaces result, so the initial copy of profit is overwritten.
			double profit = ((double)pair.Value._profit / (double)int.Parse(TableManager.Instance.GetGameConfig("REPORT_GOLDBALANCE")));
			double result = profit;
			result = Global.Instance.GetInventory().CalcIndustryValueNoRound(profit, DesignIndustry.FunctionType.TownFacility, pair.Value._index);
			
			// Every character in the town adds bonuses to every facility. Example with profit 50,
			// skill value 1.2 and transport 10: a plain skill adds 50*0.2*10/100 = 1, a
			// conditional skill adds 50*0.2*10/20 = 5, and an item skill adds 50*0.2 = 10 without
			// transport scaling.
			foreach (BaseObject charBase in PopupTownStatInfo._town._character)
			{
				Character character = charBase as Character;
				
				// KEYWORD : SKILL_MOV_SPECIAL_EFFECT_INCOME_01
				info = Character.GetSkillExceptItem(character, DesignSkill.eSkill.deploy_facility_profit, 0);
				foreach (DesignSkillFunction param in info)
				{
					result += (profit * (param.getValue() - 1.0d) * (double)character.getTransport()) / 100;
				}
				
				info = Character.GetSkillByItem(character, DesignSkill.eSkill.deploy_facility_profit, 0);
				foreach (DesignSkillFunction param in info)
				{
					result += (profit * (param.getValue() - 1.0d));
				}

				// Conditional skills are queried with the facility's index, unlike the plain
				// skills above which pass 0.
				info = Character.GetSkillExceptItem(character, DesignSkill.eSkill.deploy_facility_profit_condition, pair.Value._index);
				foreach (DesignSkillFunction param in info)
				{
					result += (profit * (param.getValue() - 1.0d) * (double)character.getTransport()) / 20;
				}
				
				info = Character.GetSkillByItem(character, DesignSkill.eSkill.deploy_facility_profit_condition, pair.Value._index);
				foreach (DesignSkillFunction param in info)
				{
					result += (profit * (param.getValue() - 1.0d));
				}
			}
			
			income += result;
		}
		
		_incomeLabel.text = string.Format(_incomeFormat, income);
		
		int visitor = 0;
		// The visitor count is the sum of demand over all adventurer entries; with none it shows
		// 0.
		foreach (KeyValuePair<int, PopupTownStatInfo.Adventurer> pair in PopupTownStatInfo._town._adventurer)
		{
			visitor += pair.Value._demand;
		}
		
		_visitorLabel.text = string.Format(TableManager.String("UI_TOWN_652"), visitor);
		
		_facilitySpecialNoVisitor.SetActive(Global.Instance.GetInventory().CheckFacilitySpecialVisitor());
	}
	
	public void TriggerEnter()
	{
		// The sprite's enabled flag marks visibility, so repeated enter calls do nothing. Enter
		// refreshes the markers because TriggerExit turned them off.
		if (_townSprite.enabled == true)
		{
			return;
		}
		_townSprite.enabled = true;
		_infoRoot.SetActive(true);
		UpdateTownNew();
		_income.SetActive(true);
	}
	
	public void TriggerExit()
	{
		if (_townSprite.enabled == false)
		{
			return;
		}
		// Hides the markers directly, since Update stops refreshing them once the sprite is
		// disabled.
		_townSprite.enabled = false;
		_infoRoot.SetActive(false);
		_pubNew.SetActive(false);
		_upgradeNew.SetActive(false);
		_income.SetActive(false);
	}
	
	private void PlayRayAnimation()
	{
		// Skips when the legacy Animation is already playing. Otherwise each call adds another
		// AnimationSequence component to the ray object.
		if (_rayAnimation.isPlaying)
		{
			return;
		}
		
		_rayObject.SetActive(true);
		AnimationSequence animSeq = _rayObject.AddComponent<AnimationSequence>();
		animSeq.PlaySequence("Ani_WorldRay", EndRayAnimation);
	}
	
	private void EndRayAnimation(GameObject obj)
	{
		_rayObject.SetActive(false);
	}
	
	public void OpenEffect()
	{
		// Spawns the open-world effect under the town and plays its FxDestroy sequence with no
		// completion callback.
		GameObject objPrefab = ResManager.GetObject("FxData/", "Prefab_OpenWorld");
		GameObject obj = NGUITools.AddChild(this.gameObject, objPrefab);
		AnimationSequence animSeq = obj.AddComponent<AnimationSequence>();
		animSeq.PlaySequence("FxDestroy");
	}
}
