/*
 * InitInfo fills the notice from either a mission group or a single mission, adds a reward card
 * when one is set, wires clicks and plays the show animation. When the show animation ends,
 * EndShow schedules ClosePopup three seconds later. ClosePopup plays the close animation once, and
 * EndClose destroys the object and removes it from QuickNotice. GotoMission claims the reward if
 * it has not been claimed yet, and each button path closes the notice.
 */
using UnityEngine;

/// <summary>
/// 미션 해결시 퀵노티스에 보여주는 정보.
/// </summary>
public class MissionQuickNoticeInfo : MonoBehaviour
{
	/// <summary>
	/// Guards ClosePopup so the timed close and a button click cannot both start the close
	/// animation.
	/// </summary>
	private bool		_isClose = false;
	private int			_missionID;
	private bool		_isGroup;

	public void InitInfo(int missionID, bool isGroup)
	{
		_missionID =	missionID;
		_isGroup =		isGroup;

		GameObject itemObj = ResManager.GetObject ("Prefab/Object/", "Prefab_ItemCard");
		Transform positionItemCard = transform.FindChild("Root").FindChild("ItemPosition");
		UILabel lbMessage = transform.FindChild("Root").FindChild("Desc").GetComponent<UILabel>();
		// _isGroup picks the table: groups give their title text and single missions their
		// description. Both use the same reward-card steps, and a reward ID of 0 or less adds no
		// card.
		if (_isGroup)
		{
			DesignMissionGroup group = TableManager.Instance.GetMissionGroup(missionID);
			lbMessage.text = TableManager.String(group._title);
			if (group._rewardID > 0)
			{
				GameObject objItemCard = NGUITools.AddChild(positionItemCard.gameObject, itemObj);
				ItemCard cardItemCard = objItemCard.GetComponent<ItemCard>();
				DesignItem designItem = TableManager.Instance.GetDesignItem(group._rewardID);
				if (designItem != null)
				{
					Item itemData =	new Item();
					itemData._designId = group._rewardID;
					itemData._count = group._rewardValue;
					itemData._isCondition =	true;
					cardItemCard.setCard(itemData);
				}
			}
		}
		else
		{
			DesignMission mission = TableManager.Instance.GetMission(missionID);
			lbMessage.text = mission.GetDesc();
			if (mission._rewardID > 0)
			{
				GameObject objItemCard = NGUITools.AddChild(positionItemCard.gameObject, itemObj);
				ItemCard cardItemCard = objItemCard.GetComponent<ItemCard>();
				DesignItem designItem = TableManager.Instance.GetDesignItem(mission._rewardID);
				if (designItem != null)
				{
					Item itemData =	new Item();
					itemData._designId =	mission._rewardID;
					itemData._count =		mission._rewardValue;
					itemData._isCondition =	true;
					cardItemCard.setCard(itemData);
				}
			}

		}
		
		SceneDirector.BuildButtonMessage(gameObject, this, "Message");
		
		AnimationSequence anim = gameObject.AddComponent<AnimationSequence>();
		anim.PlaySequence("Ani_MissionQuickNotice_Show", EndShow);
		
		return;
	}

	private void EndShow(GameObject obj)
	{
		// The three-second timer starts only after the show animation has finished.
		Invoke("ClosePopup", 3.0f);
	}

	private void ClosePopup()
	{
		if (_isClose == true)
			return;
		
		_isClose = true;

		AnimationSequence anim = gameObject.AddComponent<AnimationSequence>();
		anim.PlaySequence("Ani_MissionQuickNotice_Close", EndClose);
		return;
	}
	
	private void EndClose(GameObject obj)
	{
		// Unity defers Destroy to the end of the frame, so gameObject is still valid for
		// QuickNotice.Remove on the next line.
		Destroy(this.gameObject);
		QuickNotice.Remove(gameObject);
	}

	private void Message(UIButton btn)
	{
		if (btn.gameObject.name.Equals("Close"))
		{
			ClosePopup();
		}
		else if (btn.gameObject.name.Equals("GotoMission"))
		{
			// 이미 처리됨
			Mission mission =	Global.Instance.GetInventory().GetMission (_missionID, _isGroup);
			// An already claimed mission just closes the notice. Otherwise the claim is sent and
			// the notice closes at once, without waiting for the reply.
			if (mission != null && mission._isReward == true)
			{
				ClosePopup ();
				return;
			}

			//보상 받기
			WWWMissionReward	wwwCSMissionReward = WebConnector.Instance.Add<WWWMissionReward>();
			wwwCSMissionReward._inputParam._isGroup =		_isGroup;
			wwwCSMissionReward._inputParam._missionID =		_missionID;
			wwwCSMissionReward._inputParam._completedDailyMissionCount = Global.Instance.GetInventory().GetCompletedDailyMissionCount();
			wwwCSMissionReward._reqButton =					btn;
			wwwCSMissionReward.Req();

			ClosePopup();
		}
	}
}
