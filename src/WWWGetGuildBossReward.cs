/*
 * Claims guild boss rewards and applies the reply to the game state and screens. Req fills only
 * the user id, so the caller sets _bossIdx. Ack stops on failure. It converts each world entry's
 * millisecond times to DateTime and stores each world in the inventory. Where a world map is
 * present it refreshes that world's boss state. It then updates the items, reports mission
 * progress and shows a reward popup. Last, the current scene recounts its bosses.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GetGuildBossRewardParamInput : WWWParamInput
{
	public long _bossIdx;
}

public class GetGuildBossRewardParamOutput : WWWParamOutput
{
	public long _bossIdx;
	public List<GetWorldPramOutPutData> _worldList = new List<GetWorldPramOutPutData>();
	public List<GetGuildBossRewardPramOutPutData> _rewardList = new List<GetGuildBossRewardPramOutPutData>();
	public List<Item> _itemList = new List<Item>();
}

[System.Serializable]
public class GetGuildBossRewardPramOutPutData
{
	public long _helpIdx;
	public long _worldIdx;
	public int _monsterId;
	public short _helpCount;
	public int _getMedal;
	public byte _rank;
	public string _userName;
	public DateTime _killLimit;
	public List<ItemReportTownPramOutPutData> _resultItemList = new List<ItemReportTownPramOutPutData>();
}

public class WWWGetGuildBossReward : WWWData
{
	// base url
	private string _baseURL = "content/guild/getGuildBossReward/";

	public GetGuildBossRewardParamInput _inputParam = new GetGuildBossRewardParamInput();
	public GetGuildBossRewardParamOutput _outputParam = new GetGuildBossRewardParamOutput();

    public WWWGetGuildBossReward()
    {
    }

    public override void Req()
    {
		_inputParam._userId = Global.Instance._GameData._userId;
		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, new WebConnector.WebResult(this.Ack));
		base.Req();
    }

	public WWWParamOutput Ack(string response)
    {
		// response data
		_outputParam = JsonUtility.FromJson<GetGuildBossRewardParamOutput>(response);

		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		WorldScene scene = SceneDirector.GetCurScene() as WorldScene;
		// worldManager stays null outside a world scene, so the per-world boss state updates are
		// skipped there.
		WorldManager worldManager = null;

		// 타운 안일경우
		OtherWorldScene otherScene = SceneDirector.GetCurScene() as OtherWorldScene;

		if (scene != null)
		{
			worldManager = scene.GetWorldManager();
		}

		foreach (var listData in _outputParam._worldList)
		{
			// Values below 1, such as a missing field read as 0, become DateTime.MinValue. Other
			// values are milliseconds added to 1970-01-01. For example, 86400000 gives 1970-01-02
			// 00:00 with no time zone kind set.
			listData._findDungeonLimit = (1 > listData._findDungeonLimitDouble) ? DateTime.MinValue : new System.DateTime(1970, 1, 1).AddMilliseconds(listData._findDungeonLimitDouble);
			listData._findMonsterLimit = (1 > listData._findMonsterLimitDouble) ? DateTime.MinValue : new System.DateTime(1970, 1, 1).AddMilliseconds(listData._findMonsterLimitDouble);
			listData._findEssenceUpdate = (1 > listData._findEssenceUpdateDouble) ? DateTime.MinValue : new System.DateTime(1970, 1, 1).AddMilliseconds(listData._findEssenceUpdateDouble);
		}

		// The conversion loop runs first so that SetWorld receives entries whose DateTime fields
		// are already filled.
		foreach (var listData in _outputParam._worldList)
		{	
			Global.Instance.GetInventory().SetWorld(listData);

			if (worldManager != null)
			{
				   worldManager.UpdateWorldBossState(listData._worldId, null);
			}
		}

		// The item list goes to the inventory even when the reward list is empty.
		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);

		if (_outputParam._rewardList.Count > 0)
		{
			WWWMissionProgress.SendProgress(DesignMission.Condition.Get_Boss_Reward, _outputParam._rewardList.Count);
			// Counts the rewards ranked 1 or 2. With ranks {1, 3, 2}, Get_Boss_Reward is sent 3
			// and Get_Boss_Reward_Up_2 is sent 2.
			int count = 0;
			for (int i = 0; i < _outputParam._rewardList.Count; i++)
			{
				if (_outputParam._rewardList[i]._rank == 1 || _outputParam._rewardList[i]._rank == 2)
				{
					count++;
				}
			}
			if (count > 0)
			{
				WWWMissionProgress.SendProgress(DesignMission.Condition.Get_Boss_Reward_Up_2, count);
			}
			// Two or more rewards show the combined popup. Exactly one shows the kill popup with
			// that entry's monster, medals, rank and items; index 0 exists because Count > 0 was
			// checked above.
			if (1 < _outputParam._rewardList.Count)
			{
				var objPopup = PopupManager.Instance.Show<PopupGuildBossRewardAll>(PopupManager.PopupType.GuildBossRewardAll, Define.PopupAnimation.Open, true);
				objPopup.InitPopup(_outputParam._rewardList);
			}
			else
			{
				var objPopup = PopupManager.Instance.Show<PopupGuildBossKill>(PopupManager.PopupType.GuildBossKill, Define.PopupAnimation.Open, true);
				objPopup.InitPopup(_outputParam._rewardList[0]._monsterId, _outputParam._rewardList[0]._getMedal,  _outputParam._rewardList[0]._rank,  _outputParam._rewardList[0]._resultItemList);
			}
		}

		// Both scene checks run independently, one after the other.
		if (scene != null)
		{
			scene.CheckBossCount();
		}

		if (otherScene != null)
		{
			otherScene.CheckBossCount();
		}

		return _outputParam;
	}
}
