/*
 * Shows one mission group: its title, either a reset countdown or a description, an optional group
 * reward panel, a remaining-time label, and the missions of the selected step. InitPopup loads the
 * group from the table and the player's progress from the inventory, then calls ChangeStep with
 * the last step. ChangeStep restyles the step buttons, rebuilds the scrolling list through the
 * UpdateStepMission callback, and refreshes the new-marks. RefreshMission and Message rerun
 * ChangeStep or UpdateCompleteReward after progress or selection changes. For daily groups, Update
 * refreshes the reset countdown about once a second.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PopupMission : PopupBase
{
	/// <summary>
	/// Static, so it is shared by all instances; InitPopup clears it on every open.
	/// </summary>
	public static bool _missionGuide = false;

	/// <summary>
	/// -1 means no tick has happened yet, so the first Update always refreshes.
	/// </summary>
	int prevSeconds = -1;


	private int _lastStep;          // 진행중일때 보상을 받지 않은 마지막 스텝
	private int _curStep;           // 해당 팝업에서 임시로 보여질 스텝

	private List<DesignMission> _curMissionList;
	private DesignMissionGroup _designMissionGroup;

	private UIScrollView _scrollView;
	/// <summary>
	/// Only set for groups with a step list; when it is null, ChangeStep and UpdateStepNewMark skip
	/// all step-button work.
	/// </summary>
	private Transform _stepGrid;

	private Transform _completeReward;

	private UILabel _resetNotice;
	
	void Update() {
		// Throttles refreshes to whole-second changes: a first tick at 12.4s stores 12, a tick at
		// 12.9s gives a difference of 0 and returns, and a tick at 13.1s runs again.
		if( prevSeconds == -1 || 1 <= (int)System.Math.Truncate(Time.time) - prevSeconds ) {
			prevSeconds = (int)System.Math.Truncate(Time.time);
		}
		else {
			return;
		}
		
		// Can run before InitPopup; UpdateResetTime returns while the group is still null.
		UpdateResetTime();
	}

	public void InitPopup(int missionGroupID)
	{
		_missionGuide = false;

		QuickNotice.RemoveALL();

		_designMissionGroup = TableManager.Instance.GetMissionGroup(missionGroupID);
		// An unknown group id leaves every label and list untouched.
		if (_designMissionGroup == null)
			return;

		// data reset check
		if (_designMissionGroup._type == DesignMissionGroup.MissionType.Daily)
			Global.Instance.GetInventory().ResetRepeatMission();

		// Must be read after the daily reset above, so progress reflects reset repeat missions.
		_lastStep = Global.Instance.GetInventory().GetMissionGroupLastStep(_designMissionGroup._id);

		UILabel label = null;
		
		label = transform.FindChild("Name").FindChild("Label").GetComponent<UILabel>();
		label.text = TableManager.String(_designMissionGroup._title);

		_resetNotice = transform.FindChild("ResetNotice").FindChild("Label").GetComponent<UILabel>();
		// Daily groups show a countdown that Update keeps refreshing; other types show the group
		// description once.
		if (_designMissionGroup._type == DesignMissionGroup.MissionType.Daily)
			UpdateResetTime();
		else
			_resetNotice.text = TableManager.String(_designMissionGroup._desc);

		_completeReward = transform.FindChild("CompleteReward");

		// A reward id of 0 hides the whole reward panel; UpdateCompleteReward skips its work under
		// the same id test.
		if (_designMissionGroup._rewardID == 0)
		{
			_completeReward.gameObject.SetActive(false);
		}
		else
		{
			_completeReward.gameObject.SetActive(true);

			Transform itemPosition = _completeReward.FindChild("ItemPosition");
			label = _completeReward.FindChild("RewardLabel").GetComponent<UILabel>();

            DesignItem designItem = TableManager.Instance.GetDesignItem(_designMissionGroup._rewardID);
            if (designItem != null)
            {
                GameObject obj = ResManager.GetObject("Prefab/Object/", "Prefab_ItemCard");
                // A new card is instantiated under ItemPosition on each InitPopup call, and only
                // if the item row exists.
                GameObject itemCard = NGUITools.AddChild(itemPosition.gameObject, obj);
                ItemCard scriptItemCard = itemCard.GetComponent<ItemCard>();

                Item item = new Item();
                item._designId = _designMissionGroup._rewardID;
                item._count = _designMissionGroup._rewardValue;
                item._isCondition = true;
                scriptItemCard.setCard(item, BaseCard.CardType.Item_Normal);

                // Profile-icon rewards use a format with just the value; every other item also
                // passes its localized name.
                if (designItem._type == (int)DesignItem.BigType.PROFILE && designItem._detailType == (int)DesignItem.DetailType.Profile_Icon)
                {
                    label.text = string.Format(TableManager.String(100021), _designMissionGroup._rewardValue);
                }
                else
                {
                    label.text = string.Format(TableManager.String(100022), TableManager.String(designItem._name), _designMissionGroup._rewardValue);
                }
            }
		}

		UpdateCompleteReward();

		Transform tStepList = transform.FindChild("MissionStepList");
		Transform tNoStepList = transform.FindChild("NoStepList");

		// _isDailyMission picks which of the two layouts is visible, and only the step-list layout
		// gets a step grid.
		tStepList.gameObject.SetActive(_designMissionGroup._isDailyMission);
		tNoStepList.gameObject.SetActive(!_designMissionGroup._isDailyMission);

		Transform tTarget = _designMissionGroup._isDailyMission ? tStepList : tNoStepList;

		// day time
		TimeSpan remainDT = _designMissionGroup._endTime - DateTime.UtcNow.AddHours(9);

		label = tTarget.FindChild("Date").FindChild("Label").GetComponent<UILabel>();
		if (remainDT.Days > 0)
			label.text = string.Format(TableManager.String(100018), remainDT.Days, remainDT.Hours, remainDT.Minutes);
		else if (remainDT.Hours > 0)
			label.text = string.Format(TableManager.String(100019), remainDT.Hours, remainDT.Minutes);
		else
			label.text = string.Format(TableManager.String(100020), remainDT.Minutes);

		// The text is filled even when _isDateShow hides the label.
		tTarget.FindChild("Date").gameObject.SetActive(_designMissionGroup._isDateShow);

		// variable init
		if (_designMissionGroup._isDailyMission)
		{
			_scrollView = tStepList.FindChild("ScrollView").GetComponent<UIScrollView>();
			_stepGrid = tStepList.FindChild("Step").FindChild("StepGrid");
		}
		else
		{
			_scrollView = tNoStepList.FindChild("ScrollView").GetComponent<UIScrollView>();
		}

		// Opens on the player's last step; the earlier reset keeps a stale step from a previous
		// open from leaking in.
		_curStep = 0;
		ChangeStep(_lastStep);

		int complete = Global.Instance.GetInventory().GetCompletedDailyMissionCount();
	}

	/// <summary>
	/// A group update only refreshes the reward panel. A mission update re-reads the player's step
	/// and redraws the step that is currently selected, without jumping back to the last one.
	/// </summary>
	public void RefreshMission(int missionID, bool isGroup)		// 미션 업데이트
	{
		if (isGroup)
		{
			UpdateCompleteReward();
		}
		else
		{
			_lastStep = Global.Instance.GetInventory().GetMissionGroupLastStep(_designMissionGroup._id);
			ChangeStep(_curStep);
		}
	}

	void ChangeStep(int step)
	{
		_curStep = step;

		_curMissionList = Global.Instance.GetInventory().GetMissionListFromStepSort(_designMissionGroup, _curStep);

		if (_stepGrid != null)
		{
			Transform stepChild;
			UIButton button;
			UILabel label;

			// Step buttons are named "1".."n" and looked up by number. Example: group _lastStep 5,
			// player _lastStep 3, 7 children, current step 2 gives steps 1 and 3 unlocked, step 2
			// highlighted, steps 4–5 locked and steps 6–7 hidden.
			for (int i = 1; i <= _stepGrid.childCount; i++)
			{
				stepChild = _stepGrid.FindChild(i.ToString());

				if (i <= _designMissionGroup._lastStep)
				{
					stepChild.gameObject.SetActive(true);

					button = stepChild.GetComponent<UIButton>();
					label = stepChild.FindChild("Label").GetComponent<UILabel>();
					// Unlocked steps are enabled and take Normal-type or other-type sprites,
					// colors and outline. The current step gets the "_02" sprite.
					if (i <= _lastStep)
					{
						if (i == _curStep)
						{
							if(_designMissionGroup._type == DesignMissionGroup.MissionType.Normal){
								button.normalSprite = "mission_btn_02";
								label.color = Util.GetColor(255,255,255);
							}
							else{
								button.normalSprite = "mission_btn_blue_02";
								label.color = Util.GetColor(155,255,25);
							}
						}
						else if (_designMissionGroup._type == DesignMissionGroup.MissionType.Normal)
						{
							button.normalSprite = "mission_btn_01";
							label.color = Util.GetColor(255,255,255);
						}
						else
						{
							button.normalSprite = "mission_btn_blue_01";
							label.color = Util.GetColor(255,255,255);
						}

						button.isEnabled = true;

						stepChild.FindChild("Lock").gameObject.SetActive(false);

						if(_designMissionGroup._type == DesignMissionGroup.MissionType.Normal){
							label.effectStyle = UILabel.Effect.Outline;
							label.effectColor = Util.GetColor(14,78,107);
						}
						else{
							label.effectStyle = UILabel.Effect.Outline;
							label.effectColor = Util.GetColor(107,14,14);
						}
					}
					else
					{
						// Steps past the player's progress are disabled, greyed, unoutlined and
						// show Lock.
						button.normalSprite = "mission_btn_03";
						button.isEnabled = false;

						label.effectStyle = UILabel.Effect.None;
						label.color = Util.GetColor(196,196,196);

						stepChild.FindChild("Lock").gameObject.SetActive(true);
					}
				}
				else
				{
					stepChild.gameObject.SetActive(false);
					continue;
				}
			}
		}

		GameObject prefabMission = null;
		if(_designMissionGroup._type == DesignMissionGroup.MissionType.Normal){
			prefabMission = ResManager.GetObject("Prefab/Object/", "Prefab_MissionSet");
		}
		else{
			prefabMission = ResManager.GetObject("Prefab/Object/", "Prefab_MissionSetBeginner");
		}
		// Sizes the wrap content to the mission count; UpdateStepMission fills each visible row on
		// demand.
		Util.SetupWrapContentItem(_scrollView, prefabMission, _curMissionList.Count, new UIWrapContent.OnInitializeItem(UpdateStepMission));

		// Runs after the step grid is restyled, and is recomputed on every step change.
		UpdateStepNewMark();
	}
	
	void UpdateStepNewMark()
	{
		if (_stepGrid != null)
		{
			Transform stepChild;
			GameObject objNew;

			for (int i = 1; i <= _stepGrid.childCount; i++)
			{
				stepChild = _stepGrid.FindChild(i.ToString());

				objNew = stepChild.FindChild("New").gameObject;
				// New is cleared first, so only unlocked steps with a claimable reward end up
				// marked.
				objNew.SetActive(false);

				if (i <= _designMissionGroup._lastStep && i <= _lastStep)
				{
					// 해당 미션그룹의 보상을 받을 수 있는 상황이 됐는가?
					if (Global.Instance.GetInventory().CheckMissionGroupReward(_designMissionGroup._id, i))
						objNew.SetActive(true);
				}
			}
		}
	}

	void UpdateStepMission(GameObject obj, int wrapIndex, int realIndex)
	{
		// The wrap content can pass negative indices while scrolling; Abs maps -2 to list index 2,
		// so both directions read the same rows.
		int index = Mathf.Abs(realIndex);

		DesignMission designMission = _curMissionList[index];

		// Naming the row by mission id lets it be located by id later.
		obj.name = designMission._id.ToString();

		CompMission scriptMission = obj.GetComponent<CompMission>();
		scriptMission.InitData(index, designMission);
	}

	void UpdateCompleteReward()
	{
		if (_designMissionGroup._rewardID > 0)
		{
			UISlider slider = _completeReward.FindChild("Progress").GetComponent<UISlider>();
			// Progress 1.0 means every mission in the group is done; below that only the
			// in-progress marker shows.
			slider.value = Global.Instance.GetInventory().GetMissionGroupProgress(_designMissionGroup._id);

			GameObject objIng = _completeReward.FindChild("Ing").gameObject;
			GameObject objCmpl = _completeReward.FindChild("GetReward").gameObject;
			GameObject objRewardClear = _completeReward.FindChild("RewardClear").gameObject;

			if (slider.value < 1.0f)	// 모든 미션 완료 X
			{
				objIng.SetActive(true);
				objCmpl.SetActive(false);
				objRewardClear.SetActive(false);
			}
			else						// 모든 미션 완료 O
			{
				objIng.SetActive(false);

				// 그룹미션 보상 수령여부
				Mission mission = Global.Instance.GetInventory().GetMission(_designMissionGroup._id, true);
				// Without a mission record, the group counts as unclaimed, so the claim button
				// shows.
				if (mission != null)
				{
					if (mission._isReward)
					{
						objCmpl.SetActive(false);
						objRewardClear.SetActive(true);
					}
					else
					{
						objCmpl.SetActive(true);
						objRewardClear.SetActive(false);
					}
				}
				else
				{
					objCmpl.SetActive(true);
					objRewardClear.SetActive(false);
				}
			}
		}
	}

	void UpdateResetTime()
	{
		if(_designMissionGroup == null){
			return;
		}
		if (_designMissionGroup._type != DesignMissionGroup.MissionType.Daily)
		{
			return;
		}

		// Counts down to the next midnight on a UTC+9 clock. Example: at 21:30 the next midnight
		// is 00:00, so ts is 2h30m and the label gets 2 and 30.
		var nowTime = DateTime.UtcNow.AddHours(9);

		var dayDt = nowTime.AddDays(1);
		var dt = new System.DateTime(dayDt.Year, dayDt.Month, dayDt.Day);
		var ts = dt - nowTime;

		_resetNotice.text = string.Format(TableManager.String(100023), ts.Hours, ts.Minutes);
	}

	public override void Message(UIButton btn)
	{
		if(btn.gameObject.name.Equals("Close"))
		{
			PopupManager.Instance.Close(gameObject, Define.PopupAnimation.Close);
		}
		else if (btn.gameObject.name.Equals("GetReward"))
		{
			// Before requesting, checks capacity for the reward's use type; when full, shows a
			// message and returns without sending. Characters test with 0, while monsters and
			// gacha items test with the reward value.
			if (_designMissionGroup._rewardID > 0)
			{
				DesignItem designItem = TableManager.Instance.GetDesignItem(_designMissionGroup._rewardID);
				if (designItem._useFunctionType == DesignItem.functionType.character || designItem._useFunctionType == DesignItem.functionType.gachaCharacter)
				{
					if(Global.Instance._GameData.isCharacterFull(0)){						
						InstanceMsg.Instance.AddMsg(TableManager.String(100016), InstanceMsg.Position.Center, 1.0f);
						return;
					}
					
				}
				else if (designItem._useFunctionType == DesignItem.functionType.monster || designItem._useFunctionType == DesignItem.functionType.gachaMonster)
				{
					if(Global.Instance._GameData.isMonsterFull(_designMissionGroup._rewardValue)){
						InstanceMsg.Instance.AddMsg(TableManager.String(100017), InstanceMsg.Position.Center, 1.0f);
						return;
					}
				}
                else if (designItem._useFunctionType == DesignItem.functionType.gachaItem)
                {
                    if (Global.Instance._GameData.isItemFull(_designMissionGroup._rewardValue))
                    {
                        InstanceMsg.Instance.AddMsg(TableManager.String(53562), InstanceMsg.Position.Center, 1.0f);
                        return;
                    }
                }
            }

			// The group reward request is sent with the current completed daily count. The button
			// is handed to the request so it can be tied to the response.
			WWWMissionReward www = WebConnector.Instance.Add<WWWMissionReward>();

			www._inputParam._isGroup = true;
			www._inputParam._missionID = _designMissionGroup._id;
			www._inputParam._completedDailyMissionCount = Global.Instance.GetInventory().GetCompletedDailyMissionCount();

			www._reqButton = btn;
			www.Req();
		}
		else if (btn.transform.parent != null && "StepGrid".Equals(btn.transform.parent.name))
		{
			int newStep = _curStep;

			newStep = int.Parse(btn.gameObject.name);

			ChangeStep(newStep);
		}
	}
}
