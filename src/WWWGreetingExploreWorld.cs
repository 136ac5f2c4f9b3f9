/*
 * Greets the monster in a single world and applies the result. Ack merges items, logs analytics by
 * the found monster's grade and converts the timestamps. It stores the world while keeping the
 * previous intimacy for comparison, removes the monster event and reports the intimacy change. It
 * then attaches a skill book display to the last message panel, sends progress for one greeting
 * and refreshes whichever report popups are open. PresentBook also offers SetBook for building a
 * reward book locally.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class GreetingExploreWorldParamInput : WWWParamInput
{
	public long _worldIdx;
	public int _worldId;
	public long _monsterEventIdx;
	public int _monsterEventId;
}

public class GreetingExploreWorldParamOutput : WWWParamOutput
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

[System.Serializable]
public class PresentBook
{
	/// <summary>
	/// Chooses between the greet and greet_failed display types in Ack.
	/// </summary>
	public bool _isResult;
	public Item _rewardItem = new Item();

	/// <summary>
	/// Builds a fresh book whose reward item takes the design item's index as its design id and the
	/// given count, with _isCondition set to true.
	/// </summary>
	static public PresentBook SetBook(DesignItem designItem, int itemCount, bool isResult)
	{
		PresentBook _result = new PresentBook();
		_result._rewardItem = new Item();
		_result._rewardItem._designId	= designItem._index;
		_result._rewardItem._count		= itemCount;
		_result._rewardItem._isCondition = true;
		_result._isResult = isResult;

		return _result;
	}
}

public class WWWGreetingExploreWorld : WWWData
{
	#region Fields

	private string						_baseURL = "content/world/greetingExploreWorld/";
	public GreetingExploreWorldParamInput		_inputParam = new GreetingExploreWorldParamInput();
	public GreetingExploreWorldParamOutput		_outputParam = new GreetingExploreWorldParamOutput();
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
		_outputParam = JsonUtility.FromJson<GreetingExploreWorldParamOutput>(response);

		if (_outputParam._result != WWWData.STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}
		
		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);

		World _world = Global.Instance.GetInventory().GetWorld(_outputParam._worldId);
		// Looked up from the stored world before SetWorld overwrites it, so the logged grade
		// belongs to the monster being greeted.
		DesignMonster _monsterTable = TableManager.Instance.GetMonster(_world._findMonsterId);
		AnalyticsIntegration.Instance.LogRetention("battle_catchmonster_greeting", _monsterTable._grade.ToString());


		// Each *Double is milliseconds since 1970, and values below 1 give the default DateTime.
		// For example, 60000 becomes 1970-01-01 00:01.
		_outputParam._data._findDungeonLimit = _outputParam._data._findDungeonLimitDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findDungeonLimitDouble);
		_outputParam._data._findMonsterLimit = _outputParam._data._findMonsterLimitDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findMonsterLimitDouble);
		_outputParam._data._findEssenceUpdate = _outputParam._data._findEssenceUpdateDouble < 1 ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findEssenceUpdateDouble);

		// Read before SetWorld so the intimacy gain can be computed afterwards; 0 when the world
		// was absent.
		int prevIntimacy = 0;
		if (_world != null)
		{
			prevIntimacy = _world._intimacy;
		}

		Global.Instance._GameData._inventory.SetWorld(_outputParam._data);

		_world = Global.Instance.GetInventory().GetWorld(_outputParam._worldId);

		Global.Instance._GameData._monsterEventList.Remove(_outputParam._worldId);

		DesignWorld _worldTable = _world.GetDesignWorld();
        // If the previous intimacy was at or above the world's fourth threshold, a fixed message
        // shows instead of the gain. Otherwise the gain is shown; for example, 20 before and 35
        // after gives 15.
        if (_worldTable._needIntimacyPoint4 <= prevIntimacy)
        {
            InstanceMsg.Instance.AddMsg(TableManager.String(53537), InstanceMsg.Position.Bottom, 2.0f);
        }
		else
        {
            int prevIntimacyId = TableManager.Instance.GetIntimacyID(_world._worldId, prevIntimacy);
            int intimacyId = TableManager.Instance.GetIntimacyID(_world._worldId, _world._intimacy);

			InstanceMsg.Instance.AddMsg(string.Format(TableManager.String(53501), _world._intimacy - prevIntimacy), InstanceMsg.Position.Bottom, 2.0f);

            // Any change of intimacy id opens the closeness popup. Only an increase also reports
            // mission progress and an area check, so a lower id shows the popup without them.
            if (prevIntimacyId != intimacyId)
            {
                string prevIntim = TableManager.Instance.GetIntimacyString(prevIntimacyId);
                string nextIntim = TableManager.Instance.GetIntimacyString(intimacyId);
                //팝업 동작시킨다.
                PopupFXMonsterCloseness _popup = PopupManager.Instance.Show<PopupFXMonsterCloseness>(PopupManager.PopupType.FX_Monster_Closeness, Define.PopupAnimation.Open, true);
                _popup.InitPopup(_outputParam._worldId, intimacyId, TableManager.String(_worldTable._name), prevIntim, nextIntim);
            }

            if (prevIntimacyId < intimacyId)
            {
                WWWMissionProgress.SendProgress(DesignMission.Condition.Intimacy, intimacyId, true);
                UnionManager.Instance.CheckIntimacy_Area();
            }
        }

        // getLastPanel is called right after one of the AddMsg calls above. The reward item is
        // shown whether or not the book was granted, with only the type differing.
        GetSkillBook _getSkillBook = InstanceMsg.Instance.getLastPanel().gameObject.AddComponent<GetSkillBook>();
		if(!_outputParam._presentBook._isResult)
		{
			_getSkillBook.setType(GetSkillBook.eType.greet_failed, _outputParam._presentBook._rewardItem);
		}
		else
		{
			_getSkillBook.setType(GetSkillBook.eType.greet, _outputParam._presentBook._rewardItem);
		}

        WWWMissionProgress.SendProgress(DesignMission.Condition.Greeting, 1);
        UnionManager.Instance.SendProgress(DesignUnion.Condition.Greeting, 0, 1);
        GameServicesManager.Instance.ReportAchievement(DesignAchievement.eAchievementType.greeting, 1);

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

		PopupSearchReportGreeting _searchReportGreeting = PopupManager.Instance.GetPopupScript<PopupSearchReportGreeting>(PopupManager.PopupType.SearchReportGreeting);
		if (null != _searchReportGreeting)
		{
			// When the monster report popup is also open, the greeting report refreshes its full
			// list; otherwise it refreshes only its monster list.
			if (null != _monsterReport)
			{
				_searchReportGreeting.UpdateMonsterListAll();
			}
			else
			{
				_searchReportGreeting.UpdateMonsterList();
			}
		}

		WorldScene _ws = SceneDirector.GetCurScene() as WorldScene;
		if(_ws != null) _ws._globalMenu.UpdateMonsterReport();

		return _outputParam;
	}

	#endregion
}
