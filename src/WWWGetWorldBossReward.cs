/*
 * Claims the reward for a defeated world boss. Ack merges the returned items into the inventory,
 * converts the returned world's millisecond timestamps and stores that world. It then clears the
 * boss state on the WorldManager and shows the kill popup with the medal, rank and item results.
 * Last, it reports mission progress and has whichever world scene is current recount its bosses.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GetWorldBossRewardParamInput : WWWParamInput
{
	public long _bossIdx;
}

public class GetWorldBossRewardParamOutput : WWWParamOutput
{
	public long _bossIdx;
	public long _worldIdx;
	public int _monsterId;
    public int _getMedal;
    public byte _rank;
	public GetWorldPramOutPutData _world = new GetWorldPramOutPutData();
	public List<Item> _itemList = new List<Item>();
	public List<ItemReportTownPramOutPutData> _resultItemList = new List<ItemReportTownPramOutPutData>();
}

public class WWWGetWorldBossReward : WWWData
{
	#region Fields
	private string						_baseURL = "content/world/getWorldBossReward/";
	public GetWorldBossRewardParamInput	_inputParam = new GetWorldBossRewardParamInput();
	public GetWorldBossRewardParamOutput	_outputParam = new GetWorldBossRewardParamOutput();
	#endregion
	#region PUBLIC
	/**
	 * - world의 정보를 서버에 요청하기 위한 함수
	 */
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(_baseURL, _inputParam, Ack);

		base.Req();
	}

	/**
	 * - 응답 결과를 처리
	 */
	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<GetWorldBossRewardParamOutput>(response);

		if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}
		
		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);

		{
			// The three *Double fields are milliseconds since 1970, and any value below 1, such as
			// 0, becomes the default DateTime. The conversion runs before SetWorld so the stored
			// world carries the DateTime values.
			GetWorldPramOutPutData _worldDataOutput = _outputParam._world;
			_worldDataOutput._findDungeonLimit		= _worldDataOutput._findDungeonLimitDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_worldDataOutput._findDungeonLimitDouble);
			_worldDataOutput._findMonsterLimit		= _worldDataOutput._findMonsterLimitDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_worldDataOutput._findMonsterLimitDouble);
			_worldDataOutput._findEssenceUpdate		= _worldDataOutput._findEssenceUpdateDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_worldDataOutput._findEssenceUpdateDouble);
		}
		
		Global.Instance._GameData._inventory.SetWorld(_outputParam._world);

		SceneFramework _scene = SceneDirector.GetCurScene();
		WorldScene _worldScene = _scene as WorldScene;
		OtherWorldScene _otherWorldScene = _scene as OtherWorldScene;
		// Stays null unless the current scene is a WorldScene, in which case the returned world's
		// boss state is cleared by passing null data.
		WorldManager _worldManager = null;

		if (_worldScene != null)
		{
			_worldManager = _worldScene.GetWorldManager();
		}

		if (_worldManager != null)
		{
			_worldManager.UpdateWorldBossState(_outputParam._world._worldId, null);
		}

		PopupGuildBossKill _killPopup = PopupManager.Instance.Show<PopupGuildBossKill>(PopupManager.PopupType.GuildBossKill, Define.PopupAnimation.Open, true);
		_killPopup.InitPopup(_outputParam._monsterId, _outputParam._getMedal, _outputParam._rank, _outputParam._resultItemList);

		WWWMissionProgress.SendProgress(DesignMission.Condition.Get_Boss_Reward, 1);
        
        // Rank 1 or 2 adds a second mission step on top of the general reward step sent above; any
        // other rank sends only the first.
        if (_outputParam._rank == 1 || _outputParam._rank == 2)
            WWWMissionProgress.SendProgress(DesignMission.Condition.Get_Boss_Reward_Up_2, 1);

		// Each cast that matched the current scene gets its boss count rechecked; a scene of any
		// other type rechecks nothing.
		if (_worldScene != null)
		{
			_worldScene.CheckBossCount();
		}

		if (_otherWorldScene != null)
		{
			_otherWorldScene.CheckBossCount();
		}

		return _outputParam;
	}
	#endregion
}
