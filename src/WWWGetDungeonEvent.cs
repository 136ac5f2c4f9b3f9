/*
 * Collects the user's pending dungeon events in one request and passes them to the inventory as
 * one list. The reply carries three lists: attacked, collapse and strike events. On success, Ack
 * merges all three and hands the result to setDungeonEventListData.
 */
using System.Collections.Generic;

using UnityEngine;

//-----------------------------------------------------------
// Input
//-----------------------------------------------------------
public class GetDungeonEventParamInput : WWWParamInput
{
}

//-----------------------------------------------------------
// Output
//-----------------------------------------------------------
public class GetDungeonEventParamOutput : WWWParamOutput
{
	/// <summary>
	/// Each list holds one event type. They are kept apart in the reply and merged only in Ack.
	/// </summary>
	public List<DungeonEventAttacked> 	_attackedList = new List<DungeonEventAttacked>();
	public List<DungeonEventCollapse> 	_collapseList = new List<DungeonEventCollapse>();
	public List<DungeonEventStrike> 	_strikeList = new List<DungeonEventStrike>();
}

public class WWWGetDungeonEvent : WWWData
{
	#region [Field]
	private string _baseURL = "content/world/getDungeonEvent/";
	
	public GetDungeonEventParamInput _inputParam = new GetDungeonEventParamInput();
	public GetDungeonEventParamOutput _outputParam = new GetDungeonEventParamOutput();
	#endregion

	#region [Constructor/Destructor]
	// 생성자 
	public WWWGetDungeonEvent()
	{
	}
	#endregion

	#region [Method]
	public override void Req()
	{
		_inputParam._userId = Global.Instance._GameData._userId;

		_webFormat = WebConnector.getWebFormat(
			_baseURL
			, _inputParam
			, new WebConnector.WebResult(Ack)
			);

		base.Req();
	}

	public WWWParamOutput Ack(string response)
	{
		_outputParam = JsonUtility.FromJson<GetDungeonEventParamOutput>(response);
		
		if (_outputParam._result != STATE.STATE_SUCCESS)
		{
			Log.Error("response content error");
			return _outputParam;
		}

		// 던전 이벤트가 존재하면 여기서 한번에 불러오기
		List<DungeonEvent> listNewEvent = new List<DungeonEvent>();
		// Events are appended in a fixed order: all attacked events, then collapse, then strike.
		// Each of these types can be added to a List<DungeonEvent>, so all three share that base.
		foreach( DungeonEventAttacked ev in _outputParam._attackedList)
		{
			listNewEvent.Add(ev);
		}
		foreach( DungeonEventCollapse ev in _outputParam._collapseList)
		{
			listNewEvent.Add(ev);
		}
		foreach( DungeonEventStrike ev in _outputParam._strikeList)
		{
			listNewEvent.Add(ev);
		}
		// On a failed result this is never reached, so the inventory keeps its earlier event list.
		Global.Instance._GameData._inventory.setDungeonEventListData(listNewEvent);

		return _outputParam;
	}
	#endregion
}
