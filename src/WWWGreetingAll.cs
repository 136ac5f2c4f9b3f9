/*
 * Greets several worlds in one request and applies each result. For every returned entry, Ack
 * merges items, logs analytics by the found monster's grade and converts the world's timestamps.
 * It then stores the world, drops its monster event and reports the intimacy change. After the
 * loop it sends mission, union and achievement progress for the whole count. Finally it opens the
 * greeting report popup with the list and refreshes the report popups and the world menu.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GreetingExploreWorldAllParamInput : WWWParamInput
{
	/// <summary>
	/// Each entry names a world and its monster event; Ack walks the returned list, not this one.
	/// </summary>
	public List<GreetingDataInput> _list = new List<GreetingDataInput>();
}

[System.Serializable]
public class GreetingDataInput
{
	public long _worldIdx;
	public int _worldId;
	public long _monsterEventIdx;
	public int _monsterEventId;
}

public class GreetingExploreWorldAllParamOutput : WWWParamOutput
{
	public List<GreetingDataOutput> _list = new List<GreetingDataOutput>();
}

[System.Serializable]
public class GreetingDataOutput
{
	public long _worldIdx;
	public int _worldId;
	public byte _rumorScheduleId;
	public PresentBook _presentBook;
	public long _monsterEventIdx;
	public int _monsterEventId;
	public GetWorldPramOutPutData _data = new GetWorldPramOutPutData();
	public List<Item> _itemList = new List<Item>();
}

public class WWWGreetingAll : WWWData
{
	#region Fields

	private string						_baseURL = "content/world/greetingAll/";
	public GreetingExploreWorldAllParamInput		_inputParam = new GreetingExploreWorldAllParamInput();
	public GreetingExploreWorldAllParamOutput		_outputParam = new GreetingExploreWorldAllParamOutput();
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
		_outputParam = JsonUtility.FromJson<GreetingExploreWorldAllParamOutput>(response);

		if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		foreach (GreetingDataOutput _data in _outputParam._list)
		{
			Global.Instance._GameData._inventory.changeItemListData(_data._itemList);

			// Read before SetWorld below, so the analytics grade is that of the monster being
			// greeted rather than of the updated world.
			World _world = Global.Instance.GetInventory().GetWorld(_data._worldId);
			DesignMonster _monsterTable = TableManager.Instance.GetMonster(_world._findMonsterId);
			AnalyticsIntegration.Instance.LogRetention("battle_catchmonster_greeting", _monsterTable._grade.ToString());

			// Milliseconds since 1970, with values below 1 turned into the default DateTime. This
			// is done before SetWorld so the stored world holds the converted times.
			_data._data._findDungeonLimit = _data._data._findDungeonLimitDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_data._data._findDungeonLimitDouble);
			_data._data._findMonsterLimit = _data._data._findMonsterLimitDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_data._data._findMonsterLimitDouble);
			_data._data._findEssenceUpdate = _data._data._findEssenceUpdateDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_data._data._findEssenceUpdateDouble);

			// Captured before SetWorld replaces the stored world; stays 0 when the world was not
			// found.
			int prevIntimacy = 0;
			if (_world != null)
			{
				prevIntimacy = _world._intimacy;
			}

			Global.Instance._GameData._inventory.SetWorld(_data._data);

			// Re-read so that _intimacy below is the value just stored from the response.
			_world = Global.Instance._GameData._inventory.GetWorld(_data._worldId);

			Global.Instance._GameData._monsterEventList.Remove(_data._worldId);

			DesignWorld _worldTable = _world.GetDesignWorld();
			// If the previous intimacy was at or above the world's fourth threshold, only a fixed
			// message shows. Below it, the gain is reported; for example, 40 before and 55 after
			// shows 15.
			if (_worldTable._needIntimacyPoint4 <= prevIntimacy)
			{
				InstanceMsg.Instance.AddMsg(TableManager.String(53537), InstanceMsg.Position.Bottom, 2.0f);
			}
			else
			{
				int prevIntimacyId = TableManager.Instance.GetIntimacyID(_world._worldId, prevIntimacy);
				int intimacyId = TableManager.Instance.GetIntimacyID(_world._worldId, _world._intimacy);

				InstanceMsg.Instance.AddMsg(string.Format(TableManager.String(53501), _world._intimacy - prevIntimacy), InstanceMsg.Position.Bottom, 2.0f);

				// A change of intimacy id opens the closeness popup with both level strings. Only
				// an increase also sends intimacy mission progress and an area check.
				if (prevIntimacyId != intimacyId)
				{
					string prevIntim = TableManager.Instance.GetIntimacyString(prevIntimacyId);
					string nextIntim = TableManager.Instance.GetIntimacyString(intimacyId);

					//팝업 동작시킨다.
					PopupFXMonsterCloseness _popup = PopupManager.Instance.Show<PopupFXMonsterCloseness>(PopupManager.PopupType.FX_Monster_Closeness, Define.PopupAnimation.Open, true);
					_popup.InitPopup(_data._worldId, intimacyId, TableManager.String(_worldTable._name), prevIntim, nextIntim);
				}

				if (prevIntimacyId < intimacyId)
				{
					WWWMissionProgress.SendProgress(DesignMission.Condition.Intimacy, intimacyId, true);
					UnionManager.Instance.CheckIntimacy_Area();
				}
			}

        }

		// Each count is the number of returned entries, so three greeted worlds add 3 to each.
		WWWMissionProgress.SendProgress(DesignMission.Condition.Greeting, _outputParam._list.Count);
        UnionManager.Instance.SendProgress(DesignUnion.Condition.Greeting, 0, _outputParam._list.Count);
        GameServicesManager.Instance.ReportAchievement(DesignAchievement.eAchievementType.greeting, _outputParam._list.Count);

        PopupSearchReportGreeting _searchReportGreeting = PopupManager.Instance.Show<PopupSearchReportGreeting>(PopupManager.PopupType.SearchReportGreeting, Define.PopupAnimation.Open, true);
		_searchReportGreeting.InitPopup(_outputParam._list);

		//맵상의 보고서 버튼 갱신
		PopupSearchReport _searchReport = PopupManager.Instance.GetPopupScript<PopupSearchReport>(PopupManager.PopupType.SearchReport);
		if (null != _searchReport)
		{
			_searchReport.UpdateReportState();
		}

		//목격담 보고서 리스트 갱신
		PopupMonsterReport _monsterReport = PopupManager.Instance.GetPopupScript<PopupMonsterReport>(PopupManager.PopupType.MonsterReport);
		if (null != _monsterReport)
		{
			_monsterReport.UpdateMonsterList();
		}

		WorldScene _ws = SceneDirector.GetCurScene() as WorldScene;
		if(_ws != null) _ws._globalMenu.UpdateMonsterReport();

		return _outputParam;
	}
	#endregion
}
