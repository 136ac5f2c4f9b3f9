/*
 * Runs a catch-monster battle for a world. Req sets the battle type and sends the request. On
 * success, Ack converts the epoch timestamps and logs success or failure with the monster's grade.
 * It saves the battle's character and monster index lists as comma-separated options, updates
 * currencies and items, stores the reply as battle data and replaces the cached world. Unless _win
 * is 2, the returned monsters are added to the inventory and counted for missions, or a miss is
 * recorded if none came back. Unlike the boss request, no scene change happens here.
 */
using UnityEngine;
using System;

public class WWWBattleCatchMonster : WWWData
{
	string						_baseURL			= "content/battle/battleCatchMonster/";
	
	public BattleCatchMonsterParamInput	_inputParam		= new BattleCatchMonsterParamInput();
	public BattleCatchMonsterParamOutput	_outputParam	= new BattleCatchMonsterParamOutput();
	
	public override void Req()
	{
		_inputParam._userId				= Global.Instance._GameData._userId;
		_inputParam._battleType			= Battle.BattleType.Battle_Catch_Monster;
		
		_webFormat						= WebConnector.getWebFormat(_baseURL, _inputParam, Ack, true);

		
		base.Req();
	}
	
	public WWWParamOutput Ack(string response)
	{
		_outputParam						= JsonUtility.FromJson<BattleCatchMonsterParamOutput>(response);
		
		#region response error check
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		} // end else if couldn't find user or couldn't login
		#endregion
		
		foreach(BattleOpenRegionMonsterPramOutPutData _monData in _outputParam._listMonData)
		{
			// Same epoch rule as the other timestamps: any value below 1 gives the default
			// DateTime, and larger values count milliseconds from the Unix epoch.
			_monData._firstmetTime					= (1d > _monData._firstmetTimeDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_monData._firstmetTimeDouble);
		} // end foreach

		bool									isMakeMonster		= false;
		// A catch counts as made only when _win is not 2 and at least one monster came back. For
		// example, _win 1 with an empty list is logged as a failure.
		if(2 != _outputParam._win &&
		   0 < _outputParam._listMonData.Count)
		{
			// 승리했고 몬스터 데이터가 있다면!
			isMakeMonster										= true;
		} // end if

		World									world				= Global.Instance.GetInventory().GetWorld(_outputParam._worldId);
		// The grade comes from the cached world's _findMonsterId, which is read before the world
		// entry is replaced with the reply's data below.
		DesignMonster							monDesign			= TableManager.Instance.GetMonster(world._findMonsterId);
		if(isMakeMonster)
		{
			AnalyticsIntegration.Instance.LogRetention("battle_catchmonster_success", monDesign._grade.ToString());
		} // end if
		else
		{
			AnalyticsIntegration.Instance.LogRetention("battle_catchmonster_fail", monDesign._grade.ToString());
		} // end else if

		#region Callback
		UnionManager.Instance.CheckBattleUnionList(_outputParam);
		UnionManager.Instance.CheckChange_Battle_Character(_outputParam);

		string									str			= string.Empty;
		// The indexes are joined with commas: 12, 34 and 56 give "12,34,56". An empty list stores
		// an empty string.
		foreach(long charIdx in _outputParam._charIdxList)
		{
			if(string.IsNullOrEmpty(str))
			{
				str										= string.Format("{0}", charIdx);
			} // end if
			else
			{
				str										= string.Format("{0},{1}", str, charIdx);
			} // end else if
		} // end foreach
		Option.SetOption(Option.OptionType.BattleCharList, str);

		str												= string.Empty;
		foreach(long monIdx in _outputParam._monIdxList)
		{
			if(string.IsNullOrEmpty(str))
			{
				str										= string.Format("{0}", monIdx);
			} // end if
			else
			{
				str										= string.Format("{0},{1}", str, monIdx);
			} // end else if
		} // end foreach
		Option.SetOption(Option.OptionType.BattleMonList, str);
		#endregion

		// 재화 갱신
		Global.Instance._GameData._cash					= _outputParam._cash;
		// Cash, event cash, action points and items are updated here, and gold is not.
		Global.Instance._GameData._eventCash			= _outputParam._eventCash;
		Global.Instance._GameData._actionPoint			= _outputParam._actionPoint;
		Global.Instance._GameData._inventory.changeItemListData(_outputParam._itemList);
		
		#region Battle Result
		Global.Instance._battleData = null;
		Global.Instance._battleData = _outputParam;

		// 몬스터 이벤트를 지운다
		Global.Instance._GameData._monsterEventList.Remove(_outputParam._worldId);
		// 던전이나 몬스터 찾기 이벤트가 끝났을 수 있으므로,
		_outputParam._data._findDungeonLimit			= (1d > _outputParam._data._findDungeonLimitDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findDungeonLimitDouble);
		_outputParam._data._findMonsterLimit			= (1d > _outputParam._data._findMonsterLimitDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findMonsterLimitDouble);
		_outputParam._data._findEssenceUpdate			= (1d > _outputParam._data._findEssenceUpdateDouble) ? new DateTime() : new DateTime(1970, 1, 1).AddMilliseconds(_outputParam._data._findEssenceUpdateDouble);
		// The reply's world data, with its three limit times converted by the epoch rule, replaces
		// the cached world. This happens after the monster event for the world id has been
		// removed.
		Global.Instance._GameData._inventory.SetWorld(_outputParam._data);

		// _battleData is the reply that was just stored, so this is the same not-lost test as in
		// the isMakeMonster check.
		if(2 != Global.Instance._battleData._win)
		{
			Global.Instance._GameData._inventory.addMonsterListData(_outputParam._listMonData);
			
			// The list is cleared so it holds only this battle's catches. Each caught monster also
			// sends one Monster_Catch_Grade progress with its own grade.
			Global.Instance._GameData._getMonsterIDList.Clear();
			DesignMonster _monDesign						= null;
			foreach(BattleOpenRegionMonsterPramOutPutData _addData in _outputParam._listMonData)
			{
				Global.Instance._GameData._getMonsterIDList.Add(_addData._monsterId);
				// mission
				_monDesign									= TableManager.Instance.GetMonster(_addData._monsterId);
				WWWMissionProgress.SendProgress(DesignMission.Condition.Monster_Catch_Grade, 1, false, _monDesign._grade);
			} // end foreach
			
			if(0 < Global.Instance._GameData._getMonsterIDList.Count)
			{
				Global.Instance._GameData._getMonsterType	= PopupMonsterGet.eType.CatchMonster;
				WWWMissionProgress.SendProgress(DesignMission.Condition.Monster_Catch);
				UnionManager.Instance.SendProgress(DesignUnion.Condition.Monster_Catch);
			} // end if
			else
			{
				// With no monsters returned, a miss is recorded. _missMonsterId is the world's
				// searched monster index only when _isAds is true, and 0 otherwise.
				Global.Instance._GameData._missMonster		= true;
				Global.Instance._GameData._missMonsterId	= (_outputParam._isAds) ? monDesign._index : 0;
				Global.Instance._GameData._presentBook		= _outputParam._presentBook;
			} // end else if
		} // end if

		#endregion

		// Battle progress is sent whatever the outcome. Union progress here goes straight through
		// UnionManager.SendProgress instead of a batched WWWUnionProgressList.
		WWWMissionProgress.SendProgress(DesignMission.Condition.Battle_Monster);
		UnionManager.Instance.SendProgress(DesignUnion.Condition.Battle_Monster);

		// 랭킹 순위 갱신
		PopupLevelRanking.ResetUpdateCur();
		
		return _outputParam;
	} // end WWWParamOutput Ack(string response)
} // end public class WWWBattleCatchMonster : WWWData
